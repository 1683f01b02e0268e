/*
 * Text box for whole numbers: it filters typed characters, reads its text as a long, and shows
 * NullString when left empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Textfeld für ganze Zahlen; ein leeres Feld zeigt NullString und gilt als 0.
	/// </summary>
	public class IntegerTextBox : TextBox, ISupportInitialize
	{
		private string _nullString = string.Empty;

		public long IntegerValue
		{
			get
			{
				long value;
				// Any text that is not a valid long reads as 0, including an empty field or a
				// non-numeric NullString. For example, "-12" gives -12 and "" gives 0.
				if (long.TryParse(this.Text, out value))
				{
					return value;
				}
				return 0;
			}
			set { this.Text = value.ToString(); }
		}

		public string NullString
		{
			get { return _nullString; }
			set { _nullString = value; }
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Nur Ziffern, Minus und Steuerzeichen.
			if (!char.IsDigit(e.KeyChar) && e.KeyChar != '-' && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
			}
			base.OnKeyPress(e);
		}

		protected override void OnLeave(EventArgs e)
		{
			// A field containing only whitespace also counts as empty.
			if (this.Text.Trim() == string.Empty)
			{
				this.Text = _nullString;
			}
			base.OnLeave(e);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
