/*
 * Routes layout-set refresh requests to an overridable handler, but only while
 * E2KGUILayoutSetEnabled is true. PELMETRAApplyGUILayoutSet checks that switch and passes the
 * refresh reason on to OnPELMETRAApplyGUILayoutSet. Turning the switch on triggers a refresh with
 * reason LayoutEnabledChanged. The base handler only moves itself onto the control's thread with
 * Invoke, and subclasses override it to apply the layout.
 */
using System.ComponentModel;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
    public partial class E2KGUILayoutSetAwareControl : PELMETRABorderedControl, IE2KGUILayoutSetAwareControl
    {
        #region IE2KGUILayoutSetAwareControl Members
        [Category("E2KGUILayout")]
        [Description("Soll das GUILayout verwenden!")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible)]
        public bool E2KGUILayoutSetEnabled
        {
            get { return _GUILayoutSetEnabled; }
            // Setting false only stores the flag, so later refresh requests are dropped until it
            // is set true again.
            set
            {
                _GUILayoutSetEnabled = value;
                if (value)
                {
                    PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
                }
            }
        }
        private bool _GUILayoutSetEnabled = true;

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (E2KGUILayoutSetEnabled) 
            {
                OnPELMETRAApplyGUILayoutSet(yRefreshType);
            }
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {

            if (InvokeRequired)
            {
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
                return;
            }


        }

        #endregion

        public E2KGUILayoutSetAwareControl()
        {
            // The field initializer has already set the switch to true, so this request reaches
            // the handler; a subclass override runs here before the subclass constructor body.
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
