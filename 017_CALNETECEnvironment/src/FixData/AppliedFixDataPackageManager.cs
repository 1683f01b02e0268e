using System;
using System.Data.SqlClient;
using System.Text;
using System.Collections;
using System.Data;

using CALNETEC.Environment.Data.FixData;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Schema;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Update.Shared;

namespace CALNETEC.Environment.FixData
{
	/// <summary>
	/// Zuständig für die Verwaltung der bereits applizierten FixDaten.
	/// </summary>
	public class AppliedFixDataPackageManager: MarshalByRefObject
	{															
		private INamedDBConnectionManager _dbConnectionManager;
								
		/// <summary>
		/// Konstruktor, erzeugt einen Manager mit dem übergebenen ConnectionManger.
		/// </summary>
		public AppliedFixDataPackageManager(INamedDBConnectionManager yDBConnectionManager)
		{
			_dbConnectionManager = yDBConnectionManager;
		}														
		/// <summary>
		/// Weist die übergebenen AFDPI als eingespielt zu.
		/// </summary>
		/// <returns>Wurde die AFDPInfo erfolgreich als applied zugewiesen</returns>
		public bool SetApplied(AppliedFixDataPackInfo yNewAFDPInfo, ExceptionListener yListener)
		{
			return InternInsertIntoAppliedFDPs(yNewAFDPInfo, yListener);
		}
						
		/// <summary>
		/// Liefert für die gegebene DB die höchsten AppliedVersions (FDPInfos mit höchster Version für PartitionNamen aus der DB)
		/// </summary>
		public AppliedFixDataPackInfoCollection GetMaximumVersions(string yDBUniqueName, ExceptionListener yListener) 
		{
			return GetMaximumVersions (yDBUniqueName, null, null, yListener);
		}
		/// <summary>
		/// Liefert für die gegebene DB die höchsten AppliedVersions (FDPInfos mit höchster Version für PartitionNamen aus der DB) für die gegebene PartitionNamespace
		/// </summary>
		public AppliedFixDataPackInfoCollection GetMaximumVersions(string yDBUniqueName, PunctatedFixDataPartitionName yPartitionName, ExceptionListener yListener) 
		{
			return GetMaximumVersions (yDBUniqueName, yPartitionName, null, yListener);
		}
		
		/// <summary>
		/// Liefert für die gegebene DB die höchsten AppliedVersions (FDPInfos mit höchster Version für PartitionNamen aus der DB) für die gegebene PartitionNamespace
		/// </summary>
		public AppliedFixDataPackInfoCollection GetMaximumVersions(string yDBUniqueName, string yApplicationCulture, ExceptionListener yListener)
		{
			return GetMaximumVersions (yDBUniqueName, null, yApplicationCulture, yListener);
		}

		/// <summary>
		/// Liefert für die gegebene DB die höchsten AppliedVersions (FDPInfos mit höchster Version für PartitionNamen aus der DB) für die gegebene PartitionNamespace
		/// </summary>
		public AppliedFixDataPackInfoCollection GetMaximumVersions(string yDBUniqueName, PunctatedFixDataPartitionName yPartitionName, string yApplicationCulture, ExceptionListener yListener) 
		{
			return InternSelectAppliedFDPs(yDBUniqueName, yPartitionName, yApplicationCulture, true, yListener);
		}

		/// <summary>
		/// Liefert für die gegebene DB alle applizierten FDPs.
		/// </summary>
		public AppliedFixDataPackInfoCollection GetAppliedFDPInfos(string yDBUniqueName, ExceptionListener yListener) 
		{
			return InternSelectAppliedFDPs(yDBUniqueName, null, null, false, yListener);
		}
		/// <summary>
		/// Liefert für die gegebene DB alle applizierten FDPs für die gegebene PartitionNamespace.
		/// </summary>
		public AppliedFixDataPackInfoCollection GetAppliedFDPInfos(string yDBUniqueName, PunctatedFixDataPartitionName yPartitionName, ExceptionListener yListener)
		{
			return InternSelectAppliedFDPs(yDBUniqueName, yPartitionName, null, false, yListener);
		}

