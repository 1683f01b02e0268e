/*
 * Finds and starts a COM IFilter for a file. The extension and file size pick a cache key, and the
 * registry or a ResolvePersistantHandlerClassID handler supplies a class ID and its InprocServer32
 * DLL. The class is created from that DLL's class factory, the file is loaded through
 * IPersistStream or IPersistFile, and IFilter.Init runs. PDFs first try a fixed list of preferred
 * class IDs, and listed Office extensions may fall back to system32 OffFilt.dll. Registry results
 * are cached per key until ResetCache, and filter calls go through FilterLoaderWorker, which the
 * shared Worker property creates on demand.
 */
#region #using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using IPersistFile = System.Runtime.InteropServices.ComTypes.IPersistFile;
using System.Security.Permissions;
using System.Security;
using System.Threading;

using Microsoft.Win32;

using CALNETEC.Common.Threading;

using CALNETEC.Common.API;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
#endregion

namespace CALNETEC.Common.IFilters
{
    public static class InternalFilterLoader
    {
        /// <summary>
        /// Timeouts in milliseconds handed to the worker's Invoke and InvokeAndReturn; the
        /// load-and-init value is also the one used for the GetChunk and GetText calls.
        /// </summary>
        public const int TIMEOUT_LOAD_AND_INIT_MS = 60000;//aufpassen, das Timeout beim GetChunk für einige DLLs/Handler bei 60 Sekunden lag
        public const int TIMEOUT_RELEASE_MS = 50000;
        public const int TIMEOUT_READ_MS = 60000;//aufpassen, das Timeout beim GetChunk für einige DLLs/Handler bei 60 Sekunden lag

        /// <summary>
        /// Class IDs checked for PDF files in the order GetPREFERRED_CLSIDs lists them;
        /// SpecialPreferencedPDFIFilterIsInstalled maps each one to its display name.
        /// </summary>
        static System.Guid CLSID_FoxItIFilter = new System.Guid("{987F8D1A-26E6-4554-B007-6B20E2680632}");
        static System.Guid CLSID_WindowsDataPdf = new System.Guid("{6C337B26-3E38-4F98-813B-FBA18BAB64F5}");

        public static DebugLog.LogChannel _logChannelIFilter = DebugLog.LogChannel.GetLogChannel("IFilter");

        /// <summary>
        /// Limits in bytes: 5 * 1024 * 1024 = 5,242,880 marks a BIG file and 1 * 1024 * 1024 =
        /// 1,048,576 suppresses FoxIt. IsBIGFile tests with strictly greater, so a file of exactly
        /// 5,242,880 bytes is not BIG.
        /// </summary>
        public static long THRESHOLD_BIG_FILES_SIZE_BYTES = 5 * 1024 * 1024;//5 Megabytes Größe ab der ein größeres File BIG ist
        public static long THRESHOLD_SUPPRESS_FOXIT_FILES_SIZE_BYTES = 1 * 1024 * 1024;//1 Megabyte ab der man den FoxIt zugunsten des Windows Data PDF IFilters unterdrückt.

        /// <summary>
        /// When false, the FoxIt class is left out of the PDF preference list for every file size.
        /// </summary>
        public static bool USE_CLSID_FOXIT_IFILTER_AS_PREFERRED = true;//7.x default ist jetzt nur noch FoxIt IFilter
        /// <summary>
        /// Read on every access, and a null getter counts as false, so IPersistStream is then tried
        /// only after IPersistFile fails.
        /// </summary>
        public static Func<bool> USE_IFILESTREAM_IMPLEMENTATION_AS_PREFERRED_GETTER = null;//7.x default IPersistFile und dann IPersistStream (bzw. Umschaltung eventweise)
        internal static bool USE_IPERSISTSTREAM_IMPLEMENTATION_AS_PREFERRED
        {
            get
            {
                return USE_IFILESTREAM_IMPLEMENTATION_AS_PREFERRED_GETTER != null && USE_IFILESTREAM_IMPLEMENTATION_AS_PREFERRED_GETTER();
            }
        }//default IPersistFile und dann IPersistStream

        /// <summary>
        /// Lowercase with a leading dot, matched against the lowercased extension for the
        /// OffFilt.dll fallback.
        /// </summary>
        static string[] _officeExtensions = new string[] { ".doc", ".docx", ".xls", ".xlsx", ".msg" };
        /// <summary>
        /// A null getter turns the system32 Office fallback off; the getter runs on every property
        /// read.
        /// </summary>
        public static Func<bool> USE_SYSTEM32_OFFICE_FILTER_DLL_GETTER = null;
        public static bool USE_SYSTEM32_OFFICE_FILTER_DLL_AS_FALLBACK//7.x default ist jetzt auch Microsoft Office Filter Oft.dll in system32 prüfen
        {
            get
            {
                return USE_SYSTEM32_OFFICE_FILTER_DLL_GETTER != null && USE_SYSTEM32_OFFICE_FILTER_DLL_GETTER();
            }
        }
        /// <summary>
        /// The order of the list decides which filter wins, because the first CLSID with an
        /// InprocServer32 entry is taken. FoxIt is therefore tried before the Windows Data PDF
        /// filter unless it is suppressed or not preferred.
        /// </summary>
        private static System.Guid[] GetPREFERRED_CLSIDs(bool ySuppressFoxitIFilter)
        {
            List<Guid> g = new List<Guid>();

            // Example: with ySuppressFoxitIFilter true the array holds only the Windows Data PDF
            // ID; with false and FoxIt preferred it holds FoxIt, then Windows Data PDF.
            if (!ySuppressFoxitIFilter && USE_CLSID_FOXIT_IFILTER_AS_PREFERRED)
                g.Add(CLSID_FoxItIFilter);
            g.Add(CLSID_WindowsDataPdf);
            return g.ToArray();
        }

