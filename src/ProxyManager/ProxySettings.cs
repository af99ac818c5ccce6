/*
 * Reads and writes an HTTP proxy setting kept in one INI section of a per-user file, and turns it
 * into an IWebProxy for callers through the Proxy property. The Proxy property goes through
 * GetProxy, which builds a WebProxy from GetProxyUri and GetCredentials and falls back to the
 * system default proxy when no stored address forms a URI. SetProxySettings and ClearConfiguration
 * write the same host, port, user and pass keys that those readers parse, with the password kept
 * Base64-encoded. Separate helpers read the manual proxy set in Firefox, Mozilla or Opera profile
 * files and return it as a Uri without storing it.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using NLog;
using Rentano.Utils.Helpers;

namespace Rentano.Utils.ProxyManager
{
    public static class ProxySettings
    {
        private static Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The settings file sits in a fixed subfolder of the per-user local application data
        /// folder; SetProxySettings creates that folder when it is missing, but the readers do not.
        /// </summary>
        private static string configFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TelroVo Polska\\wk.ini");
        /// <summary>
        /// The single INI section that holds the host, port, user and pass keys read and written
        /// below.
        /// </summary>
        private static string sectionName = "proxySettings";

        /// <summary>
        /// Returns null rather than a proxy object when GetProxyUri finds nothing usable, so the
        /// Proxy property can substitute the system default; each call rereads the file and writes
        /// one info log line.
        /// </summary>
        private static WebProxy GetProxy()
        {
            Uri proxyUri = ProxySettings.GetProxyUri();

            if (proxyUri != null)
            {
                WebProxy ret = new WebProxy(proxyUri);
                // The credentials come from the same file; when no user is stored they are the
                // process's default network credentials.
                ret.Credentials = ProxySettings.GetCredentials();

                _logger.Info("Proxy: " + ret.Address.ToString());

                return ret;
            }
            else
            {
                _logger.Info("Proxy: (default system proxy) ");
                return null;
            }
        }

        /// <summary>
        /// Reads the manual HTTP proxy of a Mozilla-family profile: profiles.ini picks the profile,
        /// and that profile's prefs.js supplies the proxy prefs. Returns null when the INI file is
        /// missing, the proxy type pref is absent or not 1, or no host with a positive port is
        /// found.
        /// </summary>
        private static Uri GetMozillaProductProxy(string profileIniPath)
        {
            if (!File.Exists(profileIniPath))
            {
                return null;
            }

            Uri proxyUri;

            int profileIndex = 0;
            string profileFolderSection;

            // Scans Profile0, Profile1 and onward until a section has Default=1 or has no Name; in
            // the second case Profile0 is used. Example: Profile0 with a Name and no Default plus
            // Profile1 with Default=1 selects Profile1; if neither is marked default, the scan
            // stops at the empty Profile2 and falls back to Profile0.
            while (true)
            {
                profileFolderSection = string.Format("Profile{0}", profileIndex);

                if (string.IsNullOrEmpty(IniFile.IniReadValue(profileIniPath, profileFolderSection, "Name")))
                {
                    profileFolderSection = "Profile0";
                    break;
                }
                else
                {
                    if (IniFile.IniReadValue(profileIniPath, profileFolderSection, "Default") == "1")
                    {
                        break;
                    }
                }

                profileIndex++;
            }

            string profilesFolder = IniFile.IniReadValue(profileIniPath, profileFolderSection, "Path");

            // A relative profile Path is resolved against the folder that holds profiles.ini.
            if (!Path.IsPathRooted(profilesFolder))
            {
                profilesFolder = Path.Combine(Path.GetDirectoryName(profileIniPath), profilesFolder);
            }

            profilesFolder.Replace('/', '\\');
            profilesFolder = Path.Combine(profilesFolder, "prefs.js");

            string profileJsContent = File.ReadAllText(profilesFolder);
            // Template for a line of the form user_pref("name", value); with optional whitespace,
            // where {0} is the pref name and {1} is a capture pattern for the value.
            string pattern = @"user_pref\(\s*""{0}""\s*,\s*{1}\s*\)\s*;";

            string proxyAddr = string.Empty;
            int proxyPort = 0;

            Regex regex = new Regex(string.Format(pattern, "network.proxy.type", @"(?<proxyType>\d)"), RegexOptions.IgnoreCase);
            Match match = regex.Match(profileJsContent);

            // Only proxy type 1 is handled; any other value, or a missing pref, returns null
            // before the address is looked up.
            if (match.Success && match.Groups["proxyType"].Value == "1")
            {
                // The lazy capture takes the quoted text up to the first quote that is followed by
                // the closing parenthesis and semicolon.
                regex = new Regex(string.Format(pattern, "network.proxy.http", "\"(?<proxyAddr>.*?)\""), RegexOptions.IgnoreCase);
                match = regex.Match(profileJsContent);

                if (match.Success)
                {
                    proxyAddr = match.Groups["proxyAddr"].Value;

                    regex = new Regex(string.Format(pattern, "network.proxy.http_port", @"(?<proxyPort>\d*?)"), RegexOptions.IgnoreCase);
                    match = regex.Match(profileJsContent);

                    // If the port pref is not found, proxyPort stays 0 and the check below rejects
                    // the result.
                    if (match.Success)
                    {
                        proxyPort = int.Parse(match.Groups["proxyPort"].Value);
                    }
                }
            }
            else
            {
                return null;
            }

            if (!string.IsNullOrEmpty(proxyAddr) && proxyPort > 0 && Uri.TryCreate(string.Format("http://{0}:{1}", proxyAddr, proxyPort), UriKind.Absolute, out proxyUri))
            {
                return proxyUri;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Never returns null: a stored proxy comes back as a WebProxy, otherwise
        /// WebRequest.DefaultWebProxy is returned. Each read builds a new object from the file.
        /// </summary>
        public static IWebProxy Proxy
        {
            get
            {
                IWebProxy w = GetProxy();

                if (w == null)
                {
                    return WebRequest.DefaultWebProxy;
                }

                return w;
            }
        }

        public static Uri GetProxyUri()
        {
            string host = IniFile.IniReadValue(ProxySettings.configFilePath, ProxySettings.sectionName, "host");
            string port = IniFile.IniReadValue(ProxySettings.configFilePath, ProxySettings.sectionName, "port");

            string connectString = "http://" + host + ":" + port;
            connectString = connectString.Trim(new char[] { ':' });

            if (!string.IsNullOrEmpty(connectString) && Uri.IsWellFormedUriString(connectString, UriKind.RelativeOrAbsolute))
            {
                return new Uri(connectString);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Only the host and port of proxyUri are kept; the scheme, path and query are dropped
        /// before the string overload validates and stores them.
        /// </summary>
        public static bool SetProxySettings(Uri proxyUri, string user, string pass)
        {
            if (proxyUri == null)
            {
                throw new ArgumentNullException("proxyUri");
            }

            return SetProxySettings(proxyUri.Host, proxyUri.Port, user, pass);
        }

        /// <summary>
        /// Throws on an empty host, a port of zero or less, or a host and port that do not form an
        /// absolute http URI. Returns false only when the settings folder cannot be created, and
        /// true after writing.
        /// </summary>
        public static bool SetProxySettings(string host, int port, string user, string pass)
        {
            if (String.IsNullOrEmpty(host))
            {
                throw new ArgumentNullException("host");
            }
            if (port <= 0)
            {
                throw new ArgumentException("Wartość musi być większa od zera", "port");
            }

            string uriStr = "http://" + host + ":" + port;
            Uri dummy;

            if (!Uri.TryCreate(uriStr, UriKind.Absolute, out dummy))
            {
                throw new UriFormatException();
            }

            if (!Directory.Exists(Path.GetDirectoryName(ProxySettings.configFilePath)))
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(ProxySettings.configFilePath));
                }
                catch (Exception)
                {
                    return false;
                }
            }

            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "host", host);
            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "port", port.ToString());

            // With a user, the password is stored as Base64 of its UTF-8 bytes, which
            // GetCredentials reverses, and a null password is stored as an empty one. Without a
            // user, both keys are blanked so earlier credentials are not picked up.
            if (!String.IsNullOrEmpty(user))
            {
                IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "user", user);
                IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "pass", Convert.ToBase64String(new UTF8Encoding().GetBytes(pass ?? string.Empty)));
            }
            else
            {
                IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "user", string.Empty);
                IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "pass", string.Empty);
            }

            return true;
        }

        /// <summary>
        /// Blanks the host and sets the port to 0, so GetProxyUri builds from an empty host; user
        /// and pass are emptied so GetCredentials falls back to the default credentials.
        /// </summary>
        public static void ClearConfiguration()
        {
            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "host", string.Empty);
            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "port", "0");

            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "user", string.Empty);
            IniFile.IniWriteValue(ProxySettings.configFilePath, ProxySettings.sectionName, "pass", string.Empty);
        }

        /// <summary>
        /// Reverses the encoding used by SetProxySettings: the pass value is Base64-decoded and
        /// read as UTF-8. An empty user selects CredentialCache.DefaultNetworkCredentials and the
        /// decoded password is ignored.
        /// </summary>
        public static ICredentials GetCredentials()
        {
            string user = IniFile.IniReadValue(ProxySettings.configFilePath, ProxySettings.sectionName, "user");
            string pass = new UTF8Encoding().GetString(Convert.FromBase64String(IniFile.IniReadValue(ProxySettings.configFilePath, ProxySettings.sectionName, "pass")));

            if (!string.IsNullOrEmpty(user))
            {
                return new NetworkCredential(user, pass);
            }
            else
            {
                return CredentialCache.DefaultNetworkCredentials;
            }
        }

        /// <summary>
        /// Firefox keeps its profiles.ini under the roaming application data folder; the shared
        /// Mozilla reader does the rest.
        /// </summary>
        public static Uri GetFirefoxProxyUri()
        {
            string iniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Firefox\profiles.ini");
            return GetMozillaProductProxy(iniPath);
        }

        /// <summary>
        /// Same lookup as for Firefox, using the profiles.ini under the Mozilla\Mozilla folder.
        /// </summary>
        public static Uri GetMozillaProxyUri()
        {
            string iniPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Mozilla\Mozilla\profiles.ini");
            return GetMozillaProductProxy(iniPath);
        }

        /// <summary>
        /// Reads the Proxy section of an Opera profile ini, and returns null unless the file exists
        /// and Use HTTP is 1.
        /// </summary>
        public static Uri GetOperaProxyUri()
        {
            string opera6Ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Opera\Opera\profile\opera6.ini");
            if (!File.Exists(opera6Ini))
            {
                return null;
            }
            if (IniFile.IniReadValue(opera6Ini, "Proxy", "Use HTTP") != "1")
            {
                return null;
            }

            Uri ret;

            if (!Uri.TryCreate(IniFile.IniReadValue(opera6Ini, "Proxy", "HTTP server"), UriKind.Absolute, out ret) || string.IsNullOrEmpty(ret.Host))
            {
                if (!Uri.TryCreate("http://" + IniFile.IniReadValue(opera6Ini, "Proxy", "HTTP server"), UriKind.Absolute, out ret))
                {
                    return null;
                }
            }
            return ret;
        }
    }
}
