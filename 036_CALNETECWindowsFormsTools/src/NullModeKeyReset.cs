/*
 * Explicitly numbered 0 to 2, so the default value is ArrowKeys.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum NullModeKeyReset
	{
		ArrowKeys = 0,
		NumericKeys = 1,
		Any = 2,
	}
}
