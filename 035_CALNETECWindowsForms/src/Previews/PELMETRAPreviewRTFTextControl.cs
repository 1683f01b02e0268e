/*
 * Shows a preview of a list view item in a read-only, borderless rich text box that fills the
 * control. For items this control handles, a subclass supplies the text to show, and clearing the
 * preview empties the box after the base clear runs.
 */
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.RTFTextBoxes;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Previews
{
	public abstract class PELMETRAPreviewRTFTextControl : PELMETRAPreviewControlBase
	{
		private IContainer components;

		private PELMETRARichTextBox rtfText;

		protected PELMETRARichTextBox NativeRTFBox {
			get
			{
				return rtfText;
			}
		}

		public PELMETRAPreviewRTFTextControl()
		{
			InitializeComponent();
		}

		protected override void OnPELMETRAClearPreview()
		{
			base.OnPELMETRAClearPreview();
			rtfText.Text = "";
		}

		protected abstract string OnPELMETRAGetPreviewTextFromListViewItem(PELMETRAListViewItemBase yItem);

		/// <summary>
		/// When the item is not handled, this returns false and leaves the box as it is. Otherwise
		/// the subclass text is assigned as plain text, not parsed as RTF.
		/// </summary>
		protected override bool OnPELMETRAShowPreview(PELMETRAListViewItemBase yItem, PELMETRAPreviewContext yContext)
		{
			if (OnPELMETRAIsResponsible(yItem))
			{
				rtfText.Text = OnPELMETRAGetPreviewTextFromListViewItem(yItem);
				return true;
			}
			return false;
		}

		protected void PELMETRASetPlainText(string yText)
		{
			rtfText.Text = yText;
		}

		protected void PELMETRASetRTFText(string yText)
		{
			// Rtf expects RTF markup; use PELMETRASetPlainText for unformatted text.
			rtfText.Rtf = yText;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.rtfText = new CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBox();
			base.SuspendLayout();
			this.rtfText.BackColor = System.Drawing.SystemColors.Window;
			this.rtfText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtfText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtfText.Location = new System.Drawing.Point(0, 0);
			this.rtfText.Name = "rtfText";
			this.rtfText.ReadOnly = true;
			this.rtfText.ShowSelectionMargin = true;
			this.rtfText.Size = new System.Drawing.Size(516, 136);
			this.rtfText.TabIndex = 0;
			this.rtfText.Text = "";
			base.Controls.Add(this.rtfText);
			base.Name = "PELMETRAPreviewRTFTextControl";
			base.Size = new System.Drawing.Size(516, 136);
			base.ResumeLayout(false);
		}
	}
}
