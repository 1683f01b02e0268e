/*
 * A label styled as a link, with the hand cursor and mouse highlighting on. Its colors come from
 * the link-label colors of the current layout set, never from a color set passed in.
 */
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Labels {
    /// <summary>
    /// ein einfacher link für bspw. INFO?!
    /// </summary>
    public class PELMETRALinkLabel: PELMETRALabel,IE2KGUILayoutSetAwareControl {
        public PELMETRALinkLabel() {
            EnableMouseHighLighting = true;
            Cursor = System.Windows.Forms.Cursors.Hand;
        }

        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null) {

            // The incoming yCS is ignored; the current layout set's link-label colors are used
            // every time.
            PELMETRALabelColorSet ycs = E2KGUILayout.CurrentSet.CommonColors.LinkLabels;

            base.OnPELMETRAApplyGUILayoutSet(yRefreshType, ycs);
            // Set again after the base call so that highlighting stays on.
            EnableMouseHighLighting = true;
        }

        protected override bool GetDefaultEnableMouseHighLighting() {
            return true;
        }



    }
}
