using CALNETEC.Windows.Forms.Ribbons;
using CALNETEC.Windows.Forms.TabbedMDI;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Main form of the GUI; <see cref="E2KGUIManager.ConnectMainForm(IE2KGUIMainForm)"/> attaches its
	/// tab controller and ribbon band.
	/// </summary>
	public interface IE2KGUIMainForm
	{
		PELMETRATabbedMDIController MDITabController { get; }

		PELMETRARibbonBand RibbonBand { get; }
	}
}
