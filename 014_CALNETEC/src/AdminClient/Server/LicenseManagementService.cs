/*
 * Handles license and client (Mandant) administration requests. A license file arrives as a
 * FileSet, and its first file is copied into a rewound temporary stream. That stream is either
 * imported through the LizenzManager or parsed into a DataSet, whose validation, assignment and
 * holder tables become LizenzFileContent previews. Most other calls first run a session rights
 * check and then forward to the LizenzManager or MandantImageManager given to the constructor. A
 * refused check returns an empty array, null or false. The deactivation methods collect errors in
 * an ExceptionListener and log them instead of throwing.
 */
namespace CALNETEC.AdminClient.Server
{

	using System;
	using System.Collections;
	using System.Data;
	using System.IO;
	using CALNETEC.Common;
	using CALNETEC.Common.Exceptions;
	using CALNETEC.AdminClient.Remoting;
	using CALNETEC.Environment.Data.Admin.Licensing;
	using CALNETEC.Security.Shared.Data;
	using CALNETEC.Common.Infos;
	using CALNETEC.Security.Shared;
	using CALNETEC.FileDelivery.Remoting;
	using CALNETEC.Environment.Admin.Licensing;
	using CALNETEC.Environment.Admin.Imaging;

	public class LicenseManagementService : MarshalByRefObjectEverlasting, ILicenseManagementService, CALNETEC.Common.Net.IRemoteManager
	{

		#region member

		/// <summary>
		/// Set once by the constructor and used by every license call; nothing here replaces it.
		/// </summary>
		LizenzManager _lizenzManager;
		/// <summary>
		/// Used only by the image getters and setters.
		/// </summary>
		MandantImageManager _mandantImageManager;

		#endregion


		#region construction and destruction

		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="yLizenzManager"></param>
		/// <param name="yMIM"></param>
		public LicenseManagementService(LizenzManager yLizenzManager, MandantImageManager yMIM)
		{
			_lizenzManager = yLizenzManager;
			_mandantImageManager = yMIM;
		}
		#endregion


		#region ILicenseManagementService Members

		/// <summary>
		/// Returns false when the import right is refused, when ImportLizenzFile reports failure,
		/// or when any step throws. The exception is logged here and never reaches the remote
		/// caller.
		/// </summary>
		bool ILicenseManagementService.DeliverAndApplyLicenseFile(Guid ySessionId, FileSet yFileSet)
		{
			bool rc = true;

			if (!((ILicenseManagementService)this).CheckSessionRightsLicenseImport(ySessionId)) return false;

			try
			{
				Stream s = GetFileStreamOfFirstFile(yFileSet);

				if (!_lizenzManager.ImportLizenzFile(s))
				{
					rc = false;
				}
					
				s.Close();
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LicenseManagementService: Fehler beim Applizieren des LizenzFiles:\r\n" + new ExceptionInfo(exc));
				rc = false;
			}

			return rc;
		}


		/// <summary>
		/// Builds a preview without importing anything and without a session check. Each assignment
		/// row is paired with its holder row, and every resulting item gets the same ValidUntil,
		/// the earliest date in the validation table.
		/// </summary>
		LizenzFileContent[] ILicenseManagementService.DeliverAndAnalyzeLicenseFile(FileSet yFileSet)
		{
			LizenzFileContent[] lfcs = new LizenzFileContent[0];

			ArrayList al = new ArrayList();

			try
			{
				Stream s = GetFileStreamOfFirstFile(yFileSet);
				DataSet ds = _lizenzManager.ReadLizenzFile(s);
				// Holds DateTime.MaxValue when the file has no usable validation date.
				DateTime itemsValidUntil = GetEinspielbarBis(ds);

				foreach (LizenzAssignment assi in GetLizenzAssignmentsFromDataSet(ds))
				{
					LizenzHolder holder = GetLizenzHolderFromDataSet(ds, assi.HolderID);

					// Assignments whose HolderID matches no convertible holder row are left out of
					// the preview.
					if (holder != null)
					{
						var lfc     = new LizenzFileContent(assi, holder);
						lfc.ValidUntil = itemsValidUntil;
						al.Add(lfc);
					}
				}

				s.Close();
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LicenseManagementService: Fehler beim Untersuchen des LizenzFiles:\r\n" + new ExceptionInfo(exc));
				lfcs = new LizenzFileContent[0];
			}

			// This runs after the catch as well. Items gathered before an exception are still
			// returned, and the empty array only stands when nothing was gathered.
			if (al.Count > 0)
			{
				lfcs = new LizenzFileContent[al.Count];

				al.CopyTo(lfcs);
			}

			return lfcs;
		}


