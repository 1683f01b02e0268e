using System;

namespace CALNETEC.HTML
{
	/// <summary>
	/// Enumandor for HTML Cell Borders. They can be combined, in order
	/// to generate borders accordingly.
	/// </summary>
	[Serializable()]
	[Flags()]
	public enum HTMLCellBorder
	{
		/// <summary>
		/// default, not a line
		/// </summary>
		None = 0,

		/// <summary>
		/// top line of cell
		/// </summary>
		Top = 1,

		/// <summary>
		/// bottom line of cell
		/// </summary>
		Bottom = 2,

		/// <summary>
		/// left line of cell
		/// </summary>
		Left = 4,

		/// <summary>
		/// right line of cell
		/// </summary>
		Right = 8
	}
	
	/// <summary>
	/// Enumandor for HTML Cell Styles corresponding to the CSS Definition.
	/// </summary>
	[Serializable()]
	public enum HTMLCellBorderStyle
	{
		/// <summary>
		/// default, no border
		/// </summary>
		None = 0,

		/// <summary>
		/// no border
		/// </summary>
		Hidden = 1,

		/// <summary>
		/// dotted border (partitial as dots, partitial invisible)
		/// </summary>
		Dotted = 2,

		/// <summary>
		/// dashed border
		/// </summary>
		Dashed = 3,

		/// <summary>
		/// solid border
		/// </summary>
		Solid = 4,

		/// <summary>
		/// double border (two solid lines with a gap between)
		/// </summary>
		Double = 5,

		/// <summary>
		/// 3D grooved border
		/// </summary>
		Groove = 6,

		/// <summary>
		/// 3D ridged border
		/// </summary>
		Ridge = 7,

		/// <summary>
		/// 3D inset border
		/// </summary>
		Inset = 8,

		/// <summary>
		/// 3D outset border
		/// </summary>
		Outset = 9,

		/// <summary>
		/// use border of parent
		/// </summary>
		Inherit = 10
	}

	/// <summary>
	/// Represents the valid alignment for the cell content (only in vertical direction).
	/// </summary>
	[Serializable()]
	public enum HTMLCellVAlign
	{
		/// <summary>
		/// no value, not rendered
		/// </summary>
		undefined = 0,

		/// <summary>
		/// top alignment of the content
		/// </summary>
		top = 1,

		/// <summary>
		/// middle alignment of the content
		/// </summary>
		middle = 2,

		/// <summary>
		/// bottom alignment of the content
		/// </summary>
		bottom = 3,

		/// <summary>
		/// baseline of the content
		/// </summary>
		baseline = 4			
	}
}
