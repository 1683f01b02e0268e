using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Notifications
{
	partial class PELMETRAFormNotificationWindow
	{
		private IContainer components;
		private Panel panelBase;
		private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblSettings;
		private PELMETRANotificationListControl ctlNotifications;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private CALNETEC.Windows.Forms.Panels.PELMETRAPanel panelTop;
		private CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelTopMost lblTopMost;
		private PELMETRALabel lblRefresh;
		private Label lblApplication;
		private CheckBox chkAutoConfirmOnClose;


		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
            this.ctlNotifications = new CALNETEC.Windows.Forms.Notifications.PELMETRANotificationListControl();
            this.chkAutoConfirmOnClose = new System.Windows.Forms.CheckBox();
            this.panelTop = new CALNETEC.Windows.Forms.Panels.PELMETRAPanel();
            this.lblApplication = new System.Windows.Forms.Label();
            this.lblSettings = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblRefresh = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblTopMost = new CALNETEC.Windows.Forms.Labels.PELMETRAStateLabelTopMost();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.ctlNotifications);
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point(0, 28);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding(4);
            this.panelBase.Size = new System.Drawing.Size(472, 290);
            this.panelBase.TabIndex = 1;
            // 
            // ctlNotifications
            // 
            this.ctlNotifications.AutoScroll = true;
            this.ctlNotifications.AutoScrollMargin = new System.Drawing.Size(16, 0);
            this.ctlNotifications.BackColor = System.Drawing.Color.White;
            this.ctlNotifications.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.ctlNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlNotifications.Location = new System.Drawing.Point(4, 4);
            this.ctlNotifications.Name = "ctlNotifications";
            this.ctlNotifications.Padding = new System.Windows.Forms.Padding(1);
            this.ctlNotifications.Size = new System.Drawing.Size(464, 282);
            this.ctlNotifications.TabIndex = 3;
            // 
            // chkAutoConfirmOnClose
            // 
            this.chkAutoConfirmOnClose.AutoSize = true;
            this.chkAutoConfirmOnClose.Dock = System.Windows.Forms.DockStyle.Left;
            this.cmEventNotifier.SetEventNotification(this.chkAutoConfirmOnClose, true);
            this.chkAutoConfirmOnClose.Location = new System.Drawing.Point(3, 3);
            this.chkAutoConfirmOnClose.Name = "chkAutoConfirmOnClose";
            this.chkAutoConfirmOnClose.Size = new System.Drawing.Size(267, 22);
            this.chkAutoConfirmOnClose.TabIndex = 4;
            this.chkAutoConfirmOnClose.Text = "Alle Benachrichtigungen beim Schließen bestätigen";
            this.chkAutoConfirmOnClose.UseVisualStyleBackColor = true;
            this.chkAutoConfirmOnClose.Visible = false;
            this.chkAutoConfirmOnClose.Click += new System.EventHandler(this.chkAutoConfirmOnClose_Click);
            // 
            // panelTop
            // 
            this.panelTop.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Bottom;
            this.panelTop.Controls.Add(this.lblApplication);
            this.panelTop.Controls.Add(this.lblSettings);
            this.panelTop.Controls.Add(this.lblRefresh);
            this.panelTop.Controls.Add(this.lblTopMost);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Padding = new System.Windows.Forms.Padding(8, 2, 4, 3);
            this.panelTop.Size = new System.Drawing.Size(472, 28);
            this.panelTop.TabIndex = 5;
            // 
            // lblApplication
            // 
            this.lblApplication.AutoEllipsis = true;
            this.lblApplication.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblApplication.ForeColor = System.Drawing.Color.Gray;
            this.lblApplication.Location = new System.Drawing.Point(8, 2);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblApplication.Size = new System.Drawing.Size(325, 23);
            this.lblApplication.TabIndex = 6;
            this.lblApplication.Text = "<Application>";
            this.lblApplication.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSettings
            // 
            this.lblSettings.BackColor = System.Drawing.Color.Transparent;
            this.lblSettings.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.Right;
            this.lblSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSettings.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblSettings.EnableMouseHighLighting = true;
            this.lblSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSettings.ImageKeyName = "NOTIFICATIONS.Properties";
            this.lblSettings.Location = new System.Drawing.Point(333, 2);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(95, 23);
            this.lblSettings.TabIndex = 4;
            this.lblSettings.Text = "      Konfigurieren";
            this.lblSettings.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.lblSettings, "Benachrichtigungen konfigurieren");
            this.lblSettings.Click += new System.EventHandler(this.lblSettings_Click);
            // 
            // lblRefresh
            // 
            this.lblRefresh.BackColor = System.Drawing.Color.Transparent;
            this.lblRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRefresh.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblRefresh.EnableMouseHighLighting = true;
            this.lblRefresh.ImageKeyName = "VIEW.REFRESH";
            this.lblRefresh.Location = new System.Drawing.Point(428, 2);
            this.lblRefresh.Name = "lblRefresh";
            this.lblRefresh.Size = new System.Drawing.Size(20, 23);
            this.lblRefresh.TabIndex = 3;
            this.toolTip.SetToolTip(this.lblRefresh, "Jetzt aktualisieren...");
            this.lblRefresh.Click += new System.EventHandler(this.lblRefresh_Click);
            // 
            // lblTopMost
            // 
            this.lblTopMost.BackColor = System.Drawing.Color.Transparent;
            this.lblTopMost.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTopMost.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblTopMost.EnableMouseHighLighting = true;
            this.lblTopMost.ImageKeyName = "DOCKING.ThumbOff";
            this.lblTopMost.Location = new System.Drawing.Point(448, 2);
            this.lblTopMost.MinimumSize = new System.Drawing.Size(16, 16);
            this.lblTopMost.Name = "lblTopMost";
            this.lblTopMost.Size = new System.Drawing.Size(20, 23);
            this.lblTopMost.TabIndex = 5;
            // 
            // PELMETRAFormNotificationWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(472, 350);
            this.Controls.Add(this.panelBase);
            this.Controls.Add(this.panelTop);
            this.Name = "PELMETRAFormNotificationWindow";
            this.Text = "Neue Benachrichtigungen";
            this.TopMost = true;
            this.Controls.SetChildIndex(this.panelTop, 0);
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);

		}
	}
}
