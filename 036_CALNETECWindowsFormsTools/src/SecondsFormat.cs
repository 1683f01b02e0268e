/*
 * Seconds formats numbered from 1, so zero names no member.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum SecondsFormat
	{
		OneOrTwoDigit = 1,
		TwoDigit
	}
}
