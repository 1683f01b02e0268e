using System;
using System.ComponentModel;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Notifications
{
	/// <summary>
	/// Bearbeitet die Benachrichtigungs-Einstellungen des Benutzers: Anzeige des Popups und die
	/// abonnierten Meldungsarten. Gespeichert wird beim Schreiben in den Settings-Store.
	/// </summary>
	public class PELMETRANotificationUserSettingsControl : PELMETRADataControl
	{
		private IContainer components;
		private GroupBox grpDisplay;
		private CheckBox chkAutoPopup;
		private CheckBox chkAutoHide;
		private PELMETRASpinner spnAutoHideInterval;
		private Label lblSeconds;
		private CheckBox chkBlurOnHide;
		private CheckBox chkAutoConfirm;
		private CheckBox chkPlaySound;
		private CheckBox chkUseExtendedForm;
		private Label lblPosition;
		private ComboBox cmbPosition;
		private PELMETRANotificationRegisteredListControl ctlRegistered;

		public PELMETRANotificationUserSettingsControl()
		{
			InitializeComponent();
			if (CALNETECRunMode.Active)
			{
				// The positions are only filled in when CALNETECRunMode.Active; otherwise the list
				// stays empty.
				cmbPosition.Items.AddRange(new object[] { PELMETRANotificationPosition.ApplicationScreen, PELMETRANotificationPosition.ApplicationMainForm });
			}
		}

		protected override void OnPELMETRAReadData()
		{
			base.OnPELMETRAReadData();
			PELMETRANotificationUserSettings tSettings = E2KGUIManager.Notifications.UserSettings;
			chkAutoPopup.Checked = tSettings.AutoPopup;
			chkAutoHide.Checked = tSettings.AutoHide;
			// The spinner is limited to 1–600 by the designer settings.
			spnAutoHideInterval.Value = tSettings.AutoHideInterval;
			chkBlurOnHide.Checked = tSettings.BlurOnHide;
			chkAutoConfirm.Checked = tSettings.AutoConfirm;
			chkPlaySound.Checked = tSettings.PlaySound;
			chkUseExtendedForm.Checked = tSettings.UseExtendedForm;
			cmbPosition.SelectedItem = tSettings.Position;
			// Registrations are read from the agent, but on write they go into the settings'
			// MessageSubscriptions.
			ctlRegistered.ReadList(E2KGUIManager.Notifications.Agent.MessageRegistrations);
		}

		/// <summary>
		/// Die Abonnements werden durch die Liste ersetzt, danach werden die Einstellungen
		/// gespeichert.
		/// </summary>
		protected override void OnPELMETRAWriteData()
		{
			base.OnPELMETRAWriteData();
			PELMETRANotificationUserSettings tSettings = E2KGUIManager.Notifications.UserSettings;
			tSettings.AutoPopup = chkAutoPopup.Checked;
			tSettings.AutoHide = chkAutoHide.Checked;
			tSettings.AutoHideInterval = spnAutoHideInterval.Value;
			tSettings.BlurOnHide = chkBlurOnHide.Checked;
			tSettings.AutoConfirm = chkAutoConfirm.Checked;
			tSettings.PlaySound = chkPlaySound.Checked;
			tSettings.UseExtendedForm = chkUseExtendedForm.Checked;
			// With no selection SelectedItem is null, and the stored position stays unchanged.
			if (cmbPosition.SelectedItem is PELMETRANotificationPosition)
			{
				tSettings.Position = (PELMETRANotificationPosition)cmbPosition.SelectedItem;
			}
			// Subscriptions are replaced, not merged: an entry removed from the list is dropped.
			tSettings.MessageSubscriptions.Clear();
			tSettings.MessageSubscriptions.AddRange(ctlRegistered.MessageSubscriptions);
			// The store is written only after every field is set, and it is written even when
			// nothing changed.
			E2KGUIManager.Notifications.Agent.UserSettingsHolder.WriteToSettingsStore();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Designer generierter Code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.grpDisplay = new System.Windows.Forms.GroupBox();
			this.chkAutoPopup = new System.Windows.Forms.CheckBox();
			this.chkAutoHide = new System.Windows.Forms.CheckBox();
			this.spnAutoHideInterval = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner();
			this.lblSeconds = new System.Windows.Forms.Label();
			this.chkBlurOnHide = new System.Windows.Forms.CheckBox();
			this.chkAutoConfirm = new System.Windows.Forms.CheckBox();
			this.chkPlaySound = new System.Windows.Forms.CheckBox();
			this.chkUseExtendedForm = new System.Windows.Forms.CheckBox();
			this.lblPosition = new System.Windows.Forms.Label();
			this.cmbPosition = new System.Windows.Forms.ComboBox();
			this.ctlRegistered = new PELMETRANotificationRegisteredListControl();
			this.grpDisplay.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spnAutoHideInterval)).BeginInit();
			this.SuspendLayout();
			// 
			// grpDisplay
			// 
			this.grpDisplay.Controls.Add(this.chkAutoPopup);
			this.grpDisplay.Controls.Add(this.chkAutoHide);
			this.grpDisplay.Controls.Add(this.spnAutoHideInterval);
			this.grpDisplay.Controls.Add(this.lblSeconds);
			this.grpDisplay.Controls.Add(this.chkBlurOnHide);
			this.grpDisplay.Controls.Add(this.chkAutoConfirm);
			this.grpDisplay.Controls.Add(this.chkPlaySound);
			this.grpDisplay.Controls.Add(this.chkUseExtendedForm);
			this.grpDisplay.Controls.Add(this.lblPosition);
			this.grpDisplay.Controls.Add(this.cmbPosition);
			this.grpDisplay.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpDisplay.Location = new System.Drawing.Point(0, 0);
			this.grpDisplay.Name = "grpDisplay";
			this.grpDisplay.Size = new System.Drawing.Size(464, 186);
			this.grpDisplay.TabIndex = 0;
			this.grpDisplay.TabStop = false;
			this.grpDisplay.Text = "Anzeige";
			// 
			// chkAutoPopup
			// 
			this.chkAutoPopup.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkAutoPopup, true);
			this.chkAutoPopup.Location = new System.Drawing.Point(10, 20);
			this.chkAutoPopup.Name = "chkAutoPopup";
			this.chkAutoPopup.TabIndex = 0;
			this.chkAutoPopup.Text = "Benachrichtigungen automatisch anzeigen";
			// 
			// chkAutoHide
			// 
			this.chkAutoHide.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkAutoHide, true);
			this.chkAutoHide.Location = new System.Drawing.Point(10, 43);
			this.chkAutoHide.Name = "chkAutoHide";
			this.chkAutoHide.TabIndex = 1;
			this.chkAutoHide.Text = "Automatisch ausblenden nach";
			// 
			// spnAutoHideInterval
			// 
			this.cmEventNotifier.SetEventNotification(this.spnAutoHideInterval, true);
			this.spnAutoHideInterval.Location = new System.Drawing.Point(200, 42);
			this.spnAutoHideInterval.Minimum = 1;
			this.spnAutoHideInterval.Maximum = 600;
			this.spnAutoHideInterval.Name = "spnAutoHideInterval";
			this.spnAutoHideInterval.Size = new System.Drawing.Size(56, 20);
			this.spnAutoHideInterval.TabIndex = 2;
			// 
			// lblSeconds
			// 
			this.lblSeconds.AutoSize = true;
			this.lblSeconds.Location = new System.Drawing.Point(262, 44);
			this.lblSeconds.Name = "lblSeconds";
			this.lblSeconds.TabIndex = 3;
			this.lblSeconds.Text = "Sekunden";
			// 
			// chkBlurOnHide
			// 
			this.chkBlurOnHide.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkBlurOnHide, true);
			this.chkBlurOnHide.Location = new System.Drawing.Point(10, 66);
			this.chkBlurOnHide.Name = "chkBlurOnHide";
			this.chkBlurOnHide.TabIndex = 4;
			this.chkBlurOnHide.Text = "Beim Ausblenden langsam verblassen";
			// 
			// chkAutoConfirm
			// 
			this.chkAutoConfirm.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkAutoConfirm, true);
			this.chkAutoConfirm.Location = new System.Drawing.Point(10, 89);
			this.chkAutoConfirm.Name = "chkAutoConfirm";
			this.chkAutoConfirm.TabIndex = 5;
			this.chkAutoConfirm.Text = "Beim Schließen alle Benachrichtigungen bestätigen";
			// 
			// chkPlaySound
			// 
			this.chkPlaySound.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkPlaySound, true);
			this.chkPlaySound.Location = new System.Drawing.Point(10, 112);
			this.chkPlaySound.Name = "chkPlaySound";
			this.chkPlaySound.TabIndex = 6;
			this.chkPlaySound.Text = "Klang abspielen";
			// 
			// chkUseExtendedForm
			// 
			this.chkUseExtendedForm.AutoSize = true;
			this.cmEventNotifier.SetEventNotification(this.chkUseExtendedForm, true);
			this.chkUseExtendedForm.Location = new System.Drawing.Point(10, 135);
			this.chkUseExtendedForm.Name = "chkUseExtendedForm";
			this.chkUseExtendedForm.TabIndex = 7;
			this.chkUseExtendedForm.Text = "Erweitertes Fenster statt Popup verwenden";
			// 
			// lblPosition
			// 
			this.lblPosition.AutoSize = true;
			this.lblPosition.Location = new System.Drawing.Point(7, 160);
			this.lblPosition.Name = "lblPosition";
			this.lblPosition.TabIndex = 8;
			this.lblPosition.Text = "Position:";
			// 
			// cmbPosition
			// 
			this.cmbPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmEventNotifier.SetEventNotification(this.cmbPosition, true);
			this.cmbPosition.Location = new System.Drawing.Point(200, 157);
			this.cmbPosition.Name = "cmbPosition";
			this.cmbPosition.Size = new System.Drawing.Size(180, 21);
			this.cmbPosition.TabIndex = 9;
			// 
			// ctlRegistered
			// 
			this.ctlRegistered.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cmEventNotifier.SetEventNotification(this.ctlRegistered, true);
			this.ctlRegistered.Location = new System.Drawing.Point(0, 186);
			this.ctlRegistered.Name = "ctlRegistered";
			this.ctlRegistered.Size = new System.Drawing.Size(464, 240);
			this.ctlRegistered.TabIndex = 1;
			// 
			// PELMETRANotificationUserSettingsControl
			// 
			this.Controls.Add(this.ctlRegistered);
			this.Controls.Add(this.grpDisplay);
			this.Name = "PELMETRANotificationUserSettingsControl";
			this.Size = new System.Drawing.Size(464, 426);
			this.grpDisplay.ResumeLayout(false);
			this.grpDisplay.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spnAutoHideInterval)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
	}
}
