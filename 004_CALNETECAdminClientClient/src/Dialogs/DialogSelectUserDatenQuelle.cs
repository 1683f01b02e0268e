/*
 * This is a Windows Forms wizard for importing users. The user picks where the records come from:
 * another admin database reached over SQL Server, a CSV file with editable column mappings, or an
 * Active Directory container. The wizard loads those records into a preview grid and drops
 * duplicate names. On entering the result page it sends them to the server's ImportUser call as a
 * test run, and on Finish it sends them for real. XAbleControls routes the page order according to
 * _dataSourceMode. The loaded records, the directory entry and the CSV path and mappings are
 * shared state. Any change of source mode, path or connection data clears that state through
 * ResetImportedData, so the next visit to the preview reloads. The server's HTML result is written
 * to a cache file and shown in the embedded browser.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Tools;
using System.DirectoryServices;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.Windows.Forms.DirectoryServices;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Common.Mapping;
using CALNETEC.Windows.Forms.Mapping;

namespace CALNETEC.AdminClient.Client.Dialogs
{
	public class DialogSelectUserDatenQuelle : FormWithCALNETECIcon
	{

		private AdministrationClient _client = null;
		/// <summary>
		/// Stays Undefiniert until one of the three radio buttons is checked; while it is undefined
		/// the first page's Next button is disabled.
		/// </summary>
		private UserDataSourceMode _dataSourceMode = UserDataSourceMode.Undefiniert;
		private SqlServerConnectionData _otherAdminDB = new SqlServerConnectionData();
		/// <summary>
		/// Null means nothing has been loaded yet; entering the preview page loads only while this
		/// is null, so setting it back to null forces a reload.
		/// </summary>
		private UserPhysicalData[] _dataToImport = null;
		/// <summary>
		/// The test import runs on entering the result page only while this is false;
		/// ResetImportedData sets it back to false.
		/// </summary>
		private bool _importVerprobt = false;
		/// <summary>
		/// Set once the real import has run; XAbleControls then disables Back and Finish on the
		/// result page.
		/// </summary>
		private bool _finished = false;
		/// <summary>
		/// Created on the first browse click and reused afterwards; it is not in components, so
		/// Dispose releases it explicitly.
		/// </summary>
		private DlgSelectActiveDirectoryContainer _dialogActiveDirectory = null;
		/// <summary>
		/// Either the entry picked in the browse dialog or one built from the typed path when the
		/// Active Directory page is left.
		/// </summary>
		private DirectoryEntry _cachedEntry = null;
		/// <summary>
		/// Default mapping built from the file when the CSV file page is left; it is shown and
		/// edited on the mapping page.
		/// </summary>
		private MappingTable _cachedCSVMappings = null;
		private string _cachedCSVFilePath = null;
		/// <summary>
		/// The same code page is used both to build the default mapping and to read the records, so
		/// both see identical column text.
		/// </summary>
		private Encoding _csvFileEncoding = Encoding.GetEncoding(1252);

		private CALNETEC.Windows.Forms.Tools.WizardControl wc;
		private CALNETEC.Windows.Forms.Tools.GradientPanel gradientPanel;
		private CALNETEC.Windows.Forms.Tools.WizardContainer wizardContainer;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lbTitle;
		private System.Windows.Forms.Label lbDescription;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpAllgemein;
		private System.Windows.Forms.RadioButton radOtherAdmin;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpCALNETECAdminDatenquelle;
		private CALNETEC.Common.SQL.SqlServerConnectionDataControl ctlSQLServerConnectionData;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpCSVFile;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpUserPreview;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpResult;
		private System.Windows.Forms.TextBox txtCheckResult;
		private System.Windows.Forms.RadioButton radCSVFile;
		private System.Windows.Forms.ColumnHeader colName;
		private System.Windows.Forms.ColumnHeader colFullName;
		private System.Windows.Forms.RadioButton radActiveDirectory;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpActiveDirectory;
		private CALNETEC.Windows.Forms.PELMETRAWebBrowserControl ctlWebBrowser;
		private CALNETEC.Security.Windows.Forms.Controls.CtlEditUserPhysicalData gridUsers;
		private System.Windows.Forms.Label lbCN;
		private System.Windows.Forms.TextBox txtADPath;
		private System.Windows.Forms.Button btSelectADPath;
		private System.Windows.Forms.Button btSelectCSVFilePath;
		private System.Windows.Forms.TextBox txtCSVFilePath;
		private System.Windows.Forms.Label lbCSVFilePath;
		private System.Windows.Forms.OpenFileDialog openFileDialogCSV;
		private CALNETEC.Windows.Forms.Tools.WizardControlPage wcpCSVMapping;
		private CALNETEC.Windows.Forms.Mapping.CtlEditMapping ctlCSVColumnMappings;
		private System.ComponentModel.IContainer components;

		public DialogSelectUserDatenQuelle(AdministrationClient yClient)
		{
			_client = yClient;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			//
			ctlSQLServerConnectionData.ConnectionData = _otherAdminDB;
			// The Active Directory option is only offered when the helper reports it possible.
			radActiveDirectory.Enabled = ActiveDirectoryHelper.ActiveDirectoryPossible;
			radActiveDirectory.Visible = ActiveDirectoryHelper.ActiveDirectoryPossible;
			radCSVFile.Enabled = true;
			radCSVFile.Visible = true;
			// Any edit of the connection data discards already loaded users.
			_otherAdminDB.DataChanged +=new CALNETEC.Common.SQL.SqlServerConnectionDataChangedDelegate(_otherAdminDB_DataChanged);
			ctlWebBrowser.InitNativeWebBrowser();
			//
			ctlCSVColumnMappings.DataSourceMapped = UserPhysicalDataCSVReader.GetDestinationColumnNamesList();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if (_dialogActiveDirectory != null)
				{
					_dialogActiveDirectory.Dispose();
					_dialogActiveDirectory = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (DialogSelectUserDatenQuelle));
			this.wc = new CALNETEC.Windows.Forms.Tools.WizardControl();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.gradientPanel = new CALNETEC.Windows.Forms.Tools.GradientPanel();
			this.lbTitle = new System.Windows.Forms.Label();
			this.lbDescription = new System.Windows.Forms.Label();
			this.wizardContainer = new CALNETEC.Windows.Forms.Tools.WizardContainer();
			this.wcpAllgemein = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.radOtherAdmin = new System.Windows.Forms.RadioButton();
			this.radCSVFile = new System.Windows.Forms.RadioButton();
			this.radActiveDirectory = new System.Windows.Forms.RadioButton();
			this.wcpActiveDirectory = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.btSelectADPath = new System.Windows.Forms.Button();
			this.txtADPath = new System.Windows.Forms.TextBox();
			this.lbCN = new System.Windows.Forms.Label();
			this.wcpUserPreview = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.gridUsers = new CALNETEC.Security.Windows.Forms.Controls.CtlEditUserPhysicalData();
			this.wcpCALNETECAdminDatenquelle = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.txtCheckResult = new System.Windows.Forms.TextBox();
			this.ctlSQLServerConnectionData = new CALNETEC.Common.SQL.SqlServerConnectionDataControl();
			this.wcpCSVFile = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.btSelectCSVFilePath = new System.Windows.Forms.Button();
			this.txtCSVFilePath = new System.Windows.Forms.TextBox();
			this.lbCSVFilePath = new System.Windows.Forms.Label();
			this.wcpCSVMapping = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.ctlCSVColumnMappings = new CALNETEC.Windows.Forms.Mapping.CtlEditMapping();
			this.wcpResult = new CALNETEC.Windows.Forms.Tools.WizardControlPage(this.components);
			this.ctlWebBrowser = new CALNETEC.Windows.Forms.PELMETRAWebBrowserControl();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colFullName = new System.Windows.Forms.ColumnHeader();
			this.openFileDialogCSV = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.wc)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.wc.GridBagLayout)).BeginInit();
			this.wc.SuspendLayout();
			this.gradientPanel.SuspendLayout();
			this.wizardContainer.SuspendLayout();
			this.wcpAllgemein.SuspendLayout();
			this.wcpActiveDirectory.SuspendLayout();
			this.wcpUserPreview.SuspendLayout();
			this.wcpCALNETECAdminDatenquelle.SuspendLayout();
			this.wcpCSVFile.SuspendLayout();
			this.wcpCSVMapping.SuspendLayout();
			this.wcpResult.SuspendLayout();
			this.SuspendLayout();
			// 
			// wc
			// 
			this.wc.BackButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.wc.BackButton.Enabled = false;
			this.wc.BackButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wc.BackButton.Location = new System.Drawing.Point(354, 322);
			this.wc.BackButton.Name = "backButton";
			this.wc.BackButton.Text = "<< Zurück";
			this.wc.Banner = this.pictureBox;
			this.wc.BannerPanel = this.gradientPanel;
			this.wc.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.wc.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wc.CancelButton.Location = new System.Drawing.Point(274, 322);
			this.wc.CancelButton.Name = "cancelButton";
			this.wc.CancelButton.Text = "Abbrechen";
			this.wc.Controls.Add(this.wizardContainer);
			this.wc.Controls.Add(this.wc.HelpButton);
			this.wc.Controls.Add(this.wc.CancelButton);
			this.wc.Controls.Add(this.wc.FinishButton);
			this.wc.Controls.Add(this.wc.BackButton);
			this.wc.Controls.Add(this.wc.NextButton);
			this.wc.Controls.Add(this.gradientPanel);
			this.wc.Description = this.lbDescription;
			this.wc.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wc.FinishButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.wc.FinishButton.Enabled = false;
			this.wc.FinishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wc.FinishButton.Location = new System.Drawing.Point(509, 322);
			this.wc.FinishButton.Name = "finishButton";
			this.wc.FinishButton.Text = "Fertigstellen";
			this.wc.GridBagLayout.ContainerControl = this.wc;
			this.wc.HelpButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wc.HelpButton.Location = new System.Drawing.Point(504, 322);
			this.wc.HelpButton.Name = "helpButton";
			this.wc.HelpButton.Text = "Hilfe";
			this.wc.HelpButton.Visible = false;
			this.wc.Location = new System.Drawing.Point(0, 0);
			this.wc.Name = "wc";
			this.wc.NextButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.wc.NextButton.Enabled = false;
			this.wc.NextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.wc.NextButton.Location = new System.Drawing.Point(429, 322);
			this.wc.NextButton.Name = "nextButton";
			this.wc.NextButton.Text = "Weiter >>";
			this.wc.SelectedWizardPage = this.wcpAllgemein;
			this.wc.Size = new System.Drawing.Size(584, 350);
			this.wc.TabIndex = 0;
			this.wc.Title = this.lbTitle;
			this.wc.WizardPageContainer = this.wizardContainer;
			this.wc.WizardPages = new CALNETEC.Windows.Forms.Tools.WizardControlPage[] {
																						   this.wcpAllgemein,
																						   this.wcpCALNETECAdminDatenquelle,
																						   this.wcpCSVFile,
																						   this.wcpCSVMapping,
																						   this.wcpActiveDirectory,
																						   this.wcpUserPreview,
																						   this.wcpResult};
			this.wc.Load += new System.EventHandler(this.wc_Load);
			this.wc.BeforePageSelect += new CALNETEC.Windows.Forms.Tools.Wizard.WizardPageBeforeSelectEventHandler(this.wc_BeforePageSelect);
			this.wc.AfterPageSelect += new CALNETEC.Windows.Forms.Tools.Wizard.WizardPageSelectEventHandler(this.wc_AfterPageSelect);
			this.wc.Finish += new System.EventHandler(this.wc_Finish);
			this.wc.Cancel += new System.EventHandler(this.wc_Cancel);
			// 
			// pictureBox
			// 
			this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Location = new System.Drawing.Point(513, -202);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(61, 78);
			this.pictureBox.TabIndex = 0;
			this.pictureBox.TabStop = false;
			// 
			// gradientPanel
			// 
			this.gradientPanel.BorderColor = System.Drawing.Color.Black;
			this.gradientPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.gradientPanel.Controls.Add(this.pictureBox);
			this.gradientPanel.Controls.Add(this.lbTitle);
			this.gradientPanel.Controls.Add(this.lbDescription);
			this.gradientPanel.Location = new System.Drawing.Point(0, 0);
			this.gradientPanel.Name = "gradientPanel";
			this.gradientPanel.Size = new System.Drawing.Size(584, 70);
			this.gradientPanel.TabIndex = 11;
			// 
			// lbTitle
			// 
			this.lbTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.lbTitle.Location = new System.Drawing.Point(10, 10);
			this.lbTitle.Name = "lbTitle";
			this.lbTitle.Size = new System.Drawing.Size(131, 15);
			this.lbTitle.TabIndex = 1;
			this.lbTitle.Text = "Datenquelle auswählen";
			// 
			// lbDescription
			// 
			this.lbDescription.Location = new System.Drawing.Point(20, 30);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(390, 15);
			this.lbDescription.TabIndex = 2;
			this.lbDescription.Text = "Bitte wählen Sie aus, woher die Daten zum Import der User kommen sollen !";
			// 
			// wizardContainer
			// 
			this.wizardContainer.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.wizardContainer.Controls.Add(this.wcpAllgemein);
			this.wizardContainer.Controls.Add(this.wcpCALNETECAdminDatenquelle);
			this.wizardContainer.Controls.Add(this.wcpCSVFile);
			this.wizardContainer.Controls.Add(this.wcpCSVMapping);
			this.wizardContainer.Controls.Add(this.wcpActiveDirectory);
			this.wizardContainer.Controls.Add(this.wcpUserPreview);
			this.wizardContainer.Controls.Add(this.wcpResult);
			this.wizardContainer.Location = new System.Drawing.Point(0, 70);
			this.wizardContainer.Name = "wizardContainer";
			this.wizardContainer.Size = new System.Drawing.Size(584, 239);
			this.wizardContainer.TabIndex = 1;
			// 
			// wcpAllgemein
			// 
			this.wcpAllgemein.BackColor = System.Drawing.SystemColors.Control;
			this.wcpAllgemein.BackEnabled = false;
			this.wcpAllgemein.BorderColor = System.Drawing.Color.Black;
			this.wcpAllgemein.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpAllgemein.CancelOverFinish = false;
			this.wcpAllgemein.Controls.Add(this.radOtherAdmin);
			this.wcpAllgemein.Controls.Add(this.radCSVFile);
			this.wcpAllgemein.Controls.Add(this.radActiveDirectory);
			this.wcpAllgemein.Description = "Bitte wählen Sie aus, woher die Daten zum Import der User kommen sollen !";
			this.wcpAllgemein.FinishEnabled = false;
			this.wcpAllgemein.FullPage = false;
			this.wcpAllgemein.HelpVisible = false;
			this.wcpAllgemein.LayoutName = "Card1";
			this.wcpAllgemein.Location = new System.Drawing.Point(0, 0);
			this.wcpAllgemein.Name = "wcpAllgemein";
			this.wcpAllgemein.NextEnabled = false;
			this.wcpAllgemein.NextPage = this.wcpCSVFile;
			this.wcpAllgemein.PreviousPage = null;
			this.wcpAllgemein.Size = new System.Drawing.Size(584, 239);
			this.wcpAllgemein.TabIndex = 0;
			this.wcpAllgemein.Title = "Datenquelle auswählen";
			// 
			// radOtherAdmin
			// 
			this.radOtherAdmin.BackColor = System.Drawing.Color.Transparent;
			this.radOtherAdmin.Location = new System.Drawing.Point(16, 16);
			this.radOtherAdmin.Name = "radOtherAdmin";
			this.radOtherAdmin.Size = new System.Drawing.Size(272, 24);
			this.radOtherAdmin.TabIndex = 0;
			this.radOtherAdmin.Text = "Andere CALNETECAdmin-Datenbank";
			this.radOtherAdmin.CheckedChanged += new System.EventHandler(this.DataSourceModeChanged);
			// 
			// radCSVFile
			// 
			this.radCSVFile.BackColor = System.Drawing.Color.Transparent;
			this.radCSVFile.Location = new System.Drawing.Point(16, 48);
			this.radCSVFile.Name = "radCSVFile";
			this.radCSVFile.Size = new System.Drawing.Size(272, 24);
			this.radCSVFile.TabIndex = 0;
			this.radCSVFile.Text = "CSV-Datei als Datenquelle";
			this.radCSVFile.Visible = false;
			this.radCSVFile.CheckedChanged += new System.EventHandler(this.DataSourceModeChanged);
			// 
			// radActiveDirectory
			// 
			this.radActiveDirectory.BackColor = System.Drawing.Color.Transparent;
			this.radActiveDirectory.Location = new System.Drawing.Point(16, 80);
			this.radActiveDirectory.Name = "radActiveDirectory";
			this.radActiveDirectory.Size = new System.Drawing.Size(272, 24);
			this.radActiveDirectory.TabIndex = 0;
			this.radActiveDirectory.Text = "Import aus Active Directory";
			this.radActiveDirectory.Visible = false;
			this.radActiveDirectory.CheckedChanged += new System.EventHandler(this.DataSourceModeChanged);
			// 
			// wcpActiveDirectory
			// 
			this.wcpActiveDirectory.BackColor = System.Drawing.SystemColors.Control;
			this.wcpActiveDirectory.BorderColor = System.Drawing.Color.Black;
			this.wcpActiveDirectory.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpActiveDirectory.CancelOverFinish = false;
			this.wcpActiveDirectory.Controls.Add(this.btSelectADPath);
			this.wcpActiveDirectory.Controls.Add(this.txtADPath);
			this.wcpActiveDirectory.Controls.Add(this.lbCN);
			this.wcpActiveDirectory.Description = "Hier können Sie den Container im Active Directory angeben, aus dem die User impo" +
				"rtiert werden sollen!";
			this.wcpActiveDirectory.FinishEnabled = false;
			this.wcpActiveDirectory.FullPage = false;
			this.wcpActiveDirectory.HelpVisible = false;
			this.wcpActiveDirectory.LayoutName = "Card5";
			this.wcpActiveDirectory.Location = new System.Drawing.Point(0, 0);
			this.wcpActiveDirectory.Name = "wcpActiveDirectory";
			this.wcpActiveDirectory.NextPage = this.wcpUserPreview;
			this.wcpActiveDirectory.PreviousPage = this.wcpAllgemein;
			this.wcpActiveDirectory.Size = new System.Drawing.Size(584, 239);
			this.wcpActiveDirectory.TabIndex = 3;
			this.wcpActiveDirectory.Title = "Import aus Active Directory";
			// 
			// btSelectADPath
			// 
			this.btSelectADPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSelectADPath.Location = new System.Drawing.Point(544, 16);
			this.btSelectADPath.Name = "btSelectADPath";
			this.btSelectADPath.Size = new System.Drawing.Size(24, 20);
			this.btSelectADPath.TabIndex = 2;
			this.btSelectADPath.Text = "...";
			this.btSelectADPath.Click += new System.EventHandler(this.btSelectADPath_Click);
			// 
			// txtADPath
			// 
			this.txtADPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtADPath.Location = new System.Drawing.Point(136, 16);
			this.txtADPath.Name = "txtADPath";
			this.txtADPath.Size = new System.Drawing.Size(400, 20);
			this.txtADPath.TabIndex = 1;
			this.txtADPath.Text = "";
			this.txtADPath.TextChanged += new System.EventHandler(this.txtADPath_TextChanged);
			// 
			// lbCN
			// 
			this.lbCN.Location = new System.Drawing.Point(16, 16);
			this.lbCN.Name = "lbCN";
			this.lbCN.Size = new System.Drawing.Size(112, 20);
			this.lbCN.TabIndex = 0;
			this.lbCN.Text = "ActiveDirectory-Pfad:";
			this.lbCN.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// wcpUserPreview
			// 
			this.wcpUserPreview.BackColor = System.Drawing.SystemColors.Control;
			this.wcpUserPreview.BorderColor = System.Drawing.Color.Black;
			this.wcpUserPreview.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpUserPreview.CancelOverFinish = false;
			this.wcpUserPreview.Controls.Add(this.gridUsers);
			this.wcpUserPreview.Description = "Bitte prüfen Sie, ob die angezeigten User den zu importierenden entsprechen!";
			this.wcpUserPreview.FinishEnabled = false;
			this.wcpUserPreview.FullPage = false;
			this.wcpUserPreview.HelpVisible = false;
			this.wcpUserPreview.LayoutName = "Card6";
			this.wcpUserPreview.Location = new System.Drawing.Point(0, 0);
			this.wcpUserPreview.Name = "wcpUserPreview";
			this.wcpUserPreview.NextPage = null;
			this.wcpUserPreview.PreviousPage = this.wcpCSVMapping;
			this.wcpUserPreview.Size = new System.Drawing.Size(584, 239);
			this.wcpUserPreview.TabIndex = 3;
			this.wcpUserPreview.Title = "Daten prüfen";
			// 
			// gridUsers
			// 
			this.gridUsers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridUsers.Location = new System.Drawing.Point(8, 8);
			this.gridUsers.Name = "gridUsers";
			this.gridUsers.Size = new System.Drawing.Size(568, 224);
			this.gridUsers.TabIndex = 0;
			// 
			// wcpCALNETECAdminDatenquelle
			// 
			this.wcpCALNETECAdminDatenquelle.BackColor = System.Drawing.SystemColors.Control;
			this.wcpCALNETECAdminDatenquelle.BorderColor = System.Drawing.Color.Black;
			this.wcpCALNETECAdminDatenquelle.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpCALNETECAdminDatenquelle.CancelOverFinish = false;
			this.wcpCALNETECAdminDatenquelle.Controls.Add(this.txtCheckResult);
			this.wcpCALNETECAdminDatenquelle.Controls.Add(this.ctlSQLServerConnectionData);
			this.wcpCALNETECAdminDatenquelle.Description = "Bitte wählen Sie die Datenbankeigenschaften zur CALNETECAdmin-Datenbank aus !";
			this.wcpCALNETECAdminDatenquelle.FinishEnabled = false;
			this.wcpCALNETECAdminDatenquelle.FullPage = false;
			this.wcpCALNETECAdminDatenquelle.HelpVisible = false;
			this.wcpCALNETECAdminDatenquelle.LayoutName = "Card2";
			this.wcpCALNETECAdminDatenquelle.Location = new System.Drawing.Point(0, 0);
			this.wcpCALNETECAdminDatenquelle.Name = "wcpCALNETECAdminDatenquelle";
			this.wcpCALNETECAdminDatenquelle.NextPage = this.wcpUserPreview;
			this.wcpCALNETECAdminDatenquelle.PreviousPage = this.wcpAllgemein;
			this.wcpCALNETECAdminDatenquelle.Size = new System.Drawing.Size(584, 239);
			this.wcpCALNETECAdminDatenquelle.TabIndex = 1;
			this.wcpCALNETECAdminDatenquelle.Title = "CALNETECAdmin-Datenbank auswählen";
			// 
			// txtCheckResult
			// 
			this.txtCheckResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.txtCheckResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtCheckResult.ForeColor = System.Drawing.Color.Brown;
			this.txtCheckResult.Location = new System.Drawing.Point(8, 136);
			this.txtCheckResult.Multiline = true;
			this.txtCheckResult.Name = "txtCheckResult";
			this.txtCheckResult.ReadOnly = true;
			this.txtCheckResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtCheckResult.Size = new System.Drawing.Size(568, 96);
			this.txtCheckResult.TabIndex = 1;
			this.txtCheckResult.Text = "";
			// 
			// ctlSQLServerConnectionData
			// 
			this.ctlSQLServerConnectionData.Dock = System.Windows.Forms.DockStyle.Top;
			this.ctlSQLServerConnectionData.Location = new System.Drawing.Point(0, 0);
			this.ctlSQLServerConnectionData.Name = "ctlSQLServerConnectionData";
			this.ctlSQLServerConnectionData.Size = new System.Drawing.Size(584, 128);
			this.ctlSQLServerConnectionData.TabIndex = 0;
			this.ctlSQLServerConnectionData.CheckConnectionDataEvent += new SqlServerConnectionDataCheckDelegate(this.ctlSQLServerConnectionData_CheckConnectionDataEvent);
			// 
			// wcpCSVFile
			// 
			this.wcpCSVFile.BackColor = System.Drawing.SystemColors.Control;
			this.wcpCSVFile.BorderColor = System.Drawing.Color.Black;
			this.wcpCSVFile.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpCSVFile.CancelOverFinish = false;
			this.wcpCSVFile.Controls.Add(this.btSelectCSVFilePath);
			this.wcpCSVFile.Controls.Add(this.txtCSVFilePath);
			this.wcpCSVFile.Controls.Add(this.lbCSVFilePath);
			this.wcpCSVFile.Description = "Bitte wählen Sie das CSV-File aus, welche die zu importierenden User-Daten beinh" +
				"altet!";
			this.wcpCSVFile.FinishEnabled = false;
			this.wcpCSVFile.FullPage = false;
			this.wcpCSVFile.HelpVisible = false;
			this.wcpCSVFile.LayoutName = "Card3";
			this.wcpCSVFile.Location = new System.Drawing.Point(0, 0);
			this.wcpCSVFile.Name = "wcpCSVFile";
			this.wcpCSVFile.NextPage = this.wcpCSVMapping;
			this.wcpCSVFile.PreviousPage = this.wcpAllgemein;
			this.wcpCSVFile.Size = new System.Drawing.Size(584, 239);
			this.wcpCSVFile.TabIndex = 2;
			this.wcpCSVFile.Title = "Datenquelle als CSV-Datei angeben";
			// 
			// btSelectCSVFilePath
			// 
			this.btSelectCSVFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btSelectCSVFilePath.Location = new System.Drawing.Point(552, 16);
			this.btSelectCSVFilePath.Name = "btSelectCSVFilePath";
			this.btSelectCSVFilePath.Size = new System.Drawing.Size(24, 20);
			this.btSelectCSVFilePath.TabIndex = 14;
			this.btSelectCSVFilePath.Text = "...";
			this.btSelectCSVFilePath.Click += new System.EventHandler(this.btSelectCSVFilePath_Click);
			// 
			// txtCSVFilePath
			// 
			this.txtCSVFilePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.txtCSVFilePath.Location = new System.Drawing.Point(128, 16);
			this.txtCSVFilePath.Name = "txtCSVFilePath";
			this.txtCSVFilePath.Size = new System.Drawing.Size(416, 20);
			this.txtCSVFilePath.TabIndex = 13;
			this.txtCSVFilePath.Text = "";
			this.txtCSVFilePath.TextChanged += new System.EventHandler(this.txtCSVFilePath_TextChanged);
			// 
			// lbCSVFilePath
			// 
			this.lbCSVFilePath.Location = new System.Drawing.Point(8, 16);
			this.lbCSVFilePath.Name = "lbCSVFilePath";
			this.lbCSVFilePath.Size = new System.Drawing.Size(112, 20);
			this.lbCSVFilePath.TabIndex = 12;
			this.lbCSVFilePath.Text = "Pfad zur CSV-Datei:";
			this.lbCSVFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// wcpCSVMapping
			// 
			this.wcpCSVMapping.BackColor = System.Drawing.SystemColors.Control;
			this.wcpCSVMapping.BorderColor = System.Drawing.Color.Black;
			this.wcpCSVMapping.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpCSVMapping.CancelOverFinish = false;
			this.wcpCSVMapping.Controls.Add(this.ctlCSVColumnMappings);
			this.wcpCSVMapping.Description = "Bearbeiten Sie die Spaltenzuordnungen !";
			this.wcpCSVMapping.FullPage = false;
			this.wcpCSVMapping.HelpVisible = false;
			this.wcpCSVMapping.LayoutName = "Card4";
			this.wcpCSVMapping.Location = new System.Drawing.Point(0, 0);
			this.wcpCSVMapping.Name = "wcpCSVMapping";
			this.wcpCSVMapping.NextPage = this.wcpUserPreview;
			this.wcpCSVMapping.PreviousPage = this.wcpCSVFile;
			this.wcpCSVMapping.Size = new System.Drawing.Size(584, 239);
			this.wcpCSVMapping.TabIndex = 5;
			this.wcpCSVMapping.Title = "Spaltenzuordnungen";
			// 
			// ctlCSVColumnMappings
			// 
			this.ctlCSVColumnMappings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ctlCSVColumnMappings.CaptionMapped = "User-Daten";
			this.ctlCSVColumnMappings.CaptionOriginal = "CSV-File";
			this.ctlCSVColumnMappings.Location = new System.Drawing.Point(8, 8);
			this.ctlCSVColumnMappings.Name = "ctlCSVColumnMappings";
			this.ctlCSVColumnMappings.Size = new System.Drawing.Size(568, 224);
			this.ctlCSVColumnMappings.TabIndex = 0;
			// 
			// wcpResult
			// 
			this.wcpResult.BackColor = System.Drawing.SystemColors.Control;
			this.wcpResult.BorderColor = System.Drawing.Color.Black;
			this.wcpResult.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wcpResult.CancelOverFinish = false;
			this.wcpResult.Controls.Add(this.ctlWebBrowser);
			this.wcpResult.Description = "Hier können Sie das Ergebnis der Verprobung einsehen.";
			this.wcpResult.FullPage = false;
			this.wcpResult.HelpVisible = false;
			this.wcpResult.LayoutName = "Card7";
			this.wcpResult.Location = new System.Drawing.Point(0, 0);
			this.wcpResult.Name = "wcpResult";
			this.wcpResult.NextEnabled = false;
			this.wcpResult.NextPage = null;
			this.wcpResult.PreviousPage = null;
			this.wcpResult.Size = new System.Drawing.Size(584, 239);
			this.wcpResult.TabIndex = 4;
			this.wcpResult.Title = "Ergebnis der Verprobung";
			// 
			// ctlWebBrowser
			// 
			this.ctlWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ctlWebBrowser.Location = new System.Drawing.Point(0, 0);
			this.ctlWebBrowser.Name = "ctlWebBrowser";
			this.ctlWebBrowser.Size = new System.Drawing.Size(584, 239);
			this.ctlWebBrowser.TabIndex = 0;
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 102;
			// 
			// colFullName
			// 
			this.colFullName.Text = "Voller Name";
			this.colFullName.Width = 348;
			// 
			// openFileDialogCSV
			// 
			this.openFileDialogCSV.Filter = "CSV-Dateien|*.csv|Alle Dateien|*.*";
			// 
			// DialogSelectUserDatenQuelle
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.ClientSize = new System.Drawing.Size(584, 350);
			this.Controls.Add(this.wc);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DialogSelectUserDatenQuelle";
			this.Text = "Datenquelle für User-Import auswählen";
			((System.ComponentModel.ISupportInitialize)(this.wc.GridBagLayout)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.wc)).EndInit();
			this.wc.ResumeLayout(false);
			this.gradientPanel.ResumeLayout(false);
			this.wizardContainer.ResumeLayout(false);
			this.wcpAllgemein.ResumeLayout(false);
			this.wcpActiveDirectory.ResumeLayout(false);
			this.wcpUserPreview.ResumeLayout(false);
			this.wcpCALNETECAdminDatenquelle.ResumeLayout(false);
			this.wcpCSVFile.ResumeLayout(false);
			this.wcpCSVMapping.ResumeLayout(false);
			this.wcpResult.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// Hilfsroutinen

		private void XAbleControls()
		{
			// Recomputes button states and page routing from the current state. For CSV the path
			// runs first page, file page, mapping page, preview, so Back from the preview returns
			// to the mapping page.
			wcpAllgemein.NextEnabled = _dataSourceMode != UserDataSourceMode.Undefiniert;
			wcpResult.FinishEnabled = (_dataToImport != null) && (_dataToImport.Length > 0);
			gridUsers.Enabled = (_dataToImport != null) && (_dataToImport.Length > 0);
			switch (_dataSourceMode )
			{
				case UserDataSourceMode.ActiveDirectory :
					wcpAllgemein.NextPage = wcpActiveDirectory;
					wcpUserPreview.PreviousPage = wcpActiveDirectory;
					break;
				case UserDataSourceMode.OtherCALNETECAdmin:
					wcpAllgemein.NextPage = wcpCALNETECAdminDatenquelle;
					wcpUserPreview.PreviousPage = wcpCALNETECAdminDatenquelle;
					break;
				case UserDataSourceMode.CSVFile :
					wcpAllgemein.NextPage = wcpCSVFile;
					wcpUserPreview.PreviousPage = wcpCSVMapping;
					break;
			}
			// Once the real import has run the result page is locked; the FinishEnabled set here
			// replaces the value computed from _dataToImport above.
			wcpResult.BackEnabled = !_finished;
			wcpResult.FinishEnabled = !_finished;
		}

		/// <summary>
		/// Management der Daten-Ladeoperationen.
		/// Unmittelbar vor dem Wechsel auf die Vorschau aufzurufen
		/// </summary>
		private void LoadDataToImport()
		{
			// No loader runs for Undefiniert. A failing loader leaves _dataToImport null, and
			// ShowImportierteDaten then gives the grid an empty list.
			switch (_dataSourceMode)
			{
				case UserDataSourceMode.CSVFile :
					LoadDataToImportFromCSVFile();
					break;
				case UserDataSourceMode.ActiveDirectory :
					LoadDataToImportFromActiveDirectory();
					break;
				case UserDataSourceMode.OtherCALNETECAdmin :
					LoadDataToImportFromCALNETECAdmin();
					break;
			}
			VereinzeleImportierteDaten();
			ShowImportierteDaten();
			XAbleControls();
		}

		private void LoadDataToImportFromCALNETECAdmin()
		{
			ExceptionListener listener = new ExceptionListener("LoadDataToImportFromCALNETECAdmin");
			// The server reads the users using the entered connection data; the result is kept
			// only if the listener caught no exception.
			UserPhysicalData[] data = _client.SecurityManagementService.LoadUsersFromOtherAdmin(
				_client.ClientSessionId, _otherAdminDB, listener);
			listener.DebugLogIfCatchedExceptions();
			if(!listener.HasCatchedExceptions)
			{
				 _dataToImport = data;
			}
		}

		/// <summary>
		/// Lädt alle weiteren Objektbeschreibungen des Containers. -> <see cref="_dataToImport"/>
		/// </summary>
		private void LoadDataToImportFromActiveDirectory()
		{
			ExceptionListener listener = new ExceptionListener("LoadDataToImportFromActiveDirectory");
			try
			{
				// Without a cached entry nothing loads and _dataToImport stays null.
				if (_cachedEntry != null)
				{
					UserPhysicalData[] data = UserPhysicalData.CreateFromDirectoryEntry(_cachedEntry, listener);
					listener.DebugLogIfCatchedExceptions();
					if(!listener.HasCatchedExceptions)
					{
						_dataToImport = data;
					}
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
		}


		private void LoadDataToImportFromCSVFile()
		{
			ExceptionListener listener = new ExceptionListener("LoadDataToImportFromActiveDirectory");
			try
			{
				// Both values are set when the CSV file page is left; the mapping stays null when
				// the file did not exist, and then nothing loads.
				if (_cachedCSVMappings != null && _cachedCSVFilePath != null)
				{
					ArrayList resultList = new ArrayList();
					UserPhysicalDataCSVReader reader = new UserPhysicalDataCSVReader(_cachedCSVFilePath,_csvFileEncoding);
					reader.MappingTable = _cachedCSVMappings;
					try
					{
						UserPhysicalDataCSVDataLine csvDataLine = null;
						// Reads until the reader returns null; lines whose UserPhysicalData is
						// null are skipped.
						while((csvDataLine = reader.GetNextFilledDataLine() as UserPhysicalDataCSVDataLine) != null)
						{
							if(csvDataLine.UserPhysicalData != null)
							{
								resultList.Add(csvDataLine.UserPhysicalData);
							}
						}
					}
					finally
					{
						// Closes the file even when reading throws.
						reader.Close();
					}
					if(!listener.HasCatchedExceptions)
					{
						_dataToImport = resultList.ToArray(typeof (UserPhysicalData)) as UserPhysicalData[];
					}				
				}
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
		}



		private void VereinzeleImportierteDaten()
		{
			if (_dataToImport != null)
			{
				// Works on a sorted copy. Each dfName, trimmed and upper-cased, is compared with
				// the previous kept name, and equal neighbours are removed. For example "abc"
				// followed by " ABC" keeps only the first. Only duplicates that the sort places
				// next to each other are caught.
				ArrayList daten =new ArrayList( _dataToImport);
				daten.Sort();
				string lastName = null;
				for( int i= 0;i < daten.Count; i++)
				{
					UserPhysicalData upData = daten[i] as UserPhysicalData;
					if (lastName != null)
					{
						if (upData.dfName.Trim().ToUpper() == lastName.ToUpper())
						{
							daten.RemoveAt(i);
							// Steps back so the element that shifted into slot i is examined next.
							i--;
						}
					}
					lastName = upData.dfName.Trim();
				}
				_dataToImport = daten.ToArray(typeof(UserPhysicalData)) as UserPhysicalData[];
			}
		}

		private void ShowImportierteDaten()
		{
			if (_dataToImport != null)
			{
				gridUsers.SetUsers(_dataToImport);
			}
			else
			{
				// An empty array clears rows left over from an earlier load.
				gridUsers.SetUsers(new UserPhysicalData[0]);
			}
		}

		private void WriteImportierteDaten()
		{
			if (_dataToImport != null)
			{
				// Takes the user's edits in the grid back before importing.
				_dataToImport = gridUsers.GetUsers();
			}
		}

		/// <summary>
		/// Clears the loaded users and the cached source objects so the next page transition
		/// rebuilds them from the current inputs.
		/// </summary>
		private void ResetImportedData()
		{
			_importVerprobt = false;
			_dataToImport = null;
			_cachedEntry = null;
			_cachedCSVMappings = null;
			_cachedCSVFilePath = null;
		}


		/// <summary>
		/// yTest true is the test run started when entering the result page; false is the real
		/// import started by Finish.
		/// </summary>
		private void VerprobeOderBeendeImport(bool yTest)
		{
			if (_dataToImport != null )
			{
				WriteImportierteDaten();
				ExceptionListener listener = new ExceptionListener("Verprobung");
				ImportUserResult result = _client.SecurityManagementService.ImportUser(
					_client.ClientSessionId, _dataToImport, yTest, listener);

				// Rewinds the result stream so the cache write starts at its beginning.
				StreamHelper.Rewind(result.ResultDocumentFile);
				listener.DebugLogIfCatchedExceptions();
				string fileName = CALNETECCache.Default.WriteToCache(result.ResultDocumentFile, "ImportUserVerprobung.htm");
				// An empty file name means nothing was cached, so the browser is cleared instead
				// of navigating.
				if (fileName != "")
				{
					ctlWebBrowser.Navigate(fileName);
				}
				else
				{
					ctlWebBrowser.Clear();
				}
				if (!yTest )
				{
					_finished = true;
				}
			}
		}

		// Event-Handler

		// SqlServerConnectionDataControl - Behandlung
		private CheckConnectionResult ctlSQLServerConnectionData_CheckConnectionDataEvent(
			SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			// The server checks the connection; its error text is shown below the control, and the
			// result goes back to the control.
			CheckConnectionResult result = _client.CoreAdminConfigurationService.CheckDBConnection(_client.ClientSessionId,yConnectionData, yListener);
			if (result.Success )
			{
				txtCheckResult.Text = "";
			}
			else
			{
				txtCheckResult.Text = result.ErrorInfo;
			}
			return result;
		}

		// Radiobuttons der Datenquellen
		private void DataSourceModeChanged(object sender, System.EventArgs e)
		{
			// Switching radio buttons raises CheckedChanged for both the old and the new button,
			// so the mode is recomputed from all three buttons each time. Data is reset only when
			// the mode really changed.
			UserDataSourceMode oldDataMode = _dataSourceMode;
			_dataSourceMode = UserDataSourceMode.Undefiniert;
			if (radOtherAdmin.Checked)
				_dataSourceMode = UserDataSourceMode.OtherCALNETECAdmin;
			else if(radCSVFile.Checked)
				_dataSourceMode = UserDataSourceMode.CSVFile;
			else if(radActiveDirectory.Checked)
				_dataSourceMode = UserDataSourceMode.ActiveDirectory;
			XAbleControls();
			if (oldDataMode != _dataSourceMode)
			{
				ResetImportedData();
			}
		}

		// Wizardbehandlung
		private void wc_BeforePageSelect(object sender, CALNETEC.Windows.Forms.Tools.WizardBeforePageSelectEventArgs e)
		{
			// SelectedPage is the page being left and e.Page is the target. Leaving the database
			// page needs a successful connection check, and a check runs now if none was done.
			if (wc.SelectedPage == wcpCALNETECAdminDatenquelle)
			{
				if ((!_otherAdminDB.ConnectionWasChecked) && (!ctlSQLServerConnectionData.PerformCheckConnection().Success))
				{
					e.Cancel = true;
				}
			}
			else if (wc.SelectedPage == wcpActiveDirectory)
			{
				// The entry is built from the typed path only when the browse dialog supplied
				// none; if that fails, a message is shown and the page change is cancelled.
				if (_cachedEntry == null)
				{
					ExceptionListener listener = new ExceptionListener("CreateADEntry");
					try
					{
						_cachedEntry = new DirectoryEntry(txtADPath.Text);
					}
					catch (Exception ex)
					{
						listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
					//
					if (listener.HasCatchedExceptions)
					{
						MessageBox.Show(this, string.Format("Fehler beim Abfragen des ActiveDirectorys:\r\n{0}",listener.GetMessagesLinesOfCatchedExceptions(true))
						, "Fehler beim Zugriff auf ActiveDirectory", MessageBoxButtons.OK);
						e.Cancel = true;
					}
				}
			}
			else if (wc.SelectedPage == wcpCSVFile)
			{
				// The path is taken from the text box. A missing file is not an error here: the
				// mapping stays null and the mapping page shows an empty table.
				if (_cachedCSVMappings == null || _cachedCSVFilePath == null)
				{
					ExceptionListener listener = new ExceptionListener("CreateADEntry");
					try
					{
						if (_cachedCSVFilePath == null)
						{
							_cachedCSVFilePath = txtCSVFilePath.Text.Trim();
						}
						if (!StringHelpers.IsNullOrEmpty(_cachedCSVFilePath) && _cachedCSVMappings == null && File.Exists(_cachedCSVFilePath))
						{
							_cachedCSVMappings = UserPhysicalDataCSVReader.CreateDefaultMapping(_cachedCSVFilePath, _csvFileEncoding);
						}
					}
					catch(Exception ex)
					{
						listener.AddExceptionInfo(new ExceptionInfo(ex));						
					}
					//
					if (listener.HasCatchedExceptions)
					{
						MessageBox.Show(this, string.Format("Fehler beim Zugriff auf das CSV-File:\r\n{0}",listener.GetMessagesLinesOfCatchedExceptions(true))
							, "Fehler beim Zugriff auf das CSV-File", MessageBoxButtons.OK);
						e.Cancel = true;
					}
				}
			}
			//
			if (!e.Cancel)
			{
				// Loads only when nothing is loaded, so returning to the preview keeps the current
				// data.
				if (e.Page == wcpUserPreview)
				{
					if (_dataToImport == null)
					{
						BusyForm.ShowForm("Bitte warten, Daten werden geladen....");
						LoadDataToImport();
						BusyForm.HideForm();
					}
				}
				else if (e.Page == wcpResult)
				{
					if (!_importVerprobt)
					{
						BusyForm.ShowForm("Bitte warten, importierte Daten werden verprobt....");
						VerprobeOderBeendeImport(true);
						BusyForm.HideForm();
					}
				}
			}
		}

		private void wc_AfterPageSelect(object sender, WizardPageSelectEventArgs e)
		{
			// Hands the mapping control the cached table, or an empty one when no default mapping
			// could be built.
			if (wc.SelectedPage == wcpCSVMapping)
			{
				if (_cachedCSVMappings != null)
				{					
					ctlCSVColumnMappings.Mappings = _cachedCSVMappings;
				}
				else
				{
					ctlCSVColumnMappings.Mappings = new MappingTable();
				}
			}
		}

		private void wc_Finish(object sender, System.EventArgs e)
		{
			// Runs the real import with yTest false.
			BusyForm.ShowForm("Bitte warten, Daten werden nun gespeichert...");
			VerprobeOderBeendeImport(false);
			BusyForm.HideForm();
		}

		private void wc_Cancel(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void wc_Load(object sender, System.EventArgs e)
		{
		}

		private void _otherAdminDB_DataChanged(object sender, System.EventArgs e)
		{
			ResetImportedData();
		}

		private void btSelectADPath_Click(object sender, System.EventArgs e)
		{
			if (_dialogActiveDirectory == null)
				_dialogActiveDirectory = new DlgSelectActiveDirectoryContainer();
			if (_dialogActiveDirectory.ShowDialog(this) == DialogResult.OK)
			{
				if (_dialogActiveDirectory.SelectedEntry != null)
				{
					// Setting the text raises txtADPath_TextChanged, which clears _cachedEntry, so
					// the entry must be assigned after this line.
					txtADPath.Text = _dialogActiveDirectory.SelectedEntry.Path;
					_cachedEntry = _dialogActiveDirectory.SelectedEntry;
				}
			}
		}

		private void txtADPath_TextChanged(object sender, System.EventArgs e)
		{
			ResetImportedData();
		}

		private void btSelectCSVFilePath_Click(object sender, System.EventArgs e)
		{
			if (openFileDialogCSV.ShowDialog(this) == DialogResult.OK)
			{
				// Setting the text fires txtCSVFilePath_TextChanged, which discards data loaded
				// from any earlier file.
				txtCSVFilePath.Text = openFileDialogCSV.FileName;				
			}
		}

		private void txtCSVFilePath_TextChanged(object sender, System.EventArgs e)
		{
			ResetImportedData();
		}
	}
}
