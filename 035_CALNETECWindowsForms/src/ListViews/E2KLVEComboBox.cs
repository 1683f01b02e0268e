/*
 * Wraps the combo box as a list view editor whose value is its Text. The LVEText setter stores the
 * incoming string as a baseline. Both the delayed text-change notification and leaving the control
 * raise E2KLVEValueControlChanged whenever Text no longer matches that baseline.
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
	public class E2KLVEComboBox:DropDowns.PELMETRAComboBox, IE2KListViewEditorControl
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

        private string _original = "";
		/// <summary>
		/// Uses exact string comparison against the baseline, so text that is edited and then typed
		/// back to the same value counts as unchanged.
		/// </summary>
		private bool _changed {get{return _original != Text;}}

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set{this.BackColor = value;}
		}

		protected override void OnDelayedTextChanged(EventArgs e)
		{
			base.OnDelayedTextChanged(e);
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// The baseline is not advanced when the event is raised, so one edit can raise the
			// event on the delayed text change and again when focus leaves.
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		bool IE2KListViewEditorControl.LVEAvailable
		{
			get{return this.Available;}
			set{this.Available = value;}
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
				// The baseline is stored before Text is assigned, so any change check made during
				// the assignment already compares against the new value.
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
