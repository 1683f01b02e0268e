using System;
using CALNETEC.Common;

namespace CALNETEC.DataTransfer.Transfer
{
    #region EDTTransferArgs

    /// <summary>
    /// What an export from a transfer definition works with: the definition, the progress it
    /// counts on and the sink it reports the progress to.
    /// </summary>
    [Serializable]
    public class EDTTransferArgs
    {
        private EDTTransferDefinition _definition;
        private IProgress _progress;
        private IProgressSink _progressSink;
        private int _progressTableLevel = 1;
        private bool _debug = false;

        public EDTTransferArgs(EDTTransferDefinition yDefinition)
        {
            this._definition = yDefinition;
        }

        public EDTTransferDefinition Definition
        { get { return this._definition; } }

        /// <summary>
        /// The export creates a Progress when none is set.
        /// </summary>
        public IProgress Progress
        {
            get { return this._progress; }
            set { this._progress = value; }
        }

        public IProgressSink ProgressSink
        {
            get { return this._progressSink; }
            set { this._progressSink = value; }
        }

        /// <summary>
        /// Tables shallower than this level (0 = main table) show in the progress status; the
        /// default shows the main tables only.
        /// </summary>
        public int ProgressTableLevel
        {
            get { return this._progressTableLevel; }
            set { this._progressTableLevel = value; }
        }

        /// <summary>
        /// Writes each table exported, with the path of relations to it, to the debug log.
        /// </summary>
        public bool Debug
        {
            get { return this._debug; }
            set { this._debug = value; }
        }
    }
    #endregion
}
