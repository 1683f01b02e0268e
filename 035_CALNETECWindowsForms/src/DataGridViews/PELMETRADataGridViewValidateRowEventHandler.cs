/*
 * Handler for events that pass a PELMETRADataGridViewValidateRowEventArgs along with their sender.
 */
namespace CALNETEC.Windows.Forms.DataGridViews {
	public delegate void PELMETRADataGridViewValidateRowEventHandler(object sender, PELMETRADataGridViewValidateRowEventArgs e);
}
