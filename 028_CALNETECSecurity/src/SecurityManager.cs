/*
 * Runs a security manager in one of two roles, set by the constructor used. The master works
 * directly on the user and group store and on its own assignments. A child (built with a child
 * provider) forwards most identity, password and function-right calls to ParentManager, and only
 * handles assignments for classes it owns. Function rights come from merging all function
 * definitions with the Execute bits of assignments for an identity and its dependent groups.
 * Object access rights are computed over a tree of access nodes, with each role filling the nodes
 * of its own classes. Session IDs become contexts through the session manager, and abnormally
 * ended sessions are respawned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.FRD.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Environment.Data.Admin;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Security
{
    /// <summary>
    /// Diese Klasse implementiert das Sicherheitssystem des CALNETEC-Umfelderfassungssystems. 
    /// Hier kann geprüft werden, ob ein Benutzer irgendwo zugriffsrecht haben darf, welche 
    /// Rechte er hat, etc.
    /// </summary>
    public class SecurityManager : 
        MarshalByRefObject, ISecurityManager, ISecurityIdentityManager, ISecurityIdentityReader,
        ISecurityItemResolver, IFunctionRightManager, ISecurityAssignmentJLogGreaseUpHandler
    {
        #region Statischen Member
        /// <summary>
        /// Channel for this manager's DebugLog output; the wrapper overloads that have no caller
        /// listener dump their collected errors here.
        /// </summary>
        private LogChannel _logChannel = LogChannel.GetLogChannel("SecurityManager");
        /// <summary>
        /// When true, CompleteAccessNodes writes its duration, node count and assignment count from
        /// its finally block. The field is static, so it switches timing output for every instance
        /// in the process at once.
        /// </summary>
        public static bool PerformanceLog = false;

        /// <summary>
        /// Returns true at the first ID that is the Administrators principal or the supervisor ID;
        /// an empty collection gives false. Each element is unboxed as Guid by the foreach, so the
        /// collection must hold only Guids. Callers pass dependent-ID lists, so a user counts when
        /// Administrators appears anywhere in its group chain.
        /// </summary>
        public static bool EsIstEinAdministratorDabei(ICollection yIdentityIDs)
        {
            foreach (Guid identityID in yIdentityIDs)
            {
                if (identityID == SecurityPrinciples.Administrators.ID)
                {
                    return true;
                }
                if (EsIstSeineMajestaetDerSuperVisor(identityID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only for the single ID User.AdminUserID; group membership plays no part. Many
        /// methods test this first so that this ID bypasses every assignment lookup.
        /// </summary>
        public static bool EsIstSeineMajestaetDerSuperVisor(Guid yIdentityID)
        {
            if (yIdentityID == User.AdminUserID)
            {
                return true; //Der SUPERVISOR kann ALLES, immer.
            }
            return false;
        }
        #endregion Statischen Member

        /// <summary>
        /// Cache of function right definition names by ID, read by LookupFunctionRightName. Every
        /// read and every rebuild takes the lock on its SyncRoot.
        /// </summary>
        private HashtableEx<Guid, string> _htexCachedFRDs = new HashtableEx<Guid, string>();
        /// <summary>
        /// Time of the last cache fill. MinValue is older than any one-hour limit, so the first
        /// name lookup always fills the cache.
        /// </summary>
        private DateTime _cachedFRDsFrom = DateTime.MinValue;

        #region Ctors und Setup
        /// <summary>
        /// Shared setup for both public constructors. The assignment manager receives this instance
        /// in both of its parameters, and it exists before either provider field is set.
        /// </summary>
        private SecurityManager() 
        {
            _securityAssignmentManager = new SecurityAssignmentManager(this, this);
        }

        /// <summary>
        /// Builds a master: only the master provider is set, so IsMaster is true, ParentManager is
        /// null and UserAndGroupManagerInMaster reads from this provider.
        /// </summary>
        public SecurityManager(IMasterSecurityManagerDataRetrieverProvider 
            yMasterSecurityManagerDataRetrieverProvider) : this() 
        {
            this._masterDataRetrieverProvider = yMasterSecurityManagerDataRetrieverProvider;
        }

        /// <summary>
        /// Builds a child: a non-null child provider makes IsMaster false, and ParentManager,
        /// FunctionRightManager and SessionManager then come from it. UserAndGroupManagerInMaster
        /// stays null, so every master-only branch below sits behind an IsMaster test.
        /// </summary>
        public SecurityManager(IChildSecurityManagerDataRetrieverProvider 
            yChildSecurityManagerDataRetrieverProvider) : this() 
        {
            this._childDataRetrieverProvider = yChildSecurityManagerDataRetrieverProvider;
        }
        #endregion Ctors und Setup


        #region Datahandling
        #region Identities

        #region Gruppen / Benutzer 
        /// <summary>
        /// The first password is handed on together with the user, either to the master's user
        /// store or to the parent, so it is only processed where the store lives.
        /// </summary>
        public bool CreateUser(User yUser, string yFirstPassword, Guid ySessionID, ExceptionListener yListener)
        {
            if (IsMaster)
            {
                return UserAndGroupManagerInMaster.CreateUser(yUser, yFirstPassword, ySessionID, yListener);
            }
            return ParentManager.CreateUser(yUser, yFirstPassword, ySessionID, yListener);
        }

        /// <summary>
        /// Creates a user from a name alone, with a fresh GUID, and saves it in the master's store.
        /// Exceptions are recorded in the sub-listener and not rethrown.
        /// </summary>
        public User CreateUser(string yName, Guid ySessionID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.CreateUser(yName, ySessionID, yListener);
            }
            User user = null;
            ExceptionListener listener = yListener.NewSubListener("CreateUser");
            try
            {
                user = User.FromUserData(new UserData(Guid.NewGuid(), yName));
                // Either a false return or any error recorded in the sub-listener discards the
                // user. A non-null result therefore means the save returned true and reported
                // nothing.
                if (!UserAndGroupManagerInMaster.SaveIdentity(ySessionID, user, listener) || listener.HasCatchedExceptions)
                {
                    user = null;
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return user;
        }


        /// <summary>
        /// Same pattern as CreateUser(name): new GUID, save through the master's store, and null on
        /// a false save result or any listener error.
        /// </summary>
        public Group CreateGroup(string yName, Guid ySessionID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.CreateGroup(yName, ySessionID, yListener);
            }
            Group group = null;
            ExceptionListener listener = yListener.NewSubListener("CreateGroup");
            try
            {
                group = Group.FromGroupData(new GroupData(Guid.NewGuid(), yName));
                if (!UserAndGroupManagerInMaster.SaveIdentity(ySessionID, group, listener) || listener.HasCatchedExceptions)
                {
                    group = null;
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return group;
        }

        /// <summary>
        /// Saving always ends in the master's store; a child only relays the call.
        /// </summary>
        public bool SaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.SaveIdentity(ySessionID, yIdentity, yListener);
            }
            return UserAndGroupManagerInMaster.SaveIdentity(ySessionID, yIdentity, yListener);
        }

        /// <summary>
        /// Dispatches on the runtime type: UserData goes to RemoveUser and GroupData to
        /// RemoveGroup. Any other SecurityIdentity type removes nothing and returns false. Both
        /// targets are the public methods of this instance, so in the master they reach the user
        /// store directly.
        /// </summary>
        public bool RemoveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.RemoveIdentity(ySessionID, yIdentity, yListener);
            }
            bool isDeleted = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveIdentity");
            try
            {
                if (yIdentity is UserData)
                {
                    isDeleted = RemoveUser(ySessionID, yIdentity.ID, listener);
                }
                else if (yIdentity is GroupData)
                {
                    isDeleted = RemoveGroup(ySessionID, yIdentity.ID, listener);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return isDeleted;
        }

        /// <summary>
        /// ySessionID is used only when forwarding to the parent; the master's store removes by
        /// user ID and listener alone. An exception leaves the result false and its details in the
        /// sub-listener.
        /// </summary>
        public bool RemoveUser(Guid ySessionID, Guid yUserID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.RemoveUser(ySessionID, yUserID, yListener);
            }
            bool isDeleted = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveIdentity");
            try
            {
                isDeleted = UserAndGroupManagerInMaster.RemoveUser(yUserID, listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return isDeleted;
        }

        /// <summary>
        /// Group counterpart of RemoveUser, with the same forwarding and the same
        /// false-on-exception result.
        /// </summary>
        public bool RemoveGroup(Guid ySessionID, Guid yGroupID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.RemoveGroup(ySessionID, yGroupID, yListener);
            }
            bool isDeleted = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveIdentity");
            try
            {
                isDeleted = UserAndGroupManagerInMaster.RemoveGroup(yGroupID, listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return isDeleted;
        }

        #region Anmeldung am System
        /// <summary>
        /// This method is used to change the password of the user.
        /// </summary>
        public bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword)
        {
            // Convenience overload. Errors are gathered in a private listener and only written to
            // the log channel, so the caller sees nothing but the boolean.
            ExceptionListener listener = new ExceptionListener("ChangeUserPassword");
            bool success = ChangeUserPassword(ySessionID, yUserID, yOldPassword, yNewPassword, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler beim Ändern des User-Passworts:\r\n{0}", listener);
            }
            return success;
        }


        /// <summary>
        /// This method is used to change the password of the user.
        /// </summary>
        public bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword, ExceptionListener yListener)
        {
            if (IsMaster)
            {
                return UserAndGroupManagerInMaster.ChangeUserPassword(ySessionID, yUserID, yOldPassword, yNewPassword, yListener);
            }
            return ParentManager.ChangeUserPassword(ySessionID, yUserID, yOldPassword, yNewPassword, yListener);
        }

        /// <summary>
        /// Wrapper with the same shape as the ChangeUserPassword overload: errors from the listener
        /// overload are logged, not returned.
        /// </summary>
        public bool ResetUserPassword(Guid ySessionID, Guid yUserID)
        {
            ExceptionListener listener = new ExceptionListener("PasswordIsValid");
            bool success = ResetUserPassword(ySessionID, yUserID, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler beim Rücksetzen des User-Passworts:\r\n{0}", listener);
            }
            return success;
        }

        /// <summary>
        /// No old password is needed, unlike ChangeUserPassword. This method makes no session check
        /// of its own; the session ID is handed on to the store or the parent.
        /// </summary>
        public bool ResetUserPassword(Guid ySessionID, Guid yUserID, ExceptionListener yListener)
        {
            if (IsMaster)
            {
                return UserAndGroupManagerInMaster.ResetUserPassword(ySessionID, yUserID, yListener);
            }
            return ParentManager.ResetUserPassword(ySessionID, yUserID, yListener);
        }

        /// <summary>
        /// Wrapper that logs the listener's errors and returns only the verdict.
        /// </summary>
        public bool PasswordIsValid(Guid yUserID, string yPassword)
        {
            ExceptionListener listener = new ExceptionListener("PasswordIsValid");
            bool isValid = PasswordIsValid(yUserID, yPassword, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler beim Prüfen des User-Passworts:\r\n{0}", listener);
            }
            return isValid;
        }

        /// <summary>
        /// Plain-text password check. CheckUserIdentityAdvanced calls the store's PasswordIsValid
        /// or PasswordHashIsValid itself and does not go through this method.
        /// </summary>
        public bool PasswordIsValid(Guid yUserID, string yPassword, ExceptionListener yListener)
        {
            if (IsMaster)
            {
                return UserAndGroupManagerInMaster.PasswordIsValid(yUserID, yPassword, yListener);
            }
            return ParentManager.PasswordIsValid(yUserID, yPassword, yListener);
        }

        /// <summary>
        /// Checks if the user identified by name and password ok, on the specified transport layer.
        /// If the user is not found or it is locked or the password is wrong, the result will contain the reason.
        /// Also writes log information to the struct.
        /// </summary>
        /// <param name="yUsername">Benutzernamen.</param>
        /// <param name="yPassWordOrHash">Password (for normal client login) oder SHA1-Hash (webservice), see next parameter</param>
        /// <param name="yPWTransport">Can be PWHash oder PWTable, setting the way the password is handled.</param>
        /// <param name="yLayerType">Testet if the user is allowed to use the specified layer.</param>
        /// <param name="yMaximumWrongAttemptCount">Falls > 0: die aufgelaufenen Fehlversuche werden 
        /// berücksichtigt. Falls das Login erfolgreich ist, werden die Fehlversuche auf 0 gesetzt. 
        /// Falls das Login nicht erfolgreich ist, werden die Fehlversuche hochgezählt. Falls die Fehlversuche 
        /// mit dem Passwort größer als yMaximumWrongAttemptCount sind schlägt die Prüfung IMMER fehl.</param>
        public CheckUserIdentityResult CheckUserIdentityAdvanced(
            string yUsername,
            string yPassWordOrHash,
            SecurityPasswortTransport yPWTransport,
            SecurityLayerType yLayerType,
            int yMaximumWrongAttemptCount,
            ExceptionListener yListener)
        {
            // A child never validates on its own. The whole check, including counting and
            // resetting wrong attempts, runs in the master.
            if (!IsMaster)
            {
                return ParentManager.CheckUserIdentityAdvanced(yUsername, yPassWordOrHash, yPWTransport, yLayerType, yMaximumWrongAttemptCount, yListener);
            }
            // The result starts with CheckUserIdentityResult's default values. Every branch below
            // sets ResultType, except a valid password on a web service layer without the required
            // group. In that case ResultType keeps its default and ValidatedUserID stays unset.
            CheckUserIdentityResult result = new CheckUserIdentityResult();
            User user = UserAndGroupManagerInMaster.GetUser(yUsername, yListener);
            if (user != null)
            {
                // Nicht-Administratoren, die nur über die Windows-SID angemeldet werden dürfen,
                // werden hier abgewiesen.
                if (user.ID != User.AdminUserID && _anmeldungNurUeberSID && yLayerType == SecurityLayerType.RichClientApplication && (user.Properties & UserProperties.LoginWithSID) == UserProperties.LoginWithSID)
                {
                    result.ResultType = CheckUserIdentityResultType.InvalidLoginType;
                    DebugLog.WriteLine(_logChannel, "Der User {0}[{1}] darf sich nur mit Windows-SID \"{2}\" anmelden!!", user.Name, user.ID, user.SecurityID);
                }
                // Administratoren dürfen sich auch anmelden,
                // wenn der Benutzer deaktiviert ist!
                else if (user.ID != User.AdminUserID && user.Deactivated)
                {
                    result.ResultType = CheckUserIdentityResultType.UserDeactivated;
                    DebugLog.WriteLine(_logChannel, "Der User {0}[{1}] darf sich nicht mehr anmelden!!", user.Name, user.ID);
                }
                else
                {
                    bool pwValid = false;
                    // Both hashed transports compare the given string as a hash. Every other
                    // transport value treats it as a plain password.
                    if (yPWTransport == SecurityPasswortTransport.HashedSHA1 || yPWTransport == SecurityPasswortTransport.Hashed256_5)
                    {
                        pwValid = UserAndGroupManagerInMaster.PasswordHashIsValid(user.ID, yPassWordOrHash, yListener);
                    }
                    else
                    {
                        pwValid = UserAndGroupManagerInMaster.PasswordIsValid(user.ID, yPassWordOrHash, yListener);
                    }
                    if (pwValid)
                    {
                        // Transport-layer logins need the WebServiceTransport group in
                        // user.MemberOf, and application-layer logins need WebServiceUsers. Every
                        // other layer is validated on the password alone.
                        if (yLayerType == SecurityLayerType.WebServiceTransport)
                        {
                            // Only members of the transport group may log in on this layer
                            if (user.MemberOf.ContainsID(SecurityPrinciples.WebServiceTransport.ID))
                            {
                                result.ResultType = CheckUserIdentityResultType.Validated;
                                result.ValidatedUserID = user.ID;
                            }
                        }
                        else if (yLayerType == SecurityLayerType.WebServiceApplication)
                        {
                            // Only members of the web service users group may log in on this layer
                            if (user.MemberOf.ContainsID(SecurityPrinciples.WebServiceUsers.ID))
                            {
                                result.ResultType = CheckUserIdentityResultType.Validated;
                                result.ValidatedUserID = user.ID;
                            }
                        }
                        else
                        {
                            result.ResultType = CheckUserIdentityResultType.Validated;
                            result.ValidatedUserID = user.ID;
                        }
                        // The wrong-attempt counter is reset whenever the password matched, even
                        // when a layer group test above failed and the result is not Validated.
                        UserAndGroupManagerInMaster.ResetWrongAttempts(user.ID, null);
                    }
                    else
                    {
                        // IncrementWrongAttempts returns the new total. Example with
                        // yMaximumWrongAttemptCount 3: totals 1 and 2 give RemainingAttempts 2 and
                        // 1, and total 3 deactivates the user and reports UserDeactivated. A
                        // maximum of 0 or less never deactivates and leaves RemainingAttempts
                        // unset.
                        result.ResultType = CheckUserIdentityResultType.WrongUserOrPassword;
                        result.WrongAttemptsSoLong = 
                            UserAndGroupManagerInMaster.IncrementWrongAttempts(user.ID, null);
                        if (yMaximumWrongAttemptCount > 0 && result.WrongAttemptsSoLong >= yMaximumWrongAttemptCount)
                        {
                            UserAndGroupManagerInMaster.SetUserDeactivated(user.ID, null);
                            result.ResultType = CheckUserIdentityResultType.UserDeactivated;
                        }
                        else if (yMaximumWrongAttemptCount > 0)
                        {
                            result.RemainingAttempts =
                                yMaximumWrongAttemptCount - result.WrongAttemptsSoLong;
                        }
                    }
                }
            }
            else
            {
                // An unknown user name gives the same WrongUserOrPassword as a bad password, and
                // no counter changes because there is no user ID to count for.
                result.ResultType = CheckUserIdentityResultType.WrongUserOrPassword;
            }
            return  result; 
        }

        /// <summary>
        /// Asks the master which password transport clients should use; a child only relays the
        /// answer.
        /// </summary>
        public SecurityPasswortTransport GetSuitablePWT(ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.GetSuitablePWT(yListener);
            }
            return UserAndGroupManagerInMaster.GetSuitablePWT(yListener);
        }

        /// <summary>
        /// Overload without a layer; it checks as a rich client login.
        /// </summary>
        public CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(
            string ySID, 
            bool yOnlyIfActivatedForSIDLogin,
            ExceptionListener yListener)
        {
            return CheckUserIdentityByWindowsSIDAdvanced(ySID, yOnlyIfActivatedForSIDLogin, SecurityLayerType.RichClientApplication, yListener);
        }

        public CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(
            string ySID, 
            bool yOnlyIfActivatedForSIDLogin, 
            SecurityLayerType yLayerType,
            ExceptionListener yListener)
        {
            // A child forwards the whole SID check. Only the master reads users by SID.
            if (!IsMaster)
            {
                return ParentManager.CheckUserIdentityByWindowsSIDAdvanced(ySID, yOnlyIfActivatedForSIDLogin, yLayerType, yListener);
            }
            CheckUserIdentityResult result = new CheckUserIdentityResult();
            // Starts as WrongUserOrPassword. Any path that does not return from inside the
            // activation branch is classified again at the end of the method.
            result.ResultType = CheckUserIdentityResultType.WrongUserOrPassword;
            SecurityIdentity userData = UserAndGroupManagerInMaster.GetUserDataByWindowsSID(ySID, yListener);
            if (userData != null)
            {
                // With yOnlyIfActivatedForSIDLogin false, any user found by the SID is accepted;
                // with true, the LoginWithSID flag is required. The casts rely on
                // GetUserDataByWindowsSID being declared to return UserData.
                if (!yOnlyIfActivatedForSIDLogin || (((UserData)userData).Properties & UserProperties.LoginWithSID) == UserProperties.LoginWithSID)
                {
                    if (!((UserData)userData).Deactivated)
                    {
                        // groupIdentityID stays Guid.Empty for every layer except the two web
                        // service layers. Empty means no group test and immediate validation.
                        Guid groupIdentityID = Guid.Empty;
                        if (yLayerType == SecurityLayerType.WebServiceTransport)
                        {
                            groupIdentityID = SecurityPrinciples.WebServiceTransport.ID;
                        }
                        else if (yLayerType == SecurityLayerType.WebServiceApplication)
                        {
                            groupIdentityID = SecurityPrinciples.WebServiceUsers.ID;
                        }
                        // For a web service layer, the full User is loaded by ID to test its
                        // MemberOf list against the layer's group. Without membership, the result
                        // keeps WrongUserOrPassword and is returned from inside this branch.
                        if (groupIdentityID != Guid.Empty)
                        {
                            // User is allowed to login?
                            if (UserAndGroupManagerInMaster.GetUser(userData.ID, yListener).MemberOf.ContainsID(
                                groupIdentityID))
                            {
                                result.ResultType = CheckUserIdentityResultType.Validated;
                                result.ValidatedUserID = userData.ID;
                            }
                        }
                        else
                        {
                            result.ResultType = CheckUserIdentityResultType.Validated;
                            result.ValidatedUserID = userData.ID;
                        }
                        // The wrong-attempt counter is reset only after a successful validation. A
                        // failed group test returns without touching it.
                        if (result.ValidatedUserID != Guid.Empty)
                        {
                            UserAndGroupManagerInMaster.ResetWrongAttempts(userData.ID, null);
                        }
                        return result;
                    }
                }
            }
            // Reached only when no user was found, or when the SID flag was required but missing,
            // or when the user is deactivated. Deactivation is tested first, so a deactivated user
            // without the flag reports UserDeactivated. A found, active user without the flag gets
            // InvalidLoginType.
            if (userData != null && ((UserData)userData).Deactivated)
            {
                result.ResultType = CheckUserIdentityResultType.UserDeactivated;
            }
            else if (userData == null)
            {
                result.ResultType = CheckUserIdentityResultType.WrongUserOrPassword;
            }
            else
            {
                result.ResultType = CheckUserIdentityResultType.InvalidLoginType;
            }
            return result;
        }

        /// <summary>
        /// Returns the raw UserData stored for a Windows SID, read straight from the master's user
        /// store.
        /// </summary>
        public UserData GetUserDataByWindowsSID(string ySID, ExceptionListener yListener)
        {
            return UserAndGroupManagerInMaster.GetUserDataByWindowsSID(ySID, yListener);
        }

        /// <summary>
        /// Returns Guid.Empty when no user carries this SID; otherwise returns the user's
        /// DefaultMandantID as stored.
        /// </summary>
        public Guid GetUserIdentityDefaultMandantIDByWindowsSID(string ySID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.GetUserIdentityDefaultMandantIDByWindowsSID(ySID, yListener);
            }
            Guid mandantID = Guid.Empty;
            UserData userData = UserAndGroupManagerInMaster.GetUserDataByWindowsSID(ySID, yListener);
            if (userData != null)
            {
                mandantID = userData.DefaultMandantID;
            }
            return mandantID;
        }

        /// <summary>
        /// GetSessionContext throws for unknown, deactivated or abnormally ended sessions. This
        /// method turns that into Guid.Empty plus an entry in the caller's listener.
        /// </summary>
        public Guid GetSessionUserID(Guid ySessionID, ExceptionListener yListener)
        {
            try
            {
                return GetSessionContext(ySessionID).UserId;
            }
            catch (Exception e)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return Guid.Empty;
        }

        #endregion Anmeldung am System

        /// <summary>
        /// Lädt einen Benutzer der aufrufenden Session.
        /// </summary>
        /// <param name="ySessionID">Sessionkennung des Aufrufers.</param>
        /// <param name="yUserName">Benutzername des zu ladenden Benutzers.</param>
        /// <param name="yListener">Int. Fehlerobjekt, hat mit der Rückgabe der Liste die Kontrolle der Fehlerart</param>
        public User LoadUser(Guid ySessionID, string yUserName, ExceptionListener yListener)
        {
            // Loading one's own user needs no right. Loading another user needs Read on the
            // UserAndGroups outstanding class for the calling session; otherwise a
            // SecurityViolationException is raised and caught below.
            if (!IsMaster)
            {
                return ParentManager.LoadUser(ySessionID, yUserName, yListener);
            }
            User user = null;
            ExceptionListener listener = new ExceptionListener("LoadUser");
            try
            {
                // Both names are trimmed and compared case-sensitively. "Admin " and "Admin" count
                // as the same user, but "admin" and "Admin" do not. An invalid session throws here
                // and ends in a null result.
                if (GetSessionContext(ySessionID).UserName.Trim() != yUserName.Trim())
                {
                    // Testen, ob der Aufrufer auf die Benutzer überhaupt Zugriff hat
                    if (RightsProbe.Contains(GetOutstandingClassRights(SecurityObjectClasses.UserAndGroups.ID, ySessionID, listener).GrantedAccessRights, RightsType.Read))
                    {
                        // Falls nicht für andere Benutzer
                        user = UserAndGroupManagerInMaster.GetUser(yUserName, listener);
                    }
                    else
                    {
                        throw new SecurityViolationException(0xF0000101);
                    }
                }
                else
                {
                    user = UserAndGroupManagerInMaster.GetUser(yUserName, listener);
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            // Any recorded error, including the rights violation above, turns the result into
            // null. A user is returned only from an error-free run.
            if (listener.HasCatchedExceptions)
            {
                user = null;
            }
            return user;
        }

        /// <summary>
        /// Lädt einen Benutzer der aufrufenden Session.
        /// </summary>
        /// <param name="ySessionID">Sessionkennung des Aufrufers.</param>
        /// <param name="yID">ID des zu ladenden Benutzers.</param>
        /// <param name="yListener">Int. Fehlerobjekt, hat mit der Rückgabe der Liste die Kontrolle der Fehlerart</param>
        public User LoadUser(Guid ySessionID, Guid yID, ExceptionListener yListener)
        {
            // Runs the generic LoadIdentities with a one-ID filter in Users mode and returns the
            // first loaded user. Returns null when nothing matched or an error was recorded. A
            // child without a parent logs the problem and returns null instead of throwing.
            if (!IsMaster)
            {
                if (ParentManager == null)
                {
                    DebugLog.WriteLine(_logChannel, "Fehler!!! Ich bin NICHT MASTER UND HABE KEINEN PARENTMANAGER!!!!");
                    return null;
                }
                return ParentManager.LoadUser(ySessionID, yID, yListener);
            }
            IdentityLoadParameters parameters = new IdentityLoadParameters(ySessionID, IdentityLoadMode.Users);
            parameters.SuchIDs = new Guid[] { yID };
            ExceptionListener listener = yListener.NewSubListener("LoadUser");
            IdentityLoadResult loadResult = LoadIdentities(parameters, listener);
            if (loadResult != null && loadResult.LoadedUsers.Length != 0 && !listener.HasCatchedExceptions)
            {
                return loadResult.LoadedUsers[0];
            }
            return null;
        }

        /// <summary>
        /// Lädt eine Gruppe und deren Mitglieder.
        /// </summary>
        /// <param name="ySessionID">Sessionkennung des Aufrufers.</param>
        /// <param name="yID">ID der zu ladenden Gruppe.</param>
        /// <param name="yListener">Int. Fehlerobjekt, hat mit der Rückgabe der Liste die Kontrolle der Fehlerart</param>
        public Group LoadGroup(Guid ySessionID, Guid yID, ExceptionListener yListener)
        {
            // Same one-ID filter as LoadUser(ID), but in Groups mode, returning the first
            // LoadedGroups entry or null.
            if (!IsMaster)
            {
                return ParentManager.LoadGroup(ySessionID, yID, yListener);
            }
            IdentityLoadParameters parameters = new IdentityLoadParameters(ySessionID, IdentityLoadMode.Groups);
            parameters.SuchIDs = new Guid[] { yID };
            ExceptionListener listener = yListener.NewSubListener("LoadGroup");
            IdentityLoadResult loadResult = LoadIdentities(parameters, listener);
            if (loadResult != null && loadResult.LoadedGroups.Length != 0 && !listener.HasCatchedExceptions)
            {
                return loadResult.LoadedGroups[0];
            }
            return null;
        }

        /// <summary>
        /// Mixed mode: the ID may belong to a user or a group, and the first LoadedIdentities entry
        /// is returned.
        /// </summary>
        public SecurityIdentity LoadIdentity(Guid ySessionID, Guid yID, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.LoadIdentity(ySessionID, yID, yListener);
            }
            IdentityLoadParameters parameters = new IdentityLoadParameters(ySessionID, IdentityLoadMode.UsersAndGroups);
            parameters.SuchIDs = new Guid[] { yID };
            ExceptionListener listener = yListener.NewSubListener("LoadIdentity");
            IdentityLoadResult loadResult = LoadIdentities(parameters, listener);
            if (loadResult != null && loadResult.LoadedIdentities.Length != 0 && !listener.HasCatchedExceptions)
            {
                return loadResult.LoadedIdentities[0];
            }
            return null;
        }

        /// <summary>
        /// Lädt die angegebenen Identitäten.
        /// </summary>
        /// <param name="ySessionID">Sessionkennung des Aufrufers.</param>
        /// <param name="yIdentityIDs">IDs der zu ladenden Identitäten.</param>
        /// <param name="yListener">Int. Fehlerobjekt, hat mit der Rückgabe der Liste die Kontrolle der Fehlerart</param>
        public SecurityIdentity[] LoadIdentities(Guid ySessionID, ExceptionListener yListener, params Guid[] yIdentityIDs)
        {
            // Returns an empty array rather than null on errors, so callers can enumerate the
            // result without a check. Any error in the sub-listener discards even a partly filled
            // result.
            if (!IsMaster)
            {
                return ParentManager.LoadIdentities(ySessionID, yListener, yIdentityIDs);
            }
            IdentityLoadParameters parameters = new IdentityLoadParameters(ySessionID, IdentityLoadMode.UsersAndGroups);
            parameters.SuchIDs = yIdentityIDs;
            ExceptionListener listener = yListener.NewSubListener("LoadIdentities");
            IdentityLoadResult loadResult = LoadIdentities(parameters, listener);
            if (loadResult != null && !listener.HasCatchedExceptions)
            {
                return loadResult.LoadedIdentities;
            }
            return new SecurityIdentity[0];
        }

        /// <summary>
        /// All identity loading funnels into this overload. The session ID travels inside the
        /// parameters object to the master's store.
        /// </summary>
        public IdentityLoadResult LoadIdentities(IdentityLoadParameters yParameters, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.LoadIdentities(yParameters, yListener);
            }
            return UserAndGroupManagerInMaster.LoadIdentities(yParameters, yListener);
        }

        /// <summary>
        /// Resolves a Windows SID to an account name through WindowsSecurity, in both roles and
        /// without forwarding. A failure leaves an empty string and an entry in the listener.
        /// </summary>
        public string GetUserSpecBySID(string ySID, ExceptionListener yListener)
        {
            string uceID = "";
            try
            {
                uceID = WindowsSecurity.GetNameBySID(ySID);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return uceID;
        }

        /// <summary>
        /// Here ySID carries the account name handed to GetSIDByName. The result is the SID, or an
        /// empty string on failure.
        /// </summary>
        public string GetSIDByUserSpec(string ySID, ExceptionListener yListener)
        {
            string uceID = "";
            try
            {
                uceID = WindowsSecurity.GetSIDByName(ySID);
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return uceID;
        }

        /// <summary>
        /// Returns Guid.Empty for unknown names or on errors. Errors go only to the debug log,
        /// because there is no caller listener.
        /// </summary>
        public Guid GetUserID(string yUserName)
        {
            if (!IsMaster)
            {
                return ParentManager.GetUserID(yUserName);
            }
            Guid userId = Guid.Empty;
            ExceptionListener listener = new ExceptionListener("GetUserID");
            try
            {
                User user = UserAndGroupManagerInMaster.GetUser(yUserName, listener);
                if (user != null)
                {
                    userId = user.ID;
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine("Fehler in GetUserID:\r\n{0}", listener);
            }
            return userId;
        }

        /// <summary>
        /// Gibt für eine ID die entsprechende Verwandtschaft für Berechtigungszwecke zurück.
        /// </summary>
        /// <param name="ySecurityIdentityID">ID</param>
        /// <returns>"eigentlich" weiß man es.</returns>
        public bool IsUserIdentity(Guid ySecurityIdentityID)
        {
            // Used to choose between user expansion (own ID plus MemberOf groups) and group
            // expansion when dependent IDs are collected. The master answers through its store's
            // IsUser.
            if (!IsMaster)
            {
                return ParentManager.IsUserIdentity(ySecurityIdentityID);
            }
            return UserAndGroupManagerInMaster.IsUser(ySecurityIdentityID);
        }

        /// <summary>
        /// Gibt für eine ID die entsprechende Verwandtschaft für Berechtigungszwecke zurück.
        /// </summary>
        /// <param name="ySecurityIdentityID">ID</param>
        /// <returns>"eigentlich" weiß man es.</returns>
        public bool IsGroupIdentity(Guid ySecurityIdentityID)
        {
            // Group counterpart; the master answers through its store's IsGroup.
            if (!IsMaster)
            {
                return ParentManager.IsGroupIdentity(ySecurityIdentityID);
            }
            return UserAndGroupManagerInMaster.IsGroup(ySecurityIdentityID);
        }

        /// <summary>
        /// Diese Methode gibt die IDs von allen "abhängigen" SecurityIdentities zurück. Als 
        /// Eingabe wird eine beliebige Liste von IDs für Gruppen übergeben (yGroupIDs). Die zurückgegebene Liste
        /// enthält,  die Gruppen, User aus den übergebenen Gruppen und ihre
        /// übergeordneten Gruppen usw. Es kann geprüft werden, ob eine bestimmte
        /// ID mit einer ID aus der zurückgegebenen Liste kompatibel ist. Dies bedeutet, daß
        /// zum Beispiel auf Grund der gültigen Funktionsrechte für die Gruppe "Entwicklung" eines der 
        /// SecurityIdentities aus der Rückgabe zu erledigen ist. Die ID der Gruppe "Entwicklung" 
        /// mußdaher auch in der Rückgabe vorkommen.
        /// </summary>
        /// <param name="yGroupIDs">
        /// Die IDs von Gruppen für die ermittelt werden soll, ob ein beliebiges
        /// SecurityIdentity aus der Rückgabe manipuliert werden kann. Dies wird
        /// auch wird auch für eine Untersicherheitsstruktur, wie Navigationspunkte, Projekte etc.
        /// zu Grunde gelegt.
        /// </param>
        public Guid[] GetDependendSecurityIdentityIDsForGroups(Guid yExceptID, params Guid[] yGroupIDs)
        {
            // yExceptID keeps one ID out of the result.
            // LoadRowCollectionForFunctionRightsOfIdentity passes the edited identity's own ID
            // here, and rights evaluation passes Guid.Empty to exclude nothing.
            if (!IsMaster)
            {
                return ParentManager.GetDependendSecurityIdentityIDsForGroups(yExceptID, yGroupIDs);
            }
            ExceptionListener listener = new ExceptionListener("GetDependendSecurityIdentityIDsForGroups");
            ArrayList alAllIDs = new ArrayList();
            try
            {
                // All starting groups share one list, so a group reached from several starting
                // points is visited only once.
                foreach (Guid groupID in yGroupIDs)
                {
                    FillSubGroupsOfGroupInMaster(yExceptID, groupID, alAllIDs, listener);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            // Any error empties the whole result rather than returning a partial set, so callers
            // never act on half a group tree.
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler:\r\n{0}", listener);
                alAllIDs.Clear();
            }
            // FillSubGroupsOfGroupInMaster never adds yExceptID itself, so this removal is a final
            // guard. ArrayList.Remove takes out only the first occurrence.
            if (alAllIDs.Contains(yExceptID))
            {
                alAllIDs.Remove(yExceptID);
            }
            return (Guid[])alAllIDs.ToArray(typeof(Guid));
        }

        /// <summary>
        /// Picks the expansion by identity kind. A user yields its own ID plus every MemberOf group
        /// and their sub-group chains. Any ID the store does not report as a user is expanded as a
        /// group.
        /// </summary>
        public Guid[] GetDependendSecurityIdentityIDsForIdentity(Guid yExceptID, Guid yIdentityID)
        {
            if (!IsMaster)
            {
                return ParentManager.GetDependendSecurityIdentityIDsForIdentity(yExceptID, yIdentityID);
            }
            if (IsUserIdentity(yIdentityID))
            {
                return GetDependendSecurityIdentityIDsForUser(yExceptID, yIdentityID);
            }
            return GetDependendSecurityIdentityIDsForGroups(yExceptID, yIdentityID);
        }

        /// <summary>
        /// Variant for an already loaded identity. Any error reported by the internal helper yields
        /// an empty array and a debug log entry.
        /// </summary>
        public Guid[] GetDependendSecurityIdentityIDsForIdentity(Guid yExceptID, SecurityIdentity yIdentity)
        {
            if (!IsMaster)
            {
                return ParentManager.GetDependendSecurityIdentityIDsForIdentity(yExceptID, yIdentity);
            }
            ExceptionListener listener = new ExceptionListener("GetDependendSecurityIdentityIDsForIdentity");
            Guid[] ids = InternGetDependendSecurityIdentityIDsForIdentity(yExceptID, yIdentity, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine("Fehler:\r\n{0}", listener);
                ids = new Guid[0];
            }
            return ids;
        }

        /// <summary>
        /// For a User, adds its own ID (unless excluded) and expands each MemberOf group. For a
        /// Group, expands that group. For any other SecurityIdentity type, falls back to the
        /// ID-based overload, which asks the store for the kind. The user loop stops at the first
        /// group whose expansion recorded an error.
        /// </summary>
        private Guid[] InternGetDependendSecurityIdentityIDsForIdentity(Guid yExceptID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            ExceptionListener listener = yListener.NewSubListener("GetDependendSecurityIdentityIDsForIdentity");
            ArrayList alAllIDs = new ArrayList();
            try
            {
                User user = yIdentity as User;
                Group group = yIdentity as Group;
                // Mann weiß bereits was man sucht. Nun können wir unserer Innenwelt nur ersparen, erst IsGroup oder IsUser 
                // zu fragen, mit diesen Ergebnissen dann GetUser oder GetGroup aufzurufen und diese auszuwerten, 
                // denn damit würden wir nur wertvolle Zeit verschwenden -> deshalb doch lieber gleich ->
                if (user != null)
                {
                    if (yExceptID != user.ID)
                    {
                        alAllIDs.Add(user.ID);
                    }
                    foreach (GroupData memberOfGroup in user.MemberOf)
                    {
                        FillSubGroupsOfGroupInMaster(yExceptID, memberOfGroup.ID, alAllIDs, listener);
                        if (listener.HasCatchedExceptions)
                        {
                            break;
                        }
                    }
                }
                else if (group != null)
                {
                    FillSubGroupsOfGroupInMaster(yExceptID, group.ID, alAllIDs, listener);
                }
                else
                {
                    alAllIDs.AddRange(GetDependendSecurityIdentityIDsForIdentity(yExceptID, yIdentity.ID));
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            if (listener.HasCatchedExceptions)
            {
                alAllIDs.Clear();
            }
            return (Guid[])alAllIDs.ToArray(typeof(Guid));
        }

        /// <summary>
        /// Loads the User by ID and delegates to the object overload; an unknown ID yields an empty
        /// array. Rights evaluation calls this with Guid.Empty, so the user's own ID is part of the
        /// result and its personal assignments are fetched too.
        /// </summary>
        public Guid[] GetDependendSecurityIdentityIDsForUser(Guid yExceptID, Guid yUserID)
        {
            if (!IsMaster)
            {
                return ParentManager.GetDependendSecurityIdentityIDsForUser(yExceptID, yUserID);
            }
            ExceptionListener listener = new ExceptionListener("GetDependendSecurityIdentityIDsForUser");
            ArrayList alAllIDs = new ArrayList();
            try
            {
                User user = UserAndGroupManagerInMaster.GetUser(yUserID, listener);
                if (user != null)
                {
                    alAllIDs.AddRange(GetDependendSecurityIdentityIDsForIdentity(yExceptID, user));
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler:\r\n{0}", listener);
                alAllIDs.Clear();
            }
            if (alAllIDs.Contains(yExceptID))
            {
                alAllIDs.Remove(yExceptID);
            }
            return (Guid[])alAllIDs.ToArray(typeof(Guid));
        }


        /// <summary>
        /// Depth-first walk over SubGroupData. It adds yGroupID unless it equals yExceptID, loads
        /// the group, and recurses into each sub-group not yet listed. An ID is added before its
        /// children are visited, so a cycle A→B→A stops. Example: A has sub-groups B and C, and B
        /// has sub-group C; the walk yields [A, B, C].
        /// </summary>
        internal void FillSubGroupsOfGroupInMaster(Guid yExceptID, Guid yGroupID, ArrayList yAlIDsAlreadyLoaded, ExceptionListener yListener)
        {
            // wenn die Gruppen geladen wird ist die Mitgliedsliste komplett enthalten
            if (yExceptID != yGroupID)
            {
                yAlIDsAlreadyLoaded.Add(yGroupID);
            }
            // The group ID is already in the list before loading. A group that cannot be loaded
            // stays listed; only its sub-groups are missed.
            Group group = UserAndGroupManagerInMaster.GetGroup(yGroupID, yListener);
            if (group != null)
            {
                foreach (GroupData subGroupData in group.SubGroupData)
                {
                    if (!yAlIDsAlreadyLoaded.Contains(subGroupData.ID)) // hier darf nicht geprüft werden ob der ExceptID mit der subGroupData.ID übereinstimmt,
                                                                        // da ansonsten diese Gruppe ein weiteres mal abgefragt wird, was aber verhindert werden soll!!
                    {
                        FillSubGroupsOfGroupInMaster(yExceptID, subGroupData.ID, yAlIDsAlreadyLoaded, yListener);
                    }
                }
            }
        }

        #endregion Gruppen / Benutzer 
        #region Benutzeroberfläche für die Benutzer- und Gruppenverwaltung
        /// <summary>
        /// Reads user records from another user store addressed by yConnectionData. Returns null,
        /// not an empty array, when the call throws.
        /// </summary>
        public UserPhysicalData[] LoadUsersFromOtherAdmin(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.LoadUsersFromOtherAdmin(ySessionID, yConnectionData, yListener);
            }
            UserPhysicalData[] importUserDatas = null;
            ExceptionListener listener = yListener.NewSubListener("LoadUsersFromOtherAdmin");
            try
            {
                importUserDatas = UserAndGroupManagerInMaster.LoadUsersFromOtherAdmin(ySessionID, yConnectionData, listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return importUserDatas;
        }

        /// <summary>
        /// Passes the chosen users and the yTestOnly flag to the master's store. The result is null
        /// if that call threw.
        /// </summary>
        public ImportUserResult ImportUser(Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener)
        {
            if (!IsMaster)
            {
                return ParentManager.ImportUser(ySessionID, yUsersToImport, yTestOnly, yListener);
            }
            ImportUserResult result = null;
            ExceptionListener listener = yListener.NewSubListener("ImportUser");
            try
            {
                result = UserAndGroupManagerInMaster.ImportUser(ySessionID, yUsersToImport, yTestOnly, listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return result;
        }
        #endregion Benutzeroberfläche für die Benutzer- und Gruppenverwaltung
        #endregion Identities

        #region Funktionsrechte
        #region Ermittlungen der Rechte
        /// <summary>
        /// Diese Methode gibt die auf die ID direkt vergebenen Rechte zurück.
        /// </summary>
        /// <param name="yIdentityID">ID des Users, Benutzerguppe</param>
        /// <returns>Liste der angerufenen Funktionen mit den direkten Rechten</returns>
        FunctionRight[] IFunctionRightManager.GetDirectFunctionRightsForIdentity(Guid yIdentityID)
        {
            // Builds one FunctionRight per defined function and marks only what is assigned
            // directly to this identity, ignoring its groups. The special cases run in this order:
            // the supervisor ID, Everyone without any function assignment, the assignment pass,
            // the Administrators or supervisor-right switch, and finally the rule against Everyone
            // holding the supervisor right.
            if (!IsMaster)
            {
                return FunctionRightManager.GetDirectFunctionRightsForIdentity(yIdentityID);
            }
            ExceptionListener listener = new ExceptionListener("GetDirectFunctionRightsForUser");
            // Folgende Funktionen bilden die Gesamtheit aller verfügbaren Funktionen
            FunctionRightDefinition[] free = FunctionRightDefinitions.GetFunctionRights(listener);
            FunctionRightCollection alDefinedFunctionRights = new FunctionRightCollection();
            alDefinedFunctionRights.Add(free);
            //Folgende Funktion wird für den Systemadministrator (ADMIN) gelesen, da für ihn immer ALLES erlaubt ist !!
            if (yIdentityID == User.AdminUserID)
            {
                alDefinedFunctionRights.DurchschaltenVollesRohr(true);
                return alDefinedFunctionRights.ToArray();
            }
            try
            {
                // Jetzt werden für die Security-Gruppe entsprechende Assignments gelesen
                SecurityAssignment[] assignments = SecurityAssignmentReader.GetAssignmentsForItemsOfClassAndIdentity(
                    SecurityObjectClasses.Functions.ID,
                    yIdentityID);
                // Falls für den JEDER keine Berechtigungen existieren, wird FREIGABE ALLES angenommen
                if (yIdentityID == SecurityPrinciples.Everyone.ID && assignments.Length == 0)
                {
                    // Initial state for Everyone: with no function assignment at all, the
                    // collection is returned after DurchschaltenVollesRohr(false), before any
                    // assignment is applied.
                    alDefinedFunctionRights.DurchschaltenVollesRohr(false);
                    return alDefinedFunctionRights.ToArray();
                }
                foreach (SecurityAssignment assignment in assignments)
                {
                    // An assignment whose ItemID is not a defined function gives null from the
                    // indexer and is skipped. Grant and deny are applied independently, so one
                    // right can end up with both flags set.
                    FunctionRight right = alDefinedFunctionRights[assignment.ItemID];
                    // Rechte wurden auch schon im assignment aktuell aufgefüllt
                    if (right != null)
                    {
                        if (assignment.IsGranted(RightsType.Execute))
                        {
                            right.IsGranted = true;
                        }
                        if (assignment.IsDenied(RightsType.Execute))
                        {
                            right.IsDenied = true;
                        }
                    }
                }
                // Wenn der User Administrator ist, gibt es keine Probleme. Er hat alles.
                if (yIdentityID == SecurityPrinciples.Administrators.ID)
                {
                    alDefinedFunctionRights.DurchschaltenVollesRohr(false);
                }
                else if (HasSupervisorRightOrIsSupervisor(yIdentityID))
                {
                    // HasSupervisorRightOrIsSupervisor goes through IsFunctionGranted and
                    // UserDarf, which call GetFunctionRightsForUser. This check therefore runs a
                    // full combined evaluation for the ID, not just a look at the direct
                    // assignments.
                    alDefinedFunctionRights.DurchschaltenVollesRohr(false);
                }
                // Das SUPERVISORRIGHT darf NIE für den "EVERYONE" gewährt werden.
                if (yIdentityID == SecurityPrinciples.Everyone.ID &&
                    alDefinedFunctionRights[FunctionRightDefinition.SupervisorRight] != null)
                {
                    // Runs after the switches above, so even a collection opened by them loses the
                    // supervisor grant when the identity is Everyone.
                    alDefinedFunctionRights[FunctionRightDefinition.SupervisorRight].IsGranted = false;
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return alDefinedFunctionRights.ToArray();
        }

        /// <summary>
        /// Diese Methode gibt die FunctionRigths als Liste für einen User zurück.
        /// </summary>
        /// <param name="yUserID">ID des Users der die Funktionen ausführen soll.</param>
        /// <returns>Die Liste der aller FunctionRights für den User.</returns>
        FunctionRight[] IFunctionRightManager.GetFunctionRightsForUser(Guid yUserID)
        {
            // Combines the rights of the user and of every identity it depends on. Steps: load all
            // definitions; return everything for the supervisor ID; otherwise collect the
            // dependent IDs (user included, since Guid.Empty excludes nothing) and merge
            // GetCombinedFunctionRightsForIdentities into the base collection.
            if (!IsMaster)
            {
                return FunctionRightManager.GetFunctionRightsForUser(yUserID);
            }
            ExceptionListener listener = new ExceptionListener("GetFunctionRightsForUser");
            FunctionRightCollection functions = null;
            try
            {
                functions = new FunctionRightCollection(FunctionRightDefinitionManager.GetFunctionRights(listener));
                //Der Administrator und der Supervisor darf alles
                if (yUserID == User.AdminUserID)
                {
                    functions.DurchschaltenVollesRohr(true);
                    return functions.ToArray();
                }
                Guid[] ownerIDs = GetDependendSecurityIdentityIDsForUser(
                    Guid.Empty, yUserID);
                FunctionRight[] rights = GetCombinedFunctionRightsForIdentities(ownerIDs);
                functions.Combine(rights);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            // On an error, the collection built so far is still returned after logging. Only a
            // failure before the collection exists yields an empty array.
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler bei GetFunctionRightsForUser:\r\n{0}", listener);
            }
            if (functions != null)
            {
                return functions.ToArray();
            }
            return new FunctionRight[0];
        }
        /// <summary>
        /// Diese Methode gibt die FunctionRigths als Liste für Gruppen zurück.
        /// </summary>
        /// <param name="yGroupIDs">IDs der Gruppen, von denen die FunctionRights ergeben werden sollen.</param>
        /// <returns>Die Liste der aller FunctionRights für die Gruppen.</returns>
        FunctionRight[] IFunctionRightManager.GetFunctionRightsForGroups(params Guid[] yGroupIDs)
        {
            // Unlike GetFunctionRightsForUser, this merges the direct rights of each dependent ID
            // one by one through GetDirectFunctionRightsForIdentity. The Everyone and
            // administrator rules of that method therefore apply per identity.
            if (!IsMaster)
            {
                return FunctionRightManager.GetFunctionRightsForGroups(yGroupIDs);
            }
            FunctionRightCollection functions = new FunctionRightCollection();
            ExceptionListener listener = new ExceptionListener("GetFunctionRightsForGroups");
            // The dependent IDs are collected outside the try. Any error in that call is handled
            // inside the called method, which then returns an empty array.
            Guid[] groupOwnerIDs = GetDependendSecurityIdentityIDsForGroups(Guid.Empty, yGroupIDs);
            try
            {
                // Zuerst ein paar Grundlagendienste bestellen
                FunctionRightDefinition[] functionDefinitions = FunctionRightDefinitions.GetFunctionRights(listener);
                if (functionDefinitions != null)
                {
                    functions.Add(functionDefinitions);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            // The per-identity merge is skipped when loading the definitions failed, and any error
            // in either phase clears the result before it is returned.
            if (!listener.HasCatchedExceptions)
            {
                try
                {
                    // Combine is called once per ID, so how grants and denies of several
                    // identities add up is decided by FunctionRightCollection.Combine.
                    foreach (Guid ownerID in groupOwnerIDs)
                    {
                        FunctionRight[] userFunctions = FunctionRightManager.GetDirectFunctionRightsForIdentity(ownerID);
                        functions.Combine(userFunctions);
                    }
                }
                catch (Exception e)
                {
                    listener.AddExceptionInfo(new ExceptionInfo(e));
                }
            }
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler bei GetFunctionRightsForGroups:\r\n" + listener);
                functions.Clear();
            }
            return functions.ToArray();
        }

        /// <summary>
        /// This method checks if the specified user is allowed to execute the specified function.
        /// </summary>
        /// <param name="yUserID">The user to be checked</param>
        /// <param name="yDefinition">The function to be checked</param>
        /// <returns>True, if yUserID is allowed to execute the function</returns>
        bool IFunctionRightManager.UserDarf(Guid yUserID, FunctionRightDefinition yDefinition)
        {
            if (!IsMaster)
            {
                return FunctionRightManager.UserDarf(yUserID, yDefinition);
            }
            // The supervisor ID is allowed everything without loading any right.
            if (EsIstSeineMajestaetDerSuperVisor(yUserID))
            {
                return true;
            }
            bool yAllowed = false;
            // Goes through FunctionRightManager, which returns this instance in the master. Only
            // IsGranted of the right matching yDefinition.ID is read; IsDenied is not consulted. A
            // definition missing from the list gives false.
            foreach (FunctionRight right in FunctionRightManager.GetFunctionRightsForUser(yUserID))
            {
                if (right.ID == yDefinition.ID)
                {
                    yAllowed = right.IsGranted;
                    break;
                }
            }
            return yAllowed;
        }

        /// <summary>
        /// This method sets the db function rights for a specific security identitiy.
        /// </summary>
        bool IFunctionRightManager.SetFunctionRightsForIdentity(Guid yIdentityID, FunctionRight[] yRights, Guid ySessionID)
        {
            // Turns the edited FunctionRight list into function assignments for one identity and
            // writes them with one SetAssignments call. Rights absent from yRights produce no
            // assignment in this call.
            if (!IsMaster)
            {
                return FunctionRightManager.SetFunctionRightsForIdentity(yIdentityID, yRights, ySessionID);
            }
            // Outside the try, so an invalid session throws to the caller before anything is read.
            // The session's user is needed for the supervisor rule below.
            ClientSessionContext session = GetSessionContext(ySessionID);
            ExceptionListener listener = new ExceptionListener("SetFunctionRights");
            // Existing function assignments of the identity are read once and matched below by
            // ItemID, so stored assignments keep their IDs when rewritten.
            SecurityAssignment[] assignments = _securityAssignmentManager.GetAssignmentsForItemsOfClassAndIdentity(SecurityObjectClasses.Functions.ID, yIdentityID);
            // Die gerade aktuelllen Rechte mit den schon vorhandenen Assignments verschmelzen
            ArrayList alHelper = new ArrayList();
            foreach (FunctionRight right in yRights)
            {
                SecurityAssignment assignment = null;
                // Hier die bereits vorhandenen Assignments rauskopieren.
                // Falls das Recht noch nicht vergeben wurde, einfach ein neues Recht vergeben.
                foreach (SecurityAssignment ass in assignments)
                {
                    // Linear match of right ID to assignment ItemID. If two stored assignments
                    // share an ItemID, the first one found is reused.
                    if (right.ID == ass.ItemID)
                    {
                        assignment = ass;
                        break;
                    }
                }
                // A right without a stored assignment gets a new one with a fresh ID and all right
                // fields zero. Its rights are set completely below.
                if (assignment == null)
                {
                    assignment = SecurityAssignment.FromData(
                        Guid.NewGuid(),
                        yIdentityID,
                        right.ID,
                        SecurityObjectClasses.Functions.ID,
                        0,
                        0,
                        0);
                }
                // Das SUPERVISOR-Recht darf nur vom Supervisor neu vergeben werden.
                if (right.ID == FunctionRightDefinition.SupervisorRight.ID &&
                    right.IsGranted == true &&
                    (assignment.GrantedRights & RightsType.Execute) != RightsType.Execute &&
                    EsIstSeineMajestaetDerSuperVisor(session.UserId) == false)
                {
                    // A newly requested supervisor grant is dropped unless the session user is the
                    // supervisor ID. A stored Execute grant on the supervisor right survives for
                    // any caller, because the test only fires when the stored assignment lacks
                    // Execute. The FunctionRight object passed in is changed too.
                    right.IsGranted = false;
                }
                // Each assignment's rights are replaced entirely: Execute or Nothing for the grant
                // side and for the deny side. Other bits the assignment held are not carried over.
                RightsType grantFlags = right.IsGranted ?
                    RightsType.Execute : RightsType.Nothing;
                RightsType denyFlags = right.IsDenied ?
                    RightsType.Execute : RightsType.Nothing;
                assignment.SetAccessRights(SecurityNodeAcessRights.FromRights(grantFlags, denyFlags));
                alHelper.Add(assignment);
            }
            // Only the assignments built from yRights are written. The boolean from SetAssignments
            // is returned unchanged.
            return _securityAssignmentManager.SetAssignments(ySessionID,
                alHelper.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[]);
        }

        /// <summary>
        /// Merges the function assignments of all given identities into the list of defined
        /// functions, as used by GetFunctionRightsForUser.
        /// </summary>
        private FunctionRight[] GetCombinedFunctionRightsForIdentities(Guid[] yIdentityIDs)
        {
            ExceptionListener listener = new ExceptionListener("GetDirectFunctionRightsForUser");
            // Folgende Funktionen bilden die Gesamtheit aller verfügbaren Funktionen
            FunctionRightDefinition[] free = FunctionRightDefinitions.GetFunctionRights(listener);
            FunctionRightCollection functionRights = new FunctionRightCollection();
            functionRights.Add(free);
            // Falls der Supervisor dabei ist kann das Zeug gleich ausgeworfen werden
            foreach (Guid identityID in yIdentityIDs)
            {
                // The supervisor ID anywhere in the list returns everything after
                // DurchschaltenVollesRohr(true), before any assignment is read.
                if (EsIstSeineMajestaetDerSuperVisor(identityID))
                {
                    functionRights.DurchschaltenVollesRohr(true);
                    return functionRights.ToArray();
                }
            }
            try
            {
                SecurityAssignment[] assignments = SecurityAssignmentReader.GetAssignmentsForItemsOfClassAndIdentity(
                    SecurityObjectClasses.Functions.ID, yIdentityIDs);
                // The Everyone check runs only on the assignments fetched for yIdentityIDs. It can
                // succeed only when Everyone's ID is among them.
                bool bGibtEsFreiGabeZuMindestEinmal = false;
                foreach (SecurityAssignment assignment in assignments)
                {
                    if (assignment.IdentityID == SecurityPrinciples.Everyone.ID)
                    {
                        bGibtEsFreiGabeZuMindestEinmal = true;
                        break;
                    }
                }
                // Without any Everyone function assignment, the initial state applies:
                // DurchschaltenVollesRohr(false) and return, without applying any other
                // assignment.
                if (bGibtEsFreiGabeZuMindestEinmal == false)
                {
                    functionRights.DurchschaltenVollesRohr(false);
                    return functionRights.ToArray();
                }
                // Flags are only ever set, never cleared. One grant anywhere sets IsGranted and
                // one deny anywhere sets IsDenied. Example: group A grants function F and group B
                // denies it, so F ends with both flags true.
                foreach (SecurityAssignment assignment in assignments)
                {
                    FunctionRight functionRight = functionRights[assignment.ItemID];
                    // Rechte wurden auch schon im assignment aktuell aufgefüllt
                    if (functionRight != null)
                    {
                        if (assignment.IsGranted(RightsType.Execute))
                        {
                            functionRight.IsGranted = true;
                        }
                        if (assignment.IsDenied(RightsType.Execute))
                        {
                            functionRight.IsDenied = true;
                        }
                    }
                }
                // Wenn es ein Mitglied des Administration-Gruppe unter den IDs gibt, können wir 
                // alle freigeben
                if (EsIstEinAdministratorDabei(yIdentityIDs))
                {
                    // An Administrators member among the IDs opens everything on top of the
                    // applied assignments.
                    functionRights.DurchschaltenVollesRohr(false);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return functionRights.ToArray();
        }
        #endregion Ermittlungen der Rechte

        #region Verwaltung der Funktionsdefinitionen


        /// <summary>
        /// Makes sure the supervisor and system-mandant function definitions exist in the master's
        /// definition store. A child returns at once, and errors are only logged.
        /// </summary>
        public void EnsureSystemFunctionRights()
        {
            if (!IsMaster)
            {// Do Nothing in Child SM
                return;
            }
            FunctionRightDefinition[] systemFunctions = new FunctionRightDefinition[] {
                FunctionRightDefinition.SupervisorRight,
                FunctionRightDefinition.SystemmandantRight
            };
            ExceptionListener listener = new ExceptionListener("EnsureSystemFunctionRights");
            FunctionRightDefinitions.EnsureFunctionRights(systemFunctions, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler beim Sicherstellen der Funktionsrechte des Systems:\r\n" + listener);
            }
        }

        #endregion Verwaltung der Funktionsdefinitionen
        #endregion Funktionsrechte

        #region Rechte/Zugriff auf Objekte
        #region Ermittlung der Rechte

        /// <summary>
        /// Diese Methode ergänzt Accessnodes um Information über die effektiven Rechte und Assignments.
        /// </summary>
        /// <param name="yNodeToComplete">Nodes für Objekttyp, Objekt und/oder Outstanding-Objekte</param>
        /// <param name="ySessionID">Aufrufende Session</param>
        /// <param name="yListener">Fehlerobjekt, welches Auskunft, ob es geklappt hat geben wird.</param>
        /// <returns>Nodes auf dem Knoten SecurityObjectClasses übernommen und an allen nachfolgenden
        /// Nodes wird GrantedAccessRights und DeniedAccessRights mit Werten gefüllt.</returns>
        public SecurityItemAccessNode CompleteAccessNodesForSession(
            SecurityItemAccessNode yNodeToComplete,
            Guid ySessionID,
            ExceptionListener yListener)
        {
            // Resolves the caller's user from the session and delegates to CompleteAccessNodes. An
            // invalid session makes GetSessionContext throw, so the result is null and the
            // violation sits in the listener.
            SecurityItemAccessNode toReturn = null;
            ExceptionListener listener = yListener.NewSubListener("CompleteAccessNodesForSession");
            try
            {
                ClientSessionContext session = GetSessionContext(ySessionID);
                if (session == null)
                {
                    throw new SecurityViolationException(0xF0000004);
                }
                toReturn = CompleteAccessNodes(yNodeToComplete, session.UserId, listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return toReturn;
        }

        /// <summary>
        /// Diese Methode ergänzt Accessnodes um Information über die effektiven Rechte und Assignments.
        /// </summary>
        /// <param name="yNodeToComplete">Nodes für Objekttyp, Objekt und/oder Outstanding-Objekte</param>
        /// <param name="ySecurityIdentityID">UserID/GroupID für die ergänzt werden soll.</param>
        /// <param name="yListener">Fehlerobjekt, welches Auskunft, ob es geklappt hat geben wird.</param>
        /// <returns>Nodes auf dem Knoten SecurityObjectClasses übernommen und an allen nachfolgenden
        /// Nodes wird GrantedAccessRights und DeniedAccessRights mit Werten gefüllt.</returns>
        public SecurityItemAccessNode CompleteAccessNodes(
            SecurityItemAccessNode yNodeToComplete,
            Guid ySecurityIdentityID,
            ExceptionListener yListener)
        {
            // Fills granted and denied rights on the whole tree that yNodeToComplete belongs to,
            // and returns the node matching the input. Nodes this instance owns and that are not
            // Filled get their assignments for all dependent identities in one query. The master
            // then adds its default rules, and a child finally hands the tree to its parent.
            SecurityItemAccessNode toReturn = yNodeToComplete;
            DateTime dateTimeStart = DateTime.Now;
            int nNodes = 0;
            int nAssignments = 0;
            ExceptionListener listener = yListener.NewSubListener("CompleteAccessNodes");
            try
            {
                // Zuerst bestimmen wir unseren Rootnode, von dem aus die Nachfrage vereinfacht
                // werden kann
                SecurityItemAccessNode rootNode = yNodeToComplete.RootNode;
                // The supervisor ID opens the whole tree from the root without any query.
                if (EsIstSeineMajestaetDerSuperVisor(ySecurityIdentityID))
                {
                    FillNodeAndSubNodesWithVollesRohr(rootNode);
                    return toReturn;
                }
                // Guid.Empty excludes nothing, so the identity's own ID is in nodeOwnerIDs and its
                // personal assignments are fetched alongside those of its groups.
                Guid[] nodeOwnerIDs = GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, ySecurityIdentityID);
                // Wenn die Liste der MemberOfGroups einen Administrators enthält,
                // ist alles erlaubt, ho ho ho.
                if (EsIstEinAdministratorDabei(nodeOwnerIDs))
                {
                    FillNodeAndSubNodesWithVollesRohr(rootNode);
                    return toReturn;
                }

                // prüfen zuerst den gesamten Baum durch, wofür wir zuständig sind.
                ArrayList allNodesToComplete = new ArrayList();
                // Maps each object ID and class ID to the nodes that carry it. A node with an
                // object is listed under both IDs, so class-level and object-level assignments
                // both reach it.
                ListsByID listsByID = new ListsByID();
                FillListForNodesWhichIAmZustaendig(rootNode, listsByID, allNodesToComplete);
                nNodes = allNodesToComplete.Count;
                // Folgende Ids müssen wir jetzt noch besorgen, bevor wir alle Funktionsrechte aus 
                // dem Netz ziehen können
                SecurityAssignment[] assignments = _securityAssignmentManager.GetAssignmentsForItemAndIdentity(listsByID.IDs, nodeOwnerIDs);
                nAssignments = assignments.Length;
                // Alte Assignments alle löschen!!! Access auf NULL zurücksetzen
                foreach (SecurityItemAccessNode node in allNodesToComplete)
                {
                    // Rights are reset before merging, so values left on the nodes by an earlier
                    // completion never survive into the new result.
                    node.SetAccessRights(new SecurityNodeAcessRights());
                }
                //Outstanding-Rechte setzen
                bool bGibtEsEinenJederEintrag = false;
                // Set when the Everyone assignment on the SecurityRoot class item is present.
                // Without it, the master gives the root node VOLLESROHR below.
                bool bIdentityTraegtDasSchwarzeLoch = false;
                // Only an outstanding class on the requested node enables the Everyone class-rule
                // detection below.
                bool bOutstandingClassOderElementEintraege = yNodeToComplete.ObjectClass.IsOutstanding;
                Guid classIDOfNodeToCheck = yNodeToComplete.ObjectClassID;
                foreach (SecurityAssignment assignment in assignments)
                {
                    ArrayList alNodes = null;
                    // The ListsByID indexer returns, and stores, an empty list for an ID it has
                    // not seen. An assignment for an item outside the tree therefore touches no
                    // node.
                    alNodes = listsByID[assignment.ItemID];
                    SecurityNodeAcessRights ruleReadContentAssignmentRights = assignment.GetAccessRights();
                    if (alNodes != null)
                    {
                        // Jeden Knoten, den ich bzw. wir abdecken, mit den Rechten des Assignments kombinieren
                        foreach (SecurityItemAccessNode node in alNodes)
                        {
                            // Every assignment for the item, whether of the identity or of any
                            // dependent group, is merged with CombineFlatMaximal on the same
                            // footing. There is no separate user stage as in
                            // InternGetDirectAccessRights.
                            node.SetAccessRights(node.AccessRights.CombineFlatMaximal(ruleReadContentAssignmentRights));
                        }
                    }
                    // Outstanding kann nur für Class direkt definiert werden (bei Einzelknoten selbst u. bei Aggregatknoten nur auf Klassebene in allen Kindern)
                    if (bOutstandingClassOderElementEintraege && assignment.ClassID == classIDOfNodeToCheck)
                    // jetzt noch prüfen, on auf Einzelelement selbst bezogen
                    {
                        // Only an Everyone assignment of the requested node's class, whose item is
                        // the class itself or empty, counts as the class rule. Assignments on
                        // single objects of the class do not count.
                        if (assignment.ItemID == classIDOfNodeToCheck || assignment.ItemID == Guid.Empty)
                        {
                            // jetzt noch die Gruppe "Jeder"
                            if (assignment.IdentityID == SecurityPrinciples.Everyone.ID)
                            {
                                bGibtEsEinenJederEintrag = true;
                            }
                        }
                    }
                    // Versuchen das schwarze Loch stärker zu machen.
                    // GANZ wichtig
                    if (assignment.ItemID == SecurityObjectClasses.SecurityRoot.ID &&
                        assignment.ClassID == SecurityObjectClasses.SecurityRoot.ID &&
                        assignment.IdentityID == SecurityPrinciples.Everyone.ID)
                    {
                        bIdentityTraegtDasSchwarzeLoch = true;
                    }
                }
                // The default rules exist only in the master. A child completes its own nodes from
                // assignments alone and leaves the defaults to its parent.
                if (IsMaster)
                {
                    if (!bIdentityTraegtDasSchwarzeLoch)
                    {
                        // Schwarzes Loch muß immer gesetzt sein.
                        yNodeToComplete.RootNode.SetAccessRights(SecurityNodeAcessRights.VOLLESROHR);
                    }
                    // Outstanding-Klassenregel hinzufügen, wenn noch keine explizite Regel 
                    // für Jeder vorhanden ist.
                    if (bOutstandingClassOderElementEintraege && bGibtEsEinenJederEintrag == false)
                    {
                        // An outstanding class without an Everyone class rule is treated as open
                        // for the requested node.
                        yNodeToComplete.SetAccessRights(SecurityNodeAcessRights.VOLLESROHR);
                    }
                    // AccessNode für elementloserAccessNode vornehmen
                    foreach (SecurityItemAccessNode node in allNodesToComplete)
                    {
                        // Nodes that the merging left not Filled fall back to a per-node lookup,
                        // one query each. The first error stops the loop through
                        // ThrowIfHasCatchedExceptions.
                        if (!node.Filled)
                        {
                            node.SetAccessRights(GetDirectAccessRights(node, ySecurityIdentityID, listener));
                            listener.ThrowIfHasCatchedExceptions();
                        }
                    }
                }
                if (!IsMaster)
                {
                    // In a child, the whole tree goes to the parent, which fills the nodes it
                    // owns. The requested node is then found again by ID in the returned root, so
                    // the caller receives the node from the tree the parent returned.
                    rootNode = ParentManager.CompleteAccessNodes(rootNode, ySecurityIdentityID, listener);
                    listener.ThrowIfHasCatchedExceptions();

                    toReturn = rootNode.FindNodeByHisID(yNodeToComplete.ID);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            finally
            {
                // The timing log runs in finally. Calls that returned early for supervisor or
                // Administrators are reported too, with zero counts.
                if (PerformanceLog)
                {
                    TimeSpan ts = DateTime.Now.Subtract(dateTimeStart);
                    DebugLogP.WriteLine(_logChannel, "CompleteAccessNodes, Dauer: {0:0.000}s, Knoten: {1}, Assignments: {2}", ts.TotalSeconds, nNodes, nAssignments);
                }
            }
            return toReturn;
        }

        public bool IsDirectResponsibleForNode(SecurityItemAccessNode yNode)
        {
            // Divides the work between the roles: the master owns engine and outstanding classes,
            // and a child owns every other class. Example: an outstanding class node gives true ==
            // IsMaster, so true in the master and false in a child.
            return (yNode.ObjectClass.IsEngine || yNode.ObjectClass.IsOutstanding) == IsMaster;
        }

        public bool IsDirectResponsibleForClass(Guid ySecurityObjectClassID)
        {
            // An unknown class ID returns false in both roles. The callers that test this forward
            // to the parent in a child and handle the ID locally in the master.
            SecurityObjectClass cls = SecurityObjectClasses.FindByID(ySecurityObjectClassID);
            if (cls != null)
            {
                return (cls.IsEngine || cls.IsOutstanding) == IsMaster;
            }
            return false;
        }


        /// <summary>
        /// Diese Methode muß auf dem Knoten, wo sie ursprünglich aufgerufen wurde, alle Rechte aus
        /// überlappenden Hierachiestufen zusammensuchen und aufsummieren.
        /// </summary>
        /// <param name="yNode">Knoten für den die überlappenden Rechte zusammengesucht werden.</param>
        /// <returns>Zusammengesuchte Rechteliste für alle überlappende Knoten.</returns>
        public SecurityNodeAcessRights GetDirectAccessRights(SecurityItemAccessNode yNode, Guid ySecurityIdentityID, ExceptionListener yListener)
        {
            // Computes the rights of one node for an identity. SollIchSelbermachen decides whether
            // the parent or this instance does it, and the local path does not add the class ID to
            // the queried items. Returns null after a caught exception.
            SecurityNodeAcessRights rights = null;
            ExceptionListener listener = yListener.NewSubListener("GetDirectAccessRights");
            try
            {
                if (SollIchSelbermachen(yNode) == false)
                {
                    rights = ParentManager.GetDirectAccessRights(yNode, ySecurityIdentityID, listener);
                }
                else
                {
                    rights = InternGetDirectAccessRights(yNode, false, ySecurityIdentityID);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return rights;
        }

        private SecurityNodeAcessRights InternGetDirectAccessRights(SecurityItemAccessNode yNode,
            bool yAlsoClassID, Guid ySecurityIdentityID)
        {
            // Two-stage merge. First all assignments of the dependent identities are combined
            // flat, except a user's own. Then a user's own assignments are combined separately and
            // laid over the first result with CombineInheritedAsParent.
            SecurityNodeAcessRights rights = new SecurityNodeAcessRights();
            // Die IDs bzw. Identifikationen der direkten und vererbten Gruppen
            // auslesen.
            Guid[] nodeOwnerIDs = new Guid[] { };
            // The kind of identity decides both the expansion and whether the second, user-only
            // stage runs.
            bool isUser = IsUserIdentity(ySecurityIdentityID);
            if (isUser)
            {
                nodeOwnerIDs = GetDependendSecurityIdentityIDsForUser(Guid.Empty, ySecurityIdentityID);
            }
            else
            {
                nodeOwnerIDs = GetDependendSecurityIdentityIDsForGroups(Guid.Empty, ySecurityIdentityID);
            }

            // Wenn die Liste der MemberOfGroups einen Administrators enthält,
            // ist alles erlaubt, ho ho ho.
            if (EsIstEinAdministratorDabei(nodeOwnerIDs))
            {
                return SecurityNodeAcessRights.VOLLESROHR;
            }
            Guid[] itemIDs = new Guid[] { };
            // A node with an object is queried by its object ID, plus its class ID only when
            // yAlsoClassID is true. A class-only node is queried by its class ID.
            // GetDirectAccessRights passes false.
            if (yNode.HasObject)
            {
                if (yAlsoClassID)
                {
                    itemIDs = new Guid[] { yNode.Object.ID, yNode.ObjectClass.ID };
                }
                else
                {
                    itemIDs = new Guid[] { yNode.Object.ID };
                }
            }
            else
            {
                itemIDs = new Guid[] { yNode.ObjectClass.ID };
            }
            // Gib mir alle verfügbaren assigments für ein bestimmtes Item und für eine bestimmte Gruppe bzw. den User.
            SecurityAssignment[] assignments = _securityAssignmentManager.GetAssignmentsForItemAndIdentity(itemIDs, nodeOwnerIDs);

            // Durchlaufe die Assignments bzw. die Liste der Assignments und überlager die Funktionsrechte
            foreach (SecurityAssignment assignment in assignments)
            {
                // For a user, its own assignments are held back for the second stage. For a group,
                // every assignment, including its own, is merged flat here.
                if (isUser == false || assignment.IdentityID != ySecurityIdentityID)
                {
                    rights = rights.CombineFlatMaximal(assignment.GetAccessRights());
                }
            }
            //jetzt noch die explizite Vereinigung der eigenen in die der Parent-Rechte hinein mischen.
            if (isUser)
            {
                SecurityNodeAcessRights acTemp = new SecurityNodeAcessRights();
                foreach (SecurityAssignment assignment in assignments)
                {
                    if (assignment.IdentityID == ySecurityIdentityID)
                    {
                        acTemp = acTemp.CombineFlatMaximal(
                            assignment.GetAccessRights());
                    }
                }
                rights = rights.CombineInheritedAsParent(acTemp);
            }
            return rights;
        }


        /// <summary>
        /// Sets VOLLESROHR on the node and recursively on every child. It is used for supervisor
        /// and Administrators, so no assignment is read.
        /// </summary>
        private void FillNodeAndSubNodesWithVollesRohr(SecurityItemAccessNode yNode)
        {
            yNode.SetAccessRights(SecurityNodeAcessRights.VOLLESROHR);
            foreach (SecurityItemAccessNode subNode in yNode.Childs)
            {
                FillNodeAndSubNodesWithVollesRohr(subNode);
            }
        }

        /// <summary>
        /// Small multimap from Guid to ArrayList. CompleteAccessNodes uses it for nodes by item ID
        /// and CompleteAccessNodesForInfo for assignments by item ID. Reading an unknown key
        /// creates and stores an empty list, so ContainsID is the way to test presence without
        /// adding.
        /// </summary>
        private class ListsByID
        {
            private Hashtable _htListsByID = new Hashtable();

            /// <summary>
            /// Returns the keys without Guid.Empty. Lists filed under the empty ID stay reachable
            /// through the indexer but are never used for a query.
            /// </summary>
            public Guid[] IDs
            {
                get
                {
                    ArrayList alIDs = new ArrayList(_htListsByID.Keys);
                    if (alIDs.Contains(Guid.Empty))
                    {
                        alIDs.Remove(Guid.Empty);
                    }
                    return (Guid[])alIDs.ToArray(typeof(Guid));
                }
            }

            public ArrayList this[Guid yID]
            {
                get
                {
                    ArrayList alNodes = _htListsByID[yID] as ArrayList;
                    if (alNodes == null)
                    {
                        alNodes = new ArrayList();
                        _htListsByID[yID] = alNodes;
                    }
                    return alNodes;
                }
            }

            /// <summary>
            /// Pure presence test that, unlike the indexer, adds nothing.
            /// </summary>
            public bool ContainsID(Guid yID)
            {
                return _htListsByID.Contains(yID);
            }
        }

        /// <summary>
        /// Walks the whole tree, including the children of skipped nodes. Every unfilled node this
        /// instance owns goes once into the flat list and once under each of its IDs in the map.
        /// </summary>
        private void FillListForNodesWhichIAmZustaendig(SecurityItemAccessNode yNode,
            ListsByID yListsByID, ArrayList yAllNodesToComplete)
        {
            if (!yNode.Filled && IsDirectResponsibleForNode(yNode))
            {
                if (!yAllNodesToComplete.Contains(yNode))
                {
                    yAllNodesToComplete.Add(yNode);
                }
                if (yNode.HasObject)
                {
                    ArrayList alNodes = yListsByID[yNode.Object.ID]; // Neue Liste oder bereits vorhandene?
                    if (!alNodes.Contains(yNode))
                    {
                        alNodes.Add(yNode);
                    }
                }
                // Every owned node, with or without an object, is filed under its class ID, so
                // class-level assignments reach every node of the class.
                ArrayList alClasses = yListsByID[yNode.ObjectClass.ID];
                if (!alClasses.Contains(yNode))
                {
                    alClasses.Add(yNode);
                }
            }
            foreach (SecurityItemAccessNode childNode in yNode.Childs)
            {
                FillListForNodesWhichIAmZustaendig(childNode, yListsByID, yAllNodesToComplete);
            }
        }
        #endregion Ermittlung der Rechte

        private void EnsureRootNodeFullAccess()
        {
            // Builds an assignment with a fixed ID that grants Everyone FullAccess on the
            // SecurityRoot class with an empty item ID, then sets its rights to VOLLESROHR. The
            // fixed ID makes repeated calls address the same assignment.
            SecurityAssignment ass = SecurityAssignment.FromData(
                new Guid("{950889D1-7311-4240-B630-AFCA0B2E3435}"),
                SecurityPrinciples.Everyone.ID,
                Guid.Empty,
                SecurityObjectClasses.SecurityRoot.ID,
                Convert.ToInt64(RightsType.FullAccess),
                0, 0);
            ass.SetAccessRights(SecurityNodeAcessRights.VOLLESROHR);
            _securityAssignmentManager.SetAssignments(User.AdminUserID, new SecurityAssignment[] { ass });
        }


        #region Accessverwaltung
        /// <summary>
        /// Collects the distinct object and class IDs of all unfilled nodes this instance owns, in
        /// tree order. Children are visited below every node, owned or not.
        /// </summary>
        private void InternFillItemIDListForWhichIAmZustaendig(SecurityItemInfoAccessNode yNode,
           ArrayList yItemIDs)
        {
            if (!yNode.Filled && IsDirectResponsibleForNode(yNode))
            {
                if (yNode.HasObject)
                {
                    if (!yItemIDs.Contains(yNode.Object.ID))
                    {
                        yItemIDs.Add(yNode.Object.ID);
                    }
                }
                if (yNode.ObjectClass != null)
                {
                    if (!yItemIDs.Contains(yNode.ObjectClass.ID))
                    {
                        yItemIDs.Add(yNode.ObjectClass.ID);
                    }
                }
            }
            foreach (SecurityItemInfoAccessNode childNode in yNode.Childs)
            {
                InternFillItemIDListForWhichIAmZustaendig(childNode, yItemIDs);
            }
        }

        private void InternCompleteAccessNodesForInfo(SecurityItemInfoAccessNode yNodeToComplete,
            ListsByID yAssignmentsByItemID)
        {
            // For each owned, unfilled info node: attach the assignments stored for its object and
            // for its class. If neither list holds an Everyone entry and the class is outstanding,
            // add Everyone with VOLLESROHR. Then record the node's own rights and mark it Filled.
            if (!yNodeToComplete.Filled && IsDirectResponsibleForNode(yNodeToComplete))
            {
                Guid everyoneID = SecurityPrinciples.Everyone.ID;
                bool bJederGefunden = false;
                // ContainsID is tested before the indexer, so no empty list is created for an ID
                // without assignments.
                if (yNodeToComplete.HasObject && yAssignmentsByItemID.ContainsID(yNodeToComplete.Object.ID))
                {
                    ArrayList alObjectAssignments = yAssignmentsByItemID[yNodeToComplete.Object.ID];
                    if (alObjectAssignments != null)
                    {
                        yNodeToComplete.AddAssignments(
                            alObjectAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[]);
                        foreach (SecurityAssignment assignment in alObjectAssignments)
                        {
                            if (assignment.IdentityID == everyoneID)
                            {
                                bJederGefunden = true;
                                break;
                            }
                        }
                    }
                }
                if (yNodeToComplete.ObjectClass != null && yAssignmentsByItemID.ContainsID(yNodeToComplete.ObjectClass.ID))
                {
                    ArrayList alClassAssignments = yAssignmentsByItemID[yNodeToComplete.ObjectClass.ID];
                    if (alClassAssignments != null)
                    {
                        yNodeToComplete.AddAssignments(
                            alClassAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[]);
                        foreach (SecurityAssignment assignment in alClassAssignments)
                        {
                            if (assignment.IdentityID == everyoneID)
                            {
                                bJederGefunden = true;
                                break;
                            }
                        }
                    }
                }
                // Outstanding-Klassen ohne Regel für Jeder bekommen den Vollzugriff für Jeder
                if (yNodeToComplete.ObjectClass.IsOutstanding && !bJederGefunden)
                {
                    // bJederGefunden covers both the object list and the class list. An Everyone
                    // entry in either one suppresses this added full-access entry.
                    yNodeToComplete.EnsureAssignmentWithRights(everyoneID, SecurityNodeAcessRights.VOLLESROHR);
                }
                // The node's own rights only record DoNotInherit from Everyone. Granted is
                // DoNotInherit or Nothing, and Denied is always Nothing.
                // PerformExclusiveSecurityLock writes exactly such an Everyone assignment.
                RightsType grantFlags = RightsType.Nothing;
                foreach (SecurityAssignment assignment in yNodeToComplete.GetAssignmentsForIdentityInCurrentNode(SecurityPrinciples.Everyone.ID))
                {
                    if ((assignment.GrantedRights & RightsType.DoNotInherit) == RightsType.DoNotInherit)
                    {
                        grantFlags |= RightsType.DoNotInherit;
                        break;
                    }
                }
                yNodeToComplete.SetAccessRights(SecurityNodeAcessRights.FromRights(grantFlags, RightsType.Nothing));
                // Once Filled, the node is skipped by every later walk in this class, since they
                // all test Filled first.
                yNodeToComplete.SetFilled();
            }
            foreach (SecurityItemInfoAccessNode childNode in yNodeToComplete.Childs)
            {
                InternCompleteAccessNodesForInfo(childNode, yAssignmentsByItemID);
            }
        }

        /// <summary>
        /// Diese Methode ergänzt die Nodes um relevante Assignments.
        /// </summary>
        /// <param name="yNodesToComplete">Die Accessnodes die vervollständigt werden sollen.</param>
        /// <returns>Die vervollständigten Nodes.</returns>
        public SecurityItemInfoAccessNode CompleteAccessNodesForInfo(
            Guid ySessionID, 
            SecurityItemInfoAccessNode yNodesToComplete,
            ExceptionListener yListener)
        {
            // In a child, the parent fills its own nodes first. This instance then fills the nodes
            // it owns with the assignments of all identities in one query. The root finally
            // receives an Everyone VOLLESROHR entry if it has no Everyone assignment, so the tree
            // always shows a rule for Everyone at the top.
            SecurityItemInfoAccessNode returnVal = yNodesToComplete;
            ExceptionListener listener = yListener.NewSubListener("CompleteAccessNodesForInfo");
            try
            {
                if (!IsMaster)
                {// Nachfrage bei Boss
                    returnVal = ParentManager.CompleteAccessNodesForInfo(ySessionID, returnVal, listener);
                    listener.ThrowIfHasCatchedExceptions();
                }
                ArrayList itemIDs = new ArrayList();
                InternFillItemIDListForWhichIAmZustaendig(returnVal.RootNode as SecurityItemInfoAccessNode,
                    itemIDs);
                // Wenn es noch nicht ausgefüllte Notes gibt, diese besorgen
                if (itemIDs.Count > 0)
                {
                    // Runs only while owned, unfilled nodes remain. All assignments for their
                    // object and class IDs are fetched, for every identity.
                    SecurityAssignment[] assignments = _securityAssignmentManager.GetAssignmentsForItems(
                        itemIDs.ToArray(typeof(Guid)) as Guid[]);
                    ListsByID idLists = new ListsByID();
                    // nach IDs sortieren
                    foreach (SecurityAssignment assignment in assignments)
                    {
                        // Files the assignments by ItemID through the creating indexer, ready for
                        // the per-node lookup in InternCompleteAccessNodesForInfo.
                        idLists[assignment.ItemID].Add(assignment);
                    }
                    // eigentlicher Knotenzusammenbau
                    InternCompleteAccessNodesForInfo(returnVal.RootNode as SecurityItemInfoAccessNode, idLists);
                }
                // im Jeder-Knoten einen Vollzugriff eintragen
                SecurityItemInfoAccessNode evNode = returnVal.RootNode as SecurityItemInfoAccessNode;
                SecurityAssignment[] evAssigs = evNode.GetAssignmentsForIdentityInCurrentNode(SecurityPrinciples.Everyone.ID);
                if (evAssigs.Length == 0)
                {
                    evNode.EnsureAssignmentWithRights(
                        SecurityPrinciples.Everyone.ID,
                        SecurityNodeAcessRights.VOLLESROHR);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return returnVal;
        }
        #endregion Accessverwaltung
        #endregion Rechte/Zugriff auf Objekte

        #region Verwaltung von Assignments
        public int GetAssignmentCountOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, ExceptionListener yListener)
        {
            // A child's count is the parent's count plus its own; the master counts only its own.
            // This sum is the boundary between the two parts of the paged list below.
            int nAssignments = 0;
            if (!IsMaster)
            {
                nAssignments = ParentManager.GetAssignmentCountOfSecurityIdentity(ySessionID, yIdentityID, yListener);
            }
            nAssignments += _securityAssignmentManager.GetAssignmentCountForIdentities(yIdentityID);
            return nAssignments;
        }

        public SecurityAssignment[] GetAssignmentsOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, int yOffset, int yCount, ExceptionListener yListener)
        {
        	ArrayList alAssigments = new ArrayList();
            // Pages over a virtual list in which all parent assignments come first and this
            // instance's follow. Without Read and Execute on the SecurityAssignments outstanding
            // class, an empty array is returned.
            if (CheckRightsToAssignments(RightsType.Read | RightsType.Execute, ySessionID, yListener))
            {
				int parentCount = 0;
				if (!IsMaster)
				{
					alAssigments.AddRange(
						ParentManager.GetAssignmentsOfSecurityIdentity(ySessionID, yIdentityID, yOffset, yCount, yListener));
					parentCount = ParentManager.GetAssignmentCountOfSecurityIdentity(ySessionID, yIdentityID, yListener);
				}
				// Local assignments are appended only while the parent's page holds fewer than
				// yCount entries.
				if (alAssigments.Count < yCount)
				{ //Parent fend nicht aus.
					SecurityAssignment [] myAssigments = _securityAssignmentManager.GetAssignmentsForIdentities(yIdentityID);
					int anzuhaengend = yCount - alAssigments.Count;
					// Local offset: from = yOffset - parentCount, to = from + the missing count,
					// then from is clamped to 0 and to to the local length. Example: the parent
					// has 7 and delivers none for yOffset 8 and yCount 3, with 5 local
					// assignments. Then from = 1 and to = 4, so local items 1 to 3 fill virtual
					// positions 8 to 10.
					int from = yOffset - parentCount;
					int to = from + anzuhaengend;
					if (from <0)
					{
						from = 0;
					}
					if (to > myAssigments.Length)
					{
						to = myAssigments.Length;
					}
					// When the offset lies beyond the end, from is not below the clamped to, and
					// nothing is added.
					if (to > from)
					{
						for (int i = from; i < to; i++)
						{
							alAssigments.Add(myAssigments[i]);
						}
					}
				}
            }
			return alAssigments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
        }


		public SecurityAssignment[] GetResolvedAssignmentsOfSecurityIdentity(Guid ySessionID, Guid yIdentityID, int yOffset, int yCount, ExceptionListener yListener)
		{
			// Same paging as GetAssignmentsOfSecurityIdentity, except that each local assignment
			// gets its Tag set to the item from Resolve before it is added. The parent part comes
			// from the parent's own resolved variant.
			ArrayList alAssigments = new ArrayList();
			if (CheckRightsToAssignments(RightsType.Read | RightsType.Execute, ySessionID, yListener))
			{
				int parentCount = 0;
				if (!IsMaster)
				{
					alAssigments.AddRange(
						ParentManager.GetResolvedAssignmentsOfSecurityIdentity(ySessionID, yIdentityID, yOffset, yCount, yListener));
					parentCount = ParentManager.GetAssignmentCountOfSecurityIdentity(ySessionID, yIdentityID, yListener);
				}
				if (alAssigments.Count < yCount) 
				{ //Parent fend nicht aus.
					SecurityAssignment [] myAssigments = _securityAssignmentManager.GetAssignmentsForIdentities(yIdentityID);
					int anzuhaengend = yCount - alAssigments.Count;
					int from = yOffset - parentCount;
					int to = from + anzuhaengend;
					if (from <0)
					{
						from = 0;
					}
					if (to > myAssigments.Length)
					{
						to = myAssigments.Length;
					}
					if (to > from) 
					{
						// classtable caches class lookups per call, keyed by ClassID, so FindByID
						// runs once per distinct class in the page. A null result is stored but
						// reads back as null, so its lookup repeats.
						Hashtable classtable = new Hashtable();
						for (int i = from; i < to; i++)
						{
							SecurityAssignment assignment = myAssigments[i];
							// Resolven und tag befüllen
							SecurityObjectClass amClass = classtable[assignment.ClassID]
								as SecurityObjectClass;
							if (amClass == null) 
							{
								amClass = SecurityObjectClasses.FindByID(assignment.ClassID);
								classtable[assignment.ClassID] = amClass;
							}
							assignment.Tag = Resolve(assignment.ItemID, amClass);
							alAssigments.Add(assignment);
						}
					}
				}
			}
			return alAssigments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
		}

        /// <summary>
        /// Diese Methode schreibt die übergebenen Berechtigungen in die Datenbank. Berechtigungen,
        /// für deren Klasse der übergeordnete Manager zuständig ist, werden an diesen weitergereicht.
        /// </summary>
        /// <param name="yAssignments">Die zu schreibenden Berechtigungen.</param>
        public bool WriteSecurityAssignments(Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            // In a child, assignments of classes it does not own are split off and sent to the
            // parent in one call. If that call fails, nothing is written locally and false is
            // returned. The rest is written with SetAssignments. The master writes everything
            // locally.
            var writeSecurityAssignments = false;
            ExceptionListener listener = yListener.NewSubListener("WriteSecurityAssignments");
            try
            {
                var assignments = new List<SecurityAssignment>(yAssignments);
                if (!IsMaster)
                {
                    var remoteSecurityAssignment = new List<SecurityAssignment>();
                    foreach (var securityAssignment in yAssignments)
                    {
                        if (!IsDirectResponsibleForClass(securityAssignment.ClassID))
                        {
                            remoteSecurityAssignment.Add(securityAssignment);
                            // The removal works on the copy in assignments, so the loop over
                            // yAssignments is not disturbed.
                            assignments.Remove(securityAssignment);
                        }
                    }
                    if (remoteSecurityAssignment.Count > 0 &&
                        !ParentManager.WriteSecurityAssignments(ySessionID, listener,
                            remoteSecurityAssignment.ToArray()))
                    {
                        return false;
                    }
                }
                writeSecurityAssignments = _securityAssignmentManager.SetAssignments(ySessionID,
                    assignments.ToArray());
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return writeSecurityAssignments;
        }

        /// <summary>
        /// Diese Methode ersetzt die Berechtigungen eines Elements durch die übergebenen.
        /// </summary>
        /// <param name="yAssignments">
        /// Die Berechtigungen, die nach der Aktion dem Element zustehen sollen.
        /// </param>
        public bool ReplaceAssignmentsForItem
            (Guid yItemID, Guid yItemClassID, Guid ySessionID, ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            // Forwarding rule shared by several methods: only a child forwards, and only for
            // classes it does not own. The master handles every class itself.
            if ((!IsDirectResponsibleForClass(yItemClassID)) && (!IsMaster))
            {
                return ParentManager.ReplaceAssignmentsForItem(yItemID, yItemClassID, ySessionID, yListener, yAssignments);
            }
            return _securityAssignmentManager.ReplaceAssignmentsForItem(yItemID, yItemClassID, ySessionID, yListener, yAssignments);
        }

        /// <summary>
        ///  Entfernen von Assignments, falls sich explizite Rechte auf Installationsebene bzw. 
        ///  unmittelbarer MasterSicht befinden
        /// </summary>
        /// <param name="ySessionID">ID der aktuellen Session</param>
        /// <param name="yListener">ExceptionListener</param>
        /// <param name="yAssignmentIDs">IDs der zu löschenden SecurityAssignments</param>
        public bool RemoveAssignments(Guid ySessionID, ExceptionListener yListener, 
            params Guid[] yAssignmentIDs)
        {
            // In a child, the parent removes first, and && skips the local removal when that
            // failed; the master starts from true. The result is true only when both steps
            // succeeded and no error was recorded.
            bool isRemoved = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignments");
            try
            {
                if (!IsMaster)
                {
                    isRemoved = ParentManager.RemoveAssignments(ySessionID, listener,
                        yAssignmentIDs);
                }
                else
                {
                    isRemoved = true;
                }
                isRemoved =  isRemoved && _securityAssignmentManager.RemoveAssignments(ySessionID,
                        yAssignmentIDs);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return isRemoved && !listener.HasCatchedExceptions;
        }

        /// <summary>
        ///  Entfernen von Assignments, falls sich explizite Rechte auf Installationsebene bzw. 
        ///  unmittelbarer MasterSicht befinden
        /// </summary>
        /// <param name="ySessionID">ID der aktuellen Session</param>
        /// <param name="yListener">ExceptionListener</param>
        /// <param name="yIdentityIDs">IDs der SecurityIdentities, von denen alle zugehörigen SecurityAssignments
        /// gelöscht werden sollen</param>
        public bool RemoveAssignmentsForIdentities(Guid ySessionID, ExceptionListener yListener, 
            params Guid[] yIdentityIDs)
        {
            // Same two-step scheme as RemoveAssignments, keyed by identity: the parent first in a
            // child, then this instance's store. Any recorded error makes the result false.
            bool isRemoved = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignmentsForIdentities");
            try
            {
                if (!IsMaster)
                {
                    isRemoved = ParentManager.RemoveAssignmentsForIdentities(ySessionID, listener,
                        yIdentityIDs);
                }
                else
                {
                    isRemoved = true;
                }
                isRemoved =  isRemoved && _securityAssignmentManager.RemoveAssignmentsForIdentities(ySessionID,
                        yIdentityIDs);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return isRemoved && !listener.HasCatchedExceptions;
        }

        /// <summary>
        ///  Entfernen von Assignments, falls sich explizite Rechte auf Installationsebene bzw. 
        ///  unmittelbarer MasterSicht befinden
        /// </summary>
        /// <param name="ySessionID">ID der aktuellen Session</param>
        /// <param name="yListener">ExceptionListener</param>
        /// <param name="yItemIDs">IDs der SecurityItems, zu denen alle SecurityAssignments gelöscht werden sollen</param>
        public bool RemoveAssignmentsForItems(Guid ySessionID, ExceptionListener yListener, 
            params Guid[] yItemIDs)
        {
            // Same two-step scheme, keyed by item ID. EnsureInheritedSecurity uses the local
            // manager directly instead of this method, so it removes only locally.
            bool isRemoved = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignmentsForItems");
            try
            {
                if (!IsMaster)
                {
                    isRemoved = ParentManager.RemoveAssignmentsForItems(ySessionID, listener,
                        yItemIDs);
                }
                else
                {
                    isRemoved = true;
                }
                isRemoved =  isRemoved && _securityAssignmentManager.RemoveAssignmentsForItems(ySessionID,
                        yItemIDs);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return isRemoved && !listener.HasCatchedExceptions;
        }

        /// <summary>
        ///  Entfernen von Assignments, falls sich explizite Rechte auf Installationsebene bzw. 
        ///  unmittelbarer MasterSicht befinden
        /// </summary>
        /// <param name="ySessionID">ID der aktuellen Session</param>
        /// <param name="yListener">ExceptionListener</param>
        /// <param name="yClassIds">IDs der SecurityClasses, zu denen alle SecurityAssignments gelöscht werden sollen</param>
        public bool RemoveAssignmentsForItemsOfClasses(Guid ySessionID, ExceptionListener yListener, 
            params Guid[] yClassIds)
        {
            // Same two-step scheme for whole classes: every assignment of items in the given
            // classes goes, first in the parent and then locally.
            bool isRemoved = false;
            ExceptionListener listener = yListener.NewSubListener("RemoveAssignmentsForItemsOfClasses");
            try
            {
                if (!IsMaster)
                {
                    isRemoved = ParentManager.RemoveAssignmentsForItemsOfClasses(ySessionID, listener,
                        yClassIds);
                }
                else
                {
                    isRemoved = true;
                }
                isRemoved =  isRemoved && _securityAssignmentManager.RemoveAssignmentsForItemsOfClasses(ySessionID,
                        yClassIds);
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return isRemoved && !listener.HasCatchedExceptions;
        }

        /// <summary>
        /// Replaces all assignments of one identity within a class. The mandant login rows are
        /// saved through this method with the Mandanten class.
        /// </summary>
        public bool ReplaceAssignmentsForIdentityAndOutstandingClass
            (Guid yIdentityID, Guid yItemClassID, Guid ySessionID, 
            ExceptionListener yListener, params SecurityAssignment[] yAssignments)
        {
            if ((!IsDirectResponsibleForClass(yItemClassID)) && (!IsMaster))
            {
                return ParentManager.ReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID, yItemClassID, ySessionID, yListener, yAssignments);
            }
            return _securityAssignmentManager.ReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID, yItemClassID, ySessionID, yListener, yAssignments);
        }

        public bool EnsureInheritedSecurity(Guid ySessionID, SecurityItemAccessNode yNode, ExceptionListener yListener)
        {
            // Resets a node to inherited security by deleting every assignment on its item. The
            // caller must effectively hold Read, New, Delete, Write and Execute on the node.
            if (!IsMaster && !IsDirectResponsibleForNode(yNode))
            {
                return ParentManager.EnsureInheritedSecurity(ySessionID, yNode, yListener);
            }
            bool isRemoved = false;
            ExceptionListener listener = yListener.NewSubListener("PerformExclusiveSecurityLock");
            try
            {
                ClientSessionContext session = GetSessionContext(ySessionID);
                // The rights check runs on a serialized deep clone, so completing access rights
                // never changes the caller's node. CompleteAccessNodes returns the clone's node,
                // and that node is probed.
                SecurityItemAccessNode checkNode = DeepCloner.CloneWithSerialize<SecurityItemAccessNode>(yNode);
                checkNode = CompleteAccessNodes(checkNode, session.UserId, listener);
                // Nur wer alle Rechte auf dem Knoten hat, darf die Rechte zurücksetzen
                if (!checkNode.IsEffectiveGranted(RightsType.Read))
                {
                    // The five probes run in a fixed order, and the first missing right decides
                    // which violation code is raised.
                    throw new SecurityViolationException(0xF0000501);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.New))
                {
                    throw new SecurityViolationException(0xF0000502);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Delete))
                {
                    throw new SecurityViolationException(0xF0000505);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Write))
                {
                    throw new SecurityViolationException(0xF0000504);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Execute))
                {
                    throw new SecurityViolationException(0xF0000007);
                }
                // A class-only node has an empty ObjectID, so its class ID becomes the item whose
                // assignments are removed.
                Guid itemID = yNode.ObjectID;
                if (itemID == Guid.Empty)
                {
                    itemID = yNode.ObjectClassID;
                }
                // Deletes in this instance's store only. The forwarding test at the top already
                // sent parent-owned nodes to the parent.
                isRemoved = _securityAssignmentManager.RemoveAssignmentsForItems(ySessionID, itemID);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return isRemoved;
        }

        public bool PerformExclusiveSecurityLock(Guid ySessionID, SecurityItemAccessNode yNode, ExceptionListener yListener)
        {
            // After the same five-right check as EnsureInheritedSecurity, replaces every
            // assignment on the item with two new ones. The calling user gets FullAccess, and
            // Everyone gets a DoNotInherit grant.
            if (!IsMaster && !IsDirectResponsibleForNode(yNode))
            {
                return ParentManager.PerformExclusiveSecurityLock(ySessionID, yNode, yListener);
            }
            bool isLocked = false;
            ExceptionListener listener = yListener.NewSubListener("PerformExclusiveSecurityLock");
            try
            {
                ClientSessionContext session = GetSessionContext(ySessionID);
                SecurityItemAccessNode checkNode = DeepCloner.CloneWithSerialize<SecurityItemAccessNode>(yNode);
                // As in EnsureInheritedSecurity, the check works on a deep clone so the caller's
                // tree stays unchanged.
                checkNode = CompleteAccessNodes(checkNode, session.UserId, listener);
                // Nur wer alle Rechte auf dem Knoten hat, darf ihn exklusiv sperren
                if (!checkNode.IsEffectiveGranted(RightsType.Read))
                {
                    throw new SecurityViolationException(0xF0000501);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.New))
                {
                    throw new SecurityViolationException(0xF0000502);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Delete))
                {
                    throw new SecurityViolationException(0xF0000505);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Write))
                {
                    throw new SecurityViolationException(0xF0000504);
                }
                if (!checkNode.IsEffectiveGranted(RightsType.Execute))
                {
                    throw new SecurityViolationException(0xF0000007);
                }
                Guid itemID = yNode.ObjectID;
                if (itemID == Guid.Empty)
                {
                    itemID = yNode.ObjectClassID;
                }
                ArrayList alAssignments = new ArrayList();
                // Der Aufrufer bekommt alle Rechte
                SecurityAssignment userAssignment = SecurityAssignment.NewAssignment();
                // The caller's assignment targets the same item and class as the Everyone
                // assignment below, so the replace covers both on one item.
                userAssignment.ClassID = yNode.ObjectClassID;
                userAssignment.IdentityID = session.UserId;
                userAssignment.ItemID = itemID;
                userAssignment.GrantedRights = RightsType.FullAccess;
                userAssignment.DeniedRights = RightsType.Nothing;
                alAssignments.Add(userAssignment);
                // Jeder erbt nichts mehr
                SecurityAssignment everyoneAssignment = SecurityAssignment.NewAssignment();
                everyoneAssignment.ClassID = yNode.ObjectClassID;
                everyoneAssignment.IdentityID = SecurityPrinciples.Everyone.ID;
                everyoneAssignment.ItemID = itemID;
                everyoneAssignment.GrantedRights = RightsType.DoNotInherit;
                everyoneAssignment.DeniedRights = RightsType.Nothing;
                alAssignments.Add(everyoneAssignment);
                // Goes through the public ReplaceAssignmentsForItem, so the class ownership rule
                // decides again where the new pair is stored.
                isLocked = ReplaceAssignmentsForItem(itemID, yNode.ObjectClassID, ySessionID, listener,
                    alAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[]);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return isLocked;
        }

        #endregion Verwaltung von Assignments

        #region Outstanding-Verwaltung
        /// <summary>√
        /// Diese Methode setzt Rechte für eine Outstanding-Klasse.
        /// </summary>
        /// <param name="yClassID">ID der Klasse (muß derem Flag gesetzt sein).</param>
        /// <param name="yIdentityID">User/Gruppen-ID</param>
        /// <param name="yAccessRights">Zu setzendes Objekt NULL um Rechte zu löschen</param>
        /// <param name="yListener">Fehlerlistener</param>
        /// <returns>true, wenn das Setzen der Rechte geglückt ist.</returns>
        public bool SetOutstandingClassRights(Guid ySessionID, Guid yClassID, Guid yIdentityID,
            SecurityNodeAcessRights yAccessRights, ExceptionListener yListener)
        {
            // Sets one identity's rights on an outstanding class, stored as an assignment with an
            // empty ItemID. Returns false both when nothing changed and on any error.
            if ((!IsDirectResponsibleForClass(yClassID)) && (!IsMaster))
            {
                return ParentManager.SetOutstandingClassRights(ySessionID, yClassID, yIdentityID, yAccessRights, yListener);
            }
            bool bToReturn = false;
            ExceptionListener listener = yListener.NewSubListener("SetOutstandingClassRights");
            // Inside the try, GetSessionContext is called only for its checks. An invalid session
            // throws and ends the method with false.
            try
            {
                // session aufrufen
                GetSessionContext(ySessionID);
                SecurityObjectClass outstandingClass = SecurityObjectClasses.FindByID(yClassID);
                if (outstandingClass.IsOutstanding == false)
                {
                    throw new SecurityViolationException(0xFFFFFFFE,
                        "Die Klasse " + outstandingClass.Name + " ist keine Outstanding-Klasse !!!");
                }
                // Soll ja nur für eine IdentityID gelten
                SecurityAssignment[] assignments =
                    _securityAssignmentManager.GetAssignmentsForClassItemAndIdentity(yClassID, yIdentityID);
                SecurityAssignment assignment = null;
                // The first existing class-level assignment for the identity is reused. Otherwise
                // a new one with an empty ItemID is prepared in memory.
                if (assignments.Length != 0)
                {
                    assignment = assignments[0];
                }
                else
                {
                    // Falls gar nichts, dann einen Assignment-Neuen mit dieser Info vorbereiten.
                    assignment = SecurityAssignment.NewAssignment();
                    assignment.ItemID = Guid.Empty;
                    assignment.ClassID = yClassID;
                    assignment.IdentityID = yIdentityID;
                }
                // When the new rights equal the stored ones, there is no write and no right check,
                // and the result stays false.
                if (yAccessRights != assignment.GetAccessRights())
                {
                    assignment.SetAccessRights(yAccessRights);
                    // Neue explizite Outstanding-Rechte in die Datenbank übernehmen.
                    // ZUERST PRÜFEN, ob das Recht auf die Assignments vorhanden ist
                    if (!CheckRightsToAssignments(RightsType.New, ySessionID, listener))
                    {
                        // The check on the assignments comes after the comparison, so a call that
                        // changes nothing needs no right. Storing requires New on the
                        // SecurityAssignments class.
                        throw new SecurityViolationException(0xF0000001);
                    }
                    bToReturn = _securityAssignmentManager.ReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID,
                        yClassID,
                        ySessionID,
                        listener,
                        assignment);

                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            if (listener.HasCatchedExceptions)
            {
                bToReturn = false;
            }
            return bToReturn;
        }

        public SecurityNodeAcessRights GetOutstandingClassRights(
            Guid yClassID,
            Guid ySessionID,
            ExceptionListener yListener)
        {
            // Short form for the session's own user: Guid.Empty is replaced by the session user in
            // the full overload.
            return GetOutstandingClassRights(yClassID, Guid.Empty, ySessionID, yListener);
        }

        /// <summary>√
        /// Damit können die Rechte auf den Outstandingklassen ermittelt werden.
        /// </summary>
        /// <param name="yClassID">ID der Outstandingklasse.</param>
        /// <param name="yIdentityID">UserID/GruppenID für die das Recht ermittelt werden soll</param>
        /// <param name="ySessionID">Sessionkennung der Session des Datenbasisbesitzers</param>
        /// <param name="yListener">Werden Fehler in Outstanding Rechten gemacht steht es hier</param>
        /// <returns>Rechte die vorhanden sind. NULL wenn Fehler.</returns>
        public SecurityNodeAcessRights GetOutstandingClassRights(
            Guid yClassID,
            Guid yIdentityID,
            Guid ySessionID,
            ExceptionListener yListener)
        {
            // Evaluation order: resolve the identity, require Read on SecurityAssignments when
            // asking about someone else, and validate the class. Supervisor rights and
            // Administrators membership then short-cut to VOLLESROHR. Otherwise the class
            // assignments of all dependent identities are merged in two stages, as in
            // InternGetDirectAccessRights. Returns null on any error.
            if ((!IsDirectResponsibleForClass(yClassID)) && (!IsMaster))
            {
                return ParentManager.GetOutstandingClassRights(yClassID, yIdentityID, ySessionID, yListener);
            }
            Guid identityID = yIdentityID;
            SecurityNodeAcessRights rechte = new SecurityNodeAcessRights();
            ExceptionListener listener = yListener.NewSubListener("SetOutstandingClassRights");
            try
            {
                ClientSessionContext session = GetSessionContext(ySessionID);
                if (identityID == Guid.Empty)
                {
                    identityID = session.UserId;
                }
                // prüfen ob wir überhaupt was zu sehen bzw. zu arbeiten haben
                if (identityID != session.UserId)
                {
                    // CheckRightsToAssignments calls this method for the SecurityAssignments class
                    // through the short form. There the identity is the session user, so this
                    // branch is skipped and the check does not recurse.
                    if (!CheckRightsToAssignments(RightsType.Read, ySessionID, listener))
                    {// Soll im Endeffekt die Möglichkeit unterbanden werden, auf remote Benutzerrechte 
                        // zugreifen und evt. verändern zu können für die dieser jenige auf gar keinen Fall die 
                        // Rechte hat.
                        throw new SecurityViolationException(0xF0000003);
                    }
                }
                // Unknown and non-outstanding classes both raise a violation, caught below, so the
                // result becomes null.
                SecurityObjectClass cls = SecurityObjectClasses.FindByID(yClassID);
                if (cls == null)
                {
                    throw new SecurityViolationException(0xFFFFFFFE,
                        "Die Klasse mit der ID " + yClassID.ToString() + " ist keine bekannte Klasse !!!");
                }
                if (cls.IsOutstanding == false)
                {
                    throw new SecurityViolationException(0xFFFFFFFE,
                        "Die Klasse " + cls.Name + " ist keine Outstanding-Klasse !!!");
                }
                if (HasSupervisorRightOrIsSupervisor(identityID))
                {
                    return SecurityNodeAcessRights.VOLLESROHR;
                }
                bool isUser = IsUserIdentity(identityID);
                // Die IDs bzw. Identifikationen der direkten und vererbten Gruppen
                // auslesen.
                Guid[] nodeOwnerIDs = GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, identityID);
                // wenn vom Adminstrator angefragt, Ausstieg mit Vollrechten!
                if (EsIstEinAdministratorDabei(nodeOwnerIDs))
                {
                    // An Administrators member among the dependent IDs returns full rights before
                    // any assignment is read.
                    return SecurityNodeAcessRights.VOLLESROHR;
                }
                // Fetches the class-level assignments of this class for every dependent ID. The
                // identity's own assignments are included, because Guid.Empty excluded nothing.
                SecurityAssignment[] assignments =
                    _securityAssignmentManager.GetAssignmentsForClassItemAndIdentity(yClassID, nodeOwnerIDs);
                // Durchlaufe die Assignments bzw. die Liste der Assignments und überlager die Funktionsrechte
                bool bLookForEveryone = false;
                // A single pass both detects an Everyone assignment and merges the non-user
                // assignments flat.
                foreach (SecurityAssignment assignment in assignments)
                {
                    if (assignment.IdentityID == SecurityPrinciples.Everyone.ID)
                    {
                        bLookForEveryone = true;
                    }
                    if (isUser == false || assignment.IdentityID != identityID)
                    {
                        rechte = rechte.CombineFlatMaximal(assignment.GetAccessRights());
                    }
                }
                if (isUser)
                {
                    SecurityNodeAcessRights acTemp = new SecurityNodeAcessRights();
                    //jetzt noch die explizite Vereinigung der eigenen in die der Parent-Rechte hinein mischen.
                    foreach (SecurityAssignment assignment in assignments)
                    {
                        if (assignment.IdentityID == identityID)
                        {
                            acTemp = acTemp.CombineFlatMaximal(
                                assignment.GetAccessRights());
                        }
                    }
                    rechte = rechte.CombineInheritedAsParent(acTemp);
                }
                // With no Everyone rule among the fetched assignments, the class counts as open.
                // VOLLESROHR is merged in, in line with the outstanding default in
                // CompleteAccessNodes.
                if (bLookForEveryone == false)
                {
                    rechte = rechte.CombineFlatMaximal(SecurityNodeAcessRights.VOLLESROHR);
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            if (listener.HasCatchedExceptions)
            {
                rechte = null;
            }
            return rechte;
        }
        #endregion Outstanding-Verwaltung

        /// <summary>
        /// True for the supervisor ID, or for any ID whose combined function rights grant the
        /// supervisor right, as evaluated by IsFunctionGranted.
        /// </summary>
        public bool HasSupervisorRightOrIsSupervisor(Guid yIdentityID)
        {
            if (EsIstSeineMajestaetDerSuperVisor(yIdentityID))
            {
                return true;
            }
            return IsFunctionGranted(FunctionRightDefinition.SupervisorRight, yIdentityID);
        }

        /// <summary>
        /// Checks supervisor rights first, then Administrators membership anywhere in the dependent
        /// IDs.
        /// </summary>
        public bool HasAdministratorRights(Guid yIdentityID)
        {
            if (HasSupervisorRightOrIsSupervisor(yIdentityID))
            {
                return true;
            }
            Guid[] nodeOwnerIDs = GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, yIdentityID);
            if (EsIstEinAdministratorDabei(nodeOwnerIDs))
            {
                return true;
            }
            return false;
        }

        public bool HasSessionAdministratorRights(Guid ySessionID)
        {
            // Any exception, such as from an invalid session, is swallowed and yields false.
            bool ret = false;
            try
            {
                ret = HasAdministratorRights(GetSessionContext(ySessionID).UserId);
            }
            catch
            {

            }
            return ret;
        }

        public bool IsFunctionGranted(FunctionRightDefinition yFRD, Guid yIdentityID)
        {
            // Routes through FunctionRightManager, so a child asks its provider's manager and the
            // master asks itself.
            return FunctionRightManager.UserDarf(yIdentityID, yFRD);
        }

        public bool IsLoginGranted(Guid yMandantenInfoID, Guid yIdentityID, SecurityLayerType yTransportLayer)
        {
            // The supervisor ID may log in anywhere and passes before any forwarding, even in a
            // child.
            if (yIdentityID == User.AdminUserID)
            {
                return true;
            }
            if (!IsMaster)
            {
                return ParentManager.IsLoginGranted(yMandantenInfoID, yIdentityID, yTransportLayer);
            }
            // For web service layers, a user is loaded to test its group. For a non-user ID, no
            // user is loaded, so such an ID always fails on those layers.
            bool bIsUser = IsUserIdentity(yIdentityID);
            bool needsWebServiceGroupTest = yTransportLayer == SecurityLayerType.WebServiceTransport || yTransportLayer == SecurityLayerType.WebServiceApplication;
            User user = null;
            if (needsWebServiceGroupTest && bIsUser)
            {
                ExceptionListener listener = new ExceptionListener("GetUser");
                user = UserAndGroupManagerInMaster.GetUser(yIdentityID, listener);
                listener.DebugLogIfCatchedExceptions(_logChannel);
            }
            // The layer group tests run before the administrator test, so administrator rights do
            // not exempt a web service login from group membership.
            switch (yTransportLayer)
            {
                case SecurityLayerType.WebServiceTransport:
                    if (user == null || !user.MemberOf.ContainsID(SecurityPrinciples.WebServiceTransport.ID))
                    {
                        return false;
                    }
                    break;
                case SecurityLayerType.WebServiceApplication:
                    if (user == null || !user.MemberOf.ContainsID(SecurityPrinciples.WebServiceUsers.ID))
                    {
                        return false;
                    }
                    break;
                default:
                    break;
            }
            // Administrators and supervisor-right holders pass on every layer they got this far
            // on, without any mandant assignment.
            if (HasAdministratorRights(yIdentityID))
            {
                return true;
            }
            // The mandant's assignments are fetched for the identity and all dependent identities.
            // The mandant ID serves as the item ID.
            Guid[] nodeOwnerIDs = GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, yIdentityID);
            SecurityAssignment[] assignments =
                _securityAssignmentManager.GetAssignmentsForItemAndIdentity(
                new Guid[] { yMandantenInfoID }, nodeOwnerIDs);
            DebugLog.WriteLine(_logChannel, "Abhängige IDs von User {0}: {1}",
                yIdentityID, CommaSeparated.GetList(nodeOwnerIDs));
            ArrayList allAssignments = new ArrayList(assignments);
            Guid everyoneID = SecurityPrinciples.Everyone.ID;
            bool everyoneAssignmentExists = false;
            foreach (SecurityAssignment assignment in allAssignments)
            {
                if (assignment.IdentityID == everyoneID)
                {
                    everyoneAssignmentExists = true;
                }
            }
            // The synthetic Everyone assignment exists only in this in-memory list and is never
            // stored. It takes part in the merge below like a stored one, which carries the
            // initial state into the result.
            if (!everyoneAssignmentExists)
            {// Ohne Berechtigung für JEDER gilt der INITIALFALL: der Zugriff wird explizit freigegeben,
                // damit niemand (auch kein Administrator) ausgesperrt werden kann.
                DebugLog.WriteLine(_logChannel, "Da für die Gruppe JEDER keine einzige Berechtigung existiert, wird " +
                    "der INITIALFALL angenommen und ein Securityassignment, welches den Zugriff explizit freigibt, " +
                    "hier künstlich generiert.");
                SecurityAssignment assigment = SecurityAssignment.NewAssignment();
                assigment.ClassID = SecurityObjectClasses.Mandanten.ID;
                SecurityNodeAcessRights rights =
                    new SecurityNodeAcessRights();
                assigment.SetGranted(RightsType.Execute);
                assigment.IdentityID = everyoneID;
                assigment.ItemID = yMandantenInfoID;
                allAssignments.Add(assigment);
            }
            SecurityNodeAcessRights rightsTotal =
                new SecurityNodeAcessRights();
            rightsTotal.DeniedAccessRights = 0;
            rightsTotal.GrantedAccessRights = 0;
            foreach (SecurityAssignment assignment in allAssignments)
            {
                // First stage: every assignment except a user's own is merged flat. For a group,
                // its own assignments are merged here as well.
                if (!bIsUser || assignment.IdentityID != yIdentityID)
                {
                    rightsTotal = rightsTotal.CombineFlatMaximal(
                        assignment.GetAccessRights());
                    DebugLog.WriteLine(_logChannel, "SecurityAssignment IdentityID {0}, ItemID {1},  granted {2} -> effektiveRights {3}",
                        assignment.IdentityID, assignment.ItemID, assignment.GrantedRights, rightsTotal.GrantedAccessRights);
                }
            }
            // Second stage for users: their own assignments are merged separately and laid over
            // the first stage with CombineInheritedAsParent, as in InternGetDirectAccessRights.
            if (bIsUser)
            {
                //jetzt noch die explizite Vereinigung der eigenen in die der Parent-Rechte hinein mischen.
                SecurityNodeAcessRights acTemp = new SecurityNodeAcessRights();
                acTemp.DeniedAccessRights = 0;
                acTemp.GrantedAccessRights = 0;
                foreach (SecurityAssignment assignment in allAssignments)
                {
                    if (assignment.IdentityID == yIdentityID)
                    {
                        acTemp = acTemp.CombineFlatMaximal(assignment.GetAccessRights());
                        DebugLog.WriteLine(_logChannel, "SecurityAssignment IdentityID {0}, ItemID {1},  granted {2} -> effektiveRights {3}",
                            assignment.IdentityID, assignment.ItemID, assignment.GrantedRights, rightsTotal.GrantedAccessRights);
                    }
                }
                rightsTotal = rightsTotal.CombineInheritedAsParent(acTemp);
            }
            // Only the Execute bit of the final merge decides the login.
            return rightsTotal.IsGranted(RightsType.Execute);
        }

        public bool IsLoginGranted(MandantenInfo yMandantenInfo, Guid yIdentityID, SecurityLayerType yLayer)
        {
            // Overload that reads only the mandant's ID.
            return IsLoginGranted(yMandantenInfo.ID, yIdentityID, yLayer);
        }

        public bool IsUserAllowedToUseMandant(Guid yUserId, Guid yMandantId, SecurityLayerType yLayer)
        {
            // Check chain: the supervisor ID passes; the supervisor right passes except on web
            // service layers; the system mandant also needs SystemmandantRight; IsLoginGranted
            // decides last. Example: a web service login with the supervisor right reaches
            // IsLoginGranted and must still pass the layer group test there.
            if (!IsMaster)
            {
                return ParentManager.IsUserAllowedToUseMandant(yUserId, yMandantId, yLayer);
            }
            if (yUserId == User.AdminUserID)
            {
                return true;
            }
            // Auf den Webservice-Schichten genügt das Supervisor-Recht nicht
            bool supervisorGenuegt = true;
            if (yLayer == SecurityLayerType.WebServiceTransport || yLayer == SecurityLayerType.WebServiceApplication)
            {
                supervisorGenuegt = false;
            }
            if (supervisorGenuegt && IsFunctionGranted(FunctionRightDefinition.SupervisorRight, yUserId))
            {
                return true;
            }
            if (yMandantId == MandantenInfo.SystemMandant.ID && !IsFunctionGranted(FunctionRightDefinition.SystemmandantRight, yUserId))
            {
                return false;
            }
            if (!IsLoginGranted(yMandantId, yUserId, yLayer))
            {
                return false;
            }
            return true;
        }

        public bool IsInitialGrantAllState(ExceptionListener yListener)
        {
            // True exactly while Everyone has no stored assignment of any class. A null array from
            // the reader does not count as the initial state.
            bool isInitial = false;
            ExceptionListener listener = new ExceptionListener("IsInitialgrantAllState");
            try
            {
                // Solange für Jeder keine Berechtigungen existieren, ist alles freigegeben
                SecurityAssignment[] assignments = SecurityAssignmentReader.GetAssignmentsForIdentities(SecurityPrinciples.Everyone.ID);
                if (assignments != null && assignments.Length == 0)
                {
                    isInitial = true;
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            finally
            {
                // Errors are copied into the caller's listener in finally, whatever path the
                // method took.
                listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return isInitial;
        }

        public bool HasAnyLizenz(Guid[] yLizenzItemIDs)
        {
            // License questions are answered by the master's license manager; a child relays them.
            if (IsMaster)
            {
                return LizenzManager.HasAnyLizenz(yLizenzItemIDs);
            }
            return ParentManager.HasAnyLizenz(yLizenzItemIDs);
        }

        public MandantenInfo[] GetAvailableMandanten(string yLanguageCulture)
        {
            // Read from the license manager of whichever provider is set, without an IsMaster
            // branch.
            return LizenzManager.GetAvailableMandanten(yLanguageCulture);
        }


        /// <summary>
        /// Lädt die Informationen der angegebenen Ressource im übergebenen Zugriffsbaum
        /// </summary>
        public SecurityItemInfo LoadItemInfo(Guid ySessionID, Guid yItemID,
            Guid yItemClassID, SecurityItemAccessNode yNode)
        {
            // Wrapper that logs errors from the listener overload and returns the info, or null.
            ExceptionListener listener = new ExceptionListener("GetItemInfo");
            SecurityItemInfo info = LoadItemInfo(ySessionID, yItemID, yItemClassID, yNode, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine("Fehler beim Ermitteln der SecurityItemInfo:\r\n{0}", listener);
            }
            return info;
        }

        /// <summary>
        /// Lädt die Informationen der angegebenen Ressource im übergebenen Zugriffsbaum
        /// </summary>
        public SecurityItemInfo LoadItemInfo(Guid ySessionID, Guid yItemID,
            Guid yItemClassID, SecurityItemAccessNode yNode, ExceptionListener yListener)
        {
            // Builds the info view of an item. The access node tree becomes info nodes completed
            // with all assignments. The identities on the item's node and on the ancestors it
            // inherits from are collected, together with Everyone and all their dependent
            // identities, and loaded in one call.
            SecurityItemInfo info = null;
            ExceptionListener listener = yListener.NewSubListener("GetItemInfo");
            try
            {
                SecurityItemInfoAccessNode root = SecurityItemInfoAccessNode.CreateFromAccessNodeAndReturnRootNode(yNode);
                // ThrowIfHasCatchedExceptions right after completion stops the build before any
                // partly completed tree is used.
                root = CompleteAccessNodesForInfo(ySessionID, root, listener);
                listener.ThrowIfHasCatchedExceptions();

                // Jetzt haben wir die Nodes vervollständigt, jetzt müssen wir das zugehörige node finden, um die Node mit einzufügen
                SecurityItemInfoAccessNode myNode = root.FindNodeByObjectIDOrClassID(yNode.ObjectID,
                    yNode.ObjectClassID) as SecurityItemInfoAccessNode;
                // wir haben die Nodes und nun brauchen wir noch die IDs für die Identities, 
                // damit wir schon die ganzen Namen der Identities auf einmal laden können
                ArrayList loadIdentityIDs = new ArrayList();
                // Collects the identity IDs of the node's own assignments and, while inheritance
                // holds, those of its ancestors.
                ExtractDirectAndInheritedIdentities(myNode, loadIdentityIDs);
                // Everyone is always included. CompleteAccessNodesForInfo puts an Everyone entry
                // on the root, and that entry needs a loaded identity to show.
                if (!loadIdentityIDs.Contains(SecurityPrinciples.Everyone.ID))
                {
                    loadIdentityIDs.Add(SecurityPrinciples.Everyone.ID);
                }
                // Vererbte Identities ermitteln
                foreach (Guid identityID in (loadIdentityIDs.ToArray()))
                {
                    // The loop runs over a ToArray snapshot, because it adds to loadIdentityIDs.
                    // Newly added IDs are not expanded again.
                    foreach (Guid dependendIdentityID in GetDependendSecurityIdentityIDsForIdentity(Guid.Empty, identityID))
                    {
                        if (!loadIdentityIDs.Contains(dependendIdentityID))
                        {
                            loadIdentityIDs.Add(dependendIdentityID);
                        }
                    }
                }
                SecurityIdentity[] load = LoadIdentities(ySessionID, listener,
                    loadIdentityIDs.ToArray(typeof(Guid)) as Guid[]);
                info = new SecurityItemInfo(yItemID, yItemClassID, root, load);
                // IsInitialGrantAllState receives the same listener, so its errors join those of
                // the earlier steps.
                info.IsInInitialGrantAllState = IsInitialGrantAllState(listener);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return info;
        }

        /// <summary>
        /// Speichert die Iformationen der angegebenen Ressource.
        /// SET RIGHTS MUSS ÜBER HIER LAUFF, weil NULL-Werte als WERT 0 abgespeichert werden
        /// </summary>
        public bool SaveItemInfo(Guid ySessionID, SecurityItemInfo yItemInfo, ExceptionListener yListener)
        {
            // Writes back the edited assignments of one item: find its node in the info tree, take
            // the item's assignments with its class from all nodes, and replace the stored set.
            // Returns false for null input, a missing node or any exception.
            if (yItemInfo == null)
            {
                return false;
            }
            ExceptionListener listener = yListener.NewSubListener("SaveItemInfo");
            try
            {
                // Nur gemäß des Security-Systems zu speichern
                Guid userId = GetSessionContext(ySessionID).UserId;
                // The session lookup before this throws for an invalid session before anything is
                // written.
                SecurityItemInfoAccessNode myNode = yItemInfo.AccessNode.FindNodeByObjectIDOrClassID(
                    yItemInfo.ItemID, yItemInfo.ItemClassID) as SecurityItemInfoAccessNode;
                if (myNode == null)
                {
                    return false;
                }
                SecurityAssignment[] assignments = null;
                //bei direktem Speichern immer Object bevorzugt (da Class ansonsten stehen bleibt)
                assignments = myNode.GetAssignmentsForItemWithClassInAllNodes(yItemInfo.ItemID, yItemInfo.ItemClassID);
                // ReplaceAssignmentsForItem applies the ownership rule, so the write lands in this
                // instance or in the parent depending on the item's class.
                return ReplaceAssignmentsForItem(yItemInfo.ItemID, yItemInfo.ItemClassID, ySessionID, listener, assignments);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return false;
        }

        #region Zeilendaten für die Rechteverwaltung
        public SecurityControlRowDataCollection LoadRowCollectionForFunctionRightsOfIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            // Builds one grid row per function with the identity's direct grant and deny, plus
            // inherited flags from the identities it depends on.
            if (!IsMaster)
            {
                return ParentManager.LoadRowCollectionForFunctionRightsOfIdentity(ySessionID, yIdentity, yListener);
            }
            SecurityControlRowDataCollection rows = new SecurityControlRowDataCollection();
            rows.Clear();
            ExceptionListener listener = yListener.NewSubListener("LoadRowCollectionForFunctionRightsOfIdentity");
            try
            {
                rows.IsInInitialGrantAllState = IsInitialGrantAllState(listener);
                FunctionRight[] directRights = FunctionRightManager.GetDirectFunctionRightsForIdentity(yIdentity.ID);
                // Passing yIdentity.ID as the excluded ID keeps the identity's own direct rights
                // out of the inherited columns.
                Guid[] dependendIDs = GetDependendSecurityIdentityIDsForIdentity(yIdentity.ID, yIdentity);
                FunctionRight[] inheritedRights = FunctionRightManager.GetFunctionRightsForGroups(dependendIDs);
                FunctionRightCollection inheritedCollection = new FunctionRightCollection(inheritedRights);
                bool hatSupervisorRecht = false;
                foreach (FunctionRight right in directRights)
                {
                    SecurityControlRowData row = new SecurityControlRowData(right.Name);
                    row.Description = right.Description;
                    row.Tag = right;
                    row.Granted = right.IsGranted;
                    row.Denied = right.IsDenied;
                    // Only a direct, non-denied supervisor grant counts here; an inherited one is
                    // not examined.
                    if (right.ID == FunctionRightDefinition.SupervisorRight.ID && right.IsGranted && !right.IsDenied)
                    {
                        hatSupervisorRecht = true;
                    }
                    FunctionRight inheritedRight = inheritedCollection[right.ID];
                    if (inheritedRight != null)
                    {
                        row.InheritedGranted = inheritedRight.IsGranted;
                        row.InheritedDenied = inheritedRight.IsDenied;
                    }
                    rows.AddRow(row);
                }
                // Mit dem Supervisor-Recht sind alle anderen Funktionen freigegeben
                if (hatSupervisorRecht)
                {
                    // With that grant, every other row shows inherited granted and not inherited
                    // denied. The row's own Granted and Denied stay as loaded.
                    foreach (SecurityControlRowData row in rows)
                    {
                        if ((row.Tag as FunctionRight).ID != FunctionRightDefinition.SupervisorRight.ID)
                        {
                            row.InheritedGranted = true;
                            row.InheritedDenied = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return rows;
        }

        public bool SaveRowCollectionForFunctionRightsOfIdentity(Guid ySessionID, Guid yIdentityID, SecurityControlRowDataCollection yRowDatas, ExceptionListener yListener)
        {
            // Copies Granted and Denied of each row into the FunctionRight in its Tag and saves
            // them all for the identity. The Tag objects from loading are changed in place. A Tag
            // that is not a FunctionRight throws InvalidCastException, which ends in false.
            if (!IsMaster)
            {
                return ParentManager.SaveRowCollectionForFunctionRightsOfIdentity(ySessionID, yIdentityID, yRowDatas, yListener);
            }
            bool saved = false;
            ExceptionListener listener = yListener.NewSubListener("SaveRowCollectionForFunctionRightsOfIdentity");
            try
            {
                ArrayList alRights = new ArrayList();
                foreach (SecurityControlRowData row in yRowDatas)
                {
                    FunctionRight right = (FunctionRight)row.Tag;
                    right.IsDenied = row.Denied;
                    right.IsGranted = row.Granted;
                    alRights.Add(right);
                }
                saved = FunctionRightManager.SetFunctionRightsForIdentity(yIdentityID,
                    alRights.ToArray(typeof(FunctionRight)) as FunctionRight[], ySessionID);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler in SaveRowCollectionForFunctionRightsOfIdentity:\r\n{0}", listener);
            }
            return saved;
        }

        public SecurityControlRowDataCollection LoadRowCollectionForMandantLoginRightsOfIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener)
        {
            // One row per available mandant, showing the identity's own Execute grant and deny on
            // it and the inherited flags from dependent identities.
            if (!IsMaster)
            {
                return ParentManager.LoadRowCollectionForMandantLoginRightsOfIdentity(ySessionID, yIdentity, yListener);
            }
            SecurityControlRowDataCollection rows = new SecurityControlRowDataCollection();
            rows.Clear();
            ExceptionListener listener = yListener.NewSubListener("LoadRowCollectionForMandantLoginRightsOfIdentity");
            try
            {
                rows.IsInInitialGrantAllState = IsInitialGrantAllState(listener);
                MandantenInfo[] mandanten = GetAvailableMandanten("");
                Hashtable htOwnAssignments = new Hashtable();
                SecurityAssignment[] ownAssignments = SecurityAssignmentReader.GetAssignmentsForItemsOfClassAndIdentity(
                    SecurityObjectClasses.Mandanten.ID, yIdentity.ID);
                // Ohne Berechtigungen für Jeder gilt der Initialfall
                if (yIdentity.ID == SecurityPrinciples.Everyone.ID && ownAssignments.Length == 0)
                {
                    // Everyone without own mandant assignments is shown with FullAccess on every
                    // mandant, matching the synthetic grant in IsLoginGranted.
                    ownAssignments = FakeAssignmentsForMandantenForEveryOne(mandanten);
                }
                foreach (SecurityAssignment assignment in ownAssignments)
                {
                    htOwnAssignments[assignment.ItemID] = assignment;
                }
                // The identity's own ID is excluded, so only other identities feed the inherited
                // columns.
                Guid[] dependendIDs = GetDependendSecurityIdentityIDsForIdentity(yIdentity.ID, yIdentity);
                SecurityAssignment[] inheritedAssignments = new SecurityAssignment[0];
                bool hatAlleRechte = false;
                // Administrators membership or supervisor rights set every row granted, both
                // directly and inherited, below.
                if (EsIstEinAdministratorDabei(dependendIDs))
                {
                    hatAlleRechte = true;
                }
                else if (HasSupervisorRightOrIsSupervisor(yIdentity.ID))
                {
                    hatAlleRechte = true;
                }
                if (dependendIDs.Length != 0)
                {
                    inheritedAssignments = SecurityAssignmentReader.GetAssignmentsForItemsOfClassAndIdentity(
                        SecurityObjectClasses.Mandanten.ID, dependendIDs);
                    // When Everyone is among the dependent IDs but has no mandant assignment, the
                    // same fake FullAccess entries are added to the inherited list.
                    if (new ArrayList(dependendIDs).Contains(SecurityPrinciples.Everyone.ID))
                    {
                        bool bJederGefunden = false;
                        foreach (SecurityAssignment assignment in inheritedAssignments)
                        {
                            if (assignment.IdentityID == SecurityPrinciples.Everyone.ID)
                            {
                                bJederGefunden = true;
                                break;
                            }
                        }
                        if (!bJederGefunden)
                        {
                            ArrayList alAssignments = new ArrayList(inheritedAssignments);
                            alAssignments.AddRange(FakeAssignmentsForMandantenForEveryOne(mandanten));
                            inheritedAssignments = alAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
                        }
                    }
                }
                Hashtable htRowsByMandantID = new Hashtable();
                foreach (MandantenInfo mandant in mandanten)
                {
                    SecurityControlRowData row = new SecurityControlRowData(mandant.Name);
                    row.Description = mandant.Bezeichnung;
                    rows.AddRow(row);
                    htRowsByMandantID[mandant.ID] = row;
                    // A mandant without its own assignment gets a fresh, unsaved assignment with
                    // Nothing granted or denied. Every row then has an assignment in its Tag for
                    // saving.
                    SecurityAssignment assignment = htOwnAssignments[mandant.ID] as SecurityAssignment;
                    if (assignment == null)
                    {
                        assignment = SecurityAssignment.NewAssignment();
                        assignment.ClassID = SecurityObjectClasses.Mandanten.ID;
                        assignment.DeniedRights = RightsType.Nothing;
                        assignment.GrantedRights = RightsType.Nothing;
                        assignment.IdentityID = yIdentity.ID;
                        assignment.ItemID = mandant.ID;
                    }
                    row.Denied = assignment.IsDenied(RightsType.Execute);
                    row.Granted = assignment.IsGranted(RightsType.Execute);
                    row.Tag = assignment;
                }
                if (hatAlleRechte)
                {
                    foreach (SecurityControlRowData row in rows)
                    {
                        row.InheritedDenied = false;
                        row.InheritedGranted = true;
                        row.Denied = false;
                        row.Granted = true;
                    }
                }
                else
                {
                    foreach (SecurityAssignment assignment in inheritedAssignments)
                    {
                        SecurityControlRowData row = htRowsByMandantID[assignment.ItemID] as SecurityControlRowData;
                        if (row != null)
                        {
                            bool granted = assignment.IsGranted(RightsType.Execute);
                            bool denied = assignment.IsDenied(RightsType.Execute);
                            // Flags are ORed over all inherited assignments, so one grant or one
                            // deny anywhere is enough.
                            row.InheritedDenied = row.InheritedDenied | denied;
                            row.InheritedGranted = row.InheritedGranted | granted;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return rows;
        }

        public bool SaveRowCollectionForMandantLoginRightsOfIdentity(Guid ySessionID, Guid yIdentityID, SecurityControlRowDataCollection yRowDatas, ExceptionListener yListener)
        {
            // Rebuilds the Execute bit of each row's Tag assignment and replaces all
            // Mandanten-class assignments of the identity with these.
            if (!IsMaster)
            {
                return ParentManager.SaveRowCollectionForMandantLoginRightsOfIdentity(ySessionID, yIdentityID, yRowDatas, yListener);
            }
            bool saved = false;
            ExceptionListener listener = yListener.NewSubListener("SaveRowCollectionForMandantLoginRightsOfIdentity");
            try
            {
                ArrayList alAssignments = new ArrayList();
                foreach (SecurityControlRowData row in yRowDatas)
                {
                    SecurityAssignment assignment = row.Tag as SecurityAssignment;
                    // Die Rechte des Supervisors werden nicht verändert
                    if (assignment != null && assignment.IdentityID != User.AdminUserID)
                    {
                        // Only the Execute bit is set or reset; other bits on the assignment stay
                        // as loaded.
                        if (row.Granted)
                        {
                            assignment.SetGranted(RightsType.Execute);
                        }
                        else
                        {
                            assignment.ResetGranted(RightsType.Execute);
                        }
                        if (row.Denied)
                        {
                            assignment.SetDenied(RightsType.Execute);
                        }
                        else
                        {
                            assignment.ResetDenied(RightsType.Execute);
                        }
                        alAssignments.Add(assignment);
                    }
                }
                // Rows whose Tag is no assignment, and assignments of User.AdminUserID, are left
                // out. The replace uses only what is in alAssignments.
                saved = ReplaceAssignmentsForIdentityAndOutstandingClass(yIdentityID, SecurityObjectClasses.Mandanten.ID,
                    ySessionID, listener, alAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[]);
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return saved;
        }

        private SecurityAssignment[] FakeAssignmentsForMandantenForEveryOne(MandantenInfo[] yMandanten)
        {
            // Builds in-memory Everyone assignments with FullAccess granted and a fresh ID per
            // mandant. The row builders use them for display, and they are not stored here.
            ArrayList alAssignments = new ArrayList();
            foreach (MandantenInfo mandant in yMandanten)
            {
                SecurityAssignment assignment = SecurityAssignment.FromData(
                    Guid.NewGuid(),
                    SecurityPrinciples.Everyone.ID,
                    mandant.ID,
                    SecurityObjectClasses.Mandanten.ID,
                    0, 0, 0);
                assignment.SetGranted(RightsType.FullAccess);
                alAssignments.Add(assignment);
            }
            return alAssignments.ToArray(typeof(SecurityAssignment)) as SecurityAssignment[];
        }
        #endregion Zeilendaten für die Rechteverwaltung

        #region Rechte in SecurityItemInfoAccessNodes ergänzen bzw. auslesen
        /// <summary>
        /// Adds the identity IDs of the node's assignments, then climbs to the parent while
        /// InheritParentRights is true. The first node that does not inherit still contributes its
        /// own IDs.
        /// </summary>
        private void ExtractDirectAndInheritedIdentities(SecurityItemInfoAccessNode yNode, ArrayList yAlIDs)
        {
            foreach (SecurityAssignment asignment in yNode.Assignments)
            {
                if (!yAlIDs.Contains(asignment.IdentityID))
                {
                    yAlIDs.Add(asignment.IdentityID);
                }
            }
            if (yNode.Parent != null && yNode.InheritParentRights)
            {
                ExtractDirectAndInheritedIdentities(yNode.ParentInfoNode, yAlIDs);
            }
        }

        private bool CheckRightsToAssignments(RightsType yProbeFor, Guid ySessionID, ExceptionListener yListener)
        {
            // Probes the session user's granted rights on the SecurityAssignments outstanding
            // class for the requested bits.
            SecurityNodeAcessRights rights = GetOutstandingClassRights(
                SecurityObjectClasses.SecurityAssignments.ID, ySessionID, yListener);
            return RightsProbe.Contains(rights.GrantedAccessRights, yProbeFor);
        }
        #endregion

        #region privates Session-Handling
        /// <summary>
        /// Fetches session data and tries to revive a session that is missing, or that ended
        /// abnormally without being deactivated. Deactivated sessions are returned as they are.
        /// Exceptions go into the sub-listener, and the data reached so far is returned.
        /// </summary>
        private ClientSessionData GetClientSessionDataFromID(Guid ySessionID, ExceptionListener yListener)
        {
            ClientSessionData data = null;
            ExceptionListener listener = yListener.NewSubListener("GetClientSessionDataFromID");
            try
            {
                //
                // MasterSM already in SessionManager
                //
                data = SessionManager.GetClientSessionDataFromId(ySessionID, listener);
                listener.ThrowIfHasCatchedExceptions();

                // After a successful respawn, the data is fetched again, so the caller sees the
                // revived state.
                if (data == null || (!data.Deactivated && data.AbortedAbnormal))
                {
                    // Abnormal beendete Sessions werden wiederbelebt, deaktivierte bleiben beendet.
                    DebugLog.WriteLine(_logChannel, "Die Session {0} ist anscheinend schon deaktiv, versuche Wiederbelebung!!", ySessionID);
                    bool wasReSpawned = SessionManager.ReSpawnClientSession(ySessionID, listener);
                    listener.ThrowIfHasCatchedExceptions();
                    if (wasReSpawned)
                    {
                        DebugLog.WriteLine(_logChannel, "Die Session {0} konnte wiederbelebt werden, frage neu ab...", ySessionID);
                        data = SessionManager.GetClientSessionDataFromId(ySessionID, listener);
                        listener.ThrowIfHasCatchedExceptions();
                    }
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            return data;
        }

        public ClientSessionContext GetSessionContext(Guid ySessionID)
        {
            // Returns the context only for an active session. Deactivated, abnormally ended or
            // missing sessions raise a SecurityViolationException. Because this throws instead of
            // returning null, callers rely on their catch blocks for invalid sessions.
            ExceptionListener listener = new ExceptionListener("GetSessionContext");
            ClientSessionData data = GetClientSessionDataFromID(ySessionID, listener);
            if (listener.HasCatchedExceptions)
            {
                DebugLog.WriteLine(_logChannel, "Fehler:\r\n{0}", listener);
            }
            if (data != null)
            {
                if (!data.Deactivated && !data.AbortedAbnormal)
                {
                    return data.Context;
                }
                else
                {
                    // Deactivation is reported before an abnormal end when both flags are set.
                    if (data.Deactivated)
                        throw new SecurityViolationException(0xF0000004, "Session wurde bereits deaktiviert");
                    if (data.AbortedAbnormal)
                        throw new SecurityViolationException(0xF0000004, "Session wurde abnormal beendet.");
                }
            }
            throw new SecurityViolationException(0xF0000004);
        }
        #endregion

        #region privates Hilfsedöns
        /// <summary>
        /// True when this instance owns the node's class. The master also returns true for classes
        /// it does not own, after logging the request, since it has no parent to ask.
        /// </summary>
        private bool SollIchSelbermachen(SecurityItemAccessNode yNode)
        {
            bool toReturn = true;
            if (!IsDirectResponsibleForNode(yNode))
            {
                toReturn = false;
                if (IsMaster)
                {
                    toReturn = true;
                    // Das solllte in einer LIVE-Umgebung nicht vorkommen.
                    DebugLog.WriteLine(_logChannel,
                        "Ich hatte da eine Anfrage, mit der ich nichts anfangen konnte:\r\n" +
                        string.Format("ID={0}, Class={1}",
                        yNode.HasObject ? yNode.Object.ID : Guid.Empty, yNode.ObjectClass.Name) + "\r\n" +
                        "Brav wie ich bin, versuche ich es trotzdem, selbst zu lösen.");
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Turns an item ID and class into a displayable SecurityItem.
        /// </summary>
        public SecurityItem Resolve(Guid yItemID, SecurityObjectClass yClass)
        {
            SecurityItem toReturn = null;
            // The SecurityRoot object built here is replaced by the result of whichever provider
            // is set. Only when that result is null does the generic object named after the class
            // follow.
            if (yClass.ID == SecurityObjectClasses.SecurityRoot.ID)
            {
                toReturn = new SecurityObject(yItemID, yClass, "Sicherheitshauptknoten", 
                    "Der Basisknoten von dem (nahezu) alle Sicherheitsknoten die Berechtigungen erben.");
            }
            if (_masterDataRetrieverProvider != null)
            {
                toReturn = _masterDataRetrieverProvider.Resolve(yItemID, yClass);
            }
            else if (_childDataRetrieverProvider != null)
            {
                toReturn = _childDataRetrieverProvider.Resolve(yItemID, yClass);
            }
            if (toReturn == null)
            {
                toReturn = new SecurityObject(yItemID, yClass, 
                    String.Format("Element vom Typ \"{0}\"",
                    yClass.Name),
                    yClass.Description);
            }
            return toReturn;
        }
        #endregion privates Hilfsedöns

        #region Namensauflösung für das Assignment-Log
        /// <summary>
        /// Name lookup for the assignment log. If the last cache fill is older than one hour, the
        /// cache is refilled; then the name is read under the lock. Unknown IDs and errors return
        /// yFallBack.
        /// </summary>
        string ISecurityAssignmentJLogGreaseUpHandler.LookupFunctionRightName(Guid yItemID, string yFallBack)
        {
            try
            {
                // Der Cache wird stündlich erneuert
                DateTime cacheLimit = DateTime.Now.AddHours(-1d);
                // Example: filled at 10:00, a lookup at 10:59 uses the cache, and one at 11:01
                // triggers a refill.
                if (_cachedFRDsFrom < cacheLimit)
                {
                    FillFRDCache(null);
                }
                string name = null;
                lock (_htexCachedFRDs.SyncRoot)
                {
                    name = _htexCachedFRDs[yItemID];
                }
                if (name != null)
                {
                    return name;
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(_logChannel, "GreaseUp, LookupIdentityDisplayNameAndType:{0}", new ExceptionInfo(e));
            }
            return yFallBack;
        }

        /// <summary>
        /// Rebuilds the whole map under the lock and stamps the time only when definitions were
        /// returned. A failed load keeps the old entries and the old time, so the next lookup tries
        /// again.
        /// </summary>
        private void FillFRDCache(ExceptionListener yListener = null)
        {
            ExceptionListener listener = new ExceptionListener("FillFRDCache");
            try
            {
                if (FunctionRightDefinitionManager != null)
                {
                    FunctionRightDefinition[] definitions = FunctionRightDefinitionManager.GetFunctionRights(listener);
                    if (definitions != null)
                    {
                        lock (_htexCachedFRDs.SyncRoot)
                        {
                            _cachedFRDsFrom = DateTime.Now;
                            _htexCachedFRDs.Clear();
                            foreach (FunctionRightDefinition definition in definitions)
                            {
                                _htexCachedFRDs[definition.ID] = definition.Name;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            finally
            {
                // With a caller listener, errors are copied there; otherwise they go to the debug
                // log. LookupFunctionRightName passes null.
                if (yListener != null)
                {
                    listener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }
                else
                {
                    listener.DebugLogIfCatchedExceptions(_logChannel);
                }
            }
        }

        /// <summary>
        /// Both log-handler interfaces share the private implementation below.
        /// </summary>
        string ISecurityAssignmentJLogGreaseUpHandler.LookupIdentityDisplayNameAndType(Guid yIdentiyID, string yFallback)
        {
            return LookupIdentityDisplayNameAndType(yIdentiyID, yFallback);
        }

        /// <summary>
        /// Asks the master provider if it is set, otherwise the child provider. Returns the
        /// fallback when neither is set or the call throws.
        /// </summary>
        string ISecurityAssignmentJLogGreaseUpHandler.LookupMandantName(Guid yItemID, string yFallback)
        {
            try
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.LookupMandantName(yItemID, yFallback);
                }
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.LookupMandantName(yItemID, yFallback);
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(_logChannel, "GreaseUp, LookupMandantName:{0}", new ExceptionInfo(e));
            }
            return yFallback;
        }

        string ISecurityIdentityReader.LookupIdentityDisplayNameAndType(Guid yIdentiyID, string yFallback)
        {
            return LookupIdentityDisplayNameAndType(yIdentiyID, yFallback);
        }

        /// <summary>
        /// In the master, the store resolves the identity to "Description 'Name'", for example
        /// "Group 'Sales'". An unknown ID gives a marker text containing the fallback. In a child,
        /// the parent is asked, so the lookup ends in the master. Errors return the fallback.
        /// </summary>
        private string LookupIdentityDisplayNameAndType(Guid yIdentiyID, string yFallback)
        {
            string displayName = yFallback;
            try
            {
                if (UserAndGroupManagerInMaster != null)
                {
                    SecurityItem identity = UserAndGroupManagerInMaster.ResolveIdentity(yIdentiyID);
                    if (identity != null)
                    {
                        return identity.Description + " '" + identity.Name + "'";
                    }
                    return "<Identität unbekannt>(" + yFallback + ")";
                }
                if (_childDataRetrieverProvider?.SecurityManager != null)
                {
                    return _childDataRetrieverProvider.SecurityManager.LookupIdentityDisplayNameAndType(yIdentiyID, yFallback);
                }
            }
            catch (Exception e)
            {
                DebugLogE.WriteLine(_logChannel, "GreaseUp, LookupIdentityDisplayNameAndType:{0}", new ExceptionInfo(e));
            }
            return displayName;
        }
        #endregion Namensauflösung für das Assignment-Log

        #region generelle Members

        #region Identitätenmanagement Getter
        internal IFunctionRightDefinitionManager FunctionRightDefinitionManager
        {
            // Definition manager from whichever provider is set; null only when neither is set.
            get
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.FunctionRightDefinitionManager;
                }
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.FunctionRightDefinitionManager;
                }
                return null;
            }
        }

        /// <summary>
        /// UserAndGroupManager im Master
        /// </summary>
        internal IUserAndGroupManager UserAndGroupManagerInMaster
        {
            // Null in a child, so every use sits behind an IsMaster test or a null check.
            get
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.UserAndGroupManager;
                }
                return null;
            }
        }

        internal ISecurityManager ParentManager
        {
            // The child provider's security manager; null in the master. A child can still get
            // null here, which LoadUser(ID) tests for.
            get
            {
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.SecurityManager;
                }
                return null;
            }
        }

        internal ISessionManager SessionManager
        {
            // Session manager from whichever provider is set, used by GetClientSessionDataFromID.
            get
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.SessionManager;
                }
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.SessionManager;
                }
                return null;
            }
        }
        #endregion Identitätenmanagement Getter

        #region FunctionRightManagement
        #region Verwaltung der Funktionsdefinitionen
        IFunctionRightDefinitionManager IFunctionRightManager.FunctionRightDefinitions
        {
            // In a child, the definitions come through the provider's function right manager; in
            // the master, from the master provider directly.
            get
            {
                if (!IsMaster)
                {
                    return FunctionRightManager.FunctionRightDefinitions;
                }
                return _masterDataRetrieverProvider.FunctionRightDefinitionManager;
            }
        }
        private IFunctionRightDefinitionManager FunctionRightDefinitions
        {
            // Private twin of the explicit interface property, so code in this class can reach the
            // definitions without a cast.
            get
            {
                if (!IsMaster)
                {
                    return FunctionRightManager.FunctionRightDefinitions;
                }
                return _masterDataRetrieverProvider.FunctionRightDefinitionManager;
            }
        }

        internal IFunctionRightManager FunctionRightManager
        {
            // Returns this in the master, so calls made through it reach this class's explicit
            // IFunctionRightManager implementations; in a child they go to the provider's manager.
            get
            {
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.FunctionRightManager;
                }
                return this;
            }
        }
        #endregion Verwaltung der Funktionsdefinitionen
        #endregion FunctionRightManagement

        #region Verwalten von AccessRightsForObjects
        /// <summary>
        /// Rückgabe null, wenn es den TransactionManagerAssignments nicht gibt 
        /// (muß für den Aufrufer Hinweis, daß dieser sich 
        /// selbst drum kümmern soll, sein).
        /// </summary>
        internal TransactionManager TransactionManagerAssignments
        {
            // Transaction manager for assignments from whichever provider is set; null when
            // neither is set.
            get
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.TransactionManagerAssignments;
                }
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.TransactionManagerAssignments;
                }
                return null;
            }
        }

        private ISecurityAssignmentReader SecurityAssignmentReader
        {
            // Read-only view of this instance's assignment manager.
            get
            {
                return _securityAssignmentManager;
            }
        }

        private ISecurityAssignmentWriter SecurityAssignmentWriter
        {
            // Write view of the same assignment manager.
            get
            {
                return _securityAssignmentManager;
            }
        }
        #endregion Verwalten von AccessRightsForObjects

        /// <summary>
        /// Created in the private constructor; holds this instance's own assignments in both roles.
        /// </summary>
        private SecurityAssignmentManager _securityAssignmentManager;

        /// <summary>
        /// Set only by the master constructor; supplies the user store, definitions, sessions and
        /// licenses of the master.
        /// </summary>
        private IMasterSecurityManagerDataRetrieverProvider _masterDataRetrieverProvider;

        /// <summary>
        /// Set only by the child constructor; its presence alone makes this instance a child.
        /// </summary>
        private IChildSecurityManagerDataRetrieverProvider _childDataRetrieverProvider;

        public bool IsMaster
        {
            // Decided only by the child provider being absent; the master provider is not checked.
            get
            {
                return (_childDataRetrieverProvider == null);
            }
        }

        /// <summary>
        /// Read by CheckUserIdentityAdvanced to refuse rich client password logins of users flagged
        /// LoginWithSID. Defaults to false.
        /// </summary>
        public bool AnmeldungNurUeberSID
        {
            get
            {
                return _anmeldungNurUeberSID;
            }

            set
            {
                _anmeldungNurUeberSID = value;
            }
        }

        /// <summary>
        /// Backing field of AnmeldungNurUeberSID; starts false, so SID-only refusal is off until
        /// set.
        /// </summary>
        private bool _anmeldungNurUeberSID;

        internal ILizenzManager LizenzManager
        {
            // License manager from whichever provider is set; HasAnyLizenz uses it only in the
            // master.
            get
            {
                if (_masterDataRetrieverProvider != null)
                {
                    return _masterDataRetrieverProvider.LizenzManager;
                }
                if (_childDataRetrieverProvider != null)
                {
                    return _childDataRetrieverProvider.LizenzManager;
                }
                return null;
            }
        }
        #endregion generelle Members
        #endregion Datahandling
    }

}
