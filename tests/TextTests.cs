/*
 * Covers the text utilities. A one-direction Base64 stream is checked against
 * Convert.ToBase64String for line breaks, padding, flushing in mid-group and finalization. Two
 * serializers must round-trip the same object through a string and a file, and the static
 * TextHelper cleanups are compared with fixed literals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using NORRADOR;
using Rentano.Utils.Text;
using Xunit;

namespace Rentano.Utils.Tests
{
    public class Base64StreamTests
    {
        /// <summary>
        /// 100 bytes of i*7 cut to a byte, so values wrap: i=40 gives 280, stored as 24.
        /// </summary>
        private static readonly byte[] Data = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();

        /// <summary>
        /// The using block disposes the Base64 stream before ToArray, so the final partial group
        /// and its padding are in the memory stream when it is read; ToArray works even on a closed
        /// MemoryStream.
        /// </summary>
        private static string Encode(byte[] data, Func<Stream, Base64Stream> open)
        {
            var ms = new MemoryStream();
            using (Base64Stream stream = open(ms))
                stream.Write(data, 0, data.Length);
            return Encoding.ASCII.GetString(ms.ToArray());
        }

        [Fact]
        public void EncodesWithLineBreaksAtTheGivenLength()
        {
            // Line length 0 is expected to match Convert's InsertLineBreaks output, which breaks
            // every 76 characters.
            Assert.Equal(Convert.ToBase64String(Data, Base64FormattingOptions.InsertLineBreaks), Encode(Data, s => new Base64Stream(s, 0)));
            // Bytes 1 to 5 encode to AQIDBAU=; with a line length of 6 a CRLF goes after the sixth
            // character.
            Assert.Equal("AQIDBA\r\nU=", Encode(new byte[] { 1, 2, 3, 4, 5 }, s => new Base64Stream(s, 6)));
        }

        [Fact]
        public void EncodesWithoutLineBreaksAndPads()
        {
            // Lengths 1, 2, 3 and 100 leave 1, 2, 0 and 1 bytes past a whole 3-byte group,
            // covering two '=' signs, one and none.
            foreach (int length in new[] { 1, 2, 3, 100 })
            {
                byte[] data = Data.Take(length).ToArray();
                Assert.Equal(Convert.ToBase64String(data), Encode(data, s => new Base64Stream(s, false)));
            }

            // A writer may flush in the middle while one byte of a packet waits.
            var ms = new MemoryStream();
            using (var stream = new Base64Stream(ms, false))
            {
                // Four bytes give one full group and one waiting byte; Flush must not pad that
                // byte, because the ten bytes together must match Convert's encoding of them in
                // one piece.
                stream.Write(Data, 0, 4);
                stream.Flush();
                stream.Write(Data, 4, 6);
            }
            Assert.Equal(Convert.ToBase64String(Data, 0, 10), Encoding.ASCII.GetString(ms.ToArray()));
        }

        /// <summary>
        /// Kept out of line so the only reference to the Base64Stream ends with this frame and the
        /// caller's GC.Collect can finalize it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteWithoutClosing(Stream wrapped)
        {
            new Base64Stream(wrapped, false).WriteByte(1);
        }

        [Fact]
        public void FinalizerLeavesTheWrappedStreamAlone()
        {
            var wrapped = new MemoryStream();
            WriteWithoutClosing(wrapped);
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // After finalization the wrapped stream must still be open and empty: the finalizer
            // neither closes it nor writes the pending byte.
            Assert.True(wrapped.CanWrite);
            Assert.Equal(0, wrapped.Length);
        }

        [Fact]
        public void DecodesTextHoldingLineBreaks()
        {
            // The trailing CRLF makes the reader skip a break after the last group as well.
            string text = Convert.ToBase64String(Data, Base64FormattingOptions.InsertLineBreaks) + "\r\n";
            var decoded = new MemoryStream();
            using (var stream = new Base64Stream(new MemoryStream(Encoding.ASCII.GetBytes(text)), true))
                stream.CopyTo(decoded);

            Assert.Equal(Data, decoded.ToArray());
        }

        [Fact]
        public void WorksInOneDirectionOnly()
        {
            var reader = new Base64Stream(new MemoryStream(Encoding.ASCII.GetBytes("AQID")));
            Assert.Equal(1, reader.ReadByte());
            Assert.False(reader.CanWrite);
            Assert.Throws<InvalidOperationException>(() => reader.WriteByte(1));

            var writer = new Base64Stream(new MemoryStream(), false);
            Assert.Throws<InvalidOperationException>(() => writer.ReadByte());
            // * is not a Base64 character, so the first read fails with ArgumentException.
            Assert.Throws<ArgumentException>(() => new Base64Stream(new MemoryStream(Encoding.ASCII.GetBytes("A*")), true).ReadByte());
        }
    }

    [Serializable]
    public class Person
    {
        public string Name;
        public int Age;
        /// <summary>
        /// Initialized so the collection initializer Tags = { ... } in the tests can Add to an
        /// existing list instead of a null one.
        /// </summary>
        public List<string> Tags = new List<string>();
    }

    public class SerializationTests
    {
        private static void AssertSame(Person expected, Person actual)
        {
            Assert.Equal(expected.Name, actual.Name);
            Assert.Equal(expected.Age, actual.Age);
            Assert.Equal(expected.Tags, actual.Tags);
        }

        [Fact]
        public void Base64StringRoundTripsObjectsThroughTextAndFile()
        {
            var person = new Person { Name = "Józef", Age = 42, Tags = { "a", "ś" } };
            var serializer = new Base64String();
            string file = Path.GetTempFileName();

            string text = serializer.ObjectToString(person);
            serializer.ObjectToFile(file, person);

            Assert.Equal(text, File.ReadAllText(file));
            AssertSame(person, serializer.StringToObject<Person>(text));
            AssertSame(person, serializer.FileToObject<Person>(file));
            // An empty string yields null instead of an exception, while a null object to
            // serialize throws.
            Assert.Null(serializer.StringToObject<Person>(""));
            Assert.Throws<ArgumentNullException>(() => serializer.ObjectToString(null));
            File.Delete(file);
        }

        [Fact]
        public void XmlStringRoundTripsObjectsThroughTextAndFile()
        {
            var person = new Person { Name = "Łucja", Age = 7, Tags = { "x" } };
            var serializer = new XmlString();
            string file = Path.GetTempFileName();

            string xml = serializer.ObjectToString(person);
            serializer.ObjectToFile(file, person);

            Assert.Contains("<Name>Łucja</Name>", xml);
            AssertSame(person, serializer.StringToObject<Person>(xml));
            AssertSame(person, serializer.FileToObject<Person>(file));
            Assert.Null(serializer.StringToObject<Person>(null));
            Assert.Throws<ArgumentNullException>(() => serializer.ObjectToFile("", person));
            File.Delete(file);
        }

        [Fact]
        public void NormalizeXmlDropsDtdAndSpareWhitespace()
        {
            var serializer = new XmlString();
            string xml = "<?xml version=\"1.0\"?>\r\n<!DOCTYPE a SYSTEM \"a.dtd\">\r\n<a>\r\n  <b x=\"1\">raz   dwa\r\ntrzy</b>\r\n  <c/><!--k--><![CDATA[<d>]]>\r\n</a>";

            // RemoveDtd takes out only the DOCTYPE declaration and keeps the line breaks around
            // it, which leaves the empty line.
            Assert.Equal("<?xml version=\"1.0\"?>\r\n\r\n<a/>", serializer.RemoveDtd("<?xml version=\"1.0\"?>\r\n<!DOCTYPE a>\r\n<a/>"));
            // Expected to write a utf-8 declaration, drop the DOCTYPE and the whitespace between
            // elements, collapse each whitespace run in text, CRLF included, to one space, write
            // <c/> as <c />, and keep the comment and CDATA unchanged.
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?><a><b x=\"1\">raz dwa trzy</b><c /><!--k--><![CDATA[<d>]]></a>", serializer.NormalizeXml(xml));
        }
    }

    public class TextHelperTests
    {
        [Fact]
        public void CleansAndConvertsText()
        {
            // Clear trims the ends, turns the bullet into -, the typographic quotes into plain
            // ones, the tab into a space and the lone \n into CRLF; the trailing space and \r go.
            Assert.Equal("- a\r\n\"b\" c", TextHelper.Clear("  • a\n„b”\tc \r"));
            Assert.Equal("ZazolcgeslajaznABfile.txt", TextHelper.ToSafeFile("Zażółć gęślą jaźń A&B-file.txt"));
            // Each kind of break, \n, a lone \r and \r\n, becomes one CRLF, so \r\n\n gives two.
            Assert.Equal("a\r\nb\r\nc\r\n\r\nd", TextHelper.UnixToDos("a\nb\rc\r\n\nd"));
            // A run of breaks gives a single separator: three \n between a and b give one space.
            Assert.Equal("a b c", TextHelper.ReplaceLineBreaks("a\n\n\nb\r\nc", " "));
            Assert.Equal("abc", TextHelper.RemoveLineBreaks("a\r\nb\nc"));
            Assert.Equal("a.b.c", TextHelper.RemoveMoreThanOne("a...b.c", "."));
            Assert.Null(TextHelper.Clear(null));
            Assert.Throws<ArgumentNullException>(() => TextHelper.ReplaceLineBreaks("a", null));
            Assert.Throws<ArgumentNullException>(() => TextHelper.RemoveMoreThanOne("a", null));
        }
    }
}
