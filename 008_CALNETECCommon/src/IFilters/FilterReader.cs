using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Permissions;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.IFilters
{
    #region Public Classes
    public class FilterReader : TextReader
    {
        #region Sonderproperties für das NetMessenger-Projekt...
        private static IFilterAgent _agent = null;
        /// <summary>
        /// Ein Window-Handle-Provider, der für InvokeRequired()-Aufrufe verwendet wird. Besonders nützlich,
        /// falls der IFilter-Zugriff aus einem LowLevel-Steh-Service aufgerufen wird!
        /// </summary>
        public static IWin32Window InvokeHandleProvider = null;
        /// <summary>
        /// Damit kann gesteuert werden, ob auch IFiltern in einer anderen Appdomain benutzt wird.
        /// Null oder False bedeutet: Nicht den anderen Prozess benutzen.
        /// True bedeutet: Für jeden Filter-Auftrag einen Child-Appdomain-Prozess benutzen.
        /// </summary>
        public static System.Func<bool> IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN_GETTER = null;
        internal static bool IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN
        {
            // The getter is evaluated on every access, so the setting can change between requests.
            // A null getter means false.
            get { return IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN_GETTER != null && IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN_GETTER(); }
        }
						/// <summary>
						/// Originalmethode überschrieben: Setzt einen IFilter-Agent ein.
						/// </summary>
						/// <param name="yAgent"></param>
						public static void SetAgent(IFilterAgent yAgent)
						{
							// The previous agent is disposed before it is replaced. Passing null
							// makes all calls fall back to the in-process InternalFilterLoader.
							if (_agent is IDisposable && _agent != null)
								((IDisposable)_agent).Dispose();

							_agent = yAgent;
						}
        /// <summary>
        /// Erlaubt es, daß der Aufrufer, wenn er selbst bereits einen Handler-CLASS-ID-String kennt, diese hier direkt
        /// über das Event-Args vorgeben kann.
        /// </summary>
        public static event ResolvePersistantHandlerClassIDEventHandler ResolvePersistantHandlerClassID;
        internal static void RaiseResolvePersistantHandlerClassID(object ySender, ResolvePersistantHandlerClassIDEventArgs yArgs)
        {
            // With no subscriber, nothing is changed and PersistentHandlerClassID keeps its empty
            // default.
            if (ResolvePersistantHandlerClassID != null)
                ResolvePersistantHandlerClassID(ySender, yArgs);
        }

        /// <summary>
        /// Forces the invocation-list of IFilter-DLLs with test-filter-request to be cleared, so that new
        /// IFilters or previously failed IFilters can be tried again. This method can be called in irregular
        /// intervals or never, if it's not sure, if new filters have been installed on the system.
        /// 
        /// WARNING: This method flushes all file-extension information stored in the invocation-list and MUST
        ///          only be called when all filter requests are done, because this method will block and wait
        ///          until all filter-request have been executed completely!!! In a multi-threaded environment
        ///          you should call the Read-Method for all FilterReaders FIRST and afterwards call ResetCache()!!!
        /// </summary>
        public static void ResetCache()
        {
					// The cache is reset wherever the requests are being served: in the agent if
					// it is usable, otherwise in the in-process loader.
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						_agent.ResetCache();
					}
					else
					{
						InternalFilterLoader.ResetCache();
					}
        }

        /// <summary>
        /// Hilfsmethode zum Lesen des Inhalts einer Datei als String.
        /// </summary>
        /// <param name="yFilePath">Der lokale Pfad auf die zu bearbeitende Datei.</param>
        /// <returns>Der Text aus der Datei.</returns>
        public static string GetFileIFilterText(string yFilePath)
        {
            bool dummy;
            return GetFileIFilterText(yFilePath, out dummy);
        }
        /// <summary>
        /// Hilfsmethode zum Lesen des Inhalts einer Datei als String.
        /// </summary>
        /// <param name="yFilePath">Der lokale Pfad auf die zu bearbeitende Datei.</param>
        /// <param name="yHasNoFilter">Hat kein Filter geklappt?</param>
        /// <returns>Der Text aus der Datei.</returns>
        public static string GetFileIFilterText(string yFilePath, out bool yHasNoFilter)
        {
					FilterReaderResult result = null;
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						result = _agent.GetFileIFilterResult(yFilePath);
						// A null result from the agent yields an empty string with yHasNoFilter
						// false, so "no filter" is reported only when the agent says so
						// explicitly.
						if (result != null)
						{
							yHasNoFilter = result.HasNoIFilter;
							return result.Text.ReadTextBLOB();
						}
						else
						{
							yHasNoFilter = false;
							return "";
						}
					}
					else
					{
						bool isBigFile;
						// The separate AppDomain is used only when IsBIGFile succeeds, reports a
						// big file, and the getter also returns true. Every other case runs
						// in-process.
						if (InternalFilterLoader.IsBIGFile(yFilePath, out isBigFile)
							&& FilterReader.IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN)
						{
							// Lösung im anderen AppDomain...
							using (FilterReaderResult appDomainResult = FilterLoaderProxyWrapper.GetFileIFilterResult(yFilePath, null))
							{
								yHasNoFilter = appDomainResult.HasNoIFilter;
								return appDomainResult.Text.ReadTextBLOB();
							}
						}
						else
						{
							// If InvokeHandleProvider is a Control, the extraction runs through
							// that control. Otherwise it runs on the calling thread.
							Control invokeControl = InvokeHandleProvider as Control;
							if (invokeControl == null)
								result = InternGetFileIFilterText(yFilePath);
							else
								result = invokeControl.PELMETRAInvoke<FilterReaderResult>(
									delegate() { return InternGetFileIFilterText(yFilePath); });

							yHasNoFilter = result.HasNoIFilter;
							return result.Text.ReadTextBLOB();
						}
					}
        }

        public static string GetFileIFilterText(string yFilePath, out FilterDllInformation yDllInformation)
        {
					FilterReaderResult result = null;
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						result = _agent.GetFileIFilterResult(yFilePath);
						if (result != null)
						{
							yDllInformation = result.DllInfos;
							return result.Text.ReadTextBLOB();
						}
						else
						{
							// As with the string overload, a null agent result gives an empty
							// string and null DLL information.
							yDllInformation = null;
							return "";
						}
					}
					else
					{
						bool isBigFile;
						if (InternalFilterLoader.IsBIGFile(yFilePath, out isBigFile)
							&& FilterReader.IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN)
						{
							// Lösung im anderen AppDomain...
							using (FilterReaderResult appDomainResult = FilterLoaderProxyWrapper.GetFileIFilterResult(yFilePath, null))
							{
								yDllInformation = appDomainResult.DllInfos;
								return appDomainResult.Text.ReadTextBLOB();
							}
						}
						else
						{
							Control invokeControl = InvokeHandleProvider as Control;
							if (invokeControl == null)
								result = InternGetFileIFilterText(yFilePath);
							else
								result = invokeControl.PELMETRAInvoke<FilterReaderResult>(
									delegate() { return InternGetFileIFilterText(yFilePath); });

							yDllInformation = result.DllInfos;
							return result.Text.ReadTextBLOB();
						}
					}
        }

				/// <summary>
				/// Hilfsmethode zum Lesen des Inhalts einer Datei mit der IFilter-Schnittstelle.
				/// </summary>
				/// <param name="yFilePath">Der lokale Pfad auf die zu bearbeitende Datei.</param>
				/// <returns>Ergebnis-Objekt.</returns>
				public static FilterReaderResult GetFileIFilterResult(string yFilePath)
				{
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						return _agent.GetFileIFilterResult(yFilePath);
					}
					else
					{
						bool isBigFile;
						if (InternalFilterLoader.IsBIGFile(yFilePath, out isBigFile)
							&& FilterReader.IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN)
						{
							// Lösung im anderen AppDomain...
							return FilterLoaderProxyWrapper.GetFileIFilterResult(yFilePath, null);
						}
						else
						{
							Control invokeControl = InvokeHandleProvider as Control;
							FilterReaderResult result = null;
							if (invokeControl == null)
								result = InternGetFileIFilterText(yFilePath);
							else
								result = invokeControl.PELMETRAInvoke<FilterReaderResult>(
									delegate() { return InternGetFileIFilterText(yFilePath); });

							return result;
						}
					}
				}

        public static bool ProbeFileIFilter(string yFilePath)
        {
            FilterDllInformation yDllInformation;
            return ProbeFileIFilter(yFilePath, out yDllInformation);
        }

        public static bool ProbeFileIFilter(string yFilePath, out FilterDllInformation yDllInformation)
        {
					FilterReaderResult result = null;
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						result = _agent.ProbeIFilter(yFilePath);
						if (result != null)
						{
							yDllInformation = result.DllInfos;
							return !result.HasNoIFilter;
						}
						else
						{
							// A null agent result counts as "no filter found".
							yDllInformation = null;
							return false;
						}
					}
					else
					{
						// Probing always goes through InvokeIfRequired on InvokeHandleProvider
						// and, unlike extraction, never uses the separate AppDomain.
						result = (InvokeHandleProvider as Control).
							InvokeIfRequired<FilterReaderResult>(delegate() { return InternProbeIFilter(yFilePath); });

						yDllInformation = result.DllInfos;
						return !result.HasNoIFilter;
					}
        }

        internal static FilterReaderResult InternGetFileIFilterText(string yFilePath)
        {
					if (_agent != null && _agent.CanUseIFilterAgent())
					{
						return _agent.GetFileIFilterResult(yFilePath);
					}
					else
					{
						FilterReaderResult res = new FilterReaderResult();
						// The result starts out as "no filter", so a constructor that fails or
						// finds no filter leaves it that way. An exception during reading is
						// logged, and the text written so far is kept.
						res.HasNoIFilter = true;

						try
						{
							// ACHTUNG: NICHT der FilterReader Konstruktor SELBST DARF DEN INVOKE AUSLÖSEN, SONST KOMMT DER
							//          SERIALIZER BESINNUNGSLOS INS STOCKEN, WEIL DIE HANDLER DER ANDEREN THREADS IM GLEICHEN
							//          APARTMENT ... WASSERWIRD!!!
							using (FilterReader loader = new FilterReader(yFilePath, false))
							{
								if (loader.HasFilter)
								{
									res.DllInfos = new FilterDllInformation(
										loader.FilterLoadInfo.ClassName, loader.FilterLoadInfo.DllName, loader.FilterLoadInfo.ClassID);

									res.HasNoIFilter = false;

									#region Siehe auch IFilterTest...
									using (TextWriter tw = res.Text.InitWriteAndDoNotForgetToDispose())
									{
										// The buffer size only affects how many characters each
										// ReadBlock call moves. Reading stops at the first call
										// that returns 0.
										char[] buffer = new char[39000];
										bool done = false;
										while (!done)
										{
											int charsReaded = loader.ReadBlock(buffer, 0, buffer.Length);
											if (charsReaded > 0)
											{
												tw.Write(buffer, 0, charsReaded);
											}
											else
											{
												done = true;
											}
										}
									}
									#endregion
								}
							}
						}
						catch (Exception exc)
						{
							DebugLogE.WriteLine("Fehler bei IFilter:\r\n{0}", new ExceptionInfo(exc));
						}

						return res;
					}
        }
        private static FilterReaderResult InternProbeIFilter(string yFilePath)
        {
            FilterDllInformation filterInfo = null;
            bool hasNoIFilter = true;

            try
            {
                // A probe-only load: the text is never read, only the filter identity is recorded.
                using (FilterReader loader = new FilterReader(yFilePath, true))
                {
                    if (loader.HasFilter)
                    {
                        filterInfo = new FilterDllInformation(
                            loader.FilterLoadInfo.ClassName, loader.FilterLoadInfo.DllName, loader.FilterLoadInfo.ClassID);

                        hasNoIFilter = false;
                    }
                }
            }
            catch (Exception exc)
            {
                DebugLogE.WriteLine("Fehler bei IFilter:\r\n{0}", new ExceptionInfo(exc));
            }

            FilterReaderResult result = new FilterReaderResult();
            // A probe result always carries an empty text stream.
            result.Text.ClearText();
            result.HasNoIFilter = hasNoIFilter;
            result.DllInfos = filterInfo;

            return result;
        }

        /// <summary>
        /// Löscht alle COM-Objekte und alle Queues zwischen Haupt- und IFilter-Thread. Kann am Anwendungsende
        /// gerufen werden. Muß nach dem Aufruf nicht wieder rückgängig gemacht werden.
        /// </summary>
        public static void ShutdownIFilterEngine()
        {
            InternalFilterLoader.DisposeWorker();
        }
        #endregion

        #region Ctors
        /// <summary>
        /// Loads the IFilter as late as possbile...
        /// </summary>
        /// <param name="fileName">The filename to open or a upnp/http address provided by 
        /// the OS to get the IFilter service to work.</param>
        internal FilterReader(string fileName, bool yProbeOnly)
        {
            this._fileName = fileName;

            const IFILTER_INIT INIT_VALUES =
                IFILTER_INIT.IFILTER_INIT_CANON_PARAGRAPHS |
                IFILTER_INIT.IFILTER_INIT_HARD_LINE_BREAKS |
                IFILTER_INIT.IFILTER_INIT_CANON_HYPHENS |
                IFILTER_INIT.IFILTER_INIT_CANON_SPACES |
                IFILTER_INIT.IFILTER_INIT_SEARCH_LINKS |
                IFILTER_INIT.IFILTER_INIT_FILTER_OWNED_VALUE_OK;

            // The filter is loaded through the worker at construction time. With yProbeOnly the
            // reader is only used to find out whether a filter exists and which one.
            this._filterLoaderLoadResult = InternalFilterLoader.Worker.LoadAndInitIFilter(this, fileName, INIT_VALUES, yProbeOnly);
        }

        // the destructor prevents the programmer from needing to call
        // close. The destructor is NOT guaranteed to be called...
        ~FilterReader()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing more than once is harmless because the field is set to null. The finalizer
            // takes the same path with disposing false.
            if (this._filterLoaderLoadResult != null)
                this._filterLoaderLoadResult.Dispose();

            this._filterLoaderLoadResult = null;
        }
        /// <summary>
        /// We overrode the .Close method to provide a 'nicer' way for the programmer
        /// to call it.
        /// </summary> 
        public override void Close()
        {
            Dispose(true);  // calls our Dispose
        }

        /// <summary>
        /// True only when a load result exists and it contains a filter implementation.
        /// </summary>
        public bool HasFilter
        { get { return this._filterLoaderLoadResult != null && this._filterLoaderLoadResult.FilterImplementation != null; } }
        #endregion

        #region Nonpublic Vars
        private InternalFilterLoader.FilterLoadResult _filterLoaderLoadResult;
        private bool _firstReadInCurrentChunk = true;
        private bool _done = false;
        private STAT_CHUNK _currentChunk;
        private bool _currentChunkValid = false;
        private string _currentChunkBreakText = null;
        private CHUNKSTATE _currentChunkFlags;
        private long _charCountEverReturned = 0;
        private int _filterInitializedCount = 0;
        private string _fileName = "";
        private char[] _charsLeftFromLastRead = null;
        #endregion

        #region Nonpublic Static Vars
        // Supported property set identifiers
        static Guid PROPSET_OFFICE = new Guid("F29F85E0-4FF9-1068-AB91-08002B27B3D9");
        static Guid PROPSET_HTML_FILTER = new Guid("D1B5D3F0-C0B3-11CF-9A92-00A0C908DBF1");
        static Guid PROPSET_STORAGE = new Guid("{B725F130-47EF-101A-A5F1-02608C9EEBAC}");
        // Supported PROPSET_OFFICE properties
        const int PROPID_STORAGE_TEXT = 19;
        const int PROPID_OFFICE_TITLE = 2;
        const int PROPID_OFFICE_SUBJECT = 3;
        const int PROPID_OFFICE_AUTHOR = 4;
        const int PROPID_OFFICE_KEYWORDS = 5;
        const int PROPID_OFFICE_COMMENTS = 6;
        #endregion

        #region Nonpublic Delegates
        private delegate FilterReaderResult InternGetFileIFilterTextDelegate(string yFilePath);
        private delegate int InternReadDelegate(char[] yCharArrayToFill, int yOffset, int yCount);
        #endregion

        #region Reading
        public override int Read(Char[] array, int offset, int count)
        {
            // Every read is routed through InternalFilterLoader.Worker, so the IFilter COM object
            // is only ever called from that worker, never from the caller's thread.
            return InternalFilterLoader.Worker.InvokeAndReturn<int>(60000,
                delegate() { return InternRead(array, offset, count); }, "InternRead");
        }
        /// <summary>
        /// Internal-IFilter-call
        /// </summary>
        /// <remarks></remarks>
        /// <returns>Number of chars readed</returns>
        /// <param name="yCharArrayToFill">Array to fill with chars</param>
        /// <param name="yOffset">Zero-based offset for first writing char</param>
        /// <param name="yCount">Number of chars to fill</param>
        private int InternRead(Char[] yCharArrayToFill, Int32 yOffset, Int32 yCount)
        {
            // Don't let non open file streams through...
            if ((_filterLoaderLoadResult == null) || (_filterLoaderLoadResult.FilterImplementation == null))
            {
                _done = true;
                return 0;
            }

            const int MAX_GETCHUNK_ERRORS_BEFORE_EXIT = 1;
            const int MAX_LOOSE_THRESHOLD = 100000;
            int getChunkErrors = 0;
            int lastChunkID = -1;
            int exitWhileCounter = 0;
            int charsRead = 0;
          
            #region Utility functions...
            void WriteToArrayToFill(string yText)
            {
                // A label is written only if it fits completely into the caller's array. Otherwise
                // it is dropped entirely, never truncated.
                if (yCharArrayToFill.Length >= (yOffset + charsRead + yText.Length))
                {
                    foreach (char cText in yText)
                    {
                        yCharArrayToFill[yOffset + charsRead++] = cText;
                    }
                }
            }
            void SetCurrentChunkBreakType(CHUNK_BREAKTYPE yBreakType)
            {
                switch (yBreakType)
                {
                    case CHUNK_BREAKTYPE.CHUNK_NO_BREAK: _currentChunkBreakText = null; break;
                    case CHUNK_BREAKTYPE.CHUNK_EOW: _currentChunkBreakText = " "; break;
                    case CHUNK_BREAKTYPE.CHUNK_EOS: _currentChunkBreakText = "\r"; break;
                    case CHUNK_BREAKTYPE.CHUNK_EOP: _currentChunkBreakText = "\r\n"; break;
                    case CHUNK_BREAKTYPE.CHUNK_EOC: _currentChunkBreakText = "\r\n\r\n";  break;
                }
            }
            #endregion

            while (!_done && charsRead < yCount)
            {
                exitWhileCounter++;

                // This is a hard cap on loop iterations. It leaves the loop without setting _done,
                // so a later Read call starts reading again.
                if (exitWhileCounter > MAX_LOOSE_THRESHOLD)
                {
                    DebugLogE.WriteLine("FilterReader: Fehler wegen zu vieler Wiederholungen für File \"{0}\"!!!", _fileName);
                    break;
                }

                #region Chunk-Zustand auswerten...
                // Characters kept back from a previous chunk are delivered before any new GetChunk
                // or GetText call, so the text order is preserved across Read calls. If they still
                // do not all fit, the unread tail is copied into a new, shorter array.
                if (_charsLeftFromLastRead != null)
                {
                    // Resteinhalt von Null-Terminierter Gesamtstring vom letzten Read-Aufruf (Puffer - Null-Termkey)
                    // übertragen...
                    int thisCopyChars = _charsLeftFromLastRead.Length < (yCount - charsRead) ? 
                        _charsLeftFromLastRead.Length : (yCount - charsRead);
                    Array.Copy(_charsLeftFromLastRead, 0, yCharArrayToFill, yOffset + charsRead, thisCopyChars);
                    charsRead += thisCopyChars;
                    if (thisCopyChars < _charsLeftFromLastRead.Length)
                    {
                        char[] newLeft = new char[_charsLeftFromLastRead.Length - thisCopyChars];
                        Array.Copy(_charsLeftFromLastRead, thisCopyChars, newLeft, 0, newLeft.Length);
                        _charsLeftFromLastRead = newLeft;
                    }
                    else
                    {
                        _charsLeftFromLastRead = null;
                    }
                } 
                else
                {
                    if (!_currentChunkValid)
                    {
                        IFilterReturnCodes code = _filterLoaderLoadResult.FilterImplementation.GetChunk(out _currentChunk);

                        if (code == 0)
                        {
                            _currentChunkFlags = _currentChunk.flags;

                            if ((_currentChunkFlags & CHUNKSTATE.CHUNK_TEXT) != 0)
                            {
                                _currentChunkValid = true;
                                _firstReadInCurrentChunk = true;

                                if (_currentChunk.attribute.guidPropSet == PROPSET_STORAGE)
                                {
                                    SetCurrentChunkBreakType(_currentChunk.breakType);
                                }
                                else if (_currentChunk.attribute.guidPropSet == PROPSET_OFFICE && _currentChunk.attribute.psProperty.ulKind == 1)
                                {
                                    // Office summary properties get a German label instead of a
                                    // break text. For these properties _currentChunkBreakText is
                                    // not updated, so the previous chunk's break text stays in
                                    // effect.
                                    switch (_currentChunk.attribute.psProperty.propid)
                                    {
                                        case PROPID_OFFICE_TITLE: WriteToArrayToFill("Titel: "); break;
                                        case PROPID_OFFICE_SUBJECT: WriteToArrayToFill("Betreff: "); break;
                                        case PROPID_OFFICE_AUTHOR: WriteToArrayToFill("Autor: "); break;
                                        case PROPID_OFFICE_COMMENTS: WriteToArrayToFill("Kommentar:\r\n"); break;
                                        case PROPID_OFFICE_KEYWORDS: WriteToArrayToFill("Stichwörter:\r\n"); break;
                                        default: SetCurrentChunkBreakType(_currentChunk.breakType); break;
                                    }
                                }
                                else
                                {
                                    SetCurrentChunkBreakType(_currentChunk.breakType);
                                }
                            }
                        }
                        else
                        {
                            _currentChunkValid = false;
                        }

                        // getChunkErrors is local to this call, so with a limit of 1 the read ends
                        // only on the second FILTER_E_END_OF_CHUNKS within the same Read call.
                        if (code == IFilterReturnCodes.FILTER_E_END_OF_CHUNKS)
                            getChunkErrors++;

                        if (getChunkErrors > MAX_GETCHUNK_ERRORS_BEFORE_EXIT)
                            _done = true;

                        // If GetChunk gives no usable text chunk and reports the same idChunk as
                        // on the previous iteration, the loop stops instead of asking for the same
                        // chunk again.
                        if (!_currentChunkValid && !_done && _currentChunk.idChunk == lastChunkID)
                            _done = true;

                        lastChunkID = _currentChunk.idChunk;
                    }
                    #endregion

                    #region Chunk-Testzustand auswerten...
                    if (_currentChunkValid && (_currentChunkFlags & CHUNKSTATE.CHUNK_TEXT) != 0)
                    {
                        uint chunkBufferLength = (uint)(yCount - charsRead);
                        // The buffer length requested from GetText is the caller's remaining
                        // space, clamped to at least 8192 and at most 42493 minus 4 (42489). Text
                        // beyond the remaining space is carried over through
                        // _charsLeftFromLastRead.
                        if (chunkBufferLength < 8192)
                            chunkBufferLength = 8192;
                        const uint STACK_PROTECTION_NAME_LEN = 4;
                        if ((chunkBufferLength + STACK_PROTECTION_NAME_LEN) > 42493)
                            chunkBufferLength = 42493 - STACK_PROTECTION_NAME_LEN;
                        // The array has four slots beyond the length given to GetText. The
                        // FILTER_S_LAST_TEXT branch writes "\r\n" at chunkBufferLength and
                        // chunkBufferLength + 1, which stays in bounds only because of these
                        // reserved slots.
                        char[] chunkBuffer = new char[chunkBufferLength + STACK_PROTECTION_NAME_LEN];
                        IFilterReturnCodes code = _filterLoaderLoadResult.FilterImplementation.GetText(ref chunkBufferLength, chunkBuffer);

                        if (code == 0 || code == IFilterReturnCodes.FILTER_S_LAST_TEXT)
                        {
                            if (code == IFilterReturnCodes.FILTER_S_LAST_TEXT)
                            {
                                chunkBuffer[chunkBufferLength] = '\r';
                                chunkBufferLength++;
                                chunkBuffer[chunkBufferLength] = '\n';
                                chunkBufferLength++;
                            }

                            int copyChars = (int)chunkBufferLength;
                            // If there's something to return, preceed with Break-Text...
                            if (_firstReadInCurrentChunk)
                            {
                                _firstReadInCurrentChunk = false;
                                if ((_currentChunkBreakText != null) && (copyChars > 0))
                                {
                                    WriteToArrayToFill(_currentChunkBreakText);
                                }
                            }

                            // Write as much as possible and remember the rest for the next read call...
                            if ((copyChars + charsRead) > yCount)
                            {
                                // Chunk text that does not fit is split. For example, with yCount
                                // 100, charsRead 90 and copyChars 30, charsLeft is 20: 10
                                // characters go into the caller's array now and the last 20 are
                                // kept for the next Read call.
                                int charsLeft = copyChars + charsRead - yCount;
                                _charsLeftFromLastRead = new char[charsLeft];
                                Array.Copy(chunkBuffer, copyChars - charsLeft, _charsLeftFromLastRead, 0, charsLeft);
                                copyChars -= charsLeft;
                            }
                            else
                            {
                                _charsLeftFromLastRead = null;
                            }

                            Array.Copy(chunkBuffer, 0, yCharArrayToFill, yOffset + charsRead, copyChars);
                            charsRead += copyChars;
                        }

                        // These codes end the current chunk, so the next iteration asks GetChunk
                        // for a new one. Other GetText results keep the chunk and read from it
                        // again.
                        if (code == IFilterReturnCodes.FILTER_S_LAST_TEXT || code == IFilterReturnCodes.FILTER_E_NO_MORE_TEXT ||
                            code == IFilterReturnCodes.FILTER_E_NO_TEXT)
                        {
                            _currentChunkValid = false;
                        }
                    }
                }
                #endregion
            }

            // This counter accumulates over all Read calls and is what decides whether the
            // reload-and-retry path below may run.
            _charCountEverReturned += charsRead;

            // When the whole read has produced no characters and the filter is done, the filter is
            // reloaded once with the extra APPLY_*_ATTRIBUTES flags and the read is repeated.
            // _filterInitializedCount makes this happen at most once per reader, which bounds the
            // recursion to one level.
            if ((_charCountEverReturned <= 0) && _done && _filterInitializedCount <= 0)
            {
                // Wenn noch nichts zurückgegeben wurde, mit anderem IFilter versuchen (keine EndloseSchleifen erwünscht)...
                if (_filterLoaderLoadResult != null)
                    _filterLoaderLoadResult.Dispose();

                _filterLoaderLoadResult = null;

                // Bestimmte OFFICE-Dateien kann man z.B. nur im Office-Style scannen...
                const IFILTER_INIT INIT_VALUES =
                    IFILTER_INIT.IFILTER_INIT_CANON_PARAGRAPHS |
                    IFILTER_INIT.IFILTER_INIT_HARD_LINE_BREAKS |
                    IFILTER_INIT.IFILTER_INIT_CANON_HYPHENS |
                    IFILTER_INIT.IFILTER_INIT_CANON_SPACES |
                    IFILTER_INIT.IFILTER_INIT_APPLY_INDEX_ATTRIBUTES | 
                    IFILTER_INIT.IFILTER_INIT_APPLY_CRAWL_ATTRIBUTES | 
                    IFILTER_INIT.IFILTER_INIT_APPLY_OTHER_ATTRIBUTES | 
                    IFILTER_INIT.IFILTER_INIT_SEARCH_LINKS |
                    IFILTER_INIT.IFILTER_INIT_FILTER_OWNED_VALUE_OK;

                _filterLoaderLoadResult =
                    InternalFilterLoader.Worker.LoadAndInitIFilter(this, _fileName, INIT_VALUES, false);
                _filterInitializedCount++;
                _done = false;

                return InternRead(yCharArrayToFill, yOffset, yCount);
            }

            return charsRead;
        }
        /// <summary>
        /// Liefert einen DLL-Namen, einen Klassenname und ein Guid vom verwendeten OLE-Filter.
        /// </summary>
        public FilterDllInformation FilterLoadInfo
        {
            // This returns the current load result, which is null before a filter is loaded, after
            // Dispose, and after a reload that found nothing.
            get { return _filterLoaderLoadResult; }
        }
        #endregion
    }
    [Serializable]
    public class ResolvePersistantHandlerClassIDEventArgs : EventArgs
    {
        private string _persistentHandlerClassID = "";
        private string _fileExtension = "";

        public ResolvePersistantHandlerClassIDEventArgs(string yFileExtension)
        {
            _fileExtension = yFileExtension;
        }

        public string PersistentHandlerClassID { get { return _persistentHandlerClassID; } set { _persistentHandlerClassID = value; } }

        public string FileExtension { get { return _fileExtension; } }
    }
    /// <summary>
    /// Diese Ergebnisklasse für den IFilter-Zugriff hält IFilter-Meta-Informationen und den extarhierten Text bereit.
    /// Bietet zusätzlich folgenden Service: Sollte dieses Objekt komplett gelöscht werden (Dispose),
    /// wird selbstständig der zugrundeliegende Temp-Directory-Bereich (in Abhängigkeit von ChangeIsCriticalSection)
    /// aufgeräumt.
    /// </summary>
    [DebuggerDisplay("{GetDebuggerDisplay(),nq}")]
    public sealed class FilterReaderResult : MarshalByRefWithLifetimeManagement
    {
        private bool _hasNoIFilter;
        private FilterDllInformation _dllInfos;

        /// <summary>
        /// Eine Instanz für ein leeres Ergebnis erstellen.
        /// </summary>
        /// <param name="yHasNoIFilter">Es konnte kein IFilter gefunden werden.</param>
        /// <returns>Eine neue Instanz.</returns>
        public static FilterReaderResult CreateEmptyResult(bool yHasNoIFilter)
        {
            // This creates an empty result whose text stream is empty.
            return new FilterReaderResult() { HasNoIFilter = yHasNoIFilter };
        }
        /// <summary>
        /// Eine Instanz für ein volles Ergebnis erstellen...
        /// </summary>
        /// <param name="yHasNoIFilter">Ergebnis für die Frage, ob IFilter vorhanden</param>
        /// <param name="yDLLInfos">Info-Objekt für gefundenen IFilter</param>
        /// <param name="yTTSPlainText">Stream mit Text des extrahierten Contents</param>
        /// <returns>Eine neue Instanz mit Daten im Result-Buffer-Inhalt.</returns>
        public static FilterReaderResult CreateFilledResult(bool yHasNoIFilter, FilterDllInformation yDLLInfos, TextTransferStream yTTSPlainText)
        {
            FilterReaderResult resultingResult = new FilterReaderResult()
            {
                HasNoIFilter = yHasNoIFilter,
                _dllInfos = yDLLInfos
            };
            // The text is copied into this result's own stream, so the result does not depend on
            // yTTSPlainText afterwards.
            resultingResult.Text.FillFromOtherTextTransferStream(yTTSPlainText);
            return resultingResult;
        }

        internal FilterReaderResult()
        {
        }
        protected override void Dispose(bool yInDispose)
        {
            // Disposing the result also disposes its text stream, so Text, DataLength and the
            // debugger display must not be used afterwards.
            base.Dispose(yInDispose);
            if (_tttext != null) _tttext.Dispose();
            _tttext = null;
        }
        /// <summary>
        /// True, wenn kein IFilter gefunden wurde. Ergebnis-Streams sind dann leer.
        /// </summary>
        public bool HasNoIFilter { get { return _hasNoIFilter; } set { _hasNoIFilter = value; } }
        /// <summary>
        /// Informationen zum gefunden und von ihm benutzten IFilter...
        /// </summary>
        public FilterDllInformation DllInfos { get { return _dllInfos; } set { _dllInfos = value; } }
        /// <summary>
        /// Die Anzahl von Bytes, im gesamten dekomprimierten Stream stehen. Möglich, daß dies deutlich
        /// geringer ist als die tatsächliche Datei-Größe, wenn in den gelieferten Streams Text aus
        /// abhängigen Streams fehlt.
        /// </summary>
        public long DataLength { get { return _tttext.DataLength; } }
        /// <summary>
        /// Debug-Hilfe als Anzeige im Type-Grid.
        /// </summary>
        /// <returns>Text für Debug-Hilfe-Anzeige.</returns>
        private string GetDebuggerDisplay()
        {
            if (HasNoIFilter)
                return "HasNoIFilter";
            if (DllInfos != null)
                return "DataLength=" + DataLength.FormatKBSize() +
                    " ClassName=" + DllInfos.ClassName + " " +
                    string.Format("ClassID={0} ", DllInfos.ClassID) +
                    "Dll=" + DllInfos.DllName;
            else
                return "DataLength=" + DataLength.FormatKBSize() +
                    " <No DLL Infos>";
        }
        private TextTransferStream _tttext = new TextTransferStream();
        /// <summary>
        /// Der Stream, der den Inhalt aller Text-Blöcke hält (mit Trennzeichen \r\n\r\n).
        /// </summary>
        public TextTransferStream Text { get { return _tttext; } }
    }
    #endregion

    #region Sonstige Tests...
    public class TestForIFilter
    {
        [STAThread]
        public static void Main()
        {
            Form frmTest = new Form();
            Button btCallIt = new Button();
            frmTest.Controls.Add(btCallIt);
            btCallIt.Text = "IFIlter!!!";
            btCallIt.Click += new EventHandler(btCallIt_Click);
            // OLE is initialized for this STA thread before the form runs, because the filters are
            // COM objects.
            Application.OleRequired();
            Application.Run(frmTest);
          
            DebugLog.Flush();

            // Manuelles Löschen von Worker-Objekt-Referenzen bei ordinärem Programmende 
            // ohne IFilterNutzungsdefinition vor Programmende...
            FilterReader.ShutdownIFilterEngine();
        }

        private static void btCallIt_Click(object sender, EventArgs e)
        {
            #region Optionen wählen...
            // These static options are changed for the whole process before the test file is
            // filtered.
            InternalFilterLoader.USE_CLSID_FOXIT_IFILTER_AS_PREFERRED = true;
            InternalFilterLoader.USE_SYSTEM32_OFFICE_FILTER_DLL_GETTER = () => true;
            // Für Word-Dokument-IFilter mit IStreams arbeiten um Filter STARK zu beschleunigen (Word-Filter-Besonderheit)!
            InternalFilterLoader.USE_IFILESTREAM_IMPLEMENTATION_AS_PREFERRED_GETTER = () => true;
            FilterReader.IFILTER_BIG_FILES_IN_ANOTHER_APPDOMAIN_GETTER = () => true;
            #endregion

            string testFile = "";
						testFile = @"P:\CALNETEC.NET\TestDokumente\Ladung Ladung zu einem bestimmten Termin.pdf";

            RunIFiltering(ref testFile, false);
        }
        private static void RunIFiltering(ref string yFilePath, bool ySilent)
        {
            if (!ySilent)
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.FileName = yFilePath;
                    if (ofd.ShowDialog() == DialogResult.OK)
                        yFilePath = ofd.FileName;
                    else
                        yFilePath = "";
                }
            }

            // A path that is empty or only whitespace is skipped.
            if (!StringHelpers.IsNullOrEmptyTrimmed(yFilePath))
            {
                RunIFiltering(yFilePath);
            }
        }
        private static void RunIFiltering(string yFilePath)
        {
            // The result owns its text stream and is disposed here once the first 10000 characters
            // have been logged.
            using (FilterReaderResult readerResult = FilterReader.GetFileIFilterResult(yFilePath))
            {
                if (!readerResult.HasNoIFilter)
                { DebugLogI.WriteLine("Text:" + readerResult.Text.ReadTextBLOBSubString(0, 10000)); }
                else
                { DebugLogW.WriteLine("Hat keinen Filter!!!"); }
            }
        }
    }
    #endregion
}
