/*
 * Option element tag whose value and selected state live in attributes; selected is written as
 * selected="selected" and removed when false.
 */
using System.Collections.Generic;

namespace CALNETEC.HTML.JQuery
{
	public class JQOption : JQTag
	{
		public JQOption():base("option")
		{
		}

		public JQOption(string yValue, bool ySelected):this()
		{
			Value = yValue;
			Selected = ySelected;
		}

		public JQOption(string yDisplayText, string yValue, bool ySelected)
			: this(yValue, ySelected)
		{
			AddRun(yDisplayText);
		}

		public string Value
		{
			get { return Attributes["value"]; }
			set { Attributes["value"] = value; }
		}

		public bool Selected
		{
			// Only the exact value "selected" counts, so any other value reads as false.
			get { return Attributes["selected"] == "selected";  }
			set
			{
				if (value)
				{
					Attributes["selected"] = "selected";
				}
				else
				{
					Attributes.Remove("selected");
				}
			}
		}
	}
}
