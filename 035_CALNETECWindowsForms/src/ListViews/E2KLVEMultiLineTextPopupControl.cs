/*
 * Adapts the single-line text popup control to the list view editor contract while exchanging its
 * value as multi-line text. LVEText reads through GetMultiLineText and writes through
 * SetMultiLineText, keeping the written string as the baseline. On leave,
 * E2KLVEValueControlChanged is raised when this.Text differs from that baseline. Availability maps
 * to Enabled.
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
	public class E2KLVEMultiLineTextPopupControl:TextBoxes.PELMETRASingleLineTextPopupControl, IE2KListViewEditorControl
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
		/// Compares the control's Text with the string handed to SetMultiLineText, not with the
		/// result of GetMultiLineText.
		/// </summary>
		private bool _changed {get{return _original != this.Text;}}

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set{this.BackColor = value;}
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			// Leaving the control is the only trigger, so each check happens when focus moves
			// away.
			if (_changed) RaiseE2KLVEValueControlChanged(this,EventArgs.Empty);
		}

		bool IE2KListViewEditorControl.LVEAvailable
		{
			get{return this.Enabled;}
			set{this.Enabled = value;}
		}

		bool IE2KListViewEditorControl.LVEReadOnly
		{
			get{return this.ReadOnly;}
			set{this.ReadOnly = value;}
		}

		string IE2KListViewEditorControl.LVEText
		{
			// Reads the value back as multi-line text rather than through Text.
			get{return this.GetMultiLineText();}
			set
            {
                SetMultiLineText(value);
                // The baseline is stored after SetMultiLineText has run.
                _original = value;
            }
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
