using System;
using System.Text;
using System.Data.SqlClient;
using CALNETEC.Common.SQL.Universal.QueryDef;

namespace CALNETEC.Common.SQL.Universal
{
	//#########################################################################################
	#region UMSSelectClauseDefinition
	/// <summary>
	/// Verwaltung einer UniversalManager SELECT Abfrageinstruktion.
	/// Die Abfrage und die Bedingungen werden in einem objektorientierten Modell aufgebaut 
	/// (ähnlich zur Technik im UDL Designer).
	/// </summary>
	[Serializable()]
    [Obsolete("Bitte UniversalManagerQueryDef verwenden!!")]
	public sealed class UMSSelectClauseDefinition
	{
		private string _mainTableName = string.Empty;
		private UMSSelectColumnCollection _columnsToSelect = new UMSSelectColumnCollection();
		private UMSSelectJoinedTableCollection _joinedTables = new UMSSelectJoinedTableCollection();
		private UMQDConditionBase _mainTableCondition;
		private UMQDParameterCollection _parameters = new UMQDParameterCollection();

		private UMSSelectClauseDefinition()
		{
		}
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yMainTableName">Haupttabelle</param>
		public UMSSelectClauseDefinition(string yMainTableName)
		{
			_mainTableName = yMainTableName;
			// Main-table columns are qualified with the table name itself, because the main table
			// gets no alias in the FROM clause.
			_columnsToSelect.Alias = yMainTableName;
		}

		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="yMainTableName">Haupttabelle</param>
		/// <param name="yColumnNames">selektierte Spaltennamen der Haupttabelle</param>
		public UMSSelectClauseDefinition(string yMainTableName, string[] yColumnNames) : this(yMainTableName)
		{
			foreach (string thisColumnName in yColumnNames)
			{
				this.ColumnsToSelect.Add(thisColumnName);
			}
		}


		/// <summary>
		/// generiert den SQL Syntax (die SELECT Anweisung).
		/// </summary>
		/// <returns>SELECT Anweisung</returns>
		public string GetSqlSyntax()
		{
			StringBuilder thisSqlSyntax = new StringBuilder();
			thisSqlSyntax.Append("SELECT ");

			StringBuilder thisColumnsToSelectSyntax = new StringBuilder();
			thisColumnsToSelectSyntax.Append(_columnsToSelect.GetColumnsForSelectClause());
			foreach (UMSSelectJoinedTable thisJoinedTable in _joinedTables)
			{
				string thisJoinedTableColumnsSQLSyntax = thisJoinedTable.ColumnsToSelect.GetColumnsForSelectClause();
				// A comma is only added when text exists on both sides, so joins that select no
				// columns do not leave stray commas.
				if (thisColumnsToSelectSyntax.Length > 0 && thisJoinedTableColumnsSQLSyntax != string.Empty)
				{
					thisColumnsToSelectSyntax.Append(",");
				}
				thisColumnsToSelectSyntax.Append(thisJoinedTableColumnsSQLSyntax);
			}
			thisSqlSyntax.Append(thisColumnsToSelectSyntax.ToString());

			thisSqlSyntax.Append(" FROM ");
			thisSqlSyntax.Append(_mainTableName + " ");
			
			// JOIN clauses are appended in the order the tables were joined, which matters when a
			// later join's condition refers to an earlier alias.
			foreach (UMSSelectJoinedTable thisJoinedTable in _joinedTables)
			{
				string thisJoinSQLSyntax = thisJoinedTable.GetJoinSqlSyntax() + " ";
				thisSqlSyntax.Append(thisJoinSQLSyntax);
			}

			// Builds the WHERE from the main table condition and each joined table's
			// FilterCondition, combined left to right with AND. For a main condition M and filters
			// F1 and F2 the result is ((M AND F1) AND F2). Joins without a filter add nothing.
			UMQDConditionBase thisUsNativeCondition = null;
			if (this.MainTableCondition != null)
			{
				thisUsNativeCondition = this.MainTableCondition;
			}
			foreach (UMSSelectJoinedTable thisJoinedTable in _joinedTables)
			{
				UMQDConditionBase thisJoinedTableFilterCondition = thisJoinedTable.FilterCondition;
				if (thisJoinedTableFilterCondition != null)
				{
					if (thisUsNativeCondition == null)
					{
						thisUsNativeCondition = thisJoinedTableFilterCondition;
					}
					else
					{
						thisUsNativeCondition = new UMQDAndCondition(thisUsNativeCondition, thisJoinedTableFilterCondition);
					}
				}
			}
			// The condition is rendered against the main table name. With no condition, or an
			// empty expression, no WHERE keyword is emitted.
			string thisWhereExpressionStr = thisUsNativeCondition != null ? thisUsNativeCondition.GetConditionExpression(this.MainTableName) : string.Empty;
			if (thisWhereExpressionStr != string.Empty)
			{
				thisSqlSyntax.Append(" WHERE " + thisWhereExpressionStr);
			}
			return thisSqlSyntax.ToString();
		}

