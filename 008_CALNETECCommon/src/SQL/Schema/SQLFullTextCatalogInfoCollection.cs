/*
 * Holds the full-text catalogs of one database. FillListFromDBInfo loads them on a fresh
 * connection through SQLFullTextCatalogInfo.GetFullTextCatalogInfos. Name lookup, AddNew and
 * cloning sit on top of the base collection.
 */
using System;
using System.Collections;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Beschreibt eine Datenbank und alle ihre Objekte (nicht eigenständig).
	/// </summary>
	[Serializable()]
	public class SQLFullTextCatalogInfoCollection:SQLDatabaseObjectCollection
	{
		public SQLFullTextCatalogInfoCollection(SQLDatabaseInfo yDBInfo):base (yDBInfo)
		{
		}

		public string[] Names
		{
			get
			{
				ArrayList	allNames=new ArrayList();
				// Returns names in list order, and an empty list gives an empty array.
				foreach(SQLFullTextCatalogInfo catInfo in this.List)
				{
					allNames.Add(catInfo.Name);
				}
				return (allNames.ToArray(typeof(string))as string[]);
			}
		}

		protected override bool FillListFromDBInfo()
		{
			bool	erg	=	false;
			// Uses a local listener: errors are written to the debug log and only the false result
			// reaches the caller.
			ExceptionListener	listener=new ExceptionListener("FillList");
			try
			{
				SqlConnection	connection=this.DatabaseInfo.GetNewConnection(true);
				try
				{
					try
					{
						bool isFT=SQLFullText.GetIsFulltextInstalled(connection,listener);
						// When full text is not installed or not enabled for the database, the
						// list is left untouched and the method still reports true.
						if(isFT&&this.DatabaseInfo.IsFulltextEnabled)
						{
							// alle SuchIndexe (incl. Tabellen) holen
							SQLFullTextCatalogInfo[]	ftindexes=	SQLFullTextCatalogInfo.GetFullTextCatalogInfos(this.DatabaseInfo,"",
								connection,listener);
							listener.ThrowIfHasCatchedExceptions();

							// The list is cleared only after the lookup passed its checkpoint, so
							// a failed lookup keeps the previous contents.
							this.List.Clear();
							foreach(SQLFullTextCatalogInfo ftindex in ftindexes)
							{
								this.List.Add(ftindex);
							}
						}
						erg	=	true;
					}
					catch(Exception ex)
					{
						listener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
				finally
				{
					connection.Close();
				}
			}
			catch(Exception ex)
			{
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			if (listener.HasCatchedExceptions)
			{
				DebugLogE.WriteLine(
					SQLDatabaseObjectCollection._logChannel,
					"Fehler bei FillSQLFullTextCatalogInfoList:\r\n{0}",listener);
			}
			return erg;
		}


		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLFullTextCatalogInfoCollection erg=new SQLFullTextCatalogInfoCollection(yNewDatabaseInfo);
			this.CloneIntern (erg);
            return erg;
		}

		public void Add(SQLFullTextCatalogInfo yCatalog)
		{
			this.List.Add(yCatalog);
		}
		public SQLFullTextCatalogInfo AddNew(string yCatalogName)
		{
			// Creates the entry in memory only, and nothing is sent to the database.
			SQLFullTextCatalogInfo erg=new SQLFullTextCatalogInfo(this.DatabaseInfo);
			erg.Name=yCatalogName;
			Add(erg);
			return erg;
		}

		public SQLFullTextCatalogInfo this [string yCatalogName]
		{
			get
			{
				return (base[yCatalogName] as SQLFullTextCatalogInfo);
			}
		}
		public override string ToString()
		{
			return CommaSeparated.GetList(this);
		}
	}
}
