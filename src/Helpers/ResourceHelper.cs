/*
 * Loads an embedded manifest resource from an assembly, given either as an object or as a file
 * loaded with Assembly.LoadFile, and returns it as a stream, a string or a byte array. Every
 * reader goes through GetResourceStream(Assembly, string). That method first looks for the name
 * with ".confused" appended and LZMA-decompresses it through SevenZipHelper, falling back to the
 * plain name. A missing resource yields null rather than an exception.
 */
using System;
using System.IO;
using System.Reflection;
using SevenZip.Compression.LZMA;

namespace Rentano.Utils.Helpers
{
    public static class ResourceHelper
    {
        public static Stream GetResourceStream(string assemblyFile, string resourceFullName)
        {
            if (string.IsNullOrEmpty(assemblyFile)) throw new ArgumentNullException("assemblyFile");
            if (string.IsNullOrEmpty(resourceFullName)) throw new ArgumentNullException("resourceFullName");

            // Assembly.LoadFile needs an absolute path.
            var resourceAssembly = Assembly.LoadFile(assemblyFile);
            return GetResourceStream(resourceAssembly, resourceFullName);
        }

        public static Stream GetResourceStream(Assembly resourceAssembly, string resourceFullName)
        {
            if (resourceAssembly == null) throw new ArgumentNullException("resourceAssembly");
            if (string.IsNullOrEmpty(resourceFullName)) throw new ArgumentNullException("resourceFullName");

            // When both exist, the suffixed resource wins over the plain one.
            var stream = resourceAssembly.GetManifestResourceStream(resourceFullName + ".confused");

            if (stream != null)
                stream = SevenZipHelper.Decompress(stream);
            else
                stream = resourceAssembly.GetManifestResourceStream(resourceFullName);

            return stream;
        }

        public static string GetResourceString(string assemblyFile, string resourceFullName)
        {
            if (string.IsNullOrEmpty(assemblyFile)) throw new ArgumentNullException("assemblyFile");

            var resourceAssembly = Assembly.LoadFile(assemblyFile);
            return GetResourceString(resourceAssembly, resourceFullName);
        }

        public static string GetResourceString(Assembly resourceAssembly, string resourceFullName)
        {
            if (resourceAssembly == null) throw new ArgumentNullException("resourceAssembly");
            if (string.IsNullOrEmpty(resourceFullName)) throw new ArgumentNullException("resourceFullName");

            Stream stream = GetResourceStream(resourceAssembly, resourceFullName);
            if(stream == null)
                return null;

            // StreamReader uses UTF-8 unless a byte-order mark says otherwise, and disposing it
            // also closes the resource stream.
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        public static byte[] GetResourceBytes(Assembly resourceAssembly, string resourceFullName)
        {
            // Null arguments are checked inside GetResourceStream, which throws
            // ArgumentNullException.
            Stream stream = GetResourceStream(resourceAssembly, resourceFullName);
            if (stream == null)
                return(null);

            var ms = new MemoryStream();
            const int size = 8 * 1024;
            var buffer = new byte[size];

            // Copies in 8 KB chunks until Read returns 0, so it works for streams whose length is
            // not known in advance.
            using (var r = new BinaryReader(stream))
            {
                int count;
                while ((count = r.Read(buffer, 0, buffer.Length)) != 0)
                    ms.Write(buffer, 0, count);
            }

            ms.Close();
            // ToArray still works on a closed MemoryStream and returns every byte written.
            return ms.ToArray();
        }

        public static byte[] GetResourceBytes(string assemblyFile, string resourceFullName)
        {
            if (string.IsNullOrEmpty(assemblyFile)) throw new ArgumentNullException("assemblyFile");

            var resourceAssembly = Assembly.LoadFile(assemblyFile);
            return GetResourceBytes(resourceAssembly, resourceFullName);
        }
    }
}
