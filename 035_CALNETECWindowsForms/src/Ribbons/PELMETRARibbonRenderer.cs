using System;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Ribbons {
  /// <summary>
  /// Static helper that works out ribbon heights from a font and hands out shared glyph images; all
  /// heights grow with the font size.
  /// </summary>
  public static class PELMETRARibbonRenderer {

    #region Private Fields

    private static object _lockObjectDropDownImage = new object();
    private static Image _dropDownArrowImage = null;
    /// <summary>
    /// Stays at 16x16 until DropDownArrowImage is first read and finds an image, so read that
    /// property before relying on this size.
    /// </summary>
    private static Size _dropDownArrowSize = new Size(16, 16);
    private static object _lockObjectSelectedButtonImage = new object();
    private static Image _selectedButtonImage = null;

    #endregion

    #region Public Fields

    public static Padding RIBBON_BAND_PADDING_FRAME = new Padding(0, 3, 1, 3);
    public static Padding TAB_HEAD_PADDING_FRAME = new Padding(0, 1, 4, 1);
    public static Padding TAB_HEAD_LABEL_PADDING = new Padding(0, 5, 0, 4);
    public static Padding TAB_BAR_PADDING_FRAME = new Padding(0, 0, 0, 0);
    public static Padding TAB_GROUP_PADDING_FRAME = new Padding(1, 1, 1, 1);

    #endregion

    #region Private Properties

    private static E2KGUILayoutSet ALS {
      get {
        return E2KGUILayout.CurrentSet;
      }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Das Symbol für ein Button mit Dropdown.
    /// </summary>
    public static Image DropDownArrowImage {
      get {
        // Lazy load under a lock; if the image lookup returns null, every later call tries again.
        lock (_lockObjectDropDownImage) {
          if (_dropDownArrowImage == null) {
            _dropDownArrowImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.MENUS.RibbonDropDownArrow);
            if (_dropDownArrowImage != null) {
              // The arrow size is updated only when an image is found, so a missing image leaves
              // the 16x16 default.
              _dropDownArrowSize = new Size(_dropDownArrowImage.Width, _dropDownArrowImage.Height);
            }
          }
        }
        return _dropDownArrowImage;
      }
    }

    /// <summary>
    /// Das Symbol für einen selektierten Button.
    /// </summary>
    public static Image SelectedButtonImage {
      get {
        lock (_lockObjectSelectedButtonImage) {
          if (_selectedButtonImage == null) {
            _selectedButtonImage = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.HINTS.Selected);
          }
        }
        return _selectedButtonImage;
      }
    }

    /// <summary>
    /// Not locked and not lazy: it only reflects the real image after DropDownArrowImage has been
    /// read once.
    /// </summary>
    public static Size DropDownArrowSize {
      get {
        return _dropDownArrowSize;
      }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Gibt die benötigte Höhe des Tab-Heads amhand der Schriftart zurück.
    /// </summary>
    /// <param name="yFont"></param>
    /// <returns></returns>
    public static int GetTabHeadHeight(Font yFont) {
      // "Wg" measures a cap height plus a descender, so the label fits any text in this font. With
      // padding 5+4, a 15 px measure gives 24.
      return TextRenderer.MeasureText("Wg", yFont, new Size(100, 100)).Height + TAB_HEAD_LABEL_PADDING.Vertical;
    }

    /// <summary>
    /// Gibt die benötigte Gesamthöhe der Tab-Bars (Bänder) zurück.
    /// </summary>
    /// <param name="yFont"></param>
    /// <returns></returns>
    public static int GetTabBarsHeight(Font yFont) {
      // The tab bar height equals one tab group's overall height, so the bars hold exactly one row
      // of groups.
      return GetTabGroupOverallHeight(yFont);
    }

    /// <summary>
    /// Gibt die benötigte Höhe der Überschrift der Tab-Gruppe zurück.
    /// </summary>
    /// <param name="yFont"></param>
    /// <returns></returns>
    public static int GetTabGroupCaptionHeight(Font yFont) {
      int calcedHeight = TextRenderer.MeasureText("Wg", yFont, new Size(100, 100)).Height;
      // Never below 16; a 13 px measure plus 2 gives 15, which is raised to 16.
      return Math.Max(16, calcedHeight + 2); // 2=Margin;
    }

    /// <summary>
    /// Gibt die Minimalhöhe für Buttons am aktuellen Schriftart zurück.
    /// </summary>
    /// <param name="yFont"></param>
    /// <returns></returns>
    public static int GetButtonsHeightWithFlowMargin(Font yFont) {
      int calcedHeight = PELMETRARibbonButton.GetOverallMinimumHeightWithFlowMargin(yFont);
      return Math.Max(16, calcedHeight + 2); // 2=Margin;
    }

    /// <summary>
    /// Gibt die ermittelte Gesamthöhe einer Tab-Gruppe zurück.
    /// </summary>
    /// <param name="yFont"></param>
    /// <returns></returns>
    public static int GetTabGroupOverallHeight(Font yFont) {
      // Button row plus frame padding (1+1) plus caption. For example 40 + 2 + 18 = 60.
      return GetButtonsHeightWithFlowMargin(yFont) + TAB_GROUP_PADDING_FRAME.Vertical + GetTabGroupCaptionHeight(yFont);
    }

    public static int GetTabGroupContentPanelHeight(Font yFont) {
      int calcedHeight = PELMETRARibbonButton.GetLargeButtonOverallHeightWithFlowMargin(yFont);
      return Math.Max(16, calcedHeight + 2); // 2=Margin;
    }

    #endregion
  }
}
