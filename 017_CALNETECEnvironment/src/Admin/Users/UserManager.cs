/*
 * Manages users and groups: it creates, saves, removes and lists identities, checks and changes
 * passwords, counts failed logins and imports users from another database. Each public operation
 * builds a nested SqlWorkerBase subclass and calls its DoWork(listener). The worker's override
 * receives a TransactionProvider, forwards to a UserManager method or to the shared UserManagerSQL
 * object, and leaves the result in WorkerReturnWert. Rights come from the ISecurityManager, looked
 * up per session ID. Errors are gathered in ExceptionListener objects rather than thrown to
 * callers, and outcomes are written through UserAndGroupJLog. Loaded User and Group objects sit in
 * a per-instance Hashtable keyed by ID, which the public create, save, remove and deactivate
 * methods clear through SetDirty.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Linq;
using System.Runtime.Remoting.Lifetime;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.JLog;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.HTML;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Security;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Admin.Users
{
    /// <summary>
    /// Deriving from MarshalByRefObject means callers across an application-domain or remoting
    /// boundary hold a proxy. Their calls therefore run on this one instance and share its identity
    /// cache.
    /// </summary>
    public class UserManager : MarshalByRefObject, IUserAndGroupManager
    {

        /// <summary>
        /// Resolved from the provider on every access rather than stored, so each worker gets
        /// whatever TransactionManager the provider returns at that moment.
        /// </summary>
        internal Common.SQL.TransactionManager TransactionManager => _tmanPro.TransactionManager;
        /// <summary>
        /// Also read through the provider on each use. This manager turns session IDs into user IDs
        /// and answers every rights question asked in this class.
        /// </summary>
        internal Security.Shared.Data.ISecurityManager SecurityManager => _secManPro.SecurityManager;

        private Common.SQL.ITransactionManagerProvider _tmanPro;
        private Security.Shared.Data.ISecurityManagerProvider _secManPro;

        /// <summary>
        /// Codes handed to SecurityViolationException when something is refused. GeneralViolation
        /// is used for listing refusals and DataAccess for replacing an identity without the Create
        /// right or for missing rights on a foreign load. CreateNew covers creating or adding a
        /// membership without the right, ChangeMembers covers member changes without the right, and
        /// the others cover duplicate names and missing supervisor rights.
        /// </summary>
        private const uint ErrorCodeGeneralViolation = 0xF0000101;
        private const uint ErrorCodeDataAccess = 0xF0000102;
        private const uint ErrorCodeCreateNew = 0xF0000103;
        private const uint ErrorCodeChangeMembers = 0xF0000104;
        private const uint ErrorCodeNameAlreadyExists = 0xF0000105;
        private const uint ErrorCodeSupervisorRequired = 0xF0009002;

        /// <param name="yTManPro"></param>
        /// <param name="ySecManPro"></param>
        public UserManager(Common.SQL.ITransactionManagerProvider yTManPro, Security.Shared.Data.ISecurityManagerProvider ySecManPro)
        {
            // Only the two providers are kept; the managers they hand out are fetched lazily
            // through the properties above.
            _tmanPro = yTManPro;
            _secManPro = ySecManPro;
        }


        /// <summary>
        /// Static, so every UserManager instance shares one UserManagerSQL. Workers without a
        /// parent reference use it directly, and password settings such as SuitablePWT,
        /// PWPersistMode and DummyStringHash are read from it.
        /// </summary>
        private static UserManagerSQL _userManagerSQL = new UserManagerSQL();

        /// <summary>
        /// Every cache method locks on this object for its own table operation only. A cache lookup
        /// and a later store by a query method are therefore two separate locked steps.
        /// </summary>
        private object _lockObjectForCache = new object();
        /// <summary>
        /// Holds User and Group objects keyed by Guid ID. The private query-based GetUser and
        /// GetGroup fill it after each load, LoadIdentities adds a built Everyone group, and
        /// SetDirty removes entries.
        /// </summary>
        private Hashtable _htIdentitiesByIdentityID = new Hashtable();



        /// <summary>
        /// Runs SetUserDeactivated under Serializable isolation. Success depends only on whether
        /// exceptions reached the sub-listener; the SQL layer's boolean is kept separately in
        /// WorkerReturnWert.
        /// </summary>
        private class SqlWorkerSetUserDeactivated : SqlWorkerBase
        {
            private Guid _yUserID;
            private bool _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerSetUserDeactivated(Guid yyUserID, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                // A named sub-listener keeps this worker's errors apart from others on the same
                // listener, and its HasCatchedExceptions alone decides the worker's outcome.
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerSetUserDeactivated");

                this._workerReturnWert = _parentManager.SetUserDeactivated(this._yUserID, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }

        /// <summary>
        /// Wraps IncrementWrongAttempts so the counter is raised inside one Serializable
        /// transaction. The int it exposes is whatever the SQL layer returned, or -1 from the
        /// parent's empty-ID guard.
        /// </summary>
        private class SqlWorkerIncrementWrongAttempts : SqlWorkerBase
        {
            private Guid _yUserID;
            private int _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerIncrementWrongAttempts(Guid yyUserID, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public int WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerIncrementWrongAttempts");

                this._workerReturnWert = _parentManager.IncrementWrongAttempts(this._yUserID, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Serializable wrapper around ResetWrongAttempts. An empty user ID makes the parent return
        /// false without touching the database, while the worker still reports success because
        /// nothing was recorded.
        /// </summary>
        private class SqlWorkerResetWrongAttempts : SqlWorkerBase
        {
            private Guid _yUserID;
            private bool _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerResetWrongAttempts(Guid yyUserID, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerResetWrongAttempts");

                this._workerReturnWert = _parentManager.ResetWrongAttempts(this._yUserID, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }

        /// <summary>
        /// Carries the session ID and the batch arguments into BatchChangeUserPasswords, so every
        /// password in one batch is written inside the same Serializable transaction.
        /// </summary>
        private class SqlWorkerBatchChangeUserPasswords : SqlWorkerBase
        {
            private Guid _ySessionID;
            private BatchChangeUserPasswordArgs _yArgs;
            private bool _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerBatchChangeUserPasswords(Guid yySessionID, BatchChangeUserPasswordArgs yyArgs, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yArgs = yyArgs;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerBatchChangeUserPasswords");

                this._workerReturnWert = _parentManager.BatchChangeUserPasswords(this._ySessionID, this._yArgs, yTProvider, lEx);

                // In probe mode the worker reports failure even when every change went through, so
                // a probe run is never counted as successful and the public overload returns
                // false.
                if (this._yArgs.OnlyProbe)
                    return false;
                else
                    return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Unlike most workers here, success also requires the ensure steps to return true. A step
        /// that yields false without any exception still fails the worker.
        /// </summary>
        private class SqlWorkerEnsurePrinciplesAndAdminExist : SqlWorkerBase
        {
            private bool _workerReturnWert;
            private bool _activateStrongSecurityMode;
            private UserManager _parentManager;
            public SqlWorkerEnsurePrinciplesAndAdminExist(bool yActivateStrongSecurityMode, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._activateStrongSecurityMode = yActivateStrongSecurityMode;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerEnsurePrinciplesAndAdminExist");

                this._workerReturnWert = _parentManager.EnsurePrinciplesAndAdminExist(this._activateStrongSecurityMode, yTProvider, lEx);

                return !(lEx.HasCatchedExceptions) && this._workerReturnWert;
            }
        }

        /// <summary>
        /// Needs no parent, because it calls the shared SQL object directly. A false result from
        /// RemoveGroup without an exception still counts as a successful run, and RemoveGroup then
        /// returns that false.
        /// </summary>
        private class SqlWorkerRemoveGroup : SqlWorkerBase
        {
            private Guid _yGroupID;
            private bool _workerReturnWert;
            public SqlWorkerRemoveGroup(Guid yyGroupID, TransactionManager yTMan)
            : base(yTMan)
            {
                this._yGroupID = yyGroupID;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerRemoveGroup");

                this._workerReturnWert = _userManagerSQL.RemoveGroup(this._yGroupID, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// ReadCommitted read that goes through the parent's private GetGroup. The loaded groups
        /// therefore come back with parents, sub groups and members attached, and they are stored
        /// in the cache.
        /// </summary>
        private class SqlWorkerGetGroup : SqlWorkerBase
        {
            private UniversalManagerQueryDef _yQueryDef;
            private Group[] _workerReturnWert;
            private UserManager _parentManager;
            public SqlWorkerGetGroup(UniversalManagerQueryDef yyQueryDef, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yQueryDef = yyQueryDef;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public Group[] WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerGetGroup");

                this._workerReturnWert = _parentManager.GetGroup(this._yQueryDef, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Checks a plain password against the stored one under ReadCommitted. The match result is
        /// kept apart from the success flag, which is why PasswordIsValid combines both.
        /// </summary>
        private class SqlWorkerPasswordIsValid : SqlWorkerBase
        {
            private Guid _yUserID;
            private string _yPassword;
            private bool _workerReturnWert;

            public SqlWorkerPasswordIsValid(Guid yyUserID, string yyPassword, TransactionManager yTMan)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._yPassword = yyPassword;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerPasswordIsValid");

                this._workerReturnWert = _userManagerSQL.PasswordIsValid(this._yUserID, this._yPassword, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Writes an empty string as the new password through SetUserPassword under Serializable
        /// isolation, using the transport mode the SQL layer currently reports as suitable. This
        /// worker passes no old password and performs no check of its own.
        /// </summary>
        private class SqlWorkerResetUserPassword : SqlWorkerBase
        {
            private Guid _ySessionID;
            private Guid _yUserID;
            private bool _workerReturnWert;

            public SqlWorkerResetUserPassword(Guid yySessionID, Guid yyUserID, TransactionManager yTMan)
            : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yUserID = yyUserID;
            }

            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerResetUserPassword");

                this._workerReturnWert = _userManagerSQL.SetUserPassword(this._ySessionID, this._yUserID, "", _userManagerSQL.SuitablePWT, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Routes through the parent's ChangeUserPassword so the administrator-or-old-password test
        /// and the write share one transaction, which this worker opens with ReadCommitted
        /// isolation.
        /// </summary>
        private class SqlWorkerChangeUserPassword : SqlWorkerBase
        {
            private Guid _ySessionID;
            private Guid _yUserID;
            private string _yOldPassword;
            private string _yNewPassword;
            private bool _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerChangeUserPassword(Guid yySessionID, Guid yyUserID, string yyOldPassword, string yyNewPassword, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yUserID = yyUserID;
                this._yOldPassword = yyOldPassword;
                this._yNewPassword = yyNewPassword;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerChangeUserPassword");

                this._workerReturnWert = _parentManager.ChangeUserPassword(this._ySessionID, this._yUserID, this._yOldPassword, this._yNewPassword, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Success needs both an exception-free run and a true result from RemoveUser. A false
        /// result therefore makes DoWork fail, so RemoveUser logs the failure branch.
        /// </summary>
        private class SqlWorkerRemoveUser : SqlWorkerBase
        {
            private Guid _yUserID;
            private bool _workerReturnWert;

            public SqlWorkerRemoveUser(Guid yyUserID, TransactionManager yTMan)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerRemoveUser");

                this._workerReturnWert = _userManagerSQL.RemoveUser(this._yUserID, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions) && this._workerReturnWert;
            }
        }
        /// <summary>
        /// Loads the bare UserData row for one ID straight from the database, bypassing the
        /// identity cache; IsUser relies on it.
        /// </summary>
        private class SqlWorkerGetUserData : SqlWorkerBase
        {
            private Guid _yUserID;
            private UserData _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerGetUserData(Guid yyUserID, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public UserData WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerGetUserData");

                this._workerReturnWert = _userManagerSQL.GetFirstUserData(this._parentManager.CreateQueryDefFromIdentityID(this._yUserID), yTProvider, lEx);


                // The cast to SecurityIdentity makes the null test use SecurityIdentity's
                // comparison rather than any operator declared on UserData. A missing row
                // therefore fails the worker.
                return !(lEx.HasCatchedExceptions) && (SecurityIdentity)this._workerReturnWert != null;
            }
        }
        /// <summary>
        /// Runs the parent's private query-based GetUser, which turns rows into User objects with
        /// their group memberships and caches them.
        /// </summary>
        private class SqlWorkerGetUser : SqlWorkerBase
        {
            private UniversalManagerQueryDef _yQueryDef;
            private User[] _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerGetUser(UniversalManagerQueryDef yyQueryDef, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yQueryDef = yyQueryDef;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public User[] WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerGetUser");

                this._workerReturnWert = this._parentManager.GetUser(this._yQueryDef, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }
        }
        /// <summary>
        /// Runs InternSaveIdentity under Serializable isolation, so existence checks, name checks
        /// and writes all see the same state. The previous stored version, when requested, comes
        /// back through the out parameter and is exposed as OldIdentity for the change log.
        /// </summary>
        private class SqlWorkerSaveIdentity : SqlWorkerBase
        {
            private Guid _ySessionID;
            private SecurityIdentity _yIdentity;
            private SecurityIdentity _oldIdentity;
            private bool _yLoadOldIdentity;
            private bool _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerSaveIdentity(Guid yySessionID, SecurityIdentity yyIdentity, bool yLoadOldIdentity, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yIdentity = yyIdentity;
                this._parentManager = yParentManager;
                this._yLoadOldIdentity = yLoadOldIdentity;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.Serializable; }
            }
            public bool WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerSaveIdentity");

                this._workerReturnWert = _parentManager.InternSaveIdentity(this._ySessionID, this._yIdentity, out this._oldIdentity, this._yLoadOldIdentity, yTProvider, lEx);


                return !(lEx.HasCatchedExceptions);
            }

            public SecurityIdentity OldIdentity
            {
                get { return _oldIdentity; }
            }
        }
        /// <summary>
        /// Read-side wrapper. Because LoadIdentities returns null whenever it recorded an error,
        /// the extra null test also fails the worker in that case.
        /// </summary>
        private class SqlWorkerLoadIdentities : SqlWorkerBase
        {
            private IdentityLoadParameters _yParameters;
            private IdentityLoadResult _workerReturnWert;
            private UserManager _parentManager;

            public SqlWorkerLoadIdentities(IdentityLoadParameters yyParameters, TransactionManager yTMan, UserManager yParentManager)
            : base(yTMan)
            {
                this._yParameters = yyParameters;
                this._parentManager = yParentManager;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public IdentityLoadResult WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerLoadIdentities");


                this._workerReturnWert = _parentManager.LoadIdentities(this._yParameters, yTProvider, lEx);

                return !(lEx.HasCatchedExceptions) && this._workerReturnWert != null;
            }
        }
        /// <summary>
        /// Looks up one user by Windows security identifier under ReadCommitted. The result may be
        /// null, and both callers test for that.
        /// </summary>
        private class SqlWorkerGetUserByWindowsSID : SqlWorkerBase
        {
            private string _ySID;
            private UserData _workerReturnWert;
            public SqlWorkerGetUserByWindowsSID(string yySID, TransactionManager yTMan)
            : base(yTMan)
            {
                this._ySID = yySID;
            }
            public override IsolationLevel IsolationLevelToTake
            {
                get { return IsolationLevel.ReadCommitted; }
            }
            public UserData WorkerReturnWert
            {
                get { return this._workerReturnWert; }
            }
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener lEx = yListener.NewSubListener("SqlWorkerGetUserByWindowsSID");

                this._workerReturnWert = _userManagerSQL.GetUserByWindowsSID(this._ySID, yTProvider, lEx);

                return !(lEx.HasCatchedExceptions);
            }
        }

        /// <param name="yActivateStrongSecurityMode"></param>
        public bool EnsurePrinciplesAndAdminExist(bool yActivateStrongSecurityMode)
        {
            // Uses its own listener, so errors never reach the caller; only the combined
            // success-and-result flag leaves this method.
            ExceptionListener lEx = new ExceptionListener("EnsurePrinciplesAndAdminExist");

            SqlWorkerEnsurePrinciplesAndAdminExist lWorker = new SqlWorkerEnsurePrinciplesAndAdminExist(yActivateStrongSecurityMode, TransactionManager, this);
            return lWorker.DoWork(lEx) && lWorker.WorkerReturnWert;
        }

        /// <param name="yActivateStringSecurityMode"></param>
        /// <param name="yTProvider"></param>
        /// <param name="yListener"></param>
        public bool EnsurePrinciplesAndAdminExist(bool yActivateStringSecurityMode, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            ExceptionListener lEx = yListener.NewSubListener("EnsurePrinciplesAndAdminExist");

            bool lRet = true;
            try
            {
                // The steps run in this order and stop at the first false through &&. Principles
                // come first, then the administrator account in the requested security mode, then
                // the SysAdm account.
                lRet = lRet && _userManagerSQL.EnsurePrinciplesExist(yTProvider);
                lRet = lRet && _userManagerSQL.EnsureAdminExists(yTProvider, yActivateStringSecurityMode);
                lRet = lRet && _userManagerSQL.EnsureSysAdmExists(yTProvider);
            }
            catch (Exception ex)
            {
                // An exception leaves lRet at its last value and is only recorded here. The
                // wrapping worker still reports failure because it tests the listener as well as
                // the result.
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return lRet;
        }

        public User GetUser(Guid yUserID, ExceptionListener yListener)
        {
            // A cache hit returns immediately. The as-cast yields null when the cached entry under
            // this ID is a Group, and the lookup then falls through to the database.
            User lRet = this.GetIdentityFromCache(yUserID) as User;
            if (lRet != null)
                return lRet;


            SqlWorkerGetUser lWorker = new SqlWorkerGetUser(CreateQueryDefFromIdentityID(yUserID), TransactionManager, this);

            // The first element is returned only when the worker succeeded and produced a
            // non-empty array; a failed or empty query gives null. The query itself refills the
            // cache.
            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert != null && lWorker.WorkerReturnWert.Length > 0
                ? lWorker.WorkerReturnWert[0] : null;
        }

        public User GetUser(string yUserName, ExceptionListener yListener)
        {
            // The cache lookup by name is a case-insensitive linear scan over all cached
            // identities. If the first name match is a Group, the cast gives null and the database
            // is queried instead.
            User lRet = this.GetIdentityFromCache(yUserName) as User;
            if (lRet != null)
                return lRet;


            // The database query ignores case too, comparing the upper-cased Name column with the
            // trimmed, upper-cased search text.
            SqlWorkerGetUser lWorker = new SqlWorkerGetUser(CreateQueryDefFromIdentityNameCaseInsensitive(yUserName), TransactionManager, this);

            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert != null && lWorker.WorkerReturnWert.Length > 0
                ? lWorker.WorkerReturnWert[0] : null;
        }

        public UserData GetUserDataByWindowsSID(string ySID, ExceptionListener yListener)
        {
            SqlWorkerGetUserByWindowsSID lWorker = new SqlWorkerGetUserByWindowsSID(ySID, TransactionManager);

            // Returns the raw UserData without group memberships and without touching the cache. A
            // failed run gives null.
            return lWorker.DoWork(yListener) ? lWorker.WorkerReturnWert : null;
        }

        public User GetUserByWindowsSID(string ySID, ExceptionListener yListener)
        {
            SqlWorkerGetUserByWindowsSID lWorker = new SqlWorkerGetUserByWindowsSID(ySID, TransactionManager);

            // Two lookups: the SID resolves to a UserData row, then its ID goes through the
            // cache-first GetUser, which adds group memberships.
            if (lWorker.DoWork(yListener))
            {
                UserData lData = lWorker.WorkerReturnWert;
                if (lData != null)
                    return this.GetUser(lData.ID, yListener);
            }

            return null;
        }

        public bool IsUser(Guid yID)
        {
            ExceptionListener lEx = new ExceptionListener("IsUser");

            SqlWorkerGetUserData lWorker = new SqlWorkerGetUserData(yID, TransactionManager, this);

            // The listener is local, so errors are swallowed and show up only as false. The lookup
            // always hits the database, never the cache.
            return lWorker.DoWork(lEx) && lWorker.WorkerReturnWert != null;
        }


        public bool CreateUser(User yUser, string yFirstPassword, Guid ySessionID, ExceptionListener yListener)
        {
            // Saves without loading an old version, since the identity is being created. The save
            // applies the new-identity rules: a free name and the CreateNew right.
            SqlWorkerSaveIdentity lWorker = new SqlWorkerSaveIdentity(ySessionID, yUser, false, TransactionManager, this);


            if (lWorker.DoWork(yListener))
            {
                UserAndGroupJLog.Line.LogCreateUserSuccess(yUser);

                var lRetVal = lWorker.WorkerReturnWert;
                // The first password is set only when the save returned true. It goes through
                // ChangeUserPassword with an empty old password, and that method skips the
                // old-password check only for sessions with administrator rights.
                lRetVal = lRetVal && this.ChangeUserPassword(ySessionID, yUser.ID, "", yFirstPassword, yListener);
                // Dropping the ID after both steps makes a later GetUser reload the user with its
                // memberships instead of using any stale cached copy.
                if (yUser != null)
                    this.SetDirty(yUser.ID);
                return lRetVal;
            }
            else
            {
                // Failure is logged with the listener so the log entry can carry the recorded
                // errors; the method reports false whatever the listener holds.
                UserAndGroupJLog.Line.LogCreateUserFail(yUser, yListener);

                return false;
            }
        }

        public bool RemoveUser(Guid yUserID, ExceptionListener yListener)
        {
            SqlWorkerRemoveUser lWorker = new SqlWorkerRemoveUser(yUserID, TransactionManager);

            if (lWorker.DoWork(yListener))
            {
                // The name is passed as a delegate, so UserNameGetter runs only if the log asks
                // for it. Logging happens before SetDirty, so a name resolved during this call can
                // still come from a cached copy of the removed user.
                UserAndGroupJLog.Line.LogRemoveUserSuccess(yUserID, () => UserNameGetter(yUserID));

                this.SetDirty(yUserID);
                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogRemoveUserFail(yUserID, () => UserNameGetter(yUserID), yListener);

                return false;
            }
        }

        /// <summary>
        /// Turns an identity ID into a display name for log entries. It returns "&lt;unknown&gt;"
        /// when no user is found and "&lt;error&gt;" after an exception, and its own errors are
        /// only debug-logged.
        /// </summary>
        string UserNameGetter(Guid yIdentityID)
        {
            ExceptionListener lEx = new ExceptionListener(nameof(UserNameGetter));
            try
            {
                var lUser = this.GetUser(yIdentityID, lEx);

                // Errors recorded by GetUser are turned into an exception here, so a failed lookup
                // yields "<error>" rather than "<unknown>".
                lEx.ThrowIfHasCatchedExceptions();

                return lUser != null ? lUser.Name : "<unknown>";

            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                lEx.DebugLogIfCatchedExceptions();
            }
            return "<error>";
        }

        /// <summary>
        /// Group counterpart of UserNameGetter, with the same three outcomes: the name,
        /// "&lt;unknown&gt;" or "&lt;error&gt;".
        /// </summary>
        string GroupNameGetter(Guid yIdentityID)
        {
            ExceptionListener lEx = new ExceptionListener(nameof(GroupNameGetter));
            try
            {
                var lGroup = this.GetGroup(yIdentityID, lEx);

                lEx.ThrowIfHasCatchedExceptions();

                return lGroup != null ? lGroup.Name : "<unknown>";

            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                lEx.DebugLogIfCatchedExceptions();
            }
            return "<error>";
        }

        public bool ResetUserPassword(Guid ySessionID, Guid yUserID, ExceptionListener yListener)
        {
            // No SetDirty here: the password change does not alter the cached identity data that
            // this class keeps.
            SqlWorkerResetUserPassword lWorker = new SqlWorkerResetUserPassword(ySessionID, yUserID, TransactionManager);

            if (lWorker.DoWork(yListener))
            {
                UserAndGroupJLog.Line.LogResetUserPasswordSuccess(yUserID);

                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogResetUserPasswordFail(yUserID, yListener);

                return false;
            }
        }

        public bool PasswordIsValid(Guid yUserID, string yPassword, ExceptionListener yListener)
        {
            SqlWorkerPasswordIsValid lWorker = new SqlWorkerPasswordIsValid(yUserID, yPassword, TransactionManager);

            // True only when the worker ran cleanly and the SQL layer confirmed that the password
            // matches.
            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert;
        }

        /// <summary>
        /// Passworthash wird direct geprüft. Erkennt den Hash des angekündigten SuitablePWT.
        /// </summary>
        public bool PasswordHashIsValid(Guid yUserID, string yPasswordHash, ExceptionListener yListener)
        {
            // Checks a supplied hash directly, with no plain password involved. The worker is
            // nested in UserManagerSQL and is handed the SQL object and its current SuitablePWT
            // explicitly.
            UserManagerSQL.SqlWorkerPasswordHashIsValid lWorker = new UserManagerSQL.SqlWorkerPasswordHashIsValid(
                yUserID, yPasswordHash, _userManagerSQL.SuitablePWT, TransactionManager, _userManagerSQL);

            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert;
        }

        public bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword, ExceptionListener yListener)
        {
            // The worker runs the overload below inside its own transaction; the success or
            // failure log entry depends on the worker's outcome.
            SqlWorkerChangeUserPassword lWorker = new SqlWorkerChangeUserPassword(ySessionID, yUserID, yOldPassword, yNewPassword, TransactionManager, this);

            if (lWorker.DoWork(yListener))
            {
                UserAndGroupJLog.Line.LogChangeUserPasswordSuccess(yUserID);

                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogChangeUserPasswordFail(yUserID, yListener);

                return false;
            }
        }

        public bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword, TransactionProvider yProvider, ExceptionListener yListener)
        {
            bool lRet = false;

            ExceptionListener lEx = yListener.NewSubListener("PasswordIsValid");

            try
            {
                bool lPermitted = false;
                // The session must resolve to a user. Any error from that lookup is thrown here,
                // ends in the catch, and the method returns false.
                Guid lSessionUserID = this.SecurityManager.GetSessionUserID(ySessionID, lEx);
                lEx.ThrowIfHasCatchedExceptions();

                // Administrator sessions may set any user's password without knowing the old one.
                if (this.SecurityManager.HasAdministratorRights(lSessionUserID))
                    lPermitted = true;

                if (!lPermitted) // Wenn kein Admin, dann teste ob oldPasswort passt
                {
                    // If the old password does not match, lPermitted stays false. Nothing is
                    // written and the method returns false without recording an error of its own.
                    lPermitted = _userManagerSQL.PasswordIsValid(yUserID, yOldPassword, yProvider, lEx);
                }

                if (lPermitted)
                {
                    // The new password is stored in the transport mode currently reported as
                    // suitable, and lRet takes the SQL layer's result.
                    lRet = _userManagerSQL.SetUserPassword(ySessionID, yUserID, yNewPassword, _userManagerSQL.SuitablePWT, yProvider, lEx);
                }
            }
            catch (Exception ex)
            {
                // Exceptions go straight to the caller's listener rather than the sub-listener.
                // The calling worker tests that listener to decide its success.
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }

            return lRet;
        }

        public string CreateNewPassword(ExceptionListener yListener)
        {
            string lRet = "";
            ExceptionListener lEx = new ExceptionListener(nameof(CreateNewPassword));
            try
            {
                // The generator is fed the password options the SQL layer builds, with false as
                // their argument. If generation throws, the empty string from above is returned.
                lRet = PELMETRAPasswordGenerator.Generate(_userManagerSQL.CreateSuitablePasswordOptions(false));

            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                // Recorded errors are copied to the caller's listener in the finally block, so
                // they arrive whether or not generation succeeded.
                lEx.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return lRet;
        }


        public bool BatchChangeUserPasswords(Guid ySessionID, BatchChangeUserPasswordArgs yArgs, ExceptionListener yListener)
        {
            SqlWorkerBatchChangeUserPasswords lWorker = new SqlWorkerBatchChangeUserPasswords(ySessionID, yArgs, TransactionManager, this);

            // False comes back for any failure, for a false result, and always in probe mode,
            // because the worker reports failure for every probe run.
            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert;
        }

        /// <summary>
        /// Änderung der Passwörter für eine Liste von Usern.
        /// Soll nur die Änderung geprüft werden so soll in den BatchArgs <see cref="BatchChangeUserPasswordArgs.OnlyProbe"/>
        /// gesetzt und der Return-Wert beachtet werden (<see langword="true"/> wenn Änderung ok, <see langword="false"/> bei Prüffehler oder im OnlyProbe-Modus).
        /// </summary>
        public bool BatchChangeUserPasswords(Guid ySessionID, BatchChangeUserPasswordArgs yArgs, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool lRet = false;

            // A fresh listener, not a sub-listener, collects this method's errors. They reach the
            // caller only through the copy in the finally block.
            ExceptionListener lEx = new ExceptionListener(nameof(BatchChangeUserPasswords));

            try
            {
                Guid lSessionUserID = this.SecurityManager.GetSessionUserID(ySessionID, lEx);
                lEx.ThrowIfHasCatchedExceptions();

                // Only supervisors, or users holding supervisor rights, may change passwords in
                // bulk. Anyone else is refused before any password is touched.
                if (!this.SecurityManager.HasSupervisorRightOrIsSupervisor(lSessionUserID))
                    throw new SecurityViolationException(ErrorCodeSupervisorRequired, "Supervisor Berechtigung notwendig!");

                // The whole batch is refused if any entry targets the administrator account, even
                // when the other entries are valid.
                if (yArgs.PasswordsToChange.Any(pwh => pwh.User.ID == User.AdminUserID))
                    throw new SecurityViolationException(uint.MaxValue, "Das Administrator-Passwort kann nicht geändert werden!");

                lRet = true;
                // Entries are processed in list order. Example: with three users where the second
                // SetUserPassword returns false without an exception, lRet becomes false and the
                // third entry is skipped by the lRet test.
                foreach (UserPasswordHolder lUPH in yArgs.PasswordsToChange)
                {
                    // Each entry gets its own listener, so the success or failure log entry for
                    // one user carries only that user's errors.
                    ExceptionListener lExSub = new ExceptionListener(nameof(_userManagerSQL.SetUserPassword));
                    try
                    {
                        if (lRet)
                        {
                            var lRetSingle = _userManagerSQL.SetUserPassword(ySessionID, lUPH.User.ID, lUPH.NewPassword, _userManagerSQL.SuitablePWT, yTProvider, lExSub);
                            if (lRetSingle)
                            {
                                UserAndGroupJLog.Line.LogChangeUserPasswordSuccess(lUPH.User.ID);
                            }
                            else
                            {
                                UserAndGroupJLog.Line.LogChangeUserPasswordFail(lUPH.User.ID, lExSub);
                            }
                            // &= makes lRet stay false once any entry has failed, which blocks the
                            // remaining writes.
                            lRet &= lRetSingle;
                        }
                    }
                    catch (Exception ex)
                    {
                        lExSub.AddExceptionInfo(new ExceptionInfo(ex));
                    }
                    finally
                    {
                        // The entry's errors are copied into the batch listener, and the next line
                        // throws on them. An entry with exceptions therefore aborts the loop
                        // through the outer catch.
                        lExSub.WriteToRemoteSubListenerIfHasExceptions(lEx, true);
                    }
                    lEx.ThrowIfHasCatchedExceptions();
                }
            }
            catch (Exception ex)
            {
                // Supervisor and administrator refusals also land here, so the method reports them
                // through the listener instead of throwing.
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                lEx.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }

            // OnlyProbe -> Hier soll immer false zurück gegeben werden, damit der Aufrufer weiss, dass nichts gemacht (committet) wurde
            if (yArgs.OnlyProbe)
                return false;

            return lRet;
        }


        /// <summary>
        /// Read from the shared UserManagerSQL on every access, so all UserManager instances report
        /// the same mode at any moment.
        /// </summary>
        public bool StrongSecurityMode
        {
            get { return _userManagerSQL.PWPersistMode == SecurityPasswortPersistMode.SHA256_5; }
        }


        public Security.Shared.Data.SecurityPasswortTransport GetSuitablePWT(ExceptionListener yListener)
        {
            ExceptionListener lEx = new ExceptionListener(nameof(GetSuitablePWT));
            try
            {
                // The transport mode comes from the shared SQL object. If reading it throws, the
                // error is passed on and HashedSHA1 is returned as the fallback.
                return _userManagerSQL.SuitablePWT;
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                lEx.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return Security.Shared.Data.SecurityPasswortTransport.HashedSHA1;
        }

        public Group GetGroup(Guid yGroupID, ExceptionListener yListener)
        {
            // Cache first; if the cached entry under this ID is a User, the cast gives null and
            // the database is queried.
            Group lRet = this.GetIdentityFromCache(yGroupID) as Group;
            if (lRet != null)
                return lRet;


            SqlWorkerGetGroup lWorker = new SqlWorkerGetGroup(CreateQueryDefFromIdentityID(yGroupID), TransactionManager, this);

            // Same pattern as GetUser: the first match, or null on failure or an empty result.
            // Loaded groups are cached by the private query.
            return lWorker.DoWork(yListener) && lWorker.WorkerReturnWert != null && lWorker.WorkerReturnWert.Length > 0
                ? lWorker.WorkerReturnWert[0] : null;
        }

        public bool IsGroup(Guid yGroupID)
        {
            ExceptionListener lEx = new ExceptionListener("IsGroup");

            Group lGroup = GetGroup(yGroupID, lEx);

            // Unlike IsUser this goes through the cache-first GetGroup, so a cached group answers
            // without a query. Any recorded error also turns the answer into false.
            return lGroup != null && !(lEx.HasCatchedExceptions);
        }

        public bool RemoveGroup(Guid yGroupID, ExceptionListener yListener)
        {
            SqlWorkerRemoveGroup lWorker = new SqlWorkerRemoveGroup(yGroupID, TransactionManager);

            // A successful run with a false result from RemoveGroup still takes this branch, so a
            // success log entry is written and false is returned.
            if (lWorker.DoWork(yListener))
            {
                UserAndGroupJLog.Line.LogRemoveGroupSuccess(yGroupID, () => this.GroupNameGetter(yGroupID));

                // Only the group's own entry is dropped (plus Everyone, inside SetDirty). Cached
                // users still listing this group in MemberOf stay as they are.
                this.SetDirty(yGroupID);
                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogRemoveGroupFail(yGroupID, () => this.GroupNameGetter(yGroupID), yListener);

                return false;
            }
        }

        public IdentityLoadResult LoadIdentities(IdentityLoadParameters yParameters, ExceptionListener yListener)
        {
            SqlWorkerLoadIdentities lWorker = new SqlWorkerLoadIdentities(yParameters, TransactionManager, this);

            // Null means either a failed run or a refusal, because the method below returns null
            // whenever it recorded any error.
            return lWorker.DoWork(yListener) ? lWorker.WorkerReturnWert : null;
        }

        public IdentityLoadResult LoadIdentities(IdentityLoadParameters yParameters, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            IdentityLoadResult lRet = null;
            ExceptionListener lEx = yListener.NewSubListener(nameof(LoadIdentities));
            try
            {
                // lSession holds the session's user ID, not the session ID. It is compared with
                // the searched IDs below.
                Guid lSession = this.SecurityManager.GetSessionUserID(yParameters.SessionID, lEx);
                lEx.ThrowIfHasCatchedExceptions();

                bool lAttrGroups = (yParameters.LoadMode & IdentityLoadMode.Groups) == IdentityLoadMode.Groups;
                bool lAttrUsers = (yParameters.LoadMode & IdentityLoadMode.Users) == IdentityLoadMode.Users;
                // LoadMember and LoadSubGroups are honoured only together with Groups; with Groups
                // off both stay false. Each flag test uses (mode & flag) == flag.
                bool lAttrMembers = lAttrGroups ? (yParameters.LoadMode & IdentityLoadMode.LoadMember) == IdentityLoadMode.LoadMember : false;
                bool lAttrSubGroups = lAttrGroups ? (yParameters.LoadMode & IdentityLoadMode.LoadSubGroups) == IdentityLoadMode.LoadSubGroups : false;
                // lAttrGroupsOrUsers works as the switch for the database queries below, and it is
                // cleared when every searched ID was served from the cache.
                bool lAttrGroupsOrUsers = lAttrGroups | lAttrUsers;

                bool lAllowMakeListing = false;
                bool lAdmin = false;

                //
                // Prüfen auf berechtigung
                //

                // Wenn Admin dann kann man einfach erlauben zu listen
                if (this.SecurityManager.HasAdministratorRights(lSession))
                {
                    // Administrators may list anything and are exempt from the later limit of one
                    // listed identity.
                    lAllowMakeListing = true;
                    lAdmin = true;
                }
                else
                {
                    // Gesuchte IDs muss sessionUser sein und LoadMode darf kein FetchAll aufweisen
                    if (yParameters.SuchIDs.Length == 1 && yParameters.SuchIDs[0] == lSession && (yParameters.LoadMode & IdentityLoadMode.FetchAll) != IdentityLoadMode.FetchAll)
                    {
                        // A non-administrator who asks only for their own ID, without FetchAll,
                        // may list it and is also exempt from the one-identity limit checked
                        // further down.
                        lAllowMakeListing = true;
                        lAdmin = true;
                    }

                    if (!lAllowMakeListing)
                    {
                        // Otherwise the users-and-groups class rights decide: Right_Read allows
                        // listing, and Right_AccessAllElements lifts the one-identity limit.
                        RightsType lRights = this.SecurityManager.GetOutstandingClassRights(SecurityObjectClasses.UserAndGroups.ID, yParameters.SessionID, lEx).GrantedAccessRights;

                        lEx.ThrowIfHasCatchedExceptions();

                        lAllowMakeListing = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Read);

                        lAdmin = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_AccessAllElements);
                    }
                }

                // Without any of these permissions the call ends here, and the catch turns the
                // refusal into a null result.
                if (!lAllowMakeListing)
                    throw new SecurityViolationException(ErrorCodeGeneralViolation);

                //
                // Berechtigung ok -> Zusammensammeln der Gruppen im Cache und nicht mehr zu durchsuchenden IDs
                ArrayList lTempCache = new ArrayList();
                // lQDefA is shared by the group query and the user query, so the exclusion and ID
                // conditions apply to both tables alike.
                UniversalManagerQueryDef lQDefA = new UniversalManagerQueryDef();
                if (yParameters.ExcludeIDs.Length > 0)
                    lQDefA.Condition = lQDefA.Condition.And(new UMQDNotInListCondition("ID", yParameters.ExcludeIDs));


                // Without FetchAll only the searched IDs are loaded. Each non-excluded ID is first
                // looked up in the cache as a group and/or user, as the mode requests, and only
                // misses go into the database condition.
                if ((yParameters.LoadMode & IdentityLoadMode.FetchAll) != IdentityLoadMode.FetchAll)
                {
                    // Wenn im Mode Keine Fremden
                    ArrayList lNormIDs = new ArrayList();
                    // Alle Guids durchgehen
                    foreach (Guid lSIDGuid in yParameters.SuchIDs)
                    {
                        //Prüfen ob excludiert
                        if (Array.IndexOf(yParameters.ExcludeIDs, lSIDGuid) < 0)
                        {
                            // Example: SuchIDs {A, B}, mode Groups, A cached as a Group and B not
                            // cached. A goes straight into lTempCache, lNormIDs becomes {B}, and
                            // the group query later gets the condition ID in (B).
                            bool lTryNormOnly = true;
                            // Prüfen ob in Gruppen suche gefordert
                            if (lAttrGroups)
                            {
                                Group lGr;
                                if ((lGr = this.GetIdentityFromCache(lSIDGuid) as Group) != null)
                                {
                                    lTryNormOnly = false;
                                    lTempCache.Add(lGr);
                                }
                            }

                            // Prüfen ob in Benutzersuche gefordert
                            if (lAttrUsers)
                            {
                                User lUs;
                                if ((lUs = this.GetIdentityFromCache(lSIDGuid) as User) != null)
                                {
                                    lTryNormOnly = false;
                                    lTempCache.Add(lUs);
                                }
                            }
                            // Wenn lTryNormOnly nicht mehr true ist so wurde Cache getroffen
                            // Wenn keine Guid enthalten dann übergeben
                            if (lTryNormOnly && !lNormIDs.Contains(lSIDGuid))
                                lNormIDs.Add(lSIDGuid);

                        }
                    }

                    // Prüfen ob eine Guid übrig blieb
                    if (lNormIDs.Count == 0)
                        // Wenn nicht wird nicht mehr gesucht
                        lAttrGroupsOrUsers = false;
                    else
                        // Wenn Guids übrig bleiben müssen diese noch in der Abfrage berücksichtigt werden
                        lQDefA.Condition = lQDefA.Condition.And(new UMQDInListCondition("ID", lNormIDs.ToArray(typeof(Guid)) as Guid[]));

                }
                // A query runs only when its type was requested and lAttrGroupsOrUsers survived.
                // With no FetchAll and an empty SuchIDs list, nothing is queried at all.
                if (lAttrGroups & lAttrGroupsOrUsers)
                {
                    // The private query loads parents, sub groups and members and stores the
                    // groups in the cache before they are added here.
                    Group[] lGroups = GetGroup(lQDefA, yTProvider, lEx);

                    lEx.ThrowIfHasCatchedExceptions();
                    lTempCache.AddRange(lGroups);
                }

                if (lAttrUsers & lAttrGroupsOrUsers)
                {
                    // With both Groups and Users set, this uses the same condition as the group
                    // query, so one ID list is searched in both tables.
                    User[] lUsers = this.GetUser(lQDefA, yTProvider, lEx);

                    lEx.ThrowIfHasCatchedExceptions();
                    lTempCache.AddRange(lUsers);
                }

                // Wenn mehr als 1 Identity enthalten sind und keine Admin-Rechte bestehen, so abbrechen
                if (lTempCache.Count > 1 && !lAdmin)
                    throw new SecurityViolationException(ErrorCodeGeneralViolation, "Auflistung von mehreren Identitäten verweigert.");

                // Jeder der mit aufgelistet werden soll!!!
                if ((yParameters.LoadMode & IdentityLoadMode.IncludeEveryOne) == IdentityLoadMode.IncludeEveryOne)
                {
                    // Everyone is added only once: if a queried or cached copy is already in the
                    // list, nothing else happens.
                    bool lEverOnFound = false;
                    Guid lEverOnGuid = SecurityPrinciples.Everyone.ID;
                    foreach (SecurityIdentity lSIGroup in lTempCache)
                    {
                        if (lSIGroup.ID == lEverOnGuid)
                            lEverOnFound = true;
                    }

                    // not found?
                    if (!lEverOnFound)
                    {
                        // Dann aus Cache holen
                        Group lGrEverOne = this.GetIdentityFromCache(SecurityPrinciples.Everyone.ID) as Group;
                        // immer noch null?
                        if (lGrEverOne == null)
                        {
                            // Gruppe mit allen Usern erstellen
                            lGrEverOne = Group.FromGroupData(new GroupData(SecurityPrinciples.Everyone.ID, "Jeder"));
                            // When Everyone is not cached it is built in memory rather than read
                            // as a stored group. It takes its ID from SecurityPrinciples and the
                            // name "Jeder", is filled with every user, and is cached until
                            // SetDirty drops it.
                            UserData[] lUData = _userManagerSQL.GetAllUsers(yTProvider, lEx);

                            lEx.ThrowIfHasCatchedExceptions();
                            lGrEverOne.UsersInGroup.AddRange(lUData);

                            this.SetIdentitiesToCache(lGrEverOne);
                        }

                        lTempCache.Add(lGrEverOne);
                    }

                    // sonst nix weiter machen da jeder eh in die Liste muss
                }

                // Gruppe Jeder rausschmeißen
                if ((yParameters.LoadMode & IdentityLoadMode.ExcludeEveryOne) == IdentityLoadMode.ExcludeEveryOne)
                {
                    // If both IncludeEveryOne and ExcludeEveryOne are set, the group is first
                    // added above and then removed here.
                    SecurityIdentity lGr2Remove = null;
                    // nach Gruppe Jeder suchen
                    Guid lEverOnGuid = SecurityPrinciples.Everyone.ID;
                    foreach (SecurityIdentity lGData in lTempCache)
                    {
                        if (lGData.ID == lEverOnGuid)
                            lGr2Remove = lGData;
                    }

                    // Gefunden?
                    if (lGr2Remove != null)
                        lTempCache.Remove(lGr2Remove);
                }
                // Sortieren dann packen und Zurückgeben
                lTempCache.Sort();
                // The Sort call before this line relies on the elements' IComparable
                // implementation. The sorted list is then copied into a typed array for the
                // result.
                lRet = new IdentityLoadResult(lTempCache.ToArray(typeof(SecurityIdentity)) as SecurityIdentity[]);
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            // Prüfen auf Fehler
            if (lEx.HasCatchedExceptions)
                lRet = null;

            // Because any recorded error replaces the result with null, a partial listing is never
            // returned.
            return lRet;
        }

        /// <summary>
        /// Erzeugt bzw. Ersetzt User oder Gruppen per SetObject in der Datenbank.
        /// </summary>
        /// <returns></returns>
        public bool SaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            // The old version is loaded only when the change log will write entries. It is then
            // handed to LogChangeIdentitySuccess next to the new identity.
            var lWorker = new SqlWorkerSaveIdentity(ySessionID, yIdentity, UserAndGroupJLog.Line.ShouldWriteEntries, TransactionManager, this);

            if (lWorker.DoWork(yListener))
            {
                UserAndGroupJLog.Line.LogChangeIdentitySuccess(yIdentity, lWorker.OldIdentity);

                // Dropping the ID (and Everyone, inside SetDirty) makes later reads rebuild the
                // identity with its new memberships.
                if (yIdentity != null)
                    this.SetDirty(yIdentity.ID);
                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogChangeIdentityFail(yIdentity, yListener);

                return false;
            }
        }

        /// <summary>
        /// Erzeugt bzw. Ersetzt User oder Gruppen per SetObject in der Datenbank.
        /// </summary>
        /// <returns></returns>
        public bool SaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // Same save without loading the old version. Unlike the overload above, it neither
            // logs nor calls SetDirty, and it runs in the caller's transaction.
            return this.InternSaveIdentity(ySessionID, yIdentity, out var lIdent, false, yTProvider, yListener);
        }

        /// <summary>
        /// Erzeugt bzw. Ersetzt User oder Gruppen per SetObject in der Datenbank.
        /// </summary>
        bool InternSaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, out SecurityIdentity yOldIdentity, bool yLoadOldIdentity, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool lRetVal = false;

            ExceptionListener lEx = yListener.NewSubListener("SaveIdentity");
            // Set to null first so the out value is defined on every path, including early
            // exceptions and identities that are not loaded.
            yOldIdentity = null;

            try
            {
                // The previous version is read before any write, so the log can compare old and
                // new. FirstOrDefault leaves null for a new identity.
                if (yLoadOldIdentity)
                {
                    // ggf Vorgängerversion laden
                    if (yIdentity is UserData)
                    {
                        var lQDef = new UniversalManagerQueryDef();
                        lQDef.Condition = new UMQDEqualCondition("ID", yIdentity.ID);

                        var lData = _userManagerSQL.GetUserData(lQDef, yTProvider, lEx);
                        lEx.ThrowIfHasCatchedExceptions();
                        yOldIdentity = lData.FirstOrDefault();
                    }
                    else if (yIdentity is GroupData)
                    {
                        var lQDef = new UniversalManagerQueryDef();
                        lQDef.Condition = new UMQDEqualCondition("ID", yIdentity.ID);

                        var lData = _userManagerSQL.GetGroupData(lQDef, yTProvider, lEx);
                        lEx.ThrowIfHasCatchedExceptions();
                        yOldIdentity = lData.FirstOrDefault();
                    }
                }

                // Three rights steer the save. Right_EditElement allows removing memberships,
                // Right_CreateNew allows creating identities and adding memberships, and
                // Right_Create allows replacing an existing identity.
                var lRights = this.SecurityManager.GetOutstandingClassRights(SecurityObjectClasses.UserAndGroups.ID, ySessionID, lEx).GrantedAccessRights;
                lEx.ThrowIfHasCatchedExceptions();
                // Recht um Identities zu bearbeiten
                bool lModifyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_EditElement);
                // Recht um beliebige Identities zu bearbeiten
                bool lModifyAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_CreateNew);
                // Recht um beliebige Identities zu speichern oder zu ersetzen.
                bool lReplaceAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Create);


                if (yIdentity is UserData)
                {
                    // lRetVal starts true and every later write is chained with &&. After the
                    // first failed write the remaining writes are skipped, and the method returns
                    // false.
                    lRetVal = true;

                    // Existence by ID decides which rules apply below: those for replacing a
                    // stored user or those for creating one.
                    UserData lData = _userManagerSQL.GetFirstUserData(this.CreateQueryDefFromIdentityID(yIdentity.ID), yTProvider, yListener);

                    //
                    // Berechtigung prüfen
                    //
                    lEx.ThrowIfHasCatchedExceptions();
                    // Replacing needs Right_Create. A rename passes only when no other user
                    // already holds the new name, compared case-insensitively; keeping one's own
                    // name passes because the match has the same ID.
                    if (lData != null)
                    {
                        if (!lReplaceAnyIdentityAllowed)
                        {
                            throw new SecurityViolationException(ErrorCodeDataAccess);
                        }

                        // Wenn jetziger Name nicht mit alten Übereinstimmt, so prüfe ob neuer Name nicht schon vergeben
                        var lSIWithOtherName = _userManagerSQL.GetFirstUserData(CreateQueryDefFromIdentityNameCaseInsensitive(yIdentity.Name), yTProvider, lEx);
                        if (lSIWithOtherName != null && lSIWithOtherName.ID != yIdentity.ID)
                            throw new SecurityViolationException(ErrorCodeNameAlreadyExists);
                    }
                    else
                    {
                        // A new user needs a name no user holds yet, plus Right_CreateNew. The
                        // name test comes first, so a duplicate is reported even to callers who
                        // lack the right.
                        if (_userManagerSQL.GetFirstUserData(CreateQueryDefFromIdentityNameCaseInsensitive(yIdentity.Name), yTProvider, lEx) != null)
                            throw new SecurityViolationException(ErrorCodeNameAlreadyExists);

                        // Kein Benutzer, dann neuer User -> braucht createRights
                        // Wenn jetzt Benutzer neu anzulegen prüfe erweitertes Recht
                        if (!lModifyAnyIdentityAllowed)
                        {
                            throw new SecurityViolationException(ErrorCodeCreateNew);
                        }
                    }


                    //
                    // Alle BenutzerDataRelatedStuff ist erledigt
                    //
                    // Wenn Systemadmin dann diesen nicht bearbeiten! Wird für Lizenzierung
                    // dringend benötigt
                    if (yIdentity.ID != User.AdminUserID)
                        lRetVal = lRetVal && _userManagerSQL.SetUserData(ySessionID, yIdentity as UserData, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                    //
                    // Gruppen durchdenken
                    User lUser = yIdentity as User;
                    // The administrator's own data row is never written, but its memberships are
                    // still reconciled here. Stored groups missing from MemberOf are removed and
                    // listed groups not yet stored are added, with Everyone skipped both ways
                    // since GetUser adds it to every user in memory. Example: stored {G1, G2},
                    // MemberOf {G2, G3, Everyone} removes G1 and adds G3.
                    if (lUser != null)
                    {
                        // Die alte Zuordnung bekommen
                        GroupData[] lOldData = _userManagerSQL.GetUserGroups(lUser.ID, yTProvider, lEx);

                        lEx.ThrowIfHasCatchedExceptions();
                        // Alle Alte Zuordnungen durchgehen
                        foreach (GroupData lGData in lOldData)
                        {
                            // Wenn alte zuordnung nicht in der Collection enthalten ist, so
                            // löschen wir den alten Zusatz
                            // Außer es ist die Gruppe Jeder
                            if (!lUser.MemberOf.Contains(lGData) && lGData.ID != SecurityPrinciples.Everyone.ID)
                            {
                                // Any removal needs Right_EditElement. The check happens per
                                // group, so earlier removals in this loop are already issued when
                                // a later one is refused.
                                if (!lModifyIdentityAllowed)
                                {
                                    throw new SecurityViolationException(ErrorCodeChangeMembers);
                                }
                                lRetVal = lRetVal && _userManagerSQL.RemoveUserFromGroup(lUser.ID, lGData.ID, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                            }
                        }
                        // Neue Zuordnung durchgehen
                        foreach (GroupData lGData in lUser.MemberOf)
                        {
                            // Wenn vorhanden wird ignoriert, fehlt der Tupel so wird die Zuordnung richtig
                            // gesetzt, außer es ist die Gruppe Jeder
                            if (Array.IndexOf(lOldData, lGData) < 0 && lGData.ID != SecurityPrinciples.Everyone.ID)
                            {
                                // Adding a user to a group needs Right_CreateNew, even when the
                                // user itself already exists.
                                if (!lModifyAnyIdentityAllowed)
                                {
                                    throw new SecurityViolationException(ErrorCodeCreateNew);
                                }
                                lRetVal = lRetVal && _userManagerSQL.AddUserToGroup(ySessionID, lUser.ID, lGData.ID, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                            }
                        }
                    }
                }
                else if (yIdentity is GroupData)
                {

                    lRetVal = true;

                    // This GetGroupData overload takes the ID directly, and its result decides
                    // between the replace rules and the create rules for groups.
                    GroupData lData = _userManagerSQL.GetGroupData(yIdentity.ID, yTProvider, yListener);

                    //
                    // Berechtigung prüfen
                    //
                    lEx.ThrowIfHasCatchedExceptions();
                    // The rules mirror the user branch. Names are checked only against other
                    // groups, so a group may share a name with a user.
                    if (lData != null)
                    {
                        if (!lReplaceAnyIdentityAllowed)
                        {
                            throw new SecurityViolationException(ErrorCodeDataAccess);
                        }

                        // Wenn jetziger Name nicht mit alten Übereinstimmt, so prüfe ob neuer Name nicht schon vergeben
                        var lSIWithOtherName = _userManagerSQL.GetFirstGroupData(CreateQueryDefFromIdentityNameCaseInsensitive(yIdentity.Name), yTProvider, lEx);
                        if (lSIWithOtherName != null && lSIWithOtherName.ID != yIdentity.ID)
                            throw new SecurityViolationException(ErrorCodeNameAlreadyExists);
                    }
                    else
                    {
                        if (_userManagerSQL.GetFirstGroupData(CreateQueryDefFromIdentityNameCaseInsensitive(yIdentity.Name), yTProvider, lEx) != null)
                            throw new SecurityViolationException(ErrorCodeNameAlreadyExists);
                        // Keine Gruppe, dann neue Gruppe -> braucht createRights
                        if (!lModifyAnyIdentityAllowed)
                        {
                            throw new SecurityViolationException(ErrorCodeCreateNew);
                        }
                    }


                    //
                    // Alle GruppenDataRelatedStuff ist erledigt
                    //
                    // Principalgruppen werden nicht überschrieben
                    if (lData == null || !lData.IsPrinciple)
                    {
                        // Wenn jetzt die zu setzende Gruppe keine Principalgruppe ist so kann sie gesetzt werden
                        if (!((GroupData)yIdentity).IsPrinciple)
                            lRetVal = lRetVal && _userManagerSQL.SetGroupData(ySessionID, yIdentity as GroupData, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                    }

                    //
                    // Mitglieder durchdenken
                    Group lGroup = yIdentity as Group;
                    // Group data was written above only when neither the stored nor the incoming
                    // group is a principle. The member list is reconciled regardless: stored users
                    // missing from UsersInGroup are removed (Right_EditElement) and new ones are
                    // added (Right_CreateNew, refused with the ChangeMembers code).
                    if (lGroup != null)
                    {
                        // Die alte Zuordnung bekommen
                        UserData[] lOldData = _userManagerSQL.GetGroupUsers(lGroup.ID, yTProvider, lEx);

                        lEx.ThrowIfHasCatchedExceptions();
                        // Alle Alte Zuordnungen durchgehen
                        foreach (UserData lUData in lOldData)
                        {
                            // Wenn alte zuordnung nicht in der Collection enthalten ist, so
                            // löschen wir den alten Zusatz
                            if (!lGroup.UsersInGroup.Contains(lUData))
                            {
                                if (!lModifyIdentityAllowed)
                                {
                                    throw new SecurityViolationException(ErrorCodeChangeMembers);
                                }
                                lRetVal = lRetVal && _userManagerSQL.RemoveUserFromGroup(lUData.ID, lGroup.ID, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                            }
                        }
                        // Neue Zuordnung durchgehen
                        foreach (UserData lUData in lGroup.UsersInGroup)
                        {
                            // Wenn vorhanden wird ignoriert, fehlt der Tupel so wird die Zuordnung richtig
                            // gesetzt
                            if (Array.IndexOf(lOldData, lUData) < 0)
                            {
                                if (!lModifyAnyIdentityAllowed)
                                {
                                    throw new SecurityViolationException(ErrorCodeChangeMembers);
                                }
                                lRetVal = lRetVal && _userManagerSQL.AddUserToGroup(ySessionID, lUData.ID, lGroup.ID, yTProvider, lEx) && !lEx.HasCatchedExceptions;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception ends here as false, including the SecurityViolationExceptions
                // thrown for missing rights and duplicate names. Writes already issued remain for
                // the enclosing transaction to settle.
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
                lRetVal = false;
            }

            // An identity that is neither UserData nor GroupData falls through both branches and
            // comes back false without any write.
            return lRetVal;
        }

        /// <summary>
        /// Erstellt zu einer ID ein SecurityObjekt, welches dieser ID entspricht.
        /// Nützlich für z.B. die MainView um vorhandene Permissions von ID zu Namen
        /// aufzulösen.
        /// </summary>
        /// <param name="yID"></param>
        /// <returns></returns>
        public SecurityItem ResolveIdentity(Guid yID)
        {
            SecurityItem lRet = null;

            ExceptionListener lEx = new ExceptionListener("ResolveIdentity");
            try
            {
                // Cache first, then groups, then users. A failed group lookup returns null, so the
                // user lookup is still tried.
                SecurityIdentity lSIdent = this.GetIdentityFromCache(yID);
                if (lSIdent == null)
                {
                    lSIdent = this.GetGroup(yID, lEx);
                    if (lSIdent == null)
                        lSIdent = this.GetUser(yID, lEx);
                }
                // The label depends on whether the identity is GroupData: "Gruppe" for groups,
                // otherwise "Benutzer". The ID passed in becomes the security object's ID.
                if (lSIdent != null)
                    lRet = new SecurityObject(yID, SecurityObjectClasses.UserAndGroups, lSIdent.Name, lSIdent is GroupData ? "Gruppe" : "Benutzer");
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            // Errors are only debug-logged; the caller just sees null.
            lEx.DebugLogIfCatchedExceptions();

            return lRet;
        }

        private User[] GetUser(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            ArrayList lUsers = new ArrayList();
            ExceptionListener lEx = yListener.NewSubListener(nameof(GetUser));
            try
            {
                // Rows become User objects here. Any error stops the build through the thrown
                // exception and empties the result below.
                UserData[] lUData = _userManagerSQL.GetUserData(yQueryDef, yProvider, lEx);
                lEx.ThrowIfHasCatchedExceptions();
                // Automap
                Hashtable lUserByUserID = new Hashtable();
                // Iteration durch alle UserDaten
                foreach (UserData lUD in lUData)
                {
                    // Erstelle User aus UserData
                    User lUser = User.FromUserData(lUD);
                    // Ordne diese zu
                    lUserByUserID[lUser.ID] = lUser;
                    // The hashtable finds a user by ID when memberships are attached; lUsers keeps
                    // the order GetUserData returned for the result.
                    lUsers.Add(lUser);
                }

                // Nur wenn mindestens ein User gefunden wurde, Gruppen zuordnen
                if (lUsers.Count > 0)
                {
                    // Gruppenzuordnungen        
                    GroupInUser[] lGIUs = _userManagerSQL.GetUserGroups(yQueryDef, yProvider, lEx);
                    // Group links are fetched with the same query definition, so they are filtered
                    // like the user rows, and links for users not in the map are ignored.
                    // Afterwards every user gets its own clone of an Everyone entry, so no two
                    // users share that GroupData object.
                    lEx.ThrowIfHasCatchedExceptions();
                    // Iteration durch
                    foreach (GroupInUser lGIU in lGIUs)
                    {
                        // Benutzer besorgen
                        User lUs = lUserByUserID[lGIU.UserID] as User;
                        if (lUs != null)
                        {
                            // Gruppe zuordnen
                            lUs.MemberOf.Add(lGIU.GroupData);
                        }
                    }
                    // Jeder-Gruppe übergeben
                    GroupData lGrEver = new GroupData(SecurityPrinciples.Everyone.ID, "Jeder");
                    // Iteration durch alle User
                    foreach (User lUser in lUserByUserID.Values)
                    {
                        // Gruppe der Liste hinzufügen => geht auch nicht doppelt rein (Gruppenvergleich per ID)
                        lUser.MemberOf.Add(lGrEver.Clone() as GroupData);
                    }
                }
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            // Fehler?
            if (lEx.HasCatchedExceptions)
                // Dann ArrayList leeren, ergibt leeres Ergebnis
                lUsers.Clear();

            // Cache füllen
            User[] lRet = lUsers.ToArray(typeof(User)) as User[];
            // After an error the list is empty, so nothing is cached and callers get an empty
            // array instead of users with incomplete memberships. Stored entries overwrite older
            // ones with the same ID.
            SecurityIdentity[] lSIs = lRet;
            this.SetIdentitiesToCache(lSIs);

            return lRet;
        }
        private Group[] GetGroup(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            ArrayList lGroups = new ArrayList();
            ExceptionListener lEx = yListener.NewSubListener("GetGroup");
            try
            {
                // Groups are built first, and a hashtable maps IDs to them so that three further
                // queries with the same query definition can attach related rows.
                GroupData[] lGData = _userManagerSQL.GetGroupData(yQueryDef, yProvider, lEx);
                lEx.ThrowIfHasCatchedExceptions();
                Hashtable lGroupByGroupID = new Hashtable();
                // Iteration durch alle GruppenDaten
                foreach (GroupData lGD in lGData)
                {
                    // Erstelle Gruppe aus GroupData
                    Group lGroup = Group.FromGroupData(lGD);
                    // Ordne diese zu
                    lGroupByGroupID[lGroup.ID] = lGroup;
                    lGroups.Add(lGroup);
                }
                // Nur wenn mindestens eine Gruppe gefunden wurde, Zuordnungen laden
                if (lGroups.Count > 0)
                {
                    // Wer gehört der Gruppe an?        
                    ParentGroupOfGroup[] lPGOGroups = _userManagerSQL.GetParentGroupData(yQueryDef, yProvider, lEx);
                    // Each group has a single Parent field; when several parent rows name the same
                    // group, the last one wins.
                    lEx.ThrowIfHasCatchedExceptions();
                    // Iteration durch
                    foreach (ParentGroupOfGroup lPGOGroup in lPGOGroups)
                    {
                        // Ordnet Identity aus HashTable der ID zu
                        Group lGr = lGroupByGroupID[lPGOGroup.GroupID] as Group;
                        // Gruppenzuteilung ok?
                        if (lGr != null)
                        {
                            lGr.Parent = lPGOGroup.GroupData;
                        }
                    }

                    // SubGruppen                               
                    GroupInGroup[] lGIGs = _userManagerSQL.GetSubGroupData(yQueryDef, yProvider, lEx);
                    // Sub groups are appended in row order. A row for a group outside this result
                    // finds no entry in the map and is skipped.
                    lEx.ThrowIfHasCatchedExceptions();
                    // Iteration durch
                    foreach (GroupInGroup lGIG in lGIGs)
                    {
                        // Ordnet SecurityIdentity aus HashTable der ID zu
                        Group lGr = lGroupByGroupID[lGIG.GroupID] as Group;
                        if (lGr != null)
                        {
                            lGr.SubGroupData.Add(lGIG.GroupData);
                        }
                    }

                    // UserInGroup 
                    UserInGroup[] lUIGs = _userManagerSQL.GetGroupUsers(yQueryDef, yProvider, lEx);
                    // Stored members are attached in the same way, before Everyone gets its extra
                    // members.
                    lEx.ThrowIfHasCatchedExceptions();
                    foreach (UserInGroup lUIG in lUIGs)
                    {
                        Group lGr = lGroupByGroupID[lUIG.GroupID] as Group;
                        if (lGr != null)
                        {
                            lGr.UsersInGroup.Add(lUIG.UserData);
                        }
                    }
                    // In die Jedergruppe werden alle User hinein gebastelt
                    Group lGrEver = lGroupByGroupID[SecurityPrinciples.Everyone.ID] as Group;
                    // When Everyone is among the results, every user is appended on top of any
                    // stored members, so the group reflects all users.
                    if (lGrEver != null)
                    {
                        // Alle User hinzufügen
                        UserData[] lUDatas = _userManagerSQL.GetAllUsers(yProvider, yListener);
                        lGrEver.UsersInGroup.AddRange(lUDatas);
                    }
                }
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }

            if (lEx.HasCatchedExceptions)
                lGroups.Clear();


            // As with users, an error discards the whole list so that only complete groups reach
            // the cache, and empty results cache nothing.
            Group[] lRet = lGroups.ToArray(typeof(Group)) as Group[];
            SecurityIdentity[] lSIs = lRet;
            this.SetIdentitiesToCache(lSIs);

            return lRet;
        }

        private UniversalManagerQueryDef CreateQueryDefFromIdentityID(Guid yIdentityID)
        {
            // A single equality condition on the ID column, used for both user and group queries.
            return new UniversalManagerQueryDef(
                new UMQDEqualCondition("ID", yIdentityID));
        }

        /// <summary>
        /// Example: " admin " becomes the parameter value "ADMIN" and matches a stored name
        /// "Admin". A null name throws NullReferenceException at Trim.
        /// </summary>
        private UniversalManagerQueryDef CreateQueryDefFromIdentityNameCaseInsensitive(string yName)
        {
            // the binary collation of the tables is not case insensetive
            // therefor we use upper functions for the query :( -> this is not
            // too performant (SELECT * FROM GROUP_LIST WHERE UPPER(NAME) = UPPER(@SuchName))
            return new UniversalManagerQueryDef(
                new UMQDEqualCondition(new UMQDUpperExpression(new UMQDColumnExpression("Name")),
                                       new UMQDParameterExpression("@SuchName", yName.Trim().ToUpper()))
                );
        }

        // Ab Hier Identity Verwaltung beachten Zusammenhänge!!!
        // aus Performancegründen nicht in whrMgr packen

        private bool InCache(Guid yIdentityID)
        {
            lock (this._lockObjectForCache)
            {
                // Reports presence only and holds the lock for that single test.
                return this._htIdentitiesByIdentityID.ContainsKey(yIdentityID);
            }
        }

        /// <summary>
        /// Besides the given IDs it always drops Everyone. The cached Everyone group is built
        /// holding all users, so a change to any user can make it stale. Called with no IDs, it
        /// drops only Everyone.
        /// </summary>
        private void SetDirty(params Guid[] yIdentityIDs)
        {
            lock (this._lockObjectForCache)
            {
                foreach (Guid lIDIDToRemove in yIdentityIDs)
                {
                    if (this._htIdentitiesByIdentityID.ContainsKey(lIDIDToRemove))
                        this._htIdentitiesByIdentityID.Remove(lIDIDToRemove);
                }
                Guid lEveryOneID = SecurityPrinciples.Everyone.ID;
                // Special Treatment für EveryOne
                if (this._htIdentitiesByIdentityID.ContainsKey(lEveryOneID))
                {
                    _htIdentitiesByIdentityID.Remove(lEveryOneID);
                }
            }
        }

        private SecurityIdentity GetIdentityFromCache(string yIdentityName)
        {
            lock (this._lockObjectForCache)
            {
                //  Aus Performancegründen
                foreach (SecurityIdentity lSIdent in this._htIdentitiesByIdentityID.Values)
                {
                    // String.Compare with ignoreCase true uses the current culture. Hashtable
                    // enumeration order is unspecified, so when a user and a group share a name,
                    // either may be found first.
                    if (String.Compare(lSIdent.Name, yIdentityName, true) == 0)
                    {
                        return lSIdent;
                    }
                }
            }

            return null;
        }

        private SecurityIdentity GetIdentityFromCache(Guid yIdentityID)
        {
            lock (this._lockObjectForCache)
            {
                // Hashtable's indexer returns null for a missing key, so a miss yields null
                // without an exception.
                return this._htIdentitiesByIdentityID[yIdentityID] as SecurityIdentity;
            }
        }

        private void SetIdentitiesToCache(params SecurityIdentity[] yIdentities)
        {
            lock (this._lockObjectForCache)
            {
                foreach (SecurityIdentity lISecurityIdentity in yIdentities)
                {
                    // Entries are replaced by ID, so the newest load wins. A null element would
                    // throw NullReferenceException on ID.
                    this._htIdentitiesByIdentityID[lISecurityIdentity.ID] = lISecurityIdentity;
                }
            }
        }

        public void EnsureLoadedSecurityMode(ExceptionListener yListener = null)
        {
            ExceptionListener lEx = new ExceptionListener(nameof(EnsureLoadedSecurityMode));
            try
            {
                // The security mode is loaded by a worker nested in UserManagerSQL. Its boolean
                // result is ignored, and only errors are copied to the caller's listener.
                UserManagerSQL.SqlWorkerEnsureLoadedSecurityMode lWorker = new UserManagerSQL.SqlWorkerEnsureLoadedSecurityMode(TransactionManager, _userManagerSQL);

                lWorker.DoWork(lEx);
            }
            catch (Exception ex)
            {
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                lEx.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }

        public UserPhysicalData[] LoadUsersFromOtherAdmin(Guid ySessionID, Common.SQL.SqlServerConnectionData yConnectionData, ExceptionListener yListener)
        {
            try
            {
                // Lade bereichtigungen
                RightsType lRights = this.SecurityManager.GetOutstandingClassRights(SecurityObjectClasses.UserAndGroups.ID, ySessionID, yListener).GrantedAccessRights;
                yListener.ThrowIfHasCatchedExceptions();

                // Recht um Identities zu lesen
                bool lModifyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Read);
                // Recht auf alle Identities
                bool lModifyAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_AccessAllElements);
                // Recht um beliebige Identities zu speichern oder zu ersetzen.
                bool lReplaceAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Create);

                // Wenn alle Rechte vorhanden haben wir Dürfen rein
                if (lModifyIdentityAllowed && lModifyAnyIdentityAllowed && lReplaceAnyIdentityAllowed)
                    return _userManagerSQL.GetFremdeUser(TransactionManager, yConnectionData, yListener);

                // All three rights are needed: Right_Read, Right_AccessAllElements and
                // Right_Create. Without them this refusal is recorded on the caller's listener.
                throw new SecurityViolationException(ErrorCodeDataAccess, "Nicht ausrechende Rechte, um den Vorgang abschließen zu können.");
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            // Reached only after an exception, including the refusal above; an empty array rather
            // than null comes back.
            return new UserPhysicalData[0];
        }

        public ImportUserResult ImportUser(Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener)
        {
            ExceptionListener lEx = yListener.NewSubListener(nameof(ImportUser));

            // The HTML report is the real output. Rights problems, per-user results and errors are
            // written into it, and it is saved at the end whatever happens.
            HTMLDocument lHTMLReport = new HTMLDocument();
            lHTMLReport.Font.FontName = "Tahoma";
            lHTMLReport.Head.Title = "Import von Usern";

            lHTMLReport.Body.AddP($"Datum: {DateTime.Now:dd.MM.yyyy HH:mm:ss}");

            ImportUserResult lRetVal;

            try
            {
                lHTMLReport.Body.AddH1("Import von Usern");
                // In test mode the report is marked and every check still runs, but nothing is
                // saved.
                if (yTestOnly)
                    lHTMLReport.Body.AddP("!!!VERPROBUNG!!!!");


                // Lade bereichtigungen
                RightsType lRights = this.SecurityManager.GetOutstandingClassRights(SecurityObjectClasses.UserAndGroups.ID, ySessionID, lEx).GrantedAccessRights;
                lEx.ThrowIfHasCatchedExceptions();

                // Recht um Identities zu lesen
                bool lModifyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Read);
                // Recht auf alle Identities
                bool lModifyAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_AccessAllElements);
                // Recht um beliebige Identities zu speichern oder zu ersetzen.
                bool lReplaceAnyIdentityAllowed = RightsProbe.Contains(lRights, Common.PELMETRAAccessRights.Right_Create);

                // Wenn alle Rechte vorhanden haben wir Dürfen rein
                if (!(lModifyIdentityAllowed && lModifyAnyIdentityAllowed && lReplaceAnyIdentityAllowed))
                {
                    // Missing rights become a line in the report rather than an exception, and the
                    // result object is still returned.
                    lHTMLReport.AddP("!!! Nicht ausreichende Zugriffsberechtigungen, um den Vorgang abzuschließen !!!");
                }
                else
                {
                    if (yUsersToImport != null && yUsersToImport.Length > 0)
                    {
                        HTMLTable lTable = new HTMLTable();
                        lHTMLReport.Body.AddObject(lTable);
                        lTable.Width = "95%";

                        HTMLRow lTableHead = lTable.AddRow();
                        lTableHead.Font.Bold = true;
                        lTableHead.AddCell("#");
                        lTableHead.AddCell("Name");
                        lTableHead.AddCell("Status");

                        for (int lIndex = 0; lIndex < yUsersToImport.Length; lIndex++)
                        {
                            // Each row gets its own sub-listener, so an error for one user shows
                            // only in that row and the loop goes on with the next.
                            ExceptionListener lSubEx = lEx.NewSubListener(nameof(ImportUser) + lIndex.ToString());

                            HTMLRow lRow = lTable.AddRow();
                            lRow.AddCell(lIndex.ToString());

                            var lUser = yUsersToImport[lIndex];

                            if (!StringHelpers.IsNullOrEmpty(lUser.dfName))
                            {
                                bool lRestoreID = false;
                                // A non-empty dfID is reused as the new user's ID; otherwise a
                                // fresh Guid is used. Example: dfID Guid.Empty gives a random ID,
                                // and the report says "mit NEUER ID".
                                Guid lCompID = Guid.NewGuid();

                                if (lUser.dfID != Guid.Empty)
                                {
                                    lRestoreID = true;
                                    lCompID = lUser.dfID;
                                }

                                lRow.AddCell(lUser.dfName);

                                // An existing user with the same name, or with the chosen ID,
                                // blocks the import. The ID check runs only when the name check
                                // found nothing and recorded no error.
                                User lTestUser = this.GetUser(lUser.dfName, lSubEx);
                                string lTestInfoStr = "";

                                if (lTestUser != null)
                                {
                                    lTestInfoStr = "mit diesem Namen";
                                }
                                // Noch nicht gefunden über Name
                                if (lTestUser == null && !lSubEx.HasCatchedExceptions)
                                {
                                    lTestUser = this.GetUser(lCompID, lSubEx);

                                    if (lTestUser != null)
                                    {
                                        lTestInfoStr = "mit dieser ID";
                                    }
                                }

                                if (lTestUser == null && !lSubEx.HasCatchedExceptions)
                                {

                                    bool lUseDummyHash = false;
                                    // The supplied hash is used only when it is non-empty and
                                    // exactly as long as the SQL layer's DummyStringHash. Any
                                    // other value imports the user without a password.
                                    if (!StringHelpers.IsNullOrEmpty(lUser.dfPasswordHash) && lUser.dfPasswordHash.Length == _userManagerSQL.DummyStringHash.Length)
                                        lUseDummyHash = true;



                                    var lTestStr = lUseDummyHash ? "mit bereitgestelltem Passwort " : "ohne Passwort ";
                                    lTestStr += lRestoreID ? "und mit bereitgestellter ID " : "mit NEUER ID ";

                                    if (yTestOnly)
                                    {
                                        lRow.AddCell($"Der User könnte {lTestStr}importiert werden.");
                                    }
                                    else
                                    {
                                        string lFullName = lUser.dfFullName;
                                        if (StringHelpers.IsNullOrEmpty(lFullName))
                                        {
                                            // A missing full name falls back to the login name, so
                                            // the stored full name is never empty.
                                            lFullName = lUser.dfName;
                                        }

                                        UserData lUData = new UserData(lCompID, lUser.dfName);
                                        lUData.FullName = lFullName;
                                        lUData.ActiveDirectoryID = lUser.dfADID;
                                        lUData.DefaultMandantID = lUser.dfDefaultMandantID;
                                        lUData.Description = lUser.dfDescription;
                                        // The numeric property value is cast straight to
                                        // UserProperties, so its bits carry over unchanged.
                                        lUData.Properties = (UserProperties)lUser.dfProperties;

                                        // Goes through the public SaveIdentity, so each user is
                                        // saved in its own transaction. The create rules apply
                                        // (free name, Right_CreateNew), and the ID is dropped from
                                        // the cache.
                                        if (!this.SaveIdentity(ySessionID, lUData, lSubEx))
                                        {
                                            UserAndGroupJLog.Line.LogCreateUserFail(lUData, lSubEx);

                                            lRow.AddCell("!!! Fehler beim Speichern des Users !!!");
                                        }
                                        else
                                        {
                                            UserAndGroupJLog.Line.LogCreateUserSuccess(lUData);

                                            if (lUseDummyHash)
                                            {
                                                // The hash is written unchanged by a separate
                                                // worker, in a transaction of its own. If that
                                                // fails, the user stays imported without a password
                                                // and the row says so.
                                                var lWorkerPartialResetPassword = new UserManagerSQL.SqlWorkerSetUserPasswordDirectHash(ySessionID, lUData.ID, lUser.dfPasswordHash, _userManagerSQL.SuitablePWT, TransactionManager, _userManagerSQL);
                                                if (lWorkerPartialResetPassword.DoWork(lSubEx))
                                                {
                                                    UserAndGroupJLog.Line.LogChangeUserPasswordSuccess(lUData.ID);
                                                    lRow.AddCell($"Der Users konnte {lTestStr}importiert werden.");
                                                }
                                                else
                                                {
                                                    UserAndGroupJLog.Line.LogChangeUserPasswordFail(lUData.ID, lSubEx);
                                                    lRow.AddCell("!!!Der übergebene Passworthash des Users konnte nicht gesetzt werden, er wurde daher ohne Passwort importiert!!!");
                                                }
                                            }
                                            else
                                            {
                                                lRow.AddCell($"Der Users konnte {lTestStr}importiert werden.");
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    if (lTestUser != null)
                                    {
                                        lRow.AddCell($"!!!Es existiert bereits ein User {lTestInfoStr}!!!");
                                    }
                                    else if (lSubEx.HasCatchedExceptions)
                                    {
                                        // Only reached when no user was found but the lookups
                                        // recorded errors; the listener's text goes into the row.
                                        lRow.AddCell("!!!Fehler beim Laden eines eventuell vorhandenen Users:\r\n" + lSubEx.ToString());
                                    }
                                }

                            }
                            else
                            {
                                lRow.AddCell("!!!leer!!!");
                                // Rows without a name are reported and skipped; nothing is looked
                                // up or saved for them.
                                lRow.AddCell("!!!User ohne Namen können nicht importiert werden!!!");
                            }
                        }
                    }
                    else
                    {
                        lHTMLReport.Body.AddP("Es gab nichts zu importieren!!!");
                    }
                }
            }
            catch (Exception ex)
            {
                // An unexpected exception is written both into the report and onto the listener,
                // so the caller sees it either way.
                lHTMLReport.AddP($"Fehler beim Import von Usern:\r\n{new ExceptionInfo(ex)}");
                lEx.AddExceptionInfo(new ExceptionInfo(ex));
            }

            lRetVal = new ImportUserResult();

            lEx.DebugLogIfCatchedExceptions();

            if (lEx.HasCatchedExceptions)
            {
                lHTMLReport.AddP($"Während des Vorgangs aufgetretene Fehler:\r\n{lEx}");
            }

            // The report is always saved to the result's ResultDocumentFile, whatever happened
            // above.
            lHTMLReport.Save(lRetVal.ResultDocumentFile);

            return lRetVal;
        }

        private bool ResetWrongAttempts(Guid yUserID, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // An empty ID returns false without calling the database.
            if (yUserID == Guid.Empty)
                return false;

            return _userManagerSQL.ResetWrongAttempts(yUserID, yTProvider, yListener);
        }

        public bool ResetWrongAttempts(Guid yUserID, ExceptionListener yListener = null)
        {
            // Without a listener from the caller a local one is used, so errors are not visible to
            // the caller and the return value is the only signal.
            ExceptionListener lEx = yListener ?? new ExceptionListener(nameof(ResetWrongAttempts));
            SqlWorkerResetWrongAttempts lWorker = new SqlWorkerResetWrongAttempts(yUserID, TransactionManager, this);

            return lWorker.DoWork(lEx) && lWorker.WorkerReturnWert;
        }

        private int IncrementWrongAttempts(Guid yUserID, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            // An empty ID returns -1 without calling the database.
            if (yUserID == Guid.Empty)
                return -1;

            return _userManagerSQL.IncrementWrongAttempts(yUserID, yTProvider, yListener);
        }

        public int IncrementWrongAttempts(Guid yUserID, ExceptionListener yListener = null)
        {
            ExceptionListener lEx = yListener ?? new ExceptionListener(nameof(IncrementWrongAttempts));

            SqlWorkerIncrementWrongAttempts lWorker = new SqlWorkerIncrementWrongAttempts(yUserID, TransactionManager, this);

            // -1 signals a failed run as well as an empty ID; otherwise the SQL layer's counter
            // value is returned.
            return lWorker.DoWork(lEx) ? lWorker.WorkerReturnWert : -1;
        }

        private bool SetUserDeactivated(Guid yUserID, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            if (yUserID == Guid.Empty)
                return false;
            // The cache entry is dropped before the update, so the next read reloads the user even
            // if the update then fails.
            this.SetDirty(yUserID);

            return _userManagerSQL.SetUserDeactivated(yUserID, yTProvider, yListener);
        }

        public bool SetUserDeactivated(Guid yUserID, ExceptionListener yListener = null)
        {
            ExceptionListener lEx = yListener ?? new ExceptionListener(nameof(SetUserDeactivated));

            SqlWorkerSetUserDeactivated lWorker = new SqlWorkerSetUserDeactivated(yUserID, TransactionManager, this);

            if (lWorker.DoWork(lEx))
            {
                // Name resolution is again deferred to the log through a delegate. The deactivated
                // user is still stored, so the name can usually be found by ID.
                UserAndGroupJLog.Line.LogDeactivateUserSuccess(yUserID, () => UserNameGetter(yUserID));

                return lWorker.WorkerReturnWert;
            }
            else
            {
                UserAndGroupJLog.Line.LogDeactivateUserFail(yUserID, () => UserNameGetter(yUserID), lEx);

                return false;
            }
        }
    }
}
