using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    /// <summary>
    /// Setting Cancel stops PELMETRAOpenPanelContent before any content is opened; Panel names the
    /// panel concerned.
    /// </summary>
    public class PELMETRADashboardPanelCancelEventArgs : CancelEventArgs
    {
        private PELMETRADashboardPanel _panel;

        public PELMETRADashboardPanelCancelEventArgs(PELMETRADashboardPanel yPanel)
        {
            _panel = yPanel;
        }

        public PELMETRADashboardPanelCancelEventArgs()
        {
        }

        public PELMETRADashboardPanel Panel
        {
            get { return _panel; }
            set { _panel = value; }
        }
    }
}