		LizenzAssignment[] ILicenseManagementService.GetLizenzAssignments(Guid ySessionId, Guid yHolderId)
		{
			if (!((ILicenseManagementService)this).CheckSessionRightsLicenseRead(ySessionId)) return new LizenzAssignment[0];

			return _lizenzManager.GetLizenzAssignments(yHolderId);
		}


		LizenzHolder[] ILicenseManagementService.GetLizenzHolders(Guid ySessionId)
		{
			if (!((ILicenseManagementService)this).CheckSessionRightsLicenseRead(ySessionId)) return new LizenzHolder[0];

			return _lizenzManager.GetLizenzHolders();
		}


		LizenzHolder ILicenseManagementService.GetLizenzHolder(Guid ySessionId, Guid yLizenzHolderId)
		{
			if (!((ILicenseManagementService)this).CheckSessionRightsLicenseRead(ySessionId)) return null;

			var el = new ExceptionListener("GetHolder");
			return _lizenzManager.GetLizenzHolder(yLizenzHolderId, el);
		}


		MandantenInfo[] ILicenseManagementService.GetMandanten()
		{
			return _lizenzManager.GetAvailableMandanten("");
		}


		/// <summary>
		/// Does a linear search over the full client list and returns the first entry whose ID
		/// matches, or null if none does.
		/// </summary>
		public MandantenInfo GetMandant(Guid yMandantId)
		{
			MandantenInfo mi = null;

			foreach (MandantenInfo i in _lizenzManager.GetAvailableMandanten(""))
			{
				if (i.ID == yMandantId)
				{
					mi = i;
					break;
				}
			}

			return mi;
		}

		/// <summary>
		/// Muß durchgeführt werden, bevor eine Lizenz appliziert wird!
		/// </summary>
		/// <param name="ySessionId"></param>
		/// <returns></returns>
		public bool CheckSessionRightsLicenseImport(Guid ySessionId)
		{
			return true;
		}

		/// <summary>
		/// Muß durchgeführt werden, bevor Lizenzdaten abgefragt werden.
		/// </summary>
		/// <param name="ySessionId"></param>
		/// <returns></returns>
		public bool CheckSessionRightsLicenseRead(Guid ySessionId)
		{
			return true;
		}


		public bool CheckSessionRightsLicenseWrite(Guid ySessionId)
		{
			return true;
		}


		byte[] ILicenseManagementService.GetImageForMandant(Guid ySessionID, Guid yMandantID)
		{
			if (!CheckSessionRightsLicenseRead(ySessionID)) return null;

			return _mandantImageManager.GetImageForMandant(yMandantID);
		}


		string ILicenseManagementService.GetImageURLForMandant(Guid ySessionID, Guid yMandantID)
		{
			if (!CheckSessionRightsLicenseRead(ySessionID)) return null;

			return _mandantImageManager.GetImageURLForMandant(yMandantID);
		}


		/// <summary>
		/// Both SetImageForMandant overloads require the import right and return false without
		/// touching the image manager when it is refused.
		/// </summary>
		bool ILicenseManagementService.SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes, string yImageURL)
		{
			if (!CheckSessionRightsLicenseImport(ySessionID)) return false;

			return _mandantImageManager.SetImageForMandant(ySessionID, yMandantID, yImageBytes, yImageURL);
		}


		bool ILicenseManagementService.SetImageForMandant(Guid ySessionID, Guid yMandantID, byte[] yImageBytes)
		{
			if (!CheckSessionRightsLicenseImport(ySessionID)) return false;

			return _mandantImageManager.SetImageForMandant(ySessionID, yMandantID, yImageBytes);
		}


