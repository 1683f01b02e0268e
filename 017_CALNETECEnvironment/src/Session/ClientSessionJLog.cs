// System Imports
using System;
using System.Text;

// Common Imports
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.JLog;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Session
{
    internal class ClientSessionJLog : SecRelevantJLogLine
    {
        // Konstanten
        private const string SESSION_RESPAWN = "SESSION_RESPAWN";
        /// <summary>
        /// Each constant is the category key passed as the first argument to WriteSuccessEntry or
        /// WriteFailEntry. An operation's success and failure entries use the same key and differ
        /// only in which write method is called.
        /// </summary>
        private const string SESSION_START = "SESSION_START";
        private const string SESSION_CLOSE = "SESSION_CLOSE";
        private const string SESSION_LOG_CLOSED = "SESSION_LOG_CLOSED";
        private const string SESSION_REACTIVATE_ALL = "SESSION_REACTIVATE_ALL";
        private const string SESSION_LOG_CLEANUP = "SESSION_LOG_CLEANUP";

        /// <summary>
        /// A single shared instance is created when the type is first used. The constructor is
        /// still public, so other instances can also be made.
        /// </summary>
        public static ClientSessionJLog Line
        { get { return _line; } }
        private static ClientSessionJLog _line = new ClientSessionJLog();

        /// <summary>
        /// Every instance passes "ClientSessions" to the base class, so all entries written through
        /// this class share that one base argument.
        /// </summary>
        public ClientSessionJLog() : base("ClientSessions")
        {
        }

        /// <summary>
        /// Failure entry for a respawn that threw. No session-data getter is passed, so the text
        /// holds only the ID and the from-log marker, with no session details. The trailing nulls
        /// fill base parameters, and the session ID comes last.
        /// </summary>
        internal void LogReSpawnClientSessionFailedException(Guid ySessionID, Boolean yFromLog, ExceptionListener yListener)
        {
            // The message is handed over as a delegate, so the text is built only if and when the
            // base class invokes it.
            WriteFailEntry(SESSION_RESPAWN, () =>
            CreateMessageRespawnClientSession(ySessionID, yFromLog), yListener, null, null,null,null, ySessionID);
        }
        /// <summary>
        /// Builds the respawn text shared by every respawn entry. The getter is optional. Only
        /// LogReSpawnClientSessionSuccess supplies one, so only success entries can carry session
        /// details.
        /// </summary>
        private string CreateMessageRespawnClientSession (Guid ySessionID, Boolean yFromLog, Func<Guid, ClientSessionData> yCSDGetter = null)
        {
            StringBuilder sb = new StringBuilder();
            // A failing lookup or info build is swallowed, so a broken session store can't stop
            // the log line itself from being produced. In that case the details are simply left
            // out.
            try
            {
                if (yCSDGetter != null)
                    CreateCSDInfo(yCSDGetter(ySessionID), sb);
            }
            catch { }

            // {0:D} prints the GUID as 32 hex digits with hyphens. {1} adds the details block,
            // which starts with a line break, or adds nothing when the builder is empty.
            if (yFromLog)
                return string.Format("Wiederaufleben der Client-Session {0:D} (aus dem ClientSession-Log){1}", ySessionID, sb);
            else
                return string.Format("Wiederaufleben der Client-Session {0:D}{1}", ySessionID, sb);

        }
        /// <summary>
        /// The failure reason is appended after the common respawn text, separated by a colon.
        /// </summary>
        internal void LogReSpawnClientSessionFailedTerminatedNotAbnormal(Guid ySessionID, Boolean yFromLog)
        {
            WriteFailEntry(SESSION_RESPAWN, () => 
            CreateMessageRespawnClientSession(ySessionID, yFromLog) + ": Session nicht abnormal beendet!", null, null, null, null, null, ySessionID);
        }
        internal void LogReSpawnClientSessionFailedUnknown(Guid ySessionID, Boolean yFromLog)
        {
            WriteFailEntry(SESSION_RESPAWN, () =>
            CreateMessageRespawnClientSession(ySessionID, yFromLog) + ": Unbekannter Fehler!", null, null, null, null, null, ySessionID);
        }
        internal void LogReSpawnClientSessionFailedNotFound(Guid ySessionID, Boolean yFromLog)
        {
            // Info is chosen before the delegate is created and captured by it. It mirrors the
            // from-log variant of the main text.
            string Info = "";
            if (yFromLog)
                Info = "Session unbekannt (auch in ClientSession-Log nicht gefunden)";
            else
                Info = "Session unbekannt";
            WriteFailEntry(SESSION_RESPAWN, () =>
            CreateMessageRespawnClientSession(ySessionID, yFromLog) + ": " + Info + "!", null, null, null, null, null, ySessionID);
        }
        /// <summary>
        /// This is the only respawn entry that passes yCSDGetter, which is forwarded so the success
        /// text can include user, tenant and start time.
        /// </summary>
        internal void LogReSpawnClientSessionSuccess(Guid ySessionID, Boolean yFromLog, Func<Guid, ClientSessionData> yCSDGetter)
        {
            WriteSuccessEntry(SESSION_RESPAWN, () => 
            CreateMessageRespawnClientSession(ySessionID, yFromLog, yCSDGetter), null, ySessionID);
        }
        internal void LogStartNewClientSessionFailedWithException(ClientSessionContext yContext, ClientSessionType yType,
            string yReason, ExceptionListener yListener)
        {
            // An empty user ID is logged as null rather than as Guid.Empty. The session-ID slot
            // gets Guid.Empty because no session exists yet.
            Guid? userId = null;
            if (yContext.UserId != Guid.Empty)
                userId = yContext.UserId;

            WriteFailEntry(SESSION_START, () => 
            CreateMessageStartNewClientSession(yContext, yType, yReason), yListener, null, null, null, userId, Guid.Empty);
        }

        /// <summary>
        /// Builds one line from the context. yType goes through its default formatting, and the
        /// reason is appended only when IsNullOrEmptyTrimmed returns false.
        /// </summary>
        private string CreateMessageStartNewClientSession(ClientSessionContext yContext, ClientSessionType yType, string yReason)
        {
            var sb = new StringBuilder();
            sb.Append(string.Format("Starten einer neuen Client-Session (Typ {0}) ", yType));
            sb.Append(string.Format("User: {0}[ID: {1}] ", yContext.UserName, yContext.UserId));
            sb.Append(" Workstation: " + yContext.WorkStationName + " (" + yContext.CultureName + ") [ID: " + yContext.WorkStationName + "]");
            sb.Append(string.Format(" Mandant: {0}", yContext.MandantenId));
            if (!yReason.IsNullOrEmptyTrimmed())
                sb.Append("Angegebene Reason: " + yReason);

            return sb.ToString();
        }

        internal void LogStartNewClientSessionFailed(ClientSessionContext yContext, ClientSessionType yType,
           string yReason)
        {
            Guid? userId = null;
            if (yContext.UserId != Guid.Empty)
                userId = yContext.UserId;

            WriteFailEntry(SESSION_START, () => CreateMessageStartNewClientSession(yContext, yType, yReason), null, null, null, null, userId, Guid.Empty);
        }
        internal void LogStartNewClientSessionSuccess(ClientSessionData yCSD, ClientSessionContext yContext,
            ClientSessionType yType, string yReason)
        {
            // Unlike yContext, which is read only inside the delegate, yCSD.SessionId is read when
            // this method is called. A null yCSD therefore throws before any entry is written.
            Guid? userId = null;
            if (yContext.UserId != Guid.Empty)
                userId = yContext.UserId;

            WriteSuccessEntry(SESSION_START, () => CreateMessageStartNewClientSession(yContext, yType, yReason), userId, yCSD.SessionId);
        }
        
        internal void LogCloseClientSessionSuccess(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal,
            Func<Guid, ClientSessionData> yCSDGetter) 
        {
            // The getter is passed through, and the session is looked up only when the message is
            // built.
            WriteSuccessEntry(SESSION_CLOSE, () => 
            CreateMessageCloseClientSession(ySessionId, yAbortedAbnormal, yCSDGetter), null, ySessionId);
        }
        private string CreateMessageCloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal, 
            Func<Guid, ClientSessionData> yCSDGetter)
        {
            // CSD stays null if the getter throws. A null yCSDGetter raises a
            // NullReferenceException that the catch also absorbs, giving the same outcome: the
            // text has no details block.
            ClientSessionData CSD = null;
            try
            {
                CSD = yCSDGetter(ySessionId);
            }
            catch { }
            StringBuilder sb = new StringBuilder();
            // Only SessionAbortedAbnormal.Yes adds the marker. Any other value leaves the text
            // between the ID and the details unchanged.
            if (yAbortedAbnormal == SessionAbortedAbnormal.Yes)
                sb.Append("(Abnormaler Abbruch der Session)");

            CreateCSDInfo(CSD, sb);

            return string.Format("Schließen der ClientSession {0:D}{1}", ySessionId, sb);

        }
        /// <summary>
        /// Appends nothing unless both the session data and its Context are non-null, so callers
        /// can pass a failed lookup's null directly. Otherwise it appends a line break, then user
        /// name and ID, tenant and start time, the last formatted day.month.year with 24-hour time
        /// and seconds.
        /// </summary>
        private static void CreateCSDInfo(ClientSessionData yCSD, StringBuilder ySB)
        {
            if (yCSD?.Context != null)
            {
                ySB.Append("\r\n");
                ySB.Append("(Sessioninformation: " + string.Format("User: {0} [{1:D}] ", yCSD.Context.UserName, yCSD.Context.UserId) +
                            string.Format("Mandant: [{0}] ", yCSD.Context.MandantenId) +
                            string.Format("Gestartet: {0:dd.MM.yyyy HH:mm:ss})", yCSD.Started));
            }
        }
        internal void LogCloseClientSessionFailed(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal, Func<Guid, ClientSessionData> yCSDGetter)
        {
            WriteFailEntry(SESSION_CLOSE, () => 
            CreateMessageCloseClientSession(ySessionId, yAbortedAbnormal, yCSDGetter), null, null, null, null, null, ySessionId);
        }


        /// <summary>
        /// Same text as the plain close failure, with the exception listener added as the third
        /// argument.
        /// </summary>
        internal void LogCloseClientSessionFailedWithException(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal,
            Func<Guid, ClientSessionData> yCSDGetter, ExceptionListener yListener)
        {
            WriteFailEntry(SESSION_CLOSE, () =>
            CreateMessageCloseClientSession(ySessionId, yAbortedAbnormal, yCSDGetter), yListener, null, null, null, null, ySessionId);
        }
        /// <summary>
        /// Entries for moving a closed session into the session log. These messages carry the ID
        /// only and never look up session data.
        /// </summary>
        internal void LogLogClientSessionFailedWithException(Guid yClientSessionId, ExceptionListener yListener)
        {
            WriteFailEntry(SESSION_LOG_CLOSED, () => 
            CreateMessageLogClosedClientSession(yClientSessionId),
                yListener, null, null, null, null, yClientSessionId);
        }
        private string CreateMessageLogClosedClientSession(Guid yClientSessionId)
        {
            return string.Format("Verschieben der geschlossenen Client-Session {0:D} ins Log", yClientSessionId);
        }
        internal void LogLogClientSessionSuccess(Guid yClientSessionId)
        {
            WriteSuccessEntry(SESSION_LOG_CLOSED, () => CreateMessageLogClosedClientSession(yClientSessionId), null, yClientSessionId);
        }
        internal void LogLogClientSessionFailed(Guid yClientSessionId)
        {
            WriteFailEntry(SESSION_LOG_CLOSED, () => 
            CreateMessageLogClosedClientSession(yClientSessionId), null, null, null, null, null, yClientSessionId);
        }


        internal void LogReactivateAllClientSessionsSuccess()
        {
            // No user or session IDs are passed, because the entry covers every deactivated
            // session at once.
            WriteSuccessEntry(SESSION_REACTIVATE_ALL, () => "Reaktivieren aller deaktivierten Client-Sessions (noch nicht geloggte)");
        }

        internal void LogReactivateAllClientSessionsFailed(ExceptionListener yListener)
        {
            // The message text is identical to the success entry, so only the entry type and the
            // listener tell the two apart.
            WriteFailEntry(SESSION_REACTIVATE_ALL, () => "Reaktivieren aller deaktivierten Client-Sessions (noch nicht geloggte)", yListener);
        }

        /// <summary>
        /// The count of deleted sessions is included even on failure, so a partial cleanup can
        /// still report how many were removed.
        /// </summary>
        internal void LogCleanupLogEntriesFailed(DateTime yClearOlderThanOrEqual, Int32 yAnzahlClientSessionsGeloescht,
            ExceptionListener yListener)
        {
            WriteFailEntry(SESSION_LOG_CLEANUP, () => CreateMessageLogCleanupLogEntries(yClearOlderThanOrEqual, yAnzahlClientSessionsGeloescht), yListener);
        }
        private string  CreateMessageLogCleanupLogEntries(DateTime yClearOlderThanOrEqual, Int32 yAnzahlClientSessionsGeloescht)
        {
            // The cutoff is printed to the minute only, so seconds in yClearOlderThanOrEqual are
            // not shown in the message.
            return string.Format("Aufräumen alter ClientSession-Log-Einträge vor {0:dd.MM.yyyy HH:mm}: gelöschte ClientSession-Einträge: {1}",
                yClearOlderThanOrEqual, yAnzahlClientSessionsGeloescht);
        }
        internal void LogCleanupLogEntriesSuccess(DateTime yClearOlderThanOrEqual, Int32 yAnzahlClientSessionsGeloescht)
        {
            // Uses the same message builder as the failure case, keeping both entries' text
            // aligned.
            WriteSuccessEntry(SESSION_LOG_CLEANUP, () =>
            CreateMessageLogCleanupLogEntries(yClearOlderThanOrEqual, yAnzahlClientSessionsGeloescht));
        }
    }
}
