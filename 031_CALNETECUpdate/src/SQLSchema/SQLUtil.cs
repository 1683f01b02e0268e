/*
 * Turns a schema description (SQLDatabaseInfo) into a T-SQL script of GO-separated batches, and
 * runs such scripts one batch at a time through a SerializableTProvider.
 * InternCreateSQLStringFromDataBaseInfoObjekt joins the sections in a fixed order: language
 * setting, database, tables, views, procedures, triggers, foreign key drops, primary keys,
 * indexes, foreign keys, statistics and functions. It can also write the result to a FileStream.
 * For execution, ExecuteSQLScriptFromTextReader splits text at lines holding only GO and passes
 * each batch to ExecuteSQLBatch, which records it in a SQLBatchExecutingResultCollection. Most
 * section builders report their own exceptions to the listener and then return an empty string for
 * that section, while the other sections are kept.
 */
using System;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using static CALNETEC.Update.SQLSchema.SqlGetDifferences;

namespace CALNETEC.Update.SQLSchema
{
	public class SQLUtil
	{
		public SQLUtil()
		{
		}

		/// <summary>
		/// Blank lines are dropped and kept lines are joined with CRLF. For example,
		/// "A\r\n\r\ngo\r\nB" gives the two batches "A" and "B". The reader is closed in every
		/// case. When a batch fails, the loop stops unless yContinueWithError is true, and results
		/// gathered up to that point are still returned.
		/// </summary>
		public SQLBatchExecutingResultCollection ExecuteSQLScriptFromTextReader(TextReader yReader, bool yContinueWithError, SerializableTProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			System.Collections.Generic.List<string> batches = new System.Collections.Generic.List<string>();
			// An exception while reading ends the read without being reported, and the batches
			// collected before it are still executed below.
			try
			{
				StringBuilder curBatch = new StringBuilder();
				bool isAtEndOfFile = false;
				while (!isAtEndOfFile)
				{
					bool isGOExecuted = false;
					string curLine = yReader.ReadLine();
					if (curLine != null)
					{
						// A line splits batches only if its trimmed, upper-cased text is exactly
						// GO. A line such as "GO 5" or "GO -- note" is not a separator and stays
						// part of the batch text.
						if (curLine.ToUpper().Trim() == "GO")
						{
							isGOExecuted = true;
							curLine = string.Empty;
						}
						else if (curLine.Trim() != string.Empty)
						{
							if (curBatch.Length > 0) curBatch.Append("\r\n");
							curBatch.Append(curLine);
						}
					}
					else
					{
						isAtEndOfFile = true;
					}

					// Reaching the end of input flushes the last batch, so a script without a
					// trailing GO still yields its final batch. Consecutive GO lines add no empty
					// batches, because only non-empty builders are stored.
					if (isAtEndOfFile || isGOExecuted)
					{
						if (curBatch.Length > 0)
						{
							batches.Add(curBatch.ToString());
						}
						curBatch = new StringBuilder();
					}
				}
			}
			catch
			{
			}
			finally
			{
				// The reader is closed here rather than by the callers, so every wrapper hands its
				// reader over to this method.
				try { yReader.Close(); }
				catch { }
			}

			SQLBatchExecutingResultCollection result = new SQLBatchExecutingResultCollection(yListener);
			int i = 0;
			foreach (string curBatch in batches)
			{
				i++;
				System.Guid batchId = System.Guid.Empty;
				// Each batch runs with a CommandTimeout of 18000 seconds. ExecuteSQLBatch adds the
				// result entry before it executes, so failed batches also appear in the
				// collection.
				if (!this.ExecuteSQLBatch(curBatch, out batchId, yTProvider, result, 18000))
				{
					if (!yContinueWithError)
					{
						// batchId comes from the out parameter, so the log names the batch that
						// failed.
						DebugLog.WriteLine(_logChannelBatch, "Abbruch nach Batch {0}!", batchId);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same GO splitting as the reader variant. Disposing the StringReader here after
		/// the callee has already closed it does no harm.
		/// </summary>
		public SQLBatchExecutingResultCollection ExecuteSQLScriptFromString(string yScript, bool yContinueWithError, SerializableTProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			using (StringReader reader = new StringReader(yScript))
			{
				return ExecuteSQLScriptFromTextReader(reader, yContinueWithError, yTProvider, yListener);
			}
		}

		/// <summary>
		/// Closing the StreamReader inside ExecuteSQLScriptFromTextReader also closes yStream, so
		/// the stream cannot be read again after this call.
		/// </summary>
		public SQLBatchExecutingResultCollection ExecuteSQLScriptFromStream(Stream yStream, bool yContinueWithError, SerializableTProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			StreamReader reader = new StreamReader(yStream);
			return this.ExecuteSQLScriptFromTextReader(reader, yContinueWithError, yTProvider, yListener);
		}

		/// <summary>
		/// Runs every embedded resource of the calling assembly whose name ends in ".sql". Each
		/// resource gets its own sub-listener, named "Resource" plus the resource name, and always
		/// continues past failed batches. The order follows GetManifestResourceNames, and each
		/// resource's collection is added to one combined result.
		/// </summary>
		public SQLBatchExecutingResultCollection ExecuteResourceBatches(SerializableTProvider yTProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// GetCallingAssembly is evaluated inside this method, so it returns the caller's
			// assembly rather than this one. The second call below resolves the same way.
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
			SQLBatchExecutingResultCollection result = new SQLBatchExecutingResultCollection(yListener);
			foreach (string curName in assembly.GetManifestResourceNames())
			{
				// EndsWith here is case-sensitive, so a resource ending in ".SQL" is not run.
				if (curName.EndsWith(".sql"))
				{
					Stream streamInfo = System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream(curName);
					if (streamInfo != null)
					{
						ExceptionListener curListener = yListener.NewSubListener("Resource" + curName);
						SQLBatchExecutingResultCollection curResult = this.ExecuteSQLScriptFromStream(streamInfo, true, yTProvider, curListener);
						result.Add(curResult);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Besides returning the script, writes it to yFileStream. The StreamWriter is disposed
		/// after writing, which also closes the stream passed in.
		/// </summary>
		public string CreateSQLStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, FileStream yFileStream, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return this.InternCreateSQLStringFromDataBaseInfoObjekt(yDBInfo, yListener, yFileStream);
		}

		/// <summary>
		/// Builds the same script but writes no file.
		/// </summary>
		public string CreateSQLStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			return this.InternCreateSQLStringFromDataBaseInfoObjekt(yDBInfo, yListener, null);
		}

		/// <summary>
		/// Emits the database section: create the database if sysdatabases does not list the name,
		/// switch to it with USE, then one sp_dboption call per option, setting it to 'true'. Names
		/// are placed into the text as given. Returns an empty string when Name is empty, or after
		/// reporting an exception to yListener.
		/// </summary>
		private string GetDataBaseSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			string strSql1 = string.Empty;
			string strName = string.Empty;
			try
			{
				if (!yDBInfo.Name.Equals(string.Empty) && yDBInfo.Name != null)
				{
					strName = yDBInfo.Name;

					// The CRLF on both sides of GO keeps GO alone on its line, which is the only
					// form the batch splitter recognises.
					strSql1 = "IF NOT EXISTS (SELECT name FROM master.dbo.sysdatabases WHERE name = N'" + strName + "') CREATE DATABASE [" + strName + "] " + "\r\nGO\r\n ";
					strSql1 = strSql1 + "USE [" + strName + "] " + "\r\nGO\r\n ";

					foreach (SQLDbOptionInfo item in yDBInfo.DbOptions)
					{
						strSql1 = strSql1 + "exec sp_dboption '" + strName + "', '" + item.Name + "', 'true' " + "\r\nGO\r\n ";
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}

		/// <summary>
		/// For each table with at least one column, builds one batch. If the table is missing,
		/// CREATE TABLE defines all columns. Otherwise an ELSE block first alters each existing
		/// column and then adds each missing one. Tables without columns are skipped. The type,
		/// size, nullability and identity text is built once per column and applied to all three
		/// statement forms.
		/// </summary>
		private string GetTableSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			//Tabellen
			string strSql1 = string.Empty;
			string tableName = string.Empty;

			try
			{
				foreach (SQLRowSetInfo table in yDBInfo.Tables)
				{
					if (table.Columns.Count > 0)
					{
						string newSql = string.Empty;
						tableName = "[" + table.Name + "]";

						newSql = newSql + "IF NOT EXISTS (SELECT * FROM sysobjects WHERE id = object_id(N'" + tableName + "') and OBJECTPROPERTY(id, N'IsUserTable') = 1) \r\n";
						newSql = newSql + "    CREATE TABLE " + tableName + " (";
						// alterTableColumnList collects the guarded ADD statements.
						// alterTableColumnList2 collects the ALTER COLUMN statements, with an
						// empty string for each column whose type cannot be altered.
						ArrayList alterTableColumnList = new ArrayList();
						ArrayList alterTableColumnList2 = new ArrayList();
						ArrayList alterTableColumnList3 = new ArrayList();

						bool isFirstColumn = true;
						foreach (SQLColumnInfo column in table.Columns)
						{
							if (isFirstColumn == false)
							{
								newSql = newSql + ", ";
							}

							newSql = newSql + " [" + column.ColumnName + "] ";

							// The syscolumns guard means that, on an existing table, only columns
							// not yet present are added.
							string newSqlAlterTable = "    IF NOT EXISTS (SELECT * FROM syscolumns WHERE id = object_id(N'" + tableName + "') and syscolumns.name = '" + column.ColumnName + "') \r\n";
							newSqlAlterTable = newSqlAlterTable + "        ALTER TABLE " + tableName + " ADD [" + column.ColumnName + "] ";

							// This BEGIN is closed by the END appended further down. If the type
							// turns out to be non-alterable, the whole string is cleared, so no
							// unbalanced BEGIN is left.
							string newSqlAlterTable2 = "    IF EXISTS (SELECT * FROM syscolumns WHERE id = object_id(N'" + tableName + "') and syscolumns.name = '" + column.ColumnName + "') " + "\r\nBEGIN\r\n";
							newSqlAlterTable2 = newSqlAlterTable2 + "        ALTER TABLE " + tableName + " ALTER COLUMN [" + column.ColumnName + "] ";

							// The type name comes lower-cased from SqlTypeSyntax. For example,
							// nvarchar with precision 50 yields "nvarchar (50) " after the size
							// step.
							string strSQLType = SqlTypeSyntax.FromType(column.ColumnTyp).ToLower().Trim();
							newSql = newSql + strSQLType;
							newSqlAlterTable = newSqlAlterTable + strSQLType;
							newSqlAlterTable2 = newSqlAlterTable2 + strSQLType;
							// One-size types get "(precision)". Numeric and decimal get
							// "(precision,scale)", so decimal with 18 and 4 gives " (18,4) ". Any
							// other type gets no size.
							if (SQLUtil.IsOneSizeParameterSqlType(column.ColumnTyp))
							{
								newSql = newSql + " (" + column.ColumnPrecision + ") ";
								newSqlAlterTable = newSqlAlterTable + " (" + column.ColumnPrecision + ") ";
								newSqlAlterTable2 = newSqlAlterTable2 + " (" + column.ColumnPrecision + ") ";
							}
							else if (SQLUtil.IsTwoSizeParameterSqlType(column.ColumnTyp))
							{
								newSql = newSql + " (" + column.ColumnPrecision + "," + column.ColumnScale + ") ";
								newSqlAlterTable = newSqlAlterTable + " (" + column.ColumnPrecision + "," + column.ColumnScale + ") ";
								newSqlAlterTable2 = newSqlAlterTable2 + " (" + column.ColumnPrecision + "," + column.ColumnScale + ") ";
							}
							else if (SQLUtil.IsNoAlterableSqlType(column.ColumnTyp))
							{
								// For text, image, ntext and timestamp, no ALTER COLUMN is
								// emitted. These types appear in neither size list, so this branch
								// is always reached for them.
								newSqlAlterTable2 = string.Empty;
							}

							// With nullability Default, no NULL or NOT NULL clause is written,
							// and the server default decides.
							if (column.ColumnIsNullAble != SQLColumnNullable.Default)
							{
								// Nullable adds NULL to all three forms. NotNullable adds NOT
								// NULL, and adds a DEFAULT only on CREATE and ADD, because T-SQL's
								// ALTER COLUMN takes no DEFAULT clause.
								if (column.ColumnIsNullAble == SQLColumnNullable.Nullable)
								{
									if (newSql.Trim() != string.Empty)
									{
										newSql = newSql + " NULL ";
									}
									if (newSqlAlterTable.Trim() != string.Empty)
									{
										newSqlAlterTable = newSqlAlterTable + " NULL ";
									}
									if (newSqlAlterTable2 != string.Empty)
									{
										newSqlAlterTable2 = newSqlAlterTable2 + " NULL ";
									}
								}
								else
								{
									// An empty expression means no DEFAULT clause is written. This
									// is always the case for identity columns, and for types
									// GetDefaultExpression does not know.
									string strDefault = SQLUtil.CreateDefaultValueExpression(column);

									if (newSql != string.Empty)
									{
										newSql = newSql + " NOT NULL ";
										if (strDefault != "")
										{
											newSql = newSql + "DEFAULT " + strDefault + " ";
										}
									}
									if (newSqlAlterTable != string.Empty)
									{
										newSqlAlterTable = newSqlAlterTable + " NOT NULL ";
										if (strDefault != "")
										{
											newSqlAlterTable = newSqlAlterTable + "DEFAULT " + strDefault + " ";
										}
									}
									if (newSqlAlterTable2 != string.Empty)
									{
										newSqlAlterTable2 = newSqlAlterTable2 + " NOT NULL ";
									}
								}
							}

							// IDENTITY goes only into CREATE and ADD, since ALTER COLUMN cannot
							// make a column an identity.
							if (column.IsIdentityColumn)
							{
								if (newSql != "")
								{
									newSql = newSql + " IDENTITY ";
								}

								if (newSqlAlterTable != "")
								{
									newSqlAlterTable = newSqlAlterTable + " IDENTITY ";
								}

							}

							newSqlAlterTable = newSqlAlterTable + "\r\n";

							if (newSqlAlterTable2 != string.Empty)
							{
								newSqlAlterTable2 = newSqlAlterTable2 + "\r\nEND\r\n";
							}

							alterTableColumnList.Add(newSqlAlterTable);
							alterTableColumnList2.Add(newSqlAlterTable2);
							isFirstColumn = false;
						}

						// Final shape: "IF NOT EXISTS ... CREATE TABLE [t] ( ... ) ELSE BEGIN
						// <alters> <adds> END GO", all as a single batch.
						strSql1 = strSql1 + newSql;
						strSql1 = strSql1 + ") \r\nELSE BEGIN \r\n";

						// ALTER COLUMN statements come before ADD statements. Each is guarded at
						// run time, so a column missing from the table is skipped by its ALTER and
						// then created by its ADD.
						foreach (string curAlts in alterTableColumnList2)
						{
							strSql1 = strSql1 + curAlts;
						}

						foreach (string curAlts in alterTableColumnList)
						{
							strSql1 = strSql1 + curAlts;
						}
						strSql1 = strSql1 + "END\r\nGO\r\n";

						foreach (string curAlts in alterTableColumnList3)
						{
							strSql1 = strSql1 + curAlts;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;
		}

		/// <summary>
		/// Returns the expression used after DEFAULT for NOT NULL columns. Identity columns get an
		/// empty string. Other columns get their own ColumnDefaultWert if it is non-empty, or else
		/// the type fallback from GetDefaultExpression.
		/// </summary>
		public static string CreateDefaultValueExpression(SQLColumnInfo yColumn)
		{
			string result = string.Empty;

			if (yColumn.IsIdentityColumn == false)
			{
				if (yColumn.ColumnDefaultWert != string.Empty)
				{
					result = yColumn.ColumnDefaultWert;
				}
				else
				{
					result = SQLUtil.GetDefaultExpression(yColumn.ColumnTyp);
				}
			}

			return result;
		}

		/// <summary>
		/// Each view is dropped if it exists and then recreated from its stored text KlarTexte,
		/// each step in its own batch. Views are never altered in place.
		/// </summary>
		private string GetViewsSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			string strSql1 = string.Empty;

			try
			{
				foreach (SQLRowSetInfo view in yDBInfo.Views)
				{
					strSql1 = strSql1 + "if exists (select * from sysobjects where id = object_id(N'[" + view.Name + "]') and OBJECTPROPERTY(id, N'IsView') = 1) drop view [" + view.Name + "] " + "\r\nGO\r\n";

					strSql1 = strSql1 + " " + view.KlarTexte + " " + "\r\nGO\r\n";
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}

		/// <summary>
		/// Works like the view section, but matches scalar and table-valued functions.
		/// InternCreateSQLStringFromDataBaseInfoObjekt adds this section last.
		/// </summary>
		private string GetUserDefinedFunctionsSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			string strSql1 = string.Empty;

			try
			{
				foreach (SQLRowSetInfo function in yDBInfo.UserDefinedFunctions)
				{
					strSql1 = strSql1 + "if exists (select * from sysobjects where id = object_id(N'[" + function.Name + "]') and (OBJECTPROPERTY(id, N'IsScalarFunction') = 1 or OBJECTPROPERTY(id, N'IsTableFunction') = 1)) drop function [" + function.Name + "] " + "\r\nGO\r\n";

					strSql1 = strSql1 + " " + function.KlarTexte + " " + "\r\nGO\r\n";
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}


		/// <summary>
		/// Each procedure is dropped if it exists and recreated from KlarTexte, in two batches.
		/// </summary>
		private string GetProceduresSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			string strSql1 = string.Empty;

			try
			{
				foreach (SQLRowSetInfo procedure in yDBInfo.Procedures)
				{
					strSql1 = strSql1 + "if exists (select * from sysobjects where id = object_id(N'[" + procedure.Name + "]') and OBJECTPROPERTY(id, N'IsProcedure') = 1) drop procedure [" + procedure.Name + "] " + "\r\nGO\r\n ";

					strSql1 = strSql1 + procedure.KlarTexte + "\r\nGO\r\n";
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}


		/// <summary>
		/// Each trigger is dropped if it exists and recreated from KlarTexte. The trigger text
		/// itself has to name its table.
		/// </summary>
		private string GetTriggersSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{

			string strSql1 = string.Empty;

			try
			{
				foreach (SQLRowSetInfo trigger in yDBInfo.Triggers)
				{
					strSql1 = strSql1 + "if exists (select * from sysobjects where id = object_id(N'[" + trigger.Name + "]') and OBJECTPROPERTY(id, N'IsTrigger') = 1) drop trigger [" + trigger.Name + "] " + "\r\nGO\r\n ";

					strSql1 = strSql1 + trigger.KlarTexte + "\r\nGO\r\n";
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}


		/// <summary>
		/// Drops every listed foreign key that exists, one batch each. This runs before primary
		/// keys and indexes are rebuilt, because SQL Server does not let a primary key be dropped
		/// while foreign keys reference it. The keys are added again afterwards by
		/// GetForeignKeysSqlStringFromDataBaseInfoObjekt.
		/// </summary>
		private string GetDeleteForeignKeysSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			string strSql1 = string.Empty;
			string strTableName = string.Empty;

			try
			{
				foreach (SQLRowSetInfo table in yDBInfo.Tables)
				{
					foreach (SQLForeignKeyInfo keyInfo in table.ForeignKeys)
					{
						strSql1 = strSql1 + "if exists (select * from sysobjects where id = object_id(N'[" + keyInfo.FKKeyName + "]') and OBJECTPROPERTY(id, N'IsForeignKey') = 1)";
						strSql1 = strSql1 + "ALTER TABLE " +
							"[" + keyInfo.FKTableName + "] DROP CONSTRAINT " + keyInfo.FKKeyName + "\r\nGO\r\n";
					}
				}

			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;

		}

		/// <summary>
		/// Emits one single-column ADD CONSTRAINT ... FOREIGN KEY batch per key. This section has
		/// no handler of its own, so an exception here reaches
		/// InternCreateSQLStringFromDataBaseInfoObjekt, which reports it and returns an empty
		/// script.
		/// </summary>
		private string GetForeignKeysSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			string strSql1 = string.Empty;
			string strTableName = string.Empty;

			//ForeignKeys erstellen
			foreach (SQLRowSetInfo table in yDBInfo.Tables)
			{
				foreach (SQLForeignKeyInfo keyInfo in table.ForeignKeys)
				{
					strTableName = keyInfo.FKTableName;

					strSql1 = strSql1 + "ALTER TABLE " + strTableName + " ADD CONSTRAINT [";

					strSql1 = strSql1 + keyInfo.FKKeyName + "] FOREIGN KEY ( [";

					strSql1 = strSql1 + keyInfo.FKColumnName + "] ) REFERENCES [";

					strSql1 = strSql1 + keyInfo.PKTableName + "] ( [";

					strSql1 = strSql1 + keyInfo.PKColumnName + "] ) ";

					// Only the value 0 adds CASCADE, and any other value adds no ON clause. For
					// example, DeleteRule 0 with UpdateRule 1 gives "... ON DELETE CASCADE "
					// followed by GO.
					if (keyInfo.DeleteRule == 0)
					{
						strSql1 = strSql1 + "ON DELETE CASCADE ";
					}

					if (keyInfo.UpdateRule == 0)
					{
						strSql1 = strSql1 + "ON UPDATE CASCADE ";
					}
					strSql1 = strSql1 + "\r\nGO\r\n";

				}
			}
			return strSql1;
		}

		/// <summary>
		/// For each table, only the first key with IsPrimary set is turned into a constraint.
		/// </summary>
		private string GetPrimaryKeySqlStringForAllTablesFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			string strSql1 = string.Empty;
			string strTableName = string.Empty;

			try
			{
				//PrimaryKeys erstellen
				foreach (SQLRowSetInfo table in yDBInfo.Tables)
				{
					strTableName = "[" + table.Name.Trim() + "] ";

					foreach (SQLKeyInfo keyInfo in table.Keys)
					{
						// The break stops the search after the first primary key of this table, so
						// any further keys marked primary are ignored.
						if (keyInfo.IsPrimary)
						{
							strSql1 = strSql1 + this.GetBuildStringForPrimaryKey(keyInfo, strTableName);
							break;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;
		}

		/// <summary>
		/// Every key of every table whose attributes lack Xml becomes a CREATE INDEX statement. It
		/// is wrapped so that the index is created if the table has no index of that name, and
		/// recreated WITH DROP_EXISTING otherwise.
		/// </summary>
		private string GetIndexesSqlStringFromDataBaseInfoObjekt(Common.SQL.Schema.SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			string strSql1 = string.Empty;
			string strTableName = string.Empty;

			try
			{
				foreach (SQLRowSetInfo table in yDBInfo.Tables)
				{
					strTableName = "[" + table.Name.Trim() + "] ";

					foreach (SQLKeyInfo keyInfo in table.Keys)
					{

						StringBuilder strBuilds = new StringBuilder();

						IndexAttributes wert = keyInfo.Attributes;
						string strWerte = wert.ToString();

						// The Xml test uses the flag enum's ToString text, so any attribute
						// combination whose name list contains the Xml name is skipped.
						if (strWerte.IndexOf(IndexAttributes.Xml.ToString()) < 0)
						{

							string strAttribute = string.Empty;

							// CLUSTERED is written only together with UNIQUE. NONCLUSTERED is
							// written when Nonclustered is set and Clustered is not. So
							// Unique|Clustered gives "UNIQUE CLUSTERED", and Clustered alone gives
							// no keyword.
							if ((keyInfo.Attributes & IndexAttributes.Unique) == IndexAttributes.Unique)
							{
								strAttribute += "UNIQUE ";
								if ((keyInfo.Attributes & IndexAttributes.Clustered) == IndexAttributes.Clustered)
								{
									strAttribute += "CLUSTERED ";
								}
							}

							if ((keyInfo.Attributes & IndexAttributes.Nonclustered) == IndexAttributes.Nonclustered && (keyInfo.Attributes & IndexAttributes.Clustered) != IndexAttributes.Clustered)
							{
								strAttribute += "NONCLUSTERED ";
							}

							strAttribute = strAttribute.Trim();

							if (!keyInfo.Name.Equals(string.Empty) || keyInfo.Name != null)
							{
								strBuilds.AppendFormat("CREATE {0} INDEX [{1}] ON {2} ", strAttribute, keyInfo.Name.Trim(), strTableName.Trim());
								strBuilds.Append("(");
								bool isFirstIndex = true;
								foreach (string curName in keyInfo.ColumnNames)
								{
									string isDescend = "";
									string spaltenName = curName.Trim();
									// A trailing "(-)" marks a descending column, so "Datum(-)"
									// becomes "[Datum] DESC ".
									if (spaltenName.EndsWith("(-)"))
									{
										isDescend = " DESC ";
										spaltenName = spaltenName.Remove(spaltenName.Length - 3);
									}
									if (!isFirstIndex)
									{
										strBuilds.Append(", ");
									}
									else
									{
										isFirstIndex = false;
									}
									strBuilds.AppendFormat("[{0}]{1}", spaltenName, isDescend);
								}
								strBuilds.Append(")");
								// The statement ends with a line break whether or not an INCLUDE
								// list is present. The same text is used twice: once plain, and
								// once followed by WITH DROP_EXISTING.
								if (keyInfo.IncludeColumnNames.Count > 0)
								{
									strBuilds.Append(" INCLUDE (");
									bool isFirstIndex1 = true;
									foreach (string curName in keyInfo.IncludeColumnNames)
									{
										if (!isFirstIndex1)
										{
											strBuilds.Append(", ");
										}
										else
										{
											isFirstIndex1 = false;
										}

										strBuilds.AppendFormat("[{0}]", curName.Trim());
									}
									strBuilds.AppendLine(")");
								}
								else
								{
									strBuilds.AppendLine();
								}

								// Existence is checked by index name plus table name, through the
								// join of sysindexes and sysobjects.
								strSql1 = strSql1 + "IF NOT EXISTS (SELECT sysindexes.name FROM sysindexes INNER JOIN sysobjects ON sysindexes.ID=sysobjects.ID WHERE sysindexes.name='" + keyInfo.Name.Trim() + "' AND sysobjects.name='" + table.Name.Trim() + "') \r\n";
								strSql1 = strSql1 + strBuilds.ToString() + " \r\n";

								strSql1 = strSql1 + "ELSE \r\n";
								strSql1 = strSql1 + strBuilds.ToString() + " WITH DROP_EXISTING \r\nGO\r\n ";

							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;
		}

		/// <summary>
		/// Emits one CREATE STATISTICS batch per entry, with no existence check. For example, entry
		/// S on table T with columns a and b gives "CREATE STATISTICS [S] ON [T]([a], [b])".
		/// </summary>
		private string GetStatisticsSqlStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			string strSql1 = string.Empty;
			string strTableName = string.Empty;

			try
			{
				foreach (SQLRowSetInfo table in yDBInfo.Tables)
				{
					strTableName = "[" + table.Name.Trim() + "] ";

					foreach (SQLStatisticsInfo statInfo in table.Statistics)
					{
						string newSQL = string.Empty;
						if (!statInfo.Name.Equals(string.Empty) || statInfo.Name != null)
						{
							newSQL = newSQL + "CREATE STATISTICS [" + statInfo.Name.Trim() + "] ON " + strTableName.Trim();
							string newColumns = "";
							bool isFirst = true;

							foreach (string curCol in statInfo.Columns)
							{
								if (isFirst)
								{
									newColumns = newColumns + "[" + curCol.Trim() + "]";
									isFirst = false;
								}
								else
								{
									newColumns = newColumns + ", [" + curCol.Trim() + "]";
								}
							}

							newSQL += string.Format("({0})", newColumns);

							strSql1 = strSql1 + newSQL + " \r\nGO\r\n";


						}
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				strSql1 = string.Empty;
			}

			return strSql1;
		}

		/// <summary>
		/// Tables are emitted before the views, procedures, triggers, keys and indexes that refer
		/// to them. Foreign keys are dropped before primary keys and indexes are rebuilt, and are
		/// added back after them. A failing section contributes an empty string, while an exception
		/// that reaches this method empties the whole result.
		/// </summary>
		private string InternCreateSQLStringFromDataBaseInfoObjekt(SQLDatabaseInfo yDBInfo, CALNETEC.Common.Exceptions.ExceptionListener yListener, FileStream yFileStream)
		{

			string strSql1 = string.Empty;
			//Datenbank anlegen
			try
			{
				strSql1 = this.GetBaseSetSQlString();

				strSql1 = strSql1 + this.GetDataBaseSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetTableSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetViewsSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetProceduresSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetTriggersSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetDeleteForeignKeysSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetPrimaryKeySqlStringForAllTablesFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetIndexesSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetForeignKeysSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetStatisticsSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);

				strSql1 = strSql1 + this.GetUserDefinedFunctionsSqlStringFromDataBaseInfoObjekt(yDBInfo, yListener);


				// The file is written only when every section call has returned. Disposing the
				// writer also closes yFileStream.
				if (yFileStream != null)
				{
					using (StreamWriter curWriter = new StreamWriter(yFileStream))
					{
						curWriter.WriteLine(strSql1);
					}
				}
			}
			catch (System.Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				DebugLog.WriteLine(ex.Message);
				strSql1 = string.Empty;
			}

			return strSql1;
		}

		/// <summary>
		/// Every generated script starts with this batch, which sets the session language and with
		/// it the session date format.
		/// </summary>
		private string GetBaseSetSQlString()
		{
			string strSql = string.Empty;
			// The date literals returned by GetDefaultExpression are read under this language
			// setting.
			strSql = "SET LANGUAGE Deutsch" + "\r\nGO\r\n";
			return strSql;
		}

		/// <summary>
		/// If the key's Tag is a DatabaseObjectDifferenceTag naming an existing constraint, that
		/// constraint is dropped first. The key is then added as a CLUSTERED primary key over its
		/// columns in order. A key without columns produces only the optional drop.
		/// </summary>
		private string GetBuildStringForPrimaryKey(SQLKeyInfo curKeyInfo, string yTableName)
		{
			string strSql = string.Empty;

			IndexAttributes wert = curKeyInfo.Attributes;
			string[] arrayMitWerten = wert.ToString().Split(',');
			string strWert = string.Empty;
			foreach (string curWert in arrayMitWerten)
			{
				string curWert2 = curWert.Trim();
				if (curWert2.Equals(IndexAttributes.Unique.ToString()))
				{
					strWert = "Unique " + strWert;
				}
				else
				{
					strWert = strWert + " " + curWert;
				}
			}

			if (!curKeyInfo.Name.Equals(string.Empty) || curKeyInfo.Name != null)
			{
				if (curKeyInfo.Tag is SqlGetDifferences.DatabaseObjectDifferenceTag)
				{
					DatabaseObjectDifferenceTag dbTag = (DatabaseObjectDifferenceTag)curKeyInfo.Tag;
					if (dbTag.ExistingObjectName != string.Empty)
					{
						strSql = strSql + "IF Exists (SELECT * FROM sysobjects WHERE id = object_id(N'[" + dbTag.ExistingObjectName + "]') and OBJECTPROPERTY(id, N'IsPrimaryKey') = 1)\r\n" +
							"ALTER TABLE " + yTableName + " DROP CONSTRAINT " + dbTag.ExistingObjectName + "\r\nGO\r\n";
					}
				}

				if (curKeyInfo.ColumnNames.Length > 0)
				{
					strSql = strSql + "ALTER TABLE " + yTableName + " WITH CHECK ADD CONSTRAINT [" + curKeyInfo.Name + "] PRIMARY KEY CLUSTERED ( ";

					bool isFirstColumn = true;
					foreach (string curName in curKeyInfo.ColumnNames)
					{
						if (isFirstColumn == false)
						{
							strSql = strSql + ", ";

						}
						strSql = strSql + " [" + curName + "]";
						isFirstColumn = false;
					}
					strSql = strSql + " ) ";
					strSql = strSql + "\r\nGO\r\n";

				}
			}

			return strSql;
		}

		/// <summary>
		/// The result entry is added before execution, so its BatchId can be logged and returned
		/// through yBatchID even if the command fails. Exceptions from creating or running the
		/// command are recorded on the entry's own listener with the command attached. Returns true
		/// only when ExecuteNonQuery completed.
		/// </summary>
		private bool ExecuteSQLBatch(string yBatch, out System.Guid yBatchID, SerializableTProvider yTProvider, SQLBatchExecutingResultCollection yCollectionToFill, int yTimeOut)
		{
			bool successful = false;

			SQLBatchExecutingResult current = yCollectionToFill.AddNew();
			yBatchID = current.BatchId;

			DebugLog.WriteLine(_logChannelBatch, "Batch " + current.BatchId.ToString());
			current.Batch = yBatch;
			string logString = string.Empty;
			SqlCommand sqlCmd = null;
			try
			{
				sqlCmd = yTProvider.NewSqlCommand();
				sqlCmd.CommandText = yBatch;
				sqlCmd.CommandTimeout = yTimeOut;

				DebugLog.WriteLine(_logChannelBatch, yBatch);
				sqlCmd.ExecuteNonQuery();
				logString = "Ausführung OK";
				successful = true;
			}
			catch (System.Exception ex)
			{
				current.Listener.AddExceptionInfo(new ExceptionInfo(ex, sqlCmd));
				logString = "Fehler bei der Ausführung";
			}

			if (current.Listener.HasCatchedExceptions)
			{
				DebugLog.WriteLine(_logChannelBatch, "Fehler:\r\n{0}", current.Listener);
			}

			DebugLog.WriteLine(_logChannelBatch, "\r\n{0}\r\n\r\n", logString);

			return successful;
		}

		/// <summary>
		/// A single static log channel shared by all instances for batch execution messages.
		/// </summary>
		private static DebugLog.LogChannel _logChannelBatch = DebugLog.LogChannel.GetLogChannel("SqlBatchExecuting");

		#region static and const methodes

		/// <summary>
		/// Gibt den DefaultAusdruck für den angegebenen Typen zurück
		/// </summary>
		/// <param name="yType">Datentype</param>
		/// <returns>Default-Expression</returns>
		public static string GetDefaultExpression(CALNETEC.Common.SQL.Schema.SQLTypes yType)
		{
			// Types are matched inside pipe-delimited lists, so only whole names match: "|int|" is
			// not found inside "|bigint|". For example, bigint gives "0", varbinary gives "CAST(''
			// AS varbinary)", and an unlisted type gives "".
			string sqlDatatype = CALNETEC.Common.SQL.Schema.SqlTypeSyntax.FromType(yType).ToLower().Trim();

			if ("|bigint|bit|decimal|float|int|money|numeric|real|smallint|smallmoney|tinyint|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return "0";
			}
			else if ("|binary|image|ntext|text|varbinary|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return "CAST('' AS " + sqlDatatype + ")";
			}
			else if ("|char|nchar|nvarchar|varchar|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return "''";
			}
			else if ("|datetime|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return "'1.1.1753'";
			}
			else if ("|smalldatetime|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return "'1.1.1900'";
			}
			else if (sqlDatatype == "uniqueidentifier")
			{
				return "'{00000000-0000-0000-0000-000000000000}'";
			}

			return "";
		}

		/// <summary>
		/// Benötigt der angegebenen SQL-Datentyp keine Spezifikation der Grösse?
		/// </summary>
		/// <param name="yType">Datentyp</param>
		/// <returns>true=keine Grösse lässt sich angeben, false=Grösse ist erlaubt oder erforderlich</returns>
		public static bool IsNoSizeParameterSqlType(CALNETEC.Common.SQL.Schema.SQLTypes yType)
		{
			// Uses the same pipe-delimited matching. This list and the two size lists below have
			// no type in common.
			string sqlDatatype = CALNETEC.Common.SQL.Schema.SqlTypeSyntax.FromType(yType).ToLower().Trim();

			if ("|bigint|real|int|smallint|tinyint|bit|money|smallmoney|datetime|smalldatetime|text|ntext|image|timestamp|uniqueidentifier|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Benötigt der angegebenen SQL-Datentyp die Grösse?
		/// </summary>
		/// <param name="yType">Datentyp</param>
		/// <returns>true=Grösse ist erforderlich, false=Grösse ist nicht erforderlich</returns>
		public static bool IsOneSizeParameterSqlType(CALNETEC.Common.SQL.Schema.SQLTypes yType)
		{
			string sqlDatatype = CALNETEC.Common.SQL.Schema.SqlTypeSyntax.FromType(yType).ToLower().Trim();

			// Float is in this list, so float columns are written with "(precision)".
			if ("|float|char|varchar|nchar|nvarchar|binary|varbinary|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Benötigt der angegebene SQL-Datentyp die Grösse?
		/// </summary>
		/// <param name="yType">Datentyp</param>
		/// <returns>true=Grösse ist erforderlich, false=Grösse ist nicht erforderlich</returns>
		public static bool IsTwoSizeParameterSqlType(CALNETEC.Common.SQL.Schema.SQLTypes yType)
		{
			// Numeric and decimal take precision and scale, written for example as "(18,4)".
			if (yType == SQLTypes.sqlNumeric || yType == SQLTypes.sqlDecimal)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Kann der Spalten-Typ über ein ALTER Statement verändert werden?
		/// </summary>
		/// <param name="yType">Datentyp</param>
		/// <returns>true=kann mit [ALTER TABLE #TableName# ALTER COLUMN #ColumnName# ...] de4finiert werden, false=kann nicht veärdert werden</returns>
		public static bool IsNoAlterableSqlType(CALNETEC.Common.SQL.Schema.SQLTypes yType)
		{
			// These are the four types for which GetTableSqlStringFromDataBaseInfoObjekt writes no
			// ALTER COLUMN statement.
			string sqlDatatype = CALNETEC.Common.SQL.Schema.SqlTypeSyntax.FromType(yType).ToLower().Trim();

			if ("|text|image|ntext|timestamp|".IndexOf("|" + sqlDatatype + "|") >= 0)
			{
				return true;
			}
			return false;
		}

		#endregion

	}
}
