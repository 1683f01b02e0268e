/*
 * Wraps a label as a list view editor that shows the value rather than editing it. LVEText writes
 * through PELMETRASetText and then records the baseline. A click raises E2KLVEValueControlChanged
 * if Text differs from that baseline. Read-only is expressed by disabling the label.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.ListViews
{
	public class E2KLVELabel:Labels.PELMETRALabel, IE2KListViewEditorControl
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
		private bool _changed {get{return _original != Text;}}

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set{this.BackColor = value;}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// A click raises the event only when Text no longer equals the last value written
			// through LVEText.
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		bool IE2KListViewEditorControl.LVEAvailable
		{
			get{return this.Available;}
			set{this.Available = value;}
		}

		bool IE2KListViewEditorControl.LVEReadOnly
		{
			// The mapping is inverted: setting read-only to true sets Enabled to false, and any
			// disabled label reports itself as read-only.
			get{return !this.Enabled;}
			set{this.Enabled = !value;}
		}

		string IE2KListViewEditorControl.LVEText
		{
			get{return this.Text;}
			set
			{
				this.PELMETRASetText(value);
                // The baseline is recorded after the text is set, and it holds the raw value
                // passed in, not the result of reading Text back.
                _original = value;
            }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