        /// <summary>
        /// Returns the shared worker and creates it lazily. A worker whose ErrorFlag is set is
        /// detached at once and its disposal is queued, so the caller gets a new worker without
        /// waiting; errors from queuing or disposing are swallowed.
        /// </summary>
        internal static FilterLoaderWorker Worker
        {
            get
            {
                if (_flWorker?.ErrorFlag ?? false)
                {
                    //Alten Worker freigeben und neuen anlegen
                    FilterLoaderWorker oldWorker = _flWorker;
                    _flWorker = null;
                    try
                    {
                        //die Release-Calls auf einem Threadpool-Thread aufrufen, da es sonst unter NET2.0-X64 immer 3 Minuten Delay dauert                   
                        System.Threading.ThreadPool.QueueUserWorkItem(delegate (object state)
                        {
                            try
                            {
                                oldWorker?.Dispose();
                            }
                            catch { }
                        }
                        );
                    }
                    catch { }
                }
                if (_flWorker == null)
                    _flWorker = new FilterLoaderWorker();
                return _flWorker;
            }
        }

        /// <summary>
        /// Disposes the current worker on the calling thread and clears it, so the next Worker
        /// access builds a new one.
        /// </summary>
        public static void DisposeWorker()
        {
            if (_flWorker != null)
                _flWorker.Dispose();
            _flWorker = null;
        }

        /// <summary>
        /// Each wrapper checks InvokeRequired. When true, it passes the call through Invoke or
        /// InvokeAndReturn with a timeout, and the delegate repeats the same call from there;
        /// otherwise the call runs directly.
        /// </summary>
        internal class FilterLoaderWorker : SingleThreadApartmentWorker, IDisposable
        {
            internal FilterLoaderWorker()
            {
            }

            /// <summary>
            /// The extension comes from yFileName. With yOnlyProbe the filter is created but no
            /// file is loaded and Init is skipped. Returns null when no filter is found or loading
            /// or Init fails.
            /// </summary>
            public FilterLoadAndInitResult LoadAndInitIFilter(object ySender, string yFileName, IFILTER_INIT yIFlags, bool yOnlyProbe)
            {
                if (this.InvokeRequired)
                    return InvokeAndReturn<FilterLoadAndInitResult>(TIMEOUT_LOAD_AND_INIT_MS, delegate ()
                    {
                        return InternalFilterLoader.LoadAndInitIFilter(ySender, yFileName, yIFlags, yOnlyProbe);
                    }, "LoadAndInitIFilter");
                else
                    return InternalFilterLoader.LoadAndInitIFilter(ySender, yFileName, yIFlags, yOnlyProbe);
            }

            /// <summary>
            /// Same as the overload above, but the extension is given explicitly instead of taken
            /// from the file name.
            /// </summary>
            public FilterLoadAndInitResult LoadAndInitIFilter(object ySender, string yFileName, string yExtension, IFILTER_INIT yIFlags, bool yOnlyProbe)
            {
                if (this.InvokeRequired)
                    return InvokeAndReturn<FilterLoadAndInitResult>(TIMEOUT_LOAD_AND_INIT_MS, delegate ()
                    {
                        return InternalFilterLoader.LoadAndInitIFilter(ySender, yFileName, yExtension, yIFlags, yOnlyProbe);
                    }, "LoadAndInitIFilter");
                else
                    return InternalFilterLoader.LoadAndInitIFilter(ySender, yFileName, yExtension, yIFlags, yOnlyProbe);
            }

            /// <summary>
            /// Unpacks the array built by InternGetChunk: index 0 holds the return code, index 1
            /// the boxed STAT_CHUNK.
            /// </summary>
            public IFilterReturnCodes FilterImplementation_GetChunk(FilterLoadResult yResult, out STAT_CHUNK yStat)
            {
                object[] o = InternGetChunk(yResult);
                yStat = (STAT_CHUNK)o[1];
                return (IFilterReturnCodes)o[0];
            }

