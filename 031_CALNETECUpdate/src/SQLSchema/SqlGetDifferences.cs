/*
 * Compares a current database schema ("Ist") with a target schema ("Soll") and collects what must
 * be created or changed into a separate SQLDatabaseInfo, reachable through Differences.
 * CheckStructureDifferences runs the table, procedure, user-defined function, view and full-text
 * catalog checks in turn. Each found object is a clone of the target object, tagged with a
 * DatabaseObjectDifferenceTag that records whether it is new, why it differs and its current name.
 * Table checks also queue SQL commands (drop index, statistics or constraint, recreate a default)
 * that must run before or after the schema update. The Get... methods then read the collected
 * differences back by table name.
 */
using System;
using System.Collections;
using System.Data.SqlTypes;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Schema;

namespace CALNETEC.Update.SQLSchema
{
	public class SqlGetDifferences
	{
		/// <summary>
		/// Holds every difference found since the last Reset; all check methods add to it and never
		/// remove from it.
		/// </summary>
		private SQLDatabaseInfo _differenceInfo = new SQLDatabaseInfo(string.Empty);

		public SQLDatabaseInfo Differences
		{
			get
			{
				return _differenceInfo;
			}
		}

		public SQLRowSetInfoCollection DifferencesTables
		{
			get
			{
				return Differences.Tables;
			}
		}

		public SQLRowSetInfoCollection DifferencesProcedures
		{
			get
			{
				return Differences.Procedures;
			}
		}

		/// <summary>
		/// Created once and never replaced, so callers holding this collection see it cleared and
		/// refilled by each CheckStructureDifferences.
		/// </summary>
		private PreOrAfterUpdateCommandCollection _preOrAfterUpdateCommands = new PreOrAfterUpdateCommandCollection();


		public SqlGetDifferences()
		{
			this.Reset();
		}

		/// <summary>
		/// Replaces the difference collection with an empty one; CheckStructureDifferences does not
		/// call this, so results from repeated runs accumulate unless Reset is called in between.
		/// </summary>
		public void Reset()
		{
			_differenceInfo = new SQLDatabaseInfo(string.Empty);
		}

		/// <summary>
		/// For each target user-defined function, finds a current one by case-insensitive name; a
		/// match that CheckSingleUDFunction reports as unequal is added with IsNew false, and an
		/// unmatched one is added with IsNew true.
		/// </summary>
		public void CheckUDFDifferencesBetween(SQLDatabaseInfo yIstInfo, SQLDatabaseInfo ySollInfo)
		{
			#region Komplettes Neuanlegen von fehlenden UserDefinedFunctions:

			foreach (SQLRowSetInfo collSollInfo in ySollInfo.UserDefinedFunctions)
			{
				bool found = false;

				foreach (SQLRowSetInfo collIstInfo in yIstInfo.UserDefinedFunctions)
				{
					if (collIstInfo.Name.ToUpper().Equals(collSollInfo.Name.ToUpper()))
					{						
						// CheckSingleUDFunction returns false, so every matched function is
						// recorded here as changed, with the current name kept in the tag.
						if (!this.CheckSingleUDFunction(collIstInfo, collSollInfo))
						{
							SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
							tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(false, "Vorhandene UserDefinedFunction war unterschiedlich.", collIstInfo.Name);
							_differenceInfo.UserDefinedFunctions.Add(tmpInfo);
						}
						found = true;
						break;
					}
				}

				if (found == false)
				{
					SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
					tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neue UserDefinedFunction.", string.Empty);
					_differenceInfo.UserDefinedFunctions.Add(tmpInfo);
				}
			}

			#endregion
		}

		/// <summary>
		/// Same matching as for user-defined functions: procedures are matched by case-insensitive
		/// name, and each one is added either as changed (through CheckSingleProcedure) or as new.
		/// </summary>
		public void CheckProcedureDifferencesBetween(SQLDatabaseInfo yIstInfo, SQLDatabaseInfo ySollInfo)
		{
			#region Komplettes Neuanlegen von fehlenden Prozeduren:

			foreach (SQLRowSetInfo collSollInfo in ySollInfo.Procedures)
			{
				bool found = false;

				foreach (SQLRowSetInfo collIstInfo in yIstInfo.Procedures)
				{
					if (collIstInfo.Name.ToUpper().Equals(collSollInfo.Name.ToUpper()))
					{						
						// CheckSingleProcedure returns false, so each matched procedure lands in
						// the differences as changed.
						if (!this.CheckSingleProcedure(collIstInfo, collSollInfo))
						{
							SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
							tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(false, "Vorhandene StoredProcedure unterschiedlich", collIstInfo.Name);
							_differenceInfo.Procedures.Add(tmpInfo);
						}
						found = true;
						break;
					}
				}

				if (found == false)
				{
					SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
					tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neue Stored Procedure", string.Empty);
					_differenceInfo.Procedures.Add(tmpInfo);
				}
			}

			#endregion
		}

		/// <summary>
		/// Adds target views to Differences.Views tagged as new, keyed on a case-insensitive name
		/// scan of the current views.
		/// </summary>
		public void CheckViewDifferencesBetween(SQLDatabaseInfo yIstInfo, SQLDatabaseInfo ySollInfo)
		{
			#region Komplettes Neuanlegen von fehlenden Views

			foreach (SQLRowSetInfo collSollInfo in ySollInfo.Views)
			{
				bool found = false;

				foreach (SQLRowSetInfo collIstInfo in yIstInfo.Views)
				{
					if (collIstInfo.Name.ToUpper().Equals(collSollInfo.Name.ToUpper()))
					{
						found = false;
						break;
					}
				}

				if (found == false)
				{
					SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
					tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neuer View", string.Empty);
					_differenceInfo.Views.Add(tmpInfo);
				}
			}

			#endregion
		}

