/*
 * A popup form that edits the drop-down's full multi-line text in a PELMETRAMultiLineTextBox. The
 * constructor applies the source's editor settings, hides search and replace in the context menu,
 * and loads the text with the caret at its end. Every edit writes the whole text back to the
 * source, forces a data-changed notification and signals a selection change. A key that opened the
 * popup is turned into a character and replayed with SendKeys when the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.DropDowns
{
	/// <summary> Dropdown-popup form for editing multi-lines formatted texts </summary>
	public class PELMETRAMultiLineTextDropDownPopupForm : PELMETRADropDownPopupFormBase
	{
		#region Props

		private PELMETRAMultiLineTextDropDown SourceDropDown
		{
			get { return _sourceDropDown as PELMETRAMultiLineTextDropDown; }
		}

		private PELMETRAMultiLineTextControlSettings MTXControlSettings
		{
			get { return SourceDropDown.MTXEditorControlSettings; }
		}
		#endregion

		#region Construction/ disposition

		/// <summary>
		/// Used without a source; the designer controls are not created here.
		/// </summary>
		protected PELMETRAMultiLineTextDropDownPopupForm()
		{
		}

		public PELMETRAMultiLineTextDropDownPopupForm(IE2KDropDownBase ySourceDropDown)
				: base(ySourceDropDown)
		{
			InitializeComponent();

			if (SourceDropDown != null)
			{
				SourceDropDown.MTXEditorControlSettings.ApplyTo(mtxTextBox);

				// context menu items

				if (mtxTextBox.PELMETRAContextMenuEditText != null)
				{
					mtxTextBox.PELMETRAContextMenuEditText.biSearch.Possible = false;
					mtxTextBox.PELMETRAContextMenuEditText.biReplace.Possible = false;
				}

				// The write-back handler acts only when _uiEvents.Enabled, and this section wraps
				// loading the text.
				using (_uiEvents.PushPopSection())
				{
					mtxTextBox.Text = SourceDropDown.GetMultiLineText();
					mtxTextBox.SelectionStart = mtxTextBox.Text.Length;
				}
			}

			// dropdownpopup-handling

			if (CALNETECRunMode.Active)
			{
				// Sizing runs only when CALNETECRunMode.Active is set.
				OnDropDownSetSize();
				OnDropDownCheckSize();
			}
		}
		#endregion

		#region Characters for restarting editing via keyboard
		/// <summary>
		/// Empty means there is nothing to replay on load.
		/// </summary>
		private string stuffKeyPress = "";

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (stuffKeyPress != "")
			{
				SendKeys.Send(stuffKeyPress);
			}
		}

		public void StuffKeyPress(KeyEventArgs e)	// clones KeyEventArgs
		{
			// The key code is cast straight to a char. For example Keys.A (65) gives 'A', which is
			// lowercased to 'a' unless Shift is held; control characters are dropped.
			char c = (char)((int)e.KeyCode);
			if (!Char.IsControl(c))
			{
				string s = c.ToString();
				if (!e.Shift)
					s = s.ToLowerInvariant();

				stuffKeyPress = s;
			}
		}
		#endregion

		/// <summary>
		/// Width uses an explicit DropDownWidth first. Otherwise, with vertical scroll bars, it
		/// takes the control's width minus 1, else the text box width minus 1; for example, with
		/// width 0, ScrollBars Both and a control 300 wide, the popup is 299.
		/// </summary>
		protected override void OnDropDownSetSize()
		{
			if (_sourceDropDown.DropDownWidth != 0)
				Width = _sourceDropDown.DropDownWidth;
			else if ((MTXControlSettings.ScrollBars == ScrollBars.Vertical || MTXControlSettings.ScrollBars == ScrollBars.Both)) // EAA-582
				Width = SourceDropDown.Width - 1;
			else
				Width = _sourceDropDown.DropDownTextBoxWidth - 1;

			if (_sourceDropDown.DropDownHeight != 0)
				Height = _sourceDropDown.DropDownHeight;
			// else: up to OnDropDownCheckSize()
		}

		/// <summary>
		/// The order is: store the text, which raises MultiLineTextChanged if it differs, then
		/// force the data notification, then report the selection change.
		/// </summary>
		private void mtxText_TextChanged(object sender, EventArgs e)
		{
			if (_uiEvents.Enabled)
			{
				SourceDropDown.SetMultiLineText(mtxTextBox.Text);
				SourceDropDown.SetDataChanged();

				_sourceDropDown.OnHandlePELMETRADropDownSelectionChanged();
			}
		}

		private void mtxText_KeyUp(object sender, KeyEventArgs e)
		{
			// Tab closes the popup only when the box does not take tabs itself.
			if (!mtxTextBox.AcceptsTab && e.KeyCode == Keys.Tab)
			{
				CloseDropDown();
			}
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private CALNETEC.Windows.Forms.TextBoxes.PELMETRAMultiLineTextBox mtxTextBox;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mtxTextBox = new CALNETEC.Windows.Forms.TextBoxes.PELMETRAMultiLineTextBox();
			this.SuspendLayout();
			// 
			// mtxText
			// 
			this.mtxTextBox.AttachToEditContextMenu = false;
			this.mtxTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mtxTextBox.Location = new System.Drawing.Point(0, 0);
			this.mtxTextBox.MTXEditorControlSettings.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.mtxTextBox.MTXEditorControlSettings.ReadOnlyForeColor = System.Drawing.Color.Empty;
			this.mtxTextBox.Name = "mtxText";
			this.mtxTextBox.ReadOnlyBackColor = System.Drawing.Color.Empty;
			this.mtxTextBox.ReadOnlyForeColor = System.Drawing.Color.Empty;
			this.mtxTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.mtxTextBox.Size = new System.Drawing.Size(281, 219);
			this.mtxTextBox.TabIndex = 0;
			this.mtxTextBox.WordWrap = false;
			this.mtxTextBox.TextChanged += new System.EventHandler(this.mtxText_TextChanged);
			this.mtxTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.mtxText_KeyUp);
			// 
			// PELMETRAMultiLineTextDropDownPopupForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(281, 219);
			this.Controls.Add(this.mtxTextBox);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "PELMETRAMultiLineTextDropDownPopupForm";
			this.Text = "PELMETRATextDropDownPopupForm";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
