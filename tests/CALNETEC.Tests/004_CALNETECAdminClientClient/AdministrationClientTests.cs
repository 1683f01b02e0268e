extern alias AdminClient;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using AdminClient::CALNETEC.AdminClient.Client;
using AdminClient::CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Batch;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Security.Shared.Data;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.CopyHook;
using CALNETEC.Login;
using CALNETEC.Tests.CoreAdminService;
using CALNETEC.Tests.Login;
using Xunit;

namespace CALNETEC.Tests.AdminClient
{
	/// <summary>
	/// The administration client against a CoreAdmin daemon on the SQL Server stand-in, started as the login starts it:
	/// the start-up info from the login service, the client's state with the login's connection parameters, then
	/// AdministrationClient's start with the module URLs of its start-up info.
	/// </summary>
	public class AdministrationClientTests : IDisposable
	{
		private const string AdminPassword = "Geheim-43";
		private readonly string _root = Path.Combine(Path.GetTempPath(), "t004_" + Guid.NewGuid().ToString("N"));
		private SqlServerStandIn _sql;
		private CoreAdminDaemonProcess _coreAdmin;
		private AppDomain _domain;

		public AdministrationClientTests()
		{
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", _root);
			Directory.CreateDirectory(_root);
		}

		public void Dispose()
		{
			if (_domain != null)
				AppDomain.Unload(_domain);
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", null);
			if (_coreAdmin != null)
			{
				_coreAdmin.Stop();
				_coreAdmin.Dispose();
			}
			if (_sql != null)
				_sql.Dispose();
			Directory.Delete(_root, true);
		}

		/// <summary>A domain whose entry assembly is a start program in the test's folder, made by LoginTests.</summary>
		private AdminClientRun NewLoginDomain()
		{
			_domain = CALNETEC.Tests.Login.LoginTests.CreateLoginDomain(_root);
			AdminClientRun run = (AdminClientRun)_domain.CreateInstanceAndUnwrap(typeof(AdminClientRun).Assembly.FullName, typeof(AdminClientRun).FullName);
			run.WriteSettings(_coreAdmin.ServiceInfoUrl);
			return run;
		}

		[Fact]
		public void TheClientConnects_ItsNodesReadUsersSessionsAndSchedules_AUserAddedIsReadBack_AndASecondOfTheSameNameIsRefused()
		{
			_sql = new SqlServerStandIn();
			_coreAdmin = new CoreAdminDaemonProcess(_sql);
			Assert.True(_coreAdmin.WaitForRunning(240), _coreAdmin.Log);
			string mode = _sql.Rows("CALNETECAdmin", "SELECT PWTransport FROM SecurityUser WHERE Name='Administrator'").Single();
			_sql.Execute("CALNETECAdmin", "UPDATE SecurityUser SET Password=@Password WHERE Name='Administrator'",
				"@Password", mode == "2" ? Crypt.CalcSHA256NTimes(5, AdminPassword) : Crypt.EncodePasswort(AdminPassword));
			string batchFile = Path.Combine(_root, "login.xml");
			File.WriteAllText(batchFile, string.Format("<CALNETECLoginBatchFile UserName=\"Administrator\" Password=\"{0}\" MandantID=\"{1}\" Interactive=\"nein\" />",
				AdminPassword, MandantenInfo.SystemMandant.ID));

			AdminClientRun.Seen seen = NewLoginDomain().StartClientAndRead(batchFile, "Benutzer43");

			Assert.True(seen.Error == null, seen.Error + "\r\n" + _coreAdmin.Log);
			Assert.Contains("Administrator", seen.Users);
			Assert.Contains("Benutzer43", seen.UsersAfterAdd);
			Assert.Equal(new[] { "Administrator" }, seen.SessionUsers);
			Assert.Equal(new[] { "Unbenannt", "Unbenannt1", "" }, seen.Schedules);
			Assert.False(seen.SecondAdded);
			Assert.True(seen.ManagersFound);
			Assert.Equal("Das Neuanlegen/Speichern eines Benutzers oder einer Gruppe konnte nicht durchgeführt werden, da ein gleicher Name existiert.", seen.SecondError);
			// The login's own start: the client delivered from the CoreAdmin's pool into its folder, loaded into its domain, its window opened.
			Assert.Equal(1, seen.ClientsStarted);
			Assert.True(File.Exists(Path.Combine(_root, "Client", "bin", "CALNETEC.AdminClient.Client.dll")));
		}
	}

	/// <summary>The login and the administration client in the login's domain.</summary>
	public class AdminClientRun : LoginRun
	{
		[Serializable]
		public class Seen
		{
			public string Error;
			public string[] Users;
			public string[] UsersAfterAdd;
			public string[] SessionUsers;
			public string[] Schedules;
			public bool SecondAdded;
			public string SecondError;
			public bool ManagersFound;
			public int ClientsStarted;
		}

