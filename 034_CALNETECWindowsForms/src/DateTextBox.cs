/*
 * TextBox holding a DateTime that the user types in. Each text change sets a pending-validation
 * flag. Return or Validating parses the text with DateParser, rewrites it in short date form and
 * puts the caret at the end. Setting DateValue formats the text and clears the flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// DateTextBox Control
	/// </summary>
	[ToolboxBitmap(typeof(DateTextBox), "ToolboxBitmaps.DateTextBox.bmp")]
	public class DateTextBox : System.Windows.Forms.TextBox
	{
		private System.ComponentModel.Container components = null;
		bool _needsValidation = false;
		DateTime _dateValue = DateTime.MinValue;	// the date returned to the calling client

		DateParser _dateParser = new DateParser();	// used to parse user typed text

		public DateTextBox() : base()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Name = "DateTextBox";
			this.Size = new System.Drawing.Size(104, 20);
		}
		#endregion

		/// <summary>
		/// Gets or sets the Date
		/// </summary>
		public DateTime DateValue
		{
			get
			{
				return _dateValue;
			}
			set
			{
				_dateValue = value;
				if (_dateValue != DateTime.MinValue)
				{
					this.Text = value.ToShortDateString();
				}
				else
				{
					this.Text = string.Empty;
				}
				// Cleared after the Text assignment because that assignment raises OnTextChanged,
				// which sets the flag again.
				_needsValidation = false;
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DateParser DateParser
		{
			get { return _dateParser; }
		}

		/// <summary>
		/// Validates the TextBox Text
		/// </summary>
		private void ValidateTextBoxText()
		{
			if (this.Text==string.Empty)
		  {
			  _dateValue = DateTime.MinValue;
			  return;
		  }
		  _dateValue = _dateParser.Parse(this.Text);
		  // When Parse returns DateTime.MinValue, the typed text is left as it is instead of being
		  // reformatted.
		  if (_dateValue!=DateTime.MinValue)
		  { 
			  this.Text = _dateValue.ToShortDateString();
		  }

		  this.SelectionStart = this.Text.Length;
		  this.SelectionLength = 0;
		  _needsValidation = false;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return) 
			{
				ValidateTextBoxText();
			}
			base.OnKeyDown (e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			_needsValidation = true;
			base.OnTextChanged (e);
		}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			if(_needsValidation)
			{
				ValidateTextBoxText();
			}
			base.OnValidating (e);
		}
	}
}
