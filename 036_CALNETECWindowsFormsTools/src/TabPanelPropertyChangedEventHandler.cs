/*
 * Event signature whose sender is typed as ITabPanelData rather than object.
 */
namespace CALNETEC.Windows.Forms.Tools
{
	public delegate void TabPanelPropertyChangedEventHandler(ITabPanelData sender, TabPanelPropertyChangedEventArgs args);

}
