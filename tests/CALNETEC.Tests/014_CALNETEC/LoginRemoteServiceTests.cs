/*
 * CoreAdminRunTime builds a full CoreAdmin environment on a new CALNETECAdmin database. It runs
 * three update actions, checks the directories, applies the dynamic config, ensures the
 * principals, enables login and resets the Administrator password. After that it answers the login
 * service's requests for the environment. The tests log in with LoginData and check the result
 * type and the session count. A success opens a session and logout closes it. A wrong password, or
 * a mandant with no licence or an expired one, is refused and leaves no session open. Dispose
 * takes these steps down in reverse order.
 */
using System;
using System.IO;
using System.Reflection;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;
using CALNETEC.CoreAdmin;
using CALNETEC.CoreAdmin.Login;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Configuration.Static;
using CALNETEC.Environment.UpdateActions.InfoStore;
using CALNETEC.Infos.Store.UpdateActions;
using CALNETEC.Update.Shared;
using Xunit;

namespace CALNETEC.Tests.CoreAdmin
{
	/// <summary>
	/// The CoreAdmin's run-time environment on the SQL Server stand-in, with the tables and folders its start creates, the
	/// Administrator it ensures (here with his password reset) and the login service answering from it.
	/// </summary>
	internal sealed class CoreAdminRunTime : IDisposable
	{
		/// <summary>The Administrator's password after the reset.</summary>
		public const string AdminPassword = "";
		/// <summary>
		/// Field initializers run before the constructor body, so the database can be created on
		/// this server there.
		/// </summary>
		public readonly SqlServerStandIn Sql = new SqlServerStandIn();
		/// <summary>
		/// Assigned only after all three update actions have returned OK.
		/// </summary>
		public readonly CAServiceRunTimeEnvironment Environment;
		public readonly LoginRemoteService Login = new LoginRemoteService();

		/// <summary>
		/// Runs once per domain, before the first instance is built.
		/// </summary>
		static CoreAdminRunTime()
		{
			// The CoreAdmin finds its folders beside the entry assembly, which a test host lacks; BackupSql.exe
			// beside the tests becomes it (run without arguments, it only prints its usage).
			if (Assembly.GetEntryAssembly() == null)
			{
				AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupSql.exe"));
			}
		}

		public CoreAdminRunTime()
		{
			try
			{
				// The database is created in master first, since the update actions fill an
				// existing database.
				Sql.Execute("master", "CREATE DATABASE [CALNETECAdmin]");
				SqlServerConnectionData connection = new SqlServerConnectionData(Sql.Server, SqlServerStandIn.User, SqlServerStandIn.Password, "CALNETECAdmin");
				UpdateEnvironment update = new UpdateEnvironment("CoreAdmin", connection);
				// Order: the info store's initial update, then its speeding update, then the
				// environment's initial update. Each must return OK, or the constructor throws.
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForInfoStore().PerformUpdateAction(update));
				Assert.Equal(UpdateSuccessStatus.OK, new SpeedingUpdateForInfoStore().PerformUpdateAction(update));
				Assert.Equal(UpdateSuccessStatus.OK, new InitialUpdateForEnvironment().PerformUpdateAction(update));

				CoreAdminStaticConfiguration config = new CoreAdminStaticConfiguration();
				config.SqlServerDaten = connection;
				Environment = new CAServiceRunTimeEnvironment(config, null, null);
				Environment.Directories.CheckDirectories();
				Environment.ApplyCADynamicConfig();
				Environment.Environment.InitializeActiveComponentsAndEnsurePrincipals(Environment.CoreAdminDynamicConfiguration);
				Environment.Environment.AuthenticationManager.SetLoginEnabledInitialized();
				ExceptionListener listener = new ExceptionListener("test");
				// The listener's text is the assert message, so a failed reset shows its errors.
				Assert.True(Environment.Environment.SecurityManager.ResetUserPassword(Guid.Empty, User.AdminUserID, listener), listener.ToString());
			}
			catch
			{
				Sql.Dispose();
				throw;
			}
			// The static event is subscribed only after a successful build, so a failed one leaves
			// no handler behind.
			LoginRemoteServiceReactions.RequestForCAServiceRuntimeEnvironment += Tell;
		}

		/// <summary>
		/// Hands the login service this runtime's environment.
		/// </summary>
		private CAServiceRunTimeEnvironment Tell()
		{
			return Environment;
		}

