using System.Drawing;

namespace CALNETEC.Windows.Forms.Colors;
/// <summary>
/// Owner of a color selection popup; the popup hands the picked fore or back color to it.
/// </summary>
public interface IE2KColorSelectionControl
{
    void SetForeColor(Color yForeColor);

    void SetBackColor(Color yBackColor);
}
