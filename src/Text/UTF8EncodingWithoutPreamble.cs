using System.Text;

namespace Rentano.Utils.Text
{
    /// <summary>
    /// Klasa dziedzicząca po UTF8Encoding, zmieniona jest metoda GetPreamble - na zwracającą obiekt typu byte[] o długości 0
    /// </summary>
    public sealed class UTF8EncodingWithoutPreamble : UTF8Encoding
    {
        /// <summary>
        /// Shared instance; XmlString writes with it so no BOM appears at the start of the output.
        /// </summary>
        private static readonly UTF8EncodingWithoutPreamble instance = new UTF8EncodingWithoutPreamble();
        /// <summary>
        /// One zero-length array is shared and returned on every call.
        /// </summary>
        private static byte[] _preamble = new byte[0];
        /// <summary>
        /// Zwraca tablicę typu byte[] o długości zero
        /// </summary>
        public override byte[] GetPreamble()
        {
            return _preamble;
        }

        static UTF8EncodingWithoutPreamble() { }

        public static UTF8EncodingWithoutPreamble Instance
        {
            get
            {
                return instance;
            } 
        }
    }
}
