/*
 * A check box that starts with a transparent background and the standard flat style, lets callers
 * run code just before CheckedChanged is raised, and offers a ReadOnly switch. ReadOnly works by
 * turning off AutoCheck so clicks no longer toggle the box, then restoring the AutoCheck value
 * saved beforehand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms 
{
	/// <summary>
	/// Summary for XPCheckBox
	/// </summary>
	[ToolboxBitmap(typeof(XPCheckBox), "ToolboxBitmaps.XPCheckBox.bmp")] 
	public class XPCheckBox :System.Windows.Forms.CheckBox, IReadOnlyControllable
	{
		private bool _merkeAutoCheck = false;
		private bool _merkeAutoCheckGemerkt = false;

		/// <summary>
		/// A public delegate field rather than an event, so outside code can assign or invoke it
		/// directly.
		/// </summary>
		public System.EventHandler BeforeCheckedChanged;

		public XPCheckBox()
		{
			BackColor = Color.Transparent;
			FlatStyle = System.Windows.Forms.FlatStyle.Standard;
		}

		protected override void OnCheckedChanged(EventArgs e)
		{
			// Runs before base raises CheckedChanged, so these handlers see the new Checked value
			// ahead of CheckedChanged subscribers.
			this.OnBeforeCheckedChanged(e);
			base.OnCheckedChanged (e);
		}

		protected virtual void OnBeforeCheckedChanged(EventArgs e)
		{
			if(this.BeforeCheckedChanged != null)
			{
				this.BeforeCheckedChanged(this, e);
			}
		}

		private bool _readOnly = false;

		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.DefaultValue(false)]
		public bool ReadOnly 
		{
			get 
			{
				return _readOnly;
			}
			set 
			{
				this.SetReadOnly(value);
			}
		}

		private void SetReadOnly(bool yReadOnly)
		{
			// Example: AutoCheck true, ReadOnly set true saves true and forces false; ReadOnly set
			// false restores true and clears the flag so the next call snapshots afresh.
			if(_merkeAutoCheckGemerkt == false)
			{
				this._merkeAutoCheck = this.AutoCheck;
				this._merkeAutoCheckGemerkt = true;
			}

			// Repeating the current value changes nothing beyond the snapshot.
			if(this._readOnly != yReadOnly)
			{
				_readOnly = yReadOnly;
				if(_readOnly)
				{
					this.AutoCheck = false;
				}
				else
				{
					this.AutoCheck = this._merkeAutoCheck;
					_merkeAutoCheckGemerkt = false;
				}
			}
		}
	}
}
