/*
 * Edits a SqlServerConnectionData through a WinForms user control whose text boxes and check box
 * are data-bound to the object's properties, so edits flow into that object and the read-only
 * connection-string box shows its ConnectionStringForDisplay. The test button and the database
 * link both pass the same ConnectionData onward: the test goes to a registered
 * CheckConnectionDataEvent handler or else to CheckConnectionEx, and the link opens a selection
 * dialog whose name loading is routed back through LoadDataBaseNames. Resizing splits the width
 * between two panels.
 */
namespace CALNETEC.Common.SQL
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using CALNETEC.Common.ParameterHandling;
	using CALNETEC.Common.Exceptions;

	/// <summary>
	/// Control zum Erstellen einer <see cref="CALNETEC.Common.SQL.SqlServerConnectionData">SqlServerConnectionData</see>.
	/// </summary>
	public class SqlServerConnectionDataControl : PELMETRAUserControl
	{
		private SqlServerConnectionData _connectionData;
		private Label lbServer;
		private TextBox txtServer;
		private Label lbInstanz;
		private TextBox txtInstanz;
		private TextBox txtUser;
		private TextBox txtPassword;
		private Label lbCS;
		private TextBox txtCS;
		private CheckBox chkWindowsSecurity;
		private Label lbUser;
		private Label lbPassword;
		private TextBox txtDatabase;
		private Button btTest;
		private LinkLabel llSelectDatenbank;
		private Panel panLeft;
		private Panel panRight;

		/// <summary>
		/// Handlers live in the inherited Events list under this private key object, so the
		/// add/remove accessors and PerformCheckConnection must use this same instance to find
		/// them.
		/// </summary>
		private object _eventKeyCheckConnectionDataEvent = new object();
		/// <summary>
		/// Event zum Testen der Verbindung. Wird einfach die <see cref="SqlServerConnectionDataControl.ConnectionData" /> weitergereicht.
		/// Ist kein Event-Handler registriert, wird die Methode des ConnectionData-Objektes aufgerufen.
		/// </summary>
		public event SqlServerConnectionDataCheckDelegate CheckConnectionDataEvent
		{
			add { Events.AddHandler(_eventKeyCheckConnectionDataEvent, value); }
			remove { Events.RemoveHandler(_eventKeyCheckConnectionDataEvent, value); }
		}

		private object _eventKeyLoadDataBases = new object();
		public event LoadDataBaseNamesEventHandler LoadDataBaseNames
		{
			add { Events.AddHandler(_eventKeyLoadDataBases, value); }
			remove { Events.RemoveHandler(_eventKeyLoadDataBases, value); }
		}

		/// <summary>
		/// Erstellt ein neuer CALNETEC.Common.SQL.SqlServerConnectionDataControl.
		/// </summary>
		public SqlServerConnectionDataControl()
		{
			// Diese Aufrufe sind für den Windows Form-Designer erforderlich.
			InitializeComponent();

			// Unterstützt Transparency
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			// Bindings are made here against the lazily created default object; assigning
			// ConnectionData later rebinds all fields.
			SetDataBindings();
		}

		/// <summary>
		/// Die zu verwendenden <see cref="CALNETEC.Common.SQL.SqlServerConnectionData">SqlServerConnectionData</see>
		/// </summary>
		/// <remarks>DataBindings werden im Constructor initialisiert!</remarks>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SqlServerConnectionData ConnectionData
		{
			get
			{
				// The getter never returns null: the first read creates an empty
				// SqlServerConnectionData and keeps it.
				if (_connectionData == null)
				{
					_connectionData = new SqlServerConnectionData();
				}
				return _connectionData;
			}
			set
			{
				_connectionData = value;
				// Because SetDataBindings reads through the getter, assigning null leaves the
				// control bound to a new empty object.
				SetDataBindings();
			}
		}

		private void SetDataBindings()
		{
			if (ConnectionData == null)
			{
				return;
			}

			// Old bindings are cleared first, since WinForms throws when a second binding is added
			// for the same property of a control.
			txtCS.DataBindings.Clear();
			txtServer.DataBindings.Clear();
			txtInstanz.DataBindings.Clear();
			txtDatabase.DataBindings.Clear();
			txtUser.DataBindings.Clear();
			txtPassword.DataBindings.Clear();
			chkWindowsSecurity.DataBindings.Clear();
			txtCS.DataBindings.Add("Text", ConnectionData, "ConnectionStringForDisplay");
			txtServer.DataBindings.Add("Text", ConnectionData, "ServerName");
			txtInstanz.DataBindings.Add("Text", ConnectionData, "InstanceName");
			txtDatabase.DataBindings.Add("Text", ConnectionData, "Database");
			txtUser.DataBindings.Add("Text", ConnectionData, "UserName");
			txtPassword.DataBindings.Add("Text", ConnectionData, "Password");
			chkWindowsSecurity.DataBindings.Add("Checked", ConnectionData, "IntegratedSecurity");
		}

		#region Vom Anwender aufgerufen
		private void btTest_Click(object sender, System.EventArgs e)
		{
			PerformCheckConnection();
		}

		/// <summary>
		/// Prüft die ConnectionData
		/// </summary>
		public CheckConnectionResult PerformCheckConnection()
		{
			CheckConnectionResult chkResult = null;

			ExceptionListener listener = new ExceptionListener("CheckConnection");
			SqlServerConnectionDataCheckDelegate checkConnEventHandler =
				this.Events[_eventKeyCheckConnectionDataEvent] as SqlServerConnectionDataCheckDelegate;

			if (checkConnEventHandler != null)
			{
				// A registered handler replaces the built-in check entirely; the listener collects
				// exceptions so a failure message can quote the last one.
				chkResult = checkConnEventHandler(ConnectionData, listener);
			}
			else
			{
				chkResult = ConnectionData.CheckConnectionEx(listener);
			}

			if (!chkResult.Success)
			{
				string outMessage = "Es konnte keine Verbindung hergestellt werden.\n";
				// The recursive message of the last exception is appended only when the listener
				// recorded one.
				if (listener.HasCatchedExceptions)
				{
					outMessage += "Beim Versuch wurde folgender Fehler registriert:\n" + listener.LastExceptionInfo.MessageRecursive;
				}
				MessageBox.Show(
					outMessage,
					"Test NICHT erfolgreich!",
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
			else
			{
				string outMessage = "Die Verbindung konnte hergestellt werden.\r\n";
				// Server version text is added only when it is not empty.
				if (chkResult.VersionInformation != "")
				{
					outMessage += String.Format("\r\n(Server-Info: {0})", chkResult.VersionInformation);
				}
				MessageBox.Show(
					outMessage,
					"Test erfolgreich!",
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}
			// The result is returned only after the user has dismissed the message box.
			return chkResult;
		}
		#endregion

		#region Private helper funktions
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			XAbleControls();
		}

		/// <summary>
		/// Mirrors the control's Enabled state onto each input and the test button; the database
		/// link label is not part of this list.
		/// </summary>
		private void XAbleControls()
		{
			bool b = this.Enabled;
			txtCS.Enabled = b;
			txtDatabase.Enabled = b;
			txtInstanz.Enabled = b;
			txtPassword.Enabled = b;
			txtServer.Enabled = b;
			txtUser.Enabled = b;
			chkWindowsSecurity.Enabled = b;
			btTest.Enabled = b;
		}

		private void llSelectDatenbank_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The wait cursor covers dialog creation and setup; it is reset before ShowDialog so
			// the user sees a normal cursor, and again at the end after any error.
			this.Cursor = Cursors.WaitCursor;
			using (DlgSelectDatabase dialog = new DlgSelectDatabase())
			{
				try
				{
					// The dialog's request for names is forwarded through dialog_LoadDataBaseNames
					// to OnLoadDataBaseNames, so a handler registered on this control supplies the
					// list.
					dialog.LoadDataBaseNames += new LoadDataBaseNamesEventHandler(dialog_LoadDataBaseNames);
					dialog.ConnectionData = this.ConnectionData;

					if (!StringHelpers.IsNullOrEmpty(txtDatabase.Text))
					{
						dialog.SelectedDatabaseName = txtDatabase.Text;
					}
					this.Cursor = Cursors.Default;
					if (dialog.ShowDialog(this) == DialogResult.OK)
					{
						// On OK the chosen name is written both to the text box and to the object,
						// then the object's PropertyManager has ResumeBinding called.
						txtDatabase.Text = dialog.SelectedDatabaseName;
						this.ConnectionData.Database = dialog.SelectedDatabaseName;
						this.Refresh();
						PropertyManager pm = this.BindingContext[this.ConnectionData] as PropertyManager;
						if (pm != null)
						{
							pm.ResumeBinding();
						}
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(this, String.Format("Fehler beim Abrufen der vorhandenen Datenbanken:\r\n{0}", ex.Message),
						"Fehler beim Zugriff auf SQL-Server", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			this.Cursor = Cursors.Default;
		}

		private void chkWindowsSecurity_CheckedChanged(object sender, System.EventArgs e)
		{
			// With Windows security checked, user and password fields are disabled; their contents
			// are not cleared here.
			txtUser.Enabled = !chkWindowsSecurity.Checked;
			txtPassword.Enabled = !chkWindowsSecurity.Checked;
		}
		#endregion
		#region von Windows Form-Designer generierter Code

		private System.ComponentModel.Container components = null;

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

		private void InitializeComponent()
		{
			this.lbServer = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lbInstanz = new System.Windows.Forms.Label();
			this.txtInstanz = new System.Windows.Forms.TextBox();
			this.lbUser = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lbCS = new System.Windows.Forms.Label();
			this.txtCS = new System.Windows.Forms.TextBox();
			this.chkWindowsSecurity = new System.Windows.Forms.CheckBox();
			this.txtDatabase = new System.Windows.Forms.TextBox();
			this.btTest = new System.Windows.Forms.Button();
			this.llSelectDatenbank = new System.Windows.Forms.LinkLabel();
			this.panLeft = new System.Windows.Forms.Panel();
			this.panRight = new System.Windows.Forms.Panel();
			this.panLeft.SuspendLayout();
			this.panRight.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbServer
			// 
			this.lbServer.Location = new System.Drawing.Point(8, 0);
			this.lbServer.Name = "lbServer";
			this.lbServer.Size = new System.Drawing.Size(80, 20);
			this.lbServer.TabIndex = 2;
			this.lbServer.Text = "Servername:";
			this.lbServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtServer
			// 
			this.txtServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtServer.Location = new System.Drawing.Point(104, 0);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(120, 20);
			this.txtServer.TabIndex = 3;
			this.txtServer.Text = "";
			// 
			// lbInstanz
			// 
			this.lbInstanz.Location = new System.Drawing.Point(8, 0);
			this.lbInstanz.Name = "lbInstanz";
			this.lbInstanz.Size = new System.Drawing.Size(48, 20);
			this.lbInstanz.TabIndex = 4;
			this.lbInstanz.Text = "Instanz:";
			this.lbInstanz.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtInstanz
			// 
			this.txtInstanz.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtInstanz.Location = new System.Drawing.Point(64, 0);
			this.txtInstanz.Name = "txtInstanz";
			this.txtInstanz.Size = new System.Drawing.Size(136, 20);
			this.txtInstanz.TabIndex = 5;
			this.txtInstanz.TabStop = false;
			this.txtInstanz.Text = "";
			// 
			// lbUser
			// 
			this.lbUser.Location = new System.Drawing.Point(8, 48);
			this.lbUser.Name = "lbUser";
			this.lbUser.Size = new System.Drawing.Size(80, 20);
			this.lbUser.TabIndex = 9;
			this.lbUser.Text = "Benutzer:";
			this.lbUser.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtUser
			// 
			this.txtUser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtUser.Location = new System.Drawing.Point(104, 48);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(120, 20);
			this.txtUser.TabIndex = 10;
			this.txtUser.Text = "";
			// 
			// lbPassword
			// 
			this.lbPassword.Location = new System.Drawing.Point(8, 72);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(80, 20);
			this.lbPassword.TabIndex = 11;
			this.lbPassword.Text = "Passwort:";
			this.lbPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtPassword.Location = new System.Drawing.Point(104, 72);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(120, 20);
			this.txtPassword.TabIndex = 12;
			this.txtPassword.Text = "";
			// 
			// lbCS
			// 
			this.lbCS.Location = new System.Drawing.Point(8, 8);
			this.lbCS.Name = "lbCS";
			this.lbCS.Size = new System.Drawing.Size(94, 20);
			this.lbCS.TabIndex = 0;
			this.lbCS.Text = "ConnectionString:";
			this.lbCS.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCS
			// 
			this.txtCS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCS.Location = new System.Drawing.Point(104, 6);
			this.txtCS.Name = "txtCS";
			this.txtCS.ReadOnly = true;
			this.txtCS.Size = new System.Drawing.Size(320, 20);
			this.txtCS.TabIndex = 1;
			this.txtCS.Text = "";
			// 
			// chkWindowsSecurity
			// 
			this.chkWindowsSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.chkWindowsSecurity.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWindowsSecurity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkWindowsSecurity.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.chkWindowsSecurity.Location = new System.Drawing.Point(8, 24);
			this.chkWindowsSecurity.Name = "chkWindowsSecurity";
			this.chkWindowsSecurity.Size = new System.Drawing.Size(192, 16);
			this.chkWindowsSecurity.TabIndex = 8;
			this.chkWindowsSecurity.TabStop = false;
			this.chkWindowsSecurity.Text = "Windows Security verwenden";
			this.chkWindowsSecurity.CheckedChanged += new System.EventHandler(this.chkWindowsSecurity_CheckedChanged);
			// 
			// txtDatabase
			// 
			this.txtDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtDatabase.Location = new System.Drawing.Point(104, 24);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.Size = new System.Drawing.Size(120, 20);
			this.txtDatabase.TabIndex = 7;
			this.txtDatabase.Text = "";
			// 
			// btTest
			// 
			this.btTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btTest.Location = new System.Drawing.Point(64, 72);
			this.btTest.Name = "btTest";
			this.btTest.Size = new System.Drawing.Size(136, 20);
			this.btTest.TabIndex = 13;
			this.btTest.Text = "Verbindung testen";
			this.btTest.Click += new System.EventHandler(this.btTest_Click);
			// 
			// llSelectDatenbank
			// 
			this.llSelectDatenbank.Location = new System.Drawing.Point(8, 24);
			this.llSelectDatenbank.Name = "llSelectDatenbank";
			this.llSelectDatenbank.Size = new System.Drawing.Size(80, 20);
			this.llSelectDatenbank.TabIndex = 6;
			this.llSelectDatenbank.TabStop = true;
			this.llSelectDatenbank.Text = "Datenbank:";
			this.llSelectDatenbank.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.llSelectDatenbank.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llSelectDatenbank_LinkClicked);
			// 
			// panLeft
			// 
			this.panLeft.Controls.Add(this.txtDatabase);
			this.panLeft.Controls.Add(this.llSelectDatenbank);
			this.panLeft.Controls.Add(this.lbServer);
			this.panLeft.Controls.Add(this.lbUser);
			this.panLeft.Controls.Add(this.txtUser);
			this.panLeft.Controls.Add(this.txtServer);
			this.panLeft.Controls.Add(this.lbPassword);
			this.panLeft.Controls.Add(this.txtPassword);
			this.panLeft.Location = new System.Drawing.Point(0, 32);
			this.panLeft.Name = "panLeft";
			this.panLeft.Size = new System.Drawing.Size(224, 96);
			this.panLeft.TabIndex = 14;
			// 
			// panRight
			// 
			this.panRight.Controls.Add(this.chkWindowsSecurity);
			this.panRight.Controls.Add(this.btTest);
			this.panRight.Controls.Add(this.lbInstanz);
			this.panRight.Controls.Add(this.txtInstanz);
			this.panRight.Location = new System.Drawing.Point(224, 32);
			this.panRight.Name = "panRight";
			this.panRight.Size = new System.Drawing.Size(208, 96);
			this.panRight.TabIndex = 15;
			// 
			// SqlServerConnectionDataControl
			// 
			this.Controls.Add(this.panRight);
			this.Controls.Add(this.panLeft);
			this.Controls.Add(this.txtCS);
			this.Controls.Add(this.lbCS);
			this.Name = "SqlServerConnectionDataControl";
			this.Size = new System.Drawing.Size(432, 128);
			this.SizeChanged += new System.EventHandler(this.SqlServerConnectionDataControl_SizeChanged);
			this.panLeft.ResumeLayout(false);
			this.panRight.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SqlServerConnectionDataControl_SizeChanged(object sender, System.EventArgs e)
		{
			// Example: width 433 gives left 216 and right 217, so an odd pixel goes to the right
			// panel, which is placed directly after the left one with its own top and height kept.
			int leftWidth = this.Width / 2;
			int rightWidth = this.Width - leftWidth;

			if (this.panLeft.Width != leftWidth)
				this.panLeft.Width = leftWidth;

			Rectangle rightRect = new Rectangle(this.panLeft.Left + this.panLeft.Width, this.panRight.Top, rightWidth, this.panRight.Height);
			if (this.panRight.Bounds != rightRect)
				this.panRight.Bounds = rightRect;
		}

		protected virtual void OnLoadDataBaseNames(LoadDataBaseNamesEventArgs yArgs)
		{
			// Without a handler, names come from an SQLDatabaseInfoCollection built on the current
			// ConnectionData and are appended to NamesToFill.
			LoadDataBaseNamesEventHandler handler = this.Events[_eventKeyLoadDataBases] as LoadDataBaseNamesEventHandler;
			if (handler != null)
			{
				handler(this, yArgs);
			}
			else
			{
				CALNETEC.Common.SQL.Schema.SQLDatabaseInfoCollection dbColl = new CALNETEC.Common.SQL.Schema.SQLDatabaseInfoCollection(this.ConnectionData);
				yArgs.NamesToFill.AddRange(dbColl.DatabaseNames);
			}
		}


		private void dialog_LoadDataBaseNames(object ySender, LoadDataBaseNamesEventArgs yArgs)
		{
			OnLoadDataBaseNames(yArgs);
		}
	}
}
