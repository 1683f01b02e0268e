/*
 * Label element tag that can start with a text run and a for attribute pointing at the id of
 * another element.
 */
using System;

namespace CALNETEC.HTML.JQuery
{
	[Serializable]
	public class JQLabel : JQTag
	{
		public JQLabel()
			: base("label")
		{
		}

		public JQLabel(string yDisplayText)
			: this()
		{
			AddRun(yDisplayText);
		}

		public JQLabel(string yDisplayText, string yForID):this(yDisplayText)
		{
			For = yForID;
		}

		public string For
		{
			get { return Attributes["for", ""]; }
			set { Attributes["for"] = value; }
		}

	}
}
