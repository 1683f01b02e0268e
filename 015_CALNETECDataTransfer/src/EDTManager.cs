/*
 * Exports rows from a SQL Server database into EDT streams (an XmlWriter, a TextWriter, a file or
 * an in-memory table) and imports such streams back, handing the database work to one
 * EDTManagerSql instance. Each export overload wraps its target in an IEDTWriter and calls the
 * IEDTWriter overload, which runs the export in a serializable transaction on a cloned connection.
 * ExportFromTransferDefinition walks a transfer definition's main tables and follows their
 * relations recursively through ExportToTable. The whole walk shares one hashtable of exported row
 * keys and one current manipulation type. Close ends the lifetime sponsoring started in the
 * constructor.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Remoting;
using System.Xml;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal.QueryDef;

using CALNETEC.DataTransfer.Actors;
using CALNETEC.DataTransfer.Primitives;
using CALNETEC.DataTransfer.Transfer;
using CALNETEC.DataTransfer.XML;

namespace CALNETEC.DataTransfer
{
	[Serializable]
	public class EDTManager : MarshalByRefWithLifetimeManagement
	{
		/// <summary>
		/// Gathers the rows of every table written to it into one EDTDataTable named by the
		/// constructor. Manipulation contexts, flushing and closing are ignored, so rows from
		/// different contexts end up in one table with no boundary between them.
		/// </summary>
		[Serializable]
		private class MyTableCombiner : MarshalByRefObject, IEDTWriter, IEDTStream
		{
			public EDTDataTable Table
			{
				get
				{
					return _table;
				}
			}

			public MyTableCombiner(string yTableName)
			{
				_table.TableName = yTableName;
			}

			public void EndWrite()
			{
			}

			public void StartManipulationContext(EDTManipulationInfo yManipulationInfo)
			{
			}

			public void StartUndefinedManipulationsContext()
			{
			}

			/// <summary>
			/// Only the rows are taken from yTable, in the order given; yTable's name is not used,
			/// so the combined table keeps the name passed to the constructor.
			/// </summary>
			public void WriteTable(EDTDataTable yTable)
			{
				foreach (EDTDataRow edtDataRow in yTable.Rows)
				{
					_table.Rows.Add(edtDataRow);
				}
			}

			public void Flush()
			{
			}

			public void Close()
			{
			}

			private EDTDataTable _table = new EDTDataTable();
		}

		private SqlServerConnectionData _connectionDataForExport;

		private EDTManagerSql _managerSql = new EDTManagerSql();

		public EDTManager(SqlServerConnectionData yConnectionData)
		{
			_connectionDataForExport = yConnectionData;
			// The timeout is set on the object returned by Clone rather than on yConnectionData,
			// so the 120-second export timeout stays local to this manager.
			_connectionDataForExport = (SqlServerConnectionData)_connectionDataForExport.Clone();
			_connectionDataForExport.ConnectionTimeOut = 120;
			// Paired with CloseSponsoring in Close, so a caller should call Close when finished
			// with the manager.
			StartSponsoring();
		}

		/// <summary>
		/// The bool result of the inner export is dropped, so a caller sees problems only through
		/// yListener and through a table that may hold fewer rows.
		/// </summary>
		public EDTDataTable ExportData(EDTManipulationType yManipType, string yTableName, UniversalManagerQueryDef yQueryDef, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			MyTableCombiner yWriter = new MyTableCombiner(yTableName);
			ExportData(yManipType, yWriter, yTableName, yQueryDef, yMode, yMapping, yListener);
			yWriter.EndWrite();
			return yWriter.Table;
		}

		/// <summary>
		/// EndWrite runs only when the export returns normally. yClose decides whether the writer
		/// is closed, and it is closed even when the export throws.
		/// </summary>
		public bool ExportData(EDTManipulationType yManipType, XmlWriter yWriter, bool yClose, string yTableName, UniversalManagerQueryDef yQueryDef, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			EDTDataWriter edtdataWriter = new EDTDataWriter(yWriter);
			bool result;
			try
			{
				result = ExportData(yManipType, edtdataWriter, yTableName, yQueryDef, yMode, yMapping, yListener);
				edtdataWriter.EndWrite();
			}
			finally
			{
				if (yClose)
				{
					edtdataWriter.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Behaves like the XmlWriter overload; only the target wrapped by EDTDataWriter differs.
		/// </summary>
		public bool ExportData(EDTManipulationType yManipType, TextWriter yWriter, bool yClose, string yTableName, UniversalManagerQueryDef yQueryDef, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			EDTDataWriter edtdataWriter = new EDTDataWriter(yWriter);
			bool result;
			try
			{
				result = ExportData(yManipType, edtdataWriter, yTableName, yQueryDef, yMode, yMapping, yListener);
				edtdataWriter.EndWrite();
			}
			finally
			{
				if (yClose)
				{
					edtdataWriter.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// File.CreateText creates or overwrites the file. The EDTDataWriter is disposed by the
		/// using block, and the TextWriter is also closed in finally, so the file is closed even if
		/// the export throws.
		/// </summary>
		public bool ExportData(EDTManipulationType yManipType, string yFilePath, string yTableName, UniversalManagerQueryDef yQueryDef, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			bool result = true;
			TextWriter textWriter = File.CreateText(yFilePath);
			try
			{
				using (EDTDataWriter edtdataWriter = new EDTDataWriter(textWriter))
				{
					if (!ExportData(yManipType, edtdataWriter, yTableName, yQueryDef, yMode, yMapping, yListener))
					{
						result = false;
					}
				}
			}
			finally
			{
				textWriter.Close();
			}
			return result;
		}

		public bool ExportData(EDTManipulationType yManipType, IEDTWriter yWriter, string yTableName, UniversalManagerQueryDef yQueryDef, EDTManagerExportMode yMode, EDTManagerMapping yMapping, ExceptionListener yListener)
		{
			// A null mapping is replaced by an empty one, so the export keeps the original column
			// and table names.
			EDTManagerMapping edtmanagerMapping = yMapping;
			if (edtmanagerMapping == null)
			{
				edtmanagerMapping = new EDTManagerMapping();
			}
			bool success = true;
			// Each call opens its own transaction at Serializable isolation. The finally passes
			// success to IfTrueCommitElseRollback, so an exception and a false result from
			// ExportDataSequential end the transaction in the same way.
			SerializableTProvider serializableTProvider = new SerializableTProvider(_connectionDataForExport, IsolationLevel.Serializable);
			try
			{
				success = _managerSql.ExportDataSequential(yManipType, yWriter, yTableName, yQueryDef, serializableTProvider, yMode, edtmanagerMapping, yListener);
			}
			catch (Exception ex)
			{
				// The exception is not rethrown; it is recorded in yListener and turned into a
				// false result.
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				success = false;
			}
			finally
			{
				serializableTProvider.IfTrueCommitElseRollback(success);
			}
			return success;
		}

		/// <summary>
		/// Exceptions from opening the file or importing are recorded in yListener and give false.
		/// The inner call closes the reader through yClose true, and the finally closes it as well.
		/// </summary>
		public bool ImportData(string yFilePath, SerializableTProvider yTProvider, DebugLog.LogChannel yLogChannel, ExceptionListener yListener)
		{
			bool result = false;

			try
			{
				TextReader textReader = File.OpenText(yFilePath);
				try
				{
					if (ImportData(textReader, true, yTProvider, yLogChannel, yListener))
					{
						result = true;
					}
				}
				finally
				{
					textReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return result;
		}

		public bool ImportData(TextReader yReader, bool yClose, SerializableTProvider yTProvider, DebugLog.LogChannel yLogChannel, ExceptionListener yListener)
		{
			// yClose goes to EDTDataReader and also decides whether the reader is closed here
			// after the import, even when the import throws.
			EDTDataReader edtdataReader = new EDTDataReader(yReader, yClose);
			bool result;
			try
			{
				result = ImportData(edtdataReader, yTProvider, yLogChannel, yListener);
			}
			finally
			{
				if (yClose)
				{
					edtdataReader.Close();
				}
			}
			return result;
		}

		public bool ImportData(XmlReader yReader, bool yClose, SerializableTProvider yTProvider, DebugLog.LogChannel yLogChannel, ExceptionListener yListener)
		{
			EDTDataReader edtdataReader = new EDTDataReader(yReader, yClose);
			bool result;
			try
			{
				result = ImportData(edtdataReader, yTProvider, yLogChannel, yListener);
			}
			finally
			{
				if (yClose)
				{
					edtdataReader.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Imports the data in the readstream to the database
		/// </summary>
		public bool ImportData(IEDTReader yReader, SerializableTProvider yTProvider, DebugLog.LogChannel yLogChannel, ExceptionListener yListener)
		{
			return _managerSql.ImportDataSequential(yReader, yTProvider, yLogChannel, yListener);
		}

		/// <summary>
		/// Delegates the check to EDTManagerSql inside the caller's transaction; no transaction is
		/// opened here.
		/// </summary>
		public bool CheckEDTData(DebugLog.LogChannel yLogChannel, IEDTReader yReader, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			return _managerSql.CheckEDTStream(yLogChannel, yReader, yTProvider, yListener);
		}

		public bool ExportFromTransferDefinition(IEDTWriter yWriter, EDTTransferArgs yArgs, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			// Returns false without touching yWriter when there are no args or no definition.
			if (yArgs == null)
			{
				return false;
			}

			if(yArgs.Definition == null)
			{
				return false;
			}

			bool result = true;
			// Collects the errors of the whole export. If it holds any at the end, it is written
			// to the debug log and the result becomes false.
			ExceptionListener exceptionListener = new ExceptionListener("ExportForTransferDefinition");
			try
			{
				new EDTDataTableCollection();
				try
				{
					// The stream always starts with an UpdateOrInsert context. edtmanipulationType
					// then tracks the open context, so ExportToTable starts a new one only when
					// the type changes.
					EDTManipulationInfo edtmanipulationInfo = new EDTManipulationInfo(EDTManipulationType.UpdateOrInsert);
					DebugLog.WriteLine("Starte neuen Manipulationskontext mit Typ {0}.", new object[]
					{
						edtmanipulationInfo.Type
					});
					yWriter.StartManipulationContext(edtmanipulationInfo);

					EDTManipulationType edtmanipulationType = edtmanipulationInfo.Type;
					// Keys of rows already exported, shared by every recursive ExportToTable call.
					// ExportToTable checks it to decide whether a relation still needs to be
					// followed.
					Hashtable htExportedRows = new Hashtable();
					IProgress iprogress = yArgs.Progress;

					// A Progress is created and stored back in yArgs when none was supplied,
					// because ExportToTable reads yArgs.Progress without a null check.
					if (iprogress == null)
					{
						iprogress = new Progress();
						yArgs.Progress = iprogress;
					}

					// One progress step per main table. Each pass pushes a sub-range and pops it
					// in finally, so the count also advances when a table fails.
					iprogress.MaxCount = yArgs.Definition.MainTableEntries.Length;
					iprogress.Count = 0;

					foreach (EDTTransferTableEntry edttransferTableEntry in yArgs.Definition.MainTableEntries)
					{
						if (yArgs.ProgressSink != null)
						{
							yArgs.ProgressSink.SetProgress(iprogress);
						}

						iprogress.PushProgressAndSetMinMaxPercent(true);
						try
						{
							UniversalManagerQueryDef mainTableQueryDef = yArgs.Definition.GetMainTableQueryDef(edttransferTableEntry.Name);
							if (mainTableQueryDef == null)
							{
								// A main table without a query definition throws. The catch below
								// handles it, and the remaining main tables are skipped.
								throw new Exception(string.Format("Für die Haupt-Tabelle {0} wurde keine Abfrage-Bedingung angegeben!!", edttransferTableEntry.Name));
							}

							// Once result is false, && skips ExportToTable for later tables.
							// ThrowIfHasCatchedExceptions turns errors recorded during this table
							// into an exception that leaves the loop.
							result = (result && ExportToTable(0, edttransferTableEntry.Name, yWriter, edttransferTableEntry.FixData, ref edtmanipulationType, yArgs, mainTableQueryDef, edttransferTableEntry.Name, yTProvider, exceptionListener, htExportedRows));
							exceptionListener.ThrowIfHasCatchedExceptions();
						}
						finally
						{
							iprogress.PopProgressAndIncrement();
						}

						if (yArgs.ProgressSink != null)
						{
							yArgs.ProgressSink.SetProgress(iprogress);
						}
					}
				}
				finally
				{
					// EndWrite runs even when the loop throws, so the writer's stream is finished
					// before the error is recorded.
					yWriter.EndWrite();
				}
			}
			catch (Exception ex)
			{
				exceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = false;
			}
			
			if (exceptionListener.HasCatchedExceptions)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new object[]
				{
					exceptionListener
				});
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Exports the rows of yTableName selected by yQueryDef and writes them. For each relation
		/// of the table, it builds a child query joined back to this table and recurses one level
		/// deeper. yDescriptionTillNow grows into a path used in log messages.
		/// yCurrentManipulationType is passed by reference so every level knows which context is
		/// open.
		/// </summary>
		private bool ExportToTable(int yLevel, string yDescriptionTillNow, IEDTWriter yWriter, bool yInFixdataContext, ref EDTManipulationType yCurrentManipulationType, EDTTransferArgs yArgs, UniversalManagerQueryDef yQueryDef, string yTableName, TransactionProvider yTProvider, ExceptionListener yListener, Hashtable yHTExportedRows)
		{
			// Status text is set only for levels below ProgressTableLevel. With ProgressTableLevel
			// 1, only main tables (level 0) report status.
			bool showProgress = yLevel < yArgs.ProgressTableLevel;
			bool result = true;
			ExceptionListener exceptionListener = yListener.NewSubListener("ExportToTable" + yTableName);
			try
			{
				EDTTransferTableEntry table = yArgs.Definition.GetTable(yTableName);
				if (table.ExportData)
				{
					if (showProgress)
					{
						yArgs.Progress.Status = string.Format("Exportiere Daten aus Tabelle {0}...", yTableName);
					}
					if (yArgs.Debug)
					{
						DebugLog.WriteLine("{0}: Exportiere Daten aus Tabelle {1}...", new object[]
						{
							yDescriptionTillNow,
							yTableName
						});
					}
					// The query is cloned by serialization, so anything the export does to the
					// query object does not reach yQueryDef, which is cloned again for each
					// relation.
					UniversalManagerQueryDef queryDef = DeepCloner.CloneWithSerialize<UniversalManagerQueryDef>(yQueryDef);
					EDTManagerMapping mapping = new EDTManagerMapping();
					EDTDataTable edtdataTable = _managerSql.ExportData(table, queryDef, yTProvider, EDTManagerExportMode.AllColumns, mapping, exceptionListener, yHTExportedRows);
					// Fix data passes downward: once a table is fix data, all its descendants are
					// written as UnboundedInsert. All other tables are written as UpdateOrInsert.
					bool isFixData = yInFixdataContext || table.FixData;
					EDTManipulationType edtmanipulationType = (!isFixData) ? EDTManipulationType.UpdateOrInsert : EDTManipulationType.UnboundedInsert;
					// A context starts only when the type changes. Example: an UpdateOrInsert
					// parent with a fix-data child opens UnboundedInsert, and a later non-fix
					// sibling opens UpdateOrInsert again.
					if (edtmanipulationType != yCurrentManipulationType)
					{
						DebugLog.WriteLine("Starte neuen Manipulationskontext mit Typ {0}.", new object[]
						{
							edtmanipulationType
						});
						EDTManipulationInfo edtmanipulationInfo = new EDTManipulationInfo(edtmanipulationType);
						yWriter.StartManipulationContext(edtmanipulationInfo);
						yCurrentManipulationType = edtmanipulationType;
					}
					yWriter.WriteTable(edtdataTable);
					if (table.Relations.Length != 0)
					{
						// The shared progress is reset to this table's relation count, one step
						// per relation.
						yArgs.Progress.MaxCount = table.Relations.Length;
						yArgs.Progress.Count = 0;
						foreach (EDTTransferRelationEntry edttransferRelationEntry in table.Relations)
						{
							yArgs.Progress.PushProgressAndSetMinMaxPercent(true);
							if (yArgs.ProgressSink != null)
							{
								yArgs.ProgressSink.SetProgress(yArgs.Progress);
							}
							try
							{
								// The child query is a fresh clone of this table's query whose
								// standard table is renamed to a random GUID alias. This table is
								// inner-joined under that alias, so the child rows are limited to
								// those matching this table's filter.
								UniversalManagerQueryDef universalManagerQueryDef = DeepCloner.CloneWithSerialize<UniversalManagerQueryDef>(yQueryDef);
								string parentAlias = Guid.NewGuid().ToString("N");
								universalManagerQueryDef.SetStandardTableName(parentAlias);
								// Only the first min(child, parent) field names are paired. With 2
								// parent fields and 3 child fields, 2 equality conditions are
								// built.
								int fieldPairCount = edttransferRelationEntry.ChildTableFieldNames.Length;
								if (edttransferRelationEntry.ParentTableFieldNames.Length < fieldPairCount)
								{
									fieldPairCount = edttransferRelationEntry.ParentTableFieldNames.Length;
								}
								UMQDJoinDefinition umqdjoinDefinition = new UMQDJoinDefinition();
								umqdjoinDefinition.JoinedTableName = yTableName;
								umqdjoinDefinition.JoinedTableAlias = parentAlias;
								UMQDConditionBase joinCondition = null;
								// Builds alias.parentField = childField for each pair and joins
								// the conditions with And.
								for (int j = 0; j < fieldPairCount; j++)
								{
									string parentFieldName = edttransferRelationEntry.ParentTableFieldNames[j];
									string childFieldName = edttransferRelationEntry.ChildTableFieldNames[j];
									UMQDColumnExpression parentColumn = new UMQDColumnExpression(parentAlias, parentFieldName, "");
									UMQDColumnExpression childColumn = new UMQDColumnExpression(childFieldName);
									UMQDConditionBase fieldCondition = new UMQDEqualCondition(parentColumn, childColumn);
									if (joinCondition == null)
									{
										joinCondition = fieldCondition;
									}
									else
									{
										joinCondition = joinCondition.And(fieldCondition);
									}
								}
								// joinCondition is null here when the relation has no field
								// pairs.
								DebugLog.WriteLine("JoinDef für {0} zu {1}, Condition:\r\n{2}", new object[]
								{
									edttransferRelationEntry.ChildTableName,
									yTableName,
									joinCondition.GetDebugString(1)
								});
								umqdjoinDefinition.JoinCondition = joinCondition;
								umqdjoinDefinition.JoinType = UMQDJoinType.Inner;
								universalManagerQueryDef.JoinDefinitions.Insert(umqdjoinDefinition);
								string childDescriptionTillNow = yDescriptionTillNow + string.Format(".{0}[{1}]", edttransferRelationEntry.ChildTableName, CommaSeparated.GetList(edttransferRelationEntry.ParentTableFieldNames));
								bool hasUnexportedRow = false;
								// Builds a key per exported row from the upper-cased child table
								// name plus each parent field value. For example, child Item with
								// value 42 gives ITEM42; a null value appends NULL.
								foreach (EDTDataRow edtdataRow in edtdataTable.Rows)
								{
									string rowKey = edttransferRelationEntry.ChildTableName.ToUpper();
									for (int k = 0; k < fieldPairCount; k++)
									{
										string parentFieldName = edttransferRelationEntry.ParentTableFieldNames[k];
										object fieldValue = edtdataRow.Fields[parentFieldName];
										if (fieldValue != null)
										{
											rowKey += fieldValue.ToString();
										}
										else
										{
											rowKey += "NULL";
										}
									}

									// A row whose key equals the child name plus Guid.Empty's
									// string does not cause the child export.
									string emptyIdKey = edttransferRelationEntry.ChildTableName.ToUpper() + Guid.Empty.ToString();
									// The child table is exported once if at least one row's key
									// is absent from yHTExportedRows; the child query itself is
									// not narrowed to those rows.
									if (!yHTExportedRows.ContainsKey(rowKey) && rowKey != emptyIdKey)
									{
										hasUnexportedRow = true;
									}
								}
								if (hasUnexportedRow)
								{
									// Recursion passes isFixData as the context, the same key
									// table and this level's sub-listener, so a child's errors
									// also mark this level as failed.
									result = (result && ExportToTable(yLevel + 1, childDescriptionTillNow, yWriter, isFixData, ref yCurrentManipulationType, yArgs, universalManagerQueryDef, edttransferRelationEntry.ChildTableName, yTProvider, exceptionListener, yHTExportedRows));
								}
							}
							finally
							{
								yArgs.Progress.PopProgressAndIncrement();
							}
						}
						if (yArgs.ProgressSink != null)
						{
							yArgs.ProgressSink.SetProgress(yArgs.Progress);
						}
					}
				}
				else
				{
					// A table marked not to export is skipped together with all of its relations,
					// and it still counts as success.
					result = true;
					DebugLog.WriteLine("Aus Tabelle {0} sollen keine Daten exportiert werden.", new object[]
					{
						yTableName
					});
				}
			}
			catch (Exception ex)
			{
				exceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
				result = false;
			}
			// An error recorded by a nested call without an exception reaching this level still
			// makes this level return false.
			if (exceptionListener.HasCatchedExceptions)
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Ends the sponsoring started in the constructor, then closes the EDTManagerSql shared by
		/// all imports and exports.
		/// </summary>
		public void Close()
		{
			CloseSponsoring();
			_managerSql.Close();
		}
	}
}
