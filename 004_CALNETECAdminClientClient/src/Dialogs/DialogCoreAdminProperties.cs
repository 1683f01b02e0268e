/*
 * A modal settings dialog that edits three configuration objects in place: the core admin
 * configuration, the e-mail notification settings and the update auto-download settings. The
 * caller also passes two loose values, an IP auto-submit flag and a version URL, which live only
 * in controls and are read back through the two public properties. The constructor builds the
 * controls, keeps references to the objects and fills the controls in InitForm. Only btnOK_Click
 * writes control values back into those same objects, so Cancel leaves them as they were. If a
 * conversion throws part-way, the values assigned before it stay written and the dialog stays
 * open.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using CALNETEC.Common;
using CALNETEC.CAClient.Remoting;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Internet;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Dialog over the live configuration objects. Changes reach the caller through the shared
	/// references, not through copies.
	/// </summary>
	public class DialogCoreAdminProperties : FormWithCALNETECIcon
	{
		/// <summary>
		/// Owned by the caller and changed in place by btnOK_Click. InitForm dereferences it
		/// without a check, so null fails in the constructor.
		/// </summary>
		private CoreAdminDynamicConfiguration _coreAdminConfig;
		/// <summary>
		/// Also written by llTechInfosSettings_LinkClicked as soon as its sub-dialog returns OK,
		/// independent of this dialog's own OK or Cancel.
		/// </summary>
		private EMailNotificationSettings _emailSettings;
		private UpdateAutoDownloadSettings _updateAutoDownloadSettings;

		private GroupBox grpCoreAdminProperties;
		private TabControl tabCoreAdminProperties;
		private TabPage tabCoreAdmin;
		private Button btnOK;
		private Button btnCancel;
		private Label lblCAApplicationName;
		private TextBox txtCAApplicationName;
		private TextBox txtCAName;
		private Label lbCAlName;
		private TextBox txtCAServiceName;
		private TextBox txtCAServerHostName;
		private Label lblCAServerHostName;
		private Label lblCAServiceName;
		private TabPage tabGarbageCollector;
		private TabPage tabServices;
		private CheckBox chkCAWatchDogEnabled;
		private Label lblCAWatchDogInterval;
		private TextBox txtCAWatchDogInterval;
		private TextBox txtCADebugLevel;
		private Label lblCADebugLevel;
		private CheckBox chkWDAutoAnswer;
		private TextBox txtLoginInstanceName;
		private Label lblLoginService;
		private TextBox txtWDInstanceName;
		private Label lblWatchDogService;
		private Label lblHostTellerService;
		private TextBox txtHTInstanceName;
		private Label lblRemoteServiceInfoService;
		private TextBox txtRSIInstanceName;
		private GroupBox grpServiceProperties;
		private TabPage tabKeepAlive;
		private TabPage tabSubscriptionGC;
		private Label lbIntervalSGC;
		private TextBox txtIntervalSGC;
		private Label lbMaxAgeSGC;
		private TextBox txtMaxAgeSGC;
		private GroupBox gbSGC;
		private GroupBox gbKAM;
		private Label lbIntervalKA;
		private TextBox txtIntervalKA;
		private GroupBox gbSubGC;
		private Label lbIntervalSubGC;
		private TextBox txtIntervalSubGC;
		private CheckBox chkAutoBackup;
		private TabPage tabBenachrichtigung;
		private GroupBox grpBenachrichtigungen;
		private Label lblSMTPServer;
		private TextBox txtSMTPServer;
		private Label lblAbsender;
		private TextBox txtAbsender;
		private Label lblEmpfaenger;
		private TextBox txtEmpfaenger;
		private CheckBox chkNotify;
		private TabPage tabSonstiges;
		private Label lbAutoSubmitIP;
		private CheckBox chkAutoSubmitIP;
		private GroupBox grpGCCollector;
		private TextBox txtIntervalGCCollector;
		private TextBox txtSpeichergrenzeGCCollector;
		private CheckBox chkGCCollectorAktiv;
		private GroupBox grpIPUebermittlung;
		private Label lblGCCollectorAktiv;
		private Label lblGCIntervall;
		private Label lblGCSpeichergrenze;
		private TabPage tabAutoUpdate;
		private CheckBox chkDoAutoUpdate;
		private Label lblDoAutoUpdate;
		private Label lbAutoUpdateWindowTime;
		private GroupBox grpAutoUpdate;
		private TextBox txtAutoDownloadTime;
		private TextBox txtAutoUpdateWindowTime;
		private TextBox txtKundenNummer;
		private Label lblAutoDownloadTime;
		private Label lblKundenNummer;
		/// <summary>
		/// Shows the parse errors raised by the three Validating handlers next to their text boxes.
		/// </summary>
		private ErrorProvider errorProvider;
		private Label lblAutoAnswer;
		private Label lblAutoBackup;
		private Label lblWatchDogEnabled;
		private TextBox txtLimitMB;
		private Label lbLimitMB;
		private CheckBox chkUseWebProxy;
		private TextBox txtWebProxy;
		private ToolTip toolTip;
		private CheckBox chkSMTPAuthentication;
		private Label lbPassword;
		private TextBox txtPassword;
		private TextBox txtUserName;
		private Label lbUserName;
		private TabPage tabDiskSpace;
		private GroupBox groupBox1;
		private Label lbFreeSpaceLimitMB;
		private NumericUpDown nudFreeSpaceLimitMB;
		private Label lbFreeSpaceDriveLetters;
		private TextBox txtLaufwerke;
		private Label lbDriveLettersHinweis;
		private CheckBox chkAutoAbsender;
		private GroupBox grpAnmeldung;
		private Label lbNurmitWindowsSID;
		private CheckBox chkNurSIDAnmeldung;
		private GroupBox grpSQLPool;
		private Label lbConnectionPoolSize;
		private TextBox txtSQLConnPoolSize;
		private TabPage tabLockStateGC;
		private GroupBox grpLockStateGC;
		private TextBox txtLockStateGCIntervalMinutes;
		private TextBox txtLockStateGCPartitionSize;
		private TextBox txtLockStateGCPartitionWaitTimeMS;
		private Label lbLockStateGCEnable;
		private CheckBox chkLockStateGCEnabled;
		private Label lbLockStateGCPartitionWaitTime;
		private Label lbLockStateGCInterval;
		private Label lbLockStateGCPartitionSize;
		private TabPage tpLBal;
		private GroupBox grpLBalMandantIDs;
		private TextBox txtLBalMandantIDs;
		private TabPage tpWebService;
		private System.Windows.Forms.Timer timerCheckUrls;
		private System.ComponentModel.IContainer components;
		private CheckBox chkWebServiceEnabled;
		private TextBox txtCertPageUrl;
		private Label lbCertPageUrl;
		private CheckBox chkUseCertPage;
		private GroupBox grpSessionRespawn;
		private CheckBox chkUseRespawnFromLog;
		private GroupBox grpWebApps;
		private TextBox txtHostNamen;
		private Label lbHostNames;
		private GroupBox grpWebServices;
		private GroupBox grpSubsDebugLog;
		private CheckBox chkSubsDebugLogErrors;
		private CheckBox chkSubsDebugLogWarnings;
		private CheckBox chkSubsDebugLogPerf;
		private CheckBox chkSubsDebugLogInfos;
		private TabPage tpLeistung;
		private GroupBox grpAppEnabledProcessorCount;
		private TextBox txtAppEnabledProcessorCount;
		private Label label1;
		private GroupBox grpSubsiMan;
		private Label lbSubsiManMAxWorkerThreads;
		private TextBox txtSubsiManMAxWorkerThreads;
		private CALNETEC.Windows.Forms.AutoSizeLabel aslInfo;
		private NumericUpDown nudFreeSpaceLimitPercent;
		private Label lbFreeSpaceLimitPercent;
		private TextBox txtCurrentVersionUrl;
		private Label lbCurrentVersionUrl;
		private GroupBox grpSecManPerformance;
		private CheckBox chkSecManPerformanceLogs;
		private LinkLabel llTechInfosSettings;
		private TextBox txtSubsiManMaximalActivationJobAgeMinutes;
		private Label lbSubsiManMaximalActivationJobAgeMinutes;
		private TabControl tabSubsis;
		private TabPage tabSubsisStandard;
		private TabPage tabSubsisUDP;
		private TextBox txtSubsisUDPMaxPort;
		private TextBox txtSubsisUDPMinPort;
		private Label lbSubsisUDPMaxPort;
		private Label lbSubsisUDPMinPort;
		private CheckBox chkSubsisUseUDP;

		/// <summary>
		/// Order matters: InitializeComponent must create the controls before the two properties
		/// write into them, and the fields must be set before InitForm reads from them.
		/// </summary>
		public DialogCoreAdminProperties(CoreAdminDynamicConfiguration yCAdynamicConfig, EMailNotificationSettings yEMailSettings, UpdateAutoDownloadSettings yUpdateAutoDownloadSettings, bool yAutoSubmit, string yCurrentVersionUrl)
		{
			InitializeComponent();
			_coreAdminConfig = yCAdynamicConfig;
			_emailSettings = yEMailSettings;
			_updateAutoDownloadSettings = yUpdateAutoDownloadSettings;
			// This flag belongs to none of the three settings objects. It is kept only in
			// chkAutoSubmitIP until the caller reads it back.
			this.AutoSubmitIPAddress = yAutoSubmit;
			this.CurrentVersionUrl = yCurrentVersionUrl;
			InitForm();
		}

		/// <summary>
		/// The components container owns the error provider, tool tip and timer, so disposing it
		/// releases them with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		#region "Windows Form-Designer-generierter Code"

		/// <summary>
		/// Both NumericUpDowns allow 0 to 102400, and both SMTP credential boxes start disabled.
		/// btnOK and btnCancel carry DialogResult OK and Cancel and serve as AcceptButton and
		/// CancelButton.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.grpCoreAdminProperties = new System.Windows.Forms.GroupBox();
			this.lblWatchDogEnabled = new System.Windows.Forms.Label();
			this.lblAutoBackup = new System.Windows.Forms.Label();
			this.chkAutoBackup = new System.Windows.Forms.CheckBox();
			this.chkCAWatchDogEnabled = new System.Windows.Forms.CheckBox();
			this.lblCAWatchDogInterval = new System.Windows.Forms.Label();
			this.txtCAWatchDogInterval = new System.Windows.Forms.TextBox();
			this.txtCADebugLevel = new System.Windows.Forms.TextBox();
			this.lblCADebugLevel = new System.Windows.Forms.Label();
			this.lblCAApplicationName = new System.Windows.Forms.Label();
			this.txtCAApplicationName = new System.Windows.Forms.TextBox();
			this.txtCAName = new System.Windows.Forms.TextBox();
			this.lbCAlName = new System.Windows.Forms.Label();
			this.txtCAServiceName = new System.Windows.Forms.TextBox();
			this.txtCAServerHostName = new System.Windows.Forms.TextBox();
			this.lblCAServerHostName = new System.Windows.Forms.Label();
			this.lblCAServiceName = new System.Windows.Forms.Label();
			this.tabCoreAdminProperties = new System.Windows.Forms.TabControl();
			this.tabCoreAdmin = new System.Windows.Forms.TabPage();
			this.tabDiskSpace = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lbDriveLettersHinweis = new System.Windows.Forms.Label();
			this.txtLaufwerke = new System.Windows.Forms.TextBox();
			this.nudFreeSpaceLimitPercent = new System.Windows.Forms.NumericUpDown();
			this.lbFreeSpaceLimitPercent = new System.Windows.Forms.Label();
			this.nudFreeSpaceLimitMB = new System.Windows.Forms.NumericUpDown();
			this.lbFreeSpaceLimitMB = new System.Windows.Forms.Label();
			this.lbFreeSpaceDriveLetters = new System.Windows.Forms.Label();
			this.tabBenachrichtigung = new System.Windows.Forms.TabPage();
			this.grpBenachrichtigungen = new System.Windows.Forms.GroupBox();
			this.llTechInfosSettings = new System.Windows.Forms.LinkLabel();
			this.chkAutoAbsender = new System.Windows.Forms.CheckBox();
			this.lbPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.chkSMTPAuthentication = new System.Windows.Forms.CheckBox();
			this.chkNotify = new System.Windows.Forms.CheckBox();
			this.lblEmpfaenger = new System.Windows.Forms.Label();
			this.txtEmpfaenger = new System.Windows.Forms.TextBox();
			this.lblSMTPServer = new System.Windows.Forms.Label();
			this.txtSMTPServer = new System.Windows.Forms.TextBox();
			this.lblAbsender = new System.Windows.Forms.Label();
			this.txtAbsender = new System.Windows.Forms.TextBox();
			this.txtUserName = new System.Windows.Forms.TextBox();
			this.lbUserName = new System.Windows.Forms.Label();
			this.tabServices = new System.Windows.Forms.TabPage();
			this.grpServiceProperties = new System.Windows.Forms.GroupBox();
			this.lblAutoAnswer = new System.Windows.Forms.Label();
			this.chkWDAutoAnswer = new System.Windows.Forms.CheckBox();
			this.txtLoginInstanceName = new System.Windows.Forms.TextBox();
			this.lblLoginService = new System.Windows.Forms.Label();
			this.txtWDInstanceName = new System.Windows.Forms.TextBox();
			this.lblWatchDogService = new System.Windows.Forms.Label();
			this.lblHostTellerService = new System.Windows.Forms.Label();
			this.txtHTInstanceName = new System.Windows.Forms.TextBox();
			this.lblRemoteServiceInfoService = new System.Windows.Forms.Label();
			this.txtRSIInstanceName = new System.Windows.Forms.TextBox();
			this.tabSubscriptionGC = new System.Windows.Forms.TabPage();
			this.tabSubsis = new System.Windows.Forms.TabControl();
			this.tabSubsisStandard = new System.Windows.Forms.TabPage();
			this.gbSubGC = new System.Windows.Forms.GroupBox();
			this.lbIntervalSubGC = new System.Windows.Forms.Label();
			this.txtIntervalSubGC = new System.Windows.Forms.TextBox();
			this.grpSubsiMan = new System.Windows.Forms.GroupBox();
			this.txtSubsiManMaximalActivationJobAgeMinutes = new System.Windows.Forms.TextBox();
			this.lbSubsiManMaximalActivationJobAgeMinutes = new System.Windows.Forms.Label();
			this.aslInfo = new CALNETEC.Windows.Forms.AutoSizeLabel();
			this.lbSubsiManMAxWorkerThreads = new System.Windows.Forms.Label();
			this.txtSubsiManMAxWorkerThreads = new System.Windows.Forms.TextBox();
			this.grpSubsDebugLog = new System.Windows.Forms.GroupBox();
			this.chkSubsDebugLogErrors = new System.Windows.Forms.CheckBox();
			this.chkSubsDebugLogWarnings = new System.Windows.Forms.CheckBox();
			this.chkSubsDebugLogPerf = new System.Windows.Forms.CheckBox();
			this.chkSubsDebugLogInfos = new System.Windows.Forms.CheckBox();
			this.tabSubsisUDP = new System.Windows.Forms.TabPage();
			this.txtSubsisUDPMaxPort = new System.Windows.Forms.TextBox();
			this.txtSubsisUDPMinPort = new System.Windows.Forms.TextBox();
			this.lbSubsisUDPMaxPort = new System.Windows.Forms.Label();
			this.lbSubsisUDPMinPort = new System.Windows.Forms.Label();
			this.chkSubsisUseUDP = new System.Windows.Forms.CheckBox();
			this.tabAutoUpdate = new System.Windows.Forms.TabPage();
			this.grpAutoUpdate = new System.Windows.Forms.GroupBox();
			this.txtWebProxy = new System.Windows.Forms.TextBox();
			this.chkUseWebProxy = new System.Windows.Forms.CheckBox();
			this.txtLimitMB = new System.Windows.Forms.TextBox();
			this.lbLimitMB = new System.Windows.Forms.Label();
			this.txtAutoDownloadTime = new System.Windows.Forms.TextBox();
			this.chkDoAutoUpdate = new System.Windows.Forms.CheckBox();
			this.txtAutoUpdateWindowTime = new System.Windows.Forms.TextBox();
			this.txtCurrentVersionUrl = new System.Windows.Forms.TextBox();
			this.txtKundenNummer = new System.Windows.Forms.TextBox();
			this.lblDoAutoUpdate = new System.Windows.Forms.Label();
			this.lblAutoDownloadTime = new System.Windows.Forms.Label();
			this.lbCurrentVersionUrl = new System.Windows.Forms.Label();
			this.lbAutoUpdateWindowTime = new System.Windows.Forms.Label();
			this.lblKundenNummer = new System.Windows.Forms.Label();
			this.tabSonstiges = new System.Windows.Forms.TabPage();
			this.grpIPUebermittlung = new System.Windows.Forms.GroupBox();
			this.lbAutoSubmitIP = new System.Windows.Forms.Label();
			this.chkAutoSubmitIP = new System.Windows.Forms.CheckBox();
			this.grpGCCollector = new System.Windows.Forms.GroupBox();
			this.lblGCIntervall = new System.Windows.Forms.Label();
			this.txtIntervalGCCollector = new System.Windows.Forms.TextBox();
			this.lblGCSpeichergrenze = new System.Windows.Forms.Label();
			this.txtSpeichergrenzeGCCollector = new System.Windows.Forms.TextBox();
			this.lblGCCollectorAktiv = new System.Windows.Forms.Label();
			this.chkGCCollectorAktiv = new System.Windows.Forms.CheckBox();
			this.grpAnmeldung = new System.Windows.Forms.GroupBox();
			this.lbNurmitWindowsSID = new System.Windows.Forms.Label();
			this.chkNurSIDAnmeldung = new System.Windows.Forms.CheckBox();
			this.tabKeepAlive = new System.Windows.Forms.TabPage();
			this.gbKAM = new System.Windows.Forms.GroupBox();
			this.lbIntervalKA = new System.Windows.Forms.Label();
			this.txtIntervalKA = new System.Windows.Forms.TextBox();
			this.tabGarbageCollector = new System.Windows.Forms.TabPage();
			this.grpSessionRespawn = new System.Windows.Forms.GroupBox();
			this.chkUseRespawnFromLog = new System.Windows.Forms.CheckBox();
			this.gbSGC = new System.Windows.Forms.GroupBox();
			this.lbIntervalSGC = new System.Windows.Forms.Label();
			this.txtIntervalSGC = new System.Windows.Forms.TextBox();
			this.lbMaxAgeSGC = new System.Windows.Forms.Label();
			this.txtMaxAgeSGC = new System.Windows.Forms.TextBox();
			this.tabLockStateGC = new System.Windows.Forms.TabPage();
			this.grpLockStateGC = new System.Windows.Forms.GroupBox();
			this.chkLockStateGCEnabled = new System.Windows.Forms.CheckBox();
			this.lbLockStateGCPartitionWaitTime = new System.Windows.Forms.Label();
			this.txtLockStateGCPartitionWaitTimeMS = new System.Windows.Forms.TextBox();
			this.lbLockStateGCInterval = new System.Windows.Forms.Label();
			this.txtLockStateGCIntervalMinutes = new System.Windows.Forms.TextBox();
			this.lbLockStateGCPartitionSize = new System.Windows.Forms.Label();
			this.txtLockStateGCPartitionSize = new System.Windows.Forms.TextBox();
			this.lbLockStateGCEnable = new System.Windows.Forms.Label();
			this.tpLBal = new System.Windows.Forms.TabPage();
			this.grpLBalMandantIDs = new System.Windows.Forms.GroupBox();
			this.txtLBalMandantIDs = new System.Windows.Forms.TextBox();
			this.tpWebService = new System.Windows.Forms.TabPage();
			this.grpWebApps = new System.Windows.Forms.GroupBox();
			this.txtHostNamen = new System.Windows.Forms.TextBox();
			this.lbHostNames = new System.Windows.Forms.Label();
			this.grpWebServices = new System.Windows.Forms.GroupBox();
			this.chkWebServiceEnabled = new System.Windows.Forms.CheckBox();
			this.txtCertPageUrl = new System.Windows.Forms.TextBox();
			this.chkUseCertPage = new System.Windows.Forms.CheckBox();
			this.lbCertPageUrl = new System.Windows.Forms.Label();
			this.tpLeistung = new System.Windows.Forms.TabPage();
			this.grpSecManPerformance = new System.Windows.Forms.GroupBox();
			this.chkSecManPerformanceLogs = new System.Windows.Forms.CheckBox();
			this.grpAppEnabledProcessorCount = new System.Windows.Forms.GroupBox();
			this.txtAppEnabledProcessorCount = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.grpSQLPool = new System.Windows.Forms.GroupBox();
			this.txtSQLConnPoolSize = new System.Windows.Forms.TextBox();
			this.lbConnectionPoolSize = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.timerCheckUrls = new System.Windows.Forms.Timer(this.components);
			this.grpCoreAdminProperties.SuspendLayout();
			this.tabCoreAdminProperties.SuspendLayout();
			this.tabCoreAdmin.SuspendLayout();
			this.tabDiskSpace.SuspendLayout();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudFreeSpaceLimitPercent)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFreeSpaceLimitMB)).BeginInit();
			this.tabBenachrichtigung.SuspendLayout();
			this.grpBenachrichtigungen.SuspendLayout();
			this.tabServices.SuspendLayout();
			this.grpServiceProperties.SuspendLayout();
			this.tabSubscriptionGC.SuspendLayout();
			this.tabSubsis.SuspendLayout();
			this.tabSubsisStandard.SuspendLayout();
			this.gbSubGC.SuspendLayout();
			this.grpSubsiMan.SuspendLayout();
			this.grpSubsDebugLog.SuspendLayout();
			this.tabSubsisUDP.SuspendLayout();
			this.tabAutoUpdate.SuspendLayout();
			this.grpAutoUpdate.SuspendLayout();
			this.tabSonstiges.SuspendLayout();
			this.grpIPUebermittlung.SuspendLayout();
			this.grpGCCollector.SuspendLayout();
			this.grpAnmeldung.SuspendLayout();
			this.tabKeepAlive.SuspendLayout();
			this.gbKAM.SuspendLayout();
			this.tabGarbageCollector.SuspendLayout();
			this.grpSessionRespawn.SuspendLayout();
			this.gbSGC.SuspendLayout();
			this.tabLockStateGC.SuspendLayout();
			this.grpLockStateGC.SuspendLayout();
			this.tpLBal.SuspendLayout();
			this.grpLBalMandantIDs.SuspendLayout();
			this.tpWebService.SuspendLayout();
			this.grpWebApps.SuspendLayout();
			this.grpWebServices.SuspendLayout();
			this.tpLeistung.SuspendLayout();
			this.grpSecManPerformance.SuspendLayout();
			this.grpAppEnabledProcessorCount.SuspendLayout();
			this.grpSQLPool.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			this.grpCoreAdminProperties.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.grpCoreAdminProperties.Controls.Add(this.lblWatchDogEnabled);
			this.grpCoreAdminProperties.Controls.Add(this.lblAutoBackup);
			this.grpCoreAdminProperties.Controls.Add(this.chkAutoBackup);
			this.grpCoreAdminProperties.Controls.Add(this.chkCAWatchDogEnabled);
			this.grpCoreAdminProperties.Controls.Add(this.lblCAWatchDogInterval);
			this.grpCoreAdminProperties.Controls.Add(this.txtCAWatchDogInterval);
			this.grpCoreAdminProperties.Controls.Add(this.txtCADebugLevel);
			this.grpCoreAdminProperties.Controls.Add(this.lblCADebugLevel);
			this.grpCoreAdminProperties.Controls.Add(this.lblCAApplicationName);
			this.grpCoreAdminProperties.Controls.Add(this.txtCAApplicationName);
			this.grpCoreAdminProperties.Controls.Add(this.txtCAName);
			this.grpCoreAdminProperties.Controls.Add(this.lbCAlName);
			this.grpCoreAdminProperties.Controls.Add(this.txtCAServiceName);
			this.grpCoreAdminProperties.Controls.Add(this.txtCAServerHostName);
			this.grpCoreAdminProperties.Controls.Add(this.lblCAServerHostName);
			this.grpCoreAdminProperties.Controls.Add(this.lblCAServiceName);
			this.grpCoreAdminProperties.Location = new System.Drawing.Point(8, 4);
			this.grpCoreAdminProperties.Name = "grpCoreAdminProperties";
			this.grpCoreAdminProperties.Size = new System.Drawing.Size(483, 228);
			this.grpCoreAdminProperties.TabIndex = 0;
			this.grpCoreAdminProperties.TabStop = false;
			this.grpCoreAdminProperties.Text = "Core Admin Eigenschaften:";
			this.lblWatchDogEnabled.Location = new System.Drawing.Point(8, 166);
			this.lblWatchDogEnabled.Name = "lblWatchDogEnabled";
			this.lblWatchDogEnabled.Size = new System.Drawing.Size(108, 20);
			this.lblWatchDogEnabled.TabIndex = 171;
			this.lblWatchDogEnabled.Text = "WatchDogEnabled:";
			this.lblWatchDogEnabled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblAutoBackup.Location = new System.Drawing.Point(8, 190);
			this.lblAutoBackup.Name = "lblAutoBackup";
			this.lblAutoBackup.Size = new System.Drawing.Size(76, 20);
			this.lblAutoBackup.TabIndex = 170;
			this.lblAutoBackup.Text = "Auto-Backup:";
			this.lblAutoBackup.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.chkAutoBackup.Location = new System.Drawing.Point(160, 192);
			this.chkAutoBackup.Name = "chkAutoBackup";
			this.chkAutoBackup.Size = new System.Drawing.Size(76, 16);
			this.chkAutoBackup.TabIndex = 154;
			this.chkCAWatchDogEnabled.Location = new System.Drawing.Point(160, 168);
			this.chkCAWatchDogEnabled.Name = "chkCAWatchDogEnabled";
			this.chkCAWatchDogEnabled.Size = new System.Drawing.Size(64, 16);
			this.chkCAWatchDogEnabled.TabIndex = 7;
			this.lblCAWatchDogInterval.Location = new System.Drawing.Point(8, 140);
			this.lblCAWatchDogInterval.Name = "lblCAWatchDogInterval";
			this.lblCAWatchDogInterval.Size = new System.Drawing.Size(97, 20);
			this.lblCAWatchDogInterval.TabIndex = 153;
			this.lblCAWatchDogInterval.Text = "WatchDogInterval:";
			this.lblCAWatchDogInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtCAWatchDogInterval.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCAWatchDogInterval.Location = new System.Drawing.Point(160, 140);
			this.txtCAWatchDogInterval.Name = "txtCAWatchDogInterval";
			this.txtCAWatchDogInterval.Size = new System.Drawing.Size(303, 21);
			this.txtCAWatchDogInterval.TabIndex = 6;
			this.txtCADebugLevel.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCADebugLevel.Location = new System.Drawing.Point(160, 116);
			this.txtCADebugLevel.Name = "txtCADebugLevel";
			this.txtCADebugLevel.Size = new System.Drawing.Size(303, 21);
			this.txtCADebugLevel.TabIndex = 5;
			this.lblCADebugLevel.Location = new System.Drawing.Point(8, 116);
			this.lblCADebugLevel.Name = "lblCADebugLevel";
			this.lblCADebugLevel.Size = new System.Drawing.Size(68, 20);
			this.lblCADebugLevel.TabIndex = 151;
			this.lblCADebugLevel.Text = "DebugLevel:";
			this.lblCADebugLevel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCAApplicationName.Location = new System.Drawing.Point(8, 44);
			this.lblCAApplicationName.Name = "lblCAApplicationName";
			this.lblCAApplicationName.Size = new System.Drawing.Size(93, 20);
			this.lblCAApplicationName.TabIndex = 115;
			this.lblCAApplicationName.Text = "ApplicationName:";
			this.lblCAApplicationName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtCAApplicationName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCAApplicationName.Location = new System.Drawing.Point(160, 44);
			this.txtCAApplicationName.Name = "txtCAApplicationName";
			this.txtCAApplicationName.Size = new System.Drawing.Size(303, 21);
			this.txtCAApplicationName.TabIndex = 2;
			this.txtCAName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCAName.Location = new System.Drawing.Point(160, 20);
			this.txtCAName.Name = "txtCAName";
			this.txtCAName.Size = new System.Drawing.Size(303, 21);
			this.txtCAName.TabIndex = 1;
			this.lbCAlName.Location = new System.Drawing.Point(8, 20);
			this.lbCAlName.Name = "lbCAlName";
			this.lbCAlName.Size = new System.Drawing.Size(38, 20);
			this.lbCAlName.TabIndex = 118;
			this.lbCAlName.Text = "Name:";
			this.lbCAlName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtCAServiceName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCAServiceName.Location = new System.Drawing.Point(160, 92);
			this.txtCAServiceName.Name = "txtCAServiceName";
			this.txtCAServiceName.Size = new System.Drawing.Size(303, 21);
			this.txtCAServiceName.TabIndex = 4;
			this.txtCAServerHostName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCAServerHostName.Location = new System.Drawing.Point(160, 68);
			this.txtCAServerHostName.Name = "txtCAServerHostName";
			this.txtCAServerHostName.Size = new System.Drawing.Size(303, 21);
			this.txtCAServerHostName.TabIndex = 3;
			this.lblCAServerHostName.Location = new System.Drawing.Point(8, 68);
			this.lblCAServerHostName.Name = "lblCAServerHostName";
			this.lblCAServerHostName.Size = new System.Drawing.Size(94, 20);
			this.lblCAServerHostName.TabIndex = 117;
			this.lblCAServerHostName.Text = "ServerHostName:";
			this.lblCAServerHostName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblCAServiceName.Location = new System.Drawing.Point(8, 92);
			this.lblCAServiceName.Name = "lblCAServiceName";
			this.lblCAServiceName.Size = new System.Drawing.Size(75, 20);
			this.lblCAServiceName.TabIndex = 116;
			this.lblCAServiceName.Text = "ServiceName:";
			this.lblCAServiceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tabCoreAdminProperties.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.tabCoreAdminProperties.Controls.Add(this.tabCoreAdmin);
			this.tabCoreAdminProperties.Controls.Add(this.tabDiskSpace);
			this.tabCoreAdminProperties.Controls.Add(this.tabBenachrichtigung);
			this.tabCoreAdminProperties.Controls.Add(this.tabServices);
			this.tabCoreAdminProperties.Controls.Add(this.tabSubscriptionGC);
			this.tabCoreAdminProperties.Controls.Add(this.tabAutoUpdate);
			this.tabCoreAdminProperties.Controls.Add(this.tabSonstiges);
			this.tabCoreAdminProperties.Controls.Add(this.tabKeepAlive);
			this.tabCoreAdminProperties.Controls.Add(this.tabGarbageCollector);
			this.tabCoreAdminProperties.Controls.Add(this.tabLockStateGC);
			this.tabCoreAdminProperties.Controls.Add(this.tpLBal);
			this.tabCoreAdminProperties.Controls.Add(this.tpWebService);
			this.tabCoreAdminProperties.Controls.Add(this.tpLeistung);
			this.tabCoreAdminProperties.Location = new System.Drawing.Point(8, 8);
			this.tabCoreAdminProperties.Multiline = true;
			this.tabCoreAdminProperties.Name = "tabCoreAdminProperties";
			this.tabCoreAdminProperties.SelectedIndex = 0;
			this.tabCoreAdminProperties.Size = new System.Drawing.Size(541, 336);
			this.tabCoreAdminProperties.TabIndex = 1;
			this.tabCoreAdmin.Controls.Add(this.grpCoreAdminProperties);
			this.tabCoreAdmin.Location = new System.Drawing.Point(4, 40);
			this.tabCoreAdmin.Name = "tabCoreAdmin";
			this.tabCoreAdmin.Size = new System.Drawing.Size(533, 292);
			this.tabCoreAdmin.TabIndex = 0;
			this.tabCoreAdmin.Text = "Core Admin";
			this.tabCoreAdmin.UseVisualStyleBackColor = true;
			this.tabDiskSpace.Controls.Add(this.groupBox1);
			this.tabDiskSpace.Location = new System.Drawing.Point(4, 40);
			this.tabDiskSpace.Name = "tabDiskSpace";
			this.tabDiskSpace.Size = new System.Drawing.Size(533, 292);
			this.tabDiskSpace.TabIndex = 9;
			this.tabDiskSpace.Text = "Speicherplatz";
			this.tabDiskSpace.UseVisualStyleBackColor = true;
			this.groupBox1.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.lbDriveLettersHinweis);
			this.groupBox1.Controls.Add(this.txtLaufwerke);
			this.groupBox1.Controls.Add(this.nudFreeSpaceLimitPercent);
			this.groupBox1.Controls.Add(this.lbFreeSpaceLimitPercent);
			this.groupBox1.Controls.Add(this.nudFreeSpaceLimitMB);
			this.groupBox1.Controls.Add(this.lbFreeSpaceLimitMB);
			this.groupBox1.Controls.Add(this.lbFreeSpaceDriveLetters);
			this.groupBox1.Location = new System.Drawing.Point(8, 9);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(491, 164);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Speicherplatzwarnung";
			this.lbDriveLettersHinweis.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.lbDriveLettersHinweis.Location = new System.Drawing.Point(128, 112);
			this.lbDriveLettersHinweis.Name = "lbDriveLettersHinweis";
			this.lbDriveLettersHinweis.Size = new System.Drawing.Size(331, 32);
			this.lbDriveLettersHinweis.TabIndex = 174;
			this.lbDriveLettersHinweis.Text = "Hinweis: Wenn leer wird nur das Systemlaufwerk und (wenn abweichend) das Laufwerk der EDV 2000 Engine-Installation geprüft!";
			this.txtLaufwerke.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtLaufwerke.Location = new System.Drawing.Point(128, 80);
			this.txtLaufwerke.Name = "txtLaufwerke";
			this.txtLaufwerke.Size = new System.Drawing.Size(331, 21);
			this.txtLaufwerke.TabIndex = 173;
			this.toolTip.SetToolTip(this.txtLaufwerke, "Zu prüfende Festplattenlaufwerke mit Beistrich getrennt eingeben !");
			this.nudFreeSpaceLimitPercent.Location = new System.Drawing.Point(128, 51);
			this.nudFreeSpaceLimitPercent.Maximum = new decimal(new int[] {102400, 0, 0, 0});
			this.nudFreeSpaceLimitPercent.Name = "nudFreeSpaceLimitPercent";
			this.nudFreeSpaceLimitPercent.Size = new System.Drawing.Size(120, 21);
			this.nudFreeSpaceLimitPercent.TabIndex = 172;
			this.lbFreeSpaceLimitPercent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbFreeSpaceLimitPercent.Location = new System.Drawing.Point(16, 51);
			this.lbFreeSpaceLimitPercent.Name = "lbFreeSpaceLimitPercent";
			this.lbFreeSpaceLimitPercent.Size = new System.Drawing.Size(89, 20);
			this.lbFreeSpaceLimitPercent.TabIndex = 171;
			this.lbFreeSpaceLimitPercent.Text = "Limit in Prozent:";
			this.lbFreeSpaceLimitPercent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.nudFreeSpaceLimitMB.Location = new System.Drawing.Point(128, 24);
			this.nudFreeSpaceLimitMB.Maximum = new decimal(new int[] {102400, 0, 0, 0});
			this.nudFreeSpaceLimitMB.Name = "nudFreeSpaceLimitMB";
			this.nudFreeSpaceLimitMB.Size = new System.Drawing.Size(120, 21);
			this.nudFreeSpaceLimitMB.TabIndex = 172;
			this.lbFreeSpaceLimitMB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbFreeSpaceLimitMB.Location = new System.Drawing.Point(16, 24);
			this.lbFreeSpaceLimitMB.Name = "lbFreeSpaceLimitMB";
			this.lbFreeSpaceLimitMB.Size = new System.Drawing.Size(89, 20);
			this.lbFreeSpaceLimitMB.TabIndex = 171;
			this.lbFreeSpaceLimitMB.Text = "Limit in MB:";
			this.lbFreeSpaceLimitMB.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lbFreeSpaceDriveLetters.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbFreeSpaceDriveLetters.Location = new System.Drawing.Point(16, 80);
			this.lbFreeSpaceDriveLetters.Name = "lbFreeSpaceDriveLetters";
			this.lbFreeSpaceDriveLetters.Size = new System.Drawing.Size(89, 20);
			this.lbFreeSpaceDriveLetters.TabIndex = 171;
			this.lbFreeSpaceDriveLetters.Text = "Laufwerke:";
			this.lbFreeSpaceDriveLetters.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tabBenachrichtigung.Controls.Add(this.grpBenachrichtigungen);
			this.tabBenachrichtigung.Location = new System.Drawing.Point(4, 40);
			this.tabBenachrichtigung.Name = "tabBenachrichtigung";
			this.tabBenachrichtigung.Size = new System.Drawing.Size(533, 292);
			this.tabBenachrichtigung.TabIndex = 6;
			this.tabBenachrichtigung.Text = "Benachrichtigungen";
			this.tabBenachrichtigung.UseVisualStyleBackColor = true;
			this.grpBenachrichtigungen.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpBenachrichtigungen.Controls.Add(this.llTechInfosSettings);
			this.grpBenachrichtigungen.Controls.Add(this.chkAutoAbsender);
			this.grpBenachrichtigungen.Controls.Add(this.lbPassword);
			this.grpBenachrichtigungen.Controls.Add(this.txtPassword);
			this.grpBenachrichtigungen.Controls.Add(this.chkSMTPAuthentication);
			this.grpBenachrichtigungen.Controls.Add(this.chkNotify);
			this.grpBenachrichtigungen.Controls.Add(this.lblEmpfaenger);
			this.grpBenachrichtigungen.Controls.Add(this.txtEmpfaenger);
			this.grpBenachrichtigungen.Controls.Add(this.lblSMTPServer);
			this.grpBenachrichtigungen.Controls.Add(this.txtSMTPServer);
			this.grpBenachrichtigungen.Controls.Add(this.lblAbsender);
			this.grpBenachrichtigungen.Controls.Add(this.txtAbsender);
			this.grpBenachrichtigungen.Controls.Add(this.txtUserName);
			this.grpBenachrichtigungen.Controls.Add(this.lbUserName);
			this.grpBenachrichtigungen.Location = new System.Drawing.Point(8, 8);
			this.grpBenachrichtigungen.Name = "grpBenachrichtigungen";
			this.grpBenachrichtigungen.Size = new System.Drawing.Size(483, 260);
			this.grpBenachrichtigungen.TabIndex = 1;
			this.grpBenachrichtigungen.TabStop = false;
			this.grpBenachrichtigungen.Text = "Automatische Benachrichtigung:";
			this.llTechInfosSettings.AutoSize = true;
			this.llTechInfosSettings.Location = new System.Drawing.Point(8, 205);
			this.llTechInfosSettings.Name = "llTechInfosSettings";
			this.llTechInfosSettings.Size = new System.Drawing.Size(87, 13);
			this.llTechInfosSettings.TabIndex = 176;
			this.llTechInfosSettings.TabStop = true;
			this.llTechInfosSettings.Text = "Benachrichtigen:";
			this.llTechInfosSettings.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llTechInfosSettings_LinkClicked);
			this.chkAutoAbsender.Location = new System.Drawing.Point(160, 144);
			this.chkAutoAbsender.Name = "chkAutoAbsender";
			this.chkAutoAbsender.Size = new System.Drawing.Size(224, 24);
			this.chkAutoAbsender.TabIndex = 175;
			this.chkAutoAbsender.Text = "Absender automatisch eintragen";
			this.chkAutoAbsender.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			this.lbPassword.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbPassword.Location = new System.Drawing.Point(72, 88);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Size = new System.Drawing.Size(72, 20);
			this.lbPassword.TabIndex = 174;
			this.lbPassword.Text = "Password:";
			this.lbPassword.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtPassword.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtPassword.Enabled = false;
			this.txtPassword.Location = new System.Drawing.Point(160, 88);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(303, 21);
			this.txtPassword.TabIndex = 173;
			this.chkSMTPAuthentication.Location = new System.Drawing.Point(24, 48);
			this.chkSMTPAuthentication.Name = "chkSMTPAuthentication";
			this.chkSMTPAuthentication.Size = new System.Drawing.Size(152, 16);
			this.chkSMTPAuthentication.TabIndex = 172;
			this.chkSMTPAuthentication.Text = "SMTP-Authentifikation";
			this.chkSMTPAuthentication.CheckedChanged += new System.EventHandler(this.chkSMTPAuthentication_CheckedChanged);
			this.chkNotify.Location = new System.Drawing.Point(160, 200);
			this.chkNotify.Name = "chkNotify";
			this.chkNotify.Size = new System.Drawing.Size(104, 24);
			this.chkNotify.TabIndex = 170;
			this.lblEmpfaenger.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblEmpfaenger.Location = new System.Drawing.Point(8, 176);
			this.lblEmpfaenger.Name = "lblEmpfaenger";
			this.lblEmpfaenger.Size = new System.Drawing.Size(63, 20);
			this.lblEmpfaenger.TabIndex = 169;
			this.lblEmpfaenger.Text = "Empfänger:";
			this.lblEmpfaenger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtEmpfaenger.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtEmpfaenger.Location = new System.Drawing.Point(160, 176);
			this.txtEmpfaenger.Name = "txtEmpfaenger";
			this.txtEmpfaenger.Size = new System.Drawing.Size(303, 21);
			this.txtEmpfaenger.TabIndex = 168;
			this.lblSMTPServer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblSMTPServer.Location = new System.Drawing.Point(8, 20);
			this.lblSMTPServer.Name = "lblSMTPServer";
			this.lblSMTPServer.Size = new System.Drawing.Size(75, 20);
			this.lblSMTPServer.TabIndex = 167;
			this.lblSMTPServer.Text = "SMTP Server:";
			this.lblSMTPServer.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtSMTPServer.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtSMTPServer.Location = new System.Drawing.Point(160, 20);
			this.txtSMTPServer.Name = "txtSMTPServer";
			this.txtSMTPServer.Size = new System.Drawing.Size(303, 21);
			this.txtSMTPServer.TabIndex = 164;
			this.lblAbsender.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblAbsender.Location = new System.Drawing.Point(8, 120);
			this.lblAbsender.Name = "lblAbsender";
			this.lblAbsender.Size = new System.Drawing.Size(56, 20);
			this.lblAbsender.TabIndex = 166;
			this.lblAbsender.Text = "Absender:";
			this.lblAbsender.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtAbsender.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtAbsender.Location = new System.Drawing.Point(160, 120);
			this.txtAbsender.Name = "txtAbsender";
			this.txtAbsender.Size = new System.Drawing.Size(303, 21);
			this.txtAbsender.TabIndex = 165;
			this.txtUserName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtUserName.Enabled = false;
			this.txtUserName.Location = new System.Drawing.Point(160, 64);
			this.txtUserName.Name = "txtUserName";
			this.txtUserName.Size = new System.Drawing.Size(303, 21);
			this.txtUserName.TabIndex = 173;
			this.lbUserName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbUserName.Location = new System.Drawing.Point(72, 64);
			this.lbUserName.Name = "lbUserName";
			this.lbUserName.Size = new System.Drawing.Size(72, 20);
			this.lbUserName.TabIndex = 174;
			this.lbUserName.Text = "Username:";
			this.lbUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tabServices.Controls.Add(this.grpServiceProperties);
			this.tabServices.Location = new System.Drawing.Point(4, 40);
			this.tabServices.Name = "tabServices";
			this.tabServices.Size = new System.Drawing.Size(533, 292);
			this.tabServices.TabIndex = 3;
			this.tabServices.Text = "Services";
			this.tabServices.UseVisualStyleBackColor = true;
			this.grpServiceProperties.Controls.Add(this.lblAutoAnswer);
			this.grpServiceProperties.Controls.Add(this.chkWDAutoAnswer);
			this.grpServiceProperties.Controls.Add(this.txtLoginInstanceName);
			this.grpServiceProperties.Controls.Add(this.lblLoginService);
			this.grpServiceProperties.Controls.Add(this.txtWDInstanceName);
			this.grpServiceProperties.Controls.Add(this.lblWatchDogService);
			this.grpServiceProperties.Controls.Add(this.lblHostTellerService);
			this.grpServiceProperties.Controls.Add(this.txtHTInstanceName);
			this.grpServiceProperties.Controls.Add(this.lblRemoteServiceInfoService);
			this.grpServiceProperties.Controls.Add(this.txtRSIInstanceName);
			this.grpServiceProperties.Location = new System.Drawing.Point(8, 8);
			this.grpServiceProperties.Name = "grpServiceProperties";
			this.grpServiceProperties.Size = new System.Drawing.Size(424, 256);
			this.grpServiceProperties.TabIndex = 0;
			this.grpServiceProperties.TabStop = false;
			this.grpServiceProperties.Text = "Services Eigenschaften:";
			this.lblAutoAnswer.AutoSize = true;
			this.lblAutoAnswer.Location = new System.Drawing.Point(8, 96);
			this.lblAutoAnswer.Name = "lblAutoAnswer";
			this.lblAutoAnswer.Size = new System.Drawing.Size(70, 13);
			this.lblAutoAnswer.TabIndex = 169;
			this.lblAutoAnswer.Text = "AutoAnswer:";
			this.chkWDAutoAnswer.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkWDAutoAnswer.Location = new System.Drawing.Point(84, 96);
			this.chkWDAutoAnswer.Name = "chkWDAutoAnswer";
			this.chkWDAutoAnswer.Size = new System.Drawing.Size(92, 16);
			this.chkWDAutoAnswer.TabIndex = 22;
			this.txtLoginInstanceName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtLoginInstanceName.Location = new System.Drawing.Point(160, 20);
			this.txtLoginInstanceName.Name = "txtLoginInstanceName";
			this.txtLoginInstanceName.Size = new System.Drawing.Size(244, 21);
			this.txtLoginInstanceName.TabIndex = 20;
			this.lblLoginService.AutoSize = true;
			this.lblLoginService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblLoginService.Location = new System.Drawing.Point(8, 24);
			this.lblLoginService.Name = "lblLoginService";
			this.lblLoginService.Size = new System.Drawing.Size(147, 13);
			this.lblLoginService.TabIndex = 153;
			this.lblLoginService.Text = "Login Service InstanceName:";
			this.txtWDInstanceName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtWDInstanceName.Location = new System.Drawing.Point(160, 68);
			this.txtWDInstanceName.Name = "txtWDInstanceName";
			this.txtWDInstanceName.Size = new System.Drawing.Size(244, 21);
			this.txtWDInstanceName.TabIndex = 21;
			this.lblWatchDogService.AutoSize = true;
			this.lblWatchDogService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblWatchDogService.Location = new System.Drawing.Point(8, 72);
			this.lblWatchDogService.Name = "lblWatchDogService";
			this.lblWatchDogService.Size = new System.Drawing.Size(140, 13);
			this.lblWatchDogService.TabIndex = 159;
			this.lblWatchDogService.Text = "WD Service InstanceName:";
			this.lblHostTellerService.AutoSize = true;
			this.lblHostTellerService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblHostTellerService.Location = new System.Drawing.Point(8, 128);
			this.lblHostTellerService.Name = "lblHostTellerService";
			this.lblHostTellerService.Size = new System.Drawing.Size(136, 13);
			this.lblHostTellerService.TabIndex = 163;
			this.lblHostTellerService.Text = "HT Service InstanceName:";
			this.txtHTInstanceName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtHTInstanceName.Location = new System.Drawing.Point(160, 124);
			this.txtHTInstanceName.Name = "txtHTInstanceName";
			this.txtHTInstanceName.Size = new System.Drawing.Size(244, 21);
			this.txtHTInstanceName.TabIndex = 23;
			this.lblRemoteServiceInfoService.AutoSize = true;
			this.lblRemoteServiceInfoService.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblRemoteServiceInfoService.Location = new System.Drawing.Point(8, 164);
			this.lblRemoteServiceInfoService.Name = "lblRemoteServiceInfoService";
			this.lblRemoteServiceInfoService.Size = new System.Drawing.Size(139, 13);
			this.lblRemoteServiceInfoService.TabIndex = 154;
			this.lblRemoteServiceInfoService.Text = "RSI Service InstanceName:";
			this.txtRSIInstanceName.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtRSIInstanceName.Location = new System.Drawing.Point(160, 160);
			this.txtRSIInstanceName.Name = "txtRSIInstanceName";
			this.txtRSIInstanceName.Size = new System.Drawing.Size(244, 21);
			this.txtRSIInstanceName.TabIndex = 24;
			this.tabSubscriptionGC.Controls.Add(this.tabSubsis);
			this.tabSubscriptionGC.Location = new System.Drawing.Point(4, 40);
			this.tabSubscriptionGC.Margin = new System.Windows.Forms.Padding(0);
			this.tabSubscriptionGC.Name = "tabSubscriptionGC";
			this.tabSubscriptionGC.Size = new System.Drawing.Size(533, 292);
			this.tabSubscriptionGC.TabIndex = 5;
			this.tabSubscriptionGC.Text = "Subscriptions";
			this.tabSubscriptionGC.UseVisualStyleBackColor = true;
			this.tabSubsis.Controls.Add(this.tabSubsisStandard);
			this.tabSubsis.Controls.Add(this.tabSubsisUDP);
			this.tabSubsis.Dock = DockStyle.Fill;
			this.tabSubsis.Location = new System.Drawing.Point(0, 0);
			this.tabSubsis.Margin = new System.Windows.Forms.Padding(0);
			this.tabSubsis.Name = "tabSubsis";
			this.tabSubsis.SelectedIndex = 0;
			this.tabSubsis.Size = new System.Drawing.Size(533, 292);
			this.tabSubsis.TabIndex = 2;
			this.tabSubsisStandard.AutoScroll = true;
			this.tabSubsisStandard.Controls.Add(this.gbSubGC);
			this.tabSubsisStandard.Controls.Add(this.grpSubsiMan);
			this.tabSubsisStandard.Location = new System.Drawing.Point(4, 22);
			this.tabSubsisStandard.Name = "tabSubsisStandard";
			this.tabSubsisStandard.Padding = new Padding(8);
			this.tabSubsisStandard.Size = new System.Drawing.Size(525, 266);
			this.tabSubsisStandard.TabIndex = 0;
			this.tabSubsisStandard.Text = "Einstellungen";
			this.tabSubsisStandard.UseVisualStyleBackColor = true;
			this.gbSubGC.Controls.Add(this.lbIntervalSubGC);
			this.gbSubGC.Controls.Add(this.txtIntervalSubGC);
			this.gbSubGC.Dock = DockStyle.Top;
			this.gbSubGC.Location = new System.Drawing.Point(8, 189);
			this.gbSubGC.Name = "gbSubGC";
			this.gbSubGC.Size = new System.Drawing.Size(509, 54);
			this.gbSubGC.TabIndex = 0;
			this.gbSubGC.TabStop = false;
			this.gbSubGC.Text = "Subscription GC Eigenschaften";
			this.lbIntervalSubGC.AutoSize = true;
			this.lbIntervalSubGC.Location = new System.Drawing.Point(8, 24);
			this.lbIntervalSubGC.Name = "lbIntervalSubGC";
			this.lbIntervalSubGC.Size = new System.Drawing.Size(78, 13);
			this.lbIntervalSubGC.TabIndex = 0;
			this.lbIntervalSubGC.Text = "Intervall (sek):";
			this.txtIntervalSubGC.Location = new System.Drawing.Point(215, 21);
			this.txtIntervalSubGC.Name = "txtIntervalSubGC";
			this.txtIntervalSubGC.Size = new System.Drawing.Size(208, 21);
			this.txtIntervalSubGC.TabIndex = 1;
			this.grpSubsiMan.Controls.Add(this.txtSubsiManMaximalActivationJobAgeMinutes);
			this.grpSubsiMan.Controls.Add(this.lbSubsiManMaximalActivationJobAgeMinutes);
			this.grpSubsiMan.Controls.Add(this.aslInfo);
			this.grpSubsiMan.Controls.Add(this.lbSubsiManMAxWorkerThreads);
			this.grpSubsiMan.Controls.Add(this.txtSubsiManMAxWorkerThreads);
			this.grpSubsiMan.Controls.Add(this.grpSubsDebugLog);
			this.grpSubsiMan.Dock = DockStyle.Top;
			this.grpSubsiMan.Location = new System.Drawing.Point(8, 8);
			this.grpSubsiMan.Name = "grpSubsiMan";
			this.grpSubsiMan.Padding = new Padding(8);
			this.grpSubsiMan.Size = new System.Drawing.Size(509, 181);
			this.grpSubsiMan.TabIndex = 1;
			this.grpSubsiMan.TabStop = false;
			this.grpSubsiMan.Text = "Subscription Manager";
			this.txtSubsiManMaximalActivationJobAgeMinutes.Location = new System.Drawing.Point(215, 88);
			this.txtSubsiManMaximalActivationJobAgeMinutes.Name = "txtSubsiManMaximalActivationJobAgeMinutes";
			this.txtSubsiManMaximalActivationJobAgeMinutes.Size = new System.Drawing.Size(208, 21);
			this.txtSubsiManMaximalActivationJobAgeMinutes.TabIndex = 4;
			this.lbSubsiManMaximalActivationJobAgeMinutes.AutoSize = true;
			this.lbSubsiManMaximalActivationJobAgeMinutes.Location = new System.Drawing.Point(14, 91);
			this.lbSubsiManMaximalActivationJobAgeMinutes.Name = "lbSubsiManMaximalActivationJobAgeMinutes";
			this.lbSubsiManMaximalActivationJobAgeMinutes.Size = new System.Drawing.Size(190, 13);
			this.lbSubsiManMaximalActivationJobAgeMinutes.TabIndex = 3;
			this.lbSubsiManMaximalActivationJobAgeMinutes.Text = "Maximales Alter Aktivierungsjob [min]:";
			this.aslInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.aslInfo.Lines = new string[]{
				"Kann auch in global.config beim CoreAdminService eingetragen werden!",
				"In diesem Fall gelten Änderungen nur bis zum Neustart des Service!"
			};
			this.aslInfo.Location = new System.Drawing.Point(48, 47);
			this.aslInfo.Name = "aslInfo";
			this.aslInfo.Size = new System.Drawing.Size(358, 26);
			this.aslInfo.TabIndex = 2;
			this.aslInfo.Text = "Kann auch in global.config beim CoreAdminService eingetragen werden!\r\nIn diesem" + " Fall gelten Änderungen nur bis zum Neustart des Service!";
			this.aslInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lbSubsiManMAxWorkerThreads.AutoSize = true;
			this.lbSubsiManMAxWorkerThreads.Location = new System.Drawing.Point(8, 26);
			this.lbSubsiManMAxWorkerThreads.Name = "lbSubsiManMAxWorkerThreads";
			this.lbSubsiManMAxWorkerThreads.Size = new System.Drawing.Size(183, 13);
			this.lbSubsiManMAxWorkerThreads.TabIndex = 0;
			this.lbSubsiManMAxWorkerThreads.Text = "Maximale Worker-Threads (0=auto):";
			this.txtSubsiManMAxWorkerThreads.Location = new System.Drawing.Point(215, 23);
			this.txtSubsiManMAxWorkerThreads.Name = "txtSubsiManMAxWorkerThreads";
			this.txtSubsiManMAxWorkerThreads.Size = new System.Drawing.Size(208, 21);
			this.txtSubsiManMAxWorkerThreads.TabIndex = 1;
			this.grpSubsDebugLog.Controls.Add(this.chkSubsDebugLogErrors);
			this.grpSubsDebugLog.Controls.Add(this.chkSubsDebugLogWarnings);
			this.grpSubsDebugLog.Controls.Add(this.chkSubsDebugLogPerf);
			this.grpSubsDebugLog.Controls.Add(this.chkSubsDebugLogInfos);
			this.grpSubsDebugLog.Dock = DockStyle.Bottom;
			this.grpSubsDebugLog.Location = new System.Drawing.Point(8, 121);
			this.grpSubsDebugLog.Name = "grpSubsDebugLog";
			this.grpSubsDebugLog.Size = new System.Drawing.Size(493, 52);
			this.grpSubsDebugLog.TabIndex = 5;
			this.grpSubsDebugLog.TabStop = false;
			this.grpSubsDebugLog.Text = "DebugLog";
			this.chkSubsDebugLogErrors.AutoSize = true;
			this.chkSubsDebugLogErrors.Location = new System.Drawing.Point(236, 20);
			this.chkSubsDebugLogErrors.Name = "chkSubsDebugLogErrors";
			this.chkSubsDebugLogErrors.Size = new System.Drawing.Size(55, 17);
			this.chkSubsDebugLogErrors.TabIndex = 3;
			this.chkSubsDebugLogErrors.Text = "Errors";
			this.chkSubsDebugLogErrors.UseVisualStyleBackColor = true;
			this.chkSubsDebugLogWarnings.AutoSize = true;
			this.chkSubsDebugLogWarnings.Location = new System.Drawing.Point(159, 20);
			this.chkSubsDebugLogWarnings.Name = "chkSubsDebugLogWarnings";
			this.chkSubsDebugLogWarnings.Size = new System.Drawing.Size(71, 17);
			this.chkSubsDebugLogWarnings.TabIndex = 2;
			this.chkSubsDebugLogWarnings.Text = "Warnings";
			this.chkSubsDebugLogWarnings.UseVisualStyleBackColor = true;
			this.chkSubsDebugLogPerf.AutoSize = true;
			this.chkSubsDebugLogPerf.Location = new System.Drawing.Point(66, 20);
			this.chkSubsDebugLogPerf.Name = "chkSubsDebugLogPerf";
			this.chkSubsDebugLogPerf.Size = new System.Drawing.Size(87, 17);
			this.chkSubsDebugLogPerf.TabIndex = 1;
			this.chkSubsDebugLogPerf.Text = "Performance";
			this.chkSubsDebugLogPerf.UseVisualStyleBackColor = true;
			this.chkSubsDebugLogInfos.AutoSize = true;
			this.chkSubsDebugLogInfos.Location = new System.Drawing.Point(9, 20);
			this.chkSubsDebugLogInfos.Name = "chkSubsDebugLogInfos";
			this.chkSubsDebugLogInfos.Size = new System.Drawing.Size(51, 17);
			this.chkSubsDebugLogInfos.TabIndex = 0;
			this.chkSubsDebugLogInfos.Text = "Infos";
			this.chkSubsDebugLogInfos.UseVisualStyleBackColor = true;
			this.tabSubsisUDP.AutoScroll = true;
			this.tabSubsisUDP.Controls.Add(this.txtSubsisUDPMaxPort);
			this.tabSubsisUDP.Controls.Add(this.txtSubsisUDPMinPort);
			this.tabSubsisUDP.Controls.Add(this.lbSubsisUDPMaxPort);
			this.tabSubsisUDP.Controls.Add(this.lbSubsisUDPMinPort);
			this.tabSubsisUDP.Controls.Add(this.chkSubsisUseUDP);
			this.tabSubsisUDP.Location = new System.Drawing.Point(4, 22);
			this.tabSubsisUDP.Name = "tabSubsisUDP";
			this.tabSubsisUDP.Padding = new Padding(3);
			this.tabSubsisUDP.Size = new System.Drawing.Size(525, 266);
			this.tabSubsisUDP.TabIndex = 1;
			this.tabSubsisUDP.Text = "UDP";
			this.tabSubsisUDP.UseVisualStyleBackColor = true;
			this.txtSubsisUDPMaxPort.Location = new System.Drawing.Point(90, 56);
			this.txtSubsisUDPMaxPort.Name = "txtSubsisUDPMaxPort";
			this.txtSubsisUDPMaxPort.Size = new System.Drawing.Size(100, 21);
			this.txtSubsisUDPMaxPort.TabIndex = 3;
			this.txtSubsisUDPMinPort.Location = new System.Drawing.Point(90, 29);
			this.txtSubsisUDPMinPort.Name = "txtSubsisUDPMinPort";
			this.txtSubsisUDPMinPort.Size = new System.Drawing.Size(100, 21);
			this.txtSubsisUDPMinPort.TabIndex = 3;
			this.lbSubsisUDPMaxPort.AutoSize = true;
			this.lbSubsisUDPMaxPort.Location = new System.Drawing.Point(3, 59);
			this.lbSubsisUDPMaxPort.Name = "lbSubsisUDPMaxPort";
			this.lbSubsisUDPMaxPort.Size = new System.Drawing.Size(85, 13);
			this.lbSubsisUDPMaxPort.TabIndex = 2;
			this.lbSubsisUDPMaxPort.Text = "UDP Port (max):";
			this.lbSubsisUDPMinPort.AutoSize = true;
			this.lbSubsisUDPMinPort.Location = new System.Drawing.Point(3, 32);
			this.lbSubsisUDPMinPort.Name = "lbSubsisUDPMinPort";
			this.lbSubsisUDPMinPort.Size = new System.Drawing.Size(81, 13);
			this.lbSubsisUDPMinPort.TabIndex = 1;
			this.lbSubsisUDPMinPort.Text = "UDP Port (min):";
			this.chkSubsisUseUDP.AutoSize = true;
			this.chkSubsisUseUDP.Location = new System.Drawing.Point(6, 6);
			this.chkSubsisUseUDP.Name = "chkSubsisUseUDP";
			this.chkSubsisUseUDP.Size = new System.Drawing.Size(231, 17);
			this.chkSubsisUseUDP.TabIndex = 0;
			this.chkSubsisUseUDP.Text = "UDP-Datagramme zur Sendung verwenden";
			this.chkSubsisUseUDP.UseVisualStyleBackColor = true;
			this.tabAutoUpdate.Controls.Add(this.grpAutoUpdate);
			this.tabAutoUpdate.Location = new System.Drawing.Point(4, 40);
			this.tabAutoUpdate.Name = "tabAutoUpdate";
			this.tabAutoUpdate.Size = new System.Drawing.Size(533, 292);
			this.tabAutoUpdate.TabIndex = 8;
			this.tabAutoUpdate.Text = "Auto Update";
			this.tabAutoUpdate.UseVisualStyleBackColor = true;
			this.grpAutoUpdate.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpAutoUpdate.Controls.Add(this.txtWebProxy);
			this.grpAutoUpdate.Controls.Add(this.chkUseWebProxy);
			this.grpAutoUpdate.Controls.Add(this.txtLimitMB);
			this.grpAutoUpdate.Controls.Add(this.lbLimitMB);
			this.grpAutoUpdate.Controls.Add(this.txtAutoDownloadTime);
			this.grpAutoUpdate.Controls.Add(this.chkDoAutoUpdate);
			this.grpAutoUpdate.Controls.Add(this.txtAutoUpdateWindowTime);
			this.grpAutoUpdate.Controls.Add(this.txtCurrentVersionUrl);
			this.grpAutoUpdate.Controls.Add(this.txtKundenNummer);
			this.grpAutoUpdate.Controls.Add(this.lblDoAutoUpdate);
			this.grpAutoUpdate.Controls.Add(this.lblAutoDownloadTime);
			this.grpAutoUpdate.Controls.Add(this.lbCurrentVersionUrl);
			this.grpAutoUpdate.Controls.Add(this.lbAutoUpdateWindowTime);
			this.grpAutoUpdate.Controls.Add(this.lblKundenNummer);
			this.grpAutoUpdate.Location = new System.Drawing.Point(8, 8);
			this.grpAutoUpdate.Name = "grpAutoUpdate";
			this.grpAutoUpdate.Size = new System.Drawing.Size(491, 239);
			this.grpAutoUpdate.TabIndex = 0;
			this.grpAutoUpdate.TabStop = false;
			this.grpAutoUpdate.Text = "Automatische Update Eigenschaften";
			this.txtWebProxy.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtWebProxy.Location = new System.Drawing.Point(160, 176);
			this.txtWebProxy.Name = "txtWebProxy";
			this.txtWebProxy.Size = new System.Drawing.Size(315, 21);
			this.txtWebProxy.TabIndex = 11;
			this.toolTip.SetToolTip(this.txtWebProxy, "z.B. http://proxy.address.com:8080 oder leer für Übersteuerung durch KEINEN Prox" + "y");
			this.chkUseWebProxy.AutoSize = true;
			this.chkUseWebProxy.Location = new System.Drawing.Point(12, 176);
			this.chkUseWebProxy.Name = "chkUseWebProxy";
			this.chkUseWebProxy.Size = new System.Drawing.Size(141, 17);
			this.chkUseWebProxy.TabIndex = 10;
			this.chkUseWebProxy.Text = "Web-Proxy verwenden:";
			this.toolTip.SetToolTip(this.chkUseWebProxy, "Wenn aktiviert, wird der Systemstandard durch den Proxy übersteuert.");
			this.txtLimitMB.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtLimitMB.Location = new System.Drawing.Point(312, 128);
			this.txtLimitMB.Name = "txtLimitMB";
			this.txtLimitMB.Size = new System.Drawing.Size(163, 21);
			this.txtLimitMB.TabIndex = 9;
			this.toolTip.SetToolTip(this.txtLimitMB, "Wenn diese Grenze auf dem Datenträger, wo das Server-Verzeichnis CALNETEC.NET lie" + "gt unterschritten wird, wird nicht versucht, ein Update downzuloaden.");
			this.txtLimitMB.Validating += new System.ComponentModel.CancelEventHandler(this.txtLimitMB_Validating);
			this.lbLimitMB.Location = new System.Drawing.Point(9, 128);
			this.lbLimitMB.Name = "lbLimitMB";
			this.lbLimitMB.Size = new System.Drawing.Size(283, 28);
			this.lbLimitMB.TabIndex = 8;
			this.lbLimitMB.Text = "Grenze in MB freier Festplattenplatz, unter der nicht downgeloadet wird";
			this.txtAutoDownloadTime.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtAutoDownloadTime.Location = new System.Drawing.Point(312, 44);
			this.txtAutoDownloadTime.Name = "txtAutoDownloadTime";
			this.txtAutoDownloadTime.Size = new System.Drawing.Size(163, 21);
			this.txtAutoDownloadTime.TabIndex = 3;
			this.toolTip.SetToolTip(this.txtAutoDownloadTime, "Uhrzeit in HH:MM, ab wann mit dem Prüfen auf automatische Updates begonnen wird");
			this.txtAutoDownloadTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtAutoDownloadTime_Validating);
			this.chkDoAutoUpdate.Location = new System.Drawing.Point(312, 20);
			this.chkDoAutoUpdate.Name = "chkDoAutoUpdate";
			this.chkDoAutoUpdate.Size = new System.Drawing.Size(96, 20);
			this.chkDoAutoUpdate.TabIndex = 1;
			this.toolTip.SetToolTip(this.chkDoAutoUpdate, "Ob überhaupt auf automatische Updates geprüft werden soll.");
			this.txtAutoUpdateWindowTime.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtAutoUpdateWindowTime.Location = new System.Drawing.Point(312, 71);
			this.txtAutoUpdateWindowTime.Name = "txtAutoUpdateWindowTime";
			this.txtAutoUpdateWindowTime.Size = new System.Drawing.Size(163, 21);
			this.txtAutoUpdateWindowTime.TabIndex = 5;
			this.toolTip.SetToolTip(this.txtAutoUpdateWindowTime, "Zeitraum in HH:MM nach dessen Ablauf vom angegebenen Beginn weg nicht mehr auf U" + "pdates geprüft wird (täglich)");
			this.txtAutoUpdateWindowTime.Validating += new System.ComponentModel.CancelEventHandler(this.txtAutoUpdateWindowTime_Validating);
			this.txtCurrentVersionUrl.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCurrentVersionUrl.Location = new System.Drawing.Point(160, 203);
			this.txtCurrentVersionUrl.Name = "txtCurrentVersionUrl";
			this.txtCurrentVersionUrl.Size = new System.Drawing.Size(315, 21);
			this.txtCurrentVersionUrl.TabIndex = 13;
			this.txtKundenNummer.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtKundenNummer.Location = new System.Drawing.Point(312, 98);
			this.txtKundenNummer.Name = "txtKundenNummer";
			this.txtKundenNummer.Size = new System.Drawing.Size(163, 21);
			this.txtKundenNummer.TabIndex = 7;
			this.toolTip.SetToolTip(this.txtKundenNummer, "Die CALNETEC-Kundennummer. (Steht auf Angebot, Rechnung, Auftragsbestätigung)");
			this.lblDoAutoUpdate.AutoSize = true;
			this.lblDoAutoUpdate.Location = new System.Drawing.Point(8, 24);
			this.lblDoAutoUpdate.Name = "lblDoAutoUpdate";
			this.lblDoAutoUpdate.Size = new System.Drawing.Size(177, 13);
			this.lblDoAutoUpdate.TabIndex = 0;
			this.lblDoAutoUpdate.Text = "Automatische Updates durchführen";
			this.lblAutoDownloadTime.AutoSize = true;
			this.lblAutoDownloadTime.Location = new System.Drawing.Point(9, 47);
			this.lblAutoDownloadTime.Name = "lblAutoDownloadTime";
			this.lblAutoDownloadTime.Size = new System.Drawing.Size(303, 13);
			this.lblAutoDownloadTime.TabIndex = 2;
			this.lblAutoDownloadTime.Text = "Wann soll mit dem automatischen Updaten begonnen werden ";
			this.lbCurrentVersionUrl.AutoSize = true;
			this.lbCurrentVersionUrl.Location = new System.Drawing.Point(9, 206);
			this.lbCurrentVersionUrl.Name = "lbCurrentVersionUrl";
			this.lbCurrentVersionUrl.Size = new System.Drawing.Size(139, 13);
			this.lbCurrentVersionUrl.TabIndex = 12;
			this.lbCurrentVersionUrl.Text = "URL zur CurrentVersion.xml";
			this.lbAutoUpdateWindowTime.AutoSize = true;
			this.lbAutoUpdateWindowTime.Location = new System.Drawing.Point(9, 74);
			this.lbAutoUpdateWindowTime.Name = "lbAutoUpdateWindowTime";
			this.lbAutoUpdateWindowTime.Size = new System.Drawing.Size(250, 13);
			this.lbAutoUpdateWindowTime.TabIndex = 4;
			this.lbAutoUpdateWindowTime.Text = "Zeitfenster der Automatischen Updates in Stunden";
			this.lblKundenNummer.AutoSize = true;
			this.lblKundenNummer.Location = new System.Drawing.Point(9, 101);
			this.lblKundenNummer.Name = "lblKundenNummer";
			this.lblKundenNummer.Size = new System.Drawing.Size(81, 13);
			this.lblKundenNummer.TabIndex = 6;
			this.lblKundenNummer.Text = "Kundennummer";
			this.tabSonstiges.Controls.Add(this.grpIPUebermittlung);
			this.tabSonstiges.Controls.Add(this.grpGCCollector);
			this.tabSonstiges.Controls.Add(this.grpAnmeldung);
			this.tabSonstiges.Location = new System.Drawing.Point(4, 40);
			this.tabSonstiges.Name = "tabSonstiges";
			this.tabSonstiges.Size = new System.Drawing.Size(533, 292);
			this.tabSonstiges.TabIndex = 7;
			this.tabSonstiges.Text = "Sonstiges";
			this.tabSonstiges.UseVisualStyleBackColor = true;
			this.grpIPUebermittlung.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpIPUebermittlung.Controls.Add(this.lbAutoSubmitIP);
			this.grpIPUebermittlung.Controls.Add(this.chkAutoSubmitIP);
			this.grpIPUebermittlung.Location = new System.Drawing.Point(8, 8);
			this.grpIPUebermittlung.Name = "grpIPUebermittlung";
			this.grpIPUebermittlung.Size = new System.Drawing.Size(483, 47);
			this.grpIPUebermittlung.TabIndex = 183;
			this.grpIPUebermittlung.TabStop = false;
			this.grpIPUebermittlung.Text = "IP - Übermittlung";
			this.lbAutoSubmitIP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbAutoSubmitIP.Location = new System.Drawing.Point(8, 20);
			this.lbAutoSubmitIP.Name = "lbAutoSubmitIP";
			this.lbAutoSubmitIP.Size = new System.Drawing.Size(192, 16);
			this.lbAutoSubmitIP.TabIndex = 175;
			this.lbAutoSubmitIP.Text = "Automatisch IP-Adresse übermitteln:";
			this.chkAutoSubmitIP.Location = new System.Drawing.Point(208, 16);
			this.chkAutoSubmitIP.Name = "chkAutoSubmitIP";
			this.chkAutoSubmitIP.Size = new System.Drawing.Size(16, 24);
			this.chkAutoSubmitIP.TabIndex = 174;
			this.grpGCCollector.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpGCCollector.Controls.Add(this.lblGCIntervall);
			this.grpGCCollector.Controls.Add(this.txtIntervalGCCollector);
			this.grpGCCollector.Controls.Add(this.lblGCSpeichergrenze);
			this.grpGCCollector.Controls.Add(this.txtSpeichergrenzeGCCollector);
			this.grpGCCollector.Controls.Add(this.lblGCCollectorAktiv);
			this.grpGCCollector.Controls.Add(this.chkGCCollectorAktiv);
			this.grpGCCollector.Location = new System.Drawing.Point(8, 59);
			this.grpGCCollector.Name = "grpGCCollector";
			this.grpGCCollector.Size = new System.Drawing.Size(483, 96);
			this.grpGCCollector.TabIndex = 182;
			this.grpGCCollector.TabStop = false;
			this.grpGCCollector.Text = "Garbage Collector Eigenschaften";
			this.lblGCIntervall.AutoSize = true;
			this.lblGCIntervall.Location = new System.Drawing.Point(12, 48);
			this.lblGCIntervall.Name = "lblGCIntervall";
			this.lblGCIntervall.Size = new System.Drawing.Size(78, 13);
			this.lblGCIntervall.TabIndex = 187;
			this.lblGCIntervall.Text = "Intervall (min):";
			this.txtIntervalGCCollector.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtIntervalGCCollector.Location = new System.Drawing.Point(208, 40);
			this.txtIntervalGCCollector.Name = "txtIntervalGCCollector";
			this.txtIntervalGCCollector.Size = new System.Drawing.Size(267, 21);
			this.txtIntervalGCCollector.TabIndex = 184;
			this.lblGCSpeichergrenze.AutoSize = true;
			this.lblGCSpeichergrenze.Location = new System.Drawing.Point(12, 72);
			this.lblGCSpeichergrenze.Name = "lblGCSpeichergrenze";
			this.lblGCSpeichergrenze.Size = new System.Drawing.Size(145, 13);
			this.lblGCSpeichergrenze.TabIndex = 186;
			this.lblGCSpeichergrenze.Text = "Speichergrenzwert (KBytes):";
			this.txtSpeichergrenzeGCCollector.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtSpeichergrenzeGCCollector.Location = new System.Drawing.Point(208, 64);
			this.txtSpeichergrenzeGCCollector.Name = "txtSpeichergrenzeGCCollector";
			this.txtSpeichergrenzeGCCollector.Size = new System.Drawing.Size(267, 21);
			this.txtSpeichergrenzeGCCollector.TabIndex = 185;
			this.lblGCCollectorAktiv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lblGCCollectorAktiv.Location = new System.Drawing.Point(12, 20);
			this.lblGCCollectorAktiv.Name = "lblGCCollectorAktiv";
			this.lblGCCollectorAktiv.Size = new System.Drawing.Size(180, 16);
			this.lblGCCollectorAktiv.TabIndex = 183;
			this.lblGCCollectorAktiv.Text = "GC-Collector aktiv:";
			this.chkGCCollectorAktiv.Location = new System.Drawing.Point(208, 16);
			this.chkGCCollectorAktiv.Name = "chkGCCollectorAktiv";
			this.chkGCCollectorAktiv.Size = new System.Drawing.Size(16, 24);
			this.chkGCCollectorAktiv.TabIndex = 182;
			this.grpAnmeldung.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpAnmeldung.Controls.Add(this.lbNurmitWindowsSID);
			this.grpAnmeldung.Controls.Add(this.chkNurSIDAnmeldung);
			this.grpAnmeldung.Location = new System.Drawing.Point(8, 161);
			this.grpAnmeldung.Name = "grpAnmeldung";
			this.grpAnmeldung.Size = new System.Drawing.Size(483, 56);
			this.grpAnmeldung.TabIndex = 183;
			this.grpAnmeldung.TabStop = false;
			this.grpAnmeldung.Text = "Anmeldung";
			this.lbNurmitWindowsSID.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, System.Convert.ToByte(0));
			this.lbNurmitWindowsSID.Location = new System.Drawing.Point(8, 20);
			this.lbNurmitWindowsSID.Name = "lbNurmitWindowsSID";
			this.lbNurmitWindowsSID.Size = new System.Drawing.Size(232, 16);
			this.lbNurmitWindowsSID.TabIndex = 175;
			this.lbNurmitWindowsSID.Text = "Wenn aktiviert, nur SID-Anmeldung  zulassen";
			this.chkNurSIDAnmeldung.Location = new System.Drawing.Point(248, 16);
			this.chkNurSIDAnmeldung.Name = "chkNurSIDAnmeldung";
			this.chkNurSIDAnmeldung.Size = new System.Drawing.Size(16, 24);
			this.chkNurSIDAnmeldung.TabIndex = 174;
			this.tabKeepAlive.Controls.Add(this.gbKAM);
			this.tabKeepAlive.Location = new System.Drawing.Point(4, 40);
			this.tabKeepAlive.Name = "tabKeepAlive";
			this.tabKeepAlive.Size = new System.Drawing.Size(533, 292);
			this.tabKeepAlive.TabIndex = 4;
			this.tabKeepAlive.Text = "Keep Alive";
			this.tabKeepAlive.UseVisualStyleBackColor = true;
			this.gbKAM.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.gbKAM.Controls.Add(this.lbIntervalKA);
			this.gbKAM.Controls.Add(this.txtIntervalKA);
			this.gbKAM.Location = new System.Drawing.Point(8, 8);
			this.gbKAM.Name = "gbKAM";
			this.gbKAM.Size = new System.Drawing.Size(491, 72);
			this.gbKAM.TabIndex = 1;
			this.gbKAM.TabStop = false;
			this.gbKAM.Text = "Keep Alive Manager";
			this.lbIntervalKA.AutoSize = true;
			this.lbIntervalKA.Location = new System.Drawing.Point(8, 24);
			this.lbIntervalKA.Name = "lbIntervalKA";
			this.lbIntervalKA.Size = new System.Drawing.Size(78, 13);
			this.lbIntervalKA.TabIndex = 141;
			this.lbIntervalKA.Text = "Intervall (sek):";
			this.txtIntervalKA.Location = new System.Drawing.Point(160, 20);
			this.txtIntervalKA.Name = "txtIntervalKA";
			this.txtIntervalKA.Size = new System.Drawing.Size(208, 21);
			this.txtIntervalKA.TabIndex = 18;
			this.tabGarbageCollector.Controls.Add(this.grpSessionRespawn);
			this.tabGarbageCollector.Controls.Add(this.gbSGC);
			this.tabGarbageCollector.Location = new System.Drawing.Point(4, 40);
			this.tabGarbageCollector.Name = "tabGarbageCollector";
			this.tabGarbageCollector.Padding = new Padding(3);
			this.tabGarbageCollector.Size = new System.Drawing.Size(533, 292);
			this.tabGarbageCollector.TabIndex = 2;
			this.tabGarbageCollector.Text = "Session GC";
			this.tabGarbageCollector.UseVisualStyleBackColor = true;
			this.grpSessionRespawn.AutoSize = true;
			this.grpSessionRespawn.Controls.Add(this.chkUseRespawnFromLog);
			this.grpSessionRespawn.Dock = DockStyle.Top;
			this.grpSessionRespawn.Location = new System.Drawing.Point(3, 75);
			this.grpSessionRespawn.Name = "grpSessionRespawn";
			this.grpSessionRespawn.Size = new System.Drawing.Size(527, 37);
			this.grpSessionRespawn.TabIndex = 1;
			this.grpSessionRespawn.TabStop = false;
			this.chkUseRespawnFromLog.AutoSize = true;
			this.chkUseRespawnFromLog.Dock = DockStyle.Top;
			this.chkUseRespawnFromLog.Location = new System.Drawing.Point(3, 17);
			this.chkUseRespawnFromLog.Name = "chkUseRespawnFromLog";
			this.chkUseRespawnFromLog.Size = new System.Drawing.Size(521, 17);
			this.chkUseRespawnFromLog.TabIndex = 0;
			this.chkUseRespawnFromLog.Text = "Beim Reaktivieren einer bereits abgebrochenen Session auch Log durchsuchen";
			this.chkUseRespawnFromLog.UseVisualStyleBackColor = true;
			this.gbSGC.Controls.Add(this.lbIntervalSGC);
			this.gbSGC.Controls.Add(this.txtIntervalSGC);
			this.gbSGC.Controls.Add(this.lbMaxAgeSGC);
			this.gbSGC.Controls.Add(this.txtMaxAgeSGC);
			this.gbSGC.Dock = DockStyle.Top;
			this.gbSGC.Location = new System.Drawing.Point(3, 3);
			this.gbSGC.Name = "gbSGC";
			this.gbSGC.Size = new System.Drawing.Size(527, 72);
			this.gbSGC.TabIndex = 0;
			this.gbSGC.TabStop = false;
			this.gbSGC.Text = "Session GC Eigenschaften";
			this.lbIntervalSGC.AutoSize = true;
			this.lbIntervalSGC.Location = new System.Drawing.Point(8, 24);
			this.lbIntervalSGC.Name = "lbIntervalSGC";
			this.lbIntervalSGC.Size = new System.Drawing.Size(78, 13);
			this.lbIntervalSGC.TabIndex = 141;
			this.lbIntervalSGC.Text = "Intervall (sek):";
			this.txtIntervalSGC.Location = new System.Drawing.Point(160, 20);
			this.txtIntervalSGC.Name = "txtIntervalSGC";
			this.txtIntervalSGC.Size = new System.Drawing.Size(120, 21);
			this.txtIntervalSGC.TabIndex = 18;
			this.lbMaxAgeSGC.AutoSize = true;
			this.lbMaxAgeSGC.Location = new System.Drawing.Point(8, 48);
			this.lbMaxAgeSGC.Name = "lbMaxAgeSGC";
			this.lbMaxAgeSGC.Size = new System.Drawing.Size(61, 13);
			this.lbMaxAgeSGC.TabIndex = 139;
			this.lbMaxAgeSGC.Text = "Alter (min):";
			this.txtMaxAgeSGC.Location = new System.Drawing.Point(160, 44);
			this.txtMaxAgeSGC.Name = "txtMaxAgeSGC";
			this.txtMaxAgeSGC.Size = new System.Drawing.Size(120, 21);
			this.txtMaxAgeSGC.TabIndex = 19;
			this.tabLockStateGC.Controls.Add(this.grpLockStateGC);
			this.tabLockStateGC.Location = new System.Drawing.Point(4, 40);
			this.tabLockStateGC.Name = "tabLockStateGC";
			this.tabLockStateGC.Size = new System.Drawing.Size(533, 292);
			this.tabLockStateGC.TabIndex = 10;
			this.tabLockStateGC.Text = "LockState GC";
			this.tabLockStateGC.UseVisualStyleBackColor = true;
			this.grpLockStateGC.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpLockStateGC.Controls.Add(this.chkLockStateGCEnabled);
			this.grpLockStateGC.Controls.Add(this.lbLockStateGCPartitionWaitTime);
			this.grpLockStateGC.Controls.Add(this.txtLockStateGCPartitionWaitTimeMS);
			this.grpLockStateGC.Controls.Add(this.lbLockStateGCInterval);
			this.grpLockStateGC.Controls.Add(this.txtLockStateGCIntervalMinutes);
			this.grpLockStateGC.Controls.Add(this.lbLockStateGCPartitionSize);
			this.grpLockStateGC.Controls.Add(this.txtLockStateGCPartitionSize);
			this.grpLockStateGC.Controls.Add(this.lbLockStateGCEnable);
			this.grpLockStateGC.Location = new System.Drawing.Point(8, 16);
			this.grpLockStateGC.Name = "grpLockStateGC";
			this.grpLockStateGC.Size = new System.Drawing.Size(483, 208);
			this.grpLockStateGC.TabIndex = 1;
			this.grpLockStateGC.TabStop = false;
			this.grpLockStateGC.Text = "LockState GC Eigenschaften";
			this.chkLockStateGCEnabled.Location = new System.Drawing.Point(160, 112);
			this.chkLockStateGCEnabled.Name = "chkLockStateGCEnabled";
			this.chkLockStateGCEnabled.Size = new System.Drawing.Size(24, 20);
			this.chkLockStateGCEnabled.TabIndex = 144;
			this.lbLockStateGCPartitionWaitTime.Location = new System.Drawing.Point(8, 80);
			this.lbLockStateGCPartitionWaitTime.Name = "lbLockStateGCPartitionWaitTime";
			this.lbLockStateGCPartitionWaitTime.Size = new System.Drawing.Size(144, 20);
			this.lbLockStateGCPartitionWaitTime.TabIndex = 143;
			this.lbLockStateGCPartitionWaitTime.Text = "Partition Wait Time (ms):";
			this.lbLockStateGCPartitionWaitTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtLockStateGCPartitionWaitTimeMS.Location = new System.Drawing.Point(160, 80);
			this.txtLockStateGCPartitionWaitTimeMS.Name = "txtLockStateGCPartitionWaitTimeMS";
			this.txtLockStateGCPartitionWaitTimeMS.Size = new System.Drawing.Size(120, 21);
			this.txtLockStateGCPartitionWaitTimeMS.TabIndex = 142;
			this.lbLockStateGCInterval.Location = new System.Drawing.Point(8, 16);
			this.lbLockStateGCInterval.Name = "lbLockStateGCInterval";
			this.lbLockStateGCInterval.Size = new System.Drawing.Size(144, 20);
			this.lbLockStateGCInterval.TabIndex = 141;
			this.lbLockStateGCInterval.Text = "Intervall (min):";
			this.lbLockStateGCInterval.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtLockStateGCIntervalMinutes.Location = new System.Drawing.Point(160, 16);
			this.txtLockStateGCIntervalMinutes.Name = "txtLockStateGCIntervalMinutes";
			this.txtLockStateGCIntervalMinutes.Size = new System.Drawing.Size(120, 21);
			this.txtLockStateGCIntervalMinutes.TabIndex = 18;
			this.lbLockStateGCPartitionSize.Location = new System.Drawing.Point(8, 48);
			this.lbLockStateGCPartitionSize.Name = "lbLockStateGCPartitionSize";
			this.lbLockStateGCPartitionSize.Size = new System.Drawing.Size(144, 20);
			this.lbLockStateGCPartitionSize.TabIndex = 139;
			this.lbLockStateGCPartitionSize.Text = "Partition Size:";
			this.lbLockStateGCPartitionSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.txtLockStateGCPartitionSize.Location = new System.Drawing.Point(160, 48);
			this.txtLockStateGCPartitionSize.Name = "txtLockStateGCPartitionSize";
			this.txtLockStateGCPartitionSize.Size = new System.Drawing.Size(120, 21);
			this.txtLockStateGCPartitionSize.TabIndex = 19;
			this.lbLockStateGCEnable.Location = new System.Drawing.Point(8, 112);
			this.lbLockStateGCEnable.Name = "lbLockStateGCEnable";
			this.lbLockStateGCEnable.Size = new System.Drawing.Size(144, 20);
			this.lbLockStateGCEnable.TabIndex = 143;
			this.lbLockStateGCEnable.Text = "LockState GC aktiv:";
			this.lbLockStateGCEnable.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tpLBal.Controls.Add(this.grpLBalMandantIDs);
			this.tpLBal.Location = new System.Drawing.Point(4, 40);
			this.tpLBal.Name = "tpLBal";
			this.tpLBal.Size = new System.Drawing.Size(533, 292);
			this.tpLBal.TabIndex = 11;
			this.tpLBal.Text = "LBal";
			this.tpLBal.UseVisualStyleBackColor = true;
			this.grpLBalMandantIDs.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.grpLBalMandantIDs.Controls.Add(this.txtLBalMandantIDs);
			this.grpLBalMandantIDs.Location = new System.Drawing.Point(10, 8);
			this.grpLBalMandantIDs.Name = "grpLBalMandantIDs";
			this.grpLBalMandantIDs.Size = new System.Drawing.Size(483, 272);
			this.grpLBalMandantIDs.TabIndex = 2;
			this.grpLBalMandantIDs.TabStop = false;
			this.grpLBalMandantIDs.Text = "LBal Mandant IDs";
			this.txtLBalMandantIDs.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
			this.txtLBalMandantIDs.Location = new System.Drawing.Point(8, 24);
			this.txtLBalMandantIDs.Multiline = true;
			this.txtLBalMandantIDs.Name = "txtLBalMandantIDs";
			this.txtLBalMandantIDs.Size = new System.Drawing.Size(467, 240);
			this.txtLBalMandantIDs.TabIndex = 0;
			this.tpWebService.Controls.Add(this.grpWebApps);
			this.tpWebService.Controls.Add(this.grpWebServices);
			this.tpWebService.Location = new System.Drawing.Point(4, 40);
			this.tpWebService.Name = "tpWebService";
			this.tpWebService.Padding = new Padding(4);
			this.tpWebService.Size = new System.Drawing.Size(533, 292);
			this.tpWebService.TabIndex = 12;
			this.tpWebService.Text = "Web";
			this.tpWebService.UseVisualStyleBackColor = true;
			this.grpWebApps.Controls.Add(this.txtHostNamen);
			this.grpWebApps.Controls.Add(this.lbHostNames);
			this.grpWebApps.Dock = DockStyle.Top;
			this.grpWebApps.Location = new System.Drawing.Point(4, 108);
			this.grpWebApps.Name = "grpWebApps";
			this.grpWebApps.Size = new System.Drawing.Size(525, 106);
			this.grpWebApps.TabIndex = 122;
			this.grpWebApps.TabStop = false;
			this.grpWebApps.Text = "WebApps";
			this.txtHostNamen.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtHostNamen.Location = new System.Drawing.Point(82, 14);
			this.txtHostNamen.Multiline = true;
			this.txtHostNamen.Name = "txtHostNamen";
			this.txtHostNamen.Size = new System.Drawing.Size(437, 81);
			this.txtHostNamen.TabIndex = 1;
			this.lbHostNames.AutoSize = true;
			this.lbHostNames.Location = new System.Drawing.Point(6, 17);
			this.lbHostNames.Name = "lbHostNames";
			this.lbHostNames.Size = new System.Drawing.Size(70, 13);
			this.lbHostNames.TabIndex = 0;
			this.lbHostNames.Text = "Host-Namen:";
			this.grpWebServices.Controls.Add(this.chkWebServiceEnabled);
			this.grpWebServices.Controls.Add(this.txtCertPageUrl);
			this.grpWebServices.Controls.Add(this.chkUseCertPage);
			this.grpWebServices.Controls.Add(this.lbCertPageUrl);
			this.grpWebServices.Dock = DockStyle.Top;
			this.grpWebServices.Location = new System.Drawing.Point(4, 4);
			this.grpWebServices.Name = "grpWebServices";
			this.grpWebServices.Size = new System.Drawing.Size(525, 104);
			this.grpWebServices.TabIndex = 121;
			this.grpWebServices.TabStop = false;
			this.grpWebServices.Text = "WebService";
			this.chkWebServiceEnabled.Location = new System.Drawing.Point(6, 20);
			this.chkWebServiceEnabled.Name = "chkWebServiceEnabled";
			this.chkWebServiceEnabled.Size = new System.Drawing.Size(165, 24);
			this.chkWebServiceEnabled.TabIndex = 4;
			this.chkWebServiceEnabled.Text = "WebService aktivieren";
			this.chkWebServiceEnabled.UseVisualStyleBackColor = true;
			this.txtCertPageUrl.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtCertPageUrl.Location = new System.Drawing.Point(68, 77);
			this.txtCertPageUrl.Name = "txtCertPageUrl";
			this.txtCertPageUrl.Size = new System.Drawing.Size(451, 21);
			this.txtCertPageUrl.TabIndex = 119;
			this.chkUseCertPage.Location = new System.Drawing.Point(6, 50);
			this.chkUseCertPage.Name = "chkUseCertPage";
			this.chkUseCertPage.Size = new System.Drawing.Size(165, 24);
			this.chkUseCertPage.TabIndex = 4;
			this.chkUseCertPage.Text = "CertPage aktivieren";
			this.chkUseCertPage.UseVisualStyleBackColor = true;
			this.lbCertPageUrl.Location = new System.Drawing.Point(22, 77);
			this.lbCertPageUrl.Name = "lbCertPageUrl";
			this.lbCertPageUrl.Size = new System.Drawing.Size(40, 20);
			this.lbCertPageUrl.TabIndex = 120;
			this.lbCertPageUrl.Text = "URL:";
			this.lbCertPageUrl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.tpLeistung.Controls.Add(this.grpSecManPerformance);
			this.tpLeistung.Controls.Add(this.grpAppEnabledProcessorCount);
			this.tpLeistung.Controls.Add(this.grpSQLPool);
			this.tpLeistung.Location = new System.Drawing.Point(4, 40);
			this.tpLeistung.Name = "tpLeistung";
			this.tpLeistung.Padding = new Padding(3);
			this.tpLeistung.Size = new System.Drawing.Size(533, 292);
			this.tpLeistung.TabIndex = 13;
			this.tpLeistung.Text = "Leistung";
			this.tpLeistung.UseVisualStyleBackColor = true;
			this.grpSecManPerformance.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpSecManPerformance.Controls.Add(this.chkSecManPerformanceLogs);
			this.grpSecManPerformance.Location = new System.Drawing.Point(6, 130);
			this.grpSecManPerformance.Name = "grpSecManPerformance";
			this.grpSecManPerformance.Size = new System.Drawing.Size(483, 42);
			this.grpSecManPerformance.TabIndex = 189;
			this.grpSecManPerformance.TabStop = false;
			this.chkSecManPerformanceLogs.AutoSize = true;
			this.chkSecManPerformanceLogs.Location = new System.Drawing.Point(11, 16);
			this.chkSecManPerformanceLogs.Name = "chkSecManPerformanceLogs";
			this.chkSecManPerformanceLogs.Size = new System.Drawing.Size(245, 17);
			this.chkSecManPerformanceLogs.TabIndex = 0;
			this.chkSecManPerformanceLogs.Text = "SecurityManager-Performance-Logs anführen";
			this.chkSecManPerformanceLogs.UseVisualStyleBackColor = true;
			this.grpAppEnabledProcessorCount.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpAppEnabledProcessorCount.Controls.Add(this.txtAppEnabledProcessorCount);
			this.grpAppEnabledProcessorCount.Controls.Add(this.label1);
			this.grpAppEnabledProcessorCount.Location = new System.Drawing.Point(6, 68);
			this.grpAppEnabledProcessorCount.Name = "grpAppEnabledProcessorCount";
			this.grpAppEnabledProcessorCount.Size = new System.Drawing.Size(483, 56);
			this.grpAppEnabledProcessorCount.TabIndex = 188;
			this.grpAppEnabledProcessorCount.TabStop = false;
			this.grpAppEnabledProcessorCount.Text = "Applikationsaktivierte Prozessoranzahl";
			this.txtAppEnabledProcessorCount.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtAppEnabledProcessorCount.Location = new System.Drawing.Point(208, 24);
			this.txtAppEnabledProcessorCount.Name = "txtAppEnabledProcessorCount";
			this.txtAppEnabledProcessorCount.Size = new System.Drawing.Size(267, 21);
			this.txtAppEnabledProcessorCount.TabIndex = 184;
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(194, 20);
			this.label1.TabIndex = 187;
			this.label1.Text = "Anzahl(default=0=automatisch):";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.grpSQLPool.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.grpSQLPool.Controls.Add(this.txtSQLConnPoolSize);
			this.grpSQLPool.Controls.Add(this.lbConnectionPoolSize);
			this.grpSQLPool.Location = new System.Drawing.Point(6, 6);
			this.grpSQLPool.Name = "grpSQLPool";
			this.grpSQLPool.Size = new System.Drawing.Size(483, 56);
			this.grpSQLPool.TabIndex = 183;
			this.grpSQLPool.TabStop = false;
			this.grpSQLPool.Text = "SQL Connection Pool";
			this.txtSQLConnPoolSize.Anchor = (AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.txtSQLConnPoolSize.Location = new System.Drawing.Point(208, 24);
			this.txtSQLConnPoolSize.Name = "txtSQLConnPoolSize";
			this.txtSQLConnPoolSize.Size = new System.Drawing.Size(267, 21);
			this.txtSQLConnPoolSize.TabIndex = 184;
			this.lbConnectionPoolSize.Location = new System.Drawing.Point(8, 24);
			this.lbConnectionPoolSize.Name = "lbConnectionPoolSize";
			this.lbConnectionPoolSize.Size = new System.Drawing.Size(136, 20);
			this.lbConnectionPoolSize.TabIndex = 187;
			this.lbConnectionPoolSize.Text = "Connection Pool Size:";
			this.lbConnectionPoolSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(8, 352);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 26;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.Anchor = (AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(473, 352);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 27;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.errorProvider.ContainerControl = this;
			this.timerCheckUrls.Interval = 1000;
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(555, 388);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabCoreAdminProperties);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(511, 426);
			this.Name = "DialogCoreAdminProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Core Admin Eigenschaften";
			this.grpCoreAdminProperties.ResumeLayout(false);
			this.grpCoreAdminProperties.PerformLayout();
			this.tabCoreAdminProperties.ResumeLayout(false);
			this.tabCoreAdmin.ResumeLayout(false);
			this.tabDiskSpace.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudFreeSpaceLimitPercent)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudFreeSpaceLimitMB)).EndInit();
			this.tabBenachrichtigung.ResumeLayout(false);
			this.grpBenachrichtigungen.ResumeLayout(false);
			this.grpBenachrichtigungen.PerformLayout();
			this.tabServices.ResumeLayout(false);
			this.grpServiceProperties.ResumeLayout(false);
			this.grpServiceProperties.PerformLayout();
			this.tabSubscriptionGC.ResumeLayout(false);
			this.tabSubsis.ResumeLayout(false);
			this.tabSubsisStandard.ResumeLayout(false);
			this.gbSubGC.ResumeLayout(false);
			this.gbSubGC.PerformLayout();
			this.grpSubsiMan.ResumeLayout(false);
			this.grpSubsiMan.PerformLayout();
			this.grpSubsDebugLog.ResumeLayout(false);
			this.grpSubsDebugLog.PerformLayout();
			this.tabSubsisUDP.ResumeLayout(false);
			this.tabSubsisUDP.PerformLayout();
			this.tabAutoUpdate.ResumeLayout(false);
			this.grpAutoUpdate.ResumeLayout(false);
			this.grpAutoUpdate.PerformLayout();
			this.tabSonstiges.ResumeLayout(false);
			this.grpIPUebermittlung.ResumeLayout(false);
			this.grpGCCollector.ResumeLayout(false);
			this.grpGCCollector.PerformLayout();
			this.grpAnmeldung.ResumeLayout(false);
			this.tabKeepAlive.ResumeLayout(false);
			this.gbKAM.ResumeLayout(false);
			this.gbKAM.PerformLayout();
			this.tabGarbageCollector.ResumeLayout(false);
			this.tabGarbageCollector.PerformLayout();
			this.grpSessionRespawn.ResumeLayout(false);
			this.grpSessionRespawn.PerformLayout();
			this.gbSGC.ResumeLayout(false);
			this.gbSGC.PerformLayout();
			this.tabLockStateGC.ResumeLayout(false);
			this.grpLockStateGC.ResumeLayout(false);
			this.grpLockStateGC.PerformLayout();
			this.tpLBal.ResumeLayout(false);
			this.grpLBalMandantIDs.ResumeLayout(false);
			this.grpLBalMandantIDs.PerformLayout();
			this.tpWebService.ResumeLayout(false);
			this.grpWebApps.ResumeLayout(false);
			this.grpWebApps.PerformLayout();
			this.grpWebServices.ResumeLayout(false);
			this.grpWebServices.PerformLayout();
			this.tpLeistung.ResumeLayout(false);
			this.grpSecManPerformance.ResumeLayout(false);
			this.grpSecManPerformance.PerformLayout();
			this.grpAppEnabledProcessorCount.ResumeLayout(false);
			this.grpAppEnabledProcessorCount.PerformLayout();
			this.grpSQLPool.ResumeLayout(false);
			this.grpSQLPool.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Copies each setting into its control. Numbers are shown with ToString, which is the form
		/// the Convert and Parse calls in btnOK_Click read back.
		/// </summary>
		private void InitForm()
		{
			//Core Admin
			txtCAApplicationName.Text = _coreAdminConfig.ApplicationName;
			// Integers are displayed with no group separators, so the text round-trips through
			// Convert.ToInt32 on save.
			txtCADebugLevel.Text = _coreAdminConfig.DebugLevel.ToString();
			txtCAName.Text = _coreAdminConfig.Name;
			txtCAServerHostName.Text = _coreAdminConfig.ServerHostName;
			txtCAServiceName.Text = _coreAdminConfig.ServiceName;
			txtCAWatchDogInterval.Text = _coreAdminConfig.WatchDogInterval.ToString();
			chkCAWatchDogEnabled.Checked = _coreAdminConfig.WatchDogEnabled;
			chkAutoBackup.Checked = _coreAdminConfig.AutoBackupEnabled;

			//Session GC
			txtIntervalSGC.Text = _coreAdminConfig.GarbageCollector.IntervalSeconds.ToString();
			txtMaxAgeSGC.Text = _coreAdminConfig.GarbageCollector.SessionMaxAgeMinutes.ToString();
			txtIntervalKA.Text = _coreAdminConfig.KeepAliveManager.TimeIntervalSekunden.ToString();
			this.chkUseRespawnFromLog.Checked = _coreAdminConfig.GarbageCollector.UseRespawnFromLog;
			//SQL-Pool
			txtSQLConnPoolSize.Text = _coreAdminConfig.SQLMaxPoolSize.ToString();
			this.txtAppEnabledProcessorCount.Text = _coreAdminConfig.GlobalApplicationEnabledProcessorCount.ToString();
			chkSecManPerformanceLogs.Checked = _coreAdminConfig.SecurityManagerPerformanceLog;

			//Subscriptions
			txtIntervalSubGC.Text = _coreAdminConfig.SubscriptionManager.CollectTimeSek.ToString();
			this.txtSubsiManMAxWorkerThreads.Text = _coreAdminConfig.SubscriptionManager.SubscriptionActivatorMaximumThreadCount.ToString();
			this.txtSubsiManMaximalActivationJobAgeMinutes.Text = _coreAdminConfig.SubscriptionManager.SubscriptionActivationJobMaximumAgeMinutes.ToString();
			this.chkSubsDebugLogInfos.Checked = _coreAdminConfig.SubscriptionDebugLogIEnabled;
			this.chkSubsDebugLogPerf.Checked = _coreAdminConfig.SubscriptionDebugLogPEnabled;
			this.chkSubsDebugLogWarnings.Checked = _coreAdminConfig.SubscriptionDebugLogWEnabled;
			this.chkSubsDebugLogErrors.Checked = _coreAdminConfig.SubscriptionDebugLogEEnabled;
			this.chkSubsisUseUDP.Checked = _coreAdminConfig.SubscriptionManager.UseUDPDelivery;
			this.txtSubsisUDPMinPort.Text = _coreAdminConfig.SubscriptionManager.UDPMinPortNumber.ToString();
			this.txtSubsisUDPMaxPort.Text = _coreAdminConfig.SubscriptionManager.UDPMaxPortNumber.ToString();

			//Services
			txtHTInstanceName.Text = _coreAdminConfig.HostTellerConfig.InstanceName;
			txtLoginInstanceName.Text = _coreAdminConfig.LoginConfig.InstanceName;
			chkNurSIDAnmeldung.Checked = _coreAdminConfig.AnmeldungNurMitSID;
			txtRSIInstanceName.Text = _coreAdminConfig.RemoteServiceInfoConfig.InstanceName;
			txtWDInstanceName.Text = _coreAdminConfig.WatchDogConfig.InstanceName;
			chkWDAutoAnswer.Checked = _coreAdminConfig.WatchDogConfig.AutoAnswer;

			//Benachrichtigungen
			chkNotify.Checked = _emailSettings.DoNotify;
			txtEmpfaenger.Text = _emailSettings.NotificationReceiver;
			txtAbsender.Text = _emailSettings.NotificationSenderManuell;
			txtSMTPServer.Text = _emailSettings.SmtpServer;
			// Setting Checked to true raises chkSMTPAuthentication_CheckedChanged, which enables
			// the user name and password boxes. A false value raises no event, and the boxes stay
			// disabled as the designer left them.
			this.chkSMTPAuthentication.Checked = _emailSettings.UseSMTPAuthentication;
			this.txtUserName.Text = _emailSettings.SMTPUserName;
			this.txtPassword.Text = _emailSettings.SMTPPassword;
			// When true, this raises checkBox1_CheckedChanged and disables the manual sender box.
			this.chkAutoAbsender.Checked = _emailSettings.NotificationSenderAuto;

			//Auto-Update-Download
			this.chkDoAutoUpdate.Checked = this._updateAutoDownloadSettings.DoAutoDownload;
			// TimeSpan.ToString gives a form such as 06:30:00, which TimeSpan.Parse and the
			// Validating handler accept again.
			this.txtAutoDownloadTime.Text = this._updateAutoDownloadSettings.AutoDownloadTime.ToString();
			this.txtAutoUpdateWindowTime.Text = this._updateAutoDownloadSettings.AutoDownloadWindowDuration.ToString();
			this.txtKundenNummer.Text = this._updateAutoDownloadSettings.CalnetecKundenNummer.ToString();
			this.txtLimitMB.Text = this._updateAutoDownloadSettings.LimitMB.ToString();
			this.chkUseWebProxy.Checked = this._updateAutoDownloadSettings.OverrideProxySettings;
			this.txtWebProxy.Text = this._updateAutoDownloadSettings.WebProxyServer;

			//GC-Collector
			this.chkGCCollectorAktiv.Checked = _coreAdminConfig.GCCollectorActive;
			this.txtIntervalGCCollector.Text = _coreAdminConfig.GCCollectorIntervallMinutes.ToString();
			this.txtSpeichergrenzeGCCollector.Text = _coreAdminConfig.GCCollectorThresholdKBytes.ToString();

			this.txtLaufwerke.Text = this._coreAdminConfig.AutoCheckDriveSpaceDriveLettersOverridden;
			// The int is widened to decimal. The Value setter throws if the result lies outside 0
			// to 102400, which would fail the constructor.
			this.nudFreeSpaceLimitMB.Value = this._coreAdminConfig.AutoCheckDriveSpaceMB;
			this.nudFreeSpaceLimitPercent.Value = this._coreAdminConfig.AutoCheckDriveSpacePercent;
			//Lock State GC
			this.txtLockStateGCIntervalMinutes.Text = _coreAdminConfig.LockManagerGCIntervalMinutes.ToString();
			this.txtLockStateGCPartitionSize.Text = _coreAdminConfig.LockManagerGCPartitionSize.ToString();
			this.txtLockStateGCPartitionWaitTimeMS.Text = _coreAdminConfig.LockManagerGCPartitionWaitTimeMS.ToString();
			this.chkLockStateGCEnabled.Checked = _coreAdminConfig.LockManagerGCEnabled;
			//LBal
			txtLBalMandantIDs.Text = CALNETEC.Common.CommaSeparated.GetList(_coreAdminConfig.GetAllLoadBalancingMandanten());

			//Web
			this.chkWebServiceEnabled.Checked = _coreAdminConfig.WebServiceEnabled;
			this.chkUseCertPage.Checked = _coreAdminConfig.CertificateWebPageEnabled;
			this.txtCertPageUrl.Text = _coreAdminConfig.CertificateWebPageUrl;
			// One host name per line. btnOK_Click stores Lines back as an array, blank lines
			// included.
			this.txtHostNamen.Lines = this._coreAdminConfig.WebAppHostNames;
		}

		/// <summary>
		/// Writes every control back in the order shown. The handler uses three failure policies.
		/// Convert calls throw and abort the save, where earlier assignments stay applied.
		/// DataHelpers.ConvertToInt is given a fallback value. The inner try blocks silently keep
		/// the previous value.
		/// </summary>
		private void btnOK_Click(System.Object sender, System.EventArgs e)
		{
			try {
				//Core Admin
				_coreAdminConfig.ApplicationName = txtCAApplicationName.Text;
				// An empty or non-integer text such as "2.5" throws FormatException here, which
				// jumps to the outer catch. ApplicationName is already written by then.
				_coreAdminConfig.DebugLevel = Convert.ToInt32(txtCADebugLevel.Text);
				_coreAdminConfig.Name = txtCAName.Text;
				_coreAdminConfig.ServerHostName = txtCAServerHostName.Text;
				_coreAdminConfig.ServiceName = txtCAServiceName.Text;
				// Parsed in the current culture, so on a German locale "1,5" yields 1.5, while
				// "1.5" is read differently or rejected.
				_coreAdminConfig.WatchDogInterval = Convert.ToDouble(txtCAWatchDogInterval.Text);
				_coreAdminConfig.WatchDogEnabled = chkCAWatchDogEnabled.Checked;
				_coreAdminConfig.AutoBackupEnabled = chkAutoBackup.Checked;

				//Session GC -------------------------
				_coreAdminConfig.GarbageCollector.IntervalSeconds = Convert.ToInt32(txtIntervalSGC.Text);
				_coreAdminConfig.GarbageCollector.SessionMaxAgeMinutes = Convert.ToInt32(txtMaxAgeSGC.Text);
				_coreAdminConfig.GarbageCollector.UseRespawnFromLog = this.chkUseRespawnFromLog.Checked;

				//Keep Alive ---------------------------
				_coreAdminConfig.KeepAliveManager.TimeIntervalSekunden = Convert.ToInt32(txtIntervalKA.Text);

				//Subscriptions
				_coreAdminConfig.SubscriptionManager.CollectTimeSek = Convert.ToInt32(txtIntervalSubGC.Text);
				_coreAdminConfig.SubscriptionManager.SubscriptionActivatorMaximumThreadCount = Convert.ToInt32(this.txtSubsiManMAxWorkerThreads.Text);
				_coreAdminConfig.SubscriptionManager.SubscriptionActivationJobMaximumAgeMinutes = Convert.ToInt32(this.txtSubsiManMaximalActivationJobAgeMinutes.Text);
				_coreAdminConfig.SubscriptionManager.UseUDPDelivery = this.chkSubsisUseUDP.Checked;
				// The current port is passed as the second argument, unlike the pool size below,
				// which gets a constant 100.
				_coreAdminConfig.SubscriptionManager.UDPMinPortNumber = DataHelpers.ConvertToInt(this.txtSubsisUDPMinPort.Text, _coreAdminConfig.SubscriptionManager.UDPMinPortNumber);
				_coreAdminConfig.SubscriptionManager.UDPMaxPortNumber = DataHelpers.ConvertToInt(this.txtSubsisUDPMaxPort.Text, _coreAdminConfig.SubscriptionManager.UDPMaxPortNumber);

				//Subscriptions Debug-Log
				_coreAdminConfig.SubscriptionDebugLogIEnabled = chkSubsDebugLogInfos.Checked;
				_coreAdminConfig.SubscriptionDebugLogPEnabled = chkSubsDebugLogPerf.Checked;
				_coreAdminConfig.SubscriptionDebugLogWEnabled = chkSubsDebugLogWarnings.Checked;
				_coreAdminConfig.SubscriptionDebugLogEEnabled = chkSubsDebugLogErrors.Checked;

				//SQL-Pool
				_coreAdminConfig.SQLMaxPoolSize = DataHelpers.ConvertToInt(txtSQLConnPoolSize.Text, 100);
				_coreAdminConfig.GlobalApplicationEnabledProcessorCount = DataHelpers.ConvertToInt(this.txtAppEnabledProcessorCount.Text, 0);
				_coreAdminConfig.SecurityManagerPerformanceLog = this.chkSecManPerformanceLogs.Checked;

				//Services
				_coreAdminConfig.HostTellerConfig.InstanceName = txtHTInstanceName.Text;
				_coreAdminConfig.LoginConfig.InstanceName = txtLoginInstanceName.Text;
				_coreAdminConfig.AnmeldungNurMitSID = chkNurSIDAnmeldung.Checked;
				_coreAdminConfig.RemoteServiceInfoConfig.InstanceName = txtRSIInstanceName.Text;
				_coreAdminConfig.WatchDogConfig.InstanceName = txtWDInstanceName.Text;
				_coreAdminConfig.WatchDogConfig.AutoAnswer = chkWDAutoAnswer.Checked;

				//Benachrichtigungen
				_emailSettings.DoNotify = chkNotify.Checked;
				// Receiver, sender and server are trimmed. The user name and password below are
				// stored exactly as typed.
				_emailSettings.NotificationReceiver = txtEmpfaenger.Text.Trim();
				_emailSettings.NotificationSenderManuell = txtAbsender.Text.Trim();
				_emailSettings.NotificationSenderAuto = chkAutoAbsender.Checked;
				_emailSettings.UseSMTPAuthentication = this.chkSMTPAuthentication.Checked;
				// Saved even while the boxes are disabled, so unticking authentication does not
				// erase the stored credentials.
				_emailSettings.SMTPUserName = this.txtUserName.Text;
				_emailSettings.SMTPPassword = this.txtPassword.Text;
				_emailSettings.SmtpServer = txtSMTPServer.Text.Trim();

				//GC-Collector
				_coreAdminConfig.GCCollectorActive = chkGCCollectorAktiv.Checked;
				// A non-numeric interval or threshold aborts the save at this point through the
				// outer catch.
				_coreAdminConfig.GCCollectorIntervallMinutes = Convert.ToDouble(txtIntervalGCCollector.Text);
				_coreAdminConfig.GCCollectorThresholdKBytes = Convert.ToInt64(txtSpeichergrenzeGCCollector.Text);

				//AutoUpdate-Download
				this._updateAutoDownloadSettings.DoAutoDownload = chkDoAutoUpdate.Checked;
				this._coreAdminConfig.AutoCheckDriveSpaceDriveLettersOverridden = this.txtLaufwerke.Text;
				// DecimalPlaces is left at its default of 0, so Value is whole and this conversion
				// loses nothing. The maximum of 102400 fits in an int.
				this._coreAdminConfig.AutoCheckDriveSpaceMB = Convert.ToInt32(this.nudFreeSpaceLimitMB.Value);
				this._coreAdminConfig.AutoCheckDriveSpacePercent = Convert.ToInt32(this.nudFreeSpaceLimitPercent.Value);
				// An unparsable time keeps the previous AutoDownloadTime, because the empty catch
				// swallows the error. txtAutoDownloadTime_Validating only marks the box and does
				// not block focus.
				try {
					_updateAutoDownloadSettings.AutoDownloadTime = TimeSpan.Parse(txtAutoDownloadTime.Text);
				} catch { }
				// For example, "02:30" becomes 2 h 30 min. Text that cannot be parsed leaves the
				// old duration in place.
				try {
					_updateAutoDownloadSettings.AutoDownloadWindowDuration = TimeSpan.Parse(txtAutoUpdateWindowTime.Text);
				} catch { }
				// Swallowed like the time spans. A bad limit silently keeps the old LimitMB.
				try {
					_updateAutoDownloadSettings.LimitMB = long.Parse(txtLimitMB.Text);
				} catch { }
				// Stored as trimmed text. The customer number is not checked here.
				_updateAutoDownloadSettings.CalnetecKundenNummer = txtKundenNummer.Text.Trim();
				this._updateAutoDownloadSettings.OverrideProxySettings = this.chkUseWebProxy.Checked;
				this._updateAutoDownloadSettings.WebProxyServer = this.txtWebProxy.Text;

				//Lock State GC
				try {
					_coreAdminConfig.LockManagerGCIntervalMinutes = Int32.Parse(this.txtLockStateGCIntervalMinutes.Text);
				} catch { }
				try {
					_coreAdminConfig.LockManagerGCPartitionSize = Int32.Parse(this.txtLockStateGCPartitionSize.Text);
				} catch { }
				try {
					_coreAdminConfig.LockManagerGCPartitionWaitTimeMS = Int32.Parse(this.txtLockStateGCPartitionWaitTimeMS.Text);
				} catch { }
				this._coreAdminConfig.LockManagerGCEnabled = chkLockStateGCEnabled.Checked;

				//LBal
				string[] lbalMandanten = CommaSeparated.ParseList(txtLBalMandantIDs.Text);
				// The list is rebuilt from scratch, so after the loop it holds exactly the entries
				// that parse as non-empty GUIDs.
				this._coreAdminConfig.ClearLoadBalancingMandanten();
				foreach (string a in lbalMandanten) {
					// Guid.Empty marks a failed parse. An entry that is literally the all-zero
					// GUID is therefore dropped as well.
					Guid g = Guid.Empty;
					try {
						// Text that is not a GUID throws here and is skipped silently. For
						// example, "abc, " followed by a valid GUID adds only that GUID.
						g = new Guid(a);
					} catch { }
					if (g != Guid.Empty) {
						this._coreAdminConfig.AddLoadBalancingMandant(g);
					}
				}
				//Web
				this._coreAdminConfig.WebServiceEnabled = this.chkWebServiceEnabled.Checked;
				this._coreAdminConfig.CertificateWebPageEnabled = this.chkUseCertPage.Checked;
				this._coreAdminConfig.CertificateWebPageUrl = this.txtCertPageUrl.Text.Trim();
				this._coreAdminConfig.WebAppHostNames = this.txtHostNamen.Lines;


				// The form's DialogResult is still OK from btnOK, so the caller sees OK.
				Close();
			} catch (System.Exception ex) {
				MessageBox.Show(this, ex.Message);
				// btnOK set the form's DialogResult to OK before this handler ran. Resetting it to
				// None keeps the modal dialog open so the user can correct the field.
				this.DialogResult = System.Windows.Forms.DialogResult.None;
				CALNETEC.Common.DebugLog.WriteLine("Fehler Schließen der CoreAdmin-Eigenschaften-GUI:\r\n" + new ExceptionInfo(ex).ToString());
			}
		}

		/// <summary>
		/// No write-back happens here. The objects keep their original values, apart from any
		/// import done earlier by the notification sub-dialog.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Setting e.Cancel keeps focus in the box until its text parses. For example, "02:30"
		/// passes, while "25:00" or "abc" throw and show the error.
		/// </summary>
		private void txtAutoUpdateWindowTime_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			try {
				TimeSpan.Parse(txtAutoUpdateWindowTime.Text);
				errorProvider.SetError(txtAutoUpdateWindowTime, "");
			} catch {
				errorProvider.SetError(txtAutoUpdateWindowTime, "Keine gültige Zeitspanne eingegeben !!!");
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Unlike the window-duration handler, this one does not set e.Cancel. The error icon
		/// appears but focus may leave, and btnOK_Click then keeps the old time.
		/// </summary>
		private void txtAutoDownloadTime_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			try {
				TimeSpan.Parse(txtAutoDownloadTime.Text);
				errorProvider.SetError(txtAutoDownloadTime, "");
			} catch {
				errorProvider.SetError(txtAutoDownloadTime, "Keine gültige Uhrzeit eingegeben !!!");
			}
		}

		/// <summary>
		/// Only marks the box. It does not block focus, and btnOK_Click keeps the previous LimitMB
		/// when the text fails to parse.
		/// </summary>
		private void txtLimitMB_Validating(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			try {
				long.Parse(txtLimitMB.Text);
				errorProvider.SetError(txtLimitMB, "");
			} catch {
				errorProvider.SetError(txtLimitMB, "Keine gültige Zahl eingegeben !!!");
			}
		}

		/// <summary>
		/// Only enables or disables the boxes. Their contents are kept and saved either way.
		/// </summary>
		private void chkSMTPAuthentication_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.txtUserName.Enabled = chkSMTPAuthentication.Checked;
			this.txtPassword.Enabled = chkSMTPAuthentication.Checked;
		}

		/// <summary>
		/// With automatic sender on, the manual sender box is greyed out, but its text is still
		/// saved to NotificationSenderManuell.
		/// </summary>
		private void checkBox1_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			this.txtAbsender.Enabled = !this.chkAutoAbsender.Checked;
		}

		#region "Properties"

		/// <summary>
		/// Backed directly by the checkbox, so its value is whatever the user left ticked.
		/// </summary>
		public bool AutoSubmitIPAddress {
			get { return chkAutoSubmitIP.Checked; }
			set { chkAutoSubmitIP.Checked = value; }
		}

		/// <summary>
		/// Backed by the text box with no trimming, unlike most of the URL fields written in
		/// btnOK_Click.
		/// </summary>
		public string CurrentVersionUrl {
			get { return this.txtCurrentVersionUrl.Text; }
			set { this.txtCurrentVersionUrl.Text = value; }
		}

		#endregion

		/// <summary>
		/// The sub-dialog edits a serialized deep copy, so cancelling it leaves _emailSettings
		/// untouched. On OK, the copy's data is imported into the existing instance, which keeps
		/// the caller's reference valid. The controls on this form are not reloaded, so btnOK_Click
		/// later overwrites any field shown here with the control's value.
		/// </summary>
		private void llTechInfosSettings_LinkClicked(System.Object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			EMailNotificationSettings tmp = DeepCloner.CloneWithSerialize<EMailNotificationSettings>(_emailSettings);
			using (DlgEditTechInfosSettings dlg = new DlgEditTechInfosSettings(tmp)) {
				if (dlg.ShowDialog(this) == DialogResult.OK) {
					XmlHelper.ImportDataByXML(tmp, _emailSettings);
				}
			}
		}

	}
}
