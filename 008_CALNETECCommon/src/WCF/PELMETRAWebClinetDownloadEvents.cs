/*
 * Event arguments for the two download events. The completion arguments carry the temporary
 * TransferStream, which PELMETRAWebClientEx releases through DisposeStream once the
 * DownloadCompleted handlers have run. The progress arguments keep raw byte counts and derive the
 * percentage passed to the base class.
 */
using System;

namespace CALNETEC.Common.WCF
{
    [Serializable()]
    public class PELMETRADownloadDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
    {
        private TransferStream _stream;

        public PELMETRADownloadDataCompletedEventArgs(TransferStream yStream, Exception yException, bool yCancelled, object yUserState)
            : base(yException, yCancelled, yUserState)
        {
            _stream = yStream;
        }

        public TransferStream Stream
        {
            get { return _stream; }
        }

        /// <summary>
        /// After this call Stream returns null, so handlers must copy what they need from it before
        /// it returns.
        /// </summary>
        internal void DisposeStream(PELMETRAWebClientEx yClient)
        {
            yClient.HandleDisposeStream(_stream);
            _stream = null;
        }
    }

    [Serializable()]
    public class PELMETRADownloadProgressChangedEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        private long _bytesReceived;
        private long _totalBytesToReceive;

        /// <summary>
        /// The percentage is rounded from the byte counts: 250 of 1000 bytes gives 100.0 * 250 /
        /// 1000 = 25.
        /// </summary>
        public PELMETRADownloadProgressChangedEventArgs(long yBytesReceived, long yTotalBytesToReceive, object yUserState)
            : base(Convert.ToInt32((100.0 * yBytesReceived) / yTotalBytesToReceive), yUserState)
        {
            _bytesReceived = yBytesReceived;
            _totalBytesToReceive = yTotalBytesToReceive;
        }

        public long BytesReceived
        {
            get { return _bytesReceived; }
        }

        public long TotalBytesToReceive
        {
            get { return _totalBytesToReceive; }
        }
    }
}
