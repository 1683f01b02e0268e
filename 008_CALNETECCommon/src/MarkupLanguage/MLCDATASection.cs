/*
 * Represents a CDATA section node whose text is written without escaping between the CDATA markers
 * and is also returned as its InnerText.
 */
using System;

namespace CALNETEC.Common.MarkupLanguage
{
	[Serializable]
	public class MLCDATASection : MLNode
	{
		private string _innerText = "";

		protected MLCDATASection()
		{
		}

		public MLCDATASection(string yCDATAText, MLNode yParent, MLDocument yDocument)
			: base(MLNodeTyp.CDATASection, yParent, yDocument)
		{
			_innerText = yCDATAText;
		}

		public override string InnerText
		{
			get { return _innerText; }
		}

		public override string OuterML
		{
			get { return "<![CDATA["+InnerText+"]]>"; }
		}
	}
}
