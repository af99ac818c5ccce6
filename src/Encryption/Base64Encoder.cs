using System;

namespace Rentano.Utils.Encryption {
    /// <summary>
    /// Base64 encoder
    /// </summary>
    public class Base64Encoder : IEncoder {
        #region IEncoder Members

        /// <summary>
        /// Convert string (Base64) to byte array
        /// </summary>
        public byte[] FromString(string source) {
            // Throws ArgumentNullException on null and FormatException on text that is not valid
            // Base64.
            return Convert.FromBase64String(source);
        }

        /// <summary>
        /// Convert byte array to string (Base64)
        /// </summary>
        public string ToString(byte[] source) {
            return Convert.ToBase64String(source);
        }

        #endregion
    }
}
