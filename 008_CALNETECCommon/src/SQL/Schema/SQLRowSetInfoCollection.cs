/*
 * Holds a named list of SQLRowSetInfo objects of a single kind and fills it from SQL Server
 * catalog queries or from SQL scripts embedded as assembly resources. Names and FillListFromDBInfo
 * both go through InitNames, which fetches the object names once per instance while the database
 * info is online and caches them in _names. For tables, that fetch runs sp_tables and fills the
 * list at the same time with lightweight entries that skip per-object loading. The other kinds get
 * one fully loaded entry per name. The indexer and the Add methods create new entries on demand,
 * and each new entry queries the database through its own constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Zusammenfassung für SQLRowSetInfoCollection.
	/// </summary>
	public class SQLRowSetInfoCollection
		: SQLDatabaseObjectCollection
	{
		/// <summary>
		/// Fixed by the constructor and passed to every entry created through the indexer or
		/// FillListFromDBInfo.
		/// </summary>
		private SQLRowSetInfoType _rsiType=SQLRowSetInfoType.NotYetSet;
		/// <summary>
		/// Null until InitNames first succeeds online; after that it holds the fetched names,
		/// possibly an empty array, and is never refreshed.
		/// </summary>
		private string[] _names;
		public SQLRowSetInfo this[string yRowSetName]
		{
			get
			{
				// If the name is not present, a new entry of the collection's type is built, which
				// loads its details from the database, and it is added, so the indexer hands back
				// an entry rather than null.
				SQLRowSetInfo ret=(SQLRowSetInfo)base[yRowSetName];

				if(ret==null)
				{
					ret=new SQLRowSetInfo(yRowSetName,this._rsiType,this.DatabaseInfo);
					Add(ret);
				}

				return ret;
			}
		}

		public SQLRowSetInfoCollection(SQLDatabaseInfo yDBInfo,SQLRowSetInfoType yType)
			:base (yDBInfo)
		{
			this._rsiType=yType;
		}

		/// <summary>
		/// Fügt einen SQL-Row-Set-Info in die Liste ein.
		/// </summary>
		/// <param name="yRSInfo">Der einzufügende Row-Set-Info.</param>
		public void Add(SQLRowSetInfo yRSInfo)
		{
			base.Add(yRSInfo);
		}

		/// <summary>
		/// Fügt einen Tabelleninfo in die Liste ein.
		/// </summary>
		/// <param name="yTableName">Der Name der Tabelle.</param>
		public SQLRowSetInfo AddTable(string yTableName)
		{
			// Built with the loading constructor, so the table's sp_tables data is fetched
			// immediately.
			SQLRowSetInfo rsi=new SQLRowSetInfo(yTableName,SQLRowSetInfoType.SQLTableInfo,this.databaseInfo);
			Add(rsi);
			return rsi;
		}

		/// <summary>
		/// Stored procedure hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yProcedureName">Name der Prozedur</param>
		/// <param name="yCreateProcedureCommand">Der Klartext für das erstellen der Proc.</param>
		public SQLRowSetInfo AddStoredProcedure(string yProcedureName,string yCreateProcedureCommand)
		{
			SQLRowSetInfo rsi=new SQLRowSetInfo(yProcedureName,SQLRowSetInfoType.SQLSPInfo,this.databaseInfo);
			// The constructor has already loaded any source text from the database; this
			// assignment replaces it with the caller's text.
			rsi.KlarTexte=yCreateProcedureCommand;
			Add(rsi);
			return rsi;
		}

		/// <summary>
		/// Stored procedure hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yProcedureName">Name der Prozedur</param>
		public SQLRowSetInfo AddStoredProcedureFromResourceFile(string yProcedureName)
		{
			// The resource is looked up in the assembly whose code called this method, so the SQL
			// file must be embedded in the caller's assembly, not in this library.
			Assembly stMe=Assembly.GetCallingAssembly();
			string strNeuProv=GetKlartextFromResourceDefinitionFile(stMe,yProcedureName,SQLRowSetInfoType.SQLSPInfo);
			// A missing, ambiguous or empty resource all give an empty string, and nothing is
			// added in those cases.
			if(strNeuProv!=string.Empty)
			{
				return AddStoredProcedure(yProcedureName,strNeuProv);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// UDF hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yFunctionName">Name der Funktion</param>
		public SQLRowSetInfo AddUDFFromResourceFile(string yFunctionName)
		{
			Assembly stMe=Assembly.GetCallingAssembly();
			string strNeuProv=GetKlartextFromResourceDefinitionFile(stMe,yFunctionName,SQLRowSetInfoType.SQLUserDefinedFunction);
			if(strNeuProv!=string.Empty)
			{
				return AddUDF(yFunctionName,strNeuProv);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// View hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yViewName">Name der View</param>
		public SQLRowSetInfo AddViewFromResourceFile(string yViewName)
		{
			Assembly stMe=Assembly.GetCallingAssembly();
			string strNeuProv=GetKlartextFromResourceDefinitionFile(stMe,yViewName,SQLRowSetInfoType.SQLViewInfo);
			if(strNeuProv!=string.Empty)
			{
				return AddView(yViewName,strNeuProv);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// UDF hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yFunctionName">Name der Funktion</param>
		/// <param name="yCreateFunctionCommand">Der Klartext für das erstellen der Funktion.</param>
		public SQLRowSetInfo AddUDF(string yFunctionName,string yCreateFunctionCommand)
		{
			SQLRowSetInfo rsi=new SQLRowSetInfo(yFunctionName,SQLRowSetInfoType.SQLUserDefinedFunction,this.databaseInfo);
			rsi.KlarTexte=yCreateFunctionCommand;
			Add(rsi);
			return rsi;
		}

		/// <summary>
		/// View hinzufügen zur Row-Set-Info-Collection
		/// </summary>
		/// <param name="yViewName">Name der View</param>
		/// <param name="yCreateViewCommand">Der Klartext für das erstellen der View.</param>
		public SQLRowSetInfo AddView(string yViewName,string yCreateViewCommand)
		{
			SQLRowSetInfo rsi=new SQLRowSetInfo(yViewName,SQLRowSetInfoType.SQLViewInfo,this.databaseInfo);
			rsi.KlarTexte=yCreateViewCommand;
			Add(rsi);
			return rsi;
		}

		/// <summary>
		/// Liefert ein Feld mit den Namen, die in die Collection aufgenommen wurden.
		/// </summary>
		public string[] Names
		{
			get
			{
				// Online, the names come from the database (cached after the first call); offline,
				// they come from the base collection's own entries.
				if (InitNames())
					return _names;
				else
					return base.GetNames();
			}
		}

		public override string ToString()
		{
			string res=string.Empty;
			// Each entry's text already ends in CRLF, so the results are simply joined.
			foreach(SQLRowSetInfo rsi in this.List)
			{
				res+=rsi.ToString();
			}
			return res;
		}

		#region Klonen
		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLRowSetInfoCollection yNeu=new SQLRowSetInfoCollection(yNewDatabaseInfo,this._rsiType);
			CloneIntern(yNeu);
			return yNeu;
		}

		protected override void CloneIntern(SQLDatabaseObjectCollection yNewCollection)
		{
			base.CloneIntern (yNewCollection);
			SQLRowSetInfoCollection yTmp=(SQLRowSetInfoCollection)yNewCollection;
			yTmp._rsiType=this._rsiType;
			// The names array is copied element by element so the clone does not share the array
			// with this instance.
			if(_names!=null)
			{
				yTmp._names=new string[_names.Length];
				for(int i=0;i<_names.Length;i++)
				{
					yTmp._names[i]=string.Copy(_names[i]);
				}
			}
		}
		#endregion

		/// <summary>
		/// Lädt die Tabellen von der Datenbank.
		/// </summary>
		private string[] GetTableNamesAndFillList()
		{
			List.Clear();

			TransactionProvider transP = null;
			ArrayList retList = new ArrayList();
			SqlCommand cmd = null;
			try
			{
				transP = this.DatabaseInfo.GetTransactionProvider();

				cmd = new SqlCommand();
				cmd.CommandText = "sp_tables";
				transP.ApplyToSQLCommand(cmd);

				// sp_tables is called without arguments here, so it lists every object type it
				// reports; only rows whose TABLE_TYPE is "table" are kept below.
				SqlDataReader dr = cmd.E2XExecuteReader();
				try
				{
					int colTABLE_OWNER=dr.GetOrdinal("TABLE_OWNER");
					int colTABLE_NAME=dr.GetOrdinal("TABLE_NAME");
					int colTABLE_QUALIFIER=dr.GetOrdinal("TABLE_QUALIFIER");
					int colTABLE_TYPE=dr.GetOrdinal("TABLE_TYPE");

					while(dr.Read())
					{
						string tabOwner=dr.GetString(colTABLE_OWNER);
						string tabName=dr.GetString(colTABLE_NAME);
						string tabQualPath=dr.GetString(colTABLE_QUALIFIER);
						string tabType=dr.GetString(colTABLE_TYPE);
						// Both comparisons ignore case and surrounding spaces; for example
						// "DTProperties " is skipped, and a "VIEW" row is not added.
						if(tabName.ToLower().Trim()!="dtproperties")
						{
							if(tabType.ToLower().Trim()=="table")
							{
								retList.Add(tabName);

								// Passing true skips LoadInfos; owner, qualifier and type are
								// copied from the current row instead, and Owner is set before
								// anything reads Keys.
								SQLRowSetInfo ri=new SQLRowSetInfo(tabName,SQLRowSetInfoType.SQLTableInfo,this.databaseInfo,true);
								this.List.Add(ri);
								ri.Owner=tabOwner;
								ri.TableQualifier=tabQualPath;
								ri.TableType=tabType;
							}
						}
					}
				}
				finally
				{
					dr.Close();
				}

				if (DatabaseInfo.TransactionProviderCommittable)
				{
					transP.Commit();
				}
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine(SQLDatabaseObjectCollection._logChannel,"SQLROWSETINFOCOLLECTION: GetTableNamesAndFillList: \r\n{0}\r\n", new ExceptionInfo(ex, cmd));
				if (DatabaseInfo.TransactionProviderCommittable)
					transP.Rollback();
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(cmd);
			}

			return retList.ToArray(typeof(string)) as string[];
		}

		private string[] GetRowSetNamesFromDB()
		{
			string[] retList = new string[0];
			ArrayList retListList=new ArrayList();

			// For tables, the names and the list entries come from one sp_tables call.
			if(_rsiType==SQLRowSetInfoType.SQLTableInfo)
			{
				// Tabellenliste holen
				string[] tmpSt=GetTableNamesAndFillList();
				retListList.AddRange(tmpSt);
			}
			else
			{
				TransactionProvider transP = this.DatabaseInfo.GetTransactionProvider();

				SqlCommand cmd = null;
				try
				{
					cmd = new SqlCommand();
					transP.ApplyToSQLCommand(cmd);

					switch (_rsiType)
					{
						case SQLRowSetInfoType.SQLTableInfo:
							cmd.CommandText = "SELECT name FROM sysobjects WHERE objectproperty(id,N'IsUserTable') = 1 AND name not like 'dtproperties'";
							break;
						case SQLRowSetInfoType.SQLViewInfo:
							cmd.CommandText = "SELECT name FROM sysobjects WHERE objectproperty(id,N'IsView') = 1 AND type = 'V' AND name not like 'sys%'";
							break;
						case SQLRowSetInfoType.SQLSPInfo:
							cmd.CommandText = "SELECT name FROM sysobjects WHERE objectproperty (id,'isProcedure') = 1 AND name not like 'dt_%'";
							break;
						case SQLRowSetInfoType.SQLTriggerInfo:
							cmd.CommandText = "SELECT name FROM sysobjects WHERE objectproperty (id,'isTrigger') = 1";
							break;
						case SQLRowSetInfoType.SQLUserDefinedFunction:
							cmd.CommandText = "SELECT name FROM sysobjects WHERE objectproperty (id,'IsScalarFunction') = 1";
							break;
					}

					SqlDataReader dr = cmd.E2XExecuteReader();

					try
					{
						// Errors while reading rows are logged and swallowed, so a partial name
						// list is still committed and returned.
						try
						{
							while (dr.Read())
							{
								retListList.Add(dr.GetString(0));
							}
						}
						catch (Exception ex)
						{
							DebugLogE.WriteLine(SQLDatabaseObjectCollection._logChannel, "SQLROWSETINFOCOLLECTION: GetRowSetNamesFromDB: While Read:\r\n{0}\r\n", new ExceptionInfo(ex));
						}
					}
					finally
					{
						dr.Close();
					}

					if (DatabaseInfo.TransactionProviderCommittable)
					{
						transP.Commit();
					}
				}
				catch (Exception ex)
				{
					DebugLogE.WriteLine(SQLDatabaseObjectCollection._logChannel, "SQLROWSETINFOCOLLECTION: GetRowSetNamesFromDB: \r\n{0}\r\n", new ExceptionInfo(ex, cmd));
					if (DatabaseInfo.TransactionProviderCommittable)
						transP.Rollback();
				}
				finally
				{
					TransactionProvider.DisposeIfNotNull(cmd);
				}
			}
			// Always returns an array, empty when nothing was found or the query failed, so _names
			// becomes non-null and the query is not repeated.
			if(retListList.Count>0)
			{
				retList=new string[retListList.Count];
				retListList.CopyTo(retList);
			}
			return retList;
		}

		/// <summary>
		/// Initialisiert das Namensfeld, wenn es leer ist.
		/// </summary>
		private bool InitNames()
		{
			bool er=false;
			// Returns false only when offline; online it returns true even if the fetch failed and
			// yielded an empty array.
			if (!DatabaseInfo.OffLine)
			{
				er=true;
				if (_names == null)
				{
					_names = GetRowSetNamesFromDB();
				}
			}
			return er;
		}

		/// <summary>
		/// Dieser Member überschreibt den Member aus SQLDatabaseObjectCollection,
		/// er wird verwendent um die Liste des Collections zu füllen.
		/// </summary>
		protected override bool FillListFromDBInfo()
		{
			// For tables, the list has already been filled as a side effect of InitNames, but only
			// on the first fetch of names. Every other kind creates one entry per name here, and
			// each entry runs its own detail query.
			if(InitNames() && _rsiType!=SQLRowSetInfoType.SQLTableInfo)
			{
				foreach(string name in Names)
				{
					SQLRowSetInfo ri=new SQLRowSetInfo(name,_rsiType,this.DatabaseInfo);
					List.Add(ri);
				}
			}
			return true;
		}

		private string GetKlartextFromResourceDefinitionFile(Assembly yAssembly,string yRowSetName, SQLRowSetInfoType yRSIType)
		{
			string strRueckgabe=string.Empty;
			Assembly stMe=yAssembly;

			// Resourcename bilden
			string strModulname=string.Empty;
			// The suffix is a dot, a kind marker, the object name and ".sql". For example, a
			// procedure Foo gives ".StoredProcDefFoo.sql", which matches
			// "App.Sql.StoredProcDefFoo.sql".
			switch (yRSIType)
			{
				case SQLRowSetInfoType.SQLSPInfo:
					strModulname=".StoredProcDef"+yRowSetName+".sql";
					break;
				case SQLRowSetInfoType.SQLUserDefinedFunction:
					strModulname=".UDFDef"+yRowSetName+".sql";
					break;
				case SQLRowSetInfoType.SQLTriggerInfo:
					strModulname=".TriggerDef"+yRowSetName+".sql";
					break;
				case SQLRowSetInfoType.SQLViewInfo:
					strModulname=".ViewDef"+yRowSetName+".sql";
					break;
				default:
					// Kinds without a marker, such as tables, use a fresh GUID string as the
					// suffix to match.
					strModulname=Guid.NewGuid().ToString();
					break;
			}
			DebugLogI.WriteLine(SQLDatabaseObjectCollection._logChannel, "SqlRowSetInfoCollection: Hole Klartext für "+yRSIType.ToString()+" "+yRowSetName+" aus Resourcefile "+strModulname+".");
			if (stMe!=null)
			{
				// den vollen Namen finden
				string[] alleNamen=stMe.GetManifestResourceNames();
				string strNameAusAss=string.Empty;
				int iNamenGefunden=0;
				foreach(string stFich in alleNamen)
				{
					if (stFich.EndsWith(strModulname))
					{
						strNameAusAss=stFich;
						iNamenGefunden++;
						DebugLogI.WriteLine(
							SQLDatabaseObjectCollection._logChannel, 
							"SqlRowSetInfoCollection: Resourcefile "+strNameAusAss+" paßt für "+yRSIType.ToString()+" "+yRowSetName+".");												  
					}
				}
				// Exactly one match is required. If two resources in different folders both end
				// with the suffix, nothing is loaded and the result stays empty.
				if (iNamenGefunden==1)
				{
					Stream stresourceStream=stMe.GetManifestResourceStream(strNameAusAss);
					Encoding enUnserEncoding=StringHelpers.UnserEncoding;
					StreamReader strCreateTablesCmd=new StreamReader(stresourceStream,enUnserEncoding);
					StringBuilder strResultableCommands=new StringBuilder();
					string strOneLine;
					while((strOneLine=strCreateTablesCmd.ReadLine())!=null)
					{
						// Each line is rejoined with CRLF whatever line endings the resource used,
						// so the result always ends with CRLF when the file had any lines.
						strResultableCommands.Append(strOneLine+"\r\n");
					}
					strCreateTablesCmd.Close();
					string strResultCreateCommand=strResultableCommands.ToString();
					strRueckgabe=strResultCreateCommand;
					DebugLogI.WriteLine(SQLDatabaseObjectCollection._logChannel, "SqlRowSetInfoCollection: Resourcefile "+strNameAusAss+" erfolgreich geladen.");
				}
				else
				{
					// When nothing matched, the name in this message is empty; when several
					// matched, it is the last one found.
					DebugLogI.WriteLine(SQLDatabaseObjectCollection._logChannel, "SqlRowSetInfoCollection: Resourcefile "+strNameAusAss+" konnte nicht gefunden werden, eventuell nicht als Resource eingebunden?.");
				}
			}
			else
			{
				DebugLogP.WriteLine(SQLDatabaseObjectCollection._logChannel, "SqlRowSetInfoCollection: Es wurde keine Assembly übergeben, daher konnte Resourcefile "+strModulname+" nicht geladen werden.");
			}
			return strRueckgabe;
		}
	}
}
