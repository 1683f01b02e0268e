/*
 * Numeric kinds; 2 is unused, so (PELMETRANumericType)2 has no name.
 */
using System;

namespace CALNETEC.Windows.Forms.TextBoxes
{
	[Serializable]
	public enum PELMETRANumericType 
	{
		Undefined				= 0,
		Integer					= 1,
		Currency				= 3,
		Percentage				= 4,
		Decimal					= 5,
		Double					= 6
	}
}
