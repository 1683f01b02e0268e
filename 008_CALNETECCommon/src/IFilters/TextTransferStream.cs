using System;
using System.IO;
using System.Text;

namespace CALNETEC.Common.IFilters
{
    /// <summary>
    /// Hält einen Text UTF-8-kodiert in einem TransferStream, so daß große Texte (z.B. IFilter-Ergebnisse)
    /// in eine Temp-Datei ausgelagert werden statt im Speicher zu liegen.
    /// </summary>
    public sealed class TextTransferStream : MarshalByRefWithLifetimeManagement
    {
        private static readonly Encoding _textEncoding = new UTF8Encoding(false);
        private TransferStream _stream = TransferStream.CreateInstance();

        protected override void Dispose(bool yInDispose)
        {
            base.Dispose(yInDispose);
            if (_stream != null) _stream.Dispose();
            _stream = null;
        }

        /// <summary>
        /// Die Anzahl der Bytes des kodierten Textes.
        /// </summary>
        public long DataLength { get { return _stream.Length; } }

        /// <summary>
        /// Leert den Text und liefert einen Writer für den neuen Inhalt. Erst das Dispose des Writers
        /// schreibt die gepufferten Zeichen in den Stream.
        /// </summary>
        public TextWriter InitWriteAndDoNotForgetToDispose()
        {
            ClearText();
            return new StreamWriter(_stream, _textEncoding, 4096, true);
        }

        public void ClearText()
        {
            _stream.ClearContent();
        }

        /// <summary>
        /// Liest den gesamten Text.
        /// </summary>
        public string ReadTextBLOB()
        {
            _stream.Rewind();
            using (StreamReader sr = new StreamReader(_stream, _textEncoding, false, 4096, true))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Liest höchstens yLength Zeichen ab dem Zeichen yStart; ein kürzerer Text liefert entsprechend weniger.
        /// </summary>
        public string ReadTextBLOBSubString(int yStart, int yLength)
        {
            _stream.Rewind();
            using (StreamReader sr = new StreamReader(_stream, _textEncoding, false, 4096, true))
            {
                char[] buffer = new char[Math.Max(yStart, yLength)];
                int skipped = 0;
                while (skipped < yStart)
                {
                    int read = sr.Read(buffer, 0, yStart - skipped);
                    if (read <= 0) return "";
                    skipped += read;
                }
                int count = sr.ReadBlock(buffer, 0, yLength);
                return new string(buffer, 0, count);
            }
        }

        /// <summary>
        /// Übernimmt den Text eines anderen TextTransferStreams als Kopie.
        /// </summary>
        public void FillFromOtherTextTransferStream(TextTransferStream yOther)
        {
            _stream.ReadFrom(yOther._stream);
        }
    }
}
