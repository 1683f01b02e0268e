/*
 * Holds the full-text tables of one parent catalog. The constructor loads the list immediately,
 * and FillListFromDBInfo queries SQLFullTextCatalogTableInfo.GetFullTextCatalogTableInfos with the
 * parent catalog's name on a fresh connection. SetParent lets a cloned catalog take over a cloned
 * collection.
 */
using System;
using System.Data.SqlClient;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Beschreibt eine Datenbank und alle ihre Objekte (nicht eigenständig).
	/// </summary>
	[Serializable()]
	public class SQLFullTextCatalogTableInfoCollection:SQLDatabaseObjectCollection
	{
		private SQLFullTextCatalogInfo	_parentCatalog;

		public SQLFullTextCatalogTableInfoCollection(SQLDatabaseInfo yDBInfo,SQLFullTextCatalogInfo yParentCatalog):base (yDBInfo)
		{
			// The parent must be assigned before the fill is requested, because FillListFromDBInfo
			// reads _parentCatalog.Name.
			this._parentCatalog=yParentCatalog;
			this.EnsureListFilledFromDBInfo();
		}


		protected override bool FillListFromDBInfo()
		{
			bool	erg	=	false;
			// The list is cleared first, so a failed load leaves it empty and not stale.
			this.List.Clear();
			// Uses a local listener: errors are only written to the debug log, and the caller sees
			// the false result.
			ExceptionListener	listener=new ExceptionListener("FillSQLFullTextCatalogTableInfoList");
			try
			{
				SqlConnection	connection	=	this.DatabaseInfo.GetNewConnection(true);
				try
				{
					try
					{
						// alle ftTables des Katalogs holen
						SQLFullTextCatalogTableInfo[]	fttables	=	
							SQLFullTextCatalogTableInfo.GetFullTextCatalogTableInfos(
								this.DatabaseInfo,this._parentCatalog.Name,connection,listener);
						listener.ThrowIfHasCatchedExceptions();

						foreach(SQLFullTextCatalogTableInfo fttable in fttables)
						{
							this.List.Add(fttable);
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
				DebugLogE.WriteLine(SQLDatabaseObjectCollection._logChannel,
					"Fehler:\r\n{0}",listener);
			}
			return erg;
		}

		public void SetParent(SQLFullTextCatalogInfo yParentCatalog)
		{
			// Only changes the parent and does not reload the list.
			this._parentCatalog=yParentCatalog;
		}

		public override SQLDatabaseObjectCollection Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			// The constructor already loads the tables for the old parent's name before
			// CloneIntern copies the source entries in.
			SQLFullTextCatalogTableInfoCollection erg=new SQLFullTextCatalogTableInfoCollection(yNewDatabaseInfo,this._parentCatalog);
			this.CloneIntern (erg);
            return erg;
		}
		public void Add(SQLFullTextCatalogTableInfo yTableInfo)
		{
			this.List.Add(yTableInfo);
		}
		public SQLFullTextCatalogTableInfo AddNew(string yTableName)
		{
			// Creates the entry in memory only, and nothing is sent to the database.
			SQLFullTextCatalogTableInfo erg=new SQLFullTextCatalogTableInfo(this.DatabaseInfo);
			erg.Name=yTableName;
			Add(erg);
			return erg;
		}

		public string[] GetTableNames()
		{
			return GetNames();
		}

		public SQLFullTextCatalogTableInfo	this [string yTableName]
		{
			get
			{
				return (base[yTableName] as SQLFullTextCatalogTableInfo);
			}
		}

		public override string ToString()
		{
			return CommaSeparated.GetList(this);
		}
	}
}
