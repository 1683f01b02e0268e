/*
 * Turns the text box into a password field whose masking is driven by UseSystemPasswordChar and a
 * small right-docked label used as a press-and-hold reveal button. XShowClearText is the single
 * place that decides masking: text shows only while the label is pressed or ShowClearText is set.
 * The label is made visible on entry or text change only while the box holds text and is not in
 * clear-text mode, and it is hidden on leave. Its mouse handlers are attached only when image
 * stores are registered.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace CALNETEC.Windows.Forms.TextBoxes
{
    public class PELMETRAPasswordTextBox : PELMETRATextBox, CALNETEC.Windows.Forms.Errors.IE2KErrorAlignmentProvider
    {
 #region IE2KErrorAlignmentProvider Members

        /// <summary>
        /// Places the error icon at the middle right with a padding of -32.
        /// </summary>
        void CALNETEC.Windows.Forms.Errors.IE2KErrorAlignmentProvider.PELMETRAGetAlignment(out System.Windows.Forms.ErrorIconAlignment yAlign, out int yPadding)
        {
            yAlign = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            yPadding = -32;
        }

 #endregion

        private Label lblPreview;
        private bool _showClearText;
        /// <summary>
        /// True only while the mouse button is held down on lblPreview.
        /// </summary>
        private bool _previewIsPressend;
        

        #region "Properties"

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false), Category("PELMETRAPasswordTextBox")]
        public bool ShowClearText
        {
            get { return _showClearText; }
            set
            {
                _showClearText = value;
                XShowClearText();
            }
        }


        /// <summary>
        /// Hidden from the designer, as is UseSystemPasswordChar, because masking is set by the
        /// constructor and XShowClearText.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new char PasswordChar
        {
            get { return base.PasswordChar; }
            set { base.PasswordChar = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool UseSystemPasswordChar
        {
            get { return base.UseSystemPasswordChar; }
            set { base.UseSystemPasswordChar = value; }
        }

        #endregion

        #region "Constructors"

        public PELMETRAPasswordTextBox()
            : base()
        {
            // The box is masked from the start, before the child label exists.
            this.UseSystemPasswordChar = true;
            InitializeComponent();
            // Without registered image stores the label gets no image and no mouse handlers, so
            // pressing it reveals nothing.
            if (ImageListStatifier.HasRegisteredImageListStores)
            {
                lblPreview.Image = ImageListStatifier.GetEnsuredImage(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.COMMON.PasswordPreview);

                this.lblPreview.MouseDown += new MouseEventHandler(lblPreview_MouseDown);
                this.lblPreview.MouseUp += new MouseEventHandler(lblPreview_MouseUp);
                this.lblPreview.MouseLeave += new EventHandler(lblPreview_MouseLeave);
                this.lblPreview.Cursor = Cursors.Default;
            }
            
        }

        private void lblPreview_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _previewIsPressend = false;
            XShowClearText();
        }

        /// <summary>
        /// Leaving the label counts as a release, so dragging off it while pressed masks the text
        /// again.
        /// </summary>
        private void lblPreview_MouseLeave(object sender, System.EventArgs e)
        {
            _previewIsPressend = false;
            XShowClearText();
        }


        private void lblPreview_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            _previewIsPressend = true;
            XShowClearText();
        }


        private void InitializeComponent()
        {
            this.lblPreview = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // lblPreview
            // 
            this.lblPreview.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblPreview.Location = new System.Drawing.Point(80, 0);
            this.lblPreview.Name = "lblPreview";
            this.lblPreview.Size = new System.Drawing.Size(16, 16);
            this.lblPreview.TabIndex = 0;
            this.lblPreview.Visible = false;
            // 
            // PELMETRAPasswordTextBox
            // 
            this.Controls.Add(this.lblPreview);
            this.ResumeLayout(false);
        }


        #endregion

        #region "Overrides"

        protected override void OnEnter(System.EventArgs e)
        {
            base.OnEnter(e);
            XShowClearText();
            if (lblPreview != null)
            {
                // Shown only when there is something to reveal and clear text is not already on.
                lblPreview.Visible = this.Text != "" && !this.ShowClearText;
                lblPreview.SendToBack();
            }
        }

        protected override void OnLeave(System.EventArgs e)
        {
            base.OnLeave(e);
            if (lblPreview != null)
            {
                lblPreview.Visible = false;
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            // Masking is reapplied before the base notification runs; the label appears only while
            // focused with non-empty text.
            XShowClearText();
            if (lblPreview != null)
            {
                lblPreview.Visible = this.Focused && this.Text != "" && !this.ShowClearText;
            }
            base.OnTextChanged(e);
        }


        

        #endregion

        #region "Methods"

        private void XShowClearText()
        {
            // Clear text shows if either the preview is pressed or ShowClearText is on; with both
            // off the text is masked.
            this.UseSystemPasswordChar = !_previewIsPressend && !_showClearText;
            
        }

        #endregion
    }

}
