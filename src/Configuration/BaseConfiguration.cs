using Rentano.Utils.Configuration;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.Configuration;

namespace Rentano.Utils.Configuration {
    /// <summary>
    /// Klasa bazowa dla klas konfiguracji typowego self-hosted servisu.
    /// 
    /// Konfiguracja powinna wyglądać przykładowo  tak:
    /// 
    /// <?xml version="1.0" encoding="utf-8" ?>
    /// <configuration>
    ///     <appSettings>
    ///         <add key="key1" value="val1" />
    ///         <add key="key2" value="val2" />
    ///     <appSettings/>
    /// <configuration/>
    /// </summary>
    public class BaseConfiguration {
        /// <summary>
        /// StringDictionary stores keys in lower case, so lookups ignore case and keys that differ
        /// only by case collide.
        /// </summary>
        StringDictionary _dictionary = new StringDictionary();   // klucz -> wartośc pary konfiguracyjnej

        /// <summary>
        /// Konfiguracja bazowa powstała na podstawie obiektu StringDictionary.
        /// </summary>
        protected StringDictionary Dictionary { get { return _dictionary; } set { _dictionary = value; } }

        public BaseConfiguration() {
        }

        /// <summary>
        /// Konfiguracja bazowa powstała na podstawie istniejącego obiektu klasy Configuration.
        /// </summary>
        public BaseConfiguration(System.Configuration.Configuration configuration) {
            // Load clears the dictionary first, so any earlier entries are replaced rather than
            // merged.
            Load(configuration);
        }

        /// <summary>
        /// Konfiguracja bazowa na podstawie podanego pliku konfiguracyjnego.
        /// </summary>
        public BaseConfiguration(string configurationFile, bool isWebConfig) {
            System.Configuration.Configuration con;
            if (isWebConfig) {
                // The Web.config default relies on a live request through HttpContext.Current, so
                // an empty name works only inside request handling.
                if (string.IsNullOrEmpty(configurationFile))
                    configurationFile = HttpContext.Current.Request.ApplicationPath + "/Web.config";
                con = WebConfigurationManager.OpenWebConfiguration(configurationFile);
            } else {
                // Outside the web there is no default file, so a null or empty name is rejected.
                if (string.IsNullOrEmpty(configurationFile))
                    throw new ArgumentNullException("configurationFile", "brak nazwy pliku konfiguracyjnego");
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = configurationFile;
                // ConfigurationUserLevel.None opens only the mapped file, with no per-user
                // overlay.
                con = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
            }
            Load(con);
        }

        /// <summary>
        /// Konfiguracja bazowa na podstawie podanego StringDictionary.
        /// </summary>
        public BaseConfiguration(StringDictionary dictionary) {
            // A null argument throws here. Keys that differ only by case collide, and Add then
            // throws ArgumentException.
            foreach (string key in dictionary.Keys)
                _dictionary.Add(key, dictionary[key]);
        }

        /// <summary>
        /// Utworzenie obiektu konfiguracji na podstawie obiektu klasy Configuration.
        /// </summary>
        /// <param name="configuration">istniejący obiekt klasy Configuration powstały na podstawie pliku konfiguracyjnego</param>
        public void Load(System.Configuration.Configuration configuration) {
            if (configuration == null) throw new ArgumentNullException("configuration", "obiekt konfiguracji jest pusty");
            // Clearing first lets Load run again; otherwise Add would throw on keys already
            // present.
            _dictionary.Clear();
            AppSettingsSection settings = configuration.AppSettings;
            foreach (string key in settings.Settings.AllKeys) {
                _dictionary.Add(key, settings.Settings[key].Value);
            }
        }

        /// <summary>
        /// Zwrócenie na podstawie klucza wartości parametru konfiguracyjnego.
        /// </summary>
        /// <param name="key">klucz</param>
        /// <returns>wartość</returns>
        public string this[string key] {
            get {
                // Missing keys and empty values are both errors, so this indexer never returns
                // null or an empty string.
                if (!_dictionary.ContainsKey(key)) throw new ConfigurationErrorsException("brak klucza konfiguracji " + key);
                string val = _dictionary[key];
                if (string.IsNullOrEmpty(val)) throw new ConfigurationErrorsException("brak wartości dla klucza konfiguracji " + key);
                return val;
            }
        }

        /// <summary>
        /// Sprawdza czy wszystkie wartości w konfiguracji są unikalne
        /// </summary>
        public bool AreValuesUnique() {
            // Two null values count as duplicates. For example, {a=1, b=2, c=1} gives false, and
            // an empty dictionary gives true.
            System.Collections.Generic.List<string> vals = new System.Collections.Generic.List<string>();
            foreach (string val in Dictionary.Values) {
                if (vals.Contains(val)) return false;
                vals.Add(val);
            }
            return true;
        }

        /// <summary>
        /// Zwraca katalog w którym znajduje się plik wykonywalny tej usługi. Używane do prostszego wyszukiwania plików konfiguracyjnych.
        /// </summary>
        public static string BinPath {
            get {
                // CodeBase is a file URI, so LocalPath turns it into a disk path first. It names
                // the assembly holding this class, which matches the executable's folder only when
                // both are deployed together.
                return Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            }
        }
    }
}
