using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels.Dashboard {
    /// <summary>
    /// interface for control that are embedded into PELMETRADashboardPane
    /// </summary>
    public interface IE2KDashboardAwareControl {

        /// <summary>
        /// if inherited and called back by its owner PELMETRADashboardPanelHead
        /// it can cancel the close operation
        /// otherwise this control is closed by its owner
        /// </summary>
        /// <returns>if true the operation is cancelled</returns>
        bool OnCloseClick();


        /// <summary>
        /// defautl true -> inherit this interface if the control shouuld not be removed
        /// </summary>
        /// <returns></returns>
        bool OnCanBeRemoved();

    }// IE2KDashboardAwareControl
}
