/*
 * Tests BaseConfiguration against appSettings written to temporary config files: lookup by key,
 * the errors for a missing key or an empty value, the check that values are unique, and rejection
 * of an empty path.
 */
using System;
using System.Configuration;
using System.IO;
using Rentano.Utils.Configuration;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class ConfigurationTests
    {
        private static BaseConfiguration Load(string settings)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\" ?><configuration><appSettings>" + settings + "</appSettings></configuration>");
            try
            {
                // The file is deleted in finally right after construction, so these tests rely on
                // BaseConfiguration reading every setting in its constructor.
                return new BaseConfiguration(file, false);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadsAppSettingsByKey()
        {
            var configuration = Load("<add key=\"host\" value=\"localhost\" /><add key=\"port\" value=\"8080\" />");

            Assert.Equal("localhost", configuration["host"]);
            Assert.Equal("8080", configuration["port"]);
            Assert.True(configuration.AreValuesUnique());
        }

        [Fact]
        public void MissingKeyEmptyValueAndRepeatedValues()
        {
            var configuration = Load("<add key=\"a\" value=\"x\" /><add key=\"b\" value=\"\" /><add key=\"c\" value=\"x\" />");

            Assert.Contains("brak klucza", Assert.Throws<ConfigurationErrorsException>(() => configuration["missing"]).Message);
            Assert.Contains("brak wartości", Assert.Throws<ConfigurationErrorsException>(() => configuration["b"]).Message);
            // Keys a and c share the value x, so the values are not unique even though b's empty
            // value is never read successfully.
            Assert.False(configuration.AreValuesUnique());
            Assert.Throws<ArgumentNullException>(() => new BaseConfiguration("", false));
        }
    }
}
