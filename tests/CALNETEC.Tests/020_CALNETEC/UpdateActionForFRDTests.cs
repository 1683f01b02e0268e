/*
 * Reads the RunUpdateAttribute from UpdateActionForFRD and builds an UpdateInfo from its IDs, its
 * assembly name and its full class name. It then performs the update in an "Admin" environment and
 * expects the Error status together with its German status message.
 */
using System;
using CALNETEC.Security.UpdateActions;
using CALNETEC.Update.Data;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.FRD
{
	public class UpdateActionForFRDTests
	{
		[Fact]
		public void TheRegisteredUpdateRunsAndFailsWhenTheTableCannotBeCreated()
		{
			RunUpdateAttribute attribute = (RunUpdateAttribute)Attribute.GetCustomAttribute(typeof(UpdateActionForFRD), typeof(RunUpdateAttribute));
			UpdateInfo info = UpdateInfo.CreateUpdateInfo(attribute.UpdateId, attribute.ModulId, attribute.FolgeNr, attribute.Name,
				typeof(UpdateActionForFRD).Assembly.GetName().Name, typeof(UpdateActionForFRD).FullName, "");

			UpdatePerformResult result = info.PerformUpdate(new UpdateEnvironment("Admin", null), true, "");

			Assert.Equal(UpdateSuccessStatus.Error, result.Status);
			Assert.StartsWith("Update mit Status Error", result.Messages);
		}
	}
}