		public Seen StartClientAndRead(string yBatchFile, string yNewUser)
		{
			Seen seen = new Seen();
			string[] args = new string[] { "BatchFile=" + yBatchFile };
			StartProgramm._startingArgs = args;
			CopyHookCaller.InterpreteParameters(args);
			MainLogin login = StartProgramm._MainLogin = new MainLogin();
			try
			{
				LoginBatchFile batchFile = new LoginBatchFile();
				batchFile.Load(CopyHookCaller.BatchFileName);
				login.Interactive = false;
				MainLogin.ResultInfo result = login.DoLogin(null, batchFile);
				ClientStartupInfo2 info = result.StartUpInfos.Single(i => i.ClientStartUpClassName == typeof(AdministrationClient).FullName);

				// As MainLogin.StartUpApplication: the client's state with the login's connection parameters, then its start.
				CoreClientStateCollection states = new CoreClientStateCollection(login.ClientBeforeLoginContext.WorkstationInfo.ID, result.IdentityId,
					result.SessionId, false, login, login.LoginServiceClient, false, 0, 0);
				CoreClientState state = states.NewClientState(info.ClientStartUpClassName + "@" + info.ClientStartUpClassName);
				MainLogin.MainLoginClientInfoProvider infos = new MainLogin.MainLoginClientInfoProvider(login, result.SessionId, CopyHookCaller.BatchFileName);
				state.ClientInfosProvider = infos;
				state.SetConnectionParameters(new ClientConnectionParameters(result, login, login.LoginServiceClient.LoginServiceProxy, state, login, login, login, login,
					infos, login, login, login));
				AdministrationClient client = new AdministrationClient();
				client.Connect("de-DE", state, false);
				client.Start(info.ModuleUrls);

				UserUsersNode users = new UserUsersNode(client, client);
				seen.Users = Names(users);
				// A core with the system mandant assigned, as the assignment dialog saves it: its sessions are the Administrator's.
				CoreDynamicConfiguration core = new CoreDynamicConfiguration();
				core.Name = "Kern43";
				core.CorePublicKey = Crypt.CreateRandomPrivateKey().ExportPublicKey();
				client.CoreAdminConfigurationService.SetCoreDynamicConfiguration(client.ClientSessionId, core);
				client.CurrentCoreAdminConfig.AddMandantCoreNameAssignment(core.Name, MandantenInfo.SystemMandant.ID);
				client.SaveCurrentCoreAdminConfig();
				seen.SessionUsers = new SessionsConsoleNode(client, "Sessions", string.Empty, client).ContentNodes.Cast<ConsoleNodeBase>()
					.Select(n => (string)n.Properties["User Name"].Value).ToArray();
				// A schedule saved as the node's add action saves it; the node's unique name then steps past it.
				SchedulesNode schedules = new SchedulesNode(client, "Schedules", client);
				Schedule schedule = new Schedule();
				schedule.Name = schedules.GetUniqueScheduleName("Unbenannt", Guid.Empty);
				schedule.BeginEdit();
				schedule.EndEdit();
				ExceptionListener listener = new ExceptionListener("SetSchedule");
				client.ScheduleManagementService.SetSchedule(client.ClientSessionId, schedule, listener);
				seen.Schedules = new[] { schedule.Name, schedules.GetUniqueScheduleName("Unbenannt", Guid.Empty), listener.GetMessagesLinesOfCatchedExceptions(true) };

				// A user added through the client's service, as its create dialog adds him; then one of the same name.
				listener = new ExceptionListener("CreateUser");
				User user = client.SecurityManager.CreateUser(yNewUser, client.ClientSessionId, listener);
				if (user == null || listener.HasCatchedExceptions)
					seen.Error = "CreateUser: " + listener.GetMessagesLinesOfCatchedExceptions(true);
				users.ReloadUsers();
				seen.UsersAfterAdd = Names(users);
				listener = new ExceptionListener("CreateUser");
				seen.SecondAdded = client.SecurityManager.CreateUser(yNewUser, client.ClientSessionId, listener) != null;
				// What SecurityDialogs.ShowSecurityViolationDialogIfNeeded shows.
				seen.SecondError = string.Join("\r\n", listener.GetMessagesOfCatchedExceptionInfosOfTypes(typeof(SecurityViolationException)));

				// The schedule controls find the client and its services by class through its manager provider; disposing that provider ends.
				IManagerProvider managers = client.AdminManagersProviderProvider.ManagerProvider;
				seen.ManagersFound = managers.GetManagerByClass(typeof(AdministrationClient)) == client && managers.GetManagerByClass(typeof(ICoreAdminConfigurationService)) != null;
				managers.Dispose();

				login.StartUpApplication(result, batchFile);
				// Started and still running once its window is up: a client whose window failed ends at once.
				System.Threading.Thread.Sleep(2000);
				CollectionBaseMarshalByRef started = (CollectionBaseMarshalByRef)typeof(MainLogin).GetField("_coreClientStateCollection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(login);
				seen.ClientsStarted = started.Cast<CoreClientState>().Count(s => !s.Exited);
				login.DoExitAllClients();
			}
			catch (Exception ex)
			{
				seen.Error = new ExceptionInfo(ex).ToString();
			}
			finally
			{
				login.PerformShutDown();
				DeleteSettings();
			}
			return seen;
		}

		private static string[] Names(ConsoleNodeBase yNode)
		{
			return yNode.ContentNodes.Cast<ConsoleNodeBase>().Select(n => n.DisplayName).ToArray();
		}
	}
}
