/*
 * Finds an assembly for a requested display name by trying several sources: assemblies already
 * loaded in the AppDomain, a static name cache, direct Assembly.Load calls and a raw image fetched
 * from an IAssemblyImageProvider. AssemblyResolveMode flags decide whether the direct loads come
 * before or after the image provider. All loading paths run under one shared lock and raise the
 * static _noResolveCounter. While it is raised, any call to TryLoadAssemblyDirect or
 * ResolveAssemblyWithAIP, from any thread, returns null at once instead of nesting another load. A
 * separate per-thread depth set by PushDisableResolve and PopEnableResolve switches
 * ResolveAssemblyWithAIP off for a scope. The class also attaches logging for unhandled exceptions
 * and process exit to the current AppDomain.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common
{
    /// <summary>
    /// hilft beim erkennen ngültiger Assemly-Zusammensetzungen/versions
    /// die bei "type not found" zu erwarten sind
    /// </summary>
    public static class AssemblyResolveHelper
    {
        /// <summary>
        /// Maps the hash code of EngineThread.CurrentThread to that thread's disable depth; a
        /// thread without an entry counts as depth 0. Every access locks SyncRoot because all
        /// threads share the table.
        /// </summary>
        private static Hashtable _htDisableResolveCount = new Hashtable();

        /// <summary>
        /// gibt die aktuelle Freigabe des Resolvens für diesen Thread an
        /// </summary>
        public static bool ResolveEnabled
        {
            get
            {
                lock (_htDisableResolveCount.SyncRoot)
                {
                    // Resolving is enabled when the thread has no entry or its depth is 0 or
                    // lower.
                    int iThreadId = EngineThread.CurrentThread.GetHashCode();
                    if (_htDisableResolveCount.ContainsKey(iThreadId))
                    {
                        return (int)_htDisableResolveCount[iThreadId] <= 0;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// deaktiviert die Auflösung des Thrads
        /// und schiebt den alten Wert auf den aktuellen Thread-Stack
        /// </summary>
        public static void PushDisableResolve()
        {
            lock (_htDisableResolveCount.SyncRoot)
            {
                // Calls nest: Push, Push, Pop leaves depth 1, which is still disabled, and only
                // the matching second Pop enables resolving again. Each Push therefore needs
                // exactly one Pop.
                int iThreadId = EngineThread.CurrentThread.GetHashCode();
                int iOldCounter = 0;
                if (_htDisableResolveCount.ContainsKey(iThreadId))
                {
                    iOldCounter = (int)_htDisableResolveCount[iThreadId];
                }
                iOldCounter++;
                _htDisableResolveCount[iThreadId] = iOldCounter;
            }
        }

        /// <summary>
        /// aktiviert die Auflösung des Threds
        /// geht auf den letzten Wert auf dem Stack zurück
        /// </summary>
        public static void PopEnableResolve()
        {
            lock (_htDisableResolveCount.SyncRoot)
            {
                int iThreadId = EngineThread.CurrentThread.GetHashCode();
                int iOldCounter = 0;
                if (_htDisableResolveCount.ContainsKey(iThreadId))
                {
                    iOldCounter = (int)_htDisableResolveCount[iThreadId];
                }
                // The depth never goes below 0, so an extra Pop changes nothing. When the depth
                // reaches 0 the entry is removed, leaving only disabled threads in the table.
                if (iOldCounter > 0) iOldCounter--;
                if (iOldCounter == 0)
                {
                    if (_htDisableResolveCount.ContainsKey(iThreadId)) _htDisableResolveCount.Remove(iThreadId);
                }
                else
                {
                    _htDisableResolveCount[iThreadId] = iOldCounter;
                }
            }
        }

        /// <summary>
        /// holt die Assembly aus dem Cache, wenn bereits vorhanden
        /// </summary>
        /// <param name="yAssemblyName"></param>
        /// <returns></returns>
        public static Assembly GetAssemblyFromCache(string yAssemblyName)
        {
            // Keys are uppercase, so the lookup ignores case but must otherwise match a stored
            // full name exactly, spacing included, or a stored short name. It returns null when
            // nothing is cached under that key.
            return _htAlreadyLoadedAssemblies[yAssemblyName.ToUpper()] as Assembly;
        }

        /// <summary>
        /// sucht die Assembly unter den bereits in der aktuellen AppDomain geladenen Assemblies
        /// </summary>
        /// <param name="yAssemblyName"></param>
        /// <returns></returns>
        public static Assembly GetAlreadyLoadedAssembly(string yAssemblyName)
        {
            Assembly fResult = null;

            // The requested string is compared with each loaded assembly's full name, ignoring
            // case. Culture and version are compared only when the request named them, and the
            // first assembly that passes every check is returned.
            AssemblyNameParseInfo nameInfo = new AssemblyNameParseInfo(yAssemblyName);
            bool bUseCultureInfo = nameInfo.CultureInfo != "";
            bool bUseVersion = nameInfo.HasVersion;
            foreach (Assembly yTestAssembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                AssemblyName currentName = yTestAssembly.GetName();
                // zuerst prüfen ob der Assemblyname der Gleiche ist aber nicht prüfen ob es die Gleiche ist (Equals)
                if (currentName.FullName.ToUpper() == nameInfo.FullName.ToUpper())
                {
                    bool bFoundAssemblyWithCulture = true;
                    if (bUseCultureInfo)
                    {
                        bFoundAssemblyWithCulture = currentName.CultureInfo.Name.ToUpper() == nameInfo.CultureInfo.ToUpper();
                    }
                    bool bFoundAssemblyWithVersion = true;
                    if (bUseVersion)
                    {
                        bFoundAssemblyWithVersion = currentName.Version == nameInfo.Version;
                    }
                    if (bFoundAssemblyWithCulture && bFoundAssemblyWithVersion)
                    {
                        fResult = yTestAssembly;
                        break;
                    }
                }
            }
            return fResult;
        }

        /// <summary>
        /// Legt die Asssembly bez. ihrem Namen und Shortname im Cache ab
        /// falls diese noch nicht vorhanden ist
        /// </summary>
        /// <param name="yAssembly"></param>
        private static void SetAssemblyToCache(Assembly yAssembly)
        {
            if (yAssembly != null)
            {
                AssemblyName assemblyName = yAssembly.GetName();
                // Stored under both names, so an assembly named Core.Types is found by its
                // uppercase FullName and by CORE.TYPES. A later assembly with the same short name
                // replaces the short-name entry.
                _htAlreadyLoadedAssemblies[assemblyName.FullName.ToUpper()] = yAssembly;
                _htAlreadyLoadedAssemblies[assemblyName.Name.ToUpper()] = yAssembly;
            }
        }

        /// <summary>
        /// aktuell aufgelöste Assembly
        /// </summary>
        private static string _currentResolvingAssembly = "";

        /// <summary>
        /// Cache, hält die gefundenen assemblies
        /// key: Name in Uppercase (assemblyName oder short-assemblyName)
        /// value: gefundene assembly
        /// </summary>
        private static Hashtable _htAlreadyLoadedAssemblies = new Hashtable();

        /// <summary>
        /// ein Sperrobjekt, das verhindert das mehrere
        /// Loads der CurrentDomain gleichzeitig laufen
        /// </summary>
        private static object _lockObjectResolve = new object();

        /// <summary>
        /// für Verschachtelungen das Scope angeben,
        /// wenn 0, dann Resolve einschalten 
        /// </summary>
        private static int _noResolveCounter = 0;

        /// <summary>
        /// versucht eine Assembly zu laden
        /// </summary>
        /// <param name="yAssemblyName"></param>
        /// <param name="yTakeFullName"></param>
        /// <returns></returns>
        public static Assembly TryLoadAssemblyDirect(string yAssemblyName, bool yTakeFullName)
        {
            // Read outside the lock, so while any load is in progress the call returns null
            // instead of waiting.
            if (_noResolveCounter > 0) return null;
            Assembly fResult = null;
            lock (_lockObjectResolve)
            {
                // Raised before Assembly.Load so that any resolve or direct-load call reached
                // during this load returns null. The finally block keeps the counter balanced when
                // Load throws.
                _noResolveCounter++;
                try
                {
                    // Full-name mode loads the given string and caches the result. Short-name mode
                    // loads by the short name alone, dropping version, culture and token, and does
                    // not cache.
                    if (yTakeFullName)
                    {
                        fResult = System.Reflection.Assembly.Load(yAssemblyName);
                        if (fResult != null)
                        {
                            SetAssemblyToCache(fResult);
                        }
                    }
                    else
                    {
                        AssemblyNameParseInfo nameInfo = new AssemblyNameParseInfo(yAssemblyName);
                        fResult = System.Reflection.Assembly.Load(nameInfo.ShortName);
                    }
                }
                catch (Exception e)
                {
                    // Load failures are only logged; the method then returns null.
                    DebugLogE.WriteLine(_logChannel, "Die Assembly {0} konnte aus folgendem Grund nicht geladen werden: {1}", yAssemblyName, e.Message);
                }
                finally
                {
                    _noResolveCounter--;
                }
            }
            return fResult;
        }

        private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("AssemblyResolve");
        private static DebugLog.LogChannel _logChannelUnhandledException = DebugLog.LogChannel.GetLogChannel("UnhandledException");

        /// <summary>
        /// versucht eine Assembly aufzulösen und holt ggf. das Image der Assembly über den Image-Provider
        /// </summary>
        /// <param name="yAssemblyName"></param>
        /// <param name="yResolveMode"></param>
        /// <param name="yAssemblyImageProvider"></param>
        /// <returns></returns>
        public static Assembly ResolveAssemblyWithAIP(string yAssemblyName
            , AssemblyResolveMode yResolveMode
            , IAssemblyImageProvider yAssemblyImageProvider)
        {
            // signalisiert den aktuellen Status in welcher Assembly wir uns bewegen (zum Loggen)
            string tempResolvingAssembly = "";
            // wegen z.B. "Core.Types, Version=xxx.yyy.zzz"
            try
            {
                // Parsed only to record the short name for logging. A name that fails to parse
                // leaves an empty string here, and the second parse inside the main try below
                // reports the error.
                AssemblyNameParseInfo nameInfo = new AssemblyNameParseInfo(yAssemblyName);
                tempResolvingAssembly = nameInfo.ShortName;
            }
            catch { }
            // Set before the enabled checks, so it names the latest requested assembly even when
            // that request returns null.
            _currentResolvingAssembly = tempResolvingAssembly;

            // Returns null when any load is running or resolving is disabled for the calling
            // thread.
            if (_noResolveCounter > 0 || !ResolveEnabled) return null;
            lock (_lockObjectResolve)
            {
                Assembly fResult = null;
                // The current AppDomain's friendly name is passed to every image-provider request.
                string resolvingDomainName = AppDomain.CurrentDomain.FriendlyName;
                try
                {
                    AssemblyNameParseInfo nameInfo = new AssemblyNameParseInfo(yAssemblyName);
                    bool bProcessInApp = false;
                    // Short names ending in .resources (case-sensitive) skip every step, and the
                    // method returns null for them.
                    if (nameInfo.ShortName.EndsWith(".resources")) bProcessInApp = true;

                    if (!bProcessInApp)
                    {
                        // Lookup order: loaded assemblies by the requested name, then by short
                        // name, then the cache by either name.
                        fResult = GetAlreadyLoadedAssembly(yAssemblyName);
                        if (fResult == null)
                        {
                            fResult = GetAlreadyLoadedAssembly(nameInfo.ShortName);
                        }

                        if (fResult == null) fResult = GetAssemblyFromCache(yAssemblyName);
                        if (fResult == null)
                        {
                            fResult = GetAssemblyFromCache(nameInfo.ShortName);
                        }

                        // Laden aus Dateien ist mal preferiert

                        if (fResult == null && (yResolveMode & AssemblyResolveMode.DontPreferLoadFullNameDirect) != AssemblyResolveMode.DontPreferLoadFullNameDirect)
                        {
                            // Without DontPreferLoadFullNameDirect, the direct full-name load runs
                            // here, before the image provider; with the flag set it runs only
                            // after the provider found nothing. The partial-name load follows the
                            // same rule with its own flag. For example, with only
                            // DontPreferLoadFullNameDirect set the order is partial load, provider
                            // image, then full-name load.
                            fResult = TryLoadAssemblyDirect(yAssemblyName, true);
                        }

                        if (fResult == null && (yResolveMode & AssemblyResolveMode.DontPreferLoadPartialNameDirect) != AssemblyResolveMode.DontPreferLoadPartialNameDirect)
                        {
                            fResult = TryLoadAssemblyDirect(yAssemblyName, false);
                        }

                        if (fResult == null)
                        {
                            // A cached assembly found here is kept only if its version is not
                            // older than the version the image provider reports for the request.
                            fResult = GetAssemblyFromCache(yAssemblyName);
                            if (fResult == null)
                            {
                                fResult = GetAssemblyFromCache(nameInfo.ShortName);
                            }
                            if (fResult != null)
                            {
                                // Version prüfen
                                _noResolveCounter++;
                                try
                                {
                                    try
                                    {
                                        System.Version assemblyVersion = yAssemblyImageProvider.GetVersion(resolvingDomainName, yAssemblyName, true);

                                        System.Version dllVersion = new System.Version(0, 0, 0, 0);
                                        AssemblyName name = fResult.GetName();
                                        if (name != null)
                                        {
                                            dllVersion = name.Version;
                                        }

                                        if (assemblyVersion.CompareTo(dllVersion) > 0)
                                        {
                                            fResult = null; // Assemblies mit falscher Version lassen wir nicht zu!!
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // Any exception during the version check, including one
                                        // from the provider, is logged and leaves the cached
                                        // assembly in place.
                                        DebugLogE.WriteLine(_logChannel, "Fehler beim Prüfen der Version von Assembly {0}:\r\n{1}",
                                            yAssemblyName, new ExceptionInfo(e));
                                    }
                                }
                                finally
                                {
                                    _noResolveCounter--;
                                }
                            }
                        }

                        // wir müssen die Assemblies ggf. extra über den Image-Provider holen
                        if (fResult == null && yAssemblyImageProvider != null)
                        {
                            // Raised around the provider calls and the image load so that nested
                            // resolves return null meanwhile. LoadAssemblyFromByteArray raises it
                            // again, and the lock is re-entrant for this thread.
                            _noResolveCounter++;
                            try
                            {
                                byte[] assemblyImage = yAssemblyImageProvider.GetImage(resolvingDomainName, yAssemblyName, true);

                                // When the first request returns null, a second request is made
                                // with the last argument false. A null or empty image after both
                                // attempts counts as not found.
                                if (assemblyImage == null)
                                {
                                    //with Version...
                                    assemblyImage = yAssemblyImageProvider.GetImage(resolvingDomainName, yAssemblyName, false);
                                }

                                if (assemblyImage != null && assemblyImage.Length > 0)
                                {
                                    try
                                    {
                                        // Errors loading the image are logged here and leave
                                        // fResult null, so the deferred direct loads below still
                                        // run.
                                        fResult = LoadAssemblyFromByteArray(assemblyImage);
                                    }
                                    catch (Exception e)
                                    {
                                        DebugLogE.WriteLine(_logChannel, "Das Image der Assembly {0} konnte nicht geladen werden:\r\n{1}",
                                            yAssemblyName, new ExceptionInfo(e));
                                    }
                                }
                            }
                            finally
                            {
                                _noResolveCounter--;
                            }
                        }

                        // These are the direct loads that the flags moved behind the image
                        // provider.
                        if (fResult == null && (yResolveMode & AssemblyResolveMode.DontPreferLoadFullNameDirect) == AssemblyResolveMode.DontPreferLoadFullNameDirect)
                        {
                            fResult = TryLoadAssemblyDirect(yAssemblyName, true);
                        }

                        if (fResult == null && (yResolveMode & AssemblyResolveMode.DontPreferLoadPartialNameDirect) == AssemblyResolveMode.DontPreferLoadPartialNameDirect)
                        {
                            fResult = TryLoadAssemblyDirect(yAssemblyName, false);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any other failure, such as a name that cannot be parsed, is logged, and the
                    // method returns whatever fResult held at that point.
                    DebugLogE.WriteLine(_logChannel, "Fehler beim Auflösen der Assembly {0}:\r\n{1}", yAssemblyName, new ExceptionInfo(e));
                }
                // Flush runs on every path that got past the enabled checks, including after
                // errors.
                DebugLog.Flush();
                return fResult;
            }
        }

        /// <summary>
        /// Exceptions from Assembly.Load are not caught here and reach the caller. A successfully
        /// loaded image is cached under its full and short name and then logged.
        /// </summary>
        public static Assembly LoadAssemblyFromByteArray(byte[] yAssemblyImage)
        {
            Assembly fResult = null;
            lock (_lockObjectResolve)
            {
                _noResolveCounter++;
                try
                {
                    fResult = Assembly.Load(yAssemblyImage);
                    SetAssemblyToCache(fResult);
                    DebugLogP.WriteLine(_logChannel, "Das Image der Assembly {0} wurde geladen und im Resolve-Cache eingetragen.", fResult.GetName().FullName);
                }
                finally
                {
                    _noResolveCounter--;
                }
            }
            return fResult;
        }

        public static string CurrentResolvingAssembly
        {
            get { return _currentResolvingAssembly; }
        }

        private static bool _unhandledExceptionLinked = false;
        /// <summary>
        /// Checking the flag under the lock makes repeated calls attach the two handlers only once
        /// per AppDomain.
        /// </summary>
        public static void LinkHandleUnhandledExceptions()
        {
            lock (_lockObjectResolve)
            {
                if (!_unhandledExceptionLinked)
                {
                    AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                    AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
                    _unhandledExceptionLinked = true;
                }
            }
        }

        /// <summary>
        /// Errors while logging go to Trace, and the outer catch also covers DebugLog.Flush, so
        /// logging failures are written to Trace rather than escaping the handler.
        /// </summary>
        private static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    DebugLogW.WriteLine(_logChannelUnhandledException, "!!! PROCESS EXIT !!!");
                }
                catch (Exception ee2)
                {
                    Trace.WriteLine(String.Format("!!! FEHLER IN AUSGABE PROCESS EXIT !!!\r\n{0}", new ExceptionInfo(ee2)));
                }
                DebugLog.Flush();
            }
            catch (Exception ee)
            {
                Trace.WriteLine(String.Format("!!! FEHLER IN AUSGABE PROCESS EXIT !!!\r\n{0}", ee.ToString()));
            }
        }

        /// <summary>
        /// ExceptionObject need not be an Exception; other objects are logged as an unknown event
        /// with only IsTerminating. If logging fails, the inner catch logs the new error once more,
        /// and the outer catch writes to Trace if that or Flush fails.
        /// </summary>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                try
                {
                    Exception exception = e.ExceptionObject as Exception;
                    if (exception != null)
                    {
                        DebugLogE.WriteLine(_logChannelUnhandledException, "UNHANDLED EXCEPTION, IsTerminating={0}:\r\n{1}"
                            , e.IsTerminating
                            , new ExceptionInfo(exception));
                    }
                    else
                    {
                        DebugLogE.WriteLine(_logChannelUnhandledException, "UNHANDLED EXCEPTION, IsTerminating={0}, unbekanntes Vorkommnis!!!"
                            , e.IsTerminating);
                    }
                }
                catch (Exception ee2)
                {
                    // während Exception wird ggf. der DebugLogFehler verursacht 
                    DebugLogE.WriteLine(_logChannelUnhandledException, "Fehler in Behandlung UNHANDLED EXCEPTION:\r\n{0}", ee2.ToString());
                }
                DebugLog.Flush();
            }
            catch (Exception ee)
            {
                Trace.WriteLine(String.Format("Fehler in Behandlung UNHANDLED EXCEPTION:\r\n{0}", ee.ToString()));
            }
        }
    }
}
