using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization.Formatters;
using System.ServiceProcess;
using System.Threading;
using System.Timers;


using CALNETEC.Common;
using CALNETEC.Common.JLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.WindowsService;


using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.Data.Configuration.Dynamic;

using CALNETEC.Security;


using CALNETEC.CAClient.Web.Remoting.WebService;


namespace CoreService
{
	/// <summary>
	/// Runs the core: logs in at the CoreLoginManager, reads the dynamic configuration,
	/// creates the CoreEnvironment and hosts the WebServices of the CoreModules.
	/// </summary>
	public class CoreRunner : CALNETEC.Environment.Data.ICoreAdminEnvironmentProvider, ICoreCredentialsProvider, ICoreModuleWebServiceHoster, CALNETEC.Common.Net.IGCCollector
	{
		private CoreStaticConfiguration _staticConfig;
		/// <summary>
		/// Web service hosts per module; at most one host for each implementing type in a module's
		/// list.
		/// </summary>
		private CALNETEC.Common.HashtableEx<CoreModuleBase,List<CoreModuleWebServiceHost>> _htexWSHostsByModule = new CALNETEC.Common.HashtableEx<CoreModuleBase, List<CoreModuleWebServiceHost>>();

		private System.Random _randy = new Random();

		private CoreEnvironment _environment = null;
		/// <summary>
		/// Proxy für den CoreLoginManager: Zu Beginn muss der CoreService sich einloggen um an
		/// die ICoreAdminManager Referenz heranzukommen.
		/// </summary>
		private ICoreLoginManager _loginManagerProxy;
		/// <summary>
		/// Proxy für das vom CoreLoginManager gelieferte Interface, das direkten Zugriff auf alles
		/// ermöglicht, was ein Administrator benötigt.
		/// </summary>
		private ICoreAdminEnvironment _coreAdminEnvironmentProxy;
		/// <summary>
		/// Aktueller Speicherverbrauch
		/// </summary>
		private GCCollector _memoryChecker = new GCCollector();
		/// <summary>
		/// Zum Zwecke der Kontrolle der Anzahl der Remoting-Channels
		/// </summary>
		private System.Timers.Timer _timerDebugLogChannels = new System.Timers.Timer();

		private KeyProviderBase _keyProvider = null;


		/// <summary>
		/// Starts a timer that writes out information about
		/// when the remoting channels are active
		/// </summary>
		public void StartTimer()
		{
			_timerDebugLogChannels.Interval = 60000;
			_timerDebugLogChannels.Start();
			_timerDebugLogChannels.Elapsed += new ElapsedEventHandler(this.OnTimer);
		}

		/// <summary>
		/// Is called when the TimerIntervall is reached. Writes debug
		/// informations out that shows how many channels are in use at the same time.
		/// </summary>
		private void OnTimer(object source, ElapsedEventArgs e)
		{
			RemotingUtilities.WriteOutDebugInfosChannelsAndWKS();
		}

		private EventLog _eventLog = null;







		/// <summary>
		/// Konstruktor für den Core auf einer VALP-Engine, der die passende Config in Händen hält.
		/// </summary>
		/// <param name="yStaticConfig"></param>
		/// <param name="yEmergencyEventLog"></param>
		public CoreRunner(CoreStaticConfiguration yStaticConfig, EventLog yEmergencyEventLog)
		{
			_staticConfig = yStaticConfig;
			// Converts KB to bytes, e.g. 500 KB gives 512000 bytes; the result is cast to int.
			DebugLog.MaximumLogFileSizeBytes = (int)(_staticConfig.MaximumLogSizeKB * 1024);
			_eventLog = yEmergencyEventLog;
		}

