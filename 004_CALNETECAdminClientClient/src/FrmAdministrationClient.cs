/*
 * Hosts an administration window with two tabs: a simple tab whose task links forward to the
 * AdministrationClient, and an advanced tab holding a config console tree. SetClient should supply
 * the client before the window handle exists, because the HandleCreated handler builds the tree
 * nodes from it and starts polling sessions. A one-shot two-second timer re-arms itself after each
 * poll; each poll fetches the text of other logged-in sessions and hands it to the UI thread
 * through the _sessionsText field. Saved screen sizes are read from workstation settings in
 * SetClient and written back under the same key when the form closes.
 */
using System;
using System.Text;
using System.Windows.Forms; //.Net
using System.Drawing;
using System.ComponentModel;

using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Windows.Forms;
using CALNETEC.ConfigConsole;
using CALNETEC.Common.Serialization;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.AdminClient.Client
{
    public class FrmAdministrationClient : FormWithCALNETECIcon
    {
        /// <summary>
        /// Null until SetClient runs; node construction, the link handlers, the session poll and
        /// the closing handler all read it through Client.
        /// </summary>
        private AdministrationClient _client = null;

        /// <summary>
        /// A System.Timers timer raises Elapsed on a worker thread, which is why RefreshSessions
        /// checks InvokeRequired before touching the label.
        /// </summary>
        private System.Timers.Timer _tiRefreshSessions = new System.Timers.Timer();

        private CtrlConfigConsole _configConsole;

        /// <summary>
        /// Created in DoRealDefines, not in the constructor, because they need the client.
        /// </summary>
        private ManagementConsoleNode _administrationNode = null;

        private ConsoleNodeBase _configurationNode = null;
        private CoreAdminConsoleNode _coreAdminNode = null;
        private CoresConsoleNode _coresNode = null;

        private System.Windows.Forms.ImageList ilTreeIcons;
        private System.Windows.Forms.TabPage tabSimple;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.LinkLabel lnkUpdate;
        private System.Windows.Forms.LinkLabel lnkLizenzEinspielen;
        private CALNETEC.Windows.Forms.AutoSizeLabel txtLizenzFileEinspielen;
        private CALNETEC.Windows.Forms.AutoSizeLabel txtUpdatePackageEinspielen;
        private System.Windows.Forms.Label txtSessions;
        private System.Windows.Forms.Label lbAufgaben;
        private System.Windows.Forms.Panel panMain;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Panel panLeftSpace;
        private System.Windows.Forms.Panel panUpdateEinspielen;
        private System.Windows.Forms.Panel panLinkUpdateEinspielen;
        private System.Windows.Forms.Panel panSpaceLeftUpdateEinspielen;
        private System.Windows.Forms.Panel panSessions;
        private System.Windows.Forms.Panel panLeftSpaceSessions;
        private System.Windows.Forms.Panel panCheckAutoUpdate;
        private System.Windows.Forms.Panel panLinkLabelCheckAutoUpdate;
        private System.Windows.Forms.LinkLabel llCheckAutoUpdate;
        private System.Windows.Forms.Panel panLeftSpaceCheckAutoUpdate;
        private CALNETEC.Windows.Forms.AutoSizeLabel txtCheckAutoUpdate;
        private System.Windows.Forms.Panel panLizenzEinspielen;
        private System.Windows.Forms.Panel panLinkLabelLizenzEinspielen;
        private System.Windows.Forms.Panel panLeftSpaceLizenzEinspielen;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// ImageList is assigned after InitializeComponent because the designer code sets it to
        /// null.
        /// </summary>
        public FrmAdministrationClient()
        {
            InitializeComponent();
            Icon = global::CALNETEC.AdminClient.Client.Properties.Resources.CALNETEC;

            HandleCreated += FrmAdministrationClient_HandleCreated;

            _configConsole.ImageList = this.ilTreeIcons;
        }

        /// <summary>
        /// Builds the tree under the root: a management node with one action that opens the image
        /// selection for Guid.Empty, and a settings node using image index 1 (the key
        /// "Einstellungen") with CoreAdmin and Cores children. Any exception is only logged, so the
        /// tree can stay partly built.
        /// </summary>
        private void DoRealDefines()
        {
            try
            {
                _configConsole.RootNodeCaption = "CALNETEC Systemverwaltung";
                _administrationNode = new ManagementConsoleNode(_client, "Verwaltung", _client);
                _administrationNode.Actions.AddNewAction("Standardanmeldebild...").OnAction +=
                    (sender, e) => _client.ShowImageSelectFormForMandant(Guid.Empty, "");
                _configConsole.RootNode.SubNodes.Add(_administrationNode);

                _configurationNode = _configConsole.RootNode.AddNewSubNode("Einstellungen");
                _configurationNode.ImageIndex = 1;

                _coreAdminNode = new CoreAdminConsoleNode(_client, "CoreAdmin", _client);
                _configurationNode.SubNodes.Add(_coreAdminNode);

                _coresNode = new CoresConsoleNode(_client, "Cores", _client);
                _configurationNode.SubNodes.Add(_coresNode);

                _configConsole.SelectConsoleNodeInTreeView(_configConsole.RootNode);
            }
            catch (Exception ex)
            {
                CALNETEC.Common.DebugLog.WriteLine("Fehler: \r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Stores the client, then tries to read the "AdminClientScreenSizes" entry. The chain of
        /// null checks logs the first missing link and leaves screenSizes null, which later means
        /// nothing is applied.
        /// </summary>
        public void SetClient(AdministrationClient yClient)
        {
            _client = yClient;

            ExceptionListener errextern = new ExceptionListener("GetSerializedData");
            object screenSizes = null;

            try
            {
                if (this.Client == null)
                {
                    CALNETEC.Common.DebugLog.WriteLine("this.client ist null");
                }
                
                else if (this.Client.CoreClientEnvironment == null)
                {
                    CALNETEC.Common.DebugLog.WriteLine("this.Client.CoreClientEnvironment ist null");
                }

                else if (this.Client.CoreClientEnvironment.Infos == null)
                {
                    CALNETEC.Common.DebugLog.WriteLine("this.Client.CoreClientEnvironment.Infos ist null");
                }

                else if (this.Client.CoreClientEnvironment.Infos.Settings == null)
                {
                    CALNETEC.Common.DebugLog.WriteLine("this.Client.CoreClientEnvironment.Infos.Settings ist null");
                }

                else if (this.Client.CoreClientEnvironment.Infos.Settings.UserWorkstation == null)
                {
                    CALNETEC.Common.DebugLog.WriteLine("this.Client.CoreClientEnvironment.Infos.Settings.UserWorkstation ist null");
                }
                else
                {
                    ExceptionListener errintern = errextern.NewExceptionListenerNotLinked("GetInfo");

                    screenSizes = this.Client.CoreClientEnvironment.Infos.Settings.UserWorkstation.GetInfo
                    (
                        "AdminClientScreenSizes",
                        new CALNETEC.Common.Serialization.SerializationInfoHolder(),
                        errintern
                    );

                    // A missing info node counts as "no saved sizes yet" rather than an error:
                    // only other exception types are attached to the outer listener, so only those
                    // block applying the value.
                    if (errintern.HasCatchedExceptionsExcept(typeof(CALNETEC.Infos.Store.Remoting.InfoNodeNotFoundException)))
                    {
                        errextern.SubExceptionListeners.Add(errintern);
                    }
                    else
                    {
                        errintern.RemoveIfNotLinked();
                    }
                }
            }
            catch (Exception ex)
            {
                CALNETEC.Common.DebugLog.WriteLine("FrmAdministrationClient: Fehler beim Laden der Settings:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
                errextern.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }

            if (errextern.HasCatchedExceptions)
            {
                CALNETEC.Common.DebugLog.WriteLine("Fehler beim Einlesen der Bildschirmeinstellungen: \r\n" + errextern);
            }
            else
            {
                // Applied only when no errors were caught and the result is a
                // SerializationInfoHolder wrapping ScreenSizeData; any other shape is ignored
                // without a log entry.
                if (screenSizes is SerializationInfoHolder)
                {
                    object o = ((SerializationInfoHolder)screenSizes).GetObject();

                    if (o is ScreenSizeData)
                    {
                        this._configConsole.ScreenSizeHolder.ScreenSizeData = (ScreenSizeData)o;
                    }
                }
            }
        }

        /// <summary>
        /// Die verwendeten Resourcen bereinigen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen, andernfalls false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Controls docked in one container are laid out from the last added backwards, so in
        /// panMain panLeftSpace takes 16 px on the left, the update panel sits at the top (0 to
        /// 120), the auto-update panel below it (120 to 208), the license panel at the bottom (284
        /// to 364) and the sessions panel fills the 76 px between.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmAdministrationClient));
            this._configConsole = new CALNETEC.ConfigConsole.ConfigConsole.CtrlConfigConsole();
            this.ilTreeIcons = new System.Windows.Forms.ImageList(this.components);
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabSimple = new System.Windows.Forms.TabPage();
            this.panMain = new System.Windows.Forms.Panel();
            this.panSessions = new System.Windows.Forms.Panel();
            this.txtSessions = new System.Windows.Forms.Label();
            this.panLeftSpaceSessions = new System.Windows.Forms.Panel();
            this.panLizenzEinspielen = new System.Windows.Forms.Panel();
            this.txtLizenzFileEinspielen = new CALNETEC.Windows.Forms.AutoSizeLabel();
            this.panLeftSpaceLizenzEinspielen = new System.Windows.Forms.Panel();
            this.panLinkLabelLizenzEinspielen = new System.Windows.Forms.Panel();
            this.lnkLizenzEinspielen = new System.Windows.Forms.LinkLabel();
            this.panCheckAutoUpdate = new System.Windows.Forms.Panel();
            this.txtCheckAutoUpdate = new CALNETEC.Windows.Forms.AutoSizeLabel();
            this.panLeftSpaceCheckAutoUpdate = new System.Windows.Forms.Panel();
            this.panLinkLabelCheckAutoUpdate = new System.Windows.Forms.Panel();
            this.llCheckAutoUpdate = new System.Windows.Forms.LinkLabel();
            this.panUpdateEinspielen = new System.Windows.Forms.Panel();
            this.txtUpdatePackageEinspielen = new CALNETEC.Windows.Forms.AutoSizeLabel();
            this.panSpaceLeftUpdateEinspielen = new System.Windows.Forms.Panel();
            this.panLinkUpdateEinspielen = new System.Windows.Forms.Panel();
            this.lnkUpdate = new System.Windows.Forms.LinkLabel();
            this.panLeftSpace = new System.Windows.Forms.Panel();
            this.panTop = new System.Windows.Forms.Panel();
            this.lbAufgaben = new System.Windows.Forms.Label();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.tabControl.SuspendLayout();
            this.tabSimple.SuspendLayout();
            this.panMain.SuspendLayout();
            this.panSessions.SuspendLayout();
            this.panLizenzEinspielen.SuspendLayout();
            this.panLinkLabelLizenzEinspielen.SuspendLayout();
            this.panCheckAutoUpdate.SuspendLayout();
            this.panLinkLabelCheckAutoUpdate.SuspendLayout();
            this.panUpdateEinspielen.SuspendLayout();
            this.panLinkUpdateEinspielen.SuspendLayout();
            this.panTop.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // _configConsole
            // 
            this._configConsole.AutoShowNewNodes = false;
            this._configConsole.DetailsVisible = false;
            this._configConsole.Dock = System.Windows.Forms.DockStyle.Fill;
            this._configConsole.ImageList = null;
            this._configConsole.Location = new System.Drawing.Point(0, 0);
            this._configConsole.Name = "_configConsole";
            this._configConsole.RootNodeCaption = "Konfiguration";
            this._configConsole.Size = new System.Drawing.Size(640, 404);
            this._configConsole.SplitterColor = System.Drawing.SystemColors.Control;
            this._configConsole.TabIndex = 0;
            // 
            // ilTreeIcons
            // 
            this.ilTreeIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeIcons.ImageStream")));
            this.ilTreeIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTreeIcons.Images.SetKeyName(0, "Default");
            this.ilTreeIcons.Images.SetKeyName(1, "Einstellungen");
            this.ilTreeIcons.Images.SetKeyName(2, "CoreAdmin");
            this.ilTreeIcons.Images.SetKeyName(3, "Cores");
            this.ilTreeIcons.Images.SetKeyName(4, "Core");
            this.ilTreeIcons.Images.SetKeyName(5, "LicenseManagement");
            this.ilTreeIcons.Images.SetKeyName(6, "DBConnections");
            this.ilTreeIcons.Images.SetKeyName(7, "DBConnection");
            this.ilTreeIcons.Images.SetKeyName(8, "Channels");
            this.ilTreeIcons.Images.SetKeyName(9, "Channel");
            this.ilTreeIcons.Images.SetKeyName(10, "CoreModules");
            this.ilTreeIcons.Images.SetKeyName(11, "KnownFixDatas");
            this.ilTreeIcons.Images.SetKeyName(12, "UpdatePackage");
            this.ilTreeIcons.Images.SetKeyName(13, "StructureUpdates");
            this.ilTreeIcons.Images.SetKeyName(14, "");
            this.ilTreeIcons.Images.SetKeyName(15, "CMZuordnung");
            this.ilTreeIcons.Images.SetKeyName(16, "Group");
            this.ilTreeIcons.Images.SetKeyName(17, "Users");
            this.ilTreeIcons.Images.SetKeyName(18, "PlugIns");
            this.ilTreeIcons.Images.SetKeyName(19, "");
            this.ilTreeIcons.Images.SetKeyName(20, "Backup");
            this.ilTreeIcons.Images.SetKeyName(21, "BackupNOK");
            this.ilTreeIcons.Images.SetKeyName(22, "Backups");
            this.ilTreeIcons.Images.SetKeyName(23, "EventsAll");
            this.ilTreeIcons.Images.SetKeyName(24, "EventInfo");
            this.ilTreeIcons.Images.SetKeyName(25, "EventWarning");
            this.ilTreeIcons.Images.SetKeyName(26, "EventError");
            this.ilTreeIcons.Images.SetKeyName(27, "Schedules");
            this.ilTreeIcons.Images.SetKeyName(28, "Security");
            this.ilTreeIcons.Images.SetKeyName(29, "WebService");
            this.ilTreeIcons.Images.SetKeyName(30, "Repository");
            this.ilTreeIcons.Images.SetKeyName(31, "SQLFSDirectory");
            this.ilTreeIcons.Images.SetKeyName(32, "SQLFSFile");
            this.ilTreeIcons.Images.SetKeyName(33, "LogFile");
            this.ilTreeIcons.Images.SetKeyName(34, "UserDeactivated");
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabSimple);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(648, 430);
            this.tabControl.TabIndex = 1;
            // 
            // tabSimple
            // 
            this.tabSimple.Controls.Add(this.panMain);
            this.tabSimple.Controls.Add(this.panTop);
            this.tabSimple.Location = new System.Drawing.Point(4, 22);
            this.tabSimple.Name = "tabSimple";
            this.tabSimple.Size = new System.Drawing.Size(640, 404);
            this.tabSimple.TabIndex = 0;
            this.tabSimple.Text = "Allgemeines";
            // 
            // panMain
            // 
            this.panMain.Controls.Add(this.panSessions);
            this.panMain.Controls.Add(this.panLizenzEinspielen);
            this.panMain.Controls.Add(this.panCheckAutoUpdate);
            this.panMain.Controls.Add(this.panUpdateEinspielen);
            this.panMain.Controls.Add(this.panLeftSpace);
            this.panMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panMain.Location = new System.Drawing.Point(0, 40);
            this.panMain.Name = "panMain";
            this.panMain.Size = new System.Drawing.Size(640, 364);
            this.panMain.TabIndex = 9;
            // 
            // panSessions
            // 
            this.panSessions.Controls.Add(this.txtSessions);
            this.panSessions.Controls.Add(this.panLeftSpaceSessions);
            this.panSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panSessions.Location = new System.Drawing.Point(16, 208);
            this.panSessions.Name = "panSessions";
            this.panSessions.Size = new System.Drawing.Size(624, 76);
            this.panSessions.TabIndex = 11;
            // 
            // txtSessions
            // 
            this.txtSessions.BackColor = System.Drawing.Color.Transparent;
            this.txtSessions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSessions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtSessions.ForeColor = System.Drawing.Color.Red;
            this.txtSessions.Location = new System.Drawing.Point(24, 0);
            this.txtSessions.Name = "txtSessions";
            this.txtSessions.Size = new System.Drawing.Size(600, 76);
            this.txtSessions.TabIndex = 8;
            this.txtSessions.Text = "Sessions";
            this.txtSessions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panLeftSpaceSessions
            // 
            this.panLeftSpaceSessions.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeftSpaceSessions.Location = new System.Drawing.Point(0, 0);
            this.panLeftSpaceSessions.Name = "panLeftSpaceSessions";
            this.panLeftSpaceSessions.Size = new System.Drawing.Size(24, 76);
            this.panLeftSpaceSessions.TabIndex = 9;
            // 
            // panLizenzEinspielen
            // 
            this.panLizenzEinspielen.Controls.Add(this.txtLizenzFileEinspielen);
            this.panLizenzEinspielen.Controls.Add(this.panLeftSpaceLizenzEinspielen);
            this.panLizenzEinspielen.Controls.Add(this.panLinkLabelLizenzEinspielen);
            this.panLizenzEinspielen.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panLizenzEinspielen.Location = new System.Drawing.Point(16, 284);
            this.panLizenzEinspielen.Name = "panLizenzEinspielen";
            this.panLizenzEinspielen.Size = new System.Drawing.Size(624, 80);
            this.panLizenzEinspielen.TabIndex = 13;
            // 
            // txtLizenzFileEinspielen
            // 
            this.txtLizenzFileEinspielen.BackColor = System.Drawing.Color.Transparent;
            this.txtLizenzFileEinspielen.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtLizenzFileEinspielen.Lines = new string[] {
        "Hier können Sie eine neue oder geänderte Lizenz-Datei (*.lic) einspielen, die spez" +
            "iell für Sie von EDV 2000 erstellt wurde.",
        "Die Lizenz legt Anzahl, Typ und Namen der einzelnen Mandanten fest."};
            this.txtLizenzFileEinspielen.Location = new System.Drawing.Point(24, 32);
            this.txtLizenzFileEinspielen.Name = "txtLizenzFileEinspielen";
            this.txtLizenzFileEinspielen.Size = new System.Drawing.Size(600, 26);
            this.txtLizenzFileEinspielen.TabIndex = 6;
            this.txtLizenzFileEinspielen.Text = "Hier können Sie eine neue oder geänderte Lizenz-Datei (*.lic) einspielen, die spez" +
    "iell für Sie von EDV 2000 erstellt wurde.\r\nDie Lizenz legt Anzahl, Typ und Namen" +
    " der einzelnen Mandanten fest.";
            this.txtLizenzFileEinspielen.SizeChanged += new System.EventHandler(this.txtLizenzFileEinspielen_SizeChanged);
            // 
            // panLeftSpaceLizenzEinspielen
            // 
            this.panLeftSpaceLizenzEinspielen.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeftSpaceLizenzEinspielen.Location = new System.Drawing.Point(0, 32);
            this.panLeftSpaceLizenzEinspielen.Name = "panLeftSpaceLizenzEinspielen";
            this.panLeftSpaceLizenzEinspielen.Size = new System.Drawing.Size(24, 48);
            this.panLeftSpaceLizenzEinspielen.TabIndex = 1;
            // 
            // panLinkLabelLizenzEinspielen
            // 
            this.panLinkLabelLizenzEinspielen.Controls.Add(this.lnkLizenzEinspielen);
            this.panLinkLabelLizenzEinspielen.Dock = System.Windows.Forms.DockStyle.Top;
            this.panLinkLabelLizenzEinspielen.Location = new System.Drawing.Point(0, 0);
            this.panLinkLabelLizenzEinspielen.Name = "panLinkLabelLizenzEinspielen";
            this.panLinkLabelLizenzEinspielen.Size = new System.Drawing.Size(624, 32);
            this.panLinkLabelLizenzEinspielen.TabIndex = 0;
            // 
            // lnkLizenzEinspielen
            // 
            this.lnkLizenzEinspielen.AutoSize = true;
            this.lnkLizenzEinspielen.BackColor = System.Drawing.Color.Transparent;
            this.lnkLizenzEinspielen.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lnkLizenzEinspielen.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkLizenzEinspielen.Location = new System.Drawing.Point(0, 8);
            this.lnkLizenzEinspielen.Name = "lnkLizenzEinspielen";
            this.lnkLizenzEinspielen.Size = new System.Drawing.Size(129, 16);
            this.lnkLizenzEinspielen.TabIndex = 4;
            this.lnkLizenzEinspielen.TabStop = true;
            this.lnkLizenzEinspielen.Text = "Lizenz-File einspielen";
            this.lnkLizenzEinspielen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLizenzEinspielen_LinkClicked);
            // 
            // panCheckAutoUpdate
            // 
            this.panCheckAutoUpdate.Controls.Add(this.txtCheckAutoUpdate);
            this.panCheckAutoUpdate.Controls.Add(this.panLeftSpaceCheckAutoUpdate);
            this.panCheckAutoUpdate.Controls.Add(this.panLinkLabelCheckAutoUpdate);
            this.panCheckAutoUpdate.Dock = System.Windows.Forms.DockStyle.Top;
            this.panCheckAutoUpdate.Location = new System.Drawing.Point(16, 120);
            this.panCheckAutoUpdate.Name = "panCheckAutoUpdate";
            this.panCheckAutoUpdate.Size = new System.Drawing.Size(624, 88);
            this.panCheckAutoUpdate.TabIndex = 12;
            // 
            // txtCheckAutoUpdate
            // 
            this.txtCheckAutoUpdate.BackColor = System.Drawing.Color.Transparent;
            this.txtCheckAutoUpdate.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtCheckAutoUpdate.Lines = new string[] {
        "Hier können Sie prüfen, ob EDV 2000 ein Update für Sie bereitgestellt hat.",
        "Falls ein solches Update verfügbar ist, werden Sie gefragt, ob sie dieses downlo" +
            "aden und daraufhin einspielen wollen.",
        "Hierfür gelten dieselben Richtlinien wie für obigen Punkt \"Updatepaket einspielen" +
            "\", wobei eventuelle Fixdatenpakete im automatischen Update enthalten sind."};
            this.txtCheckAutoUpdate.Location = new System.Drawing.Point(24, 32);
            this.txtCheckAutoUpdate.Name = "txtCheckAutoUpdate";
            this.txtCheckAutoUpdate.Size = new System.Drawing.Size(600, 52);
            this.txtCheckAutoUpdate.TabIndex = 8;
            this.txtCheckAutoUpdate.Text = resources.GetString("txtCheckAutoUpdate.Text");
            this.txtCheckAutoUpdate.SizeChanged += new System.EventHandler(this.txtCheckAutoUpdate_SizeChanged);
            // 
            // panLeftSpaceCheckAutoUpdate
            // 
            this.panLeftSpaceCheckAutoUpdate.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeftSpaceCheckAutoUpdate.Location = new System.Drawing.Point(0, 32);
            this.panLeftSpaceCheckAutoUpdate.Name = "panLeftSpaceCheckAutoUpdate";
            this.panLeftSpaceCheckAutoUpdate.Size = new System.Drawing.Size(24, 56);
            this.panLeftSpaceCheckAutoUpdate.TabIndex = 1;
            // 
            // panLinkLabelCheckAutoUpdate
            // 
            this.panLinkLabelCheckAutoUpdate.Controls.Add(this.llCheckAutoUpdate);
            this.panLinkLabelCheckAutoUpdate.Dock = System.Windows.Forms.DockStyle.Top;
            this.panLinkLabelCheckAutoUpdate.Location = new System.Drawing.Point(0, 0);
            this.panLinkLabelCheckAutoUpdate.Name = "panLinkLabelCheckAutoUpdate";
            this.panLinkLabelCheckAutoUpdate.Size = new System.Drawing.Size(624, 32);
            this.panLinkLabelCheckAutoUpdate.TabIndex = 0;
            // 
            // llCheckAutoUpdate
            // 
            this.llCheckAutoUpdate.AutoSize = true;
            this.llCheckAutoUpdate.BackColor = System.Drawing.Color.Transparent;
            this.llCheckAutoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.llCheckAutoUpdate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.llCheckAutoUpdate.Location = new System.Drawing.Point(0, 8);
            this.llCheckAutoUpdate.Name = "llCheckAutoUpdate";
            this.llCheckAutoUpdate.Size = new System.Drawing.Size(198, 16);
            this.llCheckAutoUpdate.TabIndex = 1;
            this.llCheckAutoUpdate.TabStop = true;
            this.llCheckAutoUpdate.Text = "Auf automatische Updates prüfen";
            this.llCheckAutoUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llCheckAutoUpdate_LinkClicked);
            // 
            // panUpdateEinspielen
            // 
            this.panUpdateEinspielen.Controls.Add(this.txtUpdatePackageEinspielen);
            this.panUpdateEinspielen.Controls.Add(this.panSpaceLeftUpdateEinspielen);
            this.panUpdateEinspielen.Controls.Add(this.panLinkUpdateEinspielen);
            this.panUpdateEinspielen.Dock = System.Windows.Forms.DockStyle.Top;
            this.panUpdateEinspielen.Location = new System.Drawing.Point(16, 0);
            this.panUpdateEinspielen.Name = "panUpdateEinspielen";
            this.panUpdateEinspielen.Size = new System.Drawing.Size(624, 120);
            this.panUpdateEinspielen.TabIndex = 10;
            // 
            // txtUpdatePackageEinspielen
            // 
            this.txtUpdatePackageEinspielen.BackColor = System.Drawing.Color.Transparent;
            this.txtUpdatePackageEinspielen.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtUpdatePackageEinspielen.Lines = new string[] {
        "Hier können Sie ein Update-Paket einspielen.",
        "Dazu müssen zunächst alle User aus dem Programm aussteigen.",
        "Bei der nächsten Anmeldung eines Benutzers bei einem Mandanten wird das eingespi" +
            "elte Update auf die Datenbank appliziert.",
        "Dieser Vorgang kann einige Minuten in Anspruch nehmen.",
        "Sofern Sie ein Programm- und ein Fixdatenupdate erhalten haben, spielen Sie zuers" +
            "t immer das Programmupdate ein."};
            this.txtUpdatePackageEinspielen.Location = new System.Drawing.Point(24, 32);
            this.txtUpdatePackageEinspielen.Name = "txtUpdatePackageEinspielen";
            this.txtUpdatePackageEinspielen.Size = new System.Drawing.Size(600, 78);
            this.txtUpdatePackageEinspielen.TabIndex = 7;
            this.txtUpdatePackageEinspielen.Text = resources.GetString("txtUpdatePackageEinspielen.Text");
            this.txtUpdatePackageEinspielen.SizeChanged += new System.EventHandler(this.txtUpdatePackageEinspielen_SizeChanged);
            // 
            // panSpaceLeftUpdateEinspielen
            // 
            this.panSpaceLeftUpdateEinspielen.Dock = System.Windows.Forms.DockStyle.Left;
            this.panSpaceLeftUpdateEinspielen.Location = new System.Drawing.Point(0, 32);
            this.panSpaceLeftUpdateEinspielen.Name = "panSpaceLeftUpdateEinspielen";
            this.panSpaceLeftUpdateEinspielen.Size = new System.Drawing.Size(24, 88);
            this.panSpaceLeftUpdateEinspielen.TabIndex = 9;
            // 
            // panLinkUpdateEinspielen
            // 
            this.panLinkUpdateEinspielen.Controls.Add(this.lnkUpdate);
            this.panLinkUpdateEinspielen.Dock = System.Windows.Forms.DockStyle.Top;
            this.panLinkUpdateEinspielen.Location = new System.Drawing.Point(0, 0);
            this.panLinkUpdateEinspielen.Name = "panLinkUpdateEinspielen";
            this.panLinkUpdateEinspielen.Size = new System.Drawing.Size(624, 32);
            this.panLinkUpdateEinspielen.TabIndex = 8;
            // 
            // lnkUpdate
            // 
            this.lnkUpdate.AutoSize = true;
            this.lnkUpdate.BackColor = System.Drawing.Color.Transparent;
            this.lnkUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lnkUpdate.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkUpdate.Location = new System.Drawing.Point(0, 8);
            this.lnkUpdate.Name = "lnkUpdate";
            this.lnkUpdate.Size = new System.Drawing.Size(145, 16);
            this.lnkUpdate.TabIndex = 1;
            this.lnkUpdate.TabStop = true;
            this.lnkUpdate.Text = "Update-Paket einspielen";
            this.lnkUpdate.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkUpdate_LinkClicked);
            // 
            // panLeftSpace
            // 
            this.panLeftSpace.Dock = System.Windows.Forms.DockStyle.Left;
            this.panLeftSpace.Location = new System.Drawing.Point(0, 0);
            this.panLeftSpace.Name = "panLeftSpace";
            this.panLeftSpace.Size = new System.Drawing.Size(16, 364);
            this.panLeftSpace.TabIndex = 9;
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.lbAufgaben);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(0, 0);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(640, 40);
            this.panTop.TabIndex = 10;
            // 
            // lbAufgaben
            // 
            this.lbAufgaben.BackColor = System.Drawing.Color.Transparent;
            this.lbAufgaben.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbAufgaben.Location = new System.Drawing.Point(16, 16);
            this.lbAufgaben.Name = "lbAufgaben";
            this.lbAufgaben.Size = new System.Drawing.Size(85, 23);
            this.lbAufgaben.TabIndex = 2;
            this.lbAufgaben.Text = "Aufgaben";
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this._configConsole);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Size = new System.Drawing.Size(640, 404);
            this.tabAdvanced.TabIndex = 1;
            this.tabAdvanced.Text = "Erweitert";
            // 
            // FrmAdministrationClient
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(648, 430);
            this.Controls.Add(this.tabControl);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(568, 408);
            this.Name = "FrmAdministrationClient";
            this.Text = "Administration Client";
            this.Closing += new CancelEventHandler(this.FrmAdministrationClient_Closing);
            this.tabControl.ResumeLayout(false);
            this.tabSimple.ResumeLayout(false);
            this.panMain.ResumeLayout(false);
            this.panSessions.ResumeLayout(false);
            this.panLizenzEinspielen.ResumeLayout(false);
            this.panLinkLabelLizenzEinspielen.ResumeLayout(false);
            this.panLinkLabelLizenzEinspielen.PerformLayout();
            this.panCheckAutoUpdate.ResumeLayout(false);
            this.panLinkLabelCheckAutoUpdate.ResumeLayout(false);
            this.panLinkLabelCheckAutoUpdate.PerformLayout();
            this.panUpdateEinspielen.ResumeLayout(false);
            this.panLinkUpdateEinspielen.ResumeLayout(false);
            this.panLinkUpdateEinspielen.PerformLayout();
            this.panTop.ResumeLayout(false);
            this.tabAdvanced.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Hidden keeps the designer from serializing this read-only property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdministrationClient Client
        {
            get { return this._client; }
        }
       /// <summary>
       /// Runs once the window handle exists: builds the tree, restores saved view settings, then
       /// sets label texts. With AutoReset off the timer fires once per Start and Elapsed restarts
       /// it, so polls never overlap and are spaced 2000 ms plus the refresh time; the direct call
       /// fills the label without waiting for the first tick.
       /// </summary>
       void FrmAdministrationClient_HandleCreated(object sender, EventArgs e)
        {
            this.DoRealDefines();
            _configConsole.RestoreSavedViewSettings();

            this.SetLabelTexte();

            _tiRefreshSessions.AutoReset = false;
            _tiRefreshSessions.Interval = 2000;
            _tiRefreshSessions.Elapsed += this._tiRefreshSessions_Elapsed;
            _tiRefreshSessions.Start();

            this.RefreshSessions();
        }

        /// <summary>
        /// Called only on the UI thread; copies the text last stored by RefreshSessions.
        /// </summary>
        private void RefreshSessionsText()
        {
            this.txtSessions.Text = _sessionsText;
        }

        /// <summary>
        /// An empty session text clears the label; anything else gets the warning prefix. When
        /// called from the timer thread, Invoke blocks that thread until the label is updated. On
        /// failure the error is logged and the label keeps its previous text.
        /// </summary>
        private void RefreshSessions()
        {
            try
            {
                string text = this.Client.GetAllOtherSessionsText();
                if (text != string.Empty)
                {
                    text = "Achtung !!! Folgende Benutzer sind noch angemeldet: " + text;
                }

                _sessionsText = text;
                if (!InvokeRequired)
                {
                    this.RefreshSessionsText();
                }
                else
                {
                    this.Invoke(new MethodInvoker(RefreshSessionsText));
                }
            }
            catch (Exception ex)
            {
                CALNETEC.Common.DebugLog.WriteLine("Fehler beim Abrufen der Sessions:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Saves the view settings, then wraps the current ScreenSizeData and writes it under the
        /// same key SetClient reads, tagged with the session id. Write errors are only logged;
        /// closing is not cancelled.
        /// </summary>
        private void FrmAdministrationClient_Closing(object sender, CancelEventArgs e)
        {
            this._configConsole.DoSaveViewSettings();

            CALNETEC.Common.Serialization.SerializationInfoHolder holder = new CALNETEC.Common.Serialization.SerializationInfoHolder(this._configConsole.ScreenSizeHolder.ScreenSizeData);
            CALNETEC.Common.Exceptions.ExceptionListener errextern = new CALNETEC.Common.Exceptions.ExceptionListener("SetSerializedData");

            this.Client.CoreClientEnvironment.Infos.Settings.UserWorkstation.SetInfo(this.Client.CoreClientEnvironment.SessionId, "AdminClientScreenSizes", holder, errextern);

            if (errextern.HasCatchedExceptions)
            {
                CALNETEC.Common.DebugLog.WriteLine("Fehler beim Rausschreiben der Bildschirmeinstellungen: \r\n" + errextern);
            }
        }

        /// <summary>
        /// Forwards the click to the client, which carries out the package update.
        /// </summary>
        private void lnkUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           this.Client.ApplyAndInsertUpdatePackage();
        }

        /// <summary>
        /// Forwards the click to the client's license import.
        /// </summary>
        private void lnkLizenzEinspielen_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Client.DoImportLicenses();
        }

        /// <summary>
        /// Replaces the designer's multi-line label texts with single strings whose sentences are
        /// joined by spaces.
        /// </summary>
        private void SetLabelTexte()
        {
            this.txtUpdatePackageEinspielen.Text = "Hier können Sie ein Update-Paket einspielen. "
            + "Dazu müssen zunächst alle User aus dem Programm aussteigen. "
            + "Bei der nächsten Anmeldung eines Benutzers bei einem Mandanten wird das eingespielte Update auf die Datenbank appliziert. "
            + "Dieser Vorgang kann einige Minuten in Anspruch nehmen. "
            + "Sofern Sie ein Programm- und ein Fixdatenupdate erhalten haben, spielen Sie zuerst immer das Programmupdate ein. ";

            this.txtLizenzFileEinspielen.Text = "Hier können Sie eine neue oder geänderte Lizenz-Datei (*.lic) einspielen, die speziell für Sie von EDV 2000 erstellt wurde. Die Lizenz legt Anzahl, Typ und Namen der einzelnen Mandanten fest.";
        }

        /// <summary>
        /// Restarting only after the refresh finishes keeps one poll in flight at a time.
        /// </summary>
        private void _tiRefreshSessions_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.RefreshSessions();
            _tiRefreshSessions.Start();
        }
        /// <summary>
        /// Keeps the panel exactly one pixel taller than the label's bottom edge; for example a
        /// label at top 32 with height 78 has bottom 110, giving a panel height of 111. Comparing
        /// first avoids setting the height when nothing changed.
        /// </summary>
        private void txtUpdatePackageEinspielen_SizeChanged(object sender, EventArgs e)
        {
            if (panUpdateEinspielen.Height != txtUpdatePackageEinspielen.Bottom + 1)
            {
                panUpdateEinspielen.Height = txtUpdatePackageEinspielen.Bottom + 1;
            }
        }

        /// <summary>
        /// Written by RefreshSessions, possibly on the timer thread, and read by
        /// RefreshSessionsText on the UI thread.
        /// </summary>
        private string _sessionsText = string.Empty;

        /// <summary>
        /// Same sizing rule as the update panel: label bottom plus one pixel.
        /// </summary>
        private void txtCheckAutoUpdate_SizeChanged(object sender, EventArgs e)
        {
            if (panCheckAutoUpdate.Height != txtCheckAutoUpdate.Bottom + 1)
            {
                panCheckAutoUpdate.Height = txtCheckAutoUpdate.Bottom + 1;
            }
        }

        /// <summary>
        /// Uses a 15 px margin instead of one; with the label at top 32 and height 26, the panel
        /// becomes 32 + 26 + 15 = 73 px tall.
        /// </summary>
        private void txtLizenzFileEinspielen_SizeChanged(object sender, EventArgs e)
        {
            if (panLizenzEinspielen.Height != txtLizenzFileEinspielen.Bottom + 15)
            {
                panLizenzEinspielen.Height = txtLizenzFileEinspielen.Bottom +15;
            }
        }

        /// <summary>
        /// Forwards the click to the client's immediate update check.
        /// </summary>
        private void llCheckAutoUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.Client.CheckForUpdatesNow();
        }

        /// <summary>
        /// Calls the base handler first so Activated subscribers still run, then brings the form to
        /// the front.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            this.BringToFront();
        }
    }
}
