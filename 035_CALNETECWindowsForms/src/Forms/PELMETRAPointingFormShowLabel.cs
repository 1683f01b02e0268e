/*
 * Popup pointing form that shows a caption and a wrapped text label. It is sized to the text or to
 * a given size and shown at the mouse position. SetCaptionAndText stores the values in fields, and
 * RefreshIntern, run on the UI thread, applies them, resizes the form and shows it again. Pressing
 * on the caption or the text and dragging moves the form. The close label, Escape or a
 * double-click on the text closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAPointingFormShowLabel : PELMETRAPointingFormBase
    {
        private IContainer components;
        private PELMETRALabel lblCaption;
        private PELMETRAPanel panelTop;
        private PELMETRALabel lblClose;
        private System.Windows.Forms.Label lblText;

        /// <summary>
        /// Caption, text, width and height from the last SetCaptionAndText call, read by
        /// RefreshIntern.
        /// </summary>
        private string _c;
        private string _t;
        private int _w;
        private int _h;


        public System.Windows.Forms.Label NativeLabelText
        {
            get { return lblText; }
        }

        /// <summary>
        /// Runs the parameterless constructor first, which already shows the form at the mouse;
        /// SetCaptionAndText then resizes it and shows it again.
        /// </summary>
        public PELMETRAPointingFormShowLabel(string yCaption, string yText, int yWidth = -1, int yHeight = -1) : this()
        {
            SetCaptionAndText(yCaption, yText, yWidth, yHeight);
        }

        public void SetCaptionAndText(string yCaption, string yText, int yWidth = -1, int yHeight = -1, bool yRelocateToMousePosition = true, bool yReShowForm = true)
        {
            _c = yCaption;
            _t = yText;
            _w = yWidth;
            _h = yHeight;

            // The fields are written before marshalling so RefreshIntern reads the new values on
            // the UI thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => RefreshIntern(yRelocateToMousePosition, yReShowForm)));
                return;
            }
            RefreshIntern(yRelocateToMousePosition, yReShowForm);
        }

        private void RefreshIntern(bool yRelocateToMousePosition, bool yReShow)
        {
            lblCaption.Text = _c;
            lblText.Text = _t;
            Size s;
            // A width or height of zero or less means the size is taken from the measured text.
            if (_w <= 0 || _h <= 0)
            {
                // The text is measured within at least 200×100 pixels, and dx and dy add the space
                // the form uses around the label. Example: a 409×260 form, a 399×239 label and
                // padding of 12×8 give dx = 22 and dy = 29. Text measured at 150×40 then yields
                // 200×100 once the minimums are applied.
                var s2 = TextRenderer.MeasureText(_t, lblText.Font, new Size(Math.Max(200, _w), Math.Max(100, _h)));
                int dx = this.Width - lblText.Width + lblText.Padding.Size.Width;
                int dy = this.Height - lblText.Height + lblText.Padding.Size.Height;
                s = new Size(Math.Max(200, s2.Width + dx), Math.Max(100, s2.Height + dy));
            }
            else
            {
                // Explicit sizes are still held to at least 200×100.
                s = new Size(Math.Max(200, _w), Math.Max(100, _h));
            }


            // An unchanged size is not assigned, because a size change on a visible form makes the
            // base hide and show it again.
            if (Size != s)
                Size = s;

            if (yReShow)
            {
                if (yRelocateToMousePosition)
                    ShowAtMousePosition();
                else
                    Show();
            }
        }

        /// <summary>
        /// Where the left button went down, in the coordinates of the control that received the
        /// press.
        /// </summary>
        private Point _headerMouseDownAt = Point.Empty;

        public PELMETRAPointingFormShowLabel()
        {
            InitializeComponent();
            // Forwarding the labels' mouse events lets a drag on the caption or the text move the
            // form.
            if (CALNETECRunMode.Active)
            {
                lblCaption.Click += new EventHandler(lblCaption_Click);
                lblCaption.MouseDown += new MouseEventHandler(lblCaption_MouseDown);
                lblCaption.MouseMove += new MouseEventHandler(lblCaption_MouseMove);
                lblClose.Click += new EventHandler(lblClose_Click);

                lblText.Click += new EventHandler(lblText_Click);
                lblText.MouseDown += new MouseEventHandler(lblText_MouseDown);
                lblText.MouseMove += new MouseEventHandler(lblText_MouseMove);
                lblText.DoubleClick += new EventHandler(lblText_DoubleClick);

                ShowAtMousePosition();
            }
        }

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Methodes

        private void InitializeComponent()
        {
            this.lblCaption = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblText = new System.Windows.Forms.Label();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCaption
            // 
            this.lblCaption.BackColor = System.Drawing.Color.Transparent;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.Location = new System.Drawing.Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.lblCaption.Size = new System.Drawing.Size(381, 18);
            this.lblCaption.TabIndex = 21;
            this.lblCaption.Text = "<Caption>";
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelTop
            // 
            this.panelTop.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            this.panelTop.Controls.Add(this.lblCaption);
            this.panelTop.Controls.Add(this.lblClose);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(9, 1);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this.panelTop.Size = new System.Drawing.Size(399, 19);
            this.panelTop.TabIndex = 62;
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblClose.ImageKeyName = "FILE.Close";
            this.lblClose.Location = new System.Drawing.Point(381, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(18, 18);
            this.lblClose.TabIndex = 87;
            this.lblClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblText
            // 
            this.lblText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblText.Location = new System.Drawing.Point(9, 20);
            this.lblText.Name = "lblText";
            this.lblText.Padding = new System.Windows.Forms.Padding(8, 4, 4, 4);
            this.lblText.Size = new System.Drawing.Size(399, 239);
            this.lblText.TabIndex = 63;
            this.lblText.Text = "<Text>";
            // 
            // PELMETRAPointingFormShowLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(409, 260);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.panelTop);
            this.KeyPreview = true;
            this.Name = "PELMETRAPointingFormShowLabel";
            this.Text = "PELMETRAPointingFormShowLabel";
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Label handlers pass their own event args, so this point is relative to that label.
            // The move events come from the same label, so the difference stays consistent.
            _headerMouseDownAt = e.Location;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                FormMoveBy(new Size(e.Location) - new Size(_headerMouseDownAt));
        }

        private void FormMoveBy(Size yOffset)
        {
            this.Location += yOffset;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // KeyPreview is set, so Escape closes the form even when a child control has focus.
            if (e.KeyData == Keys.Escape)
                Close();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Repaints after each move.
            Invalidate();
        }

        #endregion Methodes

        #region Events

        private void lblClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void lblCaption_Click(object sender, EventArgs e)
        {

        }

        private void lblCaption_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void lblCaption_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        private void lblText_Click(object sender, EventArgs e)
        {

        }

        private void lblText_DoubleClick(object sender, EventArgs e)
        {
            Close();
        }

        private void lblText_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }

        private void lblText_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        #endregion Events
    }
}
