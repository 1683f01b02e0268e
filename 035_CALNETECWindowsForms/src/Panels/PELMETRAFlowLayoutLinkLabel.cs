/*
 * A link label that, when handed a flow-layout set, applies that set's LinkLabels entry through
 * the inherited OnPELMETRAApplyGUILayoutSet; a null set is ignored.
 */
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Panels
{
   #region PELMETRAFlowLayoutLinkLabel

   public class PELMETRAFlowLayoutLinkLabel : PELMETRALinkLabel,
                                         IE2KFlowLayoutLabelBase
   {
      #region ctor
      #endregion ctor

      #region IE2KFlowLayoutLabelBase Member

      /// <summary>
      /// Explicit interface member, so it is reachable only through an IE2KFlowLayoutLabelBase
      /// reference.
      /// </summary>
      void IE2KFlowLayoutLabelBase.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelFlowLayoutSet yCS)
      {
         if (yCS != null)
         {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType, yCS.LinkLabels);
         }
      }

      #endregion IE2KFlowLayoutLabelBase Member
   }
   #endregion PELMETRAFlowLayoutLinkLabel
}
