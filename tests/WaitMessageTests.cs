/*
 * Drives the modal wait dialog with a worker delegate. A worker that finishes gives OK and leaves
 * its last message on the label, and one that throws gives Cancel with the thrown exception kept
 * in LastException. Constructor argument checks are tested by parameter name.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Rentano.Utils.WaitMessage;
using Xunit;

namespace Rentano.Utils.Tests
{
    [Collection("Dialogs")]
    public class WaitMessageTests
    {
        [Fact]
        public void RunsWorkerShowsItsMessagesAndClosesWithOk()
        {
            // Declared before the lambda and assigned by it so the worker can read the dialog's
            // own controls while it runs.
            WaitMessage.WaitMessage dialog = null;
            bool animated = false;
            dialog = new WaitMessage.WaitMessage(status =>
            {
                status.Message = "krok 1";
                // Records the progress bar's state while the worker is still running; it must be
                // on during work and off once ShowDialog has returned.
                animated = dialog.Controls["gradientProgressBar"].Enabled;
                Thread.Sleep(200);
                status.Message = "krok 2";
            });

            using (dialog)
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Null(dialog.LastException);
                Assert.True(animated);
                Assert.False(dialog.Controls["gradientProgressBar"].Enabled);
                var progress = (Label)dialog.Controls["progressMessage"];
                Assert.Equal("krok 2", progress.Text);
                // The label must be tall enough to show its last text without clipping.
                Assert.True(progress.PreferredHeight <= progress.Height);
            }
        }

        [Fact]
        public void WorkerThatThrowsGivesCancelAndItsException()
        {
            var error = new InvalidOperationException("błąd");
            using (var dialog = new WaitMessage.WaitMessage(status => { throw error; }, "Liczenie"))
            {
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.Same(error, dialog.LastException);
                // The label keeps the message passed to the constructor, since the worker never
                // set one.
                Assert.Equal("Liczenie", dialog.Controls["progressMessage"].Text);
            }
        }

        [Fact]
        public void ConstructorsCheckTheirArguments()
        {
            Assert.Equal("worker", Assert.Throws<ArgumentNullException>(() => new WaitMessage.WaitMessage(null)).ParamName);
            Assert.Equal("worker", Assert.Throws<ArgumentNullException>(() => new WaitMessage.WaitMessage(null, "x")).ParamName);
            Assert.Equal("message", Assert.Throws<ArgumentNullException>(() => new WaitMessage.WaitMessage(s => { }, null)).ParamName);
        }
    }
}
