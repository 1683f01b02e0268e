/*
 * Event data for the side navigation panel events, carrying the panel that raised them. The
 * parameterless constructor leaves Panel null until it is set.
 */
using System;

namespace CALNETEC.Windows.Forms.Navigation
{
    public class PELMETRASideNavigationPanelEventArgs : EventArgs
    {

        #region Fields (1) 

        private PELMETRASideNavigationPanel _panel;

        #endregion Fields 

        #region Constructors (1) 

        public PELMETRASideNavigationPanelEventArgs(PELMETRASideNavigationPanel yPanel) : this()
        {
            _panel = yPanel;
        } 
        public PELMETRASideNavigationPanelEventArgs()
        {

        }

        #endregion Constructors 

        #region Properties (1) 

        public PELMETRASideNavigationPanel Panel
        {
            get { return _panel; }
            set { _panel = value; }
        } 

        #endregion Properties 

    }
}
