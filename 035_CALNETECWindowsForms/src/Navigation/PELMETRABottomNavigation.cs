/*
 * Declares the handler delegates for bottom navigation hover and panel events and for side
 * navigation panel events, together with the styles a bottom navigation panel can take.
 */
using System;

namespace CALNETEC.Windows.Forms.Navigation {

    #region PELMETRABottomNavigationHover delegates

    public delegate void PELMETRABottomNavigationHoverEventHandler( object sender, PELMETRABottomNavigationHoverEventArgs e );

    #endregion PELMETRABottomNavigationHover delegates

    #region PELMETRABottomNavigationPanel delegates

    public delegate void PELMETRABottomNavigationPanelEventHandler( object sender, PELMETRABottomNavigationPanelEventArgs e );

    #endregion PELMETRABottomNavigationPanel delegates

    #region enum members

    /// <summary>
    /// Standard is 0, so a field of this type that is never set reads as Standard.
    /// </summary>
    [Serializable]
    public enum PELMETRABottomNavigationPanelStyle {
        Standard,
        InOverflow,
        Expander
    }

    #endregion enum members

    #region PELMETRASideNavigationPanel delegates

    public delegate void PELMETRASideNavigationPanelEventHandler( object sender, PELMETRASideNavigationPanelEventArgs e );

    #endregion PELMETRASideNavigationPanel delegates
}
