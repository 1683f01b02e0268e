/*
 * Runs one HTTP download at a time on a worker thread while the caller blocks, then hands the body
 * and response metadata back through a PELMETRAWebClientDownloadResult. DownloadToStream copies
 * the request's method, form parameters, cookies and encoding into instance fields, starts
 * InternPerformDownloadData through an asynchronous delegate and waits on a ManualResetEvent. The
 * worker builds the HttpWebRequest in CreateWebRequest, streams the response into a
 * TransferStream, and reports through OnDownloadProgressChanged and OnDownloadDataCompleted. Those
 * handlers write into the shared DownloadState, signal the event and raise the public events. The
 * last response headers and cookies are shared between both threads and describe only the most
 * recent download.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WCF
{
    public abstract class PELMETRAWebClientEx : MarshalByRefWithLifetimeManagement, IWebClientWithAdvancedParameters
    {
        /// <summary>
        /// These distinct objects are only keys into _events, so each event keeps its own handler
        /// chain in one EventHandlerList.
        /// </summary>
        private object _eventKeyDownloadProgressChanged = new object();
        private object _eventKeyDownloadCompleted = new object();
        private EventHandlerList _events = new EventHandlerList();

        private IWebProxy _proxy = null;
        private ICredentials _credentials = null;
        private Encoding _encoding = System.Text.Encoding.UTF8;
        private X509CertificateCollection _clientCertificates = new X509CertificateCollection();

        /// <summary>
        /// Guards the hand-over of _currentState and the reset or set of _mevDownloadComplete
        /// between the waiting caller and the worker thread.
        /// </summary>
        private object _syncRoot = new object();
        private bool _busy = false;
        /// <summary>
        /// Reset by DownloadToStream before each download and set by OnDownloadDataCompleted, but
        /// only for the state that is still current.
        /// </summary>
        private ManualResetEvent _mevDownloadComplete = new ManualResetEvent(false);
        private DownloadState _currentState = null;

        /// <summary>
        /// Serves both as the caller's wait deadline and, doubled, as the copy timeout inside the
        /// worker: one hour of waiting allows two hours of copying.
        /// </summary>
        private TimeSpan _downloadTimeOut = TimeSpan.FromHours(1);

        /// <summary>
        /// Replaced on the worker thread after each response and read by DownloadToStream once the
        /// wait ends; null until the first response or after ResetLastResponseHttpHeaders.
        /// </summary>
        private WebHeaderCollection _lastResponseHeaders = null;
        private CookieCollection _lastResponseCookies = null;

        /// <summary>
        /// Applied unchanged to every request built by CreateWebRequest; DownloadToStream does not
        /// reset it between downloads.
        /// </summary>
        private WebHeaderCollection _requestHeaders = new WebHeaderCollection();
        private CookieCollection _requestCookies = new CookieCollection();

        /// <summary>
        /// Overwritten by DownloadToStream from each request, so values set directly on the client
        /// are replaced at the next download.
        /// </summary>
        private PELMETRAWebClientDownloadMethod _method = PELMETRAWebClientDownloadMethod.GET;
        private NameValueCollection _postParameters = new NameValueCollection();
        private bool _overrideUseHttp10 = false;
        private bool _overridePrevent100Continue = false;
        private bool _useRealPreAuthentication = false;
        private string _realPreAuthenticationUserName = null;
        private string _realPreAuthenticationPassWord = null;

        private PELMETRAWebClientDistinguisher _disti = null;
        /// <summary>
        /// Tracks every TransferStream created by the worker until HandleDisposeStream disposes and
        /// unregisters it.
        /// </summary>
        private ManagedResourceDisposer _mrd = new ManagedResourceDisposer();

        public PELMETRAWebClientEx(PELMETRAWebClientDistinguisher yDisti)
            : base()
        {
            _disti = yDisti;
        }

        /// <summary>
        /// Tears down the certificate list, wait handle, event list and stream tracker after the
        /// base class has run its own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_clientCertificates != null)
                _clientCertificates.Clear();
            _clientCertificates = null;

            if (_mevDownloadComplete != null)
                _mevDownloadComplete.Close();
            _mevDownloadComplete = null;

            if (_events != null)
                _events.Dispose();
            _events = null;

            if (_mrd != null)
                _mrd.Dispose();

            _mrd.Dispose();
        }

        public event PELMETRADownloadDataCompletedEventHandler DownloadCompleted
        {
            add { Events.AddHandler(_eventKeyDownloadCompleted, value); }
            remove { Events.RemoveHandler(_eventKeyDownloadCompleted, value); }
        }

        /// <summary>
        /// True as soon as at least one handler is attached, because EventHandlerList returns null
        /// for a key with no handlers.
        /// </summary>
        protected bool IsHookedDownloadCompleted()
        {
            return Events[_eventKeyDownloadCompleted] != null;
        }

        /// <summary>
        /// Invokes the combined delegate on the calling thread; for downloads this is the worker
        /// thread, not the thread blocked in DownloadToStream.
        /// </summary>
        private void RaiseDownloadCompleted(object ySender, PELMETRADownloadDataCompletedEventArgs yArgs)
        {
            PELMETRADownloadDataCompletedEventHandler delegt = Events[_eventKeyDownloadCompleted] as PELMETRADownloadDataCompletedEventHandler;
            if (delegt != null)
                delegt(ySender, yArgs);
        }


        public event PELMETRADownloadProgressChangedEventHandler DownloadProgressChanged
        {
            add { Events.AddHandler(_eventKeyDownloadProgressChanged, value); }
            remove { Events.RemoveHandler(_eventKeyDownloadProgressChanged, value); }
        }

        protected bool IsHookedDownloadProgressChanged()
        {
            return Events[_eventKeyDownloadProgressChanged] != null;
        }

        private void RaiseDownloadProgressChanged(object ySender, PELMETRADownloadProgressChangedEventArgs yArgs)
        {
            PELMETRADownloadProgressChangedEventHandler delegt = Events[_eventKeyDownloadProgressChanged] as PELMETRADownloadProgressChangedEventHandler;
            if (delegt != null)
                delegt(ySender, yArgs);
        }


        public IWebProxy Proxy
        {
            get { return _proxy; }
            set { _proxy = value; }
        }

        public ICredentials Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }

        /// <summary>
        /// Recreated on demand, so attaching a handler after Dispose has nulled _events starts a
        /// new, empty list.
        /// </summary>
        protected EventHandlerList Events
        {
            get
            {
                if (_events == null)
                    _events = new EventHandlerList();

                return _events;
            }
        }

        public X509CertificateCollection ClientCertificates
        {
            get { return _clientCertificates; }
        }

        public object SyncRoot
        {
            get { return _syncRoot; }
        }

        public TimeSpan DownloadTimeOut
        {
            get { return _downloadTimeOut; }
            set { _downloadTimeOut = value; }
        }

        public bool Busy
        {
            get { return _busy; }
        }

        public PELMETRAWebClientDistinguisher Distinguisher
        {
            get { return _disti; }
        }
        #region IWebClientWithAdvancedParameters Members

        public PELMETRAWebClientDownloadMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public NameValueCollection PostParameters
        {
            get { return _postParameters; }
        }
        #endregion

        #region Ausführungszeile

        /// <summary>
        /// Builds and, for POST, already sends the request body. It returns null when the URI does
        /// not map to an HttpWebRequest, which skips every setting below. Credentials and proxy are
        /// copied only when set, so the request's own defaults stay otherwise.
        /// </summary>
        private HttpWebRequest CreateWebRequest(Uri yAddress)
        {
            HttpWebRequest result = System.Net.WebRequest.Create(yAddress) as HttpWebRequest;
            if (result != null)
            {
                if (_credentials != null)
                    result.Credentials = _credentials;
                if (_proxy != null)
                    result.Proxy = _proxy;

                // WebName yields the lowercase IANA name, for example "utf-8" for UTF8, which also
                // names the encoding used for the POST body below.
                result.Headers[HttpRequestHeader.ContentEncoding] = _encoding.WebName;

                // Zertifikate 
                result.ClientCertificates.Clear();
                // The request's certificate list is cleared first, so only certificates from
                // ClientCertificates are offered.
                foreach (X509Certificate cert in _clientCertificates)
                {
                    result.ClientCertificates.Add(cert);
                }



                // Custom headers are copied by name and may override the Content-Encoding value
                // set just above.
                if (_requestHeaders != null && _requestHeaders.Count > 0)
                {
                    // Header-Werte setzen. Es wird alles als UTF-8 angenommen.
                    foreach (string name in _requestHeaders.AllKeys)
                    {
                        result.Headers[name] = _requestHeaders[name];
                    }
                }

                // A container is created only when there are cookies to send; the response cookies
                // read later come from HttpWebResponse.Cookies.
                if (_requestCookies != null && _requestCookies.Count > 0)
                {
                    if (result.CookieContainer == null)
                        result.CookieContainer = new CookieContainer();

                    // Cookings in Container stecken.
                    foreach (Cookie ck in _requestCookies)
                        result.CookieContainer.Add(ck);
                }

                if (_overrideUseHttp10)
                {
                    result.ProtocolVersion = new Version(1, 0);
                }

                if (_overridePrevent100Continue)
                {
                    // ServicePoint is shared by requests to the same host and port, so turning
                    // this off also affects other requests to that endpoint.
                    result.ServicePoint.Expect100Continue = false;
                }

                // Reads the client's Method, which DownloadToStream has just copied from the
                // request; any value other than POST falls back to GET.
                switch (this.Method)
                {
                    case PELMETRAWebClientDownloadMethod.GET:
                        {
                            result.Method = "GET";
                            break;
                        }
                    case PELMETRAWebClientDownloadMethod.POST:
                        {
                            result.Method = "POST";
                            using (MemoryStream ms = new MemoryStream())
                            using (StreamWriter sw = new StreamWriter(ms, _encoding))
                            {
                                // Joins every value of every key with '&' after URL-encoding both
                                // parts. For example, a=["1","2"] and b=["x y"] produce
                                // "a=1&a=2&b=x+y".
                                bool first = true;
                                foreach (string key in PostParameters.AllKeys)
                                {
                                    foreach (string value in PostParameters.GetValues(key))
                                    {
                                        if (first)
                                        {
                                            first = false;
                                        }
                                        else
                                        {
                                            sw.Write("&");
                                        }
                                        sw.Write("{0}={1}", HttpUtility.UrlEncode(key), HttpUtility.UrlEncode(value));
                                    }
                                }

                                // The writer must be flushed before ms.Length is read, or buffered
                                // characters would be missing from the length and the body.
                                sw.Flush();
                                ms.Flush();

                                // Länge des POST-Strings ermitteln
                                result.ContentLength = ms.Length;

                                // Der POST-String wird als "application/x-www-form-urlencoded" geschickt.
                                result.Accept = "*/*";
                                result.ContentType = "application/x-www-form-urlencoded";
                                result.UserAgent = "CALNETEC WinCaus.net";

                                // ContentLength must already be set before the request stream is
                                // opened; once this block ends, the body has been written and the
                                // request is committed.
                                using (Stream writeStream = result.GetRequestStream())
                                {
                                    // den POST-String senden
                                    byte[] postBytes = ms.ToArray();
                                    writeStream.Write(postBytes, 0, postBytes.Length);
                                }
                            }

                            break;
                        }
                    default:
                        {
                            result.Method = "GET";
                            break;
                        }
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Blocking download into yResultToFill. It returns true only when bytes arrived, the
        /// download was neither cancelled nor failed, and no exception reached the sub-listener.
        /// Failures, including a call while another download is running, are recorded in the
        /// listener instead of being thrown to the caller.
        /// </summary>
        public bool DownloadToStream(PELMETRAWebClientDownloadResult yResultToFill, ExceptionListener yListener)
        {
            bool result = false;
            ExceptionListener listener = yListener.NewSubListener("DownloadToStream");

            try
            {
                // A second call made while a download is running throws here and lands in the
                // catch below, so that call returns false.
                if (_busy)
                    throw new System.SystemException("Der PELMETRAWebClientEx ist bereits beschäftigt!");
                _busy = true;

                PELMETRAWebClientDownloadRequest request = yResultToFill.Request;



                // Angaben für den Abruf ermitteln, Datenstrom vorbereiten
                DownloadState state = new DownloadState(yResultToFill, listener);
                yResultToFill.TransferStream.ClearContent();

                // ManualResetEvent zurücksetzen, so dass wir warten können.
                lock (_syncRoot)
                {
                    // The new state becomes current and the event is reset together, so only this
                    // download's completion can release the wait below.
                    _currentState = state;
                    _mevDownloadComplete.Reset();
                }


                #region PELMETRAWebClinet-Properties kopieren

                // A relative or malformed URL throws here; the exception is recorded in the
                // listener and the method returns false.
                Uri url = new Uri(request.Url);

                this.Method = request.Method;
                // Deep-cloned so that changes made to the request's parameters during the download
                // cannot alter the body being built.
                _postParameters = DeepCloner.CloneWithSerialize(request.PostParameters);

                _requestCookies = new CookieCollection();
                foreach (Cookie ck in yResultToFill.Request.Cookies)
                {
                    this._requestCookies.Add(ck);
                }

                // For GET the encoding stays whatever an earlier POST left, which still sets the
                // Content-Encoding header.
                if (yResultToFill.Request.Method == PELMETRAWebClientDownloadMethod.POST)
                    _encoding = yResultToFill.Request.PostParameterContentEncoding;

                #endregion


                // Download anstosen
                DownloadDataAsync(url, state);

                // Wir warten, bis das Ereignis DownloadDataCompleted signalisiert, dass alles erledigt ist.
                DateTime endTimeOut = DateTime.Now.Add(this.DownloadTimeOut);
                // Polls in 500 ms steps so the deadline can be checked between waits; a signalled
                // event ends the loop at once.
                while (!_mevDownloadComplete.WaitOne(500))
                {
                    if (DateTime.Now > endTimeOut)
                    {
                        // On timeout the worker is only asked to stop and is not awaited. If it
                        // has not completed, BytesLoaded is still 0 and the call returns false.
                        state.ShouldCancel = true;
                        break;
                    }
                }

                #region Download ausgewertet

                // Rethrowing sends the worker's exception into the catch below, so it ends up in
                // the listener rather than escaping.
                if (state.Error != null)
                {
                    throw state.Error;
                }
                else if (state.DownloadCancelled)
                {
                    result = false;
                }
                else
                {
                    // An empty body counts as failure even when the request itself succeeded.
                    result = state.BytesLoaded > 0;

                    // Content-Type übernehmen
                    if (_lastResponseHeaders != null)
                    {
                        // Every header name is copied first; ContentType is then taken from the
                        // same snapshot, which gives null when the response had no Content-Type.
                        foreach (string k in _lastResponseHeaders.AllKeys)
                            yResultToFill.Headers[k] = _lastResponseHeaders[k];
                        yResultToFill.ContentType = _lastResponseHeaders[HttpResponseHeader.ContentType];
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                _busy = false;
            }

            // A true download result is still reported as false if any exception was recorded
            // during the call.
            return result && !listener.HasCatchedExceptions;
        }


        private delegate void DownloadDataAsyncDelegate(Uri yURL, DownloadState yState);

        /// <summary>
        /// BeginInvoke runs InternPerformDownloadData on a thread-pool thread. The IAsyncResult is
        /// ignored, so completion is seen only through the state object and the wait event.
        /// </summary>
        private IAsyncResult DownloadDataAsync(Uri yURL, DownloadState yState)
        {
            // Den Download asynchron ausführen, damit das DownloadCompleted-Event feuert.
            DownloadDataAsyncDelegate ausf = new DownloadDataAsyncDelegate(this.InternPerformDownloadData);
            return ausf.BeginInvoke(yURL, yState, null, null);
        }

        /// <summary>
        /// Runs on the worker thread. Both success and any exception end in
        /// OnDownloadDataCompleted, which signals the waiting caller; the exception is passed in
        /// the completion arguments rather than thrown.
        /// </summary>
        private void InternPerformDownloadData(Uri yURL, DownloadState yState)
        {
            try
            {
                HttpWebRequest req = CreateWebRequest(yURL);
                HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                if (resp != null)
                {
                    // Copied into new collections so the snapshot stays readable after the
                    // response is closed.
                    _lastResponseHeaders = new WebHeaderCollection();
                    foreach(string k in resp.Headers.AllKeys)
                    {
                        _lastResponseHeaders[k] = resp.Headers[k];
                    }

                    _lastResponseCookies = new CookieCollection();
                    foreach (Cookie ck in resp.Cookies)
                    {
                        _lastResponseCookies.Add(ck);
                    }
                }

                Progress progress = new Progress();
                // HttpWebResponse reports -1 when no Content-Length was sent, which then becomes
                // the initial maximum here.
                progress.MaxCount = Convert.ToInt32(resp.ContentLength);

                TransferStream tfs = TransferStream.CreateInstance();
                // Registered so the client still owns the stream until OnDownloadDataCompleted
                // hands it to HandleDisposeStream.
                _mrd.Register(tfs);
                using (Stream s = resp.GetResponseStream())
                {
                    // The progress callback converts each update into event arguments carrying
                    // yState. yState also implements ICancelSource, so the copy can see
                    // ShouldCancel set by the caller's timeout or by the request's cancel source.
                    StreamHelper.WriteStreamToStreamWithKnownLength(s, tfs, resp.ContentLength, TimeSpan.FromSeconds(this.DownloadTimeOut.TotalSeconds * 2),
                        new ProgressHandlerDelegate(delegate(object sender, IProgress yProgress)
                        {
                            // über den Fortschritt informieren.
                            if (yProgress != null)
                            {
                                PELMETRADownloadProgressChangedEventArgs pcea = new PELMETRADownloadProgressChangedEventArgs(yProgress.Count, yProgress.MaxCount, yState);
                                this.OnDownloadProgressChanged(pcea);
                            }
                        }),
                        progress, yState);
                    tfs.Flush();
                    // Rewinding lets the completion handler read the whole body from position 0.
                    tfs.Rewind();

                    // Cancelled mirrors ShouldCancel at the end of the copy, so a cancelled
                    // download reports no stream content to the result.
                    PELMETRADownloadDataCompletedEventArgs dcea = new PELMETRADownloadDataCompletedEventArgs(tfs, null, yState.ShouldCancel, yState);
                    // fertig mit dem Download. Wir schliessen ab.
                    this.OnDownloadDataCompleted(dcea);
                }

            }
            catch (Exception ex)
            {
                // With an error, the stream is null and Cancelled is false, so
                // OnDownloadDataCompleted records only the error.
                PELMETRADownloadDataCompletedEventArgs dcea = new PELMETRADownloadDataCompletedEventArgs(null, ex, false, yState);
                // fertig mit dem Download. Wir schliessen ab.
                this.OnDownloadDataCompleted(dcea);
            }
        }

        /// <summary>
        /// Writes the outcome into the DownloadState, forces progress to 100 percent, copies
        /// cookies and releases the waiting caller. It then raises DownloadCompleted and always
        /// disposes the temporary stream afterwards, so handlers may read Stream only while they
        /// run.
        /// </summary>
        private void OnDownloadDataCompleted(PELMETRADownloadDataCompletedEventArgs yArgs)
        {
            DownloadState state = yArgs.UserState as DownloadState;
            if (state != null)
            {
                // Der Status wird im DownloadState-Objekt festgehalten.
                if (yArgs.Error != null)
                {
                    state.Error = yArgs.Error;
                }
                else
                {
                    state.DownloadCancelled = yArgs.Cancelled;
                    // Only an uncancelled download with a stream fills the result; the byte count
                    // is taken from the stream length, not from Content-Length.
                    if (!(yArgs.Cancelled) && yArgs.Stream != null)
                    {
                        // Nach dem Download ist der Fortschritt in der Regel zu 100% vorhanden. Aus Sicherheitsgründen 
                        // setzen wir die Felder Count und MaxCount aber immer noch einmal auf den aktuellen Stand der Länge des Streams.
                        state.Request.Progress.MaxCountL = yArgs.Stream.Length;
                        state.Request.Progress.CountL = yArgs.Stream.Length;
                        state.SetProgress();

                        // Die Streams in den Transferstream übernehmen.
                        state.ResultToFill.TransferStream.ReadFrom(yArgs.Stream);
                        // The cast keeps only the low 32 bits for bodies of 2 GB or more.
                        state.BytesLoaded = (int)yArgs.Stream.Length;
                    }
                }

                // Den Progress bei Bedarf auf 100% setzen.
                if (state.Request.Progress != null && state.Request.Progress.PercentInt < 100)
                {
                    // A missing or unknown size leaves MaxCount at 0 or -1. Raising it to 1 and
                    // then setting Count to 1 reports 100 percent.
                    if (state.Request.Progress.MaxCount <= 0)
                        state.Request.Progress.MaxCount = 1;

                    state.Request.Progress.Count = state.Request.Progress.MaxCount;
                    state.SetProgress();
                }

                // Cookies come from the shared last response, so they are added even when the body
                // copy failed after the response arrived.
                if (_lastResponseCookies != null)
                {
                    foreach (Cookie ck in _lastResponseCookies)
                    {
                        state.ResultToFill.CookiesGot.Add(ck);
                    }
                }
            }

            // Die Mittelung, dass der Download vorbei ist.
            lock (_syncRoot)
            {
                // A completion from an earlier download abandoned after its timeout no longer
                // matches _currentState and does not release a newer wait.
                if (state == _currentState)
                    _mevDownloadComplete.Set();
            }
            try
            {
                // Das Ereignis DownloadCompleted auslösen. Hat jemand ein Detail auszuwerten? 
                RaiseDownloadCompleted(this, yArgs);
            }
            finally
            {
                // Runs even if a handler throws, so the temporary TransferStream is always
                // disposed and unregistered.
                yArgs.DisposeStream(this);
            }
        }



        /// <summary>
        /// Called on the worker for each copy progress update: it mirrors the counts into the
        /// request's Progress, turns a cancel request into ShouldCancel, and forwards the event.
        /// </summary>
        private void OnDownloadProgressChanged(PELMETRADownloadProgressChangedEventArgs yArgs)
        {
            DownloadState state = yArgs.UserState as DownloadState;
            if (state != null)
            {
                // Skips unknown sizes (0 or -1) and sizes that would not fit Convert.ToInt32, so
                // Progress is updated only when the total is known and fits.
                if (yArgs.TotalBytesToReceive > 0 && yArgs.TotalBytesToReceive < Int32.MaxValue)
                {
                    if (state.Request.Progress.MaxCount != Convert.ToInt32(yArgs.TotalBytesToReceive))
                        state.Request.Progress.MaxCount = Convert.ToInt32(yArgs.TotalBytesToReceive);
                    state.Request.Progress.Count = Convert.ToInt32(yArgs.BytesReceived);
                    state.SetProgress();
                }

                // Exceptions from the cancel source are swallowed, so a failing check never
                // cancels or aborts the download.
                if (state.Request.CancelSource != null)
                {
                    try
                    {
                        if (state.Request.CancelSource.ShouldCancel)
                            state.ShouldCancel = true;
                    }
                    catch
                    {
                    }
                }
            }

            // Raised even when UserState is not a DownloadState, so subscribers see every progress
            // update.
            this.RaiseDownloadProgressChanged(this, yArgs);
        }


        public WebHeaderCollection LastResponseHttpHeaders
        {
            get { return _lastResponseHeaders; }
        }

        public bool OverrideUseHttp10
        {
            get { return _overrideUseHttp10; }
            set { _overrideUseHttp10 = value; }
        }

        public bool OverridePrevent100Continue
        {
            get { return _overridePrevent100Continue; }
            set { _overridePrevent100Continue = value; }
        }

        public WebHeaderCollection RequestHttpHeaders
        {
            get { return _requestHeaders; }
        }

        /// <summary>
        /// Lets a caller tell a fresh response apart from a stale one, because the field stays null
        /// until the next response arrives.
        /// </summary>
        public void ResetLastResponseHttpHeaders()
        {
            _lastResponseHeaders = null;
        }

        public bool UseRealPreAuthentication
        {
            get { return _useRealPreAuthentication; }
            set { _useRealPreAuthentication = value; }
        }

        public string RealPreAuthenticationUserName
        {
            get { return _realPreAuthenticationUserName; }
            set { _realPreAuthenticationUserName = value; }
        }

        public string RealPreAuthenticationPassWord
        {
            get { return _realPreAuthenticationPassWord; }
            set { _realPreAuthenticationPassWord = value; }
        }

        /// <summary>Jeder angelegter Stream muss mittels
        /// DisposeStream disposed werden, da sonst für mehrere 100 MB Haiden 
        /// bleiben!
        /// </summary>
        /// <param name="yTFS"></param>
        internal void HandleDisposeStream(TransferStream yTFS)
        {
            // Null is ignored, which covers the error path where the completion arguments carry no
            // stream.
            if (yTFS != null)
            {
                yTFS.Dispose();
                _mrd.UnRegister(yTFS);
            }
        }

        /// <summary>
        /// Per-download bridge between the waiting caller and the worker thread; its ShouldCancel
        /// also serves the stream copy as the cancel source.
        /// </summary>
        private class DownloadState: ICancelSource
        {
            private PELMETRAWebClientDownloadResult _resultToFill;
            private ExceptionListener _listener = null;
            private bool _shouldCancel = false;

            public DownloadState( PELMETRAWebClientDownloadResult yResultToFill, ExceptionListener yListener)
            {
                _listener = yListener;
                _resultToFill = yResultToFill;
            }

            public bool DownloadCancelled { get; set; }

            public Exception Error { get; set; }

            public int BytesLoaded { get; set; }

            public PELMETRAWebClientDownloadResult ResultToFill
            {
                get { return _resultToFill; }
            }

            public PELMETRAWebClientDownloadRequest Request
            {
                get { return _resultToFill.Request; }
            }

            public void SetProgress()
            {
                try
                {
                    Request.SetProgress();
                }
                catch
                {
                }
            }

            public ExceptionListener Listener
            {
                get { return _listener; }
            }

            public bool ShouldCancel
            {
                get { return _shouldCancel; }
                set { _shouldCancel = value; }
            }
        }

        /// <summary>
        /// Compares by the contents of HtInfos, so two instances holding equal key/value pairs
        /// count as the same distinguisher.
        /// </summary>
        [Serializable()]
        public class PELMETRAWebClientDistinguisher
        {
            // Operator overloading for equality
            public static bool operator ==(PELMETRAWebClientDistinguisher a, PELMETRAWebClientDistinguisher b)
            {
                // Casting to object compares references, so these null checks do not call this
                // operator again.
                if (((object)a == null) && ((object)b == null))
                {
                    // both null, return true
                    return true;
                }
                else if (((object)a != null) && ((object)b == null))
                {
                    // a not-null but b is null, return false because they are x different
                    return false;
                }
                else if (((object)a == null) && ((object)b != null))
                {
                    // a is null but b is not, return false because they are x different
                    return false;
                }
                else
                {
                    return a.Equals(b);
                }
            }

            /// <summary>
            /// Mirrors the == operator case by case and negates Equals when both operands are
            /// non-null.
            /// </summary>
            public static bool operator !=(PELMETRAWebClientDistinguisher a, PELMETRAWebClientDistinguisher b)
            {
                if (((object)a == null) && ((object)b == null))
                {
                    // both null, return false
                    return false;
                }
                else if (((object)a != null) && ((object)b == null))
                {
                    // a not-null but b is null, return true because they are x different
                    return true;
                }
                else if (((object)a == null) && ((object)b != null))
                {
                    // a is null but b is not, return true because they are x different
                    return true;
                }
                else
                {
                    return !a.Equals(b);
                }
            }

            private System.Collections.Hashtable _htInfos = new System.Collections.Hashtable();

            public PELMETRAWebClientDistinguisher() { }

            public Hashtable HtInfos
            {
                get { return _htInfos; }
            }

            /// <summary>
            /// Adds the hash codes of non-null keys and their non-null values and divides by how
            /// many were added. For example, one key with hash 10 and value hash 20 gives (10 + 20)
            /// / 2 = 15. An empty table gives 0.
            /// </summary>
            public override Int32 GetHashCode()
            {
                Int64 bsummeaufsumme = 0;
                Int32 aufsumme = 0;

                foreach (object key in _htInfos.Keys)
                {
                    if (key != null)
                    {
                        bsummeaufsumme += key.GetHashCode();
                        aufsumme++;

                        object htVal = _htInfos[key];
                        if (htVal != null)
                        {
                            bsummeaufsumme += htVal.GetHashCode();
                            aufsumme++;
                        }
                    }
                }

                if (aufsumme == 0)
                    return 0;

                // Summing in Int64 keeps the intermediate total from overflowing before the
                // division.
                return (int)(bsummeaufsumme / aufsumme);
            }

            /// <summary>
            /// Returns true only when both tables hold the same keys and each key maps to values
            /// that are both null or equal in both directions. Each pass visits every key without
            /// stopping early.
            /// </summary>
            public override bool Equals(object obj)
            {
                PELMETRAWebClientDistinguisher other = obj as PELMETRAWebClientDistinguisher;

                if (other == null)
                {
                    return false;
                }
                else
                {
                    bool result = true;

                    // zuerst von We nach McGyver...
                    foreach (object key in _htInfos.Keys)
                    {
                        // beginne bei mir und schaue mich bei McGyver um
                        if (!other._htInfos.ContainsKey(key))
                        {
                            result = false;
                        }
                        else
                        {
                            object htVal = _htInfos[key];
                            object otherVal = other._htInfos[key];
                            // Two null values for the same key count as equal and leave result
                            // unchanged.
                            if ((htVal != null) || (otherVal != null))
                            {
                                // null ist am wenigsten wert
                                if ((htVal != null) && (otherVal == null))
                                {
                                    result = false;
                                }
                                else if ((htVal == null) && (otherVal != null))
                                {
                                    result = false;
                                }
                                // wert da drin, dann aber nicht gleich ist der Fall allerwenigsten wert
                                else if ((!htVal.Equals(otherVal)) || (!otherVal.Equals(htVal)))
                                {
                                    result = false;
                                }
                            }
                        }
                    }

                    // dann von McGyver nach We schauen
                    // ...will dabei nicht die übereinstimmungen erkennen
                    foreach (object otherKey in other._htInfos.Keys)
                    {
                        // beginne bei McGyver und schaue bei mir nach
                        if (!_htInfos.ContainsKey(otherKey))
                        {
                            // This second pass catches keys present only in other, which the first
                            // pass cannot see: {A:1} against {A:1, B:2} passes the first loop but
                            // fails here.
                            result = false;
                        }
                        else
                        {
                            object htVal = _htInfos[otherKey];
                            object otherVal = other._htInfos[otherKey];
                            if ((htVal != null) || (otherVal != null))
                            {
                                // null ist am wenigsten wert
                                if ((htVal != null) && (otherVal == null))
                                {
                                    result = false;
                                }
                                else if ((htVal == null) && (otherVal != null))
                                {
                                    result = false;
                                }
                                // wert da drin, dann aber nicht gleich ist der Fall allerwenigsten wert
                                else if ((!htVal.Equals(otherVal)) || (!otherVal.Equals(htVal)))
                                {
                                    result = false;
                                }
                            }
                        }
                    }

                    return result;
                }
            }
        }
    }
}
