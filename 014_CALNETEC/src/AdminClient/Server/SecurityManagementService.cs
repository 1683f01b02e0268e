/*
 * Exposes security administration operations as a remotable service object, built from a core
 * admin environment plus a security manager and a function-right manager passed to the
 * constructor. Most calls are forwarded to those objects. The session-based methods first turn the
 * session id into its client session, then read the user id from its context to check supervisor
 * rights or return the id. Their errors are gathered in a local listener and handed to the
 * caller's listener in finally, and the return value falls back to false or Guid.Empty.
 */
using System;

using CALNETEC.Environment.Environment;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Admin.Users;

using CALNETEC.Common;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.SQL;

using CALNETEC.Security;
using CALNETEC.Security.Shared.Data;

using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Server
{
	public class SecurityManagementService : MarshalByRefObjectEverlasting, IFunctionRightManagerProvider, ISecurityManagementService, ISecurityManagerProvider, IRemoteManager
    {

		LogChannel _logChannel = LogChannel.GetLogChannel("SecurityManagementService");
		private CoreAdminEnvironment _caEnv;
		private ISecurityManager  _sm;
		private IFunctionRightManager _frm;


		public SecurityManagementService(CoreAdminEnvironment yCAEnv, ISecurityManager ySM, IFunctionRightManager yFRM)
		{
			_caEnv = yCAEnv;
			_sm = ySM;
			_frm = yFRM;
		}
		#region IFunctionRightManagerProvider Members

		public ISecurityManager SecurityManager
		{
			get { return _sm; }
		}

		public IFunctionRightManager FunctionRightManager
		{
			get { return _frm; }
		}

		#endregion

		#region ISecurityManagementService Member

		public bool CheckConnection()
		{
			// Always returns true, so any call that reaches here and returns shows the remote
			// connection works.
			return true;
		}

		public UserPhysicalData[] LoadUsersFromOtherAdmin(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			return _sm.LoadUsersFromOtherAdmin(ySessionID, yConnectionData, yListener);
		}

		public ImportUserResult ImportUser(Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener)
		{
			return _sm.ImportUser(ySessionID, yUsersToImport, yTestOnly, yListener);
		}

		/// <summary>
		/// aktiviert den Strong Security Mode
		/// </summary>
		public void ActivateStrongSecurityMode(Guid ySessionId, ExceptionListener yListener)
		{
			ExceptionListener wException = new ExceptionListener("ActivateStrongSecurityMode");

			try
			{
				ClientSessionData clientSessionData = _caEnv.ClientSessionManager.GetClientSessionDataFromId(ySessionId);
				// Only a supervisor, or a user with supervisor rights, may switch the mode;
				// otherwise the SecurityViolationException is caught below and recorded in the
				// listener.
				if(_sm.HasSupervisorRightOrIsSupervisor(clientSessionData.Context.UserId))
				{
					_caEnv.PerformActivateStrongSecurityMode();
				}
				else
					throw new SecurityViolationException(UInt32.MaxValue, "Nicht ausreichende Berechtigung für Funktionalität!");
			}
			catch(Exception e)
			{
				wException.AddExceptionInfo(new ExceptionInfo(e));
			}
			finally
			{
				// Hands the gathered exceptions to the caller's listener whether activation
				// succeeded or not.
				wException.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
		}

		public bool IsStrongSecurityMode()
		{
			// Strong security mode means the environment's suitable password transport is
			// Hashed256_5; any other value gives false.
			bool isSSM = this._caEnv.GetSuitablePWT() == SecurityPasswortTransport.Hashed256_5;
			return isSSM;
		}

		public string CreateNewPassword(ExceptionListener yListener)
		{
			// Password creation goes to the environment's user and group manager through this
			// interface cast, which throws InvalidCastException if the environment does not
			// implement it.
			return ((IMasterSecurityManagerDataRetrieverProvider)this._caEnv).UserAndGroupManager.CreateNewPassword(yListener);
		}

		public bool BatchChangeUserPasswords(Guid ySessionID, BatchChangeUserPasswordArgs yArgs, ExceptionListener yListener)
		{
			return ((IMasterSecurityManagerDataRetrieverProvider)this._caEnv).UserAndGroupManager.BatchChangeUserPasswords(ySessionID, yArgs, yListener);
		}

		public bool IsSessionSuperVisorOrHasSuperVisorRights(Guid ySessionID, ExceptionListener yListener)
		{
			bool isSuper = false;
			ExceptionListener wException = new ExceptionListener("IsSessionSuperVisorOrHasSuperVisorRights");
			try
			{
				ClientSessionData clientSessionData = this._caEnv.SessionManager.GetClientSessionDataFromId(ySessionID, wException);
				// Turns errors recorded by the lookup into an exception, so the user id is never
				// read after a failed lookup.
				wException.ThrowIfHasCatchedExceptions();
				isSuper = this._caEnv.SecurityManager.HasSupervisorRightOrIsSupervisor(clientSessionData.Context.UserId);
				
			}
			catch(Exception e)
			{
				wException.AddExceptionInfo(new ExceptionInfo(e));
			}
			finally
			{
				wException.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			// Stays false when the lookup or the rights check failed.
			return isSuper;
		}

		public Guid GetSessionUserId(Guid ySessionID, ExceptionListener yListener)
		{
			ExceptionListener wException = new ExceptionListener("GetSessionUserId");
			try
			{
				ClientSessionData clientSessionData = this._caEnv.SessionManager.GetClientSessionDataFromId(ySessionID, wException);
				wException.ThrowIfHasCatchedExceptions();
				return clientSessionData.Context.UserId;
			}
			catch(Exception e)
			{
				wException.AddExceptionInfo(new ExceptionInfo(e));
			}
			finally
			{
				wException.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}
			// Reached only after an exception was caught; Guid.Empty tells the caller that no user
			// id was found.
			return Guid.Empty;
		}

		#endregion
	}
}
