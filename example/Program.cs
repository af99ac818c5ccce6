/*
 * Shows three modal dialogs in turn: the proxy manager, then a wait dialog whose callback changes
 * its status text twice with pauses, then a message box reporting the proxy that the first dialog
 * may have saved.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Rentano.Utils.Helpers;
using Rentano.Utils.ProxyManager;
using Rentano.Utils.WaitMessage;

namespace Rentano.Utils.Example
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            using (var proxyDialog = new ManagerForm())
                proxyDialog.ShowDialog();

            using (var wait = new WaitMessage.WaitMessage(status =>
            {
                // Each Message assignment replaces the status text, and the sleeps hold each text
                // for 1.5 s and then 0.5 s.
                status.Message = "Odczyt ustawień proxy";
                Thread.Sleep(1500);
                status.Message = "Gotowe";
                Thread.Sleep(500);
            }, "Proszę czekać"))
                wait.ShowDialog();

            // A null URI means no proxy is stored, so the message box falls back to the
            // default-configuration text.
            Uri proxy = ProxySettings.GetProxyUri();
            using (var box = CustomMessageBox.GetMessageBox(
                proxy != null ? "Zapisane proxy: " + proxy : "Brak zapisanego proxy, używana jest konfiguracja domyślna.",
                "Konfiguracja proxy", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1))
                box.ShowDialog();
        }
    }
}