		/// <summary>
		/// Tabellenname
		/// </summary>
		public string MainTableName 
		{
			get
			{
				return _mainTableName;
			}
		}
		/// <summary>
		/// Liste der zu selektierenden Spalten der Haupttabelle.
		/// Die Alias der Spalten entspricht den Alias der zugehörigen Tabelle 
		/// (bzw. dem Tabellennamen wenn es keinen Alias gibt).
		/// </summary>
		public UMSSelectColumnCollection ColumnsToSelect 
		{
			get
			{
				return _columnsToSelect;
			}
		}
		/// <summary>
		/// Hinzufügen einer JOIN-Instruktion auf eine Tabelle (ohne Alias).
		/// </summary>
		/// <param name="yTableName">zu joinende Tabelle</param>
		/// <param name="yMainTableColumnName">Spalte der Haupttabelle</param>
		/// <param name="yJoinedTableColumnName">Spalte der Joined-Tabelle auf der die Verknüpfung stattfinden soll</param>
		/// <returns>neu hinzugefügte Instanz des Typs UMSSelectJoinedTable</returns>
		public UMSSelectJoinedTable JoinTable(string yTableName, string yMainTableColumnName, string yJoinedTableColumnName)
		{
			return JoinTable(yTableName, yTableName, yMainTableColumnName, yJoinedTableColumnName);
		}

		/// <summary>
		/// Hinzufügen einer JOIN-Instruktion auf eine Tabelle (mit Alias).
		/// </summary>
		/// <param name="yTableName">zu joinende Tabelle (ohne Alias bekommt der Alias den selben Namen)</param>
		/// <param name="yAlias">Alias der Tabelle</param>
		/// <param name="yMainTableColumnName">Spalte der Haupttabelle</param>
		/// <param name="yJoinedTableColumnName">Spalte der Joined-Tabelle auf der die Verknüpfung stattfinden soll</param>
		/// <returns>neu hinzugefügte Instanz des Typs UMSSelectJoinedTable</returns>
		public UMSSelectJoinedTable JoinTable(string yTableName, string yAlias, string yMainTableColumnName, string yJoinedTableColumnName)
		{
			if (yAlias == null || yAlias == string.Empty)
			{
				yAlias = yTableName;
			}
			// Builds an equality condition from the main-table column to the column of the joined
			// alias. It is qualified with the alias, not the table name, so the same table can be
			// joined more than once.
			UMQDConditionBase thisTableRelationConditions = new UMQDEqualCondition(new UMQDColumnExpression(this._mainTableName, yMainTableColumnName, ""), new UMQDColumnExpression(yAlias, yJoinedTableColumnName, ""));
			return this.JoinTable(yTableName, yAlias, thisTableRelationConditions);
		}

