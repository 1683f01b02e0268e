using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Batch;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Common.Net.HostSeeking;
using CALNETEC.CopyHook;
using CALNETEC.Login;
using CALNETEC.Tests.CoreAdminService;
using Xunit;

namespace CALNETEC.Tests.Login
{
	/// <summary>
	/// The login against a CoreAdmin daemon on the SQL Server stand-in: settings file and batch file as the
	/// start finds them, MainLogin as the start makes it.
	/// </summary>
	public class LoginTests : IDisposable
	{
		private const string AdminPassword = "Geheim-42";
		private readonly string _root = Path.Combine(Path.GetTempPath(), "t042_" + Guid.NewGuid().ToString("N"));
		private SqlServerStandIn _sql;
		private CoreAdminDaemonProcess _coreAdmin;
		private AppDomain _domain;
		private LoginRun _login;

		public LoginTests()
		{
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", _root);
			Directory.CreateDirectory(_root);
		}

		public void Dispose()
		{
			if (_domain != null)
			{
				_login.DeleteSettings();
				AppDomain.Unload(_domain);
			}
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", null);
			if (_coreAdmin != null)
				_coreAdmin.Dispose();
			if (_sql != null)
				_sql.Dispose();
			Directory.Delete(_root, true);
		}

		/// <summary>
		/// The CoreAdmin writes the Administrator at its start; the test gives him a password of its own, hashed
		/// the way his row says.
		/// </summary>
		private void StartCoreAdminAndSetAdministratorPassword()
		{
			_sql = new SqlServerStandIn();
			_coreAdmin = new CoreAdminDaemonProcess(_sql);
			Assert.True(_coreAdmin.WaitForChannel(180), _coreAdmin.Log);
			string mode = null;
			for (int i = 0; i < 120 && mode == null; i++)
			{
				try
				{
					mode = _sql.Rows("CALNETECAdmin", "SELECT PWTransport FROM SecurityUser WHERE Name='Administrator'").FirstOrDefault();
				}
				catch (System.Data.SqlClient.SqlException)
				{
				}
				if (mode == null)
					System.Threading.Thread.Sleep(1000);
			}
			Assert.True(mode != null, _coreAdmin.Log);
			string hash = mode == "2" ? Crypt.CalcSHA256NTimes(5, AdminPassword) : Crypt.EncodePasswort(AdminPassword);
			_sql.Execute("CALNETECAdmin", "UPDATE SecurityUser SET Password=@Password WHERE Name='Administrator'", "@Password", hash);
		}

		/// <summary>
		/// A domain whose entry assembly is a start program in the test's folder, as a login has its exe (the test
		/// host has none, and the login takes its folder from it), and whose assemblies stand in the test's folder,
		/// not in shadow copies, as the login finds its settings beside them; the login runs there with settings
		/// that point at yServiceInfoUrl.
		/// </summary>
		private LoginRun NewLoginDomain(string yServiceInfoUrl)
		{
			_domain = CreateLoginDomain(_root);
			_login = (LoginRun)_domain.CreateInstanceAndUnwrap(typeof(LoginRun).Assembly.FullName, typeof(LoginRun).FullName);
			_login.WriteSettings(yServiceInfoUrl);
			return _login;
		}

