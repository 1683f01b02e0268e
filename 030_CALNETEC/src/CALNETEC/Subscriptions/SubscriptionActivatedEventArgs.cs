/*
 * Serializable event arguments that carry a SubscriptionActivationArgs to SubscriptionActivated
 * handlers, such as the test client's, across remoting boundaries.
 */
using System;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Zusammenfassung für SubscriptionActivatedEventArgs.
	/// </summary>
	[Serializable()]
	public class SubscriptionActivatedEventArgs : EventArgs
	{
		public SubscriptionActivatedEventArgs(SubscriptionActivationArgs yArgs)
		{
			_activationArgs = yArgs;
		}

		private SubscriptionActivationArgs _activationArgs;

		public SubscriptionActivationArgs ActivationArgs
		{
			get { return _activationArgs; }
		}

	}
}
