/*
 * A dialog that shows two side bar settings controls next to each other. At run time the left
 * control is bound to the left system side bar and the right control to the right one. Whenever
 * the dialog is resized, both controls are set to half of the panel's width.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.SideBars;
#endregion
namespace CALNETEC.Windows.Forms.SideBars
{
	public class PELMETRAFormMainSideBarsSettings : PELMETRADialogWithCloseBox
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel panelMain;
		private PELMETRASideBarSettingsControl ctlSideBarLeft;
		private PELMETRASideBarSettingsControl ctlSideBarRight;

		#region Inherited Methods
		protected override bool OnPELMETRASettingsUseInfoStorage()
		{
			return false;
		}
		#endregion

		public PELMETRAFormMainSideBarsSettings()
		{
			InitializeComponent();
			// The side bars are looked up only when CALNETECRunMode.Active is true, so in the
			// designer both controls stay unbound.
			if (CALNETECRunMode.Active)
			{
				Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.TOOLS.Properties);

				ctlSideBarLeft.PELMETRASetSideBar(E2KGUIManager.SideBars["SideBarSystemLeft"]);
				ctlSideBarRight.PELMETRASetSideBar(E2KGUIManager.SideBars["SideBarSystemRight"]);
			}
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The null check covers size changes raised before InitializeComponent has assigned
			// the control fields.
			if (ctlSideBarLeft != null && ctlSideBarRight != null)
			{
				// Both controls dock Left, so each takes half of the panel side by side; with a
				// panel width of 725, each gets 362 and one pixel stays empty.
				ctlSideBarLeft.Width = panelMain.Width / 2;
				ctlSideBarRight.Width = panelMain.Width / 2;
			}
		}
		#region Visual Studio Gennerated Code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Non-Inherited Methods
		private void InitializeComponent()
		{
			this.panelMain = new System.Windows.Forms.Panel();
			this.ctlSideBarRight = new CALNETEC.Windows.Forms.SideBars.PELMETRASideBarSettingsControl();
			this.ctlSideBarLeft = new CALNETEC.Windows.Forms.SideBars.PELMETRASideBarSettingsControl();
			this.panelMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.ctlSideBarRight);
			this.panelMain.Controls.Add(this.ctlSideBarLeft);
			this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMain.Location = new System.Drawing.Point(0, 0);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(724, 430);
			this.panelMain.TabIndex = 1;
			// 
			// ctlSideBarRight
			// 
			this.ctlSideBarRight.Dock = System.Windows.Forms.DockStyle.Left;
			this.ctlSideBarRight.Location = new System.Drawing.Point(360, 0);
			this.ctlSideBarRight.Name = "ctlSideBarRight";
			this.ctlSideBarRight.Size = new System.Drawing.Size(360, 430);
			this.ctlSideBarRight.TabIndex = 1;
			// 
			// ctlSideBarLeft
			// 
			this.ctlSideBarLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.ctlSideBarLeft.Location = new System.Drawing.Point(0, 0);
			this.ctlSideBarLeft.Name = "ctlSideBarLeft";
			this.ctlSideBarLeft.Size = new System.Drawing.Size(360, 430);
			this.ctlSideBarLeft.TabIndex = 0;
			// 
			// PELMETRAFormMainSideBarsSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(724, 462);
			this.Controls.Add(this.panelMain);
			this.MinimumSize = new System.Drawing.Size(740, 500);
			this.Name = "PELMETRAFormMainSideBarsSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "System-Werkzeugleisten anpassen";
			this.Controls.SetChildIndex(this.panelMain, 0);
			this.panelMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion		
		#endregion

	}
}
