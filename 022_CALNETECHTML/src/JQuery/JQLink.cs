/*
 * Link whose JQAttribute property creates a JQAttributes bound to this link on first access and
 * returns that same instance afterwards.
 */
using System;

namespace CALNETEC.HTML.JQuery
{
	[Serializable]
	public class JQLink:HTMLLink
	{
		JQAttributes _jqAttributes = null;

		public JQLink()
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
	}
}
