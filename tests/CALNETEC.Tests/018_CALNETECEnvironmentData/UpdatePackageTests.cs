/*
 * Checks that a two-part update package version reads back padded to four parts, both directly and
 * through GetUpdatePackageInfo. Also checks that switching AutoPerformUpdatePackages off reads
 * back as false.
 */
using System;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.UpdatePackages;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class UpdatePackageTests
	{
		[Fact]
		public void APackageVersionOfTwoPartsIsReadBackWithItsInfo()
		{
			UpdatePackage package = new UpdatePackage();
			package.UpdatePackageVersion = new Version(3, 1);

			Assert.Equal(new Version(3, 1, 0, 0), package.UpdatePackageVersion);
			Assert.Equal(new Version(3, 1, 0, 0), package.GetUpdatePackageInfo().UpdatePackageVersion);
		}

		[Fact]
		public void AutoPerformUpdatePackagesSwitchedOffIsReadBackOff()
		{
			CoreAdminDynamicConfiguration config = new CoreAdminDynamicConfiguration();
			config.AutoPerformUpdatePackages = false;

			Assert.False(config.AutoPerformUpdatePackages);
		}
	}
}