		/// <summary>A domain without shadow copies whose entry assembly is an empty start program in yRoot.</summary>
		internal static AppDomain CreateLoginDomain(string yRoot)
		{
			AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("LoginStart"), AssemblyBuilderAccess.Save, yRoot);
			TypeBuilder type = builder.DefineDynamicModule("LoginStart", "LoginStart.exe").DefineType("Start");
			MethodBuilder main = type.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), new[] { typeof(string[]) });
			main.GetILGenerator().Emit(OpCodes.Ret);
			type.CreateType();
			builder.SetEntryPoint(main);
			builder.Save("LoginStart.exe");
			AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ShadowCopyFiles = "false";
			AppDomain domain = AppDomain.CreateDomain("Login", null, setup);
			domain.ExecuteAssembly(Path.Combine(yRoot, "LoginStart.exe"));
			return domain;
		}

		private string WriteBatchFile(string yPassword)
		{
			string batchFile = Path.Combine(_root, "login.xml");
			File.WriteAllText(batchFile, string.Format("<CALNETECLoginBatchFile UserName=\"Administrator\" Password=\"{0}\" MandantID=\"{1}\" Interactive=\"nein\" />",
				yPassword, MandantenInfo.SystemMandant.ID));
			return batchFile;
		}

		[Fact]
		public void TheAdministratorLogsInByBatchFile_AndTheStartUpInfosNameTheAdministrationClient()
		{
			StartCoreAdminAndSetAdministratorPassword();

			string[] result = NewLoginDomain(_coreAdmin.ServiceInfoUrl).DoLogin(WriteBatchFile(AdminPassword));

			Assert.True(MainLogin.Result.LoginOk.ToString() == result[0], string.Join(" ", result) + "\r\n" + _coreAdmin.Log);
			Assert.Equal(LoginResultType.LoginPerformed.ToString(), result[1]);
			Assert.Contains("CALNETEC.AdminClient.Client.AdministrationClient", result.Skip(2));
		}

		[Fact]
		public void AWrongPasswordIsRefused_AndTheStartStartsNoClient()
		{
			StartCoreAdminAndSetAdministratorPassword();
			LoginRun login = NewLoginDomain(_coreAdmin.ServiceInfoUrl);

			Assert.Equal(new[] { MainLogin.Result.LoginDenied.ToString(), LoginResultType.LoginDeniedSecurityPassword.ToString() }, login.DoLogin(WriteBatchFile("falsch")));
			Assert.Equal(0, login.ShowLoginAndStartClients(WriteBatchFile("falsch")));
		}

		[Fact]
		public void WithoutACoreAdminTheLoginIsDenied()
		{
			string[] result = NewLoginDomain("tcp://127.0.0.1:" + CoreAdminDaemonProcess.FreePort() + "/CALNETECCoreAdmin/RemoteServiceInfo")
				.DoLogin(WriteBatchFile(AdminPassword));

			Assert.Equal(new[] { MainLogin.Result.LoginDenied.ToString(), LoginResultType.Undefined.ToString() }, result);
		}

		[Fact]
		public void TheServerChoiceFindsTheUrlThatTheCoreAdminsHostTellerSiTells()
		{
			int port = CoreAdminDaemonProcess.FreePort();
			using (CALNETEC.CoreAdmin.HostTellerSi teller = new CALNETEC.CoreAdmin.HostTellerSi(port))
			{
				teller.RequestForUrl += () => new Url("tcp://127.0.0.1:8099/CALNETECCoreAdmin/RemoteServiceInfo");

				Url[] urls = new HostTellerSiClient(port, CoreAdminDaemonProcess.FreePort()).GetHostTellerSiUrls();

				Assert.Contains(urls, url => url.ToString() == "tcp://127.0.0.1:8099/CALNETECCoreAdmin/RemoteServiceInfo");
			}
		}
	}

	/// <summary>
	/// The start's steps in the login's domain: the batch file named on the command line, MainLogin, then the login.
	/// </summary>
	public class LoginRun : MarshalByRefObject
	{
		/// <summary>The settings file where ClientStaticConfiguration finds it.</summary>
		public void WriteSettings(string yServiceInfoUrl)
		{
			ClientStaticConfiguration config = new ClientStaticConfiguration();
			config.CoreAdminRemoteServiceUrl = yServiceInfoUrl;
			// The login's channel and those of the clients that it starts.
			config.MinPortNumber = CoreAdminDaemonProcess.FreePort();
			config.MaxPortNumber = config.MinPortNumber + 20;
			config.UseHostFinder = false;
			config.UseActiveDirectory = false;
			config.UseHostNames = false;
			config.Save();
		}

		public void DeleteSettings()
		{
			File.Delete(KonfigurationFiles.GetSpecialConfigFile(SpecialConfigFile.ClientStaticConfiguration));
		}

		private void Start(string yBatchFile)
		{
			string[] args = new string[] { "BatchFile=" + yBatchFile };
			StartProgramm._startingArgs = args;
			CopyHookCaller.InterpreteParameters(args);
			StartProgramm._MainLogin = new MainLogin();
		}

		/// <summary>The result, its type and the start-up classes that the CoreAdmin names.</summary>
		public string[] DoLogin(string yBatchFile)
		{
			Start(yBatchFile);
			LoginBatchFile batchFile = new LoginBatchFile();
			batchFile.Load(CopyHookCaller.BatchFileName);
			StartProgramm._MainLogin.Interactive = false;
			MainLogin.ResultInfo result = StartProgramm._MainLogin.DoLogin(null, batchFile);
			StartProgramm._MainLogin.PerformShutDown();
			return new[] { result.Result.ToString(), result.ResultType.ToString() }
				.Concat((result.StartUpInfos ?? new ClientStartupInfo2[0]).Select(info => info.ClientStartUpClassName)).ToArray();
		}

		public int ShowLoginAndStartClients(string yBatchFile)
		{
			Start(yBatchFile);
			int clients = StartProgramm.ShowLoginAndStartClients(null);
			StartProgramm._MainLogin.PerformShutDown();
			return clients;
		}
	}
}
