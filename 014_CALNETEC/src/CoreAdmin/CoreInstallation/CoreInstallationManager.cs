/*
 * Installs, checks, starts and deinstalls core services and reports whether a mandant's cores are
 * available. Check requests are queued per core name in the shared _jobQueue through
 * AddCoreNameToCheck. WorkerProcessCheckCores then processes them, either on the caller's thread
 * or on a background EngineThread. Availability and reason queries read the same queue's Error,
 * Working and JustDoing state, and compare each core's check and version times with the update
 * pool's dirty time. An admin pool manager is created lazily, optionally inside a separate
 * AppDomain, and rebuilt when its connection check fails; the object is remotable and sponsors its
 * own remoting lease.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using System.Security;

using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Security;
using CALNETEC.Common.WindowsService;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Update;
using CALNETEC.Update.Pool;
using CALNETEC.WebService.Login;
using CALNETEC.Common.SQL;
using System.Runtime.CompilerServices;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
  // -----------------------------------------------------
  // CoreInstallationManager
  // (MarshalByRefObject, IWatchDogInstallerProvider, ICorePlugInManager, IGCCProvider, IAdminPoolAssemblyInfoManagerProvider)

  public partial class CoreInstallationManager : MarshalByRefObject, IWatchDogInstallerProvider,
    ICorePlugInManager, IGCCProvider, IAdminPoolAssemblyInfoManagerProvider,
    ICoreInstallationManager, System.Runtime.Remoting.Lifetime.ISponsor
  {
    /// <summary>
    /// When true, CheckCoresOfMandant runs the queued core checks synchronously on the calling
    /// thread instead of starting a background EngineThread.
    /// </summary>
    internal bool _debugThreadMode;

    private bool       _alive = true;

    /// <summary>
    /// Three file patterns, listed in the same order as the three postfixes in
    /// _additionalExtensionFilePostfix.
    /// </summary>
    private string[]             _additionalExtensions          = new string[] { ".pdb", ".depe2k", ".resources.dll.*" };
    private string[]             _additionalExtensionFilePostfix = new string[] { ".Symbols", ".Dependencies", ".Resources."};

    private Random _rand = new Random();

    // AppDomains in dem z.B. der Dependencyguy arbeitet.
    AppDomain          _otherAppDomain = null;

    // AppDomain im der der PoolUpdatePoolManager quatscht.
    AppDomain          _appDomainAdminPoolManager = null;

    // Der PoolUpdatePoolManager
    PoolAssemblyInfoManager  _adminPoolManager;
    
    // Wird benutzt bzw. erstellt, um FileEntrys COmpare-Swits zu benutzen.
    CAServiceRunTimeEnvironment _runtimeEnvironment;

    // Muss wird benutzt um AssemblyFileDelivery zu machen.
    AssemblyFileDeliveryManager   _assemblyFileDeliveryManager;                                                                                         
                                                                                                                                                                                                  
    // Die AppDomain in der der Depwetheselben Arbeitet.                                                                                                                                                         
    AppDomain _domDepGetter;
    
    // Hier kann reingeloggt werden
    EventLog      _eventLog;

    /// <summary>
    /// Supplies PxyUpdatePoolManager, whose LastDirtyTime GetUpdatePending compares against each
    /// core's last installation check.
    /// </summary>
    IPoolAssemblyInfoManagerProvider _poolAssemblyInfoManagerProvider;

    ServiceInstallationLog _serviceInstallationLogger;


    /// <summary>
    /// Returns true for ".", an empty string, the DNS host name or the machine name, all compared
    /// case-insensitively through ToUpper. It also returns true for the IPv4 literal 127.0.0.1. The
    /// name must not be null, because ToUpper is called on it after the first two comparisons.
    /// </summary>
    static public bool IsCoreMachineLocalMachine(string yCoreMachineName)
    {
      bool ret =  (yCoreMachineName == ".")                      ||
                  (yCoreMachineName == string.Empty)             ||
                  (yCoreMachineName.ToUpper() == Dns.GetHostName().ToUpper()) ||
                  (yCoreMachineName.ToUpper() == System.Environment.MachineName.ToUpper());
      if (!ret)
      {
        if(IPAddressHelper.IsIP4Address(yCoreMachineName))
        {
          // Es handelt sich um eine IP4-Adresse, wenn Sie die 127.0.0.1 ist, geben wir True zurück
          try
          {
            if(IPAddress.Parse(yCoreMachineName.Trim()).Equals(IPAddress.Parse("127.0.0.1")))
            {
              ret = true;
            }

          }
          catch
          {
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// Resolves the architecture-specific executable assembly name for the base name Login;
    /// GetAgentExeAssemblyName does the same for CALNETECAgent.
    /// </summary>
    static string GetLoginExeAssemblyName( ProcessorArchitecture yArchitecture)
    {
      return ArchitectureHelper.GetSuitableExecutableAssemblyName(yArchitecture,"Login"); 
    }

    static string GetAgentExeAssemblyName( ProcessorArchitecture yArchitecture)
    {
      return ArchitectureHelper.GetSuitableExecutableAssemblyName(yArchitecture,"CALNETECAgent"); 
    }

    /// <summary>
    /// The runtime environment must be non-null, because its Directories are read here to place the
    /// service installation log in the core admin service's executable directory.
    /// </summary>
    public CoreInstallationManager(CAServiceRunTimeEnvironment yRuntimeEnvironment, EventLog yEventLog, IPoolAssemblyInfoManagerProvider yProvider)
    {

      _runtimeEnvironment = yRuntimeEnvironment;
      _assemblyFileDeliveryManager = new AssemblyFileDeliveryManager();
      _eventLog = yEventLog;
      _poolAssemblyInfoManagerProvider = yProvider;
      _serviceInstallationLogger = new ServiceInstallationLog(_runtimeEnvironment.Directories.CoreAdminServiceExeDirectory);
    }

    // -----------------------------------------------------

    public override object InitializeLifetimeService()
    {
       // Registers this object as sponsor of its own lease only while the lease is in its Initial
       // state, i.e. on first activation. The remoting lease manager then calls this ISponsor
       // before the lease expires.
       System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
       if (lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
          lease.Register(this);
       return lease;
    }

    /// <summary>
    /// Unloads the dependency AppDomain when the object is collected; exceptions from Unload are
    /// swallowed so that none escapes the finalizer.
    /// </summary>
    ~CoreInstallationManager()
    {
      if (_domDepGetter!=null)
      {
        try
        {
          AppDomain.Unload(_domDepGetter);
        }
        catch
        {
        }
      }
    }
    /// <summary>
    /// Per-core job state shared by every check path: GetMandantAvailability,
    /// GetMandantAvailabilityReason and AreMandantCoresInChecking read it, and the install and
    /// check methods add entries to it.
    /// </summary>
    CoreCheckToDoJobQueue _jobQueue=new CoreCheckToDoJobQueue();



    /// <summary>
    /// Lazily builds the admin pool manager. It rebuilds it when the field is null, when
    /// CheckConnection returns false, or when CheckConnection throws; the exception is logged and
    /// then treated like a lost connection.
    /// </summary>
    public PoolAssemblyInfoManager PxyAdminPoolManager
    {
      get 
      {
        bool createPool = false;
        if (_adminPoolManager==null)
        {
          createPool = true;
        }
        else
        {
          try
          {
            if (!_adminPoolManager.CheckConnection())
            {
              createPool = true;
            }
          }
          catch (System.Exception ex)
          {
            DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Verbinden zum PoolAssemblyInfoManager (er wird nachher neu erstellt):\r\n{0}",new ExceptionInfo(ex));
            createPool = true;
          }
        }

        if (createPool)
        {
          InitUpdatePoolManager();
        }
        // Can be null when InitUpdatePoolManager failed, so callers must check the result.
        return _adminPoolManager; 
      }
    }

    /// <summary>
    /// Tears down the previous pool AppDomain and builds a new one plus a new
    /// PoolAssemblyInfoManager. Each step is wrapped separately, so a failed detach or unload does
    /// not stop the rebuild.
    /// </summary>
    private void InitUpdatePoolManager()
    {

      DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Erzeuge PoolAssemblyInfoManager...");
      try
      {
        // The handler is detached before the old domain is unloaded, so the discarded domain no
        // longer calls back into this object.
        if(_appDomainAdminPoolManager!=null)
        {
          _appDomainAdminPoolManager.UnhandledException -= new UnhandledExceptionEventHandler(_appDomainAdminPoolManager_UnhandledException);
        }
      }
      catch
      {
      }

      try
      {
        if(_appDomainAdminPoolManager!=null)
        {
          AppDomain.Unload(_appDomainAdminPoolManager);
          _appDomainAdminPoolManager=null;
        }
      }
      catch
      {
      }

      try
      {
        // A fresh domain is created on every rebuild, with the current domain's evidence, even
        // when the manager itself is then constructed in the current domain.
        _appDomainAdminPoolManager = AppDomain.CreateDomain("AdminPoolAppDomain",AppDomain.CurrentDomain.Evidence);
        _appDomainAdminPoolManager.UnhandledException += new UnhandledExceptionEventHandler (_appDomainAdminPoolManager_UnhandledException);

        // _loadPoolManagerInAnotherAppDomain chooses where the manager lives. Otherwise it is a
        // proxy unwrapped from AdminPoolAppDomain, built with the constructor taking the pool
        // directory, a false flag and the logging switch.
        if (!_loadPoolManagerInAnotherAppDomain)
        {
           _adminPoolManager = new PoolAssemblyInfoManager(_runtimeEnvironment.Directories.AdminUpdatePool, false, DebugLog.DoLogging);
        }
        else
        {
          // Der PoolAssemblyInfoManager wird in einer anderen AppDomain erstellt, um den Environmentpfad richtig aufzulösen
          _adminPoolManager = (PoolAssemblyInfoManager) _appDomainAdminPoolManager.CreateInstanceAndUnwrap(
            "CALNETEC.Update",
            typeof(PoolAssemblyInfoManager).FullName,
            false, // ignoreCase
            BindingFlags.CreateInstance,
            null, // binder
            new object[]{_runtimeEnvironment.Directories.AdminUpdatePool, false, DebugLog.DoLogging},          // yPoolDirectory
            System.Globalization.CultureInfo.InvariantCulture, // culture
            new object[]{}               // activationAttributes
            );
        }
      }
      catch (Exception ex)
      {
        // A null field makes the next PxyAdminPoolManager access try the creation again.
        _adminPoolManager=null;
        DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Erzeugen des AdminPoolManagers:\r\n"+ new ExceptionInfo(ex));
      }
    }

    // -----------------------------------------------------

    // -----------------------------------------------------

    #region ICheckCorePlugin-Schnittstelle
    /// <summary>
    /// Stateless...
    /// prüft den Zustand des Cores, und die Verfügbarkeit des gegebenen MAndanten.
    /// </summary>
    /// <param name="yMandantId"></param>
    /// <returns></returns>
    public MandantAvailability GetMandantAvailability(Guid yMandantId, Guid ySessionID)
    {
      // Checks every core of the mandant, first against its queued job and then against its
      // service status. The per-core observations are folded into flags, and one result is chosen
      // after the loop.
      DebugLog.WriteLine("(GetMandantAvailability für Mandant " + yMandantId.ToString() + ")");

      string[] coreNames = this.GetCoreNamesOfMandant(yMandantId);

      DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Beginne Check für Mandant " + yMandantId.ToString() + ", er braucht die Cores {0}", CommaSeparated.GetList(coreNames));


      // das erst mal auf nichts gesetzt.
      MandantAvailability ret = MandantAvailability.Avaliable;
      // After the loop: nCoreInstallationFailure is set by Error, an unknown status or a config
      // that failed to load. nUpdateNeeded is set by a running core with a pending update.
      // nTampering stays true only while no core is InstalledButNotRunning or NotInstalled, and
      // nNotInstalled stays true only while no core is NotInstalled.
      bool nCoreInstallationFailure = false;
      bool nUpdateNeeded = false;
      bool nTampering = true;
      bool nNotInstalled = true;
      bool nSomethingFailed = false;

      ArrayList olFinishedInstallationCoreNames = new ArrayList();

      // da alle Cores des Mandanten geprüft werden...
      foreach (string coreName in coreNames)
      {
        DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Checke Core " + coreName + "...");

        // Job nach alten Resten durchsuchen.
        CoreCheckToDoJobQueue.CoreCheckToDoJob job = _jobQueue[coreName];
        // A job in Error state yields NeverAvailable, and a Working job yields
        // AlreadyCheckingNotYetAvailable. Both break out of the loop, so later cores are not
        // examined and the evaluation after the loop is skipped.
        if (job != null)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Job für Core " + coreName + " gefunden.");

          // Wenn ein Job dabei ist, und beim letzten Mal sei ein Fehler aufgetreten ist,
          // ist noch nie was verfügbar gewesen.
          if (job.Error)
          {
            DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Job für Core " + coreName + " hat ERROR-Status.");
            ret = MandantAvailability.NeverAvailable;
            nSomethingFailed = true;
            break;
          }
          // Wenn ein Job dabei ist, und gerade in Arbeit, sind sie wohl noch nicht fertig
          if (job.Working)
          {
            DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Job für Core " + coreName + " hat WORKING-Status.");
            ret = MandantAvailability.AlreadyCheckingNotYetAvailable;
            nSomethingFailed = true;
            break;
          }
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Job für Core " + coreName + " hat KEINEN Status.");

        } // job != null

        // Waits up to 30 seconds for the config; a null result counts as an installation failure
        // for this core.
        CoreDynamicConfiguration coreConfig = GetCoreConfig(coreName, TimeSpan.FromSeconds(30));

        // alles OK
        if (coreConfig != null)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Config für Core " + coreName + " geladen.");
          CoreServiceRunningStatus status = GetCoreServiceRunningStatus(coreConfig);

          switch (status)
          {
            case CoreServiceRunningStatus.Error:
              nCoreInstallationFailure = true;
              break;

            case CoreServiceRunningStatus.InstalledButNotRunning:
              nTampering = false;
              // Remembered so that a catch-up check can be queued for it if the final result is
              // NotYetAvaliable.
              olFinishedInstallationCoreNames.Add(coreName);
              break;

            case CoreServiceRunningStatus.NotInstalled:
              nNotInstalled = false;
              nTampering = false;
              break;

              // Der Core läuft, daher wurde noch ein Version installiert.
            case CoreServiceRunningStatus.RunningStoppable:
            case CoreServiceRunningStatus.RunningNotStoppable:
              // Only running cores are tested for a pending pool update.
              if (GetUpdatePending(coreConfig))
              {
                nUpdateNeeded = true;
              }
              break;
          
            default:
              nCoreInstallationFailure = true;
            break;
          }
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: CoreRunningStatus für Core " + coreName + ": " + status.ToString());

        }
        else
        {
          nCoreInstallationFailure = true;
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "Die Config des Cores " + coreName + " konnte nicht geladen werden.");
        }
      } // foreach Core


      // UpdatePending wins over failure, and failure wins over the remaining cases. Example: core
      // A running with a pending update and core B in Error give UpdatePending. A
      // InstalledButNotRunning with B running gives NotYetAvaliable, and any NotInstalled core
      // with no update or failure gives NeverAvailable. A mandant with no cores keeps both flags
      // true and gets Avaliable.
      if (!nSomethingFailed)
      {
        if (nUpdateNeeded)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: UpdatePending");
          ret = MandantAvailability.UpdatePending;
        }
        else if (nCoreInstallationFailure)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Fehler-Status , daher NeverAvaliable.");
          ret = MandantAvailability.NeverAvailable;
        }
        else if (nNotInstalled && nTampering)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Alles läuft , daher Available.");
          ret = MandantAvailability.Avaliable;
        }
        else if (nNotInstalled && !nTampering)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Alle Cores sind installiert, es läuft jedoch mindestens einer nicht, vermutlich war beim Login die Session nicht exclusiv, trage außerplanmäßigen CoreCheckJob ein.");
          ret = MandantAvailability.NotYetAvaliable;
          int aiAddCount = 0;
          foreach (string coreWhereEntryIsNeeded in olFinishedInstallationCoreNames)
          {
            // Queued with dothis, dontStopIfSessions and dontStopIfRunning all true and with the
            // caller's session. False means the queue refused the entry, which is logged as the
            // core already being worked on.
            if (!_jobQueue.AddCoreNameToCheck(coreWhereEntryIsNeeded, yMandantId, true, true, ySessionID, true))
            {
              DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Außerplanmäßiger Check für Core {0} nicht eingetragen, da anscheinend gerade in Arbeit.", coreWhereEntryIsNeeded);
            }
            else
            {
              DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Außerplanmäßiger Check für Core {0} eingetragen.", coreWhereEntryIsNeeded);
              aiAddCount++;
            }
          }
          // A worker thread starts only if at least one entry was added; the method returns
          // NotYetAvaliable without waiting for it.
          if (aiAddCount > 0)
          {
            new EngineThread(new ThreadStart(this.WorkerProcessCheckCores)) { IsBackground = true, Name = "CheckCoresOfMandant" }.Start();
          }

        }
        else
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Kein bekannter Status , daher NeverAvaliable.");

          ret = MandantAvailability.NeverAvailable;
        }
      }


      return ret;
    }

    /// <summary>
    /// Reports a pending update only when three things hold: the pool became dirty after this core
    /// was last checked, the installed version is older than the newest file in the pool, and
    /// CheckCoreAssemblies finds assemblies to deliver.
    /// </summary>
    private bool GetUpdatePending(CoreDynamicConfiguration yCoreConfig)
    {
      bool ret=false;

      // DateTime.MinValue means the pool never became dirty, so nothing can be pending.
      if(_poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.LastDirtyTime!=DateTime.MinValue)
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "PxyUpdatePoolManager.LastDirtyTime: {0}",_poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.LastDirtyTime);
        DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wurde um {1} das letzte Mal geprüft.", yCoreConfig.ConfigName,yCoreConfig.InstallationCheckedDateTime);

        // Example: core checked at 10:00 and pool dirtied at 11:00 continue to the file-time
        // comparison; a check at 12:00 ends here with false.
        if (yCoreConfig.InstallationCheckedDateTime<_poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.LastDirtyTime)
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core wurde zuletzt geprüft, als der Pool noch nicht dirty geworden ist, dies aber danach wurde.");
          // The installation version time is compared with this newest pool file time; only an
          // older installation goes on to the assembly check.
          DateTime dtTime = this.GetLastFileDateTimeInUpdatePool();

          // Dadurch wurde im Pool ein Update eigespielt
          // Wenn nun der Pool zuletzt verändert wurde, UNNND zum letzten Vergleich des Cores noch nicht dirty war. 
          // ist ein Update notwendig , jedoch nur wenn Dateien notwendig sind.
          
          if (yCoreConfig.InstallationVersionDateTime.CompareTo(dtTime)<0)
          {
            // Es kann nötig sein zu updaten. Es könnte aber sein, dass im Core
            // Eintraege von FileDelivery drauf sind die im Pool nix mehr passen.

            #region Prüfe alle Output-Assemblies von Core prüfen ob sie im Pool stimmig sind

            AssemblyDeliveryCollection dl = this.CheckCoreAssemblies(yCoreConfig);

            // Even an installation older than the pool counts as pending only if at least one
            // assembly would have to be delivered.
            if (dl.Count>0)
            {
              ret=true;
              DebugLog.WriteLine(_logChannelCheckMandantAvailability,
                                 "GetUpdatePending: Die Core-Installation von Core {0} ist definitv älter als UpdatePool, es wären {1} Assemblies auszuliefern",
                                 yCoreConfig.ConfigName, dl.Count);
            }
            #endregion
          }
          else
          {
            DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetUpdatePending: Die Core-Installation von Core {0} ist NICHT älter als UpdatePool, daher kein Update pending.",yCoreConfig.ConfigName);
          }
        }
        else
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wurde geprüft und danach ist der Pool nicht mehr dirty geworden.",yCoreConfig.ConfigName);
        }
      }

      if (ret)
      {
        DebugLog.WriteLine(_logChannelCheckMandantAvailability, "Im Core {0} ist noch ein Update ausständig.", yCoreConfig.ConfigName);
      }

      return ret;
    }

    /// <summary>
    /// Returns the JustDoing text of the mandant's queued job with the highest info level, or an
    /// empty string when no core has a job.
    /// </summary>
    public string GetMandantAvailabilityReason(Guid yMandantId)
    {
      DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailabilityReason: Reason wird abgefragt...");
      string ret = string.Empty;
      int ilMaxLevelFound = 0;

      DebugLog.WriteLine("(GetMandantAvailability für Mandant " + yMandantId.ToString() + ")");
      string[] coreNames = this.GetCoreNamesOfMandant(yMandantId);

      DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Beginne Check für Mandant " + yMandantId.ToString() + ", er braucht die Cores {0}", CommaSeparated.GetList(coreNames));

      // für jeden Core
      foreach (string coreName in coreNames)
      {
        DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailability: Checke Core " + coreName + "...");

        CoreCheckToDoJobQueue.CoreCheckToDoJob job = _jobQueue[coreName];
        if (job != null)
        {
          DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailabilityReason: Job {0} hat Reason {1} mit Level {2}",job.Name,job.JustDoing,job.JustDoingInfoLevel);
          // Nur was schreiben wenn der Level höher ist.
          if (job.JustDoingInfoLevel>=ilMaxLevelFound)
          {
            // The comparison is >= and the start level is 0, so a level-0 job still replaces the
            // empty result, and on equal levels the later core wins. Example: levels 2, 5, 5
            // return the third core's text.
            ret = job.JustDoing;
            ilMaxLevelFound = job.JustDoingInfoLevel;
          }
        }
      }
      DebugLog.WriteLine(_logChannelCheckMandantAvailability, "GetMandantAvailabilityReason: Reason ist {0}",ret);
      return ret;
    }
    #endregion

    #region ICoreInstallationProvider-Interface-Implementierung

    /// <summary>
    /// Queues the core with dothis true and the caller's flags. If queuing succeeded it runs the
    /// worker synchronously, so the status read afterwards reflects the finished check.
    /// </summary>
    public bool DoInstallCoreNow(string yCoreName, Guid yMandantID, bool yDontStopIfSessions, Guid ySessionID, bool yDontStopIfRunning)
    {
      bool reply = _jobQueue.AddCoreNameToCheck(yCoreName, yMandantID, true, yDontStopIfSessions, ySessionID, yDontStopIfRunning);
      if (reply)
      {
        this.WorkerProcessCheckCores();
      }
      // The result is recomputed from the service status whether or not the entry was queued. It
      // is false only for Error or NotInstalled, so an installed but stopped core still gives
      // true.
      CoreServiceRunningStatus crss = this.GetCoreServiceRunningStatus(yCoreName);
      switch (crss)
      {
        case CoreServiceRunningStatus.Error:
        case CoreServiceRunningStatus.NotInstalled:
          reply = false;
        break;
        default:
          reply = true;
        break;
      }
      return reply;
    }

    /// <summary>
    /// Convenience overload with no mandant, no session, and both dont-stop flags false.
    /// </summary>
    public bool DoInstallCoreNow(string yCoreName)
    {
      return this.DoInstallCoreNow(yCoreName,Guid.Empty,false,Guid.Empty,false);
    }

    /// <summary>
    /// Stricter than DoInstallCoreNow: its result is discarded, and true comes only from a
    /// RunningStoppable or RunningNotStoppable status after the check.
    /// </summary>
    public bool DoCheckInstallAndStartCoreNow(string yCoreName, Guid yMandantID, bool yDontStopIfSessions, Guid ySessionID)
    {
      bool ret = this.DoInstallCoreNow(yCoreName, yMandantID, yDontStopIfSessions, ySessionID, false);

      CoreServiceRunningStatus crss = this.GetCoreServiceRunningStatus(yCoreName);
      switch (crss)
      {
        case CoreServiceRunningStatus.RunningNotStoppable:
        case CoreServiceRunningStatus.RunningStoppable:
          ret = true;
          break;
        default:
          ret = false;
          break;
      }
      return ret;
    }

    public bool DoCheckInstallAndStartCoreNowForMountPoint(string yCoreName, Guid yMandantID, bool yEnsureInstallCheck)
    {
      // Sessions never block the check here (dontStopIfSessions true, empty session id).
      // yEnsureInstallCheck true clears dontStopIfRunning; otherwise it stays set.
      bool doDontStopIfRunning = true;
      if (yEnsureInstallCheck)
        doDontStopIfRunning = false;
      bool ret = this.DoInstallCoreNow(yCoreName, yMandantID, true, Guid.Empty, doDontStopIfRunning);

      CoreServiceRunningStatus crss = this.GetCoreServiceRunningStatus(yCoreName);
      switch (crss)
      {
        
        case CoreServiceRunningStatus.RunningNotStoppable:
        case CoreServiceRunningStatus.RunningStoppable:
          ret = true;
          break;
        default:
          ret = false;
          break;
      }
      return ret;
    }

    public void DoInstallAndStartWatchDogNow()
    {
      // The watchdog is handled as a core named after the watchdog service name from the static
      // configuration; the boolean result is discarded.
      this.DoInstallCoreNow(_runtimeEnvironment.StaticConfiguration.WatchDogServiceName, Guid.Empty, false, Guid.Empty, false);
    }

    /// <summary>
    /// Stops a running core if possible, deinstalls it when it is installed but stopped, then
    /// deletes .exe and .dll files from its running directory. Returns true only if those steps
    /// succeed or the status needs no deinstallation.
    /// </summary>
    public bool DoDeinstallCoreNow(string yCoreName, bool yOverrideSessions)
    {
      bool retOk = false;

      // The config is captured first, with a 5-second wait, and is reused for the deinstallation
      // and for locating the running directory.
      CoreDynamicConfiguration currentCoreConfig = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(5));

      // A single-core check runs synchronously before the status is read, so the decision below is
      // based on its outcome.
      WorkerCheckOneCore(yCoreName, Guid.Empty, true, false, Guid.Empty, false, true);

      CoreServiceRunningStatus crss = GetCoreServiceRunningStatus(currentCoreConfig);

      // NotInstalled and Error are reported as success without deinstalling, RunningNotStoppable as
      // failure; the running directory is then cleaned only where retOk is true.
      switch (crss)
      {
        // Alles OK , nix zu deinstallieren.
        case CoreServiceRunningStatus.NotInstalled:
        case CoreServiceRunningStatus.RunningNotStoppable:
        case CoreServiceRunningStatus.Error:
          DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} wird bzw. kann nicht deinstalliert erden, da sein Status {1} ist.", yCoreName,crss.ToString());
          retOk = crss != CoreServiceRunningStatus.RunningNotStoppable;
        break;

        default:
        break;
      }

      if (crss == CoreServiceRunningStatus.RunningStoppable)
      {
        DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} wird nun gestoppt, da er gerade läuft.", yCoreName);
        
        // A failed stop is only logged; the freshly read status then decides whether
        // deinstallation proceeds.
        if (!this.DoStopCoreService(yCoreName,yOverrideSessions))
        {
          DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} konnte nicht gestoppt werden!.", yCoreName);
        }
        // Status neu ermitteln
        crss = GetCoreServiceRunningStatus(yCoreName);
      }

      // es ist sicher nicht gestartet
      if (crss == CoreServiceRunningStatus.InstalledButNotRunning) 
      {
        DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} wird nun deinstalliert.", yCoreName);
          // Only an InstalledButNotRunning core is deinstalled, and its result replaces retOk. A
          // core still running after a failed stop leaves retOk false.
          retOk = CoreServiceDoDeInstall(yCoreName, currentCoreConfig);
      }
      if (retOk)
      {
        DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} wurde erfolgreich deinstalliert.", yCoreName);

        string sDirectoryType="";
        // Ausm Druckdir Zeugs löschen. Ausgabe-DLLS und Ausgabe-Exes.
        string sRunningDirectory = GetCoreRunningDirectory(currentCoreConfig, out sDirectoryType);
        DebugLog.WriteLine(_logChannelCoreDeInstallation,"Das Verzecihnis {0} wird nun bereinigt... (*.exe und *.dll Datein werden gelöscht).",sRunningDirectory);
        try
        {
          // Directory.GetFiles is non-recursive, so only top-level .exe and .dll files are
          // deleted; the suffix test is case-insensitive through ToUpper. The first exception ends
          // the loop and turns the result into false.
          foreach(string exeFileName in Directory.GetFiles(sRunningDirectory))
          {
            if (exeFileName.ToUpper().EndsWith(".EXE") ||
                exeFileName.ToUpper().EndsWith(".DLL"))
            {
              File.Delete(exeFileName);
            }
          }

        }
        catch(Exception ex)
        {
          DebugLog.WriteLine(_logChannelCoreDeInstallation,"Fehler beim bereinigen des Verzeichnisses {0} \r\n Fehler: {1}",sRunningDirectory,new ExceptionInfo(ex));
          retOk = false;
        }

      }
      else
      {
        DebugLog.WriteLine(_logChannelCoreDeInstallation,"Der Core {0} konnte nicht deinstalliert werden.", yCoreName);
      }
      return retOk;
    }

    #endregion

    #region AutoStart
    /// <summary>
    /// Autostartet die Cores mit dem Flag autoStart in der Config
    /// </summary>
    public void AutoStartCores()
    {
      // Returns immediately; the auto-start work runs on a background thread, which does not keep
      // the process alive.
      new EngineThread(new ThreadStart(this.WorkerProcessAutoStartCores)){IsBackground=true,Name="WorkerProcessAutoStartCores"}.Start();
    }

    /// <summary>
    /// True as soon as any of the mandant's cores has a queued job in Working state; false for a
    /// mandant without cores.
    /// </summary>
    public bool AreMandantCoresInChecking(Guid yMandantId)
    {
      bool ret = false;
      string[] configsToCheck = this.GetCoreNamesOfMandant(yMandantId);

      if (configsToCheck.Length > 0)
      {
        foreach (string coreName in configsToCheck)
        {
          CoreCheckToDoJobQueue.CoreCheckToDoJob ccToDoJob = _jobQueue.GetJob(coreName);
          if (ccToDoJob != null && ccToDoJob.Working)
          {
            ret = true;
            break;
          }
        }
      }
      return ret;
    }

    /// <summary>
    /// Queues a check for each core of the mandant and starts the worker when something was added.
    /// Returns false if the queue refused any core.
    /// </summary>
    public bool CheckCoresOfMandant(Guid yMandantId, Guid ySessionId, bool yIsExclusiveOnMandant, bool yDontStopIfRunning)
    {
      bool ret = true;

      string[] configsToCheck = this.GetCoreNamesOfMandant(yMandantId);

      if (configsToCheck.Length == 0)
      {
        // When no core is mapped to the mandant, TryAutoConfig is attempted once and the list is
        // read again; it may still be empty.
        this.TryAutoConfig(yMandantId,ySessionId);
        configsToCheck = this.GetCoreNamesOfMandant(yMandantId);
      }

      DebugLog.WriteLine(_logChannelCoreInstallation, "COREINSTALLATIONMANAGER.CheckCoresOfMandant: {0} Cores für Mandant {1}:",configsToCheck.Length,yMandantId);
      int ilAddCount = 0;
      foreach (string coreName in configsToCheck)
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "COREINSTALLATIONMANAGER.CheckCoresOfMandant:Core {0}:", coreName);

        // Example: a non-exclusive session always gives true; an exclusive session gives whatever
        // yDontStopIfRunning is.
        bool don = (!yIsExclusiveOnMandant) | yDontStopIfRunning;// falls es nicht exclusive ist muss auf jedenfall mit Standartoptions gecheckt werden

        bool dothis = false;

        // Entries from here are always queued with dothis and dontStopIfSessions false, unlike the
        // catch-up entries in GetMandantAvailability.
        bool dontStopIfSessions=false;
        if (!_jobQueue.AddCoreNameToCheck(coreName, yMandantId, dothis, dontStopIfSessions, ySessionId, don))
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "COREINSTALLATIONMANAGER.CheckCoresOfMandant:Core {0} wird anscheinend gerade gecheckt, daher jetzt nicht, daher warten...", coreName);
          ret = false;
        }
        else {
          ilAddCount++;
        }
      }
      if (ilAddCount > 0)
      {
        if (_debugThreadMode)
        {
          WorkerProcessCheckCores();
        }
        else
        {
          new EngineThread(new ThreadStart(this.WorkerProcessCheckCores)) { IsBackground = true, Name = "CheckCoresOfMandant" }.Start();
        }
      }
      // Always waits 500 ms before returning, even when nothing was queued or the check already
      // ran synchronously.
      Thread.Sleep(500);
      return ret;
    }

    /// <summary>
    /// Reads the mandant-to-core mapping from CoreAdminDynamicConfiguration and logs it; the
    /// per-mandant methods here all start from this list.
    /// </summary>
    public string[] GetCoreNamesOfMandant(Guid yMandantId)
    {
      string[] ret = new string[0];
      ret = _runtimeEnvironment.CoreAdminDynamicConfiguration.GetCoreNamesFromMandantId(yMandantId);
      DebugLog.WriteLine(_logChannelCoreInstallation, "Für folgenden Mandanten {0} wurde(n) folgende(r) Core(s) ermittelt:{1}", yMandantId.ToString(), CommaSeparated.GetList(ret));
      return ret;

    }
    /// <summary>
    /// Reverse lookup: the mandant ids that the dynamic configuration maps to the given core name.
    /// </summary>
    public Guid[] GetMandantenIdsOfCoreName(string yCoreName)
    {
      return _runtimeEnvironment.CoreAdminDynamicConfiguration.GetMandantIdFromCoreName(yCoreName);
    }
    #endregion
  }

}
