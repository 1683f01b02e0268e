/*
 * Serializable container for ribbon styles. Its nested serializable class groups a button's
 * _normal, _over and _down gradients with a frame color that starts as Color.Empty.
 */
using CALNETEC.Common;
using System;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Ribbons {
  [Serializable]
  public class PELMETRARibbonStyleSet {

    #region Construction and Deconstruction

    public PELMETRARibbonStyleSet() {
    }

    #endregion

    /// <summary>
    /// Kapselt die Style-Informationen zu einem Button
    /// </summary>
    [Serializable]
    public class PELMETRARibbonButtonStyleSet {

      #region Private Fields

      private PELMETRAGradient _normal;

      private PELMETRAGradient _over;

      private PELMETRAGradient _down;

      private Color _frameColor = Color.Empty;

      #endregion

      #region Construction and Deconstruction

      public PELMETRARibbonButtonStyleSet() {
      }

      #endregion

    }
  }
}
