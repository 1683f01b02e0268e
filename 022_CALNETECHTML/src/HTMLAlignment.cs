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
		Center = 2,

		/// <summary>
		/// no alignment, the align attribute is written empty
		/// </summary>
		undefined = 3,

		/// <summary>
		/// default alignment, the content keeps the alignment it has
		/// </summary>
		align_default = 4
	}
}