		/// <summary>
		/// Liefert für die gegebene DB alle applizierten FDPs für die gegebene PartitionNamespace und ApplicationCulture.
		/// </summary>
		public AppliedFixDataPackInfoCollection GetAppliedFDPInfos(string yDBUniqueName, PunctatedFixDataPartitionName yPartitionName, string yApplicationCulture, ExceptionListener yListener)
		{
			return InternSelectAppliedFDPs(yDBUniqueName, yPartitionName, yApplicationCulture, false,  yListener);
		}
		/// <summary>
		/// Liefert die intern benutzte DBStruktur dieser Klasse.
		/// </summary>
		public SQLDatabaseInfo GetSollStructure() 
		{
			SQLDatabaseInfo vReturn = new SQLDatabaseInfo("");
			InsertAllTables(vReturn);
			return vReturn;
		}

		private AppliedFixDataPackInfoCollection InternSelectAppliedFDPs(string yDBUniqueName, PunctatedFixDataPartitionName yPartitionName, string yApplicationCulture, bool ySelectMaximumVersions, ExceptionListener yListener) 
		{
			AppliedFixDataPackInfoCollection vReturn = new AppliedFixDataPackInfoCollection();
			// The read runs inside a ReadCommitted transaction so that it sees only committed
			// rows; it is committed when the reader finished and rolled back when anything outside
			// the per-row handler threw.
			ReadCommittedTProvider vAccessProvider = new ReadCommittedTProvider(_dbConnectionManager.GetDBConnectionData(yDBUniqueName), IsolationLevel.ReadCommitted);
			//In diesen HashTable werden PN, AC und Version abgelegt, so daß die Versionen vorangegangener AFDPIs verglichen werden können.
			Hashtable vMaximumVersion = new Hashtable();
			Hashtable vMaximumInfo = new Hashtable();
			ArrayList vMaximumKeys = new ArrayList();
			bool vTransactionCommitted = false;
			SqlCommand vSQLCommand = new SqlCommand();
			try 
			{
				vAccessProvider.ApplyToSQLCommand(vSQLCommand);
				// The column order here must match the GetString/GetGuid/GetDateTime sequence
				// below, which reads by position through vIndex.
				vSQLCommand.CommandText = "SELECT PartitionName, AffectedTableNames, ApplicationCulture, Version, SessionId, Applied from AppliedFDPs";
				StringBuilder vCommandWhereList = new StringBuilder();
				if (yPartitionName != null) 
				{
					if (vCommandWhereList.Length > 0)
						vCommandWhereList.Append(" AND ");
					// This is a prefix match, so "A.B" also selects "A.BC"; IsSubPartitionOf
					// further down drops such rows again.
					vCommandWhereList.Append("PartitionName LIKE @SuchPattern");
					SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@SuchPattern", yPartitionName.Name + "%");
				}
				// A null or empty culture means no culture filter, so rows of every culture are
				// returned.
				if (yApplicationCulture != null && yApplicationCulture != string.Empty) 
				{
					if (vCommandWhereList.Length > 0)
						vCommandWhereList.Append(" AND ");
					vCommandWhereList.Append("ApplicationCulture=@SuchCulture");
					SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@SuchCulture", yApplicationCulture);
				}
				if (vCommandWhereList.Length > 0)
					vSQLCommand.CommandText += " WHERE " + vCommandWhereList.ToString();
				// The ordering groups rows of one culture and partition together, but it does not
				// sort by Version, so the maximum filter below keeps the highest version seen per
				// key, whatever order the rows arrive in.
				vSQLCommand.CommandText += " ORDER BY ApplicationCulture,PartitionName";
				SqlDataReader vDataReader = vSQLCommand.ExecuteReader();
				try 
				{
					while (vDataReader.Read()) 
					{
						// A row that fails to read is recorded in the listener and skipped; the
						// remaining rows are still processed and the overall read still commits.
						try 
						{
							int vIndex = 0;
							string vPartitionName = vDataReader.GetString(vIndex++);
							string vAffectedTableNames = vDataReader.GetString(vIndex++);
							string vApplicationCulture = vDataReader.GetString(vIndex++);
							string vFixDataVersion  = vDataReader.GetString(vIndex++);
							Version vVersion = null;
							try 
							{
								vVersion = new Version(vFixDataVersion);
							} 
							catch 
							{
								vVersion = new Version(0,0,0,0);
							}
							Guid vSessionID = vDataReader.GetGuid(vIndex++);
							DateTime vApplied  = vDataReader.GetDateTime(vIndex++);
							bool yAdd = true;
							if (ySelectMaximumVersions) 
							{
								// The key combines partition name and culture, for example
								// "PN=A.B;AC=de-DE;". The comparison is exact and case-sensitive
								// here, unlike the ToUpper match in FixDataManager.
								string vKeyString = string.Format("PN={0};AC={1};", vPartitionName, vApplicationCulture);
								Version vMaxVersion = vMaximumVersion[vKeyString] as Version;
								// The first row seen for a key sets its maximum, and a later
								// row raises it only when its version is higher.
								if (vMaxVersion == null) 
								{
									vMaximumVersion[vKeyString] = vVersion;
								} 
								else 
								{
									// A row is skipped when it is not higher than the highest
									// version seen so far for its key; a higher row replaces the
									// previously kept one.
									if (vMaxVersion.CompareTo(vVersion) >= 0) 
									{
										yAdd = false;
									}
									else
									{
										vMaximumVersion[vKeyString] = vVersion;
									}
								}
							}
							if (yAdd) 
							{							
								AppliedFixDataPackInfo vNewInfo = new AppliedFixDataPackInfo();
								vNewInfo.ApplicationCulture = vApplicationCulture;
								vNewInfo.Applied = vApplied;
								vNewInfo.AppliingSession = vSessionID;
								vNewInfo.DbUniqueName = yDBUniqueName;
								vNewInfo.PartitionName.Name = vPartitionName;
								vNewInfo.AffectedTableNames = CommaSeparated.ParseList(vAffectedTableNames);
								try 
								{
									vNewInfo.Version = new Version(vFixDataVersion);
								} 
								catch 
								{
									vNewInfo.Version = new Version();
								}
								// This removes the extra matches from the LIKE prefix and keeps
								// only real sub-partitions of the requested name.
								if ((yPartitionName != null) && (!vNewInfo.PartitionName.IsSubPartitionOf (yPartitionName))) 
								{
									yAdd = false;
								}
								if (yAdd) 
								{
									if (ySelectMaximumVersions) 
									{
										string vInfoKey = string.Format("PN={0};AC={1};", vPartitionName, vApplicationCulture);
										if (!vMaximumInfo.ContainsKey(vInfoKey))
											vMaximumKeys.Add(vInfoKey);
										vMaximumInfo[vInfoKey] = vNewInfo;
									}
									else
									{
										vReturn.Add(vNewInfo);
									}
								}
							}
						}
						catch (Exception e)
						{
							yListener.AddExceptionInfo(new ExceptionInfo(e));							
						}
					}
				} 
				finally 
				{
					vDataReader.Close();
				}
				foreach (string vKey in vMaximumKeys)
					vReturn.Add((AppliedFixDataPackInfo)vMaximumInfo[vKey]);
				vTransactionCommitted = true ;
			} 
			catch (Exception e) 
			{				                                     
				yListener.AddExceptionInfo(new ExceptionInfo(e));
			} 
			finally 
			{
				if (vTransactionCommitted == true) 
				{
					vAccessProvider.Commit();
				} 
				else 
				{
					vAccessProvider.Rollback();
				}
			}
			return vReturn;
		}
				
