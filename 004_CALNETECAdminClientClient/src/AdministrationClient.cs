/*
 * Connects to the CoreAdmin's administration services and wraps their calls in the dialogs,
 * message boxes and busy indicators the admin UI needs. Start builds one remoting proxy per
 * service from the login-service URL and stores each proxy both in a field and in a Hashtable
 * keyed by interface type. The ManagerProvider then exposes the client and these proxies to other
 * components by type lookup. The service fields stay null until Start has run, so every member
 * that calls a service depends on Start running first. InitializeMainForm creates the form that
 * owns all message boxes and dialogs shown here, and nearly every remote call passes
 * ClientSessionId.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.UpdatePackages;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Subscriptions;
using CALNETEC.Update.Shared;

namespace CALNETEC.AdminClient.Client
{
	/// <summary>
	/// Der AdminClient: die Start-Klasse, die das Login in eigener AppDomain lädt
	/// (AdminClientServer.AdminClientClientClassName). Verbindet sich mit den Administrations-Services,
	/// die das CoreAdmin unter AdministrationServiceInstanceNames bereitstellt, und öffnet
	/// FrmAdministrationClient.
	/// </summary>
	public class AdministrationClient : CoreClientBase, ICurrentCoreAdminConfigProviderNode, IManagerServiceProvider, IScheduleDialogsUIProvider, IManagerProviderProvider
	{
		/// <summary>
		/// Handed out through IManagerProviderProvider.ManagerProvider. After Start it holds the
		/// client under the name "AdministrationClient" and a forwarding service provider, which
		/// resolves lookups through GetService below.
		/// </summary>
		private ManagerProvider _managerProvider = new ManagerProvider();
		/// <summary>
		/// Maps an interface Type to the remoting proxy connected for it, and is filled only in
		/// Start. Its indexer returns null for a type that was never registered, so GetService
		/// yields null for unknown types instead of throwing.
		/// </summary>
		private System.Collections.Hashtable _services = new System.Collections.Hashtable();
		private FrmAdministrationClient _adminForm;
		/// <summary>
		/// Cache for the CoreAdmin configuration. Only the CurrentCoreAdminConfig getter assigns
		/// it, and it does so once on the first read. Later reads return the same object, so edits
		/// made to it accumulate until SaveCurrentCoreAdminConfig sends it back.
		/// </summary>
		private CoreAdminDynamicConfiguration _coreAdminConfig;

		private ICoreAdminConfigurationService _coreAdminConfigurationService;
		private ICoreWindowsServiceManagementService _coreWindowsServiceManagementService;
		private IUpdatePackageManagementService _updatePackageManagementService;
		private IUpdatePerformingManagementService _updatePerformingManagementService;
		private ILicenseManagementService _licenseManagementService;
		private IBackupManagementService _backupManagementService;
		private ISecurityManagementService _securityManagementService;
		private IScheduleManagementService _scheduleManagementService;
		private ISubscriptionManagementService _subscriptionManagementService;

		#region CoreClientBase
		/// <summary>
		/// Die Services liegen beim CoreAdmin auf dem Kanal des Login-Service; ihre URLs sind die
		/// Login-URL mit dem Instanznamen als Pfad.
		/// </summary>
		public override void Start(ModuleUrlInfo[] yCoreModuleUrlInfos)
		{
			// Each ConnectService call also records its proxy in _services under the interface
			// type. All nine proxies are built from the same login-service URL and differ only in
			// the instance name used as the path.
			_coreAdminConfigurationService = (ICoreAdminConfigurationService)ConnectService(typeof(ICoreAdminConfigurationService), AdministrationServiceInstanceNames.CoreAdminConfiguration);
			_coreWindowsServiceManagementService = (ICoreWindowsServiceManagementService)ConnectService(typeof(ICoreWindowsServiceManagementService), AdministrationServiceInstanceNames.CoreWindowsServiceManagement);
			_updatePackageManagementService = (IUpdatePackageManagementService)ConnectService(typeof(IUpdatePackageManagementService), AdministrationServiceInstanceNames.UpdatePackageManagementService);
			_updatePerformingManagementService = (IUpdatePerformingManagementService)ConnectService(typeof(IUpdatePerformingManagementService), AdministrationServiceInstanceNames.UpdatePerformingManagementService);
			_licenseManagementService = (ILicenseManagementService)ConnectService(typeof(ILicenseManagementService), AdministrationServiceInstanceNames.LicenseManagementService);
			_backupManagementService = (IBackupManagementService)ConnectService(typeof(IBackupManagementService), AdministrationServiceInstanceNames.BackupManagementService);
			_securityManagementService = (ISecurityManagementService)ConnectService(typeof(ISecurityManagementService), AdministrationServiceInstanceNames.SecurityManagementService);
			_scheduleManagementService = (IScheduleManagementService)ConnectService(typeof(IScheduleManagementService), AdministrationServiceInstanceNames.ScheduleManagementService);
			_subscriptionManagementService = (ISubscriptionManagementService)ConnectService(typeof(ISubscriptionManagementService), AdministrationServiceInstanceNames.SubscriptionManagementService);

			// The update-package proxy is registered a second and third time under the two
			// narrower interfaces. A lookup by IFixDataPackageManagement or
			// IUpdatePackageManagement therefore finds the same proxy, matching the
			// FixDataPackageManagement and UpdatePackageManagement getters, which return this
			// field through an implicit conversion.
			_services[typeof(IFixDataPackageManagement)] = _updatePackageManagementService;
			_services[typeof(IUpdatePackageManagement)] = _updatePackageManagementService;

			// The client itself is found by its class, the services by their interfaces.
			_managerProvider.RegisterManager(this, "AdministrationClient");
			_managerProvider.RegisterServiceProvider(new ServiceProvider(this));
		}

		/// <summary>
		/// Der Client als Service-Provider seines ManagerProviders: nicht der Client selbst, dessen ManagerProvider
		/// derselbe ist (dessen Dispose riefe sich sonst selbst auf).
		/// </summary>
		private class ServiceProvider : IManagerServiceProvider
		{
			private IManagerServiceProvider _client;

			public ServiceProvider(IManagerServiceProvider yClient)
			{
				_client = yClient;
			}

			public object GetService(Type yType)
			{
				return _client.GetService(yType);
			}

			public void Dispose()
			{
			}
		}

		/// <summary>
		/// Builds a new Url from the string form of the login URL, so setting Path changes only
		/// this copy and leaves ConnectedCoreAdminLoginServiceUrl as it was. Activator.GetObject
		/// returns a proxy for that URL. A second call with the same type replaces the earlier
		/// entry in _services.
		/// </summary>
		private object ConnectService(Type yType, string yInstanceName)
		{
			Url url = new Url(this.ConnectedCoreAdminLoginServiceUrl.ToString());
			url.Path = yInstanceName;
			object service = Activator.GetObject(yType, url.ToString());
			_services[yType] = service;
			return service;
		}

		public override void SubscriptionRaised(SubscriptionActivationArgs yActivationArgs)
		{
		}

		protected override void ShutDown(CancelEventArgs yCancelEventArgs)
		{
		}

		/// <summary>
		/// Stores the form in _adminForm, which later serves as owner for every message box and
		/// file or dialog window opened by this class. SetClient gives the form its way back to the
		/// services.
		/// </summary>
		protected override Form InitializeMainForm()
		{
			_adminForm = new FrmAdministrationClient();
			_adminForm.SetClient(this);
			return _adminForm;
		}

		public override string ClientName
		{
			get { return "AdminClient"; }
		}
		#endregion

		#region Services
		public Form AdminForm
		{
			get { return _adminForm; }
		}

		public ICoreAdminConfigurationService CoreAdminConfigurationService
		{
			get { return _coreAdminConfigurationService; }
		}

		public ICoreWindowsServiceManagementService CoreWindowsServiceManagementService
		{
			get { return _coreWindowsServiceManagementService; }
		}

		public IFixDataPackageManagement FixDataPackageManagement
		{
			get { return _updatePackageManagementService; }
		}

		public IUpdatePackageManagement UpdatePackageManagement
		{
			get { return _updatePackageManagementService; }
		}

		public IUpdatePerformingManagementService UpdatePerformingManagementService
		{
			get { return _updatePerformingManagementService; }
		}

		public ILicenseManagementService LicenseManagementService
		{
			get { return _licenseManagementService; }
		}

		public IBackupManagementService BackupManagementService
		{
			get { return _backupManagementService; }
		}

		public ISecurityManagementService SecurityManagementService
		{
			get { return _securityManagementService; }
		}

		/// <summary>
		/// Each read goes through the security-service proxy again; nothing is cached here.
		/// </summary>
		public ISecurityManager SecurityManager
		{
			get { return _securityManagementService.SecurityManager; }
		}

		public IScheduleManagementService ScheduleManagementService
		{
			get { return _scheduleManagementService; }
		}

		public ISubscriptionManagementService SubscriptionManagementService
		{
			get { return _subscriptionManagementService; }
		}

		public IManagerProviderProvider AdminManagersProviderProvider
		{
			get { return this; }
		}

		IManagerProvider IManagerProviderProvider.ManagerProvider
		{
			get { return _managerProvider; }
		}

		/// <summary>
		/// The client for its own types and interfaces, else the service connected under yType.
		/// </summary>
		object IManagerServiceProvider.GetService(Type yType)
		{
			// Checks the client itself first, so any type it is an instance of, such as
			// IScheduleDialogsUIProvider or CoreClientBase, returns the client even if _services
			// held an entry. For example, typeof(IBackupManagementService) returns the backup
			// proxy, and a type never registered returns null.
			if (yType.IsInstanceOfType(this))
			{
				return this;
			}
			return _services[yType];
		}

		void IDisposable.Dispose()
		{
		}
		#endregion

		#region ICurrentCoreAdminConfigProviderNode
		/// <summary>
		/// Reads CurrentCoreAdminConfig, which loads the configuration from the service if it was
		/// never read. A save without prior edits therefore writes back the server's own copy
		/// unchanged.
		/// </summary>
		public void SaveCurrentCoreAdminConfig()
		{
			_coreAdminConfigurationService.SetCoreAdminDynamicConfiguration(this.ClientSessionId, this.CurrentCoreAdminConfig);
		}

		public CoreAdminDynamicConfiguration CurrentCoreAdminConfig
		{
			get
			{
				if (_coreAdminConfig == null)
				{
					_coreAdminConfig = _coreAdminConfigurationService.GetCoreAdminDynamicConfiguration(this.ClientSessionId);
				}
				return _coreAdminConfig;
			}
		}

		/// <summary>
		/// Der Client selbst gehört zu keinem Core.
		/// </summary>
		public void SaveCurrentCoreConfig()
		{
		}

		public CoreDynamicConfiguration CurrentCoreConfig
		{
			get { return null; }
		}
		#endregion

		#region IScheduleDialogsUIProvider
		public string[] GetShortAssemblyNamesInUpdatePool(Guid ySessionID)
		{
			return _updatePerformingManagementService.GetShortAssemblyNamesInUpdatePool(ySessionID);
		}

		public Type[] GetSuitableTypes(Guid ySessionID, Type yType, params string[] yAssemblyShortNames)
		{
			return _updatePerformingManagementService.GetSuitableTypes(ySessionID, yType, yAssemblyShortNames);
		}
		#endregion

		#region Meldungen
		public void ShowErrorMessagebox(string yText, string yCaption, ExceptionListener yListener)
		{
			// The listener's collected exception messages follow the given text on a new line, and
			// the admin form is the owner.
			MessageBox.Show(_adminForm, yText + "\r\n" + yListener.GetMessagesLinesOfCatchedExceptions(true), yCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowErrorMessageboxIfExceptions(string yText, string yCaption, ExceptionListener yListener)
		{
			// Does nothing when the listener caught no exceptions, so callers can always call it
			// after an operation.
			if (yListener.HasCatchedExceptions)
			{
				ShowErrorMessagebox(yText, yCaption, yListener);
			}
		}

		/// <summary>
		/// Öffnet die Datei mit dem Programm, das Windows ihr zuordnet.
		/// </summary>
		public void OpenFileWithWindows(string yFilePath, ExceptionListener yListener)
		{
			try
			{
				// Process.Start with a bare path lets the shell choose the associated program.
				// Failures such as a missing file or no association don't propagate; they are
				// added to yListener for the caller to show, for example with
				// ShowErrorMessageboxIfExceptions.
				System.Diagnostics.Process.Start(yFilePath);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
		}
		#endregion

		#region Rechte
		public bool HasSessionSuperVisorRights()
		{
			// Exceptions the service reports through the listener are only written to the debug
			// log. The user sees nothing, and the returned flag is used as it is.
			ExceptionListener listener = new ExceptionListener("HasSessionSuperVisorRights");
			bool result = _securityManagementService.IsSessionSuperVisorOrHasSuperVisorRights(this.ClientSessionId, listener);
			listener.DebugLogIfCatchedExceptions();
			return result;
		}

		public bool CurrentUserIsAdministrator()
		{
			// Compares only the user ID with the fixed admin ID. A user who has supervisor rights
			// under another ID gets false here; HasSessionSuperVisorRights covers that case.
			return this.UserId == User.AdminUserID;
		}

		/// <summary>
		/// Liefert die Benutzer der anderen Sessions auf allen Cores, kommagetrennt; leer, wenn keine.
		/// </summary>
		public string GetAllOtherSessionsText()
		{
			StringBuilder text = new StringBuilder();
			// Walks every core, then every session on it, and skips only the session whose ID
			// equals this client's. For example, core A with sessions {own, S1} and core B with
			// {S2} give "S1, S2". The separator goes before every entry except the first, so there
			// is no leading comma.
			foreach (string coreName in _coreWindowsServiceManagementService.GetAllCoreNames(this.ClientSessionId))
			{
				foreach (ClientSessionData session in _coreWindowsServiceManagementService.SessionsOnCore(coreName))
				{
					if (session.SessionId != this.ClientSessionId)
					{
						if (text.Length > 0)
						{
							text.Append(", ");
						}
						text.Append(session.ToString());
					}
				}
			}
			return text.ToString();
		}
		#endregion

		#region PlugIns
		public PlugInDefinitionAttribute[] GetServerPlugIns(string[] yPlugInTypes)
		{
			// The server and client lists come from the same service call with its two flags
			// swapped, and both are filtered the same way.
			return FilterPlugIns(_coreAdminConfigurationService.GetAvailablePlugIns(true, false), yPlugInTypes);
		}

		public PlugInDefinitionAttribute[] GetClientPlugIns(string[] yPlugInTypes)
		{
			return FilterPlugIns(_coreAdminConfigurationService.GetAvailablePlugIns(false, true), yPlugInTypes);
		}

		/// <summary>
		/// Keine Typen angegeben: alle PlugIns.
		/// </summary>
		private static PlugInDefinitionAttribute[] FilterPlugIns(PlugInDefinitionAttribute[] yPlugIns, string[] yPlugInTypes)
		{
			// A null list is returned as null, and an empty type filter returns the whole list.
			// Otherwise a plugin is kept when its PlugInType equals one of the given entries. For
			// example, the filter {"A"} keeps only plugins whose PlugInType equals "A".
			if (yPlugIns == null || yPlugInTypes.Length == 0)
			{
				return yPlugIns;
			}
			return Array.FindAll(yPlugIns, p => Array.IndexOf(yPlugInTypes, p.PlugInType) >= 0);
		}
		#endregion

		#region Backups
		public void DoCheckNeededBackups()
		{
			// The busy form is hidden in finally, so it disappears even when the backup call
			// throws. The exception still reaches the caller.
			BusyForm.ShowForm("Bitte warten, benötigte Backups werden durchgeführt...");
			try
			{
				_backupManagementService.PerformNeededBackups(this.ClientSessionId);
			}
			finally
			{
				BusyForm.HideForm();
			}
		}

		public void DoSpecialCompleteBackup()
		{
			// Same pattern as DoCheckNeededBackups, but it calls PerformSpecialBackups.
			BusyForm.ShowForm("Bitte warten, Komplett-Backup wird durchgeführt...");
			try
			{
				_backupManagementService.PerformSpecialBackups(this.ClientSessionId);
			}
			finally
			{
				BusyForm.HideForm();
			}
		}
		#endregion

		#region CoreAdmin
		public void DoGarbageCollectorCollectNow()
		{
			// Unlike the other CoreAdmin calls in this class, this one passes no session ID.
			_coreAdminConfigurationService.DoGCCollectNow();
		}

		public void CheckForUpdatesNow()
		{
			UpdatePackageDownloadInfo[] infos = _coreAdminConfigurationService.CheckForUpdatesNow(this.ClientSessionId);
			ShowUpdateInfos(infos, "Keine neuen Updates verfügbar.", "Folgende Updates sind verfügbar:");
		}

		public void DownloadUpdatesNow()
		{
			// The message box is shown inside the using block, so the sink is disposed only after
			// the user closes it.
			using (BusyFormProgressSink sink = new BusyFormProgressSink())
			{
				UpdatePackageDownloadInfo[] infos = _coreAdminConfigurationService.DoCheckAndDownloadUpdatesNow(this.ClientSessionId, sink);
				ShowUpdateInfos(infos, "Keine neuen Updates heruntergeladen.", "Folgende Updates wurden heruntergeladen:");
			}
		}

		private void ShowUpdateInfos(UpdatePackageDownloadInfo[] yInfos, string yNoneText, string yHeader)
		{
			// A null or empty array shows yNoneText alone. Two packages show yHeader, then one
			// line each in the form "PackageName Version".
			string text = yNoneText;
			if (yInfos != null && yInfos.Length > 0)
			{
				text = yHeader;
				foreach (UpdatePackageDownloadInfo info in yInfos)
				{
					text += "\r\n" + info.PackageName + " " + info.Version;
				}
			}
			MessageBox.Show(_adminForm, text, "Updates", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		#endregion

		#region Lizenzen, Bilder
		/// <summary>
		/// Liest eine Lizenzdatei ein, zeigt ihren Inhalt und spielt sie nach Bestätigung ein.
		/// </summary>
		public bool DoImportLicenses()
		{
			// Checks the order of steps: rights, then file choice, then server-side analysis, then
			// user confirmation, then apply. Each early exit returns false. The same FileSet goes
			// to the service twice, once to analyze and once to apply, so the file is delivered
			// again for the apply step.
			if (!_licenseManagementService.CheckSessionRightsLicenseImport(this.ClientSessionId))
			{
				MessageBox.Show(_adminForm, "Sie haben nicht das Recht, Lizenzen einzuspielen.", "Lizenzen", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			FileSet fileSet = GetFileSet("Lizenz-Datei", "lic");
			if (fileSet == null)
			{
				return false;
			}
			LizenzFileContent[] contents = _licenseManagementService.DeliverAndAnalyzeLicenseFile(fileSet);
			using (DlgShowLizenzInfos dialog = new DlgShowLizenzInfos(contents))
			{
				if (dialog.ShowDialog(_adminForm) != DialogResult.OK)
				{
					return false;
				}
			}
			return _licenseManagementService.DeliverAndApplyLicenseFile(this.ClientSessionId, fileSet);
		}

		/// <summary>
		/// Zeigt das Anmeldebild des Mandanten (Guid.Empty: das Standardbild) und speichert es nach OK.
		/// </summary>
		public void ShowImageSelectFormForMandant(Guid yMandantID, string yMandantName)
		{
			using (DlgShowMandantImage dialog = new DlgShowMandantImage())
			{
				if (yMandantName != "")
				{
					dialog.Text += " " + yMandantName;
				}
				byte[] imageBytes = _licenseManagementService.GetImageForMandant(this.ClientSessionId, yMandantID);
				// The dialog receives an image only when bytes came back. Null or zero-length data
				// leaves it without one, while the URL is set either way.
				if (imageBytes != null && imageBytes.Length > 0)
				{
					dialog.ImageToShow = System.Drawing.Image.FromStream(new MemoryStream(imageBytes));
				}
				dialog.ImageURL = _licenseManagementService.GetImageURLForMandant(this.ClientSessionId, yMandantID);
				if (dialog.ShowDialog(_adminForm) == DialogResult.OK)
				{
					// If the dialog ends without an image, null bytes are sent together with the
					// URL. An existing image is always re-encoded as PNG, whatever format it had
					// when loaded.
					byte[] newBytes = null;
					if (dialog.ImageToShow != null)
					{
						MemoryStream stream = new MemoryStream();
						dialog.ImageToShow.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
						newBytes = stream.ToArray();
					}
					_licenseManagementService.SetImageForMandant(this.ClientSessionId, yMandantID, newBytes, dialog.ImageURL);
				}
			}
		}
		#endregion

		#region Dateien, Update-Pakete
		/// <summary>
		/// Lässt eine Datei mit der Endung yExtension wählen und liefert sie als FileSet; null bei Abbruch.
		/// </summary>
		public FileSet GetFileSet(string yFileTypeName, string yExtension)
		{
			// The filter takes the form "name (*.ext)|*.ext"; for example, ("Lizenz-Datei", "lic")
			// gives "Lizenz-Datei (*.lic)|*.lic". The file isn't read here. The FileSet only
			// points a directory deliverer at the folder and lists the one file by name.
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = string.Format("{0} (*.{1})|*.{1}", yFileTypeName, yExtension);
				if (dialog.ShowDialog(_adminForm) != DialogResult.OK)
				{
					return null;
				}
				FileSetFileInfo fileInfo = new FileSetFileInfo();
				fileInfo.FileName = Path.GetFileName(dialog.FileName);
				return new FileSet(new DirectoryFileChunkDeliverer(Path.GetDirectoryName(dialog.FileName)), new FileSetFileInfo[] { fileInfo });
			}
		}

		/// <summary>
		/// Lässt ein Update-Paket wählen und stellt es dem CoreAdmin bereit; mit yPerform wird es
		/// danach auch eingespielt. null, wenn nichts bereitgestellt wurde.
		/// </summary>
		public KnownUpdatePackageInfo DoInteractiveDeliverUpdatePackage(bool yPerform)
		{
			KnownUpdatePackageInfo result = null;
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "Update-Paket (*.upd)|*.upd";
				if (dialog.ShowDialog(_adminForm) != DialogResult.OK)
				{
					return null;
				}
				// The file stream and the progress sink are both closed before
				// PerformUpdatePackage runs, so the package file is no longer held open during the
				// update.
				using (BusyFormProgressSink sink = new BusyFormProgressSink())
				using (FileStream stream = File.OpenRead(dialog.FileName))
				{
					result = _updatePackageManagementService.AnalyzeAndDeliverUpdatePackage(stream, Path.GetFileName(dialog.FileName), sink, this.ClientSessionId);
				}
			}
			// The package is performed only when the service accepted it (the result is not null)
			// and the caller asked for it. Cancelling the file dialog returns null before anything
			// is sent.
			if (result != null && yPerform)
			{
				PerformUpdatePackage(result);
			}
			return result;
		}

		public ProcessUpdatePackageResult PerformUpdatePackage(KnownUpdatePackageInfo yPackageInfo)
		{
			// The busy form is hidden in finally, before any message box appears. If
			// ProcessUpdatePackage throws, the exception propagates and no message is shown.
			BusyForm.ShowForm("Bitte warten, Update-Paket wird eingespielt...");
			ProcessUpdatePackageResult result;
			try
			{
				result = _updatePackageManagementService.ProcessUpdatePackage(yPackageInfo, this.ClientSessionId);
			}
			finally
			{
				BusyForm.HideForm();
			}
			// A failed update shows an error. A successful update that needs the CoreAdmin
			// replaced shows a notice. Any other successful result shows nothing.
			if (!result.Ok)
			{
				MessageBox.Show(_adminForm, "Das Update-Paket konnte nicht eingespielt werden.", "Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else if (result.CaNeedsReplace)
			{
				MessageBox.Show(_adminForm, "Das CoreAdmin wird nun ersetzt und neu gestartet.", "Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			return result;
		}

		public void ApplyAndInsertUpdatePackage()
		{
			// The returned package info is dropped, and a cancelled file choice does nothing.
			DoInteractiveDeliverUpdatePackage(true);
		}

		#endregion
	}
}
