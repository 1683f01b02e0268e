/*
 * Splash positions numbered from zero, so the default value is SystemTray.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum SplashAlignment
	{
		SystemTray,
		Center,
		LeftTop,
		LeftBottom,
		RightTop,
		RightBottom,
		Custom
	}
}
