/*
 * Collects the invalid characters and highlight sections produced by a charset check, in the order
 * they were added. Callers get copies of both lists as arrays. FillCheckErrorListener turns each
 * error into a display row for the list view.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.RTFTextBoxes;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class PELMETRADocumentCheckErrorListener
    {
        private List<PELMETRADocumentCheckError> _errors = new List<PELMETRADocumentCheckError>();
        private List<PELMETRADocumentTextSection> _highLiteSections = new List<PELMETRADocumentTextSection>();

        public PELMETRADocumentCheckErrorListener()
        {
        }
        
        
        public void AddError(int yIndex, char c)
        {
            _errors.Add(new PELMETRADocumentCheckError(yIndex, c));
        }


        public void AddError(PELMETRADocumentCheckError yError)
        {
            _errors.Add(yError);
        }


        public int CountErrors
        {
            get { return _errors.Count ; }
        }


        /// <summary>
        /// ToArray returns a new array on each read, so changing it does not change the listener.
        /// </summary>
        public PELMETRADocumentCheckError[] Errors
        {
            get { return _errors.ToArray(); }
        }


        public void AddHighLiteSection(PELMETRADocumentTextSection ySection)
        {
            _highLiteSections.Add(ySection);
        }


        public void AddHighLiteSection(int yStart, int yLength)
        {
            _highLiteSections.Add(new PELMETRADocumentTextSection(yStart, yLength));
        }


        public int CountHighLiteSections
        {
            get { return _highLiteSections.Count; }
        }


        public PELMETRADocumentTextSection[] HighLiteSections
        {
            get { return _highLiteSections.ToArray(); }
        }


        /// <summary>
        /// Rows follow the order of _errors, which CheckCharset fills in text order. Each row shows
        /// the type name, the line and column position taken from the box at that offset, and the
        /// hex code.
        /// </summary>
        public void FillCheckErrorListener(PELMETRARichTextBox yRTB, CheckErrorListener yListener)
        {
            foreach (PELMETRADocumentCheckError yError in _errors)
            {
                var yPosition = yRTB.PELMETRAGetCaretPositionAtCharOffset(yError.Index);
                var yErrInfo = new CheckErrorInfo("' {0} ' Position: {1} ({2})", 
                                                  yError.CharTypeName, 
                                                  yPosition.GetFormatted("Z {0} S {1}"),
                                                  yError.CharAsHex);
                // The control later casts this Tag back to read the error's text offset for
                // selecting, deleting and replacing.
                yErrInfo.Tag = yError;
                yListener.Add(yErrInfo);
            }
        }
    }
}
