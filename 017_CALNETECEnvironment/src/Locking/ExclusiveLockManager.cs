/*
 * Manages exclusive row locks, which are stored in the LockExclusiveLock table and mirrored in the
 * ExclusiveLock and ExclusiveLockSessionID columns of LockState. All SQL runs through commands
 * created by the caller's TransactionProvider. An exclusive lock builds on a shared lock:
 * TryExclusiveLock first makes sure the request holds an active shared lock on the row, reserving
 * one through the LockManager's SharedLockManager if needed. ReserveExclusiveLock then marks
 * LockState, inserts the exclusive lock row and drops the row's shared locks. Release and cancel
 * undo both tables, release for one ticket and cancel for one session or for all. Caught SQL
 * errors are logged to the debug channel and turned into false, Guid.Empty, null or empty results,
 * or into LockException entries on sub-listeners.
 */
namespace CALNETEC.Environment.Locking
{
  using System;
  using System.Collections;
  using System.Data;
  using System.Data.SqlClient;

  using CALNETEC.Common;
  using CALNETEC.Common.Exceptions;
  using CALNETEC.Common.SQL;
  using CALNETEC.Environment.Data.Admin.Locking;



  /// <summary>
  /// Keeps no lock state of its own: each call reads and writes the database through the
  /// TransactionProvider passed in. Whether several calls form one atomic unit therefore depends on
  /// that provider.
  /// </summary>
  internal class ExclusiveLockManager
  {
    /// <summary>
    /// Owning lock manager. Only its SharedLockManager is used here, to list, reserve, fetch,
    /// release and drop the shared locks that exclusive locks depend on.
    /// </summary>
    private LockManager _lockManager;


    /// <summary>
    /// Debug-Kanal
    /// </summary>
    private DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel(typeof(ExclusiveLockManager).Name);


    /// <summary>
    /// Stores the manager without a null check, so a null argument would surface as a
    /// NullReferenceException at the first shared-lock call.
    /// </summary>
    public ExclusiveLockManager(LockManager lockManager)
    {
      _lockManager = lockManager;
    }


