namespace CALNETEC.Windows.Forms.Container.Obsolete
{
    /// <summary>
    /// How a container follows the height of its content: not at all, only growing, or growing and
    /// shrinking.
    /// </summary>
    public enum PELMETRAAutoSizeMode
    {
        None,
        GrowOnly,
        GrowAndShrink
    }
}
