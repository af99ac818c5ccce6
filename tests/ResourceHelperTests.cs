/*
 * Checks resource lookup by name in the test assembly. String and byte reads return the text of a
 * plain and a packed resource alike, and each lookup of a name that is not embedded gives null
 * instead of throwing.
 */
using System.IO;
using System.Text;
using Rentano.Utils.Helpers;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class ResourceHelperTests
    {
        /// <summary>
        /// Expected text of the packed resource once read back; its UTF-8 bytes are expected from
        /// the byte overload too.
        /// </summary>
        private static readonly string Packed = "Spakowany zasób LZMA, spakowany zasób LZMA, spakowany zasób LZMA.\n";

        [Fact]
        public void ReadsPlainAndCompressedResourcesByThePlainName()
        {
            var assembly = typeof(ResourceHelperTests).Assembly;

            Assert.Equal("Zażółć gęślą jaźń\n", ResourceHelper.GetResourceString(assembly, "Tests.sample.txt"));
            Assert.Equal(Packed, ResourceHelper.GetResourceString(assembly, "Tests.packed.txt"));
            // This overload takes the assembly's file path instead of the loaded assembly and must
            // give the same bytes as the string read.
            Assert.Equal(Encoding.UTF8.GetBytes(Packed), ResourceHelper.GetResourceBytes(assembly.Location, "Tests.packed.txt"));
            Assert.Equal(Encoding.UTF8.GetBytes("Zażółć gęślą jaźń\n"), ResourceHelper.GetResourceBytes(assembly, "Tests.sample.txt"));
        }

        [Fact]
        public void MissingResourceGivesNull()
        {
            var assembly = typeof(ResourceHelperTests).Assembly;

            Assert.Null(ResourceHelper.GetResourceString(assembly, "Tests.missing.txt"));
            Assert.Null(ResourceHelper.GetResourceBytes(assembly, "Tests.missing.txt"));
            Assert.Null(ResourceHelper.GetResourceStream(assembly.Location, "Tests.missing.txt"));
        }
    }
}