		/// <summary>
		/// Hinzufügen einer JOIN Instruktion auf eine Tabelle.
		/// </summary>
		/// <param name="yTableName">zu joinende Tabelle (ohne Alias bekommt der Alias den selben Namen)</param>
		/// <param name="yAlias">Alias der Tabelle</param>
		/// <param name="yJoinCondition">vollständige Join-Bedingung zwischen den beiden Tabellen</param>
		/// <returns>neu hinzugefügte Instanz des Typs UMSSelectJoinedTable</returns>
		public UMSSelectJoinedTable JoinTable(string yTableName, string yAlias, UMQDConditionBase yJoinCondition)
		{
			// An empty or null alias falls back to the table name, which GetJoinSqlSyntax then
			// omits from the output.
			if (yAlias == null || yAlias == string.Empty)
			{
				yAlias = yTableName;
			}
			// Join-condition parameters are merged into the clause's collection when the join is
			// created. Assigning JoinCondition directly later does not register them.
			_parameters.AddSubCollection(yJoinCondition.Parameters);

			UMSSelectJoinedTable thisJoin = new UMSSelectJoinedTable(this);
			thisJoin.TableName = yTableName;
			thisJoin.Alias = yAlias;
			thisJoin.JoinCondition = yJoinCondition;
			_joinedTables.Add(thisJoin);
			return thisJoin;
		}
		/// <summary>
		/// Liste aller in der WHERE Klausel enthaltenen Parameter.
		/// </summary>
		public UMQDParameterCollection Parameters
		{
			get
			{
				return this._parameters;
			}
		}
		/// <summary>
		/// Hinzufügen der Parameter zu SqlCommand.
		/// </summary>
		/// <param name="yCommand">SqlCommand, dem die Parameter hinzugefügt werden</param>
		public void InsertParameterInSqlCommand(SqlCommand yCommand)
		{
			this.Parameters.AddConditionParametersToSqlCommand(yCommand);
		}

		/// <summary>
		/// Liste aller mit der Haupttabelle verknüpften Tabellen.
		/// </summary>
		public UMSSelectJoinedTableCollection JoinedTables
		{
			get
			{
				return this._joinedTables;
			}
		}

		/// <summary>
		/// Eigenschaft legt die Haupttabellenbedingung fest.
		/// Diese Bedingung gilt nicht für die Joined Tables. Für die Joined Tables stehen 
		/// dafür die FilterCondition Eigenschaften bereit.
		/// </summary>
		public UMQDConditionBase MainTableCondition
		{
			get
			{
				return this._mainTableCondition;
			}
			// Only the first assignment takes effect; later assignments are ignored, so the
			// condition and its parameters are never registered twice.
			set
			{
				if (_mainTableCondition == null)
				{
					_mainTableCondition = value;
					// Parameters are collected here so InsertParameterInSqlCommand can supply
					// every placeholder used in the WHERE clause.
					Parameters.AddSubCollection(_mainTableCondition.Parameters);
				}
			}
		}

	}
	#endregion

	//#########################################################################################
	#region UMSSelectColumnCollection
	/// <summary>
	/// Liste der UMSSelectClauseColumn Instanzen (spezifiziert die in der SELECT Cluase aufgeführten Spalten).
	/// </summary>
	[Serializable()]
	public sealed class UMSSelectColumnCollection : System.Collections.CollectionBase
	{
		private string _alias = string.Empty;

		/// <summary>
		/// Spalte zur Liste hinzufügen.
		/// </summary>
		/// <param name="yColumnExpression">zu selektierende Spalte</param>
		/// <returns>Id, Item-Nummer der Collection</returns>
		private int Add(UMQDColumnExpression yColumnExpression)
		{
			return this.List.Add(yColumnExpression);
		}

		/// <summary>
		/// Spalte zur Liste hinzufügen.
		/// </summary>
		/// <param name="yColumnName">Name der zu selektierende Spalte</param>
		/// <returns>Id, Item-Nummer der Collection</returns>
		public int Add(string yColumnName)
		{
			// New columns take the alias current at the time of the call, which is why the alias
			// is set before columns are added.
			return this.Add(new UMQDColumnExpression(this._alias, yColumnName, ""));
		}

