using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Text;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal.QueryDef;

using CALNETEC.DataTransfer.Actors;
using CALNETEC.DataTransfer.Primitives;
using CALNETEC.DataTransfer.Transfer;

namespace CALNETEC.DataTransfer
{
	/// <summary>
	/// The database side of the <see cref="EDTManager"/>: reads rows of a table into EDT tables and
	/// writes the rows of EDT tables into the database, each by the operation of its manipulation
	/// context. Rows are found by the primary key of the database table. The column information of
	/// each table is read once and kept until Close.
	/// </summary>
	[Serializable]
	public class EDTManagerSql
	{
		/// <summary>
		/// A sequential export writes the rows in tables of at most this many rows, so a big table
		/// is not held in memory as a whole.
		/// </summary>
		private const int ExportRowsPerTable = 1000;

		private Hashtable _htSchemaByUpperTableName = new Hashtable();

		#region Export

		/// <summary>
		/// Writes the rows that yQueryDef selects from yTableName to yWriter, in a new manipulation
		/// context of yManipType, as one or more tables. Returns false when the columns asked for
		/// can't be exported; SQL errors are thrown.
		/// </summary>
		public bool ExportDataSequential(EDTManipulationType yManipType, IEDTWriter yWriter, string yTableName, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			DataTable schema = GetTableSchema(yTableName, yTProvider);
			string[] columnNames = GetExportColumnNames(yTableName, schema, yMode, yMapping, yListener);
			if (columnNames == null)
			{
				return false;
			}
			string exportTableName = GetExportTableName(yTableName, yMapping);

			yWriter.StartManipulationContext(new EDTManipulationInfo(yManipType));

			SqlCommand cmd = NewSelectCommand(yTableName, yQueryDef, yTProvider);
			using (yTProvider.PushPopDontReUseSection())
			{
				SqlDataReader reader = cmd.E2XExecuteReader();
				try
				{
					EDTDataTable table = NewTable(exportTableName);
					while (reader.Read())
					{
						table.Rows.Add(ReadRow(reader, columnNames, yMapping));
						if (table.Rows.Count >= ExportRowsPerTable)
						{
							yWriter.WriteTable(table);
							table = NewTable(exportTableName);
						}
					}
					if (table.Rows.Count > 0)
					{
						yWriter.WriteTable(table);
					}
				}
				finally
				{
					reader.Close();
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the rows that yQueryDef selects from the table of yTable. A row whose key (table name
		/// in upper case and the primary key values, NULL for null) is in yHTExportedRows is left out;
		/// the keys of the rows read are added, so each row is exported once across the whole
		/// transfer. Rows of a table without primary key are all read.
		/// </summary>
		public EDTDataTable ExportData(EDTTransferTableEntry yTable, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener, Hashtable yHTExportedRows)
		{
			DataTable schema = GetTableSchema(yTable.Name, yTProvider);
			string[] columnNames = GetExportColumnNames(yTable.Name, schema, yMode, yMapping, yListener);
			if (columnNames == null)
			{
				throw new Exception(string.Format("Die Spalten der Tabelle {0} können nicht exportiert werden.", yTable.Name));
			}
			string[] keyNames = GetPrimaryKeyNames(schema);
			EDTDataTable table = NewTable(GetExportTableName(yTable.Name, yMapping));

			SqlCommand cmd = NewSelectCommand(yTable.Name, yQueryDef, yTProvider);
			using (yTProvider.PushPopDontReUseSection())
			{
				SqlDataReader reader = cmd.E2XExecuteReader();
				try
				{
					while (reader.Read())
					{
						if (keyNames.Length > 0)
						{
							string rowKey = yTable.Name.ToUpper();
							foreach (string keyName in keyNames)
							{
								object value = reader[keyName];
								rowKey += (value == null || value is DBNull) ? "NULL" : value.ToString();
							}
							if (yHTExportedRows.ContainsKey(rowKey))
							{
								continue;
							}
							yHTExportedRows[rowKey] = true;
						}
						table.Rows.Add(ReadRow(reader, columnNames, yMapping));
					}
				}
				finally
				{
					reader.Close();
				}
			}
			return table;
		}

		private static EDTDataTable NewTable(string yTableName)
		{
			EDTDataTable table = new EDTDataTable();
			table.TableName = yTableName;
			return table;
		}

		private static EDTDataRow ReadRow(SqlDataReader yReader, string[] yColumnNames, EDTManagerMapping yMapping)
		{
			EDTDataRow row = new EDTDataRow();
			foreach (string columnName in yColumnNames)
			{
				object value = yReader[columnName];
				if (value is DBNull)
				{
					value = null;
				}
				row.Fields.Add(new EDTDataField(yMapping[columnName], value));
			}
			return row;
		}

		private static string GetExportTableName(string yTableName, EDTManagerMapping yMapping)
		{
			if (StringHelpers.IsNullOrEmptyTrimmed(yMapping.NewTableName))
			{
				return yTableName;
			}
			return yMapping.NewTableName;
		}

		/// <summary>
		/// The columns of the table the mode asks for, in the order of the table; null (with the
		/// error in yListener) when a mapped column is not in the table.
		/// </summary>
		private static string[] GetExportColumnNames(string yTableName, DataTable ySchema, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			if (yMode == EDTManagerExportMode.OnlyPrimaryKeys)
			{
				return GetPrimaryKeyNames(ySchema);
			}
			if (yMode == EDTManagerExportMode.OnlyMappedColumns)
			{
				bool ok = true;
				foreach (string mappedName in yMapping.MappedColumnNames)
				{
					if (GetColumnInfo(ySchema, mappedName) == null)
					{
						yListener.AddExceptionInfo(new ExceptionInfo(new Exception(string.Format("Die Spalte {0} gibt es in der Tabelle {1} nicht.", mappedName, yTableName))));
						ok = false;
					}
				}
				if (!ok)
				{
					return null;
				}
			}
			ArrayList names = new ArrayList();
			foreach (DataRow columnInfo in ySchema.Rows)
			{
				string columnName = (string)columnInfo["ColumnName"];
				if (yMode == EDTManagerExportMode.AllColumns || Array.IndexOf(yMapping.MappedColumnNames, columnName.ToUpper()) >= 0)
				{
					names.Add(columnName);
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		private static SqlCommand NewSelectCommand(string yTableName, UniversalManagerQueryDef yQueryDef, TransactionProvider yTProvider)
		{
			string qualifier = yQueryDef.MainTableAlias;
			if (StringHelpers.IsNullOrEmptyTrimmed(qualifier))
			{
				qualifier = yTableName;
			}
			SqlCommand cmd = yTProvider.NewSqlCommand();
			cmd.CommandText = "SELECT " + UniversalManagerSqlBuilder.EnsureSquareBrackets(qualifier) + ".*"
				+ UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yTProvider, yTableName, yQueryDef, cmd, true);
			return cmd;
		}
		#endregion

		#region Import

		/// <summary>
		/// Writes the tables of yReader into the database, context by context. Undefined contexts
		/// (the rows carry no operation of their own here) are imported as UpdateOrInsert. Stops at
		/// the first table that fails and returns false; the error goes to yListener.
		/// </summary>
		public bool ImportDataSequential(IEDTReader yReader, TransactionProvider yTProvider, DebugLog.LogChannel yLogChannel, ExceptionListener yListener)
		{
			while (yReader.NextManipulationContext())
			{
				EDTManipulationType manipulationType = yReader.ManipulationContext.Type;
				while (yReader.ReadNextTable())
				{
					EDTDataTable table = yReader.DataTable;
					DebugLog.WriteLine(yLogChannel, "Importiere {0} Zeilen in Tabelle {1} ({2})...", table.Rows.Count, table.TableName, manipulationType);
					try
					{
						ImportTable(manipulationType, table, yTProvider);
					}
					catch (Exception ex)
					{
						DebugLog.WriteLine(yLogChannel, "Fehler beim Import in Tabelle {0}:\r\n{1}", table.TableName, new ExceptionInfo(ex));
						yListener.AddExceptionInfo(new ExceptionInfo(ex));
						return false;
					}
				}
			}
			return true;
		}

		private void ImportTable(EDTManipulationType yManipulationType, EDTDataTable yTable, TransactionProvider yTProvider)
		{
			if (yTable.Rows.Count == 0)
			{
				return;
			}
			DataTable schema = GetTableSchema(yTable.TableName, yTProvider);
			string[] keyNames = GetPrimaryKeyNames(schema);
			if (keyNames.Length == 0 && yManipulationType != EDTManipulationType.UnboundedInsert)
			{
				throw new Exception(string.Format("Die Tabelle {0} hat keinen Primärschlüssel, die Zeilen können nicht gefunden werden.", yTable.TableName));
			}

			foreach (EDTDataRow row in yTable.Rows)
			{
				switch (yManipulationType)
				{
					case EDTManipulationType.UnboundedInsert:
						InsertRow(yTable.TableName, schema, row, yTProvider);
						break;
					case EDTManipulationType.ActionDelete:
						DeleteRow(yTable.TableName, schema, keyNames, row, yTProvider);
						break;
					case EDTManipulationType.UpdateOnlyIfExistent:
						if (RowExists(yTable.TableName, schema, keyNames, row, yTProvider))
						{
							UpdateRow(yTable.TableName, schema, keyNames, row, yTProvider);
						}
						break;
					case EDTManipulationType.DoNotUpdateIfExistent:
						if (!RowExists(yTable.TableName, schema, keyNames, row, yTProvider))
						{
							InsertRow(yTable.TableName, schema, row, yTProvider);
						}
						break;
					default:
						// Undefined, UpdateOrInsert and UpdateOrInsertBulk
						if (RowExists(yTable.TableName, schema, keyNames, row, yTProvider))
						{
							UpdateRow(yTable.TableName, schema, keyNames, row, yTProvider);
						}
						else
						{
							InsertRow(yTable.TableName, schema, row, yTProvider);
						}
						break;
				}
			}
		}

		private static bool RowExists(string yTableName, DataTable ySchema, string[] yKeyNames, EDTDataRow yRow, TransactionProvider yTProvider)
		{
			SqlCommand cmd = yTProvider.NewSqlCommand();
			cmd.CommandText = "SELECT COUNT(*) FROM " + UniversalManagerSqlBuilder.EnsureSquareBrackets(yTableName) + BuildKeyWhereClause(cmd, ySchema, yKeyNames, yRow);
			return Convert.ToInt32(cmd.E2XExecuteScalar()) > 0;
		}

		private static void InsertRow(string yTableName, DataTable ySchema, EDTDataRow yRow, TransactionProvider yTProvider)
		{
			SqlCommand cmd = yTProvider.NewSqlCommand();
			StringBuilder columns = new StringBuilder();
			StringBuilder values = new StringBuilder();
			foreach (EDTDataField field in yRow.Fields)
			{
				DataRow columnInfo = GetColumnInfo(ySchema, field.Name);
				if (!IsWritable(columnInfo))
				{
					continue;
				}
				if (columns.Length > 0)
				{
					columns.Append(", ");
					values.Append(", ");
				}
				columns.Append(UniversalManagerSqlBuilder.EnsureSquareBrackets((string)columnInfo["ColumnName"]));
				values.Append(AddParameter(cmd, columnInfo, field.Value));
			}
			cmd.CommandText = "INSERT INTO " + UniversalManagerSqlBuilder.EnsureSquareBrackets(yTableName) + " (" + columns + ") VALUES (" + values + ")";
			cmd.E2XExecuteNonQuery();
		}

		private static void UpdateRow(string yTableName, DataTable ySchema, string[] yKeyNames, EDTDataRow yRow, TransactionProvider yTProvider)
		{
			SqlCommand cmd = yTProvider.NewSqlCommand();
			StringBuilder assignments = new StringBuilder();
			foreach (EDTDataField field in yRow.Fields)
			{
				DataRow columnInfo = GetColumnInfo(ySchema, field.Name);
				if (!IsWritable(columnInfo) || IsKeyName(yKeyNames, field.Name))
				{
					continue;
				}
				if (assignments.Length > 0)
				{
					assignments.Append(", ");
				}
				assignments.Append(UniversalManagerSqlBuilder.EnsureSquareBrackets((string)columnInfo["ColumnName"]) + " = " + AddParameter(cmd, columnInfo, field.Value));
			}
			if (assignments.Length == 0)
			{
				// only key columns: the existing row already holds them
				return;
			}
			cmd.CommandText = "UPDATE " + UniversalManagerSqlBuilder.EnsureSquareBrackets(yTableName) + " SET " + assignments + BuildKeyWhereClause(cmd, ySchema, yKeyNames, yRow);
			cmd.E2XExecuteNonQuery();
		}

		private static void DeleteRow(string yTableName, DataTable ySchema, string[] yKeyNames, EDTDataRow yRow, TransactionProvider yTProvider)
		{
			SqlCommand cmd = yTProvider.NewSqlCommand();
			cmd.CommandText = "DELETE FROM " + UniversalManagerSqlBuilder.EnsureSquareBrackets(yTableName) + BuildKeyWhereClause(cmd, ySchema, yKeyNames, yRow);
			cmd.E2XExecuteNonQuery();
		}

		private static string BuildKeyWhereClause(SqlCommand yCommand, DataTable ySchema, string[] yKeyNames, EDTDataRow yRow)
		{
			StringBuilder where = new StringBuilder();
			foreach (string keyName in yKeyNames)
			{
				where.Append(where.Length == 0 ? " WHERE " : " AND ");
				where.Append(UniversalManagerSqlBuilder.EnsureSquareBrackets(keyName) + " = " + AddParameter(yCommand, GetColumnInfo(ySchema, keyName), yRow.Fields[keyName]));
			}
			return where.ToString();
		}

		/// <summary>
		/// Adds the value as the next parameter, typed as the column, and returns its name; null is
		/// passed as DBNull.
		/// </summary>
		private static string AddParameter(SqlCommand yCommand, DataRow yColumnInfo, object yValue)
		{
			string name = "@p" + yCommand.Parameters.Count;
			SqlHelpers.AddSqlParameterWithTypeAndValue(yCommand.Parameters, name, (SqlDbType)(int)yColumnInfo["ProviderType"], yValue == null ? DBNull.Value : yValue);
			return name;
		}
		#endregion

		#region Check

		/// <summary>
		/// Checks every table of yReader against the database before an import: the table exists,
		/// each field is a column of it, and (except for UnboundedInsert contexts) it has a primary
		/// key whose columns every row carries. Each failure goes to yListener; true when there was
		/// none.
		/// </summary>
		public bool CheckEDTStream(DebugLog.LogChannel yLogChannel, IEDTReader yReader, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool result = true;
			while (yReader.NextManipulationContext())
			{
				EDTManipulationType manipulationType = yReader.ManipulationContext.Type;
				while (yReader.ReadNextTable())
				{
					EDTDataTable table = yReader.DataTable;
					DebugLog.WriteLine(yLogChannel, "Prüfe Tabelle {0} ({1} Zeilen, {2})...", table.TableName, table.Rows.Count, manipulationType);

					DataTable schema;
					try
					{
						schema = GetTableSchema(table.TableName, yTProvider);
					}
					catch (Exception ex)
					{
						yListener.AddExceptionInfo(new ExceptionInfo(ex));
						result = false;
						continue;
					}

					Hashtable htReported = new Hashtable();
					string[] keyNames = GetPrimaryKeyNames(schema);
					bool keyNeeded = manipulationType != EDTManipulationType.UnboundedInsert;
					if (keyNeeded && keyNames.Length == 0)
					{
						AddCheckError(yLogChannel, yListener, string.Format("Die Tabelle {0} hat keinen Primärschlüssel.", table.TableName));
						result = false;
					}
					foreach (EDTDataRow row in table.Rows)
					{
						foreach (EDTDataField field in row.Fields)
						{
							if (GetColumnInfo(schema, field.Name) == null && !htReported.ContainsKey(field.Name.ToUpper()))
							{
								htReported[field.Name.ToUpper()] = true;
								AddCheckError(yLogChannel, yListener, string.Format("Die Spalte {0} gibt es in der Tabelle {1} nicht.", field.Name, table.TableName));
								result = false;
							}
						}
						if (keyNeeded)
						{
							foreach (string keyName in keyNames)
							{
								if (row.Fields.GetField(keyName) == null && !htReported.ContainsKey(keyName.ToUpper()))
								{
									htReported[keyName.ToUpper()] = true;
									AddCheckError(yLogChannel, yListener, string.Format("Zeilen der Tabelle {0} fehlt die Schlüsselspalte {1}.", table.TableName, keyName));
									result = false;
								}
							}
						}
					}
				}
			}
			return result;
		}

		private static void AddCheckError(DebugLog.LogChannel yLogChannel, ExceptionListener yListener, string yMessage)
		{
			DebugLog.WriteLine(yLogChannel, yMessage);
			yListener.AddExceptionInfo(new ExceptionInfo(new Exception(yMessage)));
		}
		#endregion

		#region Schema

		/// <summary>
		/// The column information of the table (one row per column: ColumnName, ProviderType, IsKey,
		/// IsReadOnly, ...), read once by an empty select with key information. A table that does
		/// not exist throws.
		/// </summary>
		private DataTable GetTableSchema(string yTableName, TransactionProvider yTProvider)
		{
			DataTable schema = _htSchemaByUpperTableName[yTableName.ToUpper()] as DataTable;
			if (schema == null)
			{
				SqlCommand cmd = yTProvider.NewSqlCommand("SELECT * FROM " + UniversalManagerSqlBuilder.EnsureSquareBrackets(yTableName) + " WHERE 1 = 0");
				using (yTProvider.PushPopDontReUseSection())
				{
					SqlDataReader reader = cmd.E2XExecuteReader(CommandBehavior.KeyInfo);
					try
					{
						schema = reader.GetSchemaTable();
					}
					finally
					{
						reader.Close();
					}
				}
				_htSchemaByUpperTableName[yTableName.ToUpper()] = schema;
			}
			return schema;
		}

		private static DataRow GetColumnInfo(DataTable ySchema, string yColumnName)
		{
			foreach (DataRow columnInfo in ySchema.Rows)
			{
				if (string.Compare((string)columnInfo["ColumnName"], yColumnName, true) == 0)
				{
					return columnInfo;
				}
			}
			return null;
		}

		private static string[] GetPrimaryKeyNames(DataTable ySchema)
		{
			ArrayList names = new ArrayList();
			foreach (DataRow columnInfo in ySchema.Rows)
			{
				if (IsTrue(columnInfo, "IsKey"))
				{
					names.Add((string)columnInfo["ColumnName"]);
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		private static bool IsKeyName(string[] yKeyNames, string yName)
		{
			foreach (string keyName in yKeyNames)
			{
				if (string.Compare(keyName, yName, true) == 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A column of the table that takes values: no identity, row version or computed column.
		/// </summary>
		private static bool IsWritable(DataRow yColumnInfo)
		{
			return yColumnInfo != null && !IsTrue(yColumnInfo, "IsReadOnly") && !IsTrue(yColumnInfo, "IsAutoIncrement") && !IsTrue(yColumnInfo, "IsRowVersion");
		}

		private static bool IsTrue(DataRow yColumnInfo, string yInfoName)
		{
			return yColumnInfo.Table.Columns.Contains(yInfoName) && yColumnInfo[yInfoName] is bool && (bool)yColumnInfo[yInfoName];
		}
		#endregion

		/// <summary>
		/// Forgets the column information read, so the next use reads it again.
		/// </summary>
		public void Close()
		{
			_htSchemaByUpperTableName.Clear();
		}
	}
}
