using System;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class UpdatePackageTests
	{
		[Fact]
		public void AutoPerformUpdatePackagesSwitchedOffIsReadBackOff()
		{
			CoreAdminDynamicConfiguration config = new CoreAdminDynamicConfiguration();
			config.AutoPerformUpdatePackages = false;

			Assert.False(config.AutoPerformUpdatePackages);
		}
	}
}
