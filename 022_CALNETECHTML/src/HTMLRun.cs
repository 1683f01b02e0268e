using System;
using System.IO;

namespace CALNETEC.HTML
{
	/// <summary>
	/// A run of text without a tag of its own; its font is written around the text. Child objects
	/// (e.g. literals or further runs) follow the text.
	/// </summary>
	[Serializable]
	public class HTMLRun : HTMLTag
	{
		private HTMLText _text = new HTMLText();

		public HTMLRun()
		{
		}

		public HTMLRun(string yText) : this()
		{
			_text.Value = yText;
		}

		public string Value
		{
			get { return _text.Value; }
			set { _text.Value = value; }
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			_text.WriteHTMLContent(yWriter);
			base.WriteInnerText(yWriter);
		}

		protected override void OnDocumentChanged(object sender, HTMLObjectEventArgs e)
		{
			_text.Document = this.Document;
			base.OnDocumentChanged(sender, e);
		}

		/// <summary>
		/// A run with text but no children still has content, so it is not written as an empty tag.
		/// </summary>
		protected override bool TagHasContent()
		{
			return base.TagHasContent() || _text.Value != "";
		}
	}

	/// <summary>
	/// Represents a HTML &lt;a&gt; tag around a text.
	/// </summary>
	[Serializable]
	public class HTMLLink : HTMLRun
	{
		public HTMLLink()
		{
			Tagname = "a";
		}

		public HTMLLink(string yText) : base(yText)
		{
			Tagname = "a";
		}

		public string HRef
		{
			get { return Attributes["href"]; }
			set { Attributes["href"] = value; }
		}
	}
}
