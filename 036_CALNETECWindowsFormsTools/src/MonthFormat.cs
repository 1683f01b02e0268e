/*
 * Month formats numbered 1 to 4, so zero names no member.
 */
using System.ComponentModel.Design;

namespace CALNETEC.Windows.Forms.Tools
{
	public enum MonthFormat
	{
		OneOrTwoDigit = 1,
		TwoDigit, 
		AbbreviatedName,
		FullName
	}
}
