/*
 * Runs the core service as a separate daemon process and checks it through its log file.
 * CoreDaemonProcess copies the test's assemblies and CoreService.exe into a fresh temp folder,
 * writes the config and key file there, and starts it under mono in daemon mode. Tests poll the
 * log for expected lines, send the stop command by daemon name, and Dispose kills any leftover
 * process and deletes the folder. One test runs with no CoreAdmin listening. One builds the
 * service in its own AppDomain. The last configures a core at a running CoreAdmin and checks that
 * its key logs in while another key is refused.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Tests.CoreAdminService;
using Xunit;

namespace CALNETEC.Tests.CoreService
{
	/// <summary>
	/// A copy of 003's bin folder with its own CoreService.exe.config, run as `mono CoreService.exe Daemon`.
	/// </summary>
	internal sealed class CoreDaemonProcess : IDisposable
	{
		/// <summary>
		/// Each instance gets its own folder and daemon name from a new GUID, so runs never share
		/// files or names; the name keeps 8 hex characters, e.g. "CoreServiceTest3f2a9c01".
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "coreservice_" + Guid.NewGuid().ToString("N"));
		public readonly string DaemonName = "CoreServiceTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
		private Process _process;

		public CoreDaemonProcess(string yCoreAdminUrl, Crypt.PrivateRSAKey yKey)
		{
			// CoreService.exe and the assemblies it loads stand beside the test's own.
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(Folder);
			foreach (string file in Directory.GetFiles(bin, "*.dll"))
				File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
			File.Copy(Path.Combine(bin, "CoreService.exe"), Path.Combine(Folder, "CoreService.exe"));
			// CoreKeyFile is a relative name, so it resolves against the working directory set
			// below, where the key is written next.
			File.WriteAllText(Path.Combine(Folder, "CoreService.exe.config"),
				"<configuration><appSettings>" +
				"<add key=\"CoreName\" value=\"TestCore\" />" +
				"<add key=\"ServiceName\" value=\"" + DaemonName + "\" />" +
				"<add key=\"CoreAdminUrl\" value=\"" + yCoreAdminUrl + "\" />" +
				"<add key=\"CoreStartDelaySeconds\" value=\"0\" />" +
				"<add key=\"KeyProviderAssemblyName\" value=\"CoreService\" />" +
				"<add key=\"KeyProviderClassName\" value=\"CoreService.CoreKeyProvider\" />" +
				"<add key=\"CoreKeyFile\" value=\"CoreService.pk\" />" +
				"<add key=\"LogsEnabled\" value=\"true\" />" +
				"</appSettings></configuration>");
			yKey.ExportToFile(Path.Combine(Folder, "CoreService.pk"));

			// The exe path is quoted so a temp path containing spaces stays one argument.
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "CoreService.exe") + "\" Daemon");
			start.WorkingDirectory = Folder;
			// Environment variables can only be passed to a process started without the shell.
			start.UseShellExecute = false;
			// Lets mono resolve paths regardless of case and backslash separators.
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			_process = Process.Start(start);
		}

		public string Log
		{
			get
			{
				string file = Path.Combine(Folder, "CoreService.log");
				// Before the daemon has written anything there is no file, and an empty string
				// simply makes Contains checks fail until it appears.
				if (!File.Exists(file))
					return "";
				// ReadWrite sharing lets the log be read while the running daemon still holds it
				// open for writing.
				using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					return new StreamReader(stream).ReadToEnd();
			}
		}

		/// <summary>
		/// Polls every 200 ms until the deadline, so 60 seconds is about 300 reads; past the
		/// deadline it returns false without a last check.
		/// </summary>
		public bool WaitForLog(string yText, int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (DateTime.Now < end)
			{
				if (Log.Contains(yText))
					return true;
				Thread.Sleep(200);
			}
			return false;
		}

		/// <summary>The daemon's own stop command; true when the process then ends by itself.</summary>
		public bool Stop()
		{
			PELMETRADaemonBase.StopDaemon(DaemonName, null, new ExceptionListener("StopCoreDaemon"));
			// Waits up to 30 seconds; a daemon still running is killed later by Dispose.
			return _process.WaitForExit(30000);
		}

		/// <summary>
		/// Only valid once the process has exited, so it is read after Stop returned true.
		/// </summary>
		public int ExitCode => _process.ExitCode;

		public void Dispose()
		{
			if (!_process.HasExited)
				_process.Kill();
			_process.Dispose();
			// A failed delete leaves the folder behind rather than failing the test.
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}

	public class CoreServiceTests
	{
		private static int FreePort()
		{
			// Port 0 lets the OS pick a free port; once the listener stops, nothing reserves it.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		[Fact]
		public void Daemon_WithoutCoreAdmin_StaysUpWithoutEnvironmentAndEndsOnItsStopCommand()
		{
			// Nothing listens on the freshly freed port, so the daemon never reaches a CoreAdmin.
			using (CoreDaemonProcess core = new CoreDaemonProcess("tcp://localhost:" + FreePort() + "/CALNETECCoreAdmin/Login", Crypt.CreateRandomPrivateKey()))
			{
				Assert.True(core.WaitForLog("Konnte CoreAdminEnvironment nicht ermitteln.", 60), core.Log);
				Assert.True(core.Stop(), core.Log);
				Assert.Equal(0, core.ExitCode);
				Assert.Contains("Daemon " + core.DaemonName + " beendet", core.Log);
			}
		}

		/// <summary>Builds the Windows service in a domain whose config names it, as the service manager starts it.</summary>
		public class ServiceInDomain : MarshalByRefObject
		{
			/// <summary>
			/// Runs inside the new domain, so the service reads that domain's config file.
			/// </summary>
			public string[] NameAndEventLogSource()
			{
				using (global::CoreService.CoreService service = new global::CoreService.CoreService())
					return new[] { service.ServiceName, service.Runner.EventLog.Source };
			}
		}

		[Fact]
		public void TheServiceHandsItsRunnerAnEventLogWithItsNameAsSource()
		{
			string config = Path.Combine(Path.GetTempPath(), "coreservice_" + Guid.NewGuid().ToString("N") + ".config");
			File.WriteAllText(config, "<configuration><appSettings><add key=\"ServiceName\" value=\"CustomCore\" /></appSettings></configuration>");
			// ApplicationBase lets the test assemblies load there; ConfigurationFile supplies the
			// ServiceName setting.
			AppDomain domain = AppDomain.CreateDomain("CoreServiceTest", null,
				new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
			try
			{
				// The class derives from MarshalByRefObject, so this returns a proxy and calls run
				// in the new domain.
				ServiceInDomain service = (ServiceInDomain)domain.CreateInstanceAndUnwrap(typeof(ServiceInDomain).Assembly.FullName, typeof(ServiceInDomain).FullName);
				Assert.Equal(new[] { "CustomCore", "CustomCore" }, service.NameAndEventLogSource());
			}
			finally
			{
				// Unloaded before the config file is deleted.
				AppDomain.Unload(domain);
				File.Delete(config);
			}
		}

		/// <summary>
		/// The core is configured at the CoreAdmin (as its installation does: its dynamic configuration
		/// holds the public key of the core's key); with that key it logs in and gets its configuration,
		/// with another key the CoreAdmin refuses it.
		/// </summary>
		[Fact]
		public void Core_LogsInAtTheCoreAdminAndGetsItsConfiguration_AWrongSignatureIsRefused()
		{
			Crypt.PrivateRSAKey installedKey = Crypt.CreateRandomPrivateKey();
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
				string application = "tcp://127.0.0.1:" + coreAdmin.Port + "/CALNETECCoreAdmin/";
				ICoreAdminConfigurationService configService = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration);
				CoreDynamicConfiguration coreConfig = new CoreDynamicConfiguration();
				coreConfig.Name = "TestCore";
				coreConfig.CorePublicKey = installedKey.ExportPublicKey();
				Assert.True(configService.SetCoreDynamicConfiguration(coreAdmin.AdminSession(sql, "Geheim-3"), coreConfig), coreAdmin.Log);

				using (CoreDaemonProcess core = new CoreDaemonProcess(application + "Login", installedKey))
				{
					// The logged level must match the value the CoreAdmin stored, showing the
					// configuration came from it.
					Assert.True(core.WaitForLog("CoreDynamicConfiguration.RemotingEncryptionLevel=" + coreConfig.RemotingEncryptionLevel, 120), core.Log);
					Assert.DoesNotContain("Login Denied", core.Log);
					Assert.True(core.Stop(), core.Log);
				}
				// A fresh key whose public part the CoreAdmin does not hold, so its signature
				// cannot match.
				using (CoreDaemonProcess core = new CoreDaemonProcess(application + "Login", Crypt.CreateRandomPrivateKey()))
				{
					Assert.True(core.WaitForLog("Die Authentizierung ging schief. (Login Denied)", 120), core.Log);
					Assert.True(core.Stop(), core.Log);
				}
				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
			}
		}
	}
}
