/*
 * Shows a modal dialog for editing a CoreDynamicConfiguration object in place, across a set of tab
 * pages. The constructor builds the controls and stores the caller's configuration reference, then
 * InitForm copies each setting into a control. btnOK_Click parses the controls back into that same
 * object and closes. btnCancel_Click closes without writing anything, so the object keeps the
 * values it had when the dialog opened. The caller therefore sees the edits through its own
 * reference, and the only state shared between the methods is _currentCoreConfig.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ServiceProcess;

using CALNETEC.Environment.Data.Configuration.Dynamic;
using System.Runtime.Remoting.Channels;
using CALNETEC.Common;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	/// <summary>
	/// Summary description for DialogCoreProperties.
	/// </summary>
	public class DialogCoreProperties : FormWithCALNETECIcon
	{
		private System.Windows.Forms.TextBox txtStartClassAssemblyName;
		private System.Windows.Forms.Label lblKeyProviderClassName;
		private System.Windows.Forms.Label lblStartClassAssemblyName;
		private System.Windows.Forms.TextBox txtKeyProviderAssemblyName;
		private System.Windows.Forms.Label lblCoreName;
		private System.Windows.Forms.TextBox txtCoreName;
		private System.Windows.Forms.TextBox txtKeyProviderClassName;
		private System.Windows.Forms.Label lblKeyProviderAssemblyName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		/// <summary>
		/// The configuration being edited, held by reference rather than copied. InitForm reads
		/// from it and btnOK_Click writes into it. When it is null, InitForm loads nothing and the
		/// controls keep their designer defaults.
		/// </summary>
		private CALNETEC.Environment.Data.Configuration.Dynamic.CoreDynamicConfiguration _currentCoreConfig = null;
		private System.Windows.Forms.TextBox txtClientStartClassAssemblyName;
		private System.Windows.Forms.Label lblClientStartClassAssemblyName;
		private System.Windows.Forms.Label lblClientStartClassName;
		private System.Windows.Forms.TextBox txtClientStartClassName;
		private System.Windows.Forms.Label lblClientChannelCount;
		private System.Windows.Forms.Label lblClientSideMaxPortNumber;
		private System.Windows.Forms.Label lblClientSideMinPortNumber;
		private System.Windows.Forms.TextBox txtClientTCPChannelCount;
		private System.Windows.Forms.TextBox txtClientSideMinPortNumber;
		private System.Windows.Forms.TextBox txtClientSideMaxPortNumber;
		private System.Windows.Forms.TextBox txtApplicationName;
		private System.Windows.Forms.Label lblApplicationName;
		private System.Windows.Forms.Label lblServiceName;
		private System.Windows.Forms.TextBox txtServiceName;
		private System.Windows.Forms.Label lblServiceUserName;
		private System.Windows.Forms.TextBox txtServiceUserName;
		private System.Windows.Forms.Label lblServicePassword;
		private System.Windows.Forms.TextBox txtServicePassword;
		/// <summary>
		/// Has no designer items. InitForm fills it with the four account names, and both loading
		/// and saving match on those exact strings.
		/// </summary>
		private System.Windows.Forms.ComboBox cboServiceAccountType;
		private System.Windows.Forms.Label lblServiceAccountType;
		private System.Windows.Forms.Label lblServiceEventLogName;
		private System.Windows.Forms.Label lblServiceEventSourceName;
		private System.Windows.Forms.TextBox txtServiceEventLogName;
		private System.Windows.Forms.TextBox txtServiceEventSourceName;
		/// <summary>
		/// Outer tab control holding the nine property pages. Multiline is set so that every tab
		/// header stays reachable in the fixed-size dialog.
		/// </summary>
		private System.Windows.Forms.TabControl regCoreProperties;
		private System.Windows.Forms.TabPage tabCoreProperties;
		private System.Windows.Forms.GroupBox grpCoreProperties;
		private System.Windows.Forms.TabPage tabCoreClientProperties;
		private System.Windows.Forms.TabPage tabCoreServiceProperties;
		private System.Windows.Forms.GroupBox grpCoreServiceProperties;
		private System.Windows.Forms.TabPage tabHost;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lbHost;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.CheckBox chkAutoStartCore;
		private System.Windows.Forms.Label lblAutoStartCore;
		private System.Windows.Forms.Label lblUseHostNames;
		private System.Windows.Forms.CheckBox chkUseHostNames;
		private System.Windows.Forms.TabPage tabSonstiges;
		private System.Windows.Forms.TextBox txtIntervalGCCollector;
		private System.Windows.Forms.TextBox txtSpeichergrenzeGCCollector;
		private System.Windows.Forms.CheckBox chkGCCollectorAktiv;
		private System.Windows.Forms.GroupBox grpGarbaeCollector;
		private System.Windows.Forms.Label lblGCCollectorAktiv;
		private System.Windows.Forms.Label lblGCSpeichergrenze;
		private System.Windows.Forms.Label lblGCIntervall;
		private System.Windows.Forms.GroupBox grbSQLBehaviour;
		private System.Windows.Forms.Label lbDefCTosSec;
		private System.Windows.Forms.Label lbDefSqlWRC;
		private System.Windows.Forms.TextBox txtStdSQLCmdTimeout;
		private System.Windows.Forms.Label lbDefSqlCTO;
		private System.Windows.Forms.TextBox txtDefSqlWorkerRetryCount;
		/// <summary>
		/// The designer text "5120" only shows when no configuration is loaded. InitForm overwrites
		/// it from MaximumLogSizeKB.
		/// </summary>
		private System.Windows.Forms.TextBox txtLogFileSize;
		private System.Windows.Forms.Label lbMaxLogSize;
		private System.Windows.Forms.Label lbMaxPoolSize;
		private System.Windows.Forms.TextBox txtMaxSQLPoolSize;
		private System.Windows.Forms.TextBox txtIPCMaxCounter;
		private System.Windows.Forms.TextBox txtIPCMinCounter;
		private System.Windows.Forms.TextBox txtClientIPCChannelCount;
		private System.Windows.Forms.Label lbIPCMinCounter;
		private System.Windows.Forms.Label lbIPCMaxCounter;
		private System.Windows.Forms.Label lbIPCChannelCount;
		private System.Windows.Forms.TextBox txtTCPBindTo;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Nested tab control on the client page that separates the start class, TCP, IPC and extra
		/// client settings.
		/// </summary>
		private System.Windows.Forms.TabControl tcClientChannels;
		private System.Windows.Forms.TabPage tpTCP;
		private System.Windows.Forms.TabPage tpIPC;
		private System.Windows.Forms.TabPage tpStartClass;		
		/// <summary>
		/// Together with radSCTRelative, this stands for SocketCachePolicy. Both sit on tpTCP, so
		/// checking one unchecks the other.
		/// </summary>
		private System.Windows.Forms.RadioButton radSCTAbsolute;
		private System.Windows.Forms.RadioButton radSCTRelative;
		private System.Windows.Forms.TextBox txtSocketCacheTimeout;
		private System.Windows.Forms.Label lbSocketCacheTimeout;
		private System.Windows.Forms.Label lbRemoteShare;
		private System.Windows.Forms.TextBox txtRemoteShare;	
		private System.Windows.Forms.TextBox txtDependendServices;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox chkEnableLogs;
		private System.Windows.Forms.Label lbLogging;
		private System.Windows.Forms.TabPage tpWebService;
		private System.Windows.Forms.CheckBox chkWebServiceEnabled;
		private System.Windows.Forms.TabPage tpAdvanced;
		private System.Windows.Forms.GroupBox grpAdditionalAppSettings;
		private CALNETEC.Windows.Forms.AutoSizeLabel aslInfo;
		/// <summary>
		/// Holds free-form server app settings, one Key=Value pair per line. InitForm writes this
		/// format and btnOK_Click parses it back.
		/// </summary>
		private System.Windows.Forms.RichTextBox rtbAppSettings;
		private System.Windows.Forms.GroupBox grpAppEnabledProcessorCount;
		private System.Windows.Forms.TextBox txtAppEnabledProcessorCount;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Three-state checkbox, so the tri-state UseServerGC value can be shown in full.
		/// Indeterminate, the designer default, maps to Undefined.
		/// </summary>
		private System.Windows.Forms.CheckBox chkuseServerGCMode;
		private System.Windows.Forms.Label lbUserServerGCMode;

		private System.Windows.Forms.TabPage tpClientErweitert;
		private System.Windows.Forms.GroupBox grpClientAppSettings;
		/// <summary>
		/// Holds the client-side app settings in the same one Key=Value per line format as
		/// rtbAppSettings.
		/// </summary>
		private System.Windows.Forms.RichTextBox rtbClientAppSettings;
		private CALNETEC.Windows.Forms.AutoSizeLabel aslClientAppSettings;
		private System.Windows.Forms.TextBox txtCustomJLogDir;
		private System.Windows.Forms.Label lbCustomJLogDir;
		private System.Windows.Forms.GroupBox grpSecManPerformance;
		private System.Windows.Forms.CheckBox chkSecManPerformanceLogs;
		private System.Windows.Forms.TabPage tpThreadPool;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label lbInfo;
		private System.Windows.Forms.TextBox txtMinIOCompletionPortThreads;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtMinWorkerThreads;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TabPage tpSubscriptions;
		private System.Windows.Forms.GroupBox grpUdpSubsis;
		private Label lblINfo;
		private System.Windows.Forms.TextBox txtSubsisUDPMaxPort;
		private System.Windows.Forms.TextBox txtSubsisUDPMinPort;
		private Label lbSubsisUDPMaxPort;
		private Label lbSubsisUDPMinPort;
		private GroupBox grpThrotteling;
		private System.Windows.Forms.TextBox txtThrottelingAccessesPerHour;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkThrottelingActive;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Takes the configuration to edit, which is changed directly when OK is pressed.
		/// </summary>
		public DialogCoreProperties(CALNETEC.Environment.Data.Configuration.Dynamic.CoreDynamicConfiguration
			yCurrentCoreConfig)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must be assigned after InitializeComponent creates the controls and before InitForm,
			// which reads this field and writes into those controls.
			_currentCoreConfig = yCurrentCoreConfig;
			InitForm();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtStartClassAssemblyName = new System.Windows.Forms.TextBox();
			this.lblKeyProviderClassName = new System.Windows.Forms.Label();
			this.lblStartClassAssemblyName = new System.Windows.Forms.Label();
			this.txtKeyProviderAssemblyName = new System.Windows.Forms.TextBox();
			this.lblCoreName = new System.Windows.Forms.Label();
			this.txtCoreName = new System.Windows.Forms.TextBox();
			this.txtKeyProviderClassName = new System.Windows.Forms.TextBox();
			this.lblKeyProviderAssemblyName = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.regCoreProperties = new System.Windows.Forms.TabControl();
			this.tabCoreProperties = new System.Windows.Forms.TabPage();
			this.grpCoreProperties = new System.Windows.Forms.GroupBox();
			this.chkuseServerGCMode = new System.Windows.Forms.CheckBox();
			this.chkUseHostNames = new System.Windows.Forms.CheckBox();
			this.lbUserServerGCMode = new System.Windows.Forms.Label();
			this.lblUseHostNames = new System.Windows.Forms.Label();
			this.chkAutoStartCore = new System.Windows.Forms.CheckBox();
			this.lblAutoStartCore = new System.Windows.Forms.Label();
			this.txtApplicationName = new System.Windows.Forms.TextBox();
			this.lblApplicationName = new System.Windows.Forms.Label();
			this.tabCoreClientProperties = new System.Windows.Forms.TabPage();
			this.tcClientChannels = new System.Windows.Forms.TabControl();
			this.tpStartClass = new System.Windows.Forms.TabPage();
			this.chkEnableLogs = new System.Windows.Forms.CheckBox();
			this.lbLogging = new System.Windows.Forms.Label();
			this.txtClientStartClassAssemblyName = new System.Windows.Forms.TextBox();
			this.lblClientStartClassAssemblyName = new System.Windows.Forms.Label();
			this.txtClientStartClassName = new System.Windows.Forms.TextBox();
			this.lblClientStartClassName = new System.Windows.Forms.Label();
			this.tpTCP = new System.Windows.Forms.TabPage();
			this.radSCTAbsolute = new System.Windows.Forms.RadioButton();
			this.radSCTRelative = new System.Windows.Forms.RadioButton();
			this.txtClientSideMinPortNumber = new System.Windows.Forms.TextBox();
			this.lblClientSideMinPortNumber = new System.Windows.Forms.Label();
			this.txtClientTCPChannelCount = new System.Windows.Forms.TextBox();
			this.txtSocketCacheTimeout = new System.Windows.Forms.TextBox();
			this.lbSocketCacheTimeout = new System.Windows.Forms.Label();
			this.txtTCPBindTo = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lblClientSideMaxPortNumber = new System.Windows.Forms.Label();
			this.txtClientSideMaxPortNumber = new System.Windows.Forms.TextBox();
			this.lblClientChannelCount = new System.Windows.Forms.Label();
			this.tpIPC = new System.Windows.Forms.TabPage();
			this.txtIPCMinCounter = new System.Windows.Forms.TextBox();
			this.lbIPCMaxCounter = new System.Windows.Forms.Label();
			this.lbIPCChannelCount = new System.Windows.Forms.Label();
			this.lbIPCMinCounter = new System.Windows.Forms.Label();
			this.txtIPCMaxCounter = new System.Windows.Forms.TextBox();
			this.txtClientIPCChannelCount = new System.Windows.Forms.TextBox();
			this.tpClientErweitert = new System.Windows.Forms.TabPage();
			this.grpClientAppSettings = new System.Windows.Forms.GroupBox();
			this.rtbClientAppSettings = new System.Windows.Forms.RichTextBox();
			this.aslClientAppSettings = new CALNETEC.Windows.Forms.AutoSizeLabel();
			this.tabSonstiges = new System.Windows.Forms.TabPage();
			this.grpGarbaeCollector = new System.Windows.Forms.GroupBox();
			this.chkGCCollectorAktiv = new System.Windows.Forms.CheckBox();
			this.lblGCCollectorAktiv = new System.Windows.Forms.Label();
			this.txtSpeichergrenzeGCCollector = new System.Windows.Forms.TextBox();
			this.lblGCSpeichergrenze = new System.Windows.Forms.Label();
			this.txtIntervalGCCollector = new System.Windows.Forms.TextBox();
			this.lblGCIntervall = new System.Windows.Forms.Label();
			this.grbSQLBehaviour = new System.Windows.Forms.GroupBox();
			this.txtDefSqlWorkerRetryCount = new System.Windows.Forms.TextBox();
			this.lbDefSqlWRC = new System.Windows.Forms.Label();
			this.txtStdSQLCmdTimeout = new System.Windows.Forms.TextBox();
			this.lbDefSqlCTO = new System.Windows.Forms.Label();
			this.lbDefCTosSec = new System.Windows.Forms.Label();
			this.lbMaxPoolSize = new System.Windows.Forms.Label();
			this.txtMaxSQLPoolSize = new System.Windows.Forms.TextBox();
			this.txtLogFileSize = new System.Windows.Forms.TextBox();
			this.lbMaxLogSize = new System.Windows.Forms.Label();
			this.tpThreadPool = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lbInfo = new System.Windows.Forms.Label();
			this.txtMinIOCompletionPortThreads = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txtMinWorkerThreads = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.tabHost = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lbCustomJLogDir = new System.Windows.Forms.Label();
			this.txtCustomJLogDir = new System.Windows.Forms.TextBox();
			this.lbRemoteShare = new System.Windows.Forms.Label();
			this.lbHost = new System.Windows.Forms.Label();
			this.txtRemoteShare = new System.Windows.Forms.TextBox();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.tabCoreServiceProperties = new System.Windows.Forms.TabPage();
			this.grpCoreServiceProperties = new System.Windows.Forms.GroupBox();
			this.txtDependendServices = new System.Windows.Forms.TextBox();
			this.txtServiceEventSourceName = new System.Windows.Forms.TextBox();
			this.txtServiceName = new System.Windows.Forms.TextBox();
			this.lblServiceUserName = new System.Windows.Forms.Label();
			this.txtServiceEventLogName = new System.Windows.Forms.TextBox();
			this.txtServiceUserName = new System.Windows.Forms.TextBox();
			this.lblServicePassword = new System.Windows.Forms.Label();
			this.txtServicePassword = new System.Windows.Forms.TextBox();
			this.cboServiceAccountType = new System.Windows.Forms.ComboBox();
			this.lblServiceAccountType = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lblServiceEventLogName = new System.Windows.Forms.Label();
			this.lblServiceEventSourceName = new System.Windows.Forms.Label();
			this.lblServiceName = new System.Windows.Forms.Label();
			this.tpWebService = new System.Windows.Forms.TabPage();
			this.chkWebServiceEnabled = new System.Windows.Forms.CheckBox();
			this.tpAdvanced = new System.Windows.Forms.TabPage();
			this.grpSecManPerformance = new System.Windows.Forms.GroupBox();
			this.chkSecManPerformanceLogs = new System.Windows.Forms.CheckBox();
			this.grpAppEnabledProcessorCount = new System.Windows.Forms.GroupBox();
			this.txtAppEnabledProcessorCount = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.grpAdditionalAppSettings = new System.Windows.Forms.GroupBox();
			this.rtbAppSettings = new System.Windows.Forms.RichTextBox();
			this.aslInfo = new CALNETEC.Windows.Forms.AutoSizeLabel();
			this.tpSubscriptions = new System.Windows.Forms.TabPage();
			this.grpUdpSubsis = new System.Windows.Forms.GroupBox();
			this.txtSubsisUDPMaxPort = new System.Windows.Forms.TextBox();
			this.txtSubsisUDPMinPort = new System.Windows.Forms.TextBox();
			this.lbSubsisUDPMaxPort = new System.Windows.Forms.Label();
			this.lbSubsisUDPMinPort = new System.Windows.Forms.Label();
			this.lblINfo = new System.Windows.Forms.Label();
			this.grpThrotteling = new System.Windows.Forms.GroupBox();
			this.chkThrottelingActive = new System.Windows.Forms.CheckBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txtThrottelingAccessesPerHour = new System.Windows.Forms.TextBox();
			this.regCoreProperties.SuspendLayout();
			this.tabCoreProperties.SuspendLayout();
			this.grpCoreProperties.SuspendLayout();
			this.tabCoreClientProperties.SuspendLayout();
			this.tcClientChannels.SuspendLayout();
			this.tpStartClass.SuspendLayout();
			this.tpTCP.SuspendLayout();
			this.tpIPC.SuspendLayout();
			this.tpClientErweitert.SuspendLayout();
			this.grpClientAppSettings.SuspendLayout();
			this.tabSonstiges.SuspendLayout();
			this.grpGarbaeCollector.SuspendLayout();
			this.grbSQLBehaviour.SuspendLayout();
			this.tpThreadPool.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabHost.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabCoreServiceProperties.SuspendLayout();
			this.grpCoreServiceProperties.SuspendLayout();
			this.tpWebService.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			this.grpSecManPerformance.SuspendLayout();
			this.grpAppEnabledProcessorCount.SuspendLayout();
			this.grpAdditionalAppSettings.SuspendLayout();
			this.tpSubscriptions.SuspendLayout();
			this.grpUdpSubsis.SuspendLayout();
			this.grpThrotteling.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtStartClassAssemblyName
			// 
			this.txtStartClassAssemblyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtStartClassAssemblyName.Location = new System.Drawing.Point(168, 40);
			this.txtStartClassAssemblyName.Name = "txtStartClassAssemblyName";
			this.txtStartClassAssemblyName.Size = new System.Drawing.Size(309, 21);
			this.txtStartClassAssemblyName.TabIndex = 3;
			// 
			// lblKeyProviderClassName
			// 
			this.lblKeyProviderClassName.AutoSize = true;
			this.lblKeyProviderClassName.Location = new System.Drawing.Point(12, 92);
			this.lblKeyProviderClassName.Name = "lblKeyProviderClassName";
			this.lblKeyProviderClassName.Size = new System.Drawing.Size(124, 13);
			this.lblKeyProviderClassName.TabIndex = 6;
			this.lblKeyProviderClassName.Text = "Keyprovider ClassName:";
			// 
			// lblStartClassAssemblyName
			// 
			this.lblStartClassAssemblyName.AutoSize = true;
			this.lblStartClassAssemblyName.Location = new System.Drawing.Point(12, 44);
			this.lblStartClassAssemblyName.Name = "lblStartClassAssemblyName";
			this.lblStartClassAssemblyName.Size = new System.Drawing.Size(133, 13);
			this.lblStartClassAssemblyName.TabIndex = 2;
			this.lblStartClassAssemblyName.Text = "Startclass AssemblyName:";
			// 
			// txtKeyProviderAssemblyName
			// 
			this.txtKeyProviderAssemblyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtKeyProviderAssemblyName.Location = new System.Drawing.Point(168, 64);
			this.txtKeyProviderAssemblyName.Name = "txtKeyProviderAssemblyName";
			this.txtKeyProviderAssemblyName.Size = new System.Drawing.Size(309, 21);
			this.txtKeyProviderAssemblyName.TabIndex = 5;
			// 
			// lblCoreName
			// 
			this.lblCoreName.AutoSize = true;
			this.lblCoreName.Location = new System.Drawing.Point(12, 20);
			this.lblCoreName.Name = "lblCoreName";
			this.lblCoreName.Size = new System.Drawing.Size(38, 13);
			this.lblCoreName.TabIndex = 0;
			this.lblCoreName.Text = "Name:";
			// 
			// txtCoreName
			// 
			this.txtCoreName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtCoreName.Location = new System.Drawing.Point(168, 16);
			this.txtCoreName.Name = "txtCoreName";
			this.txtCoreName.ReadOnly = true;
			this.txtCoreName.Size = new System.Drawing.Size(309, 21);
			this.txtCoreName.TabIndex = 1;
			// 
			// txtKeyProviderClassName
			// 
			this.txtKeyProviderClassName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtKeyProviderClassName.Location = new System.Drawing.Point(168, 88);
			this.txtKeyProviderClassName.Name = "txtKeyProviderClassName";
			this.txtKeyProviderClassName.Size = new System.Drawing.Size(309, 21);
			this.txtKeyProviderClassName.TabIndex = 7;
			// 
			// lblKeyProviderAssemblyName
			// 
			this.lblKeyProviderAssemblyName.AutoSize = true;
			this.lblKeyProviderAssemblyName.Location = new System.Drawing.Point(12, 68);
			this.lblKeyProviderAssemblyName.Name = "lblKeyProviderAssemblyName";
			this.lblKeyProviderAssemblyName.Size = new System.Drawing.Size(144, 13);
			this.lblKeyProviderAssemblyName.TabIndex = 4;
			this.lblKeyProviderAssemblyName.Text = "Keyprovider AssemblyName:";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOK.Location = new System.Drawing.Point(8, 334);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Location = new System.Drawing.Point(441, 334);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// regCoreProperties
			// 
			this.regCoreProperties.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.regCoreProperties.Controls.Add(this.tabCoreProperties);
			this.regCoreProperties.Controls.Add(this.tabCoreClientProperties);
			this.regCoreProperties.Controls.Add(this.tabSonstiges);
			this.regCoreProperties.Controls.Add(this.tpThreadPool);
			this.regCoreProperties.Controls.Add(this.tabHost);
			this.regCoreProperties.Controls.Add(this.tabCoreServiceProperties);
			this.regCoreProperties.Controls.Add(this.tpWebService);
			this.regCoreProperties.Controls.Add(this.tpAdvanced);
			this.regCoreProperties.Controls.Add(this.tpSubscriptions);
			this.regCoreProperties.Location = new System.Drawing.Point(8, 8);
			this.regCoreProperties.Multiline = true;
			this.regCoreProperties.Name = "regCoreProperties";
			this.regCoreProperties.SelectedIndex = 0;
			this.regCoreProperties.Size = new System.Drawing.Size(509, 318);
			this.regCoreProperties.TabIndex = 0;
			// 
			// tabCoreProperties
			// 
			this.tabCoreProperties.Controls.Add(this.grpCoreProperties);
			this.tabCoreProperties.Location = new System.Drawing.Point(4, 40);
			this.tabCoreProperties.Name = "tabCoreProperties";
			this.tabCoreProperties.Size = new System.Drawing.Size(501, 274);
			this.tabCoreProperties.TabIndex = 0;
			this.tabCoreProperties.Text = "Core Eigenschaften";
			this.tabCoreProperties.UseVisualStyleBackColor = true;
			// 
			// grpCoreProperties
			// 
			this.grpCoreProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpCoreProperties.Controls.Add(this.chkuseServerGCMode);
			this.grpCoreProperties.Controls.Add(this.chkUseHostNames);
			this.grpCoreProperties.Controls.Add(this.lbUserServerGCMode);
			this.grpCoreProperties.Controls.Add(this.lblUseHostNames);
			this.grpCoreProperties.Controls.Add(this.chkAutoStartCore);
			this.grpCoreProperties.Controls.Add(this.lblAutoStartCore);
			this.grpCoreProperties.Controls.Add(this.txtApplicationName);
			this.grpCoreProperties.Controls.Add(this.lblApplicationName);
			this.grpCoreProperties.Controls.Add(this.txtKeyProviderClassName);
			this.grpCoreProperties.Controls.Add(this.lblStartClassAssemblyName);
			this.grpCoreProperties.Controls.Add(this.lblKeyProviderAssemblyName);
			this.grpCoreProperties.Controls.Add(this.txtKeyProviderAssemblyName);
			this.grpCoreProperties.Controls.Add(this.txtStartClassAssemblyName);
			this.grpCoreProperties.Controls.Add(this.lblCoreName);
			this.grpCoreProperties.Controls.Add(this.txtCoreName);
			this.grpCoreProperties.Controls.Add(this.lblKeyProviderClassName);
			this.grpCoreProperties.Location = new System.Drawing.Point(8, 8);
			this.grpCoreProperties.Name = "grpCoreProperties";
			this.grpCoreProperties.Size = new System.Drawing.Size(485, 192);
			this.grpCoreProperties.TabIndex = 0;
			this.grpCoreProperties.TabStop = false;
			this.grpCoreProperties.Text = "Core Eigenschaften:";
			// 
			// chkuseServerGCMode
			// 
			this.chkuseServerGCMode.Checked = true;
			this.chkuseServerGCMode.CheckState = System.Windows.Forms.CheckState.Indeterminate;
			this.chkuseServerGCMode.Location = new System.Drawing.Point(348, 140);
			this.chkuseServerGCMode.Name = "chkuseServerGCMode";
			this.chkuseServerGCMode.Size = new System.Drawing.Size(32, 16);
			this.chkuseServerGCMode.TabIndex = 13;
			this.chkuseServerGCMode.ThreeState = true;
			// 
			// chkUseHostNames
			// 
			this.chkUseHostNames.Location = new System.Drawing.Point(168, 164);
			this.chkUseHostNames.Name = "chkUseHostNames";
			this.chkUseHostNames.Size = new System.Drawing.Size(32, 16);
			this.chkUseHostNames.TabIndex = 15;
			// 
			// lbUserServerGCMode
			// 
			this.lbUserServerGCMode.AutoSize = true;
			this.lbUserServerGCMode.Location = new System.Drawing.Point(232, 140);
			this.lbUserServerGCMode.Name = "lbUserServerGCMode";
			this.lbUserServerGCMode.Size = new System.Drawing.Size(110, 13);
			this.lbUserServerGCMode.TabIndex = 12;
			this.lbUserServerGCMode.Text = "Use Server GC Mode:";
			// 
			// lblUseHostNames
			// 
			this.lblUseHostNames.AutoSize = true;
			this.lblUseHostNames.Location = new System.Drawing.Point(10, 164);
			this.lblUseHostNames.Name = "lblUseHostNames";
			this.lblUseHostNames.Size = new System.Drawing.Size(89, 13);
			this.lblUseHostNames.TabIndex = 14;
			this.lblUseHostNames.Text = "Use Host Names:";
			// 
			// chkAutoStartCore
			// 
			this.chkAutoStartCore.Location = new System.Drawing.Point(168, 140);
			this.chkAutoStartCore.Name = "chkAutoStartCore";
			this.chkAutoStartCore.Size = new System.Drawing.Size(32, 16);
			this.chkAutoStartCore.TabIndex = 11;
			// 
			// lblAutoStartCore
			// 
			this.lblAutoStartCore.AutoSize = true;
			this.lblAutoStartCore.Location = new System.Drawing.Point(12, 140);
			this.lblAutoStartCore.Name = "lblAutoStartCore";
			this.lblAutoStartCore.Size = new System.Drawing.Size(87, 13);
			this.lblAutoStartCore.TabIndex = 10;
			this.lblAutoStartCore.Text = "Auto Start Core:";
			// 
			// txtApplicationName
			// 
			this.txtApplicationName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtApplicationName.Location = new System.Drawing.Point(168, 112);
			this.txtApplicationName.Name = "txtApplicationName";
			this.txtApplicationName.Size = new System.Drawing.Size(309, 21);
			this.txtApplicationName.TabIndex = 9;
			// 
			// lblApplicationName
			// 
			this.lblApplicationName.AutoSize = true;
			this.lblApplicationName.Location = new System.Drawing.Point(12, 116);
			this.lblApplicationName.Name = "lblApplicationName";
			this.lblApplicationName.Size = new System.Drawing.Size(93, 13);
			this.lblApplicationName.TabIndex = 8;
			this.lblApplicationName.Text = "Application Name:";
			// 
			// tabCoreClientProperties
			// 
			this.tabCoreClientProperties.Controls.Add(this.tcClientChannels);
			this.tabCoreClientProperties.Location = new System.Drawing.Point(4, 40);
			this.tabCoreClientProperties.Name = "tabCoreClientProperties";
			this.tabCoreClientProperties.Size = new System.Drawing.Size(501, 274);
			this.tabCoreClientProperties.TabIndex = 1;
			this.tabCoreClientProperties.Text = "Core Client Eigenschaften";
			this.tabCoreClientProperties.UseVisualStyleBackColor = true;
			// 
			// tcClientChannels
			// 
			this.tcClientChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tcClientChannels.Controls.Add(this.tpStartClass);
			this.tcClientChannels.Controls.Add(this.tpTCP);
			this.tcClientChannels.Controls.Add(this.tpIPC);
			this.tcClientChannels.Controls.Add(this.tpClientErweitert);
			this.tcClientChannels.Location = new System.Drawing.Point(0, 3);
			this.tcClientChannels.Name = "tcClientChannels";
			this.tcClientChannels.SelectedIndex = 0;
			this.tcClientChannels.Size = new System.Drawing.Size(498, 239);
			this.tcClientChannels.TabIndex = 0;
			// 
			// tpStartClass
			// 
			this.tpStartClass.Controls.Add(this.chkEnableLogs);
			this.tpStartClass.Controls.Add(this.lbLogging);
			this.tpStartClass.Controls.Add(this.txtClientStartClassAssemblyName);
			this.tpStartClass.Controls.Add(this.lblClientStartClassAssemblyName);
			this.tpStartClass.Controls.Add(this.txtClientStartClassName);
			this.tpStartClass.Controls.Add(this.lblClientStartClassName);
			this.tpStartClass.Location = new System.Drawing.Point(4, 22);
			this.tpStartClass.Name = "tpStartClass";
			this.tpStartClass.Size = new System.Drawing.Size(490, 213);
			this.tpStartClass.TabIndex = 2;
			this.tpStartClass.Text = "StartClass";
			this.tpStartClass.UseVisualStyleBackColor = true;
			// 
			// chkEnableLogs
			// 
			this.chkEnableLogs.Location = new System.Drawing.Point(159, 62);
			this.chkEnableLogs.Name = "chkEnableLogs";
			this.chkEnableLogs.Size = new System.Drawing.Size(32, 16);
			this.chkEnableLogs.TabIndex = 5;
			// 
			// lbLogging
			// 
			this.lbLogging.Location = new System.Drawing.Point(3, 63);
			this.lbLogging.Name = "lbLogging";
			this.lbLogging.Size = new System.Drawing.Size(150, 13);
			this.lbLogging.TabIndex = 4;
			this.lbLogging.Text = "Client-Logging:";
			// 
			// txtClientStartClassAssemblyName
			// 
			this.txtClientStartClassAssemblyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientStartClassAssemblyName.Location = new System.Drawing.Point(159, 8);
			this.txtClientStartClassAssemblyName.Name = "txtClientStartClassAssemblyName";
			this.txtClientStartClassAssemblyName.Size = new System.Drawing.Size(328, 21);
			this.txtClientStartClassAssemblyName.TabIndex = 1;
			// 
			// lblClientStartClassAssemblyName
			// 
			this.lblClientStartClassAssemblyName.Location = new System.Drawing.Point(3, 12);
			this.lblClientStartClassAssemblyName.Name = "lblClientStartClassAssemblyName";
			this.lblClientStartClassAssemblyName.Size = new System.Drawing.Size(150, 13);
			this.lblClientStartClassAssemblyName.TabIndex = 0;
			this.lblClientStartClassAssemblyName.Text = "StartClassAssemblyName:";
			// 
			// txtClientStartClassName
			// 
			this.txtClientStartClassName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientStartClassName.Location = new System.Drawing.Point(159, 32);
			this.txtClientStartClassName.Name = "txtClientStartClassName";
			this.txtClientStartClassName.Size = new System.Drawing.Size(328, 21);
			this.txtClientStartClassName.TabIndex = 3;
			// 
			// lblClientStartClassName
			// 
			this.lblClientStartClassName.Location = new System.Drawing.Point(3, 36);
			this.lblClientStartClassName.Name = "lblClientStartClassName";
			this.lblClientStartClassName.Size = new System.Drawing.Size(150, 13);
			this.lblClientStartClassName.TabIndex = 2;
			this.lblClientStartClassName.Text = "StartClassName:";
			// 
			// tpTCP
			// 
			this.tpTCP.Controls.Add(this.radSCTAbsolute);
			this.tpTCP.Controls.Add(this.radSCTRelative);
			this.tpTCP.Controls.Add(this.txtClientSideMinPortNumber);
			this.tpTCP.Controls.Add(this.lblClientSideMinPortNumber);
			this.tpTCP.Controls.Add(this.txtClientTCPChannelCount);
			this.tpTCP.Controls.Add(this.txtSocketCacheTimeout);
			this.tpTCP.Controls.Add(this.lbSocketCacheTimeout);
			this.tpTCP.Controls.Add(this.txtTCPBindTo);
			this.tpTCP.Controls.Add(this.label1);
			this.tpTCP.Controls.Add(this.lblClientSideMaxPortNumber);
			this.tpTCP.Controls.Add(this.txtClientSideMaxPortNumber);
			this.tpTCP.Controls.Add(this.lblClientChannelCount);
			this.tpTCP.Location = new System.Drawing.Point(4, 22);
			this.tpTCP.Name = "tpTCP";
			this.tpTCP.Padding = new System.Windows.Forms.Padding(3);
			this.tpTCP.Size = new System.Drawing.Size(490, 213);
			this.tpTCP.TabIndex = 0;
			this.tpTCP.Text = "TCP";
			this.tpTCP.UseVisualStyleBackColor = true;
			// 
			// radSCTAbsolute
			// 
			this.radSCTAbsolute.AutoSize = true;
			this.radSCTAbsolute.Location = new System.Drawing.Point(225, 135);
			this.radSCTAbsolute.Name = "radSCTAbsolute";
			this.radSCTAbsolute.Size = new System.Drawing.Size(61, 17);
			this.radSCTAbsolute.TabIndex = 11;
			this.radSCTAbsolute.TabStop = true;
			this.radSCTAbsolute.Text = "Absolut";
			this.radSCTAbsolute.UseVisualStyleBackColor = true;
			// 
			// radSCTRelative
			// 
			this.radSCTRelative.AutoSize = true;
			this.radSCTRelative.Location = new System.Drawing.Point(225, 112);
			this.radSCTRelative.Name = "radSCTRelative";
			this.radSCTRelative.Size = new System.Drawing.Size(110, 17);
			this.radSCTRelative.TabIndex = 10;
			this.radSCTRelative.TabStop = true;
			this.radSCTRelative.Text = "Relative (Default)";
			this.radSCTRelative.UseVisualStyleBackColor = true;
			// 
			// txtClientSideMinPortNumber
			// 
			this.txtClientSideMinPortNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientSideMinPortNumber.Location = new System.Drawing.Point(103, 11);
			this.txtClientSideMinPortNumber.Name = "txtClientSideMinPortNumber";
			this.txtClientSideMinPortNumber.Size = new System.Drawing.Size(381, 21);
			this.txtClientSideMinPortNumber.TabIndex = 1;
			// 
			// lblClientSideMinPortNumber
			// 
			this.lblClientSideMinPortNumber.AutoSize = true;
			this.lblClientSideMinPortNumber.Location = new System.Drawing.Point(5, 15);
			this.lblClientSideMinPortNumber.Name = "lblClientSideMinPortNumber";
			this.lblClientSideMinPortNumber.Size = new System.Drawing.Size(69, 13);
			this.lblClientSideMinPortNumber.TabIndex = 0;
			this.lblClientSideMinPortNumber.Text = "Port-Nr min.:";
			// 
			// txtClientTCPChannelCount
			// 
			this.txtClientTCPChannelCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientTCPChannelCount.Location = new System.Drawing.Point(103, 59);
			this.txtClientTCPChannelCount.Name = "txtClientTCPChannelCount";
			this.txtClientTCPChannelCount.Size = new System.Drawing.Size(381, 21);
			this.txtClientTCPChannelCount.TabIndex = 5;
			// 
			// txtSocketCacheTimeout
			// 
			this.txtSocketCacheTimeout.Location = new System.Drawing.Point(103, 130);
			this.txtSocketCacheTimeout.Name = "txtSocketCacheTimeout";
			this.txtSocketCacheTimeout.Size = new System.Drawing.Size(84, 21);
			this.txtSocketCacheTimeout.TabIndex = 9;
			// 
			// lbSocketCacheTimeout
			// 
			this.lbSocketCacheTimeout.AutoSize = true;
			this.lbSocketCacheTimeout.Location = new System.Drawing.Point(5, 112);
			this.lbSocketCacheTimeout.Name = "lbSocketCacheTimeout";
			this.lbSocketCacheTimeout.Size = new System.Drawing.Size(131, 13);
			this.lbSocketCacheTimeout.TabIndex = 8;
			this.lbSocketCacheTimeout.Text = "SocketCache-Timeout [s]:";
			// 
			// txtTCPBindTo
			// 
			this.txtTCPBindTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtTCPBindTo.Location = new System.Drawing.Point(103, 82);
			this.txtTCPBindTo.Name = "txtTCPBindTo";
			this.txtTCPBindTo.Size = new System.Drawing.Size(381, 21);
			this.txtTCPBindTo.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(5, 86);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Bind-To:";
			// 
			// lblClientSideMaxPortNumber
			// 
			this.lblClientSideMaxPortNumber.AutoSize = true;
			this.lblClientSideMaxPortNumber.Location = new System.Drawing.Point(5, 39);
			this.lblClientSideMaxPortNumber.Name = "lblClientSideMaxPortNumber";
			this.lblClientSideMaxPortNumber.Size = new System.Drawing.Size(77, 13);
			this.lblClientSideMaxPortNumber.TabIndex = 2;
			this.lblClientSideMaxPortNumber.Text = "Port-Nr. max.:";
			// 
			// txtClientSideMaxPortNumber
			// 
			this.txtClientSideMaxPortNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientSideMaxPortNumber.Location = new System.Drawing.Point(103, 35);
			this.txtClientSideMaxPortNumber.Name = "txtClientSideMaxPortNumber";
			this.txtClientSideMaxPortNumber.Size = new System.Drawing.Size(381, 21);
			this.txtClientSideMaxPortNumber.TabIndex = 3;
			// 
			// lblClientChannelCount
			// 
			this.lblClientChannelCount.AutoSize = true;
			this.lblClientChannelCount.Location = new System.Drawing.Point(5, 63);
			this.lblClientChannelCount.Name = "lblClientChannelCount";
			this.lblClientChannelCount.Size = new System.Drawing.Size(83, 13);
			this.lblClientChannelCount.TabIndex = 4;
			this.lblClientChannelCount.Text = "Channel-Count:";
			// 
			// tpIPC
			// 
			this.tpIPC.Controls.Add(this.txtIPCMinCounter);
			this.tpIPC.Controls.Add(this.lbIPCMaxCounter);
			this.tpIPC.Controls.Add(this.lbIPCChannelCount);
			this.tpIPC.Controls.Add(this.lbIPCMinCounter);
			this.tpIPC.Controls.Add(this.txtIPCMaxCounter);
			this.tpIPC.Controls.Add(this.txtClientIPCChannelCount);
			this.tpIPC.Location = new System.Drawing.Point(4, 22);
			this.tpIPC.Name = "tpIPC";
			this.tpIPC.Padding = new System.Windows.Forms.Padding(3);
			this.tpIPC.Size = new System.Drawing.Size(490, 213);
			this.tpIPC.TabIndex = 1;
			this.tpIPC.Text = "IPC";
			this.tpIPC.UseVisualStyleBackColor = true;
			// 
			// txtIPCMinCounter
			// 
			this.txtIPCMinCounter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtIPCMinCounter.Location = new System.Drawing.Point(88, 6);
			this.txtIPCMinCounter.Name = "txtIPCMinCounter";
			this.txtIPCMinCounter.Size = new System.Drawing.Size(396, 21);
			this.txtIPCMinCounter.TabIndex = 1;
			// 
			// lbIPCMaxCounter
			// 
			this.lbIPCMaxCounter.AutoSize = true;
			this.lbIPCMaxCounter.Location = new System.Drawing.Point(4, 33);
			this.lbIPCMaxCounter.Name = "lbIPCMaxCounter";
			this.lbIPCMaxCounter.Size = new System.Drawing.Size(77, 13);
			this.lbIPCMaxCounter.TabIndex = 2;
			this.lbIPCMaxCounter.Text = "Counter max.:";
			// 
			// lbIPCChannelCount
			// 
			this.lbIPCChannelCount.AutoSize = true;
			this.lbIPCChannelCount.Location = new System.Drawing.Point(4, 57);
			this.lbIPCChannelCount.Name = "lbIPCChannelCount";
			this.lbIPCChannelCount.Size = new System.Drawing.Size(83, 13);
			this.lbIPCChannelCount.TabIndex = 4;
			this.lbIPCChannelCount.Text = "Channel-Count:";
			// 
			// lbIPCMinCounter
			// 
			this.lbIPCMinCounter.AutoSize = true;
			this.lbIPCMinCounter.Location = new System.Drawing.Point(4, 9);
			this.lbIPCMinCounter.Name = "lbIPCMinCounter";
			this.lbIPCMinCounter.Size = new System.Drawing.Size(73, 13);
			this.lbIPCMinCounter.TabIndex = 0;
			this.lbIPCMinCounter.Text = "Counter min.:";
			// 
			// txtIPCMaxCounter
			// 
			this.txtIPCMaxCounter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtIPCMaxCounter.Location = new System.Drawing.Point(88, 30);
			this.txtIPCMaxCounter.Name = "txtIPCMaxCounter";
			this.txtIPCMaxCounter.Size = new System.Drawing.Size(396, 21);
			this.txtIPCMaxCounter.TabIndex = 3;
			// 
			// txtClientIPCChannelCount
			// 
			this.txtClientIPCChannelCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtClientIPCChannelCount.Location = new System.Drawing.Point(88, 54);
			this.txtClientIPCChannelCount.Name = "txtClientIPCChannelCount";
			this.txtClientIPCChannelCount.Size = new System.Drawing.Size(396, 21);
			this.txtClientIPCChannelCount.TabIndex = 5;
			// 
			// tpClientErweitert
			// 
			this.tpClientErweitert.Controls.Add(this.grpClientAppSettings);
			this.tpClientErweitert.Location = new System.Drawing.Point(4, 22);
			this.tpClientErweitert.Name = "tpClientErweitert";
			this.tpClientErweitert.Padding = new System.Windows.Forms.Padding(4);
			this.tpClientErweitert.Size = new System.Drawing.Size(490, 213);
			this.tpClientErweitert.TabIndex = 3;
			this.tpClientErweitert.Text = "Erweitert";
			this.tpClientErweitert.UseVisualStyleBackColor = true;
			// 
			// grpClientAppSettings
			// 
			this.grpClientAppSettings.Controls.Add(this.rtbClientAppSettings);
			this.grpClientAppSettings.Controls.Add(this.aslClientAppSettings);
			this.grpClientAppSettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpClientAppSettings.Location = new System.Drawing.Point(4, 4);
			this.grpClientAppSettings.Name = "grpClientAppSettings";
			this.grpClientAppSettings.Size = new System.Drawing.Size(482, 134);
			this.grpClientAppSettings.TabIndex = 1;
			this.grpClientAppSettings.TabStop = false;
			this.grpClientAppSettings.Text = "Zusätzliche Client-AppSetting-Eigenschaften";
			// 
			// rtbClientAppSettings
			// 
			this.rtbClientAppSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbClientAppSettings.Location = new System.Drawing.Point(3, 31);
			this.rtbClientAppSettings.Name = "rtbClientAppSettings";
			this.rtbClientAppSettings.Size = new System.Drawing.Size(476, 100);
			this.rtbClientAppSettings.TabIndex = 1;
			this.rtbClientAppSettings.Text = "";
			// 
			// aslClientAppSettings
			// 
			this.aslClientAppSettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.aslClientAppSettings.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.aslClientAppSettings.Lines = new string[] {
        "Ein AppSettings-Eintrag pro Zeile. Syntax: Key=Value"};
			this.aslClientAppSettings.Location = new System.Drawing.Point(3, 17);
			this.aslClientAppSettings.Name = "aslClientAppSettings";
			this.aslClientAppSettings.Size = new System.Drawing.Size(476, 14);
			this.aslClientAppSettings.TabIndex = 0;
			this.aslClientAppSettings.Text = "Ein AppSettings-Eintrag pro Zeile. Syntax: Key=Value";
			// 
			// tabSonstiges
			// 
			this.tabSonstiges.Controls.Add(this.grpGarbaeCollector);
			this.tabSonstiges.Controls.Add(this.grbSQLBehaviour);
			this.tabSonstiges.Controls.Add(this.txtLogFileSize);
			this.tabSonstiges.Controls.Add(this.lbMaxLogSize);
			this.tabSonstiges.Location = new System.Drawing.Point(4, 40);
			this.tabSonstiges.Name = "tabSonstiges";
			this.tabSonstiges.Size = new System.Drawing.Size(501, 274);
			this.tabSonstiges.TabIndex = 4;
			this.tabSonstiges.Text = "Sonstiges";
			this.tabSonstiges.UseVisualStyleBackColor = true;
			// 
			// grpGarbaeCollector
			// 
			this.grpGarbaeCollector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpGarbaeCollector.Controls.Add(this.chkGCCollectorAktiv);
			this.grpGarbaeCollector.Controls.Add(this.lblGCCollectorAktiv);
			this.grpGarbaeCollector.Controls.Add(this.txtSpeichergrenzeGCCollector);
			this.grpGarbaeCollector.Controls.Add(this.lblGCSpeichergrenze);
			this.grpGarbaeCollector.Controls.Add(this.txtIntervalGCCollector);
			this.grpGarbaeCollector.Controls.Add(this.lblGCIntervall);
			this.grpGarbaeCollector.Location = new System.Drawing.Point(8, 8);
			this.grpGarbaeCollector.Name = "grpGarbaeCollector";
			this.grpGarbaeCollector.Size = new System.Drawing.Size(485, 96);
			this.grpGarbaeCollector.TabIndex = 0;
			this.grpGarbaeCollector.TabStop = false;
			this.grpGarbaeCollector.Text = "Garbage Collector Eigenschaften";
			// 
			// chkGCCollectorAktiv
			// 
			this.chkGCCollectorAktiv.Location = new System.Drawing.Point(168, 16);
			this.chkGCCollectorAktiv.Name = "chkGCCollectorAktiv";
			this.chkGCCollectorAktiv.Size = new System.Drawing.Size(16, 24);
			this.chkGCCollectorAktiv.TabIndex = 1;
			// 
			// lblGCCollectorAktiv
			// 
			this.lblGCCollectorAktiv.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblGCCollectorAktiv.Location = new System.Drawing.Point(12, 20);
			this.lblGCCollectorAktiv.Name = "lblGCCollectorAktiv";
			this.lblGCCollectorAktiv.Size = new System.Drawing.Size(148, 16);
			this.lblGCCollectorAktiv.TabIndex = 0;
			this.lblGCCollectorAktiv.Text = "GC-Collector aktiv:";
			// 
			// txtSpeichergrenzeGCCollector
			// 
			this.txtSpeichergrenzeGCCollector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSpeichergrenzeGCCollector.Location = new System.Drawing.Point(168, 64);
			this.txtSpeichergrenzeGCCollector.Name = "txtSpeichergrenzeGCCollector";
			this.txtSpeichergrenzeGCCollector.Size = new System.Drawing.Size(309, 21);
			this.txtSpeichergrenzeGCCollector.TabIndex = 5;
			// 
			// lblGCSpeichergrenze
			// 
			this.lblGCSpeichergrenze.Location = new System.Drawing.Point(12, 64);
			this.lblGCSpeichergrenze.Name = "lblGCSpeichergrenze";
			this.lblGCSpeichergrenze.Size = new System.Drawing.Size(148, 16);
			this.lblGCSpeichergrenze.TabIndex = 4;
			this.lblGCSpeichergrenze.Text = "Speichergrenzwert (KBytes):";
			// 
			// txtIntervalGCCollector
			// 
			this.txtIntervalGCCollector.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtIntervalGCCollector.Location = new System.Drawing.Point(168, 40);
			this.txtIntervalGCCollector.Name = "txtIntervalGCCollector";
			this.txtIntervalGCCollector.Size = new System.Drawing.Size(309, 21);
			this.txtIntervalGCCollector.TabIndex = 3;
			// 
			// lblGCIntervall
			// 
			this.lblGCIntervall.AutoSize = true;
			this.lblGCIntervall.Location = new System.Drawing.Point(12, 40);
			this.lblGCIntervall.Name = "lblGCIntervall";
			this.lblGCIntervall.Size = new System.Drawing.Size(78, 13);
			this.lblGCIntervall.TabIndex = 2;
			this.lblGCIntervall.Text = "Intervall (min):";
			// 
			// grbSQLBehaviour
			// 
			this.grbSQLBehaviour.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grbSQLBehaviour.Controls.Add(this.txtDefSqlWorkerRetryCount);
			this.grbSQLBehaviour.Controls.Add(this.lbDefSqlWRC);
			this.grbSQLBehaviour.Controls.Add(this.txtStdSQLCmdTimeout);
			this.grbSQLBehaviour.Controls.Add(this.lbDefSqlCTO);
			this.grbSQLBehaviour.Controls.Add(this.lbDefCTosSec);
			this.grbSQLBehaviour.Controls.Add(this.lbMaxPoolSize);
			this.grbSQLBehaviour.Controls.Add(this.txtMaxSQLPoolSize);
			this.grbSQLBehaviour.Location = new System.Drawing.Point(8, 108);
			this.grbSQLBehaviour.Name = "grbSQLBehaviour";
			this.grbSQLBehaviour.Size = new System.Drawing.Size(485, 92);
			this.grbSQLBehaviour.TabIndex = 1;
			this.grbSQLBehaviour.TabStop = false;
			this.grbSQLBehaviour.Text = "SQL-Verhalten";
			// 
			// txtDefSqlWorkerRetryCount
			// 
			this.txtDefSqlWorkerRetryCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDefSqlWorkerRetryCount.Location = new System.Drawing.Point(168, 40);
			this.txtDefSqlWorkerRetryCount.Name = "txtDefSqlWorkerRetryCount";
			this.txtDefSqlWorkerRetryCount.Size = new System.Drawing.Size(309, 21);
			this.txtDefSqlWorkerRetryCount.TabIndex = 4;
			// 
			// lbDefSqlWRC
			// 
			this.lbDefSqlWRC.Location = new System.Drawing.Point(12, 40);
			this.lbDefSqlWRC.Name = "lbDefSqlWRC";
			this.lbDefSqlWRC.Size = new System.Drawing.Size(148, 20);
			this.lbDefSqlWRC.TabIndex = 3;
			this.lbDefSqlWRC.Text = "Std. SQL-Worker Retries:";
			this.lbDefSqlWRC.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtStdSQLCmdTimeout
			// 
			this.txtStdSQLCmdTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtStdSQLCmdTimeout.Location = new System.Drawing.Point(168, 16);
			this.txtStdSQLCmdTimeout.Name = "txtStdSQLCmdTimeout";
			this.txtStdSQLCmdTimeout.Size = new System.Drawing.Size(285, 21);
			this.txtStdSQLCmdTimeout.TabIndex = 1;
			// 
			// lbDefSqlCTO
			// 
			this.lbDefSqlCTO.Location = new System.Drawing.Point(12, 16);
			this.lbDefSqlCTO.Name = "lbDefSqlCTO";
			this.lbDefSqlCTO.Size = new System.Drawing.Size(150, 20);
			this.lbDefSqlCTO.TabIndex = 0;
			this.lbDefSqlCTO.Text = "Std. SQLCommand-Timeout:";
			this.lbDefSqlCTO.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbDefCTosSec
			// 
			this.lbDefCTosSec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbDefCTosSec.Location = new System.Drawing.Point(461, 16);
			this.lbDefCTosSec.Name = "lbDefCTosSec";
			this.lbDefCTosSec.Size = new System.Drawing.Size(16, 20);
			this.lbDefCTosSec.TabIndex = 2;
			this.lbDefCTosSec.Text = "s";
			this.lbDefCTosSec.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbMaxPoolSize
			// 
			this.lbMaxPoolSize.Location = new System.Drawing.Point(12, 64);
			this.lbMaxPoolSize.Name = "lbMaxPoolSize";
			this.lbMaxPoolSize.Size = new System.Drawing.Size(148, 20);
			this.lbMaxPoolSize.TabIndex = 5;
			this.lbMaxPoolSize.Text = "SQL Max. Pool Size:";
			this.lbMaxPoolSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtMaxSQLPoolSize
			// 
			this.txtMaxSQLPoolSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMaxSQLPoolSize.Location = new System.Drawing.Point(168, 64);
			this.txtMaxSQLPoolSize.Name = "txtMaxSQLPoolSize";
			this.txtMaxSQLPoolSize.Size = new System.Drawing.Size(309, 21);
			this.txtMaxSQLPoolSize.TabIndex = 6;
			// 
			// txtLogFileSize
			// 
			this.txtLogFileSize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtLogFileSize.Location = new System.Drawing.Point(176, 208);
			this.txtLogFileSize.Name = "txtLogFileSize";
			this.txtLogFileSize.Size = new System.Drawing.Size(309, 21);
			this.txtLogFileSize.TabIndex = 3;
			this.txtLogFileSize.Text = "5120";
			// 
			// lbMaxLogSize
			// 
			this.lbMaxLogSize.Location = new System.Drawing.Point(8, 208);
			this.lbMaxLogSize.Name = "lbMaxLogSize";
			this.lbMaxLogSize.Size = new System.Drawing.Size(144, 20);
			this.lbMaxLogSize.TabIndex = 2;
			this.lbMaxLogSize.Text = "Max. Logdateigrösse (KB):";
			this.lbMaxLogSize.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tpThreadPool
			// 
			this.tpThreadPool.Controls.Add(this.grpThrotteling);
			this.tpThreadPool.Controls.Add(this.groupBox2);
			this.tpThreadPool.Location = new System.Drawing.Point(4, 40);
			this.tpThreadPool.Name = "tpThreadPool";
			this.tpThreadPool.Padding = new System.Windows.Forms.Padding(3);
			this.tpThreadPool.Size = new System.Drawing.Size(501, 274);
			this.tpThreadPool.TabIndex = 7;
			this.tpThreadPool.Text = "ThreadPool";
			this.tpThreadPool.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox2.AutoSize = true;
			this.groupBox2.Controls.Add(this.lbInfo);
			this.groupBox2.Controls.Add(this.txtMinIOCompletionPortThreads);
			this.groupBox2.Controls.Add(this.label5);
			this.groupBox2.Controls.Add(this.txtMinWorkerThreads);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Location = new System.Drawing.Point(6, 6);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(487, 101);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "ThreadPool Eigenschaften";
			// 
			// lbInfo
			// 
			this.lbInfo.AutoSize = true;
			this.lbInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lbInfo.Location = new System.Drawing.Point(6, 71);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(354, 13);
			this.lbInfo.TabIndex = 4;
			this.lbInfo.Text = "\"0\" bedeutet Standardwert, automatisch vom System bestimmen lassen!";
			// 
			// txtMinIOCompletionPortThreads
			// 
			this.txtMinIOCompletionPortThreads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMinIOCompletionPortThreads.Location = new System.Drawing.Point(192, 47);
			this.txtMinIOCompletionPortThreads.Name = "txtMinIOCompletionPortThreads";
			this.txtMinIOCompletionPortThreads.Size = new System.Drawing.Size(56, 21);
			this.txtMinIOCompletionPortThreads.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 50);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(173, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "Min. I/O-Port-Completion Threads:";
			// 
			// txtMinWorkerThreads
			// 
			this.txtMinWorkerThreads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtMinWorkerThreads.Location = new System.Drawing.Point(192, 20);
			this.txtMinWorkerThreads.Name = "txtMinWorkerThreads";
			this.txtMinWorkerThreads.Size = new System.Drawing.Size(56, 21);
			this.txtMinWorkerThreads.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(6, 23);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(112, 13);
			this.label6.TabIndex = 0;
			this.label6.Text = "Min. Worker-Threads:";
			// 
			// tabHost
			// 
			this.tabHost.Controls.Add(this.groupBox1);
			this.tabHost.Location = new System.Drawing.Point(4, 40);
			this.tabHost.Name = "tabHost";
			this.tabHost.Size = new System.Drawing.Size(501, 274);
			this.tabHost.TabIndex = 3;
			this.tabHost.Text = "Host";
			this.tabHost.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.lbCustomJLogDir);
			this.groupBox1.Controls.Add(this.txtCustomJLogDir);
			this.groupBox1.Controls.Add(this.lbRemoteShare);
			this.groupBox1.Controls.Add(this.lbHost);
			this.groupBox1.Controls.Add(this.txtRemoteShare);
			this.groupBox1.Controls.Add(this.txtHost);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(495, 184);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Host Eigenschaften:";
			// 
			// lbCustomJLogDir
			// 
			this.lbCustomJLogDir.AutoSize = true;
			this.lbCustomJLogDir.Location = new System.Drawing.Point(12, 80);
			this.lbCustomJLogDir.Name = "lbCustomJLogDir";
			this.lbCustomJLogDir.Size = new System.Drawing.Size(121, 13);
			this.lbCustomJLogDir.TabIndex = 4;
			this.lbCustomJLogDir.Text = "Abweichendes JLog Dir:";
			this.lbCustomJLogDir.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtCustomJLogDir
			// 
			this.txtCustomJLogDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtCustomJLogDir.Location = new System.Drawing.Point(170, 77);
			this.txtCustomJLogDir.Name = "txtCustomJLogDir";
			this.txtCustomJLogDir.Size = new System.Drawing.Size(319, 21);
			this.txtCustomJLogDir.TabIndex = 5;
			// 
			// lbRemoteShare
			// 
			this.lbRemoteShare.AutoSize = true;
			this.lbRemoteShare.Location = new System.Drawing.Point(12, 51);
			this.lbRemoteShare.Name = "lbRemoteShare";
			this.lbRemoteShare.Size = new System.Drawing.Size(79, 13);
			this.lbRemoteShare.TabIndex = 2;
			this.lbRemoteShare.Text = "Remote Share:";
			this.lbRemoteShare.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbHost
			// 
			this.lbHost.AutoSize = true;
			this.lbHost.Location = new System.Drawing.Point(12, 24);
			this.lbHost.Name = "lbHost";
			this.lbHost.Size = new System.Drawing.Size(33, 13);
			this.lbHost.TabIndex = 0;
			this.lbHost.Text = "Host:";
			this.lbHost.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtRemoteShare
			// 
			this.txtRemoteShare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtRemoteShare.Location = new System.Drawing.Point(170, 48);
			this.txtRemoteShare.Name = "txtRemoteShare";
			this.txtRemoteShare.Size = new System.Drawing.Size(319, 21);
			this.txtRemoteShare.TabIndex = 3;
			// 
			// txtHost
			// 
			this.txtHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtHost.Location = new System.Drawing.Point(170, 21);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(319, 21);
			this.txtHost.TabIndex = 1;
			// 
			// tabCoreServiceProperties
			// 
			this.tabCoreServiceProperties.Controls.Add(this.grpCoreServiceProperties);
			this.tabCoreServiceProperties.Location = new System.Drawing.Point(4, 40);
			this.tabCoreServiceProperties.Name = "tabCoreServiceProperties";
			this.tabCoreServiceProperties.Size = new System.Drawing.Size(501, 274);
			this.tabCoreServiceProperties.TabIndex = 2;
			this.tabCoreServiceProperties.Text = "Core Service Eigenschaften";
			this.tabCoreServiceProperties.UseVisualStyleBackColor = true;
			// 
			// grpCoreServiceProperties
			// 
			this.grpCoreServiceProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpCoreServiceProperties.Controls.Add(this.txtDependendServices);
			this.grpCoreServiceProperties.Controls.Add(this.txtServiceEventSourceName);
			this.grpCoreServiceProperties.Controls.Add(this.txtServiceName);
			this.grpCoreServiceProperties.Controls.Add(this.lblServiceUserName);
			this.grpCoreServiceProperties.Controls.Add(this.txtServiceEventLogName);
			this.grpCoreServiceProperties.Controls.Add(this.txtServiceUserName);
			this.grpCoreServiceProperties.Controls.Add(this.lblServicePassword);
			this.grpCoreServiceProperties.Controls.Add(this.txtServicePassword);
			this.grpCoreServiceProperties.Controls.Add(this.cboServiceAccountType);
			this.grpCoreServiceProperties.Controls.Add(this.lblServiceAccountType);
			this.grpCoreServiceProperties.Controls.Add(this.label2);
			this.grpCoreServiceProperties.Controls.Add(this.lblServiceEventLogName);
			this.grpCoreServiceProperties.Controls.Add(this.lblServiceEventSourceName);
			this.grpCoreServiceProperties.Controls.Add(this.lblServiceName);
			this.grpCoreServiceProperties.Location = new System.Drawing.Point(8, 8);
			this.grpCoreServiceProperties.Name = "grpCoreServiceProperties";
			this.grpCoreServiceProperties.Size = new System.Drawing.Size(487, 191);
			this.grpCoreServiceProperties.TabIndex = 0;
			this.grpCoreServiceProperties.TabStop = false;
			this.grpCoreServiceProperties.Text = "Core Service Eigenschaften:";
			// 
			// txtDependendServices
			// 
			this.txtDependendServices.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtDependendServices.Location = new System.Drawing.Point(168, 162);
			this.txtDependendServices.Name = "txtDependendServices";
			this.txtDependendServices.Size = new System.Drawing.Size(311, 21);
			this.txtDependendServices.TabIndex = 13;
			// 
			// txtServiceEventSourceName
			// 
			this.txtServiceEventSourceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceEventSourceName.Location = new System.Drawing.Point(168, 136);
			this.txtServiceEventSourceName.Name = "txtServiceEventSourceName";
			this.txtServiceEventSourceName.Size = new System.Drawing.Size(311, 21);
			this.txtServiceEventSourceName.TabIndex = 11;
			// 
			// txtServiceName
			// 
			this.txtServiceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceName.Location = new System.Drawing.Point(168, 40);
			this.txtServiceName.Name = "txtServiceName";
			this.txtServiceName.Size = new System.Drawing.Size(311, 21);
			this.txtServiceName.TabIndex = 3;
			// 
			// lblServiceUserName
			// 
			this.lblServiceUserName.Location = new System.Drawing.Point(12, 67);
			this.lblServiceUserName.Name = "lblServiceUserName";
			this.lblServiceUserName.Size = new System.Drawing.Size(150, 20);
			this.lblServiceUserName.TabIndex = 4;
			this.lblServiceUserName.Text = "ServiceUserName:";
			// 
			// txtServiceEventLogName
			// 
			this.txtServiceEventLogName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceEventLogName.Location = new System.Drawing.Point(168, 112);
			this.txtServiceEventLogName.Name = "txtServiceEventLogName";
			this.txtServiceEventLogName.Size = new System.Drawing.Size(311, 21);
			this.txtServiceEventLogName.TabIndex = 9;
			// 
			// txtServiceUserName
			// 
			this.txtServiceUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServiceUserName.Location = new System.Drawing.Point(168, 64);
			this.txtServiceUserName.Name = "txtServiceUserName";
			this.txtServiceUserName.Size = new System.Drawing.Size(311, 21);
			this.txtServiceUserName.TabIndex = 5;
			// 
			// lblServicePassword
			// 
			this.lblServicePassword.Location = new System.Drawing.Point(12, 91);
			this.lblServicePassword.Name = "lblServicePassword";
			this.lblServicePassword.Size = new System.Drawing.Size(150, 20);
			this.lblServicePassword.TabIndex = 6;
			this.lblServicePassword.Text = "ServicePassword:";
			// 
			// txtServicePassword
			// 
			this.txtServicePassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServicePassword.Location = new System.Drawing.Point(168, 88);
			this.txtServicePassword.Name = "txtServicePassword";
			this.txtServicePassword.PasswordChar = '*';
			this.txtServicePassword.Size = new System.Drawing.Size(311, 21);
			this.txtServicePassword.TabIndex = 7;
			// 
			// cboServiceAccountType
			// 
			this.cboServiceAccountType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cboServiceAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboServiceAccountType.Location = new System.Drawing.Point(168, 16);
			this.cboServiceAccountType.Name = "cboServiceAccountType";
			this.cboServiceAccountType.Size = new System.Drawing.Size(311, 21);
			this.cboServiceAccountType.TabIndex = 1;
			// 
			// lblServiceAccountType
			// 
			this.lblServiceAccountType.Location = new System.Drawing.Point(12, 19);
			this.lblServiceAccountType.Name = "lblServiceAccountType";
			this.lblServiceAccountType.Size = new System.Drawing.Size(150, 20);
			this.lblServiceAccountType.TabIndex = 0;
			this.lblServiceAccountType.Text = "ServiceAccountType:";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 165);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(150, 20);
			this.label2.TabIndex = 12;
			this.label2.Text = "DependendServices:";
			// 
			// lblServiceEventLogName
			// 
			this.lblServiceEventLogName.Location = new System.Drawing.Point(12, 115);
			this.lblServiceEventLogName.Name = "lblServiceEventLogName";
			this.lblServiceEventLogName.Size = new System.Drawing.Size(150, 20);
			this.lblServiceEventLogName.TabIndex = 8;
			this.lblServiceEventLogName.Text = "ServiceEventLogName:";
			// 
			// lblServiceEventSourceName
			// 
			this.lblServiceEventSourceName.Location = new System.Drawing.Point(12, 139);
			this.lblServiceEventSourceName.Name = "lblServiceEventSourceName";
			this.lblServiceEventSourceName.Size = new System.Drawing.Size(150, 20);
			this.lblServiceEventSourceName.TabIndex = 10;
			this.lblServiceEventSourceName.Text = "ServiceEventSourceName:";
			// 
			// lblServiceName
			// 
			this.lblServiceName.Location = new System.Drawing.Point(12, 43);
			this.lblServiceName.Name = "lblServiceName";
			this.lblServiceName.Size = new System.Drawing.Size(150, 20);
			this.lblServiceName.TabIndex = 2;
			this.lblServiceName.Text = "ServiceName:";
			// 
			// tpWebService
			// 
			this.tpWebService.Controls.Add(this.chkWebServiceEnabled);
			this.tpWebService.Location = new System.Drawing.Point(4, 40);
			this.tpWebService.Name = "tpWebService";
			this.tpWebService.Size = new System.Drawing.Size(501, 274);
			this.tpWebService.TabIndex = 5;
			this.tpWebService.Text = "WebService";
			this.tpWebService.UseVisualStyleBackColor = true;
			// 
			// chkWebServiceEnabled
			// 
			this.chkWebServiceEnabled.Location = new System.Drawing.Point(13, 14);
			this.chkWebServiceEnabled.Name = "chkWebServiceEnabled";
			this.chkWebServiceEnabled.Size = new System.Drawing.Size(164, 16);
			this.chkWebServiceEnabled.TabIndex = 17;
			this.chkWebServiceEnabled.Text = "WebService aktiviert";
			// 
			// tpAdvanced
			// 
			this.tpAdvanced.Controls.Add(this.grpSecManPerformance);
			this.tpAdvanced.Controls.Add(this.grpAppEnabledProcessorCount);
			this.tpAdvanced.Controls.Add(this.grpAdditionalAppSettings);
			this.tpAdvanced.Location = new System.Drawing.Point(4, 40);
			this.tpAdvanced.Name = "tpAdvanced";
			this.tpAdvanced.Padding = new System.Windows.Forms.Padding(3);
			this.tpAdvanced.Size = new System.Drawing.Size(501, 274);
			this.tpAdvanced.TabIndex = 6;
			this.tpAdvanced.Text = "Erweitert";
			this.tpAdvanced.UseVisualStyleBackColor = true;
			// 
			// grpSecManPerformance
			// 
			this.grpSecManPerformance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpSecManPerformance.Controls.Add(this.chkSecManPerformanceLogs);
			this.grpSecManPerformance.Location = new System.Drawing.Point(3, 184);
			this.grpSecManPerformance.Name = "grpSecManPerformance";
			this.grpSecManPerformance.Size = new System.Drawing.Size(495, 42);
			this.grpSecManPerformance.TabIndex = 2;
			this.grpSecManPerformance.TabStop = false;
			// 
			// chkSecManPerformanceLogs
			// 
			this.chkSecManPerformanceLogs.AutoSize = true;
			this.chkSecManPerformanceLogs.Location = new System.Drawing.Point(11, 16);
			this.chkSecManPerformanceLogs.Name = "chkSecManPerformanceLogs";
			this.chkSecManPerformanceLogs.Size = new System.Drawing.Size(245, 17);
			this.chkSecManPerformanceLogs.TabIndex = 0;
			this.chkSecManPerformanceLogs.Text = "SecurityManager-Performance-Logs anführen";
			this.chkSecManPerformanceLogs.UseVisualStyleBackColor = true;
			// 
			// grpAppEnabledProcessorCount
			// 
			this.grpAppEnabledProcessorCount.Controls.Add(this.txtAppEnabledProcessorCount);
			this.grpAppEnabledProcessorCount.Controls.Add(this.label3);
			this.grpAppEnabledProcessorCount.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpAppEnabledProcessorCount.Location = new System.Drawing.Point(3, 137);
			this.grpAppEnabledProcessorCount.Name = "grpAppEnabledProcessorCount";
			this.grpAppEnabledProcessorCount.Size = new System.Drawing.Size(495, 45);
			this.grpAppEnabledProcessorCount.TabIndex = 1;
			this.grpAppEnabledProcessorCount.TabStop = false;
			this.grpAppEnabledProcessorCount.Text = "Applikationsaktivierte Prozessoranzahl";
			// 
			// txtAppEnabledProcessorCount
			// 
			this.txtAppEnabledProcessorCount.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtAppEnabledProcessorCount.Location = new System.Drawing.Point(208, 15);
			this.txtAppEnabledProcessorCount.Name = "txtAppEnabledProcessorCount";
			this.txtAppEnabledProcessorCount.Size = new System.Drawing.Size(279, 21);
			this.txtAppEnabledProcessorCount.TabIndex = 1;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 15);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(194, 20);
			this.label3.TabIndex = 0;
			this.label3.Text = "Anzahl(default=0=automatisch):";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// grpAdditionalAppSettings
			// 
			this.grpAdditionalAppSettings.Controls.Add(this.rtbAppSettings);
			this.grpAdditionalAppSettings.Controls.Add(this.aslInfo);
			this.grpAdditionalAppSettings.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpAdditionalAppSettings.Location = new System.Drawing.Point(3, 3);
			this.grpAdditionalAppSettings.Name = "grpAdditionalAppSettings";
			this.grpAdditionalAppSettings.Size = new System.Drawing.Size(495, 134);
			this.grpAdditionalAppSettings.TabIndex = 0;
			this.grpAdditionalAppSettings.TabStop = false;
			this.grpAdditionalAppSettings.Text = "Zusätzliche AppSetting-Eigenschaften";
			// 
			// rtbAppSettings
			// 
			this.rtbAppSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtbAppSettings.Location = new System.Drawing.Point(3, 31);
			this.rtbAppSettings.Name = "rtbAppSettings";
			this.rtbAppSettings.Size = new System.Drawing.Size(489, 100);
			this.rtbAppSettings.TabIndex = 1;
			this.rtbAppSettings.Text = "";
			// 
			// aslInfo
			// 
			this.aslInfo.Dock = System.Windows.Forms.DockStyle.Top;
			this.aslInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.aslInfo.Lines = new string[] {
        "Ein AppSettings-Eintrag pro Zeile. Syntax: Key=Value"};
			this.aslInfo.Location = new System.Drawing.Point(3, 17);
			this.aslInfo.Name = "aslInfo";
			this.aslInfo.Size = new System.Drawing.Size(489, 14);
			this.aslInfo.TabIndex = 0;
			this.aslInfo.Text = "Ein AppSettings-Eintrag pro Zeile. Syntax: Key=Value";
			// 
			// tpSubscriptions
			// 
			this.tpSubscriptions.Controls.Add(this.grpUdpSubsis);
			this.tpSubscriptions.Location = new System.Drawing.Point(4, 40);
			this.tpSubscriptions.Name = "tpSubscriptions";
			this.tpSubscriptions.Padding = new System.Windows.Forms.Padding(3);
			this.tpSubscriptions.Size = new System.Drawing.Size(501, 274);
			this.tpSubscriptions.TabIndex = 8;
			this.tpSubscriptions.Text = "Subscriptions";
			this.tpSubscriptions.UseVisualStyleBackColor = true;
			// 
			// grpUdpSubsis
			// 
			this.grpUdpSubsis.Controls.Add(this.txtSubsisUDPMaxPort);
			this.grpUdpSubsis.Controls.Add(this.txtSubsisUDPMinPort);
			this.grpUdpSubsis.Controls.Add(this.lbSubsisUDPMaxPort);
			this.grpUdpSubsis.Controls.Add(this.lbSubsisUDPMinPort);
			this.grpUdpSubsis.Controls.Add(this.lblINfo);
			this.grpUdpSubsis.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpUdpSubsis.Location = new System.Drawing.Point(3, 3);
			this.grpUdpSubsis.Name = "grpUdpSubsis";
			this.grpUdpSubsis.Size = new System.Drawing.Size(495, 100);
			this.grpUdpSubsis.TabIndex = 0;
			this.grpUdpSubsis.TabStop = false;
			this.grpUdpSubsis.Text = "UDP-Empfang von Subscriptions";
			// 
			// txtSubsisUDPMaxPort
			// 
			this.txtSubsisUDPMaxPort.Location = new System.Drawing.Point(94, 60);
			this.txtSubsisUDPMaxPort.Name = "txtSubsisUDPMaxPort";
			this.txtSubsisUDPMaxPort.Size = new System.Drawing.Size(100, 21);
			this.txtSubsisUDPMaxPort.TabIndex = 6;
			// 
			// txtSubsisUDPMinPort
			// 
			this.txtSubsisUDPMinPort.Location = new System.Drawing.Point(94, 33);
			this.txtSubsisUDPMinPort.Name = "txtSubsisUDPMinPort";
			this.txtSubsisUDPMinPort.Size = new System.Drawing.Size(100, 21);
			this.txtSubsisUDPMinPort.TabIndex = 7;
			// 
			// lbSubsisUDPMaxPort
			// 
			this.lbSubsisUDPMaxPort.AutoSize = true;
			this.lbSubsisUDPMaxPort.Location = new System.Drawing.Point(7, 63);
			this.lbSubsisUDPMaxPort.Name = "lbSubsisUDPMaxPort";
			this.lbSubsisUDPMaxPort.Size = new System.Drawing.Size(85, 13);
			this.lbSubsisUDPMaxPort.TabIndex = 5;
			this.lbSubsisUDPMaxPort.Text = "UDP Port (max):";
			// 
			// lbSubsisUDPMinPort
			// 
			this.lbSubsisUDPMinPort.AutoSize = true;
			this.lbSubsisUDPMinPort.Location = new System.Drawing.Point(7, 36);
			this.lbSubsisUDPMinPort.Name = "lbSubsisUDPMinPort";
			this.lbSubsisUDPMinPort.Size = new System.Drawing.Size(81, 13);
			this.lbSubsisUDPMinPort.TabIndex = 4;
			this.lbSubsisUDPMinPort.Text = "UDP Port (min):";
			// 
			// lblINfo
			// 
			this.lblINfo.AutoSize = true;
			this.lblINfo.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblINfo.Location = new System.Drawing.Point(6, 17);
			this.lblINfo.Name = "lblINfo";
			this.lblINfo.Size = new System.Drawing.Size(277, 13);
			this.lblINfo.TabIndex = 0;
			this.lblINfo.Text = "Sofern UDP-Subscriptions beim CoreAdmin aktiviert sind:";
			// 
			// grpThrotteling
			// 
			this.grpThrotteling.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.grpThrotteling.Controls.Add(this.chkThrottelingActive);
			this.grpThrotteling.Controls.Add(this.txtThrottelingAccessesPerHour);
			this.grpThrotteling.Controls.Add(this.label4);
			this.grpThrotteling.Location = new System.Drawing.Point(6, 113);
			this.grpThrotteling.Name = "grpThrotteling";
			this.grpThrotteling.Size = new System.Drawing.Size(487, 87);
			this.grpThrotteling.TabIndex = 1;
			this.grpThrotteling.TabStop = false;
			this.grpThrotteling.Text = "Throtteling";
			// 
			// chkThrottelingActive
			// 
			this.chkThrottelingActive.AutoSize = true;
			this.chkThrottelingActive.Location = new System.Drawing.Point(9, 20);
			this.chkThrottelingActive.Name = "chkThrottelingActive";
			this.chkThrottelingActive.Size = new System.Drawing.Size(50, 17);
			this.chkThrottelingActive.TabIndex = 0;
			this.chkThrottelingActive.Text = "Aktiv";
			this.chkThrottelingActive.UseVisualStyleBackColor = true;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 44);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(128, 13);
			this.label4.TabIndex = 0;
			this.label4.Text = "Ziel: Zugriffe pro Stunde:";
			// 
			// txtThrottelingAccessesPerHour
			// 
			this.txtThrottelingAccessesPerHour.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtThrottelingAccessesPerHour.Location = new System.Drawing.Point(192, 41);
			this.txtThrottelingAccessesPerHour.Name = "txtThrottelingAccessesPerHour";
			this.txtThrottelingAccessesPerHour.Size = new System.Drawing.Size(103, 21);
			this.txtThrottelingAccessesPerHour.TabIndex = 1;
			// 
			// DialogCoreProperties
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(527, 366);
			this.Controls.Add(this.regCoreProperties);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(543, 405);
			this.Name = "DialogCoreProperties";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Core Eigenschaften";
			this.regCoreProperties.ResumeLayout(false);
			this.tabCoreProperties.ResumeLayout(false);
			this.grpCoreProperties.ResumeLayout(false);
			this.grpCoreProperties.PerformLayout();
			this.tabCoreClientProperties.ResumeLayout(false);
			this.tcClientChannels.ResumeLayout(false);
			this.tpStartClass.ResumeLayout(false);
			this.tpStartClass.PerformLayout();
			this.tpTCP.ResumeLayout(false);
			this.tpTCP.PerformLayout();
			this.tpIPC.ResumeLayout(false);
			this.tpIPC.PerformLayout();
			this.tpClientErweitert.ResumeLayout(false);
			this.grpClientAppSettings.ResumeLayout(false);
			this.tabSonstiges.ResumeLayout(false);
			this.tabSonstiges.PerformLayout();
			this.grpGarbaeCollector.ResumeLayout(false);
			this.grpGarbaeCollector.PerformLayout();
			this.grbSQLBehaviour.ResumeLayout(false);
			this.grbSQLBehaviour.PerformLayout();
			this.tpThreadPool.ResumeLayout(false);
			this.tpThreadPool.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tabHost.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.tabCoreServiceProperties.ResumeLayout(false);
			this.grpCoreServiceProperties.ResumeLayout(false);
			this.grpCoreServiceProperties.PerformLayout();
			this.tpWebService.ResumeLayout(false);
			this.tpAdvanced.ResumeLayout(false);
			this.grpSecManPerformance.ResumeLayout(false);
			this.grpSecManPerformance.PerformLayout();
			this.grpAppEnabledProcessorCount.ResumeLayout(false);
			this.grpAppEnabledProcessorCount.PerformLayout();
			this.grpAdditionalAppSettings.ResumeLayout(false);
			this.tpSubscriptions.ResumeLayout(false);
			this.grpUdpSubsis.ResumeLayout(false);
			this.grpUdpSubsis.PerformLayout();
			this.grpThrotteling.ResumeLayout(false);
			this.grpThrotteling.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Copies every configuration value into its control. Returns without touching any control
		/// when no configuration was given.
		/// </summary>
		private void InitForm()
		{
			if (_currentCoreConfig != null)
			{
				// The items are cleared before adding so repeated calls cannot duplicate entries.
				// The later IndexOf lookup depends on exactly these four strings.
				this.cboServiceAccountType.Items.Clear();
				this.cboServiceAccountType.Items.Add("LocalSystem");
				this.cboServiceAccountType.Items.Add("User");
				this.cboServiceAccountType.Items.Add("LocalService");
				this.cboServiceAccountType.Items.Add("NetworkService");
				// Registerkarte 1:
				this.txtCoreName.Text = _currentCoreConfig.CoreName;
				this.txtKeyProviderAssemblyName.Text =
					_currentCoreConfig.KeyProviderAssemblyName;
				this.txtKeyProviderClassName.Text = 
					_currentCoreConfig.KeyProviderClassName;
				this.txtStartClassAssemblyName.Text =
				    _currentCoreConfig.StartClassAssemblyName;
				this.txtApplicationName.Text = _currentCoreConfig.ApplicationName;
				this.txtClientTCPChannelCount.Text =
					_currentCoreConfig.ClientTCPChannelCount.ToString();
				this.txtClientSideMaxPortNumber.Text = 
					_currentCoreConfig.ClientSideMaxPortNumber.ToString();
				this.txtClientSideMinPortNumber.Text =
					_currentCoreConfig.ClientSideMinPortNumber.ToString();
				this.txtTCPBindTo.Text = _currentCoreConfig.ClientTCPChannelBindTo;
				// Only Default and AbsoluteTimeout select a radio button. Any other policy leaves
				// both unchecked, and btnOK_Click then saves Default.
				switch (_currentCoreConfig
					.SocketCachePolicy)
				{
					case SocketCachePolicy.Default:	
						this.radSCTRelative.Checked = true;
						break;
					case SocketCachePolicy.AbsoluteTimeout:
						this.radSCTAbsolute.Checked = true;
						break;
				}
				this.txtSocketCacheTimeout.Text = 
					_currentCoreConfig.SocketCacheTimeOutSeconds.ToString();									
				this.txtClientIPCChannelCount.Text = _currentCoreConfig
					.ClientIPCChannelCount.ToString();
				this.txtIPCMaxCounter.Text = _currentCoreConfig
					.ClientSideMaxIPCCounter.ToString();
				this.txtIPCMinCounter.Text = _currentCoreConfig
					.ClientSideMinIPCCounter.ToString();
				this.txtClientStartClassAssemblyName.Text = 
					_currentCoreConfig.ClientStartClassAssemblyName;
				this.txtClientStartClassName.Text =
					_currentCoreConfig.ClientStartClassName;
				// Rebuilds the client settings text from scratch. Each key becomes "key=value",
				// and isFirst puts "\r\n" only between entries, never before the first. Keys A and
				// B with values 1 and 2 give "A=1\r\nB=2", with no blank first or last line.
				this.rtbClientAppSettings.Clear();
				bool isFirst = true;
				foreach (string key in _currentCoreConfig.AdditionalClientAppSettings
					.GetAppSettingKeys())
				{
					string val = _currentCoreConfig.AdditionalClientAppSettings
						.GetAppSetting(key);
					if (isFirst)
					{
						isFirst = false;
					}
					else
					{
						rtbClientAppSettings.AppendText("\r\n");
					}
					rtbClientAppSettings.AppendText(string.Format("{0}={1}", key, val));
				}

				// Selects the first item before the real lookup below, so the combo never starts
				// empty.
				this.cboServiceAccountType.Text = 
					(string)cboServiceAccountType.Items[0];
				// Turns the enum into the matching item text. The lookup below relies on this
				// string being one of the four items added above.
				string serviceAccountType = string.Empty;
				switch (_currentCoreConfig.ServiceAccountType)
				{
					case ServiceAccount.LocalSystem:
						serviceAccountType = "LocalSystem";
						break;
					case ServiceAccount.User:
						serviceAccountType = "User";
						break;
					case ServiceAccount.LocalService:
						serviceAccountType = "LocalService";
						break;
					case ServiceAccount.NetworkService:
						serviceAccountType = "NetworkService";
						break;
				}
				this.cboServiceAccountType.Text = 
					(string)this.cboServiceAccountType.Items[this.cboServiceAccountType.Items
					.IndexOf(serviceAccountType)];
				this.txtServiceEventLogName.Text =
					_currentCoreConfig.ServiceEventLogName;
				this.txtServiceEventSourceName.Text = 
					_currentCoreConfig.ServiceEventSourceName;
				this.txtServiceName.Text = _currentCoreConfig.ServiceName;
				this.txtServicePassword.Text = 
					_currentCoreConfig.ServicePassword;
				this.txtServiceUserName.Text = _currentCoreConfig.ServiceUserName;
				this.txtHost.Text = _currentCoreConfig.MachineName;
				this.txtRemoteShare.Text = _currentCoreConfig.RemoteShareName;
				this.txtCustomJLogDir.Text = _currentCoreConfig.CustomJLoggingDirectory;
				this.chkAutoStartCore.Checked = _currentCoreConfig.AutoStartCore;
				this.chkUseHostNames.Checked = _currentCoreConfig.UseHostNames;
				// Maps the tri-state setting onto the checkbox: False is unchecked, True is
				// checked, and Undefined or any other value is indeterminate.
				switch (_currentCoreConfig.UseServerGC)
				{
					case XMLBoolean.False:
						chkuseServerGCMode.CheckState = CheckState.Unchecked;
						break;
					case XMLBoolean.True:
						chkuseServerGCMode.CheckState = CheckState.Checked;
						break;
					default:
						chkuseServerGCMode.CheckState = CheckState.Indeterminate;
						break;
				}
				this.chkGCCollectorAktiv.Checked = _currentCoreConfig.GCCollectorActive;
				this.txtIntervalGCCollector.Text = _currentCoreConfig
					.GCCollectorIntervallMinutes.ToString();
				this.txtSpeichergrenzeGCCollector.Text = _currentCoreConfig
					.GCCollectorThresholdKBytes.ToString();
				this.txtDefSqlWorkerRetryCount.Text = _currentCoreConfig
					.DefaultSQLWorkerRetryCount.ToString();
				this.txtStdSQLCmdTimeout.Text = 
					_currentCoreConfig.DefaultCommandTimeOutSec.ToString();
				this.txtMaxSQLPoolSize.Text = 
					_currentCoreConfig.SQLMaxPoolSize.ToString();
				this.txtLogFileSize.Text = 
					_currentCoreConfig.MaximumLogSizeKB.ToString();
				this.txtDependendServices.Text = 
					_currentCoreConfig.DependendServiceNames;
				this.chkEnableLogs.Checked = 
					_currentCoreConfig.ClientLogsEnabled;
				this.chkWebServiceEnabled.Checked =
					_currentCoreConfig.WebServicesEnabled;
				// The thread pool page tells the user that 0 means the system picks the value. The
				// saved numbers are shown unchanged.
				this.txtMinIOCompletionPortThreads.Text = 
					_currentCoreConfig.MinCompletionPortThreads.ToString();
				this.txtMinWorkerThreads.Text = 
					_currentCoreConfig.MinWorkerThreads.ToString();
				txtThrottelingAccessesPerHour.Text = 
					_currentCoreConfig.ThrottelingMaximumAccessesPerHour.ToString();
				chkThrottelingActive.Checked = 
					_currentCoreConfig.ThrottelingActive;
				// Same rebuild as the client settings loop, but it reads the server-side
				// additional settings stored directly on the configuration. isFirst is reset so
				// that this list also starts without a leading line break.
				this.rtbAppSettings.Clear();
				isFirst = true;
				foreach (string key in _currentCoreConfig.GetAdditionalAppSettingsKeys())
				{
					string val = _currentCoreConfig.GetAdditionalAppSetting(key);
					if (isFirst)
					{
						isFirst = false;
					}
					else
					{
						rtbAppSettings.AppendText("\r\n");
					}
					rtbAppSettings.AppendText(string.Format("{0}={1}", key, val));
				}
				this.txtAppEnabledProcessorCount.Text = 
					_currentCoreConfig.ApplicationEnabledProcessorCount.ToString();
				this.chkSecManPerformanceLogs.Checked = 
					_currentCoreConfig.SecurityManagerPerformanceLog;
				this.txtSubsisUDPMinPort.Text = 
					_currentCoreConfig.UDPSubscriptionsMinPortNumber.ToString();
				this.txtSubsisUDPMaxPort.Text = 
					_currentCoreConfig.UDPSubscriptionsMaxPortNumber.ToString();
			}
		}

		/// <summary>
		/// Writes every control back into the shared configuration, then closes. The designer gives
		/// btnOK a DialogResult of OK, which is what a modal caller receives.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			_currentCoreConfig.CoreName = this.txtCoreName.Text;
			_currentCoreConfig.KeyProviderAssemblyName =
				this.txtKeyProviderAssemblyName.Text;
			_currentCoreConfig.KeyProviderClassName = 
				this.txtKeyProviderClassName.Text;
			_currentCoreConfig.StartClassAssemblyName = 
				this.txtStartClassAssemblyName.Text;
			_currentCoreConfig.ApplicationName = this.txtApplicationName.Text;
			// Text fields are converted with DataHelpers. Some calls below pass a second argument
			// with a fixed number or the current setting, while this group passes none.
			_currentCoreConfig.ClientTCPChannelCount =
				DataHelpers.ConvertToInt(this.txtClientTCPChannelCount.Text);
			_currentCoreConfig.ClientSideMaxPortNumber = 
				DataHelpers.ConvertToInt(this.txtClientSideMaxPortNumber.Text);
			_currentCoreConfig.ClientSideMinPortNumber = 
				DataHelpers.ConvertToInt(this.txtClientSideMinPortNumber.Text);
			// The bind address is trimmed, so surrounding spaces typed by the user are not saved.
			// Most other text fields are stored as typed.
			_currentCoreConfig.ClientTCPChannelBindTo = this.txtTCPBindTo.Text.Trim();
			// Only an explicit Absolute choice saves AbsoluteTimeout. Relative and the case where
			// neither button is checked both save Default.
			if (radSCTAbsolute.Checked)
			{
				_currentCoreConfig.SocketCachePolicy = SocketCachePolicy.AbsoluteTimeout;
			}
			else
			{
				_currentCoreConfig.SocketCachePolicy = SocketCachePolicy.Default;
			}
			_currentCoreConfig.SocketCacheTimeOutSeconds =
				DataHelpers.ConvertToInt(this.txtSocketCacheTimeout.Text);
			_currentCoreConfig.ClientIPCChannelCount = 
				DataHelpers.ConvertToInt(this.txtClientIPCChannelCount.Text);
			_currentCoreConfig.ClientSideMaxIPCCounter = 
				DataHelpers.ConvertToInt(this.txtIPCMaxCounter.Text);
			_currentCoreConfig.ClientSideMinIPCCounter = 
				DataHelpers.ConvertToInt(this.txtIPCMinCounter.Text);
			_currentCoreConfig.ClientLogsEnabled = 
				this.chkEnableLogs.Checked;
			_currentCoreConfig.ClientStartClassAssemblyName = 
				this.txtClientStartClassAssemblyName.Text;
			_currentCoreConfig.ClientStartClassName = 
				this.txtClientStartClassName.Text;

			// Removes all existing client settings first, so a line the user deleted in the text
			// box disappears from the configuration instead of surviving.
			foreach (string key in _currentCoreConfig.AdditionalClientAppSettings
				.GetAppSettingKeys())
			{
				_currentCoreConfig.AdditionalClientAppSettings.RemoveAppSetting(
					key);
			}
			// Splits each line at its first '='. "a = b=c" stores key "a" and value "b=c" after
			// trimming. pos > 0 skips lines without '=' and lines starting with '=', since those
			// have no key. Blank lines are ignored.
			foreach (string line in rtbClientAppSettings.Lines)
			{
				int pos = line.IndexOf("=");
				if (pos > 0)
				{
					string key = StringHelpers.Left(line, pos).Trim();
					string val = StringHelpers.Substring(line, pos + 1).Trim();
					_currentCoreConfig.AdditionalClientAppSettings.SetAppSetting(
						key, val);
				}
			}

			// The combo is a DropDownList, so its text is normally one of the four items. Any
			// other text would leave ServiceAccountType unchanged.
			switch (this.cboServiceAccountType.Text)
			{
				case "LocalSystem":
					_currentCoreConfig.ServiceAccountType = ServiceAccount
						.LocalSystem;
					break;
				case "User":
					_currentCoreConfig.ServiceAccountType = ServiceAccount
						.User;
					break;
				case "LocalService":
					_currentCoreConfig.ServiceAccountType = ServiceAccount
						.LocalService;
					break;
				case "NetworkService":
					_currentCoreConfig.ServiceAccountType = ServiceAccount
						.NetworkService;
					break;
			}
			_currentCoreConfig.ServiceEventSourceName = 
				this.txtServiceEventSourceName.Text;
			_currentCoreConfig.ServiceName = this.txtServiceName.Text;
			_currentCoreConfig.ServicePassword = this.txtServicePassword.Text;
			_currentCoreConfig.ServiceUserName = this.txtServiceUserName.Text;
			_currentCoreConfig.MachineName = this.txtHost.Text;
			_currentCoreConfig.RemoteShareName = this.txtRemoteShare.Text;
			_currentCoreConfig.CustomJLoggingDirectory = this.txtCustomJLogDir.Text;
			_currentCoreConfig.AutoStartCore = this.chkAutoStartCore.Checked;
			_currentCoreConfig.UseHostNames = this.chkUseHostNames.Checked;
			// Reverse of the mapping in InitForm, so an indeterminate box saves Undefined instead
			// of forcing True or False.
			switch (chkuseServerGCMode.CheckState)
			{
				case CheckState.Unchecked:
					_currentCoreConfig.UseServerGC = XMLBoolean.False;
					break;
				case CheckState.Checked:
					_currentCoreConfig.UseServerGC = XMLBoolean.True;
					break;
				default:
					_currentCoreConfig.UseServerGC = XMLBoolean.Undefined;
					break;
			}
			_currentCoreConfig.GCCollectorActive = this.chkGCCollectorAktiv.Checked;
			// Uses double.TryParse with the current culture. Unparsable text keeps the existing
			// interval rather than storing zero. With a comma decimal separator, "1,5" saves 1.5,
			// while "abc" keeps, for example, an existing 30.
			double gcIntervalMinutes;
			_currentCoreConfig.GCCollectorIntervallMinutes = double.TryParse(
				this.txtIntervalGCCollector.Text, out gcIntervalMinutes)
				? gcIntervalMinutes : _currentCoreConfig.GCCollectorIntervallMinutes;
			// The threshold is converted as a long. The 12288 argument is the number supplied for
			// this field, much as 120, 3, 5120 and 100 are for the SQL and log fields below.
			_currentCoreConfig.GCCollectorThresholdKBytes =
				DataHelpers.ConvertToLong(this.txtSpeichergrenzeGCCollector.Text, 12288);
			_currentCoreConfig.DefaultCommandTimeOutSec = DataHelpers.ConvertToInt(
				this.txtStdSQLCmdTimeout.Text, 120);
			_currentCoreConfig.DefaultSQLWorkerRetryCount =
				DataHelpers.ConvertToInt(this.txtDefSqlWorkerRetryCount.Text, 3);
			_currentCoreConfig.MaximumLogSizeKB = DataHelpers.ConvertToInt(
				this.txtLogFileSize.Text, 5120);
			_currentCoreConfig.SQLMaxPoolSize =
				DataHelpers.ConvertToInt(this.txtMaxSQLPoolSize.Text, 100);
			// Accepts commas or semicolons as separators, trims each name and drops empty ones.
			// "SvcA; ;SvcB," becomes the list SvcA, SvcB before it is passed to
			// CommaSeparated.GetList.
			string[] serviceNames = this.txtDependendServices.Text.Split(',', ';');
			List<string> usedServiceNames = new List<string>();
			foreach (string serviceNameX in serviceNames)
			{
				string serviceName = serviceNameX.Trim();
				if (serviceName != "")
				{
					usedServiceNames.Add(serviceName);
				}
			}
			_currentCoreConfig.DependendServiceNames = 
				CommaSeparated.GetList(usedServiceNames);
			_currentCoreConfig.WebServicesEnabled = 
				this.chkWebServiceEnabled.Checked;
			// The second argument is 0, the value the thread pool page describes as letting the
			// system decide.
			_currentCoreConfig.MinWorkerThreads = 
				DataHelpers.ConvertToInt(this.txtMinWorkerThreads.Text, 0);
			_currentCoreConfig.MinCompletionPortThreads = DataHelpers.ConvertToInt(
				this.txtMinIOCompletionPortThreads.Text, 0);
			_currentCoreConfig.ThrottelingActive = 
				chkThrottelingActive.Checked;
			_currentCoreConfig.ThrottelingMaximumAccessesPerHour = 
				DataHelpers.ConvertToInt(txtThrottelingAccessesPerHour.Text, 0);
			// Clears the server-side additional settings before re-reading the text box, for the
			// same reason as the client loop above.
			foreach (string key in _currentCoreConfig.GetAdditionalAppSettingsKeys())
			{
				_currentCoreConfig.RemoveAdditionalAppSetting(key);
			}			
			// Same first-'=' split and pos > 0 rule as the client loop, but key and value are not
			// trimmed. " a = 1" stores key " a " and value " 1".
			foreach (string line in rtbAppSettings.Lines)
			{
				int pos = line.IndexOf("=");
				if (pos > 0)
				{
					string key = StringHelpers.Left(line, pos);
					string val = StringHelpers.Substring(line, pos + 1);
					_currentCoreConfig.SetAdditionalAppSetting(key, val);
				}
			}			
			_currentCoreConfig.ApplicationEnabledProcessorCount = DataHelpers
				.ConvertToInt(this.txtAppEnabledProcessorCount.Text, 0);
			_currentCoreConfig.SecurityManagerPerformanceLog = 
				this.chkSecManPerformanceLogs.Checked;
			// The current port numbers are passed as the second argument here, not a fixed number
			// as in the SQL and log conversions.
			_currentCoreConfig.UDPSubscriptionsMinPortNumber = DataHelpers.ConvertToInt(
				this.txtSubsisUDPMinPort.Text, _currentCoreConfig.UDPSubscriptionsMinPortNumber);			
			_currentCoreConfig.UDPSubscriptionsMaxPortNumber = DataHelpers.ConvertToInt(
				this.txtSubsisUDPMaxPort.Text, _currentCoreConfig.UDPSubscriptionsMaxPortNumber);
			this.Close();
		}

		/// <summary>
		/// Closes without writing anything back. The designer sets this button's DialogResult to
		/// Cancel, so the configuration keeps its original values.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void grpCoreClientProperties_Enter(object sender, System.EventArgs e)
		{
          
		}
	}
}
