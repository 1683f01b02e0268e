/*
 * Popup pointing form that shows a caption with an optional icon above read-only multiline text.
 * It is sized to the text or to a given size and shown at the mouse position. SetCaptionAndText
 * stores the values, and RefreshIntern, run on the UI thread, applies them, sets the size and
 * shows the form again. Dragging the caption moves the form, and the close label or Escape closes
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAPointingFormShowTextBox : PELMETRAPointingFormBase
    {
        private IContainer components;
        private PELMETRALabel lblCaption;
        private PELMETRAPanel panelTop;
        private PELMETRALabel lblClose;
        private PELMETRATextBox txtText;

        /// <summary>
        /// Caption, text, icon image key, width and height from the last SetCaptionAndText call.
        /// </summary>
        private string _c;
        private string _t;
        private string _i;
        private int _w;
        private int _h;

        public PELMETRATextBox NativeTextBox
        {
            get { return txtText; }
        }

        /// <summary>
        /// The parameterless constructor runs first and already shows the form; SetCaptionAndText
        /// then resizes it and shows it again.
        /// </summary>
        public PELMETRAPointingFormShowTextBox(string yCaption, string yText, int yWidth = -1, int yHeight = -1, string yIconImageKeyPath = "") : this()
        {
            SetCaptionAndText(yCaption, yText, yWidth, yHeight, yIconImageKeyPath);
        }

        public void SetCaptionAndText(string yCaption, string yText, int yWidth = -1, int yHeight = -1, string yIconImageKeyPath = "")
        {
            _c = yCaption;
            _t = yText;
            _w = yWidth;
            _h = yHeight;
            _i = yIconImageKeyPath;

            // The fields are set before marshalling so RefreshIntern reads the new values on the
            // UI thread.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(RefreshIntern));
                return;
            }
            RefreshIntern();
        }

        private void RefreshIntern()
        {
            lblCaption.PELMETRASetImageAndText(_i, _c, ContentAlignment.MiddleLeft);
            txtText.Text = _t;
            // With a width or height of zero or less, the form takes the measured text size, held
            // to at least 200×100. Unlike the label variant, no space is added for the header or
            // padding.
            if (_w <= 0 || _h <= 0)
            {
                var s2 = TextRenderer.MeasureText(_t, txtText.Font, new Size(Math.Max(200, _w), Math.Max(100, _h)));
                this.Size = new Size(Math.Max(200, s2.Width), Math.Max(100, s2.Height));
            }
            else
                this.Size = new Size(Math.Max(200, _w), Math.Max(100, _h));

            // Every refresh moves the form back to the mouse and shows it.
            ShowAtMousePosition();
        }

        private Point _headerMouseDownAt = Point.Empty;

        public PELMETRAPointingFormShowTextBox()
        {
            InitializeComponent();
            // Only the caption forwards mouse events, so the form can be dragged by its header but
            // not by the text box.
            if (CALNETECRunMode.Active)
            {
                lblCaption.Click += new EventHandler(lblCaption_Click);
                lblCaption.MouseDown += new MouseEventHandler(lblCaption_MouseDown);
                lblCaption.MouseMove += new MouseEventHandler(lblCaption_MouseMove);
                lblClose.Click += new EventHandler(lblClose_Click);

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
            this.txtText = new CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox();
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
            this.lblCaption.Size = new System.Drawing.Size(384, 21);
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
            this.panelTop.Size = new System.Drawing.Size(402, 22);
            this.panelTop.TabIndex = 62;
            // 
            // lblClose
            // 
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblClose.ImageKeyName = "FILE.Close";
            this.lblClose.Location = new System.Drawing.Point(384, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(18, 21);
            this.lblClose.TabIndex = 87;
            this.lblClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtText
            // 
            this.txtText.BackColor = System.Drawing.Color.White;
            this.txtText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtText.Location = new System.Drawing.Point(9, 23);
            this.txtText.Multiline = true;
            this.txtText.Name = "txtText";
            this.txtText.ReadOnly = true;
            this.txtText.Size = new System.Drawing.Size(402, 236);
            this.txtText.TabIndex = 63;
            this.txtText.Text = "<Text>";
            // 
            // PELMETRAPointingFormTextBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(412, 260);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.panelTop);
            this.KeyPreview = true;
            this.Name = "PELMETRAPointingFormShowTextBox";
            this.Text = "PELMETRAPointingFormEx";
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // When forwarded from lblCaption the point is relative to that label, matching the
            // later move events.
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
            // KeyPreview makes this fire even while the text box has focus.
            if (e.KeyData == Keys.Escape)
                Close();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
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

        #endregion Events
    }
}
