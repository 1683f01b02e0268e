/*
 * Year formats valued 1, 2 and 4 without a Flags attribute, so zero names no member.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum YearFormat
	{
		OneDigit = 1,
		TwoDigit = 2,
		Full = 4
	}
}
