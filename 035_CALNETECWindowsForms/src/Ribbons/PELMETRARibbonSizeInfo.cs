/*
 * Captures the ribbon heights computed for one font in a serializable struct, and carries that
 * struct in an event-args class. The renderer measures text once when the struct is built, so
 * consumers read fixed numbers afterwards. A new instance is needed whenever the font changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Ribbons {
  [Serializable]
  public class PELMETRARibbonSizeInfoEventArgs : EventArgs {

    #region Private Fields

    private PELMETRARibbonSizeInfo _sizeInfo;

    #endregion

    #region Construction and Deconstruction

    public PELMETRARibbonSizeInfoEventArgs(PELMETRARibbonSizeInfo ySizeInfo)
      : base() {
      _sizeInfo = ySizeInfo;
    }

    #endregion

    #region Public Properties

    public PELMETRARibbonSizeInfo SizeInfo {
      get {
        return _sizeInfo;
      }
    }

    #endregion
    
  }

  [Serializable]
  public struct PELMETRARibbonSizeInfo {

    public int TabGroupContentPanelHeight;
    public int TabBarsHeight;
    public int TabGroupCaptionHeight;
    public int TabGroupOverallHeight;
    public int TabHeadHeight;

    /// <summary>
    /// TabBarsHeight always equals TabGroupOverallHeight, because GetTabBarsHeight just returns
    /// that value. Example: if "Wg" measures 13 px high, TabGroupCaptionHeight is max(16, 13 + 2) =
    /// 16 and TabHeadHeight is 13 + 5 + 4 = 22.
    /// </summary>
    public PELMETRARibbonSizeInfo(Font yFont) {
      this.TabGroupContentPanelHeight = PELMETRARibbonRenderer.GetTabGroupContentPanelHeight(yFont);
      this.TabBarsHeight = PELMETRARibbonRenderer.GetTabBarsHeight(yFont);
      this.TabGroupCaptionHeight = PELMETRARibbonRenderer.GetTabGroupCaptionHeight(yFont);
      this.TabGroupOverallHeight = PELMETRARibbonRenderer.GetTabGroupOverallHeight(yFont);
      this.TabHeadHeight = PELMETRARibbonRenderer.GetTabHeadHeight(yFont);
    }
  }
}
