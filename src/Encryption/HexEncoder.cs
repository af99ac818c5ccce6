using System;
using System.Linq;
using System.Text;

namespace Rentano.Utils.Encryption {
    /// <summary>
    /// Hexadecimal encoder
    /// </summary>
    public class HexEncoder : IEncoder {
        #region IEncoder Members

        /// <summary>
        /// Convert string (hex) to byte array
        /// </summary>
        public byte[] FromString(string source) {
            // ignore non hex characters (e.g., spaces)
            source = System.Text.RegularExpressions.Regex.Replace(source.ToUpper(), "[^0-9A-F]", string.Empty);
            // Input must have an even number of hex digits after filtering. With an odd count, the
            // last Substring call throws. For example, "0a ff" becomes "0AFF", which gives {0x0A,
            // 0xFF}.
            byte[] raw = new byte[source.Length / 2];
            for (int i = 0; i < source.Length; i += 2) {
                raw[i / 2] = byte.Parse(source.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return raw;
        }

        /// <summary>
        /// Convert byte array to string (hex)
        /// </summary>
        public string ToString(byte[] source) {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < source.Length; i++) {
                // "x2" writes two lowercase digits per byte and keeps the leading zero, so 10
                // becomes "0a". An empty array gives an empty string.
                builder.Append(source[i].ToString("x2"));
            }
            return builder.ToString();
        }

        #endregion
    }
}
