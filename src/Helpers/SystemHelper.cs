/*
 * Small static helpers for Windows and ASP.NET code. They open a URL with the shell's protocol
 * handler, mark a button with the elevation shield and start a process with elevation. The last
 * two act only when SystemInfoHelper.IsReallyVista finds a Vista-or-later kernel32. The web
 * helpers read HttpContext.Current and fall back to plain values when no request is in progress.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Web;
using Rentano.Utils.Helpers;

namespace Rentano.Utils.Helpers
{
    public static class SystemHelper
    {
        public static Process OpenUrlInDefaultBrowser(string target)
        {
            // The target is appended unquoted after the handler name.
            var processStartInfo = new ProcessStartInfo("rundll32.exe", "url.dll,FileProtocolHandler " + target);
            // fix "file not found" error on some computers
            processStartInfo.EnvironmentVariables["Path"] = Environment.GetEnvironmentVariable("Path");
            // Required for the EnvironmentVariables assignment above to take effect.
            processStartInfo.UseShellExecute = false;
            return Process.Start(processStartInfo);
        }

        public static void AddShieldToButton(Button button)
        {
            var systemInfoHelper = new SystemInfoHelper();
            if (systemInfoHelper.IsReallyVista())
            {
                // Only system-styled buttons draw the shield, so the style must be set before the
                // message is sent.
                button.FlatStyle = FlatStyle.System;
                // A nonzero lParam turns the shield on.
                HelpersNativeMethods.SendMessage(button.Handle, HelpersNativeMethods.BCM_SETSHIELD, 0, 0xFFFFFFFF);
            }
        }

        public static void RunElevated(string applicationPath, EventHandler onProcessEnd, params string[] parameters)
        {
            if (string.IsNullOrEmpty(applicationPath)) throw new ArgumentNullException("applicationPath");

            var process = new Process();
            if (onProcessEnd != null)
            {
                // Exited fires only when raising events is enabled, so without this the handler
                // would never run.
                process.EnableRaisingEvents = true;
                process.Exited += onProcessEnd;
            }
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.WorkingDirectory = Environment.CurrentDirectory;
            process.StartInfo.FileName = applicationPath;
            if(parameters != null && parameters.Length > 0)
                process.StartInfo.Arguments = string.Join(" ", parameters);
            var systemInfoHelper = new SystemInfoHelper();
            if (systemInfoHelper.IsReallyVista())
                process.StartInfo.Verb = "runas";
            process.Start();
        }

        public static string GetWebAppPath()
        {
            var context = HttpContext.Current;
            var result = string.Empty;

            if (context != null && context.Request != null)
            {
                Uri uri = context.Request.Url;
                result = string.Format("{0}://{1}{2}{3}",
                    uri.Scheme, uri.Host, uri.IsDefaultPort ? string.Empty : ":" + uri.Port, context.Request.ApplicationPath).TrimEnd('/');
            }
            return result;
        }

        public static string ExpandTemplateDir(string templateDir)
        {
            if (templateDir == null)
                templateDir = Directory.GetCurrentDirectory();

            // Only "~/" paths are mapped, and only during a request; otherwise the string goes on
            // unchanged.
            if (templateDir.StartsWith("~/"))
            {
                HttpContext requestCtx = HttpContext.Current;
                if (requestCtx != null && requestCtx.Request != null)
                    templateDir = requestCtx.Server.MapPath(templateDir);
            }

            // Makes a relative path absolute against the current directory.
            templateDir = new DirectoryInfo(templateDir).FullName;

            return templateDir;
        }
    }
}
