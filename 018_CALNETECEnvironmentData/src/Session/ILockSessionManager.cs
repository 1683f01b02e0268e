/*
 * Declares lock sessions tied to a client session: starting them by client session ID and name,
 * listing them, closing them normally or as aborted, and logging them.
 */
using System;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Gibt an, ob nur aktive, nur inaktive, oder alle Lockssessions gelesen werden sollen.
	/// </summary>
	[Serializable]
	public enum LockSessionFilter
	{
		AllLockSessions,
		ActiveLockSessions,
		DeActiveLockSessions
	}

	public interface ILockSessionManagerProvider
	{
		ILockSessionManager LockSessionManager { get; }
	}

	/// <summary>
	/// The session manager interface extends this one, so every lock session operation is also
	/// reachable through a session manager.
	/// </summary>
	public interface ILockSessionManager
	{
		LockSession StartNewLockSession(Guid yClientSessionId, String yLockSessionName);
		LockSession[] GetLockSessionsOfClientSessionId(Guid yClientSessionId);
		bool CloseLockSession(Guid yLockSessionId);
		bool CloseLockSession(Guid yLockSessionId, SessionAbortedAbnormal yAbortedAbnormal);
		LockSession[] GetAllRegularClosedLockSessions();
		bool LogLockSession(Guid yLockSessionId);
	}
}