		/// <summary>
		/// Fügt die gegebene AFDPI in die DB ein.
		/// </summary>
		/// <returns>war das Einfügen erfolgreich</returns>
		private bool InternInsertIntoAppliedFDPs(AppliedFixDataPackInfo yFDPInfo, ExceptionListener yListener)
		{
			// The insert runs in its own Serializable transaction, separate from the one that
			// loaded the package data. A failure here therefore leaves the data loaded but
			// unrecorded.
			SerializableTProvider vAccessProvider = new SerializableTProvider(_dbConnectionManager.GetDBConnectionData(yFDPInfo.DbUniqueName), IsolationLevel.Serializable);
			bool vTransactionCommitted = false ;
			try
			{
				SqlCommand vSQLCommand = new SqlCommand();
				vAccessProvider.ApplyToSQLCommand(vSQLCommand);
				vSQLCommand.CommandText = "INSERT INTO AppliedFDPs (ID, PartitionName, AffectedTableNames, ApplicationCulture, Version, SessionId, Applied) VALUES (@NewID, @NewPartitionName, @NewAffectedTableNames, @NewApplicationCulture, @NewVersion, @NewSessionId, @NewApplied)";

				// The parameter name "@NewId" differs in case from "@NewID" in the SQL text.
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewId", Guid.NewGuid());
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewPartitionName", yFDPInfo.PartitionName.Name);
				// The list is cut to 1024 characters to fit the AffectedTableNames column defined
				// below. A longer list is stored truncated, so it may end mid-name.
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewAffectedTableNames", StringHelpers.Left(CommaSeparated.GetList(yFDPInfo.AffectedTableNames), 1024));					
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewApplicationCulture", yFDPInfo.ApplicationCulture);
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewVersion", yFDPInfo.Version.ToString());
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewSessionId", yFDPInfo.AppliingSession);
				SqlHelpers.AddSqlParameterWithValue(vSQLCommand.Parameters, "@NewApplied", yFDPInfo.Applied);

				// The commit happens only when at least one row was inserted. Any exception, or
				// zero affected rows, leads to a rollback and a return of false.
				if (vSQLCommand.ExecuteNonQuery() > 0) 
				{
					vTransactionCommitted = true ;
				}
			}
			catch (Exception e) 
			{		                                     
				yListener.AddExceptionInfo(new ExceptionInfo(e));
			}
			if (vTransactionCommitted == true) 
			{
				vAccessProvider.Commit();
			} 
			else 
			{
				vAccessProvider.Rollback();
			}
			return vTransactionCommitted;
		}

