/*
 * Wraps the date drop-down as a list view editor whose value is its Text. Unlike the text-box
 * editors, it raises E2KLVEValueControlChanged only on leave, and only when Text differs from the
 * baseline stored by the LVEText setter. LVEAvailable maps to Enabled rather than Available.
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
	public class E2KLVEDateDropDown:DropDowns.PELMETRADateDropDown, IE2KListViewEditorControl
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
				// The inner NativeComboBox is painted as well, so its editing surface takes the
				// same color as the outer control.
				this.NativeComboBox.BackColor = value;
			}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// This is the control's only change check, so an edit is reported when focus moves
			// away, not while typing.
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
				// The baseline is recorded before Text is assigned.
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
