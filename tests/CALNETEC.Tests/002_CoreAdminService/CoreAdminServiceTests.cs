using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Daemons;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using Xunit;

namespace CALNETEC.Tests.CoreAdminService
{
	/// <summary>
	/// A folder holding CoreAdminService.exe with the assemblies it loads and a Global.config that points
	/// at the SQL Server stand-in and at free ports; the CoreAdmin runs from it as `mono CoreAdminService.exe Daemon`.
	/// </summary>
	internal sealed class CoreAdminDaemonProcess : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "coreadmin_" + Guid.NewGuid().ToString("N"));
		public readonly string DaemonName = "CoreAdminTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
		public readonly int Port = FreePort();
		private Process _process;

		public CoreAdminDaemonProcess(SqlServerStandIn ySql)
		{
			// The programs and the assemblies they load stand beside the test's own.
			string bin = AppDomain.CurrentDomain.BaseDirectory;
			Directory.CreateDirectory(Folder);
			Directory.CreateDirectory(Path.Combine(Folder, "UpdatePool", "AdminPool"));
			foreach (string file in Directory.GetFiles(bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
			{
				File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
				// The UpdatePool (with its AdminPool) beside it holds the CoreAdmin's assemblies, the administration client's with their references and the cores' exes, as the build makes bin/UpdatePool.
				string name = Path.GetFileName(file);
				if (name == "CoreAdminService.exe" || name.StartsWith("CoreService") || name.StartsWith("WatchDogService") || (name.EndsWith(".dll") && !name.StartsWith("xunit") && !name.StartsWith("Microsoft.") && name != "CALNETEC.Tests.dll"))
					File.Copy(file, Path.Combine(Folder, "UpdatePool", Path.GetFileName(file)));
			}
			File.WriteAllText(Path.Combine(Folder, "Global.config"),
				"<?xml version=\"1.0\" encoding=\"utf-8\"?><InfoDocument><Konfiguration KonfigurationsName=\"Default\"><CoreAdminConfig>" +
				"<CoreAdminService><WindowsServiceName InfoWert=\"" + DaemonName + "\" /><ServerLogsEnabled InfoWert=\"True\" />" +
				"<HostTellerPortNumber InfoWert=\"" + FreePort() + "\" /></CoreAdminService>" +
				"<SqlConnection><ServerName InfoWert=\"" + ySql.Server + "\" /><DatabaseName InfoWert=\"CALNETECAdmin\" />" +
				"<UserName InfoWert=\"" + SqlServerStandIn.User + "\" /><PassWord InfoWert=\"" + SqlServerStandIn.Password + "\" />" +
				"<IntegratedSecurity InfoWert=\"False\" /></SqlConnection>" +
				"</CoreAdminConfig></Konfiguration><RemoteChannels>" +
				"<RemoteChannel ChannelProtocol=\"tcp\" ChannelName=\"CA" + Port + "\" PortNumber=\"" + Port + "\" />" +
				"</RemoteChannels></InfoDocument>");
			Start();
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Start()
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Folder, "CoreAdminService.exe") + "\" Daemon");
			start.WorkingDirectory = Folder;
			start.UseShellExecute = false;
			start.EnvironmentVariables["MONO_IOMAP"] = "all";
			_process = Process.Start(start);
		}

		public string ServiceInfoUrl => "tcp://127.0.0.1:" + Port + "/CALNETECCoreAdmin/RemoteServiceInfo";

		/// <summary>True once the CoreAdmin's channel takes connections.</summary>
		public bool WaitForChannel(int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (DateTime.Now < end)
			{
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port))
						return true;
				}
				catch (SocketException)
				{
					Thread.Sleep(500);
				}
			}
			return false;
		}

		/// <summary>A service of the CoreAdmin by its instance name, called through a client channel of the test's own.</summary>
		public T Service<T>(string yInstance)
		{
			lock (typeof(CoreAdminDaemonProcess))
			{
				if (ChannelServices.GetChannel("CoreAdminTestClient") == null)
					ChannelServices.RegisterChannel(new TcpClientChannel("CoreAdminTestClient", null), false);
			}
			return (T)Activator.GetObject(typeof(T), "tcp://127.0.0.1:" + Port + "/CALNETECCoreAdmin/" + yInstance);
		}

		/// <summary>
		/// A session of the Administrator at the system mandant (his password set to yPassword, as the tests set it), as the
		/// administration client's login opens it; the administration services take its id.
		/// </summary>
		public Guid AdminSession(SqlServerStandIn ySql, string yPassword)
		{
			string mode = ySql.Rows("CALNETECAdmin", "SELECT PWTransport FROM SecurityUser WHERE Name='Administrator'").Single();
			ySql.Execute("CALNETECAdmin", "UPDATE SecurityUser SET Password=@Password WHERE Name='Administrator'",
				"@Password", mode == "2" ? Crypt.CalcSHA256NTimes(5, yPassword) : Crypt.EncodePasswort(yPassword));
			LoginData data = new LoginData();
			data.UserName = "Administrator";
			data.Password = yPassword;
			data.MandantId = MandantenInfo.SystemMandant.ID;
			data.LangCulture = "de-DE";
			LoginResult result = Service<ILoginManager>("Login").PerformLogin(data);
			Assert.True(result is LoginResultLoginCompletelyPerformed, result + "\r\n" + Log);
			return result.SessionId;
		}

		/// <summary>True once the CoreAdmin is through its start: it has written RUNNING.TXT (it deletes it when it stops).</summary>
		public bool WaitForRunning(int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (DateTime.Now < end)
			{
				if (File.Exists(Path.Combine(Folder, "RUNNING.TXT")))
					return true;
				Thread.Sleep(500);
			}
			return false;
		}

		/// <summary>True once nothing takes connections on the CoreAdmin's channel any more.</summary>
		public bool WaitForChannelClosed(int ySeconds)
		{
			DateTime end = DateTime.Now.AddSeconds(ySeconds);
			while (DateTime.Now < end)
			{
				try
				{
					using (TcpClient client = new TcpClient("127.0.0.1", Port))
						Thread.Sleep(500);
				}
				catch (SocketException)
				{
					return true;
				}
			}
			return false;
		}

		public string Log
		{
			get
			{
				string file = Path.Combine(Folder, "CoreAdminService.log");
				if (!File.Exists(file))
					return "";
				using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					return new StreamReader(stream).ReadToEnd();
			}
		}

		/// <summary>The daemon's own stop command; true when the process then ends by itself.</summary>
		public bool Stop()
		{
			PELMETRADaemonBase.StopDaemon(DaemonName, null, new ExceptionListener("StopCoreAdminDaemon"));
			return _process.WaitForExit(120000);
		}

		public void Dispose()
		{
			if (!_process.HasExited)
				_process.Kill();
			_process.Dispose();
			// A CoreAdmin that someone else started again from this folder ends here too.
			PELMETRADaemonBase.StopDaemon(DaemonName, null, new ExceptionListener("StopCoreAdminDaemon"));
			try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
		}
	}

	/// <summary>
	/// The daemon on an empty stand-in: its start creates the database with its tables, its service info names the
	/// login service, the Administrator logs in there, what it stores in its InfoStore outlives a restart, and it
	/// ends on its stop command.
	/// </summary>
	public class CoreAdminServiceTests
	{
		[Fact]
		public void Daemon_CreatesItsTables_AnswersTheServiceInfo_LetsTheAdministratorIn_AndKeepsItsInfoStoreAcrossARestart()
		{
			const string password = "Geheim-39";
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
				List<string> tables = sql.Rows("CALNETECAdmin", "SELECT name FROM sysobjects WHERE xtype='U'");
				foreach (string table in new[] { "UpdateDefinitions", "InfoStructure", "InfoContent", "SecurityUser", "SessionClientSession", "LockState", "LizenzHolder" })
					Assert.True(tables.Contains(table), table + " fehlt: " + string.Join(",", tables));

				// The start writes the Administrator with the product's password; the test gives him its own, hashed as his row says.
				string mode = sql.Rows("CALNETECAdmin", "SELECT PWTransport FROM SecurityUser WHERE Name='Administrator'").Single();
				sql.Execute("CALNETECAdmin", "UPDATE SecurityUser SET Password=@Password WHERE Name='Administrator'",
					"@Password", mode == "2" ? Crypt.CalcSHA256NTimes(5, password) : Crypt.EncodePasswort(password));

				string root = Path.Combine(Path.GetTempPath(), "t039_" + Guid.NewGuid().ToString("N"));
				System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", root);
				ClientStaticConfiguration config = new ClientStaticConfiguration();
				config.MinPortNumber = config.MaxPortNumber = CoreAdminDaemonProcess.FreePort();
				config.UseHostFinder = false;
				config.UseActiveDirectory = false;
				config.CoreAdminRemoteServiceUrl = coreAdmin.ServiceInfoUrl;
				ClientDirectories directories = new ClientDirectories { IsClientLight = true, StartDirectoryHintPath = Path.Combine(root, "Login.exe") };
				try
				{
					using (ClientEnvironment environment = ClientEnvironment.CreateClientEnvironment(config, directories))
					{
						Assert.True(environment.ServiceInfoClient.IsConnectionOk(), coreAdmin.Log);
						Assert.Equal("tcp://127.0.0.1:" + coreAdmin.Port + "/CALNETECCoreAdmin/Login", environment.LoginServiceUrl);
						LoginServiceClient login = new LoginServiceClient(environment);
						// The subscription manager answers at the URL that the login service tells.
						Assert.True(login.SubscriptionManager.CheckConnection(), coreAdmin.Log);
						// The login stop ("Anmeldestopp setzen") refuses with the administrator's message; removed, the login goes through.
						ICoreAdminConfigurationService configService = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration);
						Guid session = coreAdmin.AdminSession(sql, password);
						configService.SetExternalReasonNotPossible(session, "Wartung bis 20 Uhr");
						bool stopped = true;
						foreach (string given in new[] { password, password, "falsch" })
						{
							LoginData data = new LoginData();
							data.UserName = "Administrator";
							data.Password = given;
							data.MandantId = MandantenInfo.SystemMandant.ID;
							data.LangCulture = "de-DE";
							LoginResult result = login.PerformLogin(data, new ExceptionListener("Login"));
							if (stopped)
							{
								Assert.Equal("Wartung bis 20 Uhr", result.Reason);
								configService.ClearExternalReasonNotPossible(session);
								stopped = false;
							}
							else if (given == password)
							{
								Assert.True(result is LoginResultLoginCompletelyPerformed, result + "\r\n" + coreAdmin.Log);
								Assert.NotEqual(Guid.Empty, result.SessionId);
								Assert.True(login.DoLogOutSync(result.SessionId));
							}
							else
								Assert.IsType<LoginResultLoginDeniedSecurity>(result);
						}
					}
				}
				finally
				{
					System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", null);
					if (Directory.Exists(root))
						Directory.Delete(root, true);
				}

				// A core's configuration is kept in the CoreAdmin's InfoStore.
				CoreDynamicConfiguration coreConfig = new CoreDynamicConfiguration();
				coreConfig.Name = "Kern39";
				coreConfig.CorePublicKey = Crypt.CreateRandomPrivateKey().ExportPublicKey();
				Assert.True(coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration).SetCoreDynamicConfiguration(coreAdmin.AdminSession(sql, password), coreConfig), coreAdmin.Log);

				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
				coreAdmin.Start();
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);

				CoreDynamicConfiguration read = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration).GetCoreDynamicConfiguration(coreAdmin.AdminSession(sql, password), "Kern39");
				Assert.NotNull(read);
				Assert.Equal(coreConfig.CorePublicKey.ExportToBytes(), read.CorePublicKey.ExportToBytes());
				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
			}
		}
	}

	/// <summary>
	/// Delivery mode: CoreAdminService.exe DeliverAssembly=... AssemblyDestinationDirectory=... UpdatePoolDirectory=...
	/// </summary>
	public class CoreAdminServiceDeliveryTests : IDisposable
	{
		private readonly string _root = Path.Combine(Path.GetTempPath(), "t002d_" + Guid.NewGuid().ToString("N"));
		private readonly string _pool;
		private readonly string _destination;

		public CoreAdminServiceDeliveryTests()
		{
			_pool = Path.Combine(_root, "UpdatePool");
			_destination = Path.Combine(_root, "Ziel");
			Directory.CreateDirectory(_pool);
			// CALNETEC.Update needs CALNETEC.Common; CALNETEC.Security is in the pool, but not needed.
			foreach (string name in new[] { "CALNETEC.Update.dll", "CALNETEC.Common.dll", "CALNETEC.Common.pdb", "CALNETEC.Security.dll" })
				File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(_pool, name));
		}

		public void Dispose()
		{
			Directory.Delete(_root, true);
		}

		[Fact]
		public void CopiesTheAssemblyWithTheOnesItNeedsFromThePool()
		{
			string output;
			ProgramRunner.Run("CoreAdminService", out output,
				"DeliverAssembly=CALNETEC.Update", "AssemblyDestinationDirectory=" + _destination, "UpdatePoolDirectory=" + _pool);

			Assert.Equal(new[] { "CALNETEC.Common.dll", "CALNETEC.Common.pdb", "CALNETEC.Update.dll" },
				Directory.GetFiles(_destination).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
		}

		/// <summary>
		/// Without the pool parameter the program shows its error box (under the test's display) and copies
		/// nothing; it waits for the box, so it is ended by the test.
		/// </summary>
		[Fact]
		public void WithAParameterMissingCopiesNothing()
		{
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CoreAdminService.exe") +
				"\" DeliverAssembly=CALNETEC.Update \"AssemblyDestinationDirectory=" + _destination + "\"");
			start.UseShellExecute = false;
			using (Process process = Process.Start(start))
			{
				bool ended = process.WaitForExit(10000);
				if (!ended)
					process.Kill();
			}

			Assert.False(Directory.Exists(_destination) && Directory.GetFileSystemEntries(_destination).Length > 0);
		}
	}
}
