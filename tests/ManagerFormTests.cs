/*
 * Drives ManagerForm through Dialogs.Show, typing into text boxes, ticking check boxes and
 * clicking buttons found by name, then checks what ProxySettings stored. The ProxyFolders fixture,
 * shared through the Dialogs collection, is reset in the constructor, so each test starts with no
 * stored proxy and no browser profiles. An error on Save opens a second modal box, which
 * SaveWithError closes from the message loop.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Rentano.Utils.ProxyManager;
using Xunit;

namespace Rentano.Utils.Tests
{
    [Collection("Dialogs")]
    public class ManagerFormTests
    {
        private readonly ProxyFolders _folders;

        public ManagerFormTests(ProxyFolders folders)
        {
            _folders = folders;
            // Reset runs before every test because all tests of the collection share one fixture
            // instance.
            _folders.Reset();
        }

        private static void Type(Form form, string name, string text)
        {
            Dialogs.Find(form, name).Text = text;
        }

        private static void Tick(Form form, string name, bool value)
        {
            ((CheckBox)Dialogs.Find(form, name)).Checked = value;
        }

        private static void Click(Form form, string name)
        {
            ((Button)Dialogs.Find(form, name)).PerformClick();
        }

        /// <summary>
        /// Clicks Save, closes the error message box it opens and returns that box's caption.
        /// </summary>
        private static string SaveWithError(Form form)
        {
            string caption = null;
            // The queued action runs once the error box's modal loop pumps messages; PerformClick
            // returns only after that box closes, so caption is set by then.
            form.BeginInvoke(new Action(() =>
            {
                // Single fails unless exactly one form other than the manager is open.
                Form box = Application.OpenForms.Cast<Form>().Single(f => f != form);
                caption = box.Text;
                box.Close();
            }));
            Click(form, "buttonSave");
            return caption;
        }

        [Fact]
        public void ShowsStoredProxyAndSavesTheEditedOne()
        {
            ProxySettings.SetProxySettings("stary.local", 3128, "jan", "tajne");

            using (var form = new ManagerForm())
            {
                Assert.Equal(DialogResult.OK, Dialogs.Show(form, () =>
                {
                    Assert.Equal("stary.local", Dialogs.Find(form, "textBoxHost").Text);
                    Assert.Equal("3128", Dialogs.Find(form, "textBoxPort").Text);
                    Assert.Equal("jan", Dialogs.Find(form, "textBoxUsername").Text);
                    Assert.Equal("tajne", Dialogs.Find(form, "textBoxPassword").Text);
                    // A stored user name leaves authentication ticked and Default unticked when
                    // the form loads.
                    Assert.True(((CheckBox)Dialogs.Find(form, "checkBoxAuthentication")).Checked);
                    Assert.False(((CheckBox)Dialogs.Find(form, "checkBoxDefault")).Checked);

                    Type(form, "textBoxHost", "nowy.local");
                    Tick(form, "checkBoxAuthentication", false);
                    Click(form, "buttonSave");
                }));
            }

            Assert.Equal(new Uri("http://nowy.local:3128"), ProxySettings.GetProxyUri());
            // Unticking authentication before Save stores no user, so the default network
            // credentials come back.
            Assert.Same(System.Net.CredentialCache.DefaultNetworkCredentials, ProxySettings.GetCredentials());
        }

        [Fact]
        public void DefaultConfigurationDisablesFieldsAndSaveClearsTheProxy()
        {
            using (var form = new ManagerForm())
            {
                Assert.Equal(DialogResult.OK, Dialogs.Show(form, () =>
                {
                    // With nothing stored, the form starts in default mode with host and
                    // authentication disabled.
                    Assert.True(((CheckBox)Dialogs.Find(form, "checkBoxDefault")).Checked);
                    Assert.False(Dialogs.Find(form, "textBoxHost").Enabled);
                    Assert.False(Dialogs.Find(form, "checkBoxAuthentication").Enabled);

                    Tick(form, "checkBoxDefault", false);
                    Assert.True(Dialogs.Find(form, "textBoxHost").Enabled);
                    // Username stays disabled until authentication is ticked, and ticking Default
                    // again disables it.
                    Assert.False(Dialogs.Find(form, "textBoxUsername").Enabled);
                    Tick(form, "checkBoxAuthentication", true);
                    Assert.True(Dialogs.Find(form, "textBoxUsername").Enabled);

                    Type(form, "textBoxHost", "a.local");
                    Type(form, "textBoxPort", "81");
                    Tick(form, "checkBoxDefault", true);
                    Assert.False(Dialogs.Find(form, "textBoxUsername").Enabled);
                    Click(form, "buttonSave");
                }));
            }

            // Saving in default mode clears the proxy, so the host and port typed earlier are not
            // stored.
            Assert.Null(ProxySettings.GetProxyUri());
        }

        [Fact]
        public void BadPortOrEmptyHostShowsAnErrorAndKeepsTheDialogOpen()
        {
            using (var form = new ManagerForm())
            {
                Assert.Equal(DialogResult.OK, Dialogs.Show(form, () =>
                {
                    Tick(form, "checkBoxDefault", false);
                    Type(form, "textBoxHost", "a.local");
                    Type(form, "textBoxPort", "osiemdziesiąt");
                    // A non-numeric port, and then an empty host, each show the error box and
                    // leave the form open.
                    Assert.Equal(ManagerForm.ErrorDialogTitle, SaveWithError(form));

                    Type(form, "textBoxHost", "");
                    Type(form, "textBoxPort", "80");
                    Assert.Equal(ManagerForm.ErrorDialogTitle, SaveWithError(form));
                }, () =>
                {
                    // This step runs after the first one ends; port 80 is still in place, so only
                    // the host needs fixing before Save succeeds.
                    Type(form, "textBoxHost", "b.local");
                    Click(form, "buttonSave");
                }));
            }

            Assert.Equal(new Uri("http://b.local:80"), ProxySettings.GetProxyUri());
        }

        [Fact]
        public void BrowserMenuFillsHostAndPortFromTheProfile()
        {
            // Writes the profile that menuItemOpera reads, with HTTP proxy use switched on.
            _folders.WriteConfig("Opera/Opera/profile/opera6.ini", "[Proxy]\r\nUse HTTP=1\r\nHTTP server=op.local:8000\r\n");

            using (var form = new ManagerForm())
            {
                Dialogs.Show(form, () =>
                {
                    Tick(form, "checkBoxDefault", false);
                    // The menu item is a private field, so it is fetched by reflection.
                    var opera = (ToolStripMenuItem)typeof(ManagerForm).GetField("menuItemOpera", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    opera.PerformClick();
                    // A server value without a scheme is still split into host and port.
                    Assert.Equal("op.local", Dialogs.Find(form, "textBoxHost").Text);
                    Assert.Equal("8000", Dialogs.Find(form, "textBoxPort").Text);
                });
            }
        }
    }
}
