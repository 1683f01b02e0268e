/*
 * Console test client that registers a bidirectional TCP channel, gets a proxy to the
 * SubscriptionManager the test server publishes on port 9999, and listens through a
 * SubscriptionManagerClient. It then activates a subscription named TestSubscription and prints
 * the name when the activation event comes back, until Enter is pressed.
 */
using System;

namespace SubscriptionManagerTestClient
{
	using CALNETEC.Common.Net;
	using System.Net.Sockets;
	
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels.Tcp;
	using System.Runtime.Remoting.Channels;

	using CALNETEC.Subscriptions;
	using System.Threading;
	/// <summary>
	/// Summary description for TestClient.
	/// </summary>
	class TestClient : CALNETEC.Subscriptions.ISubscriptionManagerProvider
	{
		private CALNETEC.Subscriptions.SubscriptionManager	subscriptionManager;
		private CALNETEC.Subscriptions.SubscriptionManagerClient	subscriptionManagerClient;

		string mySubscriptionName = string.Empty;

		public TestClient()
		{
		}

		public void Run()
		{

			mySubscriptionName = "TestSubscription";
			TcpChannel myChannel = CALNETEC.Common.Net.RemotingUtilities.RegisterBiDirectionalBinaryTcpChannel("BiDirectionalChannel", 8000, 9000, true, "",
				SocketCachePolicy.Default, -1, RemotingEncryptionLevel.None,
				RemotingUtilitiesIPVersionMode.IPv4);
			// Activator.GetObject only builds a proxy; the server is first contacted on a call, so
			// an unreachable server shows up later as the caught SocketException.
			subscriptionManager = (CALNETEC.Subscriptions.SubscriptionManager)Activator.GetObject(typeof( CALNETEC.Subscriptions.SubscriptionManager), "tcp://localhost:9999/SubscriptionManager");

			try 
			{
				// The proxy is assigned first because the client gets this instance as its
				// provider, whose SubscriptionManager property returns that proxy.
				subscriptionManagerClient = new SubscriptionManagerClient(this, true, 0, 0);
				subscriptionManagerClient.SubscriptionActivated += new SubscriptionActivationEventHandler(subscriptionManagerClient_SubscriptionActivated);

				Thread.Sleep(500);

				Console.WriteLine("Activating Subscription... ItemID: {0}", mySubscriptionName);
				subscriptionManager.ActivateSubscription(new CALNETEC.Subscriptions.SubscriptionActivationArgs(mySubscriptionName));

				Console.WriteLine("Taste zum Beenden!");
				Console.ReadLine();

				subscriptionManagerClient.Close();
			}
			catch (SocketException)
			{
				Console.WriteLine("Verbindung unterbrochen!");
			}
			// Reached both after normal shutdown and after a SocketException, releasing the
			// channel.
			ChannelServices.UnregisterChannel(myChannel);
		}


		public void OnSubscriptionActivated(SubscriptionActivationArgs e)
		{
			Console.WriteLine("Subscription activated... ItemID: {0}", e.Name);
		}


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			TestClient test = new TestClient();
			test.Run();
		}

		/// <summary>
		/// Implements ISubscriptionManagerProvider and is null until Run has assigned the proxy.
		/// </summary>
		public CALNETEC.Subscriptions.SubscriptionManager SubscriptionManager
		{
			get
			{
				return subscriptionManager;
			}
		}

		private void subscriptionManagerClient_SubscriptionActivated(object ySender, SubscriptionActivatedEventArgs yArgs)
		{
			OnSubscriptionActivated(yArgs.ActivationArgs);
		}
	}
}
