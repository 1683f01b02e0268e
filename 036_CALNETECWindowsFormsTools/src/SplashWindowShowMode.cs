/*
 * Internal splash show modes numbered from zero, so the default is Modeless.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	internal enum SplashWindowShowMode
	{
		Modeless,
		DisableOwner,
		Modal
	}
}