            private delegate object[] InternGetChunkDelegate(FilterLoadResult yResult);
            /// <summary>
            /// The method calls IFilter.GetChunk on the passed result object on the worker thread.
            /// </summary>
            /// <param name="yResult">the load result containing the ifilter to be called via GetChunk</param>
            /// <returns>
            /// object[0]IFilterReturnCodes
            /// object[1]STAT_CHUNK
            /// </returns>
            private object[] InternGetChunk(FilterLoadResult yResult)
            {
                // C# forbids using an out parameter inside an anonymous delegate, so the
                // STAT_CHUNK and the return code travel back together in one object[] through
                // InvokeAndReturn.
                if (this.InvokeRequired)
                    return InvokeAndReturn<object[]>(TIMEOUT_LOAD_AND_INIT_MS, delegate ()
                    {
                        return InternGetChunk(yResult);
                    }, "InternGetChunk");

                STAT_CHUNK sc;
                IFilterReturnCodes iret = yResult.FilterImplementation.GetChunk(out sc);
                return new object[] { iret, sc };
            }

            /// <summary>
            /// Carries GetText's return code and updated character count back from the worker as a
            /// single value.
            /// </summary>
            internal class GetTextResult
            {
                public IFilterReturnCodes _returnCodes;
                public uint _pcwcBufferOut;

                public GetTextResult(IFilterReturnCodes returnCodes, uint pcwcBufferOut)
                {
                    _returnCodes = returnCodes;
                    _pcwcBufferOut = pcwcBufferOut;
                }
            }

            /// <summary>
            /// yPcwcBuffer is only read and is not written back. The character count produced by
            /// GetText comes back in GetTextResult._pcwcBufferOut.
            /// </summary>
            internal GetTextResult FilterImplementation_GetText(FilterLoadResult yResult, ref uint yPcwcBuffer, char[] awcBuffer)
            {
                return InternGetText(yResult, yPcwcBuffer, awcBuffer);
            }

            /// <summary>
            /// The method calls IFilter.GetText on the passed result object on the worker thread.
            /// </summary>
            /// <param name="yResult">the load result containing the ifilter to be called via GetText</param>
            private GetTextResult InternGetText(FilterLoadResult yResult, uint yPcwcBufferIn, char[] awcBuffer)
            {
                if (this.InvokeRequired)
                    return InvokeAndReturn<GetTextResult>(TIMEOUT_LOAD_AND_INIT_MS, delegate ()
                    {
                        return InternGetText(yResult, yPcwcBufferIn, awcBuffer);
                    }, "InternGetText");

                // pcwcBufferOut starts as the buffer capacity, and IFilter.GetText replaces it
                // with the number of characters it wrote, as that interface defines for this
                // in/out count.
                uint pcwcBufferOut = yPcwcBufferIn;
                return new GetTextResult(yResult.FilterImplementation.GetText(ref pcwcBufferOut, awcBuffer), pcwcBufferOut);
            }

            internal void Marhal_ReleaseComObject_IFilterImplementation(IFilter yFilterImplementation)
            {
                InternRelease(yFilterImplementation);
            }

            /// <summary>
            /// Releases the runtime callable wrapper on the worker, waiting up to
            /// TIMEOUT_RELEASE_MS when called from another thread.
            /// </summary>
            private void InternRelease(IFilter yFilterImplementation)
            {
                if (this.InvokeRequired)
                {
                    base.Invoke(TIMEOUT_RELEASE_MS, delegate
                    {
                        InternRelease(yFilterImplementation);
                    }, "InternRelease");
                }
                else
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(yFilterImplementation);
                }
            }
        }

        /// <summary>
        /// Registry lookup result stored per cache key; a null or blank DllName records that
        /// nothing usable was found.
        /// </summary>
        private class CacheEntry
        {
            public bool IsBIGFile;
            public String DllName;
            public Guid ClassID;
            public String ClassName;

            public CacheEntry(bool yIsBIGFile, String yClassName, String yDllName, Guid yClassID)
            {
                this.IsBIGFile = yIsBIGFile;
                this.ClassName = yClassName;
                this.DllName = yDllName;
                this.ClassID = yClassID;
            }
        }

        private static FilterLoaderWorker _flWorker = null;
        /// <summary>
        /// Keyed by CreateCacheKey; the lookup and add helpers lock SyncRoot around their access.
        /// </summary>
        static HashtableEx<string, CacheEntry> _htexCacheEntriesByKey = new HashtableEx<string, CacheEntry>();

        /// <summary>
        /// Example: ".PDF" with BIG and suppression set gives ".pdf|BIG|NFX". Lowercasing makes
        /// case variants of an extension share one entry.
        /// </summary>
        private static string CreateCacheKey(string yExt, bool yIsBIGFile, bool ySuppressFoxitIFilter)
        {
            String strBigOrSmall = yIsBIGFile ? "BIG" : "SMALL";
            String strFoxItSuppressed = ySuppressFoxitIFilter ? "NFX" : "UFX";//no foxit..., ufx = use foxit...
            return yExt.ToLowerInvariant() + "|" + strBigOrSmall + "|" + strFoxItSuppressed;
        }