		/// <summary>
		/// Initializes the CoreRunner. Reads the dynamic CoreConfiguration via a call over the Login-Service.
		/// Remote-Transfers the configuration-objects. Makes use of the dynamic
		/// configuration-objects in order to compose Namespaces and such.
		/// The Static-CoreConfiguration provides information like which namespaces
		/// are specifically used by this Core.
		/// </summary>
		/// <param name="yDaemonMode"></param>
		public void Start(bool yDaemonMode)
		{
			// Startverzögerung: Die Startklasse in der .config.exe ist mit einer initialen Verzögerung konfiguriert, die hier genutzt wird.
			if(_staticConfig.CoreStartDelaySeconds > 0)
			{
				DebugLog.WriteLine("Warte die angeforderte Zeitspanne von {0} Sekunden...",_staticConfig.CoreStartDelaySeconds);
				// Sleeps in one-second steps, so 30 configured seconds delay the start by about 30
				// seconds; 0 or less skips the delay.
				for(int iWartezeit=_staticConfig.CoreStartDelaySeconds; iWartezeit>0; iWartezeit--)
				{
					 System.Threading.Thread.Sleep(1000);
				}
			}

			
			// erst mal die serverseitige JLogging-Konfiguration einlesen
			JLogLine.SetDirectory(_staticConfig.JLoggingDirectory, "CoreService_"+_staticConfig.CoreName);
			JLogLine.UseJLogging = _staticConfig.UseJLogging;

			// Thread pool, remoting channels and SQL defaults are set before any remote call,
			// because the login below already needs the channels.
			InitializeThreadPool();

			// Remoting configurieren
			InitializeRemoting();
			
			// SQL-Verhalten konfigurieren
			InitializeSQLBehaviour();

			// Start the GarbageCollection Timer
			if(_staticConfig.GCCollectorActive == true)
			{
				this._memoryChecker.TimerIntervallMinutes = _staticConfig.GCCollectorIntervallMinutes;
				this._memoryChecker.ThresholdKBytes = _staticConfig.GCCollectorThresholdKBytes;
				this._memoryChecker.StartTimer();
			}

			// Start Timer To dump informations over network connections
			this.StartTimer();
			

			// initialise the EventLog
			EventLog lLog = EventLogCreator.GetEventLog(_staticConfig.ServiceEventLogName,_staticConfig.ServiceEventSourceName);
			// Keeps the emergency event log from the constructor if no service event log can be
			// created.
			if(lLog != null)
			{
				this._eventLog = lLog;
			}

			/* Kommuniziere mit dem (lokal verfügbaren) CoreLoginManager, um meine dynamische Konfiguration
				* zu bekommen, damit ich weiß... 
				* a) ...welche NAmespaces überhaupt verwendet werden sollen
				* b) ...in welcher Reihenfolge
				* c) ...ob die alle kompatible Datenmodell-Versionen haben.
				* [entspricht der "CoreConfiguration", die auch im Admin verwaltet wird.]
				*/
			if (this.CoreAdminEnvironmentProxy != null)
			{
				CoreDynamicConfiguration myCodConfig = GetDynamicCoreConfig();

				DebugLogI.WriteLine(String.Format("CoreDynamicConfiguration.RemotingEncryptionLevel={0}",myCodConfig?.RemotingEncryptionLevel));
				

				// ACHTUNG: Ich brauche die MandantenInfo zum Connect zur ZeitDaten-SQL-DB:
				MandantenInfo myMandInfo = GetMandantenInfo();

				// Without a dynamic configuration Start returns early and no environment exists;
				// Stop copes with that.
				if (myCodConfig != null)
				{
					
					/* ===================================================================
					 * Erzuge die CoreEnvironment-Instanz mit allen Referenzen, SqlWorker etc.
					 * pp. ... im Prinzip ist der CoreService nun STARTBEREIT...
					 * ===================================================================*/
					_environment = new CoreEnvironment(myCodConfig,
														 myMandInfo,
														 GetMyRunningDir(),
														 yDaemonMode,
													     this,
														 _eventLog,
														 this,
														 this,
														 this);
				}
				else
				{
					DebugError("Konnte dynamische CoreConfig nicht einlesen.");
					return;
				}

				// Konfiguriere die Logtiefe des SecurityManagers, der von Modulen verwendet wird:
				CALNETEC.Security.SecurityManager.PerformanceLog = myCodConfig.SecurityManagerPerformanceLog;

				// Bleibt noch die Frage, welche Login-Versionen sind hier laufen und sollen bereitgestellt werden?
				// Denn eins "CORE-LOGIN-Portal" MUSS schon dabei sein, sonst sind die Clients doch irritiert! *G*
				bool iHasLoginPortalWS = false;
				// Exact name match; only when the configuration lists the login portal is the LWS
				// proxy module created.
				foreach(WebServiceInfo iWSI in myCodConfig.WebServiceInfos)
				{
					if(iWSI.WebServiceTypeName == "CALNETEC Engine Login Portal")
					{
						iHasLoginPortalWS = true;
						break;
					}
				}
				
				if(iHasLoginPortalWS)
				{
					// Prepare the LWS-Proxy in order to be reachable by the clients
					CALNETEC.WebService.Login.LWSProxy.CoreModuleLWSProxy myLWSProxyCoreModule = new CALNETEC.WebService.Login.LWSProxy.CoreModuleLWSProxy();

					// Configure the created Core-Module.
					CoreModuleConfiguration myMCC  = new CoreModuleConfiguration(myCodConfig, "CM_LWSProxy");
					myMCC.InstanzName = "LWSProxy";
					myMCC.StartClassAssemblyName = typeof(CALNETEC.WebService.Login.LWSProxy.CoreModuleLWSProxy).Assembly.GetName().Name;
					myMCC.StartClassName = typeof(CALNETEC.WebService.Login.LWSProxy.CoreModuleLWSProxy).FullName;

					// create a base-configuration of this module and put it into the static CoreEnvinentInstance.
					CoreModuleEnvironment mcme = new CoreModuleEnvironment(myMCC.ConfigName, this, _environment, myMCC);
					_environment.CoreModuleEnvironments.Add(mcme);
					myLWSProxyCoreModule.ConnectToEnvironment(mcme);
				
					// Add the created CoreModule to the CoreModuleCollection, because the CoreService
					// wants to connect the RemoteObjectHosts with the ModuleBases.
					_environment.CoreModules.Add(myLWSProxyCoreModule);
					

					// we are connected to the CoreModuleEnvironment and active, so we can go in starting-mode.
					myLWSProxyCoreModule.Start();
				}
			}
			else
			{
				DebugError("Konnte CoreAdminEnvironment nicht ermitteln.");
			}
		}

