using System;
using System.Globalization;
using System.IO;

namespace CALNETEC.HTML
{
	/// <summary>
	/// A plain text, written HTML encoded.
	/// </summary>
	[Serializable]
	public class HTMLText : HTMLObject
	{
		private string _value = "";

		public HTMLText()
		{
		}

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			yWriter.Write(EncodeDocumentText(_value));
		}
	}

	/// <summary>
	/// The value of an attribute: any object, written as its text, HTML encoded and with quotes
	/// escaped, so that it can stand between the quotes of the attribute.
	/// </summary>
	[Serializable]
	public class HTMLValueText : HTMLObject
	{
		private object _value;

		public HTMLValueText()
		{
		}

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// The value as text; null reads as an empty string.
		/// </summary>
		public string ValueText
		{
			get { return Convert.ToString(_value, CultureInfo.InvariantCulture); }
			set { _value = value; }
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			yWriter.Write(EncodeDocumentText(ValueText).Replace("\"", "&quot;"));
		}
	}

	/// <summary>
	/// A text written as it is, e.g. ready HTML or "&amp;nbsp;".
	/// </summary>
	[Serializable]
	public class HTMLLiteral : HTMLObject
	{
		private string _literal = "";

		public HTMLLiteral()
		{
		}

		public string Literal
		{
			get { return _literal; }
			set { _literal = value; }
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			yWriter.Write(_literal);
		}
	}
}
