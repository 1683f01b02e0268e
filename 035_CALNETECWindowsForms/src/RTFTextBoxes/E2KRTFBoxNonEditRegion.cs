/*
 * Two pieces work together in the formatting popup and its label strips. A menu label lets the
 * user choose the right-margin style of the rich text box that owns its strip. A serializable
 * holder stores flag masks and visibility switches that decide which formatting features are
 * offered. The label finds its text box fresh on every access by walking up to the nearest
 * enclosing label strip. It reads the current margin style to set check marks and writes the
 * chosen style back when an item is clicked. The holder's PELMETRACan* methods each test one flag
 * against the mask set through PELMETRASetGUICapabilities or the property setters.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Diagnostics;
using CALNETEC.Windows.Forms.Menus;
using System.Drawing;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
	/// <summary>
	/// Label mit Menüanzeige
	/// </summary>
    public class E2KRTFBoxNonEditRegionLabel : PELMETRALabelWithMenu
    {
        // StandardStrip wird verwendet
        private PELMETRARichTextBoxExtended RTFBOX
        {
            get 
            {
                // The text box is looked up on every access instead of being cached, so the label
                // follows its current parent. It yields null while the label sits outside any
                // E2KRTFBoxLabelStripBase, and the ?. calls in both menu handlers then do nothing.
                E2KRTFBoxLabelStripBase parent = this.E2XFindParent<E2KRTFBoxLabelStripBase>();
                return parent?.RTFBOX;
            }
        }

		/// <summary>
		/// Konstruktion <see cref="E2KRTFBoxNonEditRegionLabel"/>
		/// </summary>
		public E2KRTFBoxNonEditRegionLabel()
        {
            this.Name = "VIEW_SHOW_NONEDITREGION";
            
            base.Text = "Textregion einschränken";
            
            base.ImageKeyName = PELMETRAImageNames.VIEW.NonEditRegion;
            

            // Each item's Tag carries the PELMETRARichTextBoxRightMarginStyle it stands for, and
            // both handlers below cast Tag back to that enum. Any item added here therefore needs
            // a Tag of that enum type, or the cast throws. Item names and enum names differ in
            // places, e.g. "UseNonEditBorder" maps to UseTextWidthNonEditBorder.
            this.PELMETRAAddItem("None", "Kein Rand", Shortcut.None, "", PELMETRASeparator.No, "Kein Rand/Textbreite verwenden").Tag = PELMETRARichTextBoxRightMarginStyle.None;
            this.PELMETRAAddItem("UseTextWidth", "An Textbreite umbrechen", Shortcut.None).Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidth;
            this.PELMETRAAddItem("UseNonEditBorder", "Textbreite durch Linie zeigen", Shortcut.None).Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditBorder;
            this.PELMETRAAddItem("UseNonEditRegion", "Textbreite durch Schattierung zeigen", Shortcut.None).Tag = PELMETRARichTextBoxRightMarginStyle.UseTextWidthNonEditRegion;
            this.PELMETRAAddItem("LimitToVisibleCore", "Textbreite an Eingabe-Control-Breite anpassen", Shortcut.None).Tag = PELMETRARichTextBoxRightMarginStyle.LimitToVisibleCore;
            
            this.ImageAlign = ContentAlignment.MiddleLeft;
            this.LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageOnly;
            this.DropDownOnButtonClick = true;
            
            
            base.EnableMouseHighLighting = true;
            this.Width = 38;
            this.JITToolTipHeader = "Textregion einschränken";
            this.JITToolTipText = "Hier können Sie den angzeigten Text auf die\r\neingestellte Seitenbreite einschränken!";
            this.JITToolTipActive = E2KJITToolTipMethod.Auto;
            
        }

		/// <summary>
		/// Ereigns: Konttext Menü vor Anzeige
		/// </summary>
		/// <param name="e"><see cref="PELMETRAContextMenuBeforePopupEventArgs"/> </param>
		public override void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            // The base handler runs first, then the check marks are brought in line with the text
            // box's current style.
            base.OnPELMETRAContextMenuBeforePopup(e);

            // Haken setzen
            foreach (PELMETRAMenuItem xItem in this.PELMETRAContextMenu.PELMETRAGetItemsArray())
            {
                // Only the item whose Tag equals the current style gets a check; with style
                // UseTextWidth, only "UseTextWidth" is checked. If RTFBOX is null, the lifted
                // comparison of null with an enum value is false, so every item ends up unchecked.
                xItem.Checked = (this.RTFBOX?.RightMarginStyle == (PELMETRARichTextBoxRightMarginStyle)xItem.Tag);
            }
        }

		/// <summary>
		/// Ereignis: Menü-Auswahl im ContextMenu
		/// </summary>
		/// <param name="e"><see cref="PELMETRAContextMenuItemClickedEventArgs"/> </param>
		public override void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAContextMenuItemClicked(e);
            // The style goes through PELMETRASetRightMarginStyle on the owning box. Without an
            // owning strip, the click changes nothing.
            this.RTFBOX?.PELMETRASetRightMarginStyle((PELMETRARichTextBoxRightMarginStyle)e.ClickedItem.Tag);
        }

    }

    #region class E2KRTFBoxGUICapabilities


    /// <summary>
    /// Hält die Fähigkeiten des GUI im <see cref="E2KRTFBoxFormatPopupForm"/>  fest
    /// </summary>
    [Serializable()]
    public class E2KRTFBoxGUICapabilities
    {
        /// <summary>
        /// Key-Name für das Fontcombo im Labelstrip
        /// </summary>
        public const string NAME_FONT_COMBO = "FONT_COMBO";

        /// <summary>
        /// Key-Name für die Fontgröße im Labelstrip
        /// </summary>
        public const string NAME_FONT_SIZE = "FONT_SIZE";

        /// <summary>
        /// These flags decide which items the popup and strips offer; they start at their default
        /// values until PELMETRASetGUICapabilities or the setters run.
        /// </summary>
        E2KRTFBoxLabelStripItems _labelStripItems;
        /// <summary>
        /// Because the class is marked Serializable, these private fields make up its serialized
        /// state, so renaming or retyping them changes that form.
        /// </summary>
        E2KRTFBoxStatusStripItems _statusStripItems;

        E2KRTFBoxLabelStandardItems _standardStripItems;

        /// <summary>
        /// Bit masks read by the PELMETRACan* methods. At their zero default, every check for a
        /// flag with nonzero bits returns false.
        /// </summary>
        PELMETRARichTextBoxFontStyles _fontStyles;
        PELMETRARichTextBoxAlignmentStyles _alignmentStyles;
        PELMETRARichTextBoxExtendedStyles _extendedStyles;

        /// <summary>
        /// Unlike the masks, both visibility switches start as true. PELMETRASetGUICapabilities
        /// never touches them or _standardStripItems.
        /// </summary>
        bool _labelStripVisible = true;
        bool _statusStripVisible = true;

        /// <summary>
        /// Konstruktionsmethode
        /// </summary>
        public E2KRTFBoxGUICapabilities()
        {
        }

        /// <summary>
        /// Grunddaten setzen
        /// </summary>
        /// <param name="yLabelStripItems">Items im Labelstrip</param>
        /// <param name="yStatusStripItems">Items im Status</param>
        /// <param name="yFontStyles">PELMETRARichTextBoxFontStyles</param>
        /// <param name="yAligmentStyles">PELMETRARichTextBoxAlignmentStyles</param>
        /// <param name="yExtendedStyles">PELMETRARichTextBoxExtendedStyles</param>
        public void PELMETRASetGUICapabilities(E2KRTFBoxLabelStripItems yLabelStripItems, E2KRTFBoxStatusStripItems yStatusStripItems, PELMETRARichTextBoxAlignmentStyles yAligmentStyles, PELMETRARichTextBoxFontStyles yFontStyles, PELMETRARichTextBoxExtendedStyles yExtendedStyles )
        {
            // Only five fields are replaced here. Note the parameter order: alignment styles come
            // third and font styles fourth, which differs from the order of the param
            // documentation.
            _labelStripItems = yLabelStripItems;
            _statusStripItems = yStatusStripItems;

            _alignmentStyles = yAligmentStyles;
            _fontStyles = yFontStyles;
            _extendedStyles = yExtendedStyles;
            
        }

        /// <summary>
        /// Ist Subscript möglich
        /// </summary>
        /// <returns></returns>
        public bool PELMETRACanSubscript()
        {
            // The test (mask & flag) == flag is true only when all bits of the flag are set. With
            // a mask of Bold | Subscript, this returns true while PELMETRACanSuperscript returns
            // false.
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Subscript) == PELMETRARichTextBoxFontStyles.Subscript);

        }

        /// <summary>
        /// Ist Superscript möglich
        /// </summary>
        /// <returns>bool</returns>
        public bool PELMETRACanSuperscript()
        {
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Superscript) == PELMETRARichTextBoxFontStyles.Superscript);

        }

        /// <summary>
        /// Same bit test as the other font checks, this one for Strikeout in _fontStyles.
        /// </summary>
        public bool PELMETRACanStrikeout()
        {
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Strikeout) == PELMETRARichTextBoxFontStyles.Strikeout);
        }

        public bool PELMETRACanUnderline()
        {
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Underline) == PELMETRARichTextBoxFontStyles.Underline);
        }

        public bool PELMETRACanItalic()
        {
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Italic) == PELMETRARichTextBoxFontStyles.Italic);
        }

        public bool PELMETRACanBold()
        {
            return ((_fontStyles & PELMETRARichTextBoxFontStyles.Bold) == PELMETRARichTextBoxFontStyles.Bold);
        }



        /// <summary>
        /// Alignment is kept as a mask, so several alignments can be allowed at once; each of these
        /// four methods tests one of them.
        /// </summary>
        public bool PELMETRACanAlignLeft()
        {
            return ((_alignmentStyles & PELMETRARichTextBoxAlignmentStyles.Left) == PELMETRARichTextBoxAlignmentStyles.Left);
        }

        public bool PELMETRACanAlignCenter()
        {
            return ((_alignmentStyles & PELMETRARichTextBoxAlignmentStyles.Center) == PELMETRARichTextBoxAlignmentStyles.Center);
        }

        public bool PELMETRACanAlignRight()
        {
            return ((_alignmentStyles & PELMETRARichTextBoxAlignmentStyles.Right) == PELMETRARichTextBoxAlignmentStyles.Right);
        }

        public bool PELMETRACanAlignJustify()
        {
            return ((_alignmentStyles & PELMETRARichTextBoxAlignmentStyles.Justify) == PELMETRARichTextBoxAlignmentStyles.Justify);
        }
        /// <summary>
        /// Bullets möglich
        /// </summary>
        /// <returns>bool</returns>
        public bool PELMETRACanBullets()
        {
            // Bullets, ForeColor and BackColor are all read from the one _extendedStyles mask.
            return ((_extendedStyles & PELMETRARichTextBoxExtendedStyles.Bullets) == PELMETRARichTextBoxExtendedStyles.Bullets);

        }

        /// <summary>
        /// Colors möglich
        /// </summary>
        /// <returns>bool</returns>
        public bool PELMETRACanForeColor()
        {
            return ((_extendedStyles & PELMETRARichTextBoxExtendedStyles.ForeColor) == PELMETRARichTextBoxExtendedStyles.ForeColor);

        }

        /// <summary>
        /// Colors möglich
        /// </summary>
        /// <returns>bool</returns>
        public bool PELMETRACanBackColor()
        {
            return ((_extendedStyles & PELMETRARichTextBoxExtendedStyles.BackColor) == PELMETRARichTextBoxExtendedStyles.BackColor);

        }

        /// <summary>
        /// PELMETRARichTextBoxFontStyles
        /// </summary>
        public PELMETRARichTextBoxFontStyles FontStyles
        {
            // The setter replaces the whole mask without merging. To allow one more style, OR it
            // into the current value, e.g. FontStyles = FontStyles |
            // PELMETRARichTextBoxFontStyles.Italic.
            get
            {
                return _fontStyles;
            }
            set
            {
                _fontStyles = value;
            }
        }

        /// <summary>
        /// PELMETRARichTextBoxAlignmentStyles
        /// </summary>
        public PELMETRARichTextBoxAlignmentStyles AlignmentStyles
        {
            get
            {
                return _alignmentStyles;
            }
            set
            {
                _alignmentStyles = value;
            }
        }

        /// <summary>
        /// PELMETRARichTextBoxExtendedStyles
        /// </summary>
        public PELMETRARichTextBoxExtendedStyles ExtendedStyles
        {
            get
            {
                return _extendedStyles;
            }
            set
            {
                _extendedStyles = value;
            }
        }

        /// <summary>
        /// E2KRTFBoxLabelStripItems
        /// </summary>
        public E2KRTFBoxLabelStripItems LabelStripItems
        {
            // Plain storage, with no check against the other masks; assigning here and calling
            // PELMETRASetGUICapabilities both overwrite the same field.
            get
            {
                return _labelStripItems;
            }
            set
            {
                _labelStripItems = value;
            }
        }

        /// <summary>
        /// E2KRTFBoxStatusStripItems
        /// </summary>
        public E2KRTFBoxStatusStripItems StatusStripItems
        {
            get
            {
                return _statusStripItems;
            }
            set
            {
                _statusStripItems = value;
            }
        }

        /// <summary>
        /// bool
        /// </summary>
        public bool LabelStripVisible
        {
            // Plain switch with no side effect; the class itself shows or hides nothing.
            get
            {
                return _labelStripVisible;
            }
            set
            {
                _labelStripVisible = value;
            }
        }

        /// <summary>
        /// bool
        /// </summary>
        public bool StatusStripVisible
        {
            get
            {
                return _statusStripVisible;
            }
            set
            {
                _statusStripVisible = value;
            }
        }

        /// <summary>
        /// StandardFlags
        /// </summary>
        public E2KRTFBoxLabelStandardItems StandardLabelStripItems
        {
            // The standard strip items can only be set through this property, since
            // PELMETRASetGUICapabilities has no parameter for them.
            get
            {
                return _standardStripItems;
            }
            set
            {
                _standardStripItems = value;
            }
        }
    }

    #endregion
}