		/// <summary>
		/// Only raises the minimums that are configured above 0; a value of 0 keeps the pool
		/// default. The maximums are only logged.
		/// </summary>
		private void InitializeThreadPool(CALNETEC.Common.Exceptions.ExceptionListener yListener = null)
		{
			CALNETEC.Common.Exceptions.ExceptionListener myEL = new ExceptionListener("InitializeThreadPool");

			try
			{
				int iMaxWorkerThreads, iMaxIOThreads;
				ThreadPool.GetMaxThreads(out iMaxWorkerThreads, out iMaxIOThreads);
				int iMinWorkerThreads, iSmallIOThreads;
				ThreadPool.GetMinThreads(out iMinWorkerThreads, out iSmallIOThreads);

				ThreadPoolHelper.DebugLogThreadPoolState();
				DebugLogI.WriteLine(String.Format("ThreadPool: MAX: workerThreads:{0} completionPortThreads:{1}",iMaxWorkerThreads,iMaxIOThreads));
				DebugLogI.WriteLine(String.Format("ThreadPool: MIN: workerThreads:{0} completionPortThreads:{1}",iMinWorkerThreads,iSmallIOThreads));

				// Wenn benötigt, dann die ThreadPool-Timings anpassen:
				if(_staticConfig.MinWorkerThreads > 0 || _staticConfig.MinCompletionPortThreads > 0)
				{
					DebugLogI.WriteLine(String.Format("Abweichende Einstellungen für ThreadPool vorhanden!"));

					if(_staticConfig.MinWorkerThreads > 0)
					{
						DebugLogI.WriteLine(String.Format("MinWorkerThreads: {0}", _staticConfig.MinWorkerThreads));
						iMinWorkerThreads = _staticConfig.MinWorkerThreads;
					}

					if(_staticConfig.MinCompletionPortThreads > 0)
					{
						DebugLogI.WriteLine(String.Format("MinCompletionPortThreads: {0}", _staticConfig.MinCompletionPortThreads));
						iSmallIOThreads = _staticConfig.MinCompletionPortThreads;
					}

					// Unset values are passed through with their current minimum, so only the
					// configured one changes.
					ThreadPool.SetMinThreads(iMinWorkerThreads, iSmallIOThreads);
				}
				else
				{
					DebugLogI.WriteLine(String.Format("Einstellungen für ThreadPool sollen NICHT verändert werden!"));				
				}

				// Read again so the log shows the values actually in effect.
				ThreadPool.GetMinThreads(out iMinWorkerThreads, out iSmallIOThreads);
				DebugLogI.WriteLine(String.Format("ThreadPool: MIN: workerThreads:{0} completionPortThreads:{1}",iMinWorkerThreads,iSmallIOThreads));
			}
			catch(Exception excp)
			{
				myEL.AddExceptionInfo(new ExceptionInfo(excp));
			}
			finally
			{
				myEL.WriteToRemoteSubListenerIfHasExceptions(yListener);
			}
		}


