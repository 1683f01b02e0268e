/*
 * Represents a comment node whose markup form drops leading whitespace and wraps the text in
 * comment delimiters with one space on each side, while InnerText keeps the text as given.
 */
using System;

namespace CALNETEC.Common.MarkupLanguage
{
	[Serializable]
	public class MLComment : MLNode
	{
		private string _innerText = "";

		protected MLComment()
		{
		}

		public MLComment(string yCommentText, MLNode yParent, MLDocument yDocument)
			: base(MLNodeTyp.Kommentar, yParent, yDocument)
		{
			_innerText = yCommentText;
		}

		public override string InnerText
		{
			get { return _innerText; }
		}

		public override string OuterML
		{
			get { return "<!-- "+InnerText.TrimStart()+" -->"; }
		}
	}
}
