/*
 * Click event signature taking XPTaskBarItemClickArgs and an object sender.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void XPTaskBarItemClickHandler(object sender, XPTaskBarItemClickArgs e);
}
