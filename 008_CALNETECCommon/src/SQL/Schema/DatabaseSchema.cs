using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common.SQL.Schema
{
    /// <summary>
    /// Diese Klasse stellt die Schema-Information bereit, welche 
    /// Statistiken in einem Tabelle enthalten sind.
    /// </summary>
    public class SQLStatisticsInfo : SQLDatabaseObject
    {

        #region Methoden

        /// <summary>
        /// This overload runs the query through the transaction provider and passes no connection
        /// of its own.
        /// </summary>
        public static SQLStatisticsInfo[] GetInfosFromRowSet(SQLDatabaseInfo yDBInfo, string yRowSetName, TransactionProvider yTPRovider, ExceptionListener yListener)
        {
            return SQLStatisticsInfo.GetInfosFromRowSet(yDBInfo, yRowSetName, yTPRovider, null, yListener);
        }

        /// <summary>
        /// This overload runs the query on a connection the caller already holds, without a
        /// transaction provider.
        /// </summary>
        public static SQLStatisticsInfo[] GetInfosFromRowSet(SQLDatabaseInfo yDBInfo, string yRowSetName, SqlConnection yConnection, ExceptionListener yListener)
        {
            return SQLStatisticsInfo.GetInfosFromRowSet(yDBInfo, yRowSetName, null, yConnection, yListener);
        }

        /// <summary>
        /// Statische Methode liefert alle benutzerdefinierten Statistiken einer Tabelle
        /// </summary>        
        /// <param name="yDBInfo">Datenbank-Info aus der die Statistiken entnommen werden sollen</param>
        /// <param name="yRowSetName">Name der Tabelle</param>
        /// <param name="yTPRovider">TransactionProvider des Datenbankzugriffs</param>
        /// <param name="yConnection">Verbindung, falls kein TransactionProvider angegeben ist</param>
        /// <param name="yListener">Listener für aufgetretene Fehler</param>
        /// <returns>Array der Statistiken mit ihren Spalten</returns>
        private static SQLStatisticsInfo[] GetInfosFromRowSet(SQLDatabaseInfo yDBInfo, string yRowSetName, TransactionProvider yTPRovider, SqlConnection yConnection, ExceptionListener yListener)
        {
            List<SQLStatisticsInfo> infos = new List<SQLStatisticsInfo>();
            // Errors go into a sub-listener and are not thrown. If the query fails, the caller
            // gets the statistics read up to that point, possibly an empty array.
            ExceptionListener listener = yListener.NewSubListener("GetInfosFromRowSet");
            
            SqlCommand curCmd = null;
            try
            {
                curCmd = new SqlCommand();
                // The transaction provider takes priority over the connection. If both are null,
                // the command has no connection and the error is caught below.
                if (yTPRovider != null)
                {
                    yTPRovider.ApplyToSQLCommand(curCmd);
                }
                else if (yConnection != null)
                {
                    curCmd.Connection = yConnection;
                }

                // Only statistics created by users are read (user_created=1). Sorting by stats_id
                // and stats_column_id keeps the rows of one statistic together and its columns in
                // their key order.
                curCmd.CommandText = "select s.name,col.name "
                                   + "from sys.stats s "
			                       + "inner join sys.stats_columns sc on sc.stats_id=s.stats_id and sc.object_id=s.object_id "
			                       + "inner join sys.columns col on col.object_id=s.object_id and col.column_id=sc.column_id "
                                   +" where s.object_id=object_ID(@TableName) and user_created=1 "
                                   + " order by s.stats_id,sc.stats_column_id " ;

                 // The table name is passed as a parameter and resolved by OBJECT_ID, so a name
                 // that cannot be resolved returns no rows.
                 curCmd.Parameters.AddWithValue("@TableName", yRowSetName);
                HashtableEx<string, SQLStatisticsInfo> htInfos = new HashtableEx<string, SQLStatisticsInfo>();
                using (SqlDataReader sdr = curCmd.E2XExecuteReader())
                {
                    while (sdr.Read())
                    {
                        #region Lese Ergebnis aus
                        string strName = sdr.GetString(0).Trim();
                        string strKey = strName.ToUpper();
                        // The key is the trimmed name in upper case, so each statistic gets one
                        // info object however many column rows it has.
                        SQLStatisticsInfo inf = htInfos[strKey];
                        if (inf == null)
                        {
                            inf = new SQLStatisticsInfo(yDBInfo,yRowSetName);
                            inf.Name = strName;
                            htInfos[strKey] = inf;
                            // The list keeps the order in which statistics first appear; the
                            // hashtable only serves the lookup.
                            infos.Add(inf);
                        }


                        string strColumn = sdr.GetString(1).Trim();
                        inf.Columns.Add(strColumn);
                        #endregion //Lese Ergebnis aus
                    }
                }
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e, curCmd));
            }
            finally
            {
                // Errors while disposing the command are swallowed so they cannot hide the result
                // or the original error.
                try
                {
                    if (curCmd != null)
                    {
                        curCmd.Dispose();
                    }
                }
                catch
                {
                }
            }
            return infos.ToArray();
        }

        #endregion //Methoden

        #region Properties

        ///<summary>
        /// Liefert eine Auflistung der Spalten, die zu der Statistik gehören
        /// </summary>
        /// <returns>Auflistung der Spalten der Statistik</returns>
        public List<string> Columns
        {
            get
            {
                return this._columns;
            }
        }

        /// <summary>
        /// Liefert den Namen der Tabelle, in der die Statistik liegt.
        /// </summary>
        public String ParentRowSetName
        {
            get
            {
                return this._parentRowSetName;
            }
        }

        #endregion //Properties

        #region Member

        /// <summary>
        /// Name der Tabelle, in der die Statistik liegt.
        /// </summary>
        private string _parentRowSetName = String.Empty;

        /// <summary>
        /// Auflistung der Columns
        /// </summary>
        private List<string> _columns = new List<string>();

        #endregion //Member

        #region Konstruktoren

        /// <summary>
        /// Konstruktor mit Datenbank-Info und Tabellenname
        /// </summary>
        /// <param name="yParentRowSetName">Name der Tabelle, in der die Statistik liegt</param>
        public SQLStatisticsInfo(SQLDatabaseInfo yDBInfo, string yParentRowSetName)
            : base(yDBInfo)
        {
            this._parentRowSetName = yParentRowSetName;
        }

        /// <summary>
        /// Konstruktor mit Initialisierung aller Eigenschaften
        /// </summary>
        /// <param name="yStatisticsName">Name der Statistik</param>
        /// <param name="yColumnNames">Namen der Spalten, welche die Statistik ausmachen</param>
        public SQLStatisticsInfo(string yStatisticsName, string[] yColumnNames, SQLDatabaseInfo yDBInfo, string yParentRowSet)
            : this(yDBInfo,yParentRowSet)
        {
            this.Name = yStatisticsName;
            this._columns.AddRange(yColumnNames);
        }
        #endregion //Konstruktoren
        #region Methoden


        /// <summary>
        /// Erstellt eine Kopie des Objektes
        /// </summary>
        /// <returns>Kopie</returns>
        public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            SQLStatisticsInfo cloneObj = new SQLStatisticsInfo(yNewDatabaseInfo,this._parentRowSetName);
            this.CloneIntern(cloneObj);
            return (cloneObj);
        }


        /// <summary>
        /// Erstellt eine Kopie der SQLStatisticsInfo
        /// </summary>
        /// <param name="yNewObject">Ziel-Objekt das gefuellt wird</param>
        protected override void CloneIntern(SQLDatabaseObject yNewObject)
        {
            base.CloneIntern(yNewObject);
            SQLStatisticsInfo cloneObj = (SQLStatisticsInfo)yNewObject;
            cloneObj._parentRowSetName = string.Copy(this._parentRowSetName);
            // The target list is cleared first, so the clone has exactly the columns of the source
            // and no leftovers from its own constructor.
            cloneObj._columns.Clear();
            cloneObj._columns.AddRange(this._columns);
        }
        #endregion //Methoden
    }

    /// <summary>
    /// Diese Klasse enthaelt eine Auflistung aller Statistiken einer Tabelle.
    /// </summary>
    public class SQLStatisticsInfoCollection : SQLDatabaseObjectCollection
    {

        #region Properties

        public string RowSetName
        {
            get
            {
                return this._rowSetName;
            }
        }
        #endregion //Properties
        #region Member

        /// <summary>
        /// Die Tabelle, aus der die Statistiken der Collection entnommen werden
        /// </summary>
        private string _rowSetName = String.Empty;

        #endregion //Member
        #region Konstruktoren

        /// <summary>
        /// Konstruktor mit Datenbank-Info und Tabellenname
        /// </summary>
        /// <param name="yDBInfo">Datenbank-Info in der die Tabelle liegt.</param>
        /// <param name="yRowSetName">Tabelle</param>
        public SQLStatisticsInfoCollection(SQLDatabaseInfo yDBInfo, string yRowSetName)
            : base(yDBInfo)
        {
            this._rowSetName = yRowSetName;
            // The constructor loads the statistics at once, which already needs database access.
            this.EnsureListFilledFromDBInfo();
        }

        #endregion //Konstruktoren

        #region Properties

        /// <summary>
        /// Liefert die Statistik mit dem angegebenen Namen
        /// </summary>
        public SQLStatisticsInfo this[string yTName]
        {
            get
            {
                return (SQLStatisticsInfo)base[yTName];
            }
        }
        #endregion //Properties

        #region Methoden

        /// <summary>
        /// Einzelnes SQL-Statistics-Info-Objekt an die Tabelle anhaengen
        /// </summary>
        /// <param name="yStatisticsInfo">Anzufuegendes SQL-Statistics-Info-Objekt</param>        
        public void Add(SQLStatisticsInfo yStatisticsInfo)
        {
            base.Add(yStatisticsInfo);
        }

        /// <summary>
        /// Entfernt ein SQL-Statistics-Info-Objekt aus der Auflistung
        /// </summary>
        /// <param name="yStatisticsInfo">Zu entfernendes SQL-Statistics-Info-Objekt</param>
        public void Remove(SQLStatisticsInfo yStatisticsInfo)
        {
            base.Remove(yStatisticsInfo);
        }

        public void AddStatistics(string yStatisticsName, string[] yColumnNames)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                // Existing entries are compared trimmed and in upper case, but yStatisticsName
                // itself is not trimmed, so blanks around it stop a match. Each match is removed
                // and i is stepped back so the next entry is not skipped.
                if (((SQLStatisticsInfo)this.List[i]).Name.ToUpper().Trim() == yStatisticsName.ToUpper())
                {
                    this.List.RemoveAt(i);
                    i--;
                }
            }

            // The new statistic replaces all removed entries of the same name and goes to the end
            // of the list.
            SQLStatisticsInfo info = new SQLStatisticsInfo(yStatisticsName, yColumnNames, this.databaseInfo, this._rowSetName);
            this.Add(info);

        }


        /// <summary>
        /// Liefert die Statistik an der angegebenen Position
        /// </summary>
        public SQLStatisticsInfo this[int i]
        {
            get
            {
                return (SQLStatisticsInfo)base[i];
            }
        }
        /// <summary>
        /// Fuellt die Auflistung aus dem Datenbankobjekt
        /// </summary>
        /// <returns>returns true wenn alle Statistiken gefunden und hinzugefuegt werden konnten!</returns>
        /// <remarks>
        /// Bei der Funktion wird die List geleert und danach neu aufgefuellt!
        /// </remarks>
        protected override bool FillListFromDBInfo()
        {
            // The return value is true only if reading and adding finished without an exception.
            bool blRetValue = false;
            ExceptionListener listener = new ExceptionListener("FillListFromDBInfo");
            TransactionProvider tp = this.DatabaseInfo.GetTransactionProvider();
            try
            {
                // The list is cleared before loading, so after an error it can stay empty or only
                // partly filled.
                this.List.Clear();
                SQLStatisticsInfo[] statInfos = SQLStatisticsInfo.GetInfosFromRowSet(this.databaseInfo, this.RowSetName, tp, listener);
                // Errors collected in the sub-listener are thrown here, so they end up in the
                // catch below and the result stays false.
                listener.ThrowIfHasCatchedExceptions();
                foreach (SQLStatisticsInfo col in statInfos)
                {
                    this.Add(col);
                }
                blRetValue = true;
            }
            catch (Exception e)
            {
                listener.AddExceptionInfo(new ExceptionInfo(e));
            }
            finally
            {
                // The transaction is ended only when the database info allows it: committed on
                // success, otherwise rolled back.
                if (this.DatabaseInfo.TransactionProviderCommittable)
                {
                    tp.IfTrueCommitElseRollback(blRetValue);
                }
            }
            listener.DebugLogIfCatchedExceptions();
            return blRetValue;
        }

        /// <summary>
        /// Erstellt eine Kopie des Objektes
        /// </summary>
        /// <returns>Kopie</returns>
        public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
        {
            // The constructor of the clone already fills its list from the new database info;
            // CloneIntern then copies the content of the source.
            SQLStatisticsInfoCollection cloneObj = new SQLStatisticsInfoCollection(yNewDatabaseInfo, String.Copy(this._rowSetName));
            CloneIntern(cloneObj);
            return cloneObj;
        }

        protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
        {
            base.CloneIntern(yNewCollection);
            ((SQLStatisticsInfoCollection)yNewCollection)._rowSetName = this._rowSetName;
        }
        #endregion //Methoden
    }
}
