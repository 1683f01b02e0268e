/*
 * Wraps a value's formatted text in an opening and a closing tag, ending with CRLF; the non-inline
 * form also breaks the line after the opening tag.
 */
using System;

namespace CALNETEC.Common
{
	[Serializable]
	public class PropertyToXml
	{
		public static string PropertyToXML(string tag, object val)
		{
			return PropertyToXML(tag, val, false);
		}

		public static string PropertyToXML(string tag, object val, bool inline)
		{
			if (! inline)
				return string.Format("<" + tag + ">\r\n{0}</" + tag + ">\r\n", val);
			else
				return string.Format("<" + tag + ">{0}</" + tag + ">\r\n", val);
		}
	}
}
