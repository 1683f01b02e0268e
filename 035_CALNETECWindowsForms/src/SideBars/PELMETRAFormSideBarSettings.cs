/*
 * A dialog holding a side bar settings control that fills it; the constructor hands that control
 * the side bar to edit.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Common;
#endregion
namespace CALNETEC.Windows.Forms.SideBars
{
	/// <summary>
	/// Dialog that edits the settings of one side bar, like PELMETRAFormMainSideBarsSettings does for
	/// the two system side bars.
	/// </summary>
	public class PELMETRAFormSideBarSettings : PELMETRADialogWithCloseBox
	{
		private System.ComponentModel.IContainer components = null;
		private PELMETRASideBarSettingsControl ctlSideBar;

		public PELMETRAFormSideBarSettings(PELMETRASideBar ySideBar)
		{
			InitializeComponent();
			// The properties icon is loaded and the side bar passed on only while
			// CALNETECRunMode.Active is set; otherwise the control is left without a side bar.
			if (CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.TOOLS.Properties);
				ctlSideBar.PELMETRASetSideBar(ySideBar);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.ctlSideBar = new CALNETEC.Windows.Forms.SideBars.PELMETRASideBarSettingsControl();
			this.SuspendLayout();
			// 
			// ctlSideBar
			// 
			this.ctlSideBar.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlSideBar.Location = new System.Drawing.Point(0, 0);
			this.ctlSideBar.Name = "ctlSideBar";
			this.ctlSideBar.Size = new System.Drawing.Size(360, 430);
			this.ctlSideBar.TabIndex = 0;
			// 
			// PELMETRAFormSideBarSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(360, 462);
			this.Controls.Add(this.ctlSideBar);
			this.MinimumSize = new System.Drawing.Size(376, 500);
			this.Name = "PELMETRAFormSideBarSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Werkzeugleiste anpassen";
			this.Controls.SetChildIndex(this.ctlSideBar, 0);
			this.ResumeLayout(false);

		}
	}
}
