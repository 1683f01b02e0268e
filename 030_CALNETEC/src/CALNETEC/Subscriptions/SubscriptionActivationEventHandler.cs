using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Handler für das Event SubscriptionActivated.
	/// </summary>
	public delegate void SubscriptionActivationEventHandler(object ySender, SubscriptionActivatedEventArgs yArgs);
}
