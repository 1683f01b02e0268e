/*
 * Stores three width settings for a ribbon button: an auto-width flag, an auto-width padding and a
 * minimum width. The defaults are true, 0 and 0. The class is marked Serializable. It only holds
 * these values; the code that reads them decides how they affect a button's width.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Ribbons {
  [Serializable]
  public class PELMETRARibbonButtonLayoutStyle {

    #region Private Fields

    private int _autoWidthPadding = 0;

    private int _minimumWidth = 0;

    private bool _autoWidth = true;

    #endregion

    #region Construction and Deconstruction

    public PELMETRARibbonButtonLayoutStyle(bool yAutoWidth = true, int yAutoWidthPadding = 0, int yMinimumWidth = 0) {
      _autoWidth = yAutoWidth;
      _autoWidthPadding = yAutoWidthPadding;
      _minimumWidth = yMinimumWidth;
    }

    /// <summary>
    /// Overwrites all three values with those of other. other must not be null, since its
    /// properties are read directly.
    /// </summary>
    public void ApplyFrom(PELMETRARibbonButtonLayoutStyle other) {
      _autoWidth = other.AutoWidth;
      _autoWidthPadding = other.AutoWidthPadding;
      _minimumWidth = other.MinimumWidth;
    }

    #endregion

    #region Public Properties

    public bool AutoWidth {
      get {
        return _autoWidth;
      }
      set {
        _autoWidth = value;
      }
    }

    public int AutoWidthPadding {
      get {
        return _autoWidthPadding;
      }
      set {
        _autoWidthPadding = value;
      }
    }

    public int MinimumWidth {
      get {
        return _minimumWidth;
      }
      set {
        _minimumWidth = value;
      }
    }

    #endregion


  }
}
