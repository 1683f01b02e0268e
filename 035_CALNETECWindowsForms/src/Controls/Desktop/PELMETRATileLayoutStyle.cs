using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// How PELMETRADesktopTileItemLayoutPanel places its tiles; None keeps the stored positions.
    /// </summary>
    [Serializable]
    public enum PELMETRATileLayoutStyle
    {
        None,
        Tiled,
        LeftToRight,
        TopDown,
    }
}
