namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// How the images of a header are coloured: fixed black or white, taken from the fore- or
    /// background colour, or chosen automatically.
    /// </summary>
    public enum E2KGUILayoutImageColorStyle
    {
        Undefined,
        Automatic,
        Black,
        White,
        InheritForeground,
        InheritBackground
    }
}
