/*
 * Adapts the check box to the list view editor contract, converting its state to a string and back
 * through LVEText. Writing LVEText records a baseline state, and each click compares the current
 * state against it. E2KLVEValueControlChanged is raised only when the two differ.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.CheckBoxes;

namespace CALNETEC.Windows.Forms.ListViews
{
	public class E2KLVECheckBox:CheckBoxes.PELMETRACheckBox, IE2KListViewEditorControl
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

        /// <summary>
        /// Each instance gets its own key object, which is used to store and look up the handlers
        /// in the inherited Events list.
        /// </summary>
        private object _eventKeyE2KLVEValueControlChanged = new object();

    	/// <summary>
    	/// Only the two-state branch of LVEText updates this; a three-state box compares its
    	/// CheckState against _originalState instead.
    	/// </summary>
    	bool _original = false;
		CheckState _originalState = CheckState.Unchecked;
		/// <summary>
		/// True when the current state differs from the baseline written through LVEText. A
		/// three-state box compares CheckState; a two-state box compares Checked.
		/// </summary>
		private bool _changed {get{return this.ThreeState ? _originalState != CheckState : _original != Checked;}}

		Color IE2KListViewEditorControl.LVEBackColor
		{
			get{return this.BackColor;}
			set{this.BackColor = value;}
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			// This check runs after the base click handling, so it sees the state the click
			// produced. A click that returns the box to its baseline raises nothing.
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
			get
			{
				// A three-state box reports the enum name, such as "Indeterminate"; a two-state
				// box reports "True" or "False".
				if (this.ThreeState)
					return this.CheckState.ToString();
				else
				{
					if (this.Checked)
						return "True";
					else
						return "False";
				}
			}
			set
			{
				this.Text = "";
				if (this.ThreeState)
				{
					// Only the exact strings "Checked" and "Unchecked" select those states.
					// Anything else, including "True" or an empty string, becomes Indeterminate.
					if (value == CheckState.Checked.ToString())
					this.CheckState = CheckState.Checked;
					else if (value == CheckState.Unchecked.ToString())
						this.CheckState = CheckState.Unchecked;
					else
						this.CheckState = CheckState.Indeterminate;
					_originalState = CheckState;
				}
				else
				{
					// This is a case-insensitive prefix test: "true" and "T" check the box, while
					// "False", "yes" or "" leave it unchecked. The value must be non-null because
					// ToUpper is called on it.
					this.Checked = value.ToUpper().StartsWith("T");
                    _original = Checked;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
	}
}
