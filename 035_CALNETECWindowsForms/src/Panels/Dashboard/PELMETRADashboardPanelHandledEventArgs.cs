using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    /// <summary>
    /// Setting Handled tells PELMETRAOpenPanelContent that a listener showed the content, so no
    /// default window is opened.
    /// </summary>
    public class PELMETRADashboardPanelHandledEventArgs : HandledEventArgs
    {
        private PELMETRADashboardPanel _panel;

        public PELMETRADashboardPanelHandledEventArgs(PELMETRADashboardPanel yPanel)
        {
            _panel = yPanel;
        }

        public PELMETRADashboardPanelHandledEventArgs()
        {
        }

        public PELMETRADashboardPanel Panel
        {
            get { return _panel; }
            set { _panel = value; }
        }
    }
}