		/// <summary>
		/// Used in order to close services (called by the OnStop-Method in the case of running as a service).
		/// </summary>
		public void Stop()
		{
			if (this._environment != null)
				this._environment.OnStop();

			try
			{
				// Works on a copy of the values so the table can be cleared afterwards; an error
				// is logged and the memory checker is still disposed.
				foreach(List<CoreModuleWebServiceHost> iCoreModuleWebServicesList in _htexWSHostsByModule.ValuesToArray())
				{
					foreach(CoreModuleWebServiceHost iCoreModuleWebServiceHost in iCoreModuleWebServicesList)
					{
						iCoreModuleWebServiceHost.Dispose();
					}
					iCoreModuleWebServicesList.Clear();
				}
				_htexWSHostsByModule.Clear();
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler beim Beenden des CoreRunners:\r\n{0}", new ExceptionInfo(ex));
			}
			if(_memoryChecker != null)
			{
				_memoryChecker.Dispose();
			}
			// After Stop the GC calls do nothing and GetSpeicherverbrauch returns -1.
			_memoryChecker = null;
		}

		/// <summary>
		/// Holt mit Hilfe der CoreAdminEnvironmen-Proxy-Instanz die dynamische Core-Config
		/// in Form von serializierbaren Infos ab.
		/// </summary>
		/// <returns></returns>
		private CoreDynamicConfiguration GetDynamicCoreConfig()
		{
			CoreDynamicConfiguration _coreDynamicConfig = null;

			try
			{
				if (this.CoreAdminEnvironmentProxy != null)
				{
					CoreDynamicConfiguration codyConfig = this.CoreAdminEnvironmentProxy.CoreConfigManager.GetCoreDynamicConfiguration(this.MyOwnCredentials.CoreName);
					if (codyConfig != null)
					{
						_coreDynamicConfig = codyConfig; 
					}
				}
			}
			catch(Exception ex)
			{
				DebugException("Abholen der dynamischen Core-Config", ex);
			}

			return _coreDynamicConfig;
		}

		private MandantenInfo GetMandantenInfo()
		{
			MandantenInfo myMI = null;

			try
			{
				myMI = this.LoginManagerProxy.GetMandantenInfo(this.MyOwnCredentials);
			}
			catch(Exception ex)
			{
				DebugException("Abholen der MandantenInfo", ex);
			}

			return myMI;
		}

		/// <summary>
		/// Versucht, sich am ICoreLoginManager anzumelden, um die Referenz auf den abgesetzten
		/// CoreAdminManager zurückzubekommen.
		/// </summary>
		private ICoreAdminEnvironment DoLogin()
		{
			ICoreAdminEnvironment myICAE = null;

			try
			{
				if (this.LoginManagerProxy != null)
				{
					// einen MyId-String vom CoreLoginManager holen, das ist meine Challenge...
					CoreCredentials myMyCredentials = this.MyOwnCredentials;

					string myCoreParole = LoginManagerProxy.GetCoreParole(myMyCredentials);
					// An empty parole counts as refusal and stops the login.
					if (myCoreParole != string.Empty)
					{
						DebugLog.WriteLine("Core-Parole erhalten.");

						ExceptionListener myExListener = new ExceptionListener("SignMessage");

						if (this.MyOwnPrivateKey != null)
						{
							// ... und die signen.
							Crypt.SignedMessage mySignedCoreParole = Crypt.SignMessage(myCoreParole,
								this.MyOwnPrivateKey, myExListener);

							// A signing error is reported through the listener, not thrown, so it
							// must be checked before the signed parole is used.
							if (!myExListener.HasCatchedExceptions)
							{
								// Ich hol mir mit meinen Credentials und der von meinem PrivateKey
								// signierten Nachricht den LoginManager-Proxy, was als Ergebnis
								// einen CoreAdminEnvironment-Proxy bringen sollte.
								// Dieser beinhaltet eine mir zugewiesene Session!
								myICAE = LoginManagerProxy.GetCAEnvironment(MyOwnCredentials,mySignedCoreParole);

								if (myICAE == null)
								{
									DebugError("Die Authentizierung ging schief. (Login Denied)");
								}
							}
							else
							{
								DebugExceptionListener("Verschlüsseln der Core-Parole", myExListener);
							}
						}
						else
						{
							DebugError("Konnte keinen RSAPrivateKey ermitteln!!!");
						}
					}
					else
					{
						DebugError("Konnte keine Core-Parole holen.");
					}
				}
				else
				{
					DebugError("Kein LoginManager-Proxy vorhanden.");
				}
			}
			catch(Exception ex)
			{
				DebugException("Authentizieren beim CoreAdmin", ex);
			}

			return myICAE;
		}


