using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Liefert den zu verwendenden SubscriptionManager.
	/// </summary>
	public interface ISubscriptionManagerProvider
	{
		/// <summary>
		/// Der SubscriptionManager (null, solange keiner bekannt ist).
		/// </summary>
		SubscriptionManager SubscriptionManager { get; }
	}
}
