/*
 * Wraps SQL Server full-text administration: it reads whether a database is full-text enabled or
 * whether full-text is installed on the server, switches full-text on or off for a named database,
 * and runs the sp_help_fulltext_* and sp_fulltext_* system procedures. Every method catches all
 * exceptions, records them in an ExceptionListener (mostly a named sub-listener) and returns
 * false, so callers must inspect the listener to tell a real false from a failure. The overloads
 * that take SqlServerConnectionData open their own SqlConnection, close it in a finally block and
 * delegate to the SqlConnection overload; the others run on a connection or TransactionProvider
 * owned by the caller. The help procedures pass each result row to a callback together with a
 * shared state array, while the action procedures read a scalar and treat 0 as success.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Only static methods and no fields, so each call depends entirely on the connection or
	/// provider passed in and on that connection's current database.
	/// </summary>
	public class SQLFullText
	{
		/// <summary>
		/// Liest ob die angegebene Datenbank als "FulltextEnabled" markiert ist
		/// </summary>
		public static bool GetDataBaseFulltextEnabled(string yDBName, SqlServerConnectionData yConnectionData, ExceptionListener ylistener)
		{
			// Starts false, so an exception or a DBNull property value both end as false.
			bool rv = false;
			ExceptionListener listener = ylistener.NewSubListener("GetDataBaseFulltextEnabled");
			try
			{
				// This method owns the connection, and the finally block closes it even if the
				// delegated call throws.
				SqlConnection conn = new SqlConnection(yConnectionData.ConnectionString);
				conn.Open();
				try
				{
					// The delegated overload opens its own sub-listener, so its errors nest one
					// level below this method's sub-listener.
					rv = GetDataBaseFulltextEnabled(yDBName, conn, listener);
				}
				finally
				{
					conn.Close();
				}
			}
			catch(Exception exc)
			{
				// Reaches here mainly when building or opening the connection fails, since the
				// delegated call catches its own errors.
				listener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Liest ob die angegebene Datenbank als "FulltextEnabled" markiert ist
		/// </summary>
		public static bool GetDataBaseFulltextEnabled(string yDBName, SqlConnection yConnection, ExceptionListener ylistener)
		{
			bool rv = false;
			ExceptionListener listener = ylistener.NewSubListener("GetDataBaseFulltextEnabled");
			try
			{

				// The property value comes back as an untyped object; a DBNull result leaves rv
				// false.
				object obj = SQLDatabaseInfoCollection.GetDBProperty("IsFulltextEnabled",
					yDBName, yConnection, listener);
				if(! (obj is DBNull))
				{
					// Only the value 1 gives true: 1 -> true, 0 -> false, and any other number is
					// also false.
					rv = (Convert.ToInt32(obj) == 1);
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Liest ob die angegebene Datenbank als "FulltextEnabled" markiert ist
		/// </summary>
		public static bool GetDataBaseFulltextEnabled(string yDBName, TransactionProvider yTProvider, ExceptionListener ylistener)
		{
			bool rv = false;
			ExceptionListener listener = ylistener.NewSubListener("GetDataBaseFulltextEnabled");
			try
			{

				// Same lookup as the SqlConnection overload, but it runs through the provider, so
				// it takes part in whatever connection the provider holds.
				object obj = SQLDatabaseInfoCollection.GetDBProperty("IsFulltextEnabled",
					yDBName, yTProvider, listener);
				if(! (obj is DBNull))
				{
					rv = (Convert.ToInt32(obj) == 1);
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Liest ob die Datenbank, die in Tprovider aktiv ist als "FulltextEnabled" markiert ist
		/// </summary>
		public static bool GetDataBaseFulltextEnabled(TransactionProvider yTProvider, ExceptionListener ylistener)
		{
			bool rv = false;
			ExceptionListener listener = ylistener.NewSubListener("GetDataBaseFulltextEnabled");
			try
			{
				// First resolves the name of the provider's current database, then queries the
				// property for that name on the same provider.
				string dbname = SQLDatabaseInfo.GetCurrentDBName(yTProvider, ylistener);
				object obj = SQLDatabaseInfoCollection.GetDBProperty("IsFulltextEnabled",
					dbname, yTProvider, listener);
				if(! (obj is DBNull))
				{
					rv = (Convert.ToInt32(obj) == 1);
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Aktiviert Volltextsuche für die btreffende Datenbank.
		/// datenbank erforeder aber selbst die Einstellungen der behorigen Syste kataloge zu setzen
		/// Sql 6.x EXEC sp_fulltext_database @action = 'enable'
		/// 	Sql 8 sp_fulltext_database 'disable'
		/// Fehler: 7920 Invalid parameter '%s'. A column is required
		///, 7931 latin catalog, 7937 Database has no full-text catalogs
		/// </summary>
		public static bool SetDataBaseFulltextEnabled(string yDBName, bool yEnabled
			, SqlConnection yConnection, ExceptionListener ylistener)
		{
			// Remains false unless both the optional database switch and the procedure call
			// succeed.
			bool rv = false;
			ExceptionListener listener = ylistener.NewSubListener("GetDataBaseFulltextEnabled");
			try
			{
				// Aktuelle Datenbank ermittlen
				string orgdb = SQLDatabaseInfo.GetCurrentDBName(yConnection, listener);
				// Aborts into the catch block if reading the current database name recorded an
				// error, before anything on the connection is changed.
				listener.ThrowIfHasCatchedExceptions();
				// Änderung der Datenbank, wenn notig
				if(String.Compare(yDBName, orgdb, true) != 0)
				{
					// A failed switch leaves rv false, which skips the procedure call and the
					// restore.
					rv = SQLDatabaseInfo.SetCurrentDBName(yDBName, yConnection, listener);
					listener.ThrowIfHasCatchedExceptions();
				}
				else
				{
					rv = true;
				}
				// Stored prcedure ausführen
				if(rv)
				{
					// Reset so that only a successful procedure return code can make the result
					// true.
					rv = false;
					try
					{
						// The action goes in as a parameter, never concatenated into the SQL, and
						// is either "enable" or "disable".
						SqlParameter pAction = new SqlParameter("@action", SqlDbType.VarChar, 20);
						pAction.Value = yEnabled? "enable": "disable";
						// The batch stores the return code of sp_fulltext_database in a
						// sql_variant variable and selects it, so the scalar read here is the
						// procedure's return code rather than a result row.
						object res = UniversalManagerSql.GetSQLScalar("declare @rudi as sql_variant\r\nexec @rudi=sp_fulltext_database @action=@action\r\nselect @rudi\r\n"
								  , new SqlParameter[] { pAction }
								  , yConnection, listener);
						DebugLogP.WriteLine("SetDataBaseFulltextEnabled({0},{1})={2}", yDBName, yEnabled, res);
						if(! (res is DBNull))
						{
							// Return code 0 means success; for example a return of 1 gives false.
							// A DBNull result also leaves false.
							rv = (Convert.ToInt32(res) == 0);
						}
						// Errors collected by the scalar call are thrown only now, after logging,
						// and the finally block still restores the original database before the
						// catch runs.
						listener.ThrowIfHasCatchedExceptions();
					}
					finally
					{
						// Repeats the same case-insensitive comparison, so the restore happens
						// exactly when a switch was made, even if the procedure failed.
						if(String.Compare(yDBName, orgdb, true) != 0)
						{
							SQLDatabaseInfo.SetCurrentDBName(orgdb, yConnection, listener);
							// If the restore fails, the exception reaches the outer catch and rv
							// keeps whatever value it had already, so the listener must be checked
							// as well.
							listener.ThrowIfHasCatchedExceptions();
						}
					} // Wiederherstellung der Ursprungsdatenbank
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}

		/// <summary>
		/// Liest ob die "server" in der angegengenen "connection" die Volltextsuche installiert wurde
		/// </summary>
		public static bool GetIsFulltextInstalled(SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("GetIsFulltextInstalled");
			try
			{
				// Verbindung öffnen
				SqlConnection conn = new SqlConnection(yConnectionData.ConnectionString);
				// The connection belongs to this method and is closed in the finally block
				// whatever the inner call does.
				conn.Open();
				try
				{
					// Feststellung ob installiert
					rv = GetIsFulltextInstalled(conn, listener);
				}
				finally
				{
					// Verbindung schließen
					conn.Close();
				}
			}
			catch(Exception exc)
			{
				// Open or connect errors are recorded directly in the caller's listener, since
				// this catch uses yListener.
				yListener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Liest ob die "server" in der angegengenen "connection" die Volltextsuche installiert wurde
		/// </summary>
		/// <param name="yConnection">sql server connection</param>
		public static bool GetIsFulltextInstalled(SqlConnection yConnection, ExceptionListener yListener)
		{
			// No sub-listener is created here; errors go straight into the caller's listener.
			bool rv = false;
			try
			{
				// FULLTEXTSERVICEPROPERTY('IsFulltextInstalled') returns 1 or 0, which
				// Convert.ToBoolean maps to true or false.
				object obj = UniversalManagerSql.GetSQLScalar(
					"SELECT FULLTEXTSERVICEPROPERTY ( 'IsFulltextInstalled' ) "
					, null, yConnection, yListener);
				if(! (obj is DBNull))
				{
					rv = Convert.ToBoolean(obj);
				}
			}
			catch(Exception exc)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}
		/// <summary>
		/// Liest ob der "server" in der angegengenen "tprovider" die Volltextsuche installiert wurde
		/// </summary>
		/// <param name="yTProvider">sql server tprovider</param>
		public static bool GetIsFulltextInstalled(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool rv = false;
			try
			{
				// Same query as the SqlConnection overload, but it runs through the provider's
				// connection and transaction.
				object obj = UniversalManagerSql.GetSQLScalar(
					"SELECT FULLTEXTSERVICEPROPERTY ( 'IsFulltextInstalled' ) "
					, null, yTProvider, yListener);
				if(! (obj is DBNull))
				{
					rv = Convert.ToBoolean(obj);
				}
			}
			catch(Exception exc)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(exc));
			}
			return rv;
		}


		/// <summary>
		/// Führt Resultset abfrage sp_help_fulltext_catalogs aus
		/// </summary>
		/// <param name="yCatalogName">se%sp_help_fulltext_catalogs</param>
		public static bool PerformSPHelpFulltextCatalogs(string yCatalogName
			, object[] yStates, HandleSqlDataReaderEntryCallback yCallback
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPHelpFulltextCatalogs");
			// Declared outside the try so the catch can attach the failing command to the
			// ExceptionInfo and the finally can dispose it.
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_help_fulltext_catalogs";
				// When no catalog name is given, the parameter is left out and the procedure uses
				// its default instead of receiving an empty name.
				if(yCatalogName != null && yCatalogName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@fulltext_catalog_name", SqlDbType.NVarChar, 128,
						yCatalogName);
				}
				SqlDataReader dr = cmd.E2XExecuteReader();
				try
				{
					// Set to true before the loop, so an empty result set counts as success.
					rv = true;
					while(dr.Read())
					{
						// Short-circuit evaluation: once a callback returns false, it is no longer
						// called for the remaining rows, although they are still read. With
						// callback results true, false, true, the third row is never handed to the
						// callback and the result is false.
						rv = rv && yCallback(dr, yStates);
					}
				}
				finally
				{
					// The reader is closed before the command is disposed in the outer finally.
					dr.Close();
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				// Disposal runs on both paths; on a failure before the command was created, cmd is
				// null.
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}
		/// <summary>
		/// Führt (überladene) Funktion sp_fulltext_catalog aus
		/// </summary>
		/// <param name="yCatalogName">se%sp_fulltext_catalog</param>
		public static bool PerformSPFullTextCatalog(string yCatalogName
			, string yAction, string yPath
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPHelpFulltextTables");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_fulltext_catalog";
				// The catalog name is always added, unlike the optional path below.
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@ftcat", SqlDbType.NVarChar, 128, yCatalogName);
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@action", SqlDbType.VarChar, 20, yAction);
				// The path is sent only when non-empty, so the procedure falls back to its own
				// default.
				if(yPath != null && yPath != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@path", SqlDbType.NVarChar, 100, yPath);
				}
				// The scalar result is converted to int, and only 0 counts as success.
				rv = (Convert.ToInt32(cmd.E2XExecuteScalar()) == 0);
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}

		/// <summary>
		/// Füht Resultset-Auswertung sp_help_fulltext_tables aus
		/// Hinweis: Fehlt der Parameter "@table_name" so ergeben sich unbekannte Restriktionen,
		/// e.g. Table is not in this database.
		/// </summary>
		/// <param name="yCatalogName">se%sp_help_fulltext_tables</param>
		public static bool PerformSPHelpFulltextTables(string yCatalogName, string yTableName
			, object[] yStates, HandleSqlDataReaderEntryCallback yCallback
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPHelpFulltextTables");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_help_fulltext_tables";
				// The catalog and table filters are each optional and can be combined; leaving
				// both out lets the procedure apply its own defaults.
				if(yCatalogName != null && yCatalogName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@fulltext_catalog_name", SqlDbType.NVarChar, 128,
						yCatalogName);
				}
				if(yTableName != null && yTableName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@table_name", SqlDbType.NVarChar, 517,
						yTableName);
				}
				SqlDataReader dr = cmd.E2XExecuteReader();
				try
				{
					rv = true;
					while(dr.Read())
					{
						// Same short-circuit rule as the catalog listing: after the first false,
						// the callback is skipped for the remaining rows.
						rv = rv && yCallback(dr, yStates);
					}
				}
				finally
				{
					dr.Close();
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}
		/// <summary>
		/// Führt (überladene) Funktion sp_fulltext_table aus
		/// </summary>
		public static bool PerformSPFullTextTable(string yCatalogName, string yTableName
			, string yAction, string yKeyName
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPFullTextTable");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_fulltext_table";
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@tabname", SqlDbType.NVarChar, 517, yTableName);
				// The action is added without an explicit size, unlike the other string
				// parameters.
				SqlHelpers.AddSqlParameterWithTypeAndValue(cmd.Parameters
					, "@action", SqlDbType.NVarChar, yAction);
				// Only an exact empty string leaves the catalog parameter out.
				if(yCatalogName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@ftcat", SqlDbType.NVarChar, 128, yCatalogName);
				}
				// The key index name is optional and is sent only when non-empty.
				if(yKeyName != null && yKeyName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@keyname", SqlDbType.NVarChar, 128, yKeyName);
				}
				rv = (Convert.ToInt32(cmd.E2XExecuteScalar()) == 0);
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}


		/// <summary>
		/// Führt die Resultsetabfrage sp_help_fulltext_columns aus
		/// </summary>
		public static bool PerformSPHelpFulltextColumns(string yTableName, string yColumnName
			, object[] yStates, HandleSqlDataReaderEntryCallback yCallback
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPHelpFulltextColumns");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_help_fulltext_columns";
				if(yTableName != null && yTableName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@table_name", SqlDbType.NVarChar, 517,
						yTableName);
				}
				if(yColumnName != null && yColumnName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@column_name", SqlDbType.NVarChar, 128,
						yColumnName);
				}
				SqlDataReader dr = cmd.E2XExecuteReader();
				try
				{
					rv = true;
					while(dr.Read())
					{
						// Same callback rule as the other help procedures: the result is true only
						// if every called callback returned true.
						rv = rv && yCallback(dr, yStates);
					}
				}
				finally
				{
					dr.Close();
				}
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}
		/// <summary>
		/// Führt Funktion sp_fulltext_column aus
		/// </summary>
		public static bool PerformSPFullTextColumn(string yTableName, string yColumnName
			, string yAction, int yLanguage, string yTypeColumnName
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPFullTextColumn");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_fulltext_column";
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@tabname", SqlDbType.NVarChar, 517, yTableName);
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@colname", SqlDbType.NVarChar, 517, yColumnName);
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@action", SqlDbType.NVarChar, 20, yAction);
				// A negative language leaves the parameter out, so -1 omits it while 0 is sent as
				// a real value.
				if(yLanguage >= 0)
				{
					SqlHelpers.AddSqlParameterWithTypeAndValue(cmd.Parameters
						, "@language", SqlDbType.Int, yLanguage);
				}
				// The type column name is optional and is sent only when non-empty.
				if(yTypeColumnName != null && yTypeColumnName != "")
				{
					SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
						, "@type_colname", SqlDbType.NVarChar, 128, yTypeColumnName);
				}
				rv = (Convert.ToInt32(cmd.E2XExecuteScalar()) == 0);
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}

		/// <summary>
		/// Führt die Funktion sp_fulltext_database aus
		/// </summary>
		public static bool PerformSPFullTextDatabase(string yAction
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPFullTextColumn");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_fulltext_database";
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@action", SqlDbType.VarChar, 20, yAction);
				// Runs in whatever database the connection currently uses, unlike
				// SetDataBaseFulltextEnabled, which switches to the named database first.
				rv = (Convert.ToInt32(cmd.E2XExecuteScalar()) == 0);
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}
		/// <summary>
		/// Führt die Funktion sp_fulltext_service aus
		/// Warnung start/stop seriver braucht ein gewissen Reaktionszeit
		///  so kann 20 sec gedauert haben
		/// </summary>
		public static bool PerformSPFullTextService(string yAction, int yValue
			, SqlConnection yConnection, ExceptionListener yListener)
		{
			bool rv = false;
			ExceptionListener listener = yListener.NewSubListener("PerformSPFullTextService");
			SqlCommand cmd = null;
			try
			{
				cmd = new SqlCommand();
				cmd.Connection = yConnection;
				cmd.CommandType = CommandType.StoredProcedure;
				cmd.CommandText = "sp_fulltext_service";
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(cmd.Parameters
					, "@action", SqlDbType.VarChar, 20, yAction);
				// Only a positive value is sent; 0 and negative numbers leave @value out for
				// actions that take no value.
				if(yValue > 0)
				{
					SqlHelpers.AddSqlParameterWithTypeAndValue(cmd.Parameters
						, "@value", SqlDbType.Int, yValue);
				}
				// A scalar result of 0 counts as success, the same rule as the other action
				// procedures.
				rv = (Convert.ToInt32(cmd.E2XExecuteScalar()) == 0);
			}
			catch(Exception exc)
			{
				listener.AddExceptionInfo(new ExceptionInfo(exc, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
			return rv;
		}
	}

}
