/*
 * Extension methods that give Stream, StreamWrapper and TransferStream calls with a PELMETRA
 * prefix, each forwarding to a StreamHelper method. Optional arguments are fixed to null or
 * default values. The two chunk-reading overloads return a TransferStream, and their names ask the
 * caller to dispose it.
 */
using System.IO;
using System.Threading;

namespace CALNETEC.Common
{
    public static class StreamExtensions
    {
        public static void PELMETRARewind(this Stream yStream)
        {
            StreamHelper.Rewind(yStream);
        }

        public static void PELMETRAWriteStreamToStream(this Stream ySourceStream, Stream yDestinationStream, bool yOverrideDoNibbleMode = false)
        {
            // Passes default(CancellationToken), which is never cancelled, so this copy cannot be
            // stopped by cancellation.
            StreamHelper.WriteStreamToStream(ySourceStream, yDestinationStream, null, null, yOverrideDoNibbleMode, default(CancellationToken));
        }

        /// <summary>
        /// True when yStream lives in the caller's AppDomain and is not reached through a remoting
        /// proxy. The check runs on the caller's side, so it also works for a proxy.
        /// </summary>
        public static bool IsAppDomainNative(this TransferStream yStream)
        {
            return !System.Runtime.Remoting.RemotingServices.IsTransparentProxy(yStream);
        }

        public static void PELMETRAWriteStreamToFile(this Stream ySourceStream, string yFilePath)
        {
            StreamHelper.WriteStreamToFile(ySourceStream, yFilePath);
        }

        public static void PELMETRAReadFromFile(this Stream yStream, string yFilePath)
        {
            // The file is the source and yStream is the destination, so file contents are written
            // into the stream.
            StreamHelper.WriteFileToStream(yFilePath, yStream, null, null);
        }

        public static TransferStream PELMETRAReadChunkToStreamAndDoNotForgetToDispose(this StreamWrapper yStream, int yChunkLength, TransferStream yDestinationStream = null)
        {
            // yDestinationStream is passed on as given, including when it is null.
            return StreamHelper.ReadChunkToStreamAndDoNotForgetToDispose(yStream, yChunkLength, yDestinationStream);
        }

        public static TransferStream PELMETRAReadChunkToStreamAndDoNotForgetToDispose(this TransferStream yTFS, int yChunkLength, TransferStream yDestinationStream = null)
        {
            return StreamHelper.ReadChunkToStreamAndDoNotForgetToDispose(yTFS, yChunkLength, yDestinationStream);
        }
    }
}
