/*
 * Exposes the admin server's configuration and maintenance operations as one remotable object, and
 * hands each call to one of the managers passed into its constructor. Many public methods first
 * resolve the caller's session id through the client session manager and continue only when that
 * session belongs to the system mandant. A refused call returns a neutral value such as null,
 * false, an empty string, an empty array or DateTime.MinValue instead of throwing. The admin
 * dynamic configuration goes out as a detached copy and comes back by replaying only its removed
 * and changed info names into the live holder between BeginChange and CommitChange. The repository
 * and SQL file space methods share one pattern: a local exception listener collects failures,
 * which most of them copy to the caller's listener and fold into the return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Ipc;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceProcess;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.CoreAdmin;
using CALNETEC.Environment.Admin.Configuration;
using CALNETEC.Environment.Admin.EventLog;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Session;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Subscriptions;
using CALNETEC.Update;
using CALNETEC.Update.Shared;
using CALNETEC.WebService.Login;
using CALNETEC.CoreAdmin.WebService;
using CALNETEC.Security.Shared;
using System.Runtime.Remoting.Channels;
using CALNETEC.FileDelivery;
using CALNETEC.Mime;
using System.ServiceModel.Web;

namespace CALNETEC.AdminClient.Server
{
	/// <summary>
	/// Serves three remoting interfaces through one instance. It holds no mutable state of its own:
	/// each field is assigned once in the constructor, and every method reads or delegates through
	/// those references.
	/// </summary>
	public class CoreAdminConfigurationService : MarshalByRefObjectEverlasting, ICoreAdminConfigurationService, IRemoteManager, ISubscriptionManagementService
	{
		private CALNETEC.Environment.Admin.Configuration.CoreDynamicConfigurationManager _coreConfigManager;
		/// <summary>
		/// Live admin dynamic configuration. GetCoreAdminDynamicConfiguration copies from it and
		/// SetCoreAdminDynamicConfiguration writes into it. It also serves the log file listing,
		/// download and compressed export.
		/// </summary>
		private CALNETEC.Environment.Data.Configuration.ICoreAdminDynamicConfigProvider _caConfigProvider;
		/// <summary>
		/// Resolves session ids for the rights checks and owns the session log that
		/// CleanupSessionLogEntries trims.
		/// </summary>
		private ClientSessionManager _clientSessionmanager;
		private CALNETEC.Update.UpdateManager _updateManager;
		/// <summary>
		/// Used for an immediate collection and for the memory query; _gccInitializer is called
		/// only after a configuration write that has GCCollectorActive set.
		/// </summary>
		private IGCCProvider _gccPro;
		private IGCCInitializer _gccInitializer;
		/// <summary>
		/// Backs the e-mail notification, IP submission, version URL and update download settings
		/// and the update checks.
		/// </summary>
		private CALNETEC.Environment.Data.Internet.IInternetTrafficManager _itm;
		private CALNETEC.Environment.Data.Admin.EventLog.ICAEventlogManagerProvider _eventLogManagerProvider;
		/// <summary>
		/// May be null; each subscription method tests both it and its SubscriptionManager before
		/// use.
		/// </summary>
		private CALNETEC.Subscriptions.ISubscriptionManagerProvider _subscriptionManagerProvider;
		private CALNETEC.Environment.Data.Admin.Authentication.IAuthenticationManager _authentificationManager;
		/// <summary>
		/// Returned by reference to readers and persisted by WriteCoreAdminStaticConfig through
		/// SaveToLastSource.
		/// </summary>
		private CALNETEC.Environment.Data.Configuration.Static.CoreAdminStaticConfiguration _staticConfig;
		/// <summary>
		/// Used only to export the login web service WSDL; _cph is used only to reload its server
		/// certificates.
		/// </summary>
		private LoginWebServiceHost _wsh;
		private CertPageHost _cph;
		private CALNETEC.Environment.Data.Admin.Locking.ILockManager _lockMgr;
        /// <summary>
        /// Resolves a repository manager or SQL file space per DBUN for the repository region
        /// below.
        /// </summary>
        private CALNETEC.Environment.Admin.Configuration.DBConnectionManager _dbConnectionManager;
        /// <summary>
        /// Supplies the remoting encryption level and logging defaults patched into core
        /// configurations, and handles the critical state refresh.
        /// </summary>
        private CALNETEC.CoreAdmin.CAServiceRunTimeEnvironment _rte;


        /// <summary>
        /// ctor
        /// </summary>
        public CoreAdminConfigurationService(
			CoreAdminStaticConfiguration	yStaticConfig,
			ICoreAdminDynamicConfigProvider yCAConfigProvider,
			CoreDynamicConfigurationManager	yCoreConfigManager,
			ClientSessionManager			yClientSessionManager,
			UpdateManager					yUpdateManager,
			LoginWebServiceHost				yWSH,
			CertPageHost					yCPH,
			IGCCProvider					yGCCpro,
			IGCCInitializer					yGCCInitializer,
			IInternetTrafficManager			yITM,
			ICAEventlogManagerProvider		yCAEPRo,
			ISubscriptionManagerProvider	ySManPro,
			IAuthenticationManager			yAuthentificationManager,
			ILockManager					yLockManager,
			DBConnectionManager				yDBConnMgr,
			CAServiceRunTimeEnvironment		yRTE
            )
		{
			// Assignments only: nothing is validated or started here. A null dependency therefore
			// surfaces as an exception in the first method that dereferences it, apart from the
			// subscription provider, which its methods test.
			_rte							= yRTE;
			_staticConfig					= yStaticConfig;
			_coreConfigManager				= yCoreConfigManager;
			_caConfigProvider				= yCAConfigProvider;
			_clientSessionmanager			= yClientSessionManager;
			_updateManager					= yUpdateManager;
			_gccPro							= yGCCpro;
			_gccInitializer					= yGCCInitializer;
			_itm							= yITM;
			_eventLogManagerProvider		= yCAEPRo;
			_subscriptionManagerProvider	= ySManPro;
			_authentificationManager		= yAuthentificationManager;
			_wsh							= yWSH;
			_cph							= yCPH;
			_lockMgr						= yLockManager;
			_dbConnectionManager			= yDBConnMgr;
        }


		#region ------------------- ICoreAdminConfigurationService -------------------


		/// <summary>
		/// Returns a detached copy of the live admin dynamic configuration, so a client can edit it
		/// without touching the running service.
		/// </summary>
		public CALNETEC.Environment.Data.Configuration.Dynamic.CoreAdminDynamicConfiguration	GetCoreAdminDynamicConfiguration( Guid ySessionId )
		{
			// A refused read yields null; CheckDBUN and CheckCoreWebServiceInfo treat that null as
			// "configuration could not be loaded".
			if ( !CheckSessionRightsRead( ySessionId ) )
				return null;

			CoreAdminDynamicConfiguration newCfg;
			newCfg = new CoreAdminDynamicConfiguration();
			// The fresh object is used through its ISelfStoringFlatInfoHolder view so that infos
			// can be set by name.
			ISelfStoringFlatInfoHolder newCfgDataHolder = newCfg;

			ISelfStoringFlatInfoHolder activeCfgDataHolder = _caConfigProvider.CoreAdminDynamicConfiguration;
			// Copies every name known to the live holder. Names whose info is null are skipped, so
			// the copy simply lacks them.
			foreach( string infoName in activeCfgDataHolder.DataHolder.Keys )
			{
				object info = activeCfgDataHolder.GetInfo(infoName);
				if (info != null)
					newCfgDataHolder.SetInfo(infoName, info);
			}
			// Clearing both tracking lists after the copy makes the copy start clean. If the
			// client then edits one info, only that name appears in NamesChanged, and that list is
			// what SetCoreAdminDynamicConfiguration replays.
			newCfgDataHolder.DataHolder.ResetNamesChanged();
			newCfgDataHolder.DataHolder.ResetNamesToRemove();

			return newCfg;
		}


		///<summary>
		/// Die zu setzenden Infos, müssen zuerst alle remove gemacht werden, da sonst Probleme mit dem DataKey-Handling auftreten können!
		///</summary>
		public bool SetCoreAdminDynamicConfiguration( Guid ySessionId, CoreAdminDynamicConfiguration yCADynConfig )
		{
			// Without system mandant rights the live configuration is left untouched and false is
			// returned.
			if ( !CheckSessionRightsWrite( ySessionId ) )
				return false;

			ISelfStoringFlatInfoHolder newCfgDataHolder = yCADynConfig;
			// The live holder's change bracket opens here and closes with CommitChange below; all
			// removals and sets in between belong to that one change.
			_caConfigProvider.CoreAdminDynamicConfiguration.BeginChange();

			ISelfStoringFlatInfoHolder activeCfgDataHolder = _caConfigProvider.CoreAdminDynamicConfiguration;
			// Clears the live holder's tracking lists so that only the names from this call are
			// recorded before the commit.
			activeCfgDataHolder.DataHolder.ResetNamesChanged();
			activeCfgDataHolder.DataHolder.ResetNamesToRemove();
			// Example: if the client removed "A" and changed "B", the live holder first gets "A"
			// marked for removal and then receives the new value of "B", matching the order the
			// summary requires.
			foreach( string remove in newCfgDataHolder.DataHolder.NamesToRemove )
				activeCfgDataHolder.DataHolder.AddNameToRemove(remove);
			foreach( string infoName in newCfgDataHolder.DataHolder.NamesChanged )
			{
				// Only names the client marked as changed are copied. An info that reads as null
				// is passed on as null.
				object info = newCfgDataHolder.GetInfo(infoName);
				activeCfgDataHolder.SetInfo(infoName, info);
			}

			_caConfigProvider.CoreAdminDynamicConfiguration.CommitChange();

			// The collector is re-initialised only when the incoming configuration has it active;
			// switching it off calls nothing here.
			if(yCADynConfig.GCCollectorActive)
			{
				_gccInitializer.InitGCCollector();
			}

			return true;
		}


		/// <summary>
		/// Returns the same instance held in _staticConfig once the read check passes, or null when
		/// it fails.
		/// </summary>
		public CALNETEC.Environment.Data.Configuration.Static.CoreAdminStaticConfiguration	GetCoreAdminStaticConfiguration( Guid ySessionID )
		{
			if ( !CheckSessionRightsRead( ySessionID ) )
				return null;

			return _staticConfig;
		}				
		

		public CoreDynamicConfiguration GetCoreDynamicConfiguration( Guid ySessionId, string yCoreName )
		{
			if (!CheckSessionRightsRead(ySessionId))
				return null;

			CoreDynamicConfiguration resultCfg;			
			// Looks the configuration up by core name in the core configuration manager; the
			// result is logged and patched before it is returned.
			resultCfg = _coreConfigManager.GetCoreDynamicConfiguration(yCoreName);
			DebugLogI.WriteLine(string.Format("Core {0}, CoreDynamicConfiguration.RemotingEncryptionLevel ist: {1}", yCoreName, resultCfg.RemotingEncryptionLevel));

			//--- Fix für Problem, bei welchem das remotingEncryptionLevel von einer "Core" CoreDynamicConfiguration nicht konsistent verwendet wurde.
			if (_rte.RemotingEncryptionLevel != resultCfg.RemotingEncryptionLevel)
			{
				// The running environment's level wins. If the stored configuration says one level
				// and the service runs with another, the caller receives the service's level and
				// the change is logged.
				resultCfg.RemotingEncryptionLevel = _rte.RemotingEncryptionLevel;
				DebugLogI.WriteLine(string.Format("Core {0}, CoreDynamicConfiguration.RemotingEncryptionLevel nachgetragen: {1}", yCoreName, resultCfg.RemotingEncryptionLevel));
			}

			// #35382 - Voreinstellung der neuen Felder aus der aktuellen CAConfig
			resultCfg.UseJLogging = _rte.UseJLogging;
			// Both logging fields, like UseJLogging on the previous line, are overwritten from the
			// runtime environment without a comparison, so stored values never reach the caller.
			resultCfg.JLoggingDirectory = _rte.JLoggingDirectory;

			return resultCfg;
		}


		///<summary>
		///	Dynamische Configurationsdaten setzen.
		///</summary>
		public bool SetCoreDynamicConfiguration( Guid ySessionId, CoreDynamicConfiguration yCoreConfig )
		{
			// A refused write returns false without contacting the core configuration manager.
			if (!CheckSessionRightsWrite(ySessionId))
				return false;

			// Collects exceptions raised inside SetConfiguration. Any collected exception turns
			// the result into false, but the details stay in this local listener.
			ExceptionListener listener = new CALNETEC.Common.Exceptions.ExceptionListener("SetConfig");
			// The core name is taken from the configuration's own Name property, not from a
			// separate argument.
			_coreConfigManager.SetConfiguration(yCoreConfig, yCoreConfig.Name, ySessionId, listener);
			if (listener.HasCatchedExceptions)
				return false;

			return true;
		}

		/// <summary>
		/// Answers true with no further check, so a result shows only that the remote call reached
		/// this object.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}

		public CheckConnectionResult CheckDBConnection( Guid ySessionId, SqlServerConnectionData yConnectionData, ExceptionListener yListener )
		{
			// The test runs in this process against the supplied connection data and reports
			// through yListener; CheckDBUN calls it with data taken from the admin configuration.
			return yConnectionData.CheckConnectionEx(yListener);
		}


		/// <summary>
		/// RemoveCoreDynamicConfiguration
		/// </summary>
		public void RemoveCoreDynamicConfiguration( string yCoreName )
		{
			_coreConfigManager.RemoveCoreConfiguration( yCoreName );
		}

		/// <summary>
		/// Alle vorkommenden Core-Namen der dynamischen Config's holen
		/// </summary>
		public string[] GetAllCoreNames(Guid ySessionId)
		{
			// Returns null rather than an empty array when the session lacks rights.
			if (!CheckSessionRightsRead(ySessionId))
				return null;

			return _coreConfigManager.GetAllCoreNames();
		}



		/// <summary>
		/// Alle möglichen PlugIns für Server/ Client holen.
		/// yOnlyServerPlugIns  - alle server-fähigen PlugIns (PlugIns, die wenigstens auf MapoCoreAdminServer oder AnyCore ausgeführt werden können)
		/// yOnlyClientPlugIns  - alle client-fähigen PlugIns (WindowsClient, IDUServer, Web)
		/// </summary>
		public PlugInDefinitionAttribute[] GetAvailablePlugIns( bool yOnlyServerPlugIns, bool yOnlyClientPlugIns)
		{
			// Collects matches from every assembly in the update pool before converting them to a
			// typed array.
			ArrayList aList = new ArrayList();
			foreach(string pAss in _updateManager.PxyUpdatePoolManager.GetAssemblyNamesInPool())
			{
				foreach(PlugInDefinitionAttribute pDefAttr in _updateManager.PxyUpdatePoolManager.GetPlugInDefinitionsInAssembly(pAss))
				{
					// Stamps the pool assembly name onto each attribute object before filtering,
					// so callers know which assembly offers the plug-in.
					pDefAttr.AssemblyName = pAss;
					// Each flag only narrows the result. With yOnlyServerPlugIns true and
					// yOnlyClientPlugIns false, a client-only plug-in fails the first clause and
					// is dropped. Both false returns everything, and both true keeps only plug-ins
					// that are both server and client capable.
					if ((pDefAttr.IsServerPlugIn || !yOnlyServerPlugIns) && (pDefAttr.IsClientPlugIn || !yOnlyClientPlugIns))
						aList.Add(pDefAttr);
				}
			}
			// An empty pool or no matches gives an empty array, not null.
			return (PlugInDefinitionAttribute[]) aList.ToArray(typeof(PlugInDefinitionAttribute));
		}

		/// <summary>
		/// Starten des CLR-GCC
		/// </summary>
		public void DoGCCollectNow()
		{			
			// Triggers the collection at once through the collector held by the provider.
			_gccPro.GCCollector.DoCollectNow();			
		}

		/// <summary>
		/// Aktullen Speicherverbauch in KBytes abfragen
		/// </summary>
		/// <returns>in KBytes</returns>
		public long GCTotalMemoryKBytes()
		{
			return _gccPro.GCCollector.GetSpeicherverbrauch();			
		}


        #region >>> Einstellungen für E-Mail-Notification (Verschicken von E-Mail) <<<

        public EMailNotificationSettings GetEMailNotificationSettings()
		{
			return _itm.GetEMailNotificationSettings();
		}

		/// <summary>
		/// The session id is also passed on to the traffic manager together with the settings.
		/// </summary>
		public bool SetEMailNotificationSettings(Guid ySessionID, EMailNotificationSettings ySettings)
		{
			if (CheckSessionRightsWrite(ySessionID))
				return(_itm.SetEMailNotificationSettings(ySettings, ySessionID));
			else
				return false;
		}


		/// <summary>
		/// Setzen der Einstellung, pro Internetzugriff die IPAdresse zu übermitteln
		/// </summary>
		public bool SetAutoSubmitIPAdress(Guid ySessionID, bool yAutoSubmitIP)
		{
			bool bResult;

			if(!CheckSessionRightsWrite(ySessionID))
				return false;

			// Any exception from the property setter is swallowed and reported only as false.
			try
			{
				_itm.AutoSubmitIPAddress = yAutoSubmitIP;					
				bResult = true;
			}
			catch
			{
				bResult = false;
			}
			return bResult;
		}


		/// <summary>
		/// Abfragen der Einstellung, pro Internetzugriff die IPAdresse zu übermitteln
		/// </summary>
		public bool GetAutoSubmitIPAdress(Guid ySessionID)
		{			
			if(!CheckSessionRightsRead(ySessionID))
				return false;

			// A refused read also returns false, so the caller cannot tell it apart from the
			// setting being off.
			return _itm.AutoSubmitIPAddress;
		}


		/// <summary>
		/// Einstellung der CA-Version, womit verglichen werden soll!
		/// </summary>
		public bool SetEffectiveCurrentVersionURL(Guid ySessionID, string yCurrentVersionUrl)
		{
			bool bResult;

			if(!CheckSessionRightsWrite(ySessionID))
				return false;

			// Same pattern as the IP setting: a failing setter becomes false.
			try
			{
				_itm.EffectiveCurrentVersionURL = yCurrentVersionUrl;
				bResult = true;
			}
			catch
			{
				bResult = false;
			}
			return bResult;
		}

		/// <summary>
		/// Abfragen der CA-Version, womit verglichen werden soll!
		/// </summary>
		public string GetEffectiveCurrentVersionURL(Guid ySessionID)
		{			
			// A refused read returns an empty string instead of null.
			if(!CheckSessionRightsRead(ySessionID))
				return "";

			return _itm.EffectiveCurrentVersionURL;
		}


		public bool SetUpdateAutoDownloadSettings(Guid ySessionID, UpdateAutoDownloadSettings ySettings)
		{
			if (!CheckSessionRightsWrite(ySessionID))
				return false;

			return _itm.SetUpdateAutoDownloadSettings(ySettings);
		}

		public UpdateAutoDownloadSettings GetUpdateAutoDownloadSettings()
		{
			return _itm.GetUpdateAutoDownloadSettings();
		}

		
		/// <summary>
		/// Requires only read rights; a refused call does nothing and reports nothing, since the
		/// method returns void.
		/// </summary>
		public void StartUpdateAutoDownload(Guid ySessionID)
		{
			if (CheckSessionRightsRead(ySessionID))
				_itm.StartUpdateAutoDownload();
		}		

 		/// <summary>
 		/// DateTime.MinValue marks a refused call; GetLastDownloadedFile and GetLastCheckOK use the
 		/// same sentinel.
 		/// </summary>
 		public DateTime GetLastCheckForDownloads(Guid ySessionID)
		{
			if (CheckSessionRightsRead(ySessionID))  
				return _itm.LastCheckForDownloads;
			return DateTime.MinValue;
		}

		/// <summary>
		/// Progress is reported through the given sink; null means the session lacked rights.
		/// </summary>
		public UpdatePackageDownloadInfo[] DoCheckAndDownloadUpdatesNow(Guid ySessionID, IProgressSink yProgressSink)
		{
			if(CheckSessionRightsRead(ySessionID))
				return _itm.DoCheckAndDownloadUpdatesNow(yProgressSink);
			return null;
		}

		public UpdatePackageDownloadInfo[] CheckForUpdatesNow(Guid ySessionID)
		{
			if(CheckSessionRightsRead(ySessionID))
				return _itm.CheckForUpdatesNow();
			return null;
		}

		public DateTime GetLastDownloadedFile(Guid ySessionID)
		{
			if (CheckSessionRightsRead(ySessionID))  
				return _itm.LastDownloadedFile;
			return DateTime.MinValue;
		}

		public DateTime GetLastCheckOK(Guid ySessionID)
		{
			if (CheckSessionRightsRead(ySessionID))  
				return _itm.LastCheckOK;
			return DateTime.MinValue;
		}


		#endregion


        #region >>> EventLogging-Methoden <<<

        /// <summary>
        /// Alle Einträge aus der Windows-Eventlog zur Anzeige holen
        /// </summary>
        /// <param name="yType">EventLog-Eintragstyp-Filter</param>
        /// <param name="yCategory">Eintragskategorie-Filter</param>
        /// <param name="yVon">Einträge größer/gleich diesem Datum/Zeit</param>
        /// <param name="yBis">Einträge kleiner/gleich diesem Datum/Zeit</param>
        /// <param name="yMaxCount">Höchste Anzahl der gelichteten Einträge</param>
        /// <returns>Array der gefunden Einträge</returns>
        public CAEventLogEntry[] GetEventLogEntries(CAEventSourceType yType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount)
		{
			// Errors while reading go only to the debug log, not back to the remote caller.
			ExceptionListener listener = new ExceptionListener("GetEventLogEntries");
			CAEventLogEntry[] result = _eventLogManagerProvider.EventLogManager.GetEntries(yType, ySourceName, yCategory, yVon, yBis, yMaxCount, listener);
			if (listener.HasCatchedExceptions)
				DebugLog.WriteLine("Fehler beim Einlesen der Eventlog-Einträge:\r\n{0}", listener);
			// A null from the manager becomes an empty array so callers can iterate without a null
			// check.
			if(result == null)
				result = new CAEventLogEntry[0];
									
			return result;
		}

        /// <summary>
        /// Alle Einträge aus der Windows-Eventlog zur Anzeige holen
        /// </summary>
        /// <param name="yType">EventLog-Eintragstyp-Filter</param>
        /// <param name="yCategory">Eintragskategorie-Filter</param>
        /// <param name="yVon">Einträge größer/gleich diesem Datum/Zeit</param>
        /// <param name="yBis">Einträge kleiner/gleich diesem Datum/Zeit</param>
        /// <param name="yMaxCount">Höchste Anzahl der gelichteten Einträge</param>
        /// <param name="yArgs">Suchbegriff</param>
        /// <returns>Array der gefunden Einträge</returns>
        public CAEventLogEntry[] GetEventLogEntries(CAEventSourceType yType, string ySourceName, string yCategory, DateTime yVon, DateTime yBis, int yMaxCount, CAEventLogTextSucheArgs yArgs)
        {
            ExceptionListener listener = new ExceptionListener("GetEventLogEntries");
            // Same flow as the overload above, with the text search arguments passed to the
            // manager.
            CAEventLogEntry[] result = _eventLogManagerProvider.EventLogManager.GetEntries(yType, ySourceName, yCategory, yVon, yBis, yMaxCount, yArgs, listener);
            if (listener.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler beim Einlesen der Eventlog-Einträge:\r\n{0}", listener);
            if (result == null)
                result = new CAEventLogEntry[0];

            return result;
        }

        /// <summary>
        /// Alle vorkommenden EventLog-Sourcen holen.
        /// </summary>
        /// <returns>
        /// Enthält alle verschiedenen Sourcen aller Benutzertypen.
        /// </returns>
        public string[] GetEventLogSourceNames(CAEventSourceType ySourceType)
        {
            ExceptionListener listener = new ExceptionListener("GetEventLogEntries");

            ArrayList list = new ArrayList();

            // Reads all known sources once and filters them in memory.
            CAEventLogSource[] CASourceList = _eventLogManagerProvider.EventLogManager.GetSources(listener);
            if (listener.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler beim Einlesen der Eventlog-Sourcen:\r\n{0}", listener);

            if (CASourceList != null)
            {
                foreach (CAEventLogSource CAEntry in CASourceList)
                {
                    // Undefined acts as a wildcard. Duplicate names are dropped, so a name used by
                    // two source types appears once when Undefined is passed.
                    if ((ySourceType == CAEventSourceType.Undefined) || (CAEntry.Type == ySourceType))
                        if (!list.Contains(CAEntry.Name))
                            list.Add(CAEntry.Name);
                }
            }
            
            // A null source list gives an empty array; the order is that of first occurrence.
            return list.ToArray(typeof(string)) as string[];
        }

        /// <summary>
        /// Liest alle EventLog-Category ein, die es für yType und yComputerName gibt
        /// </summary>
        /// <param name="ySourceType">EventLog-Typ</param>
        /// <param name="ySourceName">EventLog-Source</param>
        /// <returns>Gefunden EventLog-Categories</returns>
        public string[] GetEventLogCategories(CAEventSourceType ySourceType, string ySourceName)
        {
            // Delegates with null search arguments to the overload below.
            return GetEventLogCategories(ySourceType, ySourceName, null);
        }

        /// <summary>
        /// Liest alle EventLog-Category ein, die es für yType und yComputerName gibt
        /// </summary>
        /// <param name="ySourceType">EventLog-Typ</param>
        /// <param name="ySourceName">EventLog-Source</param>
        /// <param name="yArgs">Zusätzliche Suchargumente</param>
        /// <returns>Gefunden EventLog-Categories</returns>
        public string[] GetEventLogCategories(CAEventSourceType ySourceType, string ySourceName, CAEventLogTextSucheArgs yArgs)
        {
            ExceptionListener listener = new ExceptionListener("GetEventLogEntries");

            ArrayList list = new ArrayList();

            // Categories are taken as the manager returns them, without removing duplicates.
            string[] CategoryList = _eventLogManagerProvider.EventLogManager.GetCategories(ySourceType, ySourceName, yArgs, listener);

            if (listener.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler beim Einlesen der Eventlog-Sourcen:\r\n{0}", listener);

            // A null list from the manager yields an empty array.
            if (CategoryList != null)
            {
                foreach (string category in CategoryList)
                {
                    list.Add(category);
                }
            }

            return list.ToArray(typeof(string)) as string[];
        }


        /// <summary>
        /// Loeschen aller AdminServer-EventLog-Eintraege mit Erzeugungszeit kleiner yClearOlderThanOrEqual
        /// </summary>
        public bool CleanupEventLogEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener)
        {
            // Progress and errors go straight to the caller's sink and listener.
            return _eventLogManagerProvider.EventLogManager.CleanupEntries(yClearOlderThanOrEqual, yPSink, yListener);
        }


        /// <summary>
        /// Loeschen aller AdminServer-SessionLog-Eintraege mit Erzeugungszeit kleiner yClearOlderThanOrEqual
        /// </summary>
        public bool CleanupSessionLogEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener)
        {
            // Session log cleanup is handled by the session manager's Admin part, not by the event
            // log manager.
            return _clientSessionmanager.Admin.CleanupEntries(yClearOlderThanOrEqual, yPSink, yListener);
        }


		public bool CleanupEventLogEntries(DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, IProgressSink yPSink, ExceptionListener yListener)
		{
			// Restricts the cleanup by source type, source and category.
			return _eventLogManagerProvider.EventLogManager.CleanupEntries(yClearOlderThanOrEqual, ySourceTyp, ySource, yCategory, yPSink, yListener);
		}

		public CAEventLogStats CountEventLogEntries(DateTime yClearOlderThanOrEqual, CAEventSourceType ySourceTyp, string ySource, string yCategory, ExceptionListener yListener)
		{
			// Takes the same filter arguments as the filtered cleanup above and returns statistics
			// instead of deleting.
			return _eventLogManagerProvider.EventLogManager.CountCleanupEntries(yClearOlderThanOrEqual, ySourceTyp, ySource, yCategory, yListener);
		}


		#endregion


        #region >>> Volltextsuche <<<

        /// <summary>
        /// Volltextsuche - vollständigen Index neu aufbauen
        /// </summary>
        public bool FTCatalogStartIncrementalBuild(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			// Without write rights nothing is sent and false is returned.
			if (!CheckSessionRightsWrite(ySessionID))
				return false;

			bool result = false;
			try
			{
				result = true;
				// Sends Rebuild to every full text catalog. Because && short-circuits, once one
				// catalog fails the rest are not called: with catalogs A, B and C, a failure on B
				// skips C and returns false. A database without catalogs returns true.
				foreach (SQLFullTextCatalogInfo sftCat in (SQLDatabaseObjectCollection)new SQLDatabaseInfo(yConnectionData).FullTextCatalogs)
					result = result && SQLFullTextCatalogInfo.PerformCommandToSQLFullTextCatalog(yConnectionData, sftCat.Name, SQLFullTextCatalogCommandType.Rebuild, yListener);
			}
			catch (Exception ex)
			{
				result = false;
				// Exceptions, including any from reading the catalog list, end up in the caller's
				// listener.
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}


		/// <summary>
		/// Volltextsuche - Änderungsverfolgung der Kataloge anstoßen
		/// </summary>
		public bool FTCatalogCheckChangeTracking(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			if (!CheckSessionRightsWrite(ySessionID))
				return false;

			bool result = false;
			try
			{
				result = true;
				// Same loop and short-circuit as the rebuild above, with the change tracking
				// command.
				foreach (SQLFullTextCatalogInfo sftCat in (SQLDatabaseObjectCollection)new SQLDatabaseInfo(yConnectionData).FullTextCatalogs)
					result = result && SQLFullTextCatalogInfo.PerformCommandToSQLFullTextCatalog(yConnectionData, sftCat.Name, SQLFullTextCatalogCommandType.StartChangeTrackingAndUpdatingIndex, yListener);
			}
			catch (Exception ex)
			{
				result = false;
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}


		/// <summary>
		/// Volltextsuche - gibt es überhaupt Volltextindex-Kataloge und ist der Fulltext-SQL-Service vorhanden/aktiv?
		/// </summary>
		public bool FTCatalogGetActive(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			// This query also requires write rights; true means at least one full text catalog
			// exists.
			if (!CheckSessionRightsWrite(ySessionID))
				return false;

			bool result = false;
			try
			{
				result = new SQLDatabaseInfo(yConnectionData).FullTextCatalogs.Count > 0;
			}
			catch (Exception ex)
			{
				result = false;
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}


		#endregion


		public WorkstationInfo GetWorkstationInfoFromId(Guid yWSId)
		{
			// Delegates to the authentication manager; GetWorkstationInfos below does the same for
			// all workstations.
			return _authentificationManager.GetWorkstationInfoFromId(yWSId);
		}

		public WorkstationInfo[] GetWorkstationInfos()
		{
			return _authentificationManager.GetWorkstationInfos();
		}


		public bool WriteCoreAdminStaticConfig(ExceptionListener yListener)
		{
			bool bResult = false;
			// Errors are recorded in a sub listener of the caller's listener, so they reach the
			// caller without a return value of their own.
			ExceptionListener listener = yListener.NewSubListener("WriteCoreAdminStaticConfig");
			try
			{
				// Saves to whatever source the static configuration was last loaded from or saved
				// to.
				bResult = _staticConfig.SaveToLastSource();
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return bResult;
		}

		public DBUNCheckResult CheckDBUN(Guid ySessionId, string yDBUN)
		{
			// Builds a readable report in Message alongside the two flags, and returns it even
			// when a step fails.
			DBUNCheckResult result = new DBUNCheckResult();
			using (StringWriter writer = new StringWriter())
			{
				ExceptionListener listener = new ExceptionListener("CheckDBUN");
				try
				{
					// The rights check happens inside this call; null covers both a refused
					// session and a configuration that could not be loaded.
					CoreAdminDynamicConfiguration dynCfg = GetCoreAdminDynamicConfiguration(ySessionId);
					if (dynCfg != null)
					{
						// An unknown DBUN leaves both flags false and only writes a message.
						SqlServerConnectionData connData = dynCfg.DbConnectionInfos.GetDBConnectionData(yDBUN);
						if (connData == null)
							writer.WriteLine("Die DBUN \"{0}\" konnte nicht gefunden werden!", yDBUN);
						else
						{
							// DBUNOK is set before the connection test, so a known name with a
							// failing connection gives DBUNOK true and ConnectionOK false.
							result.DBUNOK = true;
							CheckConnectionResult ccRes = CheckDBConnection(ySessionId, connData, listener);
							result.ConnectionOK = ccRes.Success;
							if (!result.ConnectionOK)
							{
								writer.WriteLine("Fehler bei der SQLConnection: {0}\r\n{1}", ccRes.ErrorInfo, listener.GetMessagesLinesOfCatchedExceptions(true));
							}
							else
							{
								writer.WriteLine("SQL-Verbidnung erfolgreich: {0}", ccRes.VersionInformation);
							}
						}
					}
					else
					{
						writer.WriteLine("Die dynamische Config des CoreAdmins konnte nicht geladen werden!");
					}
				}
				catch (Exception ex)
				{
					listener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				// Any collected exception is appended to the report after the step messages.
				if (listener.HasCatchedExceptions)
					writer.WriteLine(listener.GetMessagesLinesOfCatchedExceptions(true));
				result.Message = writer.ToString();
			}
			return result;
		}

		public bool ExportLoginWebServiceMetaData(IAdminClientFileSink yFileSink, string yWsdlFileName, ExceptionListener yListener)
		{
			bool bResult = false;
			ExceptionListener listener = yListener.NewSubListener("ExportLoginWebServiceMetaData");
			// ThrowIfHasCatchedExceptions turns errors recorded during the export into an
			// exception caught below, so both kinds end up in the listener.
			try
			{
				bResult = _wsh.ExportWSDL(yFileSink, yWsdlFileName, listener);
				listener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// True only if the export reported success and no error was recorded.
			return bResult && !listener.HasCatchedExceptions;
		}


		public EngineThreadInfo[] GetCurrentRunningThreads()
		{
			return EngineThread.GetCurrentThreadInfos();
		}
		/// <summary>
		/// Searches the registered engine threads linearly by managed thread id; no match, or any
		/// exception during the search, yields null.
		/// </summary>
		public EngineThreadInfo GetDetailedThreadInfo(int yManagedThreadId)
		{
			EngineThreadInfo threadInfo = null;
			try
			{
				foreach (EngineThread thread in EngineThread.GetCurrentlyRegisteredEngineThreads())
				{
					if (thread.ManagedThreadId == yManagedThreadId)
					{
						threadInfo = new EngineThreadInfo(thread, true);
						break;
					}
				}
			}
			catch { }
			return threadInfo;
		}

		public void ReloadCertPageCertificates()
		{
			// Reloads with logging enabled, as the inline argument name shows.
			_cph.ReloadServerCertificates(true /*yWriteToLog*/);
		}

		public LockManagerStats GetLockManagerStats()
		{
			return _lockMgr.GetStats();
		}
		public void ResetLockManagerCounters()
		{
			_lockMgr.ResetStatsCounters();
		}

		public void SetExternalReasonNotPossible(Guid ySessionID, string yReason)
		{
			// A refused call returns silently; errors from the authentication manager go only to
			// the debug log.
			if (!CheckSessionRightsWrite(ySessionID)) return;

			ExceptionListener listener = new ExceptionListener("SetExternalReasonNotPossible");
			try
			{
				_authentificationManager.SetExternalReasonNotPossible(yReason);
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			listener.DebugLogIfCatchedExceptions();
		}

		public void ClearExternalReasonNotPossible(Guid ySessionID)
		{
			// Same flow as the setter above, clearing the reason instead.
			if (!CheckSessionRightsWrite(ySessionID)) return;

			ExceptionListener listener = new ExceptionListener("SetExternalReasonNotPossible");
			try
			{
				_authentificationManager.ClearExternalReasonNotPossible();
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			listener.DebugLogIfCatchedExceptions();
		}

        /// <summary>Prüft, ob Lese-Rechte gegeben sind - Mandant ist ausreichend zur Berechtigung!</summary>
        private bool CheckSessionRightsRead(Guid ySessionId)
        {
            // bResult starts false, so the branch always runs and the result equals
            // CheckForSystemMandant.
            bool bResult = false;
            if (!bResult)
            {
                bResult = CheckForSystemMandant(ySessionId);
            }
            return bResult;
        }

        /// <summary>
        /// Grants access only when the session id resolves to session data whose context mandant is
        /// the system mandant; an unknown id gives null and therefore false.
        /// </summary>
        private bool CheckForSystemMandant(Guid ySessionId)
        {
            bool bResult = true;
            ClientSessionData csd = _clientSessionmanager.GetClientSessionDataFromId(ySessionId);
            if (csd == null || csd.Context.MandantenId != MandantenInfo.SystemMandant.ID)
            {
                bResult = false;
            }
            return bResult;
        }


		/// <summary>Prüft, ob Schreib-Rechte gegeben sind - Mandant ist ausreichend zur Berechtigung!</summary>
        private bool CheckSessionRightsWrite(Guid ySessionId)
        {
            // Same test as the read check: a system mandant session gets both read and write
            // access.
            bool bResult = false;
			if (!bResult)
			{
				bResult = CheckForSystemMandant(ySessionId);
			}
			return bResult;
        }


		public bool WriteCompressedCoreAdminLogFiles(Stream yStream, ExceptionListener yListener)
		{
			// The provider writes the compressed log files into the caller's stream.
			return _caConfigProvider.WriteCompressedCoreAdminLogFiles(yStream, yListener);
		}

		/// <summary>
		/// Returns null when the given web service info is consistent with the admin configuration,
		/// and otherwise the text of the problems found.
		/// </summary>
		public string CheckCoreWebServiceInfo(Guid ySessionId, WebServiceInfo yWSI)
		{
			bool bResult = false;
			using (StringWriter writer = new StringWriter())
			{
				if (yWSI != null)
				{
					List<WebServiceInfo> wsiGroups = new List<WebServiceInfo>();
					// The rights check happens here; a refused session produces the "could not be
					// loaded" line.
					CoreAdminDynamicConfiguration dynCfg = GetCoreAdminDynamicConfiguration(ySessionId);
					if (dynCfg != null)
					{
						foreach (WebServiceInfo wsiDyn in dynCfg.WebServiceInfos)
						{
							if (wsiDyn.Group == yWSI.Group)
								wsiGroups.Add(wsiDyn);
						}
					}
					else
						writer.WriteLine("CoreAdmin-Configuration konnte nicht geladen werden!");
					// Every admin entry in the same group must match. Example: if group 3 has two
					// entries and one has a different host, one host line is written and the
					// result is a report instead of null.
					if (wsiGroups.Count > 0)
					{
						bResult = true;
						foreach (WebServiceInfo wsiDyn in wsiGroups)
						{
							// The scheme is compared only when the host matches, so each entry
							// yields at most one message.
							if (WebServiceHostBase.IsEqualWSIHost(wsiDyn, yWSI))
							{
								if (!WebServiceHostBase.IsEqualWSIScheme(wsiDyn, yWSI))
								{
									writer.WriteLine("Gruppe {0}: Schema/Protokoll stimmt mit CA nicht überein!", wsiDyn.Group);
									bResult = false;
								}
							}
							else
							{
								writer.WriteLine("Gruppe {0}: Host stimmt bei CoreAdmin nicht überein!", wsiDyn.Group);
								bResult = false;
							}
						}
					}
					else
					{
						// With no admin entries for the group the result is never null. Group 9999
						// adds no text, so the caller then receives an empty string.
						if (yWSI.Group != 9999) //--- Gruppen-Nr 9999 = Standalone Gruppe, dafür gibt es keine CA-Einstellung
							writer.WriteLine("Gruppe passt zu keiner CA-Url (9999 für Standalone Gruppe)!");
					}
				}
				else
					writer.WriteLine("Keine WSI zum Prüfen!");
				// The report is read before the writer is disposed at the end of the using block.
				if (bResult)
					return null;
				else
					return writer.ToString();
			}
		}

		/// <summary>
		/// Refresh Critical State, was wenn verfügbar die TraceRouteDetection auslöst.
		/// </summary>
		public string RefreshCriticalState()
		{
			return _rte.RefreshCriticalState();
		}

        public CALNETEC.Subscriptions.SubscriptionDebugInfoHolder[] GetSubscriptionStates()
        {
            // A missing provider or manager gives an empty array rather than null.
            if (_subscriptionManagerProvider != null && _subscriptionManagerProvider.SubscriptionManager != null)
            	return _subscriptionManagerProvider.SubscriptionManager.GetCurrentSubscriptionStates();
            return new SubscriptionDebugInfoHolder[0];
        }

        public CALNETEC.Subscriptions.SubscriptionActivator.SubscriptionActivatorStatistics GetSubscriptionStatistics()
        {
            if (_subscriptionManagerProvider != null && _subscriptionManagerProvider.SubscriptionManager != null)
				return _subscriptionManagerProvider.SubscriptionManager.GetActivatorStatistics();
			// Without a manager a fresh, empty statistics object is returned.
			return new CALNETEC.Subscriptions.SubscriptionActivator.SubscriptionActivatorStatistics();
        }

        public void StartSubscriptionActivatorRenewal(ExceptionListener yListener)
        {
			// Without a manager the failure is recorded in the caller's listener instead of being
			// thrown.
			if (_subscriptionManagerProvider != null && _subscriptionManagerProvider.SubscriptionManager != null)
				_subscriptionManagerProvider.SubscriptionManager.StartActivatorRenewal(yListener);
			else
				yListener.AddExceptionInfo(new ExceptionInfo(new SystemException("SubscriptionManagerProvider ist null!!!")));
        }


		#region >>> Neues DBRepository-Konzept <<<

		/// <summary>
		/// Resolved on every call. Callers do this inside their try block, so a failed lookup
		/// becomes a listener error.
		/// </summary>
		private IRepositoryManager GetRepoMgr(string yDBUN)
		{
			return _dbConnectionManager.GetRepositoryManagerByDBUN(yDBUN);
		}

		/// <summary>
		/// Resolved per call in the same way as GetRepoMgr.
		/// </summary>
		private ISqlFileSpace GetSqlFileSpace(string yDBUN)
		{
			return _dbConnectionManager.GetSQLFileSpaceByDBUN(yDBUN);
		}

		public bool CheckDBRepositoryPathInformation(string yDBUN, Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener)
		{
			bool ok = false;
			// Errors first collect in this local listener; the finally block copies them to the
			// caller's listener.
			ExceptionListener corelistener = new ExceptionListener("CheckDBRepositoryPathInformation");
			try
			{
				ok = GetRepoMgr(yDBUN).CheckRepositoryPath(yRepository, yMethod, corelistener);
				// Turns errors recorded by the manager into an exception, so the catch block
				// handles both kinds the same way.
				corelistener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			// True only if the manager reported success and no error was recorded.
			return ok && !corelistener.HasCatchedExceptions;
		}

		public Guid CreateNewRepository(string yDBUN, string yNewHint, ExceptionListener yListener)
		{
			// Guid.Empty signals failure; the cause is in yListener.
			Guid result = Guid.Empty;
			ExceptionListener corelistener = new ExceptionListener("CreateNewRepository");
			try
			{
				Guid rr = GetRepoMgr(yDBUN).CreateNewRepository(yNewHint, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				result = rr;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return result;
		}

		public Repository[] GetDBRepositories(string yDBUN, ExceptionListener yListener)
		{
			Repository[] results = null;
			ExceptionListener corelistener = new ExceptionListener("GetDBRepositories");
			try
			{
				Repository[] repos = GetRepoMgr(yDBUN).GetRepositories(corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = repos;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			// A failure or a null answer becomes an empty array.
			if (results == null)
				results = new Repository[] { };
			return results;
		}

		/// <summary>
		/// Takes no caller listener; errors only reach the debug log and force false.
		/// </summary>
		public bool GetDBRepositoriesEnabled(string yDBUN)
		{
			bool result = false;
			ExceptionListener corelistener = new ExceptionListener("GetDBRepositoriesEnabled");
			try
			{
				bool enabled = GetRepoMgr(yDBUN).DatabaseHasRepositoriesEnabled(corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				result = enabled;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			corelistener.DebugLogIfCatchedExceptions();
			return result && !corelistener.HasCatchedExceptions;
		}

		public RepositoryUsage GetDBRepositoryUsage(string yDBUN, Guid yRepoID, ExceptionListener yListener)
		{
			// NotUsed is also what a failure returns, so callers must check yListener to tell the
			// two apart.
			RepositoryUsage results = RepositoryUsage.NotUsed;
			ExceptionListener corelistener = new ExceptionListener("GetDBRepositoryUsage");
			try
			{
				RepositoryUsage usage = GetRepoMgr(yDBUN).XCheckDetermineRepositoryUsage(yRepoID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = usage;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public Repository GetDBSingleRepository(string yDBUN, Guid yRepoID, ExceptionListener yListener)
		{
			Repository results = null;
			ExceptionListener corelistener = new ExceptionListener("GetDBSingleRepository");
			try
			{
				// Reads the repository without the cache; null on failure.
				Repository repo = GetRepoMgr(yDBUN).GetRepositoryNotCached(yRepoID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = repo;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public bool RemoveDBRepository(string yDBUN, Guid yRepoID, ExceptionListener yListener)
		{
			bool ok = false;
			ExceptionListener corelistener = new ExceptionListener("RemoveDBRepository");
			try
			{
				// Follows the same listener pattern as CheckDBRepositoryPathInformation.
				ok = GetRepoMgr(yDBUN).RemoveRepository(yRepoID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ok && !corelistener.HasCatchedExceptions;
		}

		public bool RenameRepository(string yDBUN, Guid yRepositoryID, string yNewName, ExceptionListener yListener)
		{
			bool ok = false;
			ExceptionListener corelistener = new ExceptionListener("RenameRepository");
			try
			{
				// Same pattern as removal: true only if the rename succeeded and no error was
				// recorded.
				ok = GetRepoMgr(yDBUN).RenameRepository(yRepositoryID, yNewName, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ok && !corelistener.HasCatchedExceptions;
		}

		public bool SetDBRepository(string yDBUN, Repository yRepository, ExceptionListener yListener)
		{
			bool ok = false;
			ExceptionListener corelistener = new ExceptionListener("SetDBRepository");
			try
			{
				// Same pattern again for storing the repository.
				ok = GetRepoMgr(yDBUN).SetRepository(yRepository, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ok && !corelistener.HasCatchedExceptions;
		}

		public SqlFSDirectory GetDBSQLFSRootDirectory(string yDBUN, ExceptionListener yListener)
		{
			SqlFSDirectory results = null;
			ExceptionListener corelistener = new ExceptionListener("GetRootDirectory");
			try
			{
				// Reading the root directory is guarded by the try; a failure returns null.
				SqlFSDirectory sfsDir = GetSqlFileSpace(yDBUN).RootDirectory;
				corelistener.ThrowIfHasCatchedExceptions();
				results = sfsDir;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public bool GetDBSQLFSEnabled(string yDBUN)
		{
			bool result = false;
			ExceptionListener corelistener = new ExceptionListener("GetSQLFSEnabled");
			try
			{
				// A failure logs to the debug log and returns false.
				result = GetSqlFileSpace(yDBUN).FileSpaceEnabled;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			corelistener.DebugLogIfCatchedExceptions();
			return result;
		}

		public SqlFSDirectory[] GetDBSQLFSSubDirectories(string yDBUN, SqlFSDirectory yFSDir, ExceptionListener yListener)
		{
			SqlFSDirectory[] results = null;
			ExceptionListener corelistener = new ExceptionListener("GetSubDirectories");
			try
			{
				// yFSDir.ID is read inside the try, so a null directory becomes a listener error
				// and an empty array.
				SqlFSDirectory[] usage = GetSqlFileSpace(yDBUN).GetSubDirectories(yFSDir.ID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = usage;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			if (results == null)
				results = new SqlFSDirectory[] { };
			return results;
		}

		public bool ChangeDBSQLFSSubDirectoryDefaultRepository(string yDBUN, Guid yDirectoryID, Guid yNewDefaultRepositoryID, ExceptionListener yListener)
		{
			bool results = false;
			ExceptionListener corelistener = new ExceptionListener("ChangeDBSQLFSSubDirectoryDefaultRepository");
			try
			{
				// Changes which repository the directory uses by default; false on failure.
				bool result = GetSqlFileSpace(yDBUN).ChangeDirectoryDefaultRepository(yDirectoryID, yNewDefaultRepositoryID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = result;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public SqlFSDirectory GetDBSQLFSSingleDirectory(string yDBUN, Guid yDirectoryID, ExceptionListener yListener)
		{
			SqlFSDirectory results = null;
			ExceptionListener corelistener = new ExceptionListener("GetDBSQLFSSingleDirectory");
			try
			{
				// Returns null when the lookup fails.
				SqlFSDirectory sDir = GetSqlFileSpace(yDBUN).GetDirectory(yDirectoryID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = sDir;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public bool DBSQLFSDownloadFile(string yDBUN, Guid yFileID, Stream yStream, ExceptionListener yListener)
		{
			bool results = false;
			ExceptionListener corelistener = new ExceptionListener("DBSQLFSDownloadFile");
			try
			{
				// The file content is written into the caller's stream; false when the file space
				// reports an error.
				bool result = GetSqlFileSpace(yDBUN).DownloadFileToStream(yFileID, yStream, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = result;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public bool DBSQLFSPerformRepositionFile(string yDBUN, Guid yFileID, Guid yNewRepositoryID, bool yUseDirectoryDefault, ExceptionListener yListener)
		{
			bool results = false;
			ExceptionListener corelistener = new ExceptionListener("DBSQLFSPerformRepositionFile");
			try
			{
				ISqlFileSpace fileSpace = GetSqlFileSpace(yDBUN);
				// The file is looked up first; an unknown id gives null and leaves the result
				// false without recording an error.
				SqlFSFile sfsFile = fileSpace.GetFile(yFileID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				if (sfsFile != null)
				{
					// Moves the file to the new repository, or to the directory default when
					// yUseDirectoryDefault is set.
					bool result = fileSpace.RepositionFile(sfsFile, yNewRepositoryID, yUseDirectoryDefault, corelistener);
					corelistener.ThrowIfHasCatchedExceptions();
					results = result;
				}
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public SqlFSFile[] GetDBSQLFSFiles(string yDBUN, SqlFSDirectory yFSDir, ExceptionListener yListener)
		{
			SqlFSFile[] results = null;
			ExceptionListener corelistener = new ExceptionListener("GetDBSQLFSFiles");
			try
			{
				// yFSDir.ID is dereferenced inside the try, so a null directory ends up as an
				// empty array with an error.
				SqlFSFile[] files = GetSqlFileSpace(yDBUN).GetFiles(yFSDir.ID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = files;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			if (results == null)
				results = new SqlFSFile[] { };
			return results;
		}

		public SqlFSFile GetDBSQLFSSingleFile(string yDBUN, Guid yFileID, ExceptionListener yListener)
		{
			SqlFSFile results = null;
			ExceptionListener corelistener = new ExceptionListener("GetDBSQLFSSingleFile");
			try
			{
				// Returns null on failure, the same as for an unknown file.
				SqlFSFile sfsFile = GetSqlFileSpace(yDBUN).GetFile(yFileID, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
				results = sfsFile;
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return results;
		}

		public bool DBSQLFSSpecialCorrectDirectoryStructure(string yDBUN, IProgressSink ySink, Progress yProgress, ExceptionListener yListener)
		{
			bool ok = false;
			ExceptionListener corelistener = new ExceptionListener("SBSQLFSSpecialCorrectDirectoryStructure");
			try
			{
				// Progress goes to the caller's sink; success requires a true result and no
				// recorded error.
				ok = GetSqlFileSpace(yDBUN).SpecialCorrectDirectoryStructure(ySink, yProgress, corelistener);
				corelistener.ThrowIfHasCatchedExceptions();
			}
			catch (Exception ex)
			{
				corelistener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				corelistener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			return ok && !corelistener.HasCatchedExceptions;
		}

		#endregion

		/// <summary>
		/// Liefert eine Liste der verügbaren LogFiles 
		/// </summary>
		public AdminLogFileInfo[] ListLogFiles(Guid ySessionID, ExceptionListener yListener)
		{
			// A refused session gets an empty array instead of null.
			if (!CheckSessionRightsRead(ySessionID)) return new AdminLogFileInfo[0];
			return _caConfigProvider.ListLogFiles(yListener);
		}

		/// <summary>
		/// Abholen einer LogDatei
		/// </summary>
        public TransferStreamHolder DownloadLogFile(Guid ySessionID, string yFileName, ExceptionListener yListener)
		{
			// A refused session gets null instead of a stream holder.
			if (!CheckSessionRightsRead(ySessionID)) return null;
			return _caConfigProvider.DownloadLogFile(yFileName, yListener);
		}

		#endregion
	}
}
