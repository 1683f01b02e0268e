using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Represents the &lt;head&gt; tag: the content type with the encoding, the meta variables and
	/// the title come first, then the child objects (links, scripts).
	/// </summary>
	[Serializable]
	public class HTMLHead : HTMLFullNewLineTag
	{
		#region Variables
		private string _title = "";
		private Encoding _contentEncoding = Encoding.UTF8;
		private List<HTMLMetaVariable> _variables = new List<HTMLMetaVariable>();
		#endregion

		public HTMLHead() : base("head")
		{
		}

		#region Properties
		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		/// <summary>
		/// The encoding named in the content type; HTMLDocument also saves with it.
		/// </summary>
		public Encoding ContentEncoding
		{
			get { return _contentEncoding; }
			set { _contentEncoding = value; }
		}

		public List<HTMLMetaVariable> Variables
		{
			get { return _variables; }
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// The head always holds the content type, so it is never written as an empty tag.
		/// </summary>
		protected override bool TagHasContent()
		{
			return true;
		}

		protected override void WriteInnerText(TextWriter yWriter)
		{
			yWriter.Write("<meta http-equiv=\"Content-Type\" content=\"text/html; charset={0}\"/>\r\n", _contentEncoding.WebName);
			foreach (HTMLMetaVariable lVariable in _variables)
			{
				lVariable.WriteHTMLContent(yWriter);
			}
			if (!string.IsNullOrEmpty(_title))
			{
				yWriter.Write("<title>{0}</title>\r\n", EncodeDocumentText(_title));
			}
			base.WriteInnerText(yWriter);
		}
		#endregion
	}

	/// <summary>
	/// Represents a &lt;meta name="..." content="..."&gt; tag of the head.
	/// </summary>
	[Serializable]
	public class HTMLMetaVariable : HTMLNewLineTag
	{
		public HTMLMetaVariable(string yName, string yContent) : base("meta")
		{
			Attributes["name"] = yName;
			Attributes["content"] = yContent;
		}
	}

	/// <summary>
	/// Represents a &lt;link rel="..." href="..."&gt; tag of the head, e.g. a style sheet.
	/// </summary>
	[Serializable]
	public class HTMLHeadLinkRef : HTMLNewLineTag
	{
		public HTMLHeadLinkRef() : base("link")
		{
		}

		public string Rel
		{
			get { return Attributes["rel"]; }
			set { Attributes["rel"] = value; }
		}

		public string HRef
		{
			get { return Attributes["href"]; }
			set { Attributes["href"] = value; }
		}
	}

	/// <summary>
	/// Represents a &lt;script&gt; tag of the head, loading a script file or holding the code added
	/// as literal. As a HTMLScript it always has content, so it gets an end tag.
	/// </summary>
	[Serializable]
	public class HTMLHeadScriptRef : HTMLScript
	{
		public HTMLHeadScriptRef()
		{
		}

		public string SRC
		{
			get { return Attributes["src"]; }
			set { Attributes["src"] = value; }
		}
	}
}
