/*
 * Tests the static link between LoginWebService and its reactor. Logins are forwarded unchanged to
 * the connected ILoginWebServiceReactor, and hashed logins state their hash scheme. A provider is
 * asked for the reactor on each access, and the URL group passed on comes from the hosted service
 * list. Because the connection is static, Dispose disconnects after every test so no reactor
 * carries over into the next one.
 */
using System;
using System.ServiceModel;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Security.Shared.Data;
using CALNETEC.WebService.Login;
using Xunit;

namespace CALNETEC.Tests.WebServiceLogin
{
	public class LoginWebServiceTests : IDisposable
	{
		/// <summary>Stands in for the CoreAdmin's reactor: records what the service hands on.</summary>
		private class FakeReactor : ILoginWebServiceReactor
		{
			/// <summary>
			/// A preset result returned by both login methods, so tests can check that the service
			/// hands back the reactor's object itself.
			/// </summary>
			public WSLoginResult Result = new WSLoginResult(LoginResultType.LoginPerformed, "", Guid.NewGuid());
			public string Password;
			/// <summary>
			/// Stays null until a hashed login is made.
			/// </summary>
			public SecurityPasswortTransport? Transport;
			/// <summary>
			/// -1 shows that GetAvailableMandanten has not been called yet.
			/// </summary>
			public int UrlGroup = -1;
			public string WSTypeName;

			public WSLoginResult PerformLoginBasic(Guid yMandantID, string yUserName, string yPassword, string yHostName, string yLanguageCulture) { Password = yPassword; return Result; }
			public WSLoginResult PerformLoginHashed(Guid yMandantID, string yUserName, string yPasswordHashed, SecurityPasswortTransport yPWT, string yHostName, string yLanguageCulture) { Password = yPasswordHashed; Transport = yPWT; return Result; }
			public WSMandantInfo[] GetAvailableMandanten(string yWSTypeName, int yUrlGroupToTake) { WSTypeName = yWSTypeName; UrlGroup = yUrlGroupToTake; return new WSMandantInfo[0]; }
			public void LogOut(Guid ySessionID) { }
			public bool LogOutSync(Guid ySessionID) { return true; }
			public void PerformKeepAlive(Guid ySessionID) { }
			public bool PerformKeepAliveSync(Guid ySessionID) { return true; }
			public void DebugOutputCurrentOperationContext(OperationContext yCTX) { }
			public Guid GetWorkstationID(string yHostName) { return Guid.Empty; }
			public bool IsLoginCompleted(Guid ySessionId) { return true; }
			public WSApplicationInfos[] GetApplicationWebServiceInfos(Guid ySessionId, string ySuchWSTypeName, int yUrlGroupToTake) { return new WSApplicationInfos[0]; }
			public string GetLoginNotCompletedReason(Guid ySessionID) { return ""; }
			public Version GetCoreAdminEntryAssemblyVersion() { return new Version(1, 0); }
			public bool IsLoginAnyTimeCompleted(Guid ySessionId) { return true; }
			public string[] GetCoreNamesOfMandant(Guid yMandantID) { return new string[0]; }
			public bool IsLoadBalancingMandant(Guid yMandantID) { return false; }
			public bool IsStrongSecurityMode() { return false; }
			public bool CheckConnection() { return true; }
		}

		private class FakeProvider : ILoginWebServiceReactorProvider
		{
			public ILoginWebServiceReactor Current;
			/// <summary>
			/// Read on every access, so changing Current changes what LoginWebService.Reactor
			/// returns.
			/// </summary>
			public ILoginWebServiceReactor LoginWSReactor { get { return Current; } }
			public bool CheckConnection() { return true; }
		}

		private class FakeAnchor : IWebServiceAnchor
		{
			public WebServiceInfo[] WSIs;
			public WebServiceInfo[] GetWSIsToHost() { return WSIs; }
			public bool ValidateUserNamePasswordWebServiceTransport(string yUserName, string yPassword, WebServiceInfo yCalledWebService) { return false; }
			public bool CheckConnection() { return true; }
		}

		public void Dispose()
		{
			// LoginWebService holds its reactor statically; disconnecting here resets it so every
			// test starts unconnected.
			LoginWebService.Disconnect();
		}

