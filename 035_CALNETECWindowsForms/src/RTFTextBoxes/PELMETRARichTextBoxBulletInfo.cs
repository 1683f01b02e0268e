/*
 * Holds a paragraph's bullet or numbering settings and converts them to and from the short codes
 * and offsets of a paragraph format. ApplyToParaFormat writes the numbering code, the numbering
 * style code and two tab values. ReadFromParaFormat reads those values back into the bullet type,
 * number style and tab width. The tab is kept in millimetres and exchanged as that value times
 * 56.6928, rounded.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [Serializable]
    public class PELMETRARichTextBoxBulletInfo
    {
        private PELMETRARichTextBoxBulletType _bulletType;
        private PELMETRARichTextBoxNumberStyle _numberStyle;
        /// <summary>
        /// The tab width is in millimetres. It is 10 unless a constructor sets another value.
        /// </summary>
        private int _numberingTabMM = 10;

        public PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType yBulletType, PELMETRARichTextBoxNumberStyle yNumberStyle, int yNumberingTabMM)
        {
            this._bulletType = yBulletType;
            // A number style is kept only for numbered bullets. Any other type stores Undefined,
            // whatever yNumberStyle was.
            if (yBulletType == PELMETRARichTextBoxBulletType.Number)
            {
                this._numberStyle = yNumberStyle;
            }
            else
            {
                this._numberStyle = PELMETRARichTextBoxNumberStyle.Undefined;
            }
            this._numberingTabMM = yNumberingTabMM;
        }

        public PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType yBulletType, PELMETRARichTextBoxNumberStyle yNumberStyle) : this(yBulletType, yNumberStyle, 10)
        {
        }

        public PELMETRARichTextBoxBulletInfo(PELMETRARichTextBoxBulletType yBulletType) : this(yBulletType, PELMETRARichTextBoxNumberStyle.Undefined)
        {
        }

        private PELMETRARichTextBoxBulletInfo()
        {
        }

        /// <summary>
        /// Each read builds a new instance with the parameterless constructor. Its bullet type and
        /// number style are the enums' zero values, and its tab is 10.
        /// </summary>
        public static PELMETRARichTextBoxBulletInfo NoBullet => new PELMETRARichTextBoxBulletInfo();

        public bool IsNoBullet => this._bulletType == PELMETRARichTextBoxBulletType.None;

        public PELMETRARichTextBoxBulletType BulletType
        {
            get
            {
                return this._bulletType;
            }
            set
            {
                this._bulletType = value;
            }
        }

        public PELMETRARichTextBoxNumberStyle NumberStyle
        {
            get
            {
                return this._numberStyle;
            }
            set
            {
                this._numberStyle = value;
            }
        }

        public int NumberingTabMM
        {
            get
            {
                return this._numberingTabMM;
            }
            set
            {
                this._numberingTabMM = value;
            }
        }

        /// <summary>
        /// None writes numbering 0 and style 1024. Bullet writes 1 and 0. Number writes 2 to 6, one
        /// for each letter or numeral kind. Only the cases in the switch change yNumbering and
        /// yNumberingStyle, so any other type leaves the caller's values as they were.
        /// </summary>
        public void ApplyToParaFormat(ref short yNumbering, ref short yNumberingStyle, ref short yNumberingTabMM, ref int yDXOffset)
        {
            switch (this._bulletType)
            {
                case PELMETRARichTextBoxBulletType.None:
                    yNumbering = 0;
                    yNumberingStyle = 1024;
                    break;
                case PELMETRARichTextBoxBulletType.Bullet:
                    yNumbering = 1;
                    yNumberingStyle = 0;
                    break;
                case PELMETRARichTextBoxBulletType.Number:
                    // The checks run in order, so the first flag found sets the code. If none of
                    // these flags is set, yNumbering keeps the value the caller passed in.
                    if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.Number) == PELMETRARichTextBoxNumberStyle.Number)
                    {
                        yNumbering = 2;
                    }
                    else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.LowerCaseLetter) == PELMETRARichTextBoxNumberStyle.LowerCaseLetter)
                    {
                        yNumbering = 3;
                    }
                    else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.UpperCaseLetter) == PELMETRARichTextBoxNumberStyle.UpperCaseLetter)
                    {
                        yNumbering = 4;
                    }
                    else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.LowerCaseRoman) == PELMETRARichTextBoxNumberStyle.LowerCaseRoman)
                    {
                        yNumbering = 5;
                    }
                    else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.UpperCaseRoman) == PELMETRARichTextBoxNumberStyle.UpperCaseRoman)
                    {
                        yNumbering = 6;
                    }
                    // RightParenthesis gives 0, DoubleParenthesis gives 256, and anything else
                    // gives 768. A Period flag then overrides all of these with 512.
                    if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.RightParenthesis) == PELMETRARichTextBoxNumberStyle.RightParenthesis)
                    {
                        yNumberingStyle = 0;
                    }
                    else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.DoubleParenthesis) == PELMETRARichTextBoxNumberStyle.DoubleParenthesis)
                    {
                        yNumberingStyle = 256;
                    }
                    else
                    {
                        yNumberingStyle = 768;
                    }
                    if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.Period) == PELMETRARichTextBoxNumberStyle.Period)
                    {
                        yNumberingStyle = 512;
                    }
                    break;
            }
            // Both tab values get the same product. For example, 10 mm gives 566.928, which rounds
            // to 567. Convert.ToInt16 throws OverflowException above 32767, so any tab over 577 mm
            // fails here.
            yNumberingTabMM = System.Convert.ToInt16((double)this._numberingTabMM * 56.6928);
            yDXOffset = System.Convert.ToInt32((double)this._numberingTabMM * 56.6928);
        }

        /// <summary>
        /// This reverses ApplyToParaFormat. Numbering 2 to 6 resets the number style to its base
        /// kind, and the style code then adds the punctuation flag.
        /// </summary>
        public void ReadFromParaFormat(short yNumbering, short yNumberingStyle, short yNumberingTabMM, int yDXOffset)
        {
            // A numbering code outside 0 to 6 leaves the bullet type and number style unchanged.
            switch (yNumbering)
            {
                case 0:
                    this._bulletType = PELMETRARichTextBoxBulletType.None;
                    break;
                case 1:
                    this._bulletType = PELMETRARichTextBoxBulletType.Bullet;
                    break;
                case 2:
                    this._bulletType = PELMETRARichTextBoxBulletType.Number;
                    this._numberStyle = PELMETRARichTextBoxNumberStyle.Number;
                    break;
                case 3:
                    this._bulletType = PELMETRARichTextBoxBulletType.Number;
                    this._numberStyle = PELMETRARichTextBoxNumberStyle.LowerCaseLetter;
                    break;
                case 4:
                    this._bulletType = PELMETRARichTextBoxBulletType.Number;
                    this._numberStyle = PELMETRARichTextBoxNumberStyle.UpperCaseLetter;
                    break;
                case 5:
                    this._bulletType = PELMETRARichTextBoxBulletType.Number;
                    this._numberStyle = PELMETRARichTextBoxNumberStyle.LowerCaseRoman;
                    break;
                case 6:
                    this._bulletType = PELMETRARichTextBoxBulletType.Number;
                    this._numberStyle = PELMETRARichTextBoxNumberStyle.UpperCaseRoman;
                    break;
            }
            if (this._bulletType == PELMETRARichTextBoxBulletType.Number)
            {
                // Style 1024 and any other code not listed add no punctuation flag.
                switch (yNumberingStyle)
                {
                    case 0:
                        this._numberStyle |= PELMETRARichTextBoxNumberStyle.RightParenthesis;
                        break;
                    case 256:
                        this._numberStyle |= PELMETRARichTextBoxNumberStyle.DoubleParenthesis;
                        break;
                    case 512:
                        this._numberStyle |= PELMETRARichTextBoxNumberStyle.Period;
                        break;
                    case 768:
                        this._numberStyle |= PELMETRARichTextBoxNumberStyle.Plain;
                        break;
                }
            }
            // The larger of the two tab values is used. For example, 567 divided by 56.6928 is
            // about 10.0013, which rounds to 10 mm.
            int tabTwips = System.Math.Max(yNumberingTabMM, yDXOffset);
            this._numberingTabMM = System.Convert.ToInt16((double)tabTwips / 56.6928);
        }
    }
}
