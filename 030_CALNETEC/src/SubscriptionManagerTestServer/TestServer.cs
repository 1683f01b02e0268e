/*
 * Hosts the SubscriptionManager for the test client: opens a TCP channel on port 9999 and
 * publishes the type as a singleton at URI SubscriptionManager, so all callers share one instance.
 * ReadLine keeps the process, and thus the service, running until Enter.
 */
using System;

namespace SubscriptionManagerTestServer
{
	/// <summary>
	/// TestServer für Testaufrufe vom SubscriptionManager.
	/// </summary>
	class TestServer
	{

		[STAThread]
		static void Main(string[] args)
		{

			System.Console.WriteLine("Starte Server...");
			System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(new System.Runtime.Remoting.Channels.Tcp.TcpChannel(9999), false);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(
				typeof(CALNETEC.Subscriptions.SubscriptionManager),
				"SubscriptionManager",
				System.Runtime.Remoting.WellKnownObjectMode.Singleton);

			System.Console.WriteLine("Server läuft!\n\n\n");

			System.Console.WriteLine("Taste zum Beenden!");
			System.Console.ReadLine();
		}

	}
}
