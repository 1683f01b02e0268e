/*
 * Dialog that hosts the notification user settings control, filling a padded panel. Loading
 * triggers PELMETRAReadData. The read and write hooks run the base step and then pass on to the
 * control, so the control's values follow the dialog's read and write cycle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Dialogs;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Notifications
{
	public class PELMETRADialogNotificationUserSettings : PELMETRADialogWithValidation
	{
		private IContainer components;
		private Panel panelBase;
		private PELMETRANotificationUserSettingsControl ctlSettings;


		public PELMETRADialogNotificationUserSettings()
		{
			InitializeComponent();
			if (CALNETECRunMode.Active)
			{
				// The icon is only set when CALNETECRunMode.Active is set.
				this.Icon = ImageListStatifier.GetEnsuredIcon(CALNETEC.Windows.Forms.Images.PELMETRAImageNames.NOTIFICATIONS.Properties);
			}
		}


		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Data is read after the base load has run.
			this.PELMETRAReadData();
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			ctlSettings.PELMETRAReadData();
		}

		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			ctlSettings.PELMETRAWriteData();
		}

		protected override void Dispose(bool disposing)
		{
			// Only the designer components container is disposed here; the base handles the rest.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelBase = new System.Windows.Forms.Panel();
			this.ctlSettings = new PELMETRANotificationUserSettingsControl();
			this.panelBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBase
			// 
			this.panelBase.Controls.Add(this.ctlSettings);
			this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBase.Location = new System.Drawing.Point(0, 0);
			this.panelBase.Name = "panelBase";
			this.panelBase.Padding = new System.Windows.Forms.Padding(4);
			this.panelBase.Size = new System.Drawing.Size(472, 434);
			this.panelBase.TabIndex = 0;
			// 
			// ctlSettings
			// 
			this.ctlSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmEventNotifier.SetEventNotification(this.ctlSettings, true);
			this.ctlSettings.Location = new System.Drawing.Point(4, 4);
			this.ctlSettings.Name = "ctlSettings";
			this.ctlSettings.Size = new System.Drawing.Size(464, 426);
			this.ctlSettings.TabIndex = 0;
			// 
			// PELMETRADialogNotificationUserSettings
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(472, 466);
			this.Controls.Add(this.panelBase);
			this.MinimumSize = new System.Drawing.Size(488, 388);
			this.Name = "PELMETRADialogNotificationUserSettings";
			this.Text = "Benachrichtigungen konfigurieren";
			this.Controls.SetChildIndex(this.panelBase, 0);
			this.panelBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion


	}
}
