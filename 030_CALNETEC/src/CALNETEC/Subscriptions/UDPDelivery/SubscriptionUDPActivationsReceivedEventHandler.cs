using System;

namespace CALNETEC.Subscriptions.UDPDelivery
{
	/// <summary>
	/// Handler für das Event ActivationsReceived des SubscriptionUDPClient.
	/// </summary>
	public delegate void SubscriptionUDPActivationsReceivedEventHandler(object ySender, SubscriptionUDPActivationsReceivedEventArgs yArgs);
}
