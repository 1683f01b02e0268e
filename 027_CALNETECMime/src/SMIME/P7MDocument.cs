/*
 * Unpacks an already decoded p7m (S/MIME) body into a flat list of P7MAttachment objects.
 * ReadFromAsync wraps the raw stream in a synthetic multipart/mixed envelope, so that
 * HttpContent.ReadAsMultipartAsync can parse the p7m's own headers and body. DivideContents splits
 * a multipart content into parts through PELMETRAMultipartTransferStreamProvider. HandleContent
 * walks the parts recursively, turning every non-multipart leaf into an attachment via
 * CreateInhaltsAttachment. Streams needed only while parsing are handed to a
 * ManagedResourceDisposer scoped to one read. Attachment streams are not, so they outlive the read
 * and are released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Mime.SMIME.Internals;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mime;

namespace CALNETEC.Mime.SMIME
{
    /// <summary>
    /// Ein p7m-Dokument. Nur des extrahieren der enthaltenen Inhalte möglich.
    /// </summary>
    [Serializable]
    public class P7MDocument : MarshalByRefWithLifetimeManagement
    {
        /// <summary>
        /// Filled by HandleContent in the order the leaves are met. ReadFromAsync never clears it,
        /// so reading twice appends the second document's attachments after the first's.
        /// </summary>
        private List<P7MAttachment> _attachments = new List<P7MAttachment>();
        

        /// <summary>
        /// Ctor
        /// </summary>
        public P7MDocument() { }

        /// <summary>
        /// Each attachment owns its TransferStream, so disposing the document releases all
        /// attachment contents; callers must not use attachment streams after that.
        /// </summary>
        protected override void Dispose( bool yInDispose )
        {
            base.Dispose(yInDispose);
            
            foreach(var tmpAttachment in _attachments)
            {
                tmpAttachment?.Dispose();
            }

            _attachments.Clear();

        }
        /// <summary>
        /// Die Attachments des Dokuments
        /// </summary>
        public List<P7MAttachment> Attachments => _attachments;

        /// <summary>
        /// Lädt das p7m-Dokument
        /// </summary>
        /// <param name="yStream"></param>
        /// <param name="yListener"></param>
        /// <returns>true -> Laden erfolgreich, false -> Fehler beim Laden</returns>
        public bool ReadFrom(Stream yStream, ExceptionListener yListener = null)
        {
            // The async work runs on the thread pool, so its awaits don't need to resume on a
            // caller's synchronization context while that caller is blocked in Wait below.
            Task<bool> tf = Task.Run<bool>(() =>
            {
                return ReadFromAsync(yStream, yListener);
            });

            tf.Wait();
            return (tf.Result);
        }

        /// <summary>
        /// Lädt das p7m-Dokument.
        /// Asynchrone Variante von ReadFrom
        /// </summary>
        /// <param name="yStream"></param>
        /// <param name="yListener"></param>
        /// <returns>true -> Laden erfolgreich, false -> Fehler beim Laden</returns>
        public async Task<bool> ReadFromAsync(Stream yStream, ExceptionListener yListener = null)
        {
            bool returnWert = false;
            // Exceptions are gathered locally and forwarded to the caller's listener only when
            // some occurred; the method reports failure by return value instead of throwing.
            var listener = new ExceptionListener(nameof(ReadFrom));

            try
            {
                returnWert = true;

                // Everything registered with mrd (hull stream, multipart providers, part contents)
                // is tied to this block. Attachment streams are created outside it and survive.
                using (var mrd = new ManagedResourceDisposer())
                {
                    // The input has headers followed by a body but no outer boundary. Enclosing it
                    // in a one-part multipart/mixed lets the first DivideContents treat those
                    // headers as the part's headers.
                    var streamContent = this.CreateHulledStreamContent(yStream, mrd);
                    // The first split yields the single hulled part, i.e. the p7m content with its
                    // own Content-Type. If that part is missing, nothing is added and the method
                    // still returns true.
                    var sc = (await this.DivideContents(streamContent, mrd)).FirstOrDefault() 
                                                as StreamContent;
                    if (sc != null)
                    {
                        // The second split divides the p7m's own multipart body into its top-level
                        // parts, each of which may itself be multipart.
                        var contents = await this.DivideContents(sc, mrd);

                        foreach (HttpContent t in contents)
                        {
                            // Parsing errors in a leaf surface as exceptions, caught below, rather
                            // than as a false result.
                            var res = await this.HandleContent(t, "", mrd);

                            if (!res)
                            {
                                returnWert = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                returnWert = false;
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }

            return returnWert;
        }
        /// <summary>
        /// Schreibt einen Text als UTF8 in einen Stream.
        /// </summary>
        /// <param name="yStream"></param>
        /// <param name="yText"></param>
        private void WriteToStream(Stream yStream, string yText)
        {
            // The writer disposes the wrapper instead of yStream itself; CreateHulledStreamContent
            // keeps writing to the same stream after each call.
            using (var tmpStream = new StreamWrapper(yStream))
            using (var tmpWriter = new StreamWriter(tmpStream, new UTF8EncodingWithoutPreamble()))
            {
                tmpWriter.Write(yText);

                tmpWriter.Flush();
            }
        }

        /// <summary>
        /// Teilt einen Http-Content in eine oder mehrere HttpContents auf.
        /// </summary>
        /// <param name="yHttpContent"></param>
        /// <param name="yMRD"></param>
        /// <returns></returns>
        private async Task<IEnumerable<HttpContent>> DivideContents(HttpContent yHttpContent, ManagedResourceDisposer yMRD)
        {
            var alReturnWert = new List<HttpContent>();

            // The provider stores each part's data in a TransferStream keyed by the part's
            // lowercased Content-ID, or its Content-Type when no Content-ID exists.
            var itp = new PELMETRAMultipartTransferStreamProvider(yMRD);

            var mptp = 
                await yHttpContent.ReadAsMultipartAsync<PELMETRAMultipartTransferStreamProvider>(itp);

            // Registering the provider with the disposer keeps its streams alive until the whole
            // read has finished, because later steps still read from these parts.
            yMRD.Add(mptp);

            foreach (var tmpContent in mptp.Contents)
            {
                yMRD.Register(tmpContent);

                alReturnWert.Add(tmpContent);

                // Reading the parts leaves each stream positioned at its end; rewinding makes the
                // part readable from the start for the next split or for attachment creation.
                mptp.RewindStream(tmpContent);
            }

            return alReturnWert;
        }
        
        /// <summary>
        /// Erzeugt einen StreamContent, der den gewünschten Content als einzelnen Teil in einem multipart/mixed enthält
        /// </summary>
        /// <param name="yStream"></param>
        /// <param name="yMRD"></param>
        /// <returns></returns>
        private StreamContent CreateHulledStreamContent(Stream yStream, ManagedResourceDisposer yMRD)
        {
            // A fresh GUID makes a collision with bytes in the wrapped content practically
            // impossible. Example: boundary "----part_<guid>" gives the delimiter line
            // "------part_<guid>" and the closing line "------part_<guid>--".
            var boundary = "----part_" + Guid.NewGuid().ToString("D");

            var ts = yMRD.Add(TransferStream.CreateInstance());
            this.WriteToStream(ts, "--" + boundary + "\r\n");
            StreamHelper.WriteStreamToStream(yStream, ts);
            this.WriteToStream(ts, "--" + boundary + "--" + "\r\n");

            // The three writes leave the position at the end; StreamContent reads from the current
            // position, so the stream is rewound first.
            ts.Rewind();

            var sc = yMRD.Add(new StreamContent(ts));

            sc.Headers.Add("Content-Type", "multipart/mixed; boundary=\"" + boundary + "\"");

            return sc;
        }

        /// <summary>
        /// Erzeuhugt einen P7MAttachment aus dem angegebenene HttpContent
        /// </summary>
        /// <param name="yHttpContent"></param>
        /// <param name="yNameHint"></param>
        /// <param name="yExtensionHint"></param>
        /// <param name="yMRD"></param>
        /// <returns></returns>
        private async Task<P7MAttachment> CreateInhaltsAttachment(HttpContent yHttpContent, string yNameHint, string yExtensionHint, 
            ManagedResourceDisposer yMRD)
        {
            var contentType = "";
            var fileName = "";
            var name = "";
            var isSignature = false;

            // DoWith runs the lambda on the Content-Type header. Besides collecting values, it
            // strips quotes from CharSet in the header itself; the charset lookup further down
            // relies on this. Example: charset "\"utf-8\"" becomes utf-8.
            yHttpContent.Headers.ContentType.DoWith((ct) =>
            {
                contentType = ct.MediaType;

                if (ct.CharSet != null)
                {
                    ct.CharSet = ct.CharSet.PELMETRARemoveQuotation();
                }

                if (((ct?.MediaType == "application/pkcs7-signature")))
                {
                    isSignature = true;
                    // A signature part gets the hint "Signature", so when it has no file name it
                    // becomes "Signature.<ext>".
                    yNameHint = "Signature";
                }

                var nameParameter = ct.Parameters?.Where((hv) => (hv.Name.ToLowerInvariant() == "name")).FirstOrDefault();

                if (nameParameter.IsNull())
                {
                    return;
                }
                nameParameter.Value.PELMETRADoWithIfNotEmpty((t) =>
                {
                    name = t;
                });
            });

            // A non-empty Content-Disposition name overrides the name parameter taken from
            // Content-Type.
            yHttpContent.Headers.ContentDisposition.DoWith((ct) =>
            {
                ct.FileName.PELMETRADoWithIfNotEmpty((t) =>
                {
                    fileName = t;
                });

                ct.Name.PELMETRADoWithIfNotEmpty((t) =>
                {
                    name = t;
                });
            });

            fileName = fileName.PELMETRARemoveQuotation();
            name = name.PELMETRARemoveQuotation();

            // File name fallback, in rising priority: extension "bin", then yExtensionHint, then
            // the first extension the MIME map lists for the type; base name yNameHint, or
            // "Content" if that is empty. Example: an unknown type with no hints gives
            // "Content.bin".
            if (fileName.IsNullOrEmptyTrimmed())
            {
                var ext = "bin";

                if (!yExtensionHint.IsNullOrEmptyTrimmed())
                {
                    ext = yExtensionHint;
                }

                var desc = MimeTypeMap.GetDescriptionByMimeType(contentType);

                if (!desc.IsNull())
                {
                    desc.ExtensionsNonDottedLower.FirstOrDefault().PELMETRADoWithIfNotEmpty((e) =>
                    {
                        ext = e;
                    });
                }

                var nameHint = yNameHint;

                if (nameHint.IsNullOrEmptyTrimmed())
                {
                    nameHint = "Content";
                }

                fileName = nameHint + "." + ext;
            }

            // With no name from either header, the name repeats the file name.
            if (name.IsNullOrEmptyTrimmed() )
            {
                name = fileName;
            }

            // Not registered with yMRD: the attachment takes ownership of this stream and releases
            // it in its own Dispose.
            var tfs = TransferStream.CreateInstance();

            string cte = "";
            
            if (yHttpContent.Headers.TryGetValues("Content-Transfer-Encoding", out var values))
            {
                cte = values.FirstOrDefault() ?? "";
            }

            var transferEncoding = MimeHelpers.DetermineTransferEncoding(cte);

            // Mimetype finden
            var desc2 = MimeTypeMap.GetDescriptionByMimeType(contentType);

            bool useBinaryContent = true;

            if (desc2?.KnownType == MimeMediaKnownType.Text)
            {
                using (var decodedStream = TransferStream.CreateInstance())
                {
                    bool wellDecoded = await TryDecodeTransportEncoding(yHttpContent, transferEncoding, decodedStream);

                    if (wellDecoded)
                    {
                        useBinaryContent = false;

                        Encoding enc = null;
                        try
                        {
                            // True only when a Content-Type header exists and its CharSet is not
                            // null; a null header makes the condition fall back to false.
                            if (!yHttpContent.Headers.ContentType?.CharSet.IsNull() ?? false )
                            {
                                enc = Encoding.GetEncoding(yHttpContent.Headers.ContentType.CharSet);
                            }
                        }
                        catch
                        {
                        }

                        // An unknown or unsupported charset throws in GetEncoding; that is
                        // swallowed and Encoding.Default is used, as with no charset at all.
                        enc = enc ?? Encoding.Default;

                        // detectEncodingFromByteOrderMarks is true, so a BOM in the decoded data
                        // takes precedence over the header charset.
                        using (var tmpReader = new StreamReader(decodedStream, enc, true))
                        {
                            var tmpText = tmpReader.ReadToEnd();

                            using (var tmpStreamWrapper = new StreamWrapper(tfs))
                            using (var tmpWriter = new StreamWriter(tmpStreamWrapper, Encoding.UTF8))
                            {
                                tmpWriter.Write(tmpText);
                                tmpWriter.Flush();
                            }

                            tfs.Rewind();
                        }
                    }
                }
            }

            // Reached for non-text types, types missing from the map, and text whose transfer
            // decoding failed.
            if (useBinaryContent)
            {
                using (var decodedStream = TransferStream.CreateInstance())
                {

                    bool wellDecoded = await TryDecodeTransportEncoding(yHttpContent, transferEncoding, decodedStream);
                    if (wellDecoded)
                    {
                        tfs.ReadFrom(decodedStream);
                        tfs.Rewind();
                    }
                    else
                    {
                        // If transfer decoding fails, the content is copied undecoded, so an
                        // attachment is still produced.
                        using (var tmpStream = await yHttpContent.ReadAsStreamAsync())
                        {
                            tfs.ReadFrom(tmpStream);
                            tfs.Rewind();
                        }
                    }
                }
            }
            
            return (new P7MAttachment(contentType, name, fileName, tfs, isSignature));

        }

        /// <summary>
        /// Versucht den Transport-Encoding zu dekodieren
        /// </summary>
        /// <param name="yHttpContent"></param>
        /// <param name="yTransferEncoding"></param>
        /// <param name="yDecodedContentStream"></param>
        /// <param name="yListener"></param>
        /// <returns></returns>
        private static async Task<bool> TryDecodeTransportEncoding(HttpContent yHttpContent,
                                                                TransferEncoding yTransferEncoding,
                                                                TransferStream yDecodedContentStream,
                                                                ExceptionListener yListener = null)
        {
            bool returnWert = false;
            // Any exception while reading or decoding is recorded and yields false, which sends
            // the caller to its fallback path instead of aborting.
            var listener = new ExceptionListener(nameof(TryDecodeTransportEncoding));

            try
            {
                using (var tmpStream = await yHttpContent.ReadAsStreamAsync())
                {
                    returnWert = MimeHelpers.TryDecodeTransportEncoding(yTransferEncoding,
                                                                        tmpStream,
                                                                        yDecodedContentStream, listener);
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener);
            }

            return returnWert;
        }

        /// <summary>
        /// Verarbeitet einen http-content
        /// </summary>
        /// <param name="yContent"></param>
        /// <param name="yNameHint"></param>
        /// <param name="yMRD"></param>
        /// <returns></returns>
        private async Task<bool> HandleContent(HttpContent yContent, string yNameHint, ManagedResourceDisposer yMRD)
        {
            bool ergebnis = true;

            var contentType = yContent.Headers.ContentType;

            // A missing Content-Type or media type counts as a leaf, not as multipart.
            bool istMultiPart = ((contentType?.MediaType?.StartsWith("multipart/"))
                                                            .GetValueOrDefault());

            if (istMultiPart)
            {
                var nameHint = yNameHint;

                if (contentType.MediaType == "multipart/alternative")
                {
                    // The hint for the alternative's sub-parts is extended with
                    // "NachrichtSigniert", so unnamed text or HTML bodies inside it are told apart
                    // from other unnamed content.
                    nameHint = nameHint.PELMETRAAppend( "NachrichtSigniert", "-");
                }

                // Nested multiparts are split again and handled recursively with the same
                // disposer, so every level's streams stay alive until ReadFromAsync ends.
                var enumHttpParts = await this.DivideContents(yContent, yMRD);

                foreach (var t in enumHttpParts)
                {
                    var res = await this.HandleContent(t, nameHint, yMRD);

                    if (!res)
                    {
                        ergebnis = false;
                    }
                }
            }
            else
            {
                // Leaves pass an empty extension hint, so the extension comes only from the MIME
                // map or the "bin" default.
                var att = await this.CreateInhaltsAttachment(yContent, yNameHint, "", yMRD);

                if (!att.IsNull())
                {
                    _attachments.Add(att);
                }
                
            }
            return ergebnis;
        }

    }
}
