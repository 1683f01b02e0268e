/*
 * Popup that edits an auto-refresh container's timer: a checkbox switches the timer on or off and
 * a spinner sets the interval in milliseconds. The parent-bound constructor loads the container's
 * current values into both controls. After that, each user change is written straight back to the
 * container, with no confirm or cancel step.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Container;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Container
{
	#region Class PELMETRAAutoRefreshConfigPopupForm

	public class PELMETRAAutoRefreshConfigPopupForm : PELMETRAPopupFormBase
	{
		#region Declarations

		private PELMETRASpinner spnIntervallMS;
		private CheckBox chkTimeActive;
		private Label lblHAutoRefresh;
		private PELMETRAAutoRefreshContainerControl _parent;

		#endregion

		#region Construction and Destruction

		public PELMETRAAutoRefreshConfigPopupForm(PELMETRAAutoRefreshContainerControl yParent)
			: this()
		{
			_parent = yParent;

			// Controls are filled before the handlers are attached, so loading the parent's values
			// does not echo back to it.
			spnIntervallMS.Value = _parent.IntervallMS;
			chkTimeActive.Checked = _parent.TimerActive;

			spnIntervallMS.ValueChanged +=
				new EventHandler(spnIntervallMS_ValueChanged);
			chkTimeActive.Click +=
				new EventHandler(chkTimerActive_Click);
		}

		/// <summary>
		/// Creates the controls; the parent-bound constructor chains here first so they exist
		/// before being filled.
		/// </summary>
		public PELMETRAAutoRefreshConfigPopupForm()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

  	  #endregion Construction and Destruction
    
  	  #region Steuerelementbehandlung
    
  	  #region Ereignisbehandlung

  	  #region Event overrides

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
    }

  	  #endregion Event overrides

		/// <summary>
		/// Only user clicks raise Click, so setting Checked in code does not reach the parent.
		/// </summary>
		private void chkTimerActive_Click(object sender, EventArgs e)
		{
			_parent.TimerActive = chkTimeActive.Checked;
		}

		/// <summary>
		/// The designer gives the spinner a range of 100 to 10000 in steps of 100.
		/// </summary>
		private void spnIntervallMS_ValueChanged(object sender,EventArgs  e)
		{
			_parent.IntervallMS = spnIntervallMS.Value;
		}

		#endregion Ereignisbehandlung

      #region Vom Komponenten-Designer generierter Code

		/// <summary>
		/// required method for designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.spnIntervallMS = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
			this.chkTimeActive = new System.Windows.Forms.CheckBox();
			this.lblHAutoRefresh = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.spnIntervallMS)).BeginInit();
			this.SuspendLayout();
			// spnIntervallMS
			this.spnIntervallMS.Increment = 100;
			this.spnIntervallMS.Location = new System.Drawing.Point(85, 28);
			this.spnIntervallMS.Maximum = 10000;
			this.spnIntervallMS.Minimum = 100;
			this.spnIntervallMS.Name = "spnIntervallMS";
			this.spnIntervallMS.Size = new System.Drawing.Size(70, 21);
			this.spnIntervallMS.TabIndex = 19;
			this.spnIntervallMS.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.spnIntervallMS.Value = 1000;
			// chkTimeActive
			this.chkTimeActive.AutoSize = true;
			this.chkTimeActive.Location = new System.Drawing.Point(6, 29);
			this.chkTimeActive.Name = "chkTimeActive";
			this.chkTimeActive.Size = new System.Drawing.Size(74, 17);
			this.chkTimeActive.TabIndex = 18;
			this.chkTimeActive.Text = "Aktiv, ms:";
			this.chkTimeActive.UseVisualStyleBackColor = true;
			// lblHAutoRefresh
			this.lblHAutoRefresh.BackColor = System.Drawing.Color.WhiteSmoke;
			this.lblHAutoRefresh.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblHAutoRefresh.Location = new System.Drawing.Point(1, 1);
			this.lblHAutoRefresh.Name = "lblHAutoRefresh";
			this.lblHAutoRefresh.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
			this.lblHAutoRefresh.Size = new System.Drawing.Size(169, 17);
			this.lblHAutoRefresh.TabIndex = 20;
			this.lblHAutoRefresh.Text = "Autofrefresh:";
			this.lblHAutoRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// PELMETRAAutoRefreshConfigPopupForm
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.BackColor = System.Drawing.Color.White;
			this.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
			this.ClientSize = new System.Drawing.Size(171, 58);
			this.Controls.Add(this.lblHAutoRefresh);
			this.Controls.Add(this.spnIntervallMS);
			this.Controls.Add(this.chkTimeActive);
			this.Name = "PELMETRAAutoRefreshConfigPopupForm";
			((System.ComponentModel.ISupportInitialize)(this.spnIntervallMS)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Vom Komponenten-Designer generierter Code
		#endregion Steuerelementbehandlung
	}
	#endregion Class PELMETRAAutoRefreshConfigPopupForm
}
