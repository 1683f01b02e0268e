/*
 * Header strip of a group panel: a caption label that can carry a hatch, collapse and close
 * labels, and any labels added at run time, all docked inside a bordered control. Most settings
 * come from the parent PELMETRAGroupControlBase, which decides label visibility, docking, images,
 * rotation and sizes, so the header is expected to sit inside one. When the parent's dock or
 * collapsed state changes, PELMETRAApplyDockStyleAndChangeRotation picks new images and re-docks
 * the header and its labels. PELMETRAParentHeaderLayoutChanged re-applies visibility and images
 * after a layout change. Colors come from a tool window style or a layout set, and the hatch is
 * drawn either on the caption or in the free background, depending on CaptionUseDockStyleFilled.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.UIEditors;
using System.Drawing.Drawing2D;

namespace CALNETEC.Windows.Forms.GroupControls
{
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "PELMETRAGroupControlHeaderControl.PELMETRAGroupDefinition")]
    public class PELMETRAGroupControlHeaderControl : PELMETRABorderedControl, IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// Names of the three built-in labels; OnGetHeaderLabelImage switches on these names, so
        /// they must match the Name values set in InitializeComponent.
        /// </summary>
        public const string NAME_CAPTION = "lblCaption";
        public const string NAME_CLOSE = "lblClose";
        public const string NAME_COLLAPSE = "lblCollapse";

        /// <summary>
        /// Black and any style not listed give black text and hatch with a silver border, while
        /// White makes all three white. The chosen border color and the style are then pushed to
        /// each PELMETRALabel that E2XGetControlsArray returns, so the caption, buttons and added
        /// labels match the header.
        /// </summary>
        internal void ApplyColorsFromParentToolWindow(Color yBackColor, E2KGUILayoutImageColorStyle yBaseColorStyle)
        {
            this.BackColor = yBackColor;
            switch (yBaseColorStyle)
            {
                case E2KGUILayoutImageColorStyle.Black:
                default:
                    ForeColor = Color.Black;
                    BorderColor = Color.Silver;
                    HatchColor = Color.Black;
                    break;
                case E2KGUILayoutImageColorStyle.White:
                    ForeColor = Color.White;
                    BorderColor = Color.White;
                    HatchColor = Color.White;
                    break;
            }
            foreach (PELMETRALabel xLabel in this.E2XGetControlsArray<PELMETRALabel>())
            {
                xLabel.BorderColor = BorderColor;
                xLabel.PELMETRAApplyImageColorStyle(yBaseColorStyle);
            }
        }
        #region Constructors/Dispose
        private bool LabelCollapsePossible()
        {
            return true;
        }

        private bool LabelClosePossible()
        {
            return true;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeLabelCollapse
        {
            get { return lblCollapse; }
        }

        /// <summary>
        /// Null whenever Parent is not a PELMETRAGroupControlBase; several members below read it
        /// without a check and so need the header to be placed in such a panel.
        /// </summary>
        private PELMETRAGroupControlBase ParentPanel
        {
            get { return (Parent as PELMETRAGroupControlBase); }
        }

        /// <summary>
        /// Only valid while the header sits in a PELMETRAGroupControlBase, because the definition
        /// is owned by that panel and not by the header.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAGroupControlDefinition PELMETRAGroupDefinition
        {
            get { return ParentPanel.PELMETRAGroupDefinition; }
        }

        protected override Size DefaultSize
        {
            get { return new Size(250, 21); }
        }

        /// <summary>
        /// Height in pixels of the hatch band painted by OnPaintBackground; with a 21-pixel header
        /// and 6, the band starts at y = 1 + (21 - 6) / 2 = 8.
        /// </summary>
        protected virtual int GetDefaultHatchHeight()
        {
            return 6;
        }

        protected virtual bool GetDefaultCaptionDockFilled()
        {
            return true;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeLabelCaption
        {
            get
            {
                return this.lblCaption;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel NativeLabelClose
        {
            get { return this.lblClose; }
        }

        /// <summary>
        /// False docks the caption Left at its own width, and the header paints the hatch into the
        /// space to its right; true docks it Fill, and the caption label draws the hatch itself.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CaptionUseDockStyleFilled
        {
            get { return this._captionUseDockStyleFilled; }
            set
            {
                this._captionUseDockStyleFilled = value;
                this.lblCaption.Dock = _captionUseDockStyleFilled ? DockStyle.Fill : DockStyle.Left;
                this.lblCaption.AutoWidthRespectImage = _captionUseDockStyleFilled;
                // Reassigning HatchTexture to itself re-routes the stored texture: the caption
                // receives it only in Fill mode and gets None otherwise.
                this.HatchTexture = HatchTexture;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CaptionMouseHighlighting
        {
            get { return this.lblCaption.EnableMouseHighLighting; }
            set { this.lblCaption.EnableMouseHighLighting = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAHatchTextureStyle HatchTexture
        {
            get { return this._hatchTexture; }
            set {
                this._hatchTexture = value;
                // The stored value is kept even while the caption is given None, so switching
                // CaptionUseDockStyleFilled later can restore it.
                this.lblCaption.HatchTexture = (_captionUseDockStyleFilled ? value : PELMETRAHatchTextureStyle.None);
                this.Invalidate();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HatchColor
        {
            get { return this._hatchColor; }
            // Color.Empty makes OnPaintBackground fall back to ForeColor for the background hatch.
            set { this._hatchColor = value;
                this.lblCaption.HatchColor = value;
                this.Invalidate();
            }
        }

        public void PELMETRAParentHeaderLayoutChanged()
        {
            // When InvokeOnlyIfRequired returns true, the work has been handed to the re-invoked
            // call, so this call stops here.
            if (this.InvokeOnlyIfRequired(() => PELMETRAParentHeaderLayoutChanged())) return;
            OnPELMETRAParentHeaderLayoutChanged();
            // ParentPanel is dereferenced without a null check here, so this must only be called
            // while the header sits inside a PELMETRAGroupControlBase.
            OnGetAllHeaderLabelImages(this.ParentPanel.Dock, this.ParentPanel.State);
        }

        /// <summary>
        /// Visibility and docking of the close and collapse labels follow the parent's settings;
        /// without a parent group panel nothing changes.
        /// </summary>
        protected virtual void OnPELMETRAParentHeaderLayoutChanged()
        {
            if (ParentPanel != null)
            {
                ParentPanel.PELMETRARefreshCaptionAndImageByGroupDefinition(null);
                if (lblClose != null)
                {
                    lblClose.Visible = ParentPanel.LabelCloseVisible;
                    lblClose.Dock = ParentPanel.GetLabelCloseDockEffective();
                }
                if (lblCollapse != null)
                {
                    lblCollapse.Visible = ParentPanel.LabelCollapseVisible;
                    lblCollapse.Dock = ParentPanel.GetLabelCollapseDockEffective();
                }

                // WinForms docks children from the back of the z-order to the front, so bringing
                // the caption to the front makes it dock last and take whatever width the
                // side-docked labels leave.
                this.lblCaption.BringToFront();
            }
        }

        public void PELMETRAApplyDockStyleAndChangeRotation(DockStyle yNewParentDockStyle, PELMETRACollapsibleState yPanelState)
        {
            try
            {
                // Layout is suspended around the override so the header, caption and buttons are
                // re-docked and resized in one pass; ResumeLayout(true) in finally runs that
                // pending layout even if the override throws.
                this.SuspendLayout();
                OnPELMETRAApplyDockStyleAndChangeRotation(yNewParentDockStyle, yPanelState);
            }
            finally
            {
                this.ResumeLayout(true);
            }
        }

        public PELMETRALabel PELMETRAAddLabel(PELMETRALabel yLabel, DockStyle yDefaultDock = DockStyle.Right, PELMETRAControlZOrder yZOrder = PELMETRAControlZOrder.BringToFront)
        {
            try
            {
                this.SuspendLayout();
                // None keeps the caller's default dock (Right unless given); Right, Left and
                // Stretch map to Right, Left and Fill; any other alignment leaves the label's own
                // Dock as it is.
                if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.None)
                    // Backward compatibleness
                    yLabel.Dock = yDefaultDock;
                else if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Right)
                    yLabel.Dock = DockStyle.Right;
                else if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Left)
                    yLabel.Dock = DockStyle.Left;
                else if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Stretch)
                    yLabel.Dock = DockStyle.Fill;
                // Adding the label raises OnControlAdded, which records its name; the image and
                // text are set only after the label is in Controls, with middle-left alignment.
                // The same instance is returned.
                this.E2XControlAddDocked(yLabel, yLabel.Dock, yZOrder: yZOrder);
                yLabel.PELMETRASetImageAndText(yLabel.ImageKeyName, yLabel.Text, ContentAlignment.MiddleLeft);
            }
            finally
            {
                this.ResumeLayout();
            }
            return yLabel;
        }

        /// <summary>
        /// Builds a non-autosizing label whose width follows its image and passes it to the other
        /// overload, so alignment None always docks Right and the label is always brought to the
        /// front.
        /// </summary>
        public PELMETRALabel PELMETRAAddLabel(string yName, string yText, string yImageKeyName, string yToolTipText, string yToolTipHeader, PELMETRALabelStripAlignment yAlign, PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText)
        {
            PELMETRALabel xLabel = new PELMETRALabel() {
                AutoSize = false,
                Name = yName,
                Text = yText,
                ImageKeyName = yImageKeyName,
                JITToolTipText = yToolTipText,
                JITToolTipHeader = yToolTipHeader,
                AutoWidthRespectImage = true,
                LabelStripAlignment = yAlign,
                LabelStripDisplayStyle = yDisplay
            };
            return PELMETRAAddLabel(xLabel);
        }

        /// <summary>
        /// Looks up a direct child by its Controls key; the result is null when no child has that
        /// name or when the child is not a PELMETRALabel. Built-in names such as NAME_CLOSE work as
        /// well.
        /// </summary>
        public PELMETRALabel this[string yLabelName]
        {
            get
            {
                return base.Controls[yLabelName] as PELMETRALabel;
            }
        }

        /// <summary>
        /// Names of the named PELMETRALabel children other than the caption, kept in step with
        /// Controls by OnControlAdded and OnControlRemoved. It includes lblClose and lblCollapse,
        /// because the field exists before InitializeComponent adds them. Unnamed labels are never
        /// recorded.
        /// </summary>
        private PELMETRADistinctList<string> _additionalLabelNames = new PELMETRADistinctList<string>();

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // The caption is matched by reference; InitializeComponent assigns lblCaption before
            // adding it, so the check already holds during construction.
            if (e.Control == this.lblCaption)
                return;

            PELMETRALabel xLabel = e.Control as PELMETRALabel;
            if (xLabel != null && xLabel.Name != "")
                _additionalLabelNames.Add(xLabel.Name);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (e.Control == this.lblCaption)
                return;

            PELMETRALabel xLabel = e.Control as PELMETRALabel;
            if (xLabel != null && xLabel.Name != "")
                _additionalLabelNames.Remove(xLabel.Name);
        }
        #endregion
        public PELMETRAGroupControlHeaderControl() : base()
        {
            // The height is set before InitializeComponent, which later sets Size to 500x21, so
            // only the width changes afterwards.
            this.Height = this.DefaultSize.Height;
            this.InitializeComponent();
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.lblClose.UseImageColorStyle = true;
                this.lblCollapse.UseImageColorStyle = true;
            }
        }

        /// <summary>
        /// These defaults mirror InitializeComponent: caption docked Fill, no hatch, and an empty
        /// hatch color that falls back to ForeColor.
        /// </summary>
        private bool _captionUseDockStyleFilled = true;
        private PELMETRAHatchTextureStyle _hatchTexture = PELMETRAHatchTextureStyle.None;
        private Color _hatchColor = Color.Empty;

        #region internal Controls
        /// <summary>
        /// Created in InitializeComponent; PELMETRAAddLabel can add more labels beside them.
        /// </summary>
        protected PELMETRALabelWithHatch lblCaption;
        protected PELMETRALabel lblClose;
        protected PELMETRALabel lblCollapse;
        #endregion internal Controls

        /// <summary>
        /// The add order sets the docking. lblClose, added last, docks first at the far right (479
        /// to 500 in a 500-wide header), lblCollapse sits left of it (458 to 479), and lblCaption,
        /// added first and so frontmost, fills 0 to 458. The Dummy image keys and placeholder texts
        /// are replaced once OnGetAllHeaderLabelImages clears the texts and sets real images.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblCollapse = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabelWithHatch();
            this.SuspendLayout();
            //
            // lblClose
            //
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageKeyName = "Dummy";
            this.lblClose.Location = new System.Drawing.Point(479, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(21, 21);
            this.lblClose.TabIndex = 3;
            this.lblClose.Text = "x";
            this.lblClose.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblCollapse
            //
            this.lblCollapse.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblCollapse.EnableMouseHighLighting = true;
            this.lblCollapse.ImageKeyName = "Dummy";
            this.lblCollapse.Location = new System.Drawing.Point(458, 0);
            this.lblCollapse.Name = "lblCollapse";
            this.lblCollapse.Size = new System.Drawing.Size(21, 21);
            this.lblCollapse.TabIndex = 4;
            this.lblCollapse.Text = "<";
            this.lblCollapse.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // lblCaption
            //
            this.lblCaption.AutoWidthRespectImage = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.ImageKeyName = "Dummy";
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(458, 21);
            this.lblCaption.TabIndex = 2;
            this.lblCaption.Text = "<PELMETRACollapsiblePanelHeader>";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // PELMETRAGroupControlHeaderControl
            //
            this.Controls.Add(this.lblCaption);
            this.Controls.Add(this.lblCollapse);
            this.Controls.Add(this.lblClose);
            this.Name = "PELMETRAGroupControlHeaderControl";
            this.Size = new System.Drawing.Size(500, 21);
            this.ResumeLayout(false);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Repaints on every resize, because the width of the background hatch band depends on
            // the header width.
            base.OnSizeChanged(e);
            this.Invalidate();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // The header paints the hatch itself only when the caption is not Fill-docked and a
            // texture is set; in Fill mode the caption label draws it instead.
            if ((!this._captionUseDockStyleFilled) && (this._hatchTexture != PELMETRAHatchTextureStyle.None))
            {
                Color xFillColor = (this.HatchColor == Color.Empty ? this.ForeColor : this.HatchColor);
                // The texture enum value is cast directly to HatchStyle, so any value other than
                // None is used as that HatchStyle member.
                using (Brush xBrush = new HatchBrush((HatchStyle)this._hatchTexture, xFillColor, this.BackColor))
                {
                    int xHeight = this.GetDefaultHatchHeight();
                    // The widths of all visible labels, caption included, are subtracted. Example:
                    // a 250-wide header with no padding, a caption of 100 docked left at 0, and
                    // buttons of 21 each gives 250 - 142 = 108; the band is drawn 104 wide from x
                    // = 100 after the 4-pixel trim.
                    int xWidthIcons = GetLabelsWidth(false);
                    int xWidth = this.Width - xWidthIcons - this.Padding.Horizontal;
                    int xX = lblCaption.Right;
                    // Clearing to BackColor wipes what base.OnPaintBackground drew before the band
                    // is filled.
                    e.Graphics.Clear(BackColor);
                    e.Graphics.FillRectangle(xBrush, new Rectangle(xX, 1 + (this.Height - xHeight) / 2, (xWidth-4), xHeight));
                }
            }
        }
        /// <summary>
        /// Returns a snapshot array of the labels from E2XGetControlsArray, dropping lblCaption
        /// only when yExcludeCaption is true; because it is a copy, callers may change Controls
        /// while iterating it.
        /// </summary>
        protected IEnumerable<PELMETRALabel> GetLabels(bool yExcludeCaption)
        {
            List<PELMETRALabel> xList = new List<PELMETRALabel>();
            foreach (PELMETRALabel xLabel in this.E2XGetControlsArray<PELMETRALabel>())
            {
                if (!(xLabel == lblCaption & yExcludeCaption))
                    xList.Add(xLabel);
            }
            return xList.ToArray();
        }

        /// <summary>
        /// Only visible labels count, so a hidden close or collapse label adds nothing.
        /// </summary>
        protected int GetLabelsWidth(bool yExcludeCaption)
        {
            int xWidth = 0;
            foreach (PELMETRALabel xLabel in GetLabels(yExcludeCaption))
            {
                if (xLabel.Visible)
                    xWidth += xLabel.Width;
            }
            return xWidth;
        }

        /// <summary>
        /// Adds the widths of visible controls in the order E2XGetControlsSortedByX returns them
        /// and stops at the caption; if the caption is never reached, every visible control counts.
        /// Example: a visible 21-pixel collapse label ahead of the caption gives 21.
        /// </summary>
        protected int GetWidthUntilCaption()
        {
            int xWidth = 0;
            foreach (Control xLabel in this.E2XGetControlsSortedByX())
            {
                if (xLabel == lblCaption)
                    break;
                if (xLabel.Visible)
                    xWidth += xLabel.Width;
            }
            return xWidth;
        }

        #region virtual OnGetHeaderLabelImage
        /// <summary>
        /// The parent panel's choice comes first; an empty answer, or no parent, falls back to
        /// yDefaultImageKeyPath. For the collapse label, Left, Right, Up and Down then replace that
        /// default with the matching dock image, while None keeps it. Other label names keep the
        /// default unchanged.
        /// </summary>
        protected internal virtual string OnGetHeaderLabelImage(string yLabelName, string yDefaultImageKeyPath, PELMETRADirectionStyle yDirection = PELMETRADirectionStyle.None)
        {
            string xImageKeyPath = "";
            if (this.ParentPanel != null)
            {
                xImageKeyPath = this.ParentPanel.OnGetHeaderLabelImage(yLabelName, yDirection);
            }
            if (xImageKeyPath == "")
            {
                xImageKeyPath = yDefaultImageKeyPath;
                switch (yLabelName)
                {
                    case NAME_COLLAPSE:
                        switch (yDirection)
                        {
                            case PELMETRADirectionStyle.Left: xImageKeyPath = Images.PELMETRAImageNames.DOCKING.DockLeft; break;
                            case PELMETRADirectionStyle.Right: xImageKeyPath = Images.PELMETRAImageNames.DOCKING.DockRight; break;
                            case PELMETRADirectionStyle.Up: xImageKeyPath = Images.PELMETRAImageNames.DOCKING.DockTop; break;
                            case PELMETRADirectionStyle.Down: xImageKeyPath = Images.PELMETRAImageNames.DOCKING.DockBottom; break;
                        }
                        // For vertical panels with Treeview icons, Up or Down selects the node
                        // image matching the collapsed state instead of an arrow. ParentPanel is
                        // read here without a check, so this fallback needs a parent group panel.
                        if (ParentPanel.CollapseDirection == Collapsibles.PELMETRACollapseDirection.Vertical && ParentPanel.CollapseIconStyle == Collapsibles.PELMETRACollapsibleIconStyle.Treeview)
                            if (yDirection == PELMETRADirectionStyle.Up || yDirection == PELMETRADirectionStyle.Down)
                                xImageKeyPath = (ParentPanel.IsCollapsed) ? Images.PELMETRAImageNames.LISTVIEW.NodeCollapsed : Images.PELMETRAImageNames.LISTVIEW.NodeExpanded;
                        break;
                }
            }
            return xImageKeyPath;
        }

        /// <summary>
        /// Non-collapsible panels leave the collapse label untouched, but the close label's image
        /// is refreshed in every case. The texts are cleared so the labels show only their images
        /// instead of the placeholders.
        /// </summary>
        protected virtual void OnGetAllHeaderLabelImages(DockStyle yParentDockStyle, PELMETRACollapsibleState yPanelState)
        {
            if (this.ParentPanel.IsCollapsible())
            {
                PELMETRADirectionStyle xDirection;
                // A collapsed panel takes its direction from E2XToOpposide and an expanded one
                // from E2XToDirectionStyle, each given the parent's dock and a Down or Up
                // argument; the result selects the collapse image in OnGetHeaderLabelImage.
                if (yPanelState == PELMETRACollapsibleState.Collapsed)
                    xDirection = Collapsibles.PELMETRACollapsibleHelpers.E2XToOpposide(yParentDockStyle, PELMETRADirectionStyle.Down);
                else
                    xDirection = Collapsibles.PELMETRACollapsibleHelpers.E2XToDirectionStyle(yParentDockStyle, PELMETRADirectionStyle.Up);

                string xImageStored = this.OnGetHeaderLabelImage(NAME_COLLAPSE, Images.PELMETRAImageNames.DOCKING.DockLeft, xDirection);
                this.lblCollapse.Text = "";
                this.lblCollapse.PELMETRASetImage(xImageStored);
            }

            string xImageStoredClose = this.OnGetHeaderLabelImage(NAME_CLOSE, Images.PELMETRAImageNames.DOCKING.DockClose, PELMETRADirectionStyle.None);
            this.lblClose.Text = "";
            this.lblClose.PELMETRASetImage(xImageStoredClose);
        }
        #endregion virtual OnGetHeaderLabelImage

        #region virtual OnApplyDockStyleAndChangeRotation
        protected virtual void OnPELMETRAApplyDockStyleAndChangeRotation(DockStyle yNewParentDockStyle, PELMETRACollapsibleState yPanelState)
        {
            // Caption rotation for the top-docked layouts follows CaptionUseDockStyleFilled: Fill
            // or Left.
            DockStyle xCaptionDock = (this.CaptionUseDockStyleFilled ? DockStyle.Fill : DockStyle.Left);
            // Images are set before any docking or sizing, in every branch below.
            this.OnGetAllHeaderLabelImages(yNewParentDockStyle, yPanelState);
            switch (yNewParentDockStyle)
            {
                case DockStyle.Left:
                case DockStyle.Right:
                    if (ParentPanel.UseHeaderRotation)
                    {
                        // A collapsed side panel with rotation turns the header into a vertical
                        // bar on the same side: the caption is rotated, both buttons stack at the
                        // top, and the length is the sum of visible label widths plus 10. Example:
                        // caption 100, collapse 21 and close hidden give a height of 131; the
                        // width comes from the parent's DockDimensions.
                        if (yPanelState == PELMETRACollapsibleState.Collapsed)
                        {
                            this.Dock = yNewParentDockStyle;
                            this.lblCaption.ChangeRotationByParentDockStyle(yNewParentDockStyle);
                            this.lblCollapse.Dock = DockStyle.Top;
                            this.lblClose.Dock = DockStyle.Top;
                            this.Height = this.GetLabelsWidth(false) + 10;
                            this.Width = ParentPanel.DockDimensions.Width;
                        }
                        else
                        {
                            // When expanded, the header returns to the top, takes its button
                            // docking from the parent, and uses the DockDimensions height.
                            this.Dock = DockStyle.Top;
                            this.lblCaption.ChangeRotationByParentDockStyle(xCaptionDock);
                            this.lblCollapse.Dock = ParentPanel.GetLabelCollapseDockEffective();
                            this.lblClose.Dock = ParentPanel.GetLabelCloseDockEffective();
                            this.Height = ParentPanel.DockDimensions.Height;
                        }
                    }
                    else
                    {
                        // Without rotation the header stays on top, and a collapsible panel shows
                        // it only while the panel is expanded.
                        this.Dock = DockStyle.Top;
                        this.lblCollapse.Dock = ParentPanel.GetLabelCollapseDockEffective();
                        this.lblClose.Dock = ParentPanel.GetLabelCloseDockEffective();
                        if (ParentPanel.IsCollapsible())
                        {
                            // LookFeel -> Nur bei kollabierbaren Panels
                            ParentPanel.HeaderVisible = ParentPanel.IsExpanded;
                        }
                    }
                    break;
                // Top, Bottom, Fill and None all give a top header sized by the parent's
                // HeaderSize height.
                default:
                    this.Dock = DockStyle.Top;
                    this.lblCaption.ChangeRotationByParentDockStyle(xCaptionDock);
                    this.lblCollapse.Dock = ParentPanel.GetLabelCollapseDockEffective();
                    this.lblClose.Dock = ParentPanel.GetLabelCloseDockEffective();
                    this.Height = ParentPanel.HeaderSize.Height;
                    break;
            }
        }
        #endregion virtual OnApplyDockStyleAndChangeRotation

        #region IE2KGUILayoutSetAwareControl Member
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// Marshals the call onto the control's thread with Invoke; apart from that, the base
        /// version does nothing.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(this.OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
                return;
            }
        }

        /// <summary>
        /// The panel's colors come first, then the caption's colors and hatch, whose setters route
        /// the texture and repaint. The caption is then refreshed so the new image color style
        /// shows. Finally the other labels get cs.Labels, with the caption excluded so it keeps
        /// cs.LabelCaption.
        /// </summary>
        public virtual void OnApplyLayoutSet(PELMETRAGroupHeaderLayoutSet cs)
        {
            PELMETRAApplyColorSet(cs.Panel);
            this.lblCaption.PELMETRAApplyColorSet(cs.LabelCaption, cs.ImageColorStyle);

            this.HatchTexture = cs.HatchTexture;
            this.HatchColor = cs.HatchColor;
            this.lblCaption.PELMETRARefreshImageAndText();
            foreach (PELMETRALabel xLabel in this.GetLabels(true))
            {
                xLabel.PELMETRAApplyColorSet(cs.Labels, cs.ImageColorStyle);
            }

        }
        #endregion
    }
}
