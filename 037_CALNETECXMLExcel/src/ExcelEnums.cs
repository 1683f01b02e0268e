namespace CALNETEC.XML.Excel
{
	/// <summary>
	/// see http://msdn.microsoft.com/de-DE/library/ff529602(v=office.12).aspx
	/// and http://msdn.microsoft.com/en-us/library/office/ff528258(v=office.12).aspx
	/// </summary>

	/// <summary> Documents whether a particular border applies to the left side of the cell </summary>
	public enum ExcelBorderPosition
	{
		Left = 0,
		Top = 1,
		Right = 2,
		Bottom = 3,
		DiagonalLeft = 4,
		/// <summary>
		/// The numbering skips 5. Every member has an explicit value, so adding a member never
		/// shifts the others.
		/// </summary>
		DiagonalRight = 6
	};


	/// <summary> Shows whether a value in a worksheet cell is a number, date, Boolean, or string </summary>
	public enum ExcelDataType
	{
		/// <summary>
		/// These four take the implicit values 0 to 3. A member inserted among them renumbers every
		/// later implicit one, while Error stays at 99.
		/// </summary>
		Number,
		DateTime,
		Boolean,
		String,
		Error = 99
	};	

	/// <summary> Specifies the horizontal alignment of an element</summary>
	public enum ExcelHorizontalAlignment
	{
		Automatic = 0,
		CenterAcrossSelection = 1,
		Fill = 2,
		Left = 3,
		Right = 4,
		Justify = 5,
		Distributed = 6,
		Center = 7,
		JustifyDistributed = 8,
	}

	/// <summary> Specifies whether a worksheet is printed in portrait mode, landscape mode, or default </summary>
	public enum ExcelLayoutOrientationType
	{
		/// <summary>
		/// Only two values exist. Portrait is 0, so it is also what
		/// default(ExcelLayoutOrientationType) yields.
		/// </summary>
		Portrait = 0,
		Landscape = 1
	};
	
	/// <summary> Specifies the style of a border around a range </summary>
	public enum ExcelLineStyle
	{
		None = 0,
		Continuous = 1,
		Dash = 2,
		Dot = 3,
		DashDot = 4,
		DashDotDot = 5,
		SlantDashDot = 6,
		Double = 7
	};

	/// <summary> Determine the pattern that is applied to the interior of a cell </summary>
	public enum ExcelPatternType
	{
		/// <summary>
		/// None is 0, so an unset ExcelPatternType field reads as no pattern.
		/// </summary>
		None = 0,
		Solid = 1,
		Gray75 = 2,
		Gray50 = 3,
		Gray25 = 4,
		Gray125 = 5,
		Gray0625 = 6,
		HorzStripe = 7,
		VertStripe = 8,
		ReverseDiagStripe = 9,
		DiagStripe = 10,
		DiagCross = 11,
		ThickDiagCross = 12, 
		ThinHorzStripe = 13,
		ThinVertStripe = 14, 
		ThinReverseDiagStripe = 15,
		ThinDiagStripe = 16,
		ThinHorzCross = 17,
		ThinDiagCross = 18
	};

	/// <summary>Provides constants that specifies the subscript or superscript formatting of text </summary>
	public enum ExcelTextVerticalAlignType
	{
		None = 0,
		Subscript = 1,
		Superscript = 2
	};

	/// <summary>Indicates the underline style to apply to text. </summary>
	public enum ExcelUnderlineStyle
	{
		None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 3,
        DoubleAccounting = 4
	};
	
	/// <summary> Specifies the vertical alignment of text for an object </summary>
	public enum ExcelVerticalAlignment
	{
		Automatic = 0,
		Top = 1,
		Bottom = 2,
		Center = 3,
		Justify = 4,
		Distributed = 5,
		JustifyDistributed = 6
	};
	
}
