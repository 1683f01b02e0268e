using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Tests.CoreAdminService;
using CALNETEC.Tests.CoreService;
using Xunit;

namespace CALNETEC.Tests.CoreAdmin
{
	/// <summary>
	/// The login portal of the CoreAdmin daemon, switched on in its settings as the administration client does, answers
	/// logins over HTTP (REST/JSON, as its URL ends in "rest"); a core whose configuration lists the portal hosts it too
	/// and hands the calls on to the CoreAdmin.
	/// </summary>
	public class LoginWebServiceTests
	{
		private static string Post(string yUrl, string yJson)
		{
			using (WebClient client = new WebClient { Proxy = null })
			{
				client.Headers[HttpRequestHeader.ContentType] = "application/json";
				return client.UploadString(yUrl, yJson);
			}
		}

		private static string Login(string yUrl, string yPassword)
		{
			return Post(yUrl + "/PerformLoginBasic", "{\"yMandantID\":\"" + MandantenInfo.SystemMandant.ID + "\",\"yUserName\":\"Administrator\",\"yPassword\":\"" +
				yPassword + "\",\"yHostName\":\"pc49\",\"yLanguageCulture\":\"\"}");
		}

		[Fact]
		public void PortalOfTheCoreAdminAndOfACore_LogsTheWebServiceUserIn_AndDeniesAWrongPassword()
		{
			const string password = "Geheim-49";
			using (SqlServerStandIn sql = new SqlServerStandIn())
			using (CoreAdminDaemonProcess coreAdmin = new CoreAdminDaemonProcess(sql))
			{
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
				string url = "http://localhost:" + CoreAdminDaemonProcess.FreePort() + "/CALNETEC/Login/rest";
				ICoreAdminConfigurationService service = coreAdmin.Service<ICoreAdminConfigurationService>(AdministrationServiceInstanceNames.CoreAdminConfiguration);
				// The configuration answers the Administrator's session at the system mandant, and no session it does not know.
				Guid session = coreAdmin.AdminSession(sql, password);
				Assert.Null(service.GetCoreAdminDynamicConfiguration(Guid.NewGuid()));
				CoreAdminDynamicConfiguration config = service.GetCoreAdminDynamicConfiguration(session);
				config.WebServiceEnabled = true;
				config.WebServiceInfos = new[] { new WebServiceInfo { Url = url, WebServiceTypeName = "CALNETEC Engine Login Portal", Enabled = true } };
				Assert.False(service.SetCoreAdminDynamicConfiguration(Guid.NewGuid(), config));
				Assert.True(service.SetCoreAdminDynamicConfiguration(session, config), coreAdmin.Log);

				// Only members of "WebService-Benutzer" log in through a web service; the CoreAdmin reads the
				// Administrator's groups again at its start, and the start gives him the product's password.
				sql.Execute("CALNETECAdmin", "INSERT INTO SecurityUserXGroup (ID, UserID, GroupID) VALUES (@ID, @UserID, @GroupID)",
					"@ID", Guid.NewGuid().ToString(), "@UserID", User.AdminUserID.ToString(), "@GroupID", SecurityPrinciples.WebServiceUsers.ID.ToString());
				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
				coreAdmin.Start();
				Assert.True(coreAdmin.WaitForRunning(240), coreAdmin.Log);
				string mode = sql.Rows("CALNETECAdmin", "SELECT PWTransport FROM SecurityUser WHERE Name='Administrator'").Single();
				sql.Execute("CALNETECAdmin", "UPDATE SecurityUser SET Password=@Password WHERE Name='Administrator'",
					"@Password", mode == "2" ? Crypt.CalcSHA256NTimes(5, password) : Crypt.EncodePasswort(password));

				Crypt.PrivateRSAKey coreKey = Crypt.CreateRandomPrivateKey();
				string coreUrl = "http://localhost:" + CoreAdminDaemonProcess.FreePort() + "/CALNETEC/Login/rest";
				CoreDynamicConfiguration coreConfig = new CoreDynamicConfiguration();
				coreConfig.Name = "TestCore";
				coreConfig.CorePublicKey = coreKey.ExportPublicKey();
				coreConfig.WebServiceInfos = new[] { new WebServiceInfo { Url = coreUrl, WebServiceTypeName = "CALNETEC Engine Login Portal", Enabled = true } };
				coreConfig.SetCoreAdminUrls("tcp://127.0.0.1:" + coreAdmin.Port + "/CALNETECCoreAdmin/Login");
				Assert.True(service.SetCoreDynamicConfiguration(coreAdmin.AdminSession(sql, password), coreConfig), coreAdmin.Log);

				// A request whose parameters cannot be read answers an HTTP error, and the CoreAdmin goes on serving.
				WebException malformed = Assert.Throws<WebException>(() => Post(url + "/PerformLoginBasic", "{\"yMandantID\":\"kein-guid\",\"yUserName\":\"Administrator\",\"yPassword\":\"x\",\"yHostName\":\"pc49\",\"yLanguageCulture\":\"\"}"));
				Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)malformed.Response).StatusCode);

				string answer = Login(url, password);
				Match performed = Regex.Match(answer, "\"ResultType\":1,\"SessionID\":\"([0-9a-f-]{36})\"");
				Assert.True(performed.Success, answer + "\r\n" + coreAdmin.Log);
				Assert.NotEqual(Guid.Empty, new Guid(performed.Groups[1].Value));
				Assert.Equal("{\"LogOutSyncResult\":true}", Post(url + "/LogOutSync", "{\"ySessionID\":\"" + performed.Groups[1].Value + "\"}"));

				// LoginDeniedSecurityPassword
				Assert.Matches("\"ResultType\":4,\"SessionID\":\"00000000-0000-0000-0000-000000000000\"", Login(url, "falsch"));

				using (CoreDaemonProcess core = new CoreDaemonProcess("tcp://127.0.0.1:" + coreAdmin.Port + "/CALNETECCoreAdmin/Login", coreKey))
				{
					string viaCore = "";
					for (int i = 0; i < 120 && !viaCore.Contains("\"ResultType\":1,"); i++, Thread.Sleep(500))
						try { viaCore = Login(coreUrl, password); } catch (WebException) { }
					Assert.True(viaCore.Contains("\"ResultType\":1,"), viaCore + "\r\n" + core.Log);
					Assert.True(core.Stop(), core.Log);
				}
				Assert.True(coreAdmin.Stop(), coreAdmin.Log);
			}
		}
	}
}
