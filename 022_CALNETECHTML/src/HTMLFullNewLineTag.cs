/*
 * Marks a tag so that a newline follows both its opening tag and its closing or self-closing tag,
 * whichever constructor is used.
 */
using System;

namespace CALNETEC.HTML
{
    [Serializable]
    public class HTMLFullNewLineTag : HTMLTag
    {
        public HTMLFullNewLineTag()
        {
            EndsWithNewline = true;
            EndStartWithNewLine = true;
        }

        public HTMLFullNewLineTag(string yTagName) : base(yTagName)
        {
            EndsWithNewline = true;
            EndStartWithNewLine = true;
        }
    }
}