    /// <summary>
    /// Full path from a request to an exclusive lock. It refuses at once when any other active
    /// shared lock sits on the row, makes sure the request holds a shared lock of its own, and then
    /// hands over to ReserveExclusiveLock. The caller's request object is changed, because its
    /// SharedLockID is overwritten with the shared ticket ID that was used. On refusal the result
    /// has LockOK false and a null Ticket, and errors from inner calls are collected on a
    /// sub-listener of yListener.
    /// </summary>
    public ExclusiveLockResult TryExclusiveLock(ExclusiveLockRequest yRequest, TransactionProvider yTProvider,
                                                ExceptionListener yListener)
    {
      ExceptionListener listener    = yListener.NewSubListener("TryExclusiveLock");
      ExclusiveLockResult exclusiveLockResult    = new ExclusiveLockResult();
      // This list is read once here for the foreign-lock test and the session check.
      // ReserveExclusiveLock reads the list again itself, so a shared lock reserved further down
      // is looked up afresh there.
      SharedLockData[]    existentSharedLocks    = _lockManager.SharedLockManager.ListExistentSharedLocks(yRequest.RowID, yTProvider);

      //Prüfen, ob auf Zeile ein fremder Shared-Lock liegt, wenn ja dann ungültig, da nicht korrekt...
      if (!this.IsSharedLocked(yRequest.RowID, yRequest.SharedLockID, existentSharedLocks)) 
      {
        // Example of the choice made below: an empty SharedLockID means reserve. A SharedLockID
        // that matches no active lock of this session on this row also means reserve. A
        // SharedLockID that matches an active lock means reuse it, and its ticket is only fetched.
        bool reserveSharedLock = false;

        //Existiert Shared-Lock mit angegebener SharedLockID?
        //ja, dann wurde schon ein ReserveSharedlock ausgeführt...und somit sind die policies schon geprüft.
        //nein, dann wird ein Shared-Lock reserviert und die policies werden erneut getestet. d.h. es wird nur der
        //shareable test durchgeführt (siehe ReserveSharedLock()).
        
        if (yRequest.SharedLockID != Guid.Empty)
        {
          if (!this.CheckExistentSharedLock(yRequest, existentSharedLocks))
            reserveSharedLock = true;
        }
        else
          reserveSharedLock = true;

        SharedLockResult sharedLockResult = null;

          
        if (reserveSharedLock) //ReserveSharedLock ausführen...
        {
          // Only row, session and table name are passed on. The reservation result alone decides
          // whether the exclusive step runs.
          SharedLockRequest sharedLockRequest = new SharedLockRequest(yRequest.RowID, yRequest.LockSessionID);
          sharedLockRequest.TableName         = yRequest.TableName;
          sharedLockResult                    = _lockManager.SharedLockManager.ReserveSharedLock(sharedLockRequest, yTProvider, listener);
        }
        else //hole shared-lock-daten
        {
          // The ticket is loaded through the SharedLockManager and not through this class's
          // GetLockTicket, which reads exclusive locks only.
          LockTicket ticket      = _lockManager.SharedLockManager.GetLockTicket(yRequest.SharedLockID, yTProvider);

          // Builds a result as if a reservation had just succeeded, so both branches meet the same
          // check below. LockCount is set to 1 without counting anything. If the ticket lookup
          // returned null, that check fails and no exclusive lock is tried.
          sharedLockResult = new SharedLockResult();
          sharedLockResult.LockCount = 1;
          sharedLockResult.LockOK    = true;
          sharedLockResult.Ticket    = ticket;
        }

        // Any exception already recorded on the sub-listener also stops the exclusive step, even
        // when LockOK is true.
        if (sharedLockResult != null && sharedLockResult.LockOK && sharedLockResult.Ticket != null &&
            !listener.HasCatchedExceptions)
        {
          // ReserveExclusiveLock matches the shared lock by this ID, so the ID must be set before
          // the call. This writes into the caller's request object.
          yRequest.SharedLockID = sharedLockResult.Ticket.ID;
          exclusiveLockResult    = this.ReserveExclusiveLock(yRequest, yTProvider, listener);  

          if (exclusiveLockResult != null && exclusiveLockResult.LockOK)
          {
            exclusiveLockResult.SharedLockTicket = sharedLockResult.Ticket;
          }
          else
          {
            // Only a shared lock reserved in this call is released again on failure. A shared lock
            // the caller already held stays in place.
            if (reserveSharedLock)
              _lockManager.SharedLockManager.ReleaseSharedLock(sharedLockResult.Ticket, yTProvider);
          }
        }
        else
        {
          // Reached when no usable shared lock could be obtained. The result is the empty one
          // created at the start.
          exclusiveLockResult.LockOK = false;
          exclusiveLockResult.Ticket = null;
        }
      }
      else
      {
        // Another active shared lock is on the row. No exception is added to the listener here, so
        // LockOK false is the only sign of the refusal.
        exclusiveLockResult.LockOK = false;
        exclusiveLockResult.Ticket = null;
      }

      return exclusiveLockResult;
    }


