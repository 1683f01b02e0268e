/*
 * Lets a control re-apply a GUI layout when E2KGUILayout raises LayoutChanged or when layout use
 * is switched on. The constructor subscribes to that event and Dispose unsubscribes. Both triggers
 * pass through PELMETRAApplyGUILayoutSet, which calls the overridable hook only while
 * E2KGUILayoutSetEnabled is true.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{

    /// <summary>
    /// Carries one Size, which the constructor sets.
    /// </summary>
    public class PELMETRASizeEventArgs : EventArgs
    {

        private Size _size = Size.Empty;

        public PELMETRASizeEventArgs(Size ySize)
        {
            _size = ySize;
        }
        public Size Size
        {
            get
            {
                return _size;
            }
        }
    }

    public class E2KGUILayoutChangeAwareControl : PELMETRAUserControl,IE2KGUILayoutSetAwareControl

    {

        private bool _GUILayoutSetEnabled = true;


        [Category("E2KGUILayout")]
        [Description("Soll das GUILayout verwenden!")]
        [DefaultValue(true)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool E2KGUILayoutSetEnabled
        {
            get
            {
                return _GUILayoutSetEnabled;
            }
            set
            {
                _GUILayoutSetEnabled = value;
                // Only switching on re-applies the layout. Setting true again while already true
                // also re-applies it.
                if (value)
                    PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutEnabledChanged);
            }
        }

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
            // Derived overrides receive no calls while the control is disabled.
            if (E2KGUILayoutSetEnabled)
                OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {

        }

        public E2KGUILayoutChangeAwareControl()
        {
            // Dispose removes this handler, so the event stops reaching a disposed control.
            E2KGUILayout.LayoutChanged += E2KGUILayout_LayoutChanged;
        }

        ~E2KGUILayoutChangeAwareControl() {
            // Dispose runs here only if a window handle was created.
            if (IsHandleCreated)
                Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            E2KGUILayout.LayoutChanged -= E2KGUILayout_LayoutChanged;
            base.Dispose(disposing);
        }

        private void E2KGUILayout_LayoutChanged(object sender, EventArgs e)
        {
            //is für den Event9FALL
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.LayoutChangedEvent);
        }
    }
}
