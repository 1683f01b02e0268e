/*
 * Variable data types numbered 0 to 12 in one unbroken run; Undefined (0) is the default value.
 */
using System;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
	[Serializable]
	public enum E2KUDVDataType
	{
		Undefined = 0,
		Group = 1,
		Text = 2,
		Integer = 3,
		Currency = 4,
		Double = 5,
		Date = 6,
		Boolean = 7,
		ThreeState = 8,
		SingleSelection = 9,
		MultiSelection = 10,
		MultiLineText = 11,
		Message = 12
	}
}
