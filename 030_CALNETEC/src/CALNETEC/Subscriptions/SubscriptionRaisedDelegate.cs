using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Wird aufgerufen, wenn eine Subscription aktiviert wurde.
	/// </summary>
	public delegate void SubscriptionRaisedDelegate(SubscriptionActivationArgs yArgs);
}
