/*
 * Event data for a bottom navigation panel. The base type carries the panel that raised the event.
 * The hover subtype adds the control under the cursor, which can be given to the constructor or
 * assigned later.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Navigation
{
    public class PELMETRABottomNavigationPanelEventArgs : EventArgs
    {
        private PELMETRABottomNavigationPanel _panel;

        public PELMETRABottomNavigationPanelEventArgs(PELMETRABottomNavigationPanel yPanel)
        {
            this._panel = yPanel;
        }

        /// <summary>
        /// Representa el panel que provoca el evento.
        /// </summary>
        public PELMETRABottomNavigationPanel Panel
        {
            get { return _panel; }
        }
    }

    public class PELMETRABottomNavigationHoverEventArgs : PELMETRABottomNavigationPanelEventArgs
    {
        private Control _hoveredControl;

        public PELMETRABottomNavigationHoverEventArgs(PELMETRABottomNavigationPanel yPanel, Control yHoveredControl)
            : base(yPanel)
        {
            _hoveredControl = yHoveredControl;
        }

        /// <summary>
        /// Leaves HoveredControl null; only the setter below can fill it in afterwards.
        /// </summary>
        public PELMETRABottomNavigationHoverEventArgs(PELMETRABottomNavigationPanel yPanel)
            : base(yPanel)
        {
        }

        /// <summary>
        /// Representa el control que está delante del cursor.
        /// </summary>
        public Control HoveredControl
        {
            get { return _hoveredControl; }
            set { _hoveredControl = value; }
        }
    }
}
