/*
 * Lets the user choose which groups of technical information go into notification mails by editing
 * an EMailNotificationSettings object in place. The constructor stores the caller's object, builds
 * the controls and copies each flag into its checkbox. Only the OK click writes the checkboxes
 * back, so closing by Abbrechen, Escape or the window leaves the object unchanged.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Security.Shared;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Dialog zum Einstellen der technischen Infos, die im Mails zur ggf. gestörten Verbindungen gesendet werden.
	/// </summary>
	public class DlgEditTechInfosSettings : Form
	{
		private System.ComponentModel.IContainer components;

		private CheckBox chkTechInfosOSInfo;
		private CheckBox chkTechInfosDriveSpace;
		private CheckBox chkTechInfosNetwork;
		private CheckBox chkTechInfosCALNETECLizenzen;
		private CheckBox chkTechInfosClients;
		private CheckBox chkTechInfosSQL;
		private Button btOK;
		private Button btCancel;
		private CheckBox chkTechInfosOSInfoDetails;

		// Die Einstellungen
		EMailNotificationSettings _emailSettings;

		/// <summary>
		/// ShowSettings reads ySettings at once, so a null argument fails here; InitializeComponent
		/// must run before it because the checkboxes are created there.
		/// </summary>
		public DlgEditTechInfosSettings(EMailNotificationSettings ySettings)
		{
			// Die Einstellungen übernehmen
			_emailSettings = ySettings;

			// Damit der Form-Designer klarkommt
			InitializeComponent();

			// Die Werte anzeigen
			ShowSettings();
			
		}

		#region Methoden

		/// <summary>
		/// The OS info box maps to TechnicalInfosOSInfoMin; the Details box beside it is a separate
		/// flag, and nothing here links the two.
		/// </summary>
		private void ShowSettings()
		{
			chkTechInfosClients.Checked = _emailSettings.TechnicalInfosClients;
			chkTechInfosDriveSpace.Checked = _emailSettings.TechnicalInfosDriveSpace;
			chkTechInfosCALNETECLizenzen.Checked = _emailSettings.TechnicalInfosCALNETECLizenzen;
			chkTechInfosNetwork.Checked = _emailSettings.TechnicalInfosNetwork;
			chkTechInfosOSInfo.Checked = _emailSettings.TechnicalInfosOSInfoMin;
			chkTechInfosOSInfoDetails.Checked = _emailSettings.TechnicalInfosOSInfoDetails;
			chkTechInfosSQL.Checked = _emailSettings.TechnicalInfosSQL;
		}

		/// <summary>
		/// Mirrors ShowSettings field for field, so adding a checkbox means adding a line to both
		/// methods.
		/// </summary>
		private void WriteSettings()
		{
			_emailSettings.TechnicalInfosClients = chkTechInfosClients.Checked;
			_emailSettings.TechnicalInfosDriveSpace = chkTechInfosDriveSpace.Checked;
			_emailSettings.TechnicalInfosCALNETECLizenzen = chkTechInfosCALNETECLizenzen.Checked;
			_emailSettings.TechnicalInfosNetwork = chkTechInfosNetwork.Checked;
			_emailSettings.TechnicalInfosOSInfoMin = chkTechInfosOSInfo.Checked;
			_emailSettings.TechnicalInfosOSInfoDetails = chkTechInfosOSInfoDetails.Checked;
			_emailSettings.TechnicalInfosSQL = chkTechInfosSQL.Checked;
		}

		#endregion

		#region Ereignisse

		/// <summary>
		/// The button's DialogResult.OK closes the form after this handler, and AcceptButton makes
		/// Enter take the same path, so settings are written once per confirmed dialog.
		/// </summary>
		private void btOK_Click(object sender, System.EventArgs e)
		{
			WriteSettings();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgEditTechInfosSettings));
			this.chkTechInfosOSInfo = new System.Windows.Forms.CheckBox();
			this.chkTechInfosDriveSpace = new System.Windows.Forms.CheckBox();
			this.chkTechInfosNetwork = new System.Windows.Forms.CheckBox();
			this.chkTechInfosCALNETECLizenzen = new System.Windows.Forms.CheckBox();
			this.chkTechInfosClients = new System.Windows.Forms.CheckBox();
			this.chkTechInfosSQL = new System.Windows.Forms.CheckBox();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.chkTechInfosOSInfoDetails = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// chkTechInfosOSInfo
			// 
			this.chkTechInfosOSInfo.AutoSize = true;
			this.chkTechInfosOSInfo.Location = new System.Drawing.Point(12, 12);
			this.chkTechInfosOSInfo.Name = "chkTechInfosOSInfo";
			this.chkTechInfosOSInfo.Size = new System.Drawing.Size(121, 17);
			this.chkTechInfosOSInfo.TabIndex = 0;
			this.chkTechInfosOSInfo.Text = "OS Info des Servers";
			this.chkTechInfosOSInfo.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosDriveSpace
			// 
			this.chkTechInfosDriveSpace.AutoSize = true;
			this.chkTechInfosDriveSpace.Location = new System.Drawing.Point(12, 35);
			this.chkTechInfosDriveSpace.Name = "chkTechInfosDriveSpace";
			this.chkTechInfosDriveSpace.Size = new System.Drawing.Size(126, 17);
			this.chkTechInfosDriveSpace.TabIndex = 0;
			this.chkTechInfosDriveSpace.Text = "Platz auf Laufwerken";
			this.chkTechInfosDriveSpace.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosNetwork
			// 
			this.chkTechInfosNetwork.AutoSize = true;
			this.chkTechInfosNetwork.Location = new System.Drawing.Point(12, 58);
			this.chkTechInfosNetwork.Name = "chkTechInfosNetwork";
			this.chkTechInfosNetwork.Size = new System.Drawing.Size(134, 17);
			this.chkTechInfosNetwork.TabIndex = 0;
			this.chkTechInfosNetwork.Text = "Netzwerkinformationen";
			this.chkTechInfosNetwork.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosCALNETECLizenzen
			// 
			this.chkTechInfosCALNETECLizenzen.AutoSize = true;
			this.chkTechInfosCALNETECLizenzen.Location = new System.Drawing.Point(12, 81);
			this.chkTechInfosCALNETECLizenzen.Name = "chkTechInfosCALNETECLizenzen";
			this.chkTechInfosCALNETECLizenzen.Size = new System.Drawing.Size(117, 17);
			this.chkTechInfosCALNETECLizenzen.TabIndex = 0;
			this.chkTechInfosCALNETECLizenzen.Text = "CALNETEC Lizenzen";
			this.chkTechInfosCALNETECLizenzen.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosClients
			// 
			this.chkTechInfosClients.AutoSize = true;
			this.chkTechInfosClients.Location = new System.Drawing.Point(12, 104);
			this.chkTechInfosClients.Name = "chkTechInfosClients";
			this.chkTechInfosClients.Size = new System.Drawing.Size(158, 17);
			this.chkTechInfosClients.TabIndex = 0;
			this.chkTechInfosClients.Text = "Gesammelte Infos zu Clients";
			this.chkTechInfosClients.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosSQL
			// 
			this.chkTechInfosSQL.AutoSize = true;
			this.chkTechInfosSQL.Location = new System.Drawing.Point(12, 127);
			this.chkTechInfosSQL.Name = "chkTechInfosSQL";
			this.chkTechInfosSQL.Size = new System.Drawing.Size(81, 17);
			this.chkTechInfosSQL.TabIndex = 0;
			this.chkTechInfosSQL.Text = "SQL Server";
			this.chkTechInfosSQL.UseVisualStyleBackColor = true;
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(194, 176);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 1;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(275, 176);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 2;
			this.btCancel.Text = "Abbrechen";
			this.btCancel.UseVisualStyleBackColor = true;
			// 
			// chkTechInfosOSInfoDetails
			// 
			this.chkTechInfosOSInfoDetails.AutoSize = true;
			this.chkTechInfosOSInfoDetails.Location = new System.Drawing.Point(148, 12);
			this.chkTechInfosOSInfoDetails.Name = "chkTechInfosOSInfoDetails";
			this.chkTechInfosOSInfoDetails.Size = new System.Drawing.Size(58, 17);
			this.chkTechInfosOSInfoDetails.TabIndex = 0;
			this.chkTechInfosOSInfoDetails.Text = "Details";
			this.chkTechInfosOSInfoDetails.UseVisualStyleBackColor = true;
			// 
			// DlgEditTechInfosSettings
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(356, 205);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.chkTechInfosSQL);
			this.Controls.Add(this.chkTechInfosClients);
			this.Controls.Add(this.chkTechInfosCALNETECLizenzen);
			this.Controls.Add(this.chkTechInfosNetwork);
			this.Controls.Add(this.chkTechInfosDriveSpace);
			this.Controls.Add(this.chkTechInfosOSInfoDetails);
			this.Controls.Add(this.chkTechInfosOSInfo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(372, 244);
			this.Name = "DlgEditTechInfosSettings";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Einstellungen zum technischen Anhang";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
