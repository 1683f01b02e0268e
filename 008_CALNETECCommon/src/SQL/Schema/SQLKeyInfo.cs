/*
 * Holds the index descriptions of one table. SQLKeyInfo stores an index's name, attribute flags,
 * ordered key columns and include columns. SQLKeyInfoCollection gathers the indexes of one table
 * and owner: its constructor fills it from sys.indexes through EnsureListFilledFromDBInfo, and its
 * methods replace the primary key or named indexes in memory. Cloning goes in two steps: Clone
 * builds a new object for the target database info, then CloneIntern copies the fields into it,
 * giving the clone its own arrays and lists.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Beschreibt einen Index (bzw. Primary Key) einer Tabelle mit seinen Spalten und Include-Spalten.
	/// </summary>
	[Serializable]
	public class SQLKeyInfo : SQLDatabaseObject
	{
		#region Member
		/// <summary>
		/// Flags can be combined; a primary key built by SetPrimaryKey carries PrimaryKey, Unique
		/// and Clustered together.
		/// </summary>
		private IndexAttributes _attributes;
		/// <summary>
		/// Starts as an empty array, so readers need no null check; the setter stores the given
		/// array itself without copying it.
		/// </summary>
		private string[] _columnNames = new string[0];
		private List<string> _includeColumnNames = new List<string>();
		private string _parentRowSetName = String.Empty;
		#endregion Member

		#region Konstruktoren
		/// <summary>
		/// Konstruktor mit Datenbank-Info und Tabellenname
		/// </summary>
		public SQLKeyInfo(SQLDatabaseInfo yDBInfo, string yParentRowSetName)
			: base(yDBInfo)
		{
			_parentRowSetName = yParentRowSetName;
		}

		/// <summary>
		/// Konstruktor mit Initialisierung aller Eigenschaften
		/// </summary>
		/// <param name="yKeyName">Name des Index</param>
		/// <param name="yAttributes">Eigenschaften des Index</param>
		/// <param name="yColumnNames">Schlüsselspalten in ihrer Reihenfolge</param>
		/// <param name="yIncludeColumnNames">Include-Spalten</param>
		/// <param name="yDBInfo">das beinhaltende SQLDatabaseInfo</param>
		/// <param name="yParentRowSetName">Name der Tabelle</param>
		public SQLKeyInfo(string yKeyName, IndexAttributes yAttributes, string[] yColumnNames, string[] yIncludeColumnNames, SQLDatabaseInfo yDBInfo, string yParentRowSetName)
			: this(yDBInfo, yParentRowSetName)
		{
			Name = yKeyName;
			_attributes = yAttributes;
			// The key columns are copied, so later changes to the caller's array do not alter this
			// index.
			_columnNames = (string[])yColumnNames.Clone();
			_includeColumnNames.AddRange(yIncludeColumnNames);
		}
		#endregion Konstruktoren

		#region Properties
		/// <summary>
		/// Eigenschaften des Index
		/// </summary>
		public IndexAttributes Attributes
		{
			get { return _attributes; }
			set { _attributes = value; }
		}

		/// <summary>
		/// Schlüsselspalten in ihrer Reihenfolge
		/// </summary>
		public string[] ColumnNames
		{
			get { return _columnNames; }
			set { _columnNames = value; }
		}

		/// <summary>
		/// Include-Spalten des Index
		/// </summary>
		public List<string> IncludeColumnNames
		{
			get { return _includeColumnNames; }
		}

		/// <summary>
		/// Der Index ist der Primary Key
		/// </summary>
		public bool IsPrimary
		{
			// Tests only the PrimaryKey bit; for example, PrimaryKey|Unique|Clustered yields true
			// and Unique|Clustered yields false.
			get { return (_attributes & IndexAttributes.PrimaryKey) == IndexAttributes.PrimaryKey; }
		}

		/// <summary>
		/// Name der Tabelle, zu der der Index gehört
		/// </summary>
		public string ParentRowSetName
		{
			get { return _parentRowSetName; }
		}
		#endregion Properties

		#region Methoden
		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLKeyInfo cloneObj = new SQLKeyInfo(yNewDatabaseInfo, _parentRowSetName);
			CloneIntern(cloneObj);
			return cloneObj;
		}

		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern(yNewObject);
			SQLKeyInfo cloneObj = (SQLKeyInfo)yNewObject;
			cloneObj._attributes = _attributes;
			cloneObj._parentRowSetName = _parentRowSetName;
			// The clone gets its own arrays and lists; the include list is cleared first, so it
			// ends up holding exactly this object's entries.
			cloneObj._columnNames = (string[])_columnNames.Clone();
			cloneObj._includeColumnNames.Clear();
			cloneObj._includeColumnNames.AddRange(_includeColumnNames);
		}
		#endregion Methoden
	}

	/// <summary>
	/// Die Indizes einer Tabelle
	/// </summary>
	[Serializable]
	public class SQLKeyInfoCollection : SQLDatabaseObjectCollection
	{
		#region Member
		private string _rowSetName = String.Empty;
		private string _owner = String.Empty;
		#endregion Member

		#region Konstruktoren
		/// <summary>
		/// Konstruktor mit Datenbank-Info, Tabellenname und Besitzer der Tabelle
		/// </summary>
		public SQLKeyInfoCollection(SQLDatabaseInfo yDBInfo, string yRowSetName, string yOwner)
			: base(yDBInfo)
		{
			_rowSetName = yRowSetName;
			// A null owner becomes empty, and the query then looks up the table by its name alone.
			_owner = yOwner ?? String.Empty;
			// Filling happens in the constructor, so every new collection, including one made by
			// Clone, queries the database.
			this.EnsureListFilledFromDBInfo();
		}
		#endregion Konstruktoren

		#region Properties
		public string RowSetName
		{
			get { return _rowSetName; }
		}

		public string Owner
		{
			get { return _owner; }
		}

		public new SQLKeyInfo this[string yKeyName]
		{
			get { return (SQLKeyInfo)base[yKeyName]; }
		}

		public new SQLKeyInfo this[int i]
		{
			get { return (SQLKeyInfo)base[i]; }
		}
		#endregion Properties

		#region Methoden
		public void Add(SQLKeyInfo yKeyInfo)
		{
			base.Add(yKeyInfo);
		}

		public void Remove(SQLKeyInfo yKeyInfo)
		{
			base.Remove(yKeyInfo);
		}

		/// <summary>
		/// Liefert den Primary Key oder null
		/// </summary>
		public SQLKeyInfo GetPrimaryKey()
		{
			foreach (SQLKeyInfo keyInfo in this)
			{
				if (keyInfo.IsPrimary)
					return keyInfo;
			}
			return null;
		}

		/// <summary>
		/// Setzt den Primary Key; ein bisheriger Primary Key wird ersetzt.
		/// </summary>
		public void SetPrimaryKey(SQLKeyInfo yPrimaryKey)
		{
			// Repeats until no primary key is left, so every entry flagged as primary is removed
			// before the new key is added.
			SQLKeyInfo existing = GetPrimaryKey();
			while (existing != null)
			{
				Remove(existing);
				existing = GetPrimaryKey();
			}
			Add(yPrimaryKey);
		}

		/// <summary>
		/// Setzt einen gruppierten Primary Key "PK_Tabelle" auf die Spalten.
		/// </summary>
		public void SetPrimaryKey(params string[] yColumnNames)
		{
			// For table "Orders", the key is named "PK_Orders" and has no include columns.
			SetPrimaryKey(new SQLKeyInfo("PK_" + _rowSetName, IndexAttributes.PrimaryKey | IndexAttributes.Unique | IndexAttributes.Clustered,
				yColumnNames, new string[0], databaseInfo, _rowSetName));
		}

		/// <summary>
		/// Fügt einen Index hinzu; ein gleichnamiger Index wird ersetzt.
		/// </summary>
		public void AddNonPrimaryKey(string yKeyName, IndexAttributes yAttributes, params string[] yColumnNames)
		{
			AddNonPrimaryKeyWithIncludeColumns(yKeyName, yAttributes, yColumnNames, new string[0]);
		}

		/// <summary>
		/// Fügt einen Index mit Include-Spalten hinzu; ein gleichnamiger Index wird ersetzt.
		/// </summary>
		public void AddNonPrimaryKeyWithIncludeColumns(string yKeyName, IndexAttributes yAttributes, string[] yColumnNames, string[] yIncludeColumnNames)
		{
			// Names match after trimming and ignoring case, so " IX_a" replaces "ix_A"; all
			// matching entries are removed.
			for (int i = 0; i < this.List.Count; i++)
			{
				if (String.Compare(((SQLKeyInfo)this.List[i]).Name.Trim(), yKeyName.Trim(), true) == 0)
				{
					this.List.RemoveAt(i);
					// Stepping back after RemoveAt makes the loop check the element that moved
					// into slot i.
					i--;
				}
			}
			Add(new SQLKeyInfo(yKeyName, yAttributes, yColumnNames, yIncludeColumnNames, databaseInfo, _rowSetName));
		}

		/// <summary>
		/// Liest die Indizes der Tabelle aus sys.indexes. Nur gruppierte und nicht gruppierte Indizes werden gelesen.
		/// </summary>
		protected override bool FillListFromDBInfo()
		{
			bool blRetValue = false;
			ExceptionListener listener = new ExceptionListener("FillListFromDBInfo");
			TransactionProvider tp = this.DatabaseInfo.GetTransactionProvider();
			SqlCommand cmd = null;
			try
			{
				this.List.Clear();
				cmd = new SqlCommand();
				tp.ApplyToSQLCommand(cmd);
				// Returns one row per index column. Type 1 is clustered and type 2 nonclustered,
				// and hypothetical indexes are excluded. Rows are sorted by index, then key
				// columns before include columns, then key order, so the key columns are collected
				// in their key order.
				cmd.CommandText = "select i.name,i.type,i.is_unique,i.is_primary_key,col.name,ic.is_included_column "
					+ "from sys.indexes i "
					+ "inner join sys.index_columns ic on ic.object_id=i.object_id and ic.index_id=i.index_id "
					+ "inner join sys.columns col on col.object_id=ic.object_id and col.column_id=ic.column_id "
					+ "where i.object_id=object_ID(case when @Owner='' then quotename(@TableName) else quotename(@Owner)+'.'+quotename(@TableName) end) "
					+ "and i.type in (1,2) and i.is_hypothetical=0 "
					+ "order by i.index_id,ic.is_included_column,ic.key_ordinal,ic.index_column_id";
				cmd.Parameters.AddWithValue("@TableName", _rowSetName);
				cmd.Parameters.AddWithValue("@Owner", _owner);

				// htKeys and htColumns use the upper-cased name as key; a lookup that yields null
				// is treated as the first row of a new index. The keys list keeps the indexes in
				// the order they were first seen.
				HashtableEx<string, SQLKeyInfo> htKeys = new HashtableEx<string, SQLKeyInfo>();
				HashtableEx<string, List<string>> htColumns = new HashtableEx<string, List<string>>();
				List<SQLKeyInfo> keys = new List<SQLKeyInfo>();
				using (tp.PushPopDontReUseSection())
				{
					using (SqlDataReader sdr = cmd.E2XExecuteReader())
					{
						while (sdr.Read())
						{
							string strName = sdr.GetString(0).Trim();
							string strKey = strName.ToUpper();
							SQLKeyInfo keyInfo = htKeys[strKey];
							if (keyInfo == null)
							{
								// Any type other than 1, which here can only be 2, is taken as
								// Nonclustered; the unique and primary flags are then added with
								// OR.
								IndexAttributes attributes = (Convert.ToInt32(sdr.GetValue(1)) == 1) ? IndexAttributes.Clustered : IndexAttributes.Nonclustered;
								if (sdr.GetBoolean(2))
									attributes |= IndexAttributes.Unique;
								if (sdr.GetBoolean(3))
									attributes |= IndexAttributes.PrimaryKey;
								keyInfo = new SQLKeyInfo(this.databaseInfo, _rowSetName);
								keyInfo.Name = strName;
								keyInfo.Attributes = attributes;
								htKeys[strKey] = keyInfo;
								htColumns[strKey] = new List<string>();
								keys.Add(keyInfo);
							}
							string strColumn = sdr.GetString(4).Trim();
							// An include column goes straight into the index; a key column is
							// collected first and assigned as an array after reading.
							if (sdr.GetBoolean(5))
								keyInfo.IncludeColumnNames.Add(strColumn);
							else
								htColumns[strKey].Add(strColumn);
						}
					}
				}
				foreach (SQLKeyInfo keyInfo in keys)
				{
					// Name still holds the trimmed strName, so upper-casing it gives the same key
					// used while reading.
					keyInfo.ColumnNames = htColumns[keyInfo.Name.ToUpper()].ToArray();
					this.Add(keyInfo);
				}
				blRetValue = true;
			}
			catch (Exception e)
			{
				// The error is only collected in a local listener and written to the debug log
				// below; the caller sees just false, usually with an empty list.
				listener.AddExceptionInfo(new ExceptionInfo(e, cmd));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
				// When the provider may be committed, it commits on success and rolls back on
				// failure.
				if (this.DatabaseInfo.TransactionProviderCommittable)
				{
					tp.IfTrueCommitElseRollback(blRetValue);
				}
			}
			listener.DebugLogIfCatchedExceptions();
			return blRetValue;
		}

		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// The constructor already reads indexes for the new database info, and CloneIntern
			// then copies this collection's state over them.
			SQLKeyInfoCollection cloneObj = new SQLKeyInfoCollection(yNewDatabaseInfo, _rowSetName, _owner);
			CloneIntern(cloneObj);
			return cloneObj;
		}

		protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
		{
			base.CloneIntern(yNewCollection);
			((SQLKeyInfoCollection)yNewCollection)._rowSetName = _rowSetName;
			((SQLKeyInfoCollection)yNewCollection)._owner = _owner;
		}
		#endregion Methoden
	}
}