        internal static void ResetCache()
        {
            _htexCacheEntriesByKey.Clear();
        }

        /// <summary>
        /// Adds the created COM object to the DLL information. FilterImplementation is null when
        /// the created object does not implement IFilter.
        /// </summary>
        [System.Serializable()]
        internal class FilterLoadResult : FilterDllInformation
        {
            private IFilter _filterImplementation = null;
            public FilterLoadResult(string yClassName, string yDllName, Guid yClassID, IFilter yFilterImplementation)
                :
                base(yClassName, yDllName, yClassID)
            {
                _filterImplementation = yFilterImplementation;
            }
            public IFilter FilterImplementation
            {
                get { return _filterImplementation; }
                protected set { _filterImplementation = value; }
            }
        }

        /// <summary>
        /// Owns the COM filter and the ManagedResourceDisposer that holds any streams opened for
        /// IPersistStream; disposing this object releases both.
        /// </summary>
        [System.Serializable()]
        internal class FilterLoadAndInitResult : FilterLoadResult
        {
            IFILTER_INIT _flags = IFILTER_INIT.NONE;
            private ManagedResourceDisposer _mrd = null;

            public FilterLoadAndInitResult(string yClassName, string yDllName, Guid yClassID, IFILTER_INIT yInitFlags, IFilter yFilterImplementation, ManagedResourceDisposer yMRD)
                :
                base(yClassName, yDllName, yClassID, yFilterImplementation)
            {
                _flags = yInitFlags;
                _mrd = yMRD;
            }

            /// <summary>
            /// Releases the filter through the shared Worker before the disposer closes the streams
            /// the filter was loaded from. Both fields are then cleared, so a second call releases
            /// nothing again.
            /// </summary>
            protected override void Dispose(bool yInDispose)
            {
                base.Dispose(yInDispose);
                if (FilterImplementation != null)
                    InternalFilterLoader.Worker.Marhal_ReleaseComObject_IFilterImplementation(FilterImplementation);
                FilterImplementation = null;
                if (_mrd != null)
                    _mrd.Dispose();
                _mrd = null;
            }

            public ManagedResourceDisposer MRD
            {
                get
                {
                    return _mrd;
                }
            }

            public IFILTER_INIT Flags
            {
                get { return _flags; }
            }
        }


        private static String ReadStrFromHKLM(string key)
        {
            return ReadStrFromHKLM(key, null);
        }

