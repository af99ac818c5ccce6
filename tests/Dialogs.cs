using System;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

namespace Rentano.Utils.Tests
{
    /// <summary>
    /// Dialogs run one at a time; the proxy settings and its dialog share the folders of ProxyFolders.
    /// </summary>
    [CollectionDefinition("Dialogs", DisableParallelization = true)]
    public class DialogsCollection : ICollectionFixture<ProxyFolders>
    {
    }

    public static class Dialogs
    {
        /// <summary>
        /// Shows the form as a dialog and, once it is on screen, runs the steps one at a time, each
        /// from the dialog's message loop; closes it after the last if it is still open, and rethrows
        /// what a step threw.
        /// </summary>
        public static DialogResult Show(Form form, params Action[] steps)
        {
            Exception failure = null;
            int next = 0;
            Action run = null;
            run = () =>
            {
                try
                {
                    steps[next++]();
                }
                catch (Exception exception)
                {
                    failure = exception;
                    next = steps.Length;
                }
                if (next < steps.Length)
                    form.BeginInvoke(run);
                else if (form.Visible)
                    form.Close();
            };
            form.Shown += (sender, e) => form.BeginInvoke(run);
            DialogResult result = form.ShowDialog();
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            return result;
        }

        public static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true)[0];
        }
    }
}
