using System;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using Xunit;

namespace CALNETEC.Tests.CoreAdminService
{
	public class CoreAdminSettingsTests
	{
		/// <summary>
		/// The CoreAdmin's settings saved as the administration client saves them, with the login portal on (the save
		/// opens its host on the calling thread); then the CoreAdmin still stores and reads a core's configuration on
		/// that thread, as a core's login reads it.
		/// </summary>
		[Fact]
		public void CoreAdminSettingsSaved_ACoresConfigurationIsStillRead()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
				ICoreAdminConfigurationService service = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration);
				Guid session = coreAdmin.AdminSession(sql, "Geheim-51");
				CoreAdminDynamicConfiguration settings = service.GetCoreAdminDynamicConfiguration(session);
				settings.WebServiceEnabled = true;
				settings.WebServiceInfos = new[] { new WebServiceInfo { Url = "http://localhost:" + CoreAdminDaemonProcess.FreePort() + "/CALNETEC/Login/rest", WebServiceTypeName = "CALNETEC Engine Login Portal", Enabled = true } };
				Assert.True(service.SetCoreAdminDynamicConfiguration(session, settings), coreAdmin.Log);

				CoreDynamicConfiguration coreConfig = new CoreDynamicConfiguration();
				coreConfig.Name = "Kern51";
				coreConfig.CorePublicKey = Crypt.CreateRandomPrivateKey().ExportPublicKey();
				Assert.True(service.SetCoreDynamicConfiguration(session, coreConfig), coreAdmin.Log);
				CoreDynamicConfiguration read = service.GetCoreDynamicConfiguration(session, "Kern51");
				Assert.Equal(coreConfig.CorePublicKey.ExportToBytes(), read.CorePublicKey.ExportToBytes());
				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
			}
		}
	}
}