        /// <summary>
        /// Opens the subkey under HKEY_LOCAL_MACHINE read-only and returns null when the key is
        /// missing. A null value name reads the key's default value, and a missing value also
        /// yields null.
        /// </summary>
        internal static String ReadStrFromHKLM(string key, string value)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(key))
                return rk == null ? null : (String)rk.GetValue(value);
        }

        /// <summary>
        /// Resolves the DLL and class, then instantiates it. Any exception from registry parsing or
        /// COM creation is logged and turns into a null result.
        /// </summary>
        private static FilterLoadResult LoadIFilter(object ySender, bool yIsBIGFile, bool ySuppressFoxitIFilter, string yExtension)
        {
            FilterLoadResult flResult = null;
            try
            {
                FilterDllInformation fdlInfo = GetFilterDllAndClass(ySender, yIsBIGFile, ySuppressFoxitIFilter, yExtension);
                if(fdlInfo != null)
                    flResult = LoadFilterFromDll(fdlInfo.ClassName, fdlInfo.DllName, fdlInfo.ClassID);
            }
            catch(Exception ex)
            {
                DebugLogE.WriteLine(_logChannelIFilter, "Fehler beim Laden des IFilters für Extension \"{0}\":\r\n{1}", yExtension, new ExceptionInfo(ex));
            }
            return flResult;
        }
        /// <summary>
        /// Path.GetExtension keeps the dot, so "report.PDF" gives ".PDF", the form used for
        /// registry extension keys.
        /// </summary>
        private static FilterLoadAndInitResult LoadAndInitIFilter(object ySender, string fileName, IFILTER_INIT yIFlags, bool yOnlyProbe)
        {
            return LoadAndInitIFilter(ySender, fileName, Path.GetExtension(fileName), yIFlags, yOnlyProbe);
        }

        /// <summary>
        /// Example: a 2,000,000-byte file is over 1,048,576 but not over 5,242,880, so
        /// yTooBigForFoxit is true and the result is false. A missing file, or any exception from
        /// FileInfo, gives false for both.
        /// </summary>
        internal static bool IsBIGFile(string yFilePath, out bool yTooBigForFoxit)
        {
            try
            {
                FileInfo fILE = new FileInfo(yFilePath);
                if (fILE.Exists)
                {
                    yTooBigForFoxit = fILE.Length > THRESHOLD_SUPPRESS_FOXIT_FILES_SIZE_BYTES;
                    return fILE.Length > THRESHOLD_BIG_FILES_SIZE_BYTES;
                }
            }
            catch { }
            yTooBigForFoxit = false;
            return false;
        }

        /// <summary>
        /// Returns true only for an existing file longer than THRESHOLD_BIG_FILES_SIZE_BYTES; a
        /// missing file or an exception gives false.
        /// </summary>
        internal static bool IsTooBIGForFoxit(string yFilePath)
        {
            try
            {
                FileInfo fILE = new FileInfo(yFilePath);
                if (fILE.Exists && fILE.Length > THRESHOLD_BIG_FILES_SIZE_BYTES)
                    return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// The two size flags feed both the cache key and the PDF preference list. On success the
        /// caller owns the returned result and must dispose it; on failure after creation, the
        /// filter and disposer are released here and null is returned.
        /// </summary>
        private static FilterLoadAndInitResult LoadAndInitIFilter(object ySender, string fileName, string extension, IFILTER_INIT yIFlags, bool yOnlyProbe)
        {
            bool bIsTooBigForFoxIt;
            bool bIsBIGFile = IsBIGFile(fileName, out bIsTooBigForFoxIt);
            FilterLoadResult flResult = LoadIFilter(ySender, bIsBIGFile, bIsTooBigForFoxIt, extension);
            if(flResult == null || flResult.FilterImplementation == null)
                return null;

            ManagedResourceDisposer mrd = new ManagedResourceDisposer();
            // A probe returns the created filter without loading the file or calling Init.
            if (yOnlyProbe)
            {
                return new FilterLoadAndInitResult(flResult.ClassName, flResult.DllName, flResult.ClassID, yIFlags, flResult.FilterImplementation, mrd);
            }

            bool fileWasLoaded = false;
            IPersistFile persistFile = flResult.FilterImplementation as IPersistFile;
            IPersistStream persistStream = flResult.FilterImplementation as IPersistStream;

            // Up to three attempts run in order: IPersistStream when preferred, then IPersistFile,
            // then IPersistStream again. Each runs only while nothing has loaded, so a failed
            // preferred stream load is retried after IPersistFile fails. A failed stream attempt
            // leaves its FileStream in mrd until mrd is disposed.
            if (USE_IPERSISTSTREAM_IMPLEMENTATION_AS_PREFERRED && !fileWasLoaded && persistStream!=null)
                fileWasLoaded = HandleLoadFromIPersistStream(fileName, mrd, fileWasLoaded, persistStream);
            if(!fileWasLoaded && persistFile != null)
                fileWasLoaded = HandleLoadFromIPersistFile(fileName, fileWasLoaded, persistFile);
            //persistStream wirklich immer checken, da hier auch mehrfach Fehler aufgetreten waren
            if (!fileWasLoaded && persistStream != null)
                fileWasLoaded = HandleLoadFromIPersistStream(fileName, mrd, fileWasLoaded, persistStream);

            // If no interface loaded the file, or Init failed or threw, control reaches the
            // cleanup below. It releases the COM filter on the current thread and disposes mrd,
            // closing any opened streams.
            if (fileWasLoaded)
            {
                try
                {
                    IFILTER_FLAGS iflags;
                    // Init gets the caller's flags and no attributes (count 0, null pointer). The
                    // IFILTER_FLAGS it reports are not used further; only S_OK produces a result,
                    // and any other code is logged before cleanup.
                    IFilterReturnCodes iret = flResult.FilterImplementation.Init(yIFlags, 0, IntPtr.Zero, out iflags);
                    if(iret != IFilterReturnCodes.S_OK)
                        DebugLogE.WriteLine(_logChannelIFilter, "Fehler beim I-Filtering von File \"" + fileName + "\":" +
                            string.Format(" Init lieferte {0}.", iret) +
                            "\r\nInfos zum IFilter: " +
                            string.Format("DllName:{0} Classname:{1} CLSID:{2}", flResult.DllName, flResult.ClassName, flResult.ClassID));


                    if(iret == IFilterReturnCodes.S_OK)
                        return new FilterLoadAndInitResult(flResult.ClassName, flResult.DllName, flResult.ClassID, yIFlags, flResult.FilterImplementation, mrd);
                }
                catch(Exception ex)
                {
                    DebugLogE.WriteLine(_logChannelIFilter, "Fehler beim Initialisieren des IFilters für Datei \"{0}\", Extension \"{1}\":\r\n{2}", fileName, extension, new ExceptionInfo(ex));
                }
            }

            //Fehler in LoadAndInit, IFilter-Interface-Objekt wieder aufräumen
            System.Runtime.InteropServices.Marshal.ReleaseComObject(flResult.FilterImplementation);
            mrd.Dispose();
            return null;
        }

        /// <summary>
        /// Opens the file for reading and registers both the stream and its IStream wrapper with
        /// mrd, so they stay open after this call. It then loads through IPersistStream; if an
        /// exception is logged, the incoming fileWasLoaded is returned unchanged.
        /// </summary>
        private static bool HandleLoadFromIPersistStream(string fileName, ManagedResourceDisposer mrd, bool fileWasLoaded, IPersistStream persistStream)
        {
            try
            {
                FileStream fs = mrd.Add(System.IO.File.OpenRead(fileName));
                StreamWrappingIStream stream = mrd.Add(new StreamWrappingIStream(fs, true));
                persistStream.Load(stream);
                fileWasLoaded = true;
            }
            catch(Exception ex)
            {
                DebugLogE.WriteLine(_logChannelIFilter, @"IPersistStream: Fehler beim Laden des Files ""{0}"":
{1}", fileName, new ExceptionInfo(ex));
            }

            return fileWasLoaded;
        }

        /// <summary>
        /// Lets the filter open the file itself by path with mode 0 (STGM_READ). On an exception it
        /// logs and returns fileWasLoaded unchanged.
        /// </summary>
        private static bool HandleLoadFromIPersistFile(string fileName, bool fileWasLoaded, IPersistFile persistFile)
        {
            try
            {
                persistFile.Load(fileName, 0);
                fileWasLoaded = true;
            }
            catch(Exception ex)
            {
                DebugLogE.WriteLine(_logChannelIFilter, @"IPersistFile: Fehler beim Laden des Files ""{0}"":
{1}", fileName, new ExceptionInfo(ex));
            }

            return fileWasLoaded;
        }

        /// <summary>
        /// Gets the class factory from the DLL through DllLoader and creates an instance with no
        /// outer object. The GUID passed here is the same one
        /// GetFilterDllAndClassFromPersistentHandler reads under PersistentAddinsRegistered. If the
        /// object is not an IFilter, FilterImplementation is null and callers treat that as no
        /// filter.
        /// </summary>
        static FilterLoadResult LoadFilterFromDll(String yClassName, String yDllName, Guid yClassID)
        {
            IClassFactory classFactory = DllLoader.GetClassFactory(yDllName, yClassID);
            if(classFactory == null)
                return null;

            Guid pUnkOuter = new Guid("89BCB740-6119-101A-BCB7-00DD010655AF");
            object impl; //Implementation of IFilter Interface from dll classFactory
            classFactory.CreateInstance(null, ref pUnkOuter, out impl);
            return new FilterLoadResult(yClassName, yDllName, yClassID, impl as IFilter);
        }

        /// <summary>
        /// Tries the cache first, then for ".pdf" the preferred PDF classes, then the persistent
        /// handler chain; whatever these find, including nothing, is cached. The Office fallback
        /// runs afterwards and is not cached, so it repeats on every call. Returns null unless both
        /// a DLL name and a non-empty class ID were found.
        /// </summary>
        static FilterDllInformation GetFilterDllAndClass(object ySender, bool yIsBIGFile, bool ySuppressFoxitIFilter, string yExt)
        {
            FilterDllInformation rslt = null;

            String filterDll = null;
            Guid classID = Guid.Empty;
            string filterClassName = null;

            if (!GetFilterDllAndClassFromCache(yIsBIGFile, ySuppressFoxitIFilter, yExt, out filterClassName, out filterDll, out classID))
            {
                if (String.Equals(yExt, ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    Guid prefCLSID;
                    String prefClassName;
                    if (SpecialPreferencedPDFIFilterIsInstalled(yIsBIGFile, ySuppressFoxitIFilter, out prefCLSID, out prefClassName))
                    {
                        classID = prefCLSID;
                        //zugehörige dll aus HKLM/SOFTWARE/Classes/CLSID/{GUID}/InprocServer32 holen
                        String s;
                        // GetDllNameForClassID writes the registry's class name, which the fixed
                        // display name then replaces. If no InprocServer32 DLL is found, classID
                        // keeps the preferred ID but filterDll stays null, so the persistent
                        // handler search still runs.
                        if (GetDllNameForClassID(classID, out filterClassName, out s))
                        {
                            filterDll = s;
                            filterClassName = prefClassName;
                        }
                    }
                }

                if (classID == Guid.Empty || StringHelpers.IsNullOrEmptyTrimmed(filterDll))
                {//In HKLM/SOFTWARE/Classes/Extension/PersistantHandler steht die CLSID für die IFilter-Implementierung
                    String persistHandlerClassID = GetPersistentHandlerClass(ySender, yExt, true);
                    if (!StringHelpers.IsNullOrEmpty(persistHandlerClassID))
                        GetFilterDllAndClassFromPersistentHandler(persistHandlerClassID, out filterClassName, out filterDll, out classID);
                }
                // A failed lookup is cached too, with a null or blank DLL. Later calls with the
                // same key therefore skip the registry and return null unless the Office fallback
                // applies.
                AddExtensionToCache(yExt, yIsBIGFile, ySuppressFoxitIFilter, filterClassName, filterDll, classID);
            }

            //wenn der IFilter immer noch ungültig ist, der Filter ggf. Office ist und das USE_SYSTEM32_OFFICE_FILTER_DLL_AS_FALLBACK ist, nach FILE:/C:/WINDOWS/system32/OffFilt.dll prüfen
            //wenn vorhanden, dann CLSID = "{f07f3920-7b8c-11cf-9be8-00aa004b9986}"
            if (classID == Guid.Empty || StringHelpers.IsNullOrEmptyTrimmed(filterDll))
            {
                // A throwaway instance is created and released at once, only to show that
                // OffFilt.dll can create the class. The test uses the lowercased extension, so
                // ".DOC" matches.
                if (USE_SYSTEM32_OFFICE_FILTER_DLL_AS_FALLBACK && Array.IndexOf<string>(_officeExtensions, yExt.ToLowerInvariant()) >= 0)
                {
                    string className = "Microsoft Office Filter";
                    string path = "C:\\WINDOWS\\system32\\OffFilt.dll";
                    Guid guid = new Guid("{f07f3920-7b8c-11cf-9be8-00aa004b9986}");
                    if (System.IO.File.Exists(path))
                    {
                        FilterLoadResult dspLR = LoadFilterFromDll(className, path, guid);
                        try
                        {
                            if (dspLR != null && dspLR.FilterImplementation != null)
                            {
                                filterDll = path;
                                classID = guid;
                                filterClassName = className;
                            }
                        }
                        finally
                        {
                            if (dspLR != null && dspLR.FilterImplementation != null)
                            {
                                try
                                {
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(dspLR.FilterImplementation);
                                }
                                catch { }
                            }
                        }
                    }
                }
            }

            if (filterDll != null && classID != Guid.Empty)
                rslt = new FilterDllInformation(filterClassName, filterDll, classID);

            return rslt;
        }

        /// <summary>
        /// Overwrites any entry under the same key, so concurrent lookups for one key keep the last
        /// writer's result.
        /// </summary>
        private static void AddExtensionToCache(string yExt, bool yIsBIGFile, bool ySuppressFoxitIFilter, string yClassName, string yDllName, Guid yClassID)
        {
            lock (_htexCacheEntriesByKey.SyncRoot)
            {
                String cacheKey = CreateCacheKey(yExt, yIsBIGFile, ySuppressFoxitIFilter);
                _htexCacheEntriesByKey[cacheKey] = (new CacheEntry(yIsBIGFile, yClassName, yDllName, yClassID));
            }
        }

        /// <summary>
        /// yClassName stays empty when no listed class is installed; the returned flag passes
        /// through from the registry check unchanged.
        /// </summary>
        private static bool SpecialPreferencedPDFIFilterIsInstalled(bool yIsBIGFile, bool ySuppressFoxitIFilter, out Guid yPreferredClassID, out string yClassName)
        {
            yPreferredClassID = Guid.Empty;
            yClassName = "";

            bool rslt = SpecialPreferencedIFilterClassIsInstalled(GetPREFERRED_CLSIDs(ySuppressFoxitIFilter), out yPreferredClassID);

            if (yPreferredClassID == CLSID_FoxItIFilter)
            {
                yClassName = "FoxIt IFilter";
                return rslt;
            }
            else if (yPreferredClassID == CLSID_WindowsDataPdf)
            {
                yClassName = "Windows Data PDF IFilter";
            }
            return rslt;
        }

        /// <summary>
        /// Takes the first class ID, in array order, whose InprocServer32 key has a non-blank
        /// default value. Each ID is formatted "B" and uppercased, e.g.
        /// {987F8D1A-26E6-4554-B007-6B20E2680632}. An empty array or no hit returns false with
        /// Guid.Empty.
        /// </summary>
        private static bool SpecialPreferencedIFilterClassIsInstalled(Guid[] yPreferredClassIDs, out Guid yPreferredClassID)
        {
            yPreferredClassID = Guid.Empty;
            String dllName = "";

            foreach (Guid g in yPreferredClassIDs)
            {
                String s = g.ToString("B").ToUpperInvariant();
                dllName = ReadStrFromHKLM(@"Software\Classes\CLSID\" + s + @"\InprocServer32");
                if (!StringHelpers.IsNullOrEmptyTrimmed(dllName))
                {
                    yPreferredClassID = g;
                    break;
                }
            }
            return !StringHelpers.IsNullOrEmptyTrimmed(dllName);
        }

        /// <summary>
        /// The handler CLSID string goes into the path as given. A malformed class ID string makes
        /// new Guid throw FormatException, which LoadIFilter catches and logs. Returns false when
        /// no ID is registered, the ID is Guid.Empty, or no DLL is found.
        /// </summary>
        private static bool GetFilterDllAndClassFromPersistentHandler(string yPersistentHandlerClassName, out string yClassName, out String yDllName, out Guid yClassID)
        {
            yDllName = null;
            yClassID = Guid.Empty;
            yClassName = null;

            //lies IFilterImplementierungClassID wie folgt aus der Registry
            string iFilterClassIDStr;
            iFilterClassIDStr = ReadStrFromHKLM(@"Software\Classes\CLSID\" + yPersistentHandlerClassName + @"\PersistentAddinsRegistered\{89BCB740-6119-101A-BCB7-00DD010655AF}");

            if(StringHelpers.IsNullOrEmpty(iFilterClassIDStr))
                return false;
            yClassID = new Guid(iFilterClassIDStr);
            return yClassID != Guid.Empty &&
                GetDllNameForClassID(yClassID, out yClassName, out yDllName);
        }

        /// <summary>
        /// yClassName is the CLSID key's default value and may be null; success requires only a
        /// non-empty InprocServer32 default value.
        /// </summary>
        private static bool GetDllNameForClassID(Guid yClassID, out string yClassName, out String yDllName)
        {
            yDllName = null;

            String s = yClassID.ToString("B").ToUpperInvariant();
            yClassName = ReadStrFromHKLM(@"Software\Classes\CLSID\" + s);
            String sTest = ReadStrFromHKLM(@"Software\Classes\CLSID\" + s + @"\InprocServer32");

            if(!StringHelpers.IsNullOrEmpty(sTest))
                yDllName = sTest;
            return !StringHelpers.IsNullOrEmpty(yDllName);
        }

        /// <summary>
        /// Subscribers to ResolvePersistantHandlerClassID are asked first, and a non-empty answer
        /// skips the registry entirely. Otherwise the extension key's PersistentHandler is tried,
        /// then the ProgID's class, then the content-type mapping, but only when searchContentType
        /// is true.
        /// </summary>
        private static String GetPersistentHandlerClass(object ySender, string ext, bool searchContentType)
        {
            ResolvePersistantHandlerClassIDEventArgs rphcidea = new ResolvePersistantHandlerClassIDEventArgs(ext);
            FilterReader.RaiseResolvePersistantHandlerClassID(ySender, rphcidea);
            if (!StringHelpers.IsNullOrEmpty(rphcidea.PersistentHandlerClassID))
                return rphcidea.PersistentHandlerClassID;

            String s = GetPersistentHandlerClassFromExtension(ext);
            if (StringHelpers.IsNullOrEmpty(s))
                s = GetPersistentHandlerClassFromDocumentType(ext); ;
            if (searchContentType && StringHelpers.IsNullOrEmpty(s))
                s = GetPersistentHandlerClassFromContentType(ySender, ext);
            return s;
        }

        /// <summary>
        /// Maps the extension to its MIME type and then to that type's registered extension. That
        /// extension is searched with searchContentType false, so at most one such hop happens.
        /// Returns null when the type maps back to the same extension, compared case-insensitively.
        /// </summary>
        private static String GetPersistentHandlerClassFromContentType(object ySender, string ext)
        {
            String ContentType = ReadStrFromHKLM(@"Software\Classes\" + ext, "Content Type");
            if (StringHelpers.IsNullOrEmpty(ContentType))
                return null;

            String ext2 = ReadStrFromHKLM(@"Software\Classes\MIME\Database\Content Type\" + ContentType, "Extension");
            if (String.Compare(ext, ext2, true) == 0)
                return null;

            return GetPersistentHandlerClass(ySender, ext2, false);
        }

        /// <summary>
        /// The extension key's default value names a ProgID. That ProgID's CLSID subkey names a
        /// class, and the PersistentHandler default value of that class is returned.
        /// </summary>
        private static String GetPersistentHandlerClassFromDocumentType(string ext)
        {
            String sDocType = ReadStrFromHKLM(@"Software\Classes\" + ext);
            if (StringHelpers.IsNullOrEmpty(sDocType))
                return null;

            String sCLSID = ReadStrFromHKLM(@"Software\Classes\" + sDocType + @"\CLSID");
            if (StringHelpers.IsNullOrEmpty(sCLSID))
                return null;

            return ReadStrFromHKLM(@"Software\Classes\CLSID\" + sCLSID + @"\PersistentHandler");
        }

        private static String GetPersistentHandlerClassFromExtension(string ext)
        {
            return ReadStrFromHKLM(string.Format(@"Software\Classes\{0}\PersistentHandler", ext));
        }

        /// <summary>
        /// The key is built outside the lock. A hit copies the entry, which may be a cached miss,
        /// and returns true.
        /// </summary>
        private static bool GetFilterDllAndClassFromCache(bool yIsBIGFile, bool ySuppressFoxitIFilter, string yExt, out string yClassName, out String yDllName, out Guid yClassID)
        {
            String cacheKey = CreateCacheKey(yExt, yIsBIGFile, ySuppressFoxitIFilter);
            lock (_htexCacheEntriesByKey.SyncRoot)
            {
                CacheEntry ce = _htexCacheEntriesByKey[cacheKey];
                if(ce != null)
                {
                    yDllName = ce.DllName;
                    yClassID = ce.ClassID;
                    yClassName = ce.ClassName;
                    return true;
                }
            }
            yDllName = null;
            yClassID = Guid.Empty;
            yClassName = null;
            return false;
        }
    }
}
