/*
 * Holds the fixed instance names under which the administration services are addressed, each
 * exposed as a read-only static property over a private static string, and gathers them all in one
 * array. Nothing in this class assigns the backing fields after initialisation, so each property
 * returns the same value for the whole process lifetime.
 */
namespace CALNETEC.AdminClient.Remoting
{
	/// <summary>
	/// Summary description for AdministrationServiceInstanceNames.
	/// </summary>
	public class AdministrationServiceInstanceNames
	{
		private static string _coreAdminConfiguration = "AdministrationCoreAdminConfigService";
		public static string CoreAdminConfiguration
		{
			get { return _coreAdminConfiguration; }
		}
	
		private static string _coreWindowsServiceManagement = "AdministrationCoreManagement";
		public static string CoreWindowsServiceManagement
		{
			get { return _coreWindowsServiceManagement; }
		}

		private static string _updatePackageManagementService = "AdministrationUpdatePackageManagement";
		public static string UpdatePackageManagementService
		{
			get { return _updatePackageManagementService; }
		}

		private static string _updatePerformingManagementService = "AdministrationUpdatePerformingManagement";
		public static string UpdatePerformingManagementService
		{
			get { return _updatePerformingManagementService; }
		}

		private static string _licenseManagementService = "LicenseManagementService";
		public static string LicenseManagementService
		{
			get { return _licenseManagementService;	}
		}

		private static string _backupManagementService = "BackupManager";
		public static string BackupManagementService
		{
			get { return _backupManagementService; }
		}

		private static string _securityManagementService = "SecurityManagementManager";
		public static string SecurityManagementService
		{
			get { return _securityManagementService; }
		}		

		private static string _scheduleManagementService = "ScheduleManagementService";
		public static string ScheduleManagementService
		{
			get { return _scheduleManagementService; }
		}

		private static string _subscriptionManagementService = "_subscriptionManagementService";
		public static string SubscriptionManagementService
		{
			get { return _subscriptionManagementService; }
		}

		/// <summary>
		/// Builds a new nine-element array on every call, so a caller may change its copy without
		/// affecting later results. The order is not the declaration order:
		/// LicenseManagementService comes third, before the two update services, so callers must
		/// not assume that index positions follow the property order.
		/// </summary>
		public static string[] GetAllNames()
		{
			return new string[]{
									CoreAdminConfiguration,
									CoreWindowsServiceManagement,
									LicenseManagementService,
									UpdatePackageManagementService,
									UpdatePerformingManagementService,
									BackupManagementService,
									SecurityManagementService,
									ScheduleManagementService,
									SubscriptionManagementService
								};
		}
	}
}
