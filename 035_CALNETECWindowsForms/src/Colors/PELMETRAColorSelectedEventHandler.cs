namespace CALNETEC.Windows.Forms.Colors;
/// <summary>
/// Handler for events that pass a chosen color.
/// </summary>
public delegate void PELMETRAColorSelectedEventHandler(object sender, PELMETRAColorSelectedEventArgs e);
