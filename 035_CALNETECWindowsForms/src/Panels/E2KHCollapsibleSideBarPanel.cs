using System.Drawing;

using CALNETEC.Windows.Forms.Collapsibles;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Erstellung 13.10.2014
    /// </summary>
    public class E2KHCollapsibleSideBarPanel : E2KHCollapsiblePanelBase
    {
        #region Constructor

        public E2KHCollapsibleSideBarPanel()
        {
        }

        /// <summary>
        /// Starts in the given state and size. Layout still waits for PELMETRAEndInit.
        /// </summary>
        public E2KHCollapsibleSideBarPanel(PELMETRACollapsibleState yPanelState, Size yExpandedSize) : base(yPanelState, yExpandedSize)
        {
        }
        #endregion

    }
}