		[Fact]
		public void BasicLoginIsAnsweredByTheReactor()
		{
			FakeReactor reactor = new FakeReactor();
			LoginWebService.ConnectToReactor(reactor, null);

			WSLoginResult result = new LoginWebService().PerformLoginBasic(Guid.NewGuid(), "user", "secret", "host", "de-AT");

			// The service returns the reactor's result object itself, and the password reaches the
			// reactor as given.
			Assert.Same(reactor.Result, result);
			Assert.Equal("secret", reactor.Password);
		}

		[Fact]
		public void HashedLoginsTellTheReactorTheirHashScheme()
		{
			FakeReactor reactor = new FakeReactor();
			LoginWebService.ConnectToReactor(reactor, null);
			LoginWebService service = new LoginWebService();

			// PerformLoginHashed implies SHA1. The SHA256 variant passes Hashed256_5 and hands the
			// hash through unchanged.
			service.PerformLoginHashed(Guid.NewGuid(), "user", "HASH1", "host", "");
			Assert.Equal(SecurityPasswortTransport.HashedSHA1, reactor.Transport);

			service.PerformLoginHashedSHA256_5(Guid.NewGuid(), "user", "HASH5", "host", "");
			Assert.Equal(SecurityPasswortTransport.Hashed256_5, reactor.Transport);
			Assert.Equal("HASH5", reactor.Password);
		}

		[Fact]
		public void ProviderIsAskedOnEveryCallUntilAReactorIsSetAndNoneAfterDisconnect()
		{
			FakeReactor first = new FakeReactor();
			FakeReactor second = new FakeReactor();
			FakeProvider provider = new FakeProvider { Current = first };
			LoginWebService.ConnectToReactorProvider(provider, null);
			// With a provider connected, each read of Reactor asks the provider, so swapping
			// Current changes the result immediately.
			Assert.Same(first, LoginWebService.Reactor);
			provider.Current = second;
			Assert.Same(second, LoginWebService.Reactor);

			// Connecting a reactor directly takes over from the provider, and the fixed reactor is
			// returned from then on.
			LoginWebService.ConnectToReactor(first, null);
			Assert.Same(first, LoginWebService.Reactor);

			LoginWebService.Disconnect();
			Assert.Null(LoginWebService.Reactor);
			// With no reactor connected, the login call throws NullReferenceException.
			Assert.Throws<NullReferenceException>(() => new LoginWebService().PerformLoginBasic(Guid.NewGuid(), "user", "secret", "host", ""));
		}

		[Fact]
		public void UrlGroupComesFromTheClientsUrlWhenItIsHostedElseFromTheCall()
		{
			// Two enabled services in groups 2 and 3; the group is chosen by matching the URL the
			// client gives against this list.
			FakeAnchor anchor = new FakeAnchor
			{
				WSIs = new[]
				{
					new WebServiceInfo { Url = "http://srv:8080/Login", Enabled = true, Group = 2 },
					new WebServiceInfo { Url = "https://srv.firma.local/Login", Enabled = true, Group = 3 },
				}
			};
			// The host built from the anchor is passed along with the reactor, which gives the
			// service the list to match against.
			LoginWebServiceHost host = new LoginWebServiceHost(anchor);
			FakeReactor reactor = new FakeReactor();
			LoginWebService.ConnectToReactor(reactor, host);
			LoginWebService service = new LoginWebService();

			// The URL matches the group-2 entry, and this overload passes an empty web service
			// type name.
			service.GetAvailableMandanten("http://srv:8080/Login");
			Assert.Equal(2, reactor.UrlGroup);
			Assert.Equal("", reactor.WSTypeName);

			// Host name matching ignores case (SRV vs srv), and the given type name is handed on
			// unchanged.
			service.GetAvailableMandantenByWSTypeName("CALNETEC Engine Login Portal", "https://SRV.firma.local/Login");
			Assert.Equal(3, reactor.UrlGroup);
			Assert.Equal("CALNETEC Engine Login Portal", reactor.WSTypeName);

			// Outside a WCF call there is no called address to fall back on: group 0.
			service.GetAvailableMandanten("http://unknown:9090/Login");
			Assert.Equal(0, reactor.UrlGroup);
			// A string that is not a URL also gives group 0.
			service.GetAvailableMandanten("no url");
			Assert.Equal(0, reactor.UrlGroup);
		}
	}
}
