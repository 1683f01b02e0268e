/*
 * Builds a fixed-size confirmation dialog in code whose label names the install type of the
 * assigned LoginInstaller; OK or Abbrechen closes it with DialogResult OK or Cancel, and Enter or
 * Escape trigger them through AcceptButton and CancelButton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Login
{
	/// <summary>
	/// Bestätigung der Login-Installation mit dem Installationstyp (Parameter INSTALLATIONTYPE) des LoginInstaller.
	/// </summary>
	public class FormLoginInstaller : Form
	{
		private LoginInstaller _loginInstaller = null;
		private Label lbInstallType;
		private Button btOK;
		private Button btCancel;

		public FormLoginInstaller()
		{
			lbInstallType = new Label();
			lbInstallType.Location = new Point(12, 12);
			lbInstallType.Size = new Size(300, 40);
			btOK = new Button();
			btOK.Text = "OK";
			btOK.DialogResult = DialogResult.OK;
			btOK.Location = new Point(156, 60);
			btCancel = new Button();
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			btCancel.Location = new Point(237, 60);
			Controls.Add(lbInstallType);
			Controls.Add(btOK);
			Controls.Add(btCancel);
			AcceptButton = btOK;
			CancelButton = btCancel;
			ClientSize = new Size(324, 95);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "CALNETEC Login installieren";
			// The label text is filled on Load rather than here, so LoginInstaller must be
			// assigned before the form is shown; with a null installer the handler throws.
			Load += new EventHandler(FormLoginInstaller_Load);
		}

		public LoginInstaller LoginInstaller
		{
			get { return _loginInstaller; }
			set { _loginInstaller = value; }
		}

		private void FormLoginInstaller_Load(object sender, EventArgs e)
		{
			lbInstallType.Text = string.Format("Das CALNETEC Login wird installiert (Installationstyp {0}).", _loginInstaller.InstallType);
		}
	}
}