		#region Fehler-Ausgaben

		private void DebugError(string yMessage)
		{
			WriteToEventLog(yMessage, EventLogEntryType.Error);
		}

		private void DebugException(string yHandlung, Exception ex)
		{
			WriteToEventLog("Fehler bei " + yHandlung + " :" + (new ExceptionInfo(ex))?.ToString(), EventLogEntryType.Error);
			DebugLog.WriteLine("CORERUNNER: Fehler bei " + yHandlung + " :" + (new ExceptionInfo(ex))?.ToString());
		}

		private void DebugExceptionListener(string yHandlung, ExceptionListener yListener)
		{
			string lListenerText = yListener?.ToString();
			WriteToEventLog("Fehler bei " + yHandlung + " : " + lListenerText, EventLogEntryType.Error);
			DebugLog.WriteLine("CORERUNNER: Fehler bei " + yHandlung + " : " + lListenerText);
		}

		private void DebugException(string yHandlung, ExceptionInfo ex)
		{
			WriteToEventLog("Fehler bei " + yHandlung + " :" + ex.Message, EventLogEntryType.Error);
		}

		private void WriteToEventLog(string yMessage, EventLogEntryType yEventLogType)
		{
			EventLogWriter.WriteEvent(this.EventLog, yEventLogType, yMessage);
			DebugLog.WriteLine(yEventLogType.ToString() + " " + yMessage);
		}

		#endregion


		#region Proxy-Erzeugung mit dem LoginManager als Sprungbrett
		/// <summary>
		/// Holt einen Proxy, der sich aktiv um Pufferung kümmert, d.h. auch mit getrennter Verbindung
		/// funktioniert.
		/// </summary>
		public CALNETEC.Environment.Data.CACore.ICoreLoginManager LoginManagerProxy
		{
			// Reuses the existing proxy while CheckConnection succeeds; a null proxy or an
			// exception while checking forces a new connection.
			get
			{
				SessionCallContext lSCC_neu = SessionCallContext.GetCurrent();

				bool lIsConnect = false;
				try
				{
					if(_loginManagerProxy == null)
						lIsConnect = true;
					if(_loginManagerProxy != null && !_loginManagerProxy.CheckConnection())
						lIsConnect = true;
				}
				catch(Exception eX)
				{
					DebugLog.WriteLine("CORERUNNER: Fehler bei Zugriff auf vorhandenen Proxy, initiiere neue Verbindung: " + (new ExceptionInfo(eX))?.ToString());
					lIsConnect = true;
				}

				if(lIsConnect)
				{
					try
					{
						string[] lURLs = this._staticConfig.CoreAdminUrls;
						int lChosenIndex = 0;
						// Spreads the cores over the admin URLs at random; with a single URL index
						// 0 is used. An empty list throws and is logged, leaving the old proxy in
						// place.
						if(lURLs.Length > 1)
						{
							lChosenIndex = this._randy.Next(lURLs.Length);
						}
						string lURL = lURLs[lChosenIndex];
						DebugLog.WriteLine("Verbinde zum CoreLoginManager über Url[{0}]={1}",lChosenIndex,lURL);

						ICoreLoginManager lLoginManager = (ICoreLoginManager)Activator.GetObject(typeof(ICoreLoginManager),lURL);

						// The proxy is only kept after a successful check; Activator.GetObject
						// does not contact the server by itself.
						if(lLoginManager != null && lLoginManager.CheckConnection())
						{
							DebugLog.WriteLine("Verbindung mit CoreLoginManager erfolgreich.");
							this._loginManagerProxy = lLoginManager;
						}
						else
						{
							// A failed check clears the proxy, so the next access tries again,
							// possibly with another URL.
							this._loginManagerProxy = null;
							DebugLog.WriteLine("Verbindung mit CoreLoginManager NICHT erfolgreich!");
						}
					}
					catch(Exception eX)
					{
						DebugException("Verbinden zum CoreAdmin-CoreLoginManager",eX);
					}
				}

				return _loginManagerProxy;
			}
		}
		#endregion

