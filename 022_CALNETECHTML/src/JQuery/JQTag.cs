/*
 * Generic tag base for the JQ classes, with a lazily created, cached JQAttributes and helpers that
 * add a child JQTag or JQDiv and return what AddObject gives back.
 */
using System;

namespace CALNETEC.HTML.JQuery
{
	[Serializable]
	public class JQTag:HTMLTag
	{
		private JQAttributes _jqAttributes = null;

		public JQTag()
		{
		}

		public JQTag(string yTagName):base(yTagName)
		{
		}

		///<summary>Auswahllogik für JQTags</summary>
		public JQAttributes JQAttribute
		{
			get
			{
				if (_jqAttributes == null)
				{
					_jqAttributes = new JQAttributes(this);
				}
				return _jqAttributes;
			}
		}	

		public JQTag AddJQTag(string yTagName)
		{
			var result = new JQTag(yTagName);
			return AddObject(result);
		}

		public JQDiv AddJQDiv()
		{
			var result = new JQDiv();
			return AddObject(result);
		}
	}
}
