/*
 * Normalizes text for display and for file names. UnixToDos unifies line breaks to CRLF and is
 * called first by Clear and ReplaceLineBreaks; other methods collapse runs of line breaks or of a
 * repeated substring. Each method returns null or empty input unchanged, apart from the argument
 * checks on replacement and search.
 */
using System;
using System.Text.RegularExpressions;
using System.IO;
using System.Text;

namespace Rentano.Utils.Text
{
    public static class TextHelper
    {
        /// <summary>
        /// Trims the text, converts line breaks to CRLF, turns tabs into spaces, maps several
        /// bullet-like characters and the &amp;#61485; entity to a hyphen, and maps typographic
        /// double quotes to a plain double quote.
        /// </summary>
        public static string Clear(string toClear)
        {
            if (string.IsNullOrEmpty(toClear))
            {
                return toClear;
            }

            toClear = TextHelper.UnixToDos(toClear.Trim()); // nie uciekamy się tutaj do regexp bo jest za wolno, a musimy cały czas działać
            toClear = toClear.Replace('\t', ' '); // tabulatory
            toClear = Regex.Replace(toClear, "(•|\uF0A7|\uF076|\uF0D8|\uF02D|&#61485;)", @"-");
            toClear = Regex.Replace(toClear, @"(„|”|“|”)", "\"");

            return toClear;
        }
        /// <summary>
        /// Maps Polish letters to plain ones by their position in pl and ril, turns '-', '&amp;'
        /// and characters invalid in file names into spaces, then removes every space, including
        /// spaces already in the input. Example: "Zażółć-plik.txt" gives "Zazolcplik.txt".
        /// </summary>
        public static string ToSafeFile(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            char[] chars = str.ToCharArray();

            // pl and ril must stay the same length and aligned index by index; the last two
            // entries of ril are spaces, so '-' and '&' end up removed.
            string pl = @"ąćęłńóśźżĄĆĘŁŃÓŚŹŻ-&";
            string ril = @"acelnoszzACELNOSZZ  ";

            //usuniecie polskich znakow oraz tych ktore nie moga wystapic w nazwie pliku
            for (int i = 0; i < chars.Length; i++)
            {
                int pos = pl.IndexOf(chars[i]);
                if (pos != -1)
                {
                    chars[i] = ril[pos];
                }
                else
                {
                    pos = Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), chars[i]);
                    if (pos != -1)
                    {
                        chars[i] = ' ';
                    }
                }
            }
            return new string(chars).Replace(" ", "");
        }
        /// <summary>
        /// Zamienia oddzielacz wiersza do postaci UNIX na DOS
        /// </summary>
        /// <param name="text">Tekst do zamiany</param>
        /// <returns>Tekst z zamienionym oddzielaczem na postać DOS</returns>
        public static string UnixToDos(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            StringBuilder tmp = new StringBuilder(text);
            // CRLF is first reduced to LF so it is not doubled, then any lone CR becomes LF, and
            // finally every LF becomes CRLF. Example: "a\rb\nc\r\nd" gives a, b, c and d separated
            // by CRLF.
            return tmp.Replace("\r\n", "\n").Replace('\r', '\n').Replace("\n", "\r\n").ToString();
        }

        public static string ReplaceLineBreaks(string text, string replacement)
        { 
            if (replacement == null)
            {
                throw new ArgumentNullException("replacement");
            }
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
          
            text = UnixToDos(text);
            // After UnixToDos every break is CRLF, so a run of breaks, blank lines included,
            // becomes one replacement: "a\n\nb" with " " gives "a b".
            return Regex.Replace(text, @"(" + "\r\n" + ")+", replacement); 

        }

        public static string RemoveLineBreaks(string text)
        {
            return ReplaceLineBreaks(text, string.Empty);
        }

        public static string RemoveMoreThanOne(string text, string search)
        {
            if (search == null)
            {
                throw new ArgumentNullException("search");
            }
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Escape lets search contain regex characters; a run of consecutive copies collapses
            // to one, so "a   b" with " " gives "a b".
            return Regex.Replace(text, @"(" + Regex.Escape(search) + ")+", search);
        }
    }
}
