namespace CALNETEC.Common.WindowsStorage
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Entpackt komprimiertes RTF (PR_RTF_COMPRESSED, Format "LZFu" bzw. unkomprimiert "MELA").
    /// </summary>
    internal static class CLZF
    {
        private const uint COMPTYPE_COMPRESSED = 0x75465A4C;    // "LZFu"
        private const uint COMPTYPE_UNCOMPRESSED = 0x414C454D;  // "MELA"
        private const int HEADER_SIZE = 16;
        private const int DICTIONARY_SIZE = 4096;

        /// <summary>
        /// Mit diesem Text ist das Wörterbuch vorbelegt; geschrieben wird ab seinem Ende (Position 207).
        /// </summary>
        private const string PREBUF =
            "{\\rtf1\\ansi\\mac\\deff0\\deftab720{\\fonttbl;}{\\f0\\fnil \\froman \\fswiss \\fmodern \\fscript \\fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\\colortbl\\red0\\green0\\blue0\r\n\\par \\pard\\plain\\f0\\fs20\\b\\i\\u\\tab\\tx";

        /// <summary>
        /// Header: komprimierte Größe, Rohgröße, Typ, CRC (je 4 Byte, little endian). Danach folgen je ein
        /// Steuerbyte und 8 Einträge: Bit 0 = ein Literal-Byte, Bit 1 = 2 Byte Verweis ins Wörterbuch
        /// (12 Bit Offset, 4 Bit Länge - 2). Ein Verweis auf die aktuelle Schreibposition beendet die Daten.
        /// </summary>
        public static byte[] decompressRTF(byte[] yData)
        {
            if (yData == null || yData.Length < HEADER_SIZE)
            {
                return null;
            }
            int compSize = BitConverter.ToInt32(yData, 0);
            int rawSize = BitConverter.ToInt32(yData, 4);
            uint compType = BitConverter.ToUInt32(yData, 8);

            if (compType == COMPTYPE_UNCOMPRESSED)
            {
                byte[] raw = new byte[Math.Min(rawSize, yData.Length - HEADER_SIZE)];
                Buffer.BlockCopy(yData, HEADER_SIZE, raw, 0, raw.Length);
                return raw;
            }
            if (compType != COMPTYPE_COMPRESSED)
            {
                return null;
            }

            byte[] dictionary = new byte[DICTIONARY_SIZE];
            byte[] prebuf = Encoding.ASCII.GetBytes(PREBUF);
            Buffer.BlockCopy(prebuf, 0, dictionary, 0, prebuf.Length);
            int writePos = prebuf.Length;

            // compSize zählt ab dem Rohgrößen-Feld, d.h. ohne die eigenen 4 Bytes.
            int end = Math.Min(yData.Length, compSize + 4);
            MemoryStream output = new MemoryStream(rawSize > 0 ? rawSize : 0);
            int inPos = HEADER_SIZE;
            while (inPos < end)
            {
                int control = yData[inPos++];
                for (int bit = 0; bit < 8 && inPos < end; bit++)
                {
                    if ((control & (1 << bit)) == 0)
                    {
                        byte b = yData[inPos++];
                        output.WriteByte(b);
                        dictionary[writePos] = b;
                        writePos = (writePos + 1) % DICTIONARY_SIZE;
                    }
                    else
                    {
                        if (inPos + 1 >= end)
                        {
                            return output.ToArray();
                        }
                        int reference = (yData[inPos] << 8) | yData[inPos + 1];
                        inPos += 2;
                        int offset = reference >> 4;
                        int length = (reference & 0x0F) + 2;
                        if (offset == writePos)
                        {
                            return output.ToArray();
                        }
                        for (int i = 0; i < length; i++)
                        {
                            byte b = dictionary[(offset + i) % DICTIONARY_SIZE];
                            output.WriteByte(b);
                            dictionary[writePos] = b;
                            writePos = (writePos + 1) % DICTIONARY_SIZE;
                        }
                    }
                }
            }
            return output.ToArray();
        }
    }
}
