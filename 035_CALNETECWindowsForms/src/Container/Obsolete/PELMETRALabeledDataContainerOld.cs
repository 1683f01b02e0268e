/*
 * Gives a data container a plain label as its header, with no check behavior. Caption, caption
 * back color and left padding are copied into the label, and the label is kept at the back of the
 * z-order so that it docks first, at the top. When ShowSpacerLine is set, OnPaintBackground draws
 * a line left of the caption and one from past the caption text to the right edge, at half the
 * label height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms.Labels;


namespace CALNETEC.Windows.Forms.Container.Obsolete
{
    /// <summary>
    /// Adds only header and spacer-line drawing on top of the base data behavior.
    /// </summary>
    public class PELMETRALabeledDataContainerOld : PELMETRADataContainer
    {
        private System.ComponentModel.IContainer components;
        private PELMETRALabel lblHeader;
        private string _caption = "";
        private Color _captionBackColor = Color.Transparent;
        private int _captionLeft = 10;
        private int _captionRight = 8;
        private bool _showSpacerLine = false;

        private Color _spacerLineColor = Color.Gainsboro;

        [Browsable(false)]
        public PELMETRALabel Header { get { return lblHeader; } }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")] [Category("PELMETRADataControl")]
        public string Caption
        {
            get { return this._caption; }
            // Invalidate(true) repaints the background so the spacer line moves with the new
            // caption width.
            set { this._caption = value; this.lblHeader.Text = value; Invalidate(true); }

        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Transparent")]
        [Category("PELMETRADataControl")]
        public Color CaptionBackColor
        {
            // Copied to the label only; the container's own background is unchanged.
            set { this._captionBackColor = value; this.lblHeader.BackColor = value; }
            get { return this._captionBackColor; }

        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)] [Category("PELMETRADataControl")]
        public int CaptionLeft
        {
            get { return _captionLeft; }
            // The left padding both indents the caption and sets where the leading spacer line
            // ends.
            set { _captionLeft = value; this.lblHeader.Padding = new Padding(value, 0, 0, 0); Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(8)] [Category("PELMETRADataControl")]
        public int CaptionRight
        {
            get { return _captionRight; }
            set { _captionRight = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)] [Category("PELMETRADataControl")]
        public bool ShowSpacerLine
        {
            get { return _showSpacerLine; }
            // Repaints so OnPaintBackground adds or drops the lines.
            set { _showSpacerLine = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Gainsboro")]
        [Category("PELMETRADataControl")]
        public Color SpacerLineColor
        {
            set { _spacerLineColor = value; Invalidate(true); }
            get { return _spacerLineColor; }
        }

        /// <summary>
        /// Runs after the base constructor, so errorProvider already exists when
        /// InitializeComponent brackets it with BeginInit and EndInit.
        /// </summary>
        public PELMETRALabeledDataContainerOld()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a 20-pixel label docked to the top with its text centred vertically on the left.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblHeader = new PELMETRALabel();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHeader
            // 
            this.lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblHeader.Location = new System.Drawing.Point(0, 0);
            this.lblHeader.Name = "lblHeader";
            this.lblHeader.Size = new System.Drawing.Size(543, 20);
            this.lblHeader.TabIndex = 0;
            this.lblHeader.Text = "<Header>";
            this.lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PELMETRALabeledDataContainerOld
            // 
            this.Controls.Add(this.lblHeader);
            this.Size = new System.Drawing.Size(543, 182);
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Draws after the base background. Example: Padding.Left 10, label height 20 and text
        /// width 40 give a short line from x 2 to 6 and a long line from 10+20+40+8=78 to the label
        /// width, both at y 10.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            if (!_showSpacerLine)
                return;
            if (lblHeader.Padding.Left > 2)
                PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(2, lblHeader.Height / 2), new Point(lblHeader.Padding.Left * 2 / 3, lblHeader.Height / 2));
            Size zSize = TextRenderer.MeasureText(lblHeader.Text, lblHeader.Font);
            int iLeft = lblHeader.Padding.Left + 20 + zSize.Width + 8;
            PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(iLeft, lblHeader.Height / 2), new Point(lblHeader.Width, lblHeader.Height / 2));
        }

        /// <summary>
        /// Re-sends the label to the back after each added or removed control, so it keeps the
        /// topmost docking slot.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (lblHeader != null) 
                lblHeader.SendToBack();
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (lblHeader != null) 
                lblHeader.SendToBack();
        }
    }
}
