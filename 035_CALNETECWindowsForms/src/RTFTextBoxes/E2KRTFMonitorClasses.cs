/*
 * Gives a read-only view of a PELMETRARichTextBoxExtended for inspection. Each property reads the
 * box's live value at the moment it is read and stores nothing. Category attributes group the
 * properties as a PropertyGrid shows them. Text values pass through the ToEscape extensions, which
 * turn control characters into visible escape text and spaces into a middle dot, so whitespace in
 * the box can be seen.
 */
using CALNETEC.Common;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    public static class extensions
    {
        /// <summary>
        /// Escapes character by character and joins the results. For example, "a b\n" becomes
        /// a·b'\n'. A null string throws when the foreach starts.
        /// </summary>
        public static string ToEscape(this string s)
        {
            StringBuilder sb = new StringBuilder();

            foreach (char c in s)
            {
                sb.Append(c.ToEscape());
            }

            return sb.ToString();
        }

        /// <summary>
        /// The listed control characters come back as their C-style escape wrapped in single
        /// quotes. Other characters below space become lowercase hex with no prefix or padding, so
        /// char 27 gives "1b".
        /// </summary>
        public static string ToEscape(this char c)
        {
            switch (c)
            {
                case '\0': return @"'\0'";
                case '\a': return @"'\a'";
                case '\b': return @"'\b'";
                case '\t': return @"'\t'";
                case '\n': return @"'\n'";
                case '\v': return @"'\v'";
                case '\f': return @"'\f'";
                case '\r': return @"'\r'";
            }

            if (c == ' ')
            {
                return "·";
            }

            if (c < ' ')
            {
                return string.Format("{0:x}", (int)c);
            }

            // Characters above this bound also become bare hex, so U+FFFD gives "fffd". All
            // remaining characters are returned as they are.
            if (c > '\uFFDC')
            {
                return string.Format("{0:x}", (int)c);
            }

            return string.Format("{0}", (char)c);
        }
    }

    /// <summary>
    /// Holds only the box reference, so the values shown change as the box changes.
    /// </summary>
    public class E2KRTFBoxMonitoredProperties
    {
        PELMETRARichTextBoxExtended _rtfBox;

        public E2KRTFBoxMonitoredProperties(PELMETRARichTextBoxExtended yRTFBox)
        {
            _rtfBox = yRTFBox;
        }

        [Category("Commons")]
        public bool AutoWordSelection
        {
            get
            {
                return _rtfBox.AutoWordSelection;
            }
        }

        [Category("Commons")]
        public string Format
        {
            get
            {
                return _rtfBox.TextFormat.ToString();
            }
        }

        [Category("Commons")]
        public bool WordWrap
        {
            get
            {
                return _rtfBox.WordWrap;
            }
        }

        /// <summary>
        /// Reads the box's RightMarginUseWordWrap property, even though the name here differs.
        /// </summary>
        [Category("Commons")]
        public bool UseWordWrapForLimitVisibleCore
        {
            get
            {
                return _rtfBox.RightMarginUseWordWrap;
            }
        }

        [Category("Margin")]
        public int RightMarginPx
        {
            get
            {
                return _rtfBox.RightMargin;
            }
        }

        /// <summary>
        /// The same margin as RightMarginPx, converted through PELMETRAGraphics.E2XToWidthMM.
        /// </summary>
        [Category("Margin")]
        public float RightMarginMM
        {
            get
            {
                return PELMETRAGraphics.E2XToWidthMM(_rtfBox.RightMargin);
            }
        }

        [Category("Margin")]
        public PELMETRARichTextBoxRightMarginStyle RightMarginStyle
        {
            get
            {
                return _rtfBox.RightMarginStyle;
            }
        }

        [Category("Dimensions")]
        public PELMETRARichTextBoxTextDimensions TextDimensions
        {
            get
            {
                return _rtfBox.TextDimensions;
            }
        }

        [Category("Dimensions")]
        public PELMETRARichTextBoxPageLayout PageLayout
        {
            get
            {
                return _rtfBox.PageLayout;
            }
        }

        [Category("DisplayRectangle")]
        public int FirstFullVisibleCharIndex
        {
            get
            {
                return _rtfBox.FirstFullVisibleCharIndex;
            }
        }

        [Category("DisplayRectangle")]
        public System.Drawing.Point FirstFullVisibleCharPosition
        {
            get
            {
                return _rtfBox.FirstFullVisibleCharPosition;
            }
        }

        [Category("DisplayRectangle")]
        public int FirstVisibleCharIndex
        {
            get
            {
                return _rtfBox.FirstVisibleCharIndex;
            }
        }

        [Category("DisplayRectangle")]
        public System.Drawing.Point FirstVisibleCharPosition
        {
            get
            {
                return _rtfBox.FirstVisibleCharPosition;
            }
        }

        [Category("DisplayRectangle")]
        public int LastVisibleCharIndex
        {
            get
            {
                return _rtfBox.LastVisibleCharIndex;
            }
        }

        [Category("DisplayRectangle")]
        public System.Drawing.Rectangle DisplayRectangle
        {
            get
            {
                return _rtfBox.DisplayRectangle;
            }
        }

        [Category("DisplayRectangle")]
        public System.Drawing.Rectangle ClientRectangle
        {
            get
            {
                return _rtfBox.ClientRectangle;
            }
        }

        [Category("DisplayRectangle")]
        public string VisibleTextPortion
        {
            get
            {
                // Escaped so that spaces, line breaks and other control characters in the visible
                // text show up.
                return _rtfBox.VisibleTextPortion.ToEscape();
            }
        }

        [Category("DisplayRectangle")]
        public string AccessibleObject
        {
            get
            {
                return _rtfBox.TextViaAccessibilityObject.ToEscape();
            }
        }

        [Category("DisplayRectangle")]
        public string AccessibleObjectCl
        {
            get
            {
                // Calls the helper with true and escapes the result, unlike AccessibleObject,
                // which reads TextViaAccessibilityObject.
                return PELMETRARichTextBoxHelper.E2XAccessibleObject(_rtfBox, true).ToEscape();
            }
        }

        [Category("Selection")]
        public int SelectionStart
        {
            get
            {
                return _rtfBox.SelectionStart;
            }
        }

        [Category("Selection")]
        public int SelectionLength
        {
            get
            {
                return _rtfBox.SelectionLength;
            }
        }

        [Category("Selection")]
        public RichTextAlignment SelectionAlignment
        {
            get
            {
                return _rtfBox.SelectionAlignment;
            }
        }

        [Category("Selection")]
        public System.Drawing.Color SelectionBackColor
        {
            get
            {
                return _rtfBox.SelectionBackColor;
            }
        }

        [Category("Selection")]
        public bool SelectionBullet
        {
            get
            {
                return _rtfBox.SelectionBullet;
            }
        }

        [Category("SelectionEX")]
        public PELMETRARichTextBoxBulletInfo PELMETRASelectionBulletInfo
        {
            get
            {
                return _rtfBox.SelectionBulletInfo;
            }
        }

        [Category("Selection")]
        public int SelectionCharOffset
        {
            get
            {
                return _rtfBox.SelectionCharOffset;
            }
        }

        [Category("Selection")]
        public System.Drawing.Color SelectionColor
        {
            get
            {
                return _rtfBox.SelectionColor;
            }
        }

        [Category("Selection")]
        public System.Drawing.Font SelectionFont
        {
            get
            {
                return _rtfBox.SelectionFont;
            }
        }

        [Category("Selection")]
        public int SelectionHangingIndent
        {
            get
            {
                return _rtfBox.SelectionHangingIndent;
            }
        }

        [Category("Selection")]
        public int SelectionIndent
        {
            get
            {
                return _rtfBox.SelectionIndent;
            }
        }

        [Category("Selection")]
        public int SelectionRightIndent
        {
            get
            {
                return _rtfBox.SelectionRightIndent;
            }
        }

        [Category("Selection")]
        public bool SelectionProtected
        {
            get
            {
                return _rtfBox.SelectionProtected;
            }
        }

        [Category("Selection")]
        public int[] SelectionTabs
        {
            get
            {
                // Returns the array the box hands back, with no copy made here.
                return _rtfBox.SelectionTabs;
            }
        }

        [Category("Selection")]
        public RichTextBoxSelectionTypes SelectionType
        {
            get
            {
                return _rtfBox.SelectionType;
            }
        }
    }
}
