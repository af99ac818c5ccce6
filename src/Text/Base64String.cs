/*
 * Turns objects into Base64 text or Base64 files and back, using BinaryFormatter for the object
 * graph and a Base64Stream wrapped around the target or source stream for the text form. The
 * string methods go through a MemoryStream whose bytes are read or written as ASCII, while the
 * file methods put Base64Stream directly over a FileStream, so ObjectToString and ObjectToFile
 * produce the same form. Base64Stream is created with false on every writing path and with true on
 * every reading path.
 */
using System.IO;
using NORRADOR;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System;

namespace Rentano.Utils.Text
{
    /// <summary>
    /// Serializacja obiektów do postaci tekstu Base64
    /// </summary>
    public class Base64String : IObjectSerialization
    {
        /// <summary>
        /// Konwersja obiektu do postaci string w wersji Base64
        /// </summary>
        /// <param name="obj">Obiekt do zserializowania</param>
        /// <returns>Zserializowany string w wersji Base64</returns>
        public string ObjectToString(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            string ret = string.Empty;
            BinaryFormatter bf = new BinaryFormatter();

            // ms.ToArray runs only after the inner block has disposed the Base64Stream, so it
            // reads the buffer once that stream is finished; MemoryStream.ToArray still works if
            // the wrapper closed ms.
            using (MemoryStream ms = new MemoryStream())
            {
                using (Base64Stream bs = new Base64Stream(ms, false))
                {
                    bf.Serialize(bs, obj);
                }
                ret = Encoding.ASCII.GetString(ms.ToArray());
            }
            return ret;
        }
        /// <summary>
        /// Konwersja strumienia do określonego typu
        /// </summary>
        /// <typeparam name="T">Typ zwracany</typeparam>
        /// <param name="base64">Base64</param>
        /// <returns>Obiekt typu T</returns>
        public T StringToObject<T>(string base64) where T : class
        {
            // Null or empty input returns null instead of throwing.
            if (string.IsNullOrEmpty(base64))
            {
                return default(T);
            }
            T ret = default(T);
            BinaryFormatter bf = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream(Encoding.ASCII.GetBytes(base64)))
            {
                using (Base64Stream bs = new Base64Stream(ms, true))
                {
                    // The as cast returns null when the stored object is not a T, instead of
                    // throwing.
                    ret = bf.Deserialize(bs) as T;
                }
            }
            return ret;
        }

        public T FileToObject<T>(string fileName) where T : class
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            T ret = default(T);
            BinaryFormatter bf = new BinaryFormatter();
            // FileMode.Open throws when the file does not exist.
            using (FileStream fs = new FileStream(fileName, FileMode.Open))
            {
                using (Base64Stream bs = new Base64Stream(fs, true))
                {
                    ret = bf.Deserialize(bs) as T;
                }
            }
            return ret;
        }

        public void ObjectToFile(string fileName, object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            BinaryFormatter bf = new BinaryFormatter();
            // FileMode.Create overwrites an existing file.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                using (Base64Stream bs = new Base64Stream(fs, false))
                {
                    bf.Serialize(bs, obj);
                }
            }
        }
    }
}
