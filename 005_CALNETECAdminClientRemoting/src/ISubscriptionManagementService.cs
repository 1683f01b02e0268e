/*
 * Contract to read subscription debug states and activator statistics and to start activator
 * renewal, which reports problems through an ExceptionListener; no member takes a session ID.
 */
namespace CALNETEC.AdminClient.Remoting
{ 
    using Common = CALNETEC.Common;
    using Exceptions = CALNETEC.Common.Exceptions;
    using Subscriptions = CALNETEC.Subscriptions;

    public interface ISubscriptionManagementService {

        Subscriptions.SubscriptionDebugInfoHolder[] GetSubscriptionStates();

        Subscriptions.SubscriptionActivator.SubscriptionActivatorStatistics GetSubscriptionStatistics();

        void StartSubscriptionActivatorRenewal(Exceptions.ExceptionListener yListener);
    }
}
