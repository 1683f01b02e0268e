/*
 * A flow layout item that reuses its label base unchanged, except that it always reports itself as
 * selectable.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FlowLayoutItems
{
    public class PELMETRAFlowLayoutItemFlatButton : PELMETRAFlowLayoutItemLabel
    {
        public PELMETRAFlowLayoutItemFlatButton( PELMETRAFlowLayoutItem yItem, PELMETRAFlowLayoutControlLabelStyle yDefaultStyle ) : base( yItem, yDefaultStyle )
        {
        }

        /// <summary>
        /// Returns true whatever the item or style passed to the constructor.
        /// </summary>
        public override bool IsSelectable()
        {
            return true;
        }
    }
}
