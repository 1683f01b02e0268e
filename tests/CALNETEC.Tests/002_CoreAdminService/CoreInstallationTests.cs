using System;
using System.IO;
using System.Linq;
using System.Threading;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using Xunit;

namespace CALNETEC.Tests.CoreAdminService
{
	/// <summary>
	/// The CoreAdmin daemon installs, starts, stops and removes a core from its pool as the administration client asks
	/// with its session (a session id that no login made installs nothing),
	/// and with WatchDogEnabled starts the dedicated watchdog from its pool at its start.
	/// </summary>
	public class CoreInstallationTests
	{
		private static bool WaitFor(Func<bool> yCondition, int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (!yCondition() && DateTime.Now < end)
				Thread.Sleep(500);
			return yCondition();
		}

		[Fact]
		public void InstallStartStop_RunTheCoreAsDaemonThatLogsIn_AndWatchDogEnabledStartsTheWatchDog()
		{
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				string coreName = "Kern48", watchDogName = "WatchDog" + coreAdmin.DaemonName;
				string coreFolder = Path.Combine(coreAdmin.Folder, "CoreServices", coreName);
				try
				{
					Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
					// The core's key beside the CoreAdmin, as README tells.
					Crypt.CreateRandomPrivateKey().ExportToFile(Path.Combine(coreAdmin.Folder, "CoreService.pk"));
					ICoreAdminConfigurationService configuration = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration);
					Guid session = coreAdmin.AdminSession(sql, "Geheim-48");
					CoreDynamicConfiguration core = new CoreDynamicConfiguration();
					core.Name = coreName;
					core.ServiceName = "Core" + coreAdmin.DaemonName;
					core.StartClassAssemblyName = core.KeyProviderAssemblyName = "CoreService";
					core.KeyProviderClassName = "CoreService.CoreKeyProvider";
					core.ClientSideMinPortNumber = core.ClientSideMaxPortNumber = CoreAdminDaemonProcess.FreePort();
					Assert.True(configuration.SetCoreDynamicConfiguration(session, core));

					ICoreWindowsServiceManagementService cores = coreAdmin.Service<ICoreWindowsServiceManagementService>(AdministrationServiceInstanceNames.CoreWindowsServiceManagement);
					Assert.False(cores.InstallCore(Guid.Empty, coreName));
					Assert.True(cores.InstallCore(session, coreName), coreAdmin.Log);
					Assert.True(PELMETRADaemonBase.PingDaemon(core.ServiceName, new ExceptionListener("Ping")));
					Assert.True(WaitFor(() => CoreLog(coreFolder).Contains("Core-Parole erhalten"), 60), CoreLog(coreFolder));
					Assert.DoesNotContain("Login Denied", CoreLog(coreFolder));
					Assert.True(cores.StopCore(session, coreName, true));
					Assert.Equal(CoreStatusType.Installed | CoreStatusType.Stopped, cores.GetCoreStatus(session, coreName).Type);
					Assert.True(cores.StartCore(session, coreName));
					Assert.True(cores.UninstallCore(session, coreName, true));
					Assert.False(PELMETRADaemonBase.PingDaemon(core.ServiceName, new ExceptionListener("Ping")));
					Assert.Empty(Directory.GetFiles(coreFolder, "*.exe"));

					// WatchDogEnabled (the CoreAdmin node's properties): its next start installs and starts the watchdog.
					CoreAdminDynamicConfiguration settings = configuration.GetCoreAdminDynamicConfiguration(session);
					settings.WatchDogEnabled = true;
					Assert.True(configuration.SetCoreAdminDynamicConfiguration(session, settings));
					Assert.True(coreAdmin.Stop(), coreAdmin.Log);
					string globalConfig = Path.Combine(coreAdmin.Folder, "Global.config");
					File.WriteAllText(globalConfig, File.ReadAllText(globalConfig).Replace("<ServerLogsEnabled", "<WatchDogServiceName InfoWert=\"" + watchDogName + "\" /><ServerLogsEnabled"));
					coreAdmin.Start();
					Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
					Assert.True(WaitFor(() => PELMETRADaemonBase.PingDaemon(watchDogName, new ExceptionListener("Ping")), 120), coreAdmin.Log);

					// Once the watchdog that it installed has seen it running, a killed CoreAdmin is started again from its folder.
					string watchDogFolder = Path.Combine(coreAdmin.Folder, "CoreServices", watchDogName);
					Assert.True(WaitFor(() => CoreLog(watchDogFolder, "WatchDogService*.log").Contains("zu Running"), 60), CoreLog(watchDogFolder, "WatchDogService*.log"));
					int killed = CoreAdminPids(coreAdmin).Single();
					System.Diagnostics.Process.GetProcessById(killed).Kill();
					Assert.True(WaitFor(() => CoreAdminPids(coreAdmin).Any(p => p != killed) && PELMETRADaemonBase.PingDaemon(coreAdmin.DaemonName, new ExceptionListener("Ping")), 150), CoreLog(watchDogFolder, "WatchDogService*.log"));
				}
				finally
				{
					// The daemons that the CoreAdmin started from its folder end with it.
					PELMETRADaemonBase.StopDaemon(watchDogName, null, new ExceptionListener("StopWatchDog"));
					coreAdmin.Stop();
					foreach (string process in Directory.GetDirectories("/proc").Where(p => CommandLine(p).Contains(coreAdmin.Folder)))
						try { System.Diagnostics.Process.GetProcessById(int.Parse(Path.GetFileName(process))).Kill(); } catch (Exception) { }
				}
			}
		}

		private static int[] CoreAdminPids(CoreAdminDaemonProcess yCoreAdmin)
		{
			return Directory.GetDirectories("/proc").Where(p => CommandLine(p).Contains(Path.Combine(yCoreAdmin.Folder, "CoreAdminService"))).Select(p => int.Parse(Path.GetFileName(p))).ToArray();
		}

		// A process can end between the listing of /proc and the read of its command line.
		private static string CommandLine(string yProcessFolder)
		{
			try { return File.ReadAllText(yProcessFolder + "/cmdline"); } catch (IOException) { return ""; }
		}

		private static string CoreLog(string yCoreFolder, string yPattern = "CoreService*.log")
		{
			string file = Directory.GetFiles(yCoreFolder, yPattern).FirstOrDefault(f => !Path.GetFileNameWithoutExtension(f).Contains("."));
			if (file == null)
				return "";
			using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				return new StreamReader(stream).ReadToEnd();
		}
	}
}
