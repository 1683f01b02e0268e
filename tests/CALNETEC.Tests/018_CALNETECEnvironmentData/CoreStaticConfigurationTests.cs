/*
 * Checks that reading an appSettings file picks up the service password and, with no key provider
 * entries present, leaves both key provider names as empty strings rather than null.
 */
using System.IO;
using CALNETEC.Environment.Data.Configuration.Static;
using Xunit;

namespace CALNETEC.Tests.EnvironmentData
{
	public class CoreStaticConfigurationTests
	{
		[Fact]
		public void AConfigFileWithoutKeyProviderEntriesLeavesTheKeyProviderUnnamed()
		{
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllText(file, "<configuration><appSettings><add key=\"ServicePassword\" value=\"geheim\" /></appSettings></configuration>");
				CoreStaticConfiguration config = new CoreStaticConfiguration();

				config.ReadFromAppSettingsConfigFile(file);

				Assert.Equal("geheim", config.ServicePassword);
				Assert.Equal("", config.KeyProviderAssemblyName);
				Assert.Equal("", config.KeyProviderClassName);
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
