/*
 * Each test gets a fresh fixture: the constructor takes a free loopback port, pins the client
 * environment's channel to it, points the CoreAdmin URL at that same port and publishes the fake
 * there, so the environment's service-info client reaches the fake inside this process. A test
 * sets the fake's answer through AnswerWithServices and checks what the environment or a
 * LoginServiceClient makes of it. Dispose withdraws the fake, disposes the environment, clears the
 * root variable and deletes the folder.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using CALNETEC.CAClient.Remoting.Client;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.CAClient.Remoting.ServiceInfo;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using Xunit;

namespace CALNETEC.Tests.CAClientRemoting
{
	/// <summary>
	/// The login's way to the CoreAdmin: a client environment whose own channel also serves a
	/// stand-in for the CoreAdmin's ServiceInfoService (the real one is in part 014).
	/// </summary>
	public class ServiceInfoConnectionTests : IDisposable
	{
		/// <summary>
		/// GetServiceInfos returns whatever Answer holds at the moment, so a test switches the
		/// reply by replacing that field.
		/// </summary>
		private class FakeServiceInfoService : MarshalByRefObject, IServiceInfoService
		{
			public Ergebnis Answer = new Ergebnis(ErfolgStatusTyp.OK);
			public Ergebnis GetServiceInfos() { return Answer; }
			public string GetCoreAdminVersionInfo() { return "1.0"; }
			public bool CheckConnection() { return true; }
		}

		private readonly string _root = Path.Combine(Path.GetTempPath(), "t006_" + Guid.NewGuid().ToString("N"));
		private readonly int _port;
		private readonly FakeServiceInfoService _service = new FakeServiceInfoService();
		private readonly ClientEnvironment _environment;

		public ServiceInfoConnectionTests()
		{
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", _root);
			// Port 0 lets the system pick a free port; the listener is stopped again at once so
			// the client channel can bind it.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			_port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			ClientStaticConfiguration config = new ClientStaticConfiguration();
			config.MinPortNumber = _port;
			config.MaxPortNumber = _port;
			config.UseHostFinder = false;
			config.UseActiveDirectory = false;
			config.CoreAdminRemoteServiceUrl = "tcp://127.0.0.1:" + _port + "/CALNETECCoreAdmin/ServiceInfoService";
			// A light client skips the agent directories, whose architecture query is Windows-only; the
			// hint stands in for the login's exe, which the test host does not have.
			ClientDirectories directories = new ClientDirectories { IsClientLight = true, StartDirectoryHintPath = Path.Combine(_root, "Login.exe") };
			_environment = ClientEnvironment.CreateClientEnvironment(config, directories);
			// The URI equals the path in CoreAdminRemoteServiceUrl, so calls to that URL land on
			// the fake.
			RemotingServices.Marshal(_service, "CALNETECCoreAdmin/ServiceInfoService");
		}

		public void Dispose()
		{
			RemotingServices.Disconnect(_service);
			_environment.Dispose();
			System.Environment.SetEnvironmentVariable("CALNETECCLIENTROOT", null);
			Directory.Delete(_root, true);
		}

		private void AnswerWithServices(ErfolgStatusTyp yStatus)
		{
			_service.Answer = new Ergebnis(yStatus);
			// Both entries name another host but the test's port; only the WatchDog and Login
			// services are listed.
			foreach (ServiceInfoTypes type in new[] { ServiceInfoTypes.WatchDogService, ServiceInfoTypes.LoginService })
			{
				ServiceInfo si = new ServiceInfo(type.ToString(), type, "tcp");
				si.ApplicationName = "CALNETECCoreAdmin";
				si.InstanceName = type.ToString();
				si.HostName = "coreadmin.intern";
				si.PortNumber = _port;
				_service.Answer.ELMeldungen.Add(si);
			}
		}

		[Fact]
		public void LoginServiceUrlIsTheLoginEntryOnTheConfiguredHost()
		{
			AnswerWithServices(ErfolgStatusTyp.OK);

			Assert.True(_environment.ServiceInfoClient.IsConnectionOk());
			Assert.Equal("tcp://127.0.0.1:" + _port + "/CALNETECCoreAdmin/LoginService", _environment.LoginServiceUrl);
		}

		[Fact]
		public void AnErrorAnswerCountsAsNoConnection()
		{
			AnswerWithServices(ErfolgStatusTyp.Error);

			Assert.False(_environment.ServiceInfoClient.IsConnectionOk());
			Assert.Equal("", _environment.LoginServiceUrl);
			Ergebnis services = _environment.ServiceInfoClient.GetServices();
			Assert.Equal(ErfolgStatusTyp.Error, services.ErfolgsStatus);
			Assert.Equal("CONNECTION", services.ELMeldungen[0]);
		}

		[Fact]
		public void WithoutLoginServiceTheLoginEndsInLoginError()
		{
			AnswerWithServices(ErfolgStatusTyp.OK);
			// The answer lists a LoginService, yet nothing is published at its path, so the check
			// fails and PerformLogin hands back a LoginResultError and records the exception in
			// the listener rather than throwing.
			LoginServiceClient client = new LoginServiceClient(_environment);
			ExceptionListener listener = new ExceptionListener("Test");

			Assert.False(client.CheckConnection());
			LoginResult result = client.PerformLogin(new LoginData(), listener);

			Assert.IsType<LoginResultError>(result);
			Assert.Equal(LoginResultType.LoginError, result.ResultType);
			Assert.True(listener.HasCatchedExceptions);
		}

		[Fact]
		public void TheDefaultConfiguredUrlKeepsTheCoreAdminsHost()
		{
			Assert.Equal("tcp://coreadmin.intern:4711/CALNETECCoreAdmin/LoginService",
				UrlRetriever.UrlUmmuenzen("tcp://coreadmin.intern:4711/CALNETECCoreAdmin/LoginService", "[CALNETEC]CoreAdmin"));
		}
	}
}
