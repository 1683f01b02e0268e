/*
 * Loads and holds the column metadata of one table or view, indexed by column name and by
 * position, on top of the shared database-object collection base. The constructor stores the
 * row-set name and then has the base fill the list, which runs FillListFromDBInfo. That method
 * builds one SQLColumnInfo per sp_columns row, then runs follow-up queries that attach
 * descriptions and default-constraint names to the loaded columns by name. All queries run on the
 * transaction provider taken from the owning SQLDatabaseInfo, which is committed or rolled back
 * here only when that database info owns it. The Add overloads let callers build column lists by
 * hand instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;
using System.Collections;

namespace CALNETEC.Common.SQL.Schema
{
	[Serializable]
	public class SQLColumnInfoCollection : SQLDatabaseObjectCollection
	{
		/// <summary>
		/// Table or view name, used as the table-name parameter of every metadata query, so it has
		/// to be set before the list is filled.
		/// </summary>
		private string _name;

		public SQLColumnInfoCollection(SQLDatabaseInfo yDBInfo, string yRSName) : base(yDBInfo)
		{
			// Assigned before EnsureListFilledFromDBInfo because the fill queries read RowSetName;
			// swapping the two lines would run them with a null name.
			_name = yRSName;
			EnsureListFilledFromDBInfo();
		}

		public string RowSetName
		{
			get { return _name; }
		}

		/// <summary>
		/// Hides the base indexer only to cast the stored entry to SQLColumnInfo; the lookup itself
		/// is the base class's.
		/// </summary>
		new public SQLColumnInfo this[string yColumnName]
		{
			get { return (SQLColumnInfo)base[yColumnName]; }
		}

		public void Add(SQLColumnInfo yColumnInfo)
		{
			base.Add(yColumnInfo);
		}

		/// <summary>
		/// Each Add overload builds a column bound to this collection's databaseInfo and appends
		/// it; omitted arguments default to precision 0, scale 0 and SQLColumnNullable.Default,
		/// e.g. Add("Id", t) equals Add("Id", t, 0, 0, SQLColumnNullable.Default).
		/// </summary>
		public SQLColumnInfo Add(string yColumnName, SQLTypes yType,
			int yPrecision, int yScale, SQLColumnNullable yNullAble)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, yPrecision, yScale, yNullAble, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		public SQLColumnInfo Add(string yColumnName, SQLTypes yType,
			int yPrecision, int yScale)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, yPrecision, yScale, SQLColumnNullable.Default, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		public SQLColumnInfo Add(string yColumnName, SQLTypes yType,
			int yPrecision, SQLColumnNullable yNullAble)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, yPrecision, 0, yNullAble, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		public SQLColumnInfo Add(string yColumnName, SQLTypes yType,
			int yPrecision)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, yPrecision, 0, SQLColumnNullable.Default, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		public SQLColumnInfo Add(string yColumnName, SQLTypes yType,
			SQLColumnNullable yNullAble)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, 0, 0, yNullAble, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		public SQLColumnInfo Add(string yColumnName, SQLTypes yType)
		{
			SQLColumnInfo columnInfo = new SQLColumnInfo(yColumnName, yType, 0, 0, SQLColumnNullable.Default, databaseInfo);
			Add(columnInfo);
			return columnInfo;
		}

		new public SQLColumnInfo this[int i]
		{
			get { return (SQLColumnInfo)base[i]; }
		}

		/// <summary>
		/// Rebuilds the list from sp_columns and returns true once the load and the follow-up
		/// queries have finished; an exception from any query is not caught here, so it propagates
		/// after the finally block has rolled back an owned transaction.
		/// </summary>
		protected override bool FillListFromDBInfo()
		{
			bool bSucceeded = false;
			TransactionProvider tProvider = DatabaseInfo.GetTransactionProvider();
			SqlCommand cmdColumn = null;
			try {
				cmdColumn = new SqlCommand("sp_columns");
				tProvider.ApplyToSQLCommand(cmdColumn);
				cmdColumn.CommandType = System.Data.CommandType.StoredProcedure;
				SqlHelpers.AddSqlParameterWithValue(cmdColumn.Parameters, "@table_name", RowSetName);
				using (tProvider.PushPopDontReUseSection()) {
					SqlDataReader DRColumn=cmdColumn.E2XExecuteReader();
					try {
						// Cleared after the reader is open so a refill replaces, rather than
						// appends to, columns loaded earlier.
						List.Clear();
						// Ordinals are resolved once before the loop instead of once per row.
						int iOwner = DRColumn.GetOrdinal("TABLE_OWNER");
						int iName = DRColumn.GetOrdinal("TABLE_NAME");
						int iColName = DRColumn.GetOrdinal("COLUMN_NAME");
						int iTypName = DRColumn.GetOrdinal("TYPE_NAME");
						int iPrec = DRColumn.GetOrdinal("PRECISION");
						int iLaenge = DRColumn.GetOrdinal("LENGTH");
						int iScale = DRColumn.GetOrdinal("SCALE");
						int iRadix = DRColumn.GetOrdinal("RADIX");
						int iDefault = DRColumn.GetOrdinal("COLUMN_DEF");

						int iSQLDataType = DRColumn.GetOrdinal("SQL_DATA_TYPE");
						int iDateTimeSub = DRColumn.GetOrdinal("SQL_DATETIME_SUB");
						int iMaxLaenge = DRColumn.GetOrdinal("CHAR_OCTET_LENGTH");
						int iSSDataType = DRColumn.GetOrdinal("SS_DATA_TYPE");

						while (DRColumn.Read()) {
							SQLColumnInfo columnInfo = new SQLColumnInfo(DatabaseInfo);
							try {
								columnInfo.TableOwner = DRColumn.GetString(iOwner);
								columnInfo.ColTableName = DRColumn.GetString(iName);
								columnInfo.ColumnName = DRColumn.GetString(iColName);
								string sTypeName = DRColumn.GetString(iTypName);
								// A type name containing IDENTITY after its first character marks
								// an identity column, e.g. "int identity" gives position 4, so the
								// column is flagged and "int" is kept; a name without it (-1) or
								// starting with it (0) is left unchanged.
								int nIdentPos = sTypeName.ToUpper().IndexOf("IDENTITY");
								if (nIdentPos > 0) {
									columnInfo.IsIdentityColumn = true;
									sTypeName = sTypeName.Substring(0, nIdentPos).Trim();
								}
								columnInfo.ColumnTyp = SqlTypeSyntax.FromString(sTypeName);
								// These reads are guarded because the columns may be NULL;
								// properties that are skipped keep whatever SQLColumnInfo
								// initialises them to.
								if (!DRColumn.IsDBNull(iPrec)) columnInfo.ColumnPrecision = DRColumn.GetSqlInt32(iPrec).Value;
								if (!DRColumn.IsDBNull(iLaenge)) columnInfo.ColumnLaenge = DRColumn.GetSqlInt32(iLaenge).Value;
								if (!DRColumn.IsDBNull(iScale)) columnInfo.ColumnScale = DRColumn.GetSqlInt16(iScale).Value;
								if (!DRColumn.IsDBNull(iRadix)) columnInfo.ColumnRadix = DRColumn.GetSqlInt16(iRadix).Value;
								if (!DRColumn.IsDBNull(iDefault)) columnInfo.ColumnDefaultWert = DRColumn.GetString(iDefault);
								if (!DRColumn.IsDBNull(iSQLDataType)) columnInfo.ColumnSqlDataType = DRColumn.GetSqlInt16(iSQLDataType).Value;
								if (!DRColumn.IsDBNull(iDateTimeSub)) columnInfo.ColumnSqlDateTime = DRColumn.GetSqlInt16(iDateTimeSub).Value;
								if (!DRColumn.IsDBNull(iMaxLaenge)) columnInfo.ColumnMaxLaenge = DRColumn.GetSqlInt32(iMaxLaenge).Value;
								if (!DRColumn.IsDBNull(iSSDataType)) columnInfo.SSDataType = DRColumn.GetByte(iSSDataType);
								// NULLABLE is read without a DBNull check; Convert.ToBoolean maps
								// 1 to Nullable and 0 to NotNullable.
								Boolean isNullAble = Convert.ToBoolean(DRColumn["NULLABLE"]);
								columnInfo.ColumnIsNullAble = (isNullAble) ? SQLColumnNullable.Nullable : SQLColumnNullable.NotNullable;
								// Normalises the two floating types by reported precision:
								// precision 7 becomes sqlReal with precision 24, precision 15
								// becomes sqlFloat with precision 53, so either input type may
								// switch to the other.
								if (columnInfo.ColumnTyp == SQLTypes.sqlReal || columnInfo.ColumnTyp == SQLTypes.sqlFloat) {
									if (columnInfo.ColumnPrecision < 8) {
										columnInfo.ColumnTyp = SQLTypes.sqlReal;
										columnInfo.ColumnPrecision = 24;
									}
									else {
										columnInfo.ColumnTyp = SQLTypes.sqlFloat;
										columnInfo.ColumnPrecision = 53;
									}
								}
							}
							catch (SqlException ex) {
								// A SqlException while reading one row is only logged; the partly
								// filled column is still added on the next line.
								DebugLogE.WriteLine(_logChannel,"FehlerText: {0}, \nFehlerNummer {1}", ex.Message, ex.Number);
							}
							Add(columnInfo);
						}
					}
					finally {
						DRColumn.Close();
					}
				}
				// Marks the list filled before the follow-up queries, which look up the
				// just-loaded columns by name through the indexer.
				SetFilled();
				FillInBeschreibung(tProvider);
				FillInDatatypes(tProvider);
				FillInDefaultValueConstraintName(tProvider);
				bSucceeded=true;
			}
			finally {
				TransactionProvider.DisposeIfNotNull(cmdColumn);
				// Commits on success and rolls back on failure only when the database info created
				// the provider itself; a provider passed in from outside is left for its owner to
				// finish.
				if(DatabaseInfo.TransactionProviderCommittable) tProvider.IfTrueCommitElseRollback(bSucceeded);
			}
			return bSucceeded;
		}

		private void FillInColumnProperties(TransactionProvider yTProvider, string yPropertyName) {

		}

		/// <summary>
		/// Stores each default constraint's name on its column, matching query rows to loaded
		/// columns by column name.
		/// </summary>
		private void FillInDefaultValueConstraintName(TransactionProvider yProvider) {
			SqlCommand dbCmdKeys = new SqlCommand();
			try {
				yProvider.ApplyToSQLCommand(dbCmdKeys);
				// Constraint-Namen für die Default-Werte ermitteln
				dbCmdKeys.CommandText="SELECT a.name as ConstraintName, c.name as ColumnName "+
					"FROM sysconstraints b Inner Join sysobjects a on b.constid = a.id "+
					"Inner join syscolumns c on b.colid = c.colid AND c.id = b.id "+
					"WHERE b.status & 5 = 5 AND b.id = Object_id (@table_name)";
				// A null RowSetName is sent as an empty string here, unlike in the other queries.
				SqlHelpers.AddSqlParameterWithValue(dbCmdKeys.Parameters, "@table_name", RowSetName ?? string.Empty);
				SqlDataReader dR = dbCmdKeys.E2XExecuteReader();
				
				try {
					while(dR.Read()) {
						string sColName = dR["ColumnName"].ToString();
						this[sColName].ColumnDefaultWertConstraintName = dR["ConstraintName"].ToString();
					}
				}
				finally {
					dR.Close();
				}
			}
			finally {
				TransactionProvider.DisposeIfNotNull(dbCmdKeys);
			}
		}

		private void FillInBeschreibung(TransactionProvider yProvider)
		{
			// Informationen ermitteln, die von dem SQL-Server abhängen
			SqlCommand dbCmdVersions = yProvider.NewSqlCommand("select serverproperty('ProductVersion')");
			// Stays 0.0 when the version string cannot be parsed, because the parse failure below
			// is swallowed, and 0.0 skips the description query.
			Version SQLServerVersion = new Version();
			SqlDataReader dRVersions = dbCmdVersions.E2XExecuteReader();
			try {
				while(dRVersions.Read()) {
					string sVersion = dRVersions.GetString(0);
					try {
						SQLServerVersion = new Version(sVersion);
					}
					catch {};
				}
			} finally {
				dRVersions.Close();
			}
			// Beschreibungen von den Spalten bekommen (versionsabhängig)
			// Nur wenn SQL-Server2000 soll es eine Beschreibung geben
			if(SQLServerVersion.Major==8 && SQLServerVersion.Minor==0) {
				SqlCommand dbCmdDesc = new SqlCommand();
				try {
					yProvider.ApplyToSQLCommand(dbCmdDesc);
					dbCmdDesc.CommandText="SELECT col_name(id,smallid) as ColumnName,value as Beschreibung "+
						"FROM sysproperties WHERE id=object_ID(@table_name) and name='MS_Description'";
					SqlHelpers.AddSqlParameterWithValue(dbCmdDesc.Parameters, "@table_name", RowSetName);
					SqlDataReader dRDesc = dbCmdDesc.E2XExecuteReader();
					try {
						while(dRDesc.Read()) {
							// Rows whose id and smallid resolve to no column name are skipped,
							// since there is no column to attach them to.
							if (dRDesc["ColumnName"] == DBNull.Value) continue;
							string sColName = dRDesc["ColumnName"].ToString();
							string sColDesc = dRDesc["Beschreibung"].ToString();
							this[sColName].Description=sColDesc;
						}
					}
					finally {
						dRDesc.Close();
					}
				}
				finally {
					TransactionProvider.DisposeIfNotNull(dbCmdDesc);
				}
			}
		}

		/// <summary>
		/// Reads each column's name and user type id for this table name into a local table keyed
		/// by column name.
		/// </summary>
		private void FillInDatatypes(TransactionProvider yProvider)
		{
			SqlCommand dbCmdKeys = new SqlCommand();
			try {
				yProvider.ApplyToSQLCommand(dbCmdKeys);
				dbCmdKeys.CommandText="select sc.name,sc.xusertype from syscolumns sc left join sysobjects so on so.id=sc.id where so.name=@tableName";
				SqlHelpers.AddSqlParameterWithValue(dbCmdKeys.Parameters, "@tableName", RowSetName);
				SqlDataReader dR = dbCmdKeys.E2XExecuteReader();
				Hashtable htDT = new Hashtable();
				try {
					while(dR.Read()) {
						string sFKCol = dR.GetString(0);
						short nTQID = dR.GetInt16(1);
						// Hashtable.Add throws ArgumentException when the same column name is read
						// twice.
						htDT.Add(sFKCol,nTQID);
					}
				}
				finally {
					dR.Close();
				}
			}
			finally {
				TransactionProvider.DisposeIfNotNull(dbCmdKeys);
			}
		}

		/// <summary>
		/// Converts with Convert.ToInt32 and falls back to 0 on any failure, e.g. "42" gives 42 and
		/// "4x" gives 0.
		/// </summary>
		private int GetInt(string s)
		{
			try {
				return Convert.ToInt32(s);
			}
			catch {return 0;}
		}

		/// <summary>
		/// The new collection's constructor already fills itself from yNewDatabaseInfo; CloneIntern
		/// then applies the base class's copy step and sets the row-set name again.
		/// </summary>
		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo) {
			SQLColumnInfoCollection newColCol = new SQLColumnInfoCollection(yNewDatabaseInfo,_name);
			CloneIntern(newColCol);
			return newColCol;
		}

		protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
		{
			base.CloneIntern (yNewCollection);

			(yNewCollection as SQLColumnInfoCollection)._name = _name;
		}
	}
}