		/// <summary>
		/// Spalte zur Liste hinzufügen.
		/// </summary>
		/// <param name="yColumnName">Name der zu selektierende Spalte</param>
		/// <param name="yColumnAlias">Alias der zu selektierende Spalte</param>
		/// <returns>Id, Item-Nummer der Collection</returns>
		public int Add(string yColumnName, string yColumnAlias)
		{
			return this.Add(new UMQDColumnExpression(this._alias, yColumnName, yColumnAlias));
		}


		/// <summary>
		/// Alias der Tabelle. Die Spalten können mit den Methoden der Collection nur zu dieser Tabelle hinzugefügt werden.
		/// </summary>
		public string Alias
		{
			get
			{
				return this._alias;
			}
			set
			{
				// Existing columns are re-qualified when the alias changes. TableName is unlocked
				// briefly for the write and then locked again, so columns cannot be moved to
				// another table any other way.
				this._alias = value;
				foreach (UMQDColumnExpression thisColumnExpression in this.List)
				{
					thisColumnExpression.PropertyTableNameBehaviour = UMQDColumnExpression.TableNameBehaviour.TableNameReadWrite;
					thisColumnExpression.TableName = this._alias;
					thisColumnExpression.PropertyTableNameBehaviour = UMQDColumnExpression.TableNameBehaviour.TableNameReadOnly;
				}
			}
		}

		/// <summary>
		///  Alle Einträge in der Liste durch Komma getrennt zusammenfügen (SQL Syntax f SELECT-Clause).
		/// </summary>
		/// <returns>SQL Syntax der SELECT Clause</returns>
		public string GetColumnsForSelectClause()
		{
			StringBuilder thisSelectClauseColumnsStr = new StringBuilder();

			// A comma goes before every column except the first. An empty list yields an empty
			// string.
			bool addKommaLater = false;

			foreach (UMQDColumnExpression thisColumnExpression in this.List)
			{
				if (addKommaLater)
				{
					thisSelectClauseColumnsStr.Append(",");
				}
				addKommaLater = true;
				// Each column is emitted through ToWhereSyntax, so it appears in the SELECT list
				// in the same qualified form used in conditions.
				thisSelectClauseColumnsStr.Append(thisColumnExpression.ToWhereSyntax());
			}
			return thisSelectClauseColumnsStr.ToString();
		}
	}
	#endregion

	//#########################################################################################
	#region UMSSelectJoinedTableCollection
	/// <summary>
	/// Sammlung aller zusätzlichen Tabellen die mit UMSSelectJoinedTable definiert werden.
	/// </summary>
	[Serializable()]
    [Obsolete("Bitte UniversalManagerQueryDef verwenden!!")]
	public sealed class UMSSelectJoinedTableCollection : System.Collections.CollectionBase
	{
		internal UMSSelectJoinedTableCollection()
		{
		}
		/// <summary>
		/// JOIN Instanz hinzufügen.
		/// </summary>
		/// <param name="yJoinedTable">Instanz des Typs UMSSelectJoinedTable</param>
		/// <returns>Id, Item-Nummer der Collection</returns>
		public int Add(UMSSelectJoinedTable yJoinedTable)
		{
			return this.List.Add(yJoinedTable);
		}
	}
	#endregion

	//#########################################################################################
	#region UMSSelectJoinedTable
	/// <summary>
	/// Zusatztabelle (für die JOIN-Instruktion in SQL SELECT Statements).
	/// </summary>
	[Serializable()]
    [Obsolete("Bitte UniversalManagerQueryDef verwenden!!")]
	public sealed class UMSSelectJoinedTable
	{
		private string _tableName = string.Empty;
		private UMSSelectJoinTypes _joinType;
		private UMSSelectColumnCollection _columnsToSelect = new UMSSelectColumnCollection();
		private UMQDConditionBase _filterCondition;
		private UMQDConditionBase _joinCondition;
		private UMSSelectClauseDefinition _selectClause;

		private UMSSelectJoinedTable()
		{
		}

