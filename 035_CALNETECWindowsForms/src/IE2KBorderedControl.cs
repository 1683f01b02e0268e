using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Control mit einstellbaren Borders (gezeichnet von <see cref="PELMETRABorderedControlRenderer"/>).
    /// </summary>
    public interface IE2KBorderedControl
    {
        PELMETRABorderStyle Borders { get; set; }

        Color BorderColor { get; set; }

        Padding BorderMargin { get; set; }

        Padding BorderExtraPadding { get; set; }

        void PELMETRAApplyPadding(bool yResetPadding);
    }
}
