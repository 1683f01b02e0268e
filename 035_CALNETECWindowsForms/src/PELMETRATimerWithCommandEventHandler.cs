/*
 * Declares the handler signature used with PELMETRATimerWithCommandEventArgs.
 */
namespace CALNETEC.Windows.Forms
{
    public delegate void PELMETRATimerWithCommandEventHandler(object sender, PELMETRATimerWithCommandEventArgs e);
}
