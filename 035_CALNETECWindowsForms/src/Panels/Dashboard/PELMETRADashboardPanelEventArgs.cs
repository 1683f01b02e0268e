/*
 * Carries the dashboard panel an event concerns; the layout panel sends it with
 * PELMETRADashboardPanelAdded, naming the panel just added.
 */
using System;

namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    public class PELMETRADashboardPanelEventArgs : EventArgs
    {
        private PELMETRADashboardPanel _panel;

        public PELMETRADashboardPanelEventArgs(PELMETRADashboardPanel yPanel)
        {
            _panel = yPanel;
        }

        public PELMETRADashboardPanelEventArgs()
        {
        }

        public PELMETRADashboardPanel Panel
        {
            get { return _panel; }
            set { _panel = value; }
        }
    }
}
