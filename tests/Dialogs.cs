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
        /// Shows the form as a dialog, runs whileShown once it is on screen, closes it if it is still
        /// open, and rethrows what whileShown threw.
        /// </summary>
        public static DialogResult Show(Form form, Action whileShown)
        {
            Exception failure = null;
            form.Shown += (sender, e) => form.BeginInvoke(new Action(() =>
            {
                try
                {
                    whileShown();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
                if (form.Visible)
                    form.Close();
            }));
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
