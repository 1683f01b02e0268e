/*
 * Reads and writes the InfoStore node tree and node contents in SQL Server. Nodes are rows of
 * InfoStructure linked by ParentId, which is NULL for root-level nodes, and a node's content is
 * split into InfoContent rows ordered by OrderNr. A path is turned into an id first through an
 * in-memory cache of path/id pairs with hit counts and expiry, then parent by parent with
 * GetSubNodeId, and finally through the GetNodeIdFromFullPath stored procedure; ids found this way
 * are added to the cache. CreateNode, SetCacheHint, SetNewParentNode, RenameNode and DeleteNode
 * first call SetDirty, which broadcasts a dirty notification through the subscription listener and
 * applies the same handler to the local cache. SQL runs on the caller's TransactionProvider,
 * commands are mostly logged through the InfoStore's SqlActionLogger, and errors are mostly
 * recorded in an ExceptionListener sub-listener and returned as Guid.Empty, false, null or empty
 * arrays rather than thrown.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Infos.Store.Remoting.SQL;
using CALNETEC.Subscriptions;




namespace CALNETEC.Infos.Store.SQL
{
  /// <summary>
  /// SQL-Zugriff auf die Knoten des InfoStores.
  /// </summary>
	internal class InfoStoreSql : MarshalByRefObject, IDisposable
	{
    /// <summary>
    /// Source of the SqlActionLogger used by the logged commands. Dispose sets it to null, and
    /// after that any method that logs a command fails on this reference.
    /// </summary>
    private InfoStore _infoStore;
    /// <summary>
    /// Carries the cache dirty notifications. SetDirty sends through it, and its SubscriptionRaised
    /// event is wired to _subListener_SubscriptionRaised in the constructor.
    /// </summary>
    private SubscriptionListener _subListener;
		/// <summary>
		/// Path-to-id cache limited to 100 entries. The SQL lookups and SetCacheHint fill it, and
		/// the dirty notifications empty it by path, by id or completely.
		/// </summary>
		private KonfigurationNodeIdCache _nodeCache = new KonfigurationNodeIdCache(100);
		/// <summary>
		/// Bytes per InfoContent row when writing. SetNodeContent splits the content by this size,
		/// and SetChunk and UpdateChunk size their binary buffer or parameter with it. Reading uses
		/// each row's stored Length, so content written under a different chunk size still reads
		/// back in full.
		/// </summary>
		private int _chunkSize = 2048;
    /// <summary>
    /// Changing it between writes changes how many rows the next SetNodeContent produces. Rows
    /// beyond the new count are removed by DeleteNotUsedChunks at the end of that write.
    /// </summary>
    public int ChunkSize {
      get {
        return _chunkSize;
      }
      set {
        _chunkSize = value;
      }
    }

    /// <summary>
    /// Constructor which has to have the given parameters
    /// </summary>
    /// <param name="yInfoStore">InfoStore object connecting different modules</param>
	    internal InfoStoreSql(InfoStore yInfoStore, ISubscriptionManagerProvider ySubscriptionManagerProvider) {
      this._infoStore = yInfoStore;
      this._subListener = new SubscriptionListener( ySubscriptionManagerProvider, Guid.Empty, Guid.Empty, false, 0, 0 );
      // Registers the dirty-notification subscription name on the listener and hooks
      // SubscriptionRaised to the cache handler. SetDirty broadcasts under the same name and
      // parameter key.
      this._subListener.AddNewSubscription( NodeCacheDirtyNotificationArgs.SubscriptionName );
      this._subListener.SubscriptionRaised += new SubscriptionRaisedDelegate(_subListener_SubscriptionRaised);
	    }
	    /// <summary>
	    /// Releases the subscription listener and drops the InfoStore reference. A second call does
	    /// nothing harmful because _subListener is null-checked. Other members must not be used
	    /// afterwards, because SqlActionLogger and SetDirty dereference the cleared fields.
	    /// </summary>
	    public void Dispose() {
        this._infoStore = null;
        if (this._subListener != null)
          this._subListener.Dispose();
        this._subListener = null;
      }

    /// <summary>
    /// The logger is read from the InfoStore on every use rather than stored here, so it follows
    /// whatever logger the InfoStore holds at that moment.
    /// </summary>
    private SqlActionLogger SqlActionLogger {
      get {
        return this._infoStore.SqlActionLogger;
      }
    }

    /// <summary>
    /// Pins a path's id in the cache as a hint entry. EnsureMaxCapacity evicts a hint only when no
    /// ordinary entry is left. The method returns false when the path cannot be resolved to an id.
    /// </summary>
    internal bool SetCacheHint(InfoNodePath yPath, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("SetCacheHint");
      //benachrichtige aktiven cache
      this.SetDirty(new NodeCacheDirtyNotificationArgs(yPath));
      //direkt aktulisieren
      bool lo_setCache = false;
      // The dirty call above has just removed this path's entries. This lookup therefore runs
      // through the parent chain or the stored procedure, and either may add an ordinary entry for
      // the path, so the hint added next can be a second entry for the same path.
      Guid lo_id = this.GetNodeIdFromFullPath(yPath, yTransactionProvider, lo_Listener);
      if (lo_id != Guid.Empty) {
        // The indexer returns the first matching entry. While an ordinary entry added during the
        // lookup is still live, it is found before this hint.
        this._nodeCache.SetCacheHint(yPath, lo_id);
        lo_setCache = true;
      }
      return lo_setCache;
    }

		/// <summary>
		/// ID einer Node über ihren vollständigen Pfad ermitteln (von der Wurzel aus!)
		/// </summary>
		/// <param name="yFullNodePath">Pfad in der InfoStore</param>
		/// <returns>ID der gesuchten Node</returns>
		internal Guid GetNodeIdFromFullPath(InfoNodePath yFullNodePath, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
            ExceptionListener lo_Listener = yExListener.NewSubListener("GetNodeIdFromFullPath");
          Guid lo_id = Guid.Empty;
           try {
            // The cache route runs first, and the stored procedure runs only when it yields
            // Guid.Empty. Any exception from either route is recorded and Guid.Empty is returned,
            // so callers can tell "not found" from "failed" only through the listener.
            lo_id = this.GetCachedNodeId(yFullNodePath, yTransactionProvider, lo_Listener);
            if (lo_id == Guid.Empty) {
              lo_id = this.GetNodeIdFromFullPathBySql(yFullNodePath, yTransactionProvider, lo_Listener);
            }
           }
           catch (Exception ex) {
            lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
           }
            return lo_id;
		}
    
    /// <summary>
    /// Resolves a full path in one stored-procedure call and caches the id if one is found. A path
    /// that is not a full path is not sent to the database and gives Guid.Empty.
    /// </summary>
    private Guid GetNodeIdFromFullPathBySql (InfoNodePath yFullNodePath, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetNodeIdFromFullPathBySql");
      string lo_relativePath = yFullNodePath.NodePath;
      if (!yFullNodePath.IsFullPath) {
        return Guid.Empty;
      }
      Guid lo_id = Guid.Empty;
      try {
        // Procedure aufrufen
        SqlCommand lo_Cmd = new SqlCommand();
        yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
        lo_Cmd.CommandType = CommandType.StoredProcedure;
        lo_Cmd.CommandText = "GetNodeIdFromFullPath";

        // Parameter zusammenstellen
        SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@yRelativePath", lo_relativePath);
        SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@ySeparationChar", InfoNodePath.SeparationString);

        SqlParameter lo_IdParameter = SqlHelpers.AddSqlParameterWithType(lo_Cmd.Parameters, "@ReturnId", SqlDbType.UniqueIdentifier);
        lo_IdParameter.Direction = ParameterDirection.Output;

        // Parameter:Vater Id wird nicht benötigt:
        SqlParameter lo_ParentIdParameter = SqlHelpers.AddSqlParameterWithType(lo_Cmd.Parameters, "@ReturnParentId", SqlDbType.UniqueIdentifier);
        // This output value is never read after execution; only @ReturnId decides the result.
        lo_ParentIdParameter.Direction = ParameterDirection.Output;

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

        // ExecuteNonQuery's return value is used only for the action log; the id itself comes from
        // the output parameter.
        int lo_RowAnz = 0;
        try {
          lo_RowAnz = lo_Cmd.ExecuteNonQuery();
          // A DBNull output means no node was returned for the path. It becomes Guid.Empty rather
          // than an exception.
          if (lo_IdParameter.Value != DBNull.Value) {
            lo_id = (Guid)lo_IdParameter.Value;
          }
          else {
            lo_id = Guid.Empty;
          }
        }
        catch (SqlException ex) {
          lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
          lo_id = Guid.Empty;
        }
        // The action entry is completed even when the query failed, and it then shows 0 affected
        // rows.
        lo_action.AffectedRows = lo_RowAnz;
        lo_action.StopTimeMeasuring();

        // Only found ids are cached. A miss is not remembered, so each later lookup of a missing
        // path queries the database again.
        if (lo_id != Guid.Empty) {
          this._nodeCache.Add(yFullNodePath, lo_id);
        }
      }
      catch (Exception ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return lo_id;
    }

    /// <summary>
    /// Ermittlung einer Node-ID aus dem Cache:
    ///     Ist der Pfad nicht im Cache, wird rekursiv über den Elternknoten gesucht und das Ergebnis im Cache abgelegt
    /// </summary>
    /// <param name="yPath">Pfad des gesuchten Knotens</param>
    private Guid GetCachedNodeId(InfoNodePath yPath, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetCachedNodeId");

      // A cache hit returns at once. The indexer drops an expired entry and reports it as a miss.
      Guid lo_id = this._nodeCache[yPath];

      // The recursion walks up until a cached ancestor is found or ParentNodePath is null. Example
      // for a/b/c with only a/b cached: a/b yields its id, GetSubNodeId looks up c under it, and
      // a/b/c is cached. With no ancestor cached, the walk ends at a path without a parent and
      // Guid.Empty comes back, so the caller uses the stored procedure.
      if (lo_id == Guid.Empty && yPath.ParentNodePath != null) {
        Guid lo_parent_id = GetCachedNodeId(yPath.ParentNodePath, yTransactionProvider, lo_Listener);
        if (lo_parent_id != Guid.Empty) {
          // On the way back down there is one GetSubNodeId query per missing level. Each level
          // found is cached by its own recursion step, so a later lookup below it starts with a
          // cache hit.
          lo_id = GetSubNodeId(lo_parent_id, yPath.Name, yTransactionProvider, lo_Listener);
          if (lo_id != Guid.Empty) {
            this._nodeCache.Add(yPath, lo_id);
          }
        }
      }
      return lo_id;
    }

    /// <summary>
    /// Dient zum Überprüfen, ob ein gesuchter Knoten existiert
    /// </summary>
    /// <param name="yParentID">ID des Elternknotens. Guid.Empty bedeutet die Wurzel</param>
    /// <param name="ySubNodeName">Name des gesuchten Subnodes</param>
    /// <returns>ID des gesuchten Knotens, Guid.Empty falls nicht gefunden</returns>
    internal Guid GetSubNodeId(Guid yParentID, String ySubNodeName, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      // Returns the id of the child named ySubNodeName under yParentID, or Guid.Empty when there
      // is none or the query fails.
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetSubNodeId");
      Guid lo_ResultSubNodeID = Guid.Empty;

      // Procedure aufrufen
      SqlCommand lo_Cmd = new SqlCommand();
      // Requires yTransactionProvider.Transaction to be set, since its Connection is read directly
      // here instead of going through ApplyToSQLCommand. This method does not catch the
      // NullReferenceException that a missing transaction would cause.
      lo_Cmd.Connection = yTransactionProvider.Transaction.Connection;
      lo_Cmd.Transaction = yTransactionProvider.Transaction;
      lo_Cmd.CommandType = CommandType.StoredProcedure;
      lo_Cmd.CommandText = "GetSubNodeIDFromName";

      // Parameter zusammenstellen
      if (yParentID != Guid.Empty) {
        // Guid.Empty as parent is sent as SQL NULL. NULL is the root-level marker that
        // SetNewParentNode writes and that CreateSubNode gets by leaving ParentId out of its
        // insert.
        SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@yParentID", yParentID);
      }
      else {
        SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@yParentID", DBNull.Value);
      }
      
      SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@ySubNodeName", ySubNodeName);
      SqlParameter lo_IdParameter = SqlHelpers.AddSqlParameterWithType(lo_Cmd.Parameters, "@ResultSubNodeID", SqlDbType.UniqueIdentifier);
      lo_IdParameter.Direction = ParameterDirection.Output;

      // Action erzeugen:
      SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

      //Laufvariable für die Anzahl der Datensätze (Rückgabewert) wird nach beendeter Abfrage jeweils ausgelesen und geschreibt
      int lo_recordCount = 0;
      // Only SqlException is caught. The result then stays Guid.Empty, which callers such as
      // CreateSubNode treat the same as "no such child".
      try {
        // Letzte Transaktion ausführen (sofern benutzt)
        lo_recordCount = lo_Cmd.ExecuteNonQuery();

        if (lo_IdParameter.Value!=DBNull.Value) {
          lo_ResultSubNodeID = (Guid) lo_IdParameter.Value;
        }
        else {
          lo_ResultSubNodeID = Guid.Empty;
        }
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      // The logged count is ExecuteNonQuery's return value, not the number of ids found.
      lo_action.AffectedRows = lo_recordCount;
      lo_action.StopTimeMeasuring();
      return lo_ResultSubNodeID;
    }
    
    /// <summary>
    /// Ermittelt ob für eine gegebene NodeId Children existieren
    /// </summary>
    internal bool SubNodesExist(Guid yParentId, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {

      // Reads at most one row, because the first child found is enough. AffectedRows is therefore
      // logged as 0 or 1 and not as the number of children.
      bool lo_Result = false;
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetSubNodeNames");
      SqlCommand lo_Cmd;
      // Guid.Empty selects the root level with IS null, because a comparison with = NULL never
      // matches in SQL.
      if (yParentId != Guid.Empty) {
        lo_Cmd = new SqlCommand("SELECT InfoId FROM InfoStructure WHERE ParentID=@SuchParentId", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
        SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@SuchParentID", yParentId);
      }
      else {
        lo_Cmd = new SqlCommand("SELECT InfoId FROM InfoStructure WHERE ParentID IS null", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
      }

      // Action erzeugen:
      SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

      //Laufvariable für die Anzahl der Datensätze (Rückgabewert) wird nach beendeter Abfrage jeweils ausgelesen und geschreibt
      int lo_recordCount = 0;

      try {
        SqlDataReader lo_DataReader;

        // Letzte Transaktion ausführen (sofern benutzt)
        lo_DataReader = lo_Cmd.ExecuteReader();

        if (lo_DataReader.Read()) {
          lo_recordCount++;
          lo_Result = true;
        }
        lo_DataReader.Close();
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      lo_action.AffectedRows = lo_recordCount;
      lo_action.StopTimeMeasuring();
      
      return lo_Result;
    }


		/// <summary>
		/// Ermittelt die Namen der Unterknoten eines Knotens
		/// </summary>
		private string[] GetSubNodeNames(Guid yParentID, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
			// Returns the names of the direct children of yParentID, with Guid.Empty meaning the
			// root level.
			ExceptionListener lo_Listener = yExListener.NewSubListener("GetSubNodeNames");
			SqlCommand lo_Cmd;
			ArrayList lo_subNodeNames = new ArrayList();
			string[] lo_retVal;
            try
            {
                if (yParentID != Guid.Empty)
                {
                    lo_Cmd = new SqlCommand("SELECT Name FROM InfoStructure WHERE ParentID=@SuchParentId", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
                    SqlHelpers.AddSqlParameterWithValue(
                        lo_Cmd.Parameters,
                        "@SuchParentID",
                        yParentID);
                }
                else
                {
                    lo_Cmd = new SqlCommand("SELECT Name FROM InfoStructure WHERE ParentID IS null", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
                }

                // Action erzeugen:
                SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

                //Laufvariable für die Anzahl der Datensätze (Rückgabewert) wird nach beendeter Abfrage jeweils ausgelesen und geschreibt
                int lo_recordCount = 0;
                try
                {
                    SqlDataReader lo_DataReader;

                    // Letzte Transaktion ausführen (sofern benutzt)
                    lo_DataReader = lo_Cmd.ExecuteReader();

                    // There is no ORDER BY, so the names come in whatever order the database
                    // returns. After an SqlException the names read before the error are still
                    // returned.
                    while (lo_DataReader.Read())
                    {
                        lo_recordCount++;
                        string lo_subNodeName = lo_DataReader.GetString(0);
                        lo_subNodeNames.Add(lo_subNodeName);
                    }
                    lo_DataReader.Close();
                }
                catch (SqlException ex)
                {
                    lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
                }


                lo_action.AffectedRows = lo_recordCount;
                lo_action.StopTimeMeasuring();
            }
            catch (Exception ex)
            {
                lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
			// return
			if (lo_subNodeNames.Count > 0) {
				// An empty result yields a zero-length array, never null.
				lo_retVal = new string[lo_subNodeNames.Count];
				lo_subNodeNames.CopyTo(lo_retVal);
			}
			else {
				lo_retVal = new string[0];
			}
			return lo_retVal;
		}

    
    /// <summary>
    /// Returns id, name, chunk count, child count and total content size of one node. It returns
    /// null when no row has that id or the query fails.
    /// </summary>
    internal InfoNodeShortInfo GetNodeShortInfo(Guid yNodeId, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetSubNodeNames");

      InfoNodeShortInfo lo_nodeShortInfo = null;
            try
            {
                // Each count and the size sum come from their own subquery, so content rows and
                // child rows are never paired with each other.
                SqlCommand lo_Cmd = new SqlCommand("SELECT A.InfoId,A.Name,(SELECT COUNT(C.OrderNr) FROM InfoContent C WHERE C.NodeId=A.InfoId) as AnzahlCont,(SELECT COUNT(B.Name) FROM InfoStructure B WHERE B.ParentId=A.InfoId) as AnzahlSub,(SELECT SUM(C.Length) FROM InfoContent C WHERE C.NodeId=A.InfoId) as SumSize FROM InfoStructure A WHERE A.InfoId=@SuchId", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
                SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@SuchId", yNodeId);

                // Action erzeugen:
                SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);
                
                int lo_recordCount = 0;
                SqlDataReader lo_DataReader = null;
                try
                {
                    // Letzte Transaktion ausführen (sofern benutzt)
                    lo_DataReader = lo_Cmd.ExecuteReader();

                    // InfoId is matched exactly, so at most one row is read.
                    if (lo_DataReader.Read())
                    {
                        lo_recordCount++;
                        InfoNodeShortInfo lo_info = new InfoNodeShortInfo();
                        lo_info.ID = lo_DataReader.GetGuid(0);
                        lo_info.Name = lo_DataReader.GetString(1);
                        // The COUNT columns are never NULL, because a node without rows counts 0.
                        // The DBNull checks follow the same pattern as the one SumSize needs.
                        if (lo_DataReader[2] != DBNull.Value)
                        {
                            lo_info.ChunkCount = lo_DataReader.GetInt32(2);
                        }
                        else
                        {
                            lo_info.ChunkCount = 0;
                        }
                        if (lo_DataReader[3] != DBNull.Value)
                        {
                            lo_info.SubNodeCount = lo_DataReader.GetInt32(3);
                        }
                        else
                        {
                            lo_info.SubNodeCount = 0;
                        }
                        // SUM over no InfoContent rows is NULL, so a node without content reports
                        // ContentSize 0. The size is the sum of the stored Length values, e.g.
                        // 2048 + 2048 + 904 = 5000, and not the number of rows times ChunkSize.
                        if (lo_DataReader[4] != DBNull.Value)
                        {
                            lo_info.ContentSize = lo_DataReader.GetInt32(4);
                        }
                        else
                        {
                            lo_info.ContentSize = 0;
                        }
                        lo_nodeShortInfo = lo_info;
                    }
                }
                catch (SqlException ex)
                {
                    lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    // Closed in finally, so the reader does not stay open after an SqlException.
                    // Without MARS an open reader blocks further commands on the same connection.
                    if (lo_DataReader != null) lo_DataReader.Close();
                }
                lo_action.AffectedRows = lo_recordCount;
                lo_action.StopTimeMeasuring();
            }
            catch (Exception ex)
            {
                lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
      // return
      return lo_nodeShortInfo;
    }

    /// <summary>
    /// Returns the same columns and null handling as GetNodeShortInfo, with one element per direct
    /// child of yParentID; Guid.Empty lists the root-level nodes. Grandchildren are not included,
    /// and SubNodeCount shows whether a child has children of its own.
    /// </summary>
    internal InfoNodeShortInfo[] GetSubNodeShortInfos (Guid yParentID, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetSubNodeNames");

      ArrayList lo_subNodeInfos = new ArrayList();
      InfoNodeShortInfo[] lo_retVal;
            try
            {
                // Statement zusammensetzen:
                SqlCommand lo_Cmd;
                if (yParentID != Guid.Empty)
                {
                    // The counts and the size sum are taken in separate subqueries per node, as in
                    // GetNodeShortInfo.
                    lo_Cmd = new SqlCommand("SELECT A.InfoId,A.Name,(SELECT COUNT(C.OrderNr) FROM InfoContent C WHERE C.NodeId=A.InfoId) as AnzahlCont,(SELECT COUNT(B.Name) FROM InfoStructure B WHERE B.ParentId=A.InfoId) as AnzahlSub,(SELECT SUM(C.Length) FROM InfoContent C WHERE C.NodeId=A.InfoId) as SumSize FROM InfoStructure A WHERE A.ParentID=@SuchParentId", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
                    SqlHelpers.AddSqlParameterWithValue(lo_Cmd.Parameters, "@SuchParentID", yParentID);
                }
                else
                {
                    lo_Cmd = new SqlCommand("SELECT A.InfoId,A.Name,(SELECT COUNT(C.OrderNr) FROM InfoContent C WHERE C.NodeId=A.InfoId) as AnzahlCont,(SELECT COUNT(B.Name) FROM InfoStructure B WHERE B.ParentId=A.InfoId) as AnzahlSub,(SELECT SUM(C.Length) FROM InfoContent C WHERE C.NodeId=A.InfoId) as SumSize FROM InfoStructure A WHERE A.ParentID IS Null", yTransactionProvider.Transaction.Connection, yTransactionProvider.Transaction);
                }

                // Action erzeugen:
                SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

                //Laufvariable für die Anzahl der Datensätze (Rückgabewert) wird nach beendeter Abfrage jeweils ausgelesen und geschreibt
                int lo_recordCount = 0;
                SqlDataReader lo_DataReader = null;
                try
                {
                    // Letzte Transaktion ausführen (sofern benutzt)
                    lo_DataReader = lo_Cmd.ExecuteReader();
                    // Every row is one child. The reader is closed in finally, as in
                    // GetNodeShortInfo.
                    while (lo_DataReader.Read()) {
                        lo_recordCount++;
                        InfoNodeShortInfo lo_subInfo = new InfoNodeShortInfo();
                        lo_subInfo.ID = lo_DataReader.GetGuid(0);
                        lo_subInfo.Name = lo_DataReader.GetString(1);
                        if (lo_DataReader[2] != DBNull.Value) {
                            lo_subInfo.ChunkCount = lo_DataReader.GetInt32(2);
                        }
                        else {
                            lo_subInfo.ChunkCount = 0;
                        }
                        if (lo_DataReader[3] != DBNull.Value) {
                            lo_subInfo.SubNodeCount = lo_DataReader.GetInt32(3);
                        }
                        else {
                            lo_subInfo.SubNodeCount = 0;
                        }
                        if (lo_DataReader[4] != DBNull.Value) {
                            lo_subInfo.ContentSize = lo_DataReader.GetInt32(4);
                        }
                        else {
                            lo_subInfo.ContentSize = 0;
                        }
                        lo_subNodeInfos.Add(lo_subInfo);
                    }
                }
                catch (SqlException ex)
                {
                    lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    if (lo_DataReader != null) lo_DataReader.Close();
                }
                lo_action.AffectedRows = lo_recordCount;
                lo_action.StopTimeMeasuring();
            }
            catch (Exception ex)
            {
                lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
      // return
      lo_retVal = new InfoNodeShortInfo[0];

      // A zero-length array is returned when nothing was read or the query failed.
      if (lo_subNodeInfos.Count > 0) {
        lo_retVal = new InfoNodeShortInfo[lo_subNodeInfos.Count];
        lo_subNodeInfos.CopyTo(lo_retVal);
      }
      return lo_retVal;
    }

    /// <summary>
    /// Erstellt einen neuen Knoten, falls dieser noch nicht existierte
    /// </summary>
    /// <param name="yNewPath">Vollständiger Pfad vom anzulegenden Knoten</param>
    /// <returns>ID des neuen Knotens</returns>
    internal Guid CreateNode(InfoNodePath yNewPath, Guid ySessionId, CheckIfExists yCheck, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      // Creates the node for yNewPath, creating any missing ancestors first, and returns its id or
      // Guid.Empty.
      ExceptionListener lo_Listener = yExListener.NewSubListener("CreateNode");
      //benachrichtige aktiven cache
      this.SetDirty(new NodeCacheDirtyNotificationArgs(yNewPath));

      // At this point the cache entries for the new path have already been dropped by SetDirty, so
      // the lookups below cannot reuse an id cached for that path earlier.
      Guid lo_id = Guid.Empty;

      // Only SqlException is caught here. The lookups called below record their own errors in the
      // listener and return Guid.Empty.
      try {
        InfoNodePath lo_parentPath = yNewPath.ParentNodePath;
        Guid lo_parent_id = Guid.Empty;
        if (lo_parentPath != null) {
          // Missing ancestors are created top-down through recursion. Example for a/b/c where only
          // a exists: the lookup of a/b fails, CreateNode(a/b) finds a and inserts b, and then c
          // is inserted under b's new id.
          lo_parent_id = this.GetNodeIdFromFullPath(lo_parentPath, yTransactionProvider, lo_Listener);
          if (lo_parent_id == Guid.Empty) {
            // Ancestors are created with the same session id and CheckIfExists setting as the
            // requested node.
            lo_parent_id = this.CreateNode(lo_parentPath, ySessionId, yCheck, yTransactionProvider, lo_Listener);
          }
        }
        // If an ancestor can be neither found nor created, nothing is inserted and Guid.Empty is
        // returned. A null parent path means a root-level node, which is inserted with parent
        // Guid.Empty.
        if (lo_parentPath != null && lo_parent_id == Guid.Empty) {
          lo_id = Guid.Empty;
        }
        else {
          lo_id = this.CreateSubNode(lo_parent_id, yNewPath.Name, ySessionId, yCheck, yTransactionProvider, lo_Listener);
        }
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
        lo_id = Guid.Empty;
      }
      return lo_id;
    }
    
    /// <summary>
    /// Inserts one InfoStructure row under yParentNodeID, where Guid.Empty means the root level,
    /// and returns the new id. Unlike CreateNode it sends no dirty notification and does not add
    /// the new id to the cache.
    /// </summary>
    internal Guid CreateSubNode(Guid yParentNodeID, String ySubNodeName, Guid ySessionId, CheckIfExists yCheck, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("CreateSubNode");

      // The id is generated here before the insert, so it can be returned without reading it back
      // from the database.
      Guid loNewId = Guid.NewGuid();
      bool insertIt = true;
      // With CheckIfExists.On an existing child of that name is returned instead of inserting a
      // second node with the same name under the same parent.
      if (yCheck == CheckIfExists.On) {
        // GetSubNodeId only records its errors, so a failed check looks like "not found" and the
        // insert goes ahead.
        Guid lo_subNodeId = GetSubNodeId(yParentNodeID, ySubNodeName, yTransactionProvider, lo_Listener);
        if (lo_subNodeId != Guid.Empty) {
          insertIt = false;
          loNewId = lo_subNodeId;
        }
      }
      if (insertIt) {
        string lo_Sql = @"INSERT INTO Infostructure ( InfoId,Name,ParentId,Created,CreateSession ) VALUES(@NewInfoId,@NewName,@NewParentId,@NewCreated,@NewCreateSession)";
        // For the root level the ParentId column is left out of the insert, and below no
        // @NewParentId parameter is added.
        if (yParentNodeID == Guid.Empty) {
          lo_Sql = @"INSERT INTO Infostructure ( InfoId,Name,Created,CreateSession ) VALUES(@NewInfoId,@NewName,@NewCreated,@NewCreateSession)";
        }
        try {
          SqlCommand lo_Cmd = new SqlCommand(lo_Sql);
          yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewInfoId", SqlDbType.UniqueIdentifier, loNewId);
          SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(lo_Cmd.Parameters, "@NewName", SqlDbType.NVarChar, 100, ySubNodeName);
          if (yParentNodeID != Guid.Empty) {
            SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewParentId", SqlDbType.UniqueIdentifier, yParentNodeID);
          }
          // The creation time is this process's local time from DateTime.Now, not UTC.
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewCreated", SqlDbType.DateTime, DateTime.Now);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewCreateSession", SqlDbType.UniqueIdentifier, ySessionId);

          // Action erzeugen:
          SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

          // Letzte Transaktion ausführen (sofern benutzt)
          int lo_Rows = lo_Cmd.ExecuteNonQuery();
          lo_action.AffectedRows = lo_Rows;
          lo_action.StopTimeMeasuring();
          // A successful insert affects one row. Zero rows counts as failure, and Guid.Empty is
          // returned.
          if (lo_Rows <= 0) {
            loNewId = Guid.Empty;
          }
        }
        catch (SqlException ex) {
          lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
          loNewId = Guid.Empty;
        }
      }
      return loNewId;
    }

    #region Methoden zum Setzen und Löschen von Content

    /// <summary>
    /// Writes yContent as consecutive chunks with OrderNr 1, 2, … and then deletes rows with a
    /// higher OrderNr left over from longer earlier content. Writing continues after a failed
    /// chunk, and the result is false if any chunk or the cleanup failed. The cache is not touched,
    /// because only node structure is cached.
    /// </summary>
    internal bool SetNodeContent(Guid yNodeId, byte[] yContent, InfoNodeContentType yType, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("SetNodeContent");

      bool lo_retValue = true;

      int i = 0;
      bool lo_EndLoop = false;
      long lo_MaxSortNr = 0;

      // Inhalt aufteilen in Bausteine mit einer übersichtlichen Größe:
      while (!lo_EndLoop) {

        // Example with ChunkSize 2048 and 5000 bytes: OrderNr 1 takes bytes 0–2047, OrderNr 2
        // takes bytes 2048–4095, and OrderNr 3 takes the remaining 904 and ends the loop. Rows
        // above 3 are then deleted.
        lo_MaxSortNr++;
        int lo_length = this.ChunkSize;
        int i_Plus1 = i + lo_length;
        // The >= ends the loop on a chunk that reaches the end exactly, so 4096 bytes give two
        // full chunks and not a third empty one. Empty content still writes one chunk of length 0
        // at OrderNr 1.
        if (i + lo_length >= yContent.Length) {
          lo_EndLoop = true;
          lo_length = yContent.Length - i;
        }
        if (!this.SetChunk(yNodeId, lo_MaxSortNr, yContent, i, lo_length, yType, yTransactionProvider, lo_Listener)) {
          lo_retValue = false;
        }
        // i moves forward by the full chunk size; after the last chunk its value is no longer
        // used.
        i = i_Plus1;
      }

      // Überflüssige Chunks (vorher gab es mehr Bytes als jetzt) entfernen:
      if (!this.DeleteNotUsedChunks(yNodeId, lo_MaxSortNr, yTransactionProvider, lo_Listener)) {
        // A failed cleanup also makes the result false, even if every chunk was written.
        lo_retValue = false;
      }
      return lo_retValue;
    }


    /// <summary>
    /// Setzt einen Chunk des Node-Contents
    /// </summary>
    /// <param name="yNodeId">Node-ID</param>
    /// <param name="ySortNr">Sortiernummer</param>
    /// <param name="yContent">Content-Chunk</param>
    /// <param name="yIndex">Starposition im Content-Chunk</param>
    /// <param name="yLength">Länge des Content-Chunks</param>
    private bool SetChunk(Guid yNodeId, long ySortNr, byte[] yContent, int yIndex, int yLength, InfoNodeContentType yContentType, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      // Writes one chunk through the SetNodeChunk stored procedure with a new content id, the
      // order number, the real length and a buffer of full ChunkSize bytes. Unlike the other
      // commands, this one is not logged through SqlActionLogger, and it catches every exception
      // type.
      ExceptionListener lo_Listener = yExListener.NewSubListener("SetChunk");
      //Chunk aus Content extrahieren
      byte[] lo_chunk = new byte[this._chunkSize];
      // Bytes past yLength in the buffer stay zero. Readers cut each chunk back with the stored
      // @yLength, not with the buffer size.
      Array.Copy(yContent, yIndex, lo_chunk, 0, yLength);
      bool lo_retValue = false;
      try {
        // Procedure aufrufen
        SqlCommand lo_Cmd = new SqlCommand();
        yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
        lo_Cmd.CommandType = CommandType.StoredProcedure;
        lo_Cmd.CommandText = "SetNodeChunk";

        // Parameter zusammenstellen
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@yContentId", SqlDbType.UniqueIdentifier, Guid.NewGuid());
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@yNodeId", SqlDbType.UniqueIdentifier, yNodeId);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@yOrderNr", SqlDbType.BigInt, ySortNr);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@yLength", SqlDbType.Int, yLength);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@yContentType", SqlDbType.Int, yContentType.Type);
        SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(lo_Cmd.Parameters, "@yContent", SqlDbType.Binary, this._chunkSize, lo_chunk);
        // @RowsChanged is registered as an output but never read. Success here only means that no
        // exception was thrown.
        SqlParameter lo_RowsChangedParam = SqlHelpers.AddSqlParameterWithType(lo_Cmd.Parameters, "@RowsChanged", SqlDbType.BigInt);
        lo_RowsChangedParam.Direction = ParameterDirection.Output;

        // durchführen:
        lo_Cmd.ExecuteNonQuery();

        lo_retValue = true;
      }
      catch (Exception ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
        lo_retValue = false;
      }
      return lo_retValue;
    }

    /// <summary>
    /// Aktualisert einen Chunk des Node-Contents
    /// </summary>
    /// <param name="yNodeId">Node-ID</param>
    /// <param name="ySortNr">Sortiernummer</param>
    /// <param name="yContent">Content-Chunk</param>
    /// <param name="yIndex">Starposition im Content-Chunk</param>
    /// <param name="yLength">Länge des Content-Chunks</param>
    /// <returns>Anzahl der Veränderten Rows: <0 bei Fehler, 0 keine vorhanden, >0 erfolgreich</returns>
    private int UpdateChunk(Guid yNodeId, long ySortNr, byte[] yContent, int yIndex, int yLength, InfoNodeContentType yContentType, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      // Changes the content, length and type of the row for (NodeId, OrderNr) in place and returns
      // the affected row count, -1 on SqlException.
      ExceptionListener lo_Listener = yExListener.NewSubListener("UpdateChunk");

      int lo_RowsChanged=-1;
      // Chunk vorbereiten
      try
      {
          // The copied array is exactly yLength bytes; unlike SetChunk, no zero fill is added on
          // the client.
          byte[] lo_chunk = new byte[yLength];
          Array.Copy(yContent, yIndex, lo_chunk, 0, yLength);

          // Update
          SqlCommand lo_Cmd = new SqlCommand("UPDATE InfoContent SET Content=@NewContent, Length=@NewLength, ContentType=@NewContentType WHERE NodeId=@SuchNodeId and OrderNr=@SuchOrderNr");
          yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
          SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(lo_Cmd.Parameters, "@NewContent", SqlDbType.Binary, this.ChunkSize, lo_chunk);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewLength", SqlDbType.Int, yLength);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewContentType", SqlDbType.Int, yContentType.Type);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeId);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchOrderNr", SqlDbType.BigInt, ySortNr);

          // Action erzeugen:
          SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);


          // durchführen:
          lo_RowsChanged = lo_Cmd.ExecuteNonQuery();
          // -1 remains only for the error path. A missing row gives 0, which callers can tell
          // apart from a failure.
          lo_action.AffectedRows = lo_RowsChanged;
          lo_action.StopTimeMeasuring();

      }
      catch(SqlException ex)
      {
          lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
          lo_RowsChanged = -1;
      }
      return lo_RowsChanged;
    }

    /// <summary>
    /// Fügt einen Chunk des Node-Contents ein
    /// </summary>
    /// <param name="yNodeId">Node-ID</param>
    /// <param name="ySortNr">Sortiernummer</param>
    /// <param name="yContent">Content-Chunk</param>
    /// <param name="yIndex">Starposition im Content-Chunk</param>
    /// <param name="yLength">Länge des Content-Chunks</param>
    /// <returns>true bei Erfolg</returns>
    private bool InsertChunk(Guid yNodeId, long ySortNr, byte[] yContent, int yIndex, int yLength, InfoNodeContentType yContentType, TransactionProvider yTransactionProvider, ExceptionListener yExceptionListener) {
      // Inserts a new InfoContent row with a fresh ContentId. The statement does not look for an
      // existing row with the same NodeId and OrderNr.
      ExceptionListener lo_Listener = yExceptionListener.NewSubListener("InsertChunk");

      // Vorbereitung für ChunkInhalt
      bool lo_retValue = false;
      try
      {
          byte[] lo_chunk = new byte[yLength];
          Array.Copy(yContent, yIndex, lo_chunk, 0, yLength);

          // Insert
          SqlCommand lo_Cmd = new SqlCommand(@"INSERT INTO InfoContent ( ContentId, NodeId, OrderNr, Length, Content,ContentType ) VALUES ( @NewContentId,@NewNodeId,@NewOrderNr,@NewLength,@NewContent,@NewContentType )");
          yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewContentId", SqlDbType.UniqueIdentifier, Guid.NewGuid());
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewNodeId", SqlDbType.UniqueIdentifier, yNodeId);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewOrderNr", SqlDbType.BigInt, ySortNr);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewLength", SqlDbType.Int, yLength);
          // No size is given for this binary parameter, so its length follows the yLength-byte
          // array.
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewContent", SqlDbType.Binary, lo_chunk);
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@NewContentType", SqlDbType.Int, yContentType.Type);

          // Action erzeugen:
          SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

          // durchführen
          int lo_Rows = lo_Cmd.ExecuteNonQuery();
          lo_action.AffectedRows = lo_Rows;
          lo_action.StopTimeMeasuring();
          // One inserted row means success; anything else returns false.
          if (lo_Rows > 0) {
              lo_retValue = true;
          }
          else {
            lo_retValue = false;
          }
      }
      catch(SqlException ex)
      {
          lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
          lo_retValue = false;
      }
      return lo_retValue;
    }



    /// <summary>
    /// Löschen des Contents mit der nodeId wenn das sein muss
    /// </summary>
    /// <param name="yNodeId">Node-ID</param>
    /// <param name="yMaxUsedSortNr">Maximal verwendete Sortiernr</param>
    /// <returns>true bei Erfolg</returns>
    public bool DeleteNotUsedChunks(Guid yNodeId, long yMaxUsedSortNr, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
        // Removes every chunk of the node with an OrderNr above yMaxUsedSortNr, so 0 removes all
        // of the node's chunks. Deleting no rows still counts as success; only an SqlException
        // gives false.
        ExceptionListener lo_Listener = yExListener.NewSubListener("DeleteNotUsedChunks");
        bool lo_RetValue = false;
        // Chunk löschen
        try
        {
            SqlCommand lo_Cmd = new SqlCommand(@"DELETE FROM InfoContent WHERE NodeId=@SuchNodeId AND OrderNr>@SuchOrderNr");
            yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
            SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeId);
            SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchOrderNr", SqlDbType.BigInt, yMaxUsedSortNr);

            SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);
            // durchführen:
            int lo_Count = lo_Cmd.ExecuteNonQuery();
            lo_action.AffectedRows = lo_Count;
            lo_action.StopTimeMeasuring();
            lo_RetValue = true;
        }
        catch(SqlException ex)
        {
            lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
            lo_RetValue = false;
        }
        return lo_RetValue;
    }
    #endregion


    #region Methoden zum Auslesen von Content

    /// <summary>
    /// Result holder for GetInfoStoreSqlNodeContent: the joined content bytes, the type of the last
    /// chunk read, the number of chunks, and the total byte length, which equals Content.Length.
    /// </summary>
    public class InfoStoreSqlNodeContent {
      byte[] _content;
      InfoNodeContentType _contentType;
      int _chunks;
      int _byteLen;

      public byte[] Content {
        get {
          return _content;
        }
        set {
          _content = value;
        }
      }
      public InfoNodeContentType ContentType {
        get {
          return _contentType;
        }
        set {
          _contentType = value;
        }
      }
      public int Chunks {
        get {
          return _chunks;
        }
        set {
          _chunks = value;
        }
      }
      public int ByteLen {
        get {
          return _byteLen;
        }
        set {
          _byteLen = value;
        }
      }
    }

		// Ein Objekt wird erzeugt um die Ergebnisse des Auslesens zu beherbergen
    internal InfoStoreSqlNodeContent GetInfoStoreSqlNodeContent(Guid yNodeId, TransactionProvider yProvider, ExceptionListener yExListener) {
      // Joins all chunks of the node in OrderNr order into one array. With no chunks, an
      // InfoNodeNoContentException is reported, yet an object with empty Content, Chunks 0 and
      // UndefinedContent type is still returned. Null comes back only after an SqlException; other
      // exceptions propagate to the caller.
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetNodeContent");

      InfoStoreSqlNodeContent lo_NodeContent = null;
      Exception ex2Report = null;
      try {
        // Statement zusammenstellen
        SqlCommand lo_Cmd = new SqlCommand("select OrderNr,Length,ContentType,Content from InfoContent where NodeId=@SuchNodeId order by OrderNr");
        yProvider.ApplyToSQLCommand(lo_Cmd);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeId);

        ArrayList lo_Chunks = new ArrayList();

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

        SqlDataReader lo_DataReader = lo_Cmd.ExecuteReader();
        int lo_LenIndex = lo_DataReader.GetOrdinal(
            "Length");
        int lo_typeIndex = lo_DataReader.GetOrdinal("ContentType");
        int lo_ContentIndex = lo_DataReader.GetOrdinal("Content");
        InfoNodeContentType lo_contentType = InfoNodeContentTypes.UndefinedContent;
        int lo_ChunkAnz = 0;
        while (lo_DataReader.Read()) {
          lo_ChunkAnz++;
          int lo_Length = lo_DataReader.GetInt32(lo_LenIndex);
          // The type is overwritten for each row, so the type of the last chunk read is the one
          // returned.
          lo_contentType = new InfoNodeContentType(lo_DataReader.GetInt32(lo_typeIndex));
          byte[] lo_Chunk = new byte[lo_Length];
          // Only Length bytes are copied. This drops any bytes stored beyond the chunk's length,
          // such as the zero fill SetChunk sends after a short final chunk.
          lo_DataReader.GetBytes(lo_ContentIndex, 0, lo_Chunk, 0, lo_Length);
          lo_Chunks.Add(lo_Chunk);
        }
        lo_DataReader.Close();
        lo_action.AffectedRows = lo_ChunkAnz;
        lo_action.StopTimeMeasuring();

        if (lo_Chunks.Count == 0) {
          ex2Report = new InfoNodeNoContentException(yNodeId);
        }

        // Gesamtpuffer initialisieren:
        int lo_TotalContentLength = 0;
        foreach (byte[] lo_ContentChunk in lo_Chunks) {
          lo_TotalContentLength += lo_ContentChunk.Length;
        }
        lo_NodeContent = new InfoStoreSqlNodeContent();
        lo_NodeContent.Content = new byte[lo_TotalContentLength];

        // Puffer mit Content-Chunks auffüllen:
        int lo_Index = 0;
        // Example: chunks of 2048, 2048 and 904 bytes give a 5000-byte array, with the second
        // chunk copied at index 2048 and the third at 4096.
        foreach (byte[] lo_ContentChunk in lo_Chunks) {
          Array.Copy(lo_ContentChunk, 0, lo_NodeContent.Content, lo_Index, lo_ContentChunk.Length);
          lo_Index += lo_ContentChunk.Length;
        }
        lo_NodeContent.ByteLen = lo_TotalContentLength;
        lo_NodeContent.Chunks = lo_ChunkAnz;
        lo_NodeContent.ContentType = lo_contentType;
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
        lo_NodeContent = null;
      }
      if (ex2Report != null) {
        // The no-content report goes to yExListener itself rather than to the sub-listener, so it
        // appears at the caller's level.
        yExListener.AddExceptionInfo(new ExceptionInfo(ex2Report));
      }
      return lo_NodeContent;
    }

    /// <summary>
    /// Reads the chunks the same way as GetInfoStoreSqlNodeContent but returns only the bytes, and
    /// checks the requested type. A type mismatch or empty content is reported to yExListener,
    /// while the bytes or an empty array are still returned; null is returned only after an
    /// SqlException.
    /// </summary>
    internal byte[] GetNodeContent(Guid yNodeId, InfoNodeContentType yType, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetNodeContent");

      Exception ex2Report = null;
      byte[] lo_NodeContent = null;
      try {
        // Statement zusammenstellen
        SqlCommand lo_Cmd = new SqlCommand("select OrderNr,Length,ContentType,Content from InfoContent where NodeId=@SuchNodeId order by OrderNr");
        yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeId);

        ArrayList lo_Chunks = new ArrayList();

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

        SqlDataReader lo_DataReader = lo_Cmd.ExecuteReader();
        int lo_LenIndex = lo_DataReader.GetOrdinal(
            "Length");
        int lo_typeIndex = lo_DataReader.GetOrdinal("ContentType");
        int lo_ContentIndex = lo_DataReader.GetOrdinal("Content");
        // This stays UndefinedContent when no rows exist; otherwise it ends as the type of the
        // last chunk read.
        InfoNodeContentType lo_contentType = InfoNodeContentTypes.UndefinedContent;
        int lo_ChunkAnz = 0;
        while (lo_DataReader.Read()) {
          lo_ChunkAnz++;
          int lo_Length = lo_DataReader.GetInt32(lo_LenIndex);
          lo_contentType = new InfoNodeContentType(lo_DataReader.GetInt32(lo_typeIndex));
          byte[] lo_Chunk = new byte[lo_Length];
          lo_DataReader.GetBytes(lo_ContentIndex, 0, lo_Chunk, 0, lo_Length);
          lo_Chunks.Add(lo_Chunk);
        }
        lo_DataReader.Close();
        lo_action.AffectedRows = lo_ChunkAnz;
        lo_action.StopTimeMeasuring();

        // Überprüfen ob der bestellte ContentType null bzw Undefined (d.h. nicht angegeben) ist, oder ob die Typen übereinstimmen
        if (lo_Chunks.Count > 0 && yType != InfoNodeContentTypes.UndefinedContent && yType != lo_contentType) {
          // Passing UndefinedContent as yType skips this check. The comparison uses the type of
          // the last chunk read.
          ex2Report = new InfoNodeContentTypeInconsistencyException(yNodeId, yType, lo_contentType);
        }

        // This check runs after the type test and would overwrite ex2Report. Because the type test
        // fires only when chunks exist, at most one of the two is reported.
        if (lo_Chunks.Count == 0) {
          ex2Report = new InfoNodeNoContentException(yNodeId);
        }

        // Gesamtpuffer initialisieren:
        int lo_TotalContentLength = 0;
        foreach (byte[] lo_ContentChunk in lo_Chunks) {
          lo_TotalContentLength += lo_ContentChunk.Length;
        }
        // With no chunks this is a zero-length array, not null.
        lo_NodeContent = new byte[lo_TotalContentLength];

        // Puffer mit Content-Chunks auffüllen:
        int lo_Index = 0;
        foreach (byte[] lo_ContentChunk in lo_Chunks) {
          Array.Copy(lo_ContentChunk, 0, lo_NodeContent, lo_Index, lo_ContentChunk.Length);
          lo_Index += lo_ContentChunk.Length;
        }
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
        lo_NodeContent = null;
      }
      // Like the no-content case above, this is reported at the caller's listener level.
      if (ex2Report != null) {
        yExListener.AddExceptionInfo(new ExceptionInfo(ex2Report));
      }
      // return
      return lo_NodeContent;
    }

    /// <summary>
    /// Returns the content type of the node's chunk with the lowest OrderNr, NoContent when it has
    /// none, or null after an SqlException.
    /// </summary>
    internal InfoNodeContentType GetNodeContentType(Guid yNodeId, TransactionProvider yTransactionProvider, ExceptionListener yExListener) {
      ExceptionListener lo_Listener = yExListener.NewSubListener("GetNodeContent");
      InfoNodeContentType lo_NodeContentType = InfoNodeContentTypes.UndefinedContent;
      try {
        // Statement zusammenstellen
        SqlCommand lo_Cmd = new SqlCommand("select ContentType from InfoContent where NodeId=@SuchNodeId order by OrderNr");
        yTransactionProvider.ApplyToSQLCommand(lo_Cmd);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_Cmd.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeId);

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_Cmd);

        SqlDataReader lo_DataReader = lo_Cmd.ExecuteReader();
        // From here on, NoContent is the answer for a node without chunk rows. A row found
        // replaces it with that row's type.
        lo_NodeContentType = InfoNodeContentTypes.NoContent;
        int lo_Counter = 0;
        while (lo_DataReader.Read()) {
          lo_Counter++;
          lo_NodeContentType = new InfoNodeContentType(lo_DataReader.GetInt32(0));
          // Only the first row is read because of the break, so the logged counter is 0 or 1.
          break;
        }
        lo_action.AffectedRows = lo_Counter;
        lo_action.StopTimeMeasuring();
        lo_DataReader.Close();
      }
      catch (SqlException ex) {
        lo_Listener.AddExceptionInfo(new ExceptionInfo(ex));
        // Null on SqlException is distinct from both NoContent and a real type, so callers must
        // check for it.
        lo_NodeContentType = null;
      }

      // return
      return lo_NodeContentType;
    }

    #endregion


    #region Methoden zum Umsortieren der Knoten

    // Methode zum Verändern des Parentnodes einer Node
    public bool SetNewParentNode(Guid yNodeIdToMove, Guid yNewParentId, TransactionProvider yTransactionProvider, ExceptionListener yListener) {
      //benachrichtige aktiven cache
      this.SetDirty(new NodeCacheDirtyNotificationArgs(yNodeIdToMove));

      // Moves a node by changing only its own ParentId, and returns true when a row with that id
      // was updated. Its children keep referring to it and move with it. The dirty notification is
      // sent by id, which removes the cache entries holding this node's id.
      bool lo_retBool = false;

      try {
        SqlCommand lo_myCommand = new SqlCommand("UPDATE InfoStructure SET ParentId=@NewParentId WHERE InfoId=@SuchNodeId");
        yTransactionProvider.ApplyToSQLCommand(lo_myCommand);
        // Guid.Empty makes the node a root-level node by writing NULL.
        if (yNewParentId == Guid.Empty) {
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@NewParentId", SqlDbType.UniqueIdentifier, DBNull.Value);
        }
        else {
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@NewParentId", SqlDbType.UniqueIdentifier, yNewParentId);
        }
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yNodeIdToMove);

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_myCommand);

        int lo_aktAnzRows = lo_myCommand.ExecuteNonQuery();
        lo_action.AffectedRows = lo_aktAnzRows;
        lo_action.StopTimeMeasuring();
        if (lo_aktAnzRows > 0) {
          lo_retBool = true;
        }
      }
      catch (Exception ex) {
        // Errors are recorded on yListener directly; no sub-listener is created here.
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return lo_retBool;
    }

    #endregion

    #region Methoden zum Löschen und Umbenennen der Knoten

    // Methode zum Löschen eines Knotens
    public bool DeleteNode(Guid yId, TransactionProvider yTransactionProvider, ExceptionListener yListener) {
      //benachrichtige aktiven cache
      this.SetDirty(new NodeCacheDirtyNotificationArgs(yId));
      // Deletes the InfoStructure row with that id and returns true when one was removed. The
      // statement touches no InfoContent rows and no child rows itself.
      bool lo_retBool = false;
      try {
        SqlCommand lo_myCommand = new SqlCommand("DELETE FROM InfoStructure WHERE InfoID=@SuchNodeId");
        yTransactionProvider.ApplyToSQLCommand(lo_myCommand);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@SuchNodeId", SqlDbType.UniqueIdentifier, yId);

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_myCommand);

        int lo_aktAnzRows = lo_myCommand.ExecuteNonQuery();
        lo_action.AffectedRows = lo_aktAnzRows;
        lo_action.StopTimeMeasuring();
        if (lo_aktAnzRows > 0) {
          lo_retBool = true;
        }
      }
      catch (Exception ex) {
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }

      return lo_retBool;
    }

    // Methode zum ändern des Namens eines Knotens
    public bool RenameNode(Guid yNodeId, string yNewName, TransactionProvider yTransactionProvider, ExceptionListener yListener) {
      //benachrichtige aktiven cache
      this.SetDirty(new NodeCacheDirtyNotificationArgs(yNodeId));
      // Changes only the Name column. The id stays the same, so the id-based dirty notification
      // removes the cache entries that map the old path to this id.
      bool lo_retBool = false;
      try {
        SqlCommand lo_myCommand = new SqlCommand("UPDATE InfoStructure SET Name=@NewName WHERE InfoId=@SuchNodeId");
        yTransactionProvider.ApplyToSQLCommand(lo_myCommand);
        // The name is added without a type or size, unlike CreateSubNode's NVarChar parameter of
        // size 100.
        SqlHelpers.AddSqlParameterWithValue(lo_myCommand.Parameters, "@NewName", yNewName);
        SqlHelpers.AddSqlParameterWithValue(lo_myCommand.Parameters, "@SuchNodeId", yNodeId);

        // Action erzeugen:
        SqlActionEntry lo_action = SqlActionLogger.LogNewAction(lo_myCommand);

        int lo_aktAnzRows = lo_myCommand.ExecuteNonQuery();
        lo_action.AffectedRows = lo_aktAnzRows;
        lo_action.StopTimeMeasuring();
        if (lo_aktAnzRows > 0) {
          lo_retBool = true;
        }
      }
      catch (Exception ex) {
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return lo_retBool;
    }
    #endregion

    /// <summary>
    /// Payload of a dirty notification. CreateNode and SetCacheHint fill it with a path; move,
    /// rename and delete fill it with an id, and neither constructor sets both. Custom
    /// serialization writes the path as its NodePath string.
    /// </summary>
    [Serializable]
    private class NodeCacheDirtyNotificationArgs : ISerializable {
      private InfoNodePath _path;
      private Guid _id = Guid.Empty;
      /// <summary>
      /// Key under which the args are stored in SubscriptionActivationArgs; SetDirty and the
      /// handler read and write the same key.
      /// </summary>
      private static string _parameterName = "InfoNode.NodeCacheDirtyArgs";
      /// <summary>
      /// Subscription name used by the constructor's registration and by SetDirty's broadcast.
      /// </summary>
      private static string _subscriptionName = "InfoNode.NodeCacheDirtyEvent";
      public InfoNodePath Path {
        get {
          return _path;
        }
      }
      public Guid Id  {
        get {
          return _id;
        }
      }
      
      public NodeCacheDirtyNotificationArgs(Guid yId) {
        this._id = yId;
      }
      public NodeCacheDirtyNotificationArgs(InfoNodePath yPath) {
        this._path = yPath;
      }

      public static string SubscriptionParameterName {
        get {
          return _parameterName;
        }
      }

      //Seralization:
      void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
        // The path is written only when it is set. The id is always written as a string,
        // Guid.Empty included, and rebuilt with new Guid(string).
        if (this._path != null) info.AddValue("Path", this._path.NodePath);
        info.AddValue("ID", this._id.ToString());
      }
      /// <summary>
      /// Deserialization constructor: entries are picked by name, so a missing Path leaves _path
      /// null, which the handler treats as "no path".
      /// </summary>
      private NodeCacheDirtyNotificationArgs(SerializationInfo info, StreamingContext context) {
        SerializationInfoEnumerator enumerator = info.GetEnumerator();
        while (enumerator.MoveNext()) {
          SerializationEntry thisEntry = enumerator.Current;
          if (thisEntry.Name == "Path") {
            string value = info.GetString("Path");
            this._path = new InfoNodePath(value);
          }
          else if (thisEntry.Name == "ID") {
              string value = info.GetString("ID");
            this._id = new Guid(value);
          }
        }
      }
      public static string SubscriptionName {
        get {
          return _subscriptionName;
        }
      }

    }

    /// <summary>
    /// Sends the notification to the other listeners and then calls the handler directly with the
    /// same args, so the local cache is cleared by this call.
    /// </summary>
    private void SetDirty(NodeCacheDirtyNotificationArgs yArgs) {
      SubscriptionActivationArgs msgArgs = new SubscriptionActivationArgs(NodeCacheDirtyNotificationArgs.SubscriptionName);
      msgArgs.SetParameter(NodeCacheDirtyNotificationArgs.SubscriptionParameterName, yArgs);
      
      this._subListener.PerformSubscriptionEventBroadCast(msgArgs);

      //cache muss lokal gelöscht werden:
      this._subListener_SubscriptionRaised(msgArgs);
    }

    /// <summary>
    /// With an id the entries with that id are removed; with only a path the entries for that path
    /// are removed. A parameter that is not these args clears the whole cache. Args holding neither do
    /// nothing.
    /// </summary>
    private void _subListener_SubscriptionRaised(SubscriptionActivationArgs ySubscriptionArgs) {
      // A missing parameter or one of another type clears the whole cache. Args carrying both an
      // id and a path would be handled by id alone.
      object lo_param = ySubscriptionArgs.GetParameter(NodeCacheDirtyNotificationArgs.SubscriptionParameterName);
      if (lo_param is NodeCacheDirtyNotificationArgs) {
        NodeCacheDirtyNotificationArgs lo_args = (NodeCacheDirtyNotificationArgs)lo_param;
        if (lo_args.Id == Guid.Empty) {
          if (lo_args.Path != null) {
            this._nodeCache.SetCacheDirty(lo_args.Path);
            return;
          }
        }
        else {
          this._nodeCache.SetCacheDirty(lo_args.Id);
          return;
        }
      }
      else {
        this._nodeCache.SetCacheDirty();
      }
    }

    #region Methoden zum Handling der Knoten

    // Method to retrive a node tree from sql server
    //
    // one node is returned with
    // the node which is requested
    // and all of its children nodes
    public CALNETEC.Infos.Store.Remoting.SQL.NodeInfo GetNodeTree(System.Guid yNodeId, TransactionProvider yTransactionProvider, ExceptionListener yListener) {
      // Builds the tree below yNodeId without content; Guid.Empty requests every node in the
      // store.
      return this.InternGetNodeTree(yNodeId, yTransactionProvider, yListener, false);
    }

    public CALNETEC.Infos.Store.Remoting.SQL.NodeInfoWithContent GetNodeTreeWithContent(System.Guid yNodeId, TransactionProvider yTransactionProvider, ExceptionListener yListener) {
      // The cast holds because, with yWithContent true, InternGetNodeTree builds only
      // NodeInfoWithContent objects or returns null.
      return (CALNETEC.Infos.Store.Remoting.SQL.NodeInfoWithContent)this.InternGetNodeTree(yNodeId, yTransactionProvider, yListener, true);
    }

    /// <summary>
    /// Runs the GetNodeTree procedure with recursion on and assembles one tree from every result
    /// set it returns. Returns null if nothing could be read for a real id.
    /// </summary>
    private CALNETEC.Infos.Store.Remoting.SQL.NodeInfo InternGetNodeTree(System.Guid yNodeId, TransactionProvider yTransactionProvider, ExceptionListener yListener, bool yWithContent) {
      NodeInfo lo_retVal = null;
      try {
        SqlCommand lo_myCommand = new SqlCommand("GetNodeTree");
        yTransactionProvider.ApplyToSQLCommand(lo_myCommand);
        lo_myCommand.CommandType = CommandType.StoredProcedure;
        // Guid.Empty asks for the whole store. A blank root object is created here and every
        // returned row is inserted into it. For a real id, the first row of the first result set
        // becomes the root instead.
        if (yNodeId == Guid.Empty) {
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@yNodeId", SqlDbType.UniqueIdentifier, DBNull.Value);
          if (yWithContent) {
            lo_retVal = new NodeInfoWithContent();
          }
          else {
            lo_retVal = new NodeInfo();
          }
        }
        else {
          SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@yNodeId", SqlDbType.UniqueIdentifier, yNodeId);
        }
        // @yRecurse is always 1 here, so the procedure is asked for the whole subtree and not just
        // the direct children.
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@yRecurse", SqlDbType.Bit, 1);
        SqlHelpers.AddSqlParameterWithTypeAndValue(lo_myCommand.Parameters, "@yWithContent", SqlDbType.Bit, yWithContent?1:0);

		    bool firstResult=true;
        SqlDataReader lo_DataReader = lo_myCommand.ExecuteReader();
        try {
          // The firstResult flag lets the first pass read the current result set without calling
          // NextResult. After that, every pass moves to the next set until none is left.
          while (firstResult || lo_DataReader.NextResult()) {
            while (lo_DataReader.Read()) {
              try {
                if (yWithContent) {
                  NodeInfoWithContent lo_node = this.GetNodeInfoWithContent(lo_DataReader);
                  // If the first result set is empty for a real id, no root is set. All later rows
                  // are then skipped by the null check, and null is returned.
                  if (firstResult && yNodeId != Guid.Empty) {
                    lo_retVal = lo_node;
                  }
                  else if (lo_retVal != null) {
                    ((NodeInfoWithContent)lo_retVal).InsertNodeInfoWithContent(lo_node);
                  }
                }
                else {
                  CALNETEC.Infos.Store.Remoting.SQL.NodeInfo lo_node = this.GetNodeInfo(lo_DataReader);
                  if (firstResult && yNodeId != Guid.Empty) {
                    lo_retVal = lo_node;
                  }
                  else if (lo_retVal != null) {
                    lo_retVal.InsertNode(lo_node);
                  }
                }
              }
              catch (Exception ex) {
                // A row that fails to convert or insert is recorded and skipped, and reading
                // continues with the next row.
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
              }
              // Cleared after the first row, so only that row can become the root.
              firstResult = false;
            }
            firstResult = false;
          }
        }
        catch (Exception ex) {
          yListener.AddExceptionInfo(new ExceptionInfo(ex));
        }

        // Reached after reading errors too, because the surrounding catch does not rethrow. An
        // exception from ExecuteReader itself skips this line.
        lo_DataReader.Close();
      }
      catch (Exception ex) {
        yListener.AddExceptionInfo(new ExceptionInfo(ex));
      }
      return lo_retVal;
    }

    /// <summary>
    /// Maps columns 0–2 of the current row (id, name, parent id). NULL columns become Guid.Empty or
    /// an empty string, so a root-level row gets parent Guid.Empty.
    /// </summary>
    private NodeInfo GetNodeInfo(SqlDataReader yReader) {
      Guid lo_ID = Guid.Empty;
      string lo_Name = string.Empty;
      Guid lo_ParentId = Guid.Empty;

      if (!yReader.IsDBNull(0)) {
        lo_ID = (Guid)yReader[0];
      }
      if (!yReader.IsDBNull(1)) {
        lo_Name = (string)yReader[1];
      }
      if (!yReader.IsDBNull(2)) {
        lo_ParentId = (Guid)yReader[2];
      }
      NodeInfo lo_retVal = new NodeInfo(lo_ID, lo_Name, lo_ParentId);
      return lo_retVal;
    }

    /// <summary>
    /// Also maps columns 3–6: content type, byte length, content and chunk count.
    /// </summary>
    private NodeInfoWithContent GetNodeInfoWithContent(SqlDataReader yReader) {
      Guid lo_ID = Guid.Empty;
      string lo_Name = string.Empty;
      Guid lo_ParentId = Guid.Empty;
      int lo_TypeId = 0;
      byte[] lo_content = null;
      int lo_chunks = 0;
      int lo_byteLen = 0;
      if (!yReader.IsDBNull(0)) {
        lo_ID = (Guid)yReader[0];
      }
      if (!yReader.IsDBNull(1)) {
        lo_Name = (string)yReader[1];
      }
      if (!yReader.IsDBNull(2)) {
        lo_ParentId = (Guid)yReader[2];
      }
      if (!yReader.IsDBNull(3)) {
        lo_TypeId = Convert.ToInt32(yReader[3]);
      }
      if (!yReader.IsDBNull(4)) {
        lo_byteLen = Convert.ToInt32(yReader[4]);
      }
      // Content is read only when the byte length is positive; otherwise it stays null. Only the
      // first lo_byteLen bytes of column 5 are copied.
      if (lo_byteLen > 0 && !yReader.IsDBNull(5)) {
        lo_content = new byte[lo_byteLen];
            yReader.GetBytes(5, 0, lo_content, 0, lo_byteLen);
      }
      if (!yReader.IsDBNull(6)) {
        // Column 6 is unboxed directly to int, unlike columns 3 and 4, which go through
        // Convert.ToInt32. Any other SQL type there throws InvalidCastException, which the caller
        // records as a row error.
        lo_chunks = (int)yReader[6];
      }
      NodeInfoWithContent lo_retVal = new NodeInfoWithContent(lo_ID, lo_Name, lo_ParentId, lo_TypeId, lo_content, lo_chunks);
      return lo_retVal;;
    }

    #endregion

    #region Cache für Node-IDs

    /// <summary>
    /// A small list of path-to-id entries, searched linearly, with a hit counter, a hint flag and a
    /// creation time per entry for expiry. Reads, adds and removals by path or id lock the list's
    /// SyncRoot.
    /// </summary>
    private class KonfigurationNodeIdCache {
      /// <summary>
      /// Overwritten by the constructor; InfoStoreSql passes 100.
      /// </summary>
      private int maxAnz = 100;
      private ArrayList cachedNodeIds = new ArrayList();
      /// <summary>
      /// An entry counts as expired on the first read more than 100000 ms (100 seconds) after its
      /// creation. Age is measured from creation, not from the last hit.
      /// </summary>
      private int _cacheEntryLifeDurationMs = 100000;

      public KonfigurationNodeIdCache(int yMaxAnz) {
        maxAnz = yMaxAnz;
      }

      public void Add(InfoNodePath yPath, Guid yId) {
        this.Add(yPath, yId, false);
      }

      public void SetCacheHint(InfoNodePath yPath, Guid yId) {
        this.Add(yPath, yId, true);
      }

      /// <summary>
      /// Returns the id of the first entry whose NodePath string equals the requested one, or
      /// Guid.Empty. Each hit raises the entry's Hits, which EnsureMaxCapacity uses to evict the
      /// least used entries first.
      /// </summary>
      public Guid this[InfoNodePath yPath] {
        get {
          Guid lo_id = Guid.Empty;
          lock (cachedNodeIds.SyncRoot) {
            for (int i = 0; i < cachedNodeIds.Count; i++) {
              KNICacheItem lo_item = (KNICacheItem)cachedNodeIds[i];
              if (lo_item.Path.NodePath.Equals(yPath.NodePath)) {
                // abgelaufene Einträge entfernen
                if (DateTime.Now > lo_item.Created.AddMilliseconds(_cacheEntryLifeDurationMs)) {
                  // An expired match is removed and the search stops. The result is then
                  // Guid.Empty even if a later entry for the same path exists; the next read finds
                  // that entry.
                  cachedNodeIds.RemoveAt(i);
                  break;
                }
                lo_id = lo_item.Id;
                // Hits grows only on successful reads; an entry that is never read keeps 0.
                lo_item.Hits++;
                break;
              }
            }
          }
          return lo_id;
        }
      }

      /// <summary>
      /// Removes every entry matching the path. Add does not check for duplicates, so there can be
      /// more than one entry for the same path.
      /// </summary>
      public void SetCacheDirty(InfoNodePath yPath) {
        lock (cachedNodeIds.SyncRoot) {
          for (int i = cachedNodeIds.Count - 1; i >= 0; i--) {
            if (((KNICacheItem)cachedNodeIds[i]).Path.NodePath.Equals(yPath.NodePath)) {
              cachedNodeIds.RemoveAt(i);
            }
          }
        }
      }

      /// <summary>
      /// Drops every entry, hints included.
      /// </summary>
      public void SetCacheDirty() {
        cachedNodeIds.Clear();
      }

      /// <summary>
      /// Removes all entries mapping to this id, whatever their path. This is used after move,
      /// rename and delete.
      /// </summary>
      public void SetCacheDirty(Guid yId) {
        lock (cachedNodeIds.SyncRoot) {
          for (int i = cachedNodeIds.Count - 1; i >= 0; i--) {
            if (((KNICacheItem)cachedNodeIds[i]).Id.Equals(yId)) {
              cachedNodeIds.RemoveAt(i);
            }
          }
        }
      }

      /// <summary>
      /// Called before each add. It shrinks the list to maxAnz - 1 entries, so the added entry
      /// brings it to at most maxAnz. Example with maxAnz 100 and 100 entries: one entry is
      /// removed, and Add brings the count back to 100.
      /// </summary>
      private void EnsureMaxCapacity() {
        lock (cachedNodeIds.SyncRoot) {
          // Sorting by Hits in ascending order puts the least used entries first. The sort also
          // reorders the list the indexer scans, which can change which entry for a duplicated
          // path is found first.
          cachedNodeIds.Sort(new KNICacheItemComparer());
          while (cachedNodeIds.Count >= maxAnz) {
            // zuerst Einträge entfernen, die keine Hints sind
            int lo_removeIndex = -1;
            for (int i = 0; i < cachedNodeIds.Count; i++) {
              if (!((KNICacheItem)cachedNodeIds[i]).IsHint) {
                lo_removeIndex = i;
                break;
              }
            }
            // The ordinary entry with the fewest hits goes first. Only when every remaining entry
            // is a hint is the hint with the fewest hits removed.
            if (lo_removeIndex >= 0) {
              cachedNodeIds.RemoveAt(lo_removeIndex);
            }
            else {
              cachedNodeIds.RemoveAt(0);
            }
          }
        }
      }

      private void Add(InfoNodePath yPath, Guid yId, bool yIsHint) {
        lock (cachedNodeIds.SyncRoot) {
          // EnsureMaxCapacity takes the same lock again. C# lock allows this because the same
          // thread already holds the monitor.
          this.EnsureMaxCapacity();
          KNICacheItem lo_item = new KNICacheItem();
          lo_item.Path = yPath;
          lo_item.Id = yId;
          lo_item.IsHint = yIsHint;
          cachedNodeIds.Add(lo_item);
        }
      }

      public int CacheEntryLifeDurationMs {
        get {
          return _cacheEntryLifeDurationMs;
        }
        set {
          _cacheEntryLifeDurationMs = value;
        }
      }

      /// <summary>
      /// Orders entries by Hits, lowest first. Objects that are not KNICacheItem compare as equal
      /// instead of throwing.
      /// </summary>
      private class KNICacheItemComparer : IComparer {
        public int Compare(object x, object y) {
          try {
            if (((KNICacheItem)x).Hits < ((KNICacheItem)y).Hits) {
              return -1;
            }
            if (((KNICacheItem)x).Hits == ((KNICacheItem)y).Hits) {
              return 0;
            }
            return 1;
          }
          catch {
            return 0;
          }
        }
      }

      /// <summary>
      /// One cache entry. Created is fixed when the item is constructed, which happens in Add just
      /// before the entry joins the list.
      /// </summary>
      private class KNICacheItem {
        private InfoNodePath path;
        private Guid id = Guid.Empty;
        private bool isHint;
        private int hits;
        private DateTime _created = DateTime.Now;

        public InfoNodePath Path {
          get {
            return path;
          }
          set {
            path = value;
          }
        }
        public Guid Id {
          get {
            return id;
          }
          set {
            id = value;
          }
        }
        public bool IsHint {
          get {
            return isHint;
          }
          set {
            isHint = value;
          }
        }
        public int Hits {
          get {
            return hits;
          }
          set {
            hits = value;
          }
        }
        public DateTime Created {
          get {
            return _created;
          }
        }
      }
    }

    #endregion
  }
}