		/// <summary>
		/// Compares tables by case-insensitive name; an unmatched target table is cloned whole and
		/// tagged new, while a matched one is cloned and its columns, keys, statistics and foreign
		/// keys are replaced by only the differing parts found by the per-table checks.
		/// </summary>
		public void CheckTableDifferencesBetween(SQLDatabaseInfo yIstInfo, SQLDatabaseInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			#region Komplettes Neuanlegen von fehlenden Tables:

			foreach (SQLRowSetInfo collSollInfo in ySollInfo.Tables)
			{
				bool found = false;

				foreach (SQLRowSetInfo collIstInfo in yIstInfo.Tables)
				{
					if (collIstInfo.Name.ToUpper().Equals(collSollInfo.Name.ToUpper()))
					{
						
						// hier detailliertere Unterscheidungen aufgrund von Merkmalen
						#region Hier detailliertere Unterscheidungen aufgrund von Merkmalen

							SQLColumnInfo[]			columns				= this.CheckColumnsOfSingleTable(collIstInfo, collSollInfo, yCommands);
							// Runs after CheckColumnsOfSingleTable, which may already have removed
							// indexes and the primary key from collIstInfo.Keys; those keys then
							// count as missing here and in CheckPrimaryKey and come back as new.
							List<SQLKeyInfo>		indexNamesInfos		= this.CheckNonPrimaryIndicesOfSingleTable(collIstInfo, collSollInfo, yCommands);
							SQLKeyInfo				primaryKeyInfo		= this.CheckPrimaryKey(collIstInfo, collSollInfo);
							List<SQLStatisticsInfo>	statisticsNamesInfos		= this.CheckStatisticsOfSingleTable(collIstInfo, collSollInfo, yCommands);
							ArrayList				foreignKeyInfos		= this.CheckForeignKeysOfSingleTable(collIstInfo, collSollInfo);

							// The clone keeps the target table's other properties, but its child
							// collections are emptied so that only the differing children added
							// below remain.
							SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(this.Differences);
							tmpInfo.Columns.Clear();			
							tmpInfo.Keys.Clear();
							tmpInfo.Statistics.Clear();
							tmpInfo.ForeignKeys.Clear();
							string reason = string.Empty;

							foreach (SQLColumnInfo columnInfo in columns)
							{
								tmpInfo.Columns.Add(columnInfo);
								// The reason lists the changed child objects, e.g. "Column Name,
								// Key IX_A, ForeignKey FK_B"; the primary key is set on the table
								// but not listed here.
								reason += "Column " + columnInfo.ColumnName + ", ";
							}
							if (primaryKeyInfo != null)
							{
								tmpInfo.Keys.SetPrimaryKey(primaryKeyInfo);
							}
							foreach (SQLKeyInfo keyInfo in indexNamesInfos)
							{
								tmpInfo.Keys.Add(keyInfo);
								reason += "Key " + keyInfo.Name + ", ";
							}
							foreach (SQLForeignKeyInfo foreingKeyInfo in foreignKeyInfos)
							{
								tmpInfo.ForeignKeys.Add(foreingKeyInfo);
								reason += "ForeignKey " + foreingKeyInfo.Name + ", ";
							}
							foreach (SQLStatisticsInfo statisticsInfo in statisticsNamesInfos)
							{
								tmpInfo.Statistics.Add(statisticsInfo);
								reason += "Statistics " + statisticsInfo.Name + ", ";
							}
							// Strips the trailing separator, so "Column A, Key B, " becomes
							// "Column A, Key B"; with no differing children the reason stays
							// empty.
							if (reason.EndsWith(", "))
							{
								reason = reason.Remove(reason.Length - 2, 2);
							}

							// A matched table is added whether or not any child differed; IsNew
							// false and the current table name mark it as an alteration.
							tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(false, reason, collIstInfo.Name);
							this.Differences.Tables.Add(tmpInfo);

							found = true;
							break;

						#endregion
					}
				}

				if (found == false)
				{
					SQLRowSetInfo tmpInfo = (SQLRowSetInfo) collSollInfo.Clone(Differences);
					tmpInfo.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neue Table", string.Empty);
					_differenceInfo.Tables.Add(tmpInfo);
				}
			}

			#endregion
		}

		/// <summary>
		/// Clears the queued commands first so that they reflect only this comparison; tables go
		/// first because the column checks fill the command list and change the current keys that
		/// the later checks read.
		/// </summary>
		public void CheckStructureDifferences(SQLDatabaseInfo yIstInfo, SQLDatabaseInfo ySollInfo)
		{
			this.PreOrAfterUpdateCommands.Clear();
			this.CheckTableDifferencesBetween(yIstInfo, ySollInfo, this.PreOrAfterUpdateCommands);
			this.CheckProcedureDifferencesBetween(yIstInfo, ySollInfo);
			this.CheckUDFDifferencesBetween(yIstInfo, ySollInfo);
			this.CheckViewDifferencesBetween(yIstInfo, ySollInfo);
			this.CheckFTCatalogDifferencesBetween(yIstInfo, ySollInfo);
		}


		#region Fultext

