/*
 * Reads and writes a SQL server name and backup path. Both properties go straight to the text
 * boxes, so values set before ShowDialog appear prefilled. Both buttons close through a fixed
 * DialogResult without checking the input.
 */
using System.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Bearbeitet Name und Backup-Pfad eines SQL-Servers.
	/// </summary>
	public class DialogEditSqlServerProperties : FormWithCALNETECIcon
	{
		private Label lbName = new Label();
		private TextBox txtName = new TextBox();
		private Label lbBackupPath = new Label();
		private TextBox txtBackupPath = new TextBox();
		private Button btOK = new Button();
		private Button btCancel = new Button();

		public DialogEditSqlServerProperties()
		{
			this.Text = "SQL-Server Eigenschaften";
			this.ClientSize = new System.Drawing.Size(400, 110);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.StartPosition = FormStartPosition.CenterParent;
			lbName.SetBounds(8, 11, 90, 13);
			lbName.AutoSize = true;
			lbName.Text = "SQL-Server:";
			txtName.SetBounds(100, 8, 292, 21);
			lbBackupPath.SetBounds(8, 41, 90, 13);
			lbBackupPath.AutoSize = true;
			lbBackupPath.Text = "Backup-Pfad:";
			txtBackupPath.SetBounds(100, 38, 292, 21);
			btOK.SetBounds(236, 78, 75, 23);
			btOK.Text = "OK";
			// OK closes without validation, so empty fields come back as empty strings.
			btOK.DialogResult = DialogResult.OK;
			btCancel.SetBounds(317, 78, 75, 23);
			btCancel.Text = "Abbrechen";
			btCancel.DialogResult = DialogResult.Cancel;
			this.Controls.AddRange(new Control[] { lbName, txtName, lbBackupPath, txtBackupPath, btOK, btCancel });
			this.AcceptButton = btOK;
			this.CancelButton = btCancel;
		}

		/// <summary>
		/// Reads the text box live, so after Cancel it still returns whatever was typed; callers
		/// decide by the DialogResult.
		/// </summary>
		public string SqlServerName
		{
			get { return txtName.Text; }
			set { txtName.Text = value; }
		}

		public string SqlServerBackupPath
		{
			get { return txtBackupPath.Text; }
			set { txtBackupPath.Text = value; }
		}
	}
}
