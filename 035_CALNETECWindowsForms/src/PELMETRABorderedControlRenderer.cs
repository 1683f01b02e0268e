using CALNETEC.Common;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
  /// <summary>
  /// Bietet statische PELMETRAName-methods für das zeichnen von <see cref="IE2KBorderedControl"/>-Controls bereit.<br />
  /// Dieser Helper rendert die Borders etc.
  /// </summary>
  public static class PELMETRABorderedControlRenderer
  {
    #region Statisch Methods

    #region statische PELMETRADrawBorders()

    /// <summary>
    /// Zeichnet die Borders des <see cref="IE2KBorderedControl"/> statisch
    /// </summary>
    public static void PELMETRADrawBorders(IE2KBorderedControl bc, PaintEventArgs e, Rectangle yClientRectangle)
    {
      // Margin and extra padding are added per side and passed as the drawing inset.
      PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, yClientRectangle, bc.Borders, bc.BorderColor, bc.BorderMargin + bc.BorderExtraPadding);
    }
    #endregion

    #region ErmittelnPadding

    /// <summary>
    /// Liefert das Padding, das sich aus den Einstellungen für die Borders ergibt.
    /// </summary>
    public static Padding PELMETRAGetPaddingResultingFromBorders(IE2KBorderedControl bc)
    {
      Padding r = Padding.Empty;
      // A bordered object that is not a Control gets Padding.Empty.
      if (bc is Control)
      {
        // Each side counts 1 when its border flag is set, reserving one pixel for the line.
        int iLeft = (((bc.Borders & PELMETRABorderStyle.Left) == PELMETRABorderStyle.Left) ? 1 : 0);
        int iRight = (((bc.Borders & PELMETRABorderStyle.Right) == PELMETRABorderStyle.Right) ? 1 : 0);
        int iTop = (((bc.Borders & PELMETRABorderStyle.Top) == PELMETRABorderStyle.Top) ? 1 : 0);
        int iBottom = (((bc.Borders & PELMETRABorderStyle.Bottom) == PELMETRABorderStyle.Bottom) ? 1 : 0);

        // Sides with a positive margin get one more pixel.
        Padding pm = new Padding(bc.BorderMargin.Left > 0 ? 1 : 0, bc.BorderMargin.Top > 0 ? 1 : 0,
          bc.BorderMargin.Right > 0 ? 1 : 0, bc.BorderMargin.Bottom > 0 ? 1 : 0);

        // Per side this is max(margin, border) plus the extra pixel plus extra padding. Left
        // margin 3 with a left border and extra 2 gives max(3,1)+1+2 = 6. Margin 0 with a border
        // and extra 0 gives 1.
        r = new Padding(PELMETRAMathHelpers.Max(bc.BorderMargin.Left, iLeft) + pm.Left + bc.BorderExtraPadding.Left,
          PELMETRAMathHelpers.Max(bc.BorderMargin.Top, iTop) + pm.Top + bc.BorderExtraPadding.Top,
          PELMETRAMathHelpers.Max(bc.BorderMargin.Right, iRight) + pm.Right + bc.BorderExtraPadding.Right,
          PELMETRAMathHelpers.Max(bc.BorderMargin.Bottom, iBottom) + pm.Bottom + bc.BorderExtraPadding.Bottom);
      }
      return r;
    }

    /// <summary>
    /// Liefert das Padding, das sich aus den Einstellungen für die Borders ergibt.
    /// </summary>
    public static Padding PELMETRAGetEffectiveMaximumPadding(IE2KBorderedControl bc)
    {
        return PELMETRAGetPadding(bc, false);
    }

    /// <summary>
    /// Liefert das Padding, das sich aus den Einstellungen für die Borders ergibt.
    /// </summary>
    /// <param name="yResetPadding">Wenn <see langword="True"/> wird nur das von den Borders abhängige Padding zurückgeliefert.<br />
    /// Andernfalls wird das Padding der Funktion mit den Bordereinstellungen verglichen und die jeweils größeren Offsets zurückgeliefert.</param>
    public static Padding PELMETRAGetPadding(IE2KBorderedControl bc, bool yResetPadding)
    {
      Padding r = Padding.Empty;
      if (bc is Control c)
      {
        Padding pfb = PELMETRAGetPaddingResultingFromBorders(bc);
        // A reset returns only the border-derived padding. Otherwise each side takes the larger of
        // the current Padding and that value, so padding never shrinks.
        if (yResetPadding)
          r = new Padding(pfb.Left, pfb.Top, pfb.Right, pfb.Bottom);
        else
          r = new Padding(PELMETRAMathHelpers.Max(c.Padding.Left, pfb.Left), PELMETRAMathHelpers.Max(c.Padding.Top, pfb.Top),
            PELMETRAMathHelpers.Max(c.Padding.Right, pfb.Right), PELMETRAMathHelpers.Max(c.Padding.Bottom, pfb.Bottom));
      }
      return r;
    }
    #endregion

    #endregion
  }
}