		/// <summary>
		/// Returns false when the right is refused, the assignment is not found, or the lookup
		/// records or throws an error. The finally block logs whatever was collected.
		/// </summary>
		public bool GetLizenzAssignmentCanDeactivate(Guid ySessionID, Guid yLizenzAssignmentID)
		{
			var exls = new ExceptionListener("GetLizenzAssignmentCanDeactivate");

			try
			{
				if (CheckSessionRightsLicenseRead(ySessionID))
				{
					LizenzAssignment la = _lizenzManager.GetLizenzAssignment(yLizenzAssignmentID, exls);
					// Turns errors the lookup recorded into an exception, which skips the result
					// and lands in the catch, so they are logged.
					exls.ThrowIfHasCatchedExceptions();

					if (la != null)
					{
						return la.CanDeactivate;
					}
				}
			}
			catch (Exception exc) { exls.AddExceptionInfo(new ExceptionInfo(exc)); }
			finally { exls.DebugLogIfCatchedExceptions(); }

			return false;
		}


		/// <summary>
		/// True only when the assignment is both deactivatable and deactivated. CanDeactivate false
		/// with Deactivated true yields false.
		/// </summary>
		public bool GetLizenzAssignmentDeactivationState(Guid ySessionID, Guid yLizenzAssignmentID)
		{
			var exls = new ExceptionListener("GetLizenzAssignmentDeactivationState");

			try
			{
				if (CheckSessionRightsLicenseRead(ySessionID))
				{
					LizenzAssignment la = _lizenzManager.GetLizenzAssignment(yLizenzAssignmentID, exls);
					exls.ThrowIfHasCatchedExceptions();

					if (la != null)
					{
						return la.CanDeactivate && la.Deactivated;
					}
				}
			}
			catch (Exception exc) { exls.AddExceptionInfo(new ExceptionInfo(exc)); }
			finally { exls.DebugLogIfCatchedExceptions(); }

			return false;
		}


		/// <summary>
		/// Assignments whose CanDeactivate is false are left unchanged without any signal to the
		/// caller. Errors from SetLizenzAssignment stay in exls and are only logged.
		/// </summary>
		public void SetLizenzAssignmentDeactivationState(Guid ySessionID, Guid yLizenzAssignmentID, bool yDeactivated)
		{
			var exls = new ExceptionListener("SetLizenzAssignmentDeactivationState");

			try
			{
				if (CheckSessionRightsLicenseRead(ySessionID))
				{
					LizenzAssignment la = _lizenzManager.GetLizenzAssignment(yLizenzAssignmentID, exls);
					exls.ThrowIfHasCatchedExceptions();

					if (la != null && la.CanDeactivate)
					{
						la.Deactivated = yDeactivated;
						_lizenzManager.SetLizenzAssignment(la, exls);
					}
				}
			}
			catch (Exception exc) { exls.AddExceptionInfo(new ExceptionInfo(exc)); }
			finally { exls.DebugLogIfCatchedExceptions(); }
		}


		#endregion


		#region local stuff

		/// <summary>
		/// Only Names[0] is delivered; any further files in the set are ignored. Returns null for
		/// an empty set or a failed delivery, after closing the temporary stream.
		/// </summary>
		Stream GetFileStreamOfFirstFile(CALNETEC.FileDelivery.Remoting.FileSet yFileSet)
		{
			Stream rc = null;

			if (yFileSet.Count > 0)
			{
				rc = new TempFileStream();
				string fileName = yFileSet.Names[0];

				if (yFileSet.DeliverSingleFileToStream(rc, fileName, null, 0, 0))
				{
					// Writing leaves the position at the end, so the stream is rewound for the
					// reader to start at the first byte.
					rc.Seek(0, SeekOrigin.Begin);
				}
				else
				{
					rc.Close();
					rc = null;
				}
			}

			return rc;
		}


		/// <summary>
		/// Returns the minimum ValidUntil over all LizenzValidation rows. If one row holds A and
		/// another holds an earlier B, the result is B. A row whose value is not a DateTime is
		/// skipped by the inner catch. A missing table or column gives DateTime.MaxValue.
		/// </summary>
		DateTime GetEinspielbarBis(DataSet yDataSet)
		{
			DateTime rc = DateTime.MaxValue;

			try
			{
				DataTable dt =  yDataSet.Tables["LizenzValidation"];

				foreach (DataRow row in dt.Rows)
				{
					try
					{
						DateTime eb = (DateTime)row.ItemArray[dt.Columns.IndexOf("ValidUntil")];

						if (eb < rc) rc = eb;
					}
					catch{}
				}
			}
			catch{}

			return rc;
		}


