using System;
using System.Net.Http;
using System.Net.Http.Headers;
using CALNETEC.Common;
using System.Linq;

namespace CALNETEC.Mime.SMIME.Internals
{
    /// <summary>
    /// Ein multipart-content-stream provider, der die erzeugten Streams unter der ContentId ablegt
    /// </summary>
    internal class PELMETRAMultipartTransferStreamProvider : MultipartStreamProvider, IDisposable
    {
        private ManagedResourceDisposer _mrd;

        /// <summary>
        /// Keys are stored lower-case; parts with the same key overwrite each other, and the last
        /// stream written wins.
        /// </summary>
        private HashtableEx<string, TransferStream> _htexTFS = new HashtableEx<string,TransferStream>();

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yMRD">Ein MRD, dem einzelne streams hinzugefügt werden können, um sie mitzudisposen</param>
        public PELMETRAMultipartTransferStreamProvider(ManagedResourceDisposer yMRD)
        {
            _mrd = yMRD;
        }
        /// <summary>
        /// Ermittelt den ContentID, falls ein solcher im Content enthalten ist
        /// </summary>
        /// <param name="yHeaders"></param>
        /// <returns></returns>
        public static string DetermineContentID(HttpContentHeaders yHeaders)
        {
            // Content-ID is preferred; without it the raw Content-Type value is the key, so two
            // parts with the same type and no ID collide.
            if (yHeaders.TryGetValues("Content-ID", out var outValues))
            {
                return (outValues.FirstOrDefault() ?? "");
            }
            if (yHeaders.TryGetValues("Content-Type", out outValues))
            {
                return (outValues.FirstOrDefault() ?? "");
            }
            return "";
        }
        /// <summary>
        /// Liefert den TransferStream für eine ContentID
        /// </summary>
        /// <param name="yCIDWert"></param>
        /// <returns></returns>
        public TransferStream GetContentStream(string yCIDWert)
        {
            yCIDWert = yCIDWert.ToLowerInvariant();
            
            var inhStream = _htexTFS[yCIDWert];
            // Rewound before it is handed out, so the caller reads from the start.
            inhStream.Rewind();

            return (inhStream);
        }

        /// <summary>
        /// Rewindet einen Stream unter der angegebenen Contentid
        /// </summary>
        /// <param name="yContent"></param>
        internal void RewindStream(HttpContent yContent)
        {
            var id = DetermineContentID(yContent.Headers);
            id = id.ToLowerInvariant();

            var tfs = _htexTFS[id];
            tfs?.Rewind();
        }

        /// <summary>
        /// Returns the stream where the body part identified by the parent <see cref="HttpContent"/> and
        /// <see cref="HttpContentHeaders"/> should be written.
        /// </summary>
        /// <param name="parent">The parent <see cref="HttpContent"/> of all the body parts.</param>
        /// <param name="headers">Content headers describing a body part to be read.</param>
        /// <returns>The <see cref="Stream"/> into which the body part's content will be written.</returns>
        public override System.IO.Stream GetStream(HttpContent parent, HttpContentHeaders headers)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            if (headers == null)
            {
                throw new ArgumentNullException("headers");
            }

            // Each part stream is registered with the shared disposer and outlives this provider's
            // split.
            var tfs = _mrd.Add(TransferStream.CreateInstance());

            var id = DetermineContentID(headers);
            
            id = id.ToLowerInvariant();

            _htexTFS[id] = tfs;

            // Returned through a wrapper so that the stream remains usable after the parser closes
            // what it was given.
            return (new StreamWrapper(tfs));
        }

        public void Dispose()
        {

            // Copied to an array first so that clearing after the loop does not disturb the
            // enumeration.
            foreach (var tmpTFS in _htexTFS.ValuesToArray() )
            {
                tmpTFS.Dispose();
            }

            _htexTFS.Clear();
        }
    }
}
