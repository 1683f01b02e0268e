/*
 * Event delegate taking an object sender and PELMETRATabePageInfoEventArgs.
 */
namespace CALNETEC.Windows.Forms.TabControls
{
	public delegate void PELMETRATabePageInfoEventHandler(object sender, PELMETRATabePageInfoEventArgs e); 
}
