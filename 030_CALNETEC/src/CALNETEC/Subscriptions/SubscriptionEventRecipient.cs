using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// [veraltet] Empfänger der Subscription-Aktivierungen eines SubscriptionManagerClient;
	/// stattdessen das Event SubscriptionActivated verwenden.
	/// </summary>
	public abstract class SubscriptionEventRecipient
	{
		/// <summary>
		/// Wird aufgerufen, wenn eine Subscription aktiviert wurde.
		/// </summary>
		public abstract void OnSubscriptionActivated(object ySender, SubscriptionActivationArgs yArgs);
	}
}
