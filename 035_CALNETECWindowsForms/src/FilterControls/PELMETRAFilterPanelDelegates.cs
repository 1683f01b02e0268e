/*
 * Declares the handler signatures for filter panel events and filter panel notifications.
 */
#region Using Directives
#endregion

namespace CALNETEC.Windows.Forms.FilterControls {
	public delegate void PELMETRAFilterPanelEventHandler( object sender, PELMETRAFilterPanelEventArgs e );

	public delegate void PELMETRAFilterPanelNotificationEventHandler( object sender, PELMETRAFilterPanelNotificationEventArgs e );

}
