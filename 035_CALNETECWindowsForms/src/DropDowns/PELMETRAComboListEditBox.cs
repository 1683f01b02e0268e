namespace CALNETEC.Windows.Forms.DropDowns
{
	using System;
	using System.ComponentModel;
	using Common;
	using Controls;
	using ListViews;
	using System.Windows.Forms;
	using System.Drawing;
	using Diagnostics;


	/// <summary>
	/// Combo list box that offers an in place text edit for an entry of the form "&lt;...&gt;".
	/// </summary>
	public class PELMETRAComboListEditBox : PELMETRAComboListBox
	{
		/// <summary>
		/// Color.Empty and Color.Transparent act as "not set" markers; ShowFreeEditTextBox then
		/// falls back to the control's own colors.
		/// </summary>
		private Color	_textEditForeColor		= Color.Empty;
		private Color	_textEditBackColor		= Color.Transparent;
		/// <summary>
		/// -1 means no free-edit entry; index 0 is never used for free edit either, because every
		/// check requires a value above 0.
		/// </summary>
		private int		_useFreeEditForIndex	= -1;
		private string	_freeEditText			= "";
		/// <summary>
		/// Counts how many Return key-ups the edit box ignores, so the Return that opened it does
		/// not immediately close it.
		/// </summary>
		private int		_skipEnter				= 1;
		private bool	_cancelEdit				= false;

		public PELMETRAComboListEditBox()
		{
		}


		/// <summary>
		/// Overrides to test wether the textbox FreeEdit is choosen and has invalid content.
		/// </summary>
		public override bool IsSelectionEmpty<T>(T yTagUndefined) {
			if (base.IsSelectionEmpty(yTagUndefined)) {
				return true;
			}
			// Choosing the free-edit entry without typing anything, or only spaces, counts as no
			// selection.
			if (_useFreeEditForIndex > 0 && this.SelectedIndex == _useFreeEditForIndex && _freeEditText.Trim() == ""){
				return true;
			}
			return false;
		}

		/// <summary>
		/// Textcolor for the in place edit
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public Color TextEditForeColor {
			get {return _textEditForeColor;}
			set {_textEditForeColor = value;}
		}

		/// <summary>
		/// Backcolor for the in place edit
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public Color TextEditBackColor {
			get {return _textEditBackColor;}
			set {_textEditBackColor = value;}
		}

		/// <summary>
		/// Index where to use a freeedit
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public int UseFreeEditForIndex {
			get {return _useFreeEditForIndex;}
		}

		/// <summary>
		/// Return the entered text, or empty string
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		public string FreeEditText {
			get {
				// Den Text nur zurückliefern, wenn der Eintrag "<Neu ...>" ausgewählt wurde
				if (this.ListDataSource != null && _useFreeEditForIndex > 0 && _useFreeEditForIndex < ListDataSource.Count && SelectedIndex == _useFreeEditForIndex) {
					return this.FreeEditTextIntern;
				}
				return "";
			}
			set {
				// Den Text nur setzen, wenn der Eintrag "<Neu ...>" ausgewählt wurde
				if (this.ListDataSource != null && _useFreeEditForIndex > 0 && _useFreeEditForIndex < ListDataSource.Count && SelectedIndex == _useFreeEditForIndex) {
					FreeEditTextIntern = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Return the entered text, or empty string
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		]
		private string FreeEditTextIntern {
			get {return _freeEditText;}
			set {_freeEditText = value;}
		}


		/// <summary>
		/// OnListDataSourceChanged overrides to test if index of entry "&lt;Neu ..&gt;" ist found.
		/// </summary>
		protected override void OnPELMETRAListDataSourceChanged() {
			base.OnPELMETRAListDataSourceChanged();
			// Finds the first entry whose description is wrapped in "<" and ">", for example "<Neu
			// ...>"; later such entries are plain items.
			_useFreeEditForIndex = -1;
			for (int i = 0; i < this.ListDataSource.Count; i++) {
				IE2KListDataItem ldi = this.ListDataSource[i];
				if (ldi.Description.StartsWith("<") && ldi.Description.EndsWith(">")) {
					_useFreeEditForIndex = i;
					break;
				}
			}
		}

		protected override string ToStringDropDownText(PELMETRAListDataItem yDH, int index) {
			string sret = base.ToStringDropDownText(yDH, index);
			// Swaps the placeholder description for the entered text, so "<Neu ...>" is shown as
			// the typed value once something is entered.
			if (index == _useFreeEditForIndex && _freeEditText != "") {
				sret = sret.Replace(yDH.Description, _freeEditText);
			}               
			return sret;
		}

		protected override string ToStringListBoxText(PELMETRAListDataItem yDH, int index) {
			string sret = base.ToStringListBoxText(yDH, index);
			if (index == _useFreeEditForIndex && _freeEditText != "") {
				sret = sret.Replace(yDH.Description, _freeEditText);
			}               
			return sret;
		}
		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp (e);
			if (e.KeyData == Keys.Return) {
				PELMETRATraceLog.AddLine(this,"Enter!");
				ShowFreeEditTextBox();

			}
		}

		protected override void OnSelectionChangeCommitted(EventArgs e) {
			PELMETRATraceLog.AddLine(this,"OnSelectionChangeCommitted!");
			if (this.DroppedDown) {
				// Falls in den FreeEditModus gewechselt wurde; kein Ereigniss abfeuern, sondern auf Endeingabe warten
				if (ShowFreeEditTextBox()) {
					return;
				}
			}
			base.OnSelectionChangeCommitted (e);
		}

		protected bool ShowFreeEditTextBox() {
			// Falls Editier-Eintrag gewählt wurde; Editierfeld anzeigen und zurückkehren
			if (ListDataSource != null && _useFreeEditForIndex > 0 && _useFreeEditForIndex < ListDataSource.Count && SelectedIndex == _useFreeEditForIndex) {
				// Hier ein Texteditfeld anzeigen und entsprechend reagieren
				string sTexttemplate = this.ListDataSourceJIT[_useFreeEditForIndex].Description;
				TextBox tb = new TextBox();
				tb.ForeColor = _textEditForeColor != Color.Empty ? _textEditForeColor : this.ForeColor;
				tb.BackColor = _textEditBackColor != Color.Transparent ? _textEditBackColor : this.BackColor;
				// The edit box lies over the combo box in the parent, shifted by 2,2 and 2 pixels
				// less high, so it covers the displayed text.
				tb.Location = PELMETRADrawingExtensions.Shift(this.Location, 2, 2);
				tb.Size = PELMETRADrawingExtensions.Shrink(this.Size, new Size(0, 2));
				tb.Text = (_freeEditText != "" ? _freeEditText : sTexttemplate);
				tb.Leave += new EventHandler(this.tb_Leave);
				tb.KeyUp += new KeyEventHandler(this.tb_KeyUp);
				this.Parent.E2XControlAdd(tb,PELMETRAControlZOrder.BringToFront);
				// Opened by keyboard, one Return is skipped; opened by mouse, none.
				_skipEnter = Control.MouseButtons == MouseButtons.None ? 1 : 0;
				tb.Focus();
				return true;
			}
			return false;
		}

		private void tb_KeyUp(object sender, KeyEventArgs e) {
			_cancelEdit = false;
			if (sender is TextBox) {
				switch (e.KeyData) {
					case Keys.Return:
						if (_skipEnter <= 0) {
							this.Focus();
						}
						break;
					case Keys.Escape:
						_cancelEdit = true;
						this.Focus();
						break;
				}
			}
			// Decrements on every key-up, so any key typed after opening also uses up the skip.
			_skipEnter--;
		}
		private void tb_Leave(object sender, EventArgs e) {
			TextBox tb = sender as TextBox;
			if (tb != null) {
				// Escape discards the typed text and keeps the previous value, but still removes
				// the box.
				if (!_cancelEdit) {
					if (tb.Text.Trim() == "" || tb.Text.Trim() == this.ListDataSourceJIT[_useFreeEditForIndex].Description.Trim()) {
						_freeEditText = "";
					}
					else {
						_freeEditText = tb.Text.Trim();
					}
				}
				tb.Leave -= new EventHandler(this.tb_Leave);
				tb.KeyUp -= new KeyEventHandler(this.tb_KeyUp);
				// Das Textbox sind wir los;
				this.Parent.E2XControlRemoveAndDispose(tb);
				if (!_cancelEdit) {
					// The change notification held back in OnSelectionChangeCommitted is raised
					// here, only when the edit is confirmed.
					OnSelectionChangeCommitted(e);
					OnPELMETRASelectedItemChanged(new PELMETRAListDataItemEventArgs(this.ListDataSourceJIT[_useFreeEditForIndex],_useFreeEditForIndex));
				}
			}
		}
	}
}