    /// <summary>
    /// Expects an active shared lock of the same session on the row, named by request.SharedLockID.
    /// It claims the row in LockState, inserts the LockExclusiveLock row and drops the row's shared
    /// locks, in that order. The insert below runs only while doInsertExclusiveLock is false, and
    /// that value is set only after UpdateLockState succeeds. Every other path reports a
    /// LockException on the sub-listener and returns LockOK false.
    /// </summary>
    public ExclusiveLockResult ReserveExclusiveLock(ExclusiveLockRequest yRequest, TransactionProvider yTProvider,
                                                    ExceptionListener yListener)
    {
      ExclusiveLockResult result   = new ExclusiveLockResult();
      ExceptionListener   listener = yListener.NewSubListener("ReserveExclusiveLock");

      bool doInsertExclusiveLock            = true;
      SharedLockData[] existentSharedLocks  = _lockManager.SharedLockManager.ListExistentSharedLocks(yRequest.RowID, yTProvider);

      // Both conditions are required. An empty SharedLockID, or one that matches no active lock of
      // this session and row, leads to the NotSharedLocked error below.
      if (yRequest.SharedLockID != Guid.Empty && this.CheckExistentSharedLock(yRequest, existentSharedLocks))
        {if (this.UpdateLockState(yRequest, yTProvider)) 
             doInsertExclusiveLock = false;
         else
         {
           // Reached when UpdateLockState found no LockState row for this table and row, when the
           // row is exclusively held by another session, or when a SqlException was caught there.
           LockException lockPolicyException = new LockException(LockErrorType.ExclusiveLockSessionNotEqual,
                     "Der LockStatus konnte nicht geändert werden oder der Request stimmt mit dem ursprünglichen nicht überein!");
           lockPolicyException.LockSessionID   = yRequest.LockSessionID;
           lockPolicyException.RowID           = yRequest.RowID;
           lockPolicyException.TableName       = yRequest.TableName;
           result.LockOK                       = false;
           result.Ticket                       = null;

           listener.AddExceptionInfo(new ExceptionInfo(lockPolicyException));
           doInsertExclusiveLock = true;
         }
        }
      else
      {
        LockException lockPolicyException = new LockException(LockErrorType.NotSharedLocked, 
            "Der Datensatz ist noch nicht shared gelockt!");
        lockPolicyException.LockSessionID = yRequest.LockSessionID;
        lockPolicyException.RowID         = yRequest.RowID;
        lockPolicyException.TableName     = yRequest.TableName;
        result.LockOK                     = false;
        result.Ticket                     = null;

        listener.AddExceptionInfo(new ExceptionInfo(lockPolicyException));
        doInsertExclusiveLock = true;
      }
      
      //ExClusiveLock eintragen
      if(!doInsertExclusiveLock)
      {
        // The LockState row is already marked at this point. Nothing in this method resets that
        // mark if the insert or the drop below fails.
        Guid ticketID   = this.InsertExclusiveLock(yRequest, yTProvider);

        if (ticketID != Guid.Empty)
        {
          //Bestehende SharedLocks freigeben
          if (_lockManager.SharedLockManager.DropSharedLocks(yRequest.TableName, yRequest.RowID, yRequest.SharedLockID, existentSharedLocks, yTProvider))
          {
            // Both dates are the client's current time, read twice. The stored row got GETDATE()
            // from the server for both columns.
            LockTicket ticket = new LockTicket();
            ticket.CreatedDate        = DateTime.Now;
            ticket.ExpireDate         = DateTime.Now;
            ticket.ID                 = ticketID;
            ticket.RowID              = yRequest.RowID;
            ticket.LockSessionID      = yRequest.LockSessionID;
            ticket.TicketTyp          = LockTicketTyp.ExclusiveLockTicket;
            ticket.TableName          = yRequest.TableName;
  
            result.LockOK             = true;
            result.Ticket             = ticket;

            // Empties this sub-listener, so a granted lock reports no errors from this call.
            listener.Clear();
            doInsertExclusiveLock     = false;
          }
          else
          {
            // Reported when DropSharedLocks returns false for the list read at the start of this
            // method.
            LockException lockPolicyException = new LockException(LockErrorType.DropShareLocksError, 
                                                                  "Die SharedLocks konnten nicht gedropt werden!");
            lockPolicyException.LockSessionID   = yRequest.LockSessionID;
            lockPolicyException.RowID           = yRequest.RowID;
            lockPolicyException.TableName       = yRequest.TableName;
            result.LockOK                       = false;
            result.Ticket                       = null;

            listener.AddExceptionInfo(new ExceptionInfo(lockPolicyException));
            doInsertExclusiveLock = true;
          }
        }
        else
        {
          // Reached when InsertExclusiveLock returned Guid.Empty, meaning no row was inserted or a
          // SqlException was caught.
          LockException lockPolicyException = new LockException(LockErrorType.DropShareLocksError, 
                                                                "Der ExclusivLock konnte nicht eingetragen werden!");
          // This replaces the error type passed to the constructor. The reported type is
          // ExclusiveLocked.
          lockPolicyException.ErrorType       = LockErrorType.ExclusiveLocked;
          lockPolicyException.LockSessionID   = yRequest.LockSessionID;
          lockPolicyException.RowID           = yRequest.RowID;
          lockPolicyException.TableName       = yRequest.TableName;
          result.LockOK                       = false;
          result.Ticket                       = null;

          listener.AddExceptionInfo(new ExceptionInfo(lockPolicyException));
          doInsertExclusiveLock = true;
        }
      }

      return result;
    }


