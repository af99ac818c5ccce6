using System;
using System.Security.Principal;
using Microsoft.Win32;

namespace Rentano.Utils.Helpers
{
    public class SystemInfoHelper
    {
        public virtual bool IsCurrentUserAdministrator()
        {
            var windowsPrincipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            return windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public virtual int GetNumberOfLoggedInteractiveUsers()
        {
            int interactiveUsers = 0;
            string[] subKeys = Registry.Users.GetSubKeyNames();
            // Without administrator rights the result is always 1.
            if (!IsCurrentUserAdministrator())
                return 1; // in this case we are not able to check HKEY_USERS entries, we have only access to our own key

            foreach (string subKeyName in subKeys)
            {
                // Only SIDs with this prefix are counted.
                if (subKeyName.ToUpper().StartsWith("S-1-5-21"))
                {
                    // Keys that fail SID parsing, such as those with a "_Classes" suffix, throw
                    // and are skipped.
                    try
                    {
                        // check if it's proper SID
                        new SecurityIdentifier(subKeyName);

                        using (RegistryKey subKey = Registry.Users.OpenSubKey(subKeyName))
                        {
                            // A user without this key gets null here. The resulting exception is
                            // caught and the user is not counted.
                            RegistryKey environmentVariables = subKey.OpenSubKey("Volatile Environment");
                            try
                            {
                                if (environmentVariables.ValueCount > 0) // any values set in HKU\SID\Volatile Environment\ may indicate that user is logged in interactively
                                    interactiveUsers++;
                                
                            }
                            finally
                            {
                                if (environmentVariables != null)
                                    environmentVariables.Dispose();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
            }

            return interactiveUsers;
        }

        // to check if Windows Vista or higher (since Server 2008)
        public virtual bool IsReallyVista()
        {
            IntPtr kernel32 = HelpersNativeMethods.LoadLibrary("kernel32");
            if (kernel32 != IntPtr.Zero)
            {
                // This kernel32 export exists from Vista on, so its presence marks the version.
                if (HelpersNativeMethods.GetProcAddress(kernel32, "CreateThreadpoolWait") != IntPtr.Zero)
                    return true;
            }
            return false;
        }
    }
}
