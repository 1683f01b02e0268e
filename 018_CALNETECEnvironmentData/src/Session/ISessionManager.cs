using System;
using System.Data;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Common.Infos;

namespace CALNETEC.Environment.Data.Session
{
	/// <summary>
	/// Gives access to the client session manager.
	/// </summary>
	public interface ISessionManagerProvider
		{
			/// <summary>
			/// The client session manager.
			/// </summary>
			ISessionManager ClientSessionManager { get; }
		}

	/// <summary>
	/// Manages client sessions. It extends ILockSessionManager, so one object serves both kinds of
	/// session.
	/// </summary>
	public interface ISessionManager : ILockSessionManager
	{
		/// <summary>
		/// Queries and cleanup of the sessions already written to the log.
		/// </summary>
		ISessionManagerAdmin Admin { get; }

		/// <summary>
		/// Starts a new client session. This method also controls the maximum number of allowed sessions and refuses new client session if it is reached.
		/// </summary>
		/// <param name="yContext">The client session context</param>
		/// <param name="ySessionType">The client session type</param>
		/// <param name="yReason">The reason of this session</param>
		/// <returns>A client session if allowed, otherwise null</returns>
		/// <exception cref="System.InvalidCastException">If the user, workstation or session limit is reached.</exception>
		ClientSessionData StartNewClientSession(ClientSessionContext yContext, ClientSessionType ySessionType, String yReason);

		/// <summary>
		/// Starts a new client session with automatically opened new lock session. This method also controls the maximum number of allowed sessions and refuses new client session if it is reached.
		/// </summary>
		/// <param name="yContext">The client session context</param>
		/// <param name="yLockSessionName">A typical name for the new lock session</param>
		/// <param name="ySessionType">The client session type</param>
		/// <param name="yReason">The reason of this session</param>
		/// <returns>A client session if allowed, otherwise null</returns>
		/// <exception cref="System.InvalidCastException">If the user, workstation or session limit is reached.</exception>
		ClientSession StartNewClientSessionWithLockSession(ClientSessionContext yContext, String yLockSessionName, ClientSessionType ySessionType, String yReason);

		/// <summary>
		/// Returns every client session.
		/// </summary>
		ClientSessionData[] GetAllClientSessions();
		//Proprietär, aber sinnvoll für schnelle Statistik-Abfragen!
		ClientSessionData[] GetAllClientSessionsFormMandantStatistically(Guid yMandantID, ExceptionListener yListener);
		/// <summary>
		/// Same lookup as the overload below, but without a listener.
		/// </summary>
		ClientSessionData GetClientSessionDataFromId(Guid ySessionId);

		/// <summary>
		/// Returns the session data from the given client session ID.
		/// </summary>
		/// <param name="ySessionId">The client session ID</param>
		/// <returns>The found client session data or null if the given <see cref="Guid.Empty"/> isn't found</returns>
		ClientSessionData GetClientSessionDataFromId(Guid ySessionId, ExceptionListener yListener);

		/// <summary>
		/// Returns the full ClientSession rather than only its data.
		/// </summary>
		ClientSession GetClientSessionFromId(Guid ySessionId);

		/// <summary>
		/// Liefert eine up-to-Date-Clientsessiondata.
		/// </summary>
		/// <param name="yClientSession">Die bisher vohandene ClientSessionData über einen Client.</param>
		/// <returns>Die aktuelle Version der Clientsession.</returns>
		ClientSession GetRefreshedClientSession(ClientSession yClientSession);

		/// <summary>
		/// Schließt die angegebene Session.
		/// </summary>
		/// <param name="ySessionId">Die Session ID.</param>
		/// <returns>Erfolgreich geschlossen?</returns>
		[Obsolete("Bitte die Überladung mit Listener verwenden!!!", true)]
		bool CloseClientSession(Guid ySessionId);

		/// <summary>
		/// Schließt die angegebene Session mit dem angegebenen SessionAbortedAbnormal-Wert.
		/// </summary>
		/// <param name="ySessionId">Die Session ID.</param>
		/// <param name="yAbortedAbnormal">Die <see cref="SessionAbortedAbnormal"/>.</param>
		/// <returns>Erfolgreich geschlossen?</returns>
		[Obsolete("Bitte die Überladung mit Listener verwenden!!!", true)]
		bool CloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal);

		/// <summary>
		/// Schließt die angegebene Session.
		/// </summary>
		/// <param name="ySessionId">Die Session ID.</param>
		/// <param name="yListener">Der <see cref="ExceptionListener"/>.</param>
		/// <returns>Erfolgreich geschlossen?</returns>
		bool CloseClientSession(Guid ySessionId, ExceptionListener yListener);

