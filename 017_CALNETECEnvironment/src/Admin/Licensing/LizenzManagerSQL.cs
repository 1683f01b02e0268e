/*
 * Reads and writes licence holder rows and licence assignment rows in SQL Server, using commands
 * created by the caller's TransactionProvider, and guards each row with a SHA1 checksum of the
 * object's ToString text. Every read rebuilds the object, recomputes the checksum with
 * BuildCheckSum and compares it with the stored CheckSum column; every write stores a freshly
 * computed one. Failures are not thrown to the caller: each method records the exception in the
 * ExceptionListener, writes to DebugLog and returns null, an empty or partial array, or false. The
 * Set methods first look the row up by ID to choose between UPDATE and INSERT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.Web.Security;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;

namespace CALNETEC.Environment.Admin.Licensing {
	/// <summary>
	/// Derives from MarshalByRefObject, so a caller in another AppDomain works with it through a
	/// proxy rather than a copy. It holds no fields; connection and transaction come in with each
	/// call through the provider.
	/// </summary>
	internal class LizenzManagerSQL : MarshalByRefObject {

		/// <summary>
		/// Returns holders in the order the server delivers them, since there is no ORDER BY. A
		/// checksum mismatch throws inside the loop, so reading stops at that row: with rows A, B
		/// (bad checksum), C the result is just [A] and the error goes to the listener. If nothing
		/// was read, the empty array created at the start is returned.
		/// </summary>
		public LizenzHolder[] GetLizenzHolders(TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,Name,DemoStart,CheckSum FROM LizenzHolder";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);

			SqlDataReader lReader = null;
			LizenzHolder[] lHolderArr = new LizenzHolder[0];

			ArrayList lTmpHolderList = new ArrayList();
			LizenzHolder lHolder = null;

			try {
				lReader	= lCommand.ExecuteReader();
				while (lReader.Read()) {
					// The SELECT fixes the ordinals: 0 ID, 1 Name, 2 DemoStart, 3 CheckSum.
					// GetString and GetDateTime throw on a NULL column, which ends the loop
					// through the catch below.
					lHolder = new LizenzHolder(lReader.GetGuid(0),lReader.GetString(1),lReader.GetDateTime(2));
					string lChecksum = BuildCheckSum(lHolder);
					string lChecksumDB =	lReader.GetString(3);
					if (lChecksum != lChecksumDB) {
						DebugLog.WriteLine(string.Format("Checksum inkorrekt for {0} calc:{1} db:{2}",lHolder.Name ,lChecksum,lChecksumDB));						
						throw new Exception("CheckSum für (" + lHolder.Name.TrimEnd() + ") ist nicht korrekt!");
					}
					lTmpHolderList.Add(lHolder);
				}
			}
		
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("GetLizenzHolders() EXCEPTION: " + yEx.Message);
			} 
			finally {
				// The reader is still null when ExecuteReader itself threw, hence the check before
				// closing.
				if (lReader != null) {
					lReader.Close();
				}
			}

			if (lTmpHolderList.Count > 0) {
				lHolderArr = new LizenzHolder[lTmpHolderList.Count];
				lTmpHolderList.CopyTo(0, lHolderArr, 0, lTmpHolderList.Count);
				lTmpHolderList.Clear();
			}

			return lHolderArr;
		}

		/// <summary>
		/// Looks up one holder by ID and returns null when no row matches. Because lHolder is
		/// assigned before the checksum test throws, a row with a wrong checksum is still returned,
		/// and the mismatch shows up only as an entry in the listener.
		/// </summary>
		public LizenzHolder GetLizenzHolder(Guid yID, TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,Name,DemoStart,CheckSum FROM LizenzHolder WHERE ID=@ID";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", yID);

			SqlDataReader lReader = null;
			LizenzHolder lHolder = null;

			try {
				lReader	= lCommand.ExecuteReader();
				
				if (lReader.Read()) {
					lHolder = new LizenzHolder(lReader.GetGuid(0),lReader.GetString(1),lReader.GetDateTime(2));
					string lChecksum = BuildCheckSum(lHolder);
					string lChecksumDB = lReader.GetString(3);
					if (lChecksum != lChecksumDB) {
						DebugLog.WriteLine(string.Format("Checksum inkorrekt for {0} calc:{1} db:{2}",lHolder.Name ,lChecksum,lChecksumDB));						
						throw new Exception("CheckSum für (" + lHolder.Name.TrimEnd() + ") ist nicht korrekt!");
					}						
				}
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				// The log names the holder if the row was already read, otherwise the ID that was
				// asked for.
				if (lHolder != null)
					DebugLog.WriteLine("GetLizenzHolder" + lHolder.Name + ") EXCEPTION: " + yEx.Message);
				else
					DebugLog.WriteLine("GetLizenzHolder " + yID.ToString() + ") EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			return lHolder;
		}

		/// <summary>
		/// Same lookup by Name instead of ID, with the same rules: null when nothing matches, and a
		/// mismatched row is still returned with the error only in the listener. If several rows
		/// share the name, only the first one read is used.
		/// </summary>
		public LizenzHolder GetLizenzHolder(string yName, TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,Name,DemoStart,CheckSum FROM LizenzHolder WHERE Name=@Name";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@Name", yName);

			SqlDataReader lReader = null;
			LizenzHolder lHolder = null;

			try {
				lReader	= lCommand.ExecuteReader();
				if (lReader.Read()) {
					lHolder = new LizenzHolder(lReader.GetGuid(0),lReader.GetString(1),lReader.GetDateTime(2));
					string lChecksum = BuildCheckSum(lHolder);
					string lChecksumDB = lReader.GetString(3);
					if (lChecksum != lChecksumDB) {
						DebugLog.WriteLine(string.Format("Checksum inkorrekt for {0} calc:{1} db:{2}",lHolder.Name ,lChecksum,lChecksumDB));						
						throw new Exception("CheckSum für (" + lHolder.Name.TrimEnd() + ") ist nicht korrekt!");
					}						
				}
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				if (lHolder != null)
					DebugLog.WriteLine("GetLizenzHolder" + lHolder.Name + ") EXCEPTION: " + yEx.Message);
				else
					DebugLog.WriteLine("GetLizenzHolder " + yName + ") EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			return lHolder;
		}		

		/// <summary>
		/// Upserts a holder. The lookup by ID decides the statement: a found row means UPDATE, and
		/// no row (or a lookup that failed before reading one) means INSERT. GetLizenzHolder
		/// returns a row even when its checksum is wrong, so such a row is updated and gets a new
		/// checksum. Returns true only when exactly one row was affected.
		/// </summary>
		public bool SetLizenzHolder(LizenzHolder yHolder, TransactionProvider yProvider, ExceptionListener yListener) {

			LizenzHolder lHolder = GetLizenzHolder(yHolder.ID, yProvider, yListener);			

			String lSQLText = "";

			if (lHolder != null) {
				lSQLText = "UPDATE LizenzHolder SET Name = @Name, DemoStart = @DemoStart, CheckSum = @CheckSum WHERE ID=@ID";
			}
			else {
				lSQLText = "INSERT INTO LizenzHolder (Name,DemoStart,CheckSum,ID) VALUES (@Name,@DemoStart,@CheckSum,@ID)";
				// On insert there is no stored holder, so the incoming one supplies the ID; on
				// update the IDs match anyway, because the lookup used yHolder.ID.
				lHolder = yHolder;
			}

			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@Name", yHolder.Name);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@DemoStart", yHolder.DemoStart);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@CheckSum", BuildCheckSum(yHolder));
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", lHolder.ID);

			int lResult = 0;

			try {
				lResult = lCommand.ExecuteNonQuery();
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("SetLizenzHolder: " + lHolder.Name + ") EXCEPTION: " + yEx.Message);
			} 

			return (lResult == 1);
		}


		/// <summary>
		/// Deletes one holder by ID and returns true only when exactly one row was removed. An
		/// unknown ID affects 0 rows and yields false without any listener entry. Assignment rows
		/// with that HolderID are not touched here.
		/// </summary>
		public bool RemoveLizenzHolder(Guid yID, TransactionProvider yProvider, ExceptionListener yListener) {

			String lSQLText = "DELETE FROM LizenzHolder WHERE ID=@ID";

			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", yID);

			int lResult = 0;

			try {
				lResult = lCommand.ExecuteNonQuery();
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("RemoveLizenzHolder: () EXCEPTION: " + yEx.Message);
			} 

			return (lResult == 1);
		}

		/// <summary>
		/// Clears both tables. Assignments are deleted first so that no assignment row is left with
		/// a HolderID whose holder is gone. Both statements share one command; if the first throws,
		/// the second never runs and the result is false.
		/// </summary>
		public bool RemoveAllLizenzHolders(TransactionProvider yProvider, ExceptionListener yListener)
        {
			bool lResult = false;
			try
			{

				SqlCommand lCommand = yProvider.NewSqlCommand("DELETE FROM LizenzAssignment");
				lCommand.ExecuteNonQuery();
				lCommand.CommandText = "DELETE FROM LizenzHolder";
				lCommand.ExecuteNonQuery();
				lResult = true;
			}
			catch (Exception yEx)
			{
				lResult = false;
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("RemoveLizenzHolders: () EXCEPTION: " + yEx.Message);
			}
			return lResult;
		}

		/// <summary>
		/// Returns the assignments of one holder, or every assignment when yHolderID is Guid.Empty,
		/// because the WHERE clause is then left off. Unlike the single-row readers, a checksum
		/// mismatch here raises no error: the row is simply left out. Rows whose Item is present
		/// and flagged IsUngueltig are also left out. Any exception clears the list, so the result
		/// is then an empty array and never a partial one.
		/// </summary>
		public LizenzAssignment[] GetLizenzAssignments(Guid yHolderID, TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,HolderID,ItemID,MaxUsers,UsageFrom,UsageUntil,CheckSum,Parameters,CanDeactivate,Deactivated FROM LizenzAssignment";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);

			if (yHolderID != Guid.Empty) {
				lCommand.CommandText += " WHERE HolderID=@HolderID";
				SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@HolderID", yHolderID);
			}

			SqlDataReader lReader = null;
			LizenzAssignment lAssignment = null;

			List<LizenzAssignment> lAssignmentList = new List<LizenzAssignment>();
			try {
				lReader	= lCommand.ExecuteReader();
				while (lReader.Read()) {					
					// Dates and Parameters start at defaults because their columns may be NULL:
					// UsageFrom stays DateTime.MinValue and UsageUntil stays DateTime.MaxValue
					// unless the row holds a value. Ordinals follow the SELECT: 3 MaxUsers, 4
					// UsageFrom, 5 UsageUntil, 6 CheckSum, 7 Parameters, 8 CanDeactivate, 9
					// Deactivated.
					lAssignment = new LizenzAssignment(lReader.GetGuid(0),lReader.GetGuid(1),lReader.GetGuid(2), lReader.GetInt32(3),
                                                        DateTime.MinValue, DateTime.MaxValue, "", lReader.GetBoolean(8), lReader.GetBoolean(9));
						
					if (!lReader.IsDBNull(4))
						lAssignment.UsageFrom = lReader.GetDateTime(4);
					if (!lReader.IsDBNull(5))
						lAssignment.UsageUntil = lReader.GetDateTime(5);
					if (!lReader.IsDBNull(7))
						lAssignment.Parameters = lReader.GetString(7);

					// The checksum is taken only after the nullable fields are set, so it hashes
					// the fully loaded object.
					if (BuildCheckSum(lAssignment) == lReader.GetString(6)) {
						bool lAdd = true;
						if (lAssignment.Item != null && lAssignment.Item.IsUngueltig) {
							lAdd = false;
						}
						if (lAdd) {
							lAssignmentList.Add(lAssignment);
						}
					}
				}
			}
				
			catch (Exception yEx) {
				lAssignmentList.Clear();
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("GetLizenzAssignment() EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			return lAssignmentList.ToArray();
		}

		/// <summary>
		/// Finds the assignment that links one holder to one item, or returns null when none
		/// exists. As in GetLizenzHolder, a row with a wrong checksum is still returned because
		/// lAssignment is set before the check throws; the error goes only to the listener.
		/// </summary>
		public LizenzAssignment GetLizenzAssignment(Guid yHolderID, Guid yItemID, TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,HolderID,ItemID,MaxUsers,UsageFrom,UsageUntil,CheckSum,Parameters,CanDeactivate,Deactivated FROM LizenzAssignment WHERE HolderID=@HolderID AND ItemId=@ItemID";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@HolderID", yHolderID);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ItemID", yItemID);

			SqlDataReader lReader = null;
			LizenzAssignment lAssignment = null;

			try {
				lReader	= lCommand.ExecuteReader();
				if (lReader.Read()) {
					lAssignment = new LizenzAssignment(lReader.GetGuid(0),lReader.GetGuid(1),lReader.GetGuid(2), lReader.GetInt32(3),DateTime.MinValue, DateTime.MaxValue,"",lReader.GetBoolean(8), lReader.GetBoolean(9));
					
					if (!lReader.IsDBNull(4))
						lAssignment.UsageFrom = lReader.GetDateTime(4);
					if (!lReader.IsDBNull(5))
						lAssignment.UsageUntil = lReader.GetDateTime(5);
					if (!lReader.IsDBNull(7))
						lAssignment.Parameters = lReader.GetString(7);

					string lChecksum = BuildCheckSum(lAssignment);
					string lChecksumDB =	lReader.GetString(6);
					if (lChecksum != lChecksumDB) {
						DebugLog.WriteLine(string.Format("Checksum inkorrekt for {0} calc:{1} db:{2}",lAssignment.Item,lChecksum,lChecksumDB));
						throw new Exception("CheckSum für (" + lAssignment.ID.ToString() + ") ist nicht korrekt!");
					}						
				}
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("GetLizenzAssignment() EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			return lAssignment;
		}

		/// <summary>
		/// Same lookup by assignment ID. Here missing dates default to SqlDateTime.MinValue.Value
		/// and SqlDateTime.MaxValue.Value (1753-01-01 and 9999-12-31 23:59:59.997), not to the
		/// DateTime.MinValue and DateTime.MaxValue that the other readers use.
		/// </summary>
		public LizenzAssignment GetLizenzAssignment(Guid yID, TransactionProvider yProvider, ExceptionListener yListener) {

			string lSQLText = "SELECT ID,HolderID,ItemID,MaxUsers,UsageFrom,UsageUntil,CheckSum,Parameters,CanDeactivate,Deactivated FROM LizenzAssignment WHERE ID=@ID";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", yID);

			SqlDataReader lReader = null;
			LizenzAssignment lAssignment = null;

			try {
				lReader	= lCommand.ExecuteReader();
				if (lReader.Read()) {
				    lAssignment = new LizenzAssignment(lReader.GetGuid(0),lReader.GetGuid(1),lReader.GetGuid(2), lReader.GetInt32(3),SqlDateTime.MinValue.Value, SqlDateTime.MaxValue.Value,"",lReader.GetBoolean(8), lReader.GetBoolean(9));
					
					if (!lReader.IsDBNull(4))
						lAssignment.UsageFrom = lReader.GetDateTime(4);
					if (!lReader.IsDBNull(5))
						lAssignment.UsageUntil = lReader.GetDateTime(5);
					if (!lReader.IsDBNull(7))
						lAssignment.Parameters = lReader.GetString(7);

					string lChecksum = BuildCheckSum(lAssignment);
					string lChecksumDB =	lReader.GetString(6);
					if (lChecksum != lChecksumDB) {
						DebugLog.WriteLine(string.Format("Checksum inkorrekt for {0} calc:{1} db:{2}",lAssignment.Item,lChecksum,lChecksumDB));						
						throw new Exception("CheckSum für (" + lAssignment.ID.ToString() + ") ist nicht korrekt!");
					}						
				}
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("GetLizenzAssignment() EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			return lAssignment;
		}
		
		/// <summary>
		/// Upserts an assignment: the lookup by ID picks UPDATE when a row exists and INSERT
		/// otherwise. Every column value comes from yAssignment, and the method returns true only
		/// when exactly one row was affected.
		/// </summary>
		public bool SetLizenzAssignment(LizenzAssignment yAssignment, TransactionProvider yProvider, ExceptionListener yListener) {

			LizenzAssignment lAssignment = GetLizenzAssignment(yAssignment.ID, yProvider, yListener);			

			String lSQLText = "";

			if (lAssignment != null) {
				lSQLText = "UPDATE LizenzAssignment SET HolderID = @HolderID, ItemID = @ItemID, MaxUsers=@MaxUsers, UsageFrom=@UsageFrom, UsageUntil=@UsageUntil, CheckSum = @CheckSum, Parameters = @Parameters, CanDeactivate = @CanDeactivate, Deactivated = @Deactivated WHERE ID=@ID";
			}
			else {
				lSQLText = "INSERT INTO LizenzAssignment (HolderID,ItemID,MaxUsers,UsageFrom,UsageUntil,CheckSum,Parameters,CanDeactivate,Deactivated,ID) VALUES (@HolderID,@ItemID,@MaxUsers,@UsageFrom,@UsageUntil,@CheckSum,@Parameters,@CanDeactivate,@Deactivated,@ID)";
			}

			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@HolderID", yAssignment.HolderID);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ItemID", yAssignment.ItemID);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@MaxUsers", yAssignment.MaxUsers);
			
			// The SqlDateTime range starts at 1753-01-01, so any value at or below
			// SqlDateTime.MinValue is written as that minimum. Example: DateTime.MinValue
			// (0001-01-01) is stored as 1753-01-01.
			if (yAssignment.UsageFrom.CompareTo(SqlDateTime.MinValue.Value) <= 0)
				SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@UsageFrom", SqlDateTime.MinValue.Value);
			else 
				SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@UsageFrom", yAssignment.UsageFrom);

			// UsageUntil is clamped at the same lower bound only; values above it,
			// DateTime.MaxValue included, are passed through unchanged.
			if (yAssignment.UsageUntil.CompareTo(SqlDateTime.MinValue.Value) <= 0)
				SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@UsageUntil", SqlDateTime.MinValue.Value);
			else 
				SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@UsageUntil", yAssignment.UsageUntil);

			// The checksum hashes yAssignment as it was passed in, without the date clamping done
			// above.
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@CheckSum", BuildCheckSum(yAssignment));
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@Parameters", yAssignment.Parameters);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@CanDeactivate", yAssignment.CanDeactivate);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@Deactivated", yAssignment.Deactivated);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", yAssignment.ID);
			
			int lResult = 0;

			try {
				lResult = lCommand.ExecuteNonQuery();
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("SetLizenzAssignment: " + yAssignment.ID.ToString() + ") EXCEPTION: " + yEx.Message);
			} 

			return (lResult == 1);
		}

		/// <summary>
		/// Deletes one assignment by ID. An unknown ID affects 0 rows and yields false without any
		/// listener entry.
		/// </summary>
		public bool RemoveLizenzAssignment(Guid yID, TransactionProvider yProvider, ExceptionListener yListener) {

			String lSQLText = "DELETE FROM LizenzAssignment WHERE ID=@ID";

			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);
			SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", yID);

			int lResult = 0;

			try {
				lResult = lCommand.ExecuteNonQuery();
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("RemoveLizenzAssignment: () EXCEPTION: " + yEx.Message);
			} 

			return (lResult == 1);
		}

		/// <summary>
		/// lResult starts at -1 so that only a thrown exception gives false. ExecuteNonQuery
		/// returns the affected row count, which is 0 on an empty table and still counts as
		/// success.
		/// </summary>
		public bool RemoveAllLizenzAssignments(TransactionProvider yProvider, ExceptionListener yListener) {

			String lSQLText = "DELETE FROM LizenzAssignment";

			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);			

			int lResult = -1;

			try {
				lResult = lCommand.ExecuteNonQuery();
			}
				
			catch(Exception yEx) {
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("RemoveAllLizenzAssignments: () EXCEPTION: " + yEx.Message);
			} 

			return (lResult >= 0);
		}

		/// <summary>
		/// The checksum is the SHA1 hash of ToString(), which FormsAuthentication returns as a
		/// 40-character uppercase hex string. Any change to the holder's ToString output makes
		/// every stored holder checksum fail on the next read; in this class only assignments have
		/// a method that rewrites stored checksums.
		/// </summary>
		internal string BuildCheckSum(LizenzHolder yHolder) {
			return FormsAuthentication.HashPasswordForStoringInConfigFile(yHolder.ToString(), "SHA1");
		}
		
		/// <summary>
		/// Uses the same hash over the assignment's ToString(); RebuildAllLizenzAssigments rewrites
		/// all stored values after that output changes.
		/// </summary>
		internal string BuildCheckSum(LizenzAssignment yAssignment) {
			return FormsAuthentication.HashPasswordForStoringInConfigFile(yAssignment.ToString(), "SHA1");
		}

		/// <summary>
		/// Recomputes and stores the checksum of every assignment. Rows are read without any
		/// checksum test and collected first, and the reader is closed before the first UPDATE, so
		/// no command runs while it is open. A read failure returns false with nothing updated. A
		/// failure in the update loop does not stop it: with three rows where the second updates 0
		/// rows, the third is still rewritten and the result is false.
		/// </summary>
		public bool RebuildAllLizenzAssigments(TransactionProvider yProvider, ExceptionListener yListener) {
			string lSQLText = "SELECT ID,HolderID,ItemID,MaxUsers,UsageFrom,UsageUntil,CheckSum,Parameters,CanDeactivate,Deactivated FROM LizenzAssignment";
			SqlCommand lCommand = yProvider.NewSqlCommand(lSQLText);

			SqlDataReader lReader = null;
			bool lResult = true;
			LizenzAssignment lAssignment = null;
			ArrayList lAssignmentList = new ArrayList();
			try {
				lReader	= lCommand.ExecuteReader();
				while (lReader.Read()) {					
					lAssignment = new LizenzAssignment(lReader.GetGuid(0),lReader.GetGuid(1),lReader.GetGuid(2), lReader.GetInt32(3),
                                                        DateTime.MinValue, DateTime.MaxValue, "", lReader.GetBoolean(8), lReader.GetBoolean(9));
						
					if (!lReader.IsDBNull(4))
						lAssignment.UsageFrom = lReader.GetDateTime(4);
					if (!lReader.IsDBNull(5))
						lAssignment.UsageUntil = lReader.GetDateTime(5);
					if (!lReader.IsDBNull(7))
						lAssignment.Parameters = lReader.GetString(7);

					lAssignmentList.Add(lAssignment);
				}
                lResult = true;
			}				
			catch (Exception yEx) {
				lResult = false;
				lAssignmentList.Clear();
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
				DebugLog.WriteLine("GetLizenzAssignment() EXCEPTION: " + yEx.Message);
			} 
			finally {
				if (lReader != null) {
					lReader.Close();
				}
			}

			if (lResult) {
				foreach (LizenzAssignment lAssign in lAssignmentList) {
					lSQLText = "UPDATE LizenzAssignment SET CheckSum = @CheckSum WHERE ID=@ID";
					lCommand = yProvider.NewSqlCommand(lSQLText);			
					SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@CheckSum", BuildCheckSum(lAssign));
					SqlHelpers.AddSqlParameterWithValue(lCommand.Parameters, "@ID", lAssign.ID);

					int lUPDResult = 0;

					try {
						lUPDResult = lCommand.ExecuteNonQuery();
					}
				
					catch(Exception yEx) {
						lResult = false;
						yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(yEx));
						DebugLog.WriteLine("SetLizenzAssignment: " + lAssign.ID.ToString() + ") EXCEPTION: " + yEx.Message);
					} 

					// Once lResult is false it stays false; an update that touches anything other
					// than exactly one row also counts as a failure.
					lResult = lResult && (lUPDResult == 1);
				}
			}

			return lResult;
		}	
	
	
	}
}
