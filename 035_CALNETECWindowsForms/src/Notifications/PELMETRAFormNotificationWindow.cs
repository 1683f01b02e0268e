/*
 * Shows queued notifications in a top-most window and hides it instead of closing it when the user
 * closes it. The window only really closes after `_cleanup` is set, either by an unconditional
 * close or by `CleanUpAndClose`. Show, hide, confirm and close requests may come from any thread,
 * and each one marshals itself onto the UI thread before touching controls. When the auto-confirm
 * setting is on, hiding or finally closing the window confirms all listed messages. Closing also
 * clears the window's viewer registration.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Notifications
{
	public partial class PELMETRAFormNotificationWindow: PELMETRADialogWithCloseBox, IE2KNotificationViewer
	{
		/// <summary>
		/// Stays false until a real close is wanted; while it is false, `OnFormClosing` turns a
		/// user close into a hide.
		/// </summary>
		private bool _cleanup = false;


		#region Interface-Methoden
		void IE2KNotificationViewer.DoShow(string yReason)
		{
			this.DoShow(yReason);
		}

		void IE2KNotificationViewer.DoHide()
		{
			this.DoHide();
		}

		void IE2KNotificationViewer.CleanUpAndClose()
		{
			this.CleanUpAndClose();
		}
		#endregion


		public PELMETRAFormNotificationWindow()
		{
			this.InitializeComponent();

			// The title prefix, icon, application name and checkbox state are set up only when
			// `CALNETECRunMode.Active` is true; otherwise the designer texts remain.
			if (CALNETECRunMode.Active)
			{
				this.Text = PELMETRADialogBase.DialogHeader + " - " + this.Text;
				this.Icon = ImageListStatifier.GetEnsuredIcon(PELMETRAImageNames.NOTIFICATIONS.Reminder);
				if (E2KGUIManager.MainForm != null)
				{
					this.lblApplication.Text = E2KGUIManager.MainForm.Text;
				}
				else
				{
					this.lblApplication.Text = "";
				}
				this.chkAutoConfirmOnClose.Checked = E2KGUIManager.Notifications.UserSettings.AutoConfirm;
			}
		}


		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Matches the pin label to `TopMost`, which the designer sets to true.
			this.lblTopMost.Pinned = this.TopMost;
		}

		protected override bool OnPELMETRACanCloseUnconditional()
		{
			return true;
		}

		protected override void OnPELMETRABeforeCloseUnconditional()
		{
			base.OnPELMETRABeforeCloseUnconditional();
			_cleanup = true;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Only `UserClosing` is turned into a hide; other close reasons, or any close after
			// `_cleanup` is set, go through.
			if (!this._cleanup && e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
			{// Fenster nicht schließen, sondern nur verstecken
				e.Cancel = true;
				this.DoHide();
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			if (E2KGUIManager.Notifications.UserSettings.AutoConfirm)
			{
				this.AutoConfirmAll();
			}
			base.OnFormClosed(e);// Ereignis auslösen->Owner kann NotificationWindow löschen
			// Runs after the base method has raised `FormClosed`, so handlers of that event still
			// see the viewer registered.
			E2KGUIManager.Notifications.ClearNotificationViewer();
		}


		internal delegate void DoShowDelegate(string yReason);
		internal void DoShow(string yReason)
		{
			if (this.InvokeRequired)
			{
				// `BeginInvoke` queues the call and returns at once, so a background caller does
				// not wait for the refill.
				this.BeginInvoke(new PELMETRAFormNotificationWindow.DoShowDelegate(this.DoShow), yReason);
                return;
			}

			E2KGUIManager.DebugLog.AddIfActive("E2KGUINotifications",
				string.Format("Window.DoShow({0}), war {1}", yReason, this.Visible ? "visible" : "nicht visible"));
			try
			{
				// Without a window handle nothing is filled or shown; exceptions from filling or
				// showing are logged, not rethrown.
				if (this.HandleExists)
				{
					this.ctlNotifications.FillFromQueuedNotification();
					PELMETRAShowInactiveTopmost(this);
				}
			}
			catch (Exception exi)
			{
				DebugLogE.WriteLine(new ExceptionInfo(exi));
			}
		}

		internal void DoHide()
		{
			if (this.InvokeOnlyIfRequired(() => { this.DoHide(); }))
			{
				return;
			}

			if (E2KGUIManager.Notifications.UserSettings.AutoConfirm)
			{
				this.AutoConfirmAll();
			}
			this.Hide();
		}

		internal void AutoConfirmAll()
		{
			if (this.InvokeRequired)
			{
				// `Invoke` is synchronous, so callers on other threads block until every message
				// is confirmed.
				this.Invoke(new MethodInvoker(this.AutoConfirmAll));
				return;
			}

			this.ctlNotifications.PELMETRAAutoConfirmAllMessages();
		}

		internal void CleanUpAndClose()
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new MethodInvoker(this.CleanUpAndClose));
				return;
			}
			// Must be set before `Close` so that `OnFormClosing` lets this close through instead
			// of hiding the window.
			this._cleanup = true;
			this.Close();
		}


		private void lblSettings_Click(object sender, EventArgs e)
		{
			E2KGUIManager.Notifications.ShowDialogNotificationConfig(this);
		}

		private void chkAutoConfirmOnClose_Click(object sender, EventArgs e)
		{
			// Runs on `Click`, so `Checked` already holds the toggled value; the setting is then
			// written to the settings store.
			E2KGUIManager.Notifications.Agent.UserSettings.AutoConfirm = this.chkAutoConfirmOnClose.Checked;
			E2KGUIManager.Notifications.Agent.UserSettingsHolder.WriteToSettingsStore();
		}

		private void lblRefresh_Click(object sender, EventArgs e)
		{
			this.ctlNotifications.FillFromQueuedNotification();
		}
	}
}