		/// <summary>
		/// Schließt die angegebene Session mit dem angegebenen SessionAbortedAbnormal-Wert.
		/// </summary>
		/// <param name="ySessionId">Die Session ID.</param>
		/// <param name="yAbortedAbnormal">Die <see cref="SessionAbortedAbnormal"/>.</param>
		/// <param name="yListener">Der <see cref="ExceptionListener"/>.</param>
		/// <returns>Erfolgreich geschlossen?</returns>
		bool CloseClientSession(Guid ySessionId, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener);

		/// <summary>
		/// Returns the sessions whose opening lies before or at yDateTime, by the name of the
		/// method.
		/// </summary>
		ClientSessionData[] GetAllTooLongOpenedClientSessions(DateTime yDateTime);

		/// <summary>
		/// Returns the client sessions that were closed normally.
		/// </summary>
		ClientSessionData[] GetAllRegularClosedClientSessions();

		/// <summary>
		/// Writes the client session to the log.
		/// </summary>
		bool LogClientSession(Guid yClientSessionId);

		/// <summary>
		/// Records a new keep-alive for the session.
		/// </summary>
		bool UpdateLastKeepAlive(Guid ySessionID);

		/// <summary>
		/// Returns the IDs of all sessions of the mandant.
		/// </summary>
		Guid[] GetSessionIdsFromMandantenId(Guid yMandantenId);

		/// <summary>
		/// Stores the licence ticket ID for the session.
		/// </summary>
		bool SetSessionLizenzTicketId(Guid ySessionId, Guid yLizenzTicketId);

		/// <summary>
		/// Setzt die OrganisationsEinheitsID der ClientSessionID (der vorhandenen Programm-Session). Anhand der OrgIDs bestimmen die Sharing-Funktionen der Workflows, was ein Anwender in Wirklichkeit gerade für Sichtrechte des WFStates haben kann.
		/// </summary>
		/// <param name="ySessionId">Die aktuell auch ClientSessionID lautende <see cref="Guid"/> des Anwenders.</param>
		/// <param name="yOrganizationalUnitID">Die ID der anzuwendenden Organisationseinheit.</param>
		/// <param name="yListener">Der zuhörende ExceptionListener.</param>
		/// <returns>Ein boolescher Wert, der den Erfolg des Unterfangens darstellt.</returns>
		bool SetSessionOrganizationalUnitID(Guid ySessionId, Guid yOrganizationalUnitID, ExceptionListener yListener);

		/// <summary>
		/// Sets all Sessions to active state. Should only be called during startup.
		/// </summary>
		/// <param name="yListener">The error listener</param>
		/// <returns>true if successfully</returns>
		bool ReactivateAllClientSessions(ExceptionListener yListener);

		/// <summary>
		/// Generiert eine neue ClienSession und schreibt die LockSessions und alle bisher geladenen ClientSessiondata um.
		/// Diese aktuell detecktierte Session sind anzumelden.
		/// </summary>
		/// <param name="ySessionID">Die ID der zu umziehenden Session.</param>
		/// <returns>Diese aktuell detecktierte Session sind anzumelden.</returns>
		bool ReSpawnClientSession(Guid ySessionID, ExceptionListener yListener);