		/// <summary>
		/// Fügt alle benutzen Tabellen zur übergebenen DBStruktur hinzu.
		/// </summary>
		private void InsertAllTables(SQLDatabaseInfo yDatabaseInfo) 
		{
			InsertTableAppliedFDPs(yDatabaseInfo);
		}

		private void InsertTableAppliedFDPs(SQLDatabaseInfo yDatabaseInfo) 
		{
			SQLRowSetInfo vTableInfo = yDatabaseInfo.Tables.AddTable("AppliedFDPs");
			vTableInfo.Columns.Add("ID", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
			vTableInfo.Columns.Add("PartitionName", SQLTypes.sqlNvarchar, 250, SQLColumnNullable.NotNullable);
			// This default lets existing rows or inserts without the column satisfy NOT NULL.
			vTableInfo.Columns.Add("AffectedTableNames", SQLTypes.sqlNvarchar, 1024, SQLColumnNullable.NotNullable).DefaultConstraintTag = "''";
			vTableInfo.Columns.Add("ApplicationCulture", SQLTypes.sqlNvarchar, 10, SQLColumnNullable.NotNullable);
			// Version is stored as text, at most 20 characters, and is parsed back into
			// System.Version when read.
			vTableInfo.Columns.Add("Version", SQLTypes.sqlNvarchar, 20, SQLColumnNullable.NotNullable);
			vTableInfo.Columns.Add("SessionId", SQLTypes.sqlUniqueidentifier, SQLColumnNullable.NotNullable);
			vTableInfo.Columns.Add("Applied", SQLTypes.sqlDatetime, SQLColumnNullable.NotNullable);
										
			// ID is a fresh Guid per insert, so nothing stops the same partition, culture and
			// version from being recorded more than once.
			vTableInfo.Keys.SetPrimaryKey("ID");
			vTableInfo.Keys.AddNonPrimaryKey("IX_AppliedFDP_AppCult", IndexAttributes.Nonclustered, "ApplicationCulture");
			vTableInfo.Keys.AddNonPrimaryKey("IX_AppliedFDPs_PartName", IndexAttributes.Nonclustered, "PartitionName");
		}
	}
}
