/*
 * Collects the outcome of one download and keeps a reference to the request that produced it.
 * DownloadToStream clears the held TransferStream and lets the completion handler read the
 * downloaded bytes into it. It then copies the response headers and Content-Type into Headers and
 * ContentType and adds the received cookies to CookiesGot. Start is stamped when the object is
 * built. Ende, Dauer and DownloadOK are not set by DownloadToStream, which reports success through
 * its return value.
 */
using System;
using System.Net;

namespace CALNETEC.Common.WCF
{
    [Serializable()]
    public class PELMETRAWebClientDownloadResult
    {
        private bool _downloadOK;
        private PELMETRAWebClientDownloadRequest _request = null;
        private TransferStreamHolder _tsHolder = new TransferStreamHolder();
        private DateTime _start = DateTime.Now;
        /// <summary>
        /// DateTime.MinValue marks that no end time has been recorded yet.
        /// </summary>
        private DateTime _ende = DateTime.MinValue;
        private TimeSpan _dauer = TimeSpan.Zero;
        private HashtableEx<string, string> _headers = new HashtableEx<string, string>();
        private string _contentType = "";
        private string _downloadedUrl = "";
        private CookieCollection _cookiesGot = new CookieCollection();

        public PELMETRAWebClientDownloadResult(PELMETRAWebClientDownloadRequest yRequest,
            string yDownloadedUrl)
        {
            _request = yRequest;
            _downloadedUrl = yDownloadedUrl;
        }

        public PELMETRAWebClientDownloadRequest Request
        {
            get { return _request; }
        }

        public bool HasTransferStream
        {
            get { return _tsHolder.HasTransferStream; }
        }

        /// <summary>
        /// DownloadToStream clears this stream before starting and fills it only when the download
        /// completes without error or cancellation.
        /// </summary>
        public TransferStream TransferStream
        {
            get { return _tsHolder.TransferStream; }
        }

        public DateTime Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public DateTime Ende
        {
            get { return _ende; }
            set { _ende = value; }
        }

        public TimeSpan Dauer
        {
            get { return _dauer; }
            set { _dauer = value; }
        }

        public bool DownloadOK
        {
            get { return _downloadOK; }
            set { _downloadOK = value; }
        }

        /// <summary>
        /// Returns the live table. DownloadToStream writes each response header into it by name, so
        /// an entry already present under the same key is overwritten.
        /// </summary>
        public HashtableEx<string,string> Headers
        {
            get { return _headers; }
        }

        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public string DownloadedUrl
        {
            get { return _downloadedUrl; }
            set { _downloadedUrl = value; }
        }

        /// <summary>
        /// Filled from the response cookies even when the body copy failed, as long as the response
        /// itself arrived.
        /// </summary>
        public CookieCollection CookiesGot
        {
            get { return _cookiesGot; }
        }
    }
}
