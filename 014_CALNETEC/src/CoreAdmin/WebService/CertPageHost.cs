/*
 * Serves a small HTTP site through an HttpListener that lists the HTTPS hosts of the configured
 * web services and offers their server certificates for download. HandleCertPageConfigChanged
 * starts or restarts the listener from the dynamic configuration. Each request then passes through
 * HandleWebAnforderung, which maps the path after the configured base path to one of these: a
 * redirect, the main page, a certificate file, a certificate details page, a host page, or a file
 * unpacked from the theme zips. The certificate data is built lazily by
 * DetermineServerCertificates, which connects to the HTTPS web service URLs host by host and
 * captures each presented chain in a validation callback. That data is shared under _syncroot as a
 * list of host holders plus three name tables that keep generated file names unique.
 * ReloadServerCertificates clears the loaded flag so the next access rebuilds the data, and Stop
 * or Dispose closes the listener.
 */
#region Using-Direktiven

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using System.Xml.XPath;
using System.Xml.Xsl;

using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.DNS;
using CALNETEC.Common.Zip;
using ICSharpCode.SharpZipLib.Zip;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.HTML;
using CALNETEC.HTML.JQuery;
using CALNETEC.HTML.JQuery.Resources;
using CALNETEC.Mime;



using System.Security;
using System.Net.NetworkInformation;


#endregion

namespace CALNETEC.CoreAdmin.WebService
{
    /// <summary>
    /// Hosting für Webseite mit Zertifikaten
    /// </summary>
    public class CertPageHost : MarshalByRefObject, IDisposable, IRegisteredObject
    {
        #region Felder

        /// <summary>
        /// Supplies the admin and core dynamic configurations, plus the registered CertPageHost
        /// instance that request callbacks are compared against.
        /// </summary>
        private CAServiceRunTimeEnvironment _rtEnvironment;
        /// <summary>
        /// Created by the first HandleCertPageConfigChanged call and set to null by Stop; every
        /// accepted request re-arms BeginGetContext on it.
        /// </summary>
        private HttpListener _listener;
        /// <summary>
        /// Guards the lazy load in CertificateHolders. It is set only when
        /// DetermineServerCertificates finishes without an outer exception, and it is cleared by
        /// ReloadServerCertificates.
        /// </summary>
        private bool _certificatesLoaded;
        /// <summary>
        /// Parsed form of the configured prefix; only its AbsolutePath is used, as the base path
        /// that request paths must start with.
        /// </summary>
        private Uri _listeningUrl;
        /// <summary>
        /// Set on the first request so the theme zips are unpacked into _vfHolders only once.
        /// </summary>
        private bool _themeFilesInitialized;
        private LogChannel _logChannel = LogChannel.GetLogChannel("CertPage");
        /// <summary>
        /// Lock shared by the lazy load, the reload flag reset and DetermineServerCertificates,
        /// which rebuilds the list and the tables below.
        /// </summary>
        private object _syncroot = new object();
        /// <summary>
        /// Only holders for which at least one certificate was captured are added here; the pages
        /// and the request handlers walk this list through CertificateHolders.
        /// </summary>
        private List<HostCertificateHolder> _listHostCertHolders = new List<HostCertificateHolder>();
        /// <summary>
        /// The three tables are keyed by the upper-cased file name so the GetEnsuredUnique methods
        /// can detect collisions case-insensitively. The certificate table and the page table hold
        /// the same HostCertificate under its two names.
        /// </summary>
        private HashtableEx<string, HostCertificate> _htexHostCertificatesByFileName = new HashtableEx<string, HostCertificate>();
        private HashtableEx<string, HostCertificate> _htexHostCertPagesByFileName = new HashtableEx<string, HostCertificate>();
        private HashtableEx<string, HostCertificateHolder> _htexHostCertHoldersByFileName = new HashtableEx<string, HostCertificateHolder>();
        /// <summary>
        /// Files unpacked from the theme zips; a request is matched against them only when no
        /// certificate or page name fits.
        /// </summary>
        private List<VirtualFileHolder> _vfHolders = new List<VirtualFileHolder>();
        /// <summary>
        /// Extensions passed to StripToFileName: downloads end in .cer and generated pages in .htm.
        /// </summary>
        private string _cerFileExtension = "cer";
        private string _htmlFileExtension = "htm";

        #endregion


        #region private Funktionen

        /// <summary>
        /// Unregisters from the hosting environment, then stops and closes the listener. An
        /// exception from Stop on a listener that is no longer usable is ignored, so Close and the
        /// null reset still run.
        /// </summary>
        private void Stop(bool immediate)
        {
            HostingEnvironment.UnregisterObject(this);
            if (_listener != null)
            {
                try
                {
                    if (_listener.IsListening)
                    {
                        _listener.Stop();
                    }
                }
                catch
                {
                }
                _listener.Close();
            }
            // With the field null, the next HandleCertPageConfigChanged creates a fresh listener.
            // A pending callback that reaches EndGetContext afterwards fails inside its try block
            // and drops the request.
            _listener = null;
        }

        /// <summary>
        /// Double-checked lazy load: the unlocked test keeps the common path free of the lock. The
        /// second test inside the lock stops two concurrent first requests from both running
        /// DetermineServerCertificates. If the load ends with an exception, the flag stays false
        /// and the next access tries again.
        /// </summary>
        private List<HostCertificateHolder> CertificateHolders
        {
            get
            {
                if (!_certificatesLoaded)
                {
                    lock (_syncroot)
                    {
                        if (!_certificatesLoaded)
                        {
                            DetermineServerCertificates();
                        }
                    }
                }
                // Returns the shared list itself rather than a copy.
                return _listHostCertHolders;
            }
        }

        /// <summary>
        /// Explicit IRegisteredObject implementation, the hook the ASP.NET hosting environment
        /// calls on registered objects at shutdown; it forwards to the private Stop.
        /// </summary>
        void IRegisteredObject.Stop(bool immediate)
        {
            Stop(immediate);
        }

        #endregion


        #region IDisposable-Implementation

        /// <summary>
        /// The finalizer also goes through Stop, so a host that was never disposed still
        /// unregisters and closes its listener when it is collected.
        /// </summary>
        ~CertPageHost()
        {
            Dispose(false);
        }

        /// <summary>
        /// Both the public Dispose and the finalizer end in Stop(true); the flag does not change
        /// what is released.
        /// </summary>
        protected virtual void Dispose(bool yInDispose)
        {
            Stop(true);
        }

        public void Dispose()
        {
            Dispose(true);
        }

#endregion


        #region Public Funktionen

        /// <summary>
        /// Konstruktor
        /// </summary>
        public CertPageHost(CAServiceRunTimeEnvironment yRTEnvironment)
        {
            // The constructor only stores the environment. The listener starts with the first
            // HandleCertPageConfigChanged call, and certificates load on first use.
            _rtEnvironment = yRTEnvironment;
        }

        /// <summary>
        /// Download-Zertifikate neu laden.
        /// </summary>
        public void ReloadServerCertificates(bool yStartLoadNow)
        {
            // Clearing the flag makes the next CertificateHolders access reload the data. With
            // yStartLoadNow the load also starts at once on a thread-pool thread through the
            // delegate's BeginInvoke, and that thread then waits for the same lock.
            lock (_syncroot)
            {
                _certificatesLoaded = false;
                if (yStartLoadNow)
                {
                    // No callback or state is passed and EndInvoke is not called, so the outcome
                    // of the background load is visible only through the logging inside
                    // DetermineServerCertificates.
                    new DetermineServerCertificatesDelegate(DetermineServerCertificates).BeginInvoke(null, null);
                }
            }
        }

