/*
 * Checks LizenzManager decisions that come back with all four constructor arguments null: locking
 * an assignment outside its term or switched off, locking an item without an assignment, and
 * importing a licence DataSet whose validity has ended.
 */
using System;
using System.Data;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.Licensing;
using Xunit;

namespace CALNETEC.Tests.Environment
{
	public class LizenzManagerTests
	{
		private static readonly Guid Item = LizenzItems.FindByName("Aktenarchiv").ID;

		/// <summary>
		/// Days count from today: Lock(1, 10, ...) runs from tomorrow to ten days ahead and
		/// Lock(-10, -1, ...) ended yesterday; the item and five seats stay fixed.
		/// </summary>
		private static LizenzLockResult.ResultType Lock(int yFromDays, int yUntilDays, bool yCanDeactivate, bool yDeactivated)
		{
			LizenzAssignment assignment = new LizenzAssignment(Guid.NewGuid(), Guid.NewGuid(), Item, 5,
				DateTime.Today.AddDays(yFromDays), DateTime.Today.AddDays(yUntilDays), "", yCanDeactivate, yDeactivated);
			LizenzManager manager = new LizenzManager(null, null, null, null);
			return manager.LockLizenzAssignment(Guid.NewGuid(), assignment, new ExceptionListener("test")).Result;
		}

		[Fact]
		public void AssignmentsOutsideTheirTermOrSwitchedOffAreRefusedBeforeAnySeatIsTaken()
		{
			Assert.Equal(LizenzLockResult.ResultType.BeyondStart, Lock(1, 10, false, false));
			Assert.Equal(LizenzLockResult.ResultType.DateExpired, Lock(-10, -1, false, false));
			// Deactivation is reported ahead of the start date, as this assignment also starts
			// tomorrow.
			Assert.Equal(LizenzLockResult.ResultType.IsDeactivated, Lock(1, 10, true, true));
			// Deactivated counts only where the assignment may be deactivated at all.
			Assert.Equal(LizenzLockResult.ResultType.DateExpired, Lock(-10, -1, false, true));
		}

		[Fact]
		public void AnUnknownItemIsNotAssigned()
		{
			LizenzManager manager = new LizenzManager(null, null, null, null);
			LizenzItem unknown = new LizenzAssignment(Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), 1, DateTime.Today, DateTime.Today, "", false, false).Item;

			LizenzLockResult result = manager.LockLizenzItem(Guid.NewGuid(), new LizenzHolder(Guid.NewGuid(), "Kanzlei", DateTime.Today), unknown, new ExceptionListener("test"));

			Assert.Equal(LizenzLockResult.ResultType.NotAssigned, result.Result);
		}

		[Fact]
		public void ALicenceFileWhoseValidityHasPassedIsNotImported()
		{
			DataSet ds = new DataSet("Lizenz");
			DataTable validation = ds.Tables.Add(LizenzTabNames.TabValidation);
			validation.Columns.Add("ValidUntil", typeof(DateTime));
			// ValidUntil lies one minute in the past; the holder and assignment tables are added
			// empty.
			validation.Rows.Add(DateTime.Now.AddMinutes(-1));
			ds.Tables.Add(LizenzTabNames.TabHolder);
			ds.Tables.Add(LizenzTabNames.TabAssignment);

			Assert.False(new LizenzManager(null, null, null, null).ImportLizenzFromDataSet(ds, null, new ExceptionListener("test")));
		}
	}
}