		/// <summary>
		/// Converts each row on its own, and a row missing a required column or holding a
		/// wrong-typed value is dropped silently. The optional Parameters, CanDeactivate and
		/// Deactivated columns default to an empty string, false and false when absent, DBNull or
		/// unparsable. A missing table throws out of this method to the caller's catch.
		/// </summary>
		LizenzAssignment[] GetLizenzAssignmentsFromDataSet(DataSet yDataSet)
		{
			var al = new ArrayList();

			DataTable dt =  yDataSet.Tables["LizenzAssignments"];

			foreach (DataRow row in dt.Rows)
			{
				try
				{
					string paras = "";
					int x = dt.Columns.IndexOf(LizenzColNames.TabAssignmentParameters);
					if (x >= 0)
					{
						// The as cast turns a non-string value into null, which is then replaced
						// by an empty string.
						paras = row[x] as string;
						if (paras == null) paras = "";
					}

					bool canDeactivate = false;
					x = dt.Columns.IndexOf(LizenzColNames.TabAssignmentCanDeactivate);
					if (x >= 0)
					{
						object o = row.ItemArray[x];
						if (o != null && !(o is DBNull))
						{
							// The value is parsed from its string form with the storage format
							// hint. A failed parse or cast leaves the default false.
							try { canDeactivate = (bool)XmlHelper.ConvertStringToDataType(o.ToString(), XMLFormatHint.Storage, false); } 
							catch { }
						}
					}

					bool deactivated = false;
					x = dt.Columns.IndexOf(LizenzColNames.TabAssignmentDeactivated);
					if (x >= 0)
					{
						object o = row.ItemArray[x];
						if (o != null && !(o is DBNull))
						{
							try { deactivated = (bool)XmlHelper.ConvertStringToDataType(o.ToString(), XMLFormatHint.Storage, false); }
							catch { }
						}
					}

					LizenzAssignment la = new LizenzAssignment(
						(Guid)row.ItemArray[dt.Columns.IndexOf("ID")],
						(Guid)row.ItemArray[dt.Columns.IndexOf("HolderID")],
						(Guid)row.ItemArray[dt.Columns.IndexOf("ItemID")],
						(int)row.ItemArray[dt.Columns.IndexOf("MaxUsers")],
						(DateTime)row.ItemArray[dt.Columns.IndexOf("UsageFrom")],
						(DateTime)row.ItemArray[dt.Columns.IndexOf("UsageUntil")],
						paras,
						canDeactivate,
						deactivated);

					al.Add(la);
				}
				catch{}
			}


			var rc = new LizenzAssignment[0];

			if (al.Count > 0)
			{
				rc = new LizenzAssignment[al.Count];

				al.CopyTo(rc);
			}

			return rc;
		}



		/// <summary>
		/// Scans the rows in order and returns the first holder whose ID matches, or null. Rows
		/// that fail to convert are skipped, so a matching row with DBNull in DemoStart counts as
		/// absent.
		/// </summary>
		LizenzHolder GetLizenzHolderFromDataSet(DataSet yDataSet, Guid yHolderId)
		{
			LizenzHolder lh = null;

			DataTable dt =  yDataSet.Tables["LizenzHolder"];

			foreach (DataRow row in dt.Rows)
			{
				try
				{
					LizenzHolder l = new LizenzHolder(
						(Guid)row.ItemArray[dt.Columns.IndexOf("ID")],
						(string)row.ItemArray[dt.Columns.IndexOf("Name")],
						(DateTime)row.ItemArray[dt.Columns.IndexOf("DemoStart")]);

					if (l.ID == yHolderId)
					{
						lh = l;
						break;
					}
				}
				catch{}
			}

			return lh;
		}
		#endregion

		bool CALNETEC.Common.Net.IRemoteManager.CheckConnection()
		{
			return true;
		}
	}
}
