/*
 * Reads and writes client sessions and their lock sessions in SQL Server, moving each through its
 * life: insert into SessionClientSession, keep-alive updates, closing, copying into the
 * SessionLogClientSession log table, and the reverse paths that reactivate or re-insert them. Lock
 * sessions follow the same pattern in SessionLockSession and SessionLogLockSession and are tied to
 * a client session by ClientSessionId. Every method takes a TransactionProvider that prepares each
 * SqlCommand and an ExceptionListener. Most methods record exceptions on a sub-listener and report
 * failure as false, null or an empty array. An instance-level ClientSessionCache is filled by the
 * read methods and cleared by writes, and GetClientSessionDataFromId consults it before the
 * database.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web.UI;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Environment.Data.Session;
using System.Collections.Generic;

namespace CALNETEC.Environment.Session
{
	/// <summary>
	/// Each instance owns its own session cache in _sessionCache, so cached session data is only
	/// shared between callers that use the same instance.
	/// </summary>
	internal class ClientSessionManagerSQL
	{
		/// <summary>
		/// Receives an entry for some writes and for the lock-session search; affected rows and
		/// timing are recorded on that entry after the command runs.
		/// </summary>
		private SqlActionLogger _sqlActionLogger;

		internal ClientSessionManagerSQL(SqlActionLogger yActionLogger)
		{
			_sqlActionLogger = yActionLogger;
		}

		/// <summary>
		/// Stores a ticket id on the live session row and returns true only when at least one row
		/// matched SessionId; a session that has already been moved to the log table gives false.
		/// </summary>
		internal bool SetLizenzTicketID(Guid yClientSessionID,Guid yLizenzTicketId,TransactionProvider yTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("SetLizenzTicketID");
			// The provider prepares the command before any parameters are added; every command in
			// this class is set up the same way, so all statements of one caller run through the
			// same provider.
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = @"UPDATE SessionClientSession SET LTicketID = @LTicketID WHERE SessionId = @SessionId";
			try
			{	
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LTicketID", SqlDbType.UniqueIdentifier, yLizenzTicketId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionID);			
				// The log entry is created before execution, so it exists even if ExecuteNonQuery
				// throws; AffectedRows and the stop time are only set after a successful run.
				SqlActionEntry entry = _sqlActionLogger.LogNewAction(command);
				int count = command.ExecuteNonQuery();
				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
				// Zero affected rows means no row with that SessionId exists in
				// SessionClientSession.
				if (count>0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));			
				result = false;
			}

			// Any exception recorded on L forces false, even if the update itself reported rows.
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			// cache SessionData wegwerfen:
			if (result)
			{
				// The cached ClientSessionData still holds the old ticket id; dropping it makes
				// the next GetClientSessionDataFromId reload the row from the database.
				_sessionCache.Remove(yClientSessionID);
			}

			return result;

		}

		/// <summary>
		/// Same flow as SetLizenzTicketID, for the OrgUnitID column, which
		/// FillSessionDataFromReader later reads into OrganizationalUnitID.
		/// </summary>
		internal bool SetOrganizaionalUnitID(Guid yClientSessionID,Guid yOrganizationalUnitID,TransactionProvider yTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("SetOrganizaionalUnitID");
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = @"UPDATE SessionClientSession SET OrgUnitID = @OrgUnitID WHERE SessionId = @SessionId";
			try
			{	
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@OrgUnitID", SqlDbType.UniqueIdentifier, yOrganizationalUnitID);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionID);			
				SqlActionEntry entry = _sqlActionLogger.LogNewAction(command);
				int count = command.ExecuteNonQuery();
				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
				if (count>0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));			
				result = false;
			}

			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			// cache SessionData wegwerfen:
			if (result)
			{
				_sessionCache.Remove(yClientSessionID);
			}

			return result;

		}

		/// <summary>
		/// Stamps the current server-process time as LastKeepAlive; the Deactivated=0 filter makes
		/// this return false for a session that is already closed, even though its row still
		/// exists.
		/// </summary>
		internal bool UpdateLastKeepAliveInClientSession(Guid yClientSessionID, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("UpdateLastKeepAliveInClientSession");
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = @"UPDATE SessionClientSession SET LastKeepAlive = @LastKeepAlive WHERE SessionId = @SessionId AND Deactivated=0 ";
			try
			{	
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DateTime.Now);
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionID);			
				SqlActionEntry entry = _sqlActionLogger.LogNewAction(command);
				int count = command.ExecuteNonQuery();
				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
				if (count>0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));			
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			// cache SessionData wegwerfen:
			if (result)
			{
				// The cached entry would otherwise keep the older LastKeepAlive value.
				_sessionCache.Remove(yClientSessionID);
			}

			return result;
		}


		/// <summary>
		/// With a non-empty ySessionID, reactivates that one session only if its row is marked
		/// AbortedAbnormal; with Guid.Empty, skips the check and reactivates every row in
		/// SessionClientSession. The return value only says whether an exception occurred; the out
		/// flags carry the outcome. Example: an id whose row has AbortedAbnormal = 0 gives
		/// yNotAbnormal = true, no update, yNotFound = true, result true.
		/// </summary>
		internal bool ReactivateClientSessions(Guid ySessionID, out bool yNotFound, out bool yNotAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// Defaults describe "nothing found, nothing refused"; they are only changed by the
			// select and update below.
			yNotAbnormal = false;
			yNotFound = true;

			bool result = false;

			ExceptionListener L = yListener.NewSubListener("ReactivateAllClientSessions");

			// Zuerst abfragen, ob es diese Session(mit dieser ID) überhaupt gibt
			SqlCommand command = null;
			try
			{				
				// Guid.Empty means "all sessions", so the abnormal-termination check is skipped
				// and yNotAbnormal stays false.
				if (ySessionID!=Guid.Empty)
				{
					command = yTProvider.NewSqlCommand();
					// XLOCK takes an exclusive lock on the matched row inside the provider's
					// transaction, so the state that was checked cannot change before the update
					// below.
					command.CommandText = "SELECT AbortedAbnormal FROM SessionClientSession WITH (XLOCK) WHERE SessionID=@SuchSessionID";
					SqlHelpers.AddSqlParameterWithValue(command.Parameters,"@SuchSessionID",ySessionID);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						try
						{
							// Any matching row that is not AbortedAbnormal blocks the
							// reactivation; no row at all leaves yNotAbnormal false and lets the
							// update run, which then changes nothing.
							while (reader.Read())
							{
								if (!reader.GetBoolean(0))
								{
									yNotAbnormal = true;
								}
							}
						}
						finally
						{
							reader.Close();
						}
					}
				}

				// Reached both when the session was aborted abnormally and when no session id was
				// given.
				if (!yNotAbnormal)
				{
					command = yTProvider.NewSqlCommand();
					// Clears the end markers and marks the row active and freshly kept alive;
					// without the WHERE added below this applies to the whole table.
					command.CommandText = "UPDATE SessionClientSession SET LastKeepAlive = @LastKeepAlive,Deactivated = 0, AbortedAbnormal = 0, Ended = null, Logged = null";
					SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@LastKeepAlive", DateTime.Now);			
				
					// Wenn SessionID übergeben wurde, nur diese eine ...
					if (ySessionID!=Guid.Empty)
					{
						// The parameter name matches the one used in the select, but this is a new
						// command, so it is added again.
						command.CommandText += " WHERE SessionID=@SuchSessionID";
						SqlHelpers.AddSqlParameterWithValue(command.Parameters,"@SuchSessionID",ySessionID);
					} 
					// ...sonst alle reaktivieren.


					if (command.ExecuteNonQuery()>0)
						yNotFound = false;

					// Cachedaten weg, nach Änderung auf SesionClientSession muss da neu gestartet werden!
					if (!yNotFound)
						_sessionCache.ClearCaches();
				}
				// True here only means no exception; callers must read yNotFound and yNotAbnormal
				// to know whether anything changed.
				result = true;
			}
				catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));			
			}

			return result;

		}

		/// <summary>
		/// einzelNE! Session im Logbuch reaktivieren
		/// </summary>
		public bool RespawnClientSession(Guid ySessionID, out bool yNotFound, out bool yNotAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// Thin wrapper that passes all arguments through, including Guid.Empty, which
			// reactivates all sessions.
			return ReactivateClientSessions(ySessionID,out yNotFound, out yNotAbnormal, yTProvider, yListener);
		}


		/// <summary>
		/// Zurück ins Tagesgeschäft. Sprich aus dem Logbuch verschieben in die Tabelle der 
		/// normalen ClientSessions
		/// </summary>		 
		public bool UnLogClientSessionFromLogTable(Guid ySessionID, out bool yNotFound, out bool yNotAbnormal, TransactionProvider yTProvider, ExceptionListener yListener)
		{

			// Re-inserts the latest logged version of an abnormally ended session into
			// SessionClientSession as an active session. The log row is read but not deleted, and
			// LTicketID and OrgUnitID are not part of the insert. Out flags: yNotFound stays true
			// when the log has no row; yNotAbnormal becomes true when the latest row is not
			// AbortedAbnormal, and then nothing is inserted.
			bool result = false;

			yNotFound = true;
			yNotAbnormal = false;

			ExceptionListener L = yListener.NewSubListener("UnLogClientSessionFromLogTable");
			
			// Lese SessionData aus Logtabelle
			try
			{				
				SqlCommand commandA = yTProvider.NewSqlCommand();
				// A session can appear in the log more than once; ordering by Logged descending
				// with TOP 1 picks the most recent entry.
				commandA.CommandText = "SELECT TOP 1 * FROM SessionLogClientSession WHERE SessionID=@SuchSessionID ORDER BY Logged DESC";
				SqlHelpers.AddSqlParameterWithValue(commandA.Parameters,"@SuchSessionID",ySessionID);				
				
				ClientSessionData sessionData = new ClientSessionData();

				using (SqlDataReader reader = commandA.ExecuteReader())
				{
					try
					{
						
						// Runs at most once: both branches end in break, so only the newest row is
						// looked at.
						while (reader.Read())
						{
							yNotFound = false;
							FillSessionDataFromReader(reader, sessionData, L);
							// Leaving yNotAbnormal false here is what allows the insert below.
							if (sessionData.AbortedAbnormal == true)
							{
								break;
							}

							yNotAbnormal = true;
							break;
						}
					}
					finally
					{
						reader.Close();
					}
				}

				// Inserts only when a logged row exists and it was aborted abnormally.
				if (!yNotFound && !yNotAbnormal)
				{
					// und neu eintragen:
					SqlCommand commandB = yTProvider.NewSqlCommand();
					// The row is restored with Deactivated 0, AbortedAbnormal 0 and a fresh
					// LastKeepAlive, while SessionId, Started and the context fields come from the
					// logged row.
					commandB.CommandText =  @"INSERT INTO SessionClientSession (SessionId, SessionType, UserId, UserName, WorkstationId, WorkstationName, Started, Deactivated,CultureName, LastKeepAlive, MandantenId, AbortedAbnormal ) 
						VALUES (@SessionId, @SessionType, @UserID, @UserName, @WorkstationId, @WorkstationName, @Started, 0,@CultureName,@LastKeepAlive, @MandantenId, 0)";
				
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, sessionData.SessionId);			
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@SessionType", SqlDbType.Int, sessionData.SessionType);						
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@UserID", SqlDbType.UniqueIdentifier, sessionData.Context.UserId);			
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@UserName", SqlDbType.NVarChar, sessionData.Context.UserName);						
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@WorkstationId", SqlDbType.UniqueIdentifier, sessionData.Context.WorkStationId);			
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@WorkstationName", SqlDbType.NVarChar, sessionData.Context.WorkStationName);		
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@Started", SqlDbType.DateTime, sessionData.Started);						
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(commandB.Parameters, "@CultureName", SqlDbType.NChar, 5, sessionData.Context.CultureName);
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DateTime.Now);			
					SqlHelpers.AddSqlParameterWithTypeAndValue(commandB.Parameters, "@MandantenId", SqlDbType.UniqueIdentifier, sessionData.Context.MandantenId);		
				
					commandB.ExecuteNonQuery();					
				}
				// True means the steps ran without exception, not that a row was inserted.
				result = true;
			}
				catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}

			// Clears the whole cache only when a row was actually inserted.
			if (result && !yNotFound && !yNotAbnormal)
			{
				_sessionCache.ClearCaches();
			}

			return result;
		}


		/// <summary>
		/// Same flow as UpdateLastKeepAliveInClientSession, but for a lock session row; there is no
		/// Deactivated filter here and lock sessions are not cached, so nothing is invalidated.
		/// </summary>
		internal bool UpdateLastKeepAliveInLockSession(Guid yLockSessionID, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("UpdateLastKeepAliveInLockSession");
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = @"UPDATE SessionLockSession SET LastKeepAlive = @LastKeepAlive WHERE LockSessionid = @LockSessionid";
			try
			{	
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DateTime.Now);
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, yLockSessionID);			
				SqlActionEntry entry = _sqlActionLogger.LogNewAction(command);
				int count = command.ExecuteNonQuery();
				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
				if (count>0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));			
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			return result;
		}


		public ClientSessionData StartNewClientSession(ClientSessionContext yContext, ClientSessionType yType, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			// Returns a populated ClientSessionData on success, or null when the insert affected
			// no rows or any exception was recorded. The new session is not added to the cache.
			ClientSessionData result = new ClientSessionData();

			// The session id is created in the process, not by the database, so it is known before
			// the insert and can be returned.
			Guid sessionId = Guid.NewGuid();

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("StartNewClientSession");
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = @"INSERT INTO SessionClientSession (SessionId, SessionType, UserId, UserName, WorkstationId, WorkstationName, Started, Deactivated,CultureName, LastKeepAlive, MandantenId, AbortedAbnormal ) 
																VALUES (@SessionId, @SessionType, @UserID, @UserName, @WorkstationId, @WorkstationName, @Started, @Deactivated,@CultureName,@LastKeepAlive, @MandantenId, @AbortedAbnormal)";
			try
			{				
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, sessionId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionType", SqlDbType.Int, (int)yType);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@UserID", SqlDbType.UniqueIdentifier, yContext.UserId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@UserName", SqlDbType.NVarChar, yContext.UserName);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@WorkstationId", SqlDbType.UniqueIdentifier, yContext.WorkStationId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@WorkstationName", SqlDbType.NVarChar, yContext.WorkStationName);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Started", SqlDbType.DateTime, DateTime.Now);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, false);						
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(command.Parameters, "@CultureName", SqlDbType.NChar, 5, yContext.CultureName);
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DateTime.Now);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@MandantenId", SqlDbType.UniqueIdentifier, yContext.MandantenId);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, false);				
				SqlActionEntry entry = _sqlActionLogger.LogNewAction(command);				
				int count = command.ExecuteNonQuery();
				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
				// The returned object is filled from the inputs, not read back from the row.
				if (count>0)
				{
					result.Deactivated = false;
					result.SessionId = sessionId;
					result.SessionType = yType;
					// Started and LastKeepAlive are read from the clock again here, so they can
					// differ slightly from the values stored in the row.
					result.Started = DateTime.Now;
					result.Context.UserId = yContext.UserId;
					result.Context.UserName = yContext.UserName;
					result.Context.MandantenId = yContext.MandantenId;
					result.Context.WorkStationId = yContext.WorkStationId;
					result.Context.WorkStationName = yContext.WorkStationName;					result.Context.CultureName = yContext.CultureName;
					result.LastKeepAlive = DateTime.Now;
					result.AbortedAbnormal = false;
				}
				else
				{
					// Callers must check for null; no partially filled object is returned.
					result = null;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = null;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Loads every row of SessionClientSession, active and deactivated, and adds each one to
		/// the cache; on any recorded exception the list is emptied, so the cache is not touched
		/// and an empty array is returned.
		/// </summary>
		public ClientSessionData[] GetAllClientSessions(TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ArrayList arrayList = new ArrayList();
			
			// AlleInfos holen
			ExceptionListener L = yListener.NewSubListener("GetAllClientSessions");

			SqlCommand command = new SqlCommand();
			try
			{				
				yTransaction.ApplyToSQLCommand(command);
				command.CommandText = "SELECT * FROM SessionClientSession";

				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{
							ClientSessionData session = new ClientSessionData();
							FillSessionDataFromReader(reader, session, L);
							arrayList.Add(session);
						}
					}
					finally
					{
						reader.Close();
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}

			// Discards rows read before a failure so callers never get a partial list.
			if (L.HasCatchedExceptions)
			{
				arrayList.Clear();
			}

			// cache SessionData hier auffüllen:
			foreach(ClientSessionData data in arrayList)
			{
				// ClientSessionCache.Add replaces an existing entry with the same SessionId, so
				// repeated calls do not create duplicates.
				_sessionCache.Add(data);
			}

			return arrayList.ToArray(typeof(ClientSessionData)) as ClientSessionData[];

		}


		/// <summary>
		/// alle ClientSessions zu einem gegebenen Mandaten suchen.
		/// </summary>
		/// <remarks>
		/// Das hier kommt im StatistikProgramm zum Einsatz.
		/// </remarks>
		public ClientSessionData[] GetAllClientSessionsFormMandantStatistically(Guid yMandantID, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			
			// Returns only active sessions (Deactivated=0) of one client id. It uses a standalone
			// listener and the results are not cached; rows read before an exception are still
			// returned.
			List<ClientSessionData> foundSessions = new List<ClientSessionData>();
			
			// AlleInfos holen
			ExceptionListener L = new ExceptionListener("GetAllClientSessionsFormMandantStatistically");

			// Kept outside the try so the catch can attach the failing command to the exception
			// info.
			SqlCommand command = null;
			try
			{	
				command = yTransaction.NewSqlCommand("SELECT * FROM SessionClientSession WHERE Deactivated=0 AND MandantenId=@SuchMandantID");
				command.Parameters.Add("@SuchMandantID", SqlDbType.UniqueIdentifier).Value = yMandantID; 

				using (SqlDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						ClientSessionData session = new ClientSessionData();
						FillSessionDataFromReader(reader, session, L);
						foundSessions.Add(session);
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}
			finally 
			{
				// Runs in every case; judging by its name, it only forwards to the caller's
				// listener when exceptions were recorded.
				L.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}

			return foundSessions.ToArray(); 
		}

		/// <summary>
		/// Looks a session up in three places in turn: the cache, the live table, then the log
		/// table. Both database fetches add what they find to the cache, so a second call for the
		/// same id is answered from memory. Returns null when the id is nowhere or an exception is
		/// recorded.
		/// </summary>
		public ClientSessionData GetClientSessionDataFromId(Guid ySessionId, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ClientSessionData result = null;

			ExceptionListener L = yListener.NewSubListener("GetClientSessionDataFromId");

			try
			{
				// cache abfragen, ob wir die Session schon kennen, ansonsten aus DB holen !
				result = _sessionCache[ySessionId];
				if (result==null)
				{
					// Zuerst in den aktuellen Sessions suchen
					result = FetchClientSessionDataFromId(ySessionId, false, yTransaction, L);
					// A failure in the live-table lookup jumps to the catch instead of falling
					// back to the log table, so a database error is not mistaken for "session
					// closed".
					L.ThrowIfHasCatchedExceptions();
					if (result == null)
					{
						// Dann in den geschlossenen Sessions(Logtabelle) suchen
						result = FetchClientSessionDataFromId(ySessionId, true, yTransaction, L);
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}

			if (L.HasCatchedExceptions)
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Reads one session by id from the live table, or from the log table when yUseLog is true,
		/// and caches it if found.
		/// </summary>
		private ClientSessionData FetchClientSessionDataFromId(Guid ySessionId, bool yUseLog, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ClientSessionData result = null; 
			ExceptionListener L = yListener.NewSubListener("FetchClientSessionDataFromId");
			SqlCommand command = new SqlCommand();

			try
			{
				yTransaction.ApplyToSQLCommand(command);
				// The table name is one of two fixed strings, which is why it can be put into the
				// SQL text with string.Format while the id stays a parameter.
				string tableName = "SessionClientSession";
				if (yUseLog)
				{
					tableName = "SessionLogClientSession";
				}

				command.CommandText = string.Format("SELECT * FROM {0} WHERE SessionId = @SessionId",tableName);
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, ySessionId);
				using (SqlDataReader reader = command.ExecuteReader())
				{
					// Only the first row is used; in the log table a session can have several
					// rows, and which one comes first is not set by an ORDER BY.
					if (reader.Read())
					{
						result = new ClientSessionData();
						FillSessionDataFromReader(reader, result, L);
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}

			if (L.HasCatchedExceptions)
			{
				result = null;
			}

			
			// inCache eintragen:
			if (result!=null)
			{
				// Only successful results are cached, so a miss is always asked of the database
				// again.
				_sessionCache.Add(result);
			}

			return result;
		}


		/// <summary>
		/// Marks the live row as deactivated, stamps Ended and stores whether the session ended
		/// abnormally, then closes every lock session that belongs to it. The row stays in
		/// SessionClientSession until LogClientSession moves it. True requires both the update and
		/// all lock-session closes to succeed.
		/// </summary>
		public bool CloseClientSession(Guid ySessionId, TransactionProvider yTransaction, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener)
		{
			bool result = false;

			bool closedAbnormal=false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("CloseClientSession");

			yTransaction.ApplyToSQLCommand(command);

			if (yAbortedAbnormal == SessionAbortedAbnormal.Yes)
			{
				closedAbnormal=true;
			}

			command.CommandText = @"UPDATE SessionClientSession SET Deactivated = @Deactivated, Ended = @Ended, AbortedAbnormal = @AbortedAbnormal WHERE SessionId = @SessionId";
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, ySessionId);
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, true);						
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Ended", SqlDbType.DateTime, DateTime.Now);			
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, closedAbnormal);		
			try
			{	
				if (command.ExecuteNonQuery() > 0)
				{
					DebugLog.WriteLine(_logChannel,"Session {0}: Erfolgreich deaktiviert(geschlossen).", ySessionId);
					// The overall result comes from closing the lock sessions, so one lock session
					// that fails to close makes this return false even though the client session
					// row was updated.
					result = CloseAllLockSessions(ySessionId, yTransaction,yAbortedAbnormal, L);
				}
				else
				{
					DebugLog.WriteLine(_logChannel,"Session {0}: Die Session konnte nicht deaktiviert(geschlossen) werden !!", ySessionId);
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			if (result)
			{
				try
				{
					// The cached copy would still show the session as active; it is only removed
					// when the whole close succeeded.
					_sessionCache.Remove(ySessionId);
				}
				catch(Exception e)
				{
					L.AddExceptionInfo(new ExceptionInfo(e));
				}
			}
			
			return result;
		}

		/// <summary>
		/// Deactivates one lock session row and stamps Ended; SessionAbortedAbnormal.Yes is the
		/// only value that sets AbortedAbnormal. Returns true when the row exists.
		/// </summary>
		public bool CloseLockSession(Guid yLockSessionId, TransactionProvider yTransaction, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener)
		{
			bool result = false;

			bool closedAbnormal=false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("CloseLockSession");

			yTransaction.ApplyToSQLCommand(command);
			// The FROM clause names the same table as the UPDATE, so exactly the row with the
			// given LockSessionid is changed.
			command.CommandText = @"UPDATE SessionLockSession SET Deactivated = @Deactivated, Ended = @Ended, AbortedAbnormal = @AbortedAbnormal FROM SessionLockSession WHERE LockSessionid = @LockSessionid";
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, yLockSessionId);
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, true);						
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Ended", SqlDbType.DateTime, DateTime.Now);						

			if (yAbortedAbnormal == SessionAbortedAbnormal.Yes)
			{
				closedAbnormal=true;
			}
			
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, closedAbnormal);		
			try
			{	
				int count = command.ExecuteNonQuery();
				if (count > 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			return result;

}

		/// <summary>
		/// With CheckClientSessionDeactive.On a lock session is only created for an active client
		/// session. A missing row counts as deactivated, because deac starts out true.
		/// </summary>
		public LockSession StartNewLockSession(Guid yClientSessionID, string yLockSessionName, CheckClientSessionDeactive yCheck, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			LockSession result = null;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("StartNewLockSession");
			yTransaction.ApplyToSQLCommand(command);

			// Reads the client session's Deactivated flag first; only a row found with Deactivated
			// false leads to CreateLockSession.
			if (yCheck == CheckClientSessionDeactive.On)
			{
				command.CommandText = "SELECT Deactivated FROM SessionClientSession WHERE SessionId = @SessionId";
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionID);			
				
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						bool deac = true;
						try
						{
							if (reader.Read())
							{
								deac = reader.GetBoolean(0);
							}
						}
						finally
						{
							reader.Close();
						}

						// When the client session is closed or absent, result stays null without
						// recording an exception, so a caller cannot tell this apart from other
						// failures by the listener alone.
						if (!deac)
						{
							result = CreateLockSession(yClientSessionID, yLockSessionName, yTransaction, L);
						}

					}
					catch(Exception e)
					{
						L.AddExceptionInfo(new ExceptionInfo(e));
						result = null;
					}

				}

			}
			else
			{
				// With the check off, the lock session is inserted without looking at the client
				// session at all.
				try
				{
					result = CreateLockSession(yClientSessionID, yLockSessionName, yTransaction, L);
				}
				catch(Exception e)
				{
					L.AddExceptionInfo(new ExceptionInfo(e));
				}
			}
 			
			if (L.HasCatchedExceptions)
			{
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Inserts a new active lock session with a fresh id under the given client session and
		/// returns it filled from the inputs, or null when nothing was inserted or an exception was
		/// recorded.
		/// </summary>
		public LockSession CreateLockSession(Guid yClientSessionID, string yLockSessionName, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("CreateLockSession");

			SqlCommand command = new SqlCommand(@"INSERT INTO SessionLockSession (LockSessionid, LockSessionName, Started, ClientSessionId, Deactivated, LastKeepAlive, AbortedAbnormal) VALUES (@LockSessionid, @LockSessionName, @Started, @ClientSessionId, @Deactivated, @LastKeepAlive, @AbortedAbnormal)");
			yTransaction.ApplyToSQLCommand(command);
			
			Guid lockSessionid = Guid.NewGuid();

			LockSession result = new LockSession();
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, lockSessionid);			
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionName", SqlDbType.NVarChar, yLockSessionName);						
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ClientSessionId", SqlDbType.UniqueIdentifier, yClientSessionID);		
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Started", SqlDbType.DateTime, DateTime.Now);						
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, false);						
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DateTime.Now);			
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, false);
				
			try
			{	
				// As in StartNewClientSession, the returned timestamps are read from the clock
				// again and can differ slightly from the stored ones.
				if (command.ExecuteNonQuery()>0)
				{
					result.ClientSessionId = yClientSessionID;
					result.Deactivated = false;
					result.LockSessionId = lockSessionid;
					result.LockSessionName = yLockSessionName;
					result.Started = DateTime.Now;
					result.LastKeepAlive = DateTime.Now;
				}
				else
				{
					result = null;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = null;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = null;
			}

			return result;

		}

		/// <summary>
		/// Returns the lock sessions of one client session, whether active or deactivated. Rows
		/// that fail to map are skipped, and rows read before an exception are still returned
		/// rather than cleared.
		/// </summary>
		public LockSession[] GetLockSessionsOfClientSessionId(Guid yClientSessionId, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("GetLockSessionsOfClientSessionId");

			ArrayList result = new ArrayList();

			SqlCommand command = null;
			try
			{				
				command = new SqlCommand();
				yTransaction.ApplyToSQLCommand(command);
				command.CommandText = "SELECT * FROM SessionLockSession WHERE ClientSessionId = @ClientSessionId";
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ClientSessionId", SqlDbType.UniqueIdentifier, yClientSessionId);			

				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{	
							LockSession lockSession = new LockSession();

							// A row is only kept when every column was read without error.
							if (FillLockSessionFromReader(reader, lockSession, L))
							{
								result.Add(lockSession);
							}
						}
					}
					finally
					{
						reader.Close();
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}

			return result.ToArray(typeof(LockSession)) as LockSession[]; 
		}

		/// <summary>
		/// Returns the ids of active client sessions of one client id; an exception leaves whatever
		/// ids were read so far.
		/// </summary>
		public Guid[] GetClientSessionsFromMandantenId(Guid yMandantenId, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("GetClientSessionsFromMandantenId");
			ArrayList result = new ArrayList();
			SqlCommand command = null;
			try
			{				
				command = new SqlCommand();
				yTransaction.ApplyToSQLCommand(command);
				command.CommandText = "SELECT SessionId FROM SessionClientSession WHERE MandantenId = @MandantenId AND Deactivated = 0";
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@MandantenId", SqlDbType.UniqueIdentifier, yMandantenId);			

				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{	
							result.Add(reader.GetGuid(0));
						}
					}
					finally
					{
						reader.Close();
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}
			return result.ToArray(typeof(Guid)) as Guid[]; 
		}

		/// <summary>
		/// Returns sessions whose LastKeepAlive is earlier than yDateTime, so the caller decides
		/// the timeout by how far back it sets the cutoff. Deactivated rows are included when they
		/// match. Never returns null.
		/// </summary>
		public ClientSessionData[] GetAllTooLongOpenedClientSessions(TransactionProvider yTransaction, DateTime yDateTime, ExceptionListener yListener)
		{
			ClientSessionData[] result = new ClientSessionData[0];

			ExceptionListener L = yListener.NewSubListener("GetAllTooLongOpenedClientSessions");

			SqlCommand command = new SqlCommand();			
			yTransaction.ApplyToSQLCommand(command);
			// Strict "less than": a session kept alive exactly at the cutoff is not returned.
			command.CommandText = "SELECT * FROM SessionClientSession WHERE LastKeepAlive < @curDateTime";
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@curDateTime", SqlDbType.DateTime, DataHelpers.DateTimeToSql(yDateTime));

			try
			{
				ArrayList temp = new ArrayList();
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{
							ClientSessionData clientSessionData = new ClientSessionData();
							FillSessionDataFromReader(reader, clientSessionData, L);
							temp.Add(clientSessionData);
						}
					}
					finally
					{
						reader.Close();
					}
				}

				if (temp.Count>0)
				{
					result = new ClientSessionData[temp.Count];
					temp.CopyTo(result);
				}
				else
				{
					// wichtig !
					result = new ClientSessionData[0];
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = new ClientSessionData[0];
			}

			if (L.HasCatchedExceptions)
			{
				// wichtig !
				result = new ClientSessionData[0];
			}

			return result;

		}

		/// <summary>
		/// Returns all closed client sessions still in the live table, i.e. those waiting for
		/// LogClientSession, and caches them. Never returns null.
		/// </summary>
		public ClientSessionData[] GetAllRegularClosedClientSessions(TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ClientSessionData[] result = new ClientSessionData[0];

			ExceptionListener L = yListener.NewSubListener("GetAllRegularClosedClientSessions");

			SqlCommand command = new SqlCommand();			
			yTransaction.ApplyToSQLCommand(command);
			// The string '1' is converted by SQL Server to the bit value 1.
			command.CommandText = "SELECT * FROM SessionClientSession WHERE Deactivated = '1'";

			try
			{
				ArrayList temp = new ArrayList();
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{
							ClientSessionData clientSessionData = new ClientSessionData();
							FillSessionDataFromReader(reader, clientSessionData, L);
							temp.Add(clientSessionData);
						}
					}
					finally
					{
						reader.Close();
					}
				}

				if (temp.Count>0)
				{
					result = new ClientSessionData[temp.Count];
					temp.CopyTo(result);
				}
				else
				{
					// wichtig !
					result = new ClientSessionData[0];
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}

			if (L.HasCatchedExceptions)
			{
				// wichtig !
				result = new ClientSessionData[0];
			}

			
			// Ab in den Cache...
			foreach(ClientSessionData d in result)
			{
				// On failure result is empty, so nothing is cached.
				_sessionCache.Add(d);
			}

			return result;

		}

		/// <summary>
		/// Same as GetAllRegularClosedClientSessions for lock sessions, without caching; rows that
		/// fail to map are left out.
		/// </summary>
		public LockSession[] GetAllRegularClosedLockSessions(TransactionProvider yTransaction, ExceptionListener yListener)
		{
			LockSession[] result = new LockSession[0];

			ExceptionListener L = yListener.NewSubListener("GetAllRegularClosedLockSessions");

			SqlCommand command = new SqlCommand();			
			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = "SELECT * FROM SessionLockSession WHERE Deactivated = '1'";

			try
			{
				ArrayList temp = new ArrayList();
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{							
							LockSession lockSessionData = new LockSession();
							if (FillLockSessionFromReader(reader, lockSessionData, L))
							{
								temp.Add(lockSessionData);
							}
						}
					}
					finally
					{
						reader.Close();
					}
				}

				if (temp.Count>0)
				{
					result = new LockSession[temp.Count];
					temp.CopyTo(result);
				}
				else
				{
					// wichtig !
					result = new LockSession[0];
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = new LockSession[0];
			}

			if (L.HasCatchedExceptions)
			{
				// wichtig !
				result = new LockSession[0];
			}

			return result;

		}

		/// <summary>
		/// Moves one closed client session from SessionClientSession to SessionLogClientSession in
		/// three steps: read it, insert a copy stamped with Logged = now, delete the original.
		/// Returns true only when all three happened. The cache is not touched here.
		/// </summary>
		public bool LogClientSession(Guid yClientSessionId, TransactionProvider yTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("LogClientSession");

			yTransaction.ApplyToSQLCommand(command);
			// Only deactivated sessions qualify; an active session is not found and nothing is
			// logged.
			command.CommandText = "SELECT * FROM SessionClientSession WHERE SessionId = @SessionId AND Deactivated = '1' ";

			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionId);

			ClientSessionData ClientSessionData = new ClientSessionData();
			bool found = false;
			try
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						if (reader.Read())
						{
							found = true;
							FillSessionDataFromReader(reader, ClientSessionData, L);
						}
					}
					finally
					{
						reader.Close();
					}
				}

				// The insert command is built even when no row was found; the check below keeps it
				// from running.
				command = new SqlCommand();

				yTransaction.ApplyToSQLCommand(command);
				command.CommandText =  @"INSERT INTO SessionLogClientSession (SessionId, SessionType, UserId, UserName, WorkstationId, WorkstationName, Started, Ended, Logged, Deactivated, AbortedAbnormal, CultureName, LastKeepAlive, MandantenId, LTicketID) VALUES (@SessionId, @SessionType, @UserId, @UserName, @WorkstationId, @WorkstationName, @Started, @Ended, @Logged, @Deactivated, @AbortedAbnormal, @CultureName, @LastKeepAlive, @MandantenId, @LTicketID)";
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, ClientSessionData.SessionId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionType", SqlDbType.Int, (int)ClientSessionData.SessionType);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@UserId", SqlDbType.UniqueIdentifier, ClientSessionData.Context.UserId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@UserName", SqlDbType.NVarChar, ClientSessionData.Context.UserName);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@WorkstationName", SqlDbType.NVarChar, ClientSessionData.Context.WorkStationName);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@WorkstationId", SqlDbType.UniqueIdentifier, ClientSessionData.Context.WorkStationId);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Started", SqlDbType.DateTime, DataHelpers.DateTimeToSql(ClientSessionData.Started));						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, ClientSessionData.Deactivated);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Ended", SqlDbType.DateTime, DataHelpers.DateTimeToSql(ClientSessionData.Ended));						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Logged", SqlDbType.DateTime, DateTime.Now);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, ClientSessionData.AbortedAbnormal);		
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(command.Parameters, "@CultureName", SqlDbType.NChar, 5, ClientSessionData.Context.CultureName);
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DataHelpers.DateTimeToSql(ClientSessionData.LastKeepAlive));			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@MandantenId", SqlDbType.UniqueIdentifier, ClientSessionData.Context.MandantenId);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LTicketID", SqlDbType.UniqueIdentifier, ClientSessionData.LizenzTicketId);		

				// The && short-circuits, so the insert only runs after a row was found, and the
				// delete only after the insert wrote a row.
				if (found && command.ExecuteNonQuery() > 0)
				{
					command = new SqlCommand();
					yTransaction.ApplyToSQLCommand(command);
					// Deleting only after the log row exists means the session is never missing
					// from both tables, as long as both commands share the provider's transaction.
					command.CommandText = @"DELETE SessionClientSession WHERE SessionId = @SessionId";
					SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@SessionId", SqlDbType.UniqueIdentifier, yClientSessionId);			
					if (command.ExecuteNonQuery() > 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Same read-insert-delete move as LogClientSession, for one deactivated lock session into
		/// SessionLogLockSession.
		/// </summary>
		public bool LogLockSession(Guid yLockSessionId, TransactionProvider curTransaction, ExceptionListener yListener)
		{
			bool result = false;

			SqlCommand command = new SqlCommand();
			ExceptionListener L = yListener.NewSubListener("LogLockSession");
			curTransaction.ApplyToSQLCommand(command);
			command.CommandText = "SELECT * FROM SessionLockSession WHERE LockSessionid = @LockSessionid AND Deactivated = '1' ";
			SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, yLockSessionId);
			
			LockSession LockSessionData = new LockSession();
			bool found = false;
			try
			{
				using (SqlDataReader reader = command.ExecuteReader())
				{
					try
					{
						if (reader.Read())
						{
							found = true;
							FillLockSessionFromReader(reader, LockSessionData, L);
						}
					}
					finally
					{
						reader.Close();
					}
				}

				command = new SqlCommand();
				curTransaction.ApplyToSQLCommand(command);
				command.CommandText =  @"INSERT INTO SessionLogLockSession (LockSessionid, LockSessionName, Started, Ended, ClientSessionId, Deactivated, Logged, AbortedAbnormal, LastKeepAlive) 
										VALUES (@LockSessionid, @LockSessionName, @Started, @Ended, @ClientSessionId, @Deactivated, @Logged, @AbortedAbnormal, @LastKeepAlive)";
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, LockSessionData.LockSessionId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionName", SqlDbType.NVarChar, LockSessionData.LockSessionName);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@ClientSessionId", SqlDbType.UniqueIdentifier, LockSessionData.ClientSessionId);			
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Started", SqlDbType.DateTime, DataHelpers.DateTimeToSql(LockSessionData.Started));						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Deactivated", SqlDbType.Bit, LockSessionData.Deactivated);						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Ended", SqlDbType.DateTime, DataHelpers.DateTimeToSql(LockSessionData.Ended));						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@Logged", SqlDbType.DateTime, DataHelpers.DateTimeToSql(DateTime.Now));						
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@AbortedAbnormal", SqlDbType.Bit, LockSessionData.AbortedAbnormal);		
				SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LastKeepAlive", SqlDbType.DateTime, DataHelpers.DateTimeToSql(LockSessionData.LastKeepAlive));			
				// The mapping result of FillLockSessionFromReader is not checked; only whether a
				// row was found decides.
				if (found && command.ExecuteNonQuery() > 0)
				{
					command = new SqlCommand();
					curTransaction.ApplyToSQLCommand(command);
					command.CommandText = @"DELETE SessionLockSession WHERE LockSessionid = @LockSessionid";
					SqlHelpers.AddSqlParameterWithTypeAndValue(command.Parameters, "@LockSessionid", SqlDbType.UniqueIdentifier, yLockSessionId);			

					if (command.ExecuteNonQuery() > 0)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = false;
			}
 
			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			return result;
		}



		/// <summary>
		/// Loads the whole client session log and caches every entry; on a recorded exception the
		/// list is emptied and nothing is cached.
		/// </summary>
		public ClientSessionData[] GetAllLoggedClientSessions(TransactionProvider yTransaction, ExceptionListener yListener)
		{
			ArrayList sessiondatas =  new ArrayList();

			SqlCommand command = new SqlCommand();

			ExceptionListener L = yListener.NewSubListener("ClientSessionData");
			try
			{
				yTransaction.ApplyToSQLCommand(command);
				command.CommandText = "SELECT * FROM SessionLogClientSession ";

				using (SqlDataReader logreader = command.ExecuteReader())
				{
					try
					{
						while (logreader.Read())
						{
                            ClientSessionData clientsessiondata = new ClientSessionData();
							FillSessionDataFromReader(logreader, clientsessiondata, L);
							sessiondatas.Add(clientsessiondata);
						}
					}
					finally
					{
						logreader.Close();
					}

				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e, command));
			}

			if (L.HasCatchedExceptions)
			{
				sessiondatas.Clear();
			}

			// Cache füllen...
			foreach(ClientSessionData d in sessiondatas)
			{
				_sessionCache.Add(d);
			}

			return sessiondatas.ToArray(typeof(ClientSessionData)) as ClientSessionData[]; 
		}

		/// <summary>
		/// Loads the whole lock session log; never returns null.
		/// </summary>
		public LockSession[] GetAllLoggedLockSessions(TransactionProvider yTransaction, ExceptionListener yListener)
		{
			LockSession[] result = new LockSession[0];

			SqlCommand command = new SqlCommand();

			
			ExceptionListener L = yListener.NewSubListener("GetAllLoggedLockSessions");

			yTransaction.ApplyToSQLCommand(command);
			command.CommandText = "SELECT * FROM SessionLogLockSession ";

			try
			{
				ArrayList lockSessions = new ArrayList();
				using (SqlDataReader logreader = command.ExecuteReader())
				{
					try
					{
						while (logreader.Read())
						{
							LockSession lockSession = new LockSession();
							// The mapping result is ignored here, so a partly mapped row is still
							// added.
							FillLockSessionFromReader(logreader, lockSession, L);
							lockSessions.Add(lockSession);
						}
					}
					finally
					{
						logreader.Close();
					}

				}

				if (lockSessions.Count>0)
				{
					result = new LockSession[lockSessions.Count];
					lockSessions.CopyTo(result);
				}
				else
				{
					// wichtig !
					result = new LockSession[0];
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
				result = new LockSession[0];
			}

			if (L.HasCatchedExceptions)
			{
				// wichtig !
				result = new LockSession[0];
			}

			return result;

		}

		/// <summary>
		/// Searches the client session log with optional filters joined by AND: Guid.Empty and an
		/// empty string disable their filter, and the two dates are only used when DataHelpers
		/// reports them as non-neutral. Name filters use LIKE with the caller's value as the
		/// pattern, and no wildcards are added. Results are not cached.
		/// </summary>
		public ClientSessionData[] SearchLoggedClientSession(TransactionProvider yTransaction, Guid yUserId, Guid yWorkstationId, string yUserName, string yWorkstationName, DateTime yLoggedDateVon, DateTime yLoggedDateBis, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("SearchLoggedClientSession");
			// If the helper returns anything other than a DateTime, the "as" yields null and
			// SqlValidMinValue is used instead.
			DateTime LoggedDatumBisSql = DataHelpers.DateTimeToSql(yLoggedDateBis) as DateTime? ?? DataHelpers.SqlValidMinValue;
			DateTime LoggedDatumVonSql = DataHelpers.DateTimeToSql(yLoggedDateVon) as DateTime? ?? DataHelpers.SqlValidMinValue;

			ClientSessionData[] result = new ClientSessionData[0];

			SqlCommand sCommand = new SqlCommand();
			yTransaction.ApplyToSQLCommand(sCommand);

			sCommand.CommandText = "SELECT * FROM SessionLogClientSession";
			// Collects conditions; each one adds " AND " first only if something is already there.
			// Example: a user id and a user name give "UserId = @UserId AND UserName Like
			// @UserName".
			string bWhereCommandText = "";

			if (yUserId!=Guid.Empty)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += "UserId = @UserId";
				SqlHelpers.AddSqlParameterWithTypeAndValue(sCommand.Parameters, "@UserId", SqlDbType.UniqueIdentifier, yUserId);
			}
		
			if (yWorkstationId!=Guid.Empty)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += "WorkstationId = @WorkstationId";
				SqlHelpers.AddSqlParameterWithTypeAndValue(sCommand.Parameters, "@WorkstationId", SqlDbType.UniqueIdentifier, yWorkstationId);
			}
 
			if (yUserName!=String.Empty)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += "UserName Like @UserName";
				SqlHelpers.AddSqlParameterWithTypeAndValue(sCommand.Parameters, "@UserName", SqlDbType.NVarChar, yUserName);
			}

			if (yWorkstationName!=String.Empty)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += "WorkstationName Like @WorkstationName";
				SqlHelpers.AddSqlParameterWithTypeAndValue(sCommand.Parameters, "@WorkstationName", SqlDbType.NVarChar, yWorkstationName);
			}        
			// Only fixed parameter names go into the SQL text; all filter values travel as
			// parameters.
			if (DataHelpers.IsNonNeutralVonDatum(yLoggedDateVon))
			{ 
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += " Logged >= @SuchDatumVon";
				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchDatumVon",DataHelpers.DateTimeToSql(LoggedDatumVonSql));
			}	
			if (DataHelpers.IsNonNeutralBisDatum(yLoggedDateBis))
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += " Logged <= @SuchDatumBis";
				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchDatumBis",DataHelpers.DateTimeToSql(LoggedDatumBisSql));
			}

			
			// With no filters at all, the whole log table is returned.
			if (bWhereCommandText!=string.Empty) 
			{
				sCommand.CommandText = sCommand.CommandText + " WHERE " +bWhereCommandText;
			}

			try
			{
				ArrayList ar =  new ArrayList();
				using (SqlDataReader reader = sCommand.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{
							ClientSessionData cs = new ClientSessionData();

							// Maps fewer columns than FillSessionDataFromReader: MandantenId,
							// CultureName and OrgUnitID stay at their defaults in these results.
							if (reader["SessionId"] != System.DBNull.Value)
							{
								cs.SessionId = (Guid)reader["SessionId"];
							}

							if (reader["SessionType"] != System.DBNull.Value)
							{
								cs.SessionType = (ClientSessionType)reader["SessionType"];
							}

							if (reader["Deactivated"] != System.DBNull.Value)
							{
								cs.Deactivated = (bool)reader["Deactivated"];
							}

							if (reader["Ended"] != System.DBNull.Value)
							{
								cs.Ended = (DateTime)reader["Ended"];
							}
							if (reader["UserId"] != System.DBNull.Value)
							{
								cs.Context.UserId = (Guid)reader["UserId"];
							}
							if (reader["UserName"] != System.DBNull.Value)
							{
								cs.Context.UserName = (string)reader["UserName"];
							}
							if (reader["Started"] != System.DBNull.Value)
							{
								cs.Started = (DateTime)reader["Started"];
							}
							if (reader["WorkstationId"] != System.DBNull.Value)
							{
								cs.Context.WorkStationId = (Guid)reader["WorkstationId"];
							}
							if (reader["WorkStationName"] != System.DBNull.Value)
							{
								cs.Context.WorkStationName = (string)reader["WorkstationName"];
							}
							if (reader["Logged"] != System.DBNull.Value)
							{
								cs.Logged = (DateTime)reader["Logged"];
							}
							if (reader["AbortedAbnormal"] != System.DBNull.Value)
							{
								cs.AbortedAbnormal = (bool)reader["AbortedAbnormal"];
							}
							if (reader["LastKeepAlive"] != System.DBNull.Value)
							{
								cs.LastKeepAlive = (DateTime)reader["LastKeepAlive"];
							}
							ar.Add(cs);
						}
					}
					finally
					{
						reader.Close();
					}
				}
			  
				if (ar.Count>0)
				{		
					result = new ClientSessionData[ar.Count];
					ar.CopyTo(result);
				}
				else
				{
					result = new ClientSessionData[0];
				}
			}
			catch(Exception e)
			{				
				L.AddExceptionInfo(new ExceptionInfo(e));		
				result = new ClientSessionData[0];
			}			

			if (L.HasCatchedExceptions)
			{
				result = new ClientSessionData[0];
			}

			return result;
		}

		/// <summary>
		/// Searches the lock session log with optional filters joined by AND, as in
		/// SearchLoggedClientSession. Here the date filters are disabled by DateTime.MinValue for
		/// the start and DateTime.MaxValue for the end.
		/// </summary>
		public LockSession[] SearchLoggedLockSession(TransactionProvider yTransaction, Guid yLockSessionid, string yLockSessionName, Guid yClientSessionId, DateTime yLoggedVon, DateTime yLoggedBis, ExceptionListener yListener)
		{
		    ExceptionListener L = yListener.NewSubListener("SearchLoggedLockSession");
			object LoggedDatumVonSql = DataHelpers.DateTimeToSql(yLoggedVon);
			object LoggedDatumBisSql = DataHelpers.DateTimeToSql(yLoggedBis);

			LockSession[] result = new LockSession[0]; 	

			SqlCommand sCommand = new SqlCommand();
			yTransaction.ApplyToSQLCommand(sCommand);
			sCommand.CommandText = "SELECT * FROM SessionLogLockSession";
			string bWhereCommandText = "";

			if (yLockSessionid!=Guid.Empty)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += "LockSessionid = @SuchLockSessionID";
				SqlHelpers.AddSqlParameterWithTypeAndValue(sCommand.Parameters, "@SuchLockSessionID", SqlDbType.UniqueIdentifier, yLockSessionid);
			}
		
			if (yLockSessionName!=string.Empty)
			{
				if (bWhereCommandText!=String.Empty) bWhereCommandText+=" AND ";
				bWhereCommandText+= "LockSessionName Like @SuchLockSessionName";
				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchLockSessionName", yLockSessionName);
			}

			if (yClientSessionId!=Guid.Empty)
			{
				if (bWhereCommandText!=string.Empty)  bWhereCommandText+= " AND ";
				bWhereCommandText+= "ClientSessionId=@SuchClientSessionID";
				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchClientSessionID",yClientSessionId);

			}

			// Example: only yLoggedBis set gives "SELECT * FROM SessionLogLockSession WHERE
			// Logged <= @SuchDatumBis".
			if (yLoggedVon != DateTime.MinValue)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText += " Logged >= @SuchDatumVon";

				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchDatumVon",LoggedDatumVonSql);
			}
			if (yLoggedBis != DateTime.MaxValue)
			{
				if (bWhereCommandText!=string.Empty) bWhereCommandText += " AND ";
				bWhereCommandText+= " Logged <= @SuchDatumBis";
				SqlHelpers.AddSqlParameterWithValue(sCommand.Parameters, "@SuchDatumBis",LoggedDatumBisSql);
			}

			if (bWhereCommandText!= String.Empty) 
			{
				sCommand.CommandText = sCommand.CommandText + " WHERE " + bWhereCommandText;
			}

			// The entry is created before execution; AffectedRows below counts every row read,
			// including rows that failed to map.
			SqlActionEntry entry = _sqlActionLogger.LogNewAction(sCommand);

			try
			{
				ArrayList lockSessionData =  new ArrayList();
				int count=0;
				using (SqlDataReader reader = sCommand.ExecuteReader())
				{
					try
					{
						while (reader.Read())
						{
							// count tracks rows read for the log entry, while lockSessionData only
							// holds rows that mapped without error.
							count++;
							LockSession ls = new LockSession();
							if (FillLockSessionFromReader(reader, ls, L))
							{
								lockSessionData.Add(ls);
							}
						}
					}
					finally
					{
						reader.Close();
					}
				}

				entry.AffectedRows = count;
				entry.StopTimeMeasuring();
			  
				if (lockSessionData.Count>0)
				{		
					result = new LockSession[lockSessionData.Count];
					lockSessionData.CopyTo(result);
				}
				else
				{
					result = new LockSession[0];
				}
			}
			catch(Exception e)
			{				
				L.AddExceptionInfo(new ExceptionInfo(e));		
				result = new LockSession[0];
			}			

			if (L.HasCatchedExceptions)
			{
				result = new LockSession[0];
			}

			return result;
		}

		/// <summary>
		/// Builds a week-by-hour profile of logged client session starts between two optional
		/// dates. Each row from the grouped query is one hour of one calendar date with its start
		/// count, and it is folded into the cell for that date's weekday and hour. Returns null on
		/// any recorded exception.
		/// </summary>
		public SessionLogStatistics GetSessionLogStatistics(TransactionProvider yTProvider, DateTime yVonDatum, DateTime yBisDatum, ExceptionListener yListener)
		{
			DebugLog.WriteLine(_logChannel, "SessionManager: GetSessionLogStatistics: Frage Statistik ab...");
			ExceptionListener L = yListener.NewSubListener("ExecuteSelect");

			SessionLogStatistics sPerDay = new SessionLogStatistics();

			SqlCommand c = null;
			try
			{			
				c = new SqlCommand();
				yTProvider.ApplyToSQLCommand(c);
				FillStatisticsCommand(c, yVonDatum, yBisDatum, L);
				DebugLog.WriteLine(_logChannel, "CommandText:{0}", c.CommandText);
	
			  SqlDataReader reader = c.ExecuteReader();
			  L.NewSubListener("InterpreteReader");
			  
			  int rows = 0;
			  try
			  {
				  while (reader.Read())
				  {
					  rows++;
					  // Column order matches the SELECT built in FillStatisticsCommand: hour, day,
					  // month, year, count.
					  int stunde=reader.GetInt32(0);
					  int tag=reader.GetInt32(1);
					  int monat=reader.GetInt32(2);
					  int jahr=reader.GetInt32(3);
					  long anzahl = reader.GetInt32(4);
				
					  // The date is rebuilt from its parts only to find its weekday; the hour is
					  // not part of dt.
					  DateTime dt = new DateTime(jahr, monat, tag);
					  DayOfWeek dow = dt.DayOfWeek;
				
					  // Each source row is a distinct date and hour, so DayCount counts how many
					  // dates had starts in that weekday-hour cell. Example: starts at 9 o'clock
					  // on two different Mondays, 5 and 3 of them, give the Monday/9 cell DayCount
					  // 2 and Count 8, with Von and Bis widened to include both dates.
					  DailyLogStatistics daystat = sPerDay.Daily[dow,stunde];
					  if (dt<daystat.Von) daystat.Von = dt;
					  if (dt>daystat.Bis) daystat.Bis = dt;
					  daystat.DayCount++;
					  daystat.Count += anzahl;

				  }
			  }				  
			  finally
			  {
				  reader.Close();
			  }

			  DebugLog.WriteLine(_logChannel, "GetSessionLogStatistics: {0} Zeilen abgerufen", rows);
			}
			catch(Exception e)
			{
				sPerDay = null;
				L.AddExceptionInfo(new ExceptionInfo(e,c));
			}

			if (L.HasCatchedExceptions)
			{			
				sPerDay = null;
			}

			return sPerDay;
		}


		
		/// <summary>
		/// Runs a query built from a UniversalManagerQueryDef against SessionLogClientSession and
		/// copies the rows into a DataTable named after that table, returning null on error.
		/// </summary>
		public DataSet SpecialListClientSessions(UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			
			DataSet result = new DataSet();
			ExceptionListener remoteListener = new ExceptionListener("SpecialListClientSessions");

			SqlCommand command = null;
			try
			{

				// wenn keine SortFelder da sind, mit ClientSessionData-Defaultfelder ausfüllen !
				// Ansonsten ist der ORDER BY-Part im SQL-Statement unvollständig
				if (yQueryDef.OrderByFieldNames == null || yQueryDef.OrderByFieldNames.Length == 0)
				{
					// This assigns into the caller's query definition, so the default sort fields
					// stay on it after the call.
					yQueryDef.OrderByFieldNames = new string[] {"UserName","UserID","Started","Ended","SessionID"};
				}

				command = yTProvider.NewSqlCommand();
				// The FROM, WHERE and ORDER BY part is built first because it also adds the
				// parameters to the command; the select prefix and " * " are put in front
				// afterwards.
				command.CommandText = UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseAndOrderByStringFromQueryDefAndAddParametersToCommand(yTProvider, "SessionLogClientSession", null, yQueryDef, command);
				command.CommandText = UniversalManagerSqlBuilder.BuildSelectStatementSyntax(yQueryDef) + " * " + command.CommandText;			
	
				using (SqlDataReader reader = command.ExecuteReader())
				{					
					
					HashtableEx<int, DataColumn> htColumnsByIndex = new HashtableEx<int, DataColumn>();

					// DataTable-Schema aus SqlDataReader bauen
					DataTable resultTable = result.Tables.Add("SessionLogClientSession");
					// The table schema is taken from the reader, so the DataTable has exactly the
					// columns the query returned, all nullable.
					for (int i=0; i<reader.FieldCount; i++)
					{
						DataColumn resultColumn = new DataColumn(reader.GetName(i),reader.GetFieldType(i));
						resultColumn.AllowDBNull = true;
						resultTable.Columns.Add(resultColumn);
						htColumnsByIndex[i] = resultColumn;
					}

					while (reader.Read())
					{
						DataRow resultRow = resultTable.NewRow();
						for (int i=0; i<reader.FieldCount; i++)
						{							
							// Values are copied by position, matching the column order built
							// above; database nulls arrive as DBNull.Value, which the nullable
							// columns accept.
							resultRow[i] = (reader)[i];
						}
						resultTable.Rows.Add(resultRow);
					}
				}
			}
			catch(Exception e)
			{
				remoteListener.AddExceptionInfo(new ExceptionInfo(e, command));
			}
			finally 
			{
				remoteListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
			}


			// A caller gets either a complete DataSet or null, never a partial one.
			if (remoteListener.HasCatchedExceptions)
			{
				result = null;
			}
 
			return result;
		}

		
		#region Helper-Funtionen

		/// <summary>
		/// Writes into the given command a grouped SELECT that counts SessionLogClientSession rows
		/// per hour, day, month and year of Started, adding date bounds as parameters.
		/// DateTime.MinValue and DateTime.MaxValue mean "no bound".
		/// </summary>
		private void FillStatisticsCommand(SqlCommand command, DateTime yVonDatum, DateTime yBisDatum, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("FillStatisticsCommand");

			StringBuilder clause = new StringBuilder();

			try
			{
				clause.Append("SELECT ");
				clause.Append("DATEPART(hour,started) as Stunde, ");
				clause.Append("DATEPART(day,started) as Tag, ");
				clause.Append("DATEPART(month,started) as Monat, ");		
				clause.Append("DATEPART(year,started) as Jahr, ");				
				clause.Append("COUNT(*) as Anzahl \r\n");
				clause.Append("FROM SessionLogClientSession \r\n");

				// WHERE is only emitted when at least one bound is set.
				if (yVonDatum != DateTime.MinValue || yBisDatum != DateTime.MaxValue)
				{
					clause.Append("WHERE ");
					if (yVonDatum != DateTime.MinValue)
					{
						clause.Append("started>=@SuchDatumVon ");
						SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@SuchDatumVon", yVonDatum);
					}
					// The AND joins the two bounds only when both are present. Example: only
					// yBisDatum set gives "WHERE started<=@SuchDatumBis GROUP BY ...".
					if (yVonDatum != DateTime.MinValue && yBisDatum != DateTime.MaxValue)
					{
						clause.Append("AND ");
					}
					if (yBisDatum != DateTime.MaxValue)
					{
						clause.Append("started<=@SuchDatumBis ");
						SqlHelpers.AddSqlParameterWithValue(command.Parameters, "@SuchDatumBis", yBisDatum);
					}
				}

				// The GROUP BY expressions must repeat the DATEPART expressions in the SELECT for
				// the aggregate query to be valid.
				clause.Append("GROUP BY DATEPART(hour,started),DATEPART(day,started),DATEPART(month,started),DATEPART(year,started)");

				command.CommandText = clause.ToString();

			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}	
		}

		/// <summary>
		/// Copies one row of a client session table into yData by column name, leaving fields
		/// unchanged where the column is NULL. Each column read must exist in the reader's result,
		/// so it is used with SELECT * on SessionClientSession and SessionLogClientSession. Fields
		/// are set in order, so an exception leaves earlier fields filled and later ones as they
		/// were, and is recorded on a sub-listener rather than thrown.
		/// </summary>
		private void FillSessionDataFromReader(SqlDataReader yReader, ClientSessionData yData, ExceptionListener yListener)
		{
			ExceptionListener L = yListener.NewSubListener("FillSessionDataFromReader");
			try
			{
				if (yReader["SessionId"] != System.DBNull.Value)
				{
					yData.SessionId = (Guid)yReader["SessionId"];
				}

				if (yReader["SessionType"] != System.DBNull.Value)
				{
					yData.SessionType = (ClientSessionType)yReader["SessionType"];
				}

				if (yReader["Deactivated"] != System.DBNull.Value)
				{
					yData.Deactivated = (bool)yReader["Deactivated"];
				}

				if (yReader["Ended"] != System.DBNull.Value)
				{
					yData.Ended = (DateTime)yReader["Ended"];
				}
				if (yReader["UserId"] != System.DBNull.Value)
				{
					yData.Context.UserId = (Guid)yReader["UserId"];
				}
				if (yReader["UserName"] != System.DBNull.Value)
				{
					yData.Context.UserName = (string)yReader["UserName"];
				}
				if (yReader["Started"] != System.DBNull.Value)
				{
					yData.Started = (DateTime)yReader["Started"];
				}
				if (yReader["WorkstationId"] != System.DBNull.Value)
				{
					yData.Context.WorkStationId = (Guid)yReader["WorkstationId"];
				}
				if (yReader["WorkstationName"] != System.DBNull.Value)
				{
					yData.Context.WorkStationName = (string)yReader["WorkstationName"];
				}
				// MandantenId is the only field reset explicitly on NULL, so a reused object never
				// keeps an older client id.
				if (yReader["MandantenId"] != System.DBNull.Value)
				{
					yData.Context.MandantenId = (Guid)yReader["MandantenId"];
				}
				else
				{
					yData.Context.MandantenId = Guid.Empty;
				}
				if (yReader["Logged"] != System.DBNull.Value)
				{
					yData.Logged = (DateTime)yReader["Logged"];
				}
				if (yReader["CultureName"] != System.DBNull.Value)
				{
					yData.Context.CultureName = (string)yReader["CultureName"];
				}
				if (yReader["AbortedAbnormal"] != System.DBNull.Value)
				{
					// Convert.ToBoolean also accepts non-bool values here, unlike the hard casts
					// used for the other columns.
					yData.AbortedAbnormal = System.Convert.ToBoolean(yReader["AbortedAbnormal"]);
				}
				if (yReader["LastKeepAlive"] != System.DBNull.Value)
				{
					yData.LastKeepAlive = (DateTime)yReader["LastKeepAlive"];
				}
				if (yReader["OrgUnitID"] != System.DBNull.Value)
				{
					yData.OrganizationalUnitID = (Guid)yReader["OrgUnitID"];
				}

			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}
		}

		/// <summary>
		/// Copies one lock session row into yData by column name and returns true only when every
		/// column was read without exception; callers use the result to skip rows that fail.
		/// </summary>
		private bool FillLockSessionFromReader(SqlDataReader yReader, LockSession yData, ExceptionListener yListener)
		{
			bool result =  false;
			ExceptionListener L = yListener.NewSubListener("FillLockSessionFromReader");
			try
			{
				if (yReader["ClientSessionId"] != System.DBNull.Value)
				{
					yData.ClientSessionId = (Guid)yReader["ClientSessionId"];
				}

				if (yReader["Deactivated"] != System.DBNull.Value)
				{
					yData.Deactivated = (bool)yReader["Deactivated"];
				}

				if (yReader["Ended"] != System.DBNull.Value)
				{
					yData.Ended = (DateTime)yReader["Ended"];
				}
				if (yReader["LockSessionId"] != System.DBNull.Value)
				{
					yData.LockSessionId = (Guid)yReader["LockSessionId"];
				}
				if (yReader["LockSessionName"] != System.DBNull.Value)
				{
					yData.LockSessionName = (string)yReader["LockSessionName"];
				}
				if (yReader["Started"] != System.DBNull.Value)
				{
					yData.Started = (DateTime)yReader["Started"];
				}
				if (yReader["Logged"] != System.DBNull.Value)
				{
					yData.Logged = (DateTime)yReader["Logged"];
				}
				if (yReader["AbortedAbnormal"] != System.DBNull.Value)
				{
					yData.AbortedAbnormal = (bool)yReader["AbortedAbnormal"];
				}
				if (yReader["LastKeepAlive"] != System.DBNull.Value)
				{
					yData.LastKeepAlive = (DateTime)yReader["LastKeepAlive"];
				}
				// Reached only when none of the reads above threw.
				result = true;	
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}
			if (L.HasCatchedExceptions)
			{
				result=false;
			}

			return result;
		}



		private bool CloseAllLockSessions(Guid ySessionId, TransactionProvider yTransaction, SessionAbortedAbnormal yAbortedAbnormal, ExceptionListener yListener)
		{
			// Gibt nur false zurück, wenn auch mindestens ein CloseLockSession(i) fehlgeschlagen ist.
			// Das Schliessen der ClientSession nimmt derweil typischerweise das Closen aller LockSessions vorweg. Ein CloseClientSession liefert
			// dann nach dem 2. Mal False ....
			bool result = true;

			// Fetches all lock sessions of the client session and tries to close each one; a
			// failure on one does not stop the loop, it only makes the result false.
			ExceptionListener L = yListener.NewSubListener("CloseAllLockSessions");
			try
			{
				// The lock sessions are read through the same provider, so rows changed earlier by
				// the caller in the same transaction are seen.
				LockSession[] lockSessionArray = GetLockSessionsOfClientSessionId(ySessionId,yTransaction, L);
				DebugLog.WriteLine(_logChannel,"Session {0}: Es sind {1} LockSessions vorhanden.", ySessionId, lockSessionArray.Length);

				foreach(LockSession lockSession in lockSessionArray)
				{
					if (!this.CloseLockSession(lockSession.LockSessionId,yTransaction, yAbortedAbnormal,L))
					{
						DebugLog.WriteLine("Session {0}: LockSession {1}: Die LockSession konnte nicht geschlossen werden!!!", ySessionId, lockSession.LockSessionId );
						result = false;
					}
					else
					{
						DebugLog.WriteLine("Session {0}: LockSession {1}: Die LockSession wurde geschlossen.", ySessionId, lockSession.LockSessionId);
					}
				}
			}
			catch(Exception e)
			{
				L.AddExceptionInfo(new ExceptionInfo(e));
			}

			if (L.HasCatchedExceptions)
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Small in-memory cache of ClientSessionData keyed by SessionId. A hashtable gives lookup
		/// by id, while an ArrayList keeps insertion order with the newest entry at index 0 and the
		/// oldest at the end, which is where trimming removes entries. Both collections are guarded
		/// by locking on the ArrayList.
		/// </summary>
		class ClientSessionCache
		{
			/// <summary>
			/// Upper bound that triggers trimming; trimming goes down to 70 percent of this value.
			/// </summary>
			private int _maxEntries = 100;

			/// <summary>
			/// Trims from the oldest end once the count exceeds _maxEntries, removing entries until
			/// fewer than 70 percent remain. Example: with 100 entries, Add inserts a 101st; the
			/// next Add sees 101 &gt; 100, removes the oldest entries down to 69, then inserts,
			/// leaving 70.
			/// </summary>
			private void EnsureMaxEntries()
			{
				lock(_alSessionDatas)
				{
					if (_alSessionDatas.Count > _maxEntries)
					{
						// sicherheitshalber gleich 70% des Maxsize plätten, dann muss der vorderste Dude nicht plattgemacht werden
						while(_alSessionDatas.Count >= (_maxEntries*0.7))
						{
							// The last list element is the oldest, because Add inserts at the
							// front.
							ClientSessionData data = _alSessionDatas[_alSessionDatas.Count-1] as ClientSessionData;
							if (data!=null)
							{
								_alSessionDatas.RemoveAt(_alSessionDatas.Count-1);
								_htSessionDatasByID.Remove(data.SessionId);
							}
						}
					}
				}
			}

			/// <summary>
			/// Insertion-ordered list: index 0 is the most recently added entry.
			/// </summary>
			private ArrayList _alSessionDatas = new ArrayList();
			/// <summary>
			/// Maps SessionId to the same ClientSessionData objects that are held in the list.
			/// </summary>
			private Hashtable _htSessionDatasByID = new Hashtable();
			/// <summary>
			/// Returns null for an id that is not cached, because a Hashtable yields null for a
			/// missing key.
			/// </summary>
			public ClientSessionData this[Guid yID]
			{
				get
				{
					lock(_alSessionDatas)
					{				
						return _htSessionDatasByID[yID] as ClientSessionData;
					}
				}
			}

			/// <summary>
			/// Adds an entry as the newest; an existing entry with the same SessionId is removed
			/// first, so an id appears at most once and a re-added session moves to the front.
			/// </summary>
			public void Add(ClientSessionData yData)
			{
				lock(_alSessionDatas)
				{
					// Trimming happens before insertion, so the count can briefly reach
					// _maxEntries + 1.
					EnsureMaxEntries();

					if (_htSessionDatasByID.ContainsKey(yData.SessionId))
					{
						Remove(yData.SessionId);
					}

					_htSessionDatasByID[yData.SessionId] = yData;					
					// Remove takes the same lock again; C# locks can be re-entered by the thread
					// that holds them, so this does not block.
					_alSessionDatas.Insert(0,yData);
				}
			}

			/// <summary>
			/// Removes an entry from both collections; an id that is not cached is ignored.
			/// </summary>
			public void Remove(Guid yId)
			{
				lock(_alSessionDatas)
				{
					ClientSessionData data = _htSessionDatasByID[yId] as ClientSessionData;
					if (data!=null)
					{
						_htSessionDatasByID.Remove(yId);
						_alSessionDatas.Remove(data);
					}
				}
			}


			/// <summary>
			/// Empties both collections; used after writes that can change many session rows at
			/// once.
			/// </summary>
			public void ClearCaches()
			{
				_alSessionDatas.Clear();
				_htSessionDatasByID.Clear();
			}
		}
		#endregion




		/// <summary>
		/// Filled by the read methods and invalidated by the writes that change a cached session
		/// row.
		/// </summary>
		private ClientSessionCache _sessionCache = new ClientSessionCache();
		/// <summary>
		/// Channel name used for the DebugLog messages written from this class.
		/// </summary>
		private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("SessionManager");
	}
}
