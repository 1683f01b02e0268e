/*
 * A setup dialog that edits the global configuration of an installed service and checks a SQL
 * Server connection. Assigning MainInstaller copies the embedded default Global.config into the
 * target directory and wraps it in a GlobalConfigData; the form's Load handler then reads that
 * file into the controls. OK writes the controls back into the config object and saves it, and
 * Cancel closes with Abort. The Test button builds a connection string from the SQL fields, looks
 * for the database, checks server roles, and can create the database. MainInstaller must be
 * assigned before the form loads, because Load, OK and Test use _globalConfig and _mainInstaller.
 */
using System;
using System.Drawing;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using System.Data.SqlClient;

namespace CALNETEC.Install
{
	/// <summary>
	/// Summary description for FormCALNETECInstaller.
	/// </summary>
	public class FormCALNETECInstaller : Form
	{

		/// <summary>
		/// Assigned only through the MainInstaller property; Load and SaveGlobalConfigData
		/// dereference it, so it must be set before the form is shown.
		/// </summary>
		private MainInstaller _mainInstaller = null;
		private GlobalConfigData _globalConfig = null;
		/// <summary>
		/// Mirrors the combo selection; its default of LocalSystem matches combo index 0, and it
		/// reaches the config only when InstallType is 2.
		/// </summary>
		private ServiceAccount _selectedServiceAccount = ServiceAccount.LocalSystem;
		private Button btnOK;
		private Button btnCancel;
		private TextBox txtTargetDir;
		private Label lbTargetDir;
		private Panel panTop;
		private Panel panBottom;
		private Panel panMiddle;
		private Panel panMiddleRight;
		private Panel panMiddleLeft;
		private GroupBox grpSqlConnection;
		private CheckBox chkServerSecurity;
		private Label lblServerDatabase;
		private Label lblServerUser;
		private Label lblServerName;
		private GroupBox grpService;
		private TextBox txtServerDatabase;
		private TextBox txtServerPassword;
		private TextBox txtServerUser;
		private TextBox txtServerName;
		private Label lblServerPassword;
		private ComboBox cboServiceTypes;
		private TextBox txtEventlogName;
		private TextBox txtEventlogSource;
		private Label lblEventlogName;
		private Label lblEventlogSource;
		private Label lblServiceName;
		private TextBox txtServiceName;
		private TextBox txtServiceUser;
		private TextBox txtServicePassword;
		private Label lblServiceUser;
		private Label lblServicePassword;
		private Label lblServiceTypes;
		private Button btTest;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components = null;
		/// <summary>
		/// The combo's entry order is fixed here: index 0 is LocalSystem and index 1 is User, which
		/// LoadGlobalConfigData and cboServiceTypes_SelectedIndexChanged both rely on.
		/// </summary>
		public FormCALNETECInstaller()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			cboServiceTypes.Items.Clear();
			cboServiceTypes.Items.Add("LocalSystem");
			cboServiceTypes.Items.Add("User");
			// The SelectedIndexChanged handler is already wired by InitializeComponent, so this
			// sets _selectedServiceAccount and keeps the user and password boxes disabled.
			cboServiceTypes.SelectedIndex = 0;
			//
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCALNETECInstaller));
            btnOK = new Button();
            btnCancel = new Button();
            txtTargetDir = new TextBox();
            lbTargetDir = new Label();
            panTop = new Panel();
            panBottom = new Panel();
            panMiddle = new Panel();
            panMiddleLeft = new Panel();
            grpSqlConnection = new GroupBox();
            btTest = new Button();
            txtServerDatabase = new TextBox();
            txtServerPassword = new TextBox();
            txtServerUser = new TextBox();
            txtServerName = new TextBox();
            chkServerSecurity = new CheckBox();
            lblServerDatabase = new Label();
            lblServerPassword = new Label();
            lblServerUser = new Label();
            lblServerName = new Label();
            panMiddleRight = new Panel();
            grpService = new GroupBox();
            lblServiceTypes = new Label();
            lblServicePassword = new Label();
            lblServiceUser = new Label();
            lblServiceName = new Label();
            lblEventlogSource = new Label();
            lblEventlogName = new Label();
            cboServiceTypes = new ComboBox();
            txtServicePassword = new TextBox();
            txtServiceUser = new TextBox();
            txtServiceName = new TextBox();
            txtEventlogSource = new TextBox();
            txtEventlogName = new TextBox();
            panTop.SuspendLayout();
            panBottom.SuspendLayout();
            panMiddle.SuspendLayout();
            panMiddleLeft.SuspendLayout();
            grpSqlConnection.SuspendLayout();
            panMiddleRight.SuspendLayout();
            grpService.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.Cancel;
            btnOK.Enabled = false;
            btnOK.FlatStyle = FlatStyle.System;
            btnOK.Location = new Point(346, 8);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(88, 23);
            btnOK.TabIndex = 0;
            btnOK.Text = "OK";
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.FlatStyle = FlatStyle.System;
            btnCancel.Location = new Point(442, 8);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(88, 23);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "Abbrechen";
            btnCancel.Click += btnCancel_Click;
            // 
            // txtTargetDir
            // 
            txtTargetDir.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtTargetDir.Location = new Point(112, 16);
            txtTargetDir.Name = "txtTargetDir";
            txtTargetDir.ReadOnly = true;
            txtTargetDir.Size = new Size(416, 20);
            txtTargetDir.TabIndex = 2;
            // 
            // lbTargetDir
            // 
            lbTargetDir.AutoSize = true;
            lbTargetDir.Location = new Point(8, 18);
            lbTargetDir.Name = "lbTargetDir";
            lbTargetDir.Size = new Size(80, 13);
            lbTargetDir.TabIndex = 4;
            lbTargetDir.Text = "Zielverzeichnis:";
            // 
            // panTop
            // 
            panTop.Controls.Add(txtTargetDir);
            panTop.Controls.Add(lbTargetDir);
            panTop.Dock = DockStyle.Top;
            panTop.Location = new Point(0, 0);
            panTop.Name = "panTop";
            panTop.Size = new Size(538, 40);
            panTop.TabIndex = 5;
            // 
            // panBottom
            // 
            panBottom.Controls.Add(btnCancel);
            panBottom.Controls.Add(btnOK);
            panBottom.Dock = DockStyle.Bottom;
            panBottom.Location = new Point(0, 232);
            panBottom.Name = "panBottom";
            panBottom.Size = new Size(538, 40);
            panBottom.TabIndex = 6;
            // 
            // panMiddle
            // 
            panMiddle.Controls.Add(panMiddleLeft);
            panMiddle.Controls.Add(panMiddleRight);
            panMiddle.Dock = DockStyle.Fill;
            panMiddle.Location = new Point(0, 40);
            panMiddle.Name = "panMiddle";
            panMiddle.Size = new Size(538, 192);
            panMiddle.TabIndex = 7;
            // 
            // panMiddleLeft
            // 
            panMiddleLeft.Controls.Add(grpSqlConnection);
            panMiddleLeft.Dock = DockStyle.Fill;
            panMiddleLeft.Location = new Point(0, 0);
            panMiddleLeft.Name = "panMiddleLeft";
            panMiddleLeft.Padding = new Padding(8);
            panMiddleLeft.Size = new Size(270, 192);
            panMiddleLeft.TabIndex = 7;
            // 
            // grpSqlConnection
            // 
            grpSqlConnection.Controls.Add(btTest);
            grpSqlConnection.Controls.Add(txtServerDatabase);
            grpSqlConnection.Controls.Add(txtServerPassword);
            grpSqlConnection.Controls.Add(txtServerUser);
            grpSqlConnection.Controls.Add(txtServerName);
            grpSqlConnection.Controls.Add(chkServerSecurity);
            grpSqlConnection.Controls.Add(lblServerDatabase);
            grpSqlConnection.Controls.Add(lblServerPassword);
            grpSqlConnection.Controls.Add(lblServerUser);
            grpSqlConnection.Controls.Add(lblServerName);
            grpSqlConnection.Dock = DockStyle.Fill;
            grpSqlConnection.FlatStyle = FlatStyle.System;
            grpSqlConnection.Location = new Point(8, 8);
            grpSqlConnection.Name = "grpSqlConnection";
            grpSqlConnection.Size = new Size(254, 176);
            grpSqlConnection.TabIndex = 5;
            grpSqlConnection.TabStop = false;
            grpSqlConnection.Text = "SQL-Server";
            // 
            // btTest
            // 
            btTest.FlatStyle = FlatStyle.System;
            btTest.Location = new Point(168, 144);
            btTest.Name = "btTest";
            btTest.Size = new Size(75, 23);
            btTest.TabIndex = 9;
            btTest.Text = "Testen";
            btTest.Click += btTest_Click;
            // 
            // txtServerDatabase
            // 
            txtServerDatabase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServerDatabase.Location = new Point(112, 96);
            txtServerDatabase.Name = "txtServerDatabase";
            txtServerDatabase.Size = new Size(128, 20);
            txtServerDatabase.TabIndex = 8;
            // 
            // txtServerPassword
            // 
            txtServerPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServerPassword.Location = new Point(112, 72);
            txtServerPassword.Name = "txtServerPassword";
            txtServerPassword.Size = new Size(128, 20);
            txtServerPassword.TabIndex = 7;
            // 
            // txtServerUser
            // 
            txtServerUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServerUser.Location = new Point(112, 48);
            txtServerUser.Name = "txtServerUser";
            txtServerUser.Size = new Size(128, 20);
            txtServerUser.TabIndex = 6;
            // 
            // txtServerName
            // 
            txtServerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServerName.Location = new Point(112, 24);
            txtServerName.Name = "txtServerName";
            txtServerName.Size = new Size(128, 20);
            txtServerName.TabIndex = 5;
            // 
            // chkServerSecurity
            // 
            chkServerSecurity.CheckAlign = ContentAlignment.MiddleRight;
            chkServerSecurity.FlatStyle = FlatStyle.System;
            chkServerSecurity.Location = new Point(7, 122);
            chkServerSecurity.Name = "chkServerSecurity";
            chkServerSecurity.Size = new Size(118, 16);
            chkServerSecurity.TabIndex = 4;
            chkServerSecurity.Text = "Integrated Security:";
            // 
            // lblServerDatabase
            // 
            lblServerDatabase.AutoSize = true;
            lblServerDatabase.FlatStyle = FlatStyle.System;
            lblServerDatabase.Location = new Point(8, 98);
            lblServerDatabase.Name = "lblServerDatabase";
            lblServerDatabase.Size = new Size(63, 13);
            lblServerDatabase.TabIndex = 3;
            lblServerDatabase.Text = "Datenbank:";
            // 
            // lblServerPassword
            // 
            lblServerPassword.AutoSize = true;
            lblServerPassword.FlatStyle = FlatStyle.System;
            lblServerPassword.Location = new Point(8, 74);
            lblServerPassword.Name = "lblServerPassword";
            lblServerPassword.Size = new Size(53, 13);
            lblServerPassword.TabIndex = 2;
            lblServerPassword.Text = "Passwort:";
            // 
            // lblServerUser
            // 
            lblServerUser.AutoSize = true;
            lblServerUser.FlatStyle = FlatStyle.System;
            lblServerUser.Location = new Point(8, 50);
            lblServerUser.Name = "lblServerUser";
            lblServerUser.Size = new Size(58, 13);
            lblServerUser.TabIndex = 1;
            lblServerUser.Text = "Username:";
            // 
            // lblServerName
            // 
            lblServerName.AutoSize = true;
            lblServerName.FlatStyle = FlatStyle.System;
            lblServerName.Location = new Point(8, 26);
            lblServerName.Name = "lblServerName";
            lblServerName.Size = new Size(41, 13);
            lblServerName.TabIndex = 0;
            lblServerName.Text = "Server:";
            // 
            // panMiddleRight
            // 
            panMiddleRight.Controls.Add(grpService);
            panMiddleRight.Dock = DockStyle.Right;
            panMiddleRight.Location = new Point(270, 0);
            panMiddleRight.Name = "panMiddleRight";
            panMiddleRight.Padding = new Padding(8);
            panMiddleRight.Size = new Size(268, 192);
            panMiddleRight.TabIndex = 0;
            // 
            // grpService
            // 
            grpService.Controls.Add(lblServiceTypes);
            grpService.Controls.Add(lblServicePassword);
            grpService.Controls.Add(lblServiceUser);
            grpService.Controls.Add(lblServiceName);
            grpService.Controls.Add(lblEventlogSource);
            grpService.Controls.Add(lblEventlogName);
            grpService.Controls.Add(cboServiceTypes);
            grpService.Controls.Add(txtServicePassword);
            grpService.Controls.Add(txtServiceUser);
            grpService.Controls.Add(txtServiceName);
            grpService.Controls.Add(txtEventlogSource);
            grpService.Controls.Add(txtEventlogName);
            grpService.Dock = DockStyle.Fill;
            grpService.FlatStyle = FlatStyle.System;
            grpService.Location = new Point(8, 8);
            grpService.Name = "grpService";
            grpService.Size = new Size(252, 176);
            grpService.TabIndex = 0;
            grpService.TabStop = false;
            grpService.Text = "CoreAdmin Service";
            // 
            // lblServiceTypes
            // 
            lblServiceTypes.AutoSize = true;
            lblServiceTypes.FlatStyle = FlatStyle.System;
            lblServiceTypes.Location = new Point(8, 96);
            lblServiceTypes.Name = "lblServiceTypes";
            lblServiceTypes.Size = new Size(67, 13);
            lblServiceTypes.TabIndex = 11;
            lblServiceTypes.Text = "Service Typ:";
            // 
            // lblServicePassword
            // 
            lblServicePassword.AutoSize = true;
            lblServicePassword.FlatStyle = FlatStyle.System;
            lblServicePassword.Location = new Point(8, 144);
            lblServicePassword.Name = "lblServicePassword";
            lblServicePassword.Size = new Size(92, 13);
            lblServicePassword.TabIndex = 10;
            lblServicePassword.Text = "Service Passwort:";
            // 
            // lblServiceUser
            // 
            lblServiceUser.AutoSize = true;
            lblServiceUser.FlatStyle = FlatStyle.System;
            lblServiceUser.Location = new Point(8, 120);
            lblServiceUser.Name = "lblServiceUser";
            lblServiceUser.Size = new Size(97, 13);
            lblServiceUser.TabIndex = 9;
            lblServiceUser.Text = "Service Username:";
            // 
            // lblServiceName
            // 
            lblServiceName.AutoSize = true;
            lblServiceName.FlatStyle = FlatStyle.System;
            lblServiceName.Location = new Point(8, 72);
            lblServiceName.Name = "lblServiceName";
            lblServiceName.Size = new Size(77, 13);
            lblServiceName.TabIndex = 8;
            lblServiceName.Text = "Service Name:";
            // 
            // lblEventlogSource
            // 
            lblEventlogSource.AutoSize = true;
            lblEventlogSource.FlatStyle = FlatStyle.System;
            lblEventlogSource.Location = new Point(8, 48);
            lblEventlogSource.Name = "lblEventlogSource";
            lblEventlogSource.Size = new Size(93, 13);
            lblEventlogSource.TabIndex = 7;
            lblEventlogSource.Text = "EventLog Source:";
            // 
            // lblEventlogName
            // 
            lblEventlogName.AutoSize = true;
            lblEventlogName.FlatStyle = FlatStyle.System;
            lblEventlogName.Location = new Point(8, 24);
            lblEventlogName.Name = "lblEventlogName";
            lblEventlogName.Size = new Size(87, 13);
            lblEventlogName.TabIndex = 6;
            lblEventlogName.Text = "EventLog Name:";
            // 
            // cboServiceTypes
            // 
            cboServiceTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cboServiceTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            cboServiceTypes.Location = new Point(112, 96);
            cboServiceTypes.Name = "cboServiceTypes";
            cboServiceTypes.Size = new Size(128, 21);
            cboServiceTypes.TabIndex = 5;
            cboServiceTypes.SelectedIndexChanged += cboServiceTypes_SelectedIndexChanged;
            // 
            // txtServicePassword
            // 
            txtServicePassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServicePassword.Enabled = false;
            txtServicePassword.Location = new Point(112, 144);
            txtServicePassword.Name = "txtServicePassword";
            txtServicePassword.Size = new Size(128, 20);
            txtServicePassword.TabIndex = 4;
            // 
            // txtServiceUser
            // 
            txtServiceUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServiceUser.Enabled = false;
            txtServiceUser.Location = new Point(112, 120);
            txtServiceUser.Name = "txtServiceUser";
            txtServiceUser.Size = new Size(128, 20);
            txtServiceUser.TabIndex = 3;
            // 
            // txtServiceName
            // 
            txtServiceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtServiceName.Location = new Point(112, 72);
            txtServiceName.Name = "txtServiceName";
            txtServiceName.Size = new Size(128, 20);
            txtServiceName.TabIndex = 2;
            // 
            // txtEventlogSource
            // 
            txtEventlogSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtEventlogSource.Location = new Point(112, 48);
            txtEventlogSource.Name = "txtEventlogSource";
            txtEventlogSource.Size = new Size(128, 20);
            txtEventlogSource.TabIndex = 1;
            // 
            // txtEventlogName
            // 
            txtEventlogName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtEventlogName.Location = new Point(112, 24);
            txtEventlogName.Name = "txtEventlogName";
            txtEventlogName.Size = new Size(128, 20);
            txtEventlogName.TabIndex = 0;
            // 
            // FormCALNETECInstaller
            // 
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(538, 272);
            Controls.Add(panMiddle);
            Controls.Add(panBottom);
            Controls.Add(panTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormCALNETECInstaller";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CALNETEC Engine Setup";
            TopMost = true;
            Load += FrmCalnetecInstaller_Load;
            panTop.ResumeLayout(false);
            panTop.PerformLayout();
            panBottom.ResumeLayout(false);
            panMiddle.ResumeLayout(false);
            panMiddleLeft.ResumeLayout(false);
            grpSqlConnection.ResumeLayout(false);
            grpSqlConnection.PerformLayout();
            panMiddleRight.ResumeLayout(false);
            grpService.ResumeLayout(false);
            grpService.PerformLayout();
            ResumeLayout(false);

		}
		#endregion
		public MainInstaller MainInstaller
		{
			get
			{
				return _mainInstaller;
			}
			set
			{
				// The setter has side effects: it fills the target directory box, enables the
				// service group, and writes and wraps the config file.
				_mainInstaller = value;
				//
				txtTargetDir.Text = _mainInstaller.TargetDirectory;
				// InstallType 2 is the only case in which the service settings can be edited;
				// SaveGlobalConfigData applies the same test before copying them back.
				grpService.Enabled = (_mainInstaller.InstallType == 2);
				//
				string configPath = _mainInstaller.TargetDirectory.TrimEnd('\\') + "\\CoreAdminService\\bin\\Global.config";
				// Load the default GlobalConfig file (Resource) into working directory
				ResourceToDisk(configPath);
				// Trailing backslashes are trimmed before the suffix is appended, so "C:\App\" and
				// "C:\App" both give "C:\App\CoreAdminService\bin\Global.config". The default file
				// is written there first and replaces any existing file, so this object wraps the
				// fresh copy; it is only read later, in the Load handler.
				_globalConfig = new GlobalConfigData(configPath);
			} // set
		} // MainInstaller


		/// <summary>
		/// Called only after _globalConfig.Load() succeeds. It copies every config value into its
		/// control.
		/// </summary>
		private void LoadGlobalConfigData()
		{
			// Sql Connection Config
			txtServerName.Text = _globalConfig.SqlConnectionConfig.ServerName;
			txtServerUser.Text = _globalConfig.SqlConnectionConfig.UserName;
			txtServerPassword.Text = _globalConfig.SqlConnectionConfig.Password;
			txtServerDatabase.Text = _globalConfig.SqlConnectionConfig.DatabaseName;
			chkServerSecurity.Checked = _globalConfig.SqlConnectionConfig.IntegratedSecurity;
			// Core Admin Service Config
			txtEventlogName.Text = _globalConfig.CoreAdminServiceConfig.EventLogName;
			txtEventlogSource.Text = _globalConfig.CoreAdminServiceConfig.EventLogSource;
			txtServiceName.Text = _globalConfig.CoreAdminServiceConfig.WindowsServiceName;
			txtServiceUser.Text = _globalConfig.CoreAdminServiceConfig.ServiceUserName;
			txtServicePassword.Text = _globalConfig.CoreAdminServiceConfig.ServicePassword;
			// Setting SelectedIndex raises the combo handler, which updates
			// _selectedServiceAccount and the enabled state of the user and password boxes. Any
			// other account type leaves the current selection unchanged.
			switch (_globalConfig.CoreAdminServiceConfig.ServiceAccountType)
			{
				case ServiceAccount.LocalSystem:
					cboServiceTypes.SelectedIndex = 0;
					break;
				case ServiceAccount.User:
					cboServiceTypes.SelectedIndex = 1;
					break;
				default:
					break;
			}
		} // LoadGlobalConfigData


		/// <summary>
		/// Text values are trimmed before they are stored. When InstallType is not 2, the service
		/// section keeps whatever values were loaded from the file.
		/// </summary>
		private void SaveGlobalConfigData()
		{
			// Sql Connection Config
			_globalConfig.SqlConnectionConfig.ServerName = txtServerName.Text.Trim();
			_globalConfig.SqlConnectionConfig.UserName = txtServerUser.Text.Trim();
			_globalConfig.SqlConnectionConfig.Password = txtServerPassword.Text.Trim();
			_globalConfig.SqlConnectionConfig.DatabaseName = txtServerDatabase.Text.Trim();
			// The dependent services depend on the server name: only an exact "." gives
			// "server,MSSQLSERVER", while "(local)" or a machine name gives just "server".
			_globalConfig.SqlConnectionConfig.IntegratedSecurity = chkServerSecurity.Checked;
			// Bezug zum SQL-Service aufbauen stellen (für .coreadmin -> nur bei lokalen SQL-Server
			if (_globalConfig.SqlConnectionConfig.ServerName != ".")
				_globalConfig.CoreAdminServiceConfig.DependendServiceNames = "server";
			else
				_globalConfig.CoreAdminServiceConfig.DependendServiceNames = "server,MSSQLSERVER";
			// Core Admin Service Config
			if (_mainInstaller.InstallType == 2)
			{
				_globalConfig.CoreAdminServiceConfig.EventLogName = txtEventlogName.Text.Trim();
				_globalConfig.CoreAdminServiceConfig.EventLogSource = txtEventlogSource.Text.Trim();
				_globalConfig.CoreAdminServiceConfig.WindowsServiceName = txtServiceName.Text.Trim();
				_globalConfig.CoreAdminServiceConfig.ServiceAccountType = _selectedServiceAccount;
				_globalConfig.CoreAdminServiceConfig.ServiceUserName = txtServiceUser.Text.Trim();
				_globalConfig.CoreAdminServiceConfig.ServicePassword = txtServicePassword.Text.Trim();
			}
		} // SaveGlobalConfigData


		private void ResourceToDisk(string ySavePath)
		{
			// Load Resource File into a stream (Not the the C# Namespace is necessary for the resource (e.g. CALNETEC.installer
			// but on the we have no starting point (e.g. CALNETEC.installer is "normally" the used namespace
			Stream iStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("CALNETEC.Install.Global.config");
			StreamReader iReader = new StreamReader(iStream, Encoding.Default);
			string resFile = iReader.ReadToEnd();
			iReader.Close();
			iStream.Close();
			//
			// Create Disk file from resource stream
			FileStream fStream = new FileStream(ySavePath, FileMode.Create, FileAccess.Write);
			// The file is read and written with the same Encoding.Default, so the text is decoded
			// and re-encoded with one system code page. FileMode.Create truncates any existing
			// file.
			StreamWriter fWriter = new StreamWriter(fStream, Encoding.Default);
			fWriter.Write(resFile);
			fWriter.Close();
			fStream.Close();
		} // ResourceToDisk

		/// <summary>
		/// The designer leaves btnOK disabled, so if loading fails the user can only cancel.
		/// </summary>
		private void FrmCalnetecInstaller_Load(object sender, EventArgs e)
		{
			//
			if (!_globalConfig.Load())
			{
				btnOK.Enabled = false;
				MessageBox.Show(this, "Fehler beim Laden der globalen Konfiguration!", "Fehler");
			}
			else
			{
				LoadGlobalConfigData();
				btnOK.Enabled = true;

			}
		} // FrmCalnetecInstaller_Load

		/// <summary>
		/// The designer sets btnOK.DialogResult to Cancel, so the form's result is already Cancel
		/// when this handler runs. A successful save replaces it with OK; after a failed save a
		/// modal dialog ends with Cancel.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			SaveGlobalConfigData();
			if (!_globalConfig.Save())
			{
				MessageBox.Show(this, "Fehler beim Speichern der globalen Konfiguration!", "Fehler");
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		} // btnOK_Click
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Abort lets a caller tell an explicit cancel apart from the Cancel result of a failed
			// OK.
			DialogResult = DialogResult.Abort;
			Close();
		} // btnCancel_Click


		private void cboServiceTypes_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only the User account needs credentials, so the user and password boxes are enabled
			// for index 1 alone.
			switch (cboServiceTypes.SelectedIndex)
			{
				case 0:
					_selectedServiceAccount = ServiceAccount.LocalSystem;
					txtServiceUser.Enabled = false;
					txtServicePassword.Enabled = false;
					break;
				case 1:
					_selectedServiceAccount = ServiceAccount.User;
					txtServiceUser.Enabled = true;
					txtServicePassword.Enabled = true;
					break;
				default:
					break;
			}
		} // cboServiceTypes_SelectedIndexChanged

		private void btTest_Click(object sender, EventArgs e)
		{
			try
			{
				//
				string yServerName = txtServerName.Text.Trim();
				bool yIntegratedSecurity = chkServerSecurity.Checked;
				string yUserName = txtServerUser.Text.Trim();
				string yPassword = txtServerPassword.Text.Trim();
				string yDatabase = txtServerDatabase.Text.Trim();
				// An empty database name is replaced in both the text box and the local value, so
				// a later OK saves "CALNETECAdmin" as well.
				if (yDatabase == "")
				{
					MessageBox.Show(this, "Es wurde kein Datenbankname spezifiziert !\r\nEs wird der Standard 'CALNETECAdmin' angenommen.");
					txtServerDatabase.Text = "CALNETECAdmin";
					yDatabase = txtServerDatabase.Text.Trim();
				}
				//
				string pConnectionString = "";
				if (yServerName != "")
				{
					// Single quotes are doubled inside the quoted value, so O'Brien becomes
					// server='O''Brien';. An empty server name adds no server key at all.
					pConnectionString += "server='" + yServerName.Replace("'", "''") + "';";
				} // ServerName
				if (yIntegratedSecurity)
				{
					pConnectionString += "Integrated Security=true;";
				} // IntegratedSecurity
				else
				{
					pConnectionString += "Integrated Security=false;";
					pConnectionString += "User ID='" + yUserName.Replace("'", "''") + "';";
					pConnectionString += "Password='" + yPassword.Replace("'", "''") + "';";
				} // else IntegratedSecurity
				// With pooling off, Close really releases the connection instead of keeping it in
				// a pool with the tested credentials.
				pConnectionString += "Pooling=false;";
				//
				bool dataBaseExists = false;
				string pMsgText = "";
				SqlConnection pConnection = new SqlConnection(pConnectionString);
				// If Open throws, the outer catch reports the error and no query runs.
				pConnection.Open();
				try
				{
					//
					SqlCommand pCommand = new SqlCommand("SELECT Name FROM SYSDATABASES", pConnection);
					SqlDataReader pReader = pCommand.ExecuteReader();
					try
					{
						while (pReader.Read())
						{
							// Matching is case-insensitive, so "calnetecadmin" finds
							// "CALNETECAdmin".
							string cStr = pReader.GetString(0).Trim();
							// Every row is read even after a match. The comparison ignores case,
							// and surrounding spaces are trimmed from the name first.
							if (string.Compare(cStr, yDatabase, true) == 0)
							{
								dataBaseExists = true;
							} // string.Compare(cStr, yDatabase, true) == 0
						} // while next
					} // TRY Reader - finally
					finally
					{
						// The reader must be closed before the role queries below, because a
						// SqlConnection allows one open reader unless MARS is enabled.
						pReader.Close();
					} // FINALLY Reader
					//
					bool dbCreatePermissionExists = IsMemberOfSrvRole(pConnection, "sysadmin")
						|| IsMemberOfSrvRole(pConnection, "dbCreator");
					//
					if (!dataBaseExists)
					{
						// The create permission counts as present when IS_SRVROLEMEMBER returns 1
						// for sysadmin or dbCreator. || skips the second query when the first role
						// already matches.
						if (dbCreatePermissionExists)
						{
							DialogResult dResult = MessageBox.Show(this, 
								string.Format("Die Datenbank {0} wurde NICHT am angegebenen Server nicht gefunden.\r\n"
								+ "Die Berechtigung zum Erzeugen einer Datenbank ist jedoch vorhanden.\r\n"
								+ "Wollen Sie nun die Datenbank erstellen ?\r\n\r\nHinweis: Die Datenbank würde ansonsten beim Starten des CoreAdmin-Services erstellt werden."
								,yDatabase)
								,"Datenbank nicht vorhanden", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							//
							if (dResult == DialogResult.Yes)
							{
								// The name is bracket-quoted so that spaces or brackets in it
								// cannot break the statement.
								pCommand = new SqlCommand("CREATE DATABASE " + QuoteIdentifier(yDatabase), pConnection);
								pCommand.ExecuteNonQuery();
								//
								MessageBox.Show(this, string.Format("Die Datenbank {0} wurde angelegt.", yDatabase)
									, "Datenbank angelegt", MessageBoxButtons.OK, MessageBoxIcon.Information);
							} // Acceptance
						} // dBCreatePermissionExist 
						else
						{
							MessageBox.Show(this, 
								string.Format("Die Datenbank {0} wurde NICHT am angegebenen Server nicht gefunden." 
								+ "\r\nWeiters kann nicht sichergestellt werden, daß beim Start des CoreAdmin-Services die notwendigen"
								+ "\r\nBerechtigungen zum Erzeugen einer Datenbank vorhanden sind."
								, yDatabase)
								, "Datenbank nicht vorhanden", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						} // noDBCreatePermission
					} // !DataBaseExists
					else
					{
						if (!dbCreatePermissionExists)
						{
							MessageBox.Show(this, 
								string.Format("Es kann nicht sichergestellt werden, daß beim Start des CoreAdmin-Services die notwendigen"
								+ "\r\nBerechtigungen zum Erzeugen einer Datenbank vorhanden sind."
								+ "\r\nSo kann keine Applikationsdatenbank erstellt werden")
								, "Nicht ausreichende Berechtigungen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						} // !dbCreatePermissionExists
						// IsDBOwner runs USE on this connection, so the connection's current
						// database changes. That is harmless here because the connection is closed
						// right after.
						if (!IsDBOwner(pConnection, yDatabase))
						{
							MessageBox.Show(this, 
								string.Format("Es kann nicht sichergestellt werden, daß beim Start des CoreAdmin-Services die notwendigen"
								+ "\r\nBerechtigungen innerhalb der Haupt-Datenbank vorhanden sind."
								+ "\r\nEs sind die Berechtigungnen der Datenbankrolle 'db_Owner' nowendig.")
								, "Nicht ausreichende Berechtigungen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
						}// IsDBOwner
					} // else DataBaseExists

				}
				finally
				{
					// The connection is closed whether the checks succeed or throw, and the
					// success message appears only when nothing threw.
					pConnection.Close();
				} // TRY connection - finally
				//
				MessageBox.Show(this, string.Format("Verbindung erfolgreich.\r\n{0}", (pMsgText != "" ? "Hinweis: " + pMsgText : "")));
				//
			} // TRY MAIN
			catch (Exception ex)
			{
				// Every failure ends here and the form stays open: a bad connection string, a
				// failed Open, a refused CREATE DATABASE or a failed USE.
				MessageBox.Show(this, string.Format("Fehler beim Verbinden zur Datenbank:\r\n{0}", ex.Message));
			} // CATCH ALL
		} // btTest_Click

		private static string QuoteIdentifier(string yName)
		{
			// Closing brackets are doubled: my]db becomes [my]]db].
			return "[" + yName.Replace("]", "]]") + "]";
		} // QuoteIdentifier

		private bool IsDBOwner(SqlConnection yConnection, string yDBName)
		{
			bool isMember = false;
			// The batch first switches to the database and then asks for membership in db_Owner.
			// IS_MEMBER returns NULL for an unknown role, which becomes false, and only 1 becomes
			// true.
			SqlCommand cmd = new SqlCommand(
				"USE " + QuoteIdentifier(yDBName) + "\r\n"
				+ "SELECT IS_MEMBER('db_Owner')"
				, yConnection);
			//
			object rVal = cmd.ExecuteScalar();
			if (rVal is DBNull)
				isMember = false;
			else
			{
				int ynIsMember = Convert.ToInt32(rVal);
				if (ynIsMember == 1)
					isMember = true;
			} // else Db null
			return isMember;
		} // IsDBOwner


		private bool IsMemberOfSrvRole(SqlConnection yConnection, string yRoleName)
		{
			bool isMember = false;
			SqlCommand cmd = new SqlCommand(
				"SELECT IS_SRVROLEMEMBER (@roleName)\r\n"
				, yConnection);
			// The role name is passed as a parameter rather than concatenated into the SQL. A NULL
			// result, as for an unknown role, counts as not a member.
			cmd.Parameters.AddWithValue("@roleName", yRoleName);
			//
			object rVal = cmd.ExecuteScalar();
			if (rVal is DBNull)
				isMember = false;
			else
			{
				int ynIsMember = Convert.ToInt32(rVal);
				if (ynIsMember == 1)
					isMember = true;
			} // else Db null
			return isMember;
		} // IsMemberOfSrvRole

		private bool ArraysEqual(byte[] yBytes1, byte[] yBytes2)
		{
			// Arrays of different lengths are unequal without comparing any bytes; otherwise the
			// loop stops at the first differing byte. A null argument throws
			// NullReferenceException.
			if (yBytes1.Length != yBytes2.Length)
				return false;
			else
			{
				bool equalBytes = true;
				// must loop through.  
				int ypBytes1Len = yBytes1.Length;
				for (int i = 0; i < ypBytes1Len; i++)
				{
					if (yBytes1[i] != yBytes2[i])
					{
						equalBytes = false;
						break;
					}
				}
				return equalBytes;
			} // else
		} // ArraysEqual
	} // FormCALNETECInstaller
} // Namespace
