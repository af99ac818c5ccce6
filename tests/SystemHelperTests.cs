/*
 * Exercises the system helpers against the real machine. Opening a URL and the elevated start
 * launch real processes, the shield call changes a WinForms button, and the path and user checks
 * depend on the current directory and on whether the tests run as root. The class shares the xUnit
 * collection "Dialogs" with the wait-dialog tests, so those classes never run in parallel with
 * each other.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Rentano.Utils.Helpers;
using Xunit;

namespace Rentano.Utils.Tests
{
    [Collection("Dialogs")]
    public class SystemHelperTests
    {
        [Fact]
        public void OpensUrlThroughTheShell()
        {
            using (var process = SystemHelper.OpenUrlInDefaultBrowser("http://localhost/strona?a=1"))
            {
                Assert.True(process.WaitForExit(10000));
                Assert.Equal(0, process.ExitCode);
            }
        }

        [Fact]
        public void RunElevatedStartsProgramAndCallsBackWhenItEnds()
        {
            string script = Path.GetTempFileName();
            string marker = script + ".done";
            // The script writes its second argument into the file named by its first, so the
            // marker's content proves both arguments reached /bin/sh in order.
            File.WriteAllText(script, "echo \"$2\" > \"$1\"\n");
            var ended = new ManualResetEvent(false);

            SystemHelper.RunElevated("/bin/sh", (s, e) => ended.Set(), script, marker, "gotowe");

            // Only the callback sets the event, so a timeout here means it did not run within ten
            // seconds of the start.
            Assert.True(ended.WaitOne(10000));
            Assert.Equal("gotowe\n", File.ReadAllText(marker));
            Assert.Throws<ArgumentNullException>(() => SystemHelper.RunElevated("", null));
            File.Delete(script);
            File.Delete(marker);
        }

        [Fact]
        public void AddsShieldOnVistaAndLater()
        {
            using (var button = new Button())
            {
                SystemHelper.AddShieldToButton(button);
                Assert.Equal(FlatStyle.System, button.FlatStyle);
            }
        }

        [Fact]
        public void ExpandsTemplateDirAgainstTheCurrentDirectory()
        {
            string current = Directory.GetCurrentDirectory();

            Assert.Equal(current, SystemHelper.ExpandTemplateDir(null));
            Assert.Equal(Path.Combine(current, "szablony", "a"), SystemHelper.ExpandTemplateDir("szablony/a"));
            // A leading ~ is not expanded to a home folder; it is joined to the current directory
            // like any other name.
            Assert.Equal(Path.Combine(current, "~", "szablony"), SystemHelper.ExpandTemplateDir("~/szablony"));
            Assert.Equal("/tmp/szablony", SystemHelper.ExpandTemplateDir("/tmp/szablony"));
            Assert.Equal("", SystemHelper.GetWebAppPath());
        }

        [Fact]
        public void SystemInformation()
        {
            var helper = new SystemInfoHelper();
            bool root = Environment.UserName == "root";

            Assert.Equal(root, helper.IsCurrentUserAdministrator());
            Assert.Equal(root ? 0 : 1, helper.GetNumberOfLoggedInteractiveUsers());
            Assert.True(helper.IsReallyVista());
        }
    }
}
