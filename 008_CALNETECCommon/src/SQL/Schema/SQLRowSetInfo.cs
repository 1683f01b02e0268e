/*
 * Holds the schema description of one SQL Server object (table, view, procedure, trigger or scalar
 * function) and fills it from the database according to its type. The constructors store the name
 * and type and, unless told not to, call LoadInfos, which opens a transaction provider from the
 * shared SQLDatabaseInfo and dispatches to one static LoadRowSetProperties method per type. Tables
 * are read through sp_tables into owner, qualifier and type fields, while the other kinds read
 * their source text from syscomments. Columns, parameters, keys, statistics and foreign keys are
 * separate collections created only on first access. Clone builds a new instance against another
 * database info and then copies over the loaded state.
 */
using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Stellt Informationen über eine SQL Row Set Info Object (Tabelle, Prozedur, Trigger, View, etc) bereit.
	/// </summary>
	public class SQLRowSetInfo
		: SQLDatabaseObject
	{
		#region Member
		/// <summary>
		/// Chosen once in the constructor; it decides which loader LoadInfos calls and which prefix
		/// ToString writes.
		/// </summary>
		private SQLRowSetInfoType _rsiType;
		private string _owner=string.Empty;
		private string _tableName=string.Empty;
		private string _tableQualifier=string.Empty;
		/// <summary>
		/// Source text of a view, procedure, trigger or function, concatenated from all matching
		/// syscomments rows, or text supplied by the caller.
		/// </summary>
		private string _klartexte=string.Empty;
		private string _tableType=string.Empty;
		/// <summary>
		/// Set to the connection's database name by the loaders, and only when they actually read
		/// from the database.
		/// </summary>
		private string _tableDatabaseName=string.Empty;

		// Tabellenspalten
		private SQLColumnInfoCollection _columns;
		// Prozedure Parameter
		private SQLSPParaInfoCollection _sp_para;

		// Indizerungsinformationen
		private SQLKeyInfoCollection _keys;

		// Statistische Informationen
		private SQLStatisticsInfoCollection _statistics;
		/// <summary>
		/// Like the other collections, this stays null until its property is first read, and Clone
		/// copies it only if it was already created.
		/// </summary>
		private SQLForeignKeyInfoCollection _foreignKeys;
		// UDF Parameter
		private SQLUDFParameterInfoCollection _udf_para;
		#endregion Member


		#region Lese-/Schreibeigenschaften
		public string KlarTexte
		{
			get{return _klartexte;}
			set{_klartexte=value;}
		}

		public string Owner
		{
			get{return _owner;}
			set{_owner=value;}
		}

		public string TableName
		{
			get{ return _tableName;}
			set{ _tableName = value;}
		}

		public string TableQualifier
		{
			get{ return _tableQualifier;}
			set{ _tableQualifier = value;}
		}

		public string TableType
		{
			get{ return _tableType;}
			set{ _tableType = value;}
		}

		public string TableDatabaseName
		{
			get {return _tableDatabaseName;}
			set {_tableDatabaseName = value;}
		}

		/// <summary>
		/// Gibt die Spalten einer Tabelle zurueck.
		/// </summary>
		public SQLColumnInfoCollection Columns
		{
			get
			{
				// The collection is built from DatabaseInfo and Name as they are on first access;
				// changing either afterwards does not rebuild it.
				if(_columns == null)
				{
					_columns=new SQLColumnInfoCollection(this.DatabaseInfo,this.Name);
				}
				return _columns;
			}
		}

		/// <summary>
		/// Gibt die Parameter einer Stored Procedure zurueck.
		/// </summary>
		public SQLSPParaInfoCollection SP_Para
		{
			get
			{
				if(_sp_para == null)
				{
					_sp_para=new SQLSPParaInfoCollection(this.DatabaseInfo,this.Name);
				}
				return _sp_para;
			}
		}

		/// <summary>
		/// Gibt die Parameter einer User Defined Function zurueck.
		/// </summary>
		public SQLUDFParameterInfoCollection UDF_Para
		{
			get
			{
				if(_udf_para == null)
				{
					_udf_para=new SQLUDFParameterInfoCollection(this.DatabaseInfo,this.Name);
				}
				return _udf_para;
			}
		}

		/// <summary>
		/// Gibt die Indexe zurueck.
		/// </summary>
		public SQLKeyInfoCollection Keys
		{
			get
			{
				if(_keys == null)
				{
					// Unlike the other collections, Keys also takes Owner, so Owner must be set
					// before first access; GetTableNamesAndFillList in the collection sets it
					// right after construction.
					_keys=new SQLKeyInfoCollection(this.DatabaseInfo,this.Name,this.Owner);
				}
				return _keys;
			}
		}

		/// <summary>
		/// Gibt die statistischen Infos zurueck.
		/// </summary>
		public SQLStatisticsInfoCollection Statistics
		{
			get
			{
				if(_statistics == null)
				{
					_statistics=new SQLStatisticsInfoCollection(this.DatabaseInfo,this.Name);
				}
				return _statistics;
			}
		}

		/// <summary>
		/// Gibt die Relationen zurueck.
		/// </summary>
		public SQLForeignKeyInfoCollection ForeignKeys
		{
			get
			{
				if(_foreignKeys == null)
				{
					_foreignKeys=new SQLForeignKeyInfoCollection(this.DatabaseInfo,this.Name);
				}
				return _foreignKeys;
			}
		}
		#endregion Lese-/Schreibeigenschaften


		#region Konstruktoren
		/// <summary>
		/// Initialisiert ein Objekt der Klasse SQLRowSetInfo.
		/// </summary>
		/// <param name="yRSName">Der Name des Row-Set-Objektes.</param>
		/// <param name="yRsiType">Der Typ des Objektes.</param>
		/// <param name="yDBInfo">Die DB-Information.</param>
		public SQLRowSetInfo(string yRSName,SQLRowSetInfoType yRsiType, SQLDatabaseInfo yDBInfo, bool yDontLoadInfos)
			:base(yDBInfo)
		{
			Name=yRSName;
			_rsiType=yRsiType;
			// For tables TableName starts out as the object name; LoadRowSetPropertiesTable may
			// later overwrite it with the name sp_tables returns.
			if(_rsiType==SQLRowSetInfoType.SQLTableInfo)
			{
				_tableName = this.Name;
			}
			// Callers that already have the sp_tables row, as GetTableNamesAndFillList does, pass
			// true to skip one database round trip per table and set the fields themselves.
			if (!yDontLoadInfos)
			{
				LoadInfos();
			}
		}

		/// <summary>
		/// Initialisiert ein Objekt der Klasse SQLRowSetInfo.
		/// </summary>
		/// <param name="yRSName">Der Name des Row-Set-Objektes.</param>
		/// <param name="yRsiType">Der Typ des Objektes.</param>
		/// <param name="yDBInfo">Die DB-Information.</param>
		public SQLRowSetInfo(string yRSName,SQLRowSetInfoType yRsiType, SQLDatabaseInfo yDBInfo)
			:base(yDBInfo)
		{
			Name=yRSName;
			_rsiType=yRsiType;
			if(_rsiType==SQLRowSetInfoType.SQLTableInfo)
			{
				_tableName = this.Name;
			}

			#region contexthelp: SQLRowSetInfo.LoadInfo (davor)
			// This constructor always loads, so every instance built through it queries the
			// database when DatabaseInfo is online.
			LoadInfos();
			#endregion
		}
		
		/// <summary>
		/// Initialisiert ein Objekt der Klasse SQLRowSetInfo.
		/// </summary>
		public SQLRowSetInfo(string yTableName, SQLDatabaseInfo yDBInfo)
			: this(yTableName, SQLRowSetInfoType.SQLTableInfo, yDBInfo)
		{
		}
		#endregion Konstruktoren

		#region public Funktionen
		/// <summary>
		/// Builds a one-line description ending in CRLF, for example "TABLE T :1 Spalten: Id
		/// …(10,0) IDENTITY , 1 Indizes: (CL)(PK)PK_T (Id), 0 Stats: ". Only tables get the column,
		/// index and statistics lists, and reading them creates those collections on first use.
		/// Other types print just the prefix and name, and a type not listed in the switch prints
		/// only the name.
		/// </summary>
		public override string ToString()
		{
			string erg=string.Empty;

			bool istTable=false;
			bool istSchreibGeschuetzt=false;
			switch(this._rsiType)
			{
				case SQLRowSetInfoType.SQLSPInfo:
					erg+="PROCEDURE ";
					istTable=false;
					istSchreibGeschuetzt=false;
					break;
				case SQLRowSetInfoType.SQLTableInfo:
					erg+="TABLE ";
					istTable=true;
					istSchreibGeschuetzt=false;
					break;
				case SQLRowSetInfoType.SQLTriggerInfo:
					erg+="TRIGGER ";
					istTable=false;
					istSchreibGeschuetzt=false;
					break;
				case SQLRowSetInfoType.SQLUserDefinedFunction:
					erg+="FUNCTION ";
					istTable=false;
					istSchreibGeschuetzt=false;
					break;
				case SQLRowSetInfoType.SQLViewInfo:
					erg+="VIEW ";
					istTable=false;
					istSchreibGeschuetzt=false;
					break;
			}
			erg+=this.Name;
			if(istTable||istSchreibGeschuetzt)
			{
				erg+=" :";
			}

			if(istTable)
			{
				erg+= this.Columns.Count.ToString()+" Spalten: ";
				bool isFirst=true;
				foreach(SQLColumnInfo si in this.Columns)
				{
					if(!isFirst)
					{
						erg+=", ";
					}
					// Precision and scale are printed for every column, whatever its type.
					erg+=string.Format("{0} {1}({2},{3})",si.Name,SqlTypeSyntax.FromType(si.ColumnTyp),si.ColumnPrecision,si.ColumnScale);
					if(si.IsIdentityColumn)
					{
						erg+=" IDENTITY " ;
					}
					if(si.ColumnDefaultWertConstraintName!=string.Empty)
					{
						erg+=" DCN='"+si.ColumnDefaultWertConstraintName+"' ";
					}
					if(si.DefaultConstraintTag!=null)
					{
						erg+="(DCT="+si.DefaultConstraintTag.ToString()+")";
					}
					if(si.Tag!=null)
					{
						erg+="(Tag="+si.Tag.ToString()+")";
					}
					isFirst=false;
				}

				erg+=", "+this.Keys.Count.ToString()+" Indizes: ";
				isFirst=true;
				foreach(SQLKeyInfo ki in this.Keys)
				{
					if(!isFirst)
					{
						erg+=", ";
					}
					// Each flag is tested on its own, so a clustered primary key prints as
					// "(CL)(PK)" before the index name.
					if((ki.Attributes&IndexAttributes.Clustered)==IndexAttributes.Clustered)
					{
						erg+="(CL)";
					}
					if((ki.Attributes&IndexAttributes.Nonclustered)==IndexAttributes.Nonclustered)
					{
						erg+="(NCL)";
					}
					if((ki.Attributes&IndexAttributes.PrimaryKey)==IndexAttributes.PrimaryKey)
					{
						erg+="(PK)";
					}
					if((ki.Attributes&IndexAttributes.Unique)==IndexAttributes.Unique)
					{
						erg+="(UQ)";
					}
					erg+=ki.Name+" (";
					for(int i=0;i<ki.ColumnNames.Length;i++)
					{
						if(i>0)
						{
							erg+=", ";
						}
						erg+=ki.ColumnNames[i];
					}
					erg+=")";
					// Included columns are appended only when there are any; otherwise the key
					// list ends with the closing parenthesis.
					if (ki.IncludeColumnNames.Count > 0)
						erg += String.Format(" INCLUDES ({0})", CommaSeparated.GetList(ki.IncludeColumnNames));
					isFirst=false;
				}

				erg+=", "+this.Statistics.Count.ToString()+" Stats: ";
				isFirst=true;
				foreach(SQLStatisticsInfo koi in this.Statistics)
				{
					if(!isFirst)
					{
						erg+=", ";
					}
					erg+=string.Format("{0} ({1})",koi.Name,CommaSeparated.GetList(koi.Columns));
					isFirst=false;
				}
			}
			if(istSchreibGeschuetzt)
			{
				erg+="Klartext:\r\n"+this.KlarTexte;
			}
			erg+="\r\n";
			return erg;
		}

		/// <summary>
		/// Informationen aus der Datenbank laden
		/// </summary>
		public void LoadInfos()
		{
			// Informationen aus der DB holen
			if (!this.DatabaseInfo.OffLine)
			{
				TransactionProvider transP = this.DatabaseInfo.GetTransactionProvider();

				switch (_rsiType)
				{
					case SQLRowSetInfoType.SQLTableInfo:
						LoadRowSetPropertiesTable(this, this.Name, transP);
						break;
					case SQLRowSetInfoType.SQLViewInfo:
						LoadRowSetPropertiesView(this, this.Name, transP);
						break;
					case SQLRowSetInfoType.SQLSPInfo:
						LoadRowSetPropertiesSP(this, this.Name, transP);
						break;
					case SQLRowSetInfoType.SQLTriggerInfo:
						LoadRowSetPropertiesTrigger(this, this.Name, transP);
						break;
					case SQLRowSetInfoType.SQLUserDefinedFunction:
						LoadRowSetPropertiesUserDefinedFunction(this, this.Name, transP);
						break;
				}
				// The provider is committed only when the database info allows it; otherwise the
				// surrounding transaction owner decides.
				if (DatabaseInfo.TransactionProviderCommittable)
				{
					transP.Commit();
				}
			}
		}

		/// <summary>
		/// Spezielle Funktion weist die Inhalte des Readers Meinen Feldern zu.
		/// </summary>
		/// <param name="yReader"></param>
		private void SetInfoFromReader(SqlDataReader yReader)
		{
			// Reads the four sp_tables columns by name; if the reader lacks one of them, the
			// lookup throws.
			_owner = yReader["TABLE_OWNER"].ToString();
			_tableName = yReader["TABLE_NAME"].ToString();
			_tableQualifier = yReader["TABLE_QUALIFIER"].ToString();
			_tableType = yReader["TABLE_TYPE"].ToString();
		}

		#endregion

		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// This constructor already runs LoadInfos against the new database; CloneIntern then
			// overwrites those loaded values with copies of this instance's state.
			SQLRowSetInfo yNeu=new SQLRowSetInfo(this.Name,this._rsiType,yNewDatabaseInfo);
			CloneIntern(yNeu);
			return yNeu;
		}

		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern (yNewObject);
			SQLRowSetInfo yTmp=(SQLRowSetInfo)yNewObject;
			yTmp._rsiType=this._rsiType;
			yTmp._klartexte=string.Copy(this._klartexte);
			yTmp._owner=string.Copy(this._owner);
			yTmp._tableDatabaseName=string.Copy(this._tableDatabaseName);
			yTmp._tableName=string.Copy(this._tableName);
			yTmp._tableQualifier=string.Copy(this._tableQualifier);
			yTmp._tableType=string.Copy(this._tableType);
			// Only collections that were already created are cloned, rebound to the new database
			// info; the rest remain null and load lazily from the new database.
			if(this._columns!=null)
			{
				yTmp._columns=(SQLColumnInfoCollection)this._columns.Clone(yTmp.DatabaseInfo);
			}
			if(this._foreignKeys!=null)
			{
				yTmp._foreignKeys=(SQLForeignKeyInfoCollection)this._foreignKeys.Clone(yTmp.DatabaseInfo);
			}
			if(this._keys!=null)
			{
				yTmp._keys=(SQLKeyInfoCollection)this._keys.Clone(yTmp.DatabaseInfo);
			}
			if(this._statistics!=null)
			{
				yTmp._statistics=(SQLStatisticsInfoCollection)this._statistics.Clone(yTmp.DatabaseInfo);
			}
			if(this._sp_para!=null)
			{
				yTmp._sp_para=(SQLSPParaInfoCollection)this._sp_para.Clone(yTmp.DatabaseInfo);
			}
			if(this._udf_para!=null)
			{
				yTmp._udf_para=(SQLUDFParameterInfoCollection)this._udf_para.Clone(yTmp.DatabaseInfo);
			}
		}

		/// <summary>
		/// A null name is sent as DBNull. The text is first reset to empty, then every syscomments
		/// row is appended in the order the reader returns it. If no object matches, the text stays
		/// empty and the database name is left unchanged. The reader is closed before the command
		/// is disposed.
		/// </summary>
		public static void LoadRowSetPropertiesUserDefinedFunction(SQLRowSetInfo yRSI, string yRSName, TransactionProvider yProvider)
		{
			SqlCommand cmd = new SqlCommand();
			try
			{
				yProvider.ApplyToSQLCommand(cmd);
				cmd.CommandText = "SELECT sysobjects.*, sco.text as Klartexte FROM sysobjects left join syscomments sco on sysobjects.id = sco.id WHERE objectproperty(sysobjects.id,N'IsScalarFunction') = 1 AND sysobjects.name = @rs_name";
				cmd.Parameters.AddWithValue("@rs_name", (object)yRSName ?? DBNull.Value);

				SqlDataReader dr = cmd.E2XExecuteReader();
				yRSI._klartexte="";
				try
				{
					while(dr.Read())
					{
						// Because of the left join, an object with no syscomments row gives DBNull
						// here, whose ToString is an empty string.
						yRSI._klartexte+=dr["Klartexte"].ToString();
						yRSI._tableDatabaseName = yProvider.Connection.Database;
					}
				}
				finally
				{
					dr.Close();
				}
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
		}

		/// <summary>
		/// Same flow as the function loader, but it filters on the isTrigger property.
		/// </summary>
		public static void LoadRowSetPropertiesTrigger(SQLRowSetInfo yRSI, string yRSName, TransactionProvider yProvider)
		{
			SqlCommand cmd = new SqlCommand();
			try
			{
				yProvider.ApplyToSQLCommand(cmd);
				cmd.CommandText = "SELECT sysobjects.*, sco.text as Klartexte FROM sysobjects left join syscomments sco on sysobjects.id = sco.id WHERE objectproperty(sysobjects.id,N'isTrigger') = 1 AND sysobjects.name = @rs_name";
				cmd.Parameters.AddWithValue("@rs_name", (object)yRSName ?? DBNull.Value);

				SqlDataReader dr = cmd.E2XExecuteReader();
				yRSI._klartexte="";
				try
				{
					while(dr.Read())
					{
						yRSI._klartexte+=dr["Klartexte"].ToString();
						yRSI._tableDatabaseName = yProvider.Connection.Database;
					}
				}
				finally
				{
					dr.Close();
				}
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
		}

		/// <summary>
		/// Same flow as the function loader, but it filters on the IsProcedure property.
		/// </summary>
		public static void LoadRowSetPropertiesSP(SQLRowSetInfo yRSI, string yRSName, TransactionProvider yProvider)
		{
			SqlCommand cmd = new SqlCommand();
			try
			{
				yProvider.ApplyToSQLCommand(cmd);
				cmd.CommandText = "SELECT sysobjects.*, sco.text as Klartexte FROM sysobjects left join syscomments sco on sysobjects.id = sco.id WHERE objectproperty(sysobjects.id,N'IsProcedure') = 1 AND sysobjects.name = @rs_name";
				cmd.Parameters.AddWithValue("@rs_name", (object)yRSName ?? DBNull.Value);

				SqlDataReader dr = cmd.E2XExecuteReader();
				yRSI._klartexte="";
				try
				{
					while(dr.Read())
					{
						yRSI._klartexte+=dr["Klartexte"].ToString();
						yRSI._tableDatabaseName = yProvider.Connection.Database;
					}
				}
				finally
				{
					dr.Close();
				}
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
		}

		public static void LoadRowSetPropertiesView(SQLRowSetInfo yRSI, string yRSName, TransactionProvider yProvider)
		{
			SqlCommand cmd = new SqlCommand();
			try
			{
				yProvider.ApplyToSQLCommand(cmd);
				// Views are filtered both by the IsView property and by sysobjects type 'V'.
				cmd.CommandText = "SELECT sysobjects.*, sco.text as Klartexte FROM sysobjects left join syscomments sco on sysobjects.id = sco.id WHERE objectproperty(sysobjects.id,N'IsView') = 1 AND type = 'V' AND sysobjects.name = @rs_name";
				cmd.Parameters.AddWithValue("@rs_name", (object)yRSName ?? DBNull.Value);

				SqlDataReader dr = cmd.E2XExecuteReader();
				yRSI._klartexte="";
				try
				{
					while(dr.Read())
					{
						yRSI._klartexte+=dr["Klartexte"].ToString();
						yRSI._tableDatabaseName = yProvider.Connection.Database;
					}
				}
				finally
				{
					dr.Close();
				}
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
		}

		/// <summary>
		/// Unlike the other loaders, this sets the database name before reading any rows, and it
		/// does not reset the text fields. If sp_tables returns several rows, for example one per
		/// owner, each row overwrites the fields and the last one wins.
		/// </summary>
		public static void LoadRowSetPropertiesTable(SQLRowSetInfo yRSI, string yRSName, TransactionProvider yProvider)
		{
			SqlCommand cmd = new SqlCommand();
			try
			{
				yProvider.ApplyToSQLCommand(cmd);
				cmd.CommandText="EXEC sp_tables @table_name";
				cmd.Parameters.AddWithValue("@table_name",yRSName);
				SqlDataReader dr = cmd.E2XExecuteReader();
				try
				{
					yRSI._tableDatabaseName = yProvider.Connection.Database;
					while(dr.Read())
					{
						yRSI.SetInfoFromReader(dr);
					}
				}
				finally
				{
					dr.Close();
				}
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}
		}
	}
}
