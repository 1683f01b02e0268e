/*
 * Declares three panel contracts. The first applies a label flow layout set. The second is a
 * simple list panel row with selection and size events that clears, reads, writes and validates
 * its data. The third is a collapsible layout panel that saves settings and decides on filling a
 * bottom panel.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Panels {
    public interface IE2KFlowLayoutLabelBase {

        void PELMETRAApplyGUILayoutSet
        (
            E2KGUILayoutSetAwareType yRefreshType ,
            PELMETRALabelFlowLayoutSet yCS
        );

    }// IE2KFlowLayoutLabelBase

    public interface IE2KSimpleListPanelRow
        : IE2KEventNotifier,
        IReadOnlyControllable {

        event ControlEventHandler RowSelected;

        event ControlEventHandler RowUnselected;

        event ControlEventHandler AfterSizeChanged;

        object Tag { get; set; }

        void OnClearData();

        void OnReadData();

        void OnWriteData();

        bool OnValidateData( CheckErrorListener yListener );

    }// IE2KSimpleListPanelRow

    public interface IE2KVCollapsibleLayoutPanel {

        void SavePanelSettings();

        bool ShouldAutoFillBottomPanel( E2KVCollapsiblePanel yPanel );

    }// IE2KVCollapsibleLayoutPanel
}
