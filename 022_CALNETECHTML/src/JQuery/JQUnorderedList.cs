/*
 * Serializable class with only an empty constructor and no members.
 */
using System;

namespace CALNETEC.HTML.JQuery
{
	[Serializable]
	public class JQUnorderedList
	{
		public JQUnorderedList()
		{
		}
	}
}
