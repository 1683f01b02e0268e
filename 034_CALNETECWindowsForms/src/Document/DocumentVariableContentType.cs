/*
 * Enumerates the kinds of content a document variable can hold, with fixed numeric values;
 * NoContent is zero, which is the default for an unset field.
 */
using System;

namespace CALNETEC.Windows.Forms.Document
{
    [Serializable]
    public enum DocumentVariableContentType
    {
        NoContent = 0,
        PlainText = 1,
        RTFText = 2,
        PELMETRADocDocument = 3,
        PELMETRADocParagraph = 4,
        PELMETRADocTextRun = 5
    }    
}
