/*
 * Defines an update action class that carries RunUpdate and RunUpdateDependency attributes and
 * counts its runs, plus a plain class that is not an update. It checks how
 * UpdateInfo.PerformUpdate handles the named class. The class runs only when its ID and alias
 * match, a non-update class is an error, and a missing class is ignored, each with a status and
 * messages.
 */
using System;
using CALNETEC.Update.Data;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.Update
{
	/// <summary>An update of module M, second in line, that needs TestBaseUpdate; it counts its runs.</summary>
	[RunUpdate("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A01}", "{5A7C3E21-8B44-4D0F-A2C9-3E1F6D8B9C10}", 2, "Test-Update")]
	[RunUpdateDependency("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A00}", "Test-Basisupdate")]
	public class TestCountingUpdate : UpdateActionBase
	{
		/// <summary>
		/// Static, so it is shared across tests; tests compare values before and after a run rather
		/// than absolute counts.
		/// </summary>
		public static int Runs;

		public override Guid UpdateId
		{
			// Must equal the ID in the RunUpdate attribute; an UpdateInfo with a different ID is
			// not run.
			get { return new Guid("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A01}"); }
		}

		public override UpdateSuccessStatus PerformUpdateAction(UpdateEnvironment yUpdateEnvironment)
		{
			Runs++;
			return UpdateSuccessStatus.Necessary;
		}
	}

	/// <summary>Derives nothing from UpdateActionBase.</summary>
	public class TestNoUpdate
	{
	}

	public class UpdateInfoPerformUpdateTests
	{
		private static readonly Guid _updateId = new Guid("{0C4F2B8E-1D61-4E55-9C3A-6B0D5B1C7A01}");
		private static readonly Guid _modulId = new Guid("{5A7C3E21-8B44-4D0F-A2C9-3E1F6D8B9C10}");

		/// <summary>
		/// Creates an UpdateInfo for module _modulId with sequence 2 in this test assembly and runs
		/// it in environment "Work". The ID, class name and alias vary per test.
		/// </summary>
		private static UpdatePerformResult Perform(Guid yUpdateId, string yClassName, string yAlias)
		{
			UpdateInfo info = UpdateInfo.CreateUpdateInfo(yUpdateId, _modulId, 2, "Test-Update",
				typeof(TestCountingUpdate).Assembly.GetName().Name, yClassName, yAlias);
			return info.PerformUpdate(new UpdateEnvironment("Work", null), true, "");
		}

		[Fact]
		public void AMatchingUpdateRunsAndItsStatusIsKeptForTheDatabase()
		{
			int runs = TestCountingUpdate.Runs;
			UpdateInfo info = UpdateInfo.CreateUpdateInfo(_updateId, _modulId, 2, "Test-Update",
				typeof(TestCountingUpdate).Assembly.GetName().Name, typeof(TestCountingUpdate).FullName, "");

			UpdatePerformResult result = info.PerformUpdate(new UpdateEnvironment("Work", null), true, "");

			Assert.Equal(runs + 1, TestCountingUpdate.Runs);
			Assert.Equal(UpdateSuccessStatus.Necessary, result.Status);
			Assert.Same(info, result.UpdateInfo);
			Assert.StartsWith("Update mit Status Necessary", result.Messages);
			// The status is stored per environment and found under "WORK", although the
			// environment was named "Work".
			Assert.Equal(UpdateSuccessStatus.Necessary, info.Success["WORK"].Status);
		}

		[Fact]
		public void AnUpdateWhoseClassNowHasAnotherIdOrAliasIsNotRunAndCountsAsOK()
		{
			int runs = TestCountingUpdate.Runs;

			// Neither a random ID nor the alias "Archiv" matches the class, and both report OK
			// without increasing the run counter.
			Assert.Equal(UpdateSuccessStatus.OK, Perform(Guid.NewGuid(), typeof(TestCountingUpdate).FullName, "").Status);
			Assert.Equal(UpdateSuccessStatus.OK, Perform(_updateId, typeof(TestCountingUpdate).FullName, "Archiv").Status);
			Assert.Equal(runs, TestCountingUpdate.Runs);
		}

		[Fact]
		public void AClassThatIsNoUpdateIsAnErrorButAMissingClassIsIgnored()
		{
			// A class that is found but does not derive from UpdateActionBase gives Error. A class
			// that cannot be found gives OK, with a message saying the error is ignored.
			UpdatePerformResult noUpdate = Perform(_updateId, typeof(TestNoUpdate).FullName, "");
			Assert.Equal(UpdateSuccessStatus.Error, noUpdate.Status);
			Assert.Contains("leitet jedoch nicht von UpdateActionBase ab", noUpdate.Messages);

			UpdatePerformResult missing = Perform(_updateId, "CALNETEC.Tests.Update.GibtEsNicht", "");
			Assert.Equal(UpdateSuccessStatus.OK, missing.Status);
			Assert.Contains("der Fehler wird ignoriert", missing.Messages);
		}
	}
}
