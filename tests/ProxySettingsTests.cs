/*
 * Tests ProxySettings storing and reading a proxy, its defaults when no proxy or user is stored,
 * its argument checks, and import from browser profile files. ProxyFolders points the data and
 * config folders at a random temp root, so the settings file and the profiles live there. The
 * fixture is shared across the Dialogs collection and reset before each test.
 */
using System;
using System.IO;
using System.Net;
using Rentano.Utils.ProxyManager;
using Xunit;

namespace Rentano.Utils.Tests
{
    /// <summary>
    /// Points LocalApplicationData and ApplicationData (XDG_DATA_HOME and XDG_CONFIG_HOME under Mono)
    /// at a folder of the tests' own before ProxySettings reads them.
    /// </summary>
    public class ProxyFolders : IDisposable
    {
        /// <summary>
        /// A new GUID per fixture keeps separate runs from sharing folders.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "proxy-" + Guid.NewGuid());

        public ProxyFolders()
        {
            // The data folder holds the stored settings and the config folder holds the profiles
            // written by WriteConfig.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        }

        public string IniFile
        {
            // The file SetProxySettings is expected to create under the data folder.
            get { return Path.Combine(Root, "data", "TelroVo Polska", "wk.ini"); }
        }

        /// <summary>
        /// Writes a file under ApplicationData, creating its folders.
        /// </summary>
        public void WriteConfig(string relativePath, string content)
        {
            string path = Path.Combine(Root, "config", relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        public void Reset()
        {
            // Deleting the root removes both the stored settings and any profiles; later writes
            // create the folders again.
            if (Directory.Exists(Root))
                Directory.Delete(Root, true);
        }

        public void Dispose()
        {
            Reset();
        }
    }

    [Collection("Dialogs")]
    public class ProxySettingsTests
    {
        private readonly ProxyFolders _folders;

        public ProxySettingsTests(ProxyFolders folders)
        {
            _folders = folders;
            _folders.Reset();
        }

        [Fact]
        public void StoresAndReadsProxyWithCredentials()
        {
            Assert.True(ProxySettings.SetProxySettings("proxy.local", 3128, "jan", "tajne"));

            // Saving creates the settings file under the redirected data folder.
            Assert.True(File.Exists(_folders.IniFile));
            Assert.Equal(new Uri("http://proxy.local:3128"), ProxySettings.GetProxyUri());
            var credentials = (NetworkCredential)ProxySettings.GetCredentials();
            Assert.Equal("jan", credentials.UserName);
            Assert.Equal("tajne", credentials.Password);
            // Proxy combines the stored URI and the credentials into one WebProxy.
            var proxy = (WebProxy)ProxySettings.Proxy;
            Assert.Equal(new Uri("http://proxy.local:3128"), proxy.Address);
            Assert.Equal("jan", ((NetworkCredential)proxy.Credentials).UserName);
        }

        [Fact]
        public void WithoutStoredProxyOrUserTheDefaultsAreUsed()
        {
            Assert.Null(ProxySettings.GetProxyUri());
            // With nothing stored, Proxy is the framework's default proxy instance itself.
            Assert.Same(WebRequest.DefaultWebProxy, ProxySettings.Proxy);

            // The URI overload with a null user stores only the address, so default network
            // credentials are returned; the trailing slash is gone when the URI is read back.
            Assert.True(ProxySettings.SetProxySettings(new Uri("http://inny.local:8080/"), null, null));
            Assert.Equal(new Uri("http://inny.local:8080"), ProxySettings.GetProxyUri());
            Assert.Same(CredentialCache.DefaultNetworkCredentials, ProxySettings.GetCredentials());

            ProxySettings.ClearConfiguration();
            Assert.Null(ProxySettings.GetProxyUri());
            Assert.Same(WebRequest.DefaultWebProxy, ProxySettings.Proxy);
        }

        [Fact]
        public void RejectsEmptyHostBadPortAndBadAddress()
        {
            Assert.Equal("host", Assert.Throws<ArgumentNullException>(() => ProxySettings.SetProxySettings("", 80, null, null)).ParamName);
            // Port 0 fails with ParamName port; a host with a space fails only when it is turned
            // into a URI.
            Assert.Equal("port", Assert.Throws<ArgumentException>(() => ProxySettings.SetProxySettings("a.local", 0, null, null)).ParamName);
            Assert.Throws<UriFormatException>(() => ProxySettings.SetProxySettings("zły host", 80, null, null));
            Assert.Throws<ArgumentNullException>(() => ProxySettings.SetProxySettings(null, "u", "p"));
            // None of the rejected calls leaves a settings file behind.
            Assert.False(File.Exists(_folders.IniFile));
        }

        [Fact]
        public void ImportsFromTheDefaultFirefoxProfile()
        {
            // Without a profile, the import gives null instead of throwing.
            Assert.Null(ProxySettings.GetFirefoxProxyUri());
            // The profile marked Default=1 is chosen over Profile0, which comes first.
            _folders.WriteConfig("Mozilla/Firefox/profiles.ini", "[General]\r\nStartWithLastProfile=1\r\n\r\n[Profile0]\r\nName=stary\r\nPath=Profiles/stary\r\n\r\n[Profile1]\r\nName=domyslny\r\nIsRelative=1\r\nPath=Profiles/domyslny\r\nDefault=1\r\n");
            // Host and port come from the http and http_port preferences, and type 1 selects the
            // manual proxy.
            _folders.WriteConfig("Mozilla/Firefox/Profiles/domyslny/prefs.js", "user_pref(\"network.proxy.http\", \"fx.local\");\nuser_pref(\"network.proxy.http_port\", 8081);\nuser_pref(\"network.proxy.type\", 1);\n");

            Assert.Equal(new Uri("http://fx.local:8081"), ProxySettings.GetFirefoxProxyUri());
        }

        [Fact]
        public void MozillaProfileWithoutManualProxyGivesNull()
        {
            _folders.WriteConfig("Mozilla/Mozilla/profiles.ini", "[Profile0]\r\nName=default\r\nPath=p\r\n");
            _folders.WriteConfig("Mozilla/Mozilla/p/prefs.js", "user_pref(\"network.proxy.http\", \"m.local\");\nuser_pref(\"network.proxy.http_port\", 81);\nuser_pref(\"network.proxy.type\", 0);\n");
            // Type 0 gives null even though host and port are set.
            Assert.Null(ProxySettings.GetMozillaProxyUri());

            _folders.WriteConfig("Mozilla/Mozilla/p/prefs.js", "user_pref(\"network.proxy.http\", \"m.local\");\nuser_pref(\"network.proxy.http_port\", 81);\nuser_pref(\"network.proxy.type\", 1);\n");
            Assert.Equal(new Uri("http://m.local:81"), ProxySettings.GetMozillaProxyUri());
        }

        [Fact]
        public void ImportsFromOpera()
        {
            string ini = "Opera/Opera/profile/opera6.ini";
            Assert.Null(ProxySettings.GetOperaProxyUri());

            _folders.WriteConfig(ini, "[Proxy]\r\nUse HTTP=0\r\nHTTP server=http://op.local:8000\r\n");
            // Use HTTP=0 turns the stored server off.
            Assert.Null(ProxySettings.GetOperaProxyUri());

            _folders.WriteConfig(ini, "[Proxy]\r\nUse HTTP=1\r\nHTTP server=http://op.local:8000\r\n");
            Assert.Equal(new Uri("http://op.local:8000"), ProxySettings.GetOperaProxyUri());

            _folders.WriteConfig(ini, "[Proxy]\r\nUse HTTP=1\r\nHTTP server=127.0.0.1:8001\r\n");
            Assert.Equal(new Uri("http://127.0.0.1:8001"), ProxySettings.GetOperaProxyUri());

            _folders.WriteConfig(ini, "[Proxy]\r\nUse HTTP=1\r\nHTTP server=op.local:8002\r\n");
            Assert.Equal(new Uri("http://op.local:8002"), ProxySettings.GetOperaProxyUri());
        }
    }
}
