using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CALNETEC.Common.RFCs
{
    /// <summary>
    /// Zeilen lesen und Quoted-Printable nach RFC 1521 (https://tools.ietf.org/html/rfc1521#section-5.1)
    /// </summary>
    public static class RFC1521
    {
        /// <summary>
        /// Maximale Zeilenlänge einer Quoted-Printable-Zeile, ohne Zeilenende
        /// </summary>
        private const int MaxLineLength = 76;

        /// <summary>
        /// Characters that SafeMode encodes as well, as they do not pass EBCDIC and X.400 (MHS)
        /// gateways unchanged.
        /// </summary>
        private const string MHSUnsafeCharacters = "!\"#$@[\\]^`{|}~";

        /// <summary>
        /// Reads the line that starts at yPosition, without its line ending ("\r\n", "\n" or "\r"),
        /// and moves yPosition past that ending. yTerminated tells whether the line had one; only
        /// the last line of a text can lack it. Returns null once yPosition has reached the end.
        /// </summary>
        public static string ReadLine(string yText, ref int yPosition, out bool yTerminated)
        {
            yTerminated = false;
            if (yPosition >= yText.Length)
            {
                return null;
            }
            int start = yPosition;
            int end = yText.IndexOfAny(new[] { '\r', '\n' }, start);
            if (end < 0)
            {
                yPosition = yText.Length;
                return yText.Substring(start);
            }
            yTerminated = true;
            yPosition = end + 1;
            if (yText[end] == '\r' && yPosition < yText.Length && yText[yPosition] == '\n')
            {
                yPosition++;
            }
            return yText.Substring(start, end - start);
        }

        /// <summary>
        /// Decodes "=XX" to the byte XX and drops soft line breaks ("=" at a line end, blanks after
        /// it allowed). The bytes are read with yEncoding, e.g. "gr=C3=BC=C3=9F" in UTF-8 gives
        /// "grüß". An "=" that starts neither gives itself.
        /// </summary>
        public static string DecodeQuotedPrintable(this string yText, Encoding yEncoding)
        {
            List<byte> bytes = new List<byte>();
            StringBuilder literal = new StringBuilder();
            int i = 0;
            while (i < yText.Length)
            {
                if (yText[i] == '=')
                {
                    int afterBlanks = i + 1;
                    while (afterBlanks < yText.Length && (yText[afterBlanks] == ' ' || yText[afterBlanks] == '\t'))
                    {
                        afterBlanks++;
                    }
                    if (afterBlanks >= yText.Length || yText[afterBlanks] == '\r' || yText[afterBlanks] == '\n')
                    {
                        // Soft line break
                        ReadLine(yText, ref afterBlanks, out _);
                        i = afterBlanks;
                        continue;
                    }
                    byte value;
                    if (i + 2 < yText.Length && byte.TryParse(yText.Substring(i + 1, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value))
                    {
                        bytes.AddRange(yEncoding.GetBytes(literal.ToString()));
                        literal.Length = 0;
                        bytes.Add(value);
                        i += 3;
                        continue;
                    }
                }
                literal.Append(yText[i]);
                i++;
            }
            bytes.AddRange(yEncoding.GetBytes(literal.ToString()));
            return yEncoding.GetString(bytes.ToArray());
        }

        /// <summary>
        /// Encodes the text's bytes in yEncoding as quoted-printable. Line breaks of the text stay
        /// line breaks ("\r\n"); blanks before them, "=" and bytes outside 33..126 become "=XX",
        /// with SafeMode the MHS-unsafe characters as well. Lines are broken with a soft line
        /// break ("=") before they pass 76 characters; yLinePosition is the column the first line
        /// starts at.
        /// </summary>
        public static string EncodeQuotedPrintable(int yLinePosition, string yText, QuotedPrintableEncodingTarget yTarget, Encoding yEncoding)
        {
            StringBuilder sb = new StringBuilder();
            byte[] bytes = yEncoding.GetBytes(yText);
            int column = yLinePosition;
            for (int i = 0; i < bytes.Length; i++)
            {
                byte b = bytes[i];
                bool isCrLf = b == '\r' && i + 1 < bytes.Length && bytes[i + 1] == '\n';
                if (isCrLf || b == '\n')
                {
                    if (isCrLf)
                    {
                        i++;
                    }
                    sb.Append("\r\n");
                    column = 0;
                    continue;
                }

                string token;
                bool atLineEnd = i + 1 >= bytes.Length || bytes[i + 1] == '\r' || bytes[i + 1] == '\n';
                if ((b == ' ' || b == '\t') && !atLineEnd)
                {
                    token = ((char)b).ToString();
                }
                else if (b >= 33 && b <= 126 && b != '='
                         && !(yTarget == QuotedPrintableEncodingTarget.SafeMode && MHSUnsafeCharacters.IndexOf((char)b) >= 0))
                {
                    token = ((char)b).ToString();
                }
                else
                {
                    token = "=" + b.ToString("X2");
                }

                // One place is kept for the "=" of the soft line break.
                if (column + token.Length > MaxLineLength - 1)
                {
                    sb.Append("=\r\n");
                    column = 0;
                }
                sb.Append(token);
                column += token.Length;
            }
            return sb.ToString();
        }
    }
}
