using System;

namespace CALNETEC.Common.Duplication
{
    /// <summary>
    /// Wartet in einer DuplicationTransformationTable auf eine alte ID. Wird sie bekannt, werden
    /// zuerst die bei der Tabelle auf diese ID registrierten DataHolder umgestellt und danach die
    /// Abonnenten von IDBekannt und IDBekanntEx benachrichtigt.
    /// </summary>
    internal class DuplicationIDGotKnownHolder : IDuplicationIDGotKnownHolder, IDisposable
    {
        private DuplicationTransformationTable _table = null;
        private string _debugName = "";

        public event DuplicationIDWaitDelegate IDBekannt;
        public event DuplicationIDWaitExDelegate IDBekanntEx;

        internal DuplicationIDGotKnownHolder(DuplicationTransformationTable yTable, Guid yOldID, string yDebugName)
        {
            _table = yTable;
            _debugName = yDebugName;
        }

        /// <summary>
        /// Hinweisstring für das Debugging
        /// </summary>
        public string DebugName
        {
            get
            {
                return _debugName;
            }
        }

        /// <summary>
        /// Die alte ID ist bekannt geworden: DataHolder der Tabelle umstellen, dann die Abonnenten rufen.
        /// </summary>
        internal void HandleIDBekannt(Guid yOldID, Guid yNewID, Object yNewObject)
        {
            if (_table != null)
            {
                _table.HandleIDBekannt(yOldID, yNewID, yNewObject);
            }
            if (IDBekannt != null)
            {
                IDBekannt(yOldID, yNewID);
            }
            if (IDBekanntEx != null)
            {
                IDBekanntEx(yOldID, yNewID, yNewObject);
            }
        }

        /// <summary>
        /// Löst die Abonnenten und die Tabelle; danach wird niemand mehr benachrichtigt.
        /// </summary>
        public void Dispose()
        {
            IDBekannt = null;
            IDBekanntEx = null;
            _table = null;
        }
    }
}
