/*
 * Carries the data of an event about a control's binding to a bar changing: the constructor stores
 * the bar, the control and the kind of change, and three read-only properties hand them back
 * unchanged to handlers.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// Summary description for BarControlBindingChangedArgs.
    /// </summary>
    public class BarControlBindingChangedArgs : EventArgs
    {
        private Control barControl;
        private BarControlBindingChangeType changeType;
        private Bar bar;

        public BarControlBindingChangedArgs(Bar bar, Control barControl, BarControlBindingChangeType changeType)
        {
            this.bar = bar;
            this.barControl = barControl;
            this.changeType = changeType;
        }

        public Bar Bar
        {
            get{return bar;}
        }

        public Control BarControl
        {
            get{return barControl;}
        }

        public BarControlBindingChangeType ChangeType
        {
            get{return changeType;}
        }
    }
}
