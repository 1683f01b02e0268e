/*
 * A login dialog that collects a user name, password and Mandant, or logs in by the Windows user
 * (SID), or by a support-guided login. On Load it joins the version texts into the read-only box
 * and enables the server and support buttons only when their handler or validator is set. It also
 * fills the Mandant list from the login service when a before-login context exists. Callers read
 * UserName, Password, MandantenID and the support codes once the dialog has closed.
 */
using System;
using System.Windows.Forms;

using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

namespace CALNETEC.Login
{
	/// <summary>
	/// Anmeldedialog: Benutzer, Kennwort und Mandant; alternativ Windows-Anmeldung (SID) oder
	/// supportgeführte Anmeldung; zeigt die Versionen von Login, CoreAdmin und UpdatePool.
	/// </summary>
	public class FormLogin : FormWithIcon
	{
		/// <summary>
		/// Bitte um Auswahl eines anderen CoreAdmins; true, wenn einer gewählt wurde.
		/// </summary>
		public delegate bool RequestForSelectAnotherServerDelegate();

		/// <summary>
		/// The select-server button is enabled only while a handler is attached and searching is
		/// allowed by the static configuration; that is what lets its click call this event
		/// directly.
		/// </summary>
		public event RequestForSelectAnotherServerDelegate RequestForSelectAnotherLogin;

		private ClientStaticConfiguration _staticConfig;
		private MainLogin _mainLogin;
		private bool _allowMandant;
		private bool _checkForVersionConflict = true;
		/// <summary>
		/// Both support codes stay empty unless the support dialog was confirmed, so a non-empty
		/// code tells the caller that the OK result came from that path.
		/// </summary>
		private string _supportCode1 = "";
		private string _supportCode2 = "";
		/// <summary>
		/// Handed on to the support dialog; while it is null, the support button stays disabled.
		/// </summary>
		private Func<string, string, bool> _supportgefuehrtValidator = null;
		private string _versionsInfo = "";
		private string _extendedVersionInfo = "";
		private string _updatePoolVersionInfo = "";
		private string _coreAdminVersionInfo = "";

		private Label lbUserName;
		private TextBox txtUserName;
		private Label lbPassword;
		private TextBox txtPassword;
		private Label lbMandant;
		private ComboBox cbMandant;
		private CheckBox chkWindowsSID;
		private TextBox txtVersionInfo;
		private Button btOK;
		private Button btCancel;
		private Button btSupportgefuehrt;
		private Button btSelectServer;
		private System.ComponentModel.IContainer components = null;

