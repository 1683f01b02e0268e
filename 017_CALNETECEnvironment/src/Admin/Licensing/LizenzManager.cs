/*
 * Manages licence holders and their assignments. Each read or write without a TransactionProvider
 * wraps a SqlWorker on the shared TransactionManager; the worker calls back into the matching
 * provider overload, which hands the work to LizenzManagerSQL. Usage is limited through the
 * LockManager: a lock call resolves an assignment, checks its deactivation flag and date range,
 * reserves a shared lock and compares the resulting count with MaxUsers. The returned ticket is
 * later freed by ticket ID or by ticket. Tenant lists, application infos and licence text come
 * from walking the holders' assignments, and licence files are read into a DataSet and imported by
 * replacing all holders and assignments. HasAnyLizenz keeps a cache of licensed item IDs, which
 * the provider-level assignment writes and the import reset.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Locking;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Admin.Licensing;

/// <summary>
/// Derives from MarshalByRefObject, so callers in another application domain reach this one
/// instance through a proxy rather than a copy, and the cache stays in one place.
/// </summary>
public class LizenzManager : MarshalByRefObject, ILizenzManager, ILizenzReader, ILizenzUsingManager
{
	/// <summary>
	/// Reserves and releases the shared locks whose count per assignment is checked against
	/// MaxUsers.
	/// </summary>
	private LockManager _lockmanager;

	private LizenzManagerSQL _lizenzmanagerSQL;

	private MandantCoreAssignmentManager _mandantCoreAssignmentManager;

	private ISecurityManagerProvider __samPro;

	/// <summary>
	/// Set of item IDs that have an active assignment, used as keys only, with null values. Null
	/// means it has not been built yet, and HasAnyLizenz rebuilds it on its next call.
	/// </summary>
	private Hashtable _htCachedLicensedLizenzItems;

	/// <summary>
	/// Passed to every SqlWorker this class creates; the workers run the provider overloads with
	/// the TransactionProvider they receive in DoWork.
	/// </summary>
	private TransactionManager _tMan;

	/// <summary>
	/// Reads the provider on every access, so a SecurityManager replaced on the provider is picked
	/// up.
	/// </summary>
	private ISecurityManager _securityManager => __samPro.SecurityManager;

	public LizenzManager(LockManager yLockManager, TransactionManager yTMan, MandantCoreAssignmentManager yMandantCoreAssignmentManager, ISecurityManagerProvider ySAMProvider)
	{
		_tMan = yTMan;
		_lizenzmanagerSQL = new LizenzManagerSQL();
		_lockmanager = yLockManager;
		_mandantCoreAssignmentManager = yMandantCoreAssignmentManager;
		__samPro = ySAMProvider;
	}

	/// <summary>
	/// Lists selectable tenants: Mandant-type assignments grouped by holder in the order
	/// GetLizenzHolders returns them, each group sorted by item order number. An exception is only
	/// logged, so a failure midway keeps the tenants collected so far.
	/// </summary>
	public MandantenInfo[] GetAvailableMandanten(string yLanguageCulture)
	{
		ArrayList arrayList = new ArrayList();
		try
		{
			LizenzHolder[] lizenzHolders = GetLizenzHolders();
			if (lizenzHolders != null)
			{
				LizenzHolder[] array = lizenzHolders;
				foreach (LizenzHolder lizenzHolder in array)
				{
					LizenzAssignment[] lizenzAssignments = GetLizenzAssignments(lizenzHolder.ID);
					if (lizenzAssignments == null)
					{
						continue;
					}
					ArrayList arrayList2 = new ArrayList();
					LizenzAssignment[] array2 = lizenzAssignments;
					foreach (LizenzAssignment lizenzAssignment in array2)
					{
						// An assignment counts as active unless it both can be deactivated and is
						// deactivated; Deactivated alone is ignored when CanDeactivate is false.
						if (lizenzAssignment.Item != null && lizenzAssignment.Item.LizenzTyp == LizenzTyp.Mandant && (!lizenzAssignment.CanDeactivate || !lizenzAssignment.Deactivated))
						{
							arrayList2.Add(lizenzAssignment);
						}
					}
					// Sorting happens per holder, so one holder's tenants never mix with the next
					// holder's.
					arrayList2.Sort(new LizenzAssignmentComparer());
					foreach (LizenzAssignment item in arrayList2)
					{
						// An empty culture turns the filter off, and an item without AppInfo
						// always passes; otherwise items whose AppInfo rejects the culture are
						// left out.
						if (!(yLanguageCulture == "") && item.Item != null && item.Item.AppInfo != null && !item.Item.AppInfo.IsCultureValid(yLanguageCulture))
						{
							continue;
						}
						// The item name is trimmed before the holder name is appended; e.g. item
						// "Main " for holder "X" gives "Main - X".
						MandantenInfo mandantenInfo = new MandantenInfo(item.ID, item.Item.Name.Trim() + " - " + lizenzHolder.Name, item.Item.Description);
						arrayList.Add(mandantenInfo);
					}
				}
			}
		}
		catch (Exception ex)
		{
			DebugLog.WriteLine("Fehler beim Laden der verfügbaren Mandanten:\r\n" + new ExceptionInfo(ex)?.ToString());
		}
		// Added after the try block, so the system tenant is always the last entry and is present
		// even when loading failed.
		arrayList.Add(MandantenInfo.SystemMandant);
		return arrayList.ToArray(typeof(MandantenInfo)) as MandantenInfo[];
	}

	/// <summary>
	/// The tenant ID is the assignment ID. Returns CommonUsedApplication for the system tenant, the
	/// AppInfo of the first matching Mandant assignment, or UndefinedApplication when none matches.
	/// </summary>
	public ApplicationInfo GetApplicationInfo(Guid yMandantenId)
	{
		ApplicationInfo result = ApplicationInfo.UndefinedApplication;
		bool flag = false;
		if (yMandantenId != MandantenInfo.SystemMandant.ID)
		{
			LizenzHolder[] lizenzHolders = GetLizenzHolders();
			if (lizenzHolders != null)
			{
				LizenzHolder[] array = lizenzHolders;
				foreach (LizenzHolder yHolder in array)
				{
					LizenzAssignment[] lizenzAssignments = GetLizenzAssignments(yHolder.ID);
					foreach (LizenzAssignment lizenzAssignment in lizenzAssignments)
					{
						if (lizenzAssignment.Item.LizenzTyp == LizenzTyp.Mandant && lizenzAssignment.ID == yMandantenId)
						{
							result = lizenzAssignment.Item.AppInfo;
							flag = true;
							// The flag carries the break out of the holder loop as well, so the
							// first match wins.
							break;
						}
					}
					if (flag)
					{
						break;
					}
				}
			}
		}
		else
		{
			result = ApplicationInfo.CommonUsedApplication;
		}
		return result;
	}

	/// <summary>
	/// Same search as GetApplicationInfo, but builds a MandantenInfo named as in
	/// GetAvailableMandanten. Returns SystemMandant for the system ID and null when nothing
	/// matches; deactivation and culture are not checked here.
	/// </summary>
	public MandantenInfo GetMandantenInfo(Guid yMandantenId)
	{
		MandantenInfo result = null;
		if (yMandantenId != MandantenInfo.SystemMandant.ID)
		{
			bool flag = false;
			LizenzHolder[] lizenzHolders = GetLizenzHolders();
			if (lizenzHolders != null)
			{
				LizenzHolder[] array = lizenzHolders;
				foreach (LizenzHolder yHolder in array)
				{
					LizenzAssignment[] lizenzAssignments = GetLizenzAssignments(yHolder.ID);
					foreach (LizenzAssignment lizenzAssignment in lizenzAssignments)
					{
						if (lizenzAssignment.Item != null && lizenzAssignment.Item.LizenzTyp == LizenzTyp.Mandant && lizenzAssignment.ID == yMandantenId)
						{
							result = new MandantenInfo(lizenzAssignment.ID, lizenzAssignment.Item.Name.Trim() + " - " + yHolder.Name, lizenzAssignment.Item.Description);
							flag = true;
							break;
						}
					}
					if (flag)
					{
						break;
					}
				}
			}
		}
		else
		{
			result = MandantenInfo.SystemMandant;
		}
		return result;
	}

	/// <summary>
	/// Never returns null: a failed lock attempt, whose exception went to the listener, becomes
	/// LockError carrying the tenant ID.
	/// </summary>
	public LizenzLockResult LockMandantLizenz(Guid ySessionID, Guid yMandantID)
	{
		ExceptionListener yListener = new ExceptionListener("LockMandantLizenz");
		LizenzLockResult lizenzLockResult = LockMandantLizenz(ySessionID, yMandantID, yListener);
		if (lizenzLockResult == null)
		{
			lizenzLockResult = new LizenzLockResult(LizenzLockResult.ResultType.LockError, "ID: " + yMandantID.ToString());
		}
		return lizenzLockResult;
	}

	/// <summary>
	/// The tenant ID is used directly as an assignment ID. Exceptions are recorded on a
	/// sub-listener and yield null, which the overload without a listener turns into LockError.
	/// </summary>
	public LizenzLockResult LockMandantLizenz(Guid ySessionID, Guid yMandantID, ExceptionListener yListener)
	{
		ExceptionListener exceptionListener = yListener.NewSubListener("LockMandantLizenz");
		LizenzLockResult result = null;
		try
		{
			result = LockLizenzAssignment(ySessionID, yMandantID, exceptionListener);
		}
		catch (Exception ex)
		{
			exceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
		}
		return result;
	}

	/// <summary>
	/// Returns false when the LockManager knows no ticket with this ID; otherwise returns the
	/// result of releasing the shared lock.
	/// </summary>
	public bool FreeMandantLizenz(Guid yLizenzLockTicketId)
	{
		bool result = false;
		LockTicket lockTicket = _lockmanager.GetLockTicket(yLizenzLockTicketId);
		if (lockTicket != null)
		{
			result = FreeLizenzItem(lockTicket);
		}
		return result;
	}

	/// <summary>
	/// Uses a fresh listener, so exceptions caught during the lock stay inside this call.
	/// </summary>
	public LizenzLockResult LockLizenzItem(Guid ySessionID, LizenzHolder yHolder, LizenzItem yItem)
	{
		ExceptionListener yListener = new ExceptionListener("LockLizenzItem");
		return LockLizenzItem(ySessionID, yHolder, yItem, yListener);
	}

	/// <summary>
	/// Walks up the item's Parent chain until an assignment for the holder is found, so a licence
	/// on a parent item also covers its children. NotAssigned is returned for an invalid item or
	/// when the root is reached without a match.
	/// </summary>
	public LizenzLockResult LockLizenzItem(Guid ySessionID, LizenzHolder yHolder, LizenzItem yItem, ExceptionListener yListener)
	{
		// Checked at every level of the parent walk, so an invalid parent ends it: a child without
		// an assignment whose parent is invalid gives NotAssigned with the parent's name.
		if (yItem.IsUngueltig)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.NotAssigned, yItem.Name);
		}
		LizenzAssignment lizenzAssignment = GetLizenzAssignment(yHolder, yItem, yListener);
		if (lizenzAssignment == null)
		{
			if (yItem.Parent != null)
			{
				return LockLizenzItem(ySessionID, yHolder, yItem.Parent, yListener);
			}
			// Reaching the root without a match reports the root's name, not the name of the item
			// first asked for.
			return new LizenzLockResult(LizenzLockResult.ResultType.NotAssigned, yItem.Name);
		}
		return LockLizenzAssignment(ySessionID, lizenzAssignment, yListener);
	}

	/// <summary>
	/// NotAssigned, carrying the ID as text, covers both a missing assignment and a failed lookup,
	/// because both leave GetLizenzAssignment returning null.
	/// </summary>
	public LizenzLockResult LockLizenzAssignment(Guid ySessionID, Guid yAssigmentID, ExceptionListener yListener)
	{
		LizenzAssignment lizenzAssignment = GetLizenzAssignment(yAssigmentID, yListener);
		if (lizenzAssignment == null)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.NotAssigned, "ID: " + yAssigmentID.ToString());
		}
		return LockLizenzAssignment(ySessionID, lizenzAssignment, yListener);
	}

	/// <summary>
	/// Checks run in a fixed order so that only a usable assignment takes a lock slot:
	/// deactivation, then start date, then end date, then the lock itself.
	/// </summary>
	public LizenzLockResult LockLizenzAssignment(Guid ySessionID, LizenzAssignment yAssignment, ExceptionListener yListener)
	{
		if (yAssignment.CanDeactivate && yAssignment.Deactivated)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.IsDeactivated, yAssignment.Item.Name);
		}
		// Compares against Today, which has no time part: a UsageFrom of today 10:00 is later than
		// today 00:00, so the whole day is answered BeyondStart.
		if (System.DateTime.Today < yAssignment.UsageFrom)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.BeyondStart, yAssignment.Item.Name);
		}
		// The end day still counts as usable: with UsageUntil at today 00:00, Today is not
		// greater, so the check passes.
		if (System.DateTime.Today > yAssignment.UsageUntil)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.DateExpired, yAssignment.Item.Name);
		}
		// The lock is keyed by assignment ID, and the session ID identifies who holds this share.
		CALNETEC.Environment.Data.Admin.Locking.SharedLockRequest yRequest = new CALNETEC.Environment.Data.Admin.Locking.SharedLockRequest(yAssignment.ID, ySessionID);
		SharedLockResult sharedLockResult = _lockmanager.ReserveSharedLock(yRequest, yListener);
		if (!sharedLockResult.LockOK)
		{
			// A failed reservation still hands back its ticket inside the LockError result.
			return new LizenzLockResult(LizenzLockResult.ResultType.LockError, yAssignment.Item.Name, sharedLockResult.Ticket);
		}
		// The count reported after reserving may reach MaxUsers but not exceed it: with MaxUsers
		// 3, a count of 3 is accepted and a count of 4 is refused.
		if (sharedLockResult.LockCount <= yAssignment.MaxUsers)
		{
			return new LizenzLockResult(LizenzLockResult.ResultType.Accepted, yAssignment.Item.Name, sharedLockResult.Ticket);
		}
		// The reservation just made is released again, so a refused session occupies no slot; the
		// TooManyUsers result carries no ticket.
		_lockmanager.ReleaseSharedLock(sharedLockResult.Ticket);
		return new LizenzLockResult(LizenzLockResult.ResultType.TooManyUsers, yAssignment.Item.Name);
	}

	public bool FreeLizenzItem(LockTicket yTicket)
	{
		return _lockmanager.ReleaseSharedLock(yTicket);
	}

	/// <summary>
	/// Runs the provider overload through a worker and returns an empty array instead of null after
	/// a failure. Errors stay in a local listener that is not returned.
	/// </summary>
	public LizenzHolder[] GetLizenzHolders()
	{
		ExceptionListener yListener = new ExceptionListener("GetLizenzHolders");
		SqlWorkerGetLizenzHolders sqlWorkerGetLizenzHolders = new SqlWorkerGetLizenzHolders(_tMan, this);
		if (sqlWorkerGetLizenzHolders.DoWork(yListener))
		{
			return sqlWorkerGetLizenzHolders.WorkerReturnWert;
		}
		return new LizenzHolder[0];
	}

	/// <summary>
	/// Provider overloads like this one are what the workers call inside DoWork; they pass straight
	/// through to LizenzManagerSQL with the worker's provider and listener.
	/// </summary>
	public LizenzHolder[] GetLizenzHolders(TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.GetLizenzHolders(yProvider, yListener);
	}

	/// <summary>
	/// Returns null when the worker reports a caught exception.
	/// </summary>
	public LizenzHolder GetLizenzHolder(Guid yID, ExceptionListener yListener)
	{
		ExceptionListener yListener2 = yListener.NewSubListener("GetLizenzHolder(ID)");
		SqlWorkerGetLizenzHolder sqlWorkerGetLizenzHolder = new SqlWorkerGetLizenzHolder(yID, _tMan, this);
		if (sqlWorkerGetLizenzHolder.DoWork(yListener2))
		{
			return sqlWorkerGetLizenzHolder.WorkerReturnWert;
		}
		return null;
	}

	public LizenzHolder GetLizenzHolder(Guid yID, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.GetLizenzHolder(yID, yProvider, yListener);
	}

	/// <summary>
	/// Unlike the ID lookup, this hands the caller's listener to the worker without adding a
	/// sub-listener.
	/// </summary>
	public LizenzHolder GetLizenzHolder(string yName, ExceptionListener yListener)
	{
		SqlWorkerGetLizenzHolderByName sqlWorkerGetLizenzHolderByName = new SqlWorkerGetLizenzHolderByName(yName, _tMan, this);
		if (sqlWorkerGetLizenzHolderByName.DoWork(yListener))
		{
			return sqlWorkerGetLizenzHolderByName.WorkerReturnWert;
		}
		return null;
	}

	public LizenzHolder GetLizenzHolderByName(string yName, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.GetLizenzHolder(yName, yProvider, yListener);
	}

	public bool SetLizenzHolder(LizenzHolder yHolder)
	{
		ExceptionListener yListener = new ExceptionListener("SetLizenzHolder");
		return SetLizenzHolder(yHolder, yListener);
	}

	/// <summary>
	/// The write wrappers return false when DoWork fails and otherwise the SQL layer's own bool, so
	/// false can come from either path.
	/// </summary>
	public bool SetLizenzHolder(LizenzHolder yHolder, ExceptionListener yListener)
	{
		ExceptionListener yListener2 = yListener.NewSubListener("SetLizenzHolder");
		SqlWorkerSetLizenzHolder sqlWorkerSetLizenzHolder = new SqlWorkerSetLizenzHolder(yHolder, _tMan, this);
		if (sqlWorkerSetLizenzHolder.DoWork(yListener2))
		{
			return sqlWorkerSetLizenzHolder.WorkerReturnWert;
		}
		return false;
	}

	public bool SetLizenzHolder(LizenzHolder yHolder, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.SetLizenzHolder(yHolder, yProvider, yListener);
	}

	public bool RemoveLizenzHolder(Guid yID)
	{
		ExceptionListener yListener = new ExceptionListener("RemoveLizenzHolder");
		SqlWorkerRemoveLizenzHolder sqlWorkerRemoveLizenzHolder = new SqlWorkerRemoveLizenzHolder(yID, _tMan, this);
		if (sqlWorkerRemoveLizenzHolder.DoWork(yListener))
		{
			return sqlWorkerRemoveLizenzHolder.WorkerReturnWert;
		}
		return false;
	}

	public bool RemoveLizenzHolder(Guid yID, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.RemoveLizenzHolder(yID, yProvider, yListener);
	}

	public bool RemoveAllLizenzHolders()
	{
		ExceptionListener yListener = new ExceptionListener("RemoveLizenzHolders");
		SqlWorkerRemoveAllLizenzHolders sqlWorkerRemoveAllLizenzHolders = new SqlWorkerRemoveAllLizenzHolders(_tMan, this);
		if (sqlWorkerRemoveAllLizenzHolders.DoWork(yListener))
		{
			return sqlWorkerRemoveAllLizenzHolders.WorkerReturnWert;
		}
		return false;
	}

	public bool RemoveAllLizenzHolders(TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.RemoveAllLizenzHolders(yProvider, yListener);
	}

	/// <summary>
	/// Returns an empty array after a failure, matching GetLizenzHolders, so the tenant loops can
	/// iterate without a null check.
	/// </summary>
	public LizenzAssignment[] GetLizenzAssignments(Guid yHolderID)
	{
		ExceptionListener yListener = new ExceptionListener("GetLizenzAssignments");
		SqlWorkerGetLizenzAssignments sqlWorkerGetLizenzAssignments = new SqlWorkerGetLizenzAssignments(yHolderID, _tMan, this);
		if (sqlWorkerGetLizenzAssignments.DoWork(yListener))
		{
			return sqlWorkerGetLizenzAssignments.WorkerReturnWert;
		}
		return new LizenzAssignment[0];
	}

	public LizenzAssignment[] GetLizenzAssignments(Guid yHolderID, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.GetLizenzAssignments(yHolderID, yProvider, yListener);
	}

	public LizenzAssignment GetLizenzAssignment(Guid yLizenzAssigmentID)
	{
		ExceptionListener yListener = new ExceptionListener("GetLizenzAssignment");
		return GetLizenzAssignment(yLizenzAssigmentID, yListener);
	}

	/// <summary>
	/// Null when the worker reports failure; LockLizenzAssignment treats that null as NotAssigned.
	/// </summary>
	public LizenzAssignment GetLizenzAssignment(Guid yLizenzAssigmentID, ExceptionListener yListener)
	{
		SqlWorkerGetLizenzAssignment sqlWorkerGetLizenzAssignment = new SqlWorkerGetLizenzAssignment(yLizenzAssigmentID, _tMan, this);
		if (sqlWorkerGetLizenzAssignment.DoWork(yListener))
		{
			return sqlWorkerGetLizenzAssignment.WorkerReturnWert;
		}
		return null;
	}

	public LizenzAssignment GetLizenzAssignment(Guid yLizenzAssigmentID, TransactionProvider yProvider, ExceptionListener yListener)
	{
		return _lizenzmanagerSQL.GetLizenzAssignment(yLizenzAssigmentID, yProvider, yListener);
	}

	public LizenzAssignment GetLizenzAssignment(LizenzHolder yHolder, LizenzItem yItem)
	{
		ExceptionListener yListener = new ExceptionListener("GetLizenzAssignment");
		return GetLizenzAssignment(yHolder, yItem, yListener);
	}

	/// <summary>
	/// Called by LockLizenzItem once for each level of its parent walk.
	/// </summary>
	public LizenzAssignment GetLizenzAssignment(LizenzHolder yHolder, LizenzItem yItem, ExceptionListener yListener)
	{
		SqlWorkerGetLizenzAssignmentByHolderAndItem sqlWorkerGetLizenzAssignmentByHolderAndItem = new SqlWorkerGetLizenzAssignmentByHolderAndItem(yHolder, yItem, _tMan, this);
		if (sqlWorkerGetLizenzAssignmentByHolderAndItem.DoWork(yListener))
		{
			return sqlWorkerGetLizenzAssignmentByHolderAndItem.WorkerReturnWert;
		}
		return null;
	}

	public LizenzAssignment GetLizenzAssignment(LizenzHolder yHolder, LizenzItem yItem, TransactionProvider yProvider, ExceptionListener yListener)
	{
		// Only the holder and item IDs reach the SQL layer.
		return _lizenzmanagerSQL.GetLizenzAssignment(yHolder.ID, yItem.ID, yProvider, yListener);
	}

	public bool SetLizenzAssignment(LizenzAssignment yAssignment, ExceptionListener yListener)
	{
		ExceptionListener yListener2 = yListener.NewSubListener("SetLizenzAssignment");
		SqlWorkerSetLizenzAssignment sqlWorkerSetLizenzAssignment = new SqlWorkerSetLizenzAssignment(yAssignment, _tMan, this);
		if (sqlWorkerSetLizenzAssignment.DoWork(yListener2))
		{
			return sqlWorkerSetLizenzAssignment.WorkerReturnWert;
		}
		return false;
	}

	public bool SetLizenzAssignment(LizenzAssignment yAssignment, TransactionProvider yProvider, ExceptionListener yListener)
	{
		// Cleared before the write and whatever its outcome, so HasAnyLizenz reloads from the
		// database on its next call.
		_htCachedLicensedLizenzItems = null;
		return _lizenzmanagerSQL.SetLizenzAssignment(yAssignment, yProvider, yListener);
	}

	public bool RemoveLizenzAssignment(Guid yID)
	{
		ExceptionListener yListener = new ExceptionListener("RemoveLizenzAssignment");
		SqlWorkerRemoveLizenzAssignment sqlWorkerRemoveLizenzAssignment = new SqlWorkerRemoveLizenzAssignment(yID, _tMan, this);
		if (sqlWorkerRemoveLizenzAssignment.DoWork(yListener))
		{
			return sqlWorkerRemoveLizenzAssignment.WorkerReturnWert;
		}
		return false;
	}

	public bool RemoveLizenzAssignment(Guid yID, TransactionProvider yProvider, ExceptionListener yListener)
	{
		_htCachedLicensedLizenzItems = null;
		return _lizenzmanagerSQL.RemoveLizenzAssignment(yID, yProvider, yListener);
	}

	public bool RemoveAllLizenzAssignments()
	{
		ExceptionListener yListener = new ExceptionListener("RemoveAllLizenzAssignments");
		SqlWorkerRemoveAllLizenzAssignments sqlWorkerRemoveAllLizenzAssignments = new SqlWorkerRemoveAllLizenzAssignments(_tMan, this);
		if (sqlWorkerRemoveAllLizenzAssignments.DoWork(yListener))
		{
			return sqlWorkerRemoveAllLizenzAssignments.WorkerReturnWert;
		}
		return false;
	}

	public bool RemoveAllLizenzAssignments(TransactionProvider yProvider, ExceptionListener yListener)
	{
		_htCachedLicensedLizenzItems = null;
		return _lizenzmanagerSQL.RemoveAllLizenzAssignments(yProvider, yListener);
	}

	public bool RebuildAllLizenzAssigments()
	{
		ExceptionListener yListener = new ExceptionListener("RemoveAllLizenzAssignments");
		SqlWorkerRebuildAllLizenzAssigments sqlWorkerRebuildAllLizenzAssigments = new SqlWorkerRebuildAllLizenzAssigments(_tMan, this);
		if (sqlWorkerRebuildAllLizenzAssigments.DoWork(yListener))
		{
			return sqlWorkerRebuildAllLizenzAssigments.WorkerReturnWert;
		}
		return false;
	}

	public bool RebuildAllLizenzAssigments(TransactionProvider yProvider, ExceptionListener yListener)
	{
		_htCachedLicensedLizenzItems = null;
		return _lizenzmanagerSQL.RebuildAllLizenzAssigments(yProvider, yListener);
	}

	/// <summary>
	/// File reads and writes go straight to LizenzFileManager, without a worker or a transaction.
	/// </summary>
	public DataSet ReadLizenzFile(string yFilename)
	{
		return LizenzFileManager.Read(yFilename);
	}

	public DataSet ReadLizenzFile(Stream yStream)
	{
		return LizenzFileManager.Read(yStream);
	}

	public bool WriteLizenzFile(DataSet yLizenzDataSet, string yFilename)
	{
		return LizenzFileManager.Write(yFilename, yLizenzDataSet);
	}

	public bool WriteLizenzFile(DataSet yLizenzDataSet, Stream yStream)
	{
		return LizenzFileManager.Write(yStream, yLizenzDataSet);
	}

	public bool ImportLizenzFile(string yFilename)
	{
		// The file is read before any worker exists, so an exception while reading leaves the
		// database untouched.
		DataSet dataSet = ReadLizenzFile(yFilename);
		return ImportLizenzFromDataSet(dataSet);
	}

	public bool ImportLizenzFile(Stream yStream)
	{
		DataSet dataSet = ReadLizenzFile(yStream);
		return ImportLizenzFromDataSet(dataSet);
	}

	/// <summary>
	/// Wraps the provider overload in one ReadCommitted worker, so validation, deletion and
	/// rewriting all run with the same TransactionProvider.
	/// </summary>
	private bool ImportLizenzFromDataSet(DataSet ds)
	{
		ExceptionListener yListener = new ExceptionListener("ImportLizenzFromDataSet");
		SqlWorkerImportLizenzFromDataSet sqlWorkerImportLizenzFromDataSet = new SqlWorkerImportLizenzFromDataSet(ds, _tMan, this);
		if (sqlWorkerImportLizenzFromDataSet.DoWork(yListener))
		{
			return sqlWorkerImportLizenzFromDataSet.WorkerReturnWert;
		}
		return false;
	}

	/// <summary>
	/// Replaces all licence data with the DataSet's. Any validation row that has already expired
	/// rejects the file before anything is deleted; then all holders and all assignments are
	/// removed and rewritten from the Holder and Assignment tables. The first failing step returns
	/// false and skips the rest.
	/// </summary>
	public bool ImportLizenzFromDataSet(DataSet ds, TransactionProvider yProvider, ExceptionListener yListener)
	{
		_htCachedLicensedLizenzItems = null;
		DataTable dataTable = ds.Tables[LizenzTabNames.TabValidation];
		DataTable dataTable2 = ds.Tables[LizenzTabNames.TabHolder];
		DataTable dataTable3 = ds.Tables[LizenzTabNames.TabAssignment];
		foreach (DataRow row in dataTable.Rows)
		{
			// Compared with Now, including the time: a ValidUntil of today 00:00 is already past
			// at any time today and rejects the import.
			System.DateTime yValidUntil = (System.DateTime)row.ItemArray[dataTable.Columns.IndexOf(LizenzColNames.TabValidationValidUntil)];
			if (yValidUntil <= System.DateTime.Now)
			{
				return false;
			}
		}
		// Holders are removed before assignments, and below, holders are written before
		// assignments.
		if (!RemoveAllLizenzHolders(yProvider, yListener))
		{
			return false;
		}
		if (!RemoveAllLizenzAssignments(yProvider, yListener))
		{
			return false;
		}
		foreach (DataRow row2 in dataTable2.Rows)
		{
			LizenzHolder yHolder = new LizenzHolder((Guid)row2.ItemArray[dataTable2.Columns.IndexOf(LizenzColNames.TabHolderID)], (string)row2.ItemArray[dataTable2.Columns.IndexOf(LizenzColNames.TabHolderName)], (System.DateTime)row2.ItemArray[dataTable2.Columns.IndexOf(LizenzColNames.TabHolderDemoStart)]);
			if (!SetLizenzHolder(yHolder, yProvider, yListener))
			{
				return false;
			}
		}
		foreach (DataRow row3 in dataTable3.Rows)
		{
			// Parameters, CanDeactivate and Deactivated are optional columns. IndexOf gives -1
			// when a column is absent, and a DBNull (or, for Parameters, a non-string value) also
			// leaves the defaults "" and false.
			string yParameters = "";
			int num = dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentParameters);
			if (num >= 0)
			{
				object obj = row3.ItemArray[num];
				if (obj != null && !(obj is DBNull) && obj is string yParameters2)
				{
					yParameters = yParameters2;
				}
			}
			bool yCanDeactivate = false;
			num = dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentCanDeactivate);
			if (num >= 0)
			{
				object obj2 = row3.ItemArray[num];
				if (obj2 != null && !(obj2 is DBNull))
				{
					try
					{
						// The value is converted through its string form with the Database format
						// hint; a failed conversion or cast is swallowed and leaves false.
						yCanDeactivate = (bool)XmlHelper.ConvertStringToDataType(obj2.ToString(), XMLFormatHint.Database, false);
					}
					catch
					{
					}
				}
			}
			bool yDeactivated = false;
			num = dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentDeactivated);
			if (num >= 0)
			{
				object obj3 = row3.ItemArray[num];
				if (obj3 != null && !(obj3 is DBNull))
				{
					try
					{
						yDeactivated = (bool)XmlHelper.ConvertStringToDataType(obj3.ToString(), XMLFormatHint.Database, false);
					}
					catch
					{
					}
				}
			}
			// ID, holder, item, MaxUsers and both usage dates are read by direct cast, so an
			// absent column or a wrongly typed value throws instead of falling back to a default.
			LizenzAssignment yAssignment = new LizenzAssignment((Guid)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentID)], (Guid)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentHolderID)], (Guid)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentItemID)], (int)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentMaxUsers)], (System.DateTime)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentUsageFrom)], (System.DateTime)row3.ItemArray[dataTable3.Columns.IndexOf(LizenzColNames.TabAssignmentUsageUntil)], yParameters, yCanDeactivate, yDeactivated);
			if (!SetLizenzAssignment(yAssignment, yProvider, yListener))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Builds licence text by verbosity: 0 gives the first holder's name, 1 the holder names as a
	/// comma-separated list, 2 a header with one line per holder, and above 2 also one line per
	/// assignment. A negative level falls to the default branch and reads like level 2.
	/// </summary>
	public string GetLizenzText(int yVerboseLevel)
	{
		// Returned unchanged when there is no holder.
		string result = "<Keine Lizenzen vorhanden>";
		LizenzHolder[] lizenzHolders = GetLizenzHolders();
		if (lizenzHolders.Length != 0)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			try
			{
				// GetEntryAssembly can return null, e.g. when called from unmanaged code; the
				// resulting exception is swallowed and the header line is left out.
				System.Reflection.AssemblyName name = System.Reflection.Assembly.GetEntryAssembly().GetName();
				stringBuilder.AppendFormat("{0} ({1})\r\n", name.Name, name.Version);
			}
			catch
			{
			}
			stringBuilder.AppendLine("Lizenzen ausgestellt an:");
			System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
			stringBuilder2.Append(CommaSeparated.GetList(lizenzHolders, new string[]
			{
				"Name"
			}));
			System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
			// Marks the first holder, whose name alone is the level-0 text.
			bool flag = true;
			LizenzHolder[] array = lizenzHolders;
			foreach (LizenzHolder lizenzHolder in array)
			{
				if (flag)
				{
					stringBuilder3.Append(lizenzHolder.Name);
					flag = false;
				}
				stringBuilder.AppendFormat("\t{0}, ID:{1}, Demo: {2}\r\n", lizenzHolder.Name, lizenzHolder.ID, lizenzHolder.DemoStart.ToShortDateString());
				// Assignments are loaded only for levels above 2, which saves one database read
				// per holder otherwise.
				if (yVerboseLevel <= 2)
				{
					continue;
				}
				LizenzAssignment[] lizenzAssignments = GetLizenzAssignments(lizenzHolder.ID);
				// The note is added, and the loop below then writes nothing for this holder.
				if (lizenzAssignments.Length == 0)
				{
					stringBuilder.Append("\t\tKeine Assignments vorhanden.\r\n");
				}
				LizenzAssignment[] array2 = lizenzAssignments;
				foreach (LizenzAssignment lizenzAssignment in array2)
				{
					LizenzItem lizenzItem = LizenzItems.FindByID(lizenzAssignment.ItemID);
					// Kept when LizenzItems knows no item with this ID, so unknown assignments
					// still appear in the text.
					string text = $"Unbekannte ItemID {lizenzAssignment.ItemID}";
					if (lizenzItem != null)
					{
						text = lizenzItem.Name + "[" + lizenzItem.LizenzTyp.ToString() + "/" + lizenzItem.ModulTyp.ToString() + "]";
					}
					string text2 = "";
					// The status tag appears only for assignments that can be deactivated; e.g.
					// CanDeactivate true and Deactivated false puts "[aktiv]" before the item
					// text.
					if (lizenzAssignment.CanDeactivate)
					{
						if (lizenzAssignment.Deactivated)
						{
							text2 = "[nicht aktiv]";
						}
						else
						{
							text2 = "[aktiv]";
						}
					}
					stringBuilder.AppendFormat("\t\t{0}{1}, von {2} bis {3}, max. {4} Users, ID {5}\r\n", text2, text, lizenzAssignment.UsageFrom.ToShortDateString(), lizenzAssignment.UsageUntil.ToShortDateString(), lizenzAssignment.MaxUsers, lizenzAssignment.ID);
				}
			}
			// All three texts are built whatever the level; the switch only picks one of them.
			switch (yVerboseLevel)
			{
			case 0:
				result = stringBuilder3.ToString();
				break;
			case 1:
				result = stringBuilder2.ToString();
				break;
			default:
				result = stringBuilder.ToString();
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Answers whether any of the given item IDs has an active assignment, using the cache; an
	/// empty array gives false. The cache is built on the first call and lasts until an assignment
	/// write, rebuild or import resets it. If loading fails, the empty result is kept as an empty
	/// set until then.
	/// </summary>
	public bool HasAnyLizenz(Guid[] yLizenzItemIDs)
	{
		if (_htCachedLicensedLizenzItems == null)
		{
			_htCachedLicensedLizenzItems = new Hashtable();
			LizenzAssignment[] lizenzAssignments = GetLizenzAssignments(Guid.Empty);
			foreach (LizenzAssignment lizenzAssignment in lizenzAssignments)
			{
				// Same activity rule as GetAvailableMandanten: Deactivated counts only when
				// CanDeactivate is set.
				if (!lizenzAssignment.CanDeactivate || !lizenzAssignment.Deactivated)
				{
					// Only key presence matters; several assignments of one item leave a single
					// key.
					_htCachedLicensedLizenzItems[lizenzAssignment.ItemID] = null;
				}
			}
		}
		Guid[] array = yLizenzItemIDs;
		foreach (Guid key in array)
		{
			if (_htCachedLicensedLizenzItems.ContainsKey(key))
			{
				return true;
			}
		}
		return false;
	}

	private LizenzLockResult CreateErrorLizenzResult(object yItemText)
	{
		return new LizenzLockResult(LizenzLockResult.ResultType.LockError, yItemText.ToString());
	}
}
