/*
 * Runs SubscriptionManager against an in-memory environment whose session state each test sets.
 * Activations reach only subscriptions with the same name, and inactive sessions register only
 * when they can be respawned. Releasing a session or closing the client removes its subscriptions.
 * Each test closes the client and then the manager in finally.
 */
using System;
using System.Linq;
using System.Threading;
using CALNETEC.Subscriptions;
using Xunit;

namespace CALNETEC.Tests.Subscriptions
{
	public class SubscriptionManagerTests
	{
		/// <summary>Stand-in for the server environment: every session has the given state.</summary>
		private class TestEnvironment : ISubscriptionManagerEnvironment, ISubscriptionManagerProvider
		{
			/// <summary>
			/// Active and Respawn are read on every call, so a test can switch them between
			/// registrations.
			/// </summary>
			public bool Active = true;
			public bool Respawn;
			/// <summary>
			/// Assigned after construction, because the manager itself is built with this
			/// environment.
			/// </summary>
			public SubscriptionManager Manager;

			public DateTime GetClientSessionLastKeepAlive(Guid ySessionID) { return DateTime.Now; }
			public bool GetClientSessionIsActive(Guid ySessionID) { return Active; }
			public bool TryRespawnClientSession(Guid ySessionID) { return Respawn; }
			public SubscriptionManager SubscriptionManager { get { return Manager; } }
		}

		private static TestEnvironment CreateEnvironment()
		{
			TestEnvironment env = new TestEnvironment();
			// The same object serves as the manager's environment and as the provider handed to
			// clients, so the manager is created with it and stored back into it.
			env.Manager = new SubscriptionManager(env);
			return env;
		}

		[Fact]
		public void ActivationReachesTheSubscriptionsOfItsNameWithItsParameters()
		{
			TestEnvironment env = CreateEnvironment();
			SubscriptionManagerClient client = new SubscriptionManagerClient(env, false, 0, 0);
			try
			{
				// The handler copies the delivered args and signals the event the test waits on,
				// since delivery is awaited rather than immediate.
				ManualResetEvent received = new ManualResetEvent(false);
				SubscriptionActivationArgs got = null;
				client.SubscriptionActivated += (s, e) => { got = e.ActivationArgs; received.Set(); };
				Assert.True(client.AddNewSubscription("ObjectDirty", Guid.NewGuid(), Guid.NewGuid()));

				SubscriptionActivationArgs other = new SubscriptionActivationArgs("Anderes");
				env.Manager.ActivateSubscription(other);
				// A differently named activation must not fire within the one-second wait.
				Assert.False(received.WaitOne(1000));

				// Name matching ignores case: "OBJECTDIRTY" reaches the "ObjectDirty"
				// subscription, and the delivered args carry the subscription's spelling of the
				// name.
				SubscriptionActivationArgs args = new SubscriptionActivationArgs("OBJECTDIRTY");
				args.SetParameter("Id", 5);
				client.PerformSubscriptionEventBroadCast(args);
				Assert.True(received.WaitOne(10000));
				Assert.Equal("ObjectDirty", got.Name);
				Assert.Equal(5, got.GetParameter("Id", 0));
			}
			finally
			{
				client.Close();
				env.Manager.Close();
			}
		}

		[Fact]
		public void AnInactiveSessionIsRegisteredOnlyWhenItCanBeRespawned()
		{
			TestEnvironment env = CreateEnvironment();
			env.Active = false;
			SubscriptionManagerClient client = new SubscriptionManagerClient(env, false, 0, 0);
			try
			{
				// With the session inactive and respawning refused, the subscription is dropped
				// without being stored.
				client.AddNewSubscription("Tot", Guid.NewGuid(), Guid.NewGuid());
				Assert.Empty(env.Manager.GetCurrentSubscriptionStates());

				env.Respawn = true;
				Guid session = Guid.NewGuid();
				client.AddNewSubscription("Wieder", Guid.NewGuid(), session);
				SubscriptionDebugInfoHolder state = Assert.Single(env.Manager.GetCurrentSubscriptionStates());
				Assert.Equal("Wieder", state.Name);
				Assert.Equal(session, state.SessionID);
			}
			finally
			{
				client.Close();
				env.Manager.Close();
			}
		}

		[Fact]
		public void ReleasingASessionRemovesOnlyItsSubscriptions()
		{
			TestEnvironment env = CreateEnvironment();
			SubscriptionManagerClient client = new SubscriptionManagerClient(env, false, 0, 0);
			try
			{
				Guid session = Guid.NewGuid();
				client.AddNewSubscription("B", Guid.NewGuid(), session);
				client.AddNewSubscription("C", Guid.NewGuid(), session);
				client.AddNewSubscription("A", Guid.NewGuid(), Guid.NewGuid());
				// The states come back ordered by name, not in registration order (B, C, A).
				Assert.Equal(new[] { "A", "B", "C" }, env.Manager.GetCurrentSubscriptionStates().Select(s => s.Name));

				// Returns the number of subscriptions removed, here the two belonging to the
				// released session.
				Assert.Equal(2, env.Manager.ReleaseSubscriptionsForSession(session));
				Assert.Equal("A", Assert.Single(env.Manager.GetCurrentSubscriptionStates()).Name);

				// Closing the client removes the remaining subscription it added.
				client.Close();
				Assert.Empty(env.Manager.GetCurrentSubscriptionStates());
			}
			finally
			{
				env.Manager.Close();
			}
		}
	}
}
