namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Whether a header draws a hatch texture over its background.
    /// </summary>
    public enum PELMETRAHatchTextureStyle
    {
        None,
        Standard
    }
}
