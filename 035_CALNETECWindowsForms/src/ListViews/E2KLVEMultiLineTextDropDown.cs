/*
 * Wraps the multi-line text drop-down as a list view editor whose value is its Text. The LVEText
 * setter records a baseline. When focus leaves, E2KLVEValueControlChanged is raised if Text
 * differs from that baseline. Availability maps to Enabled, and the back color is applied to the
 * inner combo box too.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.DropDowns;

namespace CALNETEC.Windows.Forms.ListViews
{
	public class E2KLVEMultiLineTextDropDown:DropDowns.PELMETRAMultiLineTextDropDown, IE2KListViewEditorControl
	{
        public event EventHandler E2KLVEValueControlChanged
        {
            add { Events.AddHandler(_eventKeyE2KLVEValueControlChanged, value); }
            remove { Events.RemoveHandler(_eventKeyE2KLVEValueControlChanged, value); }
        }

        protected bool IsHookedE2KLVEValueControlChanged()
        {
            return Events[_eventKeyE2KLVEValueControlChanged] != null;
        }

        private void RaiseE2KLVEValueControlChanged(object ySender, EventArgs yArgs)
        {
            EventHandler _event = Events[_eventKeyE2KLVEValueControlChanged] as EventHandler;
            if (_event != null) _event(ySender, yArgs);
        }

        private object _eventKeyE2KLVEValueControlChanged = new object();

        string _original = "";
		private bool _changed {get{return _original != Text;}}

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set
			{
				this.BackColor = value;
				// The inner NativeComboBox gets the same color, so its editing surface matches the
				// outer control.
				this.NativeComboBox.BackColor = value;
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// This is the only point where a change is detected, so typing alone never raises the
			// event.
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		bool IE2KListViewEditorControl.LVEAvailable
		{
			get{return this.Enabled;}
			// Clearing LVEAvailable disables the control; it does not hide it.
			set{this.Enabled = value;}
		}

		bool IE2KListViewEditorControl.LVEReadOnly
		{
			get{return this.ReadOnly;}
			set{this.ReadOnly = value;}
		}

		string IE2KListViewEditorControl.LVEText
		{
			get{return this.Text;}
			set
			{
				// The baseline is set ahead of Text.
				_original = value;
				this.Text = value;
            }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
