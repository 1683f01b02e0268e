/*
 * Updates a SQL Server database to the target schema held in a SQLDatabaseInfo. It can do this in
 * two ways: by writing the schema to an XML file and turning that file back into a SQL script, or
 * by building the script straight from the schema object. Both paths end in ExecuteSqlScript,
 * which runs the script in one serializable transaction and then commits or rolls back. The schema
 * and connection data come only from the two-argument constructor.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using CALNETEC.Common.SQL.Schema;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common;
using CALNETEC.Common.SQL;

namespace CALNETEC.Update.SQLSchema.Obsolete
{
    /// <summary>
    /// Managed the Update der Sql-Datenbank. 
    /// </summary>
    public class SQLUpdateManager
    {
        /// <summary>
        /// Target schema that both update paths build their script from.
        /// </summary>
        private SQLDatabaseInfo _dbSollSchema;
        private SqlServerConnectionData _connectionData;
        

        /// <summary>
        /// Leaves the schema and connection data null.
        /// </summary>
        public SQLUpdateManager()
        {
           
        }

        public SQLUpdateManager(SQLDatabaseInfo yDbSollSchema, SqlServerConnectionData yConnectionData)
        {
            this._dbSollSchema = yDbSollSchema;
            this._connectionData = yConnectionData;
        }

        /// <summary>
        /// Macht den Update anhand einer SchemaDescription.xml .
        /// </summary>
        public bool DoWholeUpdateOverXMLFiles(string yXMLFilePath, ExceptionListener yListener)
        {
            SQLXMLKlasse _sQLXMLKlasse = new SQLXMLKlasse();
            bool returnValue = false;

            //Wenn kein Pfad übergeben wurde auf C:\ speichern
            if ((yXMLFilePath == null) || (yXMLFilePath.Equals(String.Empty)))
            {
                // The schema is exported to this file and read back from it straight away.
                yXMLFilePath = @"C:\SollDBSchema.xml";
            }

            string sqlString = String.Empty;

            // Export and read-back share one try block. If either throws, the script stays empty,
            // the error goes to the listener, and the method returns false without running
            // anything.
            try
            {
                _sQLXMLKlasse.ExportDBToXml(yXMLFilePath, this._dbSollSchema);
                sqlString = _sQLXMLKlasse.CreateSQLStringFromXMLFile(yXMLFilePath);
            }
            catch (Exception e)
            {
                DebugLog.WriteLine(e.Message);
                yListener.AddExceptionInfo(new ExceptionInfo(e));
                returnValue = false;
            }

            // An empty script, whether from a failure or an empty result, skips execution and
            // returns false.
            if (sqlString != String.Empty)
            {
                returnValue = this.ExecuteSqlScript(sqlString, yListener);
            }
            return returnValue;
        }


         /// <summary>
        /// Macht den Update anhand des DatabaseInfo-Objekts.
       /// </summary>
        public bool DoWholeUpdateOverDataBaseInfoObjekt(ExceptionListener yListener)
        {
            string sqlString = String.Empty;

            SQLUtil _util = new SQLUtil ();

            // Errors while building the script are reported through the listener, and the result
            // goes straight to ExecuteSqlScript.
            sqlString = _util.CreateSQLStringFromDataBaseInfoObjekt(this._dbSollSchema, yListener);

            return this.ExecuteSqlScript(sqlString, yListener);
        }

        #region Hilfsmethoden

        /// <summary>
        /// Führt das übergebne SQL-Script aus. 
        /// </summary>
        private bool ExecuteSqlScript(string yScript, ExceptionListener yListener)
        {
            bool returnValue = false;

            // Serializable isolation runs the script as one transaction that other sessions cannot
            // interleave with. The commit or rollback below ends it.
            SerializableTProvider _tProvider = new SerializableTProvider(this._connectionData, System.Data.IsolationLevel.Serializable);

            SQLUtil _util = new SQLUtil ();

            // The transaction is committed only when the result reports AllWasOK. Any other
            // outcome rolls it back and returns false.
            if (_util.ExecuteSQLScriptFromString(yScript, false, _tProvider, yListener).AllWasOK)
            {
                _tProvider.Commit();
                returnValue = true;
            }
            else
            {
                _tProvider.Rollback();
            }

            return returnValue;
        }
        #endregion
    }
}
