/*
 * Implements a ribbon button control that paints itself over a docked label. It has a large
 * layout, with a 40-pixel image area above a caption of up to two lines, and a small one-line
 * layout, and either can be split into a click portion and a dropdown portion. Property setters,
 * the Font setter and the GUI layout set all lead into OnApplyButtonStyle, which sizes the
 * control, aligns the label and loads an image by key. OnPaint calls RenderButton, which uses the
 * portion rectangles to paint the state backgrounds, the check or selected marker, the caption and
 * the dropdown arrow. On a left-button release, the label's mouse handlers either raise the click
 * or run ShowDropDown, and both paths also report to a parent tab group.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.CheckBoxes;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.GUIEvents;
using System.Drawing;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// DefaultEvent tells the WinForms designer to create a PELMETRAButtonClick handler when the
    /// control is double-clicked. The class also serves as an IE2KDropDownBase with fixed dropdown
    /// sizes, and receives layout-set refreshes through IE2KGUILayoutSetAwareControl.
    /// </summary>
    [DefaultEvent("PELMETRAButtonClick")]
    public class PELMETRARibbonButton : CALNETEC.Common.PELMETRAUserControl, CALNETEC.Windows.Forms.DropDowns.IE2KDropDownBase, CALNETEC.Windows.Forms.IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// Lower bound for a large button's auto width, applied to the measured caption width in
        /// MeasureTextPortionWidth.
        /// </summary>
        private const int LARGE_BUTTON_MINIMUM_WIDTH = 48;
        /// <summary>
        /// Height of the large button's image area. Below this row lie the caption and the large
        /// dropdown portion, and it is also the Y threshold of the mouse hit test.
        /// </summary>
        private const int LARGE_BUTTON_IMAGE_PORTION_HEIGHT = 40;
        /// <summary>
        /// Lower bound for the small caption width, so an empty or very short caption still
        /// reserves 30 pixels.
        /// </summary>
        private const int SMALL_BUTTON_MINIMUM_TEXT_WIDTH = 30;
        /// <summary>
        /// Minimum height of a small button, applied when the one-line text measures less than
        /// this.
        /// </summary>
        private const int SMALL_BUTTON_MINIMUM_HEIGHT = 21;
        /// <summary>
        /// Width of the small button's dropdown strip at the right edge. With Width 80 the strip
        /// starts at X 64, and mouse X values above 64 count as dropdown.
        /// </summary>
        private const int SMALL_BUTTON_DROPDOWN_PORTION_WIDTH = 16;
        private const int SMALL_BUTTON_IMAGE_WIDTH = 16;

        /// <summary>
        /// Set when a lookup by key found no large image, so later OnApplyButtonStyle calls skip
        /// the lookup. It is cleared by the LargeImage setter and by setting a non-empty
        /// ImageKeyPath.
        /// </summary>
        private bool _largeImageInvalid = false;
        /// <summary>
        /// Same role as _largeImageInvalid, for the small layout's lookup through
        /// ImageListStatifier.
        /// </summary>
        private bool _smallImageInvalid = false;
        /// <summary>
        /// Set by the label's MouseEnter and MouseLeave handlers. RenderButton reads it to choose
        /// the hover painting.
        /// </summary>
        private bool _mouseOver = false;
        /// <summary>
        /// True between MouseDown and MouseUp on the label. It selects the mouse-down color over
        /// the hover color.
        /// </summary>
        private bool _mouseDown = false;
        /// <summary>
        /// While true, lblButton_MouseUp ignores left clicks. It is set by StartClickDelayTimer and
        /// cleared on the timer tick.
        /// </summary>
        private bool _isInClickDelay = false;
        /// <summary>
        /// Created on first access of CheckBoxJIT. Until then HasCheckBox is false, and no check
        /// marker is painted.
        /// </summary>
        private PELMETRARibbonButtonCheckBox _checkBox = null;
        /// <summary>
        /// Becomes true on the first Font assignment. In run mode OnApplyButtonStyle does nothing
        /// until then.
        /// </summary>
        private bool _fontAssigned = false;
        /// <summary>
        /// Fallback image key, used when OnGetImageKeyPath returns an empty string.
        /// </summary>
        private string _imageKeyPath = "";

        #region Custom events

        /// <summary>
        /// Instance key into the control's Events list. Each custom event stores its handlers under
        /// its own key instead of in a delegate field, so a button with no handlers carries no
        /// delegate fields.
        /// </summary>
        private object _eventKeyPELMETRAButtonShowDropDown = new Object();
        /// <summary>
        /// Wird unmittelbar vor dem Anzeigen des Dropdownmenüs 
        /// ausgelöst.
        /// Dieses Ereignis kann von jedem ausgelöst werden. 
        /// Sinnvollerweise wird man das Dropdown jedoch erst in 
        /// diesem Ereignis mit Daten füllen, die bis zu diesem 
        /// Zeitpunkt nicht ermittelbar waren.
        /// </summary>
        [Category("PELMETRARibbonButton")]
        public event System.ComponentModel.HandledEventHandler PELMETRAButtonShowDropDown
        {
            add
            {
                this.Events.AddHandler(_eventKeyPELMETRAButtonShowDropDown, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPELMETRAButtonShowDropDown, value);
            }
        }

        /// <summary>
        /// True when at least one handler is attached under this key, because the Events list holds
        /// null for a key with no handlers.
        /// </summary>
        public bool IsHookedPELMETRAButtonShowDropDown()
        {
            return (this.Events[_eventKeyPELMETRAButtonShowDropDown] != null);
        }

        /// <summary>
        /// Reads the combined delegate for the key and invokes it only if one is attached. A
        /// handler that sets Handled makes ShowDropDown skip its own display.
        /// </summary>
        private void RaisePELMETRAButtonShowDropDown(object ySender, System.ComponentModel.HandledEventArgs yArgs)
        {
            HandledEventHandler handler = (HandledEventHandler)this.Events[_eventKeyPELMETRAButtonShowDropDown];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for the click event. The event is raised from OnPELMETRAButtonClick on a left
        /// release in the button portion, and on a drag-hover selection.
        /// </summary>
        private object _eventKeyPELMETRAButtonClick = new Object();
        /// <summary>
        /// Wird ausgelöst, wenn der Button-Bereich des PELMETRARibbonButtons angeklickt wird.
        /// </summary>
        [Category("PELMETRARibbonButton")]
        public event System.EventHandler PELMETRAButtonClick
        {
            add
            {
                this.Events.AddHandler(_eventKeyPELMETRAButtonClick, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPELMETRAButtonClick, value);
            }
        }

        public bool IsHookedPELMETRAButtonClick()
        {
            return (this.Events[_eventKeyPELMETRAButtonClick] != null);
        }

        /// <summary>
        /// Invokes the attached click handlers with the given sender. When nothing is attached, the
        /// call does nothing.
        /// </summary>
        private void RaisePELMETRAButtonClick(object ySender, System.EventArgs yArgs)
        {
            EventHandler handler = (EventHandler)this.Events[_eventKeyPELMETRAButtonClick];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for the dropdown item event, which fires when an item of the copied context menu is
        /// clicked.
        /// </summary>
        private object _eventKeyPELMETRAButtonDropDownItemClick = new Object();
        /// <summary>
        /// Wird ausgelöst, wenn ein Eintrag des Ribbon-Dropdowns ausgewählt wird.
        /// </summary>
        [Category("PELMETRARibbonButton")]
        public event PELMETRAContextMenuItemClickedEventHandler PELMETRAButtonDropDownItemClick
        {
            add
            {
                this.Events.AddHandler(_eventKeyPELMETRAButtonDropDownItemClick, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPELMETRAButtonDropDownItemClick, value);
            }
        }

        public bool IsHookedPELMETRAButtonDropDownItemClick()
        {
            return (this.Events[_eventKeyPELMETRAButtonDropDownItemClick] != null);
        }

        /// <summary>
        /// Looks up the item-click delegate by its key and invokes it, if any handler is attached.
        /// </summary>
        private void RaiseE2ButtonDropDownItemClick(object ySender, PELMETRAContextMenuItemClickedEventArgs yArgs)
        {
            PELMETRAContextMenuItemClickedEventHandler handler = (PELMETRAContextMenuItemClickedEventHandler)this.Events[_eventKeyPELMETRAButtonDropDownItemClick];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for the checkbox change event. It is raised through the internal
        /// RaisePELMETRAButtonCheckBoxChanged method.
        /// </summary>
        private object _eventKeyPELMETRAButtonCheckBoxChanged = new Object();
        /// <summary>
        /// Wird ausgelöst, wenn der Wert des integrierten CheckBoxJIT-Modus geändert wird.
        /// </summary>
        [Category("PELMETRARibbonButton")]
        public event PELMETRACheckBoxChangeEventHandler PELMETRAButtonCheckBoxChanged
        {
            add
            {
                this.Events.AddHandler(_eventKeyPELMETRAButtonCheckBoxChanged, value);
            }

            remove
            {
                this.Events.RemoveHandler(_eventKeyPELMETRAButtonCheckBoxChanged, value);
            }
        }

        /// <summary>
        /// Protected, unlike the other IsHooked methods, so only subclasses can ask whether a
        /// checkbox change handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRAButtonCheckBoxChanged()
        {
            return (this.Events[_eventKeyPELMETRAButtonCheckBoxChanged] != null);
        }

        /// <summary>
        /// Internal, so other types in the assembly can raise this button's checkbox change event
        /// for its subscribers.
        /// </summary>
        internal void RaisePELMETRAButtonCheckBoxChanged(object ySender, PELMETRACheckBoxChangeEventArgs yArgs)
        {
            PELMETRACheckBoxChangeEventHandler handler = (PELMETRACheckBoxChangeEventHandler)this.Events[_eventKeyPELMETRAButtonCheckBoxChanged];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        #endregion


        /// <summary>
        /// Returns the height of the text row. For small buttons this is one measured line, with 21
        /// as the floor. For large buttons it is two wrapped lines, which is also the height of the
        /// large dropdown portion below the image area. Example: a one-line height of 15 gives 21.
        /// </summary>
        public static int MeasureDropDownPortionHeight(Font yFont, PELMETRARibbonButtonStyle yButtonStyle)
        {
            int retVal = 0;

            if (yButtonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                // Measures a short two-character sample instead of the caption, so the height
                // depends only on the font.
                retVal = TextRenderer.MeasureText("Wg", yFont, new Size(100, 100)).Height;
                retVal = Math.Max(SMALL_BUTTON_MINIMUM_HEIGHT, retVal);
            }
            else
            {
                // The two-line sample with WordBreak gives the height of two caption lines, with
                // no minimum applied.
                retVal = TextRenderer.MeasureText("Wg\r\nWg", yFont, new Size(100, 100), TextFormatFlags.WordBreak).Height;
            }

            return retVal;
        }

        /// <summary>
        /// Liefert die Mindestbreite des Textbereichs in Pixel
        /// </summary>
        /// <param name="yFont"></param>
        /// <returns></returns>
        public static int MeasureTextPortionWidth(string yCaption, Font yFont, PELMETRARibbonButtonStyle yButtonStyle)
        {
            int retVal = 0;

            if (yButtonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                retVal = TextRenderer.MeasureText(yCaption, yFont, new Size(100, 100)).Width;
                retVal = Math.Max(SMALL_BUTTON_MINIMUM_TEXT_WIDTH, retVal);
            }
            else
            {
                retVal = TextRenderer.MeasureText(yCaption, yFont, new Size(100, 100), TextFormatFlags.WordBreak).Width;
                retVal = Math.Max(LARGE_BUTTON_MINIMUM_WIDTH, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// The taller of one large button and three stacked small buttons, both with flow margins.
        /// Example: a one-line height of 15 and a two-line height of 30 give max(1+1+40+30,
        /// 3*(1+1+21)), that is max(72, 69), which is 72.
        /// </summary>
        public static int GetOverallMinimumHeightWithFlowMargin(Font yFont)
        {
            return Math.Max(GetLargeButtonOverallHeightWithFlowMargin(yFont), 3 * GetSmallButtonOverallHeightWithFlowMargin(yFont));
        }

        public static int GetSmallButtonOverallHeightWithFlowMargin(Font yFont)
        {
            // The vertical flow margin plus the small button height. The height uses the same
            // floor of 21 as MeasureDropDownPortionHeight.
            int retVal = RIBBON_BUTTON_FLOW_MARGIN.Top + RIBBON_BUTTON_FLOW_MARGIN.Bottom + Math.Max(SMALL_BUTTON_MINIMUM_HEIGHT, TextRenderer.MeasureText("Wg", yFont, new Size(100, 100)).Height);
            return retVal;
        }

        public static int GetLargeButtonOverallHeightWithFlowMargin(Font yFont)
        {
            // The vertical flow margin plus the 40-pixel image row plus two wrapped text lines.
            int retVal = RIBBON_BUTTON_FLOW_MARGIN.Top + RIBBON_BUTTON_FLOW_MARGIN.Bottom + LARGE_BUTTON_IMAGE_PORTION_HEIGHT + TextRenderer.MeasureText("Wg\r\nWg", yFont, new Size(100, 100), TextFormatFlags.WordBreak).Height;
            return retVal;
        }

        /// <summary>
        /// The same sum as above, without the flow margin. Example: 40 plus a two-line height of 30
        /// gives 70.
        /// </summary>
        public static int GetLargeButtonOverallHeightWithoutFlowMargin(Font yFont)
        {
            int retVal = LARGE_BUTTON_IMAGE_PORTION_HEIGHT + TextRenderer.MeasureText("Wg\r\nWg", yFont, new Size(100, 100), TextFormatFlags.WordBreak).Height;
            return retVal;
        }

        #region JIT properties

        #region LocalImage/LocalImageSize properties

        /// <summary>
        /// Reads and writes the label's single Image, which LargeImage also uses. Assigning a value
        /// clears the lookup-failed flag, so assigning null lets the next OnApplyButtonStyle look
        /// the image up by key again.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Image SmallImage
        {
            get
            {
                return NativeLabelButton.Image;
            }
            set
            {
                NativeLabelButton.Image = value;
                _smallImageInvalid = false;
            }
        }

        /// <summary>
        /// Bildgröße, die genau in den Großen Button 40x40 passt!
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Image LargeImage
        {
            get
            {
                return NativeLabelButton.Image;
            }
            set
            {
                // This writes the same label Image as SmallImage, then clears the large lookup
                // flag so a null assignment allows a new key lookup.
                NativeLabelButton.Image = value;
                _largeImageInvalid = false;
            }
        }

        /// <summary>
        /// Returns the fixed 16x16 size. OnGetCaptionPortion uses its width to place the small
        /// caption after the image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Size SmallImageSize
        {
            get
            {
                return _smallImageSize;
            }
        }

        /// <summary>
        /// Override to supply the image key dynamically. A non-empty result takes precedence over
        /// the ImageKeyPath property in both lookup branches of OnApplyButtonStyle.
        /// </summary>
        public virtual string OnGetImageKeyPath()
        {
            return "";
        }

        /// <summary>
        /// Returns the fixed 32x32 size stored in _largeImageSize.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Size LargeImageSize
        {
            get
            {
                return _largeImageSize;
            }
        }

        /// <summary>
        /// Optional kann ein Image-Key in der ImageList geliefert werden.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public string ImageKeyPath
        {
            get
            {
                return _imageKeyPath;
            }
            set
            {
                _imageKeyPath = value;
                // Only a non-empty key clears the current images and triggers a reload. Setting an
                // empty string stores the key and leaves the displayed image as it is.
                if (value != "")
                {
                    SmallImage = null;
                    LargeImage = null;

                    _smallImageInvalid = false;
                    _largeImageInvalid = false;

                    // Both lookup flags are cleared, so OnApplyButtonStyle resolves the new key at
                    // once for the current button style.
                    OnApplyButtonStyle("ImageKeyPath.Set");
                }
            }
        }

        #endregion

        #region Colors
      
        /// <summary>
        /// Diese Variable wird nach der Anwendung des Default-Themes auf True
        /// gesetzt. Daran erkennt man, dass ApplyLayoutSet nicht für alle 
        /// Ribbons aufgerufen wurde (viele neue Ribbons lassen es vereinfachend weg).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool FontAssigned
        {
            get
            {
                return _fontAssigned;
            }
        }      

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                // The assigned flag is set before OnApplyButtonStyle runs, so the run-mode guard
                // there lets this first font assignment through to the layout.
                base.Font = value;
                _fontAssigned = true;
                OnApplyButtonStyle("Font.Set");
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }


        /// <summary>
        /// Name of the layout set applied last. It starts as a marker value, so the first call with
        /// any other set name applies the colors and the font.
        /// </summary>
        private string _lastAppliedGUILayoutSet = "<none>";

        /// <summary>
        /// Painting colors used by RenderButton. They keep these defaults until a layout set is
        /// applied, and an empty caption color is passed unchanged to TextRenderer.
        /// </summary>
        private Color _captionForeColor = Color.Empty;
        private Color _normalBackColor = Color.Transparent;
        private Color _mouseOverBackColor = Color.White;
        private Color _mouseDownBackColor = Color.Silver;
        private Color _selectedBackColor = Color.Orange;

        /// <summary>
        /// Public entry point of the layout-aware interface. It delegates to the virtual method so
        /// subclasses can extend the refresh.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Calls from another thread are re-run synchronously on the control's UI thread
            // through Invoke. The return stops the original thread from applying the layout a
            // second time.
            if (this.InvokeRequired)
            {
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), yRefreshType);
                return;
            }

            E2KGUIManager.DebugLog.AddIfActive("E2KGUILayout", "PELMETRARibbonButton[{0}].OnPELMETRAApplyGUILayoutSet({1})", Name, yRefreshType.ToString());

            // Applies the set only when its name changed since the last call, or when the refresh
            // type reports a layout change, so repeated refreshes of the same set are skipped.
            if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
            {
                _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;

                // Assigning Font below runs the Font setter, which marks the font as assigned and
                // relays out the button. The colors are stored afterwards, but the relayout only
                // queues a repaint, so that paint uses the new colors.
                E2KGUILayoutSet.PELMETRARibbonLayoutSet yRibbonLayout = E2KGUILayout.CurrentSet.Ribbon;

                // Founts
                this.Font = yRibbonLayout.FontOnDemandCached;

                // Colors
                _captionForeColor = yRibbonLayout.Button.Normal.ForeColor;
                _normalBackColor = yRibbonLayout.Button.Normal.BackColor;

                _mouseOverBackColor = yRibbonLayout.Button.MouseOver.BackColor;
                _mouseDownBackColor = yRibbonLayout.Button.MouseDown.BackColor;
                _selectedBackColor = yRibbonLayout.Button.Selected.BackColor;
            }
        }

        #endregion

        #endregion

        #region Properties

        #region Layouts

        /// <summary>
        /// Copies the three layout values through their setters. Each setter calls
        /// OnApplyButtonStyle, so the button is laid out three times.
        /// </summary>
        public void ApplyButtonStyleFrom(PELMETRARibbonButtonLayoutStyle other)
        {
            this.AutoWidth = other.AutoWidth;
            this.AutoWidthPadding = other.AutoWidthPadding;
            this.MinimumWidth= other.MinimumWidth;
        }
       
        /// <summary>
        /// These virtual defaults are read in the constructor and by the ShouldSerialize and Reset
        /// methods. A subclass changes its initial values and its designer defaults together by
        /// overriding one of them.
        /// </summary>
        protected virtual string GetDefaultCaption()
        {
            return "";
        }
        protected virtual PELMETRARibbonButtonStyle GetDefaultButtonStyle()
        {
            return PELMETRARibbonButtonStyle.LargeButton;
        }
        protected virtual PELMETRARibbonDropDownStyle GetDefaultDropDownStyle()
        {
            return PELMETRARibbonDropDownStyle.Button;
        }
        protected virtual PELMETRARibbonDropDownAlignment GetDefaultDropDownAlignment()
        {
            return PELMETRARibbonDropDownAlignment.Middle;
        }
        protected virtual string GetDefaultToolTipTextButton()
        {
            return "";
        }
        protected virtual string GetDefaultToolTipTitleButton()
        {
            return "";
        }
        protected virtual string GetDefaultToolTipTextDropDown()
        {
            return "";
        }
        protected virtual string GetDefaultToolTipTitleDropDown()
        {
            return "";
        }
        protected virtual bool GetDefaultSelectOnDragEnter()
        {
            return false;
        }
        protected virtual bool GetDefaultAutoWidth()
        {
            return true;
        }
        protected virtual int GetDefaultAutoWidthPadding()
        {
            return 0;
        }

        #endregion

        #region CheckBoxJIT

        /// <summary>
        /// Creates the checkbox on first access, passing this button as its owner. Code that only
        /// needs to test for a checkbox should use HasCheckBox, because reading this property
        /// creates one.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonButtonCheckBox CheckBoxJIT
        {
            get
            {
                if (_checkBox == null)
                {
                    _checkBox = new PELMETRARibbonButtonCheckBox(this);
                }
                return _checkBox;
            }
        }

        /// <summary>
        /// True only after CheckBoxJIT has been read at least once. RenderButton checks this first,
        /// so painting never creates a checkbox.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool HasCheckBox
        {
            get
            {
                return (_checkBox != null);
            }
        }

        #endregion

        /// <summary>
        /// Holds the AutoWidth, AutoWidthPadding and MinimumWidth values behind those properties.
        /// ApplyButtonStyleFrom copies the same three values from another layout style.
        /// </summary>
        private PELMETRARibbonButtonLayoutStyle _layout = new PELMETRARibbonButtonLayoutStyle(
            true,
            0,
            0);

        /// <summary>
        /// A floor applied after the auto or fixed width in both layouts. Example: an auto width of
        /// 50 with MinimumWidth 64 gives a width of 64.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public int MinimumWidth
        {
            get
            {
                return _layout.MinimumWidth;
            }
            set
            {
                _layout.MinimumWidth = value;

                OnApplyButtonStyle("MinimumWidth.Set");
            }
        }

        /// <summary>
        /// Wird bei AutoWidth zur berechneten Breite addiert 
        /// </summary>
        /// 
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [Description("Addiert sich zu CALNETEC.AutoWidth, wenn eingeschaltet")]
        public int AutoWidthPadding
        {
            get
            {
                return _layout.AutoWidthPadding;
            }
            set
            {
                _layout.AutoWidthPadding = value;

                OnApplyButtonStyle("AutoWidthPadding.Set");
            }
        }

        /// <summary>
        /// These private ShouldSerialize and Reset pairs follow the WinForms designer naming
        /// convention. A property is written to designer code only when it differs from the virtual
        /// default.
        /// </summary>
        private bool ShouldSerializeAutoWidthPadding()
        {
            return !(this.AutoWidthPadding == GetDefaultAutoWidthPadding());
        }
        private void ResetAutoWidthPadding()
        {
            this.AutoWidthPadding = GetDefaultAutoWidthPadding();
        }

        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public bool AutoWidth
        {
            get
            {
                return _layout.AutoWidth;
            }
            set
            {
                _layout.AutoWidth = value;

                OnApplyButtonStyle("AutoWidth.Set");
            }
        }

        private bool ShouldSerializeAutoWidth()
        {
            return !(this.AutoWidth == GetDefaultAutoWidth());
        }
        private void ResetAutoWidth()
        {
            this.AutoWidth = GetDefaultAutoWidth();
        }

        /// <summary>
        /// Small style returns the one-line text height. Large style adds the 40-pixel image row.
        /// Example: a two-line height of 30 gives 70 for a large button.
        /// </summary>
        public int GetOverallButtonHeight()
        {
            int retVal = 0;
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                retVal = MeasureDropDownPortionHeight(Font, _buttonStyle);
            }
            else
            {
                retVal = LARGE_BUTTON_IMAGE_PORTION_HEIGHT + MeasureDropDownPortionHeight(Font, _buttonStyle);
            }

            return retVal;
        }

        /// <summary>
        /// With AutoWidth, a small button takes 16 for the image, plus the caption width (at least
        /// 30), plus 16 for the arrow, plus padding. Example: a caption of 25 plus padding 4 gives
        /// 16+30+16+4, which is 66. A large button takes the caption width (at least 48) plus
        /// padding.
        /// </summary>
        public int GetOverallButtonWidth()
        {
            int retVal = 0;
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                if (this.AutoWidth)
                {
                    retVal = 16 + MeasureTextPortionWidth(Caption, Font, _buttonStyle) + 16; // 16 image, 16 dropdown image
                    retVal += AutoWidthPadding;
                }
                else
                {
                    // Without AutoWidth the current Width is returned, so OnApplyButtonStyle
                    // leaves the width as it is apart from the minimum.
                    retVal = this.Width;
                }
            }
            else
            {
                if (this.AutoWidth)
                {
                    retVal = MeasureTextPortionWidth(Caption, Font, _buttonStyle);
                    retVal += AutoWidthPadding;
                }
                else
                {
                    retVal = this.Width;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Diese Methode wird auch nach Änderungen der ButtonStyle gerufen, um den Button neu zu initialisieren und anzupassen.
        /// </summary>
        protected virtual void OnApplyButtonStyle(string yRefreshType)
        {
            // In run mode, layout waits until a font has been assigned through the Font setter.
            // Earlier property changes only store their values, and the first font assignment lays
            // out the button.
            if (CALNETECRunMode.Active)
            {
                // wird im RT erst beim Aufruf von ApplyGlobalLayout gerufen, im VD ist Font vor dem Hilfsfenster immer assigned, da im form gesetzt ist.
                if (!this._fontAssigned)
                {
                    return;
                }
            }

            // Logs the refresh reason, the font and whether the window handle exists, when the
            // debug log category is active.
            E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "RibbonButton[{0}].OnApplyButtonStyle({1}),Font:{2} Handle:{3}", Name, yRefreshType, Font, this.IsHandleCreated);

            // Small branch: the height comes first, then a possible image lookup, then the width.
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                /* 
                 * Ribbon flow margin
                 */
                this.Margin = new Padding(1, 1, 1, 1);
                /* 
                 * Inner padding
                 */
                NativeLabelButton.Padding = new Padding(0, 0, 0, 0);

                /*
                 * Alignment on the button
                 */
                NativeLabelButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
                NativeLabelButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                /* 
                 * Height, width and images
                 */
                this.Height = GetOverallButtonHeight();

                // The lookup runs only when no image is set and no earlier lookup for the current
                // key has failed. This avoids a store lookup on every relayout.
                if (this.SmallImage == null && !this._smallImageInvalid)
                {
                    // Without registered image stores the lookup is skipped, but the flag below
                    // still records the missing image.
                    if (ImageListStatifier.HasRegisteredImageListStores)
                    {
                        // The virtual key takes precedence, and the stored ImageKeyPath is used
                        // only when it returns an empty string.
                        string yImageKeyPath = this.OnGetImageKeyPath();
                        if(yImageKeyPath == "")
                        {
                            yImageKeyPath = _imageKeyPath;
                        }
                        if (yImageKeyPath != "")
                        {
                            NativeLabelButton.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
                        }
                    }

                    // Marks the small image as invalid when nothing was found, including when no
                    // stores are registered. Further lookups wait until an image setter or
                    // ImageKeyPath clears the flag.
                    _smallImageInvalid = SmallImage == null;
                }
                // The auto width is computed first, then the minimum width is applied as a floor,
                // so MinimumWidth wins when it is larger.
                if (this.AutoWidth)
                {
                    this.Width = this.GetOverallButtonWidth();
                }
                this.Width = Math.Max(this.Width, this.MinimumWidth);
            }
            else
            {
                /* 
                 * Ribbon flow margin
                 */
                this.Margin = new Padding(1, 1, 1, 1);

                /* 
                 * Inner padding
                 */
                NativeLabelButton.Padding = new Padding(0, 0, 0, 0);

                /*
                 * Alignment on the button
                 */
                NativeLabelButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
                // A Middle dropdown alignment centres the caption at the bottom of the label. Any
                // other alignment puts it at the bottom left, and RenderButton uses the same test
                // for its horizontal flags.
                if (DropDownAlignment == PELMETRARibbonDropDownAlignment.Middle)
                {
                    NativeLabelButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
                }
                else
                {
                    NativeLabelButton.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
                }

                /* 
                 * Height, width and images
                 */
                this.Height = this.GetOverallButtonHeight() + this.Margin.Vertical;
                // The height above adds Margin.Vertical, which is 2, to the image row and the text
                // row. Example: 40+30+2 gives 72. As in the small branch, the width uses the auto
                // width and then MinimumWidth as a floor.
                if (this.AutoWidth)
                {
                    this.Width = this.GetOverallButtonWidth();
                }
                this.Width = Math.Max(this.Width, this.MinimumWidth);

                // Large buttons load a 32x32 image through PELMETRAImageListStatifier rather than
                // ImageListStatifier, and they do so after sizing.
                if (this.LargeImage == null && !this._largeImageInvalid)
                {
                    if (ImageListStatifier.HasRegisteredImageListStores)
                    {
                        string yImageKeyPath = this.OnGetImageKeyPath();
                        if (yImageKeyPath == "")
                        {
                            yImageKeyPath = _imageKeyPath;
                        }
                        if (yImageKeyPath != "")
                        {
                            NativeLabelButton.Image = PELMETRAImageListStatifier.GetImage32x32(yImageKeyPath);
                        }
                    }
                    // Records a failed large lookup, so the next relayout does not query the image
                    // store again for the same key.
                    this._largeImageInvalid = (LargeImage == null);
                }
            }
            this.Invalidate(); // As Refresh does not oblige to refresh while control is hidden
        }


        #region Parent references

        /// <summary>
        /// Null when the direct parent is not a tab group. Event forwarding and ParentTabBar rely
        /// on that null check.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabGroup ParentTabGroup
        {
            get
            {
                return Parent as PELMETRARibbonTabGroup;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabBar ParentTabBar
        {
            // Walks one level up from the tab group, and returns null when the button is not
            // placed directly in a tab group.
            get
            {
                PELMETRARibbonTabGroup yTabGroup = ParentTabGroup;
                if (yTabGroup != null)
                {
                    return yTabGroup.ParentTabBar;
                }
                return null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public IE2KRibbonButtonContainer ParentContainer
        {
            get
            {
                return this.Parent as IE2KRibbonButtonContainer;
            }
        }

        /// <summary>
        /// Asks the containing control to select this button by its Name. It does nothing when the
        /// parent does not implement the container interface.
        /// </summary>
        public void SingleSelectButton()
        {
            if (ParentContainer != null)
            {
                ParentContainer.SingleSelectButton(Name);
            }
        }

        #endregion

        /// <summary>
        /// The field is read directly by the sizing, portion and hit-test methods. Only the
        /// property setter triggers a relayout.
        /// </summary>
        private PELMETRARibbonButtonStyle _buttonStyle = PELMETRARibbonButtonStyle.LargeButton;
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public PELMETRARibbonButtonStyle ButtonStyle
        {
            get
            {
                return _buttonStyle;
            }
            set
            {
                _buttonStyle = value;

                // Clearing both images also clears both lookup flags. OnApplyButtonStyle then
                // loads the image that fits the new style: the 16-pixel one for small, the 32x32
                // one for large.
                this.LargeImage = null;
                this.SmallImage = null;

                OnApplyButtonStyle("ButtonStyle.Set");
            }
        }

        /// <summary>
        /// Designer serialization check for ButtonStyle, compared against GetDefaultButtonStyle.
        /// </summary>
        private bool ShouldSerializeButtonStyle()
        {
            return !(this.ButtonStyle == GetDefaultButtonStyle());
        }

        /// <summary>
        /// Assigns the default through the ButtonStyle setter, which clears the images and relays
        /// out the button.
        /// </summary>
        private void ResetDropButtonStyle()
        {
            this.ButtonStyle = GetDefaultButtonStyle();
        }

        private bool _selected = false;
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Only repaints. When the mouse is not over the button and no dropdown is showing,
                // RenderButton paints a selected button with the selected color and, in the large
                // style, the selected marker.
                _selected = value;
                base.Invalidate();
            }
        }

        /// <summary>
        /// Key of the 12x12 marker image drawn at the top-left corner of a selected large button
        /// that has no checkbox.
        /// </summary>
        private string _imageKeyNameSelected = PELMETRAImageNames.HINTS.Selected;
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public string ImageKeyNameSelected
        {
            get
            {
                return _imageKeyNameSelected;
            }
            set
            {
                _imageKeyNameSelected = value;
            }
        }

        /// <summary>
        /// Write-only flag that repaints the button. It is the same field that the context menu's
        /// Opened and Closed handlers set, and IsShowingDropDown reads.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool DropdownOpen
        {
            set
            {
                _dropdownOpen = value;
                base.Invalidate();
            }
        }

        private bool _dropdownOpen = false;

        /// <summary>
        /// Dropdown supplied by the host. ShowDropDown either shows it directly or moves its items
        /// into this button's own context menu.
        /// </summary>
        private ToolStripDropDown _buttonDropdown;
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public ToolStripDropDown ButtonDropdown
        {
            get
            {
                return _buttonDropdown;
            }
            set
            {
                _buttonDropdown = value;
            }
        }

        /// <summary>
        /// Selects the click behaviour: Button only clicks, DropDown only opens the dropdown, and
        /// SplitDropDown chooses by the mouse position.
        /// </summary>
        private PELMETRARibbonDropDownStyle _dropDownStyle;
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public PELMETRARibbonDropDownStyle DropDownStyle
        {
            get
            {
                return _dropDownStyle;
            }
            set
            {
                _dropDownStyle = value;

                OnApplyButtonStyle("DropDownStyle.Set");
            }
        }

        private bool ShouldSerializeDropDownStyle()
        {
            return !(this.DropDownStyle == GetDefaultDropDownStyle());
        }

        private void ResetDropDownStyle()
        {
            this.DropDownStyle = GetDefaultDropDownStyle();
        }

      
        
        /// <summary>
        /// Middle centres the caption and the large arrow horizontally. Any other value aligns the
        /// caption left and moves the large arrow to the right edge.
        /// </summary>
        private PELMETRARibbonDropDownAlignment _dropDownAlignment;
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public PELMETRARibbonDropDownAlignment DropDownAlignment
        {
            get
            {
                return _dropDownAlignment;
            }
            set
            {
                _dropDownAlignment = value;

                OnApplyButtonStyle("DropDownAlignment.Set");
            }
        }

        private bool ShouldSerializeDropDownAlignment()
        {
            return !(this.DropDownAlignment == GetDefaultDropDownAlignment());
        }

        private void ResetDropDownAlignment()
        {
            this.DropDownAlignment = GetDefaultDropDownAlignment();
        }

        /*
         * ToolTip group
         */
        private string _toolTipTitleButton = "";
        /// <summary>
        /// Tooltip title shown over the button portion, and also over the dropdown portion when no
        /// dropdown title is set.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTitleButton
        {
            get
            {
                return _toolTipTitleButton;
            }
            set
            {
                _toolTipTitleButton = value;
            }
        }

        private bool ShouldSerializeToolTipTitleButton()
        {
            return !(this.ToolTipTitleButton == GetDefaultToolTipTitleButton());
        }

        private void ResetToolTipTitleButton()
        {
            this.ToolTipTitleButton = GetDefaultToolTipTitleButton();
        }
        /*
         * ToolTip group
         */
        private string _toolTipTextButton = "";
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTextButton
        {
            get
            {
                return _toolTipTextButton;
            }
            set
            {
                _toolTipTextButton = value;
            }
        }

        private bool ShouldSerializeToolTipTextButton()
        {
            return !(this.ToolTipTextButton == GetDefaultToolTipTextButton());
        }

        private void ResetToolTipTextButton()
        {
            this.ToolTipTextButton = GetDefaultToolTipTextButton();
        }

        /*
         * ToolTip group dropdown portion
         */
        private string _toolTipTitleDropDown = "";
        /// <summary>
        /// Used only over the dropdown portion and only when non-empty. Otherwise OnGetToolTipTitle
        /// falls back to the button title.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTitleDropDown
        {
            get
            {
                return _toolTipTitleDropDown;
            }
            set
            {
                _toolTipTitleDropDown = value;
            }
        }

        private bool ShouldSerializeToolTipTitleDropDown()
        {
            return !(this.ToolTipTitleDropDown == GetDefaultToolTipTitleDropDown());
        }

        private void ResetToolTipTitleDropDown()
        {
            this.ToolTipTitleDropDown = GetDefaultToolTipTitleDropDown();
        }
        /*
         * ToolTip group
         */
        private string _toolTipTextDropDown = "";
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string ToolTipTextDropDown
        {
            get
            {
                return _toolTipTextDropDown;
            }
            set
            {
                _toolTipTextDropDown = value;
            }
        }

        private bool ShouldSerializeToolTipTextDropDown()
        {
            return !(this.ToolTipTextDropDown == GetDefaultToolTipTextDropDown());
        }

        private void ResetToolTipTextDropDown()
        {
            this.ToolTipTextDropDown = GetDefaultToolTipTextDropDown();
        }
        /*
         * Caption!
         */
        private string _caption = "";
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        [System.ComponentModel.Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                _caption = value;

                // With AutoWidth the width depends on the caption, so the whole layout is
                // recomputed. A fixed width only needs a repaint.
                if (this.AutoWidth)
                {
                    OnApplyButtonStyle("Caption.Set");
                }
                else
                {
                    this.Invalidate(); // As Refresh does not oblige to refresh while control is hidden
                }
            }
        }

        private bool ShouldSerializeCaption()
        {
            return !(this.Caption == GetDefaultCaption());
        }
        private void ResetCaption()
        {
            this.Caption = GetDefaultCaption();
        }

        /// <summary>
        /// Calls OnButtonClick() when the mouse pointer is dragged over the button during
        /// a drag and drop operation.  This allows the button to host a scanner button
        /// and test for a hover scan.
        /// </summary>
        private bool _selectOnDragEnter = false;
        /// <summary>
        /// When true, a drag hovering over the label is accepted as a copy, and after 500 ms it
        /// clicks the button if the left button is still down over it.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRARibbonButton")]
        public bool SelectOnDragEnter
        {
            get
            {
                return _selectOnDragEnter;
            }
            set
            {
                _selectOnDragEnter = value;
            }
        }

        private bool ShouldSerializeSelectOnDragEnter()
        {
            return !(this.SelectOnDragEnter == GetDefaultSelectOnDragEnter());
        }

        private void ResetSelectOnDragEnter()
        {
            this.SelectOnDragEnter = GetDefaultSelectOnDragEnter();
        }

        /// <summary>
        /// The label fills the control at its origin and receives all mouse input, so its mouse
        /// coordinates equal the control's client coordinates that the portion tests use.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public Label NativeLabelButton
        {
            get
            {
                return this.lblButton;
            }
        }

        /// <summary>
        /// The tooltip attached to the label. SetToolTip rewrites its title and text when the mouse
        /// moves between portions.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public ToolTip NativeToolTip
        {
            get
            {
                return this.toolTip;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the stored style without going through the property, as the renderer does.
        /// </summary>
        public PELMETRARibbonButtonStyle GetButtonStyle()
        {
            return _buttonStyle;
        }

        public PELMETRARibbonDropDownStyle GetDropDownStyle()
        {
            return _dropDownStyle;
        }

        public PELMETRARibbonDropDownAlignment GetDropDownAlignment()
        {
            return _dropDownAlignment;
        }

        public Rectangle GetButtonPortion()
        {
            return OnGetButtonPortion();
        }

        /// <summary>
        /// Small style spans the whole height, and a split button stops at Width-16+1, overlapping
        /// the dropdown strip by one pixel. Example: Width 80 gives width 65, with the strip
        /// starting at X 64. Large style starts below the label's top padding.
        /// </summary>
        protected virtual Rectangle OnGetButtonPortion()
        {
            Rectangle retVal = new Rectangle();
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                retVal.X = 0;
                retVal.Y = 0;
                if (this.DropDownStyle == PELMETRARibbonDropDownStyle.SplitDropDown)
                {
                    retVal.Width = this.Width - SMALL_BUTTON_DROPDOWN_PORTION_WIDTH + 1;
                }
                else
                {
                    retVal.Width = this.Width;
                }
                retVal.Height = this.Height;
            }
            else
            {
                retVal.X = 0;
                retVal.Y = NativeLabelButton.Padding.Top;
                retVal.Width = this.Width;
                if (this.DropDownStyle == PELMETRARibbonDropDownStyle.SplitDropDown)
                {
                    // For a large split button the click area is only the image row, so the
                    // caption row below belongs to the dropdown portion.
                    retVal.Height = LARGE_BUTTON_IMAGE_PORTION_HEIGHT - NativeLabelButton.Padding.Top;
                }
                else
                {
                    // A large button without a split covers the whole height minus the label's
                    // vertical padding.
                    retVal.Height = this.Height - NativeLabelButton.Padding.Top - NativeLabelButton.Padding.Bottom;
                }
            }

            return retVal;
        }

        public Rectangle GetDropDownPortion()
        {
            return OnGetDropDownPortion();
        }

        /// <summary>
        /// Small style: a strip at the right edge, one pixel narrower than 16. Example: Width 80
        /// gives X 64 and width 15. Large style: everything below the 40-pixel image row.
        /// </summary>
        protected virtual Rectangle OnGetDropDownPortion()
        {
            Rectangle retVal = new Rectangle();
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                retVal.X = this.Width - SMALL_BUTTON_DROPDOWN_PORTION_WIDTH;
                retVal.Y = 0;
                retVal.Width = SMALL_BUTTON_DROPDOWN_PORTION_WIDTH - 1;
                retVal.Height = this.Height;
            }
            else
            {
                retVal.X = 0;
                retVal.Y = LARGE_BUTTON_IMAGE_PORTION_HEIGHT;
                retVal.Width = this.Width;
                retVal.Height = this.Height - LARGE_BUTTON_IMAGE_PORTION_HEIGHT;
            }

            return retVal;
        }

        public Rectangle GetCaptionPortion()
        {
            return OnGetCaptionPortion();
        }

        /// <summary>
        /// Small style starts 4 pixels after the 16-pixel image and leaves room for the arrow
        /// strip. Example: Width 80 gives X 20 and width 80-16-16-4, which is 44. Large style sits
        /// below the image row, inset by 2 pixels on each side.
        /// </summary>
        protected virtual Rectangle OnGetCaptionPortion()
        {
            Rectangle retVal = new Rectangle();
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                retVal.X = _smallImageSize.Width + 4;
                retVal.Y = 0;
                retVal.Width = this.Width - SMALL_BUTTON_DROPDOWN_PORTION_WIDTH - _smallImageSize.Width - 4;
                retVal.Height = this.Height;
            }
            else
            {
                retVal.X = 2;
                retVal.Y = LARGE_BUTTON_IMAGE_PORTION_HEIGHT;
                retVal.Width = this.Width - 4;
                retVal.Height = this.Height - LARGE_BUTTON_IMAGE_PORTION_HEIGHT - 1;
            }

            return retVal;
        }

        public bool IsMouseOver()
        {
            return _mouseOver;
        }

        public bool IsMouseDown()
        {
            return _mouseDown;
        }

        /// <summary>
        /// Based on the last recorded mouse position, so the result keeps its last value after the
        /// mouse leaves the button.
        /// </summary>
        public bool IsMouseOverDropDown()
        {
            return OnIsMouseInDropDownPortion();
        }

        /// <summary>
        /// The complement of the dropdown test, regardless of drop down style, so it is true for
        /// any position that is not in the dropdown portion.
        /// </summary>
        public bool IsMouseOverButton()
        {
            return (!OnIsMouseInDropDownPortion());
        }

        public bool IsShowingDropDown()
        {
            return _dropdownOpen;
        }

        /// <summary>
        /// Label-relative position from the most recent MouseMove. It stays Point.Empty until the
        /// first move.
        /// </summary>
        Point _mouseLocalPosition = Point.Empty;
        public Point GetMouseLocalPosition()
        {
            return _mouseLocalPosition;
        }

        /// <summary>
        /// Small style: dropdown when X exceeds Width-16, so with Width 80 the values 65 and up
        /// count as dropdown. Large style: dropdown when Y exceeds 40.
        /// </summary>
        protected virtual bool OnIsMouseInDropDownPortion()
        {
            if (_buttonStyle == PELMETRARibbonButtonStyle.SmallButton)
            {
                return (GetMouseLocalPosition().X > this.Width - SMALL_BUTTON_DROPDOWN_PORTION_WIDTH);
            }
            else
            {
                return (GetMouseLocalPosition().Y > LARGE_BUTTON_IMAGE_PORTION_HEIGHT);
            }
        }

        /// <summary>
        /// The dropdown text is used only over the dropdown portion and only when non-empty.
        /// Otherwise the button text is returned.
        /// </summary>
        protected virtual string OnGetToolTipText(bool yInDropDownPortion)
        {
            if (yInDropDownPortion && _toolTipTextDropDown != "")
            {
                return _toolTipTextDropDown;
            }
            else
            {
                return _toolTipTextButton;
            }
        }

        protected virtual string OnGetToolTipTitle(bool yInDropDownPortion)
        {
            if (yInDropDownPortion && _toolTipTitleDropDown != "")
            {
                return _toolTipTitleDropDown;
            }
            else
            {
                return _toolTipTitleButton;
            }
        }

        /// <summary>
        /// Subscribers are notified first. The tab group then receives new args that wrap this
        /// button, when the button sits directly in a tab group.
        /// </summary>
        protected virtual void OnPELMETRAButtonClick(EventArgs e)
        {
            RaisePELMETRAButtonClick(this, e);

            if (this.ParentTabGroup != null)
            {
                this.ParentTabGroup.OnPELMETRAButtonClick(new PELMETRARibbonButtonEventArgs(this));
            }
        }

        /// <summary>
        /// Wird unmittelbar vor dem Aufklappen des Buttons ausgelöst. 
        /// Hier kann das Dropdownmenü verändert werden.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnPELMETRAButtonShowDropDown(System.ComponentModel.HandledEventArgs e)
        {
            // The tab group gets its own args object built from this button, so ShowDropDown only
            // sees the Handled value set by direct subscribers of e.
            RaisePELMETRAButtonShowDropDown(this, e);

            if (this.ParentTabGroup != null)
            {
                this.ParentTabGroup.OnPELMETRAButtonShowDropDown(new PELMETRARibbonButtonHandledEventArgs(this));
            }
        }

        /// <summary>
        /// Forwards the menu, the clicked item and the mouse buttons to the tab group, after the
        /// button's own subscribers.
        /// </summary>
        protected virtual void OnPELMETRAButtonDropDownItemClick(PELMETRAContextMenuItemClickedEventArgs e)
        {
            RaiseE2ButtonDropDownItemClick(this, e);

            if (this.ParentTabGroup != null)
            {
                this.ParentTabGroup.OnPELMETRAButtonDropDownItemClick(new PELMETRARibbonButtonMenuItemClickedEventArgs(this, e.ContextMenu, e.ClickedItem, e.MouseButtons));
            }
        }
        #endregion

        #region Construction

        public PELMETRARibbonButton()
        {
            // The defaults go straight into the fields, not through the setters. The setters call
            // OnApplyButtonStyle, which uses lblButton, and lblButton exists only after
            // InitializeComponent. Overrides of the GetDefault methods run before a subclass
            // constructor body, so they should not depend on its fields.
            _buttonStyle = this.GetDefaultButtonStyle();
            _caption = this.GetDefaultCaption();
            _dropDownStyle = GetDefaultDropDownStyle();
            _dropDownAlignment = GetDefaultDropDownAlignment();

            _toolTipTextButton = GetDefaultToolTipTextButton();
            _toolTipTitleButton = GetDefaultToolTipTitleButton();

            _toolTipTextDropDown = GetDefaultToolTipTextDropDown();
            _toolTipTitleDropDown = GetDefaultToolTipTitleDropDown();

            // Creates the label, the tooltip and both timers, and wires the label's mouse
            // handlers.
            InitializeComponent();

            this.lblButton.ForeColor = SystemColors.WindowText;

            // Allow drag and drop (Scanner initialization)
            this.lblButton.AllowDrop = true;
            // The drag handler is attached here and not in InitializeComponent, and AllowDrop is
            // required for the label to receive DragEnter.
            this.lblButton.DragEnter += new DragEventHandler(lblButton_DragEnter);

            // Ribbon buttons are left out of keyboard tab navigation.
            base.TabStop = false;

            // Attaches the label to the tooltip with a one-space text. The Tag starts empty, so it
            // matches neither cached portion name, and the first SetToolTip call writes the real
            // title and text.
            this.toolTip.SetToolTip(this.lblButton, " ");
            this.toolTip.Tag = "";
        }

        #endregion

        #region Events

        /// <summary>
        /// Fixed sizes. Only the small width is used in layout, for the caption offset.
        /// </summary>
        private Size _largeImageSize = new Size(32, 32);
        private Size _smallImageSize = new Size(16, 16);

        /// <summary>
        /// Base painting runs first. RenderButton then draws everything else on the same Graphics.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);


            RenderButton(this, e.Graphics);
        }

        /// <summary>
        /// Paints in layers: the background by state, then the check or selected marker for large
        /// buttons, then the caption, then the dropdown arrow. The passed button is always this
        /// instance, so its colors come from this control.
        /// </summary>
        private void RenderButton(PELMETRARibbonButton yButton, Graphics yGraphics)
        {
 
            #region Local Functions

            // Draws the named image unscaled in a 12x12 rectangle at (2,2). Nothing is drawn when
            // the key resolves to no image.
            void _ShowSelectedButtonImage(string yImageKeyName)
            {
                Image imgPlus = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                if (imgPlus != null)
                {
                    Rectangle yPlusRectangle = new Rectangle(2, 2, 12, 12);
                    PELMETRAGraphics.DrawImageUnscaled(yGraphics, imgPlus, yPlusRectangle);
                }
            }

            #endregion

            Rectangle butBounds = yButton.GetButtonPortion();
            Rectangle dropBounds = yButton.GetDropDownPortion();

            // The large dropdown rectangle starts one pixel higher, at Y 39, and gains one pixel
            // of height, so it still ends at the bottom edge.
            if (yButton.GetButtonStyle() == PELMETRARibbonButtonStyle.LargeButton)
            {
                dropBounds.Y -= 1;
                dropBounds.Height += 1;
            }

            // Both values are read once, so all branches below paint from the same mouse state.
            bool down = yButton.IsMouseDown();
            bool overDrop = yButton.IsMouseOverDropDown();

            // A dropdown that is open keeps the hover painting even after the mouse has left the
            // button.
            if (yButton.IsMouseOver() || yButton.IsShowingDropDown())
            {
                // Split style first clears the whole client area, outlines both portions, then
                // fills the portion under the mouse (with the down color while pressed) and
                // outlines the other one.
                if (yButton.GetDropDownStyle() == PELMETRARibbonDropDownStyle.SplitDropDown)
                {
                    PELMETRAGraphics.FillRectangle(yGraphics, this._normalBackColor, yButton.ClientRectangle);

                    PELMETRAGraphics.DrawRectangle(yGraphics, this._mouseOverBackColor, butBounds);
                    PELMETRAGraphics.DrawRectangle(yGraphics, this._mouseOverBackColor, dropBounds);

                    if (overDrop)
                    {
                        if (down)
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, this._mouseDownBackColor, dropBounds);
                        }
                        else
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, this._mouseOverBackColor, dropBounds);
                        }
                    }
                    else
                    {
                        PELMETRAGraphics.DrawRectangle(yGraphics, this._mouseOverBackColor, dropBounds);
                    }

                    if (!overDrop)
                    {
                        if (down)
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, this._mouseDownBackColor, butBounds);
                        }
                        else
                        {
                            PELMETRAGraphics.FillRectangle(yGraphics, this._mouseOverBackColor, butBounds);
                        }
                    }
                    else
                    {
                        PELMETRAGraphics.DrawRectangle(yGraphics, this._mouseOverBackColor, butBounds);
                    }
                }
                else
                {
                    // Without a split only the button portion is filled, so in the large style the
                    // caption row keeps the control's background.
                    if (down)
                    {
                        PELMETRAGraphics.FillRectangle(yGraphics, this._mouseDownBackColor, butBounds);
                    }
                    else
                    {
                        PELMETRAGraphics.FillRectangle(yGraphics, this._mouseOverBackColor, butBounds);
                    }
                }
            }
            else if (yButton.Selected)
            {
                // A selected button that is not hovered and has no open dropdown is filled with
                // the selected color.
                PELMETRAGraphics.FillRectangle(yGraphics, this._selectedBackColor, yButton.ClientRectangle);
            }
            else
            {
                PELMETRAGraphics.FillRectangle(yGraphics, this._normalBackColor, yButton.ClientRectangle);
            }

            // Markers are drawn only in the large style. A checkbox takes precedence over the
            // selected marker.
            if (yButton.GetButtonStyle() == PELMETRARibbonButtonStyle.LargeButton)
            {
                // HasCheckBox is checked first so that reading CheckBoxJIT here cannot create a
                // checkbox.
                if (yButton.HasCheckBox)
                {
                    // Three-state mode draws a marker for each of the three states, each with its
                    // own image key.
                    if (yButton.CheckBoxJIT.ThreeState)
                    {
                        switch (yButton.CheckBoxJIT.CheckState)
                        {
                            case CheckState.Checked:
                                _ShowSelectedButtonImage(yButton.CheckBoxJIT.ImageKeyNameChecked);
                                break;
                            case CheckState.Indeterminate:
                                _ShowSelectedButtonImage(yButton.CheckBoxJIT.ImageKeyNameIndeterminate);
                                break;
                            case CheckState.Unchecked:
                                _ShowSelectedButtonImage(yButton.CheckBoxJIT.ImageKeyNameUnchecked);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // In two-state mode only Checked and Unchecked draw a marker, and any
                        // other state draws none.
                        switch (yButton.CheckBoxJIT.CheckState)
                        {
                            case CheckState.Checked:
                                _ShowSelectedButtonImage(yButton.CheckBoxJIT.ImageKeyNameChecked);
                                break;
                            case CheckState.Unchecked:
                                _ShowSelectedButtonImage(yButton.CheckBoxJIT.ImageKeyNameIndeterminate);
                                break;
                            default:
                                break;
                        }
                    }
                }
                else if (yButton.Selected)
                {
                    _ShowSelectedButtonImage(yButton.ImageKeyNameSelected);
                }
            }

            // An empty caption skips text drawing. The caption rectangle comes from the same
            // virtual portion method that subclasses can override.
            if (yButton.Caption != "")
            {
                Rectangle txtBounds = yButton.GetCaptionPortion();
                // Horizontal centring follows the dropdown alignment, matching the label alignment
                // set in OnApplyButtonStyle.
                TextFormatFlags hori =
                    (yButton.DropDownAlignment == PELMETRARibbonDropDownAlignment.Middle) ?
                    TextFormatFlags.HorizontalCenter :
                    TextFormatFlags.Default;

                // Small captions are centred vertically in the full height. Large captions start
                // at the top of the area below the image row.
                TextFormatFlags vert =
                    (yButton.GetButtonStyle() == PELMETRARibbonButtonStyle.LargeButton) ?
                    TextFormatFlags.Default :
                    TextFormatFlags.VerticalCenter;


                TextRenderer.DrawText(yGraphics, yButton.Caption, yButton.Font, txtBounds, _captionForeColor, hori | vert);
            }

            // A plain Button style draws no arrow, and nothing is drawn when the renderer provides
            // no arrow image.
            if (yButton.GetDropDownStyle() != PELMETRARibbonDropDownStyle.Button)
            {
                if (PELMETRARibbonRenderer.DropDownArrowImage != null)
                {
                    Rectangle arrowBounds = new Rectangle();
                    if (yButton.GetButtonStyle() == PELMETRARibbonButtonStyle.LargeButton)
                    {
                        if (yButton.GetDropDownAlignment() == PELMETRARibbonDropDownAlignment.Middle)
                        {
                            // Centred with a one-pixel shift. Example: Width 60 and an arrow width
                            // of 8 give X 1+26, which is 27.
                            arrowBounds.X = 1 + (yButton.Width - PELMETRARibbonRenderer.DropDownArrowSize.Width) / 2;
                        }
                        else
                        {
                            arrowBounds.X = yButton.Width - PELMETRARibbonRenderer.DropDownArrowSize.Width + 2;
                        }

                        // Places the arrow at the bottom, one pixel below the height minus the
                        // control's bottom padding and the arrow height.
                        arrowBounds.Y = 1 + (yButton.Height - yButton.Padding.Bottom - PELMETRARibbonRenderer.DropDownArrowSize.Height);
                    }
                    else
                    {
                        // Small style puts the arrow flush with the right edge and centres it
                        // vertically.
                        arrowBounds.X = yButton.Width - PELMETRARibbonRenderer.DropDownArrowSize.Width;
                        arrowBounds.Y = (yButton.Height - PELMETRARibbonRenderer.DropDownArrowSize.Height) / 2;
                    }
                    arrowBounds.Width = PELMETRARibbonRenderer.DropDownArrowSize.Width;
                    arrowBounds.Height = PELMETRARibbonRenderer.DropDownArrowSize.Height;

                    PELMETRAGraphics.DrawImageUnscaledCentered(yGraphics, PELMETRARibbonRenderer.DropDownArrowImage, arrowBounds);
                }
            }
        }

        /// <summary>
        /// Rewrites the tooltip only when the mouse moves into the other portion. The Tag holds the
        /// portion name last applied, so moves within one portion leave the tooltip as it is.
        /// </summary>
        private void SetToolTip()
        {
            if (OnIsMouseInDropDownPortion())
            {
                if ((String)this.toolTip.Tag != "DROPDOWN")
                {
                    this.toolTip.ToolTipTitle = OnGetToolTipTitle(true);
                    this.toolTip.SetToolTip(this.lblButton, OnGetToolTipText(true));
                    this.toolTip.Tag = "DROPDOWN";
                }
            }
            else
            {
                if ((String)this.toolTip.Tag != "CLICK")
                {
                    this.toolTip.ToolTipTitle = OnGetToolTipTitle(false);
                    this.toolTip.SetToolTip(this.lblButton, OnGetToolTipText(false));
                    this.toolTip.Tag = "CLICK";
                }
            }
        }



        #region Click delay and dropdown

        /// <summary>
        /// Created in InitializeComponent and owned by the components container.
        /// </summary>
        private System.Windows.Forms.Timer timerClickDelay;

        private void timerClickDelay_Tick(object sender, EventArgs e)
        {
            timerClickDelay.Stop();
            _isInClickDelay = false;
        }

        /// <summary>
        /// Blocks left clicks for 250 ms, from the call until the first tick. Subclasses call it to
        /// suppress a click that follows too soon.
        /// </summary>
        protected void StartClickDelayTimer()
        {
            timerClickDelay.Interval = 250;
            _isInClickDelay = true;
            timerClickDelay.Start();
        }

        /// <summary>
        /// The ShowDropDown handlers run first. If one sets Handled, nothing else happens.
        /// Otherwise a dropdown whose OwnerItem is a PELMETRAMenuItem is copied into this button's
        /// own context menu, any other dropdown is shown as is, and without one OnShowDropDown is
        /// called.
        /// </summary>
        public void ShowDropDown()
        {
            // A new args object starts with Handled false, so the built-in display runs unless a
            // direct subscriber sets it.
            HandledEventArgs yArgs = new HandledEventArgs();
            OnPELMETRAButtonShowDropDown(yArgs);

            if (!yArgs.Handled)
            {
                if (this.ButtonDropdown != null)
                {
                    if (ButtonDropdown.OwnerItem is PELMETRAMenuItem)
                    {
                        // The context menu is created once, and its handlers are attached only
                        // then, so they are never attached twice. Later openings clear its items
                        // only when ButtonDropdown holds new ones.
                        if (_contextMenu == null)
                        {
                            // The menu is created with the components container, so it is disposed
                            // together with the timers and the tooltip.
                            _contextMenu = new CALNETEC.Windows.Forms.Menus.PELMETRAContextMenuStrip(components);

                            this._contextMenu.PELMETRAMenuItemClicked += _contextMenu_PELMETRAMenuItemClicked;

                            this._contextMenu.Opened += new System.EventHandler(this._contextMenu_Opened);
                            this._contextMenu.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this._contextMenu_Closed);
                        }
                        else if (ButtonDropdown.Items.Count > 0)
                        {
                            _contextMenu.Items.Clear();
                        }

                        // The items are first copied into a list because a ToolStripItem belongs
                        // to one strip at a time. Adding it to the context menu removes it from
                        // ButtonDropdown, which would change the collection during the foreach.
                        List<ToolStripItem> yItems = new List<ToolStripItem>();
                        foreach (ToolStripItem x in ButtonDropdown.Items)
                        {
                            yItems.Add(x);
                        }

                        _contextMenu.Items.AddRange(yItems.ToArray());

                        // Opens the menu at the button's bottom-left corner. Its Opened and Closed
                        // handlers keep the open flag for painting.
                        _contextMenu.Show(this, 0, Height);
                    }
                    else
                    {
                        // Other dropdowns are shown as they are, at the same position. No handler
                        // here tracks their open state.
                        ButtonDropdown.Show(this, 0, Height);
                    }
                }
                else
                {
                    // Subclasses that build their own popup override OnShowDropDown. Here it is
                    // empty.
                    OnShowDropDown(this);
                }
            }
        }

        protected virtual void OnShowDropDown(PELMETRARibbonButton yParent)
        {
        }

        #endregion

        /// <summary>
        /// Created on the first ShowDropDown that uses a PELMETRAMenuItem owner, and reused on
        /// later openings.
        /// </summary>
        private PELMETRAContextMenuStrip _contextMenu;
        /// <summary>
        /// Passes the menu's item-click args on to the button's item-click event and then to the
        /// tab group.
        /// </summary>
        private void _contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            OnPELMETRAButtonDropDownItemClick(e);
        }
        /// <summary>
        /// Clears the open flag and repaints, so the hover painting ends once the menu closes.
        /// </summary>
        private void _contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _dropdownOpen = false;
            base.Invalidate();
        }
        /// <summary>
        /// Sets the open flag without repainting. The mouse handlers have already queued a paint at
        /// this point.
        /// </summary>
        private void _contextMenu_Opened(object sender, System.EventArgs e)
        {
            _dropdownOpen = true;
        }

        private void lblButton_MouseHover(object sender, EventArgs e)
        {
            // wird beim Überfahren der Buttons mit der Maus genau 1x ausgelöst.
        }

        /// <summary>
        /// Raises the control's own MouseMove with label coordinates, which match because the label
        /// fills the control. It then stores the position, repaints and updates the tooltip.
        /// </summary>
        private void lblButton_MouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(e);
            _mouseLocalPosition = e.Location;
            base.Invalidate();

            SetToolTip();
        }

        /// <summary>
        /// Any mouse button sets the pressed state, but only a left release triggers actions.
        /// </summary>
        private void lblButton_MouseDown(object sender, MouseEventArgs e)
        {
            _mouseDown = true;
            base.Invalidate();
        }

        /// <summary>
        /// Starts the hover painting, which RenderButton refines into button or dropdown portion
        /// from the stored position.
        /// </summary>
        private void lblButton_MouseEnter(object sender, EventArgs e)
        {
            _mouseOver = true;
            base.Invalidate();
        }

        private void lblButton_MouseLeave(object sender, EventArgs e)
        {
            _mouseOver = false;
            base.Invalidate();
        }

        /// <summary>
        /// The pressed state is cleared for every release, before the click delay and button
        /// filters are checked.
        /// </summary>
        private void lblButton_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDown = false;
            base.Invalidate();

            if (e.Button == MouseButtons.Left)
            {
                if (!_isInClickDelay)
                {

                    // Split style decides by the release position. Example: on a small button of
                    // width 80, a release at X 70 opens the dropdown and one at X 30 clicks.
                    if (_dropDownStyle == PELMETRARibbonDropDownStyle.SplitDropDown)
                    {
                        if (this.OnIsMouseInDropDownPortion())
                        {
                            ShowDropDown();
                        }
                        else
                        {
                            OnPELMETRAButtonClick(EventArgs.Empty);
                        }
                    }
                    else if (_dropDownStyle == PELMETRARibbonDropDownStyle.DropDown)
                    {
                        ShowDropDown();
                    }
                    else
                    {
                        OnPELMETRAButtonClick(EventArgs.Empty);
                    }
                }
            }
        }

        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
        }

        /// <summary>
        /// Accepts the drag as a copy and starts the 500 ms check. Without SelectOnDragEnter the
        /// drag effect is left unchanged.
        /// </summary>
        private void lblButton_DragEnter(object sender, DragEventArgs e)
        {
            if (_selectOnDragEnter)
            {
                e.Effect = DragDropEffects.Copy;
                timerDragDropEnter.Interval = 500;
                timerDragDropEnter.Start();
            }
        }

        /// <summary>
        /// The timer fires once, because it is stopped first. The check then runs against the
        /// current cursor state, not the state when the drag entered.
        /// </summary>
        private void timerDragDropEnter_Tick(object sender, EventArgs e)
        {
            timerDragDropEnter.Stop();
            if (_selectOnDragEnter)
            {
                // Nach 500 Millisekunden loest der Timer aus und prueft ob noch gezogen wird und ob die Maus noch den AuswahlButton ueberdeckt
                if (RectangleToScreen(lblButton.Bounds).Contains(System.Windows.Forms.Control.MousePosition))
                {
                    // The label's bounds are converted to screen coordinates, to compare them with
                    // Control.MousePosition, and the left button must still be down, meaning the
                    // drag is still in progress.
                    if (System.Windows.Forms.Control.MouseButtons == MouseButtons.Left)
                    {
                        OnPELMETRAButtonClick(EventArgs.Empty);

                        // After the click, a GUI event reports that this button was selected by a
                        // drag hover.
                        E2KGUIManager.Events.RaiseGUIEvent(new E2KGUIEventDragDropArgs(this.Name, "", PELMETRADragDropGUIEventType.SelectedByDragEnter, this));
                    }
                }
            }
        }

        #endregion

        #region IE2KDropDownBase Member

        /// <summary>
        /// The dropdown-form callbacks are empty. The button only supplies the fixed sizes below
        /// through this interface.
        /// </summary>
        void IE2KDropDownBase.OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
        {
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
        {
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosed(EventArgs e)
        {
        }

        void IE2KDropDownBase.OnHandlePELMETRADropDownSelectionChanged()
        {
        }

        /// <summary>
        /// Fixed 200-pixel sizes. The zero maximum and minimum values are returned as they are.
        /// </summary>
        int IE2KDropDownBase.DropDownTextBoxWidth
        {
            get
            {
                return 200;
            }
        }

        int IE2KDropDownBase.DropDownWidth
        {
            get
            {
                return 200;
            }
        }

        int IE2KDropDownBase.DropDownHeight
        {
            get
            {
                return 200;
            }
        }

        int IE2KDropDownBase.DropDownMaximumHeight
        {
            get
            {
                return 0;
            }
        }

        int IE2KDropDownBase.DropDownMinimumHeight
        {
            get
            {
                return 0;
            }
        }

        int IE2KDropDownBase.DropDownMaximumWidth
        {
            get
            {
                return 0;
            }
        }

        int IE2KDropDownBase.DropDownMinimumWidth
        {
            get
            {
                return 0;
            }
        }
        bool IE2KDropDownBase.LimitPopupToParentWidth
        {
            get
            {
                return false;
            }
        }

       
        /// <summary>
        /// Reports the button's current width as the parent width for dropdown placement.
        /// </summary>
        int CALNETEC.Windows.Forms.DropDowns.IE2KDropDownBase.CurrentParentWidth
        {
            get
            {
                return this.Width;
            }
        }
        
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Container that owns the tooltip, both timers and the context menu once it exists.
        /// Disposing it disposes all of them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Label lblButton;
        private ToolTip toolTip;
        private System.Windows.Forms.Timer timerDragDropEnter;

        /// <summary>
        /// Disposes the container's components when called from Dispose. lblButton is a child
        /// control and is disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child label docked to fill the control, a tooltip that also shows when the
        /// form is inactive, and the two timers, then wires all mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblButton = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.timerClickDelay = new System.Windows.Forms.Timer(this.components);
            this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblButton
            // 
            this.lblButton.BackColor = System.Drawing.Color.Transparent;
            this.lblButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblButton.Location = new System.Drawing.Point(0, 0);
            this.lblButton.Name = "lblButton";
            this.lblButton.Size = new System.Drawing.Size(150, 37);
            this.lblButton.TabIndex = 0;
            this.lblButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblButton_MouseDown);
            this.lblButton.MouseEnter += new System.EventHandler(this.lblButton_MouseEnter);
            this.lblButton.MouseLeave += new System.EventHandler(this.lblButton_MouseLeave);
            this.lblButton.MouseHover += new System.EventHandler(this.lblButton_MouseHover);
            this.lblButton.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblButton_MouseMove);
            this.lblButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblButton_MouseUp);
            // 
            // toolTip
            // 
            this.toolTip.ShowAlways = true;
            this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
            // 
            // timerClickDelay
            // 
            this.timerClickDelay.Tick += new System.EventHandler(this.timerClickDelay_Tick);
            // 
            // timerDragDropEnter
            // 
            this.timerDragDropEnter.Interval = 500;
            this.timerDragDropEnter.Tick += new System.EventHandler(this.timerDragDropEnter_Tick);
            // 
            // PELMETRARibbonButton
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblButton);
            this.Name = "PELMETRARibbonButton";
            this.Size = new System.Drawing.Size(150, 37);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// A flow margin of one pixel on every side, matching the Margin set in OnApplyButtonStyle.
        /// The static height helpers add its top and bottom values.
        /// </summary>
        private static Padding RIBBON_BUTTON_FLOW_MARGIN = new Padding(1, 1, 1, 1);

    }


}
