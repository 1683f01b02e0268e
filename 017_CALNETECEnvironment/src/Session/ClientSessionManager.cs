/*
 * Manages client sessions and the lock sessions attached to them: starting, reading, searching,
 * keeping alive, closing, journaling, reactivating, and deleting old session-log rows. Nearly all
 * data access goes through the ClientSessionManagerSQL held in _managerSQL. Many operations come
 * in up to three overloads. One takes no listener, creates its own ExceptionListener and writes
 * failures to the debug channel. One takes a listener and builds a private SqlWorker nested class
 * against the current TransactionManager. That worker's DoWork override hands its
 * TransactionProvider back to the third overload, which calls _managerSQL inside try/catch. Errors
 * travel through named ExceptionListener sublisteners instead of thrown exceptions, and a recorded
 * error turns a transactional result into null or false. Closing a client session cancels its
 * locks through the LockManager and raises ClientSessionClosed on a thread-pool thread, while an
 * organizational unit change activates a subscription.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.Threading;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Locking;
using CALNETEC.Subscriptions;
using System.Data;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Environment.Session
{
	/// <summary>
	/// One instance serves both ISessionManager and ILockSessionManager. Deriving from
	/// MarshalByRefObject means a remoting caller in another application domain works on a proxy to
	/// this object rather than on a copy of it.
	/// </summary>
	public class ClientSessionManager : MarshalByRefObject, Data.Session.ISessionManager, ILockSessionManager
	{
        /// <summary>
        /// Debug channel named "SessionManager". The listener-less overloads, the two retry loops
        /// and ReSpawnClientSession write their progress and failure lines here.
        /// </summary>
        private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SessionManager");

        /// <summary>
        /// Upper bound on attempts, counting the first one, for the keep-alive and license-ticket
        /// retry loops. With 5, a call that keeps deadlocking runs at most five times, with a 100
        /// ms pause before each retry, and the fifth failure is logged instead of retried.
        /// </summary>
        private int _maximumRetries = 5;

        #region Zugriff auf Admin

        /// <summary>
        /// Backing field for Admin. It stays null until the property is first read, then holds a
        /// ClientSessionManagerAdmin built with this manager and is reused for every later read.
        /// </summary>
        private ClientSessionManagerAdmin myAdmin = null;
        public ISessionManagerAdmin Admin
        {
            get { if (myAdmin == null) myAdmin = new ClientSessionManagerAdmin(this); return myAdmin; }
        }
        #endregion Zugriff auf Admin

    #region private Variablen

    /// <summary>
    /// When true, ReSpawnClientSession falls back to the log table for a session missing from the
    /// main table. When false, it skips that fallback and registers a not-found journal entry
    /// instead.
    /// </summary>
    private bool _useRespawnFromLog = true;

    /// <summary>
    /// SQL layer that every data operation here goes through. The exceptions are the cleanup counts
    /// and deletes further down, which build their own SqlCommand text.
    /// </summary>
    private ClientSessionManagerSQL _managerSQL;

        private SqlActionLogger _sqlActionLogger;
        /// <summary>
        /// The setter replaces only this class's field. The logger instance handed to _managerSQL
        /// in the constructor is not swapped out by it.
        /// </summary>
        public SqlActionLogger SqlActionLogger
    {
      get { return _sqlActionLogger; }
      set { _sqlActionLogger = value; }
    }

    private ITransactionManagerProvider _tmanPro;
    /// <summary>
    /// Read from the provider on every access, so each worker is built against whatever
    /// TransactionManager the provider holds at that moment.
    /// </summary>
    private TransactionManager TMan
    {
      get { return _tmanPro.TransactionManager; }
    }
    /// <summary>
    /// Receives the IDs of closed client and lock sessions so that the locks held under them can be
    /// cancelled.
    /// </summary>
    private LockManager _lockManager;
    /// <summary>
    /// Used only by SendClientSessionDataChangedSubscription, after a successful organizational
    /// unit change.
    /// </summary>
    private SubscriptionManager _subscriptionManager;

    public bool UseRespawnFromLog { get => _useRespawnFromLog; set => _useRespawnFromLog = value; }

    #endregion private Variablen

    #region Konstruktor, Destruktoren

    /// <summary>
    /// Only stores the three dependencies and creates the action logger that the new SQL layer
    /// shares. No database access happens here.
    /// </summary>
    public ClientSessionManager(ITransactionManagerProvider yTManPro, LockManager yLockManager, SubscriptionManager ySubscriptionManager)
	{
        _tmanPro = yTManPro;
		_lockManager = yLockManager;
		_subscriptionManager = ySubscriptionManager;

        _sqlActionLogger = new SqlActionLogger();
        _managerSQL = new ClientSessionManagerSQL(_sqlActionLogger);
    }

    #endregion Konstruktor, Destruktoren

        /// <summary>
        /// Raised on a thread-pool thread after the listener overload of CloseClientSession closed
        /// a session successfully. Exceptions from handlers are caught in OnClientSessionClosed and
        /// written to the debug channel, so they never reach the closing caller.
        /// </summary>
        public event ClientSessionClosedDelegate ClientSessionClosed;

    #region ClientSessions

    /// <summary>
    /// Worker for the per-mandant statistical session read. It reports ReadUncommitted as its
    /// isolation level, so the rows it returns may include changes of transactions that have not
    /// committed.
    /// </summary>
    private class SqlWorkerGetAllClientSessionsFormMandantStatistically : SqlWorkerBase
        {
        private Guid _yMandantID;
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllClientSessionsFormMandantStatistically(Guid yyMandantID, TransactionManager yTMan, ClientSessionManager yParentManager) :
            base(yTMan)
        {
            _yMandantID = yyMandantID;
            _parentManager = yParentManager;
        }

        /// <summary>
        /// Read by the worker base class to choose the isolation level for this worker's
        /// transaction.
        /// </summary>
        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadUncommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        /// <summary>
        /// Hands the provider back to the manager's transactional overload. Success depends only on
        /// the sublistener staying empty, so an empty or null array still counts as a successful
        /// run.
        /// </summary>
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllClientSessionsFormMandantStatistically");
            _workerReturnWert = _parentManager.GetAllClientSessionsFormMandantStatistically(_yMandantID, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Returns an empty array, not null, when the worker reports failure, so callers can iterate
    /// the result without a null check. The errors themselves are in yListener.
    /// </summary>
    public ClientSessionData[] GetAllClientSessionsFormMandantStatistically(Guid yMandantID, ExceptionListener yListener)
    {
        SqlWorkerGetAllClientSessionsFormMandantStatistically wo = new SqlWorkerGetAllClientSessionsFormMandantStatistically(yMandantID, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[] { };
    }
    /// <summary>
    /// Unlike most transactional overloads here, this one opens no sublistener and has no
    /// try/catch. Exceptions from the SQL layer propagate to its caller, and yListener reaches the
    /// SQL layer unchanged.
    /// </summary>
    public ClientSessionData[] GetAllClientSessionsFormMandantStatistically(Guid yMandantID, TransactionProvider yTransaction, ExceptionListener yListener)
    {
        return _managerSQL.GetAllClientSessionsFormMandantStatistically(yMandantID, yTransaction, yListener);
    }
    /// <summary>
    /// Worker for the query-definition based list. Like the statistics worker, it reports
    /// ReadUncommitted.
    /// </summary>
    private class SqlWorkerSpecialListClientSessions : SqlWorkerBase
    {
      private UniversalManagerQueryDef _yQueryDef;
      private DataSet _workerReturnWert;
      private ClientSessionManager _parentManager;

      public SqlWorkerSpecialListClientSessions(UniversalManagerQueryDef yyQueryDef, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
      {
          _yQueryDef = yyQueryDef;
          _parentManager = yParentManager;
      }

      public override IsolationLevel IsolationLevelToTake
      {
          get { return IsolationLevel.ReadUncommitted; }
      }

      public DataSet WorkerReturnWert
      {
          get { return _workerReturnWert; }
      }

      /// <summary>
      /// Success is judged only by the sublistener, so a null DataSet from the SQL layer still
      /// counts as a successful run.
      /// </summary>
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
      {
          ExceptionListener submyListener = yListener.NewSubListener("SqlWorkerSpecialListClientSessions");
          _workerReturnWert = _parentManager.SpecialListClientSessions(_yQueryDef, yTProvider, submyListener);
          return !submyListener.HasCatchedExceptions;
      }
    }
    /// <summary>
    /// Returns null rather than an empty DataSet when the worker fails, unlike the array-returning
    /// reads that fall back to empty arrays.
    /// </summary>
    public DataSet SpecialListClientSessions(UniversalManagerQueryDef yQueryDef, ExceptionListener yListener)
    {
      SqlWorkerSpecialListClientSessions aSpecialSqlWorker = new SqlWorkerSpecialListClientSessions(yQueryDef, TMan, this);
      if (aSpecialSqlWorker.DoWork(yListener))
        return aSpecialSqlWorker.WorkerReturnWert;

      return null;
    }
    /// <summary>
    /// Passes the query definition and listener straight to the SQL layer without a try/catch of
    /// its own.
    /// </summary>
    public DataSet SpecialListClientSessions(UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener)
    {
      return _managerSQL.SpecialListClientSessions(yQueryDef, yTProvider, yListener);
    }
    /// <summary>
    /// Search worker for logged lock sessions at ReadCommitted. Its fields only carry the caller's
    /// criteria (lock session ID and name, client session ID, date range) into DoWork.
    /// </summary>
    private class SqlWorkerSearchLoggedLockSession : SqlWorkerBase
    {
        private Guid _yLockSessionid;
        private string _yLockSessionName;
        private Guid _yClientSessionId;
        private DateTime _yLoggedDateStart;
        private DateTime _yLoggedDateEnd;
        private LockSession[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerSearchLoggedLockSession(Guid yyLockSessionid, string yyLockSessionName, Guid yyClientSessionId, DateTime yyLoggedDateStart, DateTime yyLoggedDateEnd, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yLockSessionid = yyLockSessionid;
            _yLockSessionName = yyLockSessionName;
            _yClientSessionId = yyClientSessionId;
            _yLoggedDateStart = yyLoggedDateStart;
            _yLoggedDateEnd = yyLoggedDateEnd;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public LockSession[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        /// <summary>
        /// Forwards the stored criteria in constructor order to the manager's transactional search,
        /// which reorders them for the SQL call.
        /// </summary>
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerSearchLoggedLockSession");
            _workerReturnWert = _parentManager.SearchLoggedLockSession(_yLockSessionid, _yLockSessionName, _yClientSessionId, _yLoggedDateStart, _yLoggedDateEnd, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Search worker for logged client sessions at ReadCommitted. Its criteria are user name and
    /// ID, workstation ID and name, and a logged date range.
    /// </summary>
    private class SqlWorkerSearchLoggedClientSession : SqlWorkerBase
    {
        private String _yUserName;
        private Guid _yUserId;
        private Guid _yWorkstationId;
        private String _yWorkstationName;
        private DateTime _yLoggedDateStart;
        private DateTime _yLoggedDateEnd;
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerSearchLoggedClientSession(String yyUserName, Guid yyUserId, Guid yyWorkstationId, String yyWorkstationName, DateTime yyLoggedDateStart, DateTime yyLoggedDateEnd, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yUserName = yyUserName;
            _yUserId = yyUserId;
            _yWorkstationId = yyWorkstationId;
            _yWorkstationName = yyWorkstationName;
            _yLoggedDateStart = yyLoggedDateStart;
            _yLoggedDateEnd = yyLoggedDateEnd;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerSearchLoggedClientSession");
            _workerReturnWert = _parentManager.SearchLoggedClientSession(_yUserName, _yUserId, _yWorkstationId, _yWorkstationName, _yLoggedDateStart, _yLoggedDateEnd, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reads every logged lock session at ReadCommitted. Success depends on the sublistener alone.
    /// </summary>
    private class SqlWorkerGetAllLoggedLockSessions : SqlWorkerBase
    {
        private LockSession[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllLoggedLockSessions(TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public LockSession[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllLoggedLockSessions");
            _workerReturnWert = _parentManager.GetAllLoggedLockSessions(yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reads every logged client session at ReadCommitted. Success depends on the sublistener
    /// alone.
    /// </summary>
    private class SqlWorkerGetAllLoggedClientSessions : SqlWorkerBase
    {
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllLoggedClientSessions(TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllLoggedClientSessions");
            _workerReturnWert = _parentManager.GetAllLoggedClientSessions(yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Returns an empty array when the worker fails, while the transactional overload below returns
    /// null after an error. Only this entry point is guaranteed non-null.
    /// </summary>
    internal ClientSessionData[] GetAllLoggedClientSessions(ExceptionListener yListener)
    {
        SqlWorkerGetAllLoggedClientSessions wo = new SqlWorkerGetAllLoggedClientSessions(TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[0];
    }
    /// <summary>
    /// Shape shared by most transactional overloads in this class. A named sublistener collects
    /// SQL-layer errors and caught exceptions, and any recorded error forces a null result even if
    /// the SQL layer had returned data.
    /// </summary>
    internal ClientSessionData[] GetAllLoggedClientSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetAllLoggedClientSessions");
        ClientSessionData[] ret = null;
        try
        {
            ret = _managerSQL.GetAllLoggedClientSessions(yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// Same contract as the client-session variant: an empty LockSession array on worker failure,
    /// with the details left in yListener.
    /// </summary>
    internal LockSession[] GetAllLoggedLockSessions(ExceptionListener yListener)
    {
        SqlWorkerGetAllLoggedLockSessions wo = new SqlWorkerGetAllLoggedLockSessions(TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new LockSession[0];
    }
    /// <summary>
    /// Null on any recorded error; otherwise whatever array the SQL layer produced.
    /// </summary>
    internal LockSession[] GetAllLoggedLockSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetAllLoggedLockSessions");
        LockSession[] ret = null;
        try
        {
            ret = _managerSQL.GetAllLoggedLockSessions(yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// Passes the criteria to the worker in this method's order. The transactional overload maps
    /// them onto the SQL layer's order.
    /// </summary>
    internal ClientSessionData[] SearchLoggedClientSession(String yUserName, Guid yUserId, Guid yWorkstationId, String yWorkstationName, DateTime yLoggedDateStart, DateTime yLoggedDateEnd, ExceptionListener yListener)
    {
        SqlWorkerSearchLoggedClientSession wo = new SqlWorkerSearchLoggedClientSession(yUserName, yUserId, yWorkstationId, yWorkstationName, yLoggedDateStart, yLoggedDateEnd, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[0];
    }
    internal ClientSessionData[] SearchLoggedClientSession(String yUserName, Guid yUserId, Guid yWorkstationId, String yWorkstationName, DateTime yLoggedDateStart, DateTime yLoggedDateEnd, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("SearchLoggedClientSession");
        ClientSessionData[] ret = null;
        try
        {
            // The SQL method takes the provider first and the two IDs before the two names, unlike
            // this method's parameter list. This mapping must be kept in step whenever either
            // signature changes.
            ret = _managerSQL.SearchLoggedClientSession(yTProvider, yUserId, yWorkstationId, yUserName, yWorkstationName, yLoggedDateStart, yLoggedDateEnd, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// Returns an empty LockSession array when the worker fails.
    /// </summary>
    internal LockSession[] SearchLoggedLockSession(Guid yLockSessionid, string yLockSessionName, Guid yClientSessionId, DateTime yLoggedDateStart, DateTime yLoggedDateEnd, ExceptionListener yListener)
    {
        SqlWorkerSearchLoggedLockSession wo = new SqlWorkerSearchLoggedLockSession(yLockSessionid, yLockSessionName, yClientSessionId, yLoggedDateStart, yLoggedDateEnd, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new LockSession[] { };
    }
    internal LockSession[] SearchLoggedLockSession(Guid yLockSessionid, string yLockSessionName, Guid yClientSessionId, DateTime yLoggedDateStart, DateTime yLoggedDateEnd, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("SearchLoggedLockSession");
        LockSession[] ret = null;
        try
        {
            // The SQL layer expects the provider as its first argument here, ahead of the search
            // criteria.
            ret = _managerSQL.SearchLoggedLockSession(yTProvider, yLockSessionid, yLockSessionName, yClientSessionId, yLoggedDateStart, yLoggedDateEnd, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// Statistics worker over the von/bis window, reporting ReadUncommitted like the other
    /// statistical reads.
    /// </summary>
    private class SqlWorkerGetSessionLogStatistics : SqlWorkerBase
    {
        private DateTime _yVon;
        private DateTime _yBis;
        private SessionLogStatistics _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetSessionLogStatistics(DateTime yyVon, DateTime yyBis, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yVon = yyVon;
            _yBis = yyBis;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadUncommitted;
            }
        }
        public SessionLogStatistics WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetSessionLogStatistics");
            _workerReturnWert = _parentManager.GetSessionLogStatistics(_yVon, _yBis, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Writes any recorded error to the debug channel but still returns what the listener overload
    /// produced, which is null on failure.
    /// </summary>
    public SessionLogStatistics GetSessionLogStatistics(DateTime yVon, DateTime yBis)
    {
        ExceptionListener listener = new ExceptionListener("GetSessionLogStatistics");
        SessionLogStatistics ret = GetSessionLogStatistics(yVon, yBis, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetSessionLogStatistics:\r\n" + listener);
        }
        return ret;
    }
    /// <summary>
    /// Returns null on worker failure, since there is no empty default for a statistics object.
    /// </summary>
    public SessionLogStatistics GetSessionLogStatistics(DateTime yVon, DateTime yBis, ExceptionListener yListener)
    {
        SqlWorkerGetSessionLogStatistics wo = new SqlWorkerGetSessionLogStatistics(yVon, yBis, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }
    public SessionLogStatistics GetSessionLogStatistics(DateTime yVon, DateTime yBis, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetSessionLogStatistics");
        // This initial instance is never returned. A completed SQL call replaces it, and a
        // throwing call records an exception that sets ret to null below.
        SessionLogStatistics ret = new SessionLogStatistics();
        try
        {
            ret = _managerSQL.GetSessionLogStatistics(yTProvider, yVon, yBis, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// License-ticket worker at Serializable. Its DoWork also treats a false result from the SQL
    /// layer as failure, so the caller sees false even when no exception was recorded.
    /// </summary>
    private class SqlWorkerSetSessionLizenzTicketId : SqlWorkerBase
    {
        private Guid _ySessionId;
        private Guid _yLizenzTicketId;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerSetSessionLizenzTicketId(Guid yySessionId, Guid yyLizenzTicketId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionId = yySessionId;
            _yLizenzTicketId = yyLizenzTicketId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerSetSessionLizenzTicketId");
            _workerReturnWert = _parentManager.SetSessionLizenzTicketId(_ySessionId, _yLizenzTicketId, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Reads the session IDs of one mandant at ReadUncommitted.
    /// </summary>
    private class SqlWorkerGetSessionIdsFromMandantenId : SqlWorkerBase
    {
        private Guid _yMandantenId;
        private Guid[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetSessionIdsFromMandantenId(Guid yyMandantenId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yMandantenId = yyMandantenId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadUncommitted;
            }
        }
        public Guid[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetSessionIdsFromMandantenId");
            _workerReturnWert = _parentManager.GetSessionIdsFromMandantenId(_yMandantenId, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Keep-alive worker at Serializable. A false update result counts as failure in DoWork.
    /// </summary>
    private class SqlWorkerUpdateLastKeepAlive : SqlWorkerBase
    {
        private Guid _ySessionID;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerUpdateLastKeepAlive(Guid yySessionID, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionID = yySessionID;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerUpdateLastKeepAlive");
            _workerReturnWert = _parentManager.UpdateLastKeepAlive(_ySessionID, yTProvider, listener);
            // Both a recorded error and a false SQL result make DoWork return false, which is why
            // UpdateLastKeepAlive(Guid) inspects FirstExceptionInfo to tell the two cases apart.
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Worker for moving one lock session into the log, at Serializable. A false result counts as
    /// failure.
    /// </summary>
    private class SqlWorkerLogLockSession : SqlWorkerBase
    {
        private Guid _yLockSessionId;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerLogLockSession(Guid yyLockSessionId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yLockSessionId = yyLockSessionId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerLogLockSession");
            _workerReturnWert = _parentManager.LogLockSession(_yLockSessionId, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Worker for moving one client session into the log, at Serializable. A false result counts as
    /// failure.
    /// </summary>
    private class SqlWorkerLogClientSession : SqlWorkerBase
    {
        private Guid _yClientSessionId;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerLogClientSession(Guid yyClientSessionId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yClientSessionId = yyClientSessionId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerLogClientSession");
            _workerReturnWert = _parentManager.LogClientSession(_yClientSessionId, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Reads the regularly closed lock sessions at ReadCommitted.
    /// </summary>
    private class SqlWorkerGetAllRegularClosedLockSessions : SqlWorkerBase
    {
        private LockSession[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllRegularClosedLockSessions(TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public LockSession[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllRegularClosedLockSessions");
            _workerReturnWert = _parentManager.GetAllRegularClosedLockSessions(yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reads the regularly closed client sessions at ReadCommitted.
    /// </summary>
    private class SqlWorkerGetAllRegularClosedClientSessions : SqlWorkerBase
    {
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllRegularClosedClientSessions(TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllRegularClosedClientSessions");
            _workerReturnWert = _parentManager.GetAllRegularClosedClientSessions(yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reads client sessions open longer than the given point in time, at ReadCommitted.
    /// </summary>
    private class SqlWorkerGetAllTooLongOpenedClientSessions : SqlWorkerBase
    {
        private DateTime _yDateTime;
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllTooLongOpenedClientSessions(DateTime yyDateTime, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yDateTime = yyDateTime;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllTooLongOpenedClientSessions");
            _workerReturnWert = _parentManager.GetAllTooLongOpenedClientSessions(_yDateTime, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Worker for closing a single lock session at ReadCommitted, a lower level than the
    /// Serializable used for closing a whole client session.
    /// </summary>
    private class SqlWorkerCloseLockSession : SqlWorkerBase
    {
        private Guid _yLockSessionId;
        private SessionAbortedAbnormal _yAbortedAbnormal;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerCloseLockSession(Guid yyLockSessionId, SessionAbortedAbnormal yyAbortedAbnormal, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yLockSessionId = yyLockSessionId;
            _yAbortedAbnormal = yyAbortedAbnormal;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerCloseLockSession");
            _workerReturnWert = _parentManager.CloseLockSession(_yLockSessionId, _yAbortedAbnormal, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Starts a lock session at RepeatableRead, the only worker here at that level. A null
    /// LockSession counts as failure.
    /// </summary>
    private class SqlWorkerStartNewLockSession : SqlWorkerBase
    {
        private Guid _yClientSessionID;
        private string _yLockSessionName;
        private LockSession _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerStartNewLockSession(Guid yyClientSessionID, string yyLockSessionName, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yClientSessionID = yyClientSessionID;
            _yLockSessionName = yyLockSessionName;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.RepeatableRead;
            }
        }
        public LockSession WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerStartNewLockSession");
            _workerReturnWert = _parentManager.StartNewLockSession(_yClientSessionID, _yLockSessionName, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert != null;
        }
    }
    /// <summary>
    /// Worker for closing a client session at Serializable. Success requires a non-empty ID array,
    /// and the private CloseClientSession returns one only when every step succeeded.
    /// </summary>
    private class SqlWorkerCloseClientSession : SqlWorkerBase
    {
        private Guid _ySessionId;
        private SessionAbortedAbnormal _yAbortedAbnormal;
        private Guid[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerCloseClientSession(Guid yySessionId, SessionAbortedAbnormal yyAbortedAbnormal, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionId = yySessionId;
            _yAbortedAbnormal = yyAbortedAbnormal;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public Guid[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerCloseClientSession");
            _workerReturnWert = _parentManager.CloseClientSession(_ySessionId, _yAbortedAbnormal, yTProvider, listener);
            // The private overload returns an empty array rather than null when it fails, so
            // reading Length is always possible here.
            return !listener.HasCatchedExceptions && _workerReturnWert.Length != 0;
        }
    }
    /// <summary>
    /// Retry wrapper around the keep-alive update. A deadlock or SQL timeout is retried after 100
    /// ms while attempts remain. Any other error, or a false result without an error, is logged and
    /// ends the loop. Example: if attempts 1 and 2 deadlock and attempt 3 succeeds, it logs success
    /// with attempt number 3 and returns true.
    /// </summary>
    public bool UpdateLastKeepAlive(Guid ySessionID)
    {
        bool ret = false;

        int curRetries = 1;

        while (!ret)
        {
            // Each attempt gets a fresh listener named after its attempt number, so errors from
            // one failed attempt do not make the next attempt look failed.
            ExceptionListener listener = new ExceptionListener("UpdateLastKeepAliveVersuch" + curRetries.ToString());

            ret = UpdateLastKeepAlive(ySessionID, listener);

            // Success needs both a true result and an empty listener for this attempt.
            if (ret && !listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "UpdateLastKeepAlive erfolgreich für Session {0} Versuch Nummer {1}", ySessionID, curRetries);
                break;
            }
            else
            {
                bool anyException = false;

                // A retry happens only while curRetries is below the maximum and an exception was
                // recorded. With _maximumRetries 5, attempt 5 fails this test and goes to the
                // error branch, so the fifth failure is logged instead of retried.
                if (curRetries < _maximumRetries && listener.FirstExceptionInfo != null)
                {
                    if (listener.FirstExceptionInfo.IstEsEine.Sql.DeadLockException || listener.FirstExceptionInfo.IstEsEine.Sql.TimeoutException)
                    {
                        DebugLog.WriteLine(_logChannel, "DeadLock bei UpdateLastKeepAlive, Versuch {0} von {1} : {2}", curRetries, _maximumRetries, listener);
                        Thread.Sleep(100);
                    }
                    else
                    {
                        anyException = true;
                    }
                }
                else
                {
                    // Also reached when the update returned false without any recorded exception.
                    // The log message attributes that case to the session presumably no longer
                    // being alive.
                    anyException = true;
                }

                if (anyException)
                {
                    if (listener.HasCatchedExceptions)
                        DebugLog.WriteLine(_logChannel, "Fehler bei UpdateLastKeepAlive für Session:{0} :\r\n" + listener, ySessionID);
                    else
                        DebugLog.WriteLine(_logChannel, "UpdateLastKeepAlive für Session {0} schlug ohne Fehler fehl (vermutlich Session nicht mehr alive)", ySessionID);

                    break;
                }
            }

            curRetries++;

            if (curRetries > _maximumRetries)
                break;

        };

        return ret;
    }

    /// <summary>
    /// True only when the worker run succeeded and the SQL layer reported true for the client
    /// session and every lock session it updated.
    /// </summary>
    public bool UpdateLastKeepAlive(Guid ySessionID, ExceptionListener yListener)
    {
        SqlWorkerUpdateLastKeepAlive worker = new SqlWorkerUpdateLastKeepAlive(ySessionID, TMan, this);
        return worker.DoWork(yListener) && worker.WorkerReturnWert;
    }
    /// <summary>
    /// Updates the keep-alive of the client session first and then each of its lock sessions, all
    /// on the same transaction provider.
    /// </summary>
    public bool UpdateLastKeepAlive(Guid ySessionID, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("UpdateLastKeepAlive");

        bool returnWert = false;

        try
        {
            returnWert = _managerSQL.UpdateLastKeepAliveInClientSession(ySessionID, yTProvider, listener);
            if (returnWert && !listener.HasCatchedExceptions)
            {
                LockSession[] lockSessions = _managerSQL.GetLockSessionsOfClientSessionId(ySessionID, yTProvider, listener);
                foreach (LockSession curSession in lockSessions)
                {
                    // Because && short-circuits, once one update returns false the remaining lock
                    // sessions are not touched. Example: with lock sessions A, B and C, a false
                    // result for B leaves C unchanged, and the method returns false.
                    returnWert = returnWert && _managerSQL.UpdateLastKeepAliveInLockSession(curSession.LockSessionId, yTProvider, listener);
                }
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }

        if (listener.HasCatchedExceptions)
            returnWert = false;

        return returnWert;
    }
    /// <summary>
    /// Writes errors to the debug channel and returns the listener overload's result, which is an
    /// empty array after a failure.
    /// </summary>
    public Guid[] GetSessionIdsFromMandantenId(Guid yMandantenId)
    {
        ExceptionListener listener = new ExceptionListener("GetSessionIdsFromMandantenId");
        Guid[] rWert = GetSessionIdsFromMandantenId(yMandantenId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetSessionIdsFromMandantenId:\r\n" + listener);
        }
        return rWert;
    }

    public Guid[] GetSessionIdsFromMandantenId(Guid yMandantenId, ExceptionListener yListener)
    {
        SqlWorkerGetSessionIdsFromMandantenId wo = new SqlWorkerGetSessionIdsFromMandantenId(yMandantenId, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new Guid[0];
    }
    /// <summary>
    /// Starts from an empty array but returns null once an error is recorded, so callers of this
    /// overload must check for null.
    /// </summary>
    public Guid[] GetSessionIdsFromMandantenId(Guid yMandantenId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetSessionIdsFromMandantenId");
        Guid[] ret = new Guid[0];
        try
        {
            ret = _managerSQL.GetClientSessionsFromMandantenId(yMandantenId, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }
    /// <summary>
    /// Retry wrapper for setting the license ticket. Unlike UpdateLastKeepAlive it retries only
    /// deadlocks, not timeouts. Any other failure, including a false result without an exception,
    /// is logged with the listener contents and ends the loop.
    /// </summary>
    public bool SetSessionLizenzTicketId(Guid ySessionId, Guid yLizenzTicketId)
    {
        bool rWert = false;

        int curRetries = 1;

        while (!rWert)
        {
            ExceptionListener listener = new ExceptionListener("SetSessionLizenzTicketIdVersuch" + curRetries.ToString());

            rWert = SetSessionLizenzTicketId(ySessionId, yLizenzTicketId, listener);

            // Either a false result or a recorded exception counts as a failed attempt.
            if (!rWert || listener.HasCatchedExceptions)
            {
                // Same bound as the keep-alive loop: retries only while curRetries is below
                // _maximumRetries, so at most five attempts in all, with the last failure logged
                // instead of retried.
                if (curRetries < _maximumRetries && listener.FirstExceptionInfo != null && listener.FirstExceptionInfo.IstEsEine.Sql.DeadLockException)
                {
                    DebugLog.WriteLine(_logChannel, "DeadLock bei SetSessionLizenzTicketId, Versuch {0} von {1}...", curRetries, _maximumRetries);
                    Thread.Sleep(100);
                }
                else
                {
                    DebugLog.WriteLine(_logChannel, "Fehler bei SetSessionLizenzTicketId:\r\n" + listener);
                    break;
                }
            }

            curRetries++;

            if (curRetries > _maximumRetries)
                break;

        };


        return rWert;

    }
    public bool SetSessionLizenzTicketId(Guid ySessionId, Guid yLizenzTicketId, ExceptionListener yListener)
    {
        SqlWorkerSetSessionLizenzTicketId wo = new SqlWorkerSetSessionLizenzTicketId(ySessionId, yLizenzTicketId, TMan, this);
        return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }
    /// <summary>
    /// Returns false whenever the sublistener holds an error, even if the SQL layer reported true.
    /// </summary>
    public bool SetSessionLizenzTicketId(Guid ySessionId, Guid yLizenzTicketId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("SetSessionLizenzTicketId");
        bool returnWert = false;
        try
        {
            returnWert = _managerSQL.SetLizenzTicketID(ySessionId, yLizenzTicketId, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = false;
        }
        return returnWert;
    }
    /// <summary>
    /// After a successful write, activates the "ClientSessionDataChanged" subscription for the
    /// session. This happens here, after the worker run, so code that calls the transactional
    /// overload directly sends no such notification.
    /// </summary>
    public bool SetSessionOrganizationalUnitID(Guid ySessionId, Guid yOrganizationalUnitID, ExceptionListener yListener)
    {
        SqlWorkerSetSessionOrganizationalUnitID wo = new SqlWorkerSetSessionOrganizationalUnitID(ySessionId, yOrganizationalUnitID, TMan, this);
        if (wo.DoWork(yListener))
        {
            if (wo.WorkerReturnWert)
            {
                SendClientSessionDataChangedSubscription(ySessionId);
            }
            return wo.WorkerReturnWert;
        }
        return false;
    }
    /// <summary>
    /// Records into yListener directly, with no sublistener, and returns the SQL result even when
    /// the SQL layer recorded errors. The worker's DoWork is what turns such errors into a failure.
    /// </summary>
    public bool SetSessionOrganizationalUnitID(Guid ySessionId, Guid yOrganizationalUnitID, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        try
        {
            return _managerSQL.SetOrganizaionalUnitID(ySessionId, yOrganizationalUnitID, yTProvider, yListener);
        }
        catch (Exception e)
        {
            yListener.AddExceptionInfo(new ExceptionInfo(e));
        }
        return false;
    }
    /// <summary>
    /// Worker that inserts a client session and its first lock session in one transaction at
    /// ReadCommitted. A null ClientSession counts as failure.
    /// </summary>
    private class SqlWorkerStartNewClientSessionWithLockSession : SqlWorkerBase
    {
        private ClientSessionContext _yContext;
        private string _yLockSessionName;
        private string _yReason;
        private ClientSession _workerReturnWert;
        private ClientSessionManager _parentManager;
        private ClientSessionType _yType;

        public SqlWorkerStartNewClientSessionWithLockSession(ClientSessionContext yyContext, string yyLockSessionName, ClientSessionType yyType, string yyReason, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yContext = yyContext;
            _yLockSessionName = yyLockSessionName;
            _yReason = yyReason;
            _parentManager = yParentManager;
            _yType = yyType;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSession WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerStartNewClientSessionWithLockSession");
            _workerReturnWert = _parentManager.StartNewClientSessionWithLockSession(_yContext, _yLockSessionName, _yType, _yReason, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert != null;
        }
    }
    /// <summary>
    /// Reads all client sessions at ReadCommitted. Success depends on the sublistener alone.
    /// </summary>
    private class SqlWorkerGetAllClientSessions : SqlWorkerBase
    {
        private ClientSessionData[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetAllClientSessions(TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetAllClientSessions");
            _workerReturnWert = _parentManager.GetAllClientSessions(yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reads one session's data at ReadCommitted. An unknown ID (null data) counts as failure in
    /// DoWork.
    /// </summary>
    private class SqlWorkerGetClientSessionDataFromId : SqlWorkerBase
    {
        private Guid _ySessionId;
        private ClientSessionData _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetClientSessionDataFromId(Guid yySessionId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionId = yySessionId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetClientSessionDataFromId");
            _workerReturnWert = _parentManager.GetClientSessionDataFromId(_ySessionId, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert != null;
        }
    }
    /// <summary>
    /// Reads the lock sessions of one client session at ReadCommitted.
    /// </summary>
    private class SqlWorkerGetLockSessionsOfClientSessionId : SqlWorkerBase
    {
        private Guid _yClientSessionId;
        private LockSession[] _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetLockSessionsOfClientSessionId(Guid yyClientSessionId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yClientSessionId = yyClientSessionId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public LockSession[] WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetLockSessionsOfClientSessionId");
            _workerReturnWert = _parentManager.GetLockSessionsOfClientSessionId(_yClientSessionId, yTProvider, listener);
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Inserts a client session at ReadCommitted. A null result counts as failure.
    /// </summary>
    private class SqlWorkerStartNewClientSession : SqlWorkerBase
    {
        private ClientSessionContext _yContext;
        private string _yReason;
        private ClientSessionData _workerReturnWert;
        private ClientSessionManager _parentManager;
        private ClientSessionType _yType;

        public SqlWorkerStartNewClientSession(ClientSessionContext yyContext, string yyReason, ClientSessionType yyType, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _yContext = yyContext;
            _yReason = yyReason;
            _parentManager = yParentManager;
            _yType = yyType;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSessionData WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerStartNewClientSession");
            _workerReturnWert = _parentManager.StartNewClientSession(_yContext, _yType, _yReason, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert != null;
        }
    }
    /// <summary>
    /// Writes the organizational unit at Serializable. A false result counts as failure.
    /// </summary>
    private class SqlWorkerSetSessionOrganizationalUnitID : SqlWorkerBase
    {
        private Guid _ySessionId;
        private Guid _yOrganizationalUnitID;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerSetSessionOrganizationalUnitID(Guid yySessionId, Guid yyOrganizationalUnitID, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionId = yySessionId;
            _yOrganizationalUnitID = yyOrganizationalUnitID;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerSetSessionOrganizationalUnitID");
            _workerReturnWert = _parentManager.SetSessionOrganizationalUnitID(_ySessionId, _yOrganizationalUnitID, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
    /// <summary>
    /// Reads a session together with its lock sessions at ReadCommitted.
    /// </summary>
    private class SqlWorkerGetClientSessionFromId : SqlWorkerBase
    {
        private Guid _ySessionId;
        private ClientSession _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerGetClientSessionFromId(Guid yySessionId, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionId = yySessionId;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.ReadCommitted;
            }
        }
        public ClientSession WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerGetClientSessionFromId");
            _workerReturnWert = _parentManager.GetClientSessionFromId(_ySessionId, yTProvider, listener);
            // Only the listener decides success here, so an unknown session ID yields a successful
            // run with a null result. SqlWorkerGetClientSessionDataFromId, by contrast, treats
            // null as failure.
            return !listener.HasCatchedExceptions;
        }
    }
    /// <summary>
    /// Reactivation worker at Serializable. A false result counts as failure.
    /// </summary>
    private class SqlWorkerReSpawnClientSession : SqlWorkerBase
    {
        private Guid _ySessionID;
        private bool _workerReturnWert;
        private ClientSessionManager _parentManager;

        public SqlWorkerReSpawnClientSession(Guid yySessionID, TransactionManager yTMan, ClientSessionManager yParentManager) : base(yTMan)
        {
            _ySessionID = yySessionID;
            _parentManager = yParentManager;
        }

        public override IsolationLevel IsolationLevelToTake
        {
            get
            {
                return IsolationLevel.Serializable;
            }
        }
        public bool WorkerReturnWert
        {
            get { return _workerReturnWert; }
        }
        public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("SqlWorkerReSpawnClientSession");
            _workerReturnWert = _parentManager.ReSpawnClientSession(_ySessionID, yTProvider, listener);
            return !listener.HasCatchedExceptions && _workerReturnWert;
        }
    }
        #region publicmethodes
    /// <summary>
    /// Listener-less entry point. It logs recorded errors to the debug channel and returns null
    /// when the start did not succeed.
    /// </summary>
    public ClientSessionData StartNewClientSession(ClientSessionContext yContext, ClientSessionType yType, string yReason)
    {
        ExceptionListener listener = new ExceptionListener("StartNewClientSession");
        ClientSessionData ret = StartNewClientSession(yContext, yType, yReason, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei StartNewClientSession:\r\n" + listener);
        }
        return ret;
    }

    public ClientSessionData StartNewClientSession(ClientSessionContext yContext, ClientSessionType yType, string yReason, ExceptionListener yListener)
    {
        SqlWorkerStartNewClientSession wo = new SqlWorkerStartNewClientSession(yContext, yReason, yType, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }

    /// <summary>
    /// Inserts the session through the SQL layer, writes a debug line quoting the given reason, and
    /// registers a success or failure journal entry depending on whether data came back. After an
    /// exception it journals immediately instead.
    /// </summary>
    public ClientSessionData StartNewClientSession(ClientSessionContext yContext, ClientSessionType yType, string yReason, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("StartNewClientSession");
        ClientSessionData returnWert = null;
        try
        {
            returnWert = _managerSQL.StartNewClientSession(yContext, yType, yTProvider, listener);
            if (returnWert != null)
            {
                DebugLog.WriteLine(_logChannel, "ClientSession {0} erfolgreich gestartet, angegebene Reason: {1}", returnWert.SessionId, yReason);
                // The journal entry is not written here. It is handed to
                // RegisterActionForCallOnlyAtCommit under the name
                // "LogStartNewClientSessionSuccess", with a delegate that captures the new data,
                // context, type and reason.
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogStartNewClientSessionSuccess", delegate() { ClientSessionJLog.Line.LogStartNewClientSessionSuccess(returnWert, yContext, yType, yReason); });
            }
            else
            {
                DebugLog.WriteLine(_logChannel, "ClientSession NICHT erfolgreich gestartet, angegebene Reason: {0}", yReason);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogStartNewClientSessionFailed", delegate() { ClientSessionJLog.Line.LogStartNewClientSessionFailed(yContext, yType, yReason); });
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        // If any error was recorded, even after a non-null result and a registered success action,
        // the result is set to null and a failure-with-exception entry is written directly rather
        // than through the commit handler.
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
            ClientSessionJLog.Line.LogStartNewClientSessionFailedWithException(yContext, yType, yReason, listener);
        }
        return returnWert;
    }

    public ClientSession StartNewClientSessionWithLockSession(ClientSessionContext yContext, string yLockSessionName, ClientSessionType yType, string yReason)
    {
        ExceptionListener listener = new ExceptionListener("StartNewClientSessionWithLockSession");
        ClientSession sw = StartNewClientSessionWithLockSession(yContext, yLockSessionName, yType, yReason, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei StartNewClientSessionWithLockSession:\r\n" + listener);
        }

        return sw;
    }

    public ClientSession StartNewClientSessionWithLockSession(ClientSessionContext yContext, string yLockSessionName, ClientSessionType yType, string yReason, ExceptionListener yListener)
    {
        SqlWorkerStartNewClientSessionWithLockSession wo = new SqlWorkerStartNewClientSessionWithLockSession(yContext, yLockSessionName, yType, yReason, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }

    /// <summary>
    /// Same flow as StartNewClientSession, but the work is done by
    /// InternStartNewClientSessionWithLockSession. The success journal entry receives the
    /// ClientSession's Data.
    /// </summary>
    public ClientSession StartNewClientSessionWithLockSession(ClientSessionContext yContext, string yLockSessionName, ClientSessionType yType, string yReason, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ClientSession returnWert = null;
        ExceptionListener listener = yListener.NewSubListener("StartNewClientSessionWithLockSession");
        try
        {
            returnWert = InternStartNewClientSessionWithLockSession(yContext, yLockSessionName, yType, yTProvider, listener);
            if (returnWert != null)
            {
                DebugLog.WriteLine(_logChannel, "ClientSession {0} und LockSession erfolgreich gestartet, angegebene Reason: {1}", returnWert.SessionId, yReason);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogStartNewClientSessionSuccess", delegate() { ClientSessionJLog.Line.LogStartNewClientSessionSuccess(returnWert.Data, yContext, yType, yReason); });
            }
            else
            {
                DebugLog.WriteLine(_logChannel, "ClientSession und LockSession NICHT erfolgreich gestartet, angegebene Reason: {0}", yReason);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogStartNewClientSessionFailed", delegate() { ClientSessionJLog.Line.LogStartNewClientSessionFailed(yContext, yType, yReason); });
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
            ClientSessionJLog.Line.LogStartNewClientSessionFailedWithException(yContext, yType, yReason, listener);
        }
        return returnWert;
    }

    /// <summary>
    /// Starts the lock session with CheckClientSessionDeactive.Off, because the client session was
    /// just inserted in this same transaction. If the lock session cannot be created without an
    /// exception, the client session is still returned, just without a lock session.
    /// </summary>
    private ClientSession InternStartNewClientSessionWithLockSession(ClientSessionContext yContext, string yLockSessionName, ClientSessionType yType, TransactionProvider yTransaction, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("InternStartNewClientSessionWithLockSession");
        ClientSession returnWert = null;
        try
        {
            // The client session is inserted first so that its SessionId exists for the lock
            // session created next on the same transaction.
            ClientSessionData sessionData = _managerSQL.StartNewClientSession(yContext, yType, yTransaction, listener);
            if (sessionData != null && !listener.HasCatchedExceptions)
            {
                returnWert = new ClientSession(sessionData);
                LockSession lockSession = _managerSQL.StartNewLockSession(sessionData.SessionId, yLockSessionName, CheckClientSessionDeactive.Off, yTransaction, listener);
                // A null lock session without recorded errors leaves the returned ClientSession
                // with no lock session attached.
                if (lockSession != null && !listener.HasCatchedExceptions)
                {
                    returnWert.Add(lockSession);
                }
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        // Any recorded error, including one from the lock-session step, discards the client
        // session result as well, so a null return does not show which step failed.
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel and returns an empty array after a failure.
    /// </summary>
    public ClientSessionData[] GetAllClientSessions()
    {
        ExceptionListener listener = new ExceptionListener("GetAllClientSessions");
        ClientSessionData[] rWert = GetAllClientSessions(listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetAllClientSessions:\r\n" + listener);
        }
        return rWert;
    }

    /// <summary>
    /// Empty array when the worker fails.
    /// </summary>
    public ClientSessionData[] GetAllClientSessions(ExceptionListener yListener)
    {
        SqlWorkerGetAllClientSessions wo = new SqlWorkerGetAllClientSessions(TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[0];
    }

    /// <summary>
    /// Null after any recorded error.
    /// </summary>
    public ClientSessionData[] GetAllClientSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetAllClientSessions");
        ClientSessionData[] returnWert = null;
        try
        {
            returnWert = _managerSQL.GetAllClientSessions(yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel. Null means either an unknown session or a failed read.
    /// </summary>
    public ClientSessionData GetClientSessionDataFromId(Guid ySessionId)
    {
        ExceptionListener listener = new ExceptionListener("GetClientSessionDataFromId");
        ClientSessionData ret = GetClientSessionDataFromId(ySessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetClientSessionDataFromId:\r\n" + listener);
        }
        return ret;
    }

    /// <summary>True when the session exists and belongs to the system mandant.</summary>
    public bool IsSessionOfSystemMandant(Guid ySessionId)
    {
        // Uses the listener-less overload, so a lookup error is written to the debug log and
        // yields false here, exactly as an unknown session does.
        ClientSessionData csd = GetClientSessionDataFromId(ySessionId);
        return csd != null && csd.Context.MandantenId == CALNETEC.Common.Infos.MandantenInfo.SystemMandant.ID;
    }

    /// <summary>
    /// Null both when the read failed and when the session does not exist, since the worker treats
    /// null data as failure.
    /// </summary>
    public ClientSessionData GetClientSessionDataFromId(Guid ySessionId, ExceptionListener yListener)
    {
        SqlWorkerGetClientSessionDataFromId wo = new SqlWorkerGetClientSessionDataFromId(ySessionId, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }

    /// <summary>
    /// Null after any recorded error; otherwise the SQL layer's data, which may itself be null for
    /// an unknown ID.
    /// </summary>
    public ClientSessionData GetClientSessionDataFromId(Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetClientSessionDataFromId");
        ClientSessionData returnWert = null;
        try
        {
            returnWert = _managerSQL.GetClientSessionDataFromId(ySessionId, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel and returns the session with its lock sessions, or null.
    /// </summary>
    public ClientSession GetClientSessionFromId(Guid ySessionId)
    {
        ExceptionListener listener = new ExceptionListener("GetClientSessionFromId");
        ClientSession ret = GetClientSessionFromId(ySessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetClientSessionFromId:\r\n" + listener);
        }
        return ret;
    }

    public ClientSession GetClientSessionFromId(Guid ySessionId, ExceptionListener yListener)
    {
        SqlWorkerGetClientSessionFromId wo = new SqlWorkerGetClientSessionFromId(ySessionId, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }

    /// <summary>
    /// ThrowIfHasCatchedExceptions turns an error recorded by the internal method into an
    /// exception. The catch below adds it to this sublistener, so any error ends in a null result.
    /// </summary>
    public ClientSession GetClientSessionFromId(Guid ySessionId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ClientSession returnWert = null;
        ExceptionListener listener = yListener.NewSubListener("GetClientSessionFromId");
        try
        {
            returnWert = InternGetClientSessionFromId(ySessionId, yTProvider, listener);
            listener.ThrowIfHasCatchedExceptions();
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Loads the session data, wraps it in a ClientSession and adds each of its lock sessions. An
    /// unknown ID gives null data, and the method returns null without recording an error.
    /// </summary>
    private ClientSession InternGetClientSessionFromId(Guid ySessionId, TransactionProvider yTransaction, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("InternGetClientSessionFromId");
        ClientSession returnWert = null;
        try
        {
            ClientSessionData sessionData = _managerSQL.GetClientSessionDataFromId(ySessionId, yTransaction, listener);
            // Stops before reading the lock sessions when the data read recorded an error, by
            // throwing into the catch below.
            listener.ThrowIfHasCatchedExceptions();
            if (sessionData != null && !listener.HasCatchedExceptions)
            {
                returnWert = new ClientSession(sessionData);
                LockSession[] lockSessions = _managerSQL.GetLockSessionsOfClientSessionId(ySessionId, yTransaction, listener);
                listener.ThrowIfHasCatchedExceptions();
                // A null lock-session array is tolerated and leaves the session with no lock
                // sessions attached.
                if (lockSessions != null)
                {
                    foreach (LockSession curLockSession in lockSessions)
                    {
                        returnWert.Add(curLockSession);
                    }
                }
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel. Null means the session could not be re-read.
    /// </summary>
    public ClientSession GetRefreshedClientSession(ClientSession yClientSession)
    {
        ExceptionListener listener = new ExceptionListener("GetRefreshedClientSession");
        ClientSession ret = GetRefreshedClientSession(yClientSession, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetRefreshedClientSession:\r\n" + listener);
        }
        return ret;
    }

    /// <summary>
    /// Re-reads the session by the ID of the passed object and returns a new instance; the passed
    /// object itself is not modified. It returns null when the read fails or the session no longer
    /// exists. An exception here, such as from a null argument, is recorded in yListener itself
    /// rather than in the sublistener.
    /// </summary>
    public ClientSession GetRefreshedClientSession(ClientSession yClientSession, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("RefreshClientSession");

        ClientSession curRefClientSes = null;

        try
        {
            ClientSession curClientSesTemp = GetClientSessionFromId(yClientSession.SessionId, listener);

            if (curClientSesTemp != null && !listener.HasCatchedExceptions)
            {
                curRefClientSes = curClientSesTemp;
            }
        }
        catch (Exception e)
        {
            yListener.AddExceptionInfo(new ExceptionInfo(e));
        }

        return curRefClientSes;
    }

    /// <summary>
    /// Obsolete with the error flag set, so any call from other code fails to compile and points
    /// callers to the listener overload. When it is used, the close is treated as abnormal.
    /// </summary>
    [Obsolete("Bitte die Überladung mit Listener verwenden!!!", true)]
    public bool CloseClientSession(Guid ySessionId)
    {     
      return CloseClientSession(ySessionId, SessionAbortedAbnormal.Yes);
    }

    /// <summary>
    /// When the caller does not say otherwise, the close is treated as abnormal
    /// (SessionAbortedAbnormal.Yes).
    /// </summary>
    public bool CloseClientSession(Guid ySessionId, ExceptionListener yListener)
    {
      return CloseClientSession(ySessionId, SessionAbortedAbnormal.Yes, yListener);
    }

    /// <summary>
    /// Also obsolete as a compile error. It only wraps the listener overload with its own listener
    /// and writes errors to the debug channel.
    /// </summary>
    [Obsolete("Bitte die Überladung mit Listener verwenden!!!", true)]
    public bool CloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal)
    {
      ExceptionListener listener = new ExceptionListener("CloseClientSession");
      bool rWert = CloseClientSession(ySessionId, yAbortedAbnormal, listener);
      if (listener.HasCatchedExceptions)
      {
        DebugLog.WriteLine(_logChannel, "Fehler bei CloseClientSession:\r\n" + listener);
      }
      return rWert;
    }
    /// <summary>
    /// Runs the close in a Serializable worker. On success it queues the ClientSessionClosed event
    /// and cancels the locks of the client session and all its closed lock sessions through the
    /// LockManager. Returns true only if nothing was recorded along the way.
    /// </summary>
    public bool CloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener)
    {
      bool returnWert = false;
      // A new root listener rather than a sublistener of yListener. Its errors reach yListener
      // only through WriteToRemoteSubListenerIfHasExceptions in the finally block below.
      ExceptionListener listener = new ExceptionListener("CloseClientSession");
      try
      {
        SqlWorkerCloseClientSession wo = new SqlWorkerCloseClientSession(ySessionId, yAbortedAbnormal, TMan, this);
        if (wo.DoWork(listener))
        {
          // Any error still recorded after a successful worker run becomes an exception here, so
          // the event and lock cancellation below run only when nothing went wrong.
          listener.ThrowIfHasCatchedExceptions();

          returnWert = true;

          try
          {
            BeginOnClientSessionClosed(ySessionId, yAbortedAbnormal);
          }
          finally
          {
            // Placed in finally so the locks are cancelled even if queueing the event throws. The
            // IDs are the client session plus each lock session that the worker closed.
            _lockManager.CancelLocksOfSession(wo.WorkerReturnWert, yAbortedAbnormal);
          }
        }
      }
      catch (Exception e)
      {
        listener.AddExceptionInfo(new ExceptionInfo(e));
      }
      finally
      {
        // Copies the collected errors into the caller's listener whether the close succeeded,
        // failed or threw.
        listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }

      if (listener.HasCatchedExceptions)
      {
        DebugLog.WriteLine("Fehler:\r\n{0}", listener);
        returnWert = false;
      }

      // Success goes out as an info line through DebugLogI; failure goes out through DebugLogE
      // with the messages of every caught exception.
      if (returnWert) DebugLogI.WriteLine(_logChannel, String.Format("ClientSession {0} sollte geschlossen werden, Erfolg: {1}", ySessionId, returnWert));
      else DebugLogE.WriteLine(_logChannel, String.Format("ClientSession {0} sollte geschlossen werden, Fehler:\r\n{1}", ySessionId, listener.GetMessagesLinesOfCatchedExceptions(true)));

      return returnWert;
    }
    /// <summary>
    /// Reads the session's lock sessions, closes the client session, then closes each lock session,
    /// collecting their IDs. It returns all collected IDs on success and an empty array on any
    /// failure, which the worker and CancelLocksOfSession rely on.
    /// </summary>
    private Guid[] CloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
    {
      ArrayList canceledSessions = new ArrayList();
      ExceptionListener listener = yListener.NewSubListener("CloseClientSession");
      //Logging
      ClientSessionData closedCSD = null;
      bool returnWert = false;
      try
      {
        // The pre-close snapshot for the journal is read only when the journal is writing entries.
        // It goes through the listener-less overload, which runs its own worker instead of using
        // yTProvider, and the journal delegates below return it.
        if (ClientSessionJLog.Line.ShouldWriteEntries)
        {
          closedCSD = GetClientSessionDataFromId(ySessionId);
        }


        LockSession[] lockSessions = new LockSession[0];
        // Read before the client session is closed, which fixes the set of lock sessions that will
        // be closed with it.
        lockSessions = _managerSQL.GetLockSessionsOfClientSessionId(ySessionId, yTProvider, listener);
        returnWert = _managerSQL.CloseClientSession(ySessionId, yTProvider, yAbortedAbnormal, listener);
        listener.ThrowIfHasCatchedExceptions();
        // Example: a client session with lock sessions A and B that all close successfully yields
        // the three IDs session, A and B, in that order.
        canceledSessions.Add(ySessionId);
        // A false SQL result (no such session) stays a failure; otherwise the lock-session closes
        // decide success.
        if (lockSessions != null)
        {
          foreach (LockSession curLockSession in lockSessions)
          {
            // Once returnWert is false, && skips further CloseLockSession calls, but their IDs are
            // still added. The list is cleared at the end whenever returnWert is false.
            returnWert = returnWert && _managerSQL.CloseLockSession(curLockSession.LockSessionId, yTProvider, yAbortedAbnormal, listener);
            canceledSessions.Add(curLockSession.LockSessionId);
          }
        }
        listener.ThrowIfHasCatchedExceptions();

        //Defered Log
        if (returnWert)
        {
          // The lookup delegate ignores its session-ID argument and returns the snapshot taken
          // before the close. That snapshot is null when the journal was not writing entries at
          // that point.
          TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                  "LogCloseClientSessionSuccess",
                                                                  delegate()
                                                                  {
                                                                    ClientSessionJLog.Line.LogCloseClientSessionSuccess(ySessionId, yAbortedAbnormal,
                                                              delegate(Guid sessionid)
                                                              {
                                                                return closedCSD;
                                                              });
                                                                  });
        }
        else
        {
          TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                  "LogCloseClientSessionFailed",
                                                                  delegate()
                                                                  {
                                                                    ClientSessionJLog.Line.LogCloseClientSessionFailed(ySessionId, yAbortedAbnormal,
                                                              delegate(Guid sessionid)
                                                              {
                                                                return closedCSD;
                                                              });
                                                                  });
        }
      }
      catch (Exception e)
      {
        listener.AddExceptionInfo(new ExceptionInfo(e));
      }
      // After an exception the failure entry is written at once, not through the commit handler,
      // and the result becomes false.
      if (listener.HasCatchedExceptions)
      {
        returnWert = false;
        ClientSessionJLog.Line.LogCloseClientSessionFailedWithException(ySessionId, yAbortedAbnormal,
                                                              delegate(Guid sessionid)
                                                              {
                                                                return closedCSD;
                                                              }, listener);

      }

      // Clearing the list on failure is what makes the worker's Length check report the close as
      // failed and keeps CancelLocksOfSession from running.
      if (returnWert == false)
        canceledSessions.Clear();
      return (Guid[])canceledSessions.ToArray(typeof(Guid));
    }
    /// <summary>
    /// Logs errors to the debug channel and returns null when the lock session could not be
    /// started.
    /// </summary>
    public LockSession StartNewLockSession(Guid yClientSessionID, string yLockSessionName)
    {
        ExceptionListener listener = new ExceptionListener("StartNewLockSession");
        LockSession ret = StartNewLockSession(yClientSessionID, yLockSessionName, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei StartNewLockSession:\r\n" + listener);
        }
        return ret;
    }

    /// <summary>
    /// Null on worker failure, which includes a null result from the SQL layer.
    /// </summary>
    public LockSession StartNewLockSession(Guid yClientSessionID, string yLockSessionName, ExceptionListener yListener)
    {
        SqlWorkerStartNewLockSession wo = new SqlWorkerStartNewLockSession(yClientSessionID, yLockSessionName, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return null;
    }

    public LockSession StartNewLockSession(Guid yClientSessionID, string yLockSessionName, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        LockSession ret = null;
        ExceptionListener listener = yListener.NewSubListener("StartNewLockSession");
        try
        {
            // Passes CheckClientSessionDeactive.On, whereas
            // InternStartNewClientSessionWithLockSession passes Off for a client session inserted
            // in the same transaction.
            ret = _managerSQL.StartNewLockSession(yClientSessionID, yLockSessionName, CheckClientSessionDeactive.On, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            ret = null;
        }
        return ret;
    }

    /// <summary>
    /// Logs errors to the debug channel. Returns an empty array after a failure.
    /// </summary>
    public LockSession[] GetLockSessionsOfClientSessionId(Guid yClientSessionId)
    {
        ExceptionListener listener = new ExceptionListener("GetLockSessionsOfClientSessionId");
        LockSession[] ret = GetLockSessionsOfClientSessionId(yClientSessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetLockSessionsOfClientSessionId:\r\n" + listener);
        }
        return ret;
    }

    /// <summary>
    /// Empty array when the worker fails.
    /// </summary>
    public LockSession[] GetLockSessionsOfClientSessionId(Guid yClientSessionId, ExceptionListener yListener)
    {
        SqlWorkerGetLockSessionsOfClientSessionId wo = new SqlWorkerGetLockSessionsOfClientSessionId(yClientSessionId, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new LockSession[0];
    }

    /// <summary>
    /// Null after any recorded error.
    /// </summary>
    public LockSession[] GetLockSessionsOfClientSessionId(Guid yClientSessionId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        LockSession[] returnWert = null;
        ExceptionListener listener = yListener.NewSubListener("GetLockSessionsOfClientSessionId");
        try
        {
            returnWert = _managerSQL.GetLockSessionsOfClientSessionId(yClientSessionId, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel. The close is treated as abnormal through the listener
    /// overload.
    /// </summary>
    public bool CloseLockSession(Guid yLockSessionId)
    {
        ExceptionListener listener = new ExceptionListener("CloseLockSession");
        bool ret = CloseLockSession(yLockSessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei CloseLockSession:\r\n" + listener);
        }
        return ret;
    }

    /// <summary>
    /// When the caller does not say otherwise, the close is treated as abnormal, matching
    /// CloseClientSession.
    /// </summary>
    public bool CloseLockSession(Guid yLockSessionId, ExceptionListener yListener)
    {
      return CloseLockSession(yLockSessionId, SessionAbortedAbnormal.Yes, yListener);
    }
    public bool CloseLockSession(Guid yLockSessionId, SessionAbortedAbnormal yAbortedAbnormal)
    {
      ExceptionListener listener = new ExceptionListener("CloseLockSession");
      bool ret = CloseLockSession(yLockSessionId, yAbortedAbnormal, listener);
      if (listener.HasCatchedExceptions)
        DebugLog.WriteLine(_logChannel, "Fehler bei CloseLockSession:\r\n" + listener);
      return ret;
    }
    /// <summary>
    /// True only if the ReadCommitted worker recorded no error and the SQL layer reported the lock
    /// session as closed.
    /// </summary>
    public bool CloseLockSession(Guid yLockSessionId, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener)
    {
      SqlWorkerCloseLockSession wo = new SqlWorkerCloseLockSession(yLockSessionId, yAbortedAbnormal, TMan, this);
      return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }
    /// <summary>
    /// Closes the lock session through the SQL layer and, when that reports true, cancels the locks
    /// held under it from inside this transactional call.
    /// </summary>
    public bool CloseLockSession(Guid yLockSessionId, SessionAbortedAbnormal yAbortedAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        bool returnWert = false;
        ExceptionListener listener = yListener.NewSubListener("CloseLockSession");
        try
        {
          returnWert = _managerSQL.CloseLockSession(yLockSessionId, yTProvider, yAbortedAbnormal, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }

        // The lock cancellation runs before the error check below, so locks can already be
        // cancelled even when this method then returns false because an error was recorded.
        if (returnWert)
        {
          _lockManager.CancelLocksOfSession(new Guid[] { yLockSessionId }, yAbortedAbnormal);
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = false;
        }
        return returnWert;
    }

    /// <summary>
    /// Logs errors to the debug channel. Returns an empty array after a failure.
    /// </summary>
    public ClientSessionData[] GetAllTooLongOpenedClientSessions(DateTime yDateTime)
    {
        ExceptionListener listener = new ExceptionListener("GetAllTooLongOpenedClientSessions");
        ClientSessionData[] ret = GetAllTooLongOpenedClientSessions(yDateTime, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetAllTooLongOpenedClientSessions:\r\n" + listener);
        }
        return ret;
    }

    public ClientSessionData[] GetAllTooLongOpenedClientSessions(DateTime yDateTime, ExceptionListener yListener)
    {
        SqlWorkerGetAllTooLongOpenedClientSessions wo = new SqlWorkerGetAllTooLongOpenedClientSessions(yDateTime, TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[0];
    }

    /// <summary>
    /// yDateTime is passed to the SQL layer as the threshold that decides which open sessions count
    /// as too long opened. Null after any recorded error.
    /// </summary>
    public ClientSessionData[] GetAllTooLongOpenedClientSessions(DateTime yDateTime, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ClientSessionData[] returnWert = null;
        ExceptionListener listener = yListener.NewSubListener("GetAllTooLongOpenedClientSessions");
        try
        {
            returnWert = _managerSQL.GetAllTooLongOpenedClientSessions(yTProvider, yDateTime, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;


    }
    /// <summary>
    /// Logs errors to the debug channel. Returns an empty array after a failure.
    /// </summary>
    public ClientSessionData[] GetAllRegularClosedClientSessions()
    {
        ExceptionListener listener = new ExceptionListener("GetAllRegularClosedClientSessions");
        ClientSessionData[] ret = GetAllRegularClosedClientSessions(listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetAllRegularClosedClientSessions:\r\n" + listener);
        }
        return ret;
    }

    public ClientSessionData[] GetAllRegularClosedClientSessions(ExceptionListener yListener)
    {
        SqlWorkerGetAllRegularClosedClientSessions wo = new SqlWorkerGetAllRegularClosedClientSessions(TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new ClientSessionData[0];
    }
    /// <summary>
    /// Null after any recorded error.
    /// </summary>
    public ClientSessionData[] GetAllRegularClosedClientSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetAllRegularClosedClientSessions");
        ClientSessionData[] returnWert = null;
        try
        {
            returnWert = _managerSQL.GetAllRegularClosedClientSessions(yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }
    /// <summary>
    /// Logs errors to the debug channel. Returns an empty array after a failure.
    /// </summary>
    public LockSession[] GetAllRegularClosedLockSessions()
    {
        ExceptionListener listener = new ExceptionListener("GetAllRegularClosedLockSessions");
        LockSession[] ret = GetAllRegularClosedLockSessions(listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei GetAllRegularClosedLockSessions:\r\n" + listener);
        }
        return ret;
    }

    public LockSession[] GetAllRegularClosedLockSessions(ExceptionListener yListener)
    {
        SqlWorkerGetAllRegularClosedLockSessions wo = new SqlWorkerGetAllRegularClosedLockSessions(TMan, this);
        if (wo.DoWork(yListener))
        {
            return wo.WorkerReturnWert;
        }
        return new LockSession[0];
    }
    /// <summary>
    /// Null after any recorded error.
    /// </summary>
    public LockSession[] GetAllRegularClosedLockSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("GetAllRegularClosedLockSessions");
        LockSession[] returnWert = null;
        try
        {
            returnWert = _managerSQL.GetAllRegularClosedLockSessions(yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = null;
        }
        return returnWert;
    }
    /// <summary>
    /// Logs errors to the debug channel. Returns false when the client session could not be moved
    /// into the log.
    /// </summary>
    public bool LogClientSession(Guid yClientSessionId)
    {
        ExceptionListener listener = new ExceptionListener("LogClientSession");
        bool ret = LogClientSession(yClientSessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei LogClientSession:\r\n" + listener);
        }
        return ret;
    }

    public bool LogClientSession(Guid yClientSessionId, ExceptionListener yListener)
    {
        SqlWorkerLogClientSession wo = new SqlWorkerLogClientSession(yClientSessionId, TMan, this);
        return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }

    /// <summary>
    /// Moves the client session into the log through the SQL layer. A success or failure journal
    /// entry is handed to the commit handler, and an exception is journaled immediately with false
    /// as the result.
    /// </summary>
    public bool LogClientSession(Guid yClientSessionId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        bool returnWert = false;
        ExceptionListener listener = yListener.NewSubListener("LogClientSession");
        try
        {
            returnWert = _managerSQL.LogClientSession(yClientSessionId, yTProvider, listener);
            //Defered Log
            if (returnWert)
            {
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogLogClientSessionSuccess", delegate() { ClientSessionJLog.Line.LogLogClientSessionSuccess(yClientSessionId); });
            }
            else
            {
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider, "LogLogClientSessionFailed", delegate() { ClientSessionJLog.Line.LogLogClientSessionFailed(yClientSessionId); });
            }
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = false;
            ClientSessionJLog.Line.LogLogClientSessionFailedWithException(yClientSessionId, listener);
        }
        return returnWert;
    }
    /// <summary>
    /// Logs errors to the debug channel. Returns false when the lock session could not be moved
    /// into the log.
    /// </summary>
    public bool LogLockSession(Guid yLockSessionId)
    {
        ExceptionListener listener = new ExceptionListener("LogLockSession");
        bool ret = LogLockSession(yLockSessionId, listener);
        if (listener.HasCatchedExceptions)
        {
            DebugLog.WriteLine(_logChannel, "Fehler bei LogLockSession:\r\n" + listener);
        }
        return ret;
    }

    public bool LogLockSession(Guid yLockSessionId, ExceptionListener yListener)
    {
        SqlWorkerLogLockSession wo = new SqlWorkerLogLockSession(yLockSessionId, TMan, this);
        return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }

    /// <summary>
    /// Unlike LogClientSession, writes no journal entry, neither on success nor on failure.
    /// </summary>
    public bool LogLockSession(Guid yLockSessionId, TransactionProvider yTProvider, ExceptionListener yListener)
    {
        ExceptionListener listener = yListener.NewSubListener("LogLockSession");
        bool returnWert = false;
        try
        {
            returnWert = _managerSQL.LogLockSession(yLockSessionId, yTProvider, listener);
        }
        catch (Exception e)
        {
            listener.AddExceptionInfo(new ExceptionInfo(e));
        }
        if (listener.HasCatchedExceptions)
        {
            returnWert = false;
        }
        return returnWert;
    }
    /// <summary>
    /// Deletes session-log rows started on or before the cutoff from both log tables, in batches of
    /// 100 rows within a budget of 200 batches per pass. Each pass first counts the matching rows
    /// and reports progress, and passes repeat until one finishes within the budget. Errors end the
    /// run with false, and they are journaled and copied into yListener.
    /// </summary>
    public bool CleanupEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener)
    {
      bool anyReturn = false;
      // A root listener whose errors are copied into yListener in the finally block. Each
      // ThrowIfHasCatchedExceptions below jumps straight to the catch.
      ExceptionListener listener = new ExceptionListener("CleanupEntries");
      int totalCount = 0;
      try
      {
        Progress progress = new Progress();
        progress.Status = "Räume CoreAdmin-SessionLog auf";

        bool allDone = false;
        while (!allDone)
        {
          // Each pass assumes it will finish. Only running out of the batch budget sets allDone
          // back to false, and the next pass then recounts.
          allDone = true;
          DateTime? clientFrueheste;
          DateTime? lockFrueheste;

          int anzahl1 = DetermineAnzahlSessionLogClientSessionRecords(yClearOlderThanOrEqual, out clientFrueheste, listener);
          int anzahl2 = DetermineAnzahlSessionLogLockSessionRecords(yClearOlderThanOrEqual, out lockFrueheste, listener);
          int totalAnzahl = anzahl1 + anzahl2;
          // A failed count leaves -1 and a recorded error, so the error is thrown before the
          // negative count is used.
          listener.ThrowIfHasCatchedExceptions();

          progress.MaxCount = totalAnzahl;

          // Takes the earlier of the two earliest start dates that
          // DataHelpers.IsNonNeutralBisDatum accepts, starting from DateTime.MinValue. Example: a
          // client date of day 10 and a lock date of day 4 give day 4. If only the lock date
          // qualifies, it wins through the IsNeutralBisDatum test on the start value.
          DateTime frueheste = DateTime.MinValue;

          if (clientFrueheste.HasValue && DataHelpers.IsNonNeutralBisDatum(clientFrueheste.Value))
          {
            frueheste = clientFrueheste.Value;
          }

          if (lockFrueheste.HasValue && DataHelpers.IsNonNeutralBisDatum(lockFrueheste.Value))
          {
            if (lockFrueheste.Value < frueheste || DataHelpers.IsNeutralBisDatum(frueheste))
            {
              frueheste = lockFrueheste.Value;
            }
          }

          progress.Status = String.Format("Räume CoreAdmin-SessionLog auf (zurückliegend ab {0:dd.MM.yyyy})", frueheste);

          // A progress sink that throws is ignored, so progress reporting can never abort the
          // cleanup.
          try
          {
            yPSink.SetProgress(progress);
          }
          catch { }

          if (totalAnzahl > 0)
          {
            // Budget shared by both tables within one pass: 200 batches of 100 rows, or at most
            // 20,000 deleted rows before the pass ends.
            int maxRetries = 200;

            // The lock-session log table is emptied first, and the client-session table gets
            // whatever budget remains.
            int tmpAnzahl2 = anzahl2;
            while (tmpAnzahl2 > 0 && maxRetries > 0)
            {
              maxRetries--;

              // A return of -1 comes only with a recorded error, and the next line throws that
              // error before the counter is changed.
              int cancelled = InternalCleanupSessionLogLockSession(yClearOlderThanOrEqual, 100, listener);
              listener.ThrowIfHasCatchedExceptions();
              tmpAnzahl2 -= cancelled;
              progress.Count += cancelled;
              try
              {
                yPSink.SetProgress(progress);
              }
              catch (Exception) { }
            }

            // Only client-session deletions are added to totalCount, which is the number written
            // to the journal.
            int tmp = anzahl1;
            while (tmp > 0 && maxRetries > 0)
            {
              maxRetries--;
              int cancelled = InternalCleanupSessionLogClientSession(yClearOlderThanOrEqual, 100, listener);
              listener.ThrowIfHasCatchedExceptions();
              totalCount += cancelled;
              tmp -= cancelled;
              progress.Count += cancelled;
              try
              {
                yPSink.SetProgress(progress);
              }
              catch (Exception) { }
            }

            // Example: 25,000 lock rows and 5,000 client rows. Pass one deletes 20,000 lock rows
            // and exhausts the budget. Pass two recounts 5,000 of each and needs 50 batches per
            // table, leaving budget, so the loop ends.
            if (maxRetries <= 0)
            {
              allDone = false;
            }
          }
        }
        // Written only after every pass completed without an error.
        ClientSessionJLog.Line.LogCleanupLogEntriesSuccess(yClearOlderThanOrEqual, totalCount);
        anyReturn = true;
      }
      catch (Exception e)
      {
        listener.AddExceptionInfo(new ExceptionInfo(e));
      }
      finally
      {
        // Errors are written to the debug log and copied into the caller's listener before the
        // failure journal entry below.
        listener.DebugLogIfCatchedExceptions();
        listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }

      if (listener.HasCatchedExceptions)
      {
        ClientSessionJLog.Line.LogCleanupLogEntriesFailed(yClearOlderThanOrEqual, totalCount, listener);
      }
      return anyReturn;
    }

    /// <summary>
    /// Counts the client-session log rows started on or before the cutoff and returns the earliest
    /// start through yFrueheste. It returns -1 when the query did not run, with the error in
    /// yExListener.
    /// </summary>
    private int DetermineAnzahlSessionLogClientSessionRecords(DateTime yClearOlderThanOrEqual,
                                                         out DateTime? yFrueheste,
                                                         ExceptionListener yExListener)
    {
      DateTime? curFrueheste = null;
      int returnWert = -1;
      // Runs the callback in its own ReadCommitted transaction through DoWorkWithCallBack. The out
      // value is set only after that call returns, from the local the callback wrote.
      SqlWorkerBase.DoWorkWithCallBack(TMan, IsolationLevel.ReadCommitted, yExListener,
                                            delegate(TransactionProvider yTProvider, ExceptionListener yListener)
                                            {
                                              using (SqlCommand cmd = yTProvider.NewSqlCommand())
                                              {
                                                // A COUNT(*) aggregate without GROUP BY returns
                                                // exactly one row even when nothing matches, with
                                                // Anzahl 0 and a NULL Frueheste. In that case the
                                                // loop body runs once and yields 0 and null.
                                                cmd.CommandText = "SELECT Count(*) as Anzahl, MIN(Started) as Frueheste FROM SessionLogClientSession WHERE Started<=@SuchDatum";
                                                cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                                                using (SqlDataReader dr = cmd.ExecuteReader())
                                                {
                                                  while (dr.Read())
                                                  {
                                                    if (dr.IsDBNull(0)) returnWert = 0;
                                                    else returnWert = Convert.ToInt32(dr[0]);

                                                    if (dr.IsDBNull(1)) curFrueheste = null;
                                                    else curFrueheste = dr.GetDateTime(1);

                                                  }
                                                }
                                              }
                                              return true;
                                            });

      yFrueheste = curFrueheste;
      return returnWert;
    }

    /// <summary>
    /// Same count-and-earliest query as the client-session variant, against the lock-session log
    /// table.
    /// </summary>
    private int DetermineAnzahlSessionLogLockSessionRecords(DateTime yClearOlderThanOrEqual,
                                                         out DateTime? yFrueheste,
                                                         ExceptionListener yExListener)
    {
      DateTime? curFrueheste = null;
      int returnWert = -1;
      SqlWorkerBase.DoWorkWithCallBack(TMan, IsolationLevel.ReadCommitted, yExListener,
                                            delegate(TransactionProvider yTProvider, ExceptionListener yListener)
                                            {
                                              using (SqlCommand cmd = yTProvider.NewSqlCommand())
                                              {
                                                // One aggregate row as in the client-session count:
                                                // 0 and NULL when no row matches.
                                                cmd.CommandText = "SELECT Count(*) as Anzahl, MIN(Started) as Frueheste FROM SessionLogLockSession WHERE Started<=@SuchDatum";
                                                cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                                                using (SqlDataReader dr = cmd.ExecuteReader())
                                                {
                                                  while (dr.Read())
                                                  {
                                                    if (dr.IsDBNull(0)) returnWert = 0;
                                                    else returnWert = Convert.ToInt32(dr[0]);

                                                    if (dr.IsDBNull(1)) curFrueheste = null;
                                                    else curFrueheste = dr.GetDateTime(1);

                                                  }
                                                }
                                              }
                                              return true;
                                            });

      yFrueheste = curFrueheste;
      return returnWert;
    }

    /// <summary>
    /// Deletes at most yMaxCount client-session log rows in its own Serializable transaction and
    /// returns how many were deleted. It returns -1 when the callback did not get as far as the
    /// delete, with the error copied into yListener.
    /// </summary>
    private int InternalCleanupSessionLogClientSession(DateTime yClearOlderThanOrEqual,
                                       int yMaxCount,
                                       ExceptionListener yListener)
    {
      int returnWert = -1;

      ExceptionListener newListener = new ExceptionListener("InternalCleanupEntries");
      try
      {

        SqlWorkerBase.DoWorkWithCallBack(TMan, IsolationLevel.Serializable, newListener,
                                               delegate(TransactionProvider yTProvider, ExceptionListener listener)
                                               {
                                                 using (SqlCommand cmd = yTProvider.NewSqlCommand())
                                                 {
                                                   // yMaxCount is placed into the SQL text as a
                                                   // formatted integer inside TOP ( ), while the cutoff
                                                   // date goes in as a typed parameter.
                                                   cmd.CommandText = "DELETE TOP (" + yMaxCount.ToString() + ") FROM SessionLogClientSession WHERE Started<=@SuchDatum";
                                                   cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                                                   int count = cmd.ExecuteNonQuery();
                                                   returnWert = count;
                                                   return true;
                                                 }
                                               });
      }
      catch (Exception e)
      {
        newListener.AddExceptionInfo(new ExceptionInfo(e));
      }
      finally
      {
        newListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }
      return returnWert;
    }

    /// <summary>
    /// Lock-session counterpart of the batch delete: one Serializable transaction per batch,
    /// returning the number of rows deleted, or -1 with the error copied into yListener.
    /// </summary>
    private int InternalCleanupSessionLogLockSession(DateTime yClearOlderThanOrEqual,
                                                     int yMaxCount,
                                                     ExceptionListener yListener)
    {
      int returnWert = -1;

      ExceptionListener newListener = new ExceptionListener("InternalCleanupEntries");
      try
      {
     
        SqlWorkerBase.DoWorkWithCallBack(TMan, IsolationLevel.Serializable, newListener,
                                               delegate(TransactionProvider yTProvider, ExceptionListener listener)
                                               {
                                                 using (SqlCommand cmd = yTProvider.NewSqlCommand())
                                                 {
                                                   // Same batch statement as for the client-session
                                                   // log, only the table differs.
                                                   cmd.CommandText = "DELETE TOP (" + yMaxCount.ToString() + ") FROM SessionLogLockSession WHERE Started<=@SuchDatum";
                                                   cmd.Parameters.Add("@SuchDatum", SqlDbType.DateTime).Value = yClearOlderThanOrEqual;

                                                   int count = cmd.ExecuteNonQuery();
                                                   returnWert = count;
                                                   return true;
                                                 }
                                               });
      }
      catch (Exception e)
      {
        newListener.AddExceptionInfo(new ExceptionInfo(e));
      }
      finally
      {
        newListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
      }
      return returnWert;
    }
    /// <summary>
    /// True only if the Serializable worker recorded no error and the SQL layer reported that the
    /// reactivation worked.
    /// </summary>
    public bool ReactivateAllClientSessions(ExceptionListener yListener)
    {
      SqlWorkerReactivateAllClientSessions wo = new SqlWorkerReactivateAllClientSessions(TMan, this);
      return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }
    private class SqlWorkerReactivateAllClientSessions : SqlWorkerBase
    {
      private bool _workerReturnWert;
      private ClientSessionManager _parentManager;

      public SqlWorkerReactivateAllClientSessions(TransactionManager yTMan, ClientSessionManager yParentManager)
        : base(yTMan)
      {
        _parentManager = yParentManager;
      }

      public override IsolationLevel IsolationLevelToTake
      {
        get { return IsolationLevel.Serializable; }
      }
      public bool WorkerReturnWert
      {
        get { return _workerReturnWert; }
      }
      public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
      {
        ExceptionListener listener = yListener.NewSubListener("SqlWorkerReactivateAllClientSessions");
        _workerReturnWert = _parentManager.ReactivateAllClientSessions(yTProvider, listener);
        // The worker itself reports success by an empty listener alone. The public method is what
        // combines in the false SQL result.
        return !listener.HasCatchedExceptions;
      }
    }

    /// <summary>
    /// Passes Guid.Empty as the session ID, a value that ReSpawnClientSession never forwards. The
    /// two out flags are ignored here. yListener goes to the SQL layer unchanged, and one success
    /// or failure journal action is registered with the commit handler.
    /// </summary>
    internal bool ReactivateAllClientSessions(TransactionProvider yTProvider, ExceptionListener yListener)
    {
      bool sessionNotFound;
      bool sessionTerminatedNotAbnormal;

      bool retWert = _managerSQL.ReactivateClientSessions(Guid.Empty, out sessionNotFound, out sessionTerminatedNotAbnormal, yTProvider, yListener);

      if (!retWert)
      {
        TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                "LogReactivateAllClientSessionsFailed",
                                                                delegate()
                                                                {
                                                                  ClientSessionJLog.Line.LogReactivateAllClientSessionsFailed(yListener);
                                                                });
        return retWert;
      }
      else
      {
        TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                "LogReactivateAllClientSessionsSuccess",
                                                                delegate()
                                                                {
                                                                  ClientSessionJLog.Line.LogReactivateAllClientSessionsSuccess();
                                                                });
        return retWert;
      }
    }

    /// <summary>
    /// True only if the Serializable worker recorded no error and the session was reactivated.
    /// </summary>
    public bool ReSpawnClientSession(Guid ySessionID, ExceptionListener yListener)
    {
      SqlWorkerReSpawnClientSession wo = new SqlWorkerReSpawnClientSession(ySessionID, TMan, this);
      return wo.DoWork(yListener) && wo.WorkerReturnWert;
    }

    /// <summary>
    /// Tries to reactivate the session in the main table. If it is missing there and the log-table
    /// fallback is enabled, the session is brought back from the log table and reactivated again. A
    /// session that ended normally is never reactivated. Each outcome registers its own journal
    /// action carrying attemptedFromLogTable.
    /// </summary>
    public bool ReSpawnClientSession(Guid ySessionID, TransactionProvider yTProvider, ExceptionListener yListener)
    {
      bool returnWert = false;
      bool attemptedFromLogTable = false;
      ExceptionListener listener = yListener.NewSubListener("ReSpawnClientSession");

      try
      {
        DebugLog.WriteLine(_logChannel, "Versuche, Sitzung {0} wieder aufleben zu lassen...", ySessionID);

        // For Guid.Empty nothing after the first debug line happens: no SQL call, no journal
        // entry, and false is returned.
        if (ySessionID != Guid.Empty)
        {
          bool sessionNotFound;
          bool sessionTerminatedNotAbnormal;

          // The out flags tell apart a session missing from the main table and one that ended
          // normally. returnWert covers the remaining outcomes.
          returnWert = _managerSQL.ReactivateClientSessions(ySessionID, out sessionNotFound, out sessionTerminatedNotAbnormal, yTProvider, listener);
          listener.ThrowIfHasCatchedExceptions();
          if (sessionNotFound)
          {
            // When the fallback is off, the else branch below registers the same not-found journal
            // action, with attemptedFromLogTable still false.
            if (_useRespawnFromLog)
            {
              attemptedFromLogTable = true;
              DebugLog.WriteLine(_logChannel, "Die Sitzung {0} wurde in der Hauptdatei nicht gefunden, versuche, sie aus der LogDatei wiederherszustellen...", ySessionID);
              // UnLogClientSessionFromLogTable sets the same two out flags, which are then
              // evaluated in the same order as after the main-table attempt.
              returnWert = _managerSQL.UnLogClientSessionFromLogTable(ySessionID, out sessionNotFound, out sessionTerminatedNotAbnormal, yTProvider, listener);
              listener.ThrowIfHasCatchedExceptions();
              if (sessionNotFound)
              {
                DebugLog.WriteLine(_logChannel, "Die Sitzung {0} konnte auch in der Logdatei nicht gefunden werden !!!", ySessionID);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                         "LogReSpawnClientSessionFailedNotFound",
                                                                         delegate()
                                                                         {
                                                                           ClientSessionJLog.Line.LogReSpawnClientSessionFailedNotFound(ySessionID, attemptedFromLogTable);
                                                                         });
              }
              else if (sessionTerminatedNotAbnormal)
              {
                DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} wurde in der LogDatei gefunden, sie wurde jedoch ordnungsgemäß beendet, daher ist das Wiederaufleben Lassen aus Sicherheitsgründen nicht möglich.", ySessionID);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                  "LogReSpawnClientSessionFailedTerminatedNotAbnormal",
                  delegate()
                  {
                    ClientSessionJLog.Line.LogReSpawnClientSessionFailedTerminatedNotAbnormal(ySessionID, attemptedFromLogTable);
                  });
              }
              else if (!returnWert)
              {
                DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} konnte aus unbekannten Gründen NICHT aus der LogDatei wiederhergestellt werden !!", ySessionID);
                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                  "LogReSpawnClientSessionFailedUnknown",
                  delegate()
                  {
                    ClientSessionJLog.Line.LogReSpawnClientSessionFailedUnknown(ySessionID, attemptedFromLogTable);
                  });
              }
              else
              {
                DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} wurde aus der Logdatei wiederhergestellt.", ySessionID);
                // After the restore from the log table, a second ReactivateClientSessions decides
                // the return value. The success journal action below is registered whatever that
                // second call returns.
                returnWert = _managerSQL.ReactivateClientSessions(ySessionID, out sessionNotFound, out sessionTerminatedNotAbnormal, yTProvider, listener);
                if (!returnWert)
                {
                  DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} konnte aus unbekannten Gründen NICHT wiederaufleben gelassen werden (Ist das überhaupt Deutsch?) !!! curSessionNotFound={1}, curSessionTerminatedNotAbnormal={2}", ySessionID, sessionNotFound, sessionTerminatedNotAbnormal);
                }
                else
                {
                  DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} lebt nun wieder.", ySessionID);
                }

                TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                        "LogReSpawnClientSessionSuccess",
                                                                        delegate()
                                                                        {
                                                                          // The lookup delegate reads the current session data
                                                                          // through the listener overload, which runs its own
                                                                          // worker, and records into this call's sublistener.
                                                                          ClientSessionJLog.Line.LogReSpawnClientSessionSuccess(ySessionID, attemptedFromLogTable, delegate(Guid sid)
                                                                                                { return GetClientSessionDataFromId(sid, listener); });
                                                                        });
              }
            }
            else
            {
              DebugLog.WriteLine(_logChannel, "Das Wieder-Aufleben-Lassen aus der Logdatei ist nicht aktiv! Daher wurde nicht versucht, die Sitzung {0} aus der Logdatei herüberzuholen !!!", ySessionID);
              TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                "LogReSpawnClientSessionFailedNotFound",
                delegate()
                {
                  ClientSessionJLog.Line.LogReSpawnClientSessionFailedNotFound(ySessionID, attemptedFromLogTable);
                });
            }
          }
          else if (sessionTerminatedNotAbnormal)
          {
            // A session that ended normally is refused, with a matching debug line and journal
            // action. returnWert keeps the value the SQL layer returned.
            DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} wurde ordnungsgemäß beendet, daher ist das Wiederaufleben aus Sicherheitsgründen nicht möglich !!!", ySessionID);
            TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                    "LogReSpawnClientSessionFailedTerminatedNotAbnormal",
                                                                    delegate()
                                                                    {
                                                                      ClientSessionJLog.Line.LogReSpawnClientSessionFailedTerminatedNotAbnormal(ySessionID, attemptedFromLogTable);
                                                                    });
          }
          else if (!returnWert)
          {
            DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} konnte aus unbekannten Gründen NICHT wiederaufleben gelassen werden (Ist das überhaupt Deutsch?) !!!", ySessionID);
            TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
                                                                    "LogReSpawnClientSessionFailedUnknown",
                                                                    delegate()
                                                                    {
                                                                      ClientSessionJLog.Line.LogReSpawnClientSessionFailedUnknown(ySessionID, attemptedFromLogTable);
                                                                    });
          }
          else
          {
            DebugLog.WriteLine(_logChannel, "Die betreffende Sitzung {0} lebt nun wieder.", ySessionID);
            TransactionActionStateHandler.RegisterActionForCallOnlyAtCommit(yTProvider,
              "LogReSpawnClientSessionSuccess",
              delegate()
              {
                ClientSessionJLog.Line.LogReSpawnClientSessionSuccess(ySessionID, attemptedFromLogTable, delegate(Guid sid)
                           { return GetClientSessionDataFromId(sid, listener); });
              });
          }
        }
      }
      catch (Exception e)
      {
        listener.AddExceptionInfo(new ExceptionInfo(e));
      }
      // Exceptions are journaled immediately through LogReSpawnClientSessionFailedException,
      // alongside any actions already registered for commit.
      if (listener.HasCatchedExceptions)
      {
        ClientSessionJLog.Line.LogReSpawnClientSessionFailedException(ySessionID, attemptedFromLogTable, listener);
      }
      return returnWert;
    }
    #endregion public methods

    #endregion ClientSessions

    #region Event

    /// <summary>
    /// Raises ClientSessionClosed and catches any exception from a handler, writing it to the debug
    /// channel so a failing subscriber cannot propagate further.
    /// </summary>
    private void OnClientSessionClosed(Guid ySessionID, SessionAbortedAbnormal yAbortedAbnormal)
    {
      try
      {
        if (this.ClientSessionClosed != null)
        {
          this.ClientSessionClosed(ySessionID, yAbortedAbnormal);
        }
      }
      catch (Exception e)
      {
        DebugLog.WriteLine(_logChannel, "Fehler beim Behandeln des ClientSessionClosed-Events:\r\n" + new ExceptionInfo(e));
      }
    }

    /// <summary>
    /// Queues the event on the thread pool so CloseClientSession does not wait for handlers.
    /// Handlers may therefore still be running after CloseClientSession has returned.
    /// </summary>
    private void BeginOnClientSessionClosed(Guid ySessionID, SessionAbortedAbnormal yAbnormal)
    {
      ThreadPool.QueueUserWorkItem(delegate(object state)
      {
        OnClientSessionClosed(ySessionID, yAbnormal);
      });
    }

    /// <summary>
    /// Activates the subscription named "ClientSessionDataChanged" with the session ID as its
    /// "SessionID" parameter.
    /// </summary>
    private void SendClientSessionDataChangedSubscription(Guid ySessionID)
    {
      SubscriptionActivationArgs args = new SubscriptionActivationArgs("ClientSessionDataChanged");
      args.SetParameter("SessionID", ySessionID);
      _subscriptionManager.ActivateSubscription(args);
    }

    #endregion
  }
}
