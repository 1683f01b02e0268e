/*
 * Ways a splash closes (done, canceled or timed out), defaulting to Done.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public enum SplashCloseType
	{
		Done,
		Canceled,
		TimedOut
	}
}
