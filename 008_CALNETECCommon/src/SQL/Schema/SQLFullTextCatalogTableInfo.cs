/*
 * Models one table inside a full-text catalog and issues per-table full-text commands.
 * GetFullTextTableStati reads three OBJECTPROPERTY flags. StartChangeTrackingAndUpdatingIndex and
 * StopChangeTrackingAndUpdatingIndex use those flags to skip steps that are already in the wanted
 * state before calling SQLFullText.PerformSPFullTextTable. GetFullTextCatalogTableInfos lists a
 * catalog's tables through sp_help_fulltext_tables. Instances carry the row values plus a lazily
 * created column collection.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;


namespace CALNETEC.Common.SQL.Schema
{
	/// <summary>
	/// Zusammenfassung für SQLFullTextCatalogTableInfo.
	/// </summary>
	[Serializable()]
	public class SQLFullTextCatalogTableInfo:SQLDatabaseObject
	{
		#region Private Members
		private string					_tableOwner="";
		private string					_fullTextKeyIndexName="";
		private int						_fullTextKeyColID;
		/// <summary>
		/// Integer copied as read from the table listing, not converted to a bool.
		/// </summary>
		private int						_fullTextIndexActive;
		private	string					_fullTextCatalogName="";

		/// <summary>
		/// Stays null until Columns is first read.
		/// </summary>
		private SQLFullTextColumnInfoCollection	_columns;
		#endregion

		public SQLFullTextCatalogTableInfo(SQLDatabaseInfo yDBInfo):base (yDBInfo)
		{
		}

		public static bool GetFullTextTableStati(string yTableName,ref bool yIsTableFullTextBackgroundUpdateIndexOn,
			ref bool yIsTableFullTextChangeTrackingOn,ref bool yTableHasActiveFulltextIndex,
			SqlConnection yConnection,ExceptionListener yListener)
		{
			bool	erg	=	false;
			SqlCommand	command=null;
			try
			{
				command	=	new SqlCommand();
				command.Connection		=	yConnection;
				// Resolves the table in the current database by name. For database Shop and table
				// Orders this evaluates OBJECT_ID('Shop..Orders'). Each OBJECTPROPERTY result is
				// compared with 1 below.
				command.CommandText		=	
					"declare @curDBName as sysname\r\n"+
					"set @curDBName=DB_NAME()\r\n"+
					"declare @curTableID as int\r\n"+
					"set @curTableID=OBJECT_ID(@curDBName + '..' + @curTableName)\r\n"+
					"select \r\n"+
					"OBJECTPROPERTY(@curTableID,'TableFullTextBackgroundUpdateIndexOn'),\r\n"+
					"OBJECTPROPERTY(@curTableID,'TableFullTextChangeTrackingOn'),\r\n"+
					"OBJECTPROPERTY(@curTableID,'TableHasActiveFulltextIndex')";

				// The size of 128 NVarChar matches the length of a sysname.
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(command.Parameters,"@curTableName",SqlDbType.NVarChar,128,yTableName);

				SqlDataReader	reader=command.E2XExecuteReader();
				try
				{
					// If no row comes back, the ref outputs keep the caller's values. A NULL
					// property makes SqlInt32.Value throw, which is caught below and returns
					// false.
					while(reader.Read())
					{
						yIsTableFullTextBackgroundUpdateIndexOn=reader.GetSqlInt32(0).Value==1;
						yIsTableFullTextChangeTrackingOn=reader.GetSqlInt32(1).Value==1;
						yTableHasActiveFulltextIndex=reader.GetSqlInt32(2).Value==1;
					}
				}
				finally
				{
					reader.Close();
				}
				erg=true;
			}
			catch(Exception ex)
			{
				// The command is passed along so the recorded error includes it.
				yListener.AddExceptionInfo(new ExceptionInfo(ex,command));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(command);
			}
			return erg;
		}

		public static bool StartChangeTrackingAndUpdatingIndex(string yCatalogName,string yTableName,
			SqlConnection yConnection,ExceptionListener yListener)
		{
			bool	erg						=	false;
			bool	isBackgroundOn			=	false;
			bool	isChangeTrackingOn		=	false;
			bool	tableHasFullTextIndex	=	false;

			// The steps run in this order: Activate, start change tracking, update the index, then
			// start background updating. Each step runs only if every earlier one succeeded, and
			// steps whose flag is already on are skipped.
			erg	=	GetFullTextTableStati(yTableName,ref isBackgroundOn,ref isChangeTrackingOn,ref tableHasFullTextIndex,
				yConnection,yListener);
			if (erg)
			{
				// soll einen Fulltextindex ??
				if (!tableHasFullTextIndex)	
					erg	=	SQLFullText.PerformSPFullTextTable("",yTableName,"Activate","",yConnection,yListener);
			}
			if (erg)
			{
				// soll Change-Tracking gestartet werden ?
				if (!isChangeTrackingOn)	
					erg	=	SQLFullText.PerformSPFullTextTable("",yTableName,"start_change_tracking","",yConnection,yListener);
			}
			if (erg)
			{
				// soll der Index geupdatet werden ?
				erg	=	SQLFullText.PerformSPFullTextTable("",yTableName,"update_index","",yConnection,yListener);
			}

			if (erg)
			{
				// soll die Tabelle im Hintergrund mitgeupdatet werden ?
				if (!isBackgroundOn)	
					erg	=	SQLFullText.PerformSPFullTextTable("",yTableName,"Start_background_updateindex","",yConnection,yListener);
			}
			return erg;
		}

		public static bool ActivateFulltextForTable(string yTableName,SqlConnection yConnection,ExceptionListener yListener)
		{
			return (SQLFullText.PerformSPFullTextTable("",yTableName,"Activate","",yConnection,yListener));
		}

		public static bool DeactivateFulltextForTable(string yTableName,SqlConnection yConnection,ExceptionListener yListener)
		{
			return (SQLFullText.PerformSPFullTextTable("",yTableName,"Deactivate","",yConnection,yListener));
		}

		public static bool	StopChangeTrackingAndUpdatingIndex(string yCatalogName,string yTableName,
			SqlConnection yConnection,ExceptionListener yListener)
		{
			bool	erg						=	false;
			bool	isBackgroundOn			=	false;
			bool	isChangeTrackingOn		=	false;
			bool	tableHasFullTextIndex	=	false;

			erg	=	GetFullTextTableStati(yTableName,ref isBackgroundOn,ref isChangeTrackingOn,ref tableHasFullTextIndex,
				yConnection,yListener);

			// Stops the steps in reverse order, background updating before change tracking, and
			// skips each one whose flag is already off. With both flags off the method returns the
			// success of the status read.
			if (erg)
			{
				// soll das Hintergrund-Update der Tabelle gestoppt werden ?
				if (isBackgroundOn)	
					erg	=	SQLFullText.PerformSPFullTextTable(yCatalogName,yTableName,"Stop_background_updateindex","",yConnection,yListener);
			}
			if (erg)
			{
				// soll Change-Tracking gestoppt werden ?
				if (isChangeTrackingOn)
					erg	=	SQLFullText.PerformSPFullTextTable(yCatalogName,yTableName,"stop_change_tracking","",yConnection,yListener);
			}
			return erg;
		}


		public static SQLFullTextCatalogTableInfo[]	GetFullTextCatalogTableInfos(
			SQLDatabaseInfo yParentDBInfo,string yCatalogName,SqlConnection yConnection,ExceptionListener yListener
			)
		{
			ArrayList			tableInfos	=	new ArrayList();
			SqlCommand			command		=	null;
			ExceptionListener	ownListener	=	yListener.NewSubListener("GetFullTextCatalogTableInfos");
			try
			{
				command	=	new SqlCommand();
				command.Connection			=	yConnection;
				// The stored procedure is sp_help_fulltext_tables, called with the catalog name as
				// its only parameter.
				command.CommandType			=	CommandType.StoredProcedure;
				command.CommandText			=	"sp_help_fulltext_tables";
				SqlHelpers.AddSqlParameterWithTypeAndSizeAndValue(command.Parameters,
					"@fulltext_catalog_name",SqlDbType.NVarChar,128,yCatalogName);
				SqlDataReader	reader=command.E2XExecuteReader();
				try
				{
					while(reader.Read())
					{
						SQLFullTextCatalogTableInfo	tableInfo=new SQLFullTextCatalogTableInfo(yParentDBInfo);

						// Columns are mapped by position: owner, table, key index, key column id,
						// active flag, catalog. A NULL in a string column makes GetString throw,
						// and then the rows read so far are still returned.
						tableInfo.TableOwner			=	reader.GetString(0);
						tableInfo.Name					=	reader.GetString(1);
						tableInfo.FullTextKeyIndexName	=	reader.GetString(2);
						tableInfo.FullTextKeyColID		=	Convert.ToInt32(reader[3]);
						tableInfo.FullTextIndexActive	=	Convert.ToInt32(reader[4]);
						tableInfo.FullTextCatalogName	=	reader.GetString(5);

						tableInfos.Add(tableInfo);
					}
				}
				finally
				{
					reader.Close();
				}
			}
			catch(Exception ex)
			{
				ownListener.AddExceptionInfo(new ExceptionInfo(ex,command));
			}
			finally
			{
				TransactionProvider.DisposeIfNotNull(command);
			}
			return (tableInfos.ToArray(typeof(SQLFullTextCatalogTableInfo))as SQLFullTextCatalogTableInfo[]);
		}

		public static bool DefineFullTextTable(string yCatalogName,string yTableName,string yPKName,
			SqlConnection yConnection,ExceptionListener yListener)
		{
			// yPKName is passed as the key index for the new full-text table.
			return	SQLFullText.PerformSPFullTextTable(yCatalogName,yTableName,"Create",yPKName,yConnection,yListener);
		}
		
		public static bool	RemoveFullTextTable(string yCatalogName,string yTableName,SqlConnection yConnection,ExceptionListener yListener)
		{
			return	SQLFullText.PerformSPFullTextTable(yCatalogName,yTableName,"Drop","",yConnection,yListener);
		}

		#region	Properties

		public string TableOwner
		{
			get
			{
				return this._tableOwner;
			}
			set
			{
				this._tableOwner=value;
			}
		}
		public string FullTextKeyIndexName
		{
			get
			{
				return this._fullTextKeyIndexName;
			}
			set
			{
				this._fullTextKeyIndexName=value;
			}
		}
		public	int FullTextKeyColID
		{
			get
			{
				return this._fullTextKeyColID;
			}
			set
			{
				this._fullTextKeyColID=value;
			}
		}
		public	int	FullTextIndexActive
		{
			get
			{
				return this._fullTextIndexActive;
			}
			set
			{
				this._fullTextIndexActive=value;
			}
		}
		public	string	FullTextCatalogName
		{
			get
			{
				return this._fullTextCatalogName;
			}
			set
			{
				this._fullTextCatalogName=value;
			}
		}

		public	SQLFullTextColumnInfoCollection Columns
		{
			get
			{
				if (this._columns==null)
				{
					this._columns=new SQLFullTextColumnInfoCollection(this.DatabaseInfo,this);
				}
				return this._columns;
			}
		}
		#endregion

		/// <summary>
		/// Reading Columns on the source creates that collection if it is missing, then its clone
		/// is bound to the target database info.
		/// </summary>
		protected override void CloneIntern(SQLDatabaseObject yNewObject)
		{
			base.CloneIntern(yNewObject);
			(yNewObject as SQLFullTextCatalogTableInfo)._tableOwner=		this._tableOwner;
			(yNewObject as SQLFullTextCatalogTableInfo)._fullTextKeyIndexName=this._fullTextKeyIndexName;
			(yNewObject as SQLFullTextCatalogTableInfo)._fullTextKeyColID=	this._fullTextKeyColID;
			(yNewObject as SQLFullTextCatalogTableInfo)._fullTextIndexActive=this._fullTextIndexActive;
			(yNewObject as SQLFullTextCatalogTableInfo)._fullTextCatalogName=this._fullTextCatalogName;
			(yNewObject as SQLFullTextCatalogTableInfo)._columns=(this.Columns.Clone(yNewObject.DatabaseInfo)as SQLFullTextColumnInfoCollection);
		}

		public override SQLDatabaseObject	Clone(SQLDatabaseInfo yNewDatabaseInfo)
		{
			SQLFullTextCatalogTableInfo	erg=new SQLFullTextCatalogTableInfo(yNewDatabaseInfo);
			this.CloneIntern (erg);
			return erg;
		}
		
		public override string ToString()
		{
			// Produces one tab-indented line containing the name, the key index name and the
			// column list.
			return string.Format(
				"\tFTTable {0}: PK:{1}, Spalten:{2}\r\n"
				,this.Name,this.FullTextKeyIndexName,
				this.Columns);
		}
	}
}
