/*
 * Base control for tool windows hosted in side-bar groups; it carries a definition object that
 * callers fill and exposes that definition's class name. Applying a layout set goes through a
 * virtual hook that first moves cross-thread calls onto the UI thread.
 */
using CALNETEC.Windows.Forms.SideBars;
using CALNETEC.Windows.Forms.ToolStrips;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    public class PELMETRAToolWindowBaseControl : PELMETRABorderedControlWithSplitter, IE2KSideBarGroupContentControl, IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// Created once and never replaced; PELMETRAToolWindowDefinitionCollection imports a
        /// definition into this instance.
        /// </summary>
        private PELMETRAToolWindowDefinition _toolWindowDefinition = new PELMETRAToolWindowDefinition();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolWindowDefinition ToolWindowDefinition
        {
            get
            {
                return _toolWindowDefinition;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ClassName
        {
            get
            {
                return _toolWindowDefinition.ClassName;
            }
        }
        public PELMETRAToolWindowBaseControl()
        {
            // The virtual hook is called from the constructor, so overrides run before derived
            // constructor bodies.
            this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);

        }

        #region "Aus der erzeugenden ToolWindowGroup ansprechbare Methoden"

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.InvokeRequired)
            {
                // Invoke targets the virtual method, so on the UI thread the most derived override
                // runs again with the same argument.
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(this.OnPELMETRAApplyGUILayoutSet), yRefreshType);
                return;
            }
        }

        #endregion


    }
}
