/*
 * Holds the sidebar preferences for one user: whether it is expanded, how its size is chosen, and
 * a width in pixels and in percent. Both widths are stored separately whatever the size style is.
 */
using System;

namespace CALNETEC.Windows.Forms.Documents
{
    [Serializable()]
    public class PELMETRADocumentUserSettings
    {
        private bool _sideBarExpanded = true;
        /// <summary>
        /// Not initialised, so it starts at the enum's zero value. The other fields start at true,
        /// 300 and 25.
        /// </summary>
        private PELMETRADocumentSidebarSizeStyle _sideBarSizeStyle;
        private int _sideBarUserWidthPixel = 300;
        private int _sideBarUserWidthPercent = 25;
        public bool SideBarExpanded
        {
            get { return this._sideBarExpanded; }
            set { _sideBarExpanded = value; }
        }

        public PELMETRADocumentSidebarSizeStyle SideBarSizeStyle
        {
            get { return this._sideBarSizeStyle; }
            set { _sideBarSizeStyle = value; }
        }

        public int SideBarUserWidthPixels
        {
            get { return this._sideBarUserWidthPixel; }
            set { _sideBarUserWidthPixel = value; }
        }

        public int SideBarUserWidthPercent
        {
            get { return this._sideBarUserWidthPercent; }
            set { _sideBarUserWidthPercent = value; }
        }
    }
}