		/// <summary>
		/// For each target full-text catalog, looks up a current one by name; a missing catalog is
		/// cloned whole, while an existing one gets a new catalog carrying only the name plus the
		/// tables that differ. Returns true if anything was added.
		/// </summary>
		public bool CheckFTCatalogDifferencesBetween(SQLDatabaseInfo yIstinfo, SQLDatabaseInfo ySollInfo)
		{
			bool hatFTCatalogDifferences = false;
			foreach (SQLFullTextCatalogInfo fTCatalogInfo in ySollInfo.FullTextCatalogs)
			{
				SQLFullTextCatalogInfo istFTCatalogInfo = yIstinfo.FullTextCatalogs[fTCatalogInfo.Name];
				if (istFTCatalogInfo == null)
				{
					SQLFullTextCatalogInfo differenceCatalog = fTCatalogInfo.Clone(Differences) as SQLFullTextCatalogInfo;
					Differences.FullTextCatalogs.Add(differenceCatalog);
					hatFTCatalogDifferences = true;
				}
				else
				{
					// This name-only catalog is added only when at least one of its tables
					// differs, so unchanged catalogs never appear in the differences.
					SQLFullTextCatalogInfo differenceCatalog = new SQLFullTextCatalogInfo(Differences);					
					differenceCatalog.Name = fTCatalogInfo.Name;
					if (CheckSingleFTCatalogDifferencesBetween(istFTCatalogInfo, fTCatalogInfo, differenceCatalog))
					{
						Differences.FullTextCatalogs.Add(differenceCatalog);
						hatFTCatalogDifferences = true;
					}
				}
			}
			return hatFTCatalogDifferences;
		}

		
		/// <summary>
		/// Works like the catalog check one level down: a missing full-text table is cloned whole,
		/// and an existing one is rebuilt with the target's key index, key column, active flag and
		/// owner but only the columns that differ. Returns true if any table was added to
		/// yDifferenceCatalog.
		/// </summary>
		private bool CheckSingleFTCatalogDifferencesBetween(SQLFullTextCatalogInfo yIstCatalog, SQLFullTextCatalogInfo ySollCatalog, SQLFullTextCatalogInfo yDifferenceCatalog)
		{
			bool hatFTTableDifferences = false;
			foreach (SQLFullTextCatalogTableInfo ftTableInfo in ySollCatalog.FTTables)
			{
				SQLFullTextCatalogTableInfo istFTTableInfo = yIstCatalog.FTTables[ftTableInfo.Name];
				if (istFTTableInfo == null)
				{
					SQLFullTextCatalogTableInfo differenceTable = ftTableInfo.Clone(Differences) as SQLFullTextCatalogTableInfo;
					yDifferenceCatalog.FTTables.Add(differenceTable);
					hatFTTableDifferences = true;
				}
				else
				{
					SQLFullTextCatalogTableInfo differenceTable = new SQLFullTextCatalogTableInfo(Differences);
					differenceTable.Name = ftTableInfo.Name;
					differenceTable.FullTextCatalogName = ySollCatalog.Name;
					differenceTable.FullTextKeyIndexName = ftTableInfo.FullTextKeyIndexName;
					differenceTable.FullTextKeyColID = ftTableInfo.FullTextKeyColID;
					differenceTable.FullTextIndexActive = ftTableInfo.FullTextIndexActive;
					differenceTable.TableOwner = ftTableInfo.TableOwner;
					if (CheckSingleFTTableDifferencesBetween(istFTTableInfo, ftTableInfo, differenceTable))
					{
						yDifferenceCatalog.FTTables.Add(differenceTable);
						hatFTTableDifferences = true;
					}
				}
			}
			return hatFTTableDifferences;
		}

		/// <summary>
		/// Adds target full-text columns that are missing from the current table or whose
		/// BlobTypeColumName differs when compared ignoring case; no other column property is
		/// compared.
		/// </summary>
		private bool CheckSingleFTTableDifferencesBetween(SQLFullTextCatalogTableInfo yIstTable, SQLFullTextCatalogTableInfo ySollTable, SQLFullTextCatalogTableInfo yDifferenceTable)
		{
			bool hatFTTableDifferences = false;

			foreach (SQLFullTextColumnInfo ftTableInfo in ySollTable.Columns)
			{
				SQLFullTextColumnInfo istFTTableInfo = yIstTable.Columns[ftTableInfo.Name];
				// The clone is made before the check so that both branches add the same object;
				// when nothing differs it is simply dropped.
				SQLFullTextColumnInfo differenceColumn = ftTableInfo.Clone(Differences) as SQLFullTextColumnInfo;

				if (istFTTableInfo == null)
				{
					yDifferenceTable.Columns.Add(differenceColumn);
					hatFTTableDifferences = true;
				}
				else
				{
					bool addColumn = false;
					if (string.Compare(ftTableInfo.BlobTypeColumName, istFTTableInfo.BlobTypeColumName, true) != 0)
					{
						addColumn = true;
					}

					if (addColumn)
					{
						yDifferenceTable.Columns.Add(differenceColumn);
						hatFTTableDifferences = true;
					}
				}
			}
			return hatFTTableDifferences;
		}

		#endregion

		/// <summary>
		/// Returns the column names of the table's difference entry, looked up through the
		/// Differences.Tables indexer; an unknown table or one with no changed columns gives an
		/// empty array, never null.
		/// </summary>
		public string[] GetAllChangedOrNewColumnNamesOfTable(string yTableName)
		{
			string[] ret = new string[0];
			ArrayList tmpList = new ArrayList();
			SQLRowSetInfo tableInfo = Differences.Tables[yTableName];

			if (tableInfo != null)
			{
				foreach (SQLColumnInfo columnInfo in tableInfo.Columns)
				{
					tmpList.Add(columnInfo.Name);
				}
			}

			if (tmpList.Count > 0)
			{
				ret = new string[tmpList.Count];
				tmpList.CopyTo(ret);
			}
			return ret;
		}

