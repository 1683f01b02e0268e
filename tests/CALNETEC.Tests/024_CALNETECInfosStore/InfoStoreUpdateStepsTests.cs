/*
 * Checks that both info store update steps carry RunUpdateAttribute registrations under one
 * module, with the initial step first. It also checks that each step, run through UpdateInfo
 * without a SQL Server connection, reports Error.
 */
using System;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Update.Data;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.InfosStore
{
	public class InfoStoreUpdateStepsTests
	{
		/// <summary>
		/// Builds the UpdateInfo from the step's own attribute values, assembly name and type name,
		/// so the step runs the way a registered update would.
		/// </summary>
		private static UpdatePerformResult Perform(Type yStep)
		{
			RunUpdateAttribute attribute = (RunUpdateAttribute)Attribute.GetCustomAttribute(yStep, typeof(RunUpdateAttribute));
			UpdateInfo info = UpdateInfo.CreateUpdateInfo(attribute.UpdateId, attribute.ModulId, attribute.FolgeNr, attribute.Name,
				yStep.Assembly.GetName().Name, yStep.FullName, attribute.DatabaseAlias);
			// No SQL Server behind the environment: the structure update can't be done.
			return info.PerformUpdate(new UpdateEnvironment("InfoStore", null), true, "");
		}

		[Fact]
		public void BothStepsRunUnderTheirRegisteredIdAndReportErrorWhenTheStructureUpdateFails()
		{
			RunUpdateAttribute initial = (RunUpdateAttribute)Attribute.GetCustomAttribute(typeof(InitialUpdateForInfoStore), typeof(RunUpdateAttribute));
			RunUpdateAttribute speeding = (RunUpdateAttribute)Attribute.GetCustomAttribute(typeof(SpeedingUpdateForInfoStore), typeof(RunUpdateAttribute));
			Assert.Equal(initial.ModulId, speeding.ModulId);
			Assert.True(initial.FolgeNr < speeding.FolgeNr);

			foreach (Type step in new Type[] { typeof(InitialUpdateForInfoStore), typeof(SpeedingUpdateForInfoStore) })
			{
				UpdatePerformResult result = Perform(step);
				Assert.Equal(UpdateSuccessStatus.Error, result.Status);
				// A failed step does not throw; the failure shows up only in the Status and in a
				// message text that starts with the status.
				Assert.StartsWith("Update mit Status Error", result.Messages);
			}
		}
	}
}
