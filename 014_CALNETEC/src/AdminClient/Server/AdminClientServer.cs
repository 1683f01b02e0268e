using System;
using System.Runtime.Remoting;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.Exceptions;
using CALNETEC.WebService.Login;
using CALNETEC.CoreAdmin;
using CALNETEC.CoreAdmin.CoreInstallation;
using CALNETEC.CoreAdmin.WebService;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Environment.Environment;
using CALNETEC.Environment.FixData;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Update;
using CALNETEC.Subscriptions;
using CALNETEC.Security.Shared;
using CALNETEC.Environment.Admin.Configuration;

namespace CALNETEC.AdminClient.Server
{
	/// <summary>
	/// Der AdminClient-Server.
	/// 
	/// Im Rahmen der neuen Authentication wird hier die AdminToken-Logik eingebaut. Diese soll, 
	/// wenn ein Client einen administrativen Account hat (ob Domain- oder Server/OSAut-Authentication) diesem einen
	/// AdminToken geben, welcher die Session der RemoteObject verknüpft. Bei Session-Ende verfällt der AdminToken. 
	/// Nur administrative Authentications dürfen administrative Remote-Objects aufrufen dürfen.
	/// 
	/// Dies war zuvor in der AdminClient-Logik; als Anforderungen aus der neuen Security (Stichwort: Mandanten Sicherheit)
	/// wird dies hier nun eingeführt.
	/// </summary>
	public class AdminClientServer
	{
		/// <summary>
		/// Name der AdminClient-Assembly
		/// </summary>
		public static string AdminClientClientAssemblyName
		{
			get{return _adminClientClientAssemblyName;}
		}
		private static string _adminClientClientAssemblyName = "CALNETEC.AdminClient.Client";

		/// <summary>
		/// Klassenname des AdminClients auf Client-Seite
		/// </summary>
		public static string AdminClientClientClassName
		{
			get{return _adminClientClientClassName;}
		}
		private static string _adminClientClientClassName = "CALNETEC.AdminClient.Client.AdministrationClient";

		/// <summary>
		/// Der Konstruktor... initialisiert die isnatnzierten Services (und lädt diese), liefert die Methoden zur Bereitstellung zurück
		/// </summary>
		/// <param name="yStaticConfig">Die statsiche CoreAdmin-Konfiguration</param>
		/// <param name="yCAConfigProvider">Der CoreAdmin-Konfigurations-Provider</param>
		/// <param name="yCoreInstallationManager">Der CoreAdmin-Installations-Manager</param>
		/// <param name="yCoreAutoConfigManager">Der CoreAdmin-Autokonfigurations-Manager</param>
		/// <param name="yEnvironment">Das CoreAdminEnvironment</param>
		/// <param name="yWSH">Der WebService</param>
		/// <param name="yCPH">Der CertPage-Host</param>
		/// <param name="yKFDM">Der KnownFixDataManager</param>
		/// <param name="yFDM">Der Fix-Data-Manager</param>
		/// <param name="yAFDM">Der Applied-Fix-Data-Manager</param>
		/// <param name="yUpdatePM">Der Update-Package-Manager</param>
		/// <param name="yDirectories">Die Verzeichnisse für das CoreAdmin</param>
		/// <param name="yUpdateManager">Der Update-Medium-Manager</param>
		/// <param name="yBackupManager">Der Backup-Manager</param>
		/// <param name="yGCCPRro">Der GCC-Provider</param>
		/// <param name="yGCCInitializer">Der GroupComm-Initiator</param>
		/// <param name="yInternetTrafficManager">Der Internet-Traffic-Manager</param>
		/// <param name="ySubscriptionManagerProvider">Der Subscription-Manager-Provider</param>
		/// <param name="yDBConnMgr">Der DBConnection-Manager</param>
		public AdminClientServer(
			CoreAdminStaticConfiguration yStaticConfig, 
			ICoreAdminDynamicConfigProvider yCAConfigProvider,
			CoreInstallationManager yCoreInstallationManager,
			CoreAutoConfigManager yCoreAutoConfigManager,
			CoreAdminEnvironment yEnvironment, 
			LoginWebServiceHost yWSH,
			CertPageHost yCPH,
			KnownFixDataManager yKFDM,
			FixDataManager yFDM,
			AppliedFixDataPackageManager yAFDM,
			UpdatePackageManager yUpdatePM,
			CoreAdminDirectories yDirectories,
			UpdateManager yUpdateManager,
			BackupManager yBackupManager,
			IGCCProvider yGCCPRro,
			IGCCInitializer yGCCInitializer,
			IInternetTrafficManager yInternetTrafficManager,
			ISubscriptionManagerProvider ySubscriptionManagerProvider,
			DBConnectionManager yDBConnMgr,
			CAServiceRunTimeEnvironment yRTE)
		{
			ICoreAdminEnvironment cae = yEnvironment;
			
			DebugLog.WriteLine("AdminClientServer: Initialisiere Services...");

			// Service-Objekte laden.
			_configService = new CoreAdminConfigurationService(
				yStaticConfig,
				yCAConfigProvider,
				yEnvironment.CoreConfigManager,
				yEnvironment.SessionManager,
				yUpdateManager,
				yWSH,
				yCPH,
				yGCCPRro,
				yGCCInitializer,
				yInternetTrafficManager,
				yEnvironment,
				ySubscriptionManagerProvider,
				yEnvironment.AuthenticationManager,
				yEnvironment.LockManager,
				yDBConnMgr,
				yRTE);

			_licenseService = new LicenseManagementService(yEnvironment.LizenzManager, yEnvironment.MandantenImageManager);
			_coreWSManagement = new CoreWindowsServiceManagementService(yEnvironment.CoreConfigManager, yCoreInstallationManager, yEnvironment.SessionManager, yCoreAutoConfigManager);
			_updatePackageMS = new UpdatePackageManagementService(yKFDM, yFDM, yAFDM, yUpdatePM, yDirectories, yCoreInstallationManager, yEnvironment.SessionManager);
			_updatePerformingMS = new UpdatePerformingManagementService(yUpdateManager, yEnvironment.SessionManager);
			_backupManagementService = new BackupManagementService(yBackupManager, yBackupManager, yEnvironment.SessionManager);
			_securityManagementService = new SecurityManagementService(yEnvironment, cae.SecurityManager, cae.FunctionRightManager);
			_scheduleManagementService = new ScheduleManagementService(cae.ScheduleManager, cae.SecurityManager);

			DebugLog.WriteLine("AdminClientServer: Services initialisiert.");
		}

