using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.ServiceProcess;

using CALNETEC.AdminClient.Server;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.WatchDog;
using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;
using CALNETEC.Update.Shared;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
  public partial class CoreInstallationManager : MarshalByRefObject, IWatchDogInstallerProvider, ICorePlugInManager, IGCCProvider,
    IAdminPoolAssemblyInfoManagerProvider, ICoreInstallationManager, ISponsor
  {
    #region Client-Update-Konsistenz-Auflösen-Methoden

    /// <summary>
    /// Liefert das AssemblyFileDeliveryFileSet für den Abgleich/Download der Client-Assemblies für den angegebenen Mandanten.
    /// </summary>
    /// <param name="yMandantenId">Id des Mandanten.</param>
    /// <param name="yListener">Exceptionlistener.</param>
    /// <returns>AssemblyFileDeliveryFileSet für den Abgleich/Download der Client-Assemblies für den angegebenen Mandanten.</returns>
    public AssemblyDeliveryFileSet GetFileSetForMandantenClient(Guid yMandantenId, ExceptionListener yListener)
    {
      DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Ermittle die benötigten Client-Assemblies für Mandant " + yMandantenId.ToString());
      // Starts as an empty array, so a tenant with no resolvable assemblies still gets a file set
      // from the delivery manager instead of null.
      AssemblyDeliveryFileInfo[] result = new AssemblyDeliveryFileInfo[0];
      ArrayList AssemblyShortNames = new ArrayList();
      // The system tenant has no cores of its own, so it gets only the admin client assembly.
      // Every other tenant gets the client assemblies of all its cores.
      if (yMandantenId == MandantenInfo.SystemMandant.ID)
      { // Wenn der Mandant der Systemmandant ist, muss der AdminClient verteilt werden
        DebugLog.WriteLine(_logChannelCoreInstallation, "Bestimme FileSet für den AdminClient, Assembly {0} wird benötigt.", AdminClientServer.AdminClientClientAssemblyName);
        AssemblyShortNames.Add(AdminClientServer.AdminClientClientAssemblyName);
      }
      else
      { // ansonsten die Cores suchen und die Core-Clients der Cores für diesen Mandanten heraussuchen.
        string[] CoreNames = GetCoreNamesOfMandant(yMandantenId);
        string CoreNamesTxt = String.Empty;
        foreach (string CoreName in CoreNames)
        {
          CoreNamesTxt = CoreNamesTxt + CoreName + ", ";
        }
        // Removes the trailing ", " from the list built above. For example, "A, B, " becomes "A,
        // B". The length check guards the empty case of zero cores.
        if (CoreNamesTxt.Length > 2)
        {
          CoreNamesTxt = CoreNamesTxt.Substring(0, CoreNamesTxt.Length - 2);
        }
        DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Cores bei Mandant " + yMandantenId.ToString() + ": " + CoreNamesTxt);
        foreach (string CoreName in CoreNames)
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Ermittle die benötigten Client-Assemblies für Core " + CoreName + ":");
          // A core whose configuration cannot be loaded is skipped and logged. Its client
          // assemblies are then missing from the set, but the other cores still count.
          CoreDynamicConfiguration Config = GetCoreConfig(CoreName, TimeSpan.FromSeconds(5));
          if (Config != null)
          {
            DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Dyn. Config für Core " + CoreName + " geladen.");
            string[] Names = GetNeededCoreClientTopAssemblies(Config);
            // Duplicate names from several cores are not removed here. They go as they are to the
            // pool manager, which resolves the dependencies.
            AssemblyShortNames.AddRange(Names);
          }
          else
          {
            DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Konnte die dyn. Config für Core " + CoreName + " NICHT laden.");
          }
        }
      }
      if (AssemblyShortNames.Count > 0)
      {
        string[] mNames = new string[AssemblyShortNames.Count]; // Speicher reservieren
        AssemblyShortNames.CopyTo(mNames);
        yListener.NewSubListener("GetNeededClientAssembliesFor" + yMandantenId.ToString());
        // The pool manager expands the top-level names into the full dependency closure, so the
        // result holds more assemblies than mNames.
        PoolAssemblyInfoCollection Abhaengigkeiten = _poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.GetNeededAssembliesForAssembly(mNames);
        if (Abhaengigkeiten != null)
        { // die Assemblies in AssemblyFileDeliveryFileInfoCollection hineinstecken
          List<AssemblyDeliveryFileInfo> InfoList = new List<AssemblyDeliveryFileInfo>();
          foreach (PoolAssemblyInfo PAI in Abhaengigkeiten)
          {
            DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Assembly:" + PAI.AssemblyShortName);
            string Path = PAI.FullPath;
            // An assembly without a file path in the pool is logged and left out of the delivery
            // list, along with its extra files.
            if (Path != String.Empty)
            {
              AssemblyDeliveryFileInfo info = new AssemblyDeliveryFileInfo();
              info.FileName = System.IO.Path.GetFileName(Path);
              info.AssemblyShortName = PAI.AssemblyShortName;
              info.Version = PAI.VersionVersion;
              InfoList.Add(info);
              string[][] additionalPathAndPostfixes = GetExistingAdditionalFilePathsAndPostfixes(PAI, _logChannelCoreInstallation);
              foreach (string[] additionalPathAndPostfix in additionalPathAndPostfixes)
              {
                AssemblyDeliveryFileInfo additionalInfo = new AssemblyDeliveryFileInfo();
                additionalInfo.FileName = System.IO.Path.GetFileName(additionalPathAndPostfix[0]);
                additionalInfo.AssemblyShortName = PAI.AssemblyShortName + additionalPathAndPostfix[1];
                additionalInfo.Version = new Version(0, 0, 0, 0);
                InfoList.Add(additionalInfo);
              }
            }
            else
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Konnte die Datei des Assemblies " + PAI.AssemblyShortName + " nicht finden.");
            }
          }
          if (InfoList.Count > 0)
          {
            result = new AssemblyDeliveryFileInfo[InfoList.Count];
            InfoList.CopyTo(result);
          }
        }
        else
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Konnte die Abhängigkeiten der Client-Assemblies für Mandant " + yMandantenId.ToString() + " NICHT herausfinden.");
        }
      }
      else
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "GetFileSetForMandantenClient: Konnte kein Client-Assembly für Mandant " + yMandantenId.ToString() + " herausfinden.");
      }
      // The file infos hold only file names. The delivery manager resolves them against the update
      // pool directory.
      return _assemblyFileDeliveryManager.GetFileSet(result, _runtimeEnvironment.Directories.UpdatePool);
    }

    /// <summary>
    /// Liefert Version zu einem Assembly anhand seines Dateinamens (kein Pfad). 
    /// </summary>
    /// <param name="yAssemblyFileName">Kein Pfad</param>
    /// <returns>Version.</returns>
    public Version GetAssemblyVersion(string yAssemblyFileName)
    {
      return _poolAssemblyInfoManagerProvider.PxyUpdatePoolManager.GetAssemblyVersionByFileName(yAssemblyFileName);
    }

    /// <summary>
    /// Returns one pair per extra file found next to the assembly: element 0 is the full path,
    /// element 1 is the suffix that is appended to the assembly short name. _additionalExtensions
    /// and _additionalExtensionFilePostfix are read with the same index, so both arrays must have
    /// the same order and length.
    /// </summary>
    private string[][] GetExistingAdditionalFilePathsAndPostfixes(PoolAssemblyInfo yPAI, LogChannel yLogChannel)
    {
      List<string[]> foundFilePathsAndPostfixes = new List<string[]>();
      for (int i = 0; i < _additionalExtensions.Length; i++)
      {
        string additionalExtenstion = _additionalExtensions[i];
        string additionalFilePostfix = _additionalExtensionFilePostfix[i];
        // ChangeExtension swaps only the last extension. For example, "C:\Pool\Foo.dll" with
        // extension "pdb" becomes "C:\Pool\Foo.pdb", and with "*" it becomes "C:\Pool\Foo.*".
        string additionalFilePath = System.IO.Path.ChangeExtension(yPAI.FullPath, additionalExtenstion);
        // An extension ending in "*" is treated as a wildcard, and every matching file in the
        // assembly's directory is taken. Any other extension names exactly one file, which is
        // taken only if it exists.
        if (additionalFilePath.EndsWith("*")) //  XYZ.*
        {
          try
          {
            // leftPart is the path without the trailing "*". Its length marks where the varying
            // part of each matched file name begins.
            string leftPart = StringHelpers.Left(additionalFilePath, additionalFilePath.Length - 1);
            DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.GetDirectoryName(additionalFilePath));
            string searchPattern = System.IO.Path.GetFileName(additionalFilePath);
            foreach (FileInfo fileInfo in directoryInfo.GetFiles(searchPattern))
            {
              // The varying part of the matched name is added to the configured postfix. For
              // example, leftPart "C:\Pool\Foo." and the file "C:\Pool\Foo.xml" give "xml", so the
              // short name becomes "Foo" + postfix + "xml". The match for the assembly itself,
              // "Foo.dll", is included too.
              string additionalPostfix = StringHelpers.Substring(fileInfo.FullName, leftPart.Length);
              string[] s = { fileInfo.FullName, additionalFilePostfix + additionalPostfix };
              foundFilePathsAndPostfixes.Add(s);
              string fileName = System.IO.Path.GetFileName(s[0]);
              DebugLogP.WriteLine(yLogChannel, "{0} zu Assembly {1}, Version {2} wird ebenfalls übertragen ({3}).", s[1], yPAI.AssemblyShortName, yPAI.VersionVersion, fileName);
            }
          }
          catch (Exception ex)
          {
            DebugLogE.WriteLine(yLogChannel, "Fehler:\r\n{0}", new ExceptionInfo(ex));
          }
        }
        else // Konkreter  Extension-Name
        {
          bool exists = System.IO.File.Exists(additionalFilePath);
          if (exists)
          {
            string[] s = { additionalFilePath, additionalFilePostfix };
            foundFilePathsAndPostfixes.Add(s);
            string fileName = System.IO.Path.GetFileName(s[0]);
            DebugLogP.WriteLine(yLogChannel, "{0} zu Assembly {1}, Version {2} wird ebenfalls übertragen ({3}).", s[1], yPAI.AssemblyShortName, yPAI.VersionVersion, fileName);
          }
        }
      }
      return foundFilePathsAndPostfixes.ToArray();
    }

    /// <summary>
    /// Liefert das AssemblyFileDeliveryFileSet für den Download des Setup-Assemblies des CopyHooks.
    /// </summary>
    /// <param name="yListener">Exceptionlistener.</param>
    /// <returns>AssemblyFileDeliveryFileSet für den Download des Setup-Assemblies des CopyHooks.</returns>
    public AssemblyDeliveryFileSet GetFileSetForCopyHook(ExceptionListener yListener)
    {
      return GetFileSetForAssemblyName(new string[] { _CopyHookExeAssemblyName }, yListener);
    }

    /// <summary>
    /// Liefert das AssemblyFileDeliveryFileSet für den Download des Exe des Loginprogramm.
    /// </summary>
    /// <param name="yListener">Exceptionlistener.</param>
    /// <returns>AssemblyFileDeliveryFileSet für den Download des Exe des Loginprogramm.</returns>
    public AssemblyDeliveryFileSet GetFileSetForLogin(ExceptionListener yListener)
    {
      // Without a given architecture the request falls back to ProcessorArchitecture.None, so
      // exactly one login exe name is resolved.
      return GetFileSetForLogin(new ProcessorArchitecture[] { ProcessorArchitecture.None }, yListener);
    }

    /// <summary>
    /// Liefert das AssemblyFileDeliveryFileSet für den Download des Exe des Loginprogramm.
    /// </summary>
    /// <param name="yArchitectures">Array der vom Aufrufer unterstützten Architekturen (z.B. x86)</param>
    /// <param name="yListener">Exceptionlistener.</param>
    /// <returns>AssemblyFileDeliveryFileSet für den Download des Exe des Loginprogramm.</returns>
    public AssemblyDeliveryFileSet GetFileSetForLogin(ProcessorArchitecture[] yArchitectures, ExceptionListener yListener)
    {
      List<string> assemblyNamesToDownload = new List<string>();
      // One exe name is resolved for each architecture the caller supports. An empty array leads
      // to an empty name list.
      foreach (ProcessorArchitecture architecture in yArchitectures)
      {
        assemblyNamesToDownload.Add(GetLoginExeAssemblyName(architecture));
      }
      return GetFileSetForAssemblyName(assemblyNamesToDownload.ToArray(), yListener);
    }

    /// <summary>
    /// Fügt einen oder mehrere Assembly-Namen zum Datei-Satz des Lieferanten hinzu. Von diesen Assemblies werden dann auch eventuell deren Abhängigkeiten und 
    /// Zusatz-Dateien aufgenommen (z.B. PDB Dateien)
    /// </summary>
    /// <param name="yArchitectures">Zu verwendende Architekture(n)</param>
    /// <param name="yAssemblyName">Assembly-Name(n)</param>
    /// <param name="yListener">ExceptionListener</param>
    public AssemblyDeliveryFileSet GetFileSetForAssembly(ProcessorArchitecture[] yArchitectures, string yAssemblyName, ExceptionListener yListener)
    {
      List<string> assemblyNames = new List<string>();

      foreach (ProcessorArchitecture architecture in yArchitectures)
      {
        // Each architecture is mapped to its own executable variant of the same base name before
        // dependencies are resolved.
        assemblyNames.Add(ArchitectureHelper.GetSuitableExecutableAssemblyName(architecture, yAssemblyName));
      }

      return GetFileSetForAssemblyName(assemblyNames.ToArray(), yListener);
    }

    /// <summary>
    /// Liefert das AssemblyFileDeliveryFileSet für den Download des Exe des CoreAgentClients.
    /// </summary>
    /// <param name="yArchitectures">Array der vom Aufrufer unterstützten Architekturen (z.B. x86)</param>
    /// <param name="yListener">Exceptionlistener.</param>
    /// <returns>AssemblyFileDeliveryFileSet für den Download des Exe des CoreAgentClients.</returns>
    public AssemblyDeliveryFileSet GetFileSetForAgent(ProcessorArchitecture[] yArchitectures, ExceptionListener yListener)
    {
      List<string> assemblyNamesToDownload = new List<string>();
      foreach (ProcessorArchitecture architecture in yArchitectures)
      {
        assemblyNamesToDownload.Add(GetAgentExeAssemblyName(architecture));
      }
      return GetFileSetForAssemblyName(assemblyNamesToDownload.ToArray(), yListener);
    }

    /// <summary>
    /// Liefert das Datum des jüngsten Files im UpdatePool.
    /// </summary>
    /// <returns>Datum des jüngsten Files im UpdatePool.</returns>
    public DateTime GetLastFileDateTimeInUpdatePool()
    {
      return GetLastDateTimeFromDirectory(_runtimeEnvironment.Directories.UpdatePool);
    }

    /// <summary>
    /// Liefert die Status-Info, inwiefern der über die CoreConfig angesprochene Core als Dienst installiert ist und lief.
    /// </summary>
    /// <param name="yCoreName">Name des Cores, über den die Info eingeholt werden soll.</param>
    /// <returns>Status-Info</returns>
    public CoreInstallationManager.CoreServiceRunningStatus GetCoreServiceRunningStatus(string yCoreName)
    {
      CoreDynamicConfiguration Config = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(5));
      return GetCoreServiceRunningStatus(Config);
    }

    /// <summary>
    /// Liefert eine Info, ob zur Zeit die Möglichkeit besteht einen Core abzudrehen
    /// </summary>
    /// <param name="yCoreName">Name des Cores, über den die Info eingeholt werden soll.</param>
    /// <param name="yOverrideSessions">Soll auch bei aktiven Sitzungen die Möglichkeit bestehen</param>
    /// <returns>true, falls der Core abgedreht werden kann, ansonsten false.</returns>
    public bool CanStopCoreService(string yCoreName, bool yOverrideSessions)
    {
      CoreDynamicConfiguration Config = GetCoreConfig(yCoreName, TimeSpan.FromMilliseconds(5));
      return CanStopCoreService(Config, yOverrideSessions);
    }

    /// <summary>
    /// Stopped einen über die CoreConfig angesprochene Core (Bzw. seinen als Dienst installierten Teil).
    /// </summary>
    /// <param name="yCoreName">Name des Cores, über den die Info eingeholt werden soll.</param>
    /// <param name="yOverrideSessions">Soll auch bei aktiven Sitzungen der Core gestoppt werden</param>
    /// <returns>True, falls der Core ermittelt und abgedreht werden konnte, ansonsten False.</returns>
    public bool DoStopCoreService(string yCoreName, bool yOverrideSessions)
    {
      // Stopping requires all three steps in this order: the configuration must load, stopping
      // must be allowed (including the session check unless overridden), and the stop itself must
      // succeed. Only then is true returned.
      bool Result = false;
      DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} soll nun abgedreht werden...", yCoreName);
      CoreDynamicConfiguration Config = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(5));
      if (Config != null)
      {
        if (CanStopCoreService(Config, yOverrideSessions))
        {
          if (CoreServiceDoStopp(yCoreName, Config))
          {
            DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wurde abgedreht.", yCoreName);
            Result = true;
          }
          else
          {
            DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} konnte nicht abgedreht werden (CoreServiceDoStopp=false).", yCoreName);
          }
        }
        else
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} konnte nicht abgedreht werden (CanStopCoreService=false).", yCoreName);
        }
      }
      else
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "Die CoreDynamicConfiguration für Core {0} konnte nicht geladen werden!!", yCoreName);
      }
      return Result;
    }

    /// <summary>
    /// Startet einen über die CoreConfig angesprochene Core (Bzw. seinen als Dienst installierten Teil).
    /// </summary>
    /// <param name="yCoreName">Namen des Cores, über den die Info eingeholt werden soll.</param>
    /// <returns>True, falls der Core gestartet wurde, ansonsten False.</returns>
    public bool DoStartCoreService(string yCoreName)
    {
      bool Gestartet = false;
      CoreDynamicConfiguration Config = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(5));
      // A start is attempted only from InstalledButNotRunning. A core that is not installed,
      // already running or in error returns false without any action.
      if (GetCoreServiceRunningStatus(Config) == CoreInstallationManager.CoreServiceRunningStatus.InstalledButNotRunning)
      {
        if (CoreServiceDoStart(yCoreName, Config))
        {
          Gestartet = true;
        }
      }
      return Gestartet;
    }

    /// <summary>
    /// Prüft, ob die angegebene SessionId (und kein anderer Nutzer) Nutzer eines Mandanten des angegebenen Cores ist.
    /// </summary>
    /// <param name="yCoreName">Core, auf dem dieses Nutzer-Exklusitätskriterium geprüft werden soll.</param>
    /// <param name="ySessionId">Session-Id, die als einzige Nutzer eingeloggt sein sollte.</param>
    /// <returns>True, falls nur die angegebene SessionId eingeloggt ist, ansonsten false.</returns>
    public bool IsExclusiveSessionOnCore(string yCoreName, Guid ySessionId)
    {
      // Starts as true, so a core without tenants, or whose tenants have no sessions, counts as
      // exclusive for the given session.
      bool OnlyThisSessionIsLoggedIn = true;
      Guid[] MandantenIds = GetMandantenIdsOfCoreName(yCoreName);
      foreach (Guid MandantenId in MandantenIds)
      {
        Guid[] SessionIds = _runtimeEnvironment.Environment.SessionManager.GetSessionIdsFromMandantenId(MandantenId);
        if (SessionIds.Length != 0)
        {
          foreach (Guid SessionId in SessionIds)
          {
            // The first session that differs ends both loops, because a single foreign session is
            // enough for the answer false.
            if (SessionId != ySessionId)
            {
              OnlyThisSessionIsLoggedIn = false;
              break;
            }
          }
        }
        if (!OnlyThisSessionIsLoggedIn) break;
      }
      return OnlyThisSessionIsLoggedIn;
    }

    /// <summary>
    /// Liefert die erlaubten Clienteigenschaften für den angegebenen Mandanten.
    /// </summary>
    /// <param name="yMandantId">ID des Mandanten.</param>
    /// <returns>die erlaubten Clienteigenschaften für den angegebenen Mandanten.</returns>
    public ClientAttribute[] GetAttributesForMandant(Guid yMandantId)
    {
      ClientAttribute[] result = new ClientAttribute[0];
      ArrayList AttributesList = new ArrayList();
      string[] CoreNames = GetCoreNamesOfMandant(yMandantId);
      foreach (string CoreName in CoreNames)
      {
        CoreDynamicConfiguration DConfig = GetCoreConfig(CoreName, TimeSpan.FromHours(1));
        if (DConfig == null) continue;
        // Attributes are merged across all cores of the tenant by name, compared
        // case-insensitively. When names collide, the first core's attribute wins.
        foreach (ClientAttribute ClA in DConfig.PossibleClientAttributes)
        {
          int Index = StringHelpers.IndexOf(ClA.Name, AttributesList, false, "Name");
          if (Index < 0)
          { // bisher noch nicht in der eigentlichen ListBox vorkommend
            AttributesList.Add(ClA);
          }
        }
      }
      if (AttributesList.Count > 0)
      {
        result = new ClientAttribute[AttributesList.Count];
        AttributesList.CopyTo(result);
      }
      return result;
    }


    /// <summary>
    /// Trägt aus dem Install-Folder (Bin) alle Dateien Oldest und OLD aus und schiebt alle files in Old nach Oldest (ältere OLD-Files werden hierbei überschrieben).
    /// </summary>
    /// <returns>true, falls die Aktion erfolgreich waren, ansonsten false.</returns>
    public bool DeliverCoreAdminToBinNewAndCreateEmptyBinOld()
    {
      bool result = false;
      // The old-version handling of Bin runs only after the delivery to BinNew has succeeded. A
      // failure in either step returns false.
      if (DeliverCoreAdminToBinNew())
      {
        if (ManageBinOldVersioning())
        {
          result = true;
        }
      }
      return result;
    }

    /// <summary>
    /// Kopiert die im AdminPool befindlichen Dateien in den UpdatePool
    /// Aber nur, wenn die Dateiversion aus dem AdminPool nicht älter als die aktuelle ist.
    /// </summary>
    /// <returns>True, wenn keine Schwierigkeiten beim Kopieren erlebt wurden, ansonsten false.</returns>
    public bool CopyFilesFromAdminPoolToUpdatePoolOnlyNewerVersions()
    {
      bool result = false;
      try
      {
        // The lock file keeps other users of the admin pool out while its contents are copied. The
        // lock file itself lies in that directory and is excluded from the copy.
        using (LockFile LF = new LockFile(this._runtimeEnvironment.Directories.AdminUpdatePool))
        {
          DirectoryInfo di = new DirectoryInfo(this._runtimeEnvironment.Directories.AdminUpdatePool);
          FileInfo[] coreAdminBinFileInfos = di.GetFiles();
          string upperFullName = LF.FilePath.ToUpperInvariant();
          foreach (FileInfo coreAdminBinFileInfo in coreAdminBinFileInfos)
          {
            // Paths are compared in upper-case invariant form, so the lock file is recognized
            // regardless of how its case is written.
            if (coreAdminBinFileInfo.FullName.ToUpperInvariant() != upperFullName)
            {
              string coreAdminBinFileName = coreAdminBinFileInfo.FullName;
              string shortName = System.IO.Path.GetFileName(coreAdminBinFileName);
              string coreAdminUpdatePoolFileName = System.IO.Path.Combine(this._runtimeEnvironment.Directories.UpdatePool, shortName);
              bool exists = System.IO.File.Exists(coreAdminUpdatePoolFileName);
              bool copy = true;
              // A file that does not yet exist in the update pool is always copied. An existing
              // file is replaced when the versions are equal or the admin file is newer, but not
              // when it is older.
              if (exists)
              {
                try
                {
                  Version oldVersion = FileHelper.GetFileVersion(coreAdminUpdatePoolFileName);
                  Version newVersion = FileHelper.GetFileVersion(coreAdminBinFileName);
                  if (newVersion < oldVersion)
                  {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Das File {0} hat Version {1}, das File {2} hat Version {3}, daher wird File {4} nicht überschrieben.", coreAdminUpdatePoolFileName, oldVersion.ToString(4), coreAdminBinFileName, newVersion.ToString(4), coreAdminUpdatePoolFileName);
                    copy = false;
                  }
                  else
                  {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Das File {0} hat Version {1}, das File {2} hat Version {3}, daher wird File {4} überschrieben.", coreAdminUpdatePoolFileName, oldVersion.ToString(4), coreAdminBinFileName, newVersion.ToString(4), coreAdminUpdatePoolFileName);
                  }
                }
                catch (Exception Ex)
                {
                  DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der Dateiversion des Files {0} entweder im AdminPool oder im UpdatePool:\r\n{1}", shortName, new ExceptionInfo(Ex));
                }
              }
              if (copy)
              {
                try
                {
                  System.IO.File.Copy(coreAdminBinFileName, coreAdminUpdatePoolFileName, true);
                  DebugLog.WriteLine(_logChannelCoreAdminDelivery, "File {0} nach {1} kopiert.", coreAdminBinFileName, coreAdminUpdatePoolFileName);
                  // The update pool is told about the replaced file so its cached information for
                  // that file is refreshed.
                  this._runtimeEnvironment.UpdateManager.PxyUpdatePoolManager.SetFileDirty(coreAdminUpdatePoolFileName);
                }
                catch (Exception Ex)
                {
                  DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Kopieren der Datei {0} nach {1}:\r\n{2}", coreAdminBinFileName, coreAdminUpdatePoolFileName, new ExceptionInfo(Ex));
                }
              }
            }
          }
          // True means the loop finished under the lock. Failures on single files are only logged
          // and do not change this result.
          result = true; // Erfolgreich ausgeführt.
        }
      }
      catch (Exception exo)
      {
        DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Kopieren der AdminPoolFiles in den UpdatePool:\r\n" + (new ExceptionInfo(exo)).ToString());
      }
      return result;
    }

    /// <summary>
    /// Vergleicht die Versionen der im AdminPool befindlichen Dateien und ermittelt, ob eine Datei im AdminPool 
    /// neueren Datums (1), älteren Datums(-1) oder nicht neueren Datums(0) ist
    /// </summary>
    /// <returns>1, falls eine Datei im AdminPool neuer ist, -1, falls eine Datei im AdminPool älter ist, ansonsten 0.</returns>
    public int VersionsOfFilesInAdminPoolRelativeToCoreAdminRunningFiles()
    {
      // A single newer file decides the result 1 at once, which is why the loop breaks there.
      // Older files only count when no newer file is found.
      bool newerVersion = false; // im Admin-Folder gibt es ein File, dessen Version neuer als die im Update-Folder ist
      bool olderVersion = false; // im Admin-Folder gibt es ein File, dessen Version älter als die im Update-Folder ist
      string[] dateiNamenDerLaufendenDateienDesCoreAdmins = this.GetFileNamesOfCoreAdminRunningFiles();
      DebugLog.WriteLine(_logChannelCoreAdminDelivery, "CoreAdmin-Running-Files: {0}", CommaSeparated.GetList(dateiNamenDerLaufendenDateienDesCoreAdmins));
      using (LockFile LF = new LockFile(this._runtimeEnvironment.Directories.AdminUpdatePool))
      {
        foreach (string dateiNameDerLaufendenDateienDesCoreAdmins in dateiNamenDerLaufendenDateienDesCoreAdmins)
        {
          string temp = "Noch nicht ermittelt";
          try
          {
            // Each running file is matched by file name only against the admin pool directory.
            // Files that are missing in the admin pool are ignored.
            temp = System.IO.Path.Combine(this._runtimeEnvironment.Directories.AdminUpdatePool, System.IO.Path.GetFileName(dateiNameDerLaufendenDateienDesCoreAdmins));
            bool exists = System.IO.File.Exists(temp);
            if (exists)
            {
              Version versionAdminUpdatePoolFile = FileHelper.GetFileVersion(temp);
              Version versionCoreAdminRunningFile = FileHelper.GetFileVersion(dateiNameDerLaufendenDateienDesCoreAdmins);

              DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Datei {0} hat Version {1}, Datei {2} hat Version {3}.", temp, versionAdminUpdatePoolFile.ToString(4), dateiNameDerLaufendenDateienDesCoreAdmins, versionCoreAdminRunningFile.ToString(4));

              if (versionAdminUpdatePoolFile > versionCoreAdminRunningFile)
              {
                newerVersion = true;
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Datei {0} hat Version {1}, Datei {2} hat Version {3}", temp, versionAdminUpdatePoolFile.ToString(4), dateiNameDerLaufendenDateienDesCoreAdmins, versionCoreAdminRunningFile.ToString(4));
                break;
              }
              if (versionAdminUpdatePoolFile < versionCoreAdminRunningFile)
              {
                olderVersion = true;
              }
            }
          }
          catch (Exception Ex)
          {
            // A file whose version cannot be compared is logged and counts neither as newer nor as
            // older.
            DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Vergleichen der Version des Files {0}:{1}", temp, new ExceptionInfo(Ex));
          }
        }
      }
      if (newerVersion)
      {
        return 1; // im Admin-Folder gibt es ein File, dessen Version neuer als die im Update-Folder ist
      }
      if (olderVersion)
      {
        return -1; // im Admin-Folder gibt es ein File, dessen Version älter als die im Update-Folder ist
      }
      return 0; // im Admin-Folder gibt es keine neueren Versionsstände (keine aktualisierenden Versionsstände)
    }

    /// <summary>
    /// Liefert die für yMandantId relevaten Plugins, die vom Client-Assembly geladen werden müssen.
    /// </summary>
    /// <param name="yRequestedType">Filter: Typ-Abgrenzung.</param>
    /// <param name="yMandantId">Mandanten-ID.</param>
    /// <returns>die für yMandantId relevaten Plugins, die vom Client-Assembly geladen werden müssen.</returns>
    public PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType, Guid yMandantId)
    {
      ArrayList ResultList = new ArrayList();
      string[] Names = GetCoreNamesOfMandant(yMandantId);
      foreach (string Core in Names)
      {
        PlugInDefinitionAttribute[] PIDs = GetRegisteredPlugIns(Core, yRequestedType, false);
        ResultList.AddRange(PIDs);
      }
      // The plug-ins of all cores of the tenant are concatenated. Duplicates between cores are
      // kept.
      return (PlugInDefinitionAttribute[])ResultList.ToArray(typeof(PlugInDefinitionAttribute));
    }

    /// <summary>
    /// Liefert die registrierten PlugIns des angegebenen Cores.
    /// </summary>
    /// <param name="yCoreName">Name des Cores.</param>
    /// <param name="yRequestedType">Filter: Typ-Abgrenzung.</param>
    /// <param name="yServer">True, falls die Server-PlugIns ermittelt werden sollen, ansonsten werden die Client-PlugIns ermittelt.</param>
    /// <returns>die registrierten PlugIns des angegebenen Cores..</returns>
    public PlugInDefinitionAttribute[] GetRegisteredPlugIns(string yCoreName, string yRequestedType, bool yServer)
    {
      CoreDynamicConfiguration Config = GetCoreConfig(yCoreName, TimeSpan.FromMinutes(2));
      ArrayList ResultList = new ArrayList();
      if (Config == null)
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "Die Configuration des Cores '{0}' konnte nicht geladen werden!!!", yCoreName);
      }
      else
      {
        try
        {
          string[] RegisteredStrings = null;
          if (yServer)
          {
            RegisteredStrings = Config.RegisteredServerPlugIns;
          }
          else
          {
            RegisteredStrings = Config.RegisteredClientPlugIns;
          }
          // Each entry has the form "Assembly,Class" and is split at the first comma. Entries that
          // have a comma in neither position are ignored.
          foreach (string RegisteredString in RegisteredStrings)
          {
            int IndexOfKomma = RegisteredString.IndexOf(",");
            // For example, "Foo.Plugins,Foo.MyPlugIn" gives the assembly "Foo.Plugins" and the
            // class "Foo.MyPlugIn".
            if (IndexOfKomma > 1 && IndexOfKomma < (RegisteredString.Length - 1))
            {
              string AssemblyName = RegisteredString.Substring(0, IndexOfKomma);
              string ClassName = RegisteredString.Substring(IndexOfKomma + 1);
              PlugInDefinitionAttribute[] PIDs = _runtimeEnvironment.UpdateManager.PxyUpdatePoolManager.GetPlugInDefinitionsInAssembly(AssemblyName);
              foreach (PlugInDefinitionAttribute tPID in PIDs)
              {
                // Class and type names are compared without regard to case. An empty requested
                // type matches every plug-in type.
                if (tPID.ClassName.ToUpper() == ClassName.ToUpper())
                {
                  if ((yRequestedType.ToUpper() == tPID.PlugInType.ToUpper()) || (yRequestedType == String.Empty))
                  {
                    // The assembly name from the configuration is written into the returned
                    // attribute, and only the first matching class per entry is taken.
                    tPID.AssemblyName = AssemblyName;
                    ResultList.Add(tPID);
                    break;
                  }
                }
              }
            }
          }
        }
        catch (Exception Ex)
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beimn Ermitteln der registrierten PlugIns von Core {0}:\r\n{1}", yCoreName, new ExceptionInfo(Ex));
        }
      }
      return (PlugInDefinitionAttribute[])ResultList.ToArray(typeof(PlugInDefinitionAttribute));
    }

    #endregion

    /// <summary>
    /// Marks the manager as no longer alive before the admin pool manager and its application
    /// domain are released.
    /// </summary>
    public void Close()
    {
      _alive = false;
      if (_adminPoolManager != null)
      {
        PxyAdminPoolManager.Close();
      }
      _adminPoolManager = null;
      if (_appDomainAdminPoolManager != null)
      {
        try
        {
          AppDomain.Unload(_appDomainAdminPoolManager);
        }
        catch { }
      }
    }


    private string GetCoreStartClassAssemblyName(CoreDynamicConfiguration yConfig)
    {
      return ArchitectureHelper.GetSuitableExecutableAssemblyName(yConfig.StartClassAssemblyName);
    }

    /// <summary>
    /// An empty machine name stands for the local machine, for every name that
    /// IsCoreMachineLocalMachine recognizes as local.
    /// </summary>
    private string GetMachineNameForCoreName(CoreDynamicConfiguration yConfig)
    {
      string machineName = yConfig.MachineName;
      if (IsCoreMachineLocalMachine(machineName))
      {
        machineName = String.Empty;
      }
      return machineName;
    }

    /// <summary>
    /// Liefert die CoreDynamicConfiguration des angegebenen Cores, indem die aktuelle Config geladen wird.
    /// </summary>
    /// <param name="yCoreName">Core, dessen Config geliefert werden soll.</param>
    /// <param name="yMaxCacheLoadAge">Maximales Alter einer gecachten CoreDynamicConfiguration (wird nicht ausgewertet).</param>
    /// <returns>CoreDynamicConfiguration des angegebenen Cores..</returns>
    public CoreDynamicConfiguration GetCoreConfig(string yCoreName, TimeSpan yMaxCacheLoadAge)
    {
      // The configuration is always read fresh from the info store. It may be null if loading
      // fails.
      return LoadCoreConfigFromInfoStore(yCoreName);
    }

    private void WorkerProcessAutoStartCores()
    {
      // Every known core is checked on each run. For cores with AutoStartCore set, the steps go
      // install, then start, then log the resulting status.
      string[] coreNames = _runtimeEnvironment.Environment.CoreConfigManager.GetAllCoreNames();
      foreach (string coreName in coreNames)
      {
        CoreDynamicConfiguration cdc = GetCoreConfig(coreName, TimeSpan.FromSeconds(5));
        if (cdc != null)
        {
          if (cdc.AutoStartCore == true)
          {
            CoreServiceRunningStatus status = GetCoreServiceRunningStatus(cdc);
            if (status == CoreServiceRunningStatus.NotInstalled)
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der Core {0} wurde noch nicht installiert. Es wird nun daher versucht den Core {0} zu installieren!", coreName);
              // After an installation attempt the status is read again, so a successful install
              // leads straight into the start step in the same run.
              if (!DoInstallCoreNow(coreName, cdc.AutoStartCoreMandantID, true, Guid.Empty, true))
              {
                DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der Core {0} konnte nicht installiert werden! ", coreName);
              }
              status = GetCoreServiceRunningStatus(cdc);
            }
            if (status == CoreServiceRunningStatus.InstalledButNotRunning)
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der Core {0} wurde bereits installiert, jedoch noch nicht gestartet. Es wird nun daher versucht den Core {0} zu starten!", coreName);
              if (!DoStartCoreService(coreName))
              {
                DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der Core {0} Konnte nicht gestartet werden. ", coreName);
              }
              // The status is read again after the start attempt, so the log below shows the
              // actual state.
              status = GetCoreServiceRunningStatus(cdc);
            }
            if ((status == CoreServiceRunningStatus.RunningNotStoppable) || (status == CoreServiceRunningStatus.RunningStoppable))
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der automatisch zu startende Core {0} läuft bereits mit Status {1}", coreName, status.ToString());
            }
            if (status == CoreServiceRunningStatus.Error)
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "WorkerProcessAutoStartCores: Der automatisch zu startende Core {0} kann nicht gestartet werden, da sein Status {1} ist.", coreName, status.ToString());
            }
          }
        }
      }
    }

    /// <summary>
    /// The watchdog has no stored configuration. This one is built in memory from the static
    /// runtime settings and runs under the LocalSystem account.
    /// </summary>
    private CoreDynamicConfiguration CreateWatchDogCoreConfig()
    {
      CoreDynamicConfiguration result = new CoreDynamicConfiguration()
      {
        CoreName = _runtimeEnvironment.StaticConfiguration.WatchDogServiceName,
        ApplicationName = "WatchDog",
        RemotingEncryptionLevel = _runtimeEnvironment.RemotingEncryptionLevel,
        UseJLogging = _runtimeEnvironment.UseJLogging,
        JLoggingDirectory = _runtimeEnvironment.JLoggingDirectory,
        ClientTCPChannelCount = 1,
        ClientSideMinPortNumber = 17000,
        ClientSideMaxPortNumber = 18000,
        ClientIPCChannelCount = 1,
        ClientSideMinIPCCounter = 1,
        ClientSideMaxIPCCounter = 1,
        ClientStartClassAssemblyName = "",
        ClientStartClassName = "",
        DependendServiceNames = "",
        KeyProviderAssemblyName = "",
        KeyProviderClassName = "",
        MachineName = "",
        ServiceAccountType = ServiceAccount.LocalSystem,
        ServiceEventSourceName = _runtimeEnvironment.StaticConfiguration.WatchDogServiceName,
        ServiceName = _runtimeEnvironment.StaticConfiguration.WatchDogServiceName,
        StartClassAssemblyName = "WatchDogService",
        UseHostNames = _runtimeEnvironment.StaticConfiguration.UseHostNames
      };
      return result;
    }


    private CoreDynamicConfiguration LoadCoreConfigFromInfoStore(string yCoreName)
    {
      CoreDynamicConfiguration config = null;

      // The watchdog name is compared after trimming and without regard to case, and the watchdog
      // always gets the built configuration instead of a stored one.
      if (yCoreName.Trim().ToUpper() == _runtimeEnvironment.StaticConfiguration.WatchDogServiceName.ToUpper())
      {
        config = CreateWatchDogCoreConfig();
      }
      else
      {
        try
        {
          // A loading error is logged and turned into null, so callers have to handle a null
          // configuration.
          config = _runtimeEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(yCoreName);
        }
        catch (Exception Ex)
        {
          DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Laden der CoreConfig für Core {0}:\r\n{1}", yCoreName, new ExceptionInfo(Ex));
        }
      }

      if (config != null)
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "CoreConfig für Core {0} neu geladen.", yCoreName);
      }
      else
      {
        DebugLog.WriteLine(_logChannelCoreInstallation, "CoreConfig für Core {0} konnte nicht geladen werden !!!", yCoreName);
      }
      return config;
    }

    private void SaveCoreConfig(CoreDynamicConfiguration yCoreConfig)
    {
      if (yCoreConfig != null)
      {
        // The built watchdog configuration is never saved, and neither is a configuration with an
        // empty core name.
        if (yCoreConfig.CoreName.Trim().ToUpper() != _runtimeEnvironment.StaticConfiguration.WatchDogServiceName.ToUpper())
        {
          if (yCoreConfig.CoreName.Trim() != "")
          {
            try
            {
              ExceptionListener Listener = new ExceptionListener("SetCoreConfig");
              // Errors collected by the listener are only logged and not passed on to the caller.
              _runtimeEnvironment.Environment.CoreConfigManager.SetConfiguration(yCoreConfig, yCoreConfig.Name, Guid.Empty, Listener);
              if (Listener.HasCatchedExceptions)
              {
                DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Speichern der CoreConfig für Core {0}:\r\n{1}", yCoreConfig.Name, Listener);
              }
              else
              {
                DebugLog.WriteLine(_logChannelCoreInstallation, "CoreConfig für Core {0} gespeichert.", yCoreConfig.Name);
              }
            }
            catch (Exception Ex)
            {
              DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Speichern der CoreConfig für Core {0}:\r\n{1}", yCoreConfig.Name, new ExceptionInfo(Ex));
            }
          }
        }
      }
    }
  }
}
