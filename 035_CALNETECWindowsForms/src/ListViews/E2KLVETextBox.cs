/*
 * Wraps the plain text box as a list view editor whose value is its Text. LVEText writes through
 * SetTextProgrammatically and then records a baseline. The delayed text-change hook and leaving
 * the control both raise E2KLVEValueControlChanged while Text differs from that baseline.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.ListViews
{
	public class E2KLVETextBox:CALNETEC.Windows.Forms.TextBoxes.PELMETRATextBox, IE2KListViewEditorControl
	{
        /// <summary>
        /// Handlers are stored in the inherited Events list under the private key declared below.
        /// </summary>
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

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set{this.BackColor = value;}
		}
		
		/// <summary>
		/// Compares Text with the last value written through LVEText. The field it reads is
		/// declared on the next line, which is allowed because member order does not matter here.
		/// </summary>
		private bool _changed {get{return _original != Text;}}
		string _original = "";

		protected override void OnDelayedTextChanged(EventArgs e)
		{
			base.OnDelayedTextChanged(e);
			// The baseline stays fixed, so repeated delayed notifications can each raise the
			// event.
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Leave checks again and can report the same difference a second time.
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
				// Text is assigned through SetTextProgrammatically rather than the Text setter,
				// and the baseline is recorded afterwards.
				SetTextProgrammatically(value);
                _original = value;
            }
		}

		/// <summary>
		/// Adds nothing to disposal; the base control handles it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
