/*
 * Sends one large activation from SubscriptionsUDPServer to a SubscriptionUDPClient over loopback.
 * It checks that the activation arrives split over several datagrams, reassembles into the
 * serialized SubscriptionActivationArgs, and that the server counts the client's acknowledgement.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CALNETEC.Subscriptions;
using CALNETEC.Subscriptions.UDPDelivery;
using Xunit;

namespace CALNETEC.Tests.Subscriptions
{
	public class SubscriptionUDPDeliveryTests
	{
		[Fact]
		public void ALargeActivationArrivesInPiecesReassembledAndIsAcknowledged()
		{
			SubscriptionsUDPServer server = new SubscriptionsUDPServer(45301, 45399);
			SubscriptionUDPClient client = new SubscriptionUDPClient(45210, 45299);
			try
			{
				ManualResetEvent received = new ManualResetEvent(false);
				SubscriptionUDPActivationData[] got = null;
				// The handler is attached before the components start, so no delivery is missed.
				client.ActivationsReceived += (s, e) => { got = e.Activations; received.Set(); };
				server.StartActiveComponents();
				client.StartActiveComponent();
				// The client's actual IPv4 port is read back from its endpoints and used in the
				// target URL.
				int port = client.LocalEndPoints.First(ep => ep.AddressFamily == AddressFamily.InterNetwork).Port;

				SubscriptionActivationArgs args = new SubscriptionActivationArgs("Gross");
				args.SetParameter("Text", new string('x', 30000));
				Assert.True(server.SendActivationArgs(Guid.NewGuid(), args, "udp://127.0.0.1:" + port));

				Assert.True(received.WaitOne(10000));
				Assert.True(client.DatagramCountReceived > 1);
				// ActivationData holds the args as BinaryFormatter output, so it is deserialized
				// the same way.
				SubscriptionActivationArgs back = (SubscriptionActivationArgs)new BinaryFormatter().Deserialize(new MemoryStream(Assert.Single(got).ActivationData));
				Assert.Equal("Gross", back.Name);
				Assert.Equal(30000, back.GetParameter("Text", "").Length);

				// The acknowledgement arrives asynchronously. The loop polls up to 100 times at
				// 100 ms (about 10 s) before requiring exactly one.
				for (int i = 0; i < 100 && server.AckReceivedCount == 0; i++)
					Thread.Sleep(100);
				Assert.Equal(1, server.AckReceivedCount);
			}
			finally
			{
				client.Dispose();
				server.Dispose();
			}
		}
	}
}