		/// <summary>
		/// The user is always Administrator and the culture de-DE; only the password and the
		/// mandant vary.
		/// </summary>
		public LoginData LoginData(string yPassword, Guid yMandantId)
		{
			LoginData data = new LoginData();
			data.UserName = "Administrator";
			data.Password = yPassword;
			data.MandantId = yMandantId;
			data.LangCulture = "de-DE";
			return data;
		}

		/// <summary>
		/// The open sessions of the mandant, as the login service counts them.
		/// </summary>
		public int OpenSessions(Guid yMandantId)
		{
			// Counts the session ids the session manager holds for this mandant.
			return Environment.Environment.SessionManager.GetSessionIdsFromMandantenId(yMandantId).Length;
		}

		/// <summary>
		/// Stores, through the licence manager, a mandant licence that ran out yesterday; its id is the mandant's.
		/// </summary>
		public Guid AddExpiredMandantLicence()
		{
			// The holder was created a year ago. The assignment grants 5 of the Aktenarchiv item,
			// valid from 30 days ago until yesterday, so it has already run out.
			LizenzHolder holder = new LizenzHolder(Guid.NewGuid(), "Kanzlei", DateTime.Today.AddYears(-1));
			LizenzAssignment expired = new LizenzAssignment(Guid.NewGuid(), holder.ID, LizenzItems.FindByName("Aktenarchiv").ID, 5,
				DateTime.Today.AddDays(-30), DateTime.Today.AddDays(-1), "", false, false);
			Assert.True(Environment.Environment.LizenzManager.SetLizenzHolder(holder, new ExceptionListener("test")));
			Assert.True(Environment.Environment.LizenzManager.SetLizenzAssignment(expired, new ExceptionListener("test")));
			return expired.ID;
		}

		public void Dispose()
		{
			// Unsubscribing first means no request reaches an environment that is closing.
			LoginRemoteServiceReactions.RequestForCAServiceRuntimeEnvironment -= Tell;
			Environment.CloseAllActiveAndTimedComponents();
			Sql.Dispose();
		}
	}

	public class LoginRemoteServiceTests
	{
		[Fact]
		public void TheAdministratorLogsIntoTheSystemMandant_AndLogsOut()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				// Logs into the system mandant with the password set by the reset.
				LoginResult result = runTime.Login.PerformLogin(runTime.LoginData(CoreAdminRunTime.AdminPassword, MandantenInfo.SystemMandant.ID));

				Assert.IsType<LoginResultLoginCompletelyPerformed>(result);
				Assert.Equal(1, runTime.OpenSessions(MandantenInfo.SystemMandant.ID));

				// Logout by session id returns true, and the count drops back to zero.
				Assert.True(runTime.Login.DoLogOutSync(result.SessionId));
				Assert.Equal(0, runTime.OpenSessions(MandantenInfo.SystemMandant.ID));
			}
		}

		[Fact]
		public void AWrongPasswordIsRefused_AndOpensNoSession()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				LoginResult result = runTime.Login.PerformLogin(runTime.LoginData("falsch", MandantenInfo.SystemMandant.ID));

				Assert.IsType<LoginResultLoginDeniedSecurity>(result);
				Assert.Equal(0, runTime.OpenSessions(MandantenInfo.SystemMandant.ID));
				// ValidateUser also rejects the wrong password.
				Assert.False(runTime.Login.ValidateUser(runTime.LoginData("falsch", MandantenInfo.SystemMandant.ID)));
			}
		}

		[Fact]
		public void AMandantWithoutOrWithAnExpiredLicenceIsRefused_AndTheSessionOpenedForItIsClosed()
		{
			using (CoreAdminRunTime runTime = new CoreAdminRunTime())
			{
				Guid unlicensed = Guid.NewGuid();
				// A random mandant id has no licence at all.
				LoginResult none = runTime.Login.PerformLogin(runTime.LoginData(CoreAdminRunTime.AdminPassword, unlicensed));
				Assert.IsType<LoginResultLoginDeniedNoLicense>(none);
				Assert.Equal(0, runTime.OpenSessions(unlicensed));

				Guid expired = runTime.AddExpiredMandantLicence();
				LoginResult result = runTime.Login.PerformLogin(runTime.LoginData(CoreAdminRunTime.AdminPassword, expired));
				// An expired licence gives its own result type, distinct from having no licence.
				Assert.IsType<LoginResultLoginDeniedNoLicenseExpired>(result);
				Assert.Equal(0, runTime.OpenSessions(expired));
			}
		}
	}
}