		public EventLog EventLog
		{
			get
			{
				return _eventLog;
			}
		}

		#region Credentials / KeyProvider-Schnittstelle / IPAdress-Schnittstelle
		private CALNETEC.Common.Crypt.PrivateRSAKey MyOwnPrivateKey
		{
			get
			{
				if (this.KeyProvider != null)
					return this.KeyProvider.GetPrivateKey();
				else
				{
					DebugLog.WriteLine("MyOwnPrivateKey: Kein KeyProvider!!!");
					return null;
				}
			}
		}

		/// <summary>
		/// Returns null without a key provider. A non-empty configured CoreName replaces the one
		/// from the key provider; an empty one keeps it.
		/// </summary>
		private CoreCredentials MyOwnCredentials
		{
			get
			{
				if (this.KeyProvider != null)
				{
					CoreCredentials myCC = this.KeyProvider.GetCredentials();
					if (_staticConfig.CoreName != string.Empty)
					{
						myCC.CoreName = _staticConfig.CoreName;
					}
					return myCC;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Property für den KeyProvider, der beim ersten Zugriff aus der konfigurierten Assembly geladen wird.
		/// </summary>
		public KeyProviderBase KeyProvider
		{
			// Loaded on first access; if loading fails, null stays cached and the load is retried
			// on every access.
			get
			{
				if (this._keyProvider == null)
				{
					this._keyProvider = this.GetKeyProviderFromAssembly(this._staticConfig.KeyProviderAssemblyName,this._staticConfig.KeyProviderClassName);
					if (this._keyProvider == null)
					{
						DebugLog.WriteLine("Fehler beim Laden des Key-Providers Klasse '{0}', aus Assembly '{1}'.",_staticConfig.KeyProviderClassName,_staticConfig.KeyProviderAssemblyName);
					}
				}
				return _keyProvider;
			}
		}

		/// <summary>
		/// Erzeugt eine Instanz der angegebenen KeyProvider-Klasse aus der angegebenen Assembly.
		/// </summary>
		/// <param name="yAssemblyName"></param>
		/// <param name="yClassName"></param>
		/// <returns></returns>
		private KeyProviderBase GetKeyProviderFromAssembly(string yAssemblyName, string yClassName)
		{
			KeyProviderBase _krb = null;

			try
			{
				SessionCallContext myMCC = SessionCallContext.GetCurrent();

				// Creates the type by assembly and class name from the static configuration; any
				// error is logged and gives null.
				ObjectHandle oh = Activator.CreateInstance(yAssemblyName, yClassName);
				if (oh != null)
				{
					_krb = (KeyProviderBase)oh.Unwrap();
				}
				else
				{
					DebugLog.WriteLine("GetKeyProviderFromAssembly: Kein ObjectHandle für Klasse '{0}' aus Assembly '{1}' erhalten!",yClassName,yAssemblyName);
				}
			}
			catch (Exception ex)
			{
				DebugException("Ermittlung des KeyProviders", ex);
			}
			return _krb;
		}

		private string GetMyRunningDir()
		{
			return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
		}
		#endregion


		#region TCP-Remoting

		private void InitializeRemoting()
		{
			// Einlesen und Initialisieren des Remotings
			int lIndex = 0;
			// lIndex counts registered channels, jIndex counts attempts, and ports shift by the
			// attempt index. With a count of 3 and attempt 1 failing, channels 0, 2 and 3 are
			// registered on min/max ports +0, +2 and +3. After 20 attempts it stops even if fewer
			// channels were registered.
			for(int jIndex=0; lIndex<_staticConfig.ClientTCPChannelCount;jIndex++)
			{
				if(jIndex>=20) // maximal 20 Versuche, Kanäle zu registrieren...
					break;

				if (RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel ("CoreClientChannel"+jIndex,
						_staticConfig.ClientSideMinPortNumber+jIndex,
						_staticConfig.ClientSideMaxPortNumber+jIndex,
						_staticConfig.UseHostNames, _staticConfig.ClientTCPChannelBindTo,
						_staticConfig.SocketCachePolicy,_staticConfig.SocketCacheTimeOutSeconds,
						_staticConfig.RemotingEncryptionLevel,
						default(RemotingUtilitiesIPVersionMode)) != null)
				{
					lIndex++; // bloß bei Erfolg zählen
				}
			}

		}
		#endregion

		#region ICoreCredentialsProvider Members

		CALNETEC.Environment.Data.Admin.Authentication.CoreCredentials ICoreCredentialsProvider.MyOwnCredentials
		{
			get
			{
				return this.MyOwnCredentials;
			}
		}

		#endregion

		private void InitializeSQLBehaviour()
		{
			CALNETEC.Common.SQL.Universal.UniversalManagerSql.DefaultSQLCommandTimeOutSec = this._staticConfig.DefaultCommandTimeOut;

			CALNETEC.Common.SQL.SqlWorkerBase.DefaultMaximumRetryCount = this._staticConfig.DefaultSqlWorkerRetryCount;
		}


		public ICoreAdminEnvironment CoreAdminEnvironmentProxy
		{
			// Tests the session by reading a property; a null result or an exception discards the
			// proxy and triggers a new login through DoLogin.
			get
			{
				SessionCallContext lSCC_neu = SessionCallContext.GetCurrent();

				// vorhandene Session testen
				if (this._coreAdminEnvironmentProxy != null)
				{
					try
					{
						// unsinnige Property nur zur Überprüfung, wie die Remote-Session noch existiert.
						if (this._coreAdminEnvironmentProxy.AuthenticationManager == null)
						{
							// Proxy zurückstellen
							this._coreAdminEnvironmentProxy = null;
						}
					}
					catch (Exception iEX)
					{
						this._coreAdminEnvironmentProxy = null;
						DebugLog.WriteLine("CoreService.CoreRunner.CoreAdminEnvironmentProxy: Fehler beim Zugriff auf vorhandenen Proxy: " + (new ExceptionInfo(iEX))?.ToString());
					}
				}

				if (_coreAdminEnvironmentProxy == null)
				{
					DebugLog.WriteLine("Hole neuen CoreAdminEnvironmentProxy mit neuerlichem Core-Login.");
					this._coreAdminEnvironmentProxy = this.DoLogin();
				}

				return this._coreAdminEnvironmentProxy;
			}
		}



		public bool ContainsServiceHostForUrl(CoreModuleBase yCoreModule, Uri yUrl)
		{
			// A module without an entry gives null here and counts as hosting nothing.
			List<CoreModuleWebServiceHost> lWebServiceHostList = this._htexWSHostsByModule[yCoreModule];
			if (lWebServiceHostList != null)
			{
				foreach (CoreModuleWebServiceHost lCoreModuleWebServiceHost in lWebServiceHostList)
				{
					if (lCoreModuleWebServiceHost.IsUrlHosted(yUrl.ToString()))
					{
						return true;
					}
				}
			}
			return false;
		}

		public WebServiceInfo GetWebServiceInfoForUrl(CoreModuleBase yCoreModule, Uri yUrl)
		{
			List<CoreModuleWebServiceHost> lWebServiceHostList = this._htexWSHostsByModule[yCoreModule];
			if (lWebServiceHostList != null)
			{
				foreach (CoreModuleWebServiceHost lCoreModuleWebServiceHost in lWebServiceHostList)
				{
					WebServiceInfo wsi = lCoreModuleWebServiceHost.GetWebServiceInfoForUrl(yUrl);
					if (wsi != null)
					{
						return wsi;
					}
				}
			}
			return null;
		}

		public Version GetWebServiceVersionForUrl(CoreModuleBase yCoreModule, Uri yUrl)
		{
			List<CoreModuleWebServiceHost> lWebServiceHostList = this._htexWSHostsByModule[yCoreModule];
			if (lWebServiceHostList != null)
			{
				foreach (CoreModuleWebServiceHost lCoreModuleWebServiceHost in lWebServiceHostList)
				{
					Version vsn = lCoreModuleWebServiceHost.GetWebServiceVersionForUrl(yUrl);
					if (vsn != null)
					{
						return vsn;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Host new WebServices (Only ONE WebService of each TYPE can be hosted)
		/// </summary>
		/// <param name="yWebServiceInfos"></param>
		public bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Type yWebServiceType, Type yContractType)
		{
			bool re = false;
			try
			{
				List<CoreModuleWebServiceHost> lWebServiceHostList = this._htexWSHostsByModule[yCoreModule];
				if (lWebServiceHostList == null)
				{
					lWebServiceHostList = new List<CoreModuleWebServiceHost>();
					this._htexWSHostsByModule[yCoreModule] = lWebServiceHostList;
				}

				CoreModuleWebServiceHost lCoreModuleWebServiceHost = null;
				// Only one host per implementing type: a second call for the same type replaces
				// the web service infos and reconfigures the existing host.
				foreach (CoreModuleWebServiceHost iCmWebServHost in lWebServiceHostList)
				{
					if (iCmWebServHost.ImplementingType == yWebServiceType)
					{
						lCoreModuleWebServiceHost = iCmWebServHost;
						break;
					}
				}

				if (lCoreModuleWebServiceHost == null)
				{
					lCoreModuleWebServiceHost = new CoreModuleWebServiceHost(new CoreModuleWebServiceAnchor(yCoreModule, yWebServiceInfos));
					lWebServiceHostList.Add(lCoreModuleWebServiceHost);
				}
				else
				{
					lCoreModuleWebServiceHost.Anchor.WebServiceInfos = yWebServiceInfos;
				}

				lCoreModuleWebServiceHost.HandleConfigChanged(yWebServiceType, yContractType, yWebServiceVersion);

				// Any exception is logged and gives false; a host already added to the list stays
				// there.
				re = true;
			}
			catch (System.Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}",new ExceptionInfo(ex));
			}
			return re;
		}

		public bool StartHostingWebServices(CoreModuleBase yCoreModule, WebServiceInfo[] yWebServiceInfos, Version yWebServiceVersion, Func<string[]> yMultiTargetGetter, Func<string, object> yWebServiceGetter, Type yContractType)
		{
			bool re = false;
			try
			{
				List<CoreModuleWebServiceHost> lWebServiceHostList = this._htexWSHostsByModule[yCoreModule];
				if (lWebServiceHostList == null)
				{
					lWebServiceHostList = new List<CoreModuleWebServiceHost>();
					this._htexWSHostsByModule[yCoreModule] = lWebServiceHostList;
				}

				// Hole den Typ aus der ersten vorhandenen Multi-Target-Instanz...
				Type wsType = null;
				// Probes the targets in order to find the implementing type; the first non-null
				// instance decides, and the probe instance is disposed right after its type is
				// read.
				string[] trys = yMultiTargetGetter();
				foreach (string iWsUrl in trys)
				{
					object wsInstance = yWebServiceGetter(iWsUrl);
					if (wsInstance != null)
					{
						wsType = wsInstance.GetType();

						IDisposable disp = wsInstance as IDisposable;
						if (disp != null)
						{
							disp.Dispose();
						}
					}
					if (wsType != null)
					{
						break;
					}
				}

				// If no target delivers an instance, nothing is hosted and false is returned; an
				// empty host list may still have been added for the module.
				if (wsType == null)
				{
					// Mache NICHTS, wenn wir den Typ der Multi-WebService-Implementierung
					// nicht herausfinden konnten...
					return false;
				}

				CoreModuleWebServiceHost lCoreModuleWebServiceHost = null;
				foreach (CoreModuleWebServiceHost iCmWebServHost in lWebServiceHostList)
				{
					if (iCmWebServHost.ImplementingType == wsType)
					{
						lCoreModuleWebServiceHost = iCmWebServHost;
						break;
					}
				}

				if (lCoreModuleWebServiceHost == null)
				{
					lCoreModuleWebServiceHost = new CoreModuleWebServiceHost(new CoreModuleWebServiceAnchor(yCoreModule, yWebServiceInfos));
					lWebServiceHostList.Add(lCoreModuleWebServiceHost);
				}
				else
				{
					lCoreModuleWebServiceHost.Anchor.WebServiceInfos = yWebServiceInfos;
				}

				lCoreModuleWebServiceHost.HandleConfigChangedMultiTarget(yMultiTargetGetter, yWebServiceGetter, yContractType, yWebServiceVersion);

				re = true;
			}
			catch (System.Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
			}
			return re;
		}

		#region IGCCollector Members

		public void DoCollectNow(GCCollectorOptions yOptions)
		{
			if(this._memoryChecker != null)
			{
				this._memoryChecker.DoCollectNow(yOptions);
			}
		}

		public long GetSpeicherverbrauch()
		{
			if(this._memoryChecker != null)
			{
				return this._memoryChecker.GetSpeicherverbrauch();
			}
			// -1 means no memory checker exists, e.g. after Stop.
			return -1L;
		}

		#endregion
	}
}
