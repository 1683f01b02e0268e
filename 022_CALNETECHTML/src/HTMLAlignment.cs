using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Horizontal alignment of HTML content
	/// </summary>
	[Serializable()]
	public enum HTMLAlignment
	{
		/// <summary>
		/// left aligned
		/// </summary>
		Left = 0,

		/// <summary>
		/// right aligned
		/// </summary>
		Right = 1,

		/// <summary>
		/// centered
		/// </summary>
		Center = 2
	}
}
