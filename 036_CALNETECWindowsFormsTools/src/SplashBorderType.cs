/*
 * Splash border types where Border3D is zero and thus the default.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum SplashBorderType
	{
		Border3D,   // default
		None  
	}
}
