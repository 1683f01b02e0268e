using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Verwaltung der Subscriptions über ihre Namen.
	/// </summary>
	public interface ISubscriptionsAndNames
	{
		/// <summary>
		/// Fügt eine neue Subscription hinzu.
		/// </summary>
		void AddNewSubscription(string yName);

		/// <summary>
		/// Entfernt eine Subscription.
		/// </summary>
		void RemoveSubscription(string yName);

		/// <summary>
		/// Entfernt alle Subscriptions.
		/// </summary>
		void ClearSubscriptions();

		/// <summary>
		/// Löst ein Subscription-Event aus.
		/// </summary>
		void PerformSubscriptionEventBroadCast(string yName);

		/// <summary>
		/// Löst ein Subscription-Event mit Argumenten aus.
		/// </summary>
		void PerformSubscriptionEventBroadCast(SubscriptionActivationArgs yArgs);
	}
}
