/*
 * Three slide styles numbered from zero, so the default is Horizontal.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum SlideStyle
	{
		Horizontal, Vertical, Default
	}
}
