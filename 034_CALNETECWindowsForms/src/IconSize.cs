using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Size of a shell icon: Small is the 16x16 icon, Large the 32x32 one.
	/// </summary>
	[Serializable]
	public enum IconSize
	{
		Small,
		Large
	}
}
