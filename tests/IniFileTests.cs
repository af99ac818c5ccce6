/*
 * Tests IniFile in a fresh temp folder per test, deleted on Dispose: the static read and write
 * calls, the instance's typed getters and setters and its common section, section listing, and
 * rejection of bad paths and unparseable values.
 */
using System;
using System.IO;
using Rentano.Utils.Helpers;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class IniFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public IniFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StaticReadAndWrite()
        {
            // ProxySettings joins folder and file with '\', as on Windows.
            string path = _folder + "\\static.ini";

            // A file or key that does not exist reads as an empty string instead of throwing.
            Assert.Equal("", IniFile.IniReadValue(path, "S", "k"));
            IniFile.IniWriteValue(path, "Sekcja", "klucz", "  wartość  ");
            IniFile.IniWriteValue(path, "Sekcja", "inny", "2");
            // Section and key names match regardless of case, so this replaces the existing entry;
            // the file keeps the first spelling and key order.
            IniFile.IniWriteValue(path, "SEKCJA", "KLUCZ", "nowa");

            Assert.Equal("[Sekcja]\r\nklucz=nowa\r\ninny=2\r\n", File.ReadAllText(Path.Combine(_folder, "static.ini")));
            Assert.Equal("nowa", IniFile.IniReadValue(path, "sekcja", "Klucz"));
            Assert.Equal("", IniFile.IniReadValue(path, "Sekcja", "brak"));
            Assert.Equal("", IniFile.IniReadValue(path, "Brak", "klucz"));

            IniFile.IniWriteValue(path, "Sekcja", "długi", new string('x', 300));
            // Reads are capped, so a 300-character value comes back as 254 characters.
            Assert.Equal(254, IniFile.IniReadValue(path, "Sekcja", "długi").Length);
        }

        [Fact]
        public void InstanceReadsAndWritesTypedValuesAndEnumerates()
        {
            var ini = new IniFile(Path.Combine(_folder, "typed.ini"));
            var date = new DateTime(2026, 12, 13, 15, 30, 0);

            Assert.Empty(ini.SectionNames());
            // The indexer uses the common section, named Common by default, as the GetString call
            // below shows.
            ini["wspólny"] = "w";
            ini.SetInteger("Liczby", "int", -42);
            ini.SetDouble("Liczby", "double", 2.5);
            ini.SetDateTime("Daty", "data", date);
            ini.SetString("Daty", "tekst", "a = b");

            Assert.Equal("w", ini["wspólny"]);
            Assert.Equal("w", ini.GetString("Common", "wspólny"));
            Assert.Equal(-42, ini.GetInteger("liczby", "INT"));
            Assert.Equal(2.5, ini.GetDouble("Liczby", "double"));
            Assert.Equal(date, ini.GetDateTime("Daty", "data"));
            // Sections are listed in the order they were first written.
            Assert.Equal(new[] { "Common", "Liczby", "Daty" }, ini.SectionNames());
            // SectionContents gives key=value lines; everything after the first = is kept,
            // including a later =.
            Assert.Equal(new[] { "data=" + date, "tekst=a = b" }, ini.SectionContents("daty"));
            Assert.Empty(ini.SectionContents("brak"));

            // Changing CommonSectionName points the indexer at another section; null restores
            // Common.
            ini.CommonSectionName = "Inna";
            Assert.Equal("", ini["wspólny"]);
            ini.CommonSectionName = null;
            Assert.Equal("Common", ini.CommonSectionName);
        }

        [Fact]
        public void RejectsRelativePathsAndValuesThatDoNotParse()
        {
            Assert.Throws<ArgumentException>(() => new IniFile("relative.ini"));
            Assert.Throws<ArgumentNullException>(() => new IniFile(""));

            var ini = new IniFile(Path.Combine(_folder, "bad.ini"));
            ini.SetString("S", "tekst", "abc");
            Assert.Throws<FormatException>(() => ini.GetInteger("S", "tekst"));
            // A missing key reads as empty, and empty text fails to parse just as non-numeric text
            // does.
            Assert.Throws<FormatException>(() => ini.GetDouble("S", "brak"));
            Assert.Throws<FormatException>(() => ini.GetDateTime("S", "tekst"));
        }
    }
}
