using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// Which view PELMETRADesktopTileItemViewerControl shows; the tile panel is the default.
    /// </summary>
    [Serializable]
    public enum PELMETRADesktopTileItemViewerStyle
    {
        TiledView,
        ListView,
    }
}
