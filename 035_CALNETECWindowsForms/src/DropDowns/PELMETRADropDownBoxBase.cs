/*
 * Draws and drives a bordered drop-down box with two parts: a client area on the left for text or
 * an optional child label, and a fixed-width drop-down portion on the right with an arrow image.
 * The flags in DropDownBoxStyles decide three things: what OnPaint renders, whether the whole
 * control or only the drop-down portion reacts to the mouse, and whether the child label exists.
 * Layout comes from three rectangles that are recomputed on every read from Width, Height,
 * Padding, BorderMargin and FocusPadding. Because of that, size and padding changes only need to
 * re-bound the label. Left clicks and the key-up hook call PELMETRAShowDropDown from the base
 * class, which opens whatever popup form a subclass creates.
 */
namespace CALNETEC.Windows.Forms.DropDowns
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection.Emit;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Common.Helpers;
    using CALNETEC.Windows.Forms.Controls;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.Labels;
    using CALNETEC.Windows.Forms.UIEditors;
    using PELMETRAGraphics = CALNETEC.Windows.Forms.PELMETRAGraphics;
    using System.ComponentModel.Design;
    using CALNETEC.Windows.Forms.Forms;

    /// <summary>
    /// Its own OnPELMETRADropDownCreateForm returns null, so this class alone never opens a popup;
    /// subclasses supply the form.
    /// </summary>
    public class PELMETRADropDownBoxBase : PELMETRADropDownBoxBaseBase
    {
        private Color _promptTextColor = Color.DimGray;
        private Image _dropDownImage;
        /// <summary>
        /// With the 2-pixel offset below, a visible drop-down portion takes 18 pixels from the
        /// right of the client and focus rectangles.
        /// </summary>
        private int _dropDownPortionWidth = 16;
        private int _dropDownPortionOffset = 2;
        private string _promptText = "";
        /// <summary>
        /// Inset of the dotted focus rectangle from the control's outer edge; BorderMargin and
        /// Padding play no part in it.
        /// </summary>
        private Padding _focusPadding = new Padding(2);

        #region " Members "

        /// <summary>
        /// Always assigned through DropDownBoxStyles, so the client label is created or removed to
        /// match the flags.
        /// </summary>
        private PELMETRADropDownBoxDrawStyles _dropDownBoxStyles;

        /// <summary>
        /// New instances still end up with a Padding of 1, because InitializeComponent assigns that
        /// after this default.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(3);
            }
        }

        #endregion " Members "

        #region " Virtuals :: Main "

        protected override Color GetDefaultBorderColor()
        {
            return Color.DimGray;
        }

        /// <summary>
        /// The defaults leave CreateClientLabel and DrawFullBoundsHighlight off, so no label exists
        /// and only the right-hand portion reacts to hover.
        /// </summary>
        protected virtual PELMETRADropDownBoxDrawStyles GetDefaultDropDownBoxSyles()
        {
            return
                PELMETRADropDownBoxDrawStyles.RenderTextInOnPaint |
                PELMETRADropDownBoxDrawStyles.RenderPromptTextInOnPaint |
                PELMETRADropDownBoxDrawStyles.RenderFocusRectangle |
                PELMETRADropDownBoxDrawStyles.DrawDropDownPortion
                ;
        }

        /// <summary>
        /// Called from the constructor only in run mode; a null result makes OnDrawDropDownImage
        /// skip the arrow.
        /// </summary>
        protected virtual Image OnGetDropDownImage()
        {
            return ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.DOCKING.DockBottom);
        }

        /// <summary>
        /// Runs after size and padding changes, because ClientPortionRectangle is recomputed from
        /// both and the label must keep covering it.
        /// </summary>
        protected virtual void OnClientRectangleChanged()
        {
            if (this.lblClientLabel != null) { this.lblClientLabel.Bounds = this.ClientPortionRectangle; }
        }

        /// <summary>
        /// Returning false removes the portion's width from the client and focus rectangles and
        /// stops both its highlight and its image from being drawn.
        /// </summary>
        protected virtual bool OnDropDownPortionVisible()
        {
            return true;
        }

        /// <summary>
        /// Chooses between the filled-and-outlined highlight and the single rectangle call in
        /// OnDrawDropDownPortion.
        /// </summary>
        protected virtual bool OnDropDownPortionBordered()
        {
            return this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.DrawDropDownPortion);
        }

        protected virtual bool OnDropDownFullHighlight()
        {
            return this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.DrawFullBoundsHighlight);
        }

        protected override bool IsButtonFace()
        {
            return this.OnDropDownFullHighlight();
        }

        protected override bool OnCheckActive()
        {
            return IsMouseOver() || IsDropDownOpen();
        }

        /// <summary>
        /// With full-bounds highlight the whole control counts as hovered; otherwise only the
        /// drop-down portion does, which also limits where OnMouseClick opens the popup.
        /// </summary>
        protected override bool IsMouseOver()
        {
            if (this.OnDropDownFullHighlight()) { return this.E2XContainsMouse(); }
            return this.DropDownPortionRectangle.Contains(this.E2XLocalMousePosition());
        }

        protected override void OnSetFocus()
        {
            base.Focus();
        }

        protected override bool OnHasFocus()
        {
            return base.ContainsFocus;
        }

        protected virtual void OnHandleKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Opens the popup only when KeyData equals exactly one of the two combined values, one
        /// carrying Control and one carrying Alt; any other key data is ignored.
        /// </summary>
        protected virtual void OnHandleKeyUp(KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Back | Keys.Space | Keys.Control) || e.KeyData == (Keys.Back | Keys.Space | Keys.Alt))
            {
                this.PELMETRAShowDropDown();
            }
        }

        #endregion Virtuals "

        #region " Virtuals :: Labels "

        /// <summary>
        /// Creates the label first only when asked; without that, a missing label is left missing
        /// and only an existing one changes visibility.
        /// </summary>
        protected virtual void XVisibleClientLabel(bool yVisible, bool yEnsureLabel = false)
        {
            if (yEnsureLabel) { this.EnsureClientLabel(); }
            if (this.lblClientLabel != null) { this.lblClientLabel.Visible = yVisible; }
        }

        #region " Labels "

        private PELMETRALabel lblClientLabel;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeClientLabel
        {
            get
            {
                return this.lblClientLabel;
            }
        }

        /// <summary>
        /// Runs once: it creates a transparent label, routes its clicks and mouse moves back here,
        /// places it over the client portion and adds it as a child. Later calls do nothing.
        /// </summary>
        private void EnsureClientLabel()
        {
            if (this.lblClientLabel == null)
            {
                this.lblClientLabel = new PELMETRALabel();
                this.lblClientLabel.BackColor = Color.Transparent;
                this.lblClientLabel.Name = "lblClientLabel";
                this.lblClientLabel.MouseClick += new MouseEventHandler(lblClientLabel_MouseClick);
                this.lblClientLabel.MouseMove += new MouseEventHandler(lblClientLabel_MouseMove);
                this.lblClientLabel.Bounds = this.ClientPortionRectangle;
                this.Controls.Add(this.lblClientLabel);
            }
        }

        /// <summary>
        /// A left click anywhere on the label opens the popup, whereas OnMouseClick on the control
        /// checks IsMouseOver first.
        /// </summary>
        private void lblClientLabel_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.PELMETRAShowDropDown();
            }
        }

        /// <summary>
        /// Mouse moves over the child label are raised on the label, not on this control, so this
        /// repaint keeps the hover drawing current.
        /// </summary>
        private void lblClientLabel_MouseMove(object sender, MouseEventArgs e)
        {
            this.Invalidate();
        }

        #endregion Labels "

        #endregion Virtuals "

        #region " Virtuals :: Drawing "

        #region " Properties "

        /// <summary>
        /// The setter does not repaint; a new color shows on the next paint.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color PromptTextColor
        {
            get
            {
                return this._promptTextColor;
            }
            set
            {
                this._promptTextColor = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Padding FocusPadding
        {
            get
            {
                return this._focusPadding;
            }
            set
            {
                this._focusPadding = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Image DropDownImage
        {
            get
            {
                return this._dropDownImage;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected int DropDownPortionWidth
        {
            get
            {
                return this._dropDownPortionWidth;
            }
        }

        /// <summary>
        /// Equals 16 + 2 = 18 with the default fields, or 0 when OnDropDownPortionVisible returns
        /// false.
        /// </summary>
        private int DropDownWidthContitional
        {
            get
            {
                if (!this.OnDropDownPortionVisible()) { return 0; }
                return this._dropDownPortionWidth + this._dropDownPortionOffset;
            }
        }

        /// <summary>
        /// Area inside padding and border margin, minus the drop-down width. With Width 150, Height
        /// 19, Padding 1, a BorderMargin of 1 on each side and the portion visible: X = 2, Y = 2,
        /// width 150 - 2 - 2 - 18 = 128, height 19 - 2 - 2 = 15.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Rectangle ClientPortionRectangle
        {
            get
            {
                return new Rectangle(
                    this.Padding.Left + this.BorderMargin.Left,
                    this.Padding.Top + this.BorderMargin.Top,
                    this.Width - this.Padding.Horizontal - this.BorderMargin.Horizontal - this.DropDownWidthContitional,
                    this.Height - this.Padding.Vertical - this.BorderMargin.Vertical
                    );
            }
        }

        /// <summary>
        /// Sits against the right border margin and ignores Padding; its place does not depend on
        /// OnDropDownPortionVisible. With Width 150, Height 19 and a BorderMargin of 1 on each
        /// side: X = 150 - 1 - 16 = 133, Y = 1, size 16 by 17.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Rectangle DropDownPortionRectangle
        {
            get
            {
                return new Rectangle(
                    this.Width - this.BorderMargin.Right - this._dropDownPortionWidth,
                    this.BorderMargin.Top,
                    this._dropDownPortionWidth,
                    this.Height - this.BorderMargin.Vertical
                    );
            }
        }

        /// <summary>
        /// Measured from the outer edge using FocusPadding only. With FocusPadding 2, Width 150,
        /// Height 19 and the portion visible: (2, 2), size 150 - 4 - 18 = 128 by 19 - 4 = 15.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected Rectangle FocusPortionRectangle
        {
            get
            {
                return new Rectangle(
                    this.FocusPadding.Left,
                    this.FocusPadding.Top,
                    this.Width - this.FocusPadding.Horizontal - this.DropDownWidthContitional,
                    this.Height - this.FocusPadding.Vertical
                    );
            }
        }

        #endregion " Properties "

        #region " :: Text"

        /// <summary>
        /// Drawn only while Text is empty or whitespace; setting it repaints at once.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRADropDownBox")]
        [DefaultValue("")]
        public virtual string PromptText
        {
            get
            {
                return this._promptText;
            }
            set
            {
                this._promptText = value;
                this.Invalidate();
            }
        }

        #endregion " :: Text"

        #region " :: DropDownBoxOpts "

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRADropDownBox")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRADropDownBoxDrawStyles DropDownBoxStyles
        {
            get
            {
                return this._dropDownBoxStyles;
            }
            set
            {
                // Assigning the flags always runs XShowDropDownBoxStyles, so the label follows
                // immediately, including during construction.
                this._dropDownBoxStyles = value;
                this.XShowDropDownBoxStyles();
            }
        }

        private bool ShouldSerializeDropDownBoxOptions()
        {
            return (this.DropDownBoxStyles != this.GetDefaultDropDownBoxSyles());
        }

        private void ResetDropDownBoxOptions()
        {
            this.DropDownBoxStyles = this.GetDefaultDropDownBoxSyles();
        }

        /// <summary>
        /// Without CreateClientLabel, any existing label is disposed and the field cleared, so
        /// OnPaint draws text, prompt and focus itself again; both branches repaint.
        /// </summary>
        private void XShowDropDownBoxStyles()
        {
            if (this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.CreateClientLabel))
            {
                this.EnsureClientLabel();
            }
            else
            {
                this.E2XControlRemoveAndDispose(this.lblClientLabel);
                this.lblClientLabel = null;
            }
            this.Invalidate();
        }

        #endregion " :: DropDownBoxOpts "

        #endregion Virtuals "

        #region " Code "

        #region " Constructors "

        /// <summary>
        /// Order matters: InitializeComponent sets size, colors and padding, then assigning the
        /// default flags runs the label logic. Outside CALNETECRunMode.Active the arrow image is
        /// never loaded and stays null.
        /// </summary>
        public PELMETRADropDownBoxBase()
        {
            InitializeComponent();
            this.DropDownBoxStyles = this.GetDefaultDropDownBoxSyles();
            this.DoubleBuffered = true;
            // Makes the control able to take focus, so the focus rectangle, border highlight and
            // key hooks can apply.
            SetStyle(ControlStyles.Selectable, true);
            if (CALNETECRunMode.Active)
            {
                this._dropDownImage = this.OnGetDropDownImage();
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // PELMETRADropDownBoxBase
            //
            this.BackColor = Color.White;
            this.BorderColor = Color.DimGray;
            this.Name = "PELMETRADropDownBoxBase";
            this.Padding = new Padding(1);
            this.Size = new Size(150, 19);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion " Constructors "

        #region " Overrides :: DropDownForms "

        /// <summary>
        /// Returning no form makes PELMETRAShowDropDown return false on this class; subclasses
        /// override it to supply a popup.
        /// </summary>
        protected override PELMETRADropDownBoxPopupFormBase OnPELMETRADropDownCreateForm()
        {
            return null;
        }

        #endregion " Overrides :: DropDownForms "

        #region " Overrides :: Events "

        /// <summary>
        /// In run mode, a set CreateClientLabel flag guarantees the label here; if the flag setter
        /// already made it, EnsureClientLabel does nothing.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CALNETECRunMode.Active && this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.CreateClientLabel))
            {
                this.EnsureClientLabel();
            }
        }

        #region " :: Sizes "

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.OnClientRectangleChanged();
        }

        protected override void OnPaddingChanged(EventArgs e)
        {
            base.OnPaddingChanged(e);
            this.OnClientRectangleChanged();
        }

        #endregion " :: Sizes "

        #region " :: Keys "

        /// <summary>
        /// Marks Up and Down as input keys so they reach OnKeyDown and OnKeyUp rather than being
        /// taken for focus navigation.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (e.KeyData == Keys.Down || e.KeyData == Keys.Up)
            {
                e.IsInputKey = true;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // The base call comes first, so KeyDown handlers run before the virtual hook; OnKeyUp
            // below follows the same order.
            this.OnHandleKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            this.OnHandleKeyUp(e);
        }

        #endregion " :: Keys "

        #region " :: Mice "

        /// <summary>
        /// Repaints on every move so the hover highlight follows the pointer between the client
        /// area and the drop-down portion.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        /// <summary>
        /// A left click opens the popup only where IsMouseOver holds: the drop-down portion, or the
        /// whole control when full-bounds highlight is set.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                if (this.IsMouseOver())
                {
                    this.PELMETRAShowDropDown();
                }
            }
        }

        #endregion " :: Mice "

        #region " :: Painting "

        protected override void OnDrawBackground(PaintEventArgs e)
        {
            base.OnDrawBackground(e);
        }

        /// <summary>
        /// Paint order: the portion highlight first, then the arrow image on top of it, then the
        /// borders. Afterwards the label's background is synced to the active or normal back color
        /// so it matches the control.
        /// </summary>
        protected override void OnDrawBorders(PaintEventArgs e)
        {
            this.OnDrawDropDownPortion(e);           
            this.OnDrawDropDownImage(e);            
            this.OnDrawClientBorders(e);            
           
            if (this.lblClientLabel != null)
            {
                if (this.IsActive)
                {
                    this.lblClientLabel.BackColor = BackColorEffective;
                }
                else
                {
                    this.lblClientLabel.BackColor = this.BackColor;
                }
            }

        }

        /// <summary>
        /// Highlights only a visible portion, and only while it is hovered or the popup is open.
        /// The bordered style fills it with BackColorEffective and outlines it with
        /// BorderColorHighlight; otherwise a single rectangle call uses BackColorEffective.
        /// </summary>
        protected virtual void OnDrawDropDownPortion(PaintEventArgs e)
        {
            if (OnDropDownPortionVisible())
            {
                if ((this.IsMouseOver() || this.IsDropDownOpen()))
                {
                    if (this.OnDropDownPortionBordered())
                    {
                        PELMETRAGraphics.FillRectangle(e.Graphics, this.BackColorEffective, this.BorderColorHighlight, this.DropDownPortionRectangle);
                    }
                    else
                    {
                        PELMETRAGraphics.DrawRectangle(e.Graphics, this.BackColorEffective, this.DropDownPortionRectangle);
                    }
                }
            }
        }

        protected virtual void OnDrawDropDownImage(PaintEventArgs e)
        {
            if (OnDropDownPortionVisible() && this.DropDownImage != null)
            {
                PELMETRAGraphics.DrawImageUnscaledCentered(e.Graphics, this.DropDownImage, this.DropDownPortionRectangle);
            }
        }

        /// <summary>
        /// Uses BorderColorHighlight while hovered, open or focused, and BorderColor otherwise;
        /// both are drawn over the full ClientRectangle inside BorderMargin.
        /// </summary>
        protected virtual void OnDrawClientBorders(PaintEventArgs e)
        {
            if (this.IsMouseOver() || this.IsDropDownOpen() || this.HasFocus())
            {
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, this.Borders, this.BorderColorHighlight, this.BorderMargin);

            }
            else
            {
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, this.Borders, this.BorderColor, this.BorderMargin);
            }
        }

        protected virtual void OnDrawText(PaintEventArgs e)
        {
            // Whitespace-only Text counts as empty and is not drawn, leaving the area to
            // OnDrawPromptText.
            if (this.Text.Trim() != "")
            {
                TextRenderer.DrawText(e.Graphics, this.Text, this.Font, this.ClientPortionRectangle, this.ForeColorEffective, TextFormatFlags.TextBoxControl);
            }
        }

        protected virtual void OnDrawPromptText(PaintEventArgs e)
        {
            if (this.Text.Trim() == "" && this.PromptText != "")
            {
                TextRenderer.DrawText(e.Graphics, this.PromptText, this.Font, this.ClientPortionRectangle, this.PromptTextColor, TextFormatFlags.TextBoxControl);
            }
        }

        /// <summary>
        /// Tests ContainsFocus, so focus held by a child such as the label also shows the
        /// rectangle.
        /// </summary>
        protected virtual void OnDrawFocusRectangle(PaintEventArgs e)
        {
            if (this.ContainsFocus)
            {
                PELMETRAGraphics.DrawRectangle(e.Graphics, Color.Black, this.FocusPortionRectangle, System.Drawing.Drawing2D.DashStyle.Dot);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A client label covers the client portion, so while it exists the text, prompt and
            // focus rectangle are all skipped. Otherwise each is drawn only when its flag is set.
            if (this.lblClientLabel == null)
            {
                if (this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.RenderTextInOnPaint))
                {
                    this.OnDrawText(e);
                }
                if (this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.RenderPromptTextInOnPaint))
                {
                    this.OnDrawPromptText(e);
                }
                if (this.DropDownBoxStyles.HasFlag(PELMETRADropDownBoxDrawStyles.RenderFocusRectangle))
                {
                    this.OnDrawFocusRectangle(e);
                }
            }
        }

        #endregion " :: Painting "

        #endregion Overrides "

        #endregion " Code "
    }
}
