/*
 * Checks a caller's session before forwarding backup, database-check and backup-path requests to
 * an injected backup performer or backup path manager. Each permission helper asks the session
 * manager whether the session belongs to the system mandant. When that check fails, a method
 * returns a neutral value instead of throwing: false, an empty array, DateTime.MinValue, an empty
 * string or null, or it simply returns if it is void. So a refused call looks the same as an empty
 * or failed result. A few members take no session id and forward without any check. The class
 * keeps no state of its own apart from the three collaborators set in the constructor.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using System.ServiceProcess;
using CALNETEC.Common;
using CALNETEC.Common.Net;
using CALNETEC.Common.Exceptions;
using CALNETEC.FileDelivery;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common.SQL;
using CALNETEC.Infos;
using CALNETEC.Security;
using CALNETEC.Environment.Session;

namespace CALNETEC.AdminClient.Server
{
    /// <summary>
    /// Implements both the backup service interface and IRemoteManager. Most members are explicit
    /// interface implementations, so they can only be reached through those interfaces.
    /// </summary>
    public class BackupManagementService : MarshalByRefObjectEverlasting, IBackupManagementService, IRemoteManager
    {
        #region declarations

        /// <summary>
        /// Serves server names, per-server backup paths and SQL server statistics. No other member
        /// of this class uses it.
        /// </summary>
        private IBackupPathManager _backupPathManager;
        /// <summary>
        /// Receives every backup, database-check, settings and log request except the path-related
        /// ones.
        /// </summary>
        private IBackupPerformer _backupPerformer;
        /// <summary>
        /// Used here only to ask whether a session belongs to the system mandant.
        /// </summary>
        private ClientSessionManager _sessionManager;

        #endregion

        #region creation

        /// <summary>
        /// Stores the collaborators without null checks, so a missing one fails only when a method
        /// first uses it.
        /// </summary>
        public BackupManagementService(IBackupPathManager yBackupPathManager, IBackupPerformer yBackupPerformer, ClientSessionManager ySessionManager)
        {
            _backupPathManager = yBackupPathManager;
            _backupPerformer = yBackupPerformer;
            _sessionManager = ySessionManager;
        }

        #endregion

        #region IRemoteManager Members

        /// <summary>
        /// Always returns true and needs no session, so a successful call only shows that the
        /// endpoint answered.
        /// </summary>
        bool IRemoteManager.CheckConnection()
        {
            return true;
        }

        #endregion

        #region IBackupManager Members

        /// <summary>
        /// All three permission helpers run the same session-manager query, so today a session may
        /// do either everything or nothing. Changing one helper affects only the methods that call
        /// that helper.
        /// </summary>
        private bool IsSessionAllowedToChangeBackupPaths(Guid ySessionId)
        {
            return _sessionManager.IsSessionOfSystemMandant(ySessionId);
        }

        private bool IsSessionAllowedToPerformBackups(Guid ySessionId)
        {
            return _sessionManager.IsSessionOfSystemMandant(ySessionId);
        }

        private bool IsSessionAllowedToCheckAndReadBackups(Guid ySessionId)
        {
            return _sessionManager.IsSessionOfSystemMandant(ySessionId);
        }

        /// <summary>
        /// A false result can mean either that the session was refused or that the performer
        /// reported failure. The caller cannot tell these apart.
        /// </summary>
        bool IBackupManagementService.PerformNeededBackups(Guid ySessionId)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return false;
            }

            return _backupPerformer.PerformNeededBackups();
        }

        bool IBackupManagementService.PerformSpecialBackups(Guid ySessionId)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return false;
            }

            return _backupPerformer.PerformSpecialBackups();
        }

        bool IBackupManagementService.AnyBackupNeeded(Guid ySessionId)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return false;
            }

            return _backupPerformer.AnyBackupNeeded();
        }

        /// <summary>
        /// Refusal yields an empty array rather than null, so callers can loop over the result
        /// without a null check.
        /// </summary>
        string[] IBackupManagementService.GetNeededDBUniqueNames(Guid ySessionId)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return new string[0];
            }

            return _backupPerformer.GetNeededDBUniqueNames();
        }

        string[] IBackupManagementService.GetAllServerNames(Guid ySessionId)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return new string[0];
            }

            return _backupPathManager.GetAllServerNames();
        }

        bool IBackupManagementService.PerformRegularDatabaseBackup(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return false;
            }

            // Passes the server's local clock as the backup's reference time; the caller supplies
            // no time of its own.
            return _backupPerformer.PerformRegularDatabaseBackup(yDBUniqueName, DateTime.Now);
        }

        bool IBackupManagementService.PerformSpecialDatabaseBackup(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return false;
            }

            return _backupPerformer.PerformSpecialDatabaseBackup(yDBUniqueName);
        }

        string[] IBackupManagementService.GetAllDBUniqueNames(Guid ySessionId)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return new string[0];
            }

            return _backupPerformer.GetAllDBUniqueNames();
        }

        /// <summary>
        /// On refusal the caller receives DateTime.MinValue in place of a real timestamp.
        /// </summary>
        DateTime IBackupManagementService.GetLastBackupDateTime(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return DateTime.MinValue;
            }

            return _backupPerformer.GetLastBackupDateTime(yDBUniqueName);
        }

        DateTime IBackupManagementService.GetLastBackupTryDateTime(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return DateTime.MinValue;
            }

            return _backupPerformer.GetLastBackupTryDateTime(yDBUniqueName);
        }

        string IBackupManagementService.GetLastBackupTryResultCode(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return "";
            }

            return _backupPerformer.GetLastBackupTryResultCode(yDBUniqueName);
        }

        /// <summary>
        /// Void setters return silently on refusal, so the caller gets no sign that nothing was
        /// recorded.
        /// </summary>
        void IBackupManagementService.SetBackupNowPerformed(Guid ySessionId, string yDBUnqiueName)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return;
            }

            _backupPerformer.SetBackupNowPerformed(yDBUnqiueName);
        }

        /// <summary>
        /// Forwards the date together with the result code to the performer's SetLastBackupTryDate
        /// in a single call.
        /// </summary>
        void IBackupManagementService.SetLastBackupTryDateTime(Guid ySessionId, string yDBUnqiueName, DateTime yDateTime, string yResultCode)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionId))
            {
                return;
            }

            _backupPerformer.SetLastBackupTryDate(yDBUnqiueName, yDateTime, yResultCode);
        }

        DateTime IBackupManagementService.GetLastCheckDBOKDateTime(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return DateTime.MinValue;
            }

            return _backupPerformer.GetLastCheckDBOKDateTime(yDBUniqueName);
        }

        DateTime IBackupManagementService.GetLastCheckDBTryDateTime(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return DateTime.MinValue;
            }

            return _backupPerformer.GetLastCheckDBTryDateTime(yDBUniqueName);
        }

        string IBackupManagementService.GetLastCheckDBTryResultCode(Guid ySessionId, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return "";
            }

            return _backupPerformer.GetLastCheckDBTryResultCode(yDBUniqueName);
        }

        /// <summary>
        /// The database-check setters are gated by the read permission, while their backup
        /// counterparts use the perform permission. Both helpers currently give the same answer.
        /// </summary>
        void IBackupManagementService.SetCheckDBNowPerformed(Guid ySessionId, string yDBUnqiueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return;
            }

            _backupPerformer.SetCheckDBNowPerformed(yDBUnqiueName);
        }

        void IBackupManagementService.SetLastCheckDBTryDateTime(Guid ySessionId, string yDBUnqiueName, DateTime yDateTime, string yResultCode)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return;
            }

            _backupPerformer.SetLastCheckDBTryDate(yDBUnqiueName, yDateTime, yResultCode);
        }

        /// <summary>
        /// This is the only member gated by the change-path helper; reading a path uses the read
        /// helper.
        /// </summary>
        void IBackupManagementService.SetServerBackupPath(Guid ySessionId, string yServerName, string yBackupPath)
        {
            if (!IsSessionAllowedToChangeBackupPaths(ySessionId))
            {
                return;
            }

            _backupPathManager.SetServerBackupPath(yServerName, yBackupPath);
        }

        string IBackupManagementService.GetServerBackupPath(Guid ySessionId, string yServerName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionId))
            {
                return string.Empty;
            }

            return _backupPathManager.GetServerBackupPath(yServerName);
        }

        #endregion

        #region IBackupPerformer-Members

        /// <summary>
        /// Returns null on refusal, so callers must check for null before using the settings.
        /// </summary>
        public CALNETEC.Environment.Data.Backup.BackupSettings GetBackupSettings(Guid ySessionID, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return null;
            }

            return _backupPerformer.GetBackupSettings(yDBUniqueName);
        }

        /// <summary>
        /// Writing settings is gated by the read permission helper. The performer's boolean result
        /// is passed back unchanged.
        /// </summary>
        public bool SetBackupSettings(Guid ySessionID, string yDBUniqueName, CALNETEC.Environment.Data.Backup.BackupSettings ySettings)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return false;
            }

            return _backupPerformer.SetBackupSettings(yDBUniqueName, ySettings);
        }

        /// <summary>
        /// Resets the counter by writing 0 through SetBackupLastSimpleNumberCounter; the returned
        /// value is that call's result.
        /// </summary>
        public bool ResetSimpleNumberedBackupCounter(Guid ySessionID, string yDBUniqueName)
        {
            if (!IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return false;
            }

            return _backupPerformer.SetBackupLastSimpleNumberCounter(yDBUniqueName, 0);
        }

        /// <summary>
        /// No session is checked here; the listener is handed to the performer as it is.
        /// </summary>
        bool IBackupManagementService.SendTestNachricht(ExceptionListener yListener)
        {
            return _backupPerformer.SendTestMessage(yListener);
        }

        /// <summary>
        /// Takes the log file name first and the session id second, which is the reverse of the
        /// other methods. An empty string is returned on refusal.
        /// </summary>
        string IBackupManagementService.OpenBackupLogFile(string yLogFileName, Guid ySessionID)
        {
            if (IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return _backupPerformer.OpenBackupLogFile(yLogFileName);
            }
            return "";
        }

        string[] IBackupManagementService.GetBackupLogFileNames(Guid ySessionID)
        {
            if (IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return _backupPerformer.GetBackupLogFileNames();
            }
            return new string[0];
        }

        /// <summary>
        /// yMaxCount is forwarded unchanged; refusal yields an empty BackupLogKurzinfo array.
        /// </summary>
        CALNETEC.Environment.Data.Backup.BackupLogKurzinfo[] IBackupManagementService.GetBackupLogKurzInfos(Guid ySessionID, int yMaxCount)
        {
            if (IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return _backupPerformer.GetBackupLogKurzInfos(yMaxCount);
            }

            return new CALNETEC.Environment.Data.Backup.BackupLogKurzinfo[0];
        }

        /// <summary>
        /// Forwards only the result code. The sibling method below also forwards a list of database
        /// names.
        /// </summary>
        public string[] GetAnyDBsMarkedAs(Guid ySessionID, string yResultCode )
        {
            if (IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return _backupPerformer.GetAnyDBsMarkedAs(yResultCode);
            }

            return new string[0];
        }

        /// <summary>
        /// Both the name list and the result code go to the performer unchanged; refusal returns an
        /// empty array.
        /// </summary>
        public string[] GetDBsMarkedAs(Guid ySessionID, string[] yNeededDBS, string yResultCode)
        {
            if (IsSessionAllowedToCheckAndReadBackups(ySessionID))
            {
                return _backupPerformer.GetDBsMarkedAs(yNeededDBS, yResultCode);
            }

            return new string[0];
        }
     

        #endregion

        #region IBackupPathManager Members

        /// <summary>
        /// No session check is made; the server name and listener go straight to the path manager.
        /// </summary>
        DataSet IBackupManagementService.GetSQLServerStatistics(string ySQLServerName, ExceptionListener yListener)
        {
            return _backupPathManager.GetSQLServerStatistics(ySQLServerName, yListener);
        }

        #endregion

        #region IBackupChecker Members

        /// <summary>
        /// Running a database check uses the perform permission, whereas recording check results
        /// uses the read permission.
        /// </summary>
        bool IBackupManagementService.PerformDatabaseCheck(Guid ySessionID, string yDBUniqueName, ExceptionListener yListener)
        {
            if (!IsSessionAllowedToPerformBackups(ySessionID))
            {
                return false;
            }

            return _backupPerformer.PerformDatabaseCheck(yDBUniqueName, yListener);
        }

        #endregion
    }
}
