/*
 * Describes the columns of a full-text indexed table as schema objects and loads them from the
 * server catalog. Each SQLFullTextColumnInfo holds a column name, a language id and the name of
 * the type column used for blob documents. The collection fills itself in its constructor by
 * querying sys.fulltext_index_columns for the parent table. Errors while loading are caught and
 * logged, and FillListFromDBInfo then returns false instead of throwing. Cloning builds a new
 * collection on another SQLDatabaseInfo and copies each column's fields onto it.
 */
using System;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Eine Spalte einer Volltext-Tabelle
	/// </summary>
	[Serializable()]
	public class SQLFullTextColumnInfo:SQLDatabaseObject
	{
		/// <summary>
		/// Taken from fic.language_id when loaded; it stays 0 until it is set.
		/// </summary>
		private int		_language;
		/// <summary>
		/// Starts as "" and stays "" when the index column has no type column.
		/// </summary>
		private string	_blobTypeColumName="";

		/// <summary>
		/// Used by Clone and by the loader, which fill in the name and the fields afterwards.
		/// </summary>
		public SQLFullTextColumnInfo(SQLDatabaseInfo yDBInfo):base (yDBInfo)
		{
		}

		public SQLFullTextColumnInfo(SQLDatabaseInfo yDBInfo,string yColumnName,int yLanguage,string yBlobTypeColumName):base (yDBInfo)
		{
			this.Name=yColumnName;
			this._language=yLanguage;
			this._blobTypeColumName=yBlobTypeColumName;
		}

		#region	Properties
		/// <summary>
		/// Sprache (LCID) der Volltextindizierung
		/// </summary>
		public int Language
		{
			get
			{
				return this._language;
			}
			set
			{
				this._language=value;
			}
		}

		/// <summary>
		/// Spalte mit dem Dokumenttyp bei Blob-Spalten, sonst leer
		/// </summary>
		public string BlobTypeColumName
		{
			get
			{
				return this._blobTypeColumName;
			}
			set
			{
				this._blobTypeColumName=value;
			}
		}
		#endregion

		/// <summary>
		/// yNewObject must be a SQLFullTextColumnInfo. For any other type the as-casts yield null,
		/// and the field assignments throw.
		/// </summary>
		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern(yNewObject);
			(yNewObject as SQLFullTextColumnInfo)._language=this._language;
			(yNewObject as SQLFullTextColumnInfo)._blobTypeColumName=this._blobTypeColumName;
		}

		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// Built with the bare constructor; language and type column are then supplied by
			// CloneIntern.
			SQLFullTextColumnInfo	erg=new SQLFullTextColumnInfo(yNewDatabaseInfo);
			this.CloneIntern(erg);
			return erg;
		}

		public override string ToString()
		{
			return this.Name;
		}
	}

	/// <summary>
	/// Die Volltext-Spalten einer Volltext-Tabelle
	/// </summary>
	[Serializable()]
	public class SQLFullTextColumnInfoCollection:SQLDatabaseObjectCollection
	{
		/// <summary>
		/// Its Name goes to object_ID in the query. Clone passes the same parent to the copy.
		/// </summary>
		private SQLFullTextCatalogTableInfo	_parentTable;

		public SQLFullTextColumnInfoCollection(SQLDatabaseInfo yDBInfo,SQLFullTextCatalogTableInfo yParentTable):base (yDBInfo)
		{
			this._parentTable=yParentTable;
			// Loads at once, so _parentTable has to be assigned before this call.
			this.EnsureListFilledFromDBInfo();
		}

		public new SQLFullTextColumnInfo this[string yColumnName]
		{
			get
			{
				return (SQLFullTextColumnInfo)base[yColumnName];
			}
		}

		public void Add(SQLFullTextColumnInfo yColumn)
		{
			base.Add(yColumn);
		}

		/// <summary>
		/// Only adds to the in-memory list; nothing is written to the database.
		/// </summary>
		public SQLFullTextColumnInfo AddNew(string yColumnName,int yLanguage,string yBlobTypeColumName)
		{
			SQLFullTextColumnInfo	column=new SQLFullTextColumnInfo(this.DatabaseInfo,yColumnName,yLanguage,yBlobTypeColumName);
			this.Add(column);
			return column;
		}

		protected override bool FillListFromDBInfo()
		{
			bool	erg	=	false;
			// Cleared before the query. A failed load therefore leaves either no rows or only the
			// rows read before the failure.
			this.List.Clear();
			ExceptionListener	listener=new ExceptionListener("FillSQLFullTextColumnInfoList");
			SqlCommand	command=null;
			try
			{
				// Opens its own connection, which the finally below closes. It does not use a
				// transaction provider.
				SqlConnection	connection	=	this.DatabaseInfo.GetNewConnection(true);
				try
				{
					command	=	new SqlCommand();
					command.Connection		=	connection;
					// The left join keeps columns that have no type column, with NULL in the third
					// field. Ordering by column_id follows the index's column order. If object_ID
					// finds no table, it yields NULL and no rows are returned.
					command.CommandText		=
						"select col.name,fic.language_id,tcol.name "+
						"from sys.fulltext_index_columns fic "+
						"inner join sys.columns col on col.object_id=fic.object_id and col.column_id=fic.column_id "+
						"left join sys.columns tcol on tcol.object_id=fic.object_id and tcol.column_id=fic.type_column_id "+
						"where fic.object_id=object_ID(@table_name) "+
						"order by fic.column_id";
					SqlHelpers.AddSqlParameterWithValue(command.Parameters,"@table_name",this._parentTable.Name);
					SqlDataReader	reader=command.E2XExecuteReader();
					try
					{
						while(reader.Read())
						{
							SQLFullTextColumnInfo	column=new SQLFullTextColumnInfo(this.DatabaseInfo);
							column.Name					=	reader.GetString(0);
							// Convert.ToInt32 accepts whatever numeric type the reader returns for
							// the language id.
							column.Language				=	Convert.ToInt32(reader[1]);
							// A NULL type column keeps the default "".
							if (!reader.IsDBNull(2))
								column.BlobTypeColumName	=	reader.GetString(2);
							this.List.Add(column);
						}
					}
					finally
					{
						reader.Close();
					}
					erg	=	true;
				}
				finally
				{
					connection.Close();
				}
			}
			catch(Exception ex)
			{
				// The exception is recorded together with the command and is not rethrown, so erg
				// stays false.
				listener.AddExceptionInfo(new ExceptionInfo(ex,command));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(command);
			}

			// Failures are only written to the log; the caller sees them as a false result.
			if (listener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(SQLDatabaseObjectCollection._logChannel,
					"Fehler:\r\n{0}",listener);
			}
			return erg;
		}

		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// The new collection already queries the server in its constructor. CloneIntern then
			// supplies the entries that the copy ends up with.
			SQLFullTextColumnInfoCollection	erg=new SQLFullTextColumnInfoCollection(yNewDatabaseInfo,this._parentTable);
			this.CloneIntern(erg);
			return erg;
		}

		public override string ToString()
		{
			return CommaSeparated.GetList(this);
		}
	}
}
