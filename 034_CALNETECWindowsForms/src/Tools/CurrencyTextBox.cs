using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Text box for an amount: shows DecimalValue with two decimals in the current culture,
	/// followed by CurrencySymbol; NullString stands for an empty entry. Typed text is taken over
	/// when the box is validated; text that is no number restores the last value.
	/// </summary>
	public class CurrencyTextBox : TextBox, ISupportInitialize
	{
		private decimal _decimalValue;
		private string _currencySymbol = CultureInfo.CurrentCulture.NumberFormat.CurrencySymbol;
		private string _nullString = "";
		private int _initializing;

		[DefaultValue(typeof(decimal), "0")]
		public decimal DecimalValue
		{
			get { return _decimalValue; }
			set
			{
				_decimalValue = value;
				ShowValue();
			}
		}

		public string CurrencySymbol
		{
			get { return _currencySymbol; }
			set
			{
				_currencySymbol = value ?? "";
				ShowValue();
			}
		}

		/// <summary>
		/// Text that stands for no entry; it reads as 0 when parsed.
		/// </summary>
		[DefaultValue("")]
		public string NullString
		{
			get { return _nullString; }
			set { _nullString = value ?? ""; }
		}

		private void ShowValue()
		{
			if (_initializing > 0)
			{
				return;
			}
			string text = _decimalValue.ToString("N2", CultureInfo.CurrentCulture);
			if (_currencySymbol.Length > 0)
			{
				text += " " + _currencySymbol;
			}
			Text = text;
		}

		/// <summary>
		/// Reads a typed amount: the currency symbol and group separators may be present; empty
		/// text or NullString give 0.
		/// </summary>
		private bool TryParseText(out decimal yValue)
		{
			string text = Text.Trim();
			if (_currencySymbol.Length > 0)
			{
				text = text.Replace(_currencySymbol, "").Trim();
			}
			if (text.Length == 0 || text == _nullString)
			{
				yValue = 0;
				return true;
			}
			return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out yValue);
		}

		protected override void OnValidating(CancelEventArgs e)
		{
			decimal value;
			if (TryParseText(out value))
			{
				_decimalValue = value;
			}
			ShowValue();
			base.OnValidating(e);
		}

		void ISupportInitialize.BeginInit()
		{
			_initializing++;
		}

		void ISupportInitialize.EndInit()
		{
			_initializing--;
			ShowValue();
		}
	}
}
