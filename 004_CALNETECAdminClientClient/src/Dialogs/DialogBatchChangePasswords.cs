/*
 * Generates a distinct new password for each user in the supplied batch, shows them in a
 * fixed-width read-only list, and lets the user submit the batch to the security service. The
 * submit button stays disabled until all six confirmation boxes are ticked and the batch is
 * non-empty. OnShown runs PrepareArgs before ShowPasswordListe, because the listing prints the
 * NewPassword values that PrepareArgs writes. Each worker method gathers exceptions in its own
 * listener and shows an error box only when called without a parent listener.
 */
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Windows.Forms;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs;

public class DialogBatchChangePasswords : Form
{
	#region Felder

	private AdministrationClient _client = null;
	private BatchChangeUserPasswordArgs _args = new BatchChangeUserPasswordArgs();

	private IContainer components = null;
	private AutoSizeLabel aslInfo;
	private RichTextBox rtbAuflistung;
	private Panel panBottom;
	private CheckBox chkSicherheit3;
	private CheckBox chkSicherheit2;
	private CheckBox chkSicherheit1;
	private Button btCancel;
	private Button btBatchVergabe;
	private CheckBox chkSicherheit4;
	private CheckBox chkSicherheit6;
	private CheckBox chkSicherheit5;
	private CheckBox chkProbe;

	#endregion 

	#region Konstruktoren

	public DialogBatchChangePasswords(
		AdministrationClient yClient,
		BatchChangeUserPasswordArgs yArgs)
	{
		_client = yClient;
		// PrepareArgs later writes NewPassword into the holders of this object.
		_args = yArgs;
		InitializeComponent();

		// Must follow InitializeComponent because it reads the checkboxes; it also disables the
		// button when the batch is empty.
		XAbleControls();
	}

	#endregion 

