using System;
using System.Collections;


using CALNETEC.Common.Serialization;

namespace CALNETEC.Subscriptions
{
	/// <summary>
	/// Enthaelt die Infos für eine einzelne Subscription aus der Aktivieren-Liste.
	/// </summary>
	[Serializable()]
	internal class SubscriptionActivationInfoSet
	{
		private DateTime _expires;	// bis zu diesem Zeitpunkt "workstation aktivieren" aufrufen

		private DictionaryEntry[] _parameters;

		/// <summary>
		/// The parameter array is kept by reference, not copied.
		/// </summary>
		public SubscriptionActivationInfoSet(DictionaryEntry[] parameters, DateTime yExpires) : this()
		{
			_expires = yExpires;
			_parameters = parameters;
		}

		/// <summary>
		/// Only reachable through the public constructor's chain.
		/// </summary>
		private SubscriptionActivationInfoSet()
		{}

		/// <summary>
		/// gibt zurück, bis wann Subscription auszuliefern ist
		/// </summary>
		public DateTime Expires
		{
			// The time up to which the subscription is still to be delivered.
			get { return _expires; }
		}

		/// <summary>
		/// Enthaelt die Parameter, die beim Aktivieren der Subscription uebergeben wurden.
		/// </summary>
		public DictionaryEntry[] Parameters
		{
			get { return _parameters; }
		}

	}
}
