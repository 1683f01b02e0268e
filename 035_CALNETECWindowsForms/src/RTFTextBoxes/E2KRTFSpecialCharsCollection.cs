/*
 * Collects special characters found in rich text, each with its position, location and font, and
 * gives each an image key chosen from its character. Add derives that key through GetImageKeyName,
 * so callers pass only the character data. The entries sit in one private list that Count, Clear,
 * InnerList and ToArray all read or change.
 */
using System.Collections.Generic;
using System.Drawing;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public class E2KRTFSpecialCharsCollection
    {
        /// <summary>
        /// A value type, so an entry read from the list is a copy, and changing its fields does not
        /// change the stored entry.
        /// </summary>
        [System.Serializable]
        public struct SpecialChar
        {
            public char AccChar;
            public char TextChar;
            public int Index;
            public System.Drawing.Point Location;
            public string ImageKeyName;
            public E2KRTFBoxFontInfo FontInfo;

            public SpecialChar(char yAccChar, char yTextChar, int yIndex, System.Drawing.Point yLocation, string yImageKeyName, E2KRTFBoxFontInfo yFontInfo)
            {
                AccChar = yAccChar;
                TextChar = yTextChar;
                Index = yIndex;
                Location = yLocation;
                ImageKeyName = yImageKeyName;
                FontInfo = yFontInfo;
            }
        }

        private List<SpecialChar> _innerList = new List<SpecialChar>();

        /// <summary>
        /// Both '\n' and '\r' give the paragraph key, and '¤' and '\a' share the bell key. Any
        /// character not listed gets the small unknown-state key, so the result is never null for
        /// these cases.
        /// </summary>
        public static string GetImageKeyName(char c)
        {
            switch (c)
            {
                case '\t':
                    return PELMETRAImageNames.SPECIALCHARS.Tab;
                case '\n':
                    return PELMETRAImageNames.SPECIALCHARS.Paragraph;
                case '\r':
                    return PELMETRAImageNames.SPECIALCHARS.Paragraph;
                case '\u000b':
                    return PELMETRAImageNames.SPECIALCHARS.NewLine;
                case '¤':
                case '\a':
                    return PELMETRAImageNames.SPECIALCHARS.Bell;
                default:
                    return PELMETRAImageNames.STATES.SmallUnknown;
            }
        }

        public int Count => this._innerList.Count;

        public void Clear()
        {
            this._innerList.Clear();
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes through it are seen by Count and ToArray.
        /// ToArray gives a snapshot instead.
        /// </summary>
        public List<SpecialChar> InnerList => this._innerList;

        public SpecialChar[] ToArray()
        {
            return this._innerList.ToArray();
        }

        public void Add(char yAccChar, char yTextChar, int yIndex, System.Drawing.Point yLocation, E2KRTFBoxFontInfo yFontInfo)
        {
            // The key comes from yAccChar, not yTextChar.
            string keyName = E2KRTFSpecialCharsCollection.GetImageKeyName(yAccChar);
            this._innerList.Add(new E2KRTFSpecialCharsCollection.SpecialChar(yAccChar, yTextChar, yIndex, yLocation, keyName, yFontInfo));
        }
    }
}
