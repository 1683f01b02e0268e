using System;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// Supplies nodes and tiles for the type names it knows; null means "not mine", so the
    /// PELMETRADesktopNodeManager asks the next provider.
    /// </summary>
    public interface IE2KDesktopItemInstanceProvider : IDisposable
    {
        PELMETRADesktopNodeBase CreateNode(string yTypeName);

        PELMETRADesktopTileItem CreateTileItem(PELMETRADesktopNodeBase yNode);
    }
}
