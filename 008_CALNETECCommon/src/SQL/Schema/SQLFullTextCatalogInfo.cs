/*
 * Models SQL Server full-text catalogs and runs catalog commands against them. Catalog rows are
 * read through SQLFullText.PerformSPHelpFulltextCatalogs, and HandleSPHelpFulltextCatalogsReader
 * turns each row into an instance and filters it by name. GetSQLFullTextCatalogStatusFromDB builds
 * on that lookup. PerformCommandToSQLFullTextCatalog uses the status to choose which SQLFullText
 * catalog or table call to make. Errors are collected on ExceptionListener sub-listeners and not
 * thrown to the caller, so callers must read the returned bool or status together with the
 * listener. Each instance lazily owns a table collection, which queries the database when it is
 * first created.
 */
using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Collections;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Zusammenfassung für SQLFullTextCatalogInfo.
	/// </summary>
	[Serializable()]
	public class SQLFullTextCatalogInfo:SQLDatabaseObject
	{
		#region Private Members

		/// <summary>
		/// Stays empty when the catalog row has a NULL path column.
		/// </summary>
		private string					_path="";
		private int					_ftCatID;
		/// <summary>
		/// Holds Error until a catalog row assigns a status.
		/// </summary>
		private SQLFullTextCatalogStatus	_status=SQLFullTextCatalogStatus.Error;
		/// <summary>
		/// Stays null until FTTables is first read.
		/// </summary>
		private SQLFullTextCatalogTableInfoCollection _fTTables;
		#endregion

		#region	Constructors

		public SQLFullTextCatalogInfo(SQLDatabaseInfo yDBInfo):base(yDBInfo)
		{
		}

		#endregion


		#region	Properties

		public string Path
		{
			get
			{
				return this._path;
			}
			set
			{
				this._path=value;
			}
		}

		public int FtCatID
		{
			get
			{
				return this._ftCatID;
			}
			set
			{
				this._ftCatID=value;
			}
		}

		public SQLFullTextCatalogStatus Status 
		{
			get
			{
				return this._status;
			}
			set
			{
				this._status=value;
			}
		}

		public SQLFullTextCatalogTableInfoCollection FTTables
		{
			get
			{
				// Building the collection triggers a database read of this catalog's tables,
				// because its constructor fills itself. The first access therefore costs a query,
				// and later accesses reuse the same list.
				if (this._fTTables==null)
				{
					this._fTTables=new SQLFullTextCatalogTableInfoCollection(this.DatabaseInfo,this);
				}
				return this._fTTables;
			}
		}
		#endregion


		#region	Static Functions 

		[Obsolete("Besser wäre die Funktion GetFullTextCatalogStatusFromDB")]
		public static bool	FullTextCatalogExists(string yCatalogName,SqlConnection yConnection,ExceptionListener yListener)
		{
			bool	erg	=	false;
			ExceptionListener	ownListener=yListener.NewSubListener("FullTextCatalogExists");
			try
			{
				// A null database info and an empty name give the unfiltered list. The name match
				// is done here and ignores case, so "Docs" finds "DOCS".
				SQLFullTextCatalogInfo[]	catalogInfos=SQLFullTextCatalogInfo.GetFullTextCatalogInfos(null	,"",
					yConnection,ownListener);
				ownListener.ThrowIfHasCatchedExceptions();
				foreach(SQLFullTextCatalogInfo catalogInfo in catalogInfos)
				{
					if (string.Compare(yCatalogName,catalogInfo.Name,true)==0)
					{
						erg	=	true;
						break;
					}
				}
			}
			catch(Exception ex)
			{
				// Both lookup failures and checkpoint throws end here with erg still false, so a
				// failure returns the same value as an absent catalog. Only the listener tells the
				// two apart.
				ownListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return erg;
		}


		public static SQLFullTextCatalogInfo[]	GetFullTextCatalogInfos(SQLDatabaseInfo yParentDBInfo,string yCatalogName,SqlConnection yConnection,
			ExceptionListener yListener)
		{
			ArrayList			catalogInfos=new ArrayList();
			ExceptionListener	ownListener=yListener.NewSubListener("GetExistingFullTextCatalogs");
			try
			{
				// The callback reads the state array by position: [0] is the result list, [1] is
				// the database info given to each new instance, and [2] is the name filter, where
				// "" accepts all rows.
				if(!SQLFullText.PerformSPHelpFulltextCatalogs("",
					new object[]{catalogInfos,yParentDBInfo,yCatalogName},new HandleSqlDataReaderEntryCallback(HandleSPHelpFulltextCatalogsReader),
					yConnection,ownListener))
				{
					// A false return discards any rows already collected. An exception caught
					// below does not clear the list, so the rows read up to that point are
					// returned.
					catalogInfos.Clear();
				}
			}
			catch(Exception ex)
			{
				ownListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			// Always returns a typed array. An empty list gives an empty array, not null.
			return (catalogInfos.ToArray(typeof(SQLFullTextCatalogInfo))as SQLFullTextCatalogInfo[]);
		}

		public static bool PerformCommandToSQLFullTextCatalog(SqlServerConnectionData yConnectionData,string yCatalogName,
			SQLFullTextCatalogCommandType yCommandType,ExceptionListener yListener)
		{
			bool	erg	=	false;

			try
			{
				// Opens a dedicated connection, and the finally block closes it even when the
				// inner call throws.
				SqlConnection	connection	=	new SqlConnection(yConnectionData.ConnectionString);
				connection.Open();
				try
				{
					erg	=	SQLFullTextCatalogInfo.PerformCommandToSQLFullTextCatalog(yCatalogName,yCommandType,connection,yListener);
				}
				finally
				{
					// Forces false whenever the listener reports caught exceptions, even if the
					// inner call returned true.
					if (yListener.HasCatchedExceptions)
					{
						erg=false;
					}
					connection.Close();
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return erg;
		}


		public static bool PerformCommandToSQLFullTextCatalog(string yCatalogName,
			SQLFullTextCatalogCommandType yCommandType,SqlConnection yConnection,
			ExceptionListener yListener)
		{
			bool	erg	=	false;
			ExceptionListener	ownListener=yListener.NewSubListener("SetSQLFullTextCatalogStatusInDB");
			
			try
			{
				// Create and CreateDefault skip the pre-check. This default is not Error, so those
				// two commands always reach the dispatch below.
				SQLFullTextCatalogStatus	statusBefore	=	SQLFullTextCatalogStatus.Leerlauf;

				if(	(yCommandType!=SQLFullTextCatalogCommandType.CreateDefault)
					&&
					(yCommandType!=SQLFullTextCatalogCommandType.Create)
					)
				{
					statusBefore	=	SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
				}
				ownListener.ThrowIfHasCatchedExceptions();

				// A failed status lookup yields Error, and then no command is issued and false is
				// returned. A missing catalog yields GibtsNicht, which is not Error, so each
				// command still reaches its own handling of that case.
				if (statusBefore!=SQLFullTextCatalogStatus.Error)
				{
					if (	(yCommandType==SQLFullTextCatalogCommandType.StartChangeTrackingAndUpdatingIndex)
						||(yCommandType==SQLFullTextCatalogCommandType.StopChangeTrackingAndUpdatingIndex)
						)
					{
						// alle Tabellen abfragen
						SQLFullTextCatalogTableInfo[]	tableInfos=SQLFullTextCatalogTableInfo.GetFullTextCatalogTableInfos(null,yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						// Starts as true, so a catalog with no tables returns true. The && stops
						// the per-table calls after the first failure: with tables A, B and C
						// where B fails, C is not touched and the result is false.
						erg=true;
						foreach(SQLFullTextCatalogTableInfo tableInfo in tableInfos)
						{
							if (yCommandType==SQLFullTextCatalogCommandType.StartChangeTrackingAndUpdatingIndex)
							{
								erg=erg&&SQLFullTextCatalogTableInfo.StartChangeTrackingAndUpdatingIndex(yCatalogName,tableInfo.Name,yConnection,ownListener);
							}
							else if (yCommandType==SQLFullTextCatalogCommandType.StopChangeTrackingAndUpdatingIndex)
							{
								erg=erg&&SQLFullTextCatalogTableInfo.StopChangeTrackingAndUpdatingIndex(yCatalogName,tableInfo.Name,yConnection,ownListener);
							}
							ownListener.ThrowIfHasCatchedExceptions();
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.Create)
					{
						// The status decides the path. GibtsNicht leads to creation, StatusNULL
						// tries a Rebuild first, and any other status means the catalog exists and
						// nothing is done.
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg=false;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=true;
						}
						ownListener.ThrowIfHasCatchedExceptions();

						// Also reached when the Rebuild returned false, so a failed rebuild falls
						// through to creating the catalog.
						if (!erg)
						{
							// feststellen wo die Datenbank liegt (alle logischen Dateien)
							string	dbName						=	SQLDatabaseInfo.GetCurrentDBName(yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
							LogicalFileInfo[]	dbLogFileInfos	=	SqlLogicalFileInfos.GetLogicalFilesOfDb(dbName,yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
							string				fullTextPath	="";
							foreach(LogicalFileInfo logFileInfo in dbLogFileInfos)
							{
								// Takes the first logical file whose status has the DataFile bit.
								// The masked test still matches when other flags are set too.
								if ((logFileInfo.Status&LogicalFileStatusType.DataFile)==LogicalFileStatusType.DataFile)
								{
									fullTextPath=System.IO.Path.GetDirectoryName(logFileInfo.Pfad);
									break;
								}
							}
							// wir nehmen nur das Verzeichnis der Datenbankdaten
							fullTextPath=System.IO.Path.Combine(fullTextPath,"FTData");
							// For a data file at D:\Data\shop.mdf the catalog goes to
							// D:\Data\FTData. If no data file was found, fullTextPath is "" and
							// Combine yields the relative "FTData".
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Create",fullTextPath,yConnection,ownListener);
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.CreateDefault)
					{
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg=false;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=true;
						}
						if (!erg)
						{
							// Same decision as Create, but an empty path is passed and no data
							// directory is looked up.
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Create","",yConnection,ownListener);
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.DeleteIfExists)
					{
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						// A missing catalog counts as success, and no Drop is issued.
						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg	=	true;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							// The Rebuild result is not stored, so erg stays false and the Drop
							// below still runs. Any other existing status also leads to a Drop.
							SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=false;
						}
						if (!erg)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Drop","",yConnection,ownListener);
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.Rebuild)
					{
						erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.StartFullFilling)
					{
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						// A missing catalog returns false without any call. For StatusNULL only a
						// Rebuild is issued, and start_full is not sent in that call.
						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg=false;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"start_full","",yConnection,ownListener);
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.StartIncrementalFilling)
					{
						// Same three-way decision as StartFullFilling, with start_incremental as
						// the command for an existing catalog.
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg=false;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"start_incremental","",yConnection,ownListener);
						}
					}
					else if (yCommandType==SQLFullTextCatalogCommandType.StopFilling)
					{
						SQLFullTextCatalogStatus	status=SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(yCatalogName,yConnection,ownListener);
						ownListener.ThrowIfHasCatchedExceptions();

						if (status==SQLFullTextCatalogStatus.GibtsNicht)
						{
							erg=false;
						}
						else if (status==SQLFullTextCatalogStatus.StatusNULL)
						{
							erg=SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Rebuild","",yConnection,ownListener);
							ownListener.ThrowIfHasCatchedExceptions();
						}
						else
						{
							erg=true;
						}
						// The && sends Stop only when the catalog exists and any rebuild it needed
						// succeeded.
						erg=erg&&SQLFullText.PerformSPFullTextCatalog(yCatalogName,"Stop","",yConnection,ownListener);
					}	
				}
			}
			catch(Exception ex)
			{
				// The returned bool keeps whatever value erg held when the exception arose.
				ownListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			return erg;
		}

		public static SQLFullTextCatalogStatus	GetSQLFullTextCatalogStatusFromDB(string yCatalogName,SqlServerConnectionData yConnectionData,ExceptionListener yListener)
		{
			// Remains Error if opening the connection or the lookup throws.
			SQLFullTextCatalogStatus	erg	=	SQLFullTextCatalogStatus.Error;
			try
			{
				SqlConnection	connection	=	new SqlConnection(yConnectionData.ConnectionString);
				connection.Open();
				try
				{
					erg	=	SQLFullTextCatalogInfo.GetSQLFullTextCatalogStatusFromDB(
										yCatalogName,connection,yListener);
				}
				finally
				{
					connection.Close();
				}
			}
			catch(Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return erg;
		}

		public static SQLFullTextCatalogStatus	GetSQLFullTextCatalogStatusFromDB(string yCatalogName,SqlConnection yConnection,ExceptionListener yListener)
		{
			ExceptionListener	ownListener=yListener.NewSubListener("GetSQLFullTextCatalogStatusFromDB");
			SQLFullTextCatalogStatus	status=SQLFullTextCatalogStatus.Error;
			try
			{					
				// The name filter is applied in the row callback, and only the first matching
				// catalog's status is used.
				SQLFullTextCatalogInfo[]	catalogInfos	
					=	SQLFullTextCatalogInfo.GetFullTextCatalogInfos(null,yCatalogName,yConnection,ownListener);

				ownListener.ThrowIfHasCatchedExceptions();
				if (catalogInfos.Length!=0)
				{
					foreach(SQLFullTextCatalogInfo catalogInfo in catalogInfos)
					{
						// der Status ist nur fuer den einen Katalog gültig
						status=catalogInfo.Status;
						break;
					}
				}
				else
				{
					// An empty result gives GibtsNicht, which separates an absent catalog from a
					// failed lookup (Error).
					status	=	SQLFullTextCatalogStatus.GibtsNicht;
				}
			}
			catch(Exception ex)
			{
				ownListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return status;
		}

		public static string[] GetSQLFulltextCatalogNamesFromDB(SqlConnection yConnection,ExceptionListener yListener)
		{
			ArrayList			catalogNames=new ArrayList();
			ExceptionListener	ownListener=yListener.NewSubListener("GetExistingFullTextCatalogs");
			try
			{
				// The state array holds only the result list. The name callback reads no other
				// entries.
				if(!SQLFullText.PerformSPHelpFulltextCatalogs("",
					new object[]{catalogNames},new HandleSqlDataReaderEntryCallback(HandleSPHelpFulltextCatalogsReaderGetNames),
					yConnection,ownListener))
				{
					catalogNames.Clear();
				}
			}
			catch(Exception ex)
			{
				ownListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return (catalogNames.ToArray(typeof(string))as string[]);
		}


		private static bool HandleSPHelpFulltextCatalogsReader(SqlDataReader yReader,object[] yStates)
		{
			// State layout as set up in GetFullTextCatalogInfos. When the array has two or fewer
			// entries no filter applies.
			ArrayList	catalogInfos=yStates[0]as ArrayList;
			string soll="";
			if (yStates.Length>2)
				soll=yStates[2]as string;

			// An instance is built for every row but added only when the name matches.
			SQLFullTextCatalogInfo	catalogInfo	=	new SQLFullTextCatalogInfo(yStates[1]as SQLDatabaseInfo);
			string	istName=yReader.GetString(1);
			// An empty filter accepts every row. Otherwise the names are compared without regard
			// to case.
			if ((soll=="")||(string.Compare(istName,soll,true)==0))
			{
				catalogInfo.Name		=	istName;
				catalogInfo.FtCatID		=	Convert.ToInt32(yReader[0]);
				if (!yReader.IsDBNull(2))
				{
					catalogInfo.Path=yReader.GetString(2);
				}
				int statusInt=0;
				// A NULL status column is replaced by a fixed fallback code before the cast.
				if (!yReader.IsDBNull(3))
					statusInt		=	Convert.ToInt32(yReader[3]);
				else
					statusInt		=	(int)'a';
				try
				{
					catalogInfo.Status	=	(SQLFullTextCatalogStatus)statusInt;
				}
				catch
				{
					catalogInfo.Status	=SQLFullTextCatalogStatus.Error;
				}
				catalogInfos.Add(catalogInfo);
			}
			// Returns true for every row.
			return true;
		}

		private static bool HandleSPHelpFulltextCatalogsReaderGetNames(SqlDataReader yReader,object[] yStates)
		{
			ArrayList	catalogNames=yStates[0]as ArrayList;

			string istName=yReader.GetString(1);
			catalogNames.Add(istName);
			return true;
		}

		#endregion

		/// <summary>
		/// Copies the scalar fields and deep-clones the table collection into the target database
		/// info. Reading FTTables on the source creates and fills that collection if it does not
		/// exist yet, so cloning can query the database.
		/// </summary>
		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern (yNewObject);
			SQLFullTextCatalogInfo	newCat=yNewObject as SQLFullTextCatalogInfo;
			newCat._ftCatID		=	this._ftCatID;
			newCat._path		=	this._path;
			newCat._status		=	this._status;
			// Tabellen kopieren
			newCat._fTTables=(this.FTTables.Clone(newCat.DatabaseInfo)as SQLFullTextCatalogTableInfoCollection);
			// The cloned collection still points at the source catalog as its parent. SetParent
			// repoints it to the clone, so later refills use the clone's Name.
			newCat._fTTables.SetParent(newCat);
		}

		public override SQLDatabaseObject Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// The instance is built on the target database info first, then CloneIntern copies the
			// state into it.
			SQLFullTextCatalogInfo erg=new SQLFullTextCatalogInfo(yNewDatabaseInfo);
			this.CloneIntern (erg);
			return erg;
		}

		public override string ToString()
		{
			// Forces the table list to load before formatting. The result is "Name: count
			// FTTables:" followed by a line break and the list of tables.
			this.FTTables.EnsureFilled();
			return string.Format("{0}: {1} FTTables:\r\n{2}",
				this.Name,
				this.FTTables.Count,
				this.FTTables);
		}
	}
}