		/// <summary>
		/// Lässt die Services bereitstellen
		/// </summary>
		public void ProvideServices()
		{
			DebugLog.WriteLine("AdminClientServer: Stelle Services bereit...");

			ProvideService(_configService, AdministrationServiceInstanceNames.CoreAdminConfiguration, typeof(CoreAdminConfigurationService));
			ProvideService(_licenseService, AdministrationServiceInstanceNames.LicenseManagementService, typeof(LicenseManagementService));
			ProvideService(_coreWSManagement, AdministrationServiceInstanceNames.CoreWindowsServiceManagement, typeof(CoreWindowsServiceManagementService));
			ProvideService(_updatePackageMS, AdministrationServiceInstanceNames.UpdatePackageManagementService, typeof(UpdatePackageManagementService));
			ProvideService(_updatePerformingMS, AdministrationServiceInstanceNames.UpdatePerformingManagementService, typeof(UpdatePerformingManagementService));
			ProvideService(_backupManagementService, AdministrationServiceInstanceNames.BackupManagementService, typeof(BackupManagementService));
			ProvideService(_securityManagementService, AdministrationServiceInstanceNames.SecurityManagementService, typeof(SecurityManagementService));
			ProvideService(_scheduleManagementService, AdministrationServiceInstanceNames.ScheduleManagementService, typeof(ScheduleManagementService));

			DebugLog.WriteLine("AdminClientServer: Services bereitgestellt.");
		}

		/// <summary>
		/// Hilfsmethode zum Bereitstellen der Service-Objekte
		/// </summary>
		/// <param name="yObject">Das Objekt</param>
		/// <param name="yInstanceName">Der Instanzname, unter dem das Objekt offen bereitgestellt wird</param>
		/// <param name="yType">Der Typ des Objekts</param>
		private void ProvideService(MarshalByRefObject yObject, string yInstanceName, Type yType)
		{
			try
			{
				DebugLog.WriteLine("AdminClientServer: Stelle Service {0} unter dem Instanznamen {1} bereit.", yType.FullName, yInstanceName);
				RemotingServices.Marshal(yObject, yInstanceName, yType);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("AdminClientServer: Fehler beim Bereitstellen des Services {0}:\r\n{1}", yInstanceName, new ExceptionInfo(ex));
			}
		}
	
		/// <summary>Service für Konfigurationsverwaltung</summary>
		private CoreAdminConfigurationService _configService;
		/// <summary>Service für Lizenz-Verwaltung</summary>
		private LicenseManagementService _licenseService;
		/// <summary>Service für die Verwaltung der CoreAdmin-Dienste</summary>
		private CoreWindowsServiceManagementService _coreWSManagement;
		/// <summary>Service zur Verwaltung von Update-Paketen</summary>
		private UpdatePackageManagementService _updatePackageMS;
		/// <summary>Service zur Durchführung von Updates</summary>
		private UpdatePerformingManagementService _updatePerformingMS;
		/// <summary>Service zum Backup-Management.</summary>
		private BackupManagementService _backupManagementService;
		/// <summary>Service zur Benutzerverwaltung und anderem.</summary>
		private SecurityManagementService _securityManagementService;
		/// <summary>Service zum Schedule-Management.</summary>
		private ScheduleManagementService _scheduleManagementService;
	}
}
