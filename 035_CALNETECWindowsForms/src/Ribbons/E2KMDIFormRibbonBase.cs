/*
 * Ties a ribbon tab-bar collection to an MDI host form. The constructor records the host form and
 * adds one tab bar at the start position. Both are exposed as read-only properties hidden from the
 * designer.
 */
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.TabbedMDI;

namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// Base class MDI Form Ribbon which contains always an default tabbar for child forms
    /// </summary>
    public class E2KMDIFormRibbonBase : PELMETRARibbonTabBarsCollection
    {

        #region MDIHostForm
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public E2KMDIChildForm MDIHostForm
        {
            get { return _mdiHostForm; }
        }
        private E2KMDIChildForm _mdiHostForm;

        #endregion

        #region TABBAR

        private PELMETRARibbonTabBar _tabbar;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected PELMETRARibbonTabBar TABBAR
        {
            get { return _tabbar; }
        }

        #endregion


        public E2KMDIFormRibbonBase(E2KMDIChildForm yParent, System.ComponentModel.IContainer yContainer, string yTabBarName, string yCaption)
            : base(yParent, yContainer)
        {
            _mdiHostForm = yParent;
            // The tab bar is created once from the caller's name and caption, and derived ribbons
            // reach it through TABBAR rather than looking it up by name.
            _tabbar = PELMETRAAddTabBar(yTabBarName, yCaption, PELMETRARibbonTabBarClass.Start);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Both references are cleared only after base.Dispose has returned, so the base class
            // still sees them during its own cleanup.
            _tabbar = null;
            _mdiHostForm = null;
        }
    }
}
