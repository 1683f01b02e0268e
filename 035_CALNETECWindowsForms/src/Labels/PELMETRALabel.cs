/*
 * Extends the WinForms Label with mouse-state coloring, images chosen by key name, tooltip text
 * supplied on demand, borders, an overlay image, rotation and owner-drawn text. Setting an image
 * or text first goes through PELMETRASetImage, which renames the key for the image color style and
 * loads the image in OnSetPreferredImagePlain. It then goes through PELMETRAPadTextWithImageWidth,
 * which measures text, blanks and image in GetLengthForAutoWidthRespectImage, resizes the label
 * and pads the text with blanks so image and text can share one alignment. Mouse events and the
 * color, selection and layout-set setters update state flags and call OnShowColorsByMouseState,
 * which applies the matching color pair and hover image. Event handlers live in the inherited
 * Events list under per-instance keys, while the text width ratio, the selected hint image and its
 * lock are static and shared by all labels.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.Helpers;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.UIEditors;
using SystemColors = System.Drawing.SystemColors;
using Control = System.Windows.Forms.Control;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.Controls;
using Label = System.Windows.Forms.Label;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// The properties marked Browsable(false) and Hidden are meant to be set from code only. The
    /// visible ones are serialized by the designer, several of them through private ShouldSerialize
    /// and Reset pairs that compare against the virtual GetDefault methods.
    /// </summary>
    public class PELMETRALabel : Label, IE2KGUILayoutSetAwareControl, IE2KBorderedControl, IE2KBoldFontConsumer,
        IE2KJITToolTipProvider
    {
        /// <summary>
        /// The four key objects serve only as lookup keys into the inherited Events list. Each
        /// event's add, remove, hook test and raise method must use the same key, or handlers are
        /// stored under one key and looked up under another.
        /// </summary>
        private readonly object _eventKeySelectionChanged = new object();
        private readonly object _eventKeyAvailableChanged = new object();
        private readonly object _eventKeyAfterChangeColorsByMouseState = new object();
        private readonly object _eventKeyE2KJITToolTipGetText = new object();

        /// <summary>
        /// Percentage added to the measured text width when auto width is effective: with 5, a 60
        /// px text counts as 63 px. The field is static and writable, so a change affects every
        /// label measured afterwards.
        /// </summary>
        private static float MeasureTextIncrementRatio = 5f;

        [Category("PELMETRALabel")]
        public event EventHandler AfterChangeColorsByMouseState
        {
            add
            {
                Events.AddHandler(_eventKeyAfterChangeColorsByMouseState, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyAfterChangeColorsByMouseState, value);
            }
        }

        /// <summary>
        /// Lets subclasses skip building arguments when nobody listens; a non-null entry means at
        /// least one handler is attached.
        /// </summary>
        protected bool IsHookedAfterChangeColorsByMouseState()
        {
            return (Events[_eventKeyAfterChangeColorsByMouseState] != null);
        }

        private void RaiseAfterChangeColorsByMouseState(object ySender, EventArgs yArgs)
        {
            // Not reached when the color change came from FakeMouseOver; OnShowColorsByMouseState
            // makes that decision before calling here.
            EventHandler HandlerFunction = Events[_eventKeyAfterChangeColorsByMouseState] as EventHandler;
            if (HandlerFunction != null)
            {
                HandlerFunction(ySender, yArgs);
            }
        }

        [Category("PELMETRALabel")]
        public event PELMETRABoolSelectedEventHandler AvailableChanged
        {
            add
            {
                Events.AddHandler(_eventKeyAvailableChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyAvailableChanged, value);
            }
        }

        protected bool IsHookedAvailableChanged()
        {
            return (Events[_eventKeyAvailableChanged] != null);
        }

        /// <summary>
        /// Raised only by the Available setter, and only when the value actually changes.
        /// </summary>
        private void RaiseAvailableChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
        {
            PELMETRABoolSelectedEventHandler HandlerFunction = Events[_eventKeyAvailableChanged] as PELMETRABoolSelectedEventHandler;
            if (HandlerFunction != null)
            {
                HandlerFunction(ySender, yArgs);
            }
        }

        [Category("PELMETRALabel")]
        public event PELMETRABoolSelectedEventHandler SelectionChanged
        {
            add
            {
                Events.AddHandler(_eventKeySelectionChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeySelectionChanged, value);
            }
        }

        protected bool IsHookedSelectionChanged()
        {
            return (Events[_eventKeySelectionChanged] != null);
        }

        /// <summary>
        /// Called through OnSelectionChanged, which the Selected setter reaches on every
        /// assignment, even when the value stays the same.
        /// </summary>
        private void RaiseSelectionChanged(object ySender, PELMETRABoolSelectedEventArgs yArgs)
        {
            PELMETRABoolSelectedEventHandler HandlerFunction = Events[_eventKeySelectionChanged] as PELMETRABoolSelectedEventHandler;
            if (HandlerFunction != null)
            {
                HandlerFunction(ySender, yArgs);
            }
        }

        #region JIT ToolTip Support

        [Category("E2KJITToolTip")]
        public event E2KJITToolTipEventHandler E2KJITToolTipGetText
        {
            add
            {
                Events.AddHandler(_eventKeyE2KJITToolTipGetText, value);
                // Attaching a handler switches the tooltip mode to EventCall, so UseJITToolTipText
                // reports true and the text and header getters start raising this event.
                _JITToolTipActive = E2KJITToolTipMethod.EventCall;
            }
            remove
            {
                Events.RemoveHandler(_eventKeyE2KJITToolTipGetText, value);
                _JITToolTipActive = E2KJITToolTipMethod.None;
            }
        }

        protected bool IsHookedE2KJITToolTipGetText()
        {
            return (Events[_eventKeyE2KJITToolTipGetText] != null);
        }

        private void RaiseE2KJITToolTipGetText(object ySender, E2KJITToolTipEventArgs yArgs)
        {
            E2KJITToolTipEventHandler HandlerFogetall = (Events[_eventKeyE2KJITToolTipGetText] as E2KJITToolTipEventHandler);
            if (HandlerFogetall != null)
            {
                HandlerFogetall(ySender, yArgs);
            }
        }

        /// <summary>
        /// True for Auto, which the text and header setters switch to implicitly, and for
        /// EventCall, which attaching a GetText handler sets; None and any other mode give false.
        /// </summary>
        bool IE2KJITToolTipProvider.UseJITToolTipText
        {
            get
            {
                if (_JITToolTipActive == E2KJITToolTipMethod.Auto)
                {
                    return true;
                }
                if (_JITToolTipActive == E2KJITToolTipMethod.EventCall)
                {
                    return true;
                }
                return false;
            }
        }

        string IE2KJITToolTipProvider.GetJITToolTipText()
        {
            // Explicit interface members are reachable only through IE2KJITToolTipProvider;
            // subclasses change the behavior by overriding the virtual On methods instead.
            return OnE2KJITToolTipGetText();
        }

        string IE2KJITToolTipProvider.GetJITToolTipHeader()
        {
            return OnE2KJITToolTipGetHeader();
        }

        public void E2KJITToolTipSetHeaderAndText(string yToolTipHeader, string yToolTipText)
        {
            // Assigning both properties already pushes the pair to the direct parent when it is an
            // IE2KToolTipProvider. The E2XFindParent lookup below then sends it once more to
            // whichever provider that returns. Nothing is sent while the label has no parent, but
            // the values stay stored for the getters.
            JITToolTipHeader = yToolTipHeader;
            JITToolTipText = yToolTipText;
            if (Parent != null)
            {
                IE2KToolTipProvider mToolTipProvider = this.E2XFindParent<IE2KToolTipProvider>();
                mToolTipProvider?.SetToolTipTextAndHeader(this, yToolTipText, yToolTipHeader);
            }
        }

        public void E2KJITToolTipClearHeaderAndText()
        {
            // Clearing still leaves the mode at Auto if it was None, because the property setters
            // switch None to Auto even for empty strings.
            JITToolTipHeader = "";
            JITToolTipText = "";
            if (Parent != null)
            {
                IE2KToolTipProvider mToolTipProvider = this.E2XFindParent<IE2KToolTipProvider>();
                mToolTipProvider?.SetToolTipTextAndHeader(this, "", "");
            }
        }

        /// <summary>
        /// Resolution order: None gives "", then a handler that sets Handled supplies the text, and
        /// otherwise the stored JITToolTipText is used. Each call builds fresh arguments seeded
        /// with the stored text and header, so handlers see the current values and an unhandled
        /// call changes nothing.
        /// </summary>
        protected virtual string OnE2KJITToolTipGetText()
        {
            if (_JITToolTipActive == E2KJITToolTipMethod.None)
            {
                return "";
            }
            if (IsHookedE2KJITToolTipGetText())
            {
                E2KJITToolTipEventArgs mArgs = new E2KJITToolTipEventArgs(JITToolTipText, JITToolTipHeader);
                RaiseE2KJITToolTipGetText(this, mArgs);
                if (mArgs.Handled)
                {
                    return mArgs.ToolTipText;
                }
            }
            return JITToolTipText;
        }

        /// <summary>
        /// Raises the same event again rather than reusing the arguments of the text call. A
        /// provider that asks for both text and header therefore runs every handler twice, and
        /// handlers should answer both calls the same way.
        /// </summary>
        protected virtual string OnE2KJITToolTipGetHeader()
        {
            if (_JITToolTipActive == E2KJITToolTipMethod.None)
            {
                return "";
            }
            if (IsHookedE2KJITToolTipGetText())
            {
                E2KJITToolTipEventArgs mArgs = new E2KJITToolTipEventArgs(JITToolTipText, JITToolTipHeader);
                RaiseE2KJITToolTipGetText(this, mArgs);
                if (mArgs.Handled)
                {
                    return mArgs.ToolTipHeader;
                }
            }
            return JITToolTipHeader;
        }

        #endregion

        #region Integration into E2ExLayoutSet

        /// <summary>
        /// The one-argument form leaves the choice of color set to
        /// OnE2KGUILayoutGetResposibleLayoutSet inside the virtual method.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS);
        }

        /// <summary>
        /// Subclasses override this to read a different color set from the current layout;
        /// returning null makes OnPELMETRAApplyGUILayoutSet do nothing.
        /// </summary>
        protected virtual PELMETRALabelColorSet OnE2KGUILayoutGetResposibleLayoutSet()
        {
            return E2KGUILayout.CurrentSet.CommonColors.Labels;
        }

        /// <summary>
        /// The five colors are copied into the backing fields rather than through the properties,
        /// so no ApplyToControl or mouse-state refresh happens unless ApplyToControlNow is set. The
        /// constructor calls this virtual method, so an override runs before the subclass's own
        /// constructor body and cannot rely on fields that body sets.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
        {
            if (yCS == null)
            {
                yCS = OnE2KGUILayoutGetResposibleLayoutSet();
            }
            if (yCS != null)
            {
                _normalColor = yCS.Normal;
                _selectedColor = yCS.Selected;
                _mouseOverColor = yCS.MouseOver;
                _mouseDownColor = yCS.MouseDown;
                _borderColor = yCS.Borders;

                // Without ApplyToControlNow the new colors take effect only at the next
                // mouse-state change or color assignment. Invalidate still runs, so borders
                // repaint with the new _borderColor.
                if (yRefreshType.HasFlag(E2KGUILayoutSetAwareType.ApplyToControlNow))
                {
                    _normalColor.ApplyToControl(this);
                    OnShowColorsByMouseState();
                }
                this.Invalidate();
            }
        }

        #endregion

        #region Integration into EdvLayoutSets

        public void PELMETRAApplyColorSet(PELMETRALabelColorSet ySet)
        {
            // Delegates the whole assignment to the color set. The second overload then resolves
            // the image color style against the colors just applied, so the set must be applied
            // first.
            ySet.ApplyToLabel(this);
        }

        public void PELMETRAApplyColorSet(PELMETRALabelColorSet ySet, E2KGUILayoutImageColorStyle yImageColorStyle)
        {
            ySet.ApplyToLabel(this);
            PELMETRAApplyImageColorStyle(yImageColorStyle);
        }

        public void PELMETRAModifyImageKeyNameByColorStyle()
        {
            // Re-applies the stored style, which an earlier PELMETRAApplyImageColorStyle has
            // already resolved to White or Black. PELMETRASetImage calls this, so every newly set
            // key is renamed to match the style.
            if (_useImageColorStyle)
            {
                PELMETRAApplyImageColorStyle(_imageColorStyle);
            }
        }

        public void PELMETRAApplyImageColorStyle(E2KGUILayoutImageColorStyle yImageColorStyle)
        {
            // Does nothing unless UseImageColorStyle is on. The Inherit styles are resolved once
            // and stored as White or Black, so later calls reuse the resolved value instead of
            // looking at the colors again.
            if (_useImageColorStyle)
            {
                _imageColorStyle = yImageColorStyle;
                if (yImageColorStyle == E2KGUILayoutImageColorStyle.InheritForeground)
                {
                    // Uses Color equality, which also compares named-color identity. Only a
                    // foreground equal to Color.White picks white images; an ARGB white built with
                    // FromArgb compares unequal and yields Black.
                    if (PELMETRAColorHelpers.PELMETRAForeColorEffective(this) == Color.White)
                    {
                        _imageColorStyle = E2KGUILayoutImageColorStyle.White;
                    }
                    else
                    {
                        _imageColorStyle = E2KGUILayoutImageColorStyle.Black;
                    }
                }
                else if (yImageColorStyle == E2KGUILayoutImageColorStyle.InheritBackground)
                {
                    // GetBrightness is the HSL lightness from 0 to 1. A dark navy near 0.25 picks
                    // white images, and a light grey near 0.8 picks black ones.
                    if (PELMETRAColorHelpers.PELMETRABackColorEffective(this).GetBrightness() < 0.5)
                    {
                        _imageColorStyle = E2KGUILayoutImageColorStyle.White;
                    }
                    else
                    {
                        _imageColorStyle = E2KGUILayoutImageColorStyle.Black;
                    }
                }
                // Black strips the suffix, so "SaveWhite" becomes "Save"; Replace removes every
                // "White" in the key, not only the trailing one. PELMETRASetImage re-enters this
                // method, but the renamed key no longer ends in "White", so the recursion ends
                // after one pass.
                if (_imageColorStyle == E2KGUILayoutImageColorStyle.Black)
                {
                    if (ImageKeyName != "")
                    {
                        if (ImageKeyName.EndsWith("White"))
                        {
                            PELMETRASetImage(ImageKeyName.Replace("White", ""));
                        }
                    }
                    if (ImageKeyNameMouseOver != "")
                    {
                        if (ImageKeyNameMouseOver.EndsWith("White"))
                        {
                            // The mouse-over key is only renamed here. Its image is loaded later
                            // by OnShowColorsByMouseState when the pointer enters.
                            ImageKeyNameMouseOver = ImageKeyNameMouseOver.Replace("White", "");
                        }
                    }
                }
                else if (_imageColorStyle == E2KGUILayoutImageColorStyle.White)
                {
                    // White also sets white as the fore color of NormalColor, in addition to
                    // renaming the keys.
                    NormalColor.SetForeColor(Color.White);
                    if (ImageKeyName != "")
                    {
                        // Appends the suffix once, so "Save" becomes "SaveWhite". A key already
                        // ending in "White" is left alone, which ends the recursion through
                        // PELMETRASetImage.
                        if (ImageKeyName.EndsWith("White") == false)
                        {
                            PELMETRASetImage(ImageKeyName + "White");
                        }
                    }
                    if (ImageKeyNameMouseOver != "")
                    {
                        if (ImageKeyNameMouseOver.EndsWith("White") == false)
                        {
                            ImageKeyNameMouseOver = ImageKeyNameMouseOver + "White";
                        }
                    }
                }
            }
        }

        #endregion

        #region new MouseHitTest Support

        private bool _useRedirectMouseHitTestToParent;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseRedirectMouseHitTestToParent
        {
            get
            {
                return _useRedirectMouseHitTestToParent;
            }
            set
            {
                _useRedirectMouseHitTestToParent = value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Answering WM_NCHITTEST with -1 (HTTRANSPARENT) makes Windows pass the mouse to the
            // window beneath in the same thread. The label then gets no mouse events or hover
            // highlighting, while all other messages take the normal path.
            if (m.Msg == (int)Native.WindowMessages.WM_NCHITTEST)
            {
                if (UseRedirectMouseHitTestToParent == true)
                {
                    m.Result = new IntPtr(-1);
                    return;
                }
            }
            base.WndProc(ref m);
        }
        #endregion

        #region Default Values

        /// <summary>
        /// The GetDefault methods feed both the constructor's initial values and the
        /// ShouldSerialize and Reset pairs. A subclass that overrides one therefore changes the
        /// initial value and what the designer treats as the default together.
        /// </summary>
        protected virtual Padding GetDefaultBorderMargin()
        {
            return new Padding(0);
        }

        protected virtual bool GetDefaultEnableMouseHighLighting()
        {
            return false;
        }

        protected virtual bool GetDefaultPreferLargeImage()
        {
            return false;
        }

        protected virtual PELMETRAImageStoreLargeImageSize GetDefaultLargeImageSize()
        {
            return PELMETRAImageStoreLargeImageSize.Size_32x32;
        }

        protected virtual bool GetDefaultAutoWidthRespectImage()
        {
            return false;
        }

        protected virtual bool GetDefaultShowSelectedHintImage()
        {
            return false;
        }

        protected virtual bool GetDefaultUseContextMenuCopyText()
        {
            return false;
        }

        /// <summary>
        /// Fixed extra pixels added to every auto width that GetLengthForAutoWidthRespectImage and
        /// the ALT variant compute.
        /// </summary>
        protected internal virtual int GetDefaultAdditionalWidthForImage()
        {
            return 2;
        }
        #endregion

        #region OverlayImage Support

        /// <summary>
        /// Offset of the overlay image relative to ImageRectangle, applied before the global offset
        /// from GUISettings is added.
        /// </summary>
        private Size _overlayImageOffset = new Size(8, 8);
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size OverlayImageOffset
        {
            get
            {
                return _overlayImageOffset;
            }
            set
            {
                _overlayImageOffset = value;
                this.Invalidate();
            }
        }

        private bool _showOverlayImage;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowOverlayImage
        {
            get
            {
                return _showOverlayImage;
            }
            set
            {
                _showOverlayImage = value;
                this.Invalidate();
            }
        }

        private string _overlayImageKeyName = "";
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OverlayImageKeyName
        {
            get
            {
                return _overlayImageKeyName;
            }
            set
            {
                _overlayImageKeyName = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Rotation 

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle ImageRectangle
        {
            get
            {
                // Positions use the control's outer Width and Height minus Padding, with a 2 px
                // inset on the left and top and 4 px on the right and bottom. With Width 100,
                // Padding 0 and a 16 px image, TopRight gives X = 100 - 0 - 16 - 4 = 80.
                // MiddleCenter with Padding.Horizontal 4 gives X = (100 - 4 - 16) / 2 = 40.
                if (Image == null)
                {
                    return Rectangle.Empty;
                }
                switch (ImageAlign)
                {
                    case ContentAlignment.TopLeft:  
                        return new Rectangle(Padding.Left + 2, Padding.Top + 2, Image.Width, Image.Height);
                    case ContentAlignment.TopCenter:  
                        return new Rectangle(((Width - Padding.Horizontal) - Image.Width) / 2, Padding.Top + 2, Image.Width, Image.Height);
                    case ContentAlignment.TopRight:  
                        return new Rectangle(Width - Padding.Right - Image.Width - 4, Padding.Top +2, Image.Width, Image.Height);
                    case ContentAlignment.MiddleLeft:  
                        return new Rectangle(Padding.Left + 2, (Height - Padding.Vertical - Image.Height) / 2, Image.Width, Image.Height);
                    case ContentAlignment.MiddleCenter:  
                        return new Rectangle((Width - Padding.Horizontal - Image.Width) / 2, (Height - Padding.Vertical - Image.Height) / 2, Image.Width, Image.Height);
                    case ContentAlignment.MiddleRight: 
                        return new Rectangle(Width - Padding.Right - Image.Width - 4, (Height - Padding.Vertical - Image.Height) / 2, Image.Width, Image.Height);
                    case ContentAlignment.BottomLeft:  
                        return new Rectangle(Padding.Left + 2, Height - Padding.Bottom - Image.Height - 4, Image.Width, Image.Height);
                    case ContentAlignment.BottomCenter:  
                        return new Rectangle((Width - Padding.Horizontal - Image.Width) / 2, Height - Padding.Bottom - Image.Height - 4, Image.Width, Image.Height);
                    case ContentAlignment.BottomRight: 
                        return new Rectangle(Width - Padding.Right - Image.Width - 4, Height - Padding.Bottom - Image.Height - 4, Image.Width, Image.Height);
                    default: 
                        return Rectangle.Empty;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle OverlayImageRectangle
        {
            get
            {
                // Empty whenever ImageRectangle is empty, so without an image no overlay is drawn
                // even when ShowOverlayImage is set.
                if (ImageRectangle.IsEmpty == true)
                {
                    return Rectangle.Empty;
                }
                // Same size as the image, moved by OverlayImageOffset and then shifted by the
                // global setting. An image at (2,2) with the default offset (8,8) lands at (10,10)
                // before the global shift.
                return new Rectangle(ImageRectangle.X + _overlayImageOffset.Width, ImageRectangle.Y + _overlayImageOffset.Height, ImageRectangle.Width, ImageRectangle.Height).Shift(E2KGUIManager.GUISettings.OverlayImageOffset);
            }
        }


        private PELMETRALabelRotationContext _rotationContext;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelRotationContext RotationContext
        {
            get
            {
                return _rotationContext;
            }
            internal set
            {
                // The previous context is disposed on every assignment, so the label owns whatever
                // context it holds. A replaced context must not be used again, and assigning null
                // disposes the current one.
                if (_rotationContext != null)
                {
                    _rotationContext.Dispose();
                }
                _rotationContext = value;
            }
        }

        public void ChangeRotationAndApplyDockStyle(DockStyle yNewDockStyle, int yDefaultHeightOrWidth = 21)
        {
            // Both helpers delegate to the same static method and differ only in whether the
            // label's Dock is also set; 21 is the default cross size passed along.
            PELMETRALabelRotationContext.ChangeRotationByDockStyle(this, yNewDockStyle, yDefaultHeightOrWidth, yApplyDockStyle: true);
        }
        public void ChangeRotationByDockStyle(DockStyle yNewDockStyle, int yDefaultHeightOrWidth = 21)
        {
            PELMETRALabelRotationContext.ChangeRotationByDockStyle(this, yNewDockStyle, yDefaultHeightOrWidth, yApplyDockStyle: false);
        }

        public void ChangeRotationByParentDockStyle(DockStyle yNewParentDockStyle)
        {
            PELMETRALabelRotationContext.ChangeRotationByParentDockStyle(this, yNewParentDockStyle);
        }
        #endregion


        protected override void OnMarginChanged(EventArgs e)
        {
            base.OnMarginChanged(e);
        }

        #region member extentions


        #region new Available Property

        private bool _available = true;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Available
        {
            get
            {
                return _available;
            }
            set
            {
                // This property hides the inherited Available instead of overriding it, so code
                // holding the label as a Control reaches the base member and bypasses _available
                // and AvailableChanged. Visible follows every assignment, but the event fires only
                // on a real change: true to false raises it once, and false to false does not
                // raise it again.
                bool mStateChanged = (_available != value);
                _available = value;
                Visible = value;
                if (mStateChanged)
                {
                    RaiseAvailableChanged(this, new PELMETRABoolSelectedEventArgs(value));
                }
            }
        }
        #endregion

        #region AdditionalWidthForAutoRespect Support
        /// <summary>
        /// Extra pixels included in every auto-width computation. Changing the value does not
        /// resize the label until PELMETRARefreshImageAndText or another padding pass runs.
        /// </summary>
        private int _additionalWidthForAutoRespect;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AdditionalWidthForAutoRespect
        {
            get
            {
                return _additionalWidthForAutoRespect;
            }
            set
            {
                _additionalWidthForAutoRespect = value;
            }
        }
        #endregion

        /// <summary>
        /// Added only in the ImageOnly display style; like AdditionalWidthForAutoRespect, a change
        /// takes effect at the next padding pass.
        /// </summary>
        private int _additionalWidthForImageOnly;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int AdditionalWidthForImageOnly
        {
            get
            {
                return _additionalWidthForImageOnly;
            }
            set
            {
                _additionalWidthForImageOnly = value;
            }
        }


        private string _originalText = "";

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private string OriginalText
        {
            get
            {
                return _originalText;
            }
            set
            {
                _originalText = value;
            }
        }
        /// <summary>
        /// Static image shared by all labels and loaded on first access; while the load returns
        /// null, it is retried on every access. The static lock next to it guards the drawing of
        /// this image in OnPaintBackground.
        /// </summary>
        private static Image _selectedButtonImage = null;
        private static object _lockObjectSelectedButtonImage = new object();
        /// <summary>
        /// Gets the selected button image.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private Image SelectedButtonImage
        {
            get
            {
                if (_selectedButtonImage == null)
                {
                    _selectedButtonImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.HINTS.Selected);
                }
                return _selectedButtonImage;
            }
        }

        #region new  JIT ToolTip Support

        /// <summary>
        /// Stays None until a text, a header or a GetText handler is set; Auto and EventCall make
        /// UseJITToolTipText true.
        /// </summary>
        private E2KJITToolTipMethod _JITToolTipActive = E2KJITToolTipMethod.None;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KJITToolTipMethod JITToolTipActive
        {
            get
            {
                return _JITToolTipActive;
            }
            set
            {
                _JITToolTipActive = value;
            }
        }

        private string _JITToolTipHeader = "";
        private string _JITToolTipText = "";

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string JITToolTipText
        {
            get
            {
                return _JITToolTipText;
            }
            set
            {
                // Any assigned value, even "", turns None into Auto, while EventCall is kept. The
                // pair goes only to the direct Parent and only if it implements
                // IE2KToolTipProvider, so nothing is sent before the label has a parent.
                _JITToolTipText = value;
                if (_JITToolTipActive == E2KJITToolTipMethod.None)
                {
                    _JITToolTipActive = E2KJITToolTipMethod.Auto;
                }
                if (Parent is IE2KToolTipProvider)
                {
                    (Parent as IE2KToolTipProvider).SetToolTipTextAndHeader(this, _JITToolTipText, _JITToolTipHeader);
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string JITToolTipHeader
        {
            get
            {
                return _JITToolTipHeader;
            }
            set
            {
                // Same rules as the JITToolTipText setter; both setters always send the current
                // text together with the current header.
                _JITToolTipHeader = value;
                if (_JITToolTipActive == E2KJITToolTipMethod.None)
                {
                    _JITToolTipActive = E2KJITToolTipMethod.Auto;
                }
                if (Parent is IE2KToolTipProvider)
                {
                    (Parent as IE2KToolTipProvider).SetToolTipTextAndHeader(this, _JITToolTipText, _JITToolTipHeader);
                }
            }
        }
        #endregion

        #region LabelStrip Support

        private PELMETRALabelStripAlignment _labelStripAlignment = PELMETRALabelStripAlignment.Left;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStripAlignment LabelStripAlignment
        {
            get
            {
                return _labelStripAlignment;
            }
            set
            {
                // Dock is derived from the alignment through
                // PELMETRALabelStrip.GetDockStyleFromAligment, overwriting any Dock set before.
                _labelStripAlignment = value;
                Dock = PELMETRALabelStrip.GetDockStyleFromAligment(value);
            }
        }

        private PELMETRALabelStripDisplayStyle _labelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageAndText;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStripDisplayStyle LabelStripDisplayStyle
        {
            get
            {
                return _labelStripDisplayStyle;
            }
            set
            {
                _labelStripDisplayStyle = value;
                // Refreshes at once, because ImageOnly changes both what Text returns and how
                // GetLengthForAutoWidthRespectImage measures the width.
                PELMETRARefreshImageAndText();
            }
        }
        #endregion

        #region OwnerDraw Text Support

        private bool _useOwnerDrawText = false;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseOwnerDrawText
        {
            get
            {
                return _useOwnerDrawText;
            }
            set
            {
                // Turning owner-draw on empties base.Text so the base Label draws no text and
                // OnPaintOwnerDrawText draws _ownerDrawText instead; the old base text is not
                // carried over. Turning it off drops the owner-drawn text, and base.Text stays
                // empty until it is set again.
                _useOwnerDrawText = value;
                if (_useOwnerDrawText)
                {
                    base.Text = "";
                    Invalidate();
                }
                else
                {
                    _ownerDrawText = "";
                    Invalidate();
                }
            }
        }



        private string _ownerDrawText = "";
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string OwnerDrawText
        {
            get
            {
                return _ownerDrawText;
            }
            set
            {
                // Always empties base.Text, so the two texts are never shown together; the value
                // is painted only while UseOwnerDrawText is on.
                base.Text = "";
                _ownerDrawText = value;
                Invalidate();
            }
        }

        public override string Text
        {
            get
            {
                // Returns "" in owner-draw mode and in the ImageOnly style, although base.Text
                // keeps its value in the latter. Callers that pass Text back in, such as
                // PELMETRARefreshImageAndText, therefore pass "" in these modes.
                if (UseOwnerDrawText)
                {
                    return "";
                }
                if (LabelStripDisplayStyle == PELMETRALabelStripDisplayStyle.ImageOnly)
                {
                    return "";
                }
                return base.Text;
            }
            set
            {
                // In owner-draw mode an assigned value is routed to _ownerDrawText and repainted,
                // while base.Text is kept empty.
                if (UseOwnerDrawText)
                {
                    base.Text = "";
                    _ownerDrawText = value;
                    Invalidate();
                }
                else
                {
                    base.Text = value;
                }
            }
        }
        #endregion

        #endregion

        public void PELMETRAApplyPadding(bool yResetPadding)
        {
            OnPELMETRAApplyPadding(yResetPadding);
        }

        protected virtual void OnPELMETRAApplyPadding(bool yResetPadding)
        {
            // Padding is replaced with the value PELMETRABorderedControlRenderer returns for this
            // label. A manually set Padding is therefore overwritten whenever Borders, BorderColor
            // or BorderMargin is assigned, since all three setters come through here.
            Padding = PELMETRABorderedControlRenderer.PELMETRAGetPadding(this, true);
            Invalidate();
        }

        private Padding _borderExtraPadding = new Padding(0);
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding BorderExtraPadding
        {
            get
            {
                return _borderExtraPadding;
            }
            set
            {
                _borderExtraPadding = value;
            }
        }

        public Padding PaddingEffective
        {
            get
            {
                // Computed by the renderer on each read; GetLengthForAutoWidthRespectImage uses
                // its Horizontal part as the padding width.
                return PELMETRABorderedControlRenderer.PELMETRAGetEffectiveMaximumPadding(this);
            }
        }  
        #region Borders Support

        private PELMETRABorderStyle _borders = PELMETRABorderStyle.None;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(PELMETRABorderStyle.None), Category("PELMETRALabel"), Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRABorderStyle Borders
        {
            get
            {
                return _borders;
            }
            set
            {
                _borders = value;
                PELMETRAApplyPadding(false);
            }
        }
        #endregion


        private Color _borderColor = Color.Gainsboro;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(typeof(Color), "Gainsboro"), Category("PELMETRALabel")]
        public Color BorderColor
        {
            get
            {
                // While UseBorderHighLighting is on and the label counts as hovered,
                // SystemColors.Highlight replaces the stored color. _borderColor itself is
                // untouched and returns once the hover ends; a FakeMouseOver hover also counts.
                if (UseBorderHighLighting && _isMouseOver)
                {
                    return SystemColors.Highlight;
                }
                else
                {
                    return _borderColor;
                }
            }
            set
            {
                _borderColor = value;
                PELMETRAApplyPadding(false);
            }
        }
        private bool _useBorderHighLighting;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRALabel")]
        public bool UseBorderHighLighting
        {
            get
            {
                return _useBorderHighLighting;
            }
            set
            {
                _useBorderHighLighting = value;
            }
        }

        #region BorderMargin Suppport

        private Padding _borderMargin = new Padding(0);
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel")]
        public Padding BorderMargin
        {
            get
            {
                return _borderMargin;
            }
            set
            {
                _borderMargin = value;
                PELMETRAApplyPadding(false);
            }
        }

        private bool ShouldSerializeBorderMargin()
        {
            // The WinForms designer finds private ShouldSerialize and Reset pairs by name.
            // Comparing against GetDefaultBorderMargin keeps the serialized value in step with
            // subclasses that override the default.
            return BorderMargin != GetDefaultBorderMargin();
        }

        private void ResetBorderMargin()
        {
            BorderMargin = GetDefaultBorderMargin();
        }
        #endregion

        #region ImageKeyName Property

        private string _imageKeyName = "";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true), DefaultValue(""), Category("PELMETRALabel")]
        public string ImageKeyName
        {
            get
            {
                return _imageKeyName;
            }
            set
            {
                // Goes through PELMETRASetImage, so the key may be renamed by the image color
                // style and the image and padding are refreshed. The getter then returns the
                // renamed key.
                PELMETRASetImage(value);
            }
        }
        #endregion

        #region ImageKeyNameMouseOver Support
        private string _imageKeyNameMouseOver = "";
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Browsable(true), DefaultValue(""), Category("PELMETRALabel")]
        public string ImageKeyNameMouseOver
        {
            get
            {
                return _imageKeyNameMouseOver;
            }
            set
            {
                // Only stored here. OnShowColorsByMouseState loads this key's image on mouse
                // enter, and a non-empty value also makes mouse leave reload the normal image.
                _imageKeyNameMouseOver = value;
            }
        }
        #endregion

        #region EnableMouseHighLighting Property

        private bool _enableMouseHighLighting;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel")]
        public bool EnableMouseHighLighting
        {
            get
            {
                return _enableMouseHighLighting;
            }
            set
            {
                // Gates all of OnShowColorsByMouseState: while it is off, mouse, selection and
                // color changes alter no colors or images and raise no
                // AfterChangeColorsByMouseState.
                _enableMouseHighLighting = value;
            }
        }

        private bool ShouldSerializeEnableMouseHighLighting()
        {
            return (EnableMouseHighLighting != GetDefaultEnableMouseHighLighting());
        }

        private void ResetEnableMouseHighLighting()
        {
            EnableMouseHighLighting = GetDefaultEnableMouseHighLighting();
        }
        #endregion

        #region LargeImageSize Property
        private PELMETRAImageStoreLargeImageSize _largeImageSize = PELMETRAImageStoreLargeImageSize.Size_32x32;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel")]
        public PELMETRAImageStoreLargeImageSize LargeImageSize
        {
            get
            {
                return _largeImageSize;
            }
            set
            {
                // Read only by OnSetPreferredImagePlain while PreferLargeImage is on; changing it
                // does not reload the current image.
                _largeImageSize = value;
            }
        }

        private bool ShouldSerializeLargeImageSize()
        {
            return (LargeImageSize != GetDefaultLargeImageSize());
        }

        private void ResetLargeImageSize()
        {
            LargeImageSize = GetDefaultLargeImageSize();
        }
        #endregion

        #region PreferLargeImage Property
        private bool _preferLargeImage;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel")]
        public bool PreferLargeImage
        {
            get
            {
                return _preferLargeImage;
            }
            set
            {
                _preferLargeImage = value;
                // Reloads only when switched on with a key set; switching off keeps the large
                // image until the next refresh or image change.
                if (_imageKeyName != "" & value == true)
                {
                    PELMETRARefreshImageAndText();
                }
            }
        }

        private bool ShouldSerializePreferLargeImage()
        {
            return (PreferLargeImage != GetDefaultPreferLargeImage());
        }

        private void ResetPreferLargeImage()
        {
            PreferLargeImage = GetDefaultPreferLargeImage();
        }

        #endregion

        #region AutoWidthRespectImage Support
        public override bool AutoSize
        {
            get
            {
                return base.AutoSize;
            }
            set
            {
                // AutoSize and AutoWidthRespectImage exclude each other when turned on. Enabling
                // AutoSize clears the field directly. Enabling AutoWidthRespectImage sets AutoSize
                // to false through this override, which leaves the field alone because the value
                // is false.
                base.AutoSize = value;
                if (value == true)
                {
                    _autoWidthRespectImage = false;
                }
            }
        }

        private bool _autoWidthRespectImage = false;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel"), Description("Setzt AutoSize ausser Kraft, bitte selber this.PELMETRARefreshImageAndText(); aufrufen")]
        public bool AutoWidthRespectImage
        {
            get
            {
                return _autoWidthRespectImage;
            }
            set
            {
                _autoWidthRespectImage = value;
                if (value == true)
                {
                    AutoSize = false;
                }
            }
        }

        private bool ShouldSerializeAutoWidthRespectImage()
        {
            return (AutoWidthRespectImage != GetDefaultAutoWidthRespectImage());
        }

        private void ResetAutoWidthRespectImage()
        {
            AutoWidthRespectImage = GetDefaultAutoWidthRespectImage();
        }

        protected bool AutoWidthRespectImageEffective
        {
            get
            {
                // Auto width and padding apply only when image and text share an alignment. Both
                // MiddleLeft counts; a MiddleLeft image with MiddleRight text does not.
                return (AutoWidthRespectImage && (ImageAlign == TextAlign));
            }
        }
        #endregion

        #region ShowSelectedHintImage

        private bool _showSelectedHintImage = false;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel"), Description("Zeigt ein Image SelectedHint an(Wie Ribbon Button)")]
        public bool ShowSelectedHintImage
        {
            get
            {
                return _showSelectedHintImage;
            }
            set
            {
                _showSelectedHintImage = value;
            }
        }

        private bool ShouldSerializeShowSelectedHintImage()
        {
            return (ShowSelectedHintImage != GetDefaultShowSelectedHintImage());
        }

        private void ResetShowSelectedHintImage()
        {
            ShowSelectedHintImage = GetDefaultShowSelectedHintImage();
        }
        #endregion

        #region UseContextMenuCopyText
        private bool _useContextMenuCopyText;

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRALabel"), Description("Zeigt ein ContextMenu mit Kopieren an")]
        public bool UseContextMenuCopyText
        {
            get
            {
                return _useContextMenuCopyText;
            }
            set
            {
                _useContextMenuCopyText = value;
                // The menu is attached only while CALNETECRunMode.Active; otherwise only the flag
                // is stored. Turning the option off sets ContextMenuStrip to null, which also
                // removes a menu assigned by other code.
                if (CALNETECRunMode.Active)
                {
                    if (_useContextMenuCopyText)
                    {
                        ContextMenuStrip = PELMETRAContextMenuForCopyJIT;
                    }
                    else
                    {
                        ContextMenuStrip = null;
                    }
                }
            }
        }

        private bool ShouldSerializeUseContextMenuCopyText()
        {
            return (UseContextMenuCopyText != GetDefaultUseContextMenuCopyText());
        }

        private void ResetShowUseContextMenuCopyText()
        {
            UseContextMenuCopyText = GetDefaultUseContextMenuCopyText();
        }
        #endregion

        #region Bold Property

        private bool _bold = false;
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRALabel")]
        public bool Bold
        {
            get
            {
                return _bold;
            }
            set
            {
                // Only stored; nothing in this class changes Font from it.
                _bold = value;
            }
        }
        #endregion

        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        public void PerformClickAndSelect()
        {
            // Selected is set first, so SelectionChanged and the colors are updated before Click
            // handlers run.
            Selected = true;
            OnClick(EventArgs.Empty);
        }

        public void SetNormalForeColor(Color yFC)
        {
            // Builds a new pair so the NormalColor setter applies it, taking the back color from
            // NormalColor. SetNormalBackColor instead takes the control's current ForeColor, which
            // may be a hover or selected color at that moment.
            NormalColor = new PELMETRAColorPair(yFC, NormalColor.BackColor);
        }

        public void SetNormalBackColor(Color yBC)
        {
            NormalColor = new PELMETRAColorPair(ForeColor, yBC);
        }

        public void SetNormalColor(PELMETRAColorPair yCP)
        {
            NormalColor = yCP;
        }

        #region new NormalColor Property

        private PELMETRAColorPair _normalColor = PELMETRAColorPair.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair NormalColor
        {
            get
            {
                return _normalColor;
            }
            set
            {
                // Applies the pair to the control first; OnShowColorsByMouseState may then
                // override it with the hover, mouse-down or selected colors if one of those states
                // is active.
                _normalColor = value;
                _normalColor.ApplyToControl(this);
                OnShowColorsByMouseState();
            }
        }
        #endregion

        #region IsMouseOver Property

        /// <summary>
        /// OnShowColorsByMouseState runs inside a PushPopSection of this stack, and the ForeColor
        /// and BackColor change handlers check its Enabled state before starting another update.
        /// </summary>
        protected CALNETEC.Windows.Forms.StatusStack _uiShowMouseState = new CALNETEC.Windows.Forms.StatusStack();
        private bool _isMouseOver = false;
        /// <summary>
        /// Set by FakeMouseOver to suppress AfterChangeColorsByMouseState for the next update;
        /// OnShowColorsByMouseState clears it in the highlighting branch.
        /// </summary>
        private bool _fakeMouseOver;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMouseOver
        {
            get
            {
                return _isMouseOver;
            }
            protected set
            {
                _isMouseOver = value;
            }
        }

        public void FakeMouseOver(bool yIsMouseOver)
        {
            // Sets the hover state from code without touching _isMouseDown, so a label faked as
            // hovered while the mouse-down flag is set shows the mouse-down colors. The next real
            // mouse enter or leave overwrites the flag.
            _isMouseOver = yIsMouseOver;
            _fakeMouseOver = true;
            OnShowColorsByMouseState();
            this.Invalidate();
        }
        
        #endregion
        
        #region IsMouseDown Property

        private bool _isMouseDown = false;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMouseDown
        {
            get
            {
                return _isMouseDown;
            }
            protected set
            {
                _isMouseDown = value;
            }
        }
        #endregion

        #region new MouseOverColor Property

        private PELMETRAColorPair _mouseOverColor = PELMETRAColorPair.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair MouseOverColor
        {
            get
            {
                return _mouseOverColor;
            }
            set
            {
                _mouseOverColor = value;
                OnShowColorsByMouseState();
            }
        }
        #endregion

        #region new MouseDownColor Property

        private PELMETRAColorPair _mouseDownColor = PELMETRAColorPair.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair MouseDownColor
        {
            get
            {
                return _mouseDownColor;
            }
            set
            {
                _mouseDownColor = value;
                OnShowColorsByMouseState();
            }
        }
        #endregion

        #region new Selected Property

        private bool _selected = false;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Every assignment re-evaluates colors and raises SelectionChanged, even when the
                // value does not change. The hint image is drawn in OnPaintBackground and needs an
                // explicit repaint.
                _selected = value;
                OnShowColorsByMouseState();
                OnSelectionChanged(new PELMETRABoolSelectedEventArgs(_selected));
                if (ShowSelectedHintImage) Invalidate();
            }
        }

        /// <summary>
        /// Subclasses can override this to react to selection; an override that skips the base call
        /// suppresses SelectionChanged.
        /// </summary>
        protected virtual void OnSelectionChanged(PELMETRABoolSelectedEventArgs e)
        {
            RaiseSelectionChanged(this, e);
        }
        #endregion

        #region new SelectedColor Property

        private PELMETRAColorPair _selectedColor = PELMETRAColorPair.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                _selectedColor = value;
                OnShowColorsByMouseState();
            }
        }
        #endregion

        #region limited ContextMenu JIT Copy Text Support

        private PELMETRAContextMenuStrip _contextMenu;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal PELMETRAContextMenuStrip PELMETRAContextMenuForCopyJIT
        {
            get
            {
                // Built once on first access and reused; Dispose detaches the click handler and
                // disposes the menu.
                if (_contextMenu == null)
                {
                    _contextMenu = new PELMETRAContextMenuStrip();
                    _contextMenu.PELMETRAAddItem("TEXT_COPY", "Kopieren", Shortcut.None, PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.No, "");
                    _contextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenu_PELMETRAMenuItemClicked);
                }
                return _contextMenu;
            }
        }

        private void _contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            if (e.ClickedItem.Name == "TEXT_COPY")
            {
                // Copies the Text getter's value. In owner-draw or ImageOnly mode an empty string
                // is copied, and text padded for an image includes its leading or trailing blanks.
                CALNETEC.Windows.Forms.ClipBoard.PELMETRAClipBoard.SetText(Text);
            }
        }
        #endregion

        #region new ImageColorStyle Property

        /// <summary>
        /// Starts at Automatic, under which PELMETRAApplyImageColorStyle renames no key; only White
        /// and Black, or the Inherit styles resolved to them, rename keys.
        /// </summary>
        private E2KGUILayoutImageColorStyle _imageColorStyle = E2KGUILayoutImageColorStyle.Automatic;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KGUILayoutImageColorStyle ImageColorStyle
        {
            get
            {
                return _imageColorStyle;
            }
            private set
            {
                _imageColorStyle = value;
            }
        }
        #endregion

        #region new UseImageColorStyle Property

        private bool _useImageColorStyle = false;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseImageColorStyle
        {
            get
            {
                return _useImageColorStyle;
            }
            set
            {
                _useImageColorStyle = value;
            }
        }
        #endregion

        #region Constructor, Destructor

        public PELMETRALabel()
        {
            // Writes the backing fields directly, so setters with side effects, such as AutoSize
            // changes or image refreshes, do not run during construction. The layout color set is
            // applied afterwards.
            _borderMargin = GetDefaultBorderMargin();
            _enableMouseHighLighting = GetDefaultEnableMouseHighLighting();
            _preferLargeImage = GetDefaultPreferLargeImage();
            _largeImageSize = GetDefaultLargeImageSize();
            _autoWidthRespectImage = GetDefaultAutoWidthRespectImage();
            _showSelectedHintImage = GetDefaultShowSelectedHintImage();
            _useContextMenuCopyText = GetDefaultUseContextMenuCopyText();
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }
        protected override void Dispose(bool disposing)
        {
            // ContextMenuStrip is cleared before the menu is disposed, so the control never refers
            // to a disposed menu.
            ContextMenuStrip = null;
            if (_contextMenu != null)
            {
                _contextMenu.PELMETRAMenuItemClicked -= new PELMETRAContextMenuItemClickedEventHandler(_contextMenu_PELMETRAMenuItemClicked);
                _contextMenu.Dispose();
                _contextMenu = null;
            }
            if (RotationContext != null)
            {
                // The rotation image is disposed and nulled first; assigning null to
                // RotationContext then disposes the context itself through the setter.
                if (RotationContext.Image != null)
                {
                    RotationContext.Image.Dispose();
                    RotationContext.Image = null;
                }
                RotationContext = null;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region PELMETRALabel Overrides
        protected override void OnTextAlignChanged(EventArgs e)
        {
            base.OnTextAlignChanged(e);
            // Re-pads only when the new alignment matches ImageAlign and both a key and text
            // exist, the one case where blanks reserve room for the image.
            if ((ImageKeyName != "") && (Text != "") && (TextAlign == ImageAlign))
            {
                PELMETRARefreshImageAndText();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Layering order: base Label content, owner-drawn text, overlay image, then the
            // rotation rendering when it is not done in the background pass. Later steps draw over
            // earlier ones.
            base.OnPaint(e);
            if (UseOwnerDrawText)
            {
                OnPaintOwnerDrawText(e);
            }
            if ((ShowOverlayImage) && (OverlayImageKeyName != ""))
            {
                Image mImage = ImageListStatifier.GetEnsuredImage(OverlayImageKeyName);
                if (mImage != null)
                {
                    if (this.Enabled)
                    {
                        e.Graphics.DrawImageUnscaledAndClipped(mImage, OverlayImageRectangle);
                    }
                    else
                    {
                        // A disabled label draws a grayed overlay at the rectangle's top-left
                        // corner against BackColor, without clipping to the rectangle.
                        ControlPaint.DrawImageDisabled(e.Graphics, mImage, OverlayImageRectangle.X, OverlayImageRectangle.Y, BackColor);
                    }
                }
            }
            if ((RotationContext != null) && (PELMETRALabelRotationContext.UseRotationInPaintBackground == false))
            {
                RotationContext.RenderLabel(this, e);
            }
        }

        protected virtual void OnPaintOwnerDrawText(PaintEventArgs e)
        {
            // The text area excludes the image. With client width 120, a 16 px left image and
            // Padding 2/2, the text rectangle starts at x = 16 + 2 = 18 and is 120 - (16 + 4) =
            // 100 wide. Right-aligned images keep x = 0 with the same width, and centered images
            // leave the full client rectangle.
            if (_ownerDrawText != "")
            {
                TextFormatFlags mFlags = TextFormatFlags.Default;
                {
                    mFlags = PELMETRADrawingHelper.E2XToTextFormatFlags(TextAlign);
                    Rectangle mRect = ClientRectangle;
                    if (Image != null)
                    {
                        switch (ImageAlign)
                        {
                            case ContentAlignment.TopLeft:
                            case ContentAlignment.MiddleLeft:
                            case ContentAlignment.BottomLeft:
                                {
                                    mRect = new Rectangle(Image.Width + Padding.Left, 0, ClientSize.Width - (Image.Width + Padding.Horizontal), ClientSize.Height);
                                    break;
                                }

                            case ContentAlignment.TopRight:
                            case ContentAlignment.MiddleRight:
                            case ContentAlignment.BottomRight:
                                {
                                    mRect = new Rectangle(0, 0, ClientSize.Width - (Image.Width + Padding.Horizontal), ClientSize.Height);
                                    break;
                                }
                        }
                    }
                    TextRenderer.DrawText(e.Graphics, _ownerDrawText, Font, mRect, ForeColor, BackColor, mFlags);
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Rectangle mRect = ClientRectangle;
            // Borders draw first, then the 12x12 selected hint at (2,2), then the rotation
            // rendering if the static UseRotationInPaintBackground selects the background pass.
            // For any value of that flag, exactly one of OnPaint and this method renders the
            // rotation.
            this.OnDrawBorders(e, mRect);
            if (ShowSelectedHintImage && Selected)
            {
                // The lock is static, so painting the shared hint image is serialized across all
                // labels.
                lock (_lockObjectSelectedButtonImage)
                {
                    if (SelectedButtonImage != null)
                    {
                        mRect = new Rectangle(2, 2, 12, 12);
                        PELMETRAGraphics.DrawImageUnscaled(e.Graphics, SelectedButtonImage, mRect);
                    }
                }
            }
            if ((RotationContext != null) && (PELMETRALabelRotationContext.UseRotationInPaintBackground == true))
            {
                RotationContext.RenderLabel(this, e);
            }
        }

        protected virtual void OnDrawBorders(PaintEventArgs e, Rectangle yClientRectangle)
        {
            PELMETRABorderedControlRenderer.PELMETRADrawBorders(this, e, yClientRectangle);
        }

        protected virtual void OnShowColorsByMouseState()
        {
            // States in priority order: hover (mouse-down colors while the left button is down,
            // hover colors otherwise), then Selected, then NormalColor, then the parent's colors
            // when NormalColor is empty. Only the non-empty parts of the hover and mouse-down
            // pairs are applied, so an empty BackColor keeps the current one; the selected and
            // normal pairs are applied whole.
            using (_uiShowMouseState.PushPopSection())
            {
                if (_enableMouseHighLighting)
                {
                    if (_isMouseOver)
                    {
                        if (_isMouseDown)
                        {
                            if (_mouseDownColor.ForeColor != System.Drawing.Color.Empty)
                            {
                                this.ForeColor = _mouseDownColor.ForeColor;
                            }
                            if (_mouseDownColor.BackColor != System.Drawing.Color.Empty)
                            {
                                this.BackColor = _mouseDownColor.BackColor;
                            }
                        }
                        else
                        {
                            if (_mouseOverColor.ForeColor != System.Drawing.Color.Empty)
                            {
                                this.ForeColor = _mouseOverColor.ForeColor;
                            }
                            if (_mouseOverColor.BackColor != System.Drawing.Color.Empty)
                            {
                                this.BackColor = _mouseOverColor.BackColor;
                            }
                        }

                        if (ImageKeyNameMouseOver != "")
                        {
                            // The hover image replaces Image but not _imageKeyName, which is the
                            // key the leave branch reloads.
                            OnSetPreferredImagePlain(ImageKeyNameMouseOver);
                        }
                    }
                    else
                    {
                        if (_selected == true)
                        {
                            this.ForeColor = _selectedColor.ForeColor;
                            this.BackColor = _selectedColor.BackColor;
                        }
                        else if (this.NormalColor.IsEmpty)
                        {
                            // With an empty NormalColor and no parent, the colors stay as they
                            // are.
                            if (this.Parent!=null)
                            {
                                this.ForeColor = this.Parent.ForeColor;
                                this.BackColor = this.Parent.BackColor;
                            }
                        }
                        else
                        {
                            this.ForeColor = _normalColor.ForeColor;
                            this.BackColor = _normalColor.BackColor;
                        }
                        // Restores the normal image on leave, re-running the color style first so
                        // the key gets or loses its White suffix. Skipped when there is no hover
                        // key, because then the image was never swapped.
                        if (ImageKeyNameMouseOver != "")
                        {
                            PELMETRAModifyImageKeyNameByColorStyle();
                            OnSetPreferredImagePlain(_imageKeyName);
                        }
                        
                    }
                    // The event is skipped once after FakeMouseOver, and the flag is reset so the
                    // next real change raises it again.
                    if (_fakeMouseOver == false)
                    {
                        RaiseAfterChangeColorsByMouseState(this, EventArgs.Empty);
                    }
                    _fakeMouseOver = false;
                }
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            // Setting ForeColor inside OnShowColorsByMouseState reaches this handler as well; the
            // _uiShowMouseState.Enabled test decides whether another update runs. When one does,
            // an outside color assignment can be replaced at once by the color of the current
            // state.
            if (_enableMouseHighLighting && _uiShowMouseState.Enabled)
            {
                OnShowColorsByMouseState();
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Same rule as OnForeColorChanged, for the back color.
            if (_enableMouseHighLighting && _uiShowMouseState.Enabled)
            {
                OnShowColorsByMouseState();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _isMouseOver = true;
            // Reads the global button state, so entering with the left button already held, for
            // example while dragging, shows the mouse-down colors straight away.
            _isMouseDown = (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left;
            OnShowColorsByMouseState();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Both flags are cleared, so leaving while pressed never keeps the mouse-down colors;
            // OnMouseEnter reads the button state again when the pointer returns.
            _isMouseOver = false;
            _isMouseDown = false;
            OnShowColorsByMouseState();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button counts; a right-button press sets the flag to false and shows
            // the hover colors.
            _isMouseDown = (e.Button & MouseButtons.Left) == MouseButtons.Left;
            OnShowColorsByMouseState();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Colors are updated before the base raises MouseUp, so handlers already see the
            // restored hover colors.
            _isMouseDown = false;
            OnShowColorsByMouseState();
            base.OnMouseUp(e);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (CALNETECRunMode.Active == true)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRALabels", "{0}: base.OnHandleCreated(e)", Name);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (CALNETECRunMode.Active == true)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRALabels", "{0}: base.OnParentChanged(e)", Name);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if (CALNETECRunMode.Active == true)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRALabels", "{0}: base.OnFontChanged({1})", Name, Font.ToString());
                // The auto width depends on text and blank widths measured in this font, so
                // AutoWidthRespectImage labels re-pad and resize, but only while
                // CALNETECRunMode.Active.
                if (AutoWidthRespectImage == true)
                {
                    PELMETRARefreshImageAndText();
                }
            }
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if (CALNETECRunMode.Active == true)
            {
                E2KGUIManager.DebugLog.AddIfActive("PELMETRALabels", "{0}: base.ScaleControl({1},Boundsspecified:{2})", Name, factor.ToString(), specified.ToString());
                // After the base scales the control, the auto width is recomputed the same way as
                // after a font change.
                if (AutoWidthRespectImage == true)
                {
                    PELMETRARefreshImageAndText();
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
        }

        public void PELMETRASetImageIndex(int yImageIndex)
        {
            // The index is ignored while no ImageList is set.
            if (this.ImageList != null)
            {
                this.ImageIndex = yImageIndex;
            }
        }

        protected virtual void OnSetPreferredImagePlain(string yImageKeyName)
        {
            // With PreferLargeImage and Size_64x64 or Size_32x32, the large store is tried first
            // and the standard image is used when it returns null. Other sizes, or
            // PreferLargeImage off, go straight to the standard image.
            if (_preferLargeImage)
            {
                if (_largeImageSize == PELMETRAImageStoreLargeImageSize.Size_64x64)
                {
                    this.Image = PELMETRAImageListStatifier.GetImage64x64(yImageKeyName);
                    if (this.Image == null)
                    {
                        this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                    }
                }
                else if (_largeImageSize == PELMETRAImageStoreLargeImageSize.Size_32x32)
                {
                    this.Image = PELMETRAImageListStatifier.GetImage32x32(yImageKeyName);
                    if (this.Image == null)
                    {
                        this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                    }
                }
                else
                {
                    this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
                }
            }
            else
            {
                this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            }
            // Re-pads the current text for the new image width; an empty text is skipped.
            if (this.Text != "")
            {
                this.PELMETRAPadTextWithImageWidth(this.Text);
            }
        }



        public void PELMETRASetImage(string yImageKeyName)
        {
            // A true result from InvokeOnlyIfRequired means the call has been handed off through
            // the lambda, which re-enters this method, so this pass returns without doing the work
            // twice.
            if (this.InvokeOnlyIfRequired(() => PELMETRASetImage(yImageKeyName)))
            {
                return;
            }
            // The key is stored before the color style runs, because
            // PELMETRAModifyImageKeyNameByColorStyle reads ImageKeyName to decide on a rename.
            _imageKeyName = yImageKeyName;
            // The colour style may rename the key (adding or removing a "White" suffix) and then
            // calls PELMETRASetImage itself, so the key stored just before can be replaced before
            // the image loads.
            PELMETRAModifyImageKeyNameByColorStyle();
            OnSetPreferredImagePlain(_imageKeyName);
        }

        public void PELMETRASetText(string yText, params object[] yArgs)
        {
            // string.Format runs only when arguments are given, so text with braces such as "{x}"
            // passed without arguments stays literal. The refresh that follows reloads the image
            // and pads the new text.
            if (yArgs.Length > 0)
            {
                Text = string.Format(yText, yArgs);
            }
            else
            {
                Text = yText;
            }
            PELMETRARefreshImageAndText();
        }
        public void PELMETRASetTextAndImage(string yText, string yImageKeyName, System.Drawing.ContentAlignment yTextAlignment = ContentAlignment.MiddleLeft, System.Drawing.ContentAlignment yImageAlignment = ContentAlignment.MiddleLeft)
        {
            // Alignments are set first so the padding pass sees them, and the image comes before
            // the text so its width is known when the text is padded.
            TextAlign = yTextAlignment;
            ImageAlign = yImageAlignment;
            PELMETRASetImage(yImageKeyName);
            PELMETRASetText(yText);
        }
        public void PELMETRASetImageAndText(string yImageKeyName, string yText, System.Drawing.ContentAlignment yAlignment)
        {
            // Text first, image second, then an explicit pad with yText, so the final Text comes
            // from yText even though the earlier steps already padded.
            this.TextAlign = yAlignment;
            this.ImageAlign = yAlignment;
            PELMETRASetText(yText);
            PELMETRASetImage(yImageKeyName);
            this.PELMETRAPadTextWithImageWidth(yText);
        }
        public void PELMETRASetImageAndTextWithRC(string yImageKeyName, string yText, System.Drawing.ContentAlignment yAlignment)
        {
            // After setting image and text, a label with a rotation context reruns
            // ChangeRotationByDockStyle with the context's Dock and repaints; without a context
            // this behaves like PELMETRASetImageAndText.
            PELMETRASetImageAndText(yImageKeyName, yText, yAlignment);
            if (RotationContext !=null)
            {
                ChangeRotationByDockStyle(RotationContext.Dock);
                this.Invalidate();
            }
        }
        public void PELMETRASetImageAndText(Image yImage, string yText, System.Drawing.ContentAlignment yAlignment)
        {
            // Sets Image directly and leaves _imageKeyName unchanged, so a later
            // PELMETRARefreshImageAndText reloads the image of the previous key.
            this.TextAlign = yAlignment;
            this.ImageAlign = yAlignment;
            this.Image = yImage;
            this.PELMETRAPadTextWithImageWidth(yText);
        }

        public void PELMETRAPadTextWithImageWidth(string yText)
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRAPadTextWithImageWidth(yText)))
            {
                return;
            }
            PELMETRAPadTextWithImageWidth(this, yText);
        }

        protected int GetLengthWhenAutoWidthRespectImage(int yPaddingEffectiveHorizontal = 0)
        {
            int mAutoWidth, mExtra;
            return GetLengthForAutoWidthRespectImage(this, out mAutoWidth, out mExtra, 0, true);
        }

        internal static int GetLengthForAutoWidthRespectImage(PELMETRALabel yLabel, out int yExtra, out int yBlanks)
        {
            // Takes the padding from PaddingEffective and the auto-width switch from
            // AutoWidthRespectImageEffective.
            return GetLengthForAutoWidthRespectImage(yLabel, out yExtra, out yBlanks, yLabel.PaddingEffective.Horizontal, yLabel.AutoWidthRespectImageEffective);
        }

        internal static int GetLengthForAutoWidthRespectImage(PELMETRALabel yLabel, out int yExtra, out int yBlanks, int yPaddingEffectiveHorizontal, bool yAutoWidthRespectImageEffective)
        {
            // Adds yPercent percent of w, rounded by Convert.ToInt32 to the nearest even number on
            // .5: 60 at 5 gives 63, and 50 at 5 gives 50 + 2 = 52.
            int _AddWidth(int w, float yPercent)
            {
                float x = ((float)w * yPercent) / 100f;
                var width = Convert.ToInt32(x);
                return w + width;
            }

            // Returns the label length in pixels, yExtra as the fixed extra width and yBlanks as
            // the number of blanks that cover the image. Example: 4 px blanks and a 16 px image
            // give 4 blanks, and a 60 px text grows to 63. Extra is PaddingEffective.Horizontal 4
            // + 0 + 2 = 6, so the length is max(16, 4 * 4) + 63 + 6 = 85.
            int mLength = 0;
            yExtra = 0;
            yBlanks = 0;
            // Text and image come from the rotation context when one exists. The text is trimmed,
            // so blanks added by an earlier padding pass do not count toward its measured width.
            string text = (yLabel.RotationContext != null ? yLabel.RotationContext.Text : yLabel.Text).Trim();
            Image mImage = yLabel.RotationContext != null ? yLabel.RotationContext.Image : yLabel.Image;
            // Average blank width in pixels: one hundred spaces are measured and divided by 100
            // because a single space measures too coarsely; e.g. 500 px / 100 = 5 px per blank.
            // A closing "x" keeps renderers that drop trailing blanks from measuring them as 0.
            int mBlankLength = (PELMETRAGraphics.MeasureText("".PadRight(100) + "x", yLabel.Font, TextFormatFlags.Default).Width - PELMETRAGraphics.MeasureText("x", yLabel.Font, TextFormatFlags.Default).Width) / 100;
            int mImageWidth = (mImage != null) ? mImage.Size.Width : 0;
            int yLabelTextLength = PELMETRAGraphics.MeasureText(text, yLabel.Font, TextFormatFlags.Default).Width;
            // The percentage is added only when auto width is effective and the text is not empty.
            if ((yAutoWidthRespectImageEffective) && (text != ""))
            {
                if (MeasureTextIncrementRatio > 0f)
                {
                    yLabelTextLength = _AddWidth(yLabelTextLength, MeasureTextIncrementRatio);
                }
            }
            // Ceiling makes the blanks cover at least the image: an 18 px image with 4 px blanks
            // needs 5 blanks (20 px).
            int mImageChars = Convert.ToInt32(Math.Ceiling(1.0 * mImageWidth / mBlankLength));
            int mExtra = yPaddingEffectiveHorizontal + yLabel.AdditionalWidthForAutoRespect + yLabel.GetDefaultAdditionalWidthForImage();
            if (yLabel.LabelStripDisplayStyle == PELMETRALabelStripDisplayStyle.ImageOnly)
            {
                // ImageOnly ignores the text and adds BorderMargin and
                // AdditionalWidthForImageOnly: a 16 px image with extra 6 and no margins gives 22.
                mLength = mImageWidth + mExtra + yLabel.BorderMargin.Horizontal + yLabel.AdditionalWidthForImageOnly;
            }
            else if (yAutoWidthRespectImageEffective)
            {
                // Max keeps whichever is wider, the image or its blanks: 18 px against 5 * 4 = 20
                // reserves 20.
                mLength = Math.Max(mImageWidth, (mBlankLength * mImageChars)) + yLabelTextLength + mExtra;
            }
            else
            {
                // Zero when auto width is not effective; SetWidthOrHeightByRotationTextDirection
                // then leaves the size alone, because it also requires equal alignments.
                mLength = 0;
            }
            yExtra = mExtra;
            yBlanks = mImageChars;
            return mLength;
        }

        /// <summary>
        /// Anpassung der Breite der Label bei AutoWidthRespectImage
        /// <para>Achtung der yWidthOrHeight kommt von der Funktion GetLengthForAutoWidthRespectImage und enthält die Image und PaddingEffective Breite </para>  
        /// </summary>
        internal void SetWidthOrHeightByRotationTextDirection(int yWidthOrHeight)
        {
            // Without a rotation context the label counts as horizontal and the length becomes its
            // width. A context reporting Horizontal defers to the direction PELMETRAGraphics
            // derives from Dock.
            PELMETRATextDirection myDirection = PELMETRATextDirection.Horizontal;

            if (RotationContext != null)
            {
                myDirection = RotationContext.TextDirection;
                if (myDirection == PELMETRATextDirection.Horizontal)
                {
                    myDirection = PELMETRAGraphics.GetTextDirection(Dock);
                }
            }

            SetWidthOrHeightByRotationTextDirection(myDirection, yWidthOrHeight);
        }

        internal void SetWidthOrHeightByRotationTextDirection(PELMETRATextDirection yDirection, int yWidthOrHeight)
        {
            // Size changes only when image and text share an alignment; other layouts keep their
            // current size.
            if (ImageAlign == TextAlign)
            {
                // Horizontal and upside-down text take the length as width, vertical text as height.
                switch (yDirection)
                {
                    case PELMETRATextDirection.Horizontal:
                    case PELMETRATextDirection.Rotate180:
                        this.Width = yWidthOrHeight;
                        break;
                    case PELMETRATextDirection.Vertical90:
                    case PELMETRATextDirection.Vertical270:
                    case PELMETRATextDirection.Rotate270:
                        this.Height = yWidthOrHeight;
                        break;
                }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATextDirection RotationTextDirection
        {
            get
            {
                // Reports the context's raw direction; unlike
                // SetWidthOrHeightByRotationTextDirection, it does not substitute the Dock-derived
                // direction for Horizontal.
                if (RotationContext != null)
                {
                    return RotationContext.TextDirection;
                }
                else
                {
                    return PELMETRATextDirection.Horizontal;
                }
            }

        }

        public static void PELMETRAPadTextWithImageWidth(PELMETRALabel yLabel, string yText)
        {
            int mBlanks, mExtraWidthInclBorderMargin;
            // The static form works on any label, while the instance overload first moves the call
            // to the control's thread. The width is applied before the text is set.
            int mWidth = GetLengthForAutoWidthRespectImage(yLabel, out mExtraWidthInclBorderMargin, out mBlanks);

            // Without an image no blanks are needed, so the text is set unpadded after any auto
            // resize.
            if (yLabel.Image == null)
            {
                if (yLabel.AutoWidthRespectImage)
                {
                    yLabel.SetWidthOrHeightByRotationTextDirection(mWidth);
                }

                yLabel.Text = yText;
                return;
            }

            if (yLabel.AutoWidthRespectImage)
            {
                yLabel.SetWidthOrHeightByRotationTextDirection(mWidth);
            }

            // Blanks are inserted only when image and text share the alignment. Left alignments
            // trim the start before PadLeftML and right alignments trim the end before PadRightML,
            // so blanks from an earlier pass are not counted again when the text is re-padded.
            if (yLabel.ImageAlign == yLabel.TextAlign)
            {
                switch (yLabel.TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        string texLeft = yText.TrimStart();
                        yLabel.Text = texLeft.PadLeftML(mBlanks).TrimEnd();
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        string txtRight = yText.TrimEnd();
                        yLabel.Text = txtRight.PadRightML(mBlanks);
                        break;
                }
            }
            else
            {
                // With different alignments the image is placed on its own, so the text is used as
                // given.
                yLabel.Text = yText;
            }
        }

        /// <summary>
        /// Statisch, damit text=null kann und an das Label gegeben werden kann.
        /// </summary>
        /// <param name="yLabel">Das Label auf dem der String gepadded werden soll</param>
        /// <param name="yText">Die Zeichenkette, die angepasst werden soll</param>
        public static void PELMETRAPadTextWithImageWidthALT(PELMETRALabel yLabel, string yText)
        {
            // Does its own measuring with TextRenderer and uses plain Padding plus BorderMargin
            // instead of PaddingEffective. It sets Width directly rather than through the
            // rotation-aware setter and never enlarges the text width by
            // MeasureTextIncrementRatio.
            string text = yText;
            if ((yLabel.Image != null) && (yLabel.ImageAlign == yLabel.TextAlign))
            {
                // Measures 100 spaces alone, without the closing "x" that
                // GetLengthForAutoWidthRespectImage appends, and divides by 100 for the blank
                // width.
                Size mSize = TextRenderer.MeasureText("".PadRight(100), yLabel.Font);
                int mBlankLength = mSize.Width / 100;
                mSize = yLabel.Image.Size;
                int mImageWidth = mSize.Width;
                int mImageChars = Convert.ToInt32(Math.Ceiling(1.0 * mImageWidth / mBlankLength));

                PELMETRALabel mLabel = yLabel;
                if (mLabel != null)
                {
                    int mExtra = mLabel.Padding.Horizontal + mLabel.BorderMargin.Horizontal + mLabel.AdditionalWidthForAutoRespect + mLabel.GetDefaultAdditionalWidthForImage();
                    // The image-only width here leaves out AdditionalWidthForImageOnly, which
                    // GetLengthForAutoWidthRespectImage adds.
                    if (mLabel.LabelStripDisplayStyle == PELMETRALabelStripDisplayStyle.ImageOnly)
                    {
                        mLabel.Width = mImageWidth + mExtra;
                    }
                    else if (mLabel.AutoWidthRespectImage)
                    {
                        mSize = TextRenderer.MeasureText(yText.Trim(), yLabel.Font);
                        int mLabelTextLength = mSize.Width;
                        mLabel.Width = Math.Max(mImageWidth, (mBlankLength * mImageChars)) + mLabelTextLength + mExtra;
                    }
                }
                switch (yLabel.TextAlign)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        text = yText.TrimStart().PadLeftML(mImageChars).TrimEnd();
                        break;
                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        text = yText.TrimEnd().PadRightML(mImageChars);
                        break;
                }
            }
            else if (yLabel.Image == null)
            {
                PELMETRALabel mLabel = yLabel;
                // Without an image the text keeps its blanks as given, and the width is fitted to
                // it only when AutoWidthRespectImage is on.
                if (mLabel.AutoWidthRespectImage)
                {
                    Size mSize = TextRenderer.MeasureText(yText.Trim(), yLabel.Font);
                    int mLabelTextLength = mSize.Width;
                    mLabel.Width = mLabelTextLength + yLabel.Padding.Horizontal + yLabel.BorderMargin.Horizontal + mLabel.AdditionalWidthForAutoRespect + mLabel.GetDefaultAdditionalWidthForImage();
                }
            }
            yLabel.Text = text;
        }

        private static string PadLeft(string yText, int yCount)
        {
            string[] mLines = yText.E2XSplitToLines();
            if (mLines.Length < 1)
            {
                return yText.PadLeft(yText.Length + yCount);
            }
            else
            {
                StringBuilder mSb = new StringBuilder();
                foreach (string line in mLines)
                {
                    mSb.AppendLine(line.PadLeft(yText.Length + yCount));
                }
                return mSb.ToString();
            }
        }

        public void PELMETRAClearImageAndText()
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRAClearImageAndText()))
            {
                return;
            }
            // PELMETRASetImage("") clears key and image; padding an empty string then sets Text to
            // "" and resizes when auto width is on.
            PELMETRASetImage("");
            this.PELMETRAPadTextWithImageWidth("");
            _originalText = "";
        }

        public void PELMETRARefreshImageAndText()
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRARefreshImageAndText()))
            {
                return;
            }
            // Reloading through the stored key re-applies the image color style and the
            // large-image preference. The current Text is then re-padded, and the virtual hook
            // runs last, once image and text are final.
            PELMETRASetImage(ImageKeyName);
            this.PELMETRAPadTextWithImageWidth(this.Text);
            OnPELMETRARefreshImageAndText();
        }

        /// <summary>
        /// Empty hook for subclasses, called at the end of every PELMETRARefreshImageAndText on the
        /// control's thread.
        /// </summary>
        protected virtual void OnPELMETRARefreshImageAndText()
        {
        }
        #endregion

        #region Shared Members

        public static PELMETRALabel CreateLabel(string yName, string yText, string yImageKeyName, string yToolTipText, string yToolTipHeader, PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText)
        {
            PELMETRALabel lbl = new PELMETRALabel();
            {
                // Property order matters: AutoWidthRespectImage turns AutoSize off before anything
                // is measured, the tooltip values switch the JIT mode to Auto, and
                // LabelStripAlignment sets Dock. LabelStripDisplayStyle refreshes while no image
                // is set yet, so the final call loads the image and pads the text with MiddleLeft
                // alignment.
                lbl.EnableMouseHighLighting = true;
                lbl.AutoWidthRespectImage = true;
                lbl.Name = yName;
                lbl.JITToolTipText = yToolTipText;
                lbl.JITToolTipHeader = yToolTipHeader;
                lbl.LabelStripAlignment = yAlign;
                lbl.LabelStripDisplayStyle = yDisplay;
            }
            ;
            lbl.PELMETRASetImageAndText(yImageKeyName, yText, ContentAlignment.MiddleLeft);
            return lbl;
        }
        #endregion


    }
}
