/*
 * Keeps the CoreAdmin in step with its assembly pools and serves several interface members of the
 * installation manager. TryAutoConfig and CanStopCoreService cover core assignment to a mandant
 * and whether a core service may be stopped. The delivery path starts from the entry assembly's
 * name: it resolves the CoreAdmin's dependency set from the AdminPool or the UpdatePool, lets
 * NeedsDelivery compare the set against the running files, and then stages a new bin directory or
 * promotes AdminPool files into the UpdatePool. All of it works through the directories in
 * _runtimeEnvironment, and a LockFile in the AdminUpdatePool directory guards reading and
 * deleting. The rest exposes core log files, retries PDB deletion, sponsors a remoting lease and
 * picks a random load-balancing index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using System.Runtime.Remoting.Lifetime;

using System.Reflection;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.Packaging;

using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.UpdatePackages;
using CALNETEC.Environment.WatchDog;

using CALNETEC.Update.Pool;
using CALNETEC.Update.Pool.Data;
using CALNETEC.Update.Shared;

namespace CALNETEC.CoreAdmin.CoreInstallation
{
    public partial class CoreInstallationManager : MarshalByRefObject, IWatchDogInstallerProvider, ICorePlugInManager, IGCCProvider, IAdminPoolAssemblyInfoManagerProvider, ICoreInstallationManager, ISponsor
    {
        #region AutoConfig

        /// <summary>
        /// Makes sure a mandant has a core assigned. Known applications only: look up the
        /// configured cores, generate one if none exists, look up again, then assign the first name
        /// found. Failures are logged and not thrown.
        /// </summary>
        private void TryAutoConfig(Guid yMandantId, Guid ySessionId)
        {
            // The license manager maps the mandant to its application; an undefined application
            // means no core can be configured at all.
            ApplicationInfo appInfo = _runtimeEnvironment.Environment.LizenzManager.GetApplicationInfo(yMandantId);

            if (appInfo != ApplicationInfo.UndefinedApplication)
            {
                DebugLog.WriteLine(_logChannelCoreInstallation, "Suche nach Cores für Application {0}...", appInfo);

                string[] coreNames = _runtimeEnvironment.CoreAutoConfigManager.GetCoreNameWhichIsConfiguredForApplication(appInfo);

                DebugLog.WriteLine(_logChannelCoreInstallation, "Cores für Application {0}:{1}", appInfo, CommaSeparated.GetList(coreNames));

                // Auto-configuration is attempted only when no core exists yet for the
                // application; an existing configuration is never regenerated here.
                if (coreNames.Length == 0)
                {
                    DebugLog.WriteLine(_logChannelCoreInstallation, "Versuche Core für Application {0} zu generieren...", appInfo);

                    // An empty string means the generation failed; either way the second lookup
                    // below decides what happens next.
                    string coreName = _runtimeEnvironment.CoreAutoConfigManager.DoCoreAutoConfigForApplication(appInfo, ySessionId);

                    if (coreName != string.Empty)
                    {
                        DebugLog.WriteLine(_logChannelCoreInstallation, "Der Core {0} wurde automatisch für Application {0} konfiguriert.", appInfo, coreName);
                    }
                    else
                    {
                        DebugLog.WriteLine(_logChannelCoreInstallation, "Es konnte kein Core für Application {0} konfiguriert werden.", appInfo, coreName);
                    }
                }

                DebugLog.WriteLine(_logChannelCoreInstallation, "Suche nochmals nach Cores für Application {0}...", appInfo);

                // Queries again, so a core created just above is picked up by the same code path
                // as one that already existed.
                coreNames = _runtimeEnvironment.CoreAutoConfigManager.GetCoreNameWhichIsConfiguredForApplication(appInfo);

                DebugLog.WriteLine(_logChannelCoreInstallation, "Cores für Application {0}:{1}", appInfo, CommaSeparated.GetList(coreNames));

                if (coreNames.Length > 0)
                {
                    // When several cores are configured for the application, only the first is
                    // assigned to the mandant.
                    string coreName = coreNames[0];

                    if (coreName != string.Empty)
                    {
                        // The assignment is bracketed by BeginChange/CommitChange; the finally
                        // block makes sure CommitChange runs even if AddMandantCoreNameAssignment
                        // throws.
                        _runtimeEnvironment.CoreAdminDynamicConfiguration.BeginChange();

                        try
                        {
                            _runtimeEnvironment.CoreAdminDynamicConfiguration.AddMandantCoreNameAssignment(coreName, yMandantId);

                            DebugLog.WriteLine(_logChannelCoreInstallation, "Core {0} zu Mandant {1} zugewiesen.", coreName, yMandantId);
                        }
                        finally
                        {
                            _runtimeEnvironment.CoreAdminDynamicConfiguration.CommitChange();
                        }
                    }
                }
                else
                {
                    DebugLog.WriteLine(_logChannelCoreInstallation, "Es sind keine Cores zu Mandant {0} zugewiesen.", yMandantId);
                    return;
                }
            }
            else
            {
                // Reached only for ApplicationInfo.UndefinedApplication; nothing is changed.
                DebugLog.WriteLine(_logChannelCoreInstallation, "Zu Application {0} können prinzipiell keine Cores konfiguriert werden.", appInfo);
            }
        }
        #endregion

        #region CoreServices

        /// <summary>
        /// Returns true only when two things hold: the service reports RunningStoppable, and either
        /// yOverrideSessions is set or IsExclusiveSessionOnCore confirms no other session on the
        /// core. Any other running status gives false without checking sessions.
        /// </summary>
        private bool CanStopCoreService(CoreDynamicConfiguration yCoreConfig, bool yOverrideSessions)
        {
            DebugLog.WriteLine(_logChannelCoreInstallation, "Prüfe, ob Core {0} abgedreht werden kann..", yCoreConfig.CoreName);

            bool b = false;

            if (GetCoreServiceRunningStatus(yCoreConfig) == CoreServiceRunningStatus.RunningStoppable)
            {
                DebugLog.WriteLine(_logChannelCoreInstallation, "Core {0} läuft stopbar.", yCoreConfig.CoreName);

                // yOverrideSessions short-circuits the session check, so the caller can force a
                // stop while others are still connected.
                if (yOverrideSessions || IsExclusiveSessionOnCore(yCoreConfig.CoreName, Guid.NewGuid()))
                {
                    DebugLog.WriteLine(_logChannelCoreInstallation, "Sitze ganz allein auf Core {0} (OverrideSessions={1}).", yCoreConfig.CoreName, yOverrideSessions);
                    b = true;
                }
                else
                {
                    DebugLog.WriteLine(_logChannelCoreInstallation, "He, da sitzt noch wer auf Core {0} !", yCoreConfig.CoreName);
                }
            }
            else
            {
                DebugLog.WriteLine(_logChannelCoreInstallation, "Core {0} läuft unaufhaltsam! (nicht stopbar)", yCoreConfig.CoreName);
            }

            // The log reads "kann abgedreht" or "kann NICHT abgedreht" depending on b.
            DebugLog.WriteLine(_logChannelCoreInstallation, "Ergebnis: Core {0} kann {1}abgedreht werden.", yCoreConfig.CoreName, (b ? "" : "NICHT "));

            return b;
        }

        #endregion

        #region FileDeliverySynchronization

        /// <summary>
        /// Collects full paths of the .dll and .exe files directly in the CoreAdmin service exe
        /// directory; subdirectories are not searched.
        /// </summary>
        private string[] GetFileNamesOfCoreAdminRunningFiles()
        {
            ArrayList list = new ArrayList();

            try
            {
                DirectoryInfo coreAdminRunningFilesDirectoryInfo = new DirectoryInfo(_runtimeEnvironment.Directories.CoreAdminServiceExeDirectory);

                foreach (FileInfo fileInfo in coreAdminRunningFilesDirectoryInfo.GetFiles())
                {
                    // Upper-casing makes the extension test case-insensitive, so "App.Dll" matches
                    // as well as "APP.DLL".
                    string extension = fileInfo.Extension.ToUpper();

                    if (extension == ".DLL" ||
                        extension == ".EXE")
                    {
                        list.Add(fileInfo.FullName);
                    }
                }
            }

            catch (Exception exc)
            {
                // On failure, the exception is logged and the paths collected so far are still
                // returned, possibly none.
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der CoreAdminLaufzeitdateien:\r\n" + new ExceptionInfo(exc)?.ToString());
            }

            // Converts the untyped ArrayList into a string array; an empty list yields an empty
            // array, never null.
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Decides whether the CoreAdmin must be redelivered. The AdminPool's needed assemblies are
        /// tried first and the UpdatePool is the fallback; NeedsDelivery compares the chosen set to
        /// the running files. If that says no, the pools themselves are compared. When the
        /// AdminPool is not newer, its newer files are promoted to the UpdatePool and the AdminPool
        /// is emptied.
        /// </summary>
        public bool CoreAdminNeedsDelivery()
        {
            bool result = false;

            try
            {
                string coreAdminServiceExeDirectory = _runtimeEnvironment.Directories.CoreAdminServiceExeDirectory;

                // Bestimmen der für den CoreAdmin erforderlichen Assemblies für
                // die Produktion aus dem AdminPool
                PoolAssemblyInfoCollection assembliesNeeded = GetAssemblysForCoreAdminFromAdminPool(true);

                // Automatisch aus Updates-Verzeichnis wiederholen
                if (assembliesNeeded.Count <= 0)
                {
                    CALNETEC.Common.DebugLogI.WriteLine(_logChannelCoreAdminDelivery, "CoreAdminNeedsDelivery: Keine Assemblies für CoreAdmin im AdminPool gefunden, suche nun im UpdatePool!!!");
                    // Fallback when the AdminPool yields no assemblies for the running
                    // architecture; the UpdatePool's set is then compared instead.
                    assembliesNeeded = GetAssemblysForCoreAdmin(true);
                    CALNETEC.Common.DebugLogI.WriteLine(_logChannelCoreAdminDelivery, "CoreAdminNeedsDelivery: {0} Assemblies für CoreAdmin im UPDATEPOOL gefunden: {1}", assembliesNeeded.Count, CommaSeparated.GetList(assembliesNeeded.AssemblyShortNames));
                }
                else
                {
                    CALNETEC.Common.DebugLogI.WriteLine(_logChannelCoreAdminDelivery, "CoreAdminNeedsDelivery: Suche in ADMINPOOL erfolgreich, {0} Assemblies für CoreAdmin gefunden: {1}",
                        assembliesNeeded.Count, CommaSeparated.GetList(assembliesNeeded.AssemblyShortNames));
                }

                // An empty set from both pools leaves result false; an exception in this block is
                // logged and also leaves it false, so the pool comparison below still runs.
                if (assembliesNeeded.Count > 0)
                {
                    // Ermitteln, ob ausgeliefert gehört
                    if (NeedsDelivery(assembliesNeeded, coreAdminServiceExeDirectory))
                    {
                        result = true;
                    }
                }
            }

            catch (Exception exc)
            {
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Prüfen, ob CoreAdmin ausgeliefert gehört:\r\n" + new ExceptionInfo(exc)?.ToString());
            }

            // Second stage, run only when the running files were found current.
            if (!result)
            {
                // By the log text, a positive result means the AdminPool holds newer assemblies
                // than the running directory, which alone forces a delivery.
                if (VersionsOfFilesInAdminPoolRelativeToCoreAdminRunningFiles() > 0)
                {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Im AdminPool liegen neuere Assemblies als im CoreAdmin-Laufverzeichnis. Daher ist eine Auslieferung notwendig.");
                    result = true;
                }
                else
                {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Der AdminPool ist nicht neuer als der CoreAdmin, daher kann die Version für den UpdatePool freigegeben werden.");

                    // Kopieren der Files aus dem AdminPool neuer
                    // als die im CoreAdminServiceExeDirectory und waehle für
                    // jeden AssemblyName lediglich die aktuellste
                    // und kopiere die Files nach AssemblyUpdatePool
                    if (CopyFilesFromAdminPoolToUpdatePoolOnlyNewerVersions())
                    {
                        // The AdminPool is cleared only after the copy to the UpdatePool reported
                        // success, so a failed copy leaves the AdminPool files in place for the
                        // next check.
                        if (DeleteAdminPoolFiles())
                        {
                            DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Das AdminPool-Verzeichnis wurde ausgeleert.");
                        }
                        else
                        {
                            DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Das AdminPool-Verzeichnis konnte nicht ausgeleert werden.");
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Deletes every top-level file in the AdminUpdatePool directory while holding a LockFile
        /// there. Returns false as soon as any single file cannot be deleted, but keeps trying the
        /// remaining files.
        /// </summary>
        private bool DeleteAdminPoolFiles()
        {
            bool b = false;

            try
            {
                // Starts optimistic; each individual delete failure below turns the result false.
                b = true;
                DirectoryInfo dirInfo = new DirectoryInfo(_runtimeEnvironment.Directories.AdminUpdatePool);

                // The lock is held for the whole enumeration and deletion and released by the
                // using block at the end.
                using (LockFile lockFile = new LockFile(dirInfo.FullName))
                {
                    FileInfo[] fileInfos = dirInfo.GetFiles();

                    // The lock file itself lives in the same directory; its path is kept
                    // upper-cased so it can be skipped below.
                    string lockFileName = lockFile.FilePath.ToUpperInvariant();

                    foreach (FileInfo fileInfo in fileInfos)
                    {
                        // Compares invariant upper-case full paths, so the lock file is recognised
                        // regardless of casing and is not deleted while held.
                        if (fileInfo.FullName.ToUpperInvariant() != lockFileName)
                        {
                            try
                            {
                                File.Delete(fileInfo.FullName);
                            }
                            catch (Exception ex)
                            {
                                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Löschen der Datei {0}:\r\n{1}", fileInfo.FullName, new ExceptionInfo(ex));
                                // A failed delete is logged and marks the result false; the loop
                                // continues with the next file.
                                b = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Löschen der Dateien des AdminPools:\r\n" + new ExceptionInfo(ex)?.ToString());
            }

            return b;
        }

        /// <summary>
        /// Kopiert die benötigten Assemblies aus dem Pool sowie die übrigen
        /// Files im CoreAdmin-Bin-Directory nach CoreAdmin-BinNew
        /// </summary>
        private bool DeliverCoreAdminToBinNew()
        {
            bool b = false;

            try
            {
                // BinNew is filled from one of the two pools plus the non-assembly files of the
                // running directory. The result is true only when a delivery was needed and every
                // copy succeeded.
                string coreAdminServiceExeDirectory = _runtimeEnvironment.Directories.CoreAdminServiceExeDirectory;

                PoolAssemblyInfoCollection assembliesNeeded = null;

                // Takes the AdminPool when it is newer than the running files, otherwise the
                // UpdatePool. Both are asked with yOnlyNeeded false, so architectures understood
                // by the OS are included, not just the running one.
                if (VersionsOfFilesInAdminPoolRelativeToCoreAdminRunningFiles() > 0)
                {
                    assembliesNeeded = GetAssemblysForCoreAdminFromAdminPool(false);
                }
                else
                {
                    assembliesNeeded = GetAssemblysForCoreAdmin(false);
                }

                // bestimmen die für den CoreAdmin notwendigen Assemblies
                // und relevanten Files im UpdatePool
                if (assembliesNeeded.Count > 0)
                {
                    // Ermitteln, ob ausgeliefert gehört
                    if (NeedsDelivery(assembliesNeeded, coreAdminServiceExeDirectory))
                    {
                        DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Es wurde ermittelt, daß die CoreAdmin-Assemblies ausgeliefert gehören.");

                        // Alte Directories wegräumen, falls diese noch nicht
                        // weggeräumt wurde
                        if (Directory.Exists(_runtimeEnvironment.Directories.CoreAdminBinNew))
                        {
                            // A BinNew left over from an earlier run is removed first, so the new
                            // directory holds only this delivery's files.
                            _runtimeEnvironment.Directories.DeleteDirectoryRecursive(_runtimeEnvironment.Directories.CoreAdminBinNew);
                        }

                        // prüfen den Zielpfad des BinNew-Directories
                        _runtimeEnvironment.Directories.CheckDirectory(_runtimeEnvironment.Directories.CoreAdminBinNew);

                        // Each assembly is copied by file name into BinNew with overwrite. Its
                        // additional files are copied right after it, and the same overwrite rule
                        // applies to them.
                        foreach (PoolAssemblyInfo assemblyInfo in assembliesNeeded)
                        {
                            string strSourceFileName = assemblyInfo.FullPath;
                            string strDestFileName = Path.Combine(_runtimeEnvironment.Directories.CoreAdminBinNew, Path.GetFileName(strSourceFileName));

                            CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Kopiere File {0} nach {1}...", strSourceFileName, strDestFileName);

                            File.Copy(strSourceFileName, strDestFileName, true);

                            // As used here, element 0 of each pair is the source path and element
                            // 1 is a label written into the log line.
                            foreach (string[] filePathAndPostfix in GetExistingAdditionalFilePathsAndPostfixes(assemblyInfo, _logChannelCoreAdminDelivery))
                            {
                                strSourceFileName = filePathAndPostfix[0];
                                strDestFileName = Path.Combine(_runtimeEnvironment.Directories.CoreAdminBinNew, Path.GetFileName(strSourceFileName));

                                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Kopiere " + filePathAndPostfix[1] + "-File {0} nach {1}...", strSourceFileName, strDestFileName);

                                File.Copy(strSourceFileName, strDestFileName, true);
                            }
                        }

                        // Second pass over the running directory: copies everything that is not an
                        // assembly-related or log/text file, such as configuration files, into
                        // BinNew.
                        DirectoryInfo coreAdminRunningFilesDirectoryInfo = new DirectoryInfo(_runtimeEnvironment.Directories.CoreAdminServiceExeDirectory);

                        foreach (FileInfo fileInfo in coreAdminRunningFilesDirectoryInfo.GetFiles())
                        {
                            string strExtension = fileInfo.Extension.ToUpper();
                            string sourceFilePathName = fileInfo.FullName;
                            string fileNameUpper = fileInfo.Name.ToUpper();

                            // These extensions and the LOCKING.FILE marker are excluded; the
                            // extension test is case-insensitive through ToUpper.
                            if (strExtension == ".DLL" ||
                                strExtension == ".EXE" ||
                                strExtension == ".PDB" ||
                                strExtension == ".XML" ||
                                strExtension == ".LOG" ||
                                strExtension == ".TXT" ||
                                fileNameUpper == "LOCKING.FILE")
                            {
                                // positiv ausgeschlossen, da diese Dateien
                                // gemäß AssemblyBase-Liste verknuepft bzw. verwaltet werden
                                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Datei {0} wird nicht kopiert.", sourceFilePathName);
                            }
                            else
                            {
                                string destFileName = Path.Combine(_runtimeEnvironment.Directories.CoreAdminBinNew, Path.GetFileName(sourceFilePathName));

                                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Kopiere File {0} nach {1}...", sourceFilePathName, destFileName);

                                // Copies without overwrite, so a name already placed in BinNew by
                                // the assembly pass makes File.Copy throw, and the whole delivery
                                // reports false.
                                File.Copy(sourceFilePathName, destFileName);
                            }
                        }

                        // Reached only after all copies succeeded.
                        b = true;
                    }
                    else
                    {
                        CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Es ist nicht notwendig, den CoreAdmin auszuliefern.");
                    }
                }
                else
                {
                    CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Es wurden keine notwendigen Assemblies für den CoreAdmin ermittelt.");
                }
            }
            catch (Exception exc)
            {
                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Kopieren der für den CoreAdmin notwendigen Dateien nach {0}:\r\n{1}",
                    this._runtimeEnvironment.Directories.CoreAdminBinNew, new ExceptionInfo(exc));

                // Any exception, including a failed copy, makes the result false; files already
                // copied stay in BinNew until the next run deletes the directory.
                b = false;
            }

            return b;
        }

        /// <summary>
        /// Shifts the bin.old generations up by one (bin.old8 to bin.old9 ... bin.old to bin.old1)
        /// so the name bin.old becomes free. Returns true only if bin.old no longer exists
        /// afterwards.
        /// </summary>
        private bool ManageBinOldVersioning()
        {
            bool b = false;

            try
            {
                string coreAdminDirectory = this._runtimeEnvironment.Directories.CoreAdminDirectory;

                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Manage nun bin.old-Verzeichnisse in {0}...", coreAdminDirectory);

                // Wir starten bei Index 8, da das Löschen von bin.old9 nicht funktionieren muss (wäre auch selten)
                for (int i = 8; i >= 0; i--)
                {
                    // Builds the source name: i = 0 gives plain "bin.old", i = 3 gives "bin.old3".
                    string dnOld = Path.Combine(coreAdminDirectory, "bin.old");

                    if (i > 0)
                    {
                        dnOld += i.ToString();
                    }

                    // The target is always one generation higher, e.g. i = 0 moves to "bin.old1"
                    // and i = 8 to "bin.old9".
                    string dnNew = Path.Combine(coreAdminDirectory, "bin.old" + (i + 1).ToString());

                    // Iterating downwards matters: bin.old8 is moved before bin.old7, and so on.
                    // Each target slot is therefore vacated before a younger generation moves into
                    // it, and only bin.old9 is ever deleted with real content.
                    if (Directory.Exists(dnOld))
                    {
                        // Directory.Move fails if the target exists, so an occupying directory is
                        // deleted recursively first.
                        if (Directory.Exists(dnNew))
                        {
                            CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Lösche {0} ...", dnNew);
                            this._runtimeEnvironment.Directories.DeleteDirectoryRecursive(dnNew);
                            CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "{0} gelöscht.", dnNew);
                        }

                        CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Benenne {0} in {1} um...", dnOld, dnNew);
                        Directory.Move(dnOld, dnNew);
                        CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "{0} in {1} umbenannt.", dnOld, dnNew);
                    }
                    else
                    {
                        CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Verzeichnis {0} existiert nicht, wird daher nicht behandelt.", dnOld);
                    }
                }

                // Success is measured by whether bin.old is gone, not by the moves themselves; a
                // missing bin.old from the start also counts as success.
                if (Directory.Exists(Path.Combine(coreAdminDirectory, "bin.old")))
                {
                    b = false;
                }
                else
                {
                    b = true;
                }
            }
            catch (Exception exc)
            {
                CALNETEC.Common.DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Versionsmanagement der bin.old-Directories:\r\n{0}", new ExceptionInfo(exc));
            }

            // An exception is logged and returns false.
            return b;
        }

        /// <summary>
        /// Returns true as soon as one assembly in the collection is missing from
        /// yExistingFilesDirectory, has a lower file version there, or its version cannot be read.
        /// An empty collection returns false.
        /// </summary>
        private bool NeedsDelivery(CALNETEC.Update.Pool.Data.PoolAssemblyInfoCollection yCollection, string yExistingFilesDirectory)
        {
            bool b = false;

            // Holds the AdminUpdatePool lock for the whole comparison; the pool files are not
            // touched while it is held.
            using (new LockFile(this._runtimeEnvironment.Directories.AdminUpdatePool))
            {
                foreach (PoolAssemblyInfo pai in yCollection)
                {
                    // An entry without a known file path ends the check at once with false, even
                    // if later entries would need delivery. Any earlier entry needing delivery
                    // would already have returned true.
                    if (pai.FullPath != string.Empty)
                    {
                        // Only the file name of the pool path is used, so the file is looked up
                        // directly in yExistingFilesDirectory.
                        string shortName = Path.GetFileName(pai.FullPath);
                        string existingFile = Path.Combine(yExistingFilesDirectory, shortName);

                        if (File.Exists(existingFile))
                        {
                            try
                            {
                                Version existingVersion = FileHelper.GetFileVersion(existingFile);

                                Version newVersion = pai.VersionVersion;

                                if (existingVersion.CompareTo(newVersion) < 0)
                                {
                                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Die Version der Assembly {0} im UpdatePool hat Version {1}, die vorhandene Datei {2} hat Version {3}. Die vorhandene ist älter, daher sollte ausgliefert werden.",
                                        pai.AssemblyShortName, pai.VersionString, existingFile, existingVersion.ToString(4));
                                    b = true;
                                    return b;
                                }
                                else
                                {
                                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Die Version der Assembly {0} im UpdatePool hat Version {1}, die vorhandene Datei {2} hat Version {3} (braucht nicht ausgeliefert werden).",
                                        pai.AssemblyShortName, pai.VersionString, existingFile, existingVersion.ToString(4));
                                }
                            }

                            catch (Exception exc)
                            {
                                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der Version der existierenden Datei {0}(d.h. es sollte ausgeliefert werden):\r\n{1}",
                                    existingFile, new ExceptionInfo(exc));

                                // A file whose version cannot be read is treated as outdated, so
                                // delivery is requested rather than skipped.
                                b = true;
                                return b;
                            }
                        }
                        else
                        {
                            DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Die Assembly {0} wird benötigt und existiert nicht in {1}(d.h. es sollte ausgeliefert werden).",
                                pai.AssemblyShortName, existingFile);

                            // A needed assembly that does not exist in the directory always
                            // requires delivery.
                            b = true;
                            return b;
                        }
                    }
                    else
                    {
                        DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Zur Assembly {0} ist kein File bekannt, daher kann diese Version nicht ausgeliefert werden.",
                            pai.AssemblyShortName);

                        b = false;
                        return b;
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Resolves the full assembly set the CoreAdmin needs from the given pool manager. The
        /// entry executable's name is taken, one executable name is built per understood
        /// architecture, and the manager is asked for their combined dependencies. Returns an empty
        /// collection when there is no entry assembly or the lookup fails.
        /// </summary>
        private PoolAssemblyInfoCollection GetAssembliesForCoreAdminFromPoolAssemblyInfoManager(PoolAssemblyInfoManager yAssemblyInfoManager, bool yOnlyNeeded)
        {
            PoolAssemblyInfoCollection collection = new PoolAssemblyInfoCollection();

            // Without a managed entry assembly there is no executable name to start from, so the
            // result stays empty.
            if (Assembly.GetEntryAssembly() != null)
            {
                // The architecture marker is stripped from the executable path before the
                // extension is dropped. This gives one neutral base name from which each
                // architecture's variant is rebuilt below.
                string entryAssemblyName = Path.GetFileNameWithoutExtension(ArchitectureHelper.StripArchitectureEXEFileKurzZeichenFromFilePath(Assembly.GetEntryAssembly().Location));

                List<string> needTopLevelAssembliesForServer = new List<string>();

                // By default all architectures the OS understands are collected.
                ProcessorArchitecture serverArchitecture = ArchitectureHelper.GetOSArchitecture();

                if (yOnlyNeeded)
                {
                    // With yOnlyNeeded, the running architecture is used instead, which narrows
                    // the set to what this process can actually load.
                    serverArchitecture = ArchitectureHelper.GetRunningArchitecture();
                }

                // One top-level executable name is added per architecture understood by the chosen
                // one.
                foreach (var arch in ArchitectureHelper.GetUnderstoodArchitectures(serverArchitecture))
                {
                    string neededTopLevelAssembly = ArchitectureHelper.GetSuitableExecutableAssemblyName(arch, entryAssemblyName);
                    needTopLevelAssembliesForServer.Add(neededTopLevelAssembly);
                }

                try
                {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Notwendige Top-Level-Assemblies für {0}: {1}", entryAssemblyName, CommaSeparated.GetList(needTopLevelAssembliesForServer));

                    // The pool manager expands the top-level names into all assemblies they need;
                    // the collection carries full paths and versions used by NeedsDelivery.
                    collection = yAssemblyInfoManager.GetNeededAssembliesForAssembly(needTopLevelAssembliesForServer.ToArray());

                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Notwendige Assemblies für {0}: {1}", entryAssemblyName, CommaSeparated.GetList(collection.AssemblyShortNames));
                }

                catch (Exception exc)
                {
                    DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der notwendigen Assemblies für den CoreAdmin:\r\n{0}", new ExceptionInfo(exc));

                    // On failure, an empty collection replaces any partial result, which callers
                    // treat as "nothing to deliver".
                    collection = new PoolAssemblyInfoCollection();
                }
            }

            return collection;
        }

        /// <summary>
        /// Same resolution against the UpdatePool manager proxy; any exception, such as a failing
        /// proxy, is logged and yields an empty collection.
        /// </summary>
        private PoolAssemblyInfoCollection GetAssemblysForCoreAdmin(bool yOnlyNeeded)
        {
            PoolAssemblyInfoCollection collection = new PoolAssemblyInfoCollection();

            try
            {
                collection = GetAssembliesForCoreAdminFromPoolAssemblyInfoManager(_poolAssemblyInfoManagerProvider.PxyUpdatePoolManager, yOnlyNeeded);
            }

            catch (Exception exc)
            {
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der notwendigen Assemblies für den CoreAdmin aus dem UpdatePool:\r\n{0}", new ExceptionInfo(exc));

                collection = new PoolAssemblyInfoCollection();
            }

            return collection;
        }

        /// <summary>
        /// Same resolution against the AdminPool manager proxy; errors are logged and yield an
        /// empty collection, which makes CoreAdminNeedsDelivery fall back to the UpdatePool.
        /// </summary>
        private PoolAssemblyInfoCollection GetAssemblysForCoreAdminFromAdminPool(bool yOnlyNeeded)
        {
            PoolAssemblyInfoCollection collection = new PoolAssemblyInfoCollection();

            try
            {
                collection = GetAssembliesForCoreAdminFromPoolAssemblyInfoManager(this.PxyAdminPoolManager, yOnlyNeeded);
            }

            catch (Exception exc)
            {
                DebugLog.WriteLine(_logChannelCoreAdminDelivery, "Fehler beim Ermitteln der notwendigen Assemblies für den CoreAdmin aus dem AdminPool:\r\n{0}", new ExceptionInfo(exc));

                collection = new PoolAssemblyInfoCollection();
            }

            return collection;
        }

        #endregion //FileDeliverySynchronization

        #region IWatchDogInstallerProvider Members

        /// <summary>
        /// Explicit interface member; it only forwards to DoInstallAndStartWatchDogNow.
        /// </summary>
        void IWatchDogInstallerProvider.DoInstallAndStartWatchDog()
        {
            DoInstallAndStartWatchDogNow();
        }

        #endregion

        #region EAI

        #region ICorePlugInManager Members

        /// <summary>
        /// Uses the core name from the credentials and passes true as the third argument of
        /// GetRegisteredPlugIns.
        /// </summary>
        PlugInDefinitionAttribute[] ICorePlugInManager.GetRegisteredServerPlugIns(CoreCredentials yCredentials, string yRequestedType)
        {
            return this.GetRegisteredPlugIns(yCredentials.CoreName, yRequestedType, true);
        }

        #endregion

        /// <summary>
        /// Served by the AdminPool manager proxy through its own IGCCProvider implementation.
        /// </summary>
        GCCollector IGCCProvider.GCCollector
        {
            get { return ((IGCCProvider)this.PxyAdminPoolManager).GCCollector; }
        }

        /// <summary>
        /// Handler for unhandled exceptions in the AppDomain of the pool assembly manager; it only
        /// logs and never rethrows.
        /// </summary>
        public void _appDomainAdminPoolManager_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Behandeln eines Fehlers in der AppDomain des PoolAssemblyInfoManagers des CoreInstallationManagers:\r\n{0}",
                    new ExceptionInfo(e.ExceptionObject as Exception));
            }
            catch (Exception exc)
            {
                // Second attempt in case building or writing the first log entry throws; the
                // exception from that attempt is logged instead.
                DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Behandeln eines Fehlers in der AppDomain des PoolAssemblyInfoManagers des CoreInstallationManagers:\r\n{0}",
                    new ExceptionInfo(exc));
            }
        }

        /// <summary>
        /// Remoting lease sponsor callback: while _alive is set, each call renews the lease by five
        /// minutes. Once it is cleared, TimeSpan.Zero is returned, the lease is not renewed and may
        /// expire.
        /// </summary>
        TimeSpan ISponsor.Renewal(ILease lease)
        {
            if (_alive)
            {
                return TimeSpan.FromMinutes(5);
            }
            return TimeSpan.Zero;
        }
        #endregion

        /// <summary>
        /// Zips the log files of the core's running directory into yStream. Returns false when the
        /// core configuration is not found or any exception occurs; exceptions go straight into
        /// yListener.
        /// </summary>
        public bool WriteCompressedCoreLogFiles(string yCoreName, Stream yStream, ExceptionListener yListener)
        {
            try
            {
                // The 30-second TimeSpan is handed to GetCoreConfig; a null result skips straight
                // to returning false.
                CoreDynamicConfiguration coreConfig = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(30));

                if (coreConfig != null)
                {
                    string dn = string.Empty;
                    string coreRunningDirectory = GetCoreRunningDirectory(coreConfig, out dn);

                    // The zip result is passed through unchanged.
                    return FilePackage.WriteCompressedLogFilePackageToZIP(coreRunningDirectory, yStream, yListener);
                }
            }

            catch (Exception exc)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(exc));
            }

            return false;
        }

        /// <summary>
        /// Lists name, size and last write time of each *.log file in the core's running directory.
        /// Errors are gathered in a local listener and forwarded to yListener in the finally block,
        /// so the caller gets an array of whatever was read, possibly empty.
        /// </summary>
        public AdminLogFileInfo[] ListCoreLogFiles(string yCoreName, ExceptionListener yListener)
        {
            List<AdminLogFileInfo> result = new List<AdminLogFileInfo>();

            ExceptionListener exceptionListener = new ExceptionListener("ListCoreLogFiles");

            try
            {
                CoreDynamicConfiguration coreConfig = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(30));

                if (coreConfig != null)
                {
                    string dn = string.Empty;
                    string coreRunningDirectory = GetCoreRunningDirectory(coreConfig, out dn);

                    DirectoryInfo di = new DirectoryInfo(coreRunningDirectory);

                    // Only the top level of the running directory is searched.
                    FileInfo[] fis = di.GetFiles("*.log");

                    foreach (FileInfo fi in fis)
                    {
                        AdminLogFileInfo li = new AdminLogFileInfo();
                        li.Filename = fi.Name;
                        li.SizeBytes = fi.Length;
                        li.LastChanged = fi.LastWriteTime;
                        result.Add(li);
                    }
                }
            }

            catch (Exception exc)
            {
                exceptionListener.AddExceptionInfo(new ExceptionInfo(exc));
            }

            finally
            {
                // Runs whether or not an exception occurred; it writes to yListener only when
                // something was collected.
                exceptionListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Returns the content of one named *.log file from the core's running directory, or null
        /// if the core or file is not found or reading fails. Errors reach yListener as in
        /// ListCoreLogFiles.
        /// </summary>
        public TransferStreamHolder DownloadLogFile(string yCoreName, string yFileName, ExceptionListener yListener)
        {
            ExceptionListener exceptionListener = new ExceptionListener("DownloadLogFile");

            try
            {
                CoreDynamicConfiguration coreConfig = GetCoreConfig(yCoreName, TimeSpan.FromSeconds(30));

                if (coreConfig != null)
                {
                    string dn = string.Empty;
                    string coreRunningDirectory = GetCoreRunningDirectory(coreConfig, out dn);

                    DirectoryInfo di = new DirectoryInfo(coreRunningDirectory);
                    // The name must match exactly (ordinal, case-sensitive) one of the directory's
                    // *.log files. This confines the download to log files in that directory;
                    // other names find nothing and return null.
                    FileInfo logFile = di.GetFiles("*.log").FirstOrDefault(f => f.Name == yFileName);

                    if (logFile != null)
                    {
                        using (Stream fs = logFile.OpenRead())
                        {
                            TransferStreamHolder result = new TransferStreamHolder();
                            // The file content is read into the holder's stream before the using
                            // block closes the file, so the returned holder does not depend on the
                            // closed FileStream.
                            result.TransferStream.ReadFrom(fs);
                            return result;
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                exceptionListener.AddExceptionInfo(new ExceptionInfo(exc));
            }

            finally
            {
                exceptionListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            return null;
        }

        /// <summary>
        /// Deletes each *.pdb file in yDirectory, retrying each for up to about a minute; a file
        /// still locked after that is left in place and only the per-attempt messages are logged.
        /// </summary>
        private void DeletePDBFiles(string yDirectory)
        {
            ExceptionListener listener = new ExceptionListener("DeletePDBFiles");

            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(yDirectory);

                // Only the top level of yDirectory is searched.
                foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.pdb"))
                {
                    bool deleted = false;

                    // At most 60 attempts with a one-second pause after each failure, i.e. roughly
                    // 60 seconds per stubborn file before moving on.
                    for (int i = 0; !deleted && (i < 60); i++)
                    {
                        try
                        {
                            fileInfo.Delete();
                            deleted = true;
                        }

                        catch (Exception ex)
                        {
                            DebugLog.WriteLine(_logChannelCoreInstallation, "Fehler beim Löschen von File {0}: {1}", fileInfo.Name, ex.Message);
                            Thread.Sleep(1000);
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                listener.AddExceptionInfo(new ExceptionInfo(exc));
            }

            // Exceptions from the directory access itself are logged here after the loop.
            listener.DebugLogIfCatchedExceptions();
        }

        /// <summary>
        /// Picks a random index between 0 and yMaxIndex. The two percentages bound the random
        /// value, and the result is that fraction of yMaxIndex, rounded. Example: 20 and 60 percent
        /// give bounds 2000 and 6000; a drawn 3000 with yMaxIndex 7 gives 0.3 * 7 = 2.1, rounded to
        /// 2.
        /// </summary>
        public int GetLoadBalancingIndex(int yMaxIndex, double yMinLBLPercentage, double yMaxLBLPercentage)
        {
            // Scale of 10000 turns a percentage into hundredths of a percent, e.g. 12.5 percent
            // becomes 1250.
            int full = 10000;

            int randMin = Convert.ToInt32((Convert.ToDouble(yMinLBLPercentage) / 100) * full);
            int randMax = Convert.ToInt32((Convert.ToDouble(yMaxLBLPercentage) / 100) * full);
            // The draw uses randMin and randMax as bounds; both must satisfy _rand.Next's
            // requirement that the minimum not exceed the maximum.
            int randomValue = _rand.Next(randMin, randMax);

            DebugLog.WriteLine(_logChannelCheckMandantAvailability, "LoadBalancing-Offset: {0} ({1}-{2})", randomValue, randMin, randMax);

            // Scales the drawn fraction onto 0..yMaxIndex and rounds to zero decimals before
            // converting to int.
            int result = Convert.ToInt32(DataHelpers.Round((1d * randomValue / full) * yMaxIndex, 0));

            // Clamps the index into 0..yMaxIndex, so percentages below 0 or above 100 cannot
            // produce an index outside the range.
            if (result < 0)
            {
                result = 0;
            }

            if (result > yMaxIndex)
            {
                result = yMaxIndex;
            }

            DebugLog.WriteLine(_logChannelCheckMandantAvailability, "LoadBalancing-Index: {0}", result);

            return result;
        }
    }
}
