/*
 * Serializes objects to XML strings or files with XmlSerializer and reads them back, and offers
 * two string cleanups. RemoveDtd cuts out a DOCTYPE declaration, and NormalizeXml rewrites a
 * document without indentation or line breaks. NormalizeXml calls RemoveDtd first, then copies the
 * document node by node from an XmlTextReader into an XmlTextWriter, collapsing whitespace inside
 * text nodes through TextHelper. The string methods encode and decode with UTF-8 on both sides.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text;


namespace Rentano.Utils.Text
{
    /// <summary>
    /// Serializacja obiektów do postaci XML
    /// </summary>
    public class XmlString : IObjectSerialization
    {
        /// <summary>
        /// Usunięcie DTD z XML
        /// </summary>
        /// <param name="xml">XML</param>
        /// <returns>XML bez DTD</returns>
        public string RemoveDtd(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return xml;
            }
            // Only the first DOCTYPE is removed, from its start up to the first '>' after it.
            int dtdidx = xml.IndexOf("<!DOCTYPE");
            if (dtdidx != -1)
            {
                xml = xml.Remove(dtdidx, xml.IndexOf('>', dtdidx) - dtdidx + 1);
            }
            return xml;
        }
        /// <summary>
        /// Normalizacja XML - usunięcie wszystkich zbędnych znaków tj. spacje, znaki końca linii itd.
        /// W szczególności zerowanie właściwości XmlTextWriter.Formatting
        /// i XmlTextReader.WhitespaceHandling - bez tej operacji zostaną zapisane wszystkie nadmiarowe
        /// znaki takie jak znaki tabulacji, końca linii itp. co powoduje wzrost rozmiaru XMLa
        /// </summary>
        /// <param name="xml">XML</param>
        /// <returns>Znormalizowany XML - bez zbędnych znaków</returns>
        public string NormalizeXml(string xml)
        {
            // The DOCTYPE is removed before reading, and the reader below has no resolver, so no
            // external DTD or entity is fetched.
            xml = RemoveDtd(xml);
            XmlTextReader xtr = null;
            XmlTextWriter xtw = null;
            MemoryStream ms = null;
            try
            {
                // This is only the initial capacity; the stream grows as needed.
                ms = new MemoryStream(xml.Length * 2);
                // An encoding without a preamble keeps a byte order mark out of the buffer, so the
                // decoded string does not start with one.
                StreamWriter sw = new StreamWriter(ms, UTF8EncodingWithoutPreamble.Instance);
                xtw = new XmlTextWriter(sw);
                // Formatting.None on the writer and WhitespaceHandling.None on the reader together
                // drop the whitespace-only nodes between elements and add no indentation of their
                // own.
                xtw.Formatting = Formatting.None;
                xtr = new XmlTextReader(new StringReader(xml));
                xtr.XmlResolver = null;
                xtr.WhitespaceHandling = WhitespaceHandling.None;
                // Writes a fresh XML declaration; the input's own declaration is skipped in the
                // switch so it is not written twice.
                xtw.WriteStartDocument();
                while (xtr.Read())
                {
                    switch (xtr.NodeType)
                    {
                        case XmlNodeType.Element:
                            xtw.WriteStartElement(xtr.Name);
                            // IsEmptyElement must be read before moving to the attributes, because
                            // once the reader sits on an attribute the flag no longer describes
                            // the element. Empty elements get their end tag here because no
                            // EndElement node follows them.
                            bool empty = xtr.IsEmptyElement;
                            if (xtr.HasAttributes)
                            {
                                while (xtr.MoveToNextAttribute())
                                {
                                    xtw.WriteAttributeString(xtr.Name, xtr.Value);
                                }
                            }
                            if (empty)
                            {
                                xtw.WriteEndElement();
                            }
                            break;
                        case XmlNodeType.Text:
                            // Line breaks inside text become single spaces and runs of spaces
                            // collapse to one, so "a\n   b" gives "a b".
                            string v = xtr.Value;
                            v = TextHelper.ReplaceLineBreaks(v, " ");
                            v = TextHelper.RemoveMoreThanOne(v, " ");
                            xtw.WriteString(v);
                            break;
                        case XmlNodeType.CDATA:
                            xtw.WriteCData(xtr.Value);
                            break;
                        case XmlNodeType.ProcessingInstruction:
                            xtw.WriteProcessingInstruction(xtr.Name, xtr.Value);
                            break;
                        case XmlNodeType.Comment:
                            xtw.WriteComment(xtr.Value);
                            break;
                        case XmlNodeType.EntityReference:
                            xtw.WriteEntityRef(xtr.Name);
                            break;
                        case XmlNodeType.EndElement:
                            xtw.WriteEndElement();
                            break;
                        // Node types without a case here are not written to the output.
                        case XmlNodeType.EndEntity:
                            {
                                //skip
                                break;
                            }
                        case XmlNodeType.XmlDeclaration:
                            {
                                //skip
                                break;
                            }
                    }
                }
                xtw.WriteEndDocument();
            }
            finally
            {
                // Closing the writer flushes the StreamWriter into ms before ToArray, and
                // MemoryStream.ToArray still works after the stream is closed.
                if (xtw != null)
                {
                    xtw.Close();
                }
                if (xtr != null)
                {
                    xtr.Close();
                }
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        /// <summary>
        /// Konwersja obiektu do postaci string
        /// </summary>
        /// <param name="obj">Obiekt do zserializowania</param>
        /// <returns>Zserializowany string</returns>
        public string ObjectToString(object obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }

            string ret = string.Empty;
            // The serializer is built for the runtime type of obj, so a derived object is written
            // as its own type.
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            using (MemoryStream ms = new MemoryStream())
            {
                xs.Serialize(ms, obj);
                // The stream bytes are decoded as UTF-8 into the returned string.
                ret = Encoding.UTF8.GetString(ms.ToArray());
            }
            return ret;
        }
        /// <summary>
        /// Konwersja strumienia do określonego typu
        /// </summary>
        /// <typeparam name="T">Typ zwracany</typeparam>
        /// <param name="xml">XML</param>
        /// <returns>Obiekt typu T</returns>
        public T StringToObject<T>(string xml) where T : class
        {
            // Null or empty input returns null, and a type mismatch also gives null through the as
            // cast.
            if (string.IsNullOrEmpty(xml))
            {
                return default(T);
            }
            T ret = default(T);
            XmlSerializer xs = new XmlSerializer(typeof(T));
            using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                ret = xs.Deserialize(ms) as T;
            }
            return ret;
        }

        public T FileToObject<T>(string fileName) where T : class
        {
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException("fileName");
            }

            T ret = default(T);
            XmlSerializer xs = new XmlSerializer(typeof(T));
            // The file is opened read-only, and FileMode.Open throws when it does not exist.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                ret = xs.Deserialize(fs) as T;
            }
            return ret;
        }

        public void ObjectToFile(string fileName, object obj)
        {
            if (obj == null)
            {
                throw new System.ArgumentNullException("obj");
            }
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException("fileName");
            }

            // FileMode.Create below replaces an existing file.
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                xs.Serialize(fs, obj);
            }
        }
    }
}