	#region OnShown

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);

		// Passwords must exist before the list is built.
		PrepareArgs();
		ShowPasswordListe();
	}

	#endregion 

	#region Methoden

	private void ShowPasswordListe(ExceptionListener yListener = null)
	{
		var listener = new ExceptionListener("DialogBatchChangePasswords.ShowPasswordListe");

		try
		{
			using (var sw = new StringWriter())
			{
				sw.WriteLine($"Liste erzeugt am: {DateTime.Now:dd.MM.yyyy, HH:mm:ss}");
				sw.WriteLine($"Anzahl der Benutzer: {_args.PasswordsToChange.Count}");
				sw.WriteLine();
				sw.WriteLine();

				const int VN_WIDTH = 40;
				const int UN_USERNAME = 30;
				const int PW_WIDTH = 30;

				var sbTitelzeile = new StringBuilder();
				sbTitelzeile.Append(StringHelpers.PadRight("Vollständiger Name", VN_WIDTH));
				sbTitelzeile.Append(" | ");
				sbTitelzeile.Append(StringHelpers.PadRight("Name", UN_USERNAME));
				sbTitelzeile.Append(" | ");
				sbTitelzeile.Append("Neues Passwort");
				sw.WriteLine(sbTitelzeile);
				sw.WriteLine(new string('-', sbTitelzeile.Length));

				foreach (UserPasswordHolder pw in _args.PasswordsToChange)
				{
					var sb = new StringBuilder();
					// The full name goes through Left3Dots with width 40 and is then padded to 40,
					// so this column stays aligned.
					sb.Append(StringHelpers.PadRight(StringHelpers.Left3Dots(pw.User.FullName, VN_WIDTH), VN_WIDTH));
					sb.Append(" | ");
					// Names longer than 30 characters are appended whole, which shifts the
					// password column of that row to the right. The dash line below each row uses
					// that row's own length.
					if (pw.User.Name.Length > UN_USERNAME)
					{
						sb.Append(pw.User.Name);
					}
					else
					{
						sb.Append(StringHelpers.PadRight(pw.User.Name, UN_USERNAME));
					}
					sb.Append(" | ");
					sb.Append(StringHelpers.PadRight(pw.NewPassword, PW_WIDTH));
					sw.WriteLine(sb.ToString());
					sw.WriteLine(new string('-', sb.Length));
				}
				rtbAuflistung.Text = sw.ToString();
			}
		}
		catch (Exception ex)
		{
			listener.AddExceptionInfo(new ExceptionInfo(ex));
		}
		finally
		{
			// Passes collected exceptions up to a parent listener when one is given.
			listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
		}

		// Only a top-level call, with no parent listener, reports errors to the user.
		if (yListener == null)
		{
			_client.ShowErrorMessageboxIfExceptions("Fehler beim Anzeigen der neuen Passwörter", "Fehler", listener);
		}
	}

	private void PrepareArgs(ExceptionListener yListener = null)
	{
		var listener = new ExceptionListener("DialogBatchChangePasswords.PrepareArgs");

		try
		{
			var ht = new Hashtable();
			// Seeding "" means the loop below runs at least once for every holder, because each
			// NewPassword is reset to "". An empty password can therefore never be kept.
			ht[""] = null;
			foreach (UserPasswordHolder pw in _args.PasswordsToChange)
			{
				int iTry = 0;
				pw.NewPassword = "";
				while (ht.ContainsKey(pw.NewPassword))
				{
					pw.NewPassword = _client.SecurityManagementService.CreateNewPassword(listener);
					// Stops at once if the service recorded an error, rather than retrying.
					listener.ThrowIfHasCatchedExceptions();

					iTry++;

					// The check comes after the increment, so the 1001st generated password throws
					// even if it is unique.
					if (iTry > 1000)
					{
						throw new System.Data.InvalidConstraintException("Konnte kein eindeutiges Passwort erzeugen!");
					}
				}
				// Records the accepted password so later users cannot receive the same one.
				ht[pw.NewPassword] = null;
			}
		}
		catch (Exception ex)
		{
			listener.AddExceptionInfo(new ExceptionInfo(ex));
		}
		finally
		{
			listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
		}

		if (yListener == null)
		{
			_client.ShowErrorMessageboxIfExceptions("Fehler beim Vorbereiten der Passwörter", "Fehler", listener);
		}
	}

	private void OnPerformPasswortSetzen(ExceptionListener yListener = null)
	{
		var listener = new ExceptionListener("DialogBatchChangePasswords.OnPerformPasswortSetzen");

		try
		{
			if (_args.PasswordsToChange.Count <= 0)
			{
				return;
			}

			// The probe box is checked by default, so a run only probes unless the user unticks
			// it.
			_args.OnlyProbe = chkProbe.Checked;

			bool probeErfolgreich = false;
			using (var dlgBusy = new BusyFormProgressSink())
			{
				var progress = new Progress();
				progress.Status = "Passwortvergabe läuft...";
				dlgBusy.SetProgress(progress);
				probeErfolgreich = _client.SecurityManagementService.BatchChangeUserPasswords(_client.ClientSessionId, _args, listener);
			}
			// Errors from the service call are raised only after the busy form has been disposed.
			listener.ThrowIfHasCatchedExceptions();

			// A false result shows the "not done" warning instead of the success message.
			if (probeErfolgreich)
			{
				MessageBox.Show(this, "Passwortvergabe erfolgreich abgeschlossen!", "Passwortvergabe erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(this, "Passwortvergabe NICHT erfolgt!", "Passwortvergabe NICHT erfolgt!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		catch (Exception ex)
		{
			listener.AddExceptionInfo(new ExceptionInfo(ex));
		}
		finally
		{
			listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
		}

		if (yListener == null)
		{
			_client.ShowErrorMessageboxIfExceptions("Fehler beim Passwort Setzen", "Fehler", listener);
		}
	}

	private void XAbleControls()
	{
		// The button is enabled only when all six confirmations are ticked and at least one user
		// is in the batch. Every confirmation box calls this method on change.
		btBatchVergabe.Enabled = chkSicherheit1.Checked && chkSicherheit2.Checked && chkSicherheit3.Checked && chkSicherheit4.Checked && chkSicherheit5.Checked && chkSicherheit6.Checked && _args.PasswordsToChange.Count > 0;
	}

	#endregion 

	#region Ereignis-Methoden

	private void chkSicherheit_CheckedChanged(object sender, EventArgs e)
	{
		XAbleControls();
	}

	private void btBatchVergabe_Click(object sender, EventArgs e)
	{
		OnPerformPasswortSetzen();
	}

	#endregion 

	#region Dispose

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion 

	#region Windows Form Designer generated code

	private void InitializeComponent()
	{
		var resources = new ComponentResourceManager(typeof(DialogBatchChangePasswords));
		aslInfo = new AutoSizeLabel();
		rtbAuflistung = new RichTextBox();
		panBottom = new Panel();
		chkProbe = new CheckBox();
		chkSicherheit6 = new CheckBox();
		chkSicherheit5 = new CheckBox();
		chkSicherheit4 = new CheckBox();
		chkSicherheit3 = new CheckBox();
		chkSicherheit2 = new CheckBox();
		chkSicherheit1 = new CheckBox();
		btCancel = new Button();
		btBatchVergabe = new Button();
		panBottom.SuspendLayout();
		SuspendLayout();
		// 
		// aslInfo
		// 
		aslInfo.Dock = DockStyle.Top;
		aslInfo.ForeColor = SystemColors.HotTrack;
		aslInfo.Lines = new string[]
		{
			"Im folgenden werden die den jeweiligen zuzuweisenden Passwörter aufgelistet.",
			"Bitte speichern und sichern Sie diese Informationen!",
			"Sobald diese Passwörter gesetzt wurden und der aktuelle Dialog geschlossen ist, sind sie nicht mehr ermittelbar!"
		};
		aslInfo.Location = new Point(8, 8);
		aslInfo.Name = "aslInfo";
		aslInfo.Size = new Size(648, 40);
		aslInfo.TabIndex = 0;
		aslInfo.Text = resources.GetString("aslInfo.Text");
		// 
		// rtbAuflistung
		// 
		rtbAuflistung.Dock = DockStyle.Fill;
		rtbAuflistung.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		rtbAuflistung.Location = new Point(8, 48);
		rtbAuflistung.Name = "rtbAuflistung";
		rtbAuflistung.ReadOnly = true;
		rtbAuflistung.Size = new Size(648, 184);
		rtbAuflistung.TabIndex = 1;
		rtbAuflistung.Text = "";
		rtbAuflistung.WordWrap = false;
		// 
		// panBottom
		// 
		panBottom.Controls.Add(chkProbe);
		panBottom.Controls.Add(chkSicherheit6);
		panBottom.Controls.Add(chkSicherheit5);
		panBottom.Controls.Add(chkSicherheit4);
		panBottom.Controls.Add(chkSicherheit3);
		panBottom.Controls.Add(chkSicherheit2);
		panBottom.Controls.Add(chkSicherheit1);
		panBottom.Controls.Add(btCancel);
		panBottom.Controls.Add(btBatchVergabe);
		panBottom.Dock = DockStyle.Bottom;
		panBottom.Location = new Point(8, 232);
		panBottom.Name = "panBottom";
		panBottom.Size = new Size(648, 173);
		panBottom.TabIndex = 2;
		// 
		// chkProbe
		// 
		chkProbe.AutoSize = true;
		chkProbe.Checked = true;
		chkProbe.CheckState = CheckState.Checked;
		chkProbe.Location = new Point(199, 151);
		chkProbe.Name = "chkProbe";
		chkProbe.Size = new Size(161, 17);
		chkProbe.TabIndex = 7;
		chkProbe.Text = "Nur Verprobung durchführen";
		chkProbe.UseVisualStyleBackColor = true;
		// 
		// chkSicherheit6
		// 
		chkSicherheit6.AutoSize = true;
		chkSicherheit6.Location = new Point(3, 121);
		chkSicherheit6.Name = "chkSicherheit6";
		chkSicherheit6.Size = new Size(567, 17);
		chkSicherheit6.TabIndex = 6;
		chkSicherheit6.Text = "Ich bestätige hiermit, dass eine ordnungsgemäße Sicherung aller Daten erfolgt ist und ich dies auch verifiziert habe.";
		chkSicherheit6.UseVisualStyleBackColor = true;
		chkSicherheit6.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// chkSicherheit5
		// 
		chkSicherheit5.AutoSize = true;
		chkSicherheit5.Location = new Point(3, 98);
		chkSicherheit5.Name = "chkSicherheit5";
		chkSicherheit5.Size = new Size(388, 17);
		chkSicherheit5.TabIndex = 6;
		chkSicherheit5.Text = "Ich weiß, dass dieser Vorgang nicht mehr rückgängig gemacht werden kann.";
		chkSicherheit5.UseVisualStyleBackColor = true;
		chkSicherheit5.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// chkSicherheit4
		// 
		chkSicherheit4.AutoSize = true;
		chkSicherheit4.Location = new Point(3, 75);
		chkSicherheit4.Name = "chkSicherheit4";
		chkSicherheit4.Size = new Size(472, 17);
		chkSicherheit4.TabIndex = 5;
		chkSicherheit4.Text = "Ich trage dafür Sorge, dass kein Unbefugter diese Passwörter einsehen oder verwenden kann.";
		chkSicherheit4.UseVisualStyleBackColor = true;
		chkSicherheit4.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// chkSicherheit3
		// 
		chkSicherheit3.AutoSize = true;
		chkSicherheit3.Location = new Point(3, 52);
		chkSicherheit3.Name = "chkSicherheit3";
		chkSicherheit3.Size = new Size(477, 17);
		chkSicherheit3.TabIndex = 4;
		chkSicherheit3.Text = "Die jeweiligen Benutzer können sich bis Erhalt ihres Passworts nicht mehr am System anmelden.";
		chkSicherheit3.UseVisualStyleBackColor = true;
		chkSicherheit3.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// chkSicherheit2
		// 
		chkSicherheit2.AutoSize = true;
		chkSicherheit2.Location = new Point(3, 29);
		chkSicherheit2.Name = "chkSicherheit2";
		chkSicherheit2.Size = new Size(314, 17);
		chkSicherheit2.TabIndex = 3;
		chkSicherheit2.Text = "Ich will die Änderung der Passwörter tatsächlich durchführen.";
		chkSicherheit2.UseVisualStyleBackColor = true;
		chkSicherheit2.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// chkSicherheit1
		// 
		chkSicherheit1.AutoSize = true;
		chkSicherheit1.Location = new Point(3, 6);
		chkSicherheit1.Name = "chkSicherheit1";
		chkSicherheit1.Size = new Size(387, 17);
		chkSicherheit1.TabIndex = 2;
		chkSicherheit1.Text = "Ich bestätige, obige Informationen gespeichert und/oder gesichert zu haben.";
		chkSicherheit1.UseVisualStyleBackColor = true;
		chkSicherheit1.CheckedChanged += new EventHandler(chkSicherheit_CheckedChanged);
		// 
		// btCancel
		// 
		btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
		btCancel.DialogResult = DialogResult.Cancel;
		btCancel.Location = new Point(570, 147);
		btCancel.Name = "btCancel";
		btCancel.Size = new Size(75, 23);
		btCancel.TabIndex = 1;
		btCancel.Text = "Schließen";
		btCancel.UseVisualStyleBackColor = true;
		// 
		// btBatchVergabe
		// 
		btBatchVergabe.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		btBatchVergabe.Enabled = false;
		btBatchVergabe.Location = new Point(3, 147);
		btBatchVergabe.Name = "btBatchVergabe";
		btBatchVergabe.Size = new Size(190, 23);
		btBatchVergabe.TabIndex = 0;
		btBatchVergabe.Text = "Passwörter setzen";
		btBatchVergabe.UseVisualStyleBackColor = true;
		btBatchVergabe.Click += new EventHandler(btBatchVergabe_Click);
		// 
		// DialogBatchChangePasswords
		// 
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btCancel;
		ClientSize = new Size(664, 413);
		Controls.Add(rtbAuflistung);
		Controls.Add(panBottom);
		Controls.Add(aslInfo);
		Icon = (Icon)resources.GetObject("$this.Icon");
		MinimumSize = new Size(680, 452);
		Name = "DialogBatchChangePasswords";
		Padding = new Padding(8);
		StartPosition = FormStartPosition.CenterParent;
		Text = "Passwortvergabe";
		panBottom.ResumeLayout(false);
		panBottom.PerformLayout();
		ResumeLayout(false);
	}

	#endregion 
}
