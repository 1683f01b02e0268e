/*
 * Declares where a new dashboard panel is placed, how panels are auto-sized and which way they
 * flow. It also declares delegates for panel events, including cancelable and handled variants.
 */
using CALNETEC.Common;
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels.Dashboard {
    /// <summary>
    /// InsertBeforeFirst is 0, so an unset value places the new panel first.
    /// </summary>
    [Serializable]
    public enum PELMETRADashboardNewPanelPositionType {

        /// <summary>
        /// add drag & drop panel as new first panel
        /// </summary>
        InsertBeforeFirst,

        /// <summary>
        /// add drag & drop panel after last
        /// </summary>
        AddAfterLast
    }// PELMETRADashboardNewPanelPositionType

    [Serializable]
    public enum PELMETRADashboardPanelAutoSizeType {

        None,

        AllSameSize,

        ZoomSelected,

    }// PELMETRADashboardPanelAutoSizeType

    public delegate void PELMETRADashboardPanelCancelEventHandler( object sender, PELMETRADashboardPanelCancelEventArgs e );

    public delegate void PELMETRADashboardPanelEventHandler( object sender, PELMETRADashboardPanelEventArgs e );

    public delegate void PELMETRADashboardPanelHandledEventHandler( object sender, PELMETRADashboardPanelHandledEventArgs e );

    [Serializable]
    public enum PELMETRAFlowDirection {

        /// <summary>
        /// None is 0, so an unset value means None rather than LeftToRight.
        /// </summary>
        None,

        LeftToRight,

        TopDown,

        RightToLeft,

        BottomUp

    }// PELMETRAFlowDirection
}
