namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Where a control added by E2XControlAdd goes in the z-order of its new parent.
    /// </summary>
    public enum PELMETRAControlZOrder
    {
        NoChange,
        BringToFront,
        SendToBack
    }
}
