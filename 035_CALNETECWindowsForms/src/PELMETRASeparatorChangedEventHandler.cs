/*
 * Declares the handler signature for events that report a changed separator.
 */
namespace CALNETEC.Windows.Forms
{
    public delegate void PELMETRASeparatorChangedEventHandler(object sender, PELMETRASeparatorChangedEventArgs e);
}
