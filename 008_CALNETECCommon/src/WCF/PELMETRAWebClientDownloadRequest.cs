/*
 * Holds the input for one download: target URL, distinguisher, request ID, HTTP method, form
 * parameters with their body encoding, and cookies. It also carries the hooks through which a
 * running download reports progress and learns that it should stop.
 * PELMETRAWebClientEx.DownloadToStream reads Url, Method, PostParameters, Cookies and, for POST
 * only, PostParameterContentEncoding from the request it reaches through the result object. While
 * the download runs, the client updates Progress, calls SetProgress to push it to ProgressSink,
 * and checks CancelSource on every progress callback.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.WCF
{
    [Serializable()]
    public class PELMETRAWebClientDownloadRequest
    {
        /// <summary>
        /// The Guid.NewGuid() initial value is always replaced, because both constructors end up
        /// assigning yRequestID.
        /// </summary>
        private Guid _requestID = Guid.NewGuid();
        private string _url = "";
        private PELMETRAWebClientEx.PELMETRAWebClientDistinguisher _distinguisher = null;
        private CookieCollection _cookies = new CookieCollection();
        private NameValueCollection _postParameters = new NameValueCollection();
        private PELMETRAWebClientDownloadMethod _method = PELMETRAWebClientDownloadMethod.GET;
        /// <summary>
        /// Used only when Method is POST; DownloadToStream then applies it to both the form body
        /// and the Content-Encoding header.
        /// </summary>
        private Encoding _postParameterContentEncoding = StringHelpers.UnserEncoding;
        private IProgress _progress;
        private IProgressSink _progressSink;
        private ICancelSource _cancelSource;

        public PELMETRAWebClientDownloadRequest(PELMETRAWebClientEx.PELMETRAWebClientDistinguisher yDisti, Guid yRequestID)
        {
            _requestID = yRequestID;
            _distinguisher = yDisti;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, so the distinguisher and ID are set before
        /// the URL.
        /// </summary>
        public PELMETRAWebClientDownloadRequest(PELMETRAWebClientEx.PELMETRAWebClientDistinguisher yDisti, Guid yRequestID, string yUrl) : this(yDisti, yRequestID)
        {
            _url = yUrl;
        }

        public Guid RequestID
        {
            get { return _requestID; }
        }

        /// <summary>
        /// Created on first read, so the getter never returns null; assigning null only makes the
        /// next read create a fresh Progress.
        /// </summary>
        public IProgress Progress
        {
            get
            {
                if (_progress == null)
                {
                    _progress = new Progress();
                }

                return _progress;
            }
            set { _progress = value; }
        }

        public IProgressSink ProgressSink
        {
            get { return _progressSink; }
            set { _progressSink = value; }
        }

        public ICancelSource CancelSource
        {
            get { return _cancelSource; }
            set { _cancelSource = value; }
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public PELMETRAWebClientEx.PELMETRAWebClientDistinguisher Distinguisher
        {
            get { return _distinguisher; }
        }

        public CookieCollection Cookies
        {
            get { return _cookies; }
        }

        public NameValueCollection PostParameters
        {
            get { return _postParameters; }
        }

        public PELMETRAWebClientDownloadMethod Method
        {
            get { return _method; }
            set { _method = value; }
        }

        public Encoding PostParameterContentEncoding
        {
            get { return _postParameterContentEncoding; }
            set { _postParameterContentEncoding = value; }
        }

        /// <summary>
        /// With no sink set, nothing happens and Progress is not touched. Any exception from the
        /// sink is swallowed, so a failing sink cannot abort the download thread that calls this.
        /// </summary>
        public void SetProgress()
        {
            try
            {
                if (_progressSink != null)
                    _progressSink.SetProgress(this.Progress);
            }
            catch
            {
            }
        }
    }
}
