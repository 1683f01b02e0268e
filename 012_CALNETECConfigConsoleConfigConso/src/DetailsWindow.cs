using System.Windows.Forms;
namespace CALNETEC.Windows.Forms {
	/// <summary>
	/// The window in which the console shows the details of nodes; handed to node handlers
	/// through ConsoleNodesArgs.DetailsWindow.
	/// </summary>
	public class DetailsWindow:Form {
	}
}