		/// <summary>
		/// Keeps the owning clause so that FilterCondition can register its parameters there.
		/// </summary>
		internal UMSSelectJoinedTable(UMSSelectClauseDefinition ySelectClause) : this()
		{
			_selectClause = ySelectClause;
		}
		/// <summary>
		/// Tabelle
		/// </summary>
		public string TableName 
		{
			get
			{
				return this._tableName;
			}
			set
			{
				this._tableName = value;
			}
		}
		/// <summary>
		/// Alias (dieser wird für die Collection der zu selektierenden Spalten genutzt und 
		/// da die Partner bei Mehrfachjoins nicht nur die Haupttabelle sein können,
		/// kann der Alias auch für die JOIN Bedingung benutzt werden)
		/// </summary>
		public string Alias 
		{
			get
			{
				return this._columnsToSelect.Alias;
			}
			set
			{
				// The alias is stored only in the column collection; setting it also re-qualifies
				// columns already added.
				this._columnsToSelect.Alias = value;
			}
		}

		/// <summary>
		/// Eigenschaft legt die Verknüpfungsbedingung für die Zusatztabelle fest.
		/// </summary>
		public UMQDConditionBase JoinCondition
		{
			get
			{
				return this._joinCondition;
			}
			set
			{
				// Null is ignored and only the first non-null value is kept, so the join condition
				// cannot be replaced once set.
				if (value != null && _joinCondition == null)
				{
					_joinCondition = value;
				}
			}
		}

		/// <summary>
		///	Liste der von dieser Tabelle zu selektierenden Spalten.
		///	</summary>
		public UMSSelectColumnCollection ColumnsToSelect 
		{
			get
			{
				return this._columnsToSelect;
			}
		}

		/// <summary>
		/// JOIN Typ (Full, Left, Right, Inner).
		/// </summary>
		public UMSSelectJoinTypes JoinType 
		{
			get
			{
				return this._joinType;
			}
			set
			{
				this._joinType = value;
			}
		}
		
		/// <summary>
		/// Generierung des SQL-String mit Join Instruktion.
		/// </summary>
        [Obsolete("Bitte UniversalManagerSqlBuilder.GetJoinTypeKeyWords verwenden!!")]
        public string GetJoinSqlSyntax()
		{
			StringBuilder thisSQLSyntax = new StringBuilder();

			switch (this._joinType)
			{
				case UMSSelectJoinTypes.Full:
					thisSQLSyntax.Append("FULL JOIN ");
					break;
				case UMSSelectJoinTypes.Left:
					thisSQLSyntax.Append("LEFT JOIN ");
					break;
				case UMSSelectJoinTypes.Right:
					thisSQLSyntax.Append("RIGHT JOIN ");
					break;
				case UMSSelectJoinTypes.Inner:
					thisSQLSyntax.Append("INNER JOIN ");
					break;
			}

			thisSQLSyntax.Append(_tableName + " ");
			// The alias is written only when it differs from the table name; JoinTable defaults
			// the alias to the table name.
			if (this.Alias != this.TableName)
			{
				thisSQLSyntax.Append(this.Alias + " ");
			}
			thisSQLSyntax.Append("ON ");
			// The ON condition is rendered with an empty default table name, so its columns carry
			// their own table or alias qualifiers.
			thisSQLSyntax.Append(this._joinCondition.GetConditionExpression(""));
			return thisSQLSyntax.ToString();
		}

		/// <summary>
		/// Eigenschaft legt die WHERE Condition für diese Tabelle fest (WHERE wird dabei automatisch von der Methode GetSqlSyntax() der Abfrage hinzugefügt).
		/// </summary>
		public UMQDConditionBase FilterCondition
		{
			get
			{
				return this._filterCondition;
			}
			set
			{
				// Like MainTableCondition, only the first assignment is used. Its parameters go
				// into the owning clause's collection, because the filter ends up in that clause's
				// WHERE.
				if (_filterCondition == null)
				{
					this._filterCondition = value;
					this._selectClause.Parameters.AddSubCollection(_filterCondition.Parameters);
				}
			}
		}
	}
	#endregion
}
