/*
 * Draws the header strip of a tool window: a caption label docked left, close and top-most labels
 * docked right, optional extra labels, and a hatched bar filling the gap between them. Pressing
 * the left button on the header or caption and dragging moves the hosting PELMETRAFormToolWindow
 * while its window state is Normal. Extra labels added with a name are tracked in
 * _additionalLabelNames, which feeds both the hatch width in OnPaintBackground and the recolouring
 * in OnApplyLayoutSet; OnControlRemoved keeps that list in step. The visibility flags are held in
 * fields and pushed onto the labels again when the handle is created.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    public class PELMETRAToolWindowHeaderControl : PELMETRABorderedControl
    {
        /// <summary>
        /// Applies the panel, caption and button colour sets, then re-renders the caption; extra
        /// labels are looked up by tracked name, and a name with no matching child label is
        /// skipped.
        /// </summary>
        internal virtual void OnApplyLayoutSet(PELMETRAGroupHeaderLayoutSet cs)
        {
            PELMETRAApplyColorSet(cs.Panel);
            lblCaption.PELMETRAApplyColorSet(cs.LabelCaption, cs.ImageColorStyle);
            LabelClose.PELMETRAApplyColorSet(cs.Labels, cs.ImageColorStyle);
            LabelTopMost.PELMETRAApplyColorSet(cs.Labels, cs.ImageColorStyle);
            this.HatchColor = cs.HatchColor;
            lblCaption.PELMETRARefreshImageAndText();
            foreach (string lblN in _additionalLabelNames)
            {
                PELMETRALabel lbl = this[lblN];
                if (lbl != null)
                {
                    lbl.PELMETRAApplyColorSet(cs.Labels, cs.ImageColorStyle);
                }
            }
        }

        /// <summary>
        /// Sets colours from the hosting tool window rather than from a layout set; only White
        /// gives a white scheme.
        /// </summary>
        internal void ApplyColorsFromParentToolWindow(Color yBackColor, E2KGUILayoutImageColorStyle yBaseColorStyle)
        {
            this.BackColor = yBackColor;

            // Any style other than White, including Black, gets black text and hatch with a silver
            // border.
            switch (yBaseColorStyle)
            {
                case E2KGUILayoutImageColorStyle.Black:
                default:
                    this.ForeColor = Color.Black;
                    this.BorderColor = Color.Silver;
                    this.HatchColor = Color.Black;
                    break;

                case E2KGUILayoutImageColorStyle.White:
                    this.ForeColor = Color.White;
                    this.BorderColor = Color.White;
                    this.HatchColor = Color.White;
                    break;
            }
            // Each label gets the new border color and image style, including labels added later
            // through PELMETRAAddLabel.
            foreach (PELMETRALabel lbl in this.E2XGetControlsArray<PELMETRALabel>())
            {
                lbl.BorderColor = this.BorderColor;
                lbl.PELMETRAApplyImageColorStyle(yBaseColorStyle);
            }
        }

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Datenstrukturen und Konstanten

        private PELMETRAStateLabelTopMost lblTopMost;
        private PELMETRALabel lblClose;
        private PELMETRALabel lblCaption;

        /// <summary>
        /// Press point relative to the control that got the press. The caption forwards its own
        /// args, and mouse capture keeps later moves on that control, so the difference taken in
        /// OnMouseMove stays consistent.
        /// </summary>
        private Point _headerMouseDownAt = Point.Empty;
        private PELMETRAHatchTextureStyle _hatchTexture = PELMETRAHatchTextureStyle.Standard;
        /// <summary>
        /// Empty means OnPaintBackground falls back to ForeColor for the hatch.
        /// </summary>
        private Color _hatchColor = Color.Empty;
        private bool _closeVisible = true;
        private bool _topMostVisible = true;
        /// <summary>
        /// Distinct names of labels added through PELMETRAAddLabel with a non-empty name; unnamed
        /// labels are not tracked.
        /// </summary>
        private PELMETRADistinctList<string> _additionalLabelNames = new PELMETRADistinctList<string>();        
        #endregion
        #region Public Methodes

        public void PELMETRARefreshCaptionAndImage()
        {
            lblCaption.PELMETRARefreshImageAndText();
        }
        public void PELMETRASetCaption(string yText)
        {
            lblCaption.PELMETRASetText(yText);
        }
        public void PELMETRASetCaptionAndImage(string yText, string yImageKeyName, ContentAlignment yAlignment = ContentAlignment.MiddleLeft)
        {
            lblCaption.PELMETRASetImageAndText(yImageKeyName, yText, yAlignment);
        }
        public void PELMETRASetCaptionAndImage(PELMETRAFormCaptionImageEventArgs e)
        {
            lblCaption.PELMETRASetImageAndText(e.ImageKeyName, e.Caption, System.Drawing.ContentAlignment.MiddleLeft);
        }
        #endregion
        #region Public Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Caption
        {
            get
            {
                return GetCaption();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected string GetCaption()
        {
            // Marshals to the UI thread through Invoke and returns the caption text with
            // surrounding whitespace trimmed.
            if (this.InvokeRequired)
            {
                return (string)this.Invoke(new StringGetterDelegate(GetCaption));
            }
            else
            {
                return lblCaption.Text.Trim();
            }
        }

        /// <summary>
        /// Bietet Zugriff auf das interne Label für den Text/Caption (für interne Zwecke)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel LabelCaption
        {
            get { return lblCaption; }
        }

        /// <summary>
        /// Bietet Zugriff auf das interne Label für den Close-Button (für interne Zwecke)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel LabelClose
        {
            get { return lblClose; }
        }

        /// <summary>
        /// Bietet Zugriff auf das interne Label für den Eine-Pin-Switch (für interne Zwecke)
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAStateLabelPinned LabelTopMost
        {
            get { return lblTopMost; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAHatchTextureStyle HatchTexture
        {
            get
            {
                return _hatchTexture;
            }
            set
            {
                // Invalidate makes the background, and so the hatch bar, repaint with the new
                // style.
                _hatchTexture = value;
                Invalidate();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HatchColor
        {
            get
            {
                return _hatchColor;
            }
            set
            {
                _hatchColor = value;
                Invalidate();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CloseVisible
        {
            get
            {
                return _closeVisible;
            }
            set
            {
                // The field is kept even while the label is missing, and OnHandleCreated applies
                // it again.
                _closeVisible = value;
                if (lblClose != null)
                {
                    lblClose.Visible = value;
                }
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TopMostVisible
        {
            get
            {
                return _topMostVisible;
            }
            set
            {
                // Same pattern as CloseVisible, but OnHandleCreated can turn the flag off for
                // good.
                _topMostVisible = value;
                if (lblTopMost != null)
                {
                    lblTopMost.Visible = value;
                }
            }
        }
        #endregion
        #region Private Properties

        /// <summary>
        /// Null while the control is not hosted in a PELMETRAFormToolWindow; dragging then does
        /// nothing.
        /// </summary>
        private PELMETRAFormToolWindow ParentToolWindowForm
        {
            get { return this.ParentForm as PELMETRAFormToolWindow; }
        }

        private void ParentFormMoveBy(Size yOffset)
        {
            // Without a PELMETRAFormToolWindow host the move is ignored; with one, its location
            // shifts by the offset, e.g. (100, 50) + (4, -2) gives (104, 48).
            if (ParentToolWindowForm != null)
            {
                ParentToolWindowForm.Location = ParentToolWindowForm.Location + yOffset;
            }
        }

        private FormWindowState ParentFormWindowState
        {
            get
            {
                // Without a parent form the state counts as Normal, so OnMouseMove still reaches
                // ParentFormMoveBy, which then does nothing.
                if (this.ParentForm != null)
                {
                    return this.ParentForm.WindowState;
                }
                else
                {
                    return FormWindowState.Normal;
                }
            }
        }
        #endregion
        #region Methodes

        public PELMETRALabel PELMETRAAddLabel(PELMETRALabel yLabel)
        {
            try
            {
                // Layout is suspended while the label is docked and added, and resumed in finally
                // even if a step throws.
                this.SuspendLayout();
                // Right, Left and Stretch map to dock styles; any other alignment leaves the
                // label's own Dock unchanged.
                if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Right)
                {
                    yLabel.Dock = DockStyle.Right;
                }
                else if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Left)
                {
                    yLabel.Dock = DockStyle.Left;
                }
                else if (yLabel.LabelStripAlignment == PELMETRALabelStripAlignment.Stretch)
                {
                    yLabel.Dock = DockStyle.Fill;
                }
                this.Controls.Add(yLabel);
                // BringToFront puts the label first in the z-order, so it is docked last and sits
                // inside the labels already docked on that side.
                yLabel.BringToFront();
                yLabel.PELMETRASetImageAndText(yLabel.ImageKeyName, yLabel.Text, yLabel.TextAlign);
                // Unnamed labels are still shown, but they are left out of the hatch width and of
                // OnApplyLayoutSet.
                if (yLabel.Name != "")
                {
                    _additionalLabelNames.Add(yLabel.Name);
                }
            }
            finally
            {
                this.ResumeLayout();
            }
            return yLabel;
        }
        public PELMETRALabel PELMETRAAddLabel(string yName, string yText, string yImageKeyName,
          string yToolTipText, PELMETRALabelStripAlignment yAlign,
          PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText)
        {
            // Builds a fixed-size label whose docking follows yAlign once PELMETRAAddLabel runs.
            PELMETRALabel result = new PELMETRALabel
            {
                AutoSize = false,
                Name = yName,
                Text = yText,
                ImageKeyName = yImageKeyName,
                JITToolTipText = yToolTipText,
                AutoWidthRespectImage = true,
                LabelStripAlignment = yAlign,
                LabelStripDisplayStyle = yDisplay,
            };
            return PELMETRAAddLabel(result);
        }
        /// <summary>
        /// Looks up a direct child by name; gives null when nothing is found or the child is not a
        /// PELMETRALabel.
        /// </summary>
        public PELMETRALabel this[string yLabelName]
        {
            get
            {
                return this.Controls[yLabelName] as PELMETRALabel;
            }
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);

            // Removing a named label drops its name, so painting and layout-set application stop
            // looking for it.
            PELMETRALabel lbl = e.Control as PELMETRALabel;
            if (lbl != null)
            {
                if (lbl.Name != "")
                {
                    _additionalLabelNames.Remove(lbl.Name);
                }
            }
        }
        /// <summary>
        /// Adds the widths of tracked labels that exist and are visible, e.g. two visible labels of
        /// 20 and 24 give 44.
        /// </summary>
        private int GetAdditionalLabelsWitdth()
        {
            int result = 0;
            foreach (string lblName in _additionalLabelNames)
            {
                var lbl = this[lblName];
                if (lbl != null)
                {
                    if (lbl.Visible)
                    {
                        result += lbl.Width;
                    }
                }
            }
            return result;
        }
        #endregion

        #region Designer created Part
        
        public PELMETRAToolWindowHeaderControl()
        {
            InitializeComponent();
            // Handlers are wired only at run time, so dragging is off in the designer.
            if (CALNETECRunMode.Active)
            {
                lblClose.UseImageColorStyle = false;
                lblTopMost.UseImageColorStyle = false;

                lblClose.Click += new EventHandler(lblClose_Click);

                lblCaption.MouseDown += new MouseEventHandler(lblCaption_MouseDown);
                lblCaption.MouseMove += new MouseEventHandler(lblCaption_MouseMove);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Reassigning the properties pushes the stored flags onto the labels now that they
            // exist.
            CloseVisible = CloseVisible;
            // The top-most label stays visible only when the control is hosted in a
            // PELMETRAFormToolWindow at handle creation; otherwise the flag itself is stored as
            // false.
            TopMostVisible = TopMostVisible && (this.ParentToolWindowForm != null);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // None skips the bar; other values are cast directly to HatchStyle by their numeric
            // value.
            if (this._hatchTexture != PELMETRAHatchTextureStyle.None)
            {
                Color hatchColor = (this.HatchColor == Color.Empty) ? this.ForeColor : this.HatchColor;
                // The brush is disposed at the end of the using block after each paint.
                using (Brush brush = new System.Drawing.Drawing2D.HatchBrush((System.Drawing.Drawing2D.HatchStyle)this._hatchTexture, hatchColor, this.BackColor))
                {
                    int lineMinHeight = 6;
                    int labelCaptionWidth = lblCaption.Width;
                    int lblCloseWidth = CloseVisible ? lblClose.Width : 0;
                    int lblTopMostWidth = TopMostVisible ? lblTopMost.Width : 0;
                    // Space left between the caption and the right-hand labels, e.g. Width 494,
                    // caption 132, close 20, top-most 20, no extra labels and no padding give 322.
                    int lineWidth =
                      (this.Width
                      - labelCaptionWidth
                      - lblCloseWidth
                      - lblTopMostWidth
                      - this.GetAdditionalLabelsWitdth()
                      - this.Padding.Horizontal);
                    // Clear fills the whole clipped area with BackColor before the bar is drawn.
                    e.Graphics.Clear(this.BackColor);
                    // The bar starts right after the caption and is 6 pixels high, centred
                    // vertically: for height 19, y = 1 + (19 - 6) / 2 = 7.
                    e.Graphics.FillRectangle(brush,
                      new System.Drawing.Rectangle(
                        this.Padding.Left + labelCaptionWidth,
                        1 + ((this.Height - lineMinHeight) / 2),
                        lineWidth,
                        lineMinHeight));
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Stored for OnMouseMove, which measures drag offsets against it.
            this._headerMouseDownAt = e.Location;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.ParentFormWindowState == FormWindowState.Normal)
            {// change location
                if (e.Button == MouseButtons.Left)
                {// moves parentForm away
                    // Moves the form by the pointer's offset from the press point, e.g. pressed at
                    // (10, 5) and now at (14, 3) moves it by (4, -2); as the form follows, the
                    // pointer stays near the press point.
                    this.ParentFormMoveBy(new Size(e.Location) - new Size(this._headerMouseDownAt));
                }
            }
        }
        /// <summary>
        /// Forwarding the caption's mouse events lets the user drag the window by its caption as
        /// well as by the bare header.
        /// </summary>
        private void lblCaption_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }
        private void lblCaption_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }
        private void lblClose_Click(object sender, EventArgs e)
        {
        }
        #endregion
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTopMost = new PELMETRAStateLabelTopMost();
            this.lblClose = new PELMETRALabel();
            this.lblCaption = new PELMETRALabel();
            this.SuspendLayout();
            // 
            // lblTopMost
            // 
            this.lblTopMost.BackColor = System.Drawing.Color.Transparent;
            this.lblTopMost.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTopMost.EnableMouseHighLighting = true;
            this.lblTopMost.Location = new System.Drawing.Point(454, 0);
            this.lblTopMost.MinimumSize = new System.Drawing.Size(16, 16);
            this.lblTopMost.Name = "lblTopMost";
            this.lblTopMost.PinColorOn = PELMETRAStateLabelPinColor.Orange;
            this.lblTopMost.Size = new System.Drawing.Size(20, 19);
            this.lblTopMost.TabIndex = 2;
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageKeyName = "FILE.Close";
            this.lblClose.ImageKeyNameMouseOver = "FILE.CloseBig";
            this.lblClose.Location = new System.Drawing.Point(474, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(20, 19);
            this.lblClose.TabIndex = 1;
            // 
            // lblCaption
            // 
            this.lblCaption.AutoWidthRespectImage = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(132, 19);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.Text = "PELMETRAToolWindow";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PELMETRAToolWindowHeaderFormControl
            // 
            this.Controls.Add(this.lblTopMost);
            this.Controls.Add(this.lblClose);
            this.Controls.Add(this.lblCaption);
            this.Name = "PELMETRAToolWindowHeaderFormControl";
            this.Size = new System.Drawing.Size(494, 19);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
