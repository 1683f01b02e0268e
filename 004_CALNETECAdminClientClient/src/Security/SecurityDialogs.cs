/*
 * Shows the user and group management dialogs. Each one builds an InputForm, reads the entered
 * values, and calls the SecurityManager of the owning FrmAdministrationClient with its
 * ClientSessionId, collecting errors in an ExceptionListener. Finish turns the outcome into OK, or
 * into Abort after showing any permission violations and writing the caught exceptions to the
 * debug log. Cancel means the form was dismissed before anything was sent. The edit dialogs load
 * the identity first; if loading fails, they return Abort through Finish without showing a form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security.Windows.Forms
{
	/// <summary>
	/// Die Dialoge der Benutzerverwaltung. Sie arbeiten über den SecurityManager des AdminClients,
	/// dessen Fenster (AdminForm/MainForm) ihr Besitzer ist. Rückgabe: OK bei Erfolg, Abort wenn das
	/// Speichern fehlschlug, Cancel bei Abbruch.
	/// </summary>
	public static class SecurityDialogs
	{
		private static AdministrationClient GetClient(IWin32Window yOwner)
		{
			// The owner must be a FrmAdministrationClient; any other window fails this cast with
			// an InvalidCastException.
			return ((FrmAdministrationClient)yOwner).Client;
		}

		/// <summary>
		/// Ein einfaches Eingabefenster mit je einer Zeile pro Feld und OK/Abbrechen.
		/// </summary>
		private class InputForm : FormWithCALNETECIcon
		{
			/// <summary>
			/// This is the y position of the next row. It starts at 8 and grows by each added
			/// control's height plus 9.
			/// </summary>
			private int _top = 8;

			public InputForm(string yTitle)
			{
				this.Text = yTitle;
				this.FormBorderStyle = FormBorderStyle.FixedDialog;
				this.StartPosition = FormStartPosition.CenterParent;
				this.MinimizeBox = false;
				this.MaximizeBox = false;
			}

			/// <summary>
			/// The label goes at x 8, three pixels lower so it lines up with the control's text.
			/// The control goes at x 130 with width 262.
			/// </summary>
			public T AddField<T>(string yLabel, T yControl) where T : Control
			{
				Label label = new Label();
				label.SetBounds(8, _top + 3, 120, 13);
				label.AutoSize = true;
				label.Text = yLabel;
				// ListBox types, including CheckedListBox, get 200 pixels of height; everything
				// else asks for 21.
				yControl.SetBounds(130, _top, 262, yControl is ListBox ? 200 : 21);
				this.Controls.Add(label);
				this.Controls.Add(yControl);
				// This uses the control's actual height after SetBounds, so controls that fix
				// their own height still stack correctly. For example, a 21-pixel row moves _top
				// from 8 to 38.
				_top += yControl.Height + 9;
				return yControl;
			}

			public TextBox AddText(string yLabel, string yText, bool yPassword)
			{
				TextBox textBox = AddField(yLabel, new TextBox());
				textBox.Text = yText;
				textBox.UseSystemPasswordChar = yPassword;
				return textBox;
			}

			/// <summary>
			/// Buttons are placed below _top, so this must be called after all fields are added.
			/// </summary>
			public DialogResult ShowWithButtons(IWin32Window yOwner)
			{
				Button btOK = new Button();
				btOK.SetBounds(236, _top + 4, 75, 23);
				btOK.Text = "OK";
				btOK.DialogResult = DialogResult.OK;
				Button btCancel = new Button();
				btCancel.SetBounds(317, _top + 4, 75, 23);
				btCancel.Text = "Abbrechen";
				btCancel.DialogResult = DialogResult.Cancel;
				this.Controls.Add(btOK);
				this.Controls.Add(btCancel);
				this.AcceptButton = btOK;
				this.CancelButton = btCancel;
				// For example, three 21-pixel rows leave _top at 98. The buttons then sit at 102
				// and the client area is 400 by 134.
				this.ClientSize = new System.Drawing.Size(400, _top + 36);
				return this.ShowDialog(yOwner);
			}
		}

		/// <summary>
		/// Zeigt eine Meldung, wenn der Listener Verletzungen der Berechtigungen enthält.
		/// </summary>
		public static void ShowSecurityViolationDialogIfNeeded(IWin32Window yOwner, ExceptionListener yListener)
		{
			// Lists each violation message on its own line below the heading.
			if (yListener.ContainsExceptionInfoForExceptionType(typeof(SecurityViolationException)))
			{
				MessageBox.Show(yOwner, "Sie haben nicht die nötigen Rechte:\r\n" +
					string.Join("\r\n", yListener.GetMessagesOfCatchedExceptionInfosOfTypes(typeof(SecurityViolationException))),
					"Zugriff verweigert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private static DialogResult Finish(IWin32Window yOwner, bool yOk, ExceptionListener yListener)
		{
			// A call that returned true still counts as Abort if the listener caught any
			// exception.
			if (yOk && !yListener.HasCatchedExceptions)
			{
				return DialogResult.OK;
			}
			ShowSecurityViolationDialogIfNeeded(yOwner, yListener);
			yListener.DebugLogIfCatchedExceptions();
			return DialogResult.Abort;
		}

		public static DialogResult ShowUserCreateDialog(IWin32Window yOwner)
		{
			AdministrationClient client = GetClient(yOwner);
			using (InputForm form = new InputForm("Neuer Benutzer"))
			{
				TextBox txtName = form.AddText("Name:", "", false);
				TextBox txtFullName = form.AddText("Voller Name:", "", false);
				TextBox txtDescription = form.AddText("Beschreibung:", "", false);
				if (form.ShowWithButtons(yOwner) != DialogResult.OK)
				{
					return DialogResult.Cancel;
				}
				ExceptionListener listener = new ExceptionListener("ShowUserCreateDialog");
				// The name is trimmed. A null user counts as failure and skips setting the fields
				// and saving.
				User user = client.SecurityManager.CreateUser(txtName.Text.Trim(), client.ClientSessionId, listener);
				bool ok = user != null;
				if (ok)
				{
					user.FullName = txtFullName.Text;
					user.Description = txtDescription.Text;
					ok = client.SecurityManager.SaveIdentity(client.ClientSessionId, user, listener);
				}
				return Finish(yOwner, ok, listener);
			}
		}

		public static DialogResult ShowUserEditDialog(IWin32Window yOwner, Guid yUserID, MandantenInfo[] yMandanten)
		{
			AdministrationClient client = GetClient(yOwner);
			ExceptionListener listener = new ExceptionListener("ShowUserEditDialog");
			User user = client.SecurityManager.LoadUser(client.ClientSessionId, yUserID, listener);
			if (user == null)
			{
				// Loading failed, so no form is shown; any permission violation is reported and
				// Abort is returned.
				return Finish(yOwner, false, listener);
			}
			using (InputForm form = new InputForm("Benutzer " + user.Name))
			{
				TextBox txtFullName = form.AddText("Voller Name:", user.FullName, false);
				TextBox txtDescription = form.AddText("Beschreibung:", user.Description, false);
				// DropDownList allows only the passed MandantenInfo entries to be chosen.
				ComboBox cbMandant = form.AddField("Standard-Mandant:", new ComboBox());
				cbMandant.DropDownStyle = ComboBoxStyle.DropDownList;
				cbMandant.Items.AddRange(yMandanten);
				// Preselects the entry whose ID matches the user's DefaultMandantID; with no
				// match, nothing is selected.
				foreach (MandantenInfo mandant in yMandanten)
				{
					if (mandant.ID == user.DefaultMandantID)
					{
						cbMandant.SelectedItem = mandant;
					}
				}
				CheckBox chkDeactivated = form.AddField("Deaktiviert:", new CheckBox());
				chkDeactivated.Checked = user.Deactivated;
				if (form.ShowWithButtons(yOwner) != DialogResult.OK)
				{
					return DialogResult.Cancel;
				}
				user.FullName = txtFullName.Text;
				user.Description = txtDescription.Text;
				// If nothing is selected, the user's existing DefaultMandantID is left unchanged.
				if (cbMandant.SelectedItem != null)
				{
					user.DefaultMandantID = ((MandantenInfo)cbMandant.SelectedItem).ID;
				}
				user.Deactivated = chkDeactivated.Checked;
				return Finish(yOwner, client.SecurityManager.SaveIdentity(client.ClientSessionId, user, listener), listener);
			}
		}

		public static DialogResult ShowDialogChangePassword(IWin32Window yOwner, Guid yUserID)
		{
			AdministrationClient client = GetClient(yOwner);
			using (InputForm form = new InputForm("Passwort ändern"))
			{
				TextBox txtOld = form.AddText("Altes Passwort:", "", true);
				TextBox txtNew = form.AddText("Neues Passwort:", "", true);
				TextBox txtRepeat = form.AddText("Wiederholung:", "", true);
				if (form.ShowWithButtons(yOwner) != DialogResult.OK)
				{
					return DialogResult.Cancel;
				}
				// The two new passwords are compared locally before any server call. A mismatch
				// returns Abort without involving a listener.
				if (txtNew.Text != txtRepeat.Text)
				{
					MessageBox.Show(yOwner, "Die neuen Passwörter stimmen nicht überein.", "Passwort ändern", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return DialogResult.Abort;
				}
				ExceptionListener listener = new ExceptionListener("ShowDialogChangePassword");
				// The old password is sent along with the new one, and the server decides on the
				// change.
				return Finish(yOwner, client.SecurityManager.ChangeUserPassword(client.ClientSessionId, yUserID, txtOld.Text, txtNew.Text, listener), listener);
			}
		}

		public static DialogResult ShowGroupCreateDialog(IWin32Window yOwner)
		{
			AdministrationClient client = GetClient(yOwner);
			using (InputForm form = new InputForm("Neue Gruppe"))
			{
				TextBox txtName = form.AddText("Name:", "", false);
				TextBox txtDescription = form.AddText("Beschreibung:", "", false);
				if (form.ShowWithButtons(yOwner) != DialogResult.OK)
				{
					return DialogResult.Cancel;
				}
				ExceptionListener listener = new ExceptionListener("ShowGroupCreateDialog");
				// As with users, a null group means failure and the description is never saved.
				Group group = client.SecurityManager.CreateGroup(txtName.Text.Trim(), client.ClientSessionId, listener);
				bool ok = group != null;
				if (ok)
				{
					group.Description = txtDescription.Text;
					ok = client.SecurityManager.SaveIdentity(client.ClientSessionId, group, listener);
				}
				return Finish(yOwner, ok, listener);
			}
		}

		public static DialogResult ShowGroupEditDialog(IWin32Window yOwner, Guid yGroupID)
		{
			AdministrationClient client = GetClient(yOwner);
			ExceptionListener listener = new ExceptionListener("ShowGroupEditDialog");
			Group group = client.SecurityManager.LoadGroup(client.ClientSessionId, yGroupID, listener);
			if (group == null)
			{
				// A failed load returns Abort through Finish without opening the form.
				return Finish(yOwner, false, listener);
			}
			using (InputForm form = new InputForm("Gruppe " + group.Name))
			{
				TextBox txtDescription = form.AddText("Beschreibung:", group.Description, false);
				if (form.ShowWithButtons(yOwner) != DialogResult.OK)
				{
					return DialogResult.Cancel;
				}
				group.Description = txtDescription.Text;
				return Finish(yOwner, client.SecurityManager.SaveIdentity(client.ClientSessionId, group, listener), listener);
			}
		}

		/// <summary>
		/// Lässt aus allen Benutzern außer den übergebenen welche auswählen; leer bei Abbruch.
		/// </summary>
		public static User[] SelectUsers(IWin32Window yOwner, Guid ySessionID, Guid[] yExceptIDs, ExceptionListener yListener)
		{
			AdministrationClient client = GetClient(yOwner);
			// Loads every user for ySessionID, which may differ from the client's own session.
			// Load errors go into the caller's listener and are not shown here.
			IdentityLoadResult result = client.SecurityManager.LoadIdentities(new IdentityLoadParameters(ySessionID, IdentityLoadMode.Users | IdentityLoadMode.FetchAll), yListener);
			List<User> selectable = new List<User>();
			foreach (User user in result.LoadedUsers)
			{
				// Users whose ID appears in yExceptIDs are left out; for example, passing a
				// group's member IDs offers only non-members.
				if (Array.IndexOf(yExceptIDs, user.ID) < 0)
				{
					selectable.Add(user);
				}
			}
			using (InputForm form = new InputForm("Benutzer auswählen"))
			{
				CheckedListBox clbUsers = form.AddField("Benutzer:", new CheckedListBox());
				clbUsers.CheckOnClick = true;
				// The list shows each user's Name property.
				clbUsers.DisplayMember = "Name";
				clbUsers.Items.AddRange(selectable.ToArray());
				List<User> selected = new List<User>();
				// On cancel the empty array is returned, which is the same result as OK with
				// nothing checked.
				if (form.ShowWithButtons(yOwner) == DialogResult.OK)
				{
					foreach (User user in clbUsers.CheckedItems)
					{
						selected.Add(user);
					}
				}
				return selected.ToArray();
			}
		}
	}
}
