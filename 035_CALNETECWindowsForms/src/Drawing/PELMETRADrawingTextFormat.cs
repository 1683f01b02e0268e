/*
 * Holds the font, format flags and four state colors used to draw a piece of text, and picks the
 * color for a given selected, hover and pressed state. The constructors fill the colors from the
 * current common label colors of the active GUI layout set. The constructor that takes a parent
 * control also takes its font from that control. Clone methods build new instances whose font info
 * is cloned and whose colors are either copied or overridden.
 */
namespace CALNETEC.Windows.Forms.Drawing
{
    using System;
    using System.Drawing;
    using CALNETEC.Common.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Drawing helper to draw styled text to a GDI+ surface.
    /// </summary>
    public class PELMETRADrawingTextFormat
    {
        /// <summary>
        /// Default font, kept unless the parent-control constructor or the FontInfo setter replaces
        /// it.
        /// </summary>
        private PELMETRAFontInfo _fontInfo = new PELMETRAFontInfo("Tahoma", 8, System.Drawing.FontStyle.Regular);

        /// <summary>
        /// The Empty values here are replaced by the layout's label colors, because field
        /// initializers run before the constructor body calls
        /// EnsureTextFormatColorsFromCommonLabelColors.
        /// </summary>
        private PELMETRAColorPair _normalColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _mouseOverColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _mouseDownColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _selectedColor = PELMETRAColorPair.Empty;
        /// <summary>
        /// Stays at the enum's zero value unless it is set through the parent-control constructor
        /// or the FormatFlags property.
        /// </summary>
        private TextFormatFlags _formatFlags;

        public PELMETRADrawingTextFormat Clone()
        {
            // The object initializer runs after the parameterless constructor, so these copied
            // values replace the layout colors that the constructor just loaded.
            PELMETRADrawingTextFormat yResult = new PELMETRADrawingTextFormat()
            {
                _fontInfo = this._fontInfo.Clone(),
                _normalColor = this._normalColor,
                _mouseOverColor = this._mouseOverColor,
                _mouseDownColor = this._mouseDownColor,
                _selectedColor = this._selectedColor,
                _formatFlags = this._formatFlags
            };

            return yResult;
        }

        /// <summary>
        /// Same as Clone, except that the normal color is replaced by the given pair.
        /// </summary>
        public PELMETRADrawingTextFormat CloneSetNormal(PELMETRAColorPair yColor)
        {
            PELMETRADrawingTextFormat yResult = new PELMETRADrawingTextFormat()
            {
                _fontInfo = this._fontInfo.Clone(),
                _normalColor = yColor,
                _mouseOverColor = this._mouseOverColor,
                _mouseDownColor = this._mouseDownColor,
                _selectedColor = this._selectedColor,
                _formatFlags = this._formatFlags
            };

            return yResult;
        }

        /// <summary>
        /// Copies the current normal color into the normal, mouse-over and mouse-down slots, so
        /// hovering or pressing no longer changes the color.
        /// </summary>
        public PELMETRADrawingTextFormat CloneSetAllToNormal()
        {
            return this.CloneSetAll(this._normalColor);
        }

        /// <summary>
        /// The selected color is kept from this instance, so a selected item still shows its own
        /// color.
        /// </summary>
        public PELMETRADrawingTextFormat CloneSetAll(PELMETRAColorPair yColor)
        {
            PELMETRADrawingTextFormat yResult = new PELMETRADrawingTextFormat()
            {
                _fontInfo = this._fontInfo.Clone(),
                _normalColor = yColor,
                _mouseOverColor = yColor,
                _mouseDownColor = yColor,
                _selectedColor = this._selectedColor,
                _formatFlags = this._formatFlags
            };

            return yResult;
        }

        [Obsolete("07.08.2024/ABC sollte man eine eigene TileView Section im GUI Layoutset machen.")]
        public virtual void EnsureTextFormatColorsFromCommonLabelColors()
        {
            // Reads the layout set that is current at call time, so a later change of layout set
            // is not picked up until this is called again.
            this._normalColor = E2KGUILayout.CurrentSet.CommonColors.Labels.Normal;
            this._selectedColor = E2KGUILayout.CurrentSet.CommonColors.Labels.Selected;
            this._mouseOverColor = E2KGUILayout.CurrentSet.CommonColors.Labels.MouseOver;
            this._mouseDownColor = E2KGUILayout.CurrentSet.CommonColors.Labels.MouseDown;
        }

        public PELMETRADrawingTextFormat()
        {
            this.EnsureTextFormatColorsFromCommonLabelColors();
        }

        /// <summary>
        /// The chained this() runs first and loads the layout colors, then the font is taken from
        /// the parent control.
        /// </summary>
        public PELMETRADrawingTextFormat(Control yParent, TextFormatFlags yFormatFlags = TextFormatFlags.Default) : this()
        {
            this._fontInfo = new PELMETRAFontInfo(yParent.Font);
            this._formatFlags = yFormatFlags;
        }

        public PELMETRAFontInfo FontInfo
        {
            get
            {
                return this._fontInfo;
            }
            set
            {
                this._fontInfo = value;
            }
        }

        public Font CreateFont()
        {
            return this._fontInfo.CreateFont();
        }

        /// <summary>
        /// Passes the consumer through to the font info, which decides how the font is created or
        /// reused.
        /// </summary>
        public Font CreateFontByConsumer(PELMETRAThreadFontCacheConsumer yConsumer)
        {
            return this._fontInfo.CreateFontByConsumer(yConsumer);
        }

        /// <summary>
        /// Can be user to pass text format options to the internal text rendering engine. For Example
        /// System.Windows.Forms.TextFormatFlags.RightToLeft.
        /// </summary>
        public TextFormatFlags FormatFlags
        {
            get
            {
                return this._formatFlags;
            }
            set
            {
                this._formatFlags = value;
            }
        }

        /// <summary>
        /// Selection wins over every other state, and mouse-down only counts while the mouse is
        /// over the item. For example, (false, true, true) gives MouseDownColor, while (false,
        /// false, true) gives NormalColor.
        /// </summary>
        public PELMETRAColorPair CurrentTextColor(bool yIsSelected, bool yIsMouseOver, bool yIsMouseDown)
        {
            // Every branch below assigns the result, so this starting value is always overwritten.
            PELMETRAColorPair yResult = this.NormalColor;

            if (yIsSelected)
            {
                yResult = this.SelectedColor;
            }
            else
            {
                if (yIsMouseOver)
                {
                    if (yIsMouseDown)
                    {
                        yResult = this.MouseDownColor;
                    }
                    else
                    {
                        yResult = this.MouseOverColor;
                    }
                }
                else
                {
                    yResult = this.NormalColor;
                }
            }

            return yResult;
        }

        public PELMETRAColorPair NormalColor
        {
            get
            {
                return this._normalColor;
            }
            set
            {
                this._normalColor = value;
            }
        }

        public PELMETRAColorPair MouseOverColor
        {
            get
            {
                return this._mouseOverColor;
            }
            set
            {
                this._mouseOverColor = value;
            }
        }

        public PELMETRAColorPair MouseDownColor
        {
            get
            {
                return this._mouseDownColor;
            }
            set
            {
                this._mouseDownColor = value;
            }
        }

        public PELMETRAColorPair SelectedColor
        {
            get
            {
                return this._selectedColor;
            }
            set
            {
                this._selectedColor = value;
            }
        }
    }
}
