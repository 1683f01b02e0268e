using System;

namespace CALNETEC.HTML
{
    /// <summary>
    /// A tag followed by a line break after its end tag (or after the tag when it is empty).
    /// </summary>
    [Serializable]
    public class HTMLNewLineTag : HTMLTag
    {
        public HTMLNewLineTag()
        {
            EndsWithNewline = true;
        }

        public HTMLNewLineTag(string yTagName) : base(yTagName)
        {
            EndsWithNewline = true;
        }
    }
}
