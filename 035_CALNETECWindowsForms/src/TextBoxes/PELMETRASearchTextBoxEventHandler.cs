/*
 * Event delegate taking an object sender and PELMETRASearchTextBoxEventArgs.
 */
namespace CALNETEC.Windows.Forms.TextBoxes
{
	public delegate void PELMETRASearchTextBoxEventHandler(object sender, PELMETRASearchTextBoxEventArgs e); 
}