		/// <summary>
		/// Scans the difference tables and their columns by case-insensitive name and returns the
		/// tag's Reason; it returns an empty string if the table or column is not found or the
		/// column has no DatabaseObjectDifferenceTag. Only the first table with a matching name is
		/// searched.
		/// </summary>
		public string GetChangedOrNewReasonOfColumnOfTable(string yTableName, string yColumnName)
		{
			string ret = string.Empty;

			foreach (SQLRowSetInfo tableInfo in Differences.Tables)
			{
				if (tableInfo.Name.ToUpper() == yTableName.ToUpper())
				{
					foreach (SQLColumnInfo columnInfo in tableInfo.Columns)
					{
						if (columnInfo.Name.ToUpper() == yColumnName.ToUpper())
						{
							if (columnInfo.Tag == null || !(columnInfo.Tag is DatabaseObjectDifferenceTag))
							{
								break;
							}
							ret = ((DatabaseObjectDifferenceTag) columnInfo.Tag).Reason;
							break;
						}
					}
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Same lookup as for column names, but returns the names of the keys recorded for the
		/// table, including a primary key set through SetPrimaryKey if the Keys collection
		/// enumerates it.
		/// </summary>
		public string[] GetAllChangedOrNewIndexNamesOfTable(string yTableName)
		{
			string[] ret = new string[0];
			ArrayList tmpList = new ArrayList();
			SQLRowSetInfo tableInfo = Differences.Tables[yTableName];

			if (tableInfo != null)
			{
				foreach (SQLKeyInfo indexInfo in tableInfo.Keys)
				{
					tmpList.Add(indexInfo.Name);
				}
			}

			if (tmpList.Count > 0)
			{
				ret = new string[tmpList.Count];
				tmpList.CopyTo(ret);
			}
			return ret;
		}

		/// <summary>
		/// Returns the recorded key objects themselves rather than their names, so callers can read
		/// their tags and column lists; the result is empty, not null, when nothing is found.
		/// </summary>
		public SQLKeyInfo[] GetAllChangedOrNewIndexNamesToTableName(string yTableName)
		{
			SQLKeyInfo[] ret = new SQLKeyInfo[0];
			ArrayList tmpList = new ArrayList();
			SQLRowSetInfo tableInfo = Differences.Tables[yTableName];

			if (tableInfo != null)
			{
				foreach (SQLKeyInfo indexInfo in tableInfo.Keys)
				{
					tmpList.Add(indexInfo);
				}
			}

			if (tmpList.Count > 0)
			{
				ret = new SQLKeyInfo[tmpList.Count];
				tmpList.CopyTo(ret);
			}
			return ret;
		}

		/// <summary>
		/// Compares two name lists position by position, ignoring case, so the order matters:
		/// ["A","B"] matches ["a","b"] but not ["B","A"], and lists of different lengths never
		/// match.
		/// </summary>
		private bool FeldListenSindGleich(string[] yFeldListe1, string[] yFeldListe2)
		{
			bool ret = false;

			if (yFeldListe1.Length == yFeldListe2.Length)
			{
				bool result = true;
				for (int position = 0; position < yFeldListe1.Length; position++)
				{
					if (string.Compare(yFeldListe1[position], yFeldListe2[position], true) != 0)
					{
						result = false;
						break;
					}
				}
				ret = result;
			}
			return ret;
		}

		private bool CheckSingleUDFunction(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo)
		{
			return false;
		}

		private bool CheckSingleProcedure(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo)
		{
			return false;
		}

		/// <summary>
		/// Gives the primary key change for one table: the cloned target key if it is new or
		/// differs in name, columns or attributes; an empty-named key with no columns if the target
		/// has none but the current table does; or null if nothing changes.
		/// </summary>
		private SQLKeyInfo CheckPrimaryKey(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo)
		{
			SQLKeyInfo ret = null;

			SQLKeyInfo existingPrimaryKeyInfo = yIstInfo.Keys.GetPrimaryKey();
			SQLKeyInfo expectedPrimaryKeyInfo = ySollInfo.Keys.GetPrimaryKey();

			if (existingPrimaryKeyInfo != null)
			{
				if (expectedPrimaryKeyInfo != null)
				{
					// Names and columns are compared ignoring case, and the column order matters
					// through FeldListenSindGleich; attributes must be exactly equal.
					if (string.Compare(existingPrimaryKeyInfo.Name, expectedPrimaryKeyInfo.Name, true) != 0
						|| (FeldListenSindGleich(existingPrimaryKeyInfo.ColumnNames, expectedPrimaryKeyInfo.ColumnNames) == false)
						|| existingPrimaryKeyInfo.Attributes != expectedPrimaryKeyInfo.Attributes)
					{
						ret = expectedPrimaryKeyInfo.Clone(Differences) as SQLKeyInfo;
						ret.Tag = DatabaseObjectDifferenceTag.CreateTag(false, "Primary Key hat sich geändert", existingPrimaryKeyInfo.Name);
					}
					else
					{
						ret = null;
					}
				}
				else
				{
					#region Den alten löschen, keinen neuen
					// An empty name and empty column lists tell the consumer to drop the old key
					// and create nothing; the old key's name is kept in the tag's
					// ExistingObjectName.
					ret = new SQLKeyInfo(string.Empty, existingPrimaryKeyInfo.Attributes, new string[0], new string[0], this.Differences, yIstInfo.Name);
					ret.Tag = DatabaseObjectDifferenceTag.CreateTag(false, "Den alten löschen, keinen neuen", existingPrimaryKeyInfo.Name);
					#endregion
				}
			}
			else
			{
				if (expectedPrimaryKeyInfo != null)
				{
					ret = expectedPrimaryKeyInfo.Clone(Differences) as SQLKeyInfo;
					ret.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neuer Primary Key", string.Empty);
				}
				else
				{
					ret = null;
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns cloned target columns that are new (IsNew true) or whose CheckSingleColumn
		/// reason is not empty (IsNew false, reason in the tag). It also changes yIstInfo.Keys and
		/// fills yCommands as side effects.
		/// </summary>
		public SQLColumnInfo[] CheckColumnsOfSingleTable(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			ArrayList differences = new ArrayList();

			#region Auf fehlende/veränderte Columns prüfen

			foreach (SQLColumnInfo expectedColumnInfo in ySollInfo.Columns)
			{
				bool found = false;
				foreach (SQLColumnInfo actualColumnInfo in yIstInfo.Columns)
				{
					if (actualColumnInfo.Name.ToUpper().Equals(expectedColumnInfo.Name.ToUpper()))
					{
						string difference = this.CheckSingleColumn(ySollInfo.Name, actualColumnInfo, expectedColumnInfo, yCommands);
						if (difference != string.Empty)
						{
							#region Den Index, der auf diese Column verweist, löschen

							// Any current index or primary key that uses a changed column in its
							// key or included columns is queued for dropping before the update.
							// Non-primary keys get a DROP INDEX command and the primary key an
							// ALTER TABLE DROP CONSTRAINT command.
							List<SQLKeyInfo> keysToDeleteBeforeUpdate = new List<SQLKeyInfo>();
							foreach (SQLKeyInfo keyInfo in yIstInfo.Keys)
							{
								if (!keyInfo.IsPrimary)
								{									
									if (StringHelpers.Contains(actualColumnInfo.Name, keyInfo.ColumnNames) || StringHelpers.Contains(actualColumnInfo.Name, keyInfo.IncludeColumnNames))
									{
										keysToDeleteBeforeUpdate.Add(keyInfo);
										yCommands.Add(new RemoveExistingKeyCommand(ySollInfo.Name, keyInfo.Name, string.Format("Der Index {0} der Tabelle {1} gehört entfernt, weil die Spalte {2} darauf verweist und geändert gehört.", keyInfo.Name, ySollInfo.TableName, actualColumnInfo.Name)));
									}
								}

								if (keyInfo.IsPrimary)
								{
									if (StringHelpers.Contains(actualColumnInfo.Name, keyInfo.ColumnNames) || StringHelpers.Contains(actualColumnInfo.Name, keyInfo.IncludeColumnNames))
									{
										keysToDeleteBeforeUpdate.Add(keyInfo);
										yCommands.Add(new RemoveExistingConstraintCommand(ySollInfo.Name, keyInfo.Name, string.Format("Der Primary Key {0} der Tabelle {1} gehört entfernt, weil die Spalte {2} darauf verweist und geändert gehört.", keyInfo.Name, ySollInfo.TableName, actualColumnInfo.Name)));
									}
								}
							}

							// Removal waits until the loop over yIstInfo.Keys has finished,
							// because that loop enumerates the collection. Removing here also
							// means a key shared by two changed columns is queued only once.
							foreach (SQLKeyInfo deleteKeyInfo in keysToDeleteBeforeUpdate)
							{
								yIstInfo.Keys.Remove(deleteKeyInfo);
							}

							#endregion

							SQLColumnInfo differenceColumn = expectedColumnInfo.Clone(Differences) as SQLColumnInfo;
							differenceColumn.Tag = DatabaseObjectDifferenceTag.CreateTag(false, difference, actualColumnInfo.Name);
							differences.Add(differenceColumn);
						}
						found = true;
						break;
					}
				}
				if (found == false)
				{
					SQLColumnInfo differenceColumn = expectedColumnInfo.Clone(Differences) as SQLColumnInfo;
					differenceColumn.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Column ist neu", string.Empty);
					differences.Add(differenceColumn);
				}
			}

			#endregion

			return differences.ToArray(typeof(SQLColumnInfo)) as SQLColumnInfo[];
		}

		/// <summary>
		/// Builds a comma-separated reason from the type, default, nullability, exact-case name,
		/// precision, scale and identity checks, e.g. "Column Typ, Default Wert". It queues
		/// dropping the existing default constraint and, where the target has a default, recreating
		/// it after the update.
		/// </summary>
		private string CheckSingleColumn(string yTableName, SQLColumnInfo yIstColl, SQLColumnInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			string difference = String.Empty;
			bool hasNeedOfDefaultDropping = false;
			bool needsCreate = false;
			string reasonForDefaultDrop = "";

			bool existsLength = false;
			bool existsLengthAndScale = false;

			// The target column type decides which size values are compared: none, precision only,
			// or precision and scale. A type in none of the three groups leaves both flags false.
			if (SQLUtil.IsNoSizeParameterSqlType(ySollInfo.ColumnTyp))
			{
				existsLength = false;
				existsLengthAndScale = false;
			}
			else if (SQLUtil.IsOneSizeParameterSqlType(ySollInfo.ColumnTyp))
			{
				existsLength = true;
				existsLengthAndScale = false;
			}
			else if (SQLUtil.IsTwoSizeParameterSqlType(ySollInfo.ColumnTyp))
			{
				existsLength = true;
				existsLengthAndScale = true;
			}

			if (yIstColl.ColumnTyp != ySollInfo.ColumnTyp)
			{
				difference += "Column Typ, ";
			}

			DebugLog.WriteLine("TabellenName: " + yIstColl.ColTableName + " " + yIstColl.ColumnName);
			
			// A default is compared only when the target defines one; a target with an empty
			// default never reports a default difference, even if the current column has one.
			if (ySollInfo.ColumnDefaultWert != string.Empty) 
			{				
				if (yIstColl.ColumnDefaultWert != ySollInfo.ColumnDefaultWert)
				{
					hasNeedOfDefaultDropping = true;	
					reasonForDefaultDrop = String.Format("Der DefaultWert der Spalte {0} hat sich geändert.",
						yIstColl.ColumnName);
					needsCreate = true;
					
					difference += "Default Wert, ";
				}
			}


			// Nullability counts only as a change between the two definite states Nullable and
			// NotNullable; any other value on either side is not compared.
			if ((yIstColl.ColumnIsNullAble == SQLColumnNullable.Nullable && ySollInfo.ColumnIsNullAble == SQLColumnNullable.NotNullable)
				|| (yIstColl.ColumnIsNullAble == SQLColumnNullable.NotNullable && ySollInfo.ColumnIsNullAble == SQLColumnNullable.Nullable))
			{
				difference += "Ist Null fähig, ";
			}

			// Unlike the case-insensitive match in the caller, this comparison is exact, so "id"
			// against "ID" is reported as a changed column name.
			if (!yIstColl.ColumnName.Equals(ySollInfo.ColumnName))
			{
				difference += "Spaltenname, ";
			}

			if (existsLength)
			{
				if (yIstColl.ColumnPrecision != ySollInfo.ColumnPrecision)
				{
					difference += "Prezision, ";
				}
				
				if (existsLengthAndScale && yIstColl.ColumnScale != ySollInfo.ColumnScale)
				{				
					difference += "Scale, ";
				}
			}

			if (yIstColl.IsIdentityColumn != ySollInfo.IsIdentityColumn)
			{
				difference += "IsIdentiyColumn, ";
			}

			if (difference.EndsWith(", "))
			{
				difference = difference.Remove(difference.Length - 2, 2);
			}

			// Any other change also forces the current default constraint to be dropped and
			// recreated, since the column is altered with the default in place; a reason set by a
			// changed default is kept.
			if (difference != String.Empty
				&& !hasNeedOfDefaultDropping)
			{
				hasNeedOfDefaultDropping = true;
				reasonForDefaultDrop = String.Format("Da die Spalte {0} verändert werden soll, muß vorher die DefaultConstraint entfernt werden.",
					yIstColl.ColumnName);
				needsCreate = true;
			}

			// The drop is queued only when the current column really has a named default
			// constraint; the recreate below depends only on the target having a default.
			if (hasNeedOfDefaultDropping && !StringHelpers.IsNullOrEmptyTrimmed(yIstColl.ColumnDefaultWertConstraintName))
			{
				yCommands.Add(new RemoveExistingConstraintCommand(yTableName, yIstColl.ColumnDefaultWertConstraintName, reasonForDefaultDrop));
			}

			if (needsCreate && ySollInfo.ColumnDefaultWert != string.Empty)
			{
				yCommands.Add(new CreateNewDefaultConstraintCommand(yTableName, ySollInfo, reasonForDefaultDrop + " Nun gehört die Constraint angelegt."));
			}
			
			return difference;
		
		}

		/// <summary>
		/// Matches foreign keys by case-insensitive FKKeyName and returns cloned target foreign
		/// keys that are new or that differ according to CheckSingleForeignKey, each tagged like
		/// the columns.
		/// </summary>
		private ArrayList CheckForeignKeysOfSingleTable(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo)
		{
			ArrayList differences = new ArrayList();
			#region Auf fehlende/veränderte ForeignKeys prüfen
			foreach (SQLForeignKeyInfo expectedForeignKeyInfo in ySollInfo.ForeignKeys)
			{
				bool found = false;
				foreach (SQLForeignKeyInfo actualForeignKeyInfo in yIstInfo.ForeignKeys)
				{
					if (actualForeignKeyInfo.FKKeyName.ToUpper().Equals(expectedForeignKeyInfo.FKKeyName.ToUpper()))
					{
						string difference = this.CheckSingleForeignKey(actualForeignKeyInfo, expectedForeignKeyInfo);
						if (!difference.Equals(string.Empty))
						{
							SQLForeignKeyInfo differenceForeignKey = expectedForeignKeyInfo.Clone(Differences) as SQLForeignKeyInfo;
							differenceForeignKey.Tag = DatabaseObjectDifferenceTag.CreateTag(false, difference, actualForeignKeyInfo.Name);
							differences.Add(differenceForeignKey);
						}
						found = true;
						break;
					}
				}
				if (found == false)
				{
					SQLForeignKeyInfo differenceForeignKey = expectedForeignKeyInfo.Clone(Differences) as SQLForeignKeyInfo;
					differenceForeignKey.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neuer ForeignKey", string.Empty);
					differences.Add(differenceForeignKey);
				}
			}
			#endregion
			return differences;
		}

		/// <summary>
		/// Compares every foreign key property and lists the differing ones; FKKeyName, the rules
		/// and PKKeySequenz are compared exactly, and the table, column and PKKeyName values
		/// ignoring case.
		/// </summary>
		private string CheckSingleForeignKey(SQLForeignKeyInfo yIstInfo, SQLForeignKeyInfo ySollInfo)
		{
			string ret = string.Empty;
			if (!yIstInfo.FKKeyName.Equals(ySollInfo.FKKeyName))
			{
				ret += "ForeignKey Name, ";
			}
			if (yIstInfo.DeleteRule != ySollInfo.DeleteRule)
			{
				ret += "Delete Rule, ";
			}
			
			if (string.Compare(yIstInfo.FKColumnName, ySollInfo.FKColumnName, true) != 0)
			{
				ret += "ForeignKey Column Name, ";
			}
			if (string.Compare(yIstInfo.FKTableName, ySollInfo.FKTableName, true) != 0)
			{
				ret += "ForeignKey Table Name, ";
			}
			if (string.Compare(yIstInfo.PKColumnName, ySollInfo.PKColumnName, true) != 0)
			{
				ret += "PrimaryKey Column Name, ";
			}
			if (string.Compare(yIstInfo.PKKeyName, ySollInfo.PKKeyName, true) != 0)
			{
				ret += "PrimaryKey Name, ";
			}
			if (yIstInfo.PKKeySequenz != ySollInfo.PKKeySequenz)
			{
				ret += "PrimaryKey Sequenz, ";
			}
			if (string.Compare(yIstInfo.PKTableName, ySollInfo.PKTableName, true) != 0)
			{
				ret += "PrimaryKey Table Name, ";
			}
			if (yIstInfo.UpdateRule != ySollInfo.UpdateRule)
			{
				ret += "Update Rule, ";
			}
			if (ret.EndsWith(", "))
			{
				ret = ret.Remove(ret.Length - 2, 2);
			}
			return ret;
		}

		/// <summary>
		/// Handles only non-primary keys; target indexes are matched to current non-primary keys by
		/// case-insensitive name, so indexes removed earlier by the column check come back here as
		/// "Neuer Index".
		/// </summary>
		private List<SQLKeyInfo> CheckNonPrimaryIndicesOfSingleTable(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			List<SQLKeyInfo> ret = new List<SQLKeyInfo>();

			#region Auf fehlende/veränderte Indizes prüfen
			foreach (SQLKeyInfo expectedKeyInfo in ySollInfo.Keys)
			{
				if (!expectedKeyInfo.IsPrimary)
				{
					bool found = false;
					foreach (SQLKeyInfo actualKeyInfo in yIstInfo.Keys)
					{
						if (!actualKeyInfo.IsPrimary && string.Compare(actualKeyInfo.Name, expectedKeyInfo.Name, true) == 0)
						{
							string difference = this.CheckSingleIndex(actualKeyInfo, expectedKeyInfo);
							if (difference != string.Empty)
							{
								SQLKeyInfo differenceKey = expectedKeyInfo.Clone(Differences) as SQLKeyInfo;
								differenceKey.Tag = DatabaseObjectDifferenceTag.CreateTag(false, difference, actualKeyInfo.Name);
								ret.Add(differenceKey);
							}

							found = true;
							break;
						}
					}
					if (found == false)
					{
						SQLKeyInfo differenceKey = expectedKeyInfo.Clone(Differences) as SQLKeyInfo;
						differenceKey.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neuer Index", string.Empty);
						ret.Add(differenceKey);
					}
				}
			}
			#endregion

			return ret;
		}

		/// <summary>
		/// Matches statistics by case-insensitive name; a changed statistics object is returned and
		/// its current version queued for DROP STATISTICS, while a missing one is returned as new
		/// with no command.
		/// </summary>
		private List<SQLStatisticsInfo> CheckStatisticsOfSingleTable(SQLRowSetInfo yIstInfo, SQLRowSetInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			List<SQLStatisticsInfo> ret = new List<SQLStatisticsInfo>();

			#region Auf fehlende/veränderte Statistiken prüfen
			foreach (SQLStatisticsInfo expectedStatistics in ySollInfo.Statistics)
			{
				bool found = false;
				foreach (SQLStatisticsInfo actualStatistics in yIstInfo.Statistics)
				{
					if (string.Compare(actualStatistics.Name, expectedStatistics.Name, true) == 0)
					{
						string difference = this.CheckSingleStatistics(actualStatistics, expectedStatistics, yCommands);
						if (difference != string.Empty)
						{
							SQLStatisticsInfo differenceKey = expectedStatistics.Clone(Differences) as SQLStatisticsInfo;
							differenceKey.Tag = DatabaseObjectDifferenceTag.CreateTag(false, difference, actualStatistics.Name);
							ret.Add(differenceKey);
							yCommands.Add(new RemoveExistingStatisticsCommand(ySollInfo.Name, actualStatistics.Name, string.Format("Die Statistik {0} der Tabelle {1} gehört entfernt, weil sie geändert gehört.", actualStatistics.Name, ySollInfo.TableName)));
						}

						found = true;
						break;
					}
				}
				if (found == false)
				{
					SQLStatisticsInfo differenceKey = expectedStatistics.Clone(Differences) as SQLStatisticsInfo;
					differenceKey.Tag = DatabaseObjectDifferenceTag.CreateTag(true, "Neue Statistics", string.Empty);
					ret.Add(differenceKey);
				}
			}
			#endregion

			return ret;
		}

		/// <summary>
		/// Lists what differs between two indexes: attributes compared by their string form, key
		/// columns and included columns compared in order ignoring case, and the name compared
		/// exactly.
		/// </summary>
		private string CheckSingleIndex(SQLKeyInfo yIstInfo, SQLKeyInfo ySollInfo)
		{
			string ret = string.Empty;

			if (!yIstInfo.Attributes.ToString().Equals(ySollInfo.Attributes.ToString()))
			{
				ret += "Attribute sind anders, ";
			}

			if (FeldListenSindGleich(yIstInfo.ColumnNames, ySollInfo.ColumnNames) == false)
			{
				ret += "Spalten Namen sind anders, ";
			}

			if (FeldListenSindGleich(yIstInfo.IncludeColumnNames.ToArray(), ySollInfo.IncludeColumnNames.ToArray()) == false)
			{
				ret += "Spalten Namen (Includes) sind anders, ";
			}

			if (yIstInfo.Name != ySollInfo.Name)
			{
				ret += "Key, ";
			}

			if (ret.EndsWith(", "))
			{
				ret = ret.Remove(ret.Length - 2, 2);
			}

			return ret;
		}

		/// <summary>
		/// Compares the column lists in order ignoring case and the name exactly; yCommands is not
		/// used here.
		/// </summary>
		private string CheckSingleStatistics(SQLStatisticsInfo yIstInfo, SQLStatisticsInfo ySollInfo, PreOrAfterUpdateCommandCollection yCommands)
		{
			string ret = string.Empty;
			
			if (FeldListenSindGleich(yIstInfo.Columns.ToArray(), ySollInfo.Columns.ToArray()) == false)
			{
				ret += "Spalten Namen sind anders, ";
			}

			if (yIstInfo.Name != ySollInfo.Name)
			{
				ret += "Statistics, ";
			}

			if (ret.EndsWith(", "))
			{
				ret = ret.Remove(ret.Length - 2, 2);
			}

			return ret;
		}


		#region Commands, die noch vor oder nach einem UPdate

		
		/// <summary>
		/// Filled by CheckStructureDifferences; it holds the drop and create commands the update
		/// must run around the schema changes.
		/// </summary>
		public PreOrAfterUpdateCommandCollection PreOrAfterUpdateCommands
		{
			get
			{
				return _preOrAfterUpdateCommands;
			}
		}

		/// <summary>
		/// Base for SQL commands run around the update; BeforeUpdate defaults to true and decides
		/// which of GetPreUpdateCommands or GetAfterUpdateCommands returns the command.
		/// </summary>
		public abstract class PreOrAfterUpdateCommand
		{
			private string _name = string.Empty;
			private string _reason = string.Empty;
			private bool _beforeUpdate = true;

			public PreOrAfterUpdateCommand(string yName, string yReason)
			{
				this._name = yName;
				this._reason = yReason;
			}

			public string Name
			{
				get
				{
					return _name;
				}
			}

			public string Reason
			{
				get
				{
					return _reason;
				}
			}

			public bool BeforeUpdate
			{
				get
				{
					return _beforeUpdate;
				}
				set
				{
					_beforeUpdate = value;
				}
			}

			/// <summary>
			/// Each command returns one T-SQL batch ending in a GO line, so the batches can be
			/// joined into one script.
			/// </summary>
			public abstract string GetSqlBatchCommand();
		}

		/// <summary>
		/// Attached as Tag to each cloned difference object; IsNew true means the object is absent
		/// in the current database, and ExistingObjectName holds the current name of a changed
		/// object, empty for new ones.
		/// </summary>
		public class DatabaseObjectDifferenceTag
		{
			private bool _isNew = false;
			private string _reason = string.Empty;
			private string _existingObjectName = string.Empty;

			public static DatabaseObjectDifferenceTag CreateTag(bool yIsNew, string yReason, string yExistingObjectName)
			{
				DatabaseObjectDifferenceTag ret = new DatabaseObjectDifferenceTag();
				
				ret._isNew = yIsNew;
				ret._reason = yReason;
				ret._existingObjectName = yExistingObjectName;

				return ret;
			}

			public bool IsNew
			{
				get
				{
					return _isNew;
				}
				set
				{
					_isNew = value;
				}
			}

			public string Reason
			{
				get
				{
					return _reason;
				}
				set
				{
					_reason = value;
				}
			}

			public string ExistingObjectName
			{
				get
				{
					return _existingObjectName;
				}
				set
				{
					_existingObjectName = value;
				}
			}

			/// <summary>
			/// Gives e.g. "Tag:Neu Neue Table " for a new object, the trailing part being the empty
			/// existing name.
			/// </summary>
			public override string ToString()
			{
				return String.Format("Tag:{0} {1} {2}", this.IsNew ? "Neu" : "Nicht neu", this.Reason, this.ExistingObjectName);
			}

		}

		public  class RemoveExistingKeyCommand: PreOrAfterUpdateCommand
		{
			string _tableName = string.Empty;
			
			public RemoveExistingKeyCommand(string yTableName, string yKeyName, string yReason)
				: base(yKeyName, yReason)
			{
				_tableName = yTableName;
			}

			public override string GetSqlBatchCommand()
			{
				// With table "T" and key "IX_A" this yields "DROP INDEX T.IX_A" followed by a GO
				// line.
				return "DROP INDEX " + _tableName + "." + this.Name + "\r\nGO" + "\r\n";
			}

		}

		public  class RemoveExistingStatisticsCommand: PreOrAfterUpdateCommand
		{

			string _tableName = string.Empty;

			public RemoveExistingStatisticsCommand(string yTableName, string yStatisticsName, string yReason)
				: base(yStatisticsName, yReason)
			{
				_tableName = yTableName;
			}

			public override string GetSqlBatchCommand()
			{
				// Gives "DROP STATISTICS table.name" and a GO line, using the table and statistics
				// names passed to the constructor.
				return "DROP STATISTICS " + _tableName + "." + this.Name + "\r\nGO" + "\r\n";
			}

		}

		public class RemoveExistingConstraintCommand: PreOrAfterUpdateCommand
		{
			private string _tableName = "";
			public RemoveExistingConstraintCommand(string yTableName, string yName, string yReason)
				:base(yName, yReason)
			{
				_tableName = yTableName;
			}

			public override string GetSqlBatchCommand()
			{
				// Used both for default constraints and for primary keys, since both are dropped
				// through ALTER TABLE ... DROP CONSTRAINT.
				return " ALTER TABLE " + TableName + " DROP CONSTRAINT " + Name + "\r\nGO" + "\r\n";
			}

			public string TableName
			{
				get
				{
					return _tableName;
				}
			}
		}

		/// <summary>
		/// Recreates a column default after the update, because the old constraint is dropped
		/// beforehand; Name holds the column name.
		/// </summary>
		public class CreateNewDefaultConstraintCommand: PreOrAfterUpdateCommand
		{
			public CreateNewDefaultConstraintCommand(string yTableName, SQLColumnInfo yColumn, string yReason)
				: 	base(yColumn.ColumnName, yReason)
			{
				_columnInfo = yColumn;
				_tableName = yTableName;
				// Marks the command as an after-update command so it runs once the column has been
				// altered.
				this.BeforeUpdate = false;
			}

			private SQLColumnInfo _columnInfo;
            private string _tableName = "";

			public string TableName
			{
				get
				{
					return _tableName;
				}
			}
			public SQLColumnInfo ColumnInfo
			{
				get
				{
					return _columnInfo;
				}
			}

			public override string GetSqlBatchCommand()
			{
				// Brackets are stripped so that they can be used in the constraint name: table
				// "[Orders]" and column "Status" give "DF_Orders_Status".
				string shortTable = TableName;
				shortTable = shortTable.Replace("[", "");
				shortTable = shortTable.Replace("]", "");

                string defaultName = "DF_" + shortTable + "_" + this.Name;

				string defValue = SQLUtil.CreateDefaultValueExpression(this.ColumnInfo);
				// Returns an empty string, not a batch, when SQLUtil produces no default
				// expression for the column.
				if (defValue != string.Empty)
				{
					return  "ALTER TABLE " + this.TableName + " ADD CONSTRAINT " + defaultName + " DEFAULT " +  defValue + " FOR [" + this.ColumnInfo.ColumnName + "]" + "\r\nGO" + "\r\n";
				}
				return "";
			}
		}

		/// <summary>
		/// Keeps commands in the order they were added, and both filters keep that order, so drops
		/// queued for one column stay together.
		/// </summary>
		public  class PreOrAfterUpdateCommandCollection: CollectionBase
		{
			public void Add(object yCommand)
			{
				List.Add(yCommand);
			}

			public void Remove(object yCommand)
			{
				List.Remove(yCommand);
			}

			/// <summary>
			/// Returns only commands whose BeforeUpdate is true; an empty collection gives an empty
			/// array.
			/// </summary>
			public PreOrAfterUpdateCommand[] GetPreUpdateCommands()
			{
				ArrayList ret = new ArrayList();
				foreach (PreOrAfterUpdateCommand command in this.List)
				{
					if (command.BeforeUpdate)
					{
						ret.Add(command);
					}
				}
				return ret.ToArray(typeof(PreOrAfterUpdateCommand)) as PreOrAfterUpdateCommand[];
			}


			/// <summary>
			/// Returns the commands whose BeforeUpdate is false, which in this class are only
			/// CreateNewDefaultConstraintCommand instances.
			/// </summary>
			public PreOrAfterUpdateCommand[] GetAfterUpdateCommands()
			{
				ArrayList ret = new ArrayList();
				foreach (PreOrAfterUpdateCommand command in this.List)
				{
					if (!command.BeforeUpdate)
					{
						ret.Add(command);
					}
				}
				return ret.ToArray(typeof(PreOrAfterUpdateCommand)) as PreOrAfterUpdateCommand[];
			}
		}

		#endregion
	}
}
