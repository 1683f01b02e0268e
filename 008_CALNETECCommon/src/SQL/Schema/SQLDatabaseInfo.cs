/*
 * Describes one SQL Server database as a set of schema collections (tables, views, procedures,
 * triggers, functions, data types, options, full-text catalogs), each created on first access with
 * this object passed as its owner. An instance is online when built from connection data or from a
 * caller-supplied TransactionProvider. It is offline when built from a bare name or by
 * deserialisation, and lookups here that check OffLine then return null or empty results. When
 * built from connection data it creates its own read-committed transaction provider, owns it, and
 * commits or rolls back after its own lookups; a supplied provider is never finished here. Static
 * helpers read or switch the current database and look up a database's state through master.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;
using System.Web;

namespace CALNETEC.Common.SQL.Schema
{
	[Serializable]
	public class SQLDatabaseInfo : ISerializable
	{
	
		/// <summary>
		/// Object id to name cache; keys are boxed long values, so lookups must use a long, as
		/// GetObjectNameFromID and FillObjectIdCache both do, because an int key would never match.
		/// </summary>
		private Hashtable		_nameIDCache=new Hashtable();
		private string			_name=string.Empty;
		/// <summary>
		/// Not serialised; the deserialisation constructor sets it back to true, so a deserialised
		/// instance is always offline.
		/// </summary>
		[NonSerialized]private bool			_offline=true;

		private SQLDbOptionInfoCollection			_dbOptions=null;
		private SQLRowSetInfoCollection				_tabellen=null;
		private SQLRowSetInfoCollection				_views=null;
		private SQLRowSetInfoCollection				_procedures=null;
		private SQLDataTypeInfoCollection			_dbTypen=null;
		private SQLRowSetInfoCollection				_triggers=null;
		private SQLRowSetInfoCollection				_userDefinedFunctions=null;
		private SQLFullTextCatalogInfoCollection	_fullTextCatalogs=null;
		/// <summary>
		/// Values written through SetDBProperty, keyed by upper-cased property name; GetObjectData
		/// does not write it, so a deserialised instance starts with an empty table.
		/// </summary>
		private Hashtable		_htExtendedProperties = new Hashtable();

		[NonSerialized]private SqlServerConnectionData		_connectionData=null;

		[NonSerialized]private TransactionProvider			_transactionProvider=null;
		/// <summary>
		/// True only when GetTransactionProvider created the provider itself; queries here and in
		/// the collections check this flag before committing or rolling back.
		/// </summary>
		private bool			_transactionProviderCommittable=false;

		private LogicalFileInfo[]		_logicalFiles=null;

		protected static DebugLog.LogChannel	_logChannel = DebugLog.LogChannel.GetLogChannel("SQLSchema");

		#region ConnectionProperties
		public bool OffLine
		{
			get {return _offline;}
		}

		public string Name
		{
			get {return _name;}
		}

		/// <summary>
		/// Offline instances return null.
		/// </summary>
		public SqlServerConnectionData SqlConnectionData
		{
			get {
				if(OffLine) return null;
				return _connectionData;
			}
		}
		#endregion ConnectionProperties

		#region Einheiten der Datenbank

		/// <summary>
		/// Each collection getter creates its collection on first access and caches it, so later
		/// calls return the same instance.
		/// </summary>
		public SQLRowSetInfoCollection UserDefinedFunctions
		{
			get
			{
				if(_userDefinedFunctions==null) {
					_userDefinedFunctions=new SQLRowSetInfoCollection(this,SQLRowSetInfoType.SQLUserDefinedFunction);
				}
				return _userDefinedFunctions;
			}
		}

		public SQLRowSetInfoCollection Triggers
		{
			get
			{
				if(_triggers==null) {
					_triggers=new SQLRowSetInfoCollection(this,SQLRowSetInfoType.SQLTriggerInfo);
				}
				return _triggers;
			}
		}

		public SQLRowSetInfoCollection Tables
		{
			get
			{
				if(_tabellen==null) {
					_tabellen=new SQLRowSetInfoCollection(this,SQLRowSetInfoType.SQLTableInfo);
				}
				return _tabellen;
			}
		}

		public SQLRowSetInfoCollection Views
		{
			get
			{
				if(_views==null) {
					_views=new SQLRowSetInfoCollection(this,SQLRowSetInfoType.SQLViewInfo);
				}
				return _views;
			}
		}

		public SQLRowSetInfoCollection Procedures
		{
			get
			{
				if(_procedures==null) {
					_procedures=new SQLRowSetInfoCollection(this,SQLRowSetInfoType.SQLSPInfo);
				}
				return _procedures;
			}
		}

		public SQLDataTypeInfoCollection DataTypes
		{
			get
			{
				if(_dbTypen==null) _dbTypen=new SQLDataTypeInfoCollection(this);
				return _dbTypen;
			}
		}

		public SQLDbOptionInfoCollection DbOptions
		{
			get
			{
				if(_dbOptions==null) _dbOptions=new SQLDbOptionInfoCollection(this);
				return _dbOptions;
			}
		}

		public SQLFullTextCatalogInfoCollection FullTextCatalogs
		{
			get
			{
				if(_fullTextCatalogs==null) _fullTextCatalogs=new SQLFullTextCatalogInfoCollection(this);
				return _fullTextCatalogs;
			}
		}
		#endregion Einheiten der Datenbank

		/// <summary>
		/// Returns the name of the database the provider's connection currently uses, or an empty
		/// string when the query fails; the failure is recorded in yListener rather than thrown.
		/// </summary>
		public static string GetCurrentDBName(TransactionProvider yTProvider,ExceptionListener yListener) {
			string sCurDBName="";
			SqlCommand cmd=null;
			
			try {
				cmd=yTProvider.NewSqlCommand("SELECT DB_NAME()");
				sCurDBName=Convert.ToString(cmd.E2XExecuteScalar());
			} catch (Exception ex) {
				yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
			}
			return sCurDBName;
		}

		/// <summary>
		/// Same as the provider overload but on a bare connection, which must already be open; the
		/// command is disposed afterwards.
		/// </summary>
		public static string GetCurrentDBName(SqlConnection yConnection,ExceptionListener yListener) {
			string sCurDBName="";
			SqlCommand cmd=null;
			
			try {
				cmd=new SqlCommand("SELECT DB_NAME()");
				cmd.Connection=yConnection;
				sCurDBName=Convert.ToString(cmd.E2XExecuteScalar());
			} catch (Exception ex) {
				yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
			}
			
			TransactionProvider.DisposeIfNotNull(cmd);
			return sCurDBName;
		}

		/// <summary>
		/// Brackets a name for the USE statement: surrounding brackets are stripped and inner "]]"
		/// unescaped first, then every "]" is doubled. E.g. "my]db" gives "[my]]db]", and "[a]]b]"
		/// becomes "a]b" and then "[a]]b]" again, so an already quoted name is not quoted twice.
		/// Null or empty is returned unchanged.
		/// </summary>
		private static string QuoteDatabaseName(string yDataBaseName) {
			if(string.IsNullOrEmpty(yDataBaseName)) return yDataBaseName;
			string sName=yDataBaseName;
			if(sName.Length>=2 && sName.StartsWith("[") && sName.EndsWith("]")) sName=sName.Substring(1,sName.Length-2).Replace("]]","]");
			return "["+sName.Replace("]","]]")+"]";
		}

		/// <summary>
		/// Switches the connection's current database with USE; returns false and records the
		/// exception in yListener when the switch fails.
		/// </summary>
		public static bool SetCurrentDBName(string yDataBaseName,TransactionProvider yTProvider,ExceptionListener yListener) {
			bool bSuccess=false;

			SqlCommand cmd=null;
			
			try {
				cmd=yTProvider.NewSqlCommand("USE "+QuoteDatabaseName(yDataBaseName));
				cmd.E2XExecuteNonQuery();
				bSuccess=true;
			} catch (Exception ex) {
				yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
			}
			
			return bSuccess;
		}

		public static bool SetCurrentDBName(string yDataBaseName,SqlConnection yConnection,ExceptionListener yListener) {
			bool bSuccess=false;

			SqlCommand cmd=null;
			
			try {
				cmd=new SqlCommand("USE "+QuoteDatabaseName(yDataBaseName));
				cmd.Connection=yConnection;
				cmd.E2XExecuteNonQuery();
				bSuccess=true;
			} catch (Exception ex) {
				yListener.AddExceptionInfo(new ExceptionInfo(ex, cmd));
			}
			
			TransactionProvider.DisposeIfNotNull(cmd);
			return bSuccess;
		}

		/// <summary>
		/// Looks up yConnectionData.Database in sys.databases over a new connection to master and
		/// casts the state value to SQLDatabaseState.
		/// </summary>
		public static SQLDatabaseState GetDatabaseState(SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			SQLDatabaseState dbState=SQLDatabaseState.Error;
			ExceptionListener myListener=yListener.NewSubListener("GetDatabaseState");
			
			SqlCommand cmd=null;
			try {
				// Clones the connection data by serialisation so that switching the catalogue to
				// master leaves the caller's object unchanged; the search parameter still uses the
				// caller's original database name.
				SqlServerConnectionData cData=DeepCloner.CloneWithSerialize<SqlServerConnectionData>(yConnectionData);
				cData.Database="master";
				using(SqlConnection conn = new SqlConnection(cData.ConnectionString)) {
					conn.Open();
					try{
						cmd=new SqlCommand();
						cmd.Connection=conn;
						cmd.CommandText="SELECT [state] FROM [sys].[databases] WHERE Name=@SuchDBName";
						SqlParameter sqlParam = new SqlParameter("@SuchDBName",SqlDbType.NVarChar,128);
						sqlParam.Value = yConnectionData.Database;
						cmd.Parameters.Add(sqlParam);
						bool bFound=false;
						
						using (SqlDataReader dR = cmd.E2XExecuteReader()) {
							while(dR.Read()) {
								bFound=true;
								dbState=(SQLDatabaseState)Convert.ToInt32(dR[0]);
							}
						}
						// No matching row yields NotExisting; any exception, including a failed
						// connect, yields Error and is recorded in a sub-listener of yListener.
						if (!bFound)
							dbState = SQLDatabaseState.NotExisting;
					}
					finally{
						conn.Close();
					}
				}
			} catch (Exception EX) {
				myListener.AddExceptionInfo(new ExceptionInfo(EX, cmd));
				dbState=SQLDatabaseState.Error;
			}
			return dbState;
		}
		
		/// <summary>
		/// Online instance that creates and owns its transaction provider on first use; the
		/// database name comes from the connection data.
		/// </summary>
		public SQLDatabaseInfo(SqlServerConnectionData yConnectionData)
		{
			_connectionData = yConnectionData;
			_transactionProvider = null;
			_name = yConnectionData.Database;
			_offline = false;
		}

		/// <summary>
		/// Online instance that borrows yTProvider; _transactionProviderCommittable stays false, so
		/// nothing here commits or rolls back that provider.
		/// </summary>
		public SQLDatabaseInfo(TransactionProvider yTProvider)
		{
			_connectionData = null;
			_transactionProvider = yTProvider;
			_name = yTProvider.Connection.Database;
			_offline = false;
		}

		/// <summary>
		/// Offline instance with only a name; GetTransactionProvider returns null for it.
		/// </summary>
		public SQLDatabaseInfo(string yName)
		{
			_name = yName;
			_offline = true;
		}

		/// <summary>
		/// Cached names are returned directly. On a miss the database is asked, and only non-null
		/// answers are cached, so an unknown id returns an empty string and is queried again on
		/// every call.
		/// </summary>
		public string GetObjectNameFromID(long yID)
		{
			string sResult=(string)_nameIDCache[yID];
			if(sResult==null) {
				sResult=GetObjectNameFromIDFromDB(yID);
				if(sResult!=null) {
					_nameIDCache[yID]=sResult;
				}
				else {
					sResult=string.Empty;
				}
			}
			return sResult;
		}

		/// <summary>
		/// Creates the provider lazily only for an online instance built from connection data and
		/// without a provider yet, and marks it as owned; otherwise it returns whatever is set,
		/// which is null for offline instances.
		/// </summary>
		public TransactionProvider GetTransactionProvider()
		{
			if(!OffLine && _transactionProvider==null && _connectionData!=null) {
				_transactionProvider=new TransactionProvider(_connectionData,IsolationLevel.ReadCommitted);
				_transactionProviderCommittable=true;
			}
			return _transactionProvider;
		}

		/// <summary>
		/// Returns null when offline, when no row matches or when the query fails; failures are
		/// logged, and an owned transaction is committed after a successful read or rolled back
		/// after an error.
		/// </summary>
		private string GetObjectNameFromIDFromDB(long yID)
		{
			string sResult=null;
			if(!OffLine) {
				TransactionProvider tProvider = GetTransactionProvider();
				SqlCommand dbCmdDescribe=null;
				try {
					dbCmdDescribe=new SqlCommand();
					tProvider.ApplyToSQLCommand(dbCmdDescribe);
					dbCmdDescribe.CommandText="SELECT name FROM sysobjects WHERE id=@SearchID";
					SqlHelpers.AddSqlParameterWithValue(dbCmdDescribe.Parameters, "@SearchID", yID);
					SqlDataReader dR=dbCmdDescribe.E2XExecuteReader();
					try {
						// An error while reading rows is only logged, so a name read before the
						// error is still returned and the transaction is still committed.
						try {
							while(dR.Read()) {
								sResult=dR.GetString(0);
							}
						} 
						catch(Exception EX) {
							DebugLogE.WriteLine(_logChannel,"SQLDATABASEINFO: GetObjectNameFromIDFromDB: While Read:\r\n{0}\r\n",new object[]{new ExceptionInfo(EX)});
						}
					}
					finally
					{
						dR.Close();
					}
					if(TransactionProviderCommittable) tProvider.Commit();
				}
				catch(Exception EX) {
					DebugLogE.WriteLine(_logChannel,"SQLDATABASEINFO: GetObjectNameFromIDFromDB:\r\n{0}\r\n",new object[]{new ExceptionInfo(EX,dbCmdDescribe)});
					if(TransactionProviderCommittable) tProvider.Rollback();
				}
				TransactionProvider.DisposeIfNotNull(dbCmdDescribe);
			}
			return sResult;
		}

		/// <summary>
		/// Loads every sysobjects name into the id cache, trimmed, skipping rows whose name is null
		/// or empty or whose id is null or 0.
		/// </summary>
		private void FillObjectIdCache()
		{
			if(!OffLine) {
				TransactionProvider tProvider = GetTransactionProvider();
				SqlCommand dbCmdDescribe=null;
				try {
					dbCmdDescribe=new SqlCommand();
					tProvider.ApplyToSQLCommand(dbCmdDescribe);
					dbCmdDescribe.CommandText="SELECT name,id FROM sysobjects";
					SqlDataReader dR=dbCmdDescribe.E2XExecuteReader();
					try {
						try {
							while(dR.Read()) {
								string sName=string.Empty;
								long nID=0;
								if(!dR.IsDBNull(0)) sName=dR.GetString(0);
								if(!dR.IsDBNull(1)) nID=Convert.ToInt64(dR.GetValue(1));
								if(sName!=string.Empty && nID!=0) {
									_nameIDCache[nID]=sName.Trim();
								}
							}
						} 
						catch(Exception EX) {
							DebugLogE.WriteLine(_logChannel,"SQLDATABASEINFO: FillObjectIdCache: While Read:\r\n{0}\r\n",new object[]{new ExceptionInfo(EX)});
						}
					}
					finally {
						dR.Close();
					}
					if(TransactionProviderCommittable) tProvider.Commit();
				}
				catch(Exception EX) {
					DebugLogE.WriteLine(_logChannel,"SQLDATABASEINFO: FillObjectIdCache:\r\n{0}\r\n",new object[]{new ExceptionInfo(EX,dbCmdDescribe)});
					if(TransactionProviderCommittable) tProvider.Rollback();
				}
				TransactionProvider.DisposeIfNotNull(dbCmdDescribe);
			}
		}

		#region Overrides
		/// <summary>
		/// Reading each collection property creates any collection not built yet, so calling
		/// ToString builds all of them.
		/// </summary>
		public override string ToString()
		{
			string sBeschreibung=string.Empty+"Datenbankstruktur "+Name+"\r\n";
			
			sBeschreibung+=Tables.Count+" Tabellen:\r\n";
			sBeschreibung+=Tables.ToString();
			sBeschreibung+=Procedures.Count+" Stored Procedures:\r\n";
			sBeschreibung+=Procedures.ToString();
			sBeschreibung+=UserDefinedFunctions.Count+" User Defined Functions:\r\n";
			sBeschreibung+=UserDefinedFunctions.ToString();
			sBeschreibung+=Triggers.Count+" Triggers:\r\n";
			sBeschreibung+=Triggers.ToString();
			sBeschreibung+=Views.Count+" Views:\r\n";
			sBeschreibung+=Views.ToString();
			sBeschreibung+=FullTextCatalogs.Count+" FTCatalogs:\r\n";
			sBeschreibung+=FullTextCatalogs.ToString();
			return sBeschreibung;
		}
		#endregion Overrides

		#region ISerialisierbar

		/// <summary>
		/// Always yields an offline instance: connection data and provider are not restored, and
		/// _transactionProviderCommittable, _logicalFiles and the extended properties start empty.
		/// </summary>
		private SQLDatabaseInfo(SerializationInfo info, StreamingContext context){
			_offline=true;
			_connectionData=null;

			_nameIDCache = (Hashtable)info.GetValue("Field_nameIDCache",typeof(Hashtable));
			_name = info.GetString("Field_name");
			_dbOptions = (SQLDbOptionInfoCollection)info.GetValue("Field_dbOptions",typeof(SQLDbOptionInfoCollection));
			_tabellen = (SQLRowSetInfoCollection)info.GetValue("Field_tabellen",typeof(SQLRowSetInfoCollection));
			_views = (SQLRowSetInfoCollection)info.GetValue("Field_views",typeof(SQLRowSetInfoCollection));
			_procedures = (SQLRowSetInfoCollection)info.GetValue("Field_procedures",typeof(SQLRowSetInfoCollection));
			_dbTypen = (SQLDataTypeInfoCollection)info.GetValue("Field_dbTypen",typeof(SQLDataTypeInfoCollection));
			_triggers = (SQLRowSetInfoCollection)info.GetValue("Field_triggers",typeof(SQLRowSetInfoCollection));
			_userDefinedFunctions = (SQLRowSetInfoCollection)info.GetValue("Field_userDefinedFunctions",typeof(SQLRowSetInfoCollection));
			_fullTextCatalogs = (SQLFullTextCatalogInfoCollection)info.GetValue("Field_fullTextCatalogs",typeof(SQLFullTextCatalogInfoCollection));
		}		

		/// <summary>
		/// When online, first fills the id cache and touches every collection so each lazily
		/// created field is non-null when written; an offline instance writes whatever fields it
		/// has, which may be null.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {
			if(!OffLine) {
				FillObjectIdCache();
				// Count and GetEnumerator are called only for their side effect of creating the
				// collection; their results are discarded.
				int nOptionen = DbOptions.Count;
				Tables.GetEnumerator();
				Views.GetEnumerator();
				Procedures.GetEnumerator();
				DataTypes.GetEnumerator();
				Triggers.GetEnumerator();
				UserDefinedFunctions.GetEnumerator();
				FullTextCatalogs.GetEnumerator();
			}

			info.AddValue("Field_nameIDCache",_nameIDCache);
			info.AddValue("Field_name",_name);
			info.AddValue("Field_dbOptions",_dbOptions);
			info.AddValue("Field_tabellen",_tabellen);
			info.AddValue("Field_views",_views);
			info.AddValue("Field_procedures",_procedures);
			info.AddValue("Field_dbTypen",_dbTypen);
			info.AddValue("Field_triggers",_triggers);
			info.AddValue("Field_userDefinedFunctions",_userDefinedFunctions);
			info.AddValue("Field_fullTextCatalogs",_fullTextCatalogs);
		}

		#endregion ISerialisierbar

		/// <summary>
		/// Returns an opened SqlConnection that is in the same database
		/// as this SQLDatabaseInfo.
		///
		/// Pooling is always turned off. 
		/// Else the Connections
		/// are always returned in the original Catalog of the Database 
		/// defined by the Connectiondata
		/// given at the creation of this SQLDatabaseInfo, so commands 
		/// using fully qualified Names for DatabaseObjects
		/// won't work correctly any more. Also pooled Connections will
		/// still hold a lock (else they could not be released). So dropping 
		/// a database using them will fail.
		/// </summary>
		/// <param name="yPooled"></param>
		/// <returns></returns>
		public SqlConnection GetNewConnection(bool yPooled)
		{
			SqlConnection cc=null;
			if(!OffLine) {
				try{
					// The connection data is cloned before its connection string is read; an open
					// failure is logged and returns null, as offline instances also get.
					cc = new SqlConnection((_connectionData.Clone() as SqlServerConnectionData).ConnectionString+";Pooling='no';");
					cc.Open();
				}
				catch(Exception ex) {
					DebugLogE.WriteLine(_logChannel,"Fehler beim Öffnen der Verbindung '{0}':\r\n{1}",_connectionData,new ExceptionInfo(ex));
				}
			}
			return cc;
		}

		public bool TransactionProviderCommittable
		{
			get { return _transactionProviderCommittable; }
		}

		/// <summary>
		/// Loaded once and cached. Offline instances get a new empty array that is not cached, and
		/// a failed load leaves the field null so the next access tries again. An owned transaction
		/// is committed only when no exception was caught.
		/// </summary>
		public LogicalFileInfo[] LogicalFiles
		{
			get {
				if(_logicalFiles==null)
				{
					if(OffLine) return new LogicalFileInfo[0];
					ExceptionListener exListener=new ExceptionListener("GetLogicalFilesOfDb");
					TransactionProvider tProv=GetTransactionProvider();
					try
					{
						_logicalFiles = SqlLogicalFileInfos.GetLogicalFilesOfDb(this.Name, GetTransactionProvider(),exListener);
					}
					catch(Exception e)
					{
						exListener.AddExceptionInfo(new ExceptionInfo(e));
					}
					if(TransactionProviderCommittable) {
						if(!exListener.HasCatchedExceptions) tProv.Commit();
						else tProv.Rollback();
					}
					if(exListener.HasCatchedExceptions) DebugLogE.WriteLine(_logChannel,"Fehler:\r\n{0}",new object[]{exListener});
				}
				return _logicalFiles; 
			}
		}

		/// <summary>
		/// True only when the stored or fetched value is a boxed int equal to 1; any other type or
		/// value, including null, reads as false.
		/// </summary>
		public bool IsFulltextEnabled
		{
			get
			{
				object val = GetDBProperty("IsFullTextEnabled");
				return (val is int && ((int)val) == 1);
			}
			set
			{
				// Only records the value locally; later reads return it from the local table
				// without asking the database.
				SetDBProperty("IsFullTextEnabled", value ? 1 : 0);
			}
		}

		/// <summary>
		/// Locally set values take precedence. Otherwise an online instance asks the database on
		/// every call, since fetched values are not cached, and an offline instance returns null.
		/// </summary>
		private object GetDBProperty(string yPropertyName)
		{
			if (_htExtendedProperties.ContainsKey(yPropertyName.ToUpper())) 
				return _htExtendedProperties[yPropertyName.ToUpper()];

			if (!OffLine)
			{
				TransactionProvider tProvider = GetTransactionProvider();
				ExceptionListener exListener=new ExceptionListener("GetDBProperty");
				object val = SQLDatabaseInfoCollection.GetDBProperty(yPropertyName, this.Name, tProvider, exListener);
				// Commits an owned transaction only when the lookup caught no exceptions, and
				// rolls it back otherwise.
				if(TransactionProviderCommittable) tProvider.IfTrueCommitElseRollback(!exListener.HasCatchedExceptions);
				return val;
			}
			return null;
		}

		private void SetDBProperty(string yPropertyName, object yValue)
		{
			_htExtendedProperties[yPropertyName.ToUpper()] = yValue;
		}
	}
}
