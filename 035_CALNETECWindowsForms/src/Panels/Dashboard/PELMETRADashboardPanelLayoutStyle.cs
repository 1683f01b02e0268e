/*
 * Holds six visibility flags for the parts of a dashboard panel's header, all on by default.
 * PELMETRADashboardLayoutPanel hands one shared instance to every panel added without a style.
 */
using System;

namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    [Serializable]
    public class PELMETRADashboardPanelLayoutStyle
    {
        /// <summary>
        /// Builds a new instance on each read with all six flags off, so changing the result does
        /// not affect later reads.
        /// </summary>
        public static PELMETRADashboardPanelLayoutStyle None
        {
            get
            {
                return new PELMETRADashboardPanelLayoutStyle()
                {
                    HeaderVisible = false,
                    CaptionVisible = false,
                    ImageVisible = false,
                    MinimizeVisible = false,
                    CloseVisible = false,
                    UndockVisible = false
                };
            }
        }

        /// <summary>
        /// All flags start true, so a new instance, such as the one GetDefaultPanelStyle returns,
        /// shows every header part.
        /// </summary>
        private bool _headerVisible = true;
        private bool _captionVisible = true;
        private bool _imageVisible = true;
        private bool _minimizeVisible = true;
        private bool _closeVisible = true;
        private bool _undockVisible = true;

        public PELMETRADashboardPanelLayoutStyle()
        {
        }

        public bool HeaderVisible
        {
            get { return _headerVisible; }
            set { _headerVisible = value; }
        }

        public bool CaptionVisible
        {
            get { return _captionVisible; }
            set { _captionVisible = value; }
        }

        public bool ImageVisible
        {
            get { return _imageVisible; }
            set { _imageVisible = value; }
        }

        public bool MinimizeVisible
        {
            get { return _minimizeVisible; }
            set { _minimizeVisible = value; }
        }

        public bool CloseVisible
        {
            get { return _closeVisible; }
            set { _closeVisible = value; }
        }

        public bool UndockVisible
        {
            get { return _undockVisible; }
            set { _undockVisible = value; }
        }
    }
}