    /// <summary>
    /// Deletes the lock row only if both LockID and LockSessionID match the ticket, then clears the
    /// exclusive mark in LockState for the ticket's row. Returns true only when both statements
    /// affected at least one row. A SqlException is logged and rethrown, then swallowed by the
    /// outer catch, as is any other exception, so callers only ever see false.
    /// </summary>
    public bool ReleaseExclusiveLock(LockTicket ticket, TransactionProvider yTransactionProvider)
    {
      bool result    = false;
      int rowAffect  = 0;
      string sqlQuery = string.Empty;

      try
      {
        try
        {
          sqlQuery        = @"DELETE FROM LockExclusiveLock WHERE LockID=@LockID AND LockSessionID=@LockSessionID";
          SqlCommand cmd  = yTransactionProvider.NewSqlCommand(sqlQuery);
          SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockID", ticket.ID);
          SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockSessionID", ticket.LockSessionID);

          rowAffect = cmd.ExecuteNonQuery();
        }
        catch(SqlException x)
        {
          this.WriteExceptionToDebug("ReleaseExclusiveLock", x);
          throw;
        }

        // set new ExclusiveLock-state
        try
        {
          // A ticket of another session, or a lock that is already deleted, removes nothing, and
          // LockState is then left untouched.
          if (rowAffect > 0)
          {
            // Resets the row's state without checking ExclusiveLockSessionID or whether other
            // exclusive lock rows remain for the same RowID.
            sqlQuery        = @"UPDATE LockState SET ExclusiveLock=0, ExclusiveLockSessionID=NULL WHERE RowID=@RowID";
            SqlCommand cmd  = yTransactionProvider.NewSqlCommand(sqlQuery);
            SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@RowID", ticket.RowID);
            
            rowAffect       = cmd.ExecuteNonQuery();

            if (rowAffect > 0)
              result          = true; //valide release - Lock
          }
        }
        catch(SqlException x)
        {
          this.WriteExceptionToDebug("ReleaseExclusiveLock", x);
          throw;
        }
      }
      catch
      {
      }

      return result;
    }
    

    /// <summary>
    /// Clears LockState and deletes exclusive locks for one session, or for every session when
    /// lockSessionID is Guid.Empty. Row IDs and lock IDs are each read into a list first, then
    /// processed one by one with a single reused parameter. Returns the lock IDs that were deleted,
    /// an empty array when there were none, or null when any exception occurred. Work done before
    /// the exception is not undone here.
    /// </summary>
    public Guid[] CancelExclusiveLocks(Guid lockSessionID, TransactionProvider yTProvider)
    {
      bool    error       = false;
      ArrayList lockIDs     = new ArrayList();
      ArrayList rowIDs      = new ArrayList();

      try
      {
        /* 
          melden sich alle sessions ab, und es waren ausschließlich logins eines benutzers aktiv, 
          dann werden die ExclusiveLocks gelöscht und die LockState - daten zurückgesetzt.
        */
        string         sqlQuery = @"SELECT DISTINCT RowID FROM LockExclusiveLock";
        // Guid.Empty adds no filter, so the query covers the locks of all sessions.
        if (lockSessionID != Guid.Empty)
        {
          sqlQuery += " WHERE LockSessionID=@LockSessionID";
        }

        using (SqlCommand cmd = yTProvider.NewSqlCommand(sqlQuery))
        {
          if (lockSessionID != Guid.Empty)
          {
            SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockSessionID", lockSessionID);
          }

          using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              rowIDs.Add(reader.GetGuid(0));
            }
          }
        }

