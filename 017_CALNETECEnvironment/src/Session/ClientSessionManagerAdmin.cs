/*
 * Exposes queries over logged client and lock sessions, plus a cleanup call, by forwarding every
 * request to the one ClientSessionManager given at construction. Each query method creates its own
 * ExceptionListener named after itself and hands it to the manager. If that listener caught
 * anything, the method discards the manager's result, returns an empty array and writes the
 * listener to DebugLog, so callers see a failure as an empty result. The shorter search overloads
 * fill the filters they lack with Guid.Empty, string.Empty, DateTime.MinValue and
 * DateTime.MaxValue and pass on to the longest overload, which alone calls the manager.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Globalization;
using CALNETEC.Security;
using System;

namespace CALNETEC.Environment.Session
{
	
	/// <summary>
	/// Deriving from MarshalByRefObject lets remoting clients in another application domain call
	/// this object through a proxy instead of receiving a serialized copy.
	/// </summary>
	public class ClientSessionManagerAdmin : MarshalByRefObject, CALNETEC.Environment.Data.Session.ISessionManagerAdmin 
	{
		/// <summary>
		/// Assigned only by the internal constructor and read by every public member.
		/// </summary>
		private ClientSessionManager myClientSessionManager;
		
		#region ISessionManagerAdmin Members


		public ClientSessionData[] GetAllLoggedClientSessions()
		{
			ExceptionListener lListener = new ExceptionListener("GetAllLoggedClientSessions");

			ClientSessionData[] lReturn = myClientSessionManager.GetAllLoggedClientSessions(lListener);

			// Errors come back through the listener rather than as thrown exceptions, so the
			// listener has to be checked after the call; when it is set, an empty array replaces
			// whatever the manager returned.
			if (lListener.HasCatchedExceptions)
			{
				lReturn = new ClientSessionData[0];
				DebugLog.WriteLine("Fehler bei GetAllLoggedClientSessions! Fehler \r\n {0}", lListener);
			}
			
			return lReturn;
		}

		public LockSession[] GetAllLoggedLockSessions()
		{
			ExceptionListener lListener = new ExceptionListener("GetAllLoggedLockSessions");

			LockSession[] lReturn = myClientSessionManager.GetAllLoggedLockSessions(lListener);

			if (lListener.HasCatchedExceptions)
			{
				lReturn = new LockSession[0];
				DebugLog.WriteLine("Fehler bei GetAllLoggedLockSessions! Fehler \r\n {0}", lListener);
			}

			return lReturn;
		}


		public ClientSessionData[] SearchLoggedClientSession(string yUserName)
		{
			// Example: SearchLoggedClientSession("x") becomes ("x", Guid.Empty, Guid.Empty,
			// string.Empty, DateTime.MinValue, DateTime.MaxValue), which passes the widest date
			// span DateTime allows.
			return SearchLoggedClientSession(yUserName, Guid.Empty, Guid.Empty, string.Empty, DateTime.MinValue, DateTime.MaxValue);
		}

		public ClientSessionData[] SearchLoggedClientSession(string yUserName, Guid yWorkstationId)
		{
			return SearchLoggedClientSession(yUserName, Guid.Empty, yWorkstationId, string.Empty, DateTime.MinValue, DateTime.MaxValue);
		}

		public ClientSessionData[] SearchLoggedClientSession(string yUserName, string yWorkstationName)
		{
			return SearchLoggedClientSession(yUserName, Guid.Empty, Guid.Empty, yWorkstationName, DateTime.MinValue, DateTime.MaxValue);
		}

		public ClientSessionData[] SearchLoggedClientSession(string yUserName, Guid yUserId, Guid yWorkstationId, string yWorkstationName)
		{
			return SearchLoggedClientSession(yUserName, yUserId, yWorkstationId, yWorkstationName, DateTime.MinValue, DateTime.MaxValue);
		}	

		public ClientSessionData[] SearchLoggedClientSession(string yUserName, Guid yUserId, Guid yWorkstationId, string yWorkstationName, DateTime yLoggedDateStart, DateTime yLoggedDateEnd)
		{
			ClientSessionData[] lReturn = new ClientSessionData[0];
			ExceptionListener lListener = new ExceptionListener("SearchLoggedClientSession");

			lReturn = myClientSessionManager.SearchLoggedClientSession(yUserName,yUserId,yWorkstationId,yWorkstationName, yLoggedDateStart, yLoggedDateEnd, lListener);

			if (lListener.HasCatchedExceptions)
			{
				lReturn = new ClientSessionData[0];
				DebugLog.WriteLine("Fehler bei SearchLoggedClientSession! Fehler \r\n {0}", lListener);
			}
			
			return lReturn;

		}

		public LockSession[] SearchLoggedLockSession(Guid yLockSessionid)
		{
			// As with the client search, omitted filters are sent as Guid.Empty, string.Empty and
			// the full DateTime range.
			return SearchLoggedLockSession(yLockSessionid, string.Empty, Guid.Empty, DateTime.MinValue, DateTime.MaxValue);
		}

		public LockSession[] SearchLoggedLockSession(string yLockSessionName, Guid yClientSessionId)
		{
			return SearchLoggedLockSession(Guid.Empty, yLockSessionName, yClientSessionId, DateTime.MinValue, DateTime.MaxValue);
		}

		public LockSession[] SearchLoggedLockSession(Guid yLockSessionid, string yLockSessionName, Guid yClientSessionId)
		{
			return SearchLoggedLockSession(yLockSessionid, yLockSessionName, yClientSessionId, DateTime.MinValue, DateTime.MaxValue);
		}

		public LockSession[] SearchLoggedLockSession(Guid yLockSessionid, string yLockSessionName, Guid yClientSessionId, DateTime yLoggedDateStart, DateTime yLoggedDateEnd)
		{
			LockSession[] lReturn = new LockSession[0];
			ExceptionListener lListener = new ExceptionListener("SearchLoggedLockSession");

			lReturn = myClientSessionManager.SearchLoggedLockSession(yLockSessionid, yLockSessionName, yClientSessionId, yLoggedDateStart, yLoggedDateEnd, lListener);

			if (lListener.HasCatchedExceptions)
			{
				lReturn = new LockSession[0];
				DebugLog.WriteLine("Fehler bei SearchLoggedLockSession! Fehler \r\n {0}", lListener);
			}
			
			return lReturn;
		}


		#endregion

		/// <summary>
		/// Internal, so only code in this assembly can create an admin bound to a given manager.
		/// </summary>
		internal ClientSessionManagerAdmin(ClientSessionManager ySessionManager)
		{
			myClientSessionManager = ySessionManager;
		}

		#region ISessionManagerAdmin Members


		/// <summary>
		/// Unlike the query methods, this passes the caller's listener straight through and neither
		/// logs nor replaces the result, so the caller must inspect yListener itself.
		/// </summary>
		public bool CleanupEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener)
		{
			return myClientSessionManager.CleanupEntries(yClearOlderThanOrEqual, yPSink, yListener);
		}

		#endregion
	}
}
