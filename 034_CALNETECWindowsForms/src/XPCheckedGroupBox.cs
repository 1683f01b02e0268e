/*
 * A group box with a check box laid over its caption: unchecked disables every other child
 * control, checked enables them. The caption is prefixed with ReservedSpacesCount spaces so the
 * text starts to the right of the check box. Toggling the inner check box runs
 * checkBox_CheckedChanged, which updates the children and raises this control's own CheckedChanged
 * through the Events list. Enablement is also applied when the handle is created, and skipped in
 * design mode so children stay editable in the designer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;

namespace CALNETEC.Windows.Forms 
{
	public class XPCheckedGroupBox : System.Windows.Forms.GroupBox
	{
		private System.Windows.Forms.CheckBox checkBox;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Per-instance key for this control's entry in the Events handler list.
		/// </summary>
		object _eventKeyCheckedChanged = new object();

		public event System.EventHandler CheckedChanged
		{
			add {this.Events.AddHandler(_eventKeyCheckedChanged, value);}
			remove {this.Events.RemoveHandler(_eventKeyCheckedChanged, value);}
		}

		protected bool IsHookedCheckedChanged()
		{
			return (this.Events[this._eventKeyCheckedChanged] != null);
		}

		private void RaiseCheckedChanged(object ySender, System.EventArgs yArgs)
		{
			// Null when no handler has been added.
			EventHandler eh = this.Events[this._eventKeyCheckedChanged] as EventHandler;

			if(eh != null)
				eh(ySender, yArgs);
		}

		private string _text = "";
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Category("Behavior")]
		public new string Text 
		{
			set
			{
				if (_text != value)
				{
					_text = value;
					// Example: 5 reserved spaces and Text "Options" give the base caption "
					// Options", while this getter returns just "Options".
					base.Text = new string(' ', this._reservedSpacesCount) + _text;
				}
			}
			get 
			{return _text;}
		}

		private int _reservedSpacesCount = 5;
		[System.ComponentModel.DefaultValue(5)]
		[System.ComponentModel.Category("Appearance")]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public int ReservedSpacesCount
		{
			set
			{
				if (_reservedSpacesCount != value)
				{
					this._reservedSpacesCount  = value;
					// Rebuilds the caption from the stored text so the padding changes without
					// re-entering it; a negative count makes the string constructor throw
					// ArgumentOutOfRangeException.
					base.Text = new string(' ', this._reservedSpacesCount) + _text;
				}
			}
			
			get{return this._reservedSpacesCount;}
		}

		public override System.Drawing.Font Font 
		{
			set
			{
				base.Font = value;
				// Keeps the inner check box in the same font as the caption.
				this.checkBox.Font = value;
			}
			get 
			{
				return base.Font;
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.Category("Behavior")]
		[System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
		public bool Checked
		{
			// When the value differs, the inner check box raises its CheckedChanged, which reaches
			// checkBox_CheckedChanged and so also raises this control's CheckedChanged.
			set{checkBox.Checked = value; ShowEnabledDisabled();}
			get{return checkBox.Checked;}
		}

		public XPCheckedGroupBox()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Designer generiert
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBox = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// checkBox
			// 
			this.checkBox.BackColor = System.Drawing.Color.Transparent;
			this.checkBox.Location = new System.Drawing.Point(10, 0);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(126, 16);
			this.checkBox.TabIndex = 1;
			this.checkBox.Text = "";
			this.checkBox.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// XPCheckedGroupBox
			// 
			this.AllowDrop = true;
			this.Controls.Add(this.checkBox);
			this.Name = "XPCheckedGroupBox";
			this.Size = new System.Drawing.Size(232, 104);
			this.ResumeLayout(false);
		}
		#endregion


		public void OnCheckedChanged()
		{
			ShowEnabledDisabled();
			this.RaiseCheckedChanged(this, new System.EventArgs());
		}

		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			Checked = this.checkBox.Checked;
			OnCheckedChanged();
		}

//*****************************
// Eigene Methoden

		private void CalculateCheckboxLength()
		{
		}

		private Hashtable htControls = new Hashtable();

		private void GetCurrentEnabledStatus()
		{
			for(int i = 0; i < Controls.Count; i++)
			{
				htControls[Controls[i].Name] = Controls[i].Enabled;
			}
		}

		private void ShowEnabledDisabled()
		{
			// In the designer the children stay enabled whatever the check state.
			if(this.DesignMode)
			{
				return;
			}

			for(int i = 0; i < Controls.Count; i++)
			{
				// The check box is skipped so it stays clickable and can re-enable the others.
				if(Controls[i] != checkBox)
				{
					Controls[i].Enabled = this.Checked;
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated (e);
			// Applies the initial state once the handle exists, so with the default Checked false
			// the children start disabled at run time.
			ShowEnabledDisabled();
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed (e);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaint (e);
		}
	}
}