          // Each row read above gets its exclusive mark cleared. Because of DISTINCT, a row with
          // several exclusive locks is updated once.
          using (SqlCommand cmd = yTProvider.NewSqlCommand(@"UPDATE LockState SET ExclusiveLock=0, ExclusiveLockSessionID=NULL WHERE RowID=@RowID"))
          {
            cmd.Parameters.Clear();
            SqlParameter rowIDParam = cmd.Parameters.Add("@RowID", SqlDbType.UniqueIdentifier);

            foreach (Guid rowID in rowIDs)
            {
              rowIDParam.Value = rowID;
              cmd.ExecuteNonQuery();
            }
          }

        // Lock IDs are selected with the same filter as the row IDs, so the returned array lists
        // exactly the locks deleted below.
        sqlQuery = @"SELECT LockID FROM LockExclusiveLock";
        if (lockSessionID != Guid.Empty)
        {
          sqlQuery += " WHERE LockSessionID=@LockSessionID";
        }

        using (SqlCommand cmd = yTProvider.NewSqlCommand(sqlQuery))
        {
          if (lockSessionID != Guid.Empty)
          {
            SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockSessionID", lockSessionID);
          }

          using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              lockIDs.Add(reader.GetGuid(0));
            }
          }
        }

        // Each lock is deleted by ID alone, since the session filter was already applied when the
        // IDs were read.
        using (SqlCommand cmd = yTProvider.NewSqlCommand(@"DELETE FROM LockExclusiveLock WHERE LockID=@LockID"))
        {
          cmd.Parameters.Clear();
          SqlParameter lockIDParam = cmd.Parameters.Add("@LockID", SqlDbType.UniqueIdentifier);

          foreach (Guid lockID in lockIDs)
          {
            lockIDParam.Value = lockID;
            cmd.ExecuteNonQuery();
          }
        }
      }
      catch(Exception x)
      {
        this.WriteExceptionToDebug("CancelExclusiveLocks", x);
        error = true;
      }

      // Both lists are cleared on error, and the caller gets null instead of a partial array.
      if (error)
      {
        lockIDs.Clear();
        rowIDs.Clear();

        return null;
      }
      else
        return (lockIDs.ToArray(typeof(Guid)) as Guid[]);
    }


    /// <summary>
    /// Reads every exclusive lock row for yRowID, joined with LockState for the table name, so a
    /// lock row without a matching LockState row is not returned. Never returns null: no rows and a
    /// SqlException both give an empty array. In the error case the exception is also logged and
    /// added to a sub-listener.
    /// </summary>
    public ExclusiveLockData[] GetExclusiveLocksForRowID(Guid yRowID, TransactionProvider yProvider, ExceptionListener yListener)
    {
      ExceptionListener   newListener = yListener.NewSubListener("GetExclusiveLocksForRowID");
      ExclusiveLockData[] result      = null;
      ArrayList            locks       = new ArrayList();

      try
      {
        string sqlQuery = @"SELECT LockExclusiveLock.LockID, LockExclusiveLock.LockSessionID, LockExclusiveLock.RowID, 
                              LockExclusiveLock.CreateDate, LockExclusiveLock.ExpireDate, LockExclusiveLock.LockActive, 
                              LockState.Tablename
                            FROM LockExclusiveLock
                            INNER JOIN LockState ON LockState.RowID=LockExclusiveLock.RowID
                            WHERE LockExclusiveLock.RowID=@RowID";

        using (SqlCommand cmd = yProvider.NewSqlCommand(sqlQuery))
        {
          SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@RowID", yRowID);

          using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              ExclusiveLockData exLock          = new ExclusiveLockData();
              exLock.LockID                     = reader.GetGuid(0);
              exLock.LockSessionID              = reader.GetGuid(1);
              exLock.RowID                      = reader.GetGuid(2);
              exLock.CreateDate                 = reader.GetDateTime(3);
              exLock.ExpireDate                 = reader.GetDateTime(4);
              exLock.ExclusiveLockActive        = reader.GetBoolean(5);
              exLock.TableName                  = reader.GetString(6);
              locks.Add(exLock);
            }
          }
        }
      }
      catch (SqlException x)
      {
        this.WriteExceptionToDebug("GetExclusiveLocksForRowID", x);
        newListener.AddExceptionInfo(new ExceptionInfo(x));
        // Rows read before the error are discarded, so a partial list is never returned.
        locks.Clear();
      }

      if (locks.Count > 0)
        result = locks.ToArray(typeof(ExclusiveLockData)) as ExclusiveLockData[];
      else
        result = new ExclusiveLockData[0];

      return result;
    }


    /// <summary>
    /// True when the list holds an active shared lock on rowID whose LockID differs from
    /// exceptSharedLockID. Example: with an empty exceptSharedLockID any active lock on the row
    /// counts; with the request's own lock ID only other lock IDs count. Array.Find throws
    /// ArgumentNullException on a null list.
    /// </summary>
    private bool IsSharedLocked(Guid rowID, Guid exceptSharedLockID, SharedLockData[] existentSharedLocks)
    {
      SharedLockData sld = Array.Find(existentSharedLocks, delegate(SharedLockData slData)
                           {
                             return slData.RowID == rowID && slData.LockID != exceptSharedLockID && slData.SharedLockActive;
                           });
      if (sld != null && sld.SharedLockActive)
        return true;
      else
        return false;
    }


    /// <summary>
    /// True only if the first lock matching the request's SharedLockID, LockSessionID and RowID is
    /// active. A lock with the right ID but another session or row counts as missing.
    /// </summary>
    private bool CheckExistentSharedLock(ExclusiveLockRequest request, SharedLockData[] existentSharedLocks)
    {
      SharedLockData sld = Array.Find(existentSharedLocks, delegate(SharedLockData slData)
                                                           {
                                                             return slData.LockID == request.SharedLockID &&
                                                                    slData.LockSessionID == request.LockSessionID &&
                                                                    slData.RowID == request.RowID;
                                                           });
      if (sld != null && sld.SharedLockActive)
        return true;
      else
        return false;
    }


    private bool UpdateLockState(ExclusiveLockRequest request, TransactionProvider provider)
    {
      bool result = false;

      try
      {
        string sqlQuery = @"UPDATE LockState SET ExclusiveLock=1, ExclusiveLockSessionID=@NewSessionID WHERE
                            TableName=@TableName AND RowID=@RowID AND (ExclusiveLock=0 OR ExclusiveLockSessionId=@OldSessionId)                            
                            ";
        SqlCommand cmd  = provider.NewSqlCommand(sqlQuery);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@NewSessionID", request.LockSessionID);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@TableName", request.TableName);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@RowID", request.RowID);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@OldSessionID", request.LockSessionID);

        if (cmd.ExecuteNonQuery() > 0)
          result = true;
      }
      catch (SqlException x)
      {
        this.WriteExceptionToDebug("UpdateLockState", x);
      }

      return result;
    }


    /// <summary>
    /// Creates the lock ID on the client with Guid.NewGuid and writes it with LockActive 1, and
    /// with CreateDate and ExpireDate both set to the server's GETDATE(). Returns that ID, or
    /// Guid.Empty when no row was inserted or a SqlException was caught.
    /// </summary>
    private Guid InsertExclusiveLock(ExclusiveLockRequest request, TransactionProvider provider)
    {
      Guid lockID = Guid.NewGuid();

      try
      {
        string sqlQuery = @"INSERT LockExclusiveLock (LockID, LockSessionID, RowID, CreateDate, ExpireDate, LockActive)
                            VALUES (@LockID, @LockSessionID, @RowID, GETDATE(), GETDATE(), 1)";
        SqlCommand cmd  = provider.NewSqlCommand(sqlQuery);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockID", lockID);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@LockSessionID", request.LockSessionID);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@RowID", request.RowID);
        if (cmd.ExecuteNonQuery() == 0)
          lockID = Guid.Empty;
      }
      catch (SqlException x)
      {
        lockID = Guid.Empty;          
        this.WriteExceptionToDebug("InsertExclusiveLock", x);
      }

      return lockID;
    }

    /// <summary>
    /// The ExceptionInfo is passed as the format argument that fills the {0} placeholder of the
    /// message.
    /// </summary>
    private void WriteExceptionToDebug(string objectName, Exception ex)
    {
      DebugLog.WriteLine(_logChannel, "Objekt " + objectName + " verursachte eine Exception!\r\n{0}",
                                                                 new object[] { new ExceptionInfo(ex) });
    }


    /// <summary>
    /// Loads one exclusive lock by its LockID, joined with LockState for the table name. Returns
    /// null when no row matches, when the lock has no LockState match, or on a SqlException. If
    /// several rows came back, the last one read would win.
    /// </summary>
    public LockTicket GetLockTicket(Guid yTicketID, TransactionProvider yTProvider)
    {
      LockTicket ticket = null;

      try
      {
        using (SqlCommand cmd = new SqlCommand(@"SELECT LockExclusiveLock.LockID, LockExclusiveLock.LockSessionID, 
                                                          LockExclusiveLock.RowID,
                                                          LockExclusiveLock.CreateDate, 
                                                          LockExclusiveLock.ExpireDate, 
                                                          LockState.TableName                                                                                    
                                                   FROM LockExclusiveLock
                                                        INNER JOIN LockState ON LockExclusiveLock.RowID=LockState.RowID
                                                   WHERE LockID=@TicketID"))
        {
          // A SqlCommand built from text alone has no connection, so the provider must be applied
          // before ExecuteReader runs.
          yTProvider.ApplyToSQLCommand(cmd);
          SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@TicketID", yTicketID);

          using (System.Data.SqlClient.SqlDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              ticket                = new LockTicket();
              ticket.ID             = reader.GetGuid(0);
              ticket.LockSessionID  = reader.GetGuid(1);
              ticket.RowID          = reader.GetGuid(2);
              ticket.CreatedDate    = reader.GetDateTime(3);
              ticket.ExpireDate     = reader.GetDateTime(4);
              ticket.TableName      = reader.GetString(5);
              // The ticket type is always ExclusiveLockTicket, since only LockExclusiveLock is
              // read.
              ticket.TicketTyp      = LockTicketTyp.ExclusiveLockTicket;
            }
          }
        }
      }
      catch (SqlException x)
      {
        this.WriteExceptionToDebug("GetLockTicket", x);
      }

      return ticket;
    }


    /// <summary>
    /// Gibt das Datum des letzten Exclusive-Locks der Sitzung zurück
    /// </summary>
    public DateTime GetLastDateOfExclusiveLock(Guid lockSessionID, TransactionProvider yTProvider)
    {
      DateTime result = DateTime.MinValue;

      try
      {
        // MAX over no rows yields NULL, which arrives as DBNull.Value, so a session without
        // exclusive locks gets DateTime.MinValue. A SqlException also leaves MinValue. WITH
        // (NOLOCK) lets the read see uncommitted rows instead of waiting for other transactions'
        // locks.
        SqlCommand cmd = new SqlCommand("SELECT MAX(CreateDate) FROM LockExclusiveLock WITH (NOLOCK) WHERE LockSessionID=@SessionID");
        yTProvider.ApplyToSQLCommand(cmd);
        SqlHelpers.AddSqlParameterWithValue(cmd.Parameters, "@SessionID", lockSessionID);
  
        object item = cmd.ExecuteScalar();
        if (item != DBNull.Value)
          result = Convert.ToDateTime(item);
      }
      catch (SqlException x)
      {
        this.WriteExceptionToDebug("LastDateOfExclusiveLock", x);
      }

      return result;
    }



  }

}