        /// <summary>
        /// Applies the certificate page settings. It builds the wanted prefix list, which has one
        /// entry when the page is enabled and a URL is set and is empty otherwise. It compares that
        /// list with the listener's current prefixes and restarts the listener only when they
        /// differ, so an empty list leaves the listener stopped. Exceptions, for example from an
        /// invalid prefix or from Start, are logged and leave the listener in whatever state it had
        /// reached.
        /// </summary>
        public void HandleCertPageConfigChanged()
        {
            try
            {
                if (_listener == null)
                {
                    _listener = new HttpListener();
                }
                bool prefixesChanged = false;
                // _listeningUrl is reset even when the prefixes turn out unchanged, and it is set
                // again just below from the same configured URL.
                _listeningUrl = null;
                List<string> newPrefixes = new List<string>();
                if (_rtEnvironment.CoreAdminDynamicConfiguration.CertificateWebPageEnabled && !StringHelpers.IsNullOrEmptyTrimmed(_rtEnvironment.CoreAdminDynamicConfiguration.CertificateWebPageUrl))
                {
                    string url = _rtEnvironment.CoreAdminDynamicConfiguration.CertificateWebPageUrl;
                    newPrefixes.Add(url);
                    string listeningUrl = url.Replace("+", "host");
                    _listeningUrl = new Uri(listeningUrl);
                }
                // Order-insensitive comparison: each current prefix must remove one matching entry
                // from a copy of the new list, and no entry may remain. Example: current {A} and
                // new {A} leave the running listener untouched, while current {A} and new {B} fail
                // on the first prefix and trigger a restart.
                if (_listener.Prefixes.Count != newPrefixes.Count)
                {
                    prefixesChanged = true;
                }
                else
                {
                    List<string> remaining = new List<string>(newPrefixes);
                    foreach (string prefix in _listener.Prefixes)
                    {
                        if (remaining.Contains(prefix))
                        {
                            remaining.Remove(prefix);
                        }
                        else
                        {
                            prefixesChanged = true;
                            break;
                        }
                    }
                    if (remaining.Count > 0)
                    {
                        prefixesChanged = true;
                    }
                }
                if (prefixesChanged)
                {
                    try
                    {
                        // Stopping a listener that is already unusable may throw; that is ignored
                        // so the prefix list can still be replaced.
                        if (_listener.IsListening)
                        {
                            _listener.Stop();
                        }
                    }
                    catch
                    {
                    }
                    _listener.Prefixes.Clear();
                    foreach (string prefix in newPrefixes)
                    {
                        _listener.Prefixes.Add(prefix);
                    }
                    // Only a non-empty prefix set is started. This single BeginGetContext starts
                    // the accept loop that HandleWebAnforderung keeps alive by re-arming itself on
                    // each request. Passing this as the state lets the callback check that it
                    // still belongs to the registered host.
                    if (_listener.Prefixes.Count > 0)
                    {
                        _listener.Start();
                        _listener.BeginGetContext(new AsyncCallback(HandleWebAnforderung), this);
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(_logChannel, "Fehler beim Starten der CertPage:\r\n{0}", new object[] { new ExceptionInfo(ex) });
            }
        }

        #endregion


        #region Private Funktionen

        /// <summary>
        /// Callback for each accepted request. It first unpacks the theme files if needed and
        /// re-arms BeginGetContext before handling, so the next request can be accepted meanwhile.
        /// It then strips the base path from the lower-cased request path and tries the handlers in
        /// a fixed order until one sets handled, answering 404 otherwise. The response is closed
        /// here, not in the handlers.
        /// </summary>
        private void HandleWebAnforderung(IAsyncResult yResult)
        {
            InitThemeFiles();
            try
            {
                CertPageHost host = yResult.AsyncState as CertPageHost;
                // Callbacks whose state is not the instance currently held by the runtime
                // environment are neither served nor re-armed, so the accept loop of a replaced
                // host ends.
                if (host != null && ReferenceEquals(host, _rtEnvironment.CertPageHost))
                {
                    if (_listener != null && _listener.IsListening)
                    {
                        _listener.BeginGetContext(new AsyncCallback(HandleWebAnforderung), host);
                    }
                    HttpListenerContext context = null;
                    try
                    {
                        // Any failure ending the pending accept, for example after Stop has closed
                        // the listener, leaves context null, and the callback returns without
                        // sending a response.
                        context = _listener.EndGetContext(yResult);
                    }
                    catch
                    {
                    }
                    if (context != null)
                    {
                        Uri requestUrl = context.Request.Url;
                        // Both paths are lower-cased and lose trailing slashes before the prefix
                        // test, so matching ignores case. Example: base "/certs/" becomes
                        // "/certs", and a request for "/Certs/Index.HTM" becomes
                        // "/certs/index.htm" and leaves the file name "index.htm".
                        string basePath = StringHelpers.RemoveTrailingChars(_listeningUrl.AbsolutePath.ToLowerInvariant(), true, new char[] { '/', '\\' });
                        string requestPath = StringHelpers.RemoveTrailingChars(requestUrl.AbsolutePath.ToLowerInvariant(), true, new char[] { '/', '\\' });
                        bool handled = false;
                        if (requestPath.StartsWith(basePath))
                        {
                            string fileName = StringHelpers.Substring(requestPath, basePath.Length);
                            fileName = StringHelpers.RemoveLeadingChars(fileName, true, new char[] { '/', '\\' }).Trim();
                            fileName = StringHelpers.RemoveTrailingChars(fileName, true, new char[] { '/', '\\' }).Trim();
                            // An empty remainder means the base folder itself was requested. The
                            // redirect target keeps a slash before index.htm, so the bare
                            // file-name links on the main page resolve inside the base folder.
                            // Example: "/certs" redirects to "/certs/index.htm".
                            if (!handled && fileName == "")
                            {
                                string redirectPath = requestPath;
                                if (!redirectPath.EndsWith("/"))
                                {
                                    redirectPath += "/";
                                }
                                context.Response.RedirectLocation = redirectPath + "index.htm";
                                context.Response.StatusCode = 302;
                                handled = true;
                            }
                            // Four common index names all render the main page.
                            if (!handled && (fileName == "default.htm" || fileName == "default.html" || fileName == "index.htm" || fileName == "index.html"))
                            {
                                SendMainPageContent(context);
                                handled = true;
                            }
                            // The handler order decides which match wins when a name exists in
                            // several places: certificate download first, then certificate details
                            // page, then host page, then theme file. Each handler writes a
                            // response only when it finds a match and reports that through its out
                            // flag.
                            if (!handled)
                            {
                                SendCertificateFile(fileName, context, out handled);
                            }
                            if (!handled)
                            {
                                SendCertificateDetailsPage(fileName, context, out handled);
                            }
                            if (!handled)
                            {
                                SendHostPage(fileName, context, out handled);
                            }
                            if (!handled)
                            {
                                SendVirtualFile(fileName, context, out handled);
                            }
                            if (!handled)
                            {
                                context.Response.StatusCode = 404;
                            }
                        }
                        else
                        {
                            context.Response.StatusCode = 404;
                        }
                        // Closing the response sends it, including the 302 and 404 answers, which
                        // have no body.
                        context.Response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(_logChannel, "Fehler beim Behandeln der Web-Anforderung:\r\n{0}", new object[] { new ExceptionInfo(ex) });
            }
        }

        /// <summary>
        /// Unpacks both theme zips into _vfHolders on the first request. The flag is set before
        /// unpacking, so a failing zip is not tried again, and an exception in the first zip also
        /// skips the second. Exceptions are collected by the ExceptionListener and logged once at
        /// the end rather than reaching the request handler.
        /// </summary>
        private void InitThemeFiles()
        {
            if (_themeFilesInitialized)
            {
                return;
            }
            ExceptionListener exceptionListener = new ExceptionListener("InitThemeFiles");
            try
            {
                _themeFilesInitialized = true;
                byte[] themeZip = ResourceHelper.GetPELMETRAThemeZipContent();
                InitZipFile(themeZip);
                byte[] jqueryThemeZip = ResourceHelper.GetJQueryThemeZipContent();
                InitZipFile(jqueryThemeZip);
            }
            catch (Exception ex)
            {
                exceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            exceptionListener.DebugLogIfCatchedExceptions(_logChannel);
        }

        /// <summary>
        /// Reads every non-directory entry fully into memory and stores it under a normalised
        /// relative path. The ZipFile is closed in the finally block even when an entry fails.
        /// </summary>
        private void InitZipFile(byte[] yZipContent)
        {
            using (MemoryStream zipStream = new MemoryStream(yZipContent))
            {
                ZipFile zipFile = new ZipFile(zipStream);
                try
                {
                    foreach (ZipEntry entry in zipFile)
                    {
                        if (!entry.IsDirectory)
                        {
                            // The buffer is sized from the entry's declared size. The loop keeps
                            // reading because Read may return fewer bytes than asked, and a read
                            // of zero ends it early, leaving the rest of the buffer zeroed.
                            byte[] content = new byte[entry.Size];
                            Stream input = zipFile.GetInputStream(entry);
                            int offset = 0;
                            while (offset < content.Length)
                            {
                                int read = input.Read(content, offset, content.Length - offset);
                                if (read <= 0)
                                {
                                    break;
                                }
                                offset += read;
                            }
                            // Backslashes become slashes, doubled slashes collapse, and a leading
                            // or trailing slash is removed, so the path compares directly with the
                            // request remainder. Example: an entry named \css\\theme.css ends up
                            // as css/theme.css.
                            string path = entry.Name.Replace('\\', '/').Trim();
                            while (path.IndexOf("//") >= 0)
                            {
                                path = path.Replace("//", "/");
                            }
                            if (path.StartsWith("/"))
                            {
                                path = StringHelpers.Substring(path, 1);
                            }
                            if (path.EndsWith("/"))
                            {
                                path = StringHelpers.Left(path, path.Length - 1);
                            }
                            VirtualFileHolder holder = new VirtualFileHolder(path.Trim(), content);
                            _vfHolders.Add(holder);
                        }
                    }
                }
                finally
                {
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Turns a name into a generated file name. After FileHelper.EnsureValidFileName, every dot
        /// becomes an underscore so the only dot left is the one before the extension, and the
        /// extension is appended when it is not blank. Example: "srv.example.org" with "htm" gives
        /// "srv_example_org.htm" when the validation step leaves the name as it is.
        /// </summary>
        private string StripToFileName(string yName, string yExtension)
        {
            string name = FileHelper.EnsureValidFileName(yName);
            name = name.Replace(".", "_");
            string extension = FileHelper.EnsureNonDottedLowerExtension(yExtension);
            if (StringHelpers.IsNullOrEmptyTrimmed(extension))
            {
                return name;
            }
            return string.Format("{0}.{1}", name, extension);
        }

        /// <summary>
        /// Renders the main page into memory first so ContentLength64 can be set before writing.
        /// The response is HTTP/1.0 without keep-alive or chunking, and its code page 1252 matches
        /// the encoding the page is saved with.
        /// </summary>
        private void SendMainPageContent(HttpListenerContext yContext)
        {
            yContext.Response.ContentType = "text/html";
            yContext.Response.ProtocolVersion = new Version(1, 0);
            yContext.Response.ContentEncoding = Encoding.GetEncoding(1252);
            yContext.Response.KeepAlive = false;
            yContext.Response.SendChunked = false;
            yContext.Response.StatusCode = 200;
            using (MemoryStream page = CreateMainContentPage())
            {
                yContext.Response.ContentLength64 = page.Length;
                StreamHelper.WriteStreamToStream(page, yContext.Response.OutputStream, null, null, false, default(CancellationToken));
            }
        }

        /// <summary>
        /// Serves the host page whose generated file name matches case-insensitively; the first
        /// match wins, and yContentSent tells the dispatcher whether to try the next handler.
        /// </summary>
        private void SendHostPage(string yFileName, HttpListenerContext yCtx, out bool yContentSent)
        {
            yContentSent = false;
            foreach (HostCertificateHolder holder in CertificateHolders)
            {
                if (holder.FileName.ToUpperInvariant() == yFileName.ToUpperInvariant())
                {
                    yContentSent = true;
                    yCtx.Response.ContentType = "text/html";
                    yCtx.Response.ProtocolVersion = new Version(1, 0);
                    yCtx.Response.ContentEncoding = Encoding.GetEncoding(1252);
                    yCtx.Response.KeepAlive = false;
                    yCtx.Response.SendChunked = false;
                    yCtx.Response.StatusCode = 200;
                    using (MemoryStream page = CreateHostPage(holder))
                    {
                        yCtx.Response.ContentLength64 = page.Length;
                        StreamHelper.WriteStreamToStream(page, yCtx.Response.OutputStream, null, null, false, default(CancellationToken));
                    }
                }
                if (yContentSent)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Searches every certificate of every host for a matching page name and renders that
        /// certificate's details page; the inner break and the outer return stop at the first hit.
        /// </summary>
        private void SendCertificateDetailsPage(string yFileName, HttpListenerContext yCtx, out bool yContentSent)
        {
            yContentSent = false;
            foreach (HostCertificateHolder holder in CertificateHolders)
            {
                foreach (HostCertificate hostCertificate in holder.ListHostCertificates)
                {
                    if (hostCertificate.FileNamePage.ToUpperInvariant() == yFileName.ToUpperInvariant())
                    {
                        yContentSent = true;
                        yCtx.Response.ContentType = "text/html";
                        yCtx.Response.ProtocolVersion = new Version(1, 0);
                        yCtx.Response.ContentEncoding = Encoding.GetEncoding(1252);
                        yCtx.Response.KeepAlive = false;
                        yCtx.Response.SendChunked = false;
                        yCtx.Response.StatusCode = 200;
                        using (MemoryStream page = CreateCertificateDetailsPage(holder, hostCertificate))
                        {
                            yCtx.Response.ContentLength64 = page.Length;
                            StreamHelper.WriteStreamToStream(page, yCtx.Response.OutputStream, null, null, false, default(CancellationToken));
                        }
                    }
                    if (yContentSent)
                    {
                        break;
                    }
                }
                if (yContentSent)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Serves the raw certificate bytes for a matching .cer name. The content type comes from
        /// the requested extension, and the body is HostCertificate.Image, exported once when the
        /// certificate was captured.
        /// </summary>
        private void SendCertificateFile(string yFileName, HttpListenerContext yCtx, out bool yContentSent)
        {
            yContentSent = false;
            foreach (HostCertificateHolder holder in CertificateHolders)
            {
                foreach (HostCertificate hostCertificate in holder.ListHostCertificates)
                {
                    if (hostCertificate.FileNameCert.ToUpperInvariant() == yFileName.ToUpperInvariant())
                    {
                        yContentSent = true;
                        yCtx.Response.ContentType = MimeHelpers.GetContentTypeFromExtension(Path.GetExtension(yFileName));
                        yCtx.Response.ProtocolVersion = new Version(1, 0);
                        yCtx.Response.ContentEncoding = Encoding.GetEncoding(1252);
                        yCtx.Response.KeepAlive = false;
                        yCtx.Response.SendChunked = false;
                        yCtx.Response.StatusCode = 200;
                        yCtx.Response.ContentLength64 = hostCertificate.Image.Length;
                        yCtx.Response.OutputStream.Write(hostCertificate.Image, 0, hostCertificate.Image.Length);
                    }
                    if (yContentSent)
                    {
                        break;
                    }
                }
                if (yContentSent)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Last handler: serves a file unpacked from the theme zips, comparing its relative path
        /// case-insensitively with the request remainder, which may contain slashes.
        /// </summary>
        private void SendVirtualFile(string yFileName, HttpListenerContext yCtx, out bool yContentSent)
        {
            yContentSent = false;
            foreach (VirtualFileHolder holder in _vfHolders)
            {
                if (holder.RelativeFilePath.ToUpperInvariant() == yFileName.ToUpperInvariant())
                {
                    yContentSent = true;
                    yCtx.Response.ContentType = MimeHelpers.GetContentTypeFromExtension(Path.GetExtension(yFileName));
                    yCtx.Response.ProtocolVersion = new Version(1, 0);
                    yCtx.Response.ContentEncoding = Encoding.GetEncoding(1252);
                    yCtx.Response.KeepAlive = false;
                    yCtx.Response.SendChunked = false;
                    yCtx.Response.StatusCode = 200;
                    yCtx.Response.ContentLength64 = holder.Content.Length;
                    yCtx.Response.OutputStream.Write(holder.Content, 0, holder.Content.Length);
                }
                if (yContentSent)
                {
                    return;
                }
            }
        }

        #endregion


        #region Private Funktionen Zertifikatsseite

        /// <summary>
        /// Builds the main page: a title header, a collapsible security note, and an inset list
        /// with one entry per host holder. Each entry links to that holder's host page by bare file
        /// name and lists the web service URLs the holder was queried through. Reading
        /// CertificateHolders here can trigger the certificate load.
        /// </summary>
        private MemoryStream CreateMainContentPage()
        {
            MemoryStream result = new MemoryStream();
            using (StreamWrapper wrapper = new StreamWrapper(result, false))
            {
                JQDocument document = new JQDocument();
                document.Encoding = Encoding.GetEncoding(1252);
                document.Head.Title = "EDV 2000 Engine Certificates";
                JQDocumentPage page = document.FirstPage;
                page.Header.JQAttribute.DataPositionFixed = true;
                page.Header.AddH1("EDV 2000 Engine Certificates");
                JQDiv content = page.Content;
                content.AddDiv("Diese Seite stellt die, von den jeweiligen Web-Services verwendeten SSL-Zertifikate zum Download zur Verfügung.");
                JQDiv securityNote = content.AddObject<JQDiv>(new JQDiv());
                securityNote.AddH3("Sicherheitshinweis !");
                securityNote.JQAttribute.DataRole = JQDataRole.collapsible;
                securityNote.JQAttribute.DataCollapsedIcon = JQDataIcon.alert;
                JQDiv securityNoteText = securityNote.AddObject<JQDiv>(new JQDiv());
                securityNoteText.AddRun("Bitte laden Sie nur diejenigen Zertifikate herunter, denen Sie auch wirklich vertrauen möchten!");
                securityNoteText.AddBR();
                securityNoteText.AddRun("Es kann keine Garantie dafür übernommen werden, dass die jeweiligen Hosts auch wirklich diejenigen sind, deren Name angegeben ist!");
                JQTag hostList = content.AddObject<JQTag>(new JQTag());
                hostList.Tagname = "ul";
                hostList.JQAttribute.DataRole = JQDataRole.listview;
                hostList.JQAttribute.DataInset = XMLBoolean.True;
                JQTag divider = hostList.AddObject<JQTag>(new JQTag());
                divider.JQAttribute.DataRole = JQDataRole.list_divider;
                divider.JQAttribute.DataTheme = JQDataTheme.a;
                divider.Tagname = "li";
                divider.AddRun("Hosts");
                foreach (HostCertificateHolder holder in CertificateHolders)
                {
                    JQTag item = hostList.AddObject<JQTag>(new JQTag());
                    item.Tagname = "li";
                    JQLink link = new JQLink();
                    link.JQAttribute.DataTransition = JQDataTransition.slide;
                    link.HRef = holder.FileName;
                    link.AddH3(holder.HostName);
                    JQDiv description = link.AddObject<JQDiv>(new JQDiv());
                    description.Attributes["class"] = "ui-li-desc";
                    description.AddRun("Web-Service-URLs:");
                    description.AddBR();
                    for (int i = 0; i < holder.Urls.Count; i++)
                    {
                        string url = holder.Urls[i];
                        description.AddRun(url);
                        if (i < holder.Urls.Count - 1)
                        {
                            description.AddBR();
                        }
                    }
                    item.AddObject<JQLink>(link);
                }
                document.Save(wrapper);
            }
            // Rewinding after the wrapper's using block lets the caller read the Length and copy
            // the page from position 0.
            StreamHelper.Rewind(result);
            return result;
        }

        /// <summary>
        /// Builds the page for one host, whose intro depends on the holder. With certificates it
        /// shows the security note and the URLs used; with no URLs it says so; with URLs but no
        /// certificates it lists them as failed. A DNS A-record lookup for the host follows, then
        /// the list of certificates linking to their details pages.
        /// </summary>
        private MemoryStream CreateHostPage(HostCertificateHolder yHostCertHolder)
        {
            MemoryStream result = new MemoryStream();
            using (StreamWrapper wrapper = new StreamWrapper(result, false))
            {
                string title = string.Format("Host: {0}", yHostCertHolder.HostName);
                JQDocument document = new JQDocument();
                document.Encoding = Encoding.GetEncoding(1252);
                document.Head.Title = title;
                JQDocumentPage page = document.FirstPage;
                // "data-add-back-btn" is the jQuery Mobile page attribute for an automatic back
                // button; an explicit back link is added to the header as well.
                page.Attributes["data-add-back-btn"] = "true";
                page.Header.AddH1(title);
                page.Header.JQAttribute.DataPositionFixed = true;
                JQLink backLink = page.Header.AddObject<JQLink>(new JQLink());
                backLink.AddRun("Zurück");
                backLink.JQAttribute.DataRel = JQDataRel.back;
                backLink.JQAttribute.DataIcon = JQDataIcon.back;
                backLink.JQAttribute.DataTransition = JQDataTransition.slide;
                JQDiv content = document.FirstPage.Content;
                string domainName;
                if (yHostCertHolder.ListHostCertificates.Count > 0)
                {
                    content.AddDiv(string.Format("Diese Seite stellt die, vom Host \"{0}\" verwendeten Zertifikate zum Download zur Verfügung.", yHostCertHolder.HostName));
                    JQDiv securityNote = content.AddObject<JQDiv>(new JQDiv());
                    securityNote.JQAttribute.DataRole = JQDataRole.collapsible;
                    securityNote.JQAttribute.DataExpandedIcon = JQDataIcon.arrow_d;
                    securityNote.JQAttribute.DataCollapsedIcon = JQDataIcon.alert;
                    securityNote.AddH3("Sicherheitshinweis !");
                    JQDiv securityNoteText = securityNote.AddObject<JQDiv>(new JQDiv());
                    securityNoteText.AddRun("Bitte laden Sie nur diejenigen Zertifikate herunter, denen Sie auch wirklich vertrauen möchten!");
                    securityNoteText.AddBR();
                    securityNoteText.AddRun("Es kann keine Garantie dafür übernommen werden, dass dieser Host auch wirklich derjenige ist, dessen Name angegeben ist!");
                    using (StringWriter writer = new StringWriter())
                    {
                        writer.WriteLine("Das Zertifikat wurde über die folgenden Urls ermittelt:");
                        foreach (string url in yHostCertHolder.Urls)
                        {
                            writer.WriteLine(url);
                        }
                        content.AddP(writer.ToString());
                    }
                    content.AddP("");
                }
                else if (yHostCertHolder.Urls.Count <= 0)
                {
                    content.AddDiv("Es standen keine Urls zur Ermittlung des Zertifikats zur Verfügung.");
                }
                else
                {
                    using (StringWriter writer = new StringWriter())
                    {
                        writer.WriteLine("Über folgende Urls konnte KEIN Zertifikat ermittelt werden:");
                        foreach (string url in yHostCertHolder.Urls)
                        {
                            writer.WriteLine(url);
                        }
                        content.AddDiv(writer.ToString());
                    }
                }
                // The DNS result goes into a collapsible block, labelled by the authoritative flag
                // and followed by every returned record and the return code. A failed query is
                // logged and its message is shown on the page instead, so the rest of the page is
                // still built.
                domainName = DNSHelper.EnsureDomainName(yHostCertHolder.HostName);
                try
                {
                    DnsQueryResult queryResult = DNSHelper.QueryRecords(domainName, DnsType.A);
                    using (StringWriter writer = new StringWriter())
                    {
                        writer.WriteLine("DNS-Lookup für Host \"{0}\" hat folgendes ergeben:", domainName);
                        writer.WriteLine();
                        if (queryResult.AuthoritativeAnswer)
                        {
                            writer.WriteLine("(Autorisierte Antwort)");
                        }
                        else
                        {
                            writer.WriteLine("Nicht autorisierte Antwort !");
                        }
                        foreach (DnsRecordBase record in queryResult.Records)
                        {
                            writer.WriteLine(record.ToString());
                        }
                        writer.WriteLine("ReturnCode: {0}", queryResult.Response.ReturnCode);
                        JQDiv dnsBlock = content.AddObject<JQDiv>(new JQDiv());
                        dnsBlock.JQAttribute.DataRole = JQDataRole.collapsible;
                        dnsBlock.AddH3("DNS - Lookup");
                        dnsBlock.AddObject<JQDiv>(new JQDiv()).AddRun(writer.ToString());
                    }
                }
                catch (Exception ex)
                {
                    ExceptionInfo exceptionInfo = new ExceptionInfo(ex);
                    DebugLogE.WriteLine(_logChannel, "Fehler bei DNS-Abfrage des Hosts:\r\n{0}", new object[] { exceptionInfo });
                    content.AddP(string.Format("Fehler bei DNS-Abfrage von {0}:\r\n{1}", domainName, exceptionInfo.MessageRecursive));
                }
                if (yHostCertHolder.ListHostCertificates.Count > 0)
                {
                    JQTag certList = content.AddObject<JQTag>(new JQTag());
                    certList.Tagname = "ul";
                    certList.JQAttribute.DataRole = JQDataRole.listview;
                    certList.JQAttribute.DataInset = XMLBoolean.True;
                    JQTag divider = certList.AddObject<JQTag>(new JQTag());
                    divider.Tagname = "li";
                    divider.JQAttribute.DataRole = JQDataRole.list_divider;
                    divider.JQAttribute.DataTheme = JQDataTheme.a;
                    divider.AddRun("Zertifikate");
                    foreach (HostCertificate hostCertificate in yHostCertHolder.ListHostCertificates)
                    {
                        JQTag item = certList.AddObject<JQTag>(new JQTag());
                        item.Tagname = "li";
                        JQLink link = item.AddObject<JQLink>(new JQLink());
                        link.JQAttribute.DataTransition = JQDataTransition.slide;
                        link.HRef = hostCertificate.FileNamePage;
                        JQDiv nameLabel = link.AddObject<JQDiv>(new JQDiv());
                        nameLabel.Attributes["class"] = "ui-li-desc";
                        nameLabel.AddRun("Anzeigename:");
                        // The heading uses the same simple subject name from which the
                        // certificate's file names were derived. The validity range uses short
                        // date strings in the current culture.
                        link.AddH3(GetCertSimpleSubjectName(hostCertificate.Certificate, false));
                        JQDiv description = link.AddObject<JQDiv>(new JQDiv());
                        string issuerName = GetCertSimpleIssuerName(hostCertificate.Certificate, false);
                        description.Attributes["class"] = "ui-li-desc";
                        description.AddRun(string.Format("Aussteller: {0}", issuerName));
                        description.AddBR();
                        description.AddRun(string.Format("Gültig: {0}-{1}", hostCertificate.Certificate.NotBefore.ToShortDateString(), hostCertificate.Certificate.NotAfter.ToShortDateString()));
                    }
                }
                else
                {
                    content.AddP("Es stehen keine Zertifikate zur Verfügung.");
                }
                document.Save(wrapper);
            }
            StreamHelper.Rewind(result);
            return result;
        }

        /// <summary>
        /// Builds the details page for one certificate. It shows the simple subject and issuer
        /// names, plus the full names when they differ, and the validity dates in long form. It
        /// then adds a collapsible block with the verbose ToString(true) text and a download button
        /// pointing at the .cer file name.
        /// </summary>
        private MemoryStream CreateCertificateDetailsPage(HostCertificateHolder yHostCertHolder, HostCertificate yHostCertificate)
        {
            MemoryStream result = new MemoryStream();
            using (StreamWrapper wrapper = new StreamWrapper(result, false))
            {
                string subjectName = GetCertSimpleSubjectName(yHostCertificate.Certificate, false);
                string title = string.Format("Cert: {0}", subjectName);
                JQDocument document = new JQDocument();
                document.Encoding = Encoding.GetEncoding(1252);
                document.Head.Title = title;
                JQDocumentPage page = document.FirstPage;
                page.Attributes["data-add-back-btn"] = "true";
                page.Header.AddH1(title);
                page.Header.JQAttribute.DataPositionFixed = true;
                JQLink backLink = page.Header.AddObject<JQLink>(new JQLink());
                backLink.AddRun("Zurück");
                backLink.JQAttribute.DataRel = JQDataRel.back;
                backLink.JQAttribute.DataIcon = JQDataIcon.back;
                backLink.JQAttribute.DataTransition = JQDataTransition.slide;
                JQDiv content = page.Content;
                JQTag detailList = content.AddObject<JQTag>(new JQTag());
                detailList.Tagname = "ul";
                detailList.JQAttribute.DataRole = JQDataRole.listview;
                detailList.JQAttribute.DataInset = XMLBoolean.True;
                detailList.JQAttribute.DataTheme = JQDataTheme.d;

                string simpleSubject = GetCertSimpleSubjectName(yHostCertificate.Certificate, false);
                string fullSubject = "";
                if (yHostCertificate.Certificate.SubjectName != null)
                {
                    fullSubject = yHostCertificate.Certificate.SubjectName.Name;
                }
                JQTag subjectItem = detailList.AddObject<JQTag>(new JQTag());
                subjectItem.Tagname = "li";
                JQDiv subjectLabel = subjectItem.AddObject<JQDiv>(new JQDiv());
                subjectLabel.Attributes["class"] = "ui-li-desc";
                subjectLabel.AddRun("Anzeigename:");
                subjectItem.AddH3(simpleSubject);
                // The full distinguished name is added only when it is non-blank and differs from
                // the simple name, so a subject that is just a plain name is not shown twice.
                if (!StringHelpers.IsNullOrEmptyTrimmed(fullSubject) && simpleSubject != fullSubject)
                {
                    subjectItem.AddH3(fullSubject);
                }

                string simpleIssuer = GetCertSimpleIssuerName(yHostCertificate.Certificate, false);
                string fullIssuer = "";
                if (yHostCertificate.Certificate.IssuerName != null)
                {
                    fullIssuer = yHostCertificate.Certificate.IssuerName.Name;
                }
                JQTag issuerItem = detailList.AddObject<JQTag>(new JQTag());
                issuerItem.Tagname = "li";
                JQDiv issuerLabel = issuerItem.AddObject<JQDiv>(new JQDiv());
                issuerLabel.Attributes["class"] = "ui-li-desc";
                issuerLabel.AddRun("Aussteller:");
                issuerItem.AddH3(simpleIssuer);
                if (!StringHelpers.IsNullOrEmptyTrimmed(fullIssuer) && simpleIssuer != fullIssuer)
                {
                    issuerItem.AddH3(fullIssuer);
                }

                DateTime notBefore = yHostCertificate.Certificate.NotBefore;
                JQTag notBeforeItem = detailList.AddObject<JQTag>(new JQTag());
                notBeforeItem.Tagname = "li";
                JQDiv notBeforeLabel = notBeforeItem.AddObject<JQDiv>(new JQDiv());
                notBeforeLabel.Attributes["class"] = "ui-li-desc";
                notBeforeLabel.AddRun("Gültig ab:");
                notBeforeItem.AddH3(notBefore.ToLongDateString());

                DateTime notAfter = yHostCertificate.Certificate.NotAfter;
                JQTag notAfterItem = detailList.AddObject<JQTag>(new JQTag());
                notAfterItem.Tagname = "li";
                JQDiv notAfterLabel = notAfterItem.AddObject<JQDiv>(new JQDiv());
                notAfterLabel.Attributes["class"] = "ui-li-desc";
                notAfterLabel.AddRun("Gültig bis:");
                notAfterItem.AddH3(notAfter.ToLongDateString());

                JQDiv details = content.AddObject<JQDiv>(new JQDiv());
                details.JQAttribute.DataRole = JQDataRole.collapsible;
                details.JQAttribute.DataCollapsedIcon = JQDataIcon.minus;
                details.AddH3("Details");
                details.AddObject<JQDiv>(new JQDiv()).AddRun(yHostCertificate.Certificate.ToString(true));

                JQLink downloadLink = content.AddObject<JQLink>(new JQLink());
                downloadLink.JQAttribute.DataRole = JQDataRole.button;
                // data-ajax false makes jQuery Mobile follow the link as a normal browser request,
                // so the .cer bytes are downloaded instead of being loaded into the page through
                // AJAX.
                downloadLink.JQAttribute.DataAJAX = false;
                downloadLink.AddRun("Download");
                downloadLink.HRef = yHostCertificate.FileNameCert;
                document.Save(wrapper);
            }
            StreamHelper.Rewind(result);
            return result;
        }

        /// <summary>
        /// Rebuilds all certificate data under _syncroot. HTTPS URLs from the admin configuration
        /// and from every core with web services enabled are grouped by lower-cased host. For each
        /// host the URLs are tried in order, and the first one that yields certificates ends that
        /// host. A failure for one core is logged and the other cores continue; only a run without
        /// an outer exception marks the data as loaded.
        /// </summary>
        private void DetermineServerCertificates()
        {
            lock (_syncroot)
            {
                // All four collections are cleared together, because the unique-name checks read
                // the tables and stale entries would push new names to numbered variants.
                _listHostCertHolders.Clear();
                _htexHostCertificatesByFileName.Clear();
                _htexHostCertPagesByFileName.Clear();
                _htexHostCertHoldersByFileName.Clear();
                try
                {
                    HashtableEx<string, List<Uri>> urisByHostName = new HashtableEx<string, List<Uri>>();
                    ExtractUrisForServerZertifikate(_rtEnvironment.CoreAdminDynamicConfiguration.WebServiceInfos, urisByHostName);
                    foreach (string coreName in _rtEnvironment.Environment.CoreConfigManager.GetAllCoreNames())
                    {
                        try
                        {
                            CoreDynamicConfiguration coreConfiguration = _rtEnvironment.Environment.CoreConfigManager.GetCoreDynamicConfiguration(coreName);
                            if (!ReferenceEquals(coreConfiguration, null) && coreConfiguration.WebServicesEnabled)
                            {
                                ExtractUrisForServerZertifikate(coreConfiguration.WebServiceInfos, urisByHostName);
                            }
                        }
                        catch (Exception ex)
                        {
                            DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln der einzelnen Serverzertifikate für Core {0}:\r\n{1}", new object[] { coreName, new ExceptionInfo(ex) });
                        }
                    }
                    // Example: two URLs on one host, the first yielding nothing and the second
                    // succeeding, leave only the second attempt's holder in the list. If both
                    // yield nothing, that host gets no entry in the list.
                    foreach (List<Uri> uris in urisByHostName.ValuesToArray())
                    {
                        foreach (Uri uri in uris)
                        {
                            if (DetermineHttpsCertificate(uri))
                            {
                                break;
                            }
                        }
                    }
                    _certificatesLoaded = true;
                }
                catch (Exception ex)
                {
                    DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln der einzelnen Serverzertifikate:\r\n{0}", new object[] { new ExceptionInfo(ex) });
                }
            }
        }

        /// <summary>
        /// Derives the .cer name from the subject, appending 1, 2 and so on to the subject until
        /// the upper-cased name is not yet in the certificate table. Example: two certificates with
        /// subject "srv" get "srv.cer" and "srv1.cer". The caller must store each result in the
        /// table before asking for the next name.
        /// </summary>
        private string GetEnsuredUniqueCertificateFileName(string ySubject)
        {
            string fileName = StripToFileName(ySubject, _cerFileExtension);
            int counter = 0;
            while (_htexHostCertificatesByFileName.ContainsKey(fileName.ToUpperInvariant()))
            {
                counter++;
                fileName = StripToFileName(string.Format("{0}{1}", ySubject, counter), _cerFileExtension);
            }
            return fileName;
        }

        /// <summary>
        /// Same scheme for details pages, with "CER" put in front of the subject so a certificate
        /// page cannot take the name of a host page. The dispatcher tries certificate pages before
        /// host pages, so a shared name would hide the host page. Example: host "srv" gets
        /// "srv.htm", while a certificate with subject "srv" gets "CERsrv.htm".
        /// </summary>
        private string GetEnsuredUniqueCertPageFileName(string ySubject)
        {
            string fileName = StripToFileName("CER" + ySubject, _htmlFileExtension);
            int counter = 0;
            while (_htexHostCertPagesByFileName.ContainsKey(fileName.ToUpperInvariant()))
            {
                counter++;
                fileName = StripToFileName(string.Format("CER{0}{1}", ySubject, counter), _htmlFileExtension);
            }
            return fileName;
        }

        /// <summary>
        /// Same scheme for host pages, checked against the holder table that
        /// DetermineHttpsCertificate fills.
        /// </summary>
        private string GetEnsuredUniqueHostFileName(string yHostName)
        {
            string fileName = StripToFileName(yHostName, _htmlFileExtension);
            int counter = 0;
            while (_htexHostCertHoldersByFileName.ContainsKey(fileName.ToUpperInvariant()))
            {
                counter++;
                fileName = StripToFileName(string.Format("{0}{1}", yHostName, counter), _htmlFileExtension);
            }
            return fileName;
        }

        /// <summary>
        /// Returns the first non-blank name among the subject's simple, DNS, UPN, e-mail,
        /// alternative-name DNS and URL forms; yUseDNSName true skips the simple name. Every call
        /// here passes false. The result is an empty string when none of the forms is present.
        /// </summary>
        private string GetCertSimpleSubjectName(X509Certificate2 yCert, bool yUseDNSName)
        {
            string name = "";
            if (!yUseDNSName)
            {
                name = yCert.GetNameInfo(X509NameType.SimpleName, false);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.DnsName, false);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.UpnName, false);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.EmailName, false);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.DnsFromAlternativeName, false);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.UrlName, false);
            }
            return name;
        }

        /// <summary>
        /// Same fallback order as GetCertSimpleSubjectName, applied to the issuer by passing true
        /// as GetNameInfo's forIssuer argument.
        /// </summary>
        private string GetCertSimpleIssuerName(X509Certificate2 yCert, bool yUseDNSName)
        {
            string name = "";
            if (!yUseDNSName)
            {
                name = yCert.GetNameInfo(X509NameType.SimpleName, true);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.DnsName, true);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.UpnName, true);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.EmailName, true);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.DnsFromAlternativeName, true);
            }
            if (StringHelpers.IsNullOrEmptyTrimmed(name))
            {
                name = yCert.GetNameInfo(X509NameType.UrlName, true);
            }
            return name;
        }

        /// <summary>
        /// Queries one HTTPS URL and files what it captured. The getter's request raises the TLS
        /// validation callback, which collects the chain. Each captured certificate gets unique
        /// download and page names and is entered into both name tables and into the holder. The
        /// holder is listed, and true returned, only when at least one certificate arrived, which
        /// makes the caller stop trying further URLs of that host; any exception is logged and
        /// counts as not found.
        /// </summary>
        private bool DetermineHttpsCertificate(Uri yUrl)
        {
            bool found = false;
            try
            {
                string hostName = yUrl.Host;
                DebugLogI.WriteLine("Ermittle Host-Certificate zu Host {0} über Url {1}...", new object[] { hostName, yUrl });
                using (WebServerCertificateGetter getter = new WebServerCertificateGetter(yUrl, _logChannel))
                {
                    getter.DetermineCertificate();
                    string hostFileName = GetEnsuredUniqueHostFileName(hostName);
                    // A null result from the table's indexer is treated as absent. In that case a
                    // new holder is created and registered under the upper-cased name, which
                    // reserves that name for later calls.
                    HostCertificateHolder holder = _htexHostCertHoldersByFileName[hostFileName.ToUpperInvariant()];
                    if (holder == null)
                    {
                        holder = new HostCertificateHolder(hostName, hostFileName);
                        _htexHostCertHoldersByFileName[hostFileName.ToUpperInvariant()] = holder;
                    }
                    // URLs are kept as strings, each added only once per holder.
                    if (!holder.Urls.Contains(yUrl.ToString()))
                    {
                        holder.Urls.Add(yUrl.ToString());
                    }
                    int count = 0;
                    // Certificates must be read inside the using block, because disposing the
                    // getter sets its collection to null.
                    foreach (X509Certificate2 certificate in getter.Certificates)
                    {
                        string subjectName = GetCertSimpleSubjectName(certificate, false);
                        string certFileName = GetEnsuredUniqueCertificateFileName(subjectName);
                        string pageFileName = GetEnsuredUniqueCertPageFileName(subjectName);
                        HostCertificate hostCertificate = new HostCertificate(certFileName, pageFileName, certificate);
                        _htexHostCertificatesByFileName[hostCertificate.FileNameCert.ToUpperInvariant()] = hostCertificate;
                        _htexHostCertPagesByFileName[hostCertificate.FileNamePage.ToUpperInvariant()] = hostCertificate;
                        DebugLogI.WriteLine("Zertifikat für File {0} ermittelt.", new object[] { hostCertificate.FileNameCert });
                        holder.ListHostCertificates.Add(hostCertificate);
                        count++;
                    }
                    if (count > 0)
                    {
                        DebugLogI.WriteLine("{0} Zertifikate ermittelt.", new object[] { count });
                        _listHostCertHolders.Add(holder);
                        found = true;
                    }
                    else
                    {
                        DebugLogI.WriteLine("Konnte über Url {0} keine Zertifikate ermitteln!", new object[] { yUrl });
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(_logChannel, "Fehler beim Abfragen der URL {0}:\r\n{1}", new object[] { yUrl, new ExceptionInfo(ex) });
            }
            return found;
        }

        /// <summary>
        /// Adds every HTTPS web service URL to a per-host list keyed by the lower-cased host name.
        /// URLs with other schemes are ignored, and an entry that throws while its Uri is built is
        /// skipped silently.
        /// </summary>
        private void ExtractUrisForServerZertifikate(IEnumerable<WebServiceInfo> yWSIs, HashtableEx<string, List<Uri>> yHtexResponsibleUrisByHostName)
        {
            foreach (WebServiceInfo webServiceInfo in yWSIs)
            {
                try
                {
                    Uri uri = webServiceInfo.GetExpandedUrlUri();
                    if (uri.Scheme.ToLowerInvariant() == "https")
                    {
                        string hostName = uri.Host.ToLowerInvariant();
                        // A host seen for the first time gets a new list, stored before the URI is
                        // appended, so later URLs of that host join the same list.
                        List<Uri> uris = yHtexResponsibleUrisByHostName[hostName];
                        if (uris == null)
                        {
                            uris = new List<Uri>();
                            yHtexResponsibleUrisByHostName[hostName] = uris;
                        }
                        DebugLogI.WriteLine(_logChannel, "URL {0} auf Host {1} ist passend für Ermittlung eines Serverzertifikats.", new object[] { uri, hostName });
                        uris.Add(uri);
                    }
                }
                catch
                {
                }
            }
        }

        #endregion


        #region Hilfsklassen

        /// <summary>
        /// Captures the certificate chain a server presents. The constructor registers the instance
        /// with ServicePointManagerWrapper as a certificate-check provider, and
        /// DetermineCertificate sends a plain request. IsResponsible limits the callbacks this
        /// instance handles to those raised for its own request, and CheckCertificate stores the
        /// chain. Dispose unregisters it, so it is used inside a using block.
        /// </summary>
        private class WebServerCertificateGetter : IDisposable, IServicePointCheckCertificateProvider
        {
            private HttpWebRequest _request;
            private LogChannel _logChannel;
            private Uri _url;
            private X509Certificate2Collection _certs = new X509Certificate2Collection();

            public WebServerCertificateGetter(Uri yURI, LogChannel yLogChannel)
            {
                _url = yURI;
                _logChannel = yLogChannel;
                // Registering in the constructor puts the provider in place before
                // DetermineCertificate creates the request.
                ServicePointManagerWrapper.RegisterProvider(this);
            }

            ~WebServerCertificateGetter()
            {
                Dispose(false);
            }

            /// <summary>
            /// Unregisters only while still registered, so a finalizer run after an explicit
            /// Dispose skips the unregister call. It also drops the request and the certificate
            /// collection.
            /// </summary>
            protected virtual void Dispose(bool yInDispose)
            {
                if (ServicePointManagerWrapper.IsRegistered(this))
                {
                    ServicePointManagerWrapper.UnregisterProvider(this);
                }
                _request = null;
                _certs = null;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Sends one request to the URL and disposes the response at once; the certificates are
            /// collected during the TLS handshake by the validation callback. Exceptions, including
            /// WebExceptions for HTTP error statuses and failed connections, are swallowed, so
            /// callers judge success only by the contents of Certificates.
            /// </summary>
            public void DetermineCertificate()
            {
                try
                {
                    _request = WebRequest.Create(_url) as HttpWebRequest;
                    if (_request != null)
                    {
                        DebugLogI.WriteLine(_logChannel, "Sende Request zu {0}...", new object[] { _request.Address });
                        using (_request.GetResponse())
                        {
                        }
                    }
                }
                catch
                {
                }
            }

            /// <summary>
            /// Each chain element is exported and re-imported into a new X509Certificate2 object,
            /// and entries the collection already Contains are skipped. Without a chain, the method
            /// builds one locally from the server certificate and logs any exception from that,
            /// keeping the elements already added. A server certificate that is not an
            /// X509Certificate2 is not collected when no chain is given.
            /// </summary>
            XMLBoolean IServicePointCheckCertificateProvider.CheckCertificate(object ySender, X509Certificate yCertificate, X509Chain yChain, SslPolicyErrors ySSLPolicyErrors)
            {
                if (yChain != null)
                {
                    foreach (X509ChainElement element in yChain.ChainElements)
                    {
                        if (element.Certificate != null)
                        {
                            byte[] data = element.Certificate.Export(X509ContentType.SerializedCert);
                            X509Certificate2 certificate = new X509Certificate2();
                            certificate.Import(data);
                            if (!_certs.Contains(certificate))
                            {
                                _certs.Add(certificate);
                            }
                        }
                    }
                }
                else if (yCertificate is X509Certificate2)
                {
                    X509Certificate2 serverCertificate = yCertificate as X509Certificate2;
                    try
                    {
                        X509Chain chain = new X509Chain();
                        chain.Build(serverCertificate);
                        foreach (X509ChainElement element in chain.ChainElements)
                        {
                            if (element.Certificate != null)
                            {
                                byte[] data = element.Certificate.Export(X509ContentType.SerializedCert);
                                X509Certificate2 certificate = new X509Certificate2();
                                certificate.Import(data);
                                if (!_certs.Contains(certificate))
                                {
                                    _certs.Add(certificate);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLogE.WriteLine(_logChannel, "Fehler beim Ermitteln des Aussteller-Zertifikats:\r\n{0}", new object[] { new ExceptionInfo(ex) });
                    }
                }
                return XMLBoolean.True;
            }

            /// <summary>
            /// Compares by identity with the request created in DetermineCertificate; before that
            /// request exists, or for any other sender, the provider declines.
            /// </summary>
            bool IServicePointCheckCertificateProvider.IsResponsible(object ySender, X509Certificate yCertificate, X509Chain yChain, SslPolicyErrors ySSLPolicyErrors)
            {
                if (ySender != null && ySender == _request)
                {
                    return true;
                }
                return false;
            }

            public Uri Url
            {
                get { return _url; }
            }

            public X509Certificate2Collection Certificates
            {
                get { return _certs; }
            }
        }

        /// <summary>
        /// Groups per host the generated page file name, the URLs the host was queried through and
        /// the certificates captured for it.
        /// </summary>
        private class HostCertificateHolder
        {
            private string _hostName;
            private string _fileName;
            private List<HostCertificate> _listHostCertificates = new List<HostCertificate>();
            private List<string> _urls = new List<string>();

            public HostCertificateHolder(string yHostName, string yFileName)
            {
                _hostName = yHostName;
                _fileName = yFileName;
            }

            public string HostName
            {
                get { return _hostName; }
            }

            public List<HostCertificate> ListHostCertificates
            {
                get { return _listHostCertificates; }
            }

            public string FileName
            {
                get { return _fileName; }
            }

            public List<string> Urls
            {
                get { return _urls; }
            }
        }

        /// <summary>
        /// One captured certificate with its two generated names: FileNameCert for the download and
        /// FileNamePage for the details page.
        /// </summary>
        private class HostCertificate
        {
            private byte[] _image;
            private X509Certificate2 _certificate;
            private string _fileNamePage = "";
            private string _fileNameCert = "";

            public HostCertificate(string yFileNameCert, string yFileNamePage, X509Certificate2 yCert)
            {
                _fileNameCert = yFileNameCert;
                _fileNamePage = yFileNamePage;
                _certificate = yCert;
                // The DER export is made once here and served unchanged for every download of this
                // certificate.
                _image = yCert.Export(X509ContentType.Cert);
            }

            public string FileNamePage
            {
                get { return _fileNamePage; }
                set { _fileNamePage = value; }
            }

            public string FileNameCert
            {
                get { return _fileNameCert; }
                set { _fileNameCert = value; }
            }

            public byte[] Image
            {
                get { return _image; }
            }

            public X509Certificate2 Certificate
            {
                get { return _certificate; }
            }
        }

        /// <summary>
        /// A file unpacked from a theme zip, held entirely in memory under its normalised relative
        /// path.
        /// </summary>
        private class VirtualFileHolder
        {
            private string _relativeFilePath;
            private byte[] _content;

            public VirtualFileHolder(string yFilePath, byte[] yContent)
            {
                _relativeFilePath = yFilePath;
                _content = yContent;
            }

            public string RelativeFilePath
            {
                get { return _relativeFilePath; }
            }

            public byte[] Content
            {
                get { return _content; }
            }
        }

        #endregion


        #region Delegatesignaturen

        /// <summary>
        /// Signature that ReloadServerCertificates uses to run DetermineServerCertificates
        /// asynchronously through BeginInvoke.
        /// </summary>
        private delegate void DetermineServerCertificatesDelegate();

        #endregion
    }
}