		/// <summary>
		/// Lists client sessions as a DataSet, chosen by the query definition.
		/// </summary>
		DataSet SpecialListClientSessions(UniversalManagerQueryDef yQueryDef, ExceptionListener yListener);
	}

	/// <summary>
	/// Contract for reading, searching and cleaning up logged client and lock sessions.
	/// </summary>
	public interface ISessionManagerAdmin
	{

		/// <summary>
		/// Liefert alle Client- Sessions aus der Datenbank, die bereits geschlossen sind.
		/// </summary>
		/// <returns>Liste aller Client- Sessions aus der Datenbank, die bereits geschlossen sind.</returns>
		ClientSessionData[] GetAllLoggedClientSessions();

		/// <summary>
		/// Liefert alle Lock- Sessions aus der Datenbank, die bereits geschlossen sind.
		/// </summary>
		/// <returns>Liste aller Lock- Sessions aus der Datenbank, die bereits geschlossen sind.</returns>
		LockSession[] GetAllLoggedLockSessions();

		/// <summary>
		/// Sucht nach Client- Sessions mit dem Kriterium yUserName.
		/// </summary>
		/// <param name="yUserName">Vollqualifizierter Name des Users</param>
		/// <returns>Array mit gefundenen Eintraeten</returns>
		ClientSessionData[] SearchLoggedClientSession(String yUserName);

		/// <summary>
		/// Sucht nach Client- Sessions mit den Kriterien yUserName, yWorkstationId.
		/// </summary>
		/// <param name="yUserName">Vollqualifizierter Name des Users</param>
		/// <param name="yWorkstationId">Id des Workstation Eintrages</param>
		/// <returns>Array mit gefundenen Eintraeten</returns>
		ClientSessionData[] SearchLoggedClientSession(String yUserName, Guid yWorkstationId);

		/// <summary>
		/// Sucht nach Client- Sessions mit den Kriterien yUserName, yWorkstationName.
		/// </summary>
		/// <param name="yUserName">Vollqualifizierter Name des Users</param>
		/// <param name="yWorkstationName">Name der Workstation</param>
		/// <returns>Array mit gefundenen Eintraeten</returns>
		ClientSessionData[] SearchLoggedClientSession(String yUserName, String yWorkstationName);

		/// <summary>
		/// Sucht nach Client- Sessions mit den Kriterien yUserName, yUserId, yWorkstationId, yWorkstationName.
		/// </summary>
		/// <param name="yUserName">Vollqualifizierter Name des Users</param>
		/// <param name="yUserId">Id des Userdatensatzes</param>
		/// <param name="yWorkstationId">Id des Workstation Eintrages</param>
		/// <param name="yWorkstationName">Name der Workstation</param>
		/// <returns>Array mit gefundenen Eintraeten</returns>
		ClientSessionData[] SearchLoggedClientSession(String yUserName, Guid yUserId, Guid yWorkstationId, String yWorkstationName);

		/// <summary>
		/// Sucht nach Client- Sessions mit den Kriterien yUserName, yUserId, yWorkstationId, yWorkstationName, yLoggedDateStart, yLoggedDateEnd.
		/// </summary>
		/// <param name="yUserName">Vollqualifizierter Name des Users</param>
		/// <param name="yUserId">Id des Userdatensatzes</param>
		/// <param name="yWorkstationId">Id des Workstation Eintrages</param>
		/// <param name="yWorkstationName">Name der Workstation</param>
		/// <param name="yLoggedDateStart">Beginn des Loggzeitbereichs</param>
		/// <param name="yLoggedDateEnd">Ende des Loggzeitbereichs</param>
		/// <returns>Array mit gefundenen Eintraeten</returns>
		ClientSessionData[] SearchLoggedClientSession(String yUserName, Guid yUserId, Guid yWorkstationId, String yWorkstationName, DateTime yLoggedDateStart, DateTime yLoggedDateEnd);

		/// <summary>
		/// Sucht nach Lock- Sessions mit dem Kriterium yLockSessionid
		/// </summary>
		/// <param name="yLockSessionid">Session Id</param>
		/// <returns>Array gefundener Lock- Sessionobjekte</returns>
		LockSession[] SearchLoggedLockSession(Guid yLockSessionid);

		/// <summary>
		/// Sucht nach Lock- Sessions mit den Kriterien yLockSessionName, yClientSessionId. 
		/// Ist der Wert Leerstring bzw. Guid.Empty wird er nicht ausgewertet.
		/// </summary>
		/// <param name="yLockSessionName">Name der LockSession</param>
		/// <param name="yClientSessionId">Id der Client Session</param>
		/// <returns>Array gefundener Lock- Sessionobjekte</returns>
		LockSession[] SearchLoggedLockSession(String yLockSessionName, Guid yClientSessionId);

		/// <summary>
		/// Sucht nach Lock- Sessions mit den Kriterien yLockSessionName, yClientSessionId. 
		/// Ist der Wert Leerstring bzw. Guid.Empty wird er nicht ausgewertet.
		/// </summary>
		/// <param name="yLockSessionid">Session Id</param>
		/// <param name="yLockSessionName">Name der LockSession</param>
		/// <param name="yClientSessionId">Id der Client Session</param>
		/// <returns>Array gefundener Lock- Sessionobjekte</returns>
		LockSession[] SearchLoggedLockSession(Guid yLockSessionid, String yLockSessionName, Guid yClientSessionId);

		/// <summary>
		/// Sucht nach Lock- Sessions mit dem Kriterium yClientSessionId
		/// </summary>
		/// <param name="yLockSessionid">Session Id</param>
		/// <param name="yLockSessionName">Name der LockSession</param>
		/// <param name="yClientSessionId">Id der Client Session</param>
		/// <param name="yLoggedDateStart">Beginn des Loggzeitbereichs</param>
		/// <param name="yLoggedDateEnd">Ende des Loggzeitbereichs</param>
		/// <returns>Array gefundener Lock- Sessionobjekte</returns>
		LockSession[] SearchLoggedLockSession(Guid yLockSessionid, String yLockSessionName, Guid yClientSessionId, DateTime yLoggedDateStart, DateTime yLoggedDateEnd);

		/// <summary>
		/// Löscht alle Einträge in der Datenbank, die zuvor geloggt und älter oder gleich dem angegebenen Zeitpunkt sind.
		/// </summary>
		/// <param name="yClearOlderThanOrEqual">Einträge älter oder an dem Datum löschen</param>
		/// <param name="yPSink">Progressbar Controller.</param>
		/// <param name="yListener">Beobachter der Fehler</param>
		/// <returns>Erfolgreich?</returns>
		bool CleanupEntries(DateTime yClearOlderThanOrEqual, IProgressSink yPSink, ExceptionListener yListener);
	}
}
