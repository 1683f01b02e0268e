using System;


namespace CALNETEC.Windows.Forms.Collapsibles
{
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
