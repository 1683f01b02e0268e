using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Base of the form inputs: an &lt;input&gt; tag of the given type whose id and name are the
	/// same, so that the form posts it under its id.
	/// </summary>
	[Serializable]
	public class HTMLInputBase : HTMLTag
	{
		public HTMLInputBase(string yID, string yType) : base("input")
		{
			ID = yID;
			Name = yID;
			Attributes["type"] = yType;
		}
	}
}
