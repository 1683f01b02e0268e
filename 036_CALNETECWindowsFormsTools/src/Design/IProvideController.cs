/*
 * Exposes a CommandBarController through a single read-only property.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools.Design
{
	public interface IProvideController
	{
		CommandBarController Controller { get; }
	}
}
