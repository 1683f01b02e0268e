using System;

namespace CALNETEC.Windows.Forms.Tools
{
	/// <summary>
	/// Where a StatusBarAdvPanel lines up its child controls.
	/// </summary>
	[Serializable]
	public enum HorzFlowAlign
	{
		Left,
		Center,
		Right
	}
}
