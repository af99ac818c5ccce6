using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Rentano.Utils.Encryption {
    /// <summary>
    /// Encapsolate different cryptographic operations
    /// </summary>
    public sealed class Hash {
        /// <summary>
        /// Private constructor; only the static members are meant to be used.
        /// </summary>
        private Hash() {
        }

        /// <summary>
        /// Create password hash from given parameters (internaly uses SHA1 algorithm).
        /// </summary>
        public static string CreatePasswordHash(string pwd, string salt, IEncoder encoder) {
            // The password comes first and the salt is appended ("abc" + "xyz" hashes "abcxyz").
            // Stored hashes match only with the same order, salt and encoder.
            string saltAndPwd = pwd + salt;
            return SHA1Hash(saltAndPwd, encoder);
        }

        /// <summary>
        /// Calculate SHA1 hash.
        /// </summary>
        public static string SHA1Hash(string plain, IEncoder encoder) {
            return CalculateHash(new SHA1CryptoServiceProvider(), plain, encoder);
        }

        /// <summary>
        /// Calculate MD5 hash.
        /// </summary>    
        public static string MD5Hash(string plain, IEncoder encoder) {
            return CalculateHash(new MD5CryptoServiceProvider(), plain, encoder);
        }

        private static string CalculateHash(HashAlgorithm hashAlgorithm, string plain, IEncoder encoder) {
            // Convert plain text into a byte array.
            byte[] plainText = Encoding.UTF8.GetBytes(plain);

            // Compute hash value of our plain text.
            byte[] hashedValue = hashAlgorithm.ComputeHash(plainText);

            // The encoder sets the output form. A 20-byte SHA1 digest gives 40 hex or 28 Base64
            // characters; a 16-byte MD5 digest gives 32 or 24.
            return encoder.ToString(hashedValue);
        }

        /// <summary>
        /// Create cryptographic pseudo-random salt vor given length.
        /// </summary>
        public static string CreateSalt(int size, IEncoder encoder) {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // size counts random bytes, not output characters: 16 bytes give 24 Base64 or 32 hex
            // characters. A negative size throws OverflowException.
            byte[] s = new byte[size];
            rng.GetBytes(s);
            return encoder.ToString(s);
        }
    }
}
