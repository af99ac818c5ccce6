/*
 * Tests the hashing helpers with both encoders, salt creation, hex decoding, and PasswordChecker
 * and PasswordGenerator on fixed and random input.
 */
using System.Linq;
using Rentano.Utils.Encryption;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class EncryptionTests
    {
        [Fact]
        public void HashesWithHexAndBase64Encoders()
        {
            // The expected strings are fixed digests of "abc", in hex for SHA-1 and in Base64 for
            // MD5.
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Hash.SHA1Hash("abc", new HexEncoder()));
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", Hash.MD5Hash("abc", new Base64Encoder()));
            // The password goes before the salt.
            Assert.Equal(Hash.SHA1Hash("tajnesól", new HexEncoder()), Hash.CreatePasswordHash("tajne", "sól", new HexEncoder()));
        }

        [Fact]
        public void SaltHasTheAskedLengthAndDiffers()
        {
            var encoder = new Base64Encoder();
            string salt = Hash.CreateSalt(16, encoder);

            // The salt is decoded with the same encoder to count its raw bytes, because the Base64
            // text is longer than 16 characters.
            Assert.Equal(16, encoder.FromString(salt).Length);
            Assert.NotEqual(salt, Hash.CreateSalt(16, encoder));
        }

        [Fact]
        public void HexEncoderSkipsNonHexCharacters()
        {
            // Spaces, dashes and line breaks are skipped and case is ignored, so the six hex
            // digits give three bytes.
            Assert.Equal(new byte[] { 0x0a, 0x1b, 0xff }, new HexEncoder().FromString("0a 1B-f\r\nF"));
            Assert.Equal("000aff", new HexEncoder().ToString(new byte[] { 0, 10, 255 }));
        }

        [Fact]
        public void CheckerCountsCharactersAndRatesStrength()
        {
            var checker = new PasswordChecker();
            checker.Check("aB3$x");

            // "aB3$x" has 5 characters: a and x are lowercase, B is uppercase, 3 is a digit and $
            // is special.
            Assert.Equal(new[] { 5, 2, 1, 1, 1 }, new[] { checker.PasswordLength, checker.LowerCaseCount, checker.UpperCaseCount, checker.DigitCount, checker.SpecialCount });
            Assert.Equal(PasswordStrength.Weak, checker.Strength);
            // The arguments are minimum lowercase, uppercase, digit, special and length counts, so
            // asking for a sixth character or a third lowercase letter fails.
            Assert.True(checker.IsAcceptable(2, 1, 1, 1, 5));
            Assert.False(checker.IsAcceptable(2, 1, 1, 1, 6));
            Assert.False(checker.IsAcceptable(3, 1, 1, 1, 5));

            checker.Check("abc");
            Assert.Equal(PasswordStrength.VeryWeak, checker.Strength);
            // The string overload checks the password it is given, and 31 characters with all four
            // kinds rate VeryStrong.
            Assert.True(checker.IsAcceptable(new string('a', 8) + "A1!" + new string('Z', 20), 1, 1, 1, 1, 31));
            Assert.Equal(PasswordStrength.VeryStrong, checker.Strength);
        }

        [Fact]
        public void GeneratorGivesAcceptablePasswordOfAskedLength()
        {
            string password = PasswordGenerator.Generate(12);

            Assert.Equal(12, password.Length);
            Assert.DoesNotContain('<', password);
            Assert.True(new PasswordChecker().IsAcceptable(password, 1, 1, 1, 1, 12));
        }
    }
}
