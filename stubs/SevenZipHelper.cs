// Stand-in for the outside LZMA SDK helper that src/Helpers/ResourceHelper.cs calls; no registry
// here serves it. Only the called member is written: it reads the LZMA-alone header and hands the
// decoding on to SharpCompress.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public static class SevenZipHelper
    {
        /// <summary>
        /// Decodes LZMA-alone data: 5 property bytes, the uncompressed size as 8 bytes little-endian
        /// (all ones when unknown), then the compressed data.
        /// </summary>
        public static Stream Decompress(Stream inStream)
        {
            var reader = new BinaryReader(inStream);
            byte[] properties = reader.ReadBytes(5);
            long outSize = reader.ReadInt64();

            var result = new MemoryStream();
            using (var lzma = new LzmaStream(properties, inStream, -1, outSize))
                lzma.CopyTo(result);
            result.Position = 0;
            return result;
        }
    }
}
