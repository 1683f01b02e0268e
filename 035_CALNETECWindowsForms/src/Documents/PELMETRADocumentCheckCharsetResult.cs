/*
 * Holds the input and output of one character check: the text, its charset, and the listener that
 * collects errors and highlight sections. It can be built from a rich text box or from a plain
 * string. HasErrors and GetListener both read the shared listener, the second turning its raw
 * errors into display rows.
 */
using System;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class PELMETRADocumentCheckCharsetResult
    {
        /// <summary>
        /// Takes a snapshot of the box's plain text, RTF and read-only state at construction.
        /// </summary>
        public PELMETRADocumentCheckCharsetResult(PELMETRARichTextBox yRTB, IE2KDocumentCharset yCharset)
        {
            _plainText = yRTB.Text;
            _rtfText = yRTB.Rtf;
            _wasReadOnly = yRTB.ReadOnly;
            _charset = yCharset;
        }


        /// <summary>
        /// Only the text and charset are stored; RtfText stays "" and RTFWasReadOnly stays false.
        /// </summary>
        public PELMETRADocumentCheckCharsetResult(string yCheckText, IE2KDocumentCharset yCharset)
        {
            _plainText = yCheckText;
            _charset = yCharset;
        }

        private string _plainText = "";
        private string _rtfText = "";
        private IE2KDocumentCharset _charset;
        private PELMETRADocumentCheckErrorListener _listener = new PELMETRADocumentCheckErrorListener();
        private bool _highliteErrors = true;
        private bool _wasReadOnly;

        public string PlainText
        {
            get { return _plainText; }
        }


        public IE2KDocumentCharset Charset
        {
            get { return _charset; }
        }


        public PELMETRADocumentCheckErrorListener Listener
        {
            get { return _listener; }
        }


        public string RtfText
        {
            get { return _rtfText; }
            set { _rtfText = value; }
        }


        public bool HighliteErrors
        {
            get { return _highliteErrors; }
            set { _highliteErrors = value; }
        }


        public bool RTFWasReadOnly
        {
            get { return _wasReadOnly; }
        }


        /// <summary>
        /// True as soon as the listener holds one error.
        /// </summary>
        public bool HasErrors
        {
            get { return (_listener.CountErrors > 0); }
        }


        /// <summary>
        /// Builds a new display listener on each call, with positions taken from the given box's
        /// current text.
        /// </summary>
        public CheckErrorListener GetListener(PELMETRARichTextBox yRTB)
        {
            var yListener = new CheckErrorListener();
            this.Listener.FillCheckErrorListener(yRTB, yListener);
            return yListener;
        }
    }
}
