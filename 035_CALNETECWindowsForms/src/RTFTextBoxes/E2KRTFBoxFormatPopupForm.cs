using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.ToolTips;
using CALNETEC.Windows.Forms.Forms;
using System.ComponentModel;
using CALNETEC.Windows.Forms.Diagnostics;

namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    /// <summary>
    ///  Das Rich Text Box Formater Formular
    /// </summary>
    public class E2KRTFBoxFormatPopupForm : PELMETRAPopupFormBase
    {
        E2KRTFBoxLabelStripHost lsHost;

        public Size DistanceToMousePosition
        {
            get
            {
                // Negative height plus a 12 pixel gap places the popup fully above the mouse
                // position.
                return new Size(0, -(this.Height + 12));
            }
        }

        private PELMETRARichTextBoxExtended _rtfBox;
        /// <summary>
        /// Referenz der bearbeiteten <see cref="PELMETRARichTextBoxExtended"/>
        /// </summary>
        public PELMETRARichTextBoxExtended RTFBOX
        {
            get
            {
                return _rtfBox;
            }
        }

        /// <summary>
        /// Referenz auf den Container LSLINE1
        /// </summary>
        public E2KRTFBoxLabelStrip LSLINE1
        {
            get
            {
                return this.lsHost?["LSLINE1"] as E2KRTFBoxLabelStrip;
            }
        }
 
        /// <summary>
        /// Referenz auf den Container LSLINE2
        /// </summary>
        public E2KRTFBoxLabelStrip LSLINE2
        {
            get
            {
                return this.lsHost?["LSLINE2"] as E2KRTFBoxLabelStrip;
            }
        }
 
		/// <summary>
		/// Ereignis wird nach Close ausgelöst
		/// </summary>
		/// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }

		/// <summary>
		/// Ereignis wird beim Deactivate des Forms ausgelöst
		/// </summary>
		/// <param name="e"></param>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
        }

        /// <summary>
        /// Die Komponente für Formatierungsvorgänge setzen
        /// </summary>
        /// <param name="yRTFBox"></param>
        public void SetRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            this.OnSetRTFBox(yRTFBox);
        }

        /// <summary>
        /// Die Komponente für Formatierungsvorgänge setzen
        /// </summary>
        /// <param name="yRTFBox"></param>
        protected virtual void OnSetRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            _rtfBox = yRTFBox;
            // The handler lets the box close this popup; it is removed again in OnFormClosed, and
            // calling SetRTFBox twice would subscribe twice.
            _rtfBox.E2KRTFBoxMetaTextChangeOccurred += _rtfBox_E2KRTFBoxMetaTextChangeOccurred;

            // The fixed width is set before the host receives the box, so the strips lay out at
            // 300 pixels.
            lsHost.Width = 300;
            lsHost.SetRTFBox(yRTFBox);

            // Erst nach SetRTFBox vorliegen
            int xSelectonLength = _rtfBox.SelectionLength;
            string xSelectText = _rtfBox.SelectedText;
            // Only selections longer than one character lose a trailing space; a selection of a
            // single space is kept as it is.
            if (xSelectonLength > 1 && xSelectText.EndsWith(" "))
            {
                // Shrinking the selection happens before XSelectGUItems, so the toolbar shows the
                // state of the trimmed text.
                _rtfBox.SelectionLength -= 1;
                PELMETRATraceLog.AddLine(_rtfBox, $"Selection Trimmed: '{xSelectText}',{xSelectonLength}");
            }

            // LSLINE1 and LSLINE2 exist only when the constructor ran in run mode; otherwise these
            // calls fail on null.
            this.LSLINE1.XSelectGUItems();
            this.LSLINE2.XSelectGUItems();
        }

		/// <summary>
		/// Auf (TextChange)-Meta-Änderungen reagieren
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _rtfBox_E2KRTFBoxMetaTextChangeOccurred(object sender, E2KRTFBoxMetaTextChangeEventArgs e)
        {
            if (e.CloseFormatPopup)
                this.Close();
        }

		/// <summary>
		/// Konstruktion <see cref="E2KRTFBoxFormatPopupForm"/>
		/// </summary>
        public E2KRTFBoxFormatPopupForm()
        {
            InitializeComponent();

            // Strips and items are built only at run time, so the designer shows just the bare
            // host.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.UseDropDownShadow = true;  // Schatten ist erlaubt
                this.lsHost.AutoSize = true;
                this.lsHost.LabelsLayout = PELMETRALabelStripLabelsLayout.Standard;
                this.lsHost.LabelsLayout.BorderHighLighting = true;

                // Labelstrips sind über Namen ansprechbar!
                this.lsHost.PELMETRAAddLabelStripTyped(new E2KRTFBoxLabelStrip("LSLINE1", null), DockStyle.Top,
                        PELMETRAControlZOrder.BringToFront, 0, 23);


                // Both strips dock to the top and are brought to front, so LSLINE2 is added second
                // and ends up above LSLINE1.
                this.lsHost.PELMETRAAddLabelStripTyped(new E2KRTFBoxLabelStrip("LSLINE2", null), DockStyle.Top,
                        PELMETRAControlZOrder.BringToFront, 0, 23);


                this.LSLINE1.E2KRTFBoxInitializeAndAddGUIItems(new string[] { "FONT_NAME_ASSIGN", "FONT_SIZE_ASSIGN",
                "FONT_SIZE_INCREASE", "FONT_SIZE_DECREASE", "FONT_TRANSFER_FORMAT"});
                this.LSLINE2.E2KRTFBoxInitializeAndAddGUIItems(new string[] { "FONT_STYLE_BOLD", "FONT_STYLE_ITALIC",
                "FONT_STYLE_UNDERLINE", "COLORS_BACKCOLOR", "COLORS_FORECOLOR",
                "PARAGRAPH_BULLET_STYLE" });



                // The form size follows the auto-sized host plus padding, so it must come after
                // all items are added.
                this.Size = this.lsHost.Size + this.Padding.Size;

            }


        }

		/// <summary>
		/// Ereignis beim Formclosing
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }

		/// <summary>
		/// Ereignis nach Formclose
		/// </summary>
		/// <param name="e"></param>
		protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // _rtfBox is set only through SetRTFBox; closing a popup that never received a box
            // throws here.
            _rtfBox.E2KRTFBoxMetaTextChangeOccurred -= _rtfBox_E2KRTFBoxMetaTextChangeOccurred;
            // Clearing the host's box stops the strips from acting on the text box after the popup
            // is gone.
            this.lsHost.SetRTFBox(null);

        }

		/// <summary>
		/// Dispose
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
            // Only the reference is dropped; the event handler was already removed on close.
            _rtfBox = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Ereignis beim Form Shown
		/// </summary>
		/// <param name="e"></param>
		protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Enable states of the second line are refreshed on show and on every activation,
            // because the selection may change while the popup is open.
            this.LSLINE2.XAbleGUIItems();
        }

		/// <summary>
		/// Ereignis nach Formactivate
		/// </summary>
		/// <param name="e"></param>
		protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.LSLINE2.XAbleGUIItems();
        }

		/// <summary>
		/// Ereignsi des Formaters
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
        private void lsFormat_AfterFormatAppliedToSelection(object sender, EventArgs e)
        {
            // Focus returns to the popup after a format is applied, so it keeps accepting input
            // instead of the text box.
            this.Activate();
        }

        private void InitializeComponent()
        {
            this.lsHost = new E2KRTFBoxLabelStripHost();
            this.SuspendLayout();
            // 
            // lsHost
            // 
            this.lsHost.BackColor = Color.White;
            this.lsHost.Location = new Point(1, 1);
            this.lsHost.Name = "lsHost";
            this.lsHost.Size = new Size(248, 53);
            this.lsHost.TabIndex = 2;
            // 
            // E2KRTFBoxFormatPopupForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.BlurOnClosing = true;
            this.Borders = PELMETRABorderStyle.All;
            this.ClientSize = new Size(315, 93);
            this.Controls.Add(this.lsHost);
            this.Name = "E2KRTFBoxFormatPopupForm";
            this.ResumeLayout(false);
        }
    }

}