		public FormLogin(ClientStaticConfiguration yStaticConfig, MainLogin yMainLogin, bool yAllowMandant)
		{
			_staticConfig = yStaticConfig;
			_mainLogin = yMainLogin;
			_allowMandant = yAllowMandant;
			InitializeComponent();
		}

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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLogin));
			this.lbUserName = new System.Windows.Forms.Label();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lbMandant = new System.Windows.Forms.Label();
			this.cbMandant = new System.Windows.Forms.ComboBox();
			this.chkWindowsSID = new System.Windows.Forms.CheckBox();
			this.txtVersionInfo = new System.Windows.Forms.TextBox();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btSupportgefuehrt = new System.Windows.Forms.Button();
			this.btSelectServer = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbUserName
			// 
			resources.ApplyResources(this.lbUserName, "lbUserName");
			this.lbUserName.Name = "lbUserName";
			// 
			// txtUserName
			// 
			resources.ApplyResources(this.txtUserName, "txtUserName");
			this.txtUserName.Name = "txtUserName";
			// 
			// lbPassword
			// 
			resources.ApplyResources(this.lbPassword, "lbPassword");
			this.lbPassword.Name = "lbPassword";
			// 
			// txtPassword
			// 
			resources.ApplyResources(this.txtPassword, "txtPassword");
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.UseSystemPasswordChar = true;
			// 
			// lbMandant
			// 
			resources.ApplyResources(this.lbMandant, "lbMandant");
			this.lbMandant.Name = "lbMandant";
			// 
			// cbMandant
			// 
			resources.ApplyResources(this.cbMandant, "cbMandant");
			this.cbMandant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMandant.Name = "cbMandant";
			// 
			// chkWindowsSID
			// 
			resources.ApplyResources(this.chkWindowsSID, "chkWindowsSID");
			this.chkWindowsSID.Name = "chkWindowsSID";
			this.chkWindowsSID.CheckedChanged += new System.EventHandler(this.chkWindowsSID_CheckedChanged);
			// 
			// txtVersionInfo
			// 
			this.txtVersionInfo.Multiline = true;
			this.txtVersionInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			resources.ApplyResources(this.txtVersionInfo, "txtVersionInfo");
			this.txtVersionInfo.Name = "txtVersionInfo";
			this.txtVersionInfo.ReadOnly = true;
			this.txtVersionInfo.TabStop = false;
			// 
			// btOK
			// 
			resources.ApplyResources(this.btOK, "btOK");
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Name = "btOK";
			// 
			// btCancel
			// 
			resources.ApplyResources(this.btCancel, "btCancel");
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Name = "btCancel";
			// 
			// btSupportgefuehrt
			// 
			resources.ApplyResources(this.btSupportgefuehrt, "btSupportgefuehrt");
			this.btSupportgefuehrt.Name = "btSupportgefuehrt";
			this.btSupportgefuehrt.Click += new System.EventHandler(this.btSupportgefuehrt_Click);
			// 
			// btSelectServer
			// 
			resources.ApplyResources(this.btSelectServer, "btSelectServer");
			this.btSelectServer.Name = "btSelectServer";
			this.btSelectServer.Click += new System.EventHandler(this.btSelectServer_Click);
			// 
			// FormLogin
			// 
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lbUserName);
			this.Controls.Add(this.txtUserName);
			this.Controls.Add(this.lbPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lbMandant);
			this.Controls.Add(this.cbMandant);
			this.Controls.Add(this.chkWindowsSID);
			this.Controls.Add(this.txtVersionInfo);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btSupportgefuehrt);
			this.Controls.Add(this.btSelectServer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLogin";
			this.Load += new System.EventHandler(this.FormLogin_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		#region Public

		public Func<string, string, bool> SupportgefuehrtValidator
		{
			get { return _supportgefuehrtValidator; }
			set { _supportgefuehrtValidator = value; }
		}

		public bool CheckForVersionConflict
		{
			get { return _checkForVersionConflict; }
			set { _checkForVersionConflict = value; }
		}

		/// <summary>
		/// Anmeldung über den Windows-Benutzer (SID) statt Benutzer und Kennwort.
		/// </summary>
		public bool WindowsSIDMode
		{
			get { return chkWindowsSID.Checked; }
			// Enabled follows the value as well. Setting false unchecks and locks the box, while
			// true checks it and leaves it changeable. Setting Checked raises CheckedChanged,
			// which switches the name and password boxes.
			set { chkWindowsSID.Checked = value; chkWindowsSID.Enabled = value; }
		}

		public string VersionsInfo
		{
			get { return _versionsInfo; }
			set { _versionsInfo = value; }
		}

		public string ExtendedVersionInfo
		{
			get { return _extendedVersionInfo; }
			set { _extendedVersionInfo = value; }
		}

		public string UpdatePoolVersionInfo
		{
			get { return _updatePoolVersionInfo; }
			set { _updatePoolVersionInfo = value; }
		}

		public string CoreAdminVersionInfo
		{
			get { return _coreAdminVersionInfo; }
			set { _coreAdminVersionInfo = value; }
		}

		public string SupportCode1
		{
			get { return _supportCode1; }
		}

		public string SupportCode2
		{
			get { return _supportCode2; }
		}

		public string UserName
		{
			get { return txtUserName.Text; }
		}

		public string Password
		{
			get { return txtPassword.Text; }
		}

		/// <summary>
		/// Der gewählte Mandant, oder Guid.Empty
		/// </summary>
		public Guid MandantenID
		{
			get
			{
				MandantenInfo mandant = cbMandant.SelectedItem as MandantenInfo;
				// This is Guid.Empty when the list stayed empty, for example when no before-login
				// context existed on Load.
				return mandant != null ? mandant.ID : Guid.Empty;
			}
		}

		#endregion

		private void FormLogin_Load(object sender, EventArgs e)
		{
			txtVersionInfo.Text = _versionsInfo;
			// Empty texts are skipped. With "A", "", "B" and "C", the box shows "A\r\nB\r\nC" on
			// three lines.
			foreach (string info in new string[] { _extendedVersionInfo, _coreAdminVersionInfo, _updatePoolVersionInfo })
			{
				if (info != "")
				{
					txtVersionInfo.Text += "\r\n" + info;
				}
			}
			btSelectServer.Enabled = _staticConfig.EnableSearchForCoreAdmin && RequestForSelectAnotherLogin != null;
			btSupportgefuehrt.Enabled = _supportgefuehrtValidator != null;

			// Die Mandanten, die der CoreAdmin für diesen Arbeitsplatz anbietet; gewählt wird der erste.
			ExceptionListener listener = new ExceptionListener("GetAvailableMandanten");
			if (_mainLogin.ClientBeforeLoginContext != null)
			{
				cbMandant.Items.AddRange(_mainLogin.LoginServiceClient.GetAvailableMandanten(_mainLogin.ClientBeforeLoginContext, listener));
			}
			listener.DebugLogIfCatchedExceptions();
			if (cbMandant.Items.Count > 0)
			{
				cbMandant.SelectedIndex = 0;
			}
			// The first Mandant is selected even when the list is disabled, so MandantenID still
			// returns it.
			cbMandant.Enabled = _allowMandant;
			// Called directly so that the text boxes match the SID box's initial state, since
			// CheckedChanged fires only on a change.
			chkWindowsSID_CheckedChanged(this, EventArgs.Empty);
		}

		private void chkWindowsSID_CheckedChanged(object sender, EventArgs e)
		{
			txtUserName.Enabled = !chkWindowsSID.Checked;
			txtPassword.Enabled = !chkWindowsSID.Checked;
		}

		private void btSupportgefuehrt_Click(object sender, EventArgs e)
		{
			using (FrmSupportgeführt frm = new FrmSupportgeführt())
			{
				frm.Validator = _supportgefuehrtValidator;
				// Both the dialog result and WasOK must confirm before the codes are taken.
				if (frm.ShowDialog(this) == DialogResult.OK && frm.WasOK)
				{
					_supportCode1 = frm.SupportCode1;
					_supportCode2 = frm.SupportCode2;
					// Setting DialogResult closes this modal dialog with OK, as the OK button
					// would.
					DialogResult = DialogResult.OK;
				}
			}
		}

		private void btSelectServer_Click(object sender, EventArgs e)
		{
			// Ein anderer CoreAdmin gilt erst nach dem Neustart des Logins: der Dialog schließt.
			if (RequestForSelectAnotherLogin())
			{
				// Closing with Cancel makes the caller restart the login against the newly chosen
				// server.
				DialogResult = DialogResult.Cancel;
			}
		}
	}
}
