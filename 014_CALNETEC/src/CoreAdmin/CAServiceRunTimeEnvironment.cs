using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using CALNETEC.AdminClient.Server;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.DirectoryServices;
using CALNETEC.CoreAdmin.CoreInstallation;
using CALNETEC.CoreAdmin.WebService;
using CALNETEC.Environment.Admin.Configuration;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.Data.Internet;
using CALNETEC.Environment.Data.UpdatePackages;
using CALNETEC.Environment.Environment;
using CALNETEC.Environment.FixData;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Update;
using CALNETEC.Update.Shared;
using CALNETEC.WebService.Login;

namespace CALNETEC.CoreAdmin
{
	/// <summary>
	/// Laufzeitumgebung des CoreAdmin-Dienstes: baut aus der statischen Konfiguration die Verzeichnisse, die
	/// Datenbankverbindungen, den UpdateManager, das CoreAdminEnvironment, die Core-Installation und die
	/// Internet-Anbindung auf, hält die dynamische CoreAdmin-Konfiguration (gespeichert im InfoStore-Knoten
	/// des CoreAdmins) und stellt die Dienste des CoreAdmins (Admin-Client, Zertifikatsseite) bereit.
	/// </summary>
	public class CAServiceRunTimeEnvironment : MarshalByRefObject, ICoreAdminDynamicConfigProvider,
		IInternetTrafficManagerProvider, ICorePlugInManagerProvider, ICoreInstallationManagerProvider,
		IGCCInitializer, IUpdateEventLogSink, ICARuntimeEnvironmentConnector, IWebServiceAnchorProvider
	{
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("CAServiceRunTimeEnvironment");

		private CoreAdminStaticConfiguration _staticConfig;
		private EventLog _eventLog;
		private IWatchDogExtendedController _watchDogController;
		private bool _daemonMode;

		private CoreAdminDirectories _directories;
		private DBConnectionManager _dbConnectionManager;
		private UpdateManager _updateManager;
		private CoreInstallationManager _coreInstallationManager;
		private CoreAdminEnvironment _environment;
		private CoreAdminDynamicConfiguration _caDynamicConfiguration;
		private CoreAutoConfigManager _coreAutoConfigManager;
		private InternetTrafficManager _internetTrafficManager;
		private KnownFixDataManager _knownFixDataManager;
		private AppliedFixDataPackageManager _appliedFixDataPackageManager;
		private FixDataManager _fixDataManager;
		private UpdatePackageManager _updatePackageManager;
		private CertPageHost _certPageHost;
		private CoreAdminWebServiceAnchor _webServiceAnchor;
		private LoginWebServiceHost _wsHost;
		private LoginWebServiceReactor _loginWebServiceReactor;
		private AdminClientServer _adminClientServer;
		private BackupManager _backupManager;
		private InactivityManager _inactivityManager;
		private string _criticalStateMessage;

		/// <summary>
		/// yWatchDogController ist der Hauptdienst (oder null), der den WatchDog steuert.
		/// </summary>
		public CAServiceRunTimeEnvironment(CoreAdminStaticConfiguration yStaticConfig, EventLog yEventLog, IWatchDogExtendedController yWatchDogController)
		{
			_staticConfig = yStaticConfig;
			_eventLog = yEventLog;
			_watchDogController = yWatchDogController;

			_directories = new CoreAdminDirectories(yEventLog);
			_dbConnectionManager = new DBConnectionManager(this, yStaticConfig.SqlServerDaten);
			_updateManager = new UpdateManager(_dbConnectionManager.MainDbName, _dbConnectionManager, _directories.UpdatePool, _directories, this);
			_coreInstallationManager = new CoreInstallationManager(this, yEventLog, _updateManager);
			_environment = new CoreAdminEnvironment(yStaticConfig.SqlServerDaten, this, _updateManager, _dbConnectionManager, yEventLog, this, this);
			_backupManager = new BackupManager(this);
			_environment.WellKnownManagers.RegisterManager(_backupManager, "BackupManager");
			_inactivityManager = new InactivityManager(this, yWatchDogController);
			LoadCADynamicConfig();
			_coreAutoConfigManager = new CoreAutoConfigManager(this);
			_internetTrafficManager = new InternetTrafficManager(this);
			_knownFixDataManager = new KnownFixDataManager(_environment.InfoStore, _directories.FixDataDirectory);
			_appliedFixDataPackageManager = new AppliedFixDataPackageManager(_dbConnectionManager);
			_fixDataManager = new FixDataManager(_knownFixDataManager, _appliedFixDataPackageManager, _dbConnectionManager, _directories.FixDataDirectory);
			_updatePackageManager = new UpdatePackageManager(_coreInstallationManager, _knownFixDataManager,
				_directories.UpdatePackageDirectory, _directories.UpdatePackageDirectoryProcessed,
				_directories.AdminUpdatePool, _directories.FixDataDirectory, this);
			_webServiceAnchor = new CoreAdminWebServiceAnchor(this);
			_wsHost = new LoginWebServiceHost(this);
			_loginWebServiceReactor = new LoginWebServiceReactor(_wsHost, this);
		}

		#region Konfiguration

		public CoreAdminStaticConfiguration StaticConfiguration
		{
			get { return _staticConfig; }
		}

		/// <summary>
		/// Die dynamische Konfiguration des CoreAdmins; Änderungen (CommitChange) werden in den InfoStore geschrieben.
		/// </summary>
		public CoreAdminDynamicConfiguration CoreAdminDynamicConfiguration
		{
			get { return _caDynamicConfiguration; }
		}

		/// <summary>
		/// Lädt die dynamische Konfiguration neu aus dem InfoStore und wendet sie auf die laufenden Komponenten an.
		/// </summary>
		public void ApplyCADynamicConfig()
		{
			LoadCADynamicConfig();
			ApplyCADynamicConfigToComponents();
		}

		private void LoadCADynamicConfig()
		{
			ExceptionListener listener = new ExceptionListener("LoadCADynamicConfig");
			try
			{
				if (_caDynamicConfiguration == null)
				{
					_caDynamicConfiguration = _environment.CoreAdminConfigManager.GetConfiguration(listener);
					_caDynamicConfiguration.SetCallBackForConfigWasChanged(new DynamicInfoWasChangedDelegate(CADynamicConfigWasChanged));
				}
				else
				{
					_environment.CoreAdminConfigManager.FillConfiguration(_caDynamicConfiguration, listener);
				}
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Laden der dynamischen CoreAdmin-Konfiguration:\r\n{0}", listener);
			}
		}

		/// <summary>
		/// Jede übernommene Änderung (einzeln oder als CommitChange) wird gespeichert und angewendet.
		/// </summary>
		private void CADynamicConfigWasChanged(string yInfoName, object yNewInfo)
		{
			ExceptionListener listener = new ExceptionListener("SaveCADynamicConfig");
			try
			{
				_environment.CoreAdminConfigManager.SetConfigurationOnlyChanged(_caDynamicConfiguration, Guid.Empty, listener);
				ApplyCADynamicConfigToComponents();
				_wsHost.HandleConfigChanged();
			}
			catch (Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Speichern der dynamischen CoreAdmin-Konfiguration:\r\n{0}", listener);
			}
		}

		private void ApplyCADynamicConfigToComponents()
		{
			if (_caDynamicConfiguration == null)
			{
				return;
			}
			try
			{
				_environment.ConfigureActiveComponents(_caDynamicConfiguration);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Anwenden der dynamischen CoreAdmin-Konfiguration:\r\n{0}", new ExceptionInfo(ex));
			}
			if (_certPageHost != null)
			{
				_certPageHost.HandleCertPageConfigChanged();
			}
		}

		/// <summary>
		/// Die DebugLevel-Einstellung der dynamischen Konfiguration; 0, solange keine geladen ist.
		/// </summary>
		public int DebugLevel
		{
			get { return _caDynamicConfiguration != null ? _caDynamicConfiguration.DebugLevel : 0; }
		}

		/// <summary>
		/// Verschlüsselung der Remoting-Channels, wie die statische Konfiguration (EncryptAndSignMessages) sie vorgibt.
		/// </summary>
		public RemotingEncryptionLevel RemotingEncryptionLevel
		{
			get { return _staticConfig.EncryptAndSignMessages ? RemotingEncryptionLevel.EncryptAndSignMessages : RemotingEncryptionLevel.None; }
		}

		public bool UseJLogging
		{
			get { return _staticConfig.UseJLogging; }
		}

		public string JLoggingDirectory
		{
			get { return _directories.JLogDirectory; }
		}

		/// <summary>
		/// Als Dienst oder als Daemon (ohne Dienststeuerung) gestartet.
		/// </summary>
		public bool DaemonMode
		{
			get { return _daemonMode; }
			set { _daemonMode = value; }
		}

		#endregion

		#region Host und Urls

		/// <summary>
		/// Der DNS-Name dieser Maschine; der einfache Hostname, wenn er nicht aufgelöst werden kann.
		/// </summary>
		public string DnsHostName
		{
			get
			{
				try
				{
					return Dns.GetHostEntry(Dns.GetHostName()).HostName;
				}
				catch
				{
					return Dns.GetHostName();
				}
			}
		}

		/// <summary>
		/// Unter diesem Namen ist der CoreAdmin zu erreichen: CoreAdminHostSpec der statischen Konfiguration, sonst der Hostname.
		/// </summary>
		public string CoreAdminHostSpecification
		{
			get
			{
				if (!StringHelpers.IsNullOrEmptyTrimmed(_staticConfig.CoreAdminHostSpec))
				{
					return _staticConfig.CoreAdminHostSpec;
				}
				return Dns.GetHostName();
			}
		}

		/// <summary>
		/// Url des CoreAdmins über den ersten TCP-Channel: tcp://host:port/ApplicationName.
		/// </summary>
		public string CoreAdminApplicationServerUrl
		{
			get
			{
				foreach (RemoteChannelDynamicConfiguration channelConfig in _caDynamicConfiguration.RemoteChannels)
				{
					if (RemotingUtilities.IsTCPChannel(channelConfig.ChannelProtokoll))
					{
						return channelConfig.ChannelProtokoll + "://" + CoreAdminHostSpecification + ":" + channelConfig.PortNumber + "/" + _caDynamicConfiguration.ApplicationName;
					}
				}
				return string.Empty;
			}
		}

		public Version GetCoreAdminEntryAssemblyVersion()
		{
			Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
			return assembly.GetName().Version;
		}

		#endregion

		#region Komponenten

		public CoreAdminDirectories Directories
		{
			get { return _directories; }
		}

		public CoreAdminEnvironment Environment
		{
			get { return _environment; }
		}

		public UpdateManager UpdateManager
		{
			get { return _updateManager; }
		}

		public DBConnectionManager DbConnectionManager
		{
			get { return _dbConnectionManager; }
		}

		public CoreInstallationManager CoreInstallationManager
		{
			get { return _coreInstallationManager; }
		}

		public CoreAutoConfigManager CoreAutoConfigManager
		{
			get { return _coreAutoConfigManager; }
		}

		public UpdatePackageManager UpdatePackageManager
		{
			get { return _updatePackageManager; }
		}

		/// <summary>
		/// Sichert und prüft die Datenbanken (IBackupPathManager, IBackupPerformer); auch in den WellKnownManagers.
		/// </summary>
		public BackupManager BackupManager
		{
			get { return _backupManager; }
		}

		public InactivityManager InactivityManager
		{
			get { return _inactivityManager; }
		}

		public CertPageHost CertPageHost
		{
			get { return _certPageHost; }
		}

		/// <summary>
		/// Host des Login-WebService (WCF); er hostet, was der Anker nennt, sobald HandleConfigChanged gerufen wird.
		/// </summary>
		public LoginWebServiceHost WSHost
		{
			get { return _wsHost; }
		}

		IWebServiceAnchor IWebServiceAnchorProvider.WebServiceAnchor
		{
			get { return _webServiceAnchor; }
		}

		ICoreInstallationManager ICoreInstallationManagerProvider.CoreInstallationManager
		{
			get { return _coreInstallationManager; }
		}

		ICorePlugInManager ICorePlugInManagerProvider.CorePlugInManager
		{
			get { return _coreInstallationManager; }
		}

		IInternetTrafficManager IInternetTrafficManagerProvider.INetTrafficManager
		{
			get { return _internetTrafficManager; }
		}

		#endregion

		#region Start und Ende

		/// <summary>
		/// Meldet das CoreAdminEnvironment als Erweiterung beim UpdateManager an und trägt den CoreAdminService
		/// als in der Hauptdatenbank gebraucht ein, damit die Strukturprüfung der Hauptdatenbank dessen Updates
		/// (und die der Assemblies, die er braucht) ausführt.
		/// </summary>
		public void InitAdditionalUpdateManagerStructures()
		{
			_updateManager.AddNamedUpdateEnvironmentExtension("CoreAdminEnvironment", _environment);
			_updateManager.SetAssembliesNeededInDB("", _dbConnectionManager.MainDbName, new string[] { "CoreAdminService" });
		}

		/// <summary>
		/// Spielt die noch nicht verarbeiteten UpdatePackages ein.
		/// </summary>
		public void PerformKnownUpdatePackages()
		{
			try
			{
				foreach (KnownUpdatePackageInfo package in _updatePackageManager.GetNotYetProcessedUpdatePackages())
				{
					DebugLog.WriteLine(_logChannel, "Spiele UpdatePackage {0} ein...", package);
					if (!_updatePackageManager.ProcessUpdatePackage(package, Guid.Empty))
					{
						DebugLog.WriteLine(_logChannel, "UpdatePackage {0} konnte nicht eingespielt werden.", package);
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Einspielen der UpdatePackages:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Startet die Zertifikatsseite, wenn sie in der dynamischen Konfiguration eingeschaltet ist.
		/// </summary>
		public void InitCertPageHost()
		{
			_certPageHost = new CertPageHost(this);
			_certPageHost.HandleCertPageConfigChanged();
		}

		/// <summary>
		/// Stellt die acht Administrationsdienste unter AdministrationServiceInstanceNames bereit.
		/// </summary>
		public void InitAdminClient()
		{
			_adminClientServer = new AdminClientServer(_staticConfig, this, _coreInstallationManager, _coreAutoConfigManager,
				_environment, WSHost, _certPageHost, _knownFixDataManager, _fixDataManager, _appliedFixDataPackageManager,
				_updatePackageManager, _directories, _updateManager, BackupManager, _coreInstallationManager, this,
				_internetTrafficManager, _environment, _dbConnectionManager, this);
			_adminClientServer.ProvideServices();
		}

		/// <summary>
		/// Mit UseActiveDirectory der statischen Konfiguration wird der ServiceInfo-Dienst des CoreAdmins unter
		/// jedem TCP-Channel im Active Directory veröffentlicht (Service "CALNETEC.CoreAdmin.ServiceInfoService",
		/// den die Clients dort suchen).
		/// </summary>
		public void InitActiveDirectorySettings()
		{
			if (!_staticConfig.UseActiveDirectory)
			{
				return;
			}
			string instanceName = _caDynamicConfiguration.RemoteServiceInfoConfig.InstanceName;
			bool additive = false;
			foreach (RemoteChannelDynamicConfiguration channelConfig in _caDynamicConfiguration.RemoteChannels)
			{
				if (RemotingUtilities.IsTCPChannel(channelConfig.ChannelProtokoll))
				{
					string url = channelConfig.ChannelProtokoll + "://" + CoreAdminHostSpecification + ":" + channelConfig.PortNumber + "/" + _caDynamicConfiguration.ApplicationName + "/" + instanceName;
					if (ServicePublishing.SetServiceEntry(Dns.GetHostName(), "CALNETEC.CoreAdmin.ServiceInfoService", _staticConfig.ServiceName, new Url(url), additive))
					{
						additive = true;
					}
					else
					{
						DebugLog.WriteLine(_logChannel, "Der ServiceInfo-Dienst konnte nicht unter {0} im Active Directory veröffentlicht werden.", url);
					}
				}
			}
		}

		/// <summary>
		/// Startet die Speicherüberwachung (GCCollector) nach den GCCollector-Einstellungen der dynamischen Konfiguration.
		/// </summary>
		public void InitGCCollector()
		{
			if (_caDynamicConfiguration.GCCollectorActive)
			{
				GCCollector collector = ((IGCCProvider)_coreInstallationManager).GCCollector;
				collector.TimerIntervallMinutes = _caDynamicConfiguration.GCCollectorIntervallMinutes;
				collector.ThresholdKBytes = _caDynamicConfiguration.GCCollectorThresholdKBytes;
				collector.StartTimer();
			}
		}

		/// <summary>
		/// Beendet die aktiven und zeitgesteuerten Komponenten (Zertifikatsseite, CoreAdminEnvironment).
		/// </summary>
		public void CloseAllActiveAndTimedComponents()
		{
			if (_certPageHost != null)
			{
				_certPageHost.Dispose();
			}
			_environment.StopActiveAndTimedComponents();
		}

		#endregion

		#region Kritischer Status

		/// <summary>
		/// Der kritische Status (Datenbanken mit kritischem Prüf- oder Sicherungsergebnis), den das Login vor der
		/// Anmeldung zeigt; leer, wenn keiner erreicht ist.
		/// </summary>
		public string CriticalStateMessage
		{
			get
			{
				if (_criticalStateMessage == null)
				{
					RefreshCriticalState();
				}
				return _criticalStateMessage ?? "";
			}
		}

		/// <summary>
		/// Ermittelt den kritischen Status neu und liefert ihn.
		/// </summary>
		public string RefreshCriticalState()
		{
			try
			{
				_criticalStateMessage = _backupManager.GetCriticalStateText();
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Ermitteln des kritischen Status:\r\n{0}", new ExceptionInfo(ex));
			}
			return _criticalStateMessage ?? "";
		}

		#endregion

		#region ICoreAdminDynamicConfigProvider

		public bool WriteCompressedCoreAdminLogFiles(Stream yStream, ExceptionListener yListener)
		{
			return _directories.WriteCompressedCoreAdminLogFiles(yStream, yListener);
		}

		public AdminLogFileInfo[] ListLogFiles(ExceptionListener yListener)
		{
			return _directories.ListLogFiles(yListener);
		}

		public TransferStreamHolder DownloadLogFile(string yFileName, ExceptionListener yListener)
		{
			return _directories.DownloadLogFile(yFileName, yListener);
		}

		#endregion

		#region IUpdateEventLogSink, ICARuntimeEnvironmentConnector

		public void WriteInfoEntry(string yDBUniqueName, string yMessage)
		{
			WriteEventLogEntry(yDBUniqueName, yMessage, EventLogEntryType.Information);
		}

		public void WriteErrorEntry(string yDBUniqueName, string yMessage)
		{
			WriteEventLogEntry(yDBUniqueName, yMessage, EventLogEntryType.Error);
		}

		private void WriteEventLogEntry(string yDBUniqueName, string yMessage, EventLogEntryType yType)
		{
			string message = string.Format("Datenbank {0}: {1}", yDBUniqueName, yMessage);
			DebugLog.WriteLine(_logChannel, message);
			try
			{
				if (_eventLog != null)
				{
					_eventLog.WriteEntry(message, yType);
				}
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine(_logChannel, "Fehler beim Schreiben ins EventLog:\r\n{0}", new ExceptionInfo(ex));
			}
		}

		/// <summary>
		/// Ob pdb-Dateien beim Einspielen von UpdatePackages gelöscht werden (DeletePDBFiles der dynamischen Konfiguration).
		/// </summary>
		public void SetDeletePDBsInConfig(bool yDoDelete)
		{
			_caDynamicConfiguration.DeletePDBFiles = yDoDelete;
		}

		#endregion
	}
}
