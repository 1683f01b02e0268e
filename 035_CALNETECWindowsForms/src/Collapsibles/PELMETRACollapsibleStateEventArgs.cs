using System;


namespace CALNETEC.Windows.Forms.Collapsibles
{
    /// <summary>
    /// Expanded, collapsed, or collapsed without showing the content.
    /// </summary>
    public enum PELMETRACollapsibleState
    {
        Expanded,
        Collapsed,
        CollapsedNoContentDisplay
    }

    /// <summary>
    /// A collapsible panel is either a host panel or a group panel with a caption.
    /// </summary>
    public enum PELMETRACollapsiblePanelStyle
    {
        HostPanel,
        GroupPanel
    }

    public delegate void PELMETRACollapsibleStateEventHandler(object sender, PELMETRACollapsibleStateEventArgs e);

    /// <summary>
    /// Carries the new state and whether it differs from the previous one.
    /// </summary>
    [Serializable]
    public class PELMETRACollapsibleStateEventArgs : EventArgs
    {
        PELMETRACollapsibleState _state = PELMETRACollapsibleState.Collapsed;
        bool _changed;

        public PELMETRACollapsibleStateEventArgs(PELMETRACollapsibleState yState, bool yChanged = false)
        {
            _state = yState;
            _changed = yChanged;
        }

        public PELMETRACollapsibleState State => _state;  
        public bool Changed => _changed;
    }
}
