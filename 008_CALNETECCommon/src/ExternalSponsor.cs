/*
 * Sponsors the remoting leases of MarshalByRefObject instances. ApplyToInstance registers this
 * object with an instance's lease and records that lease, and Renewal then extends the lease by
 * DefaultRenewal for as long as the sponsor is alive. Dispose or finalization marks the sponsor
 * dead, so later renewals return zero, and unregisters it from every recorded lease.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using CALNETEC.Common;

namespace CALNETEC.Common
{
	/// <summary>
	/// not to be used to sponsor an entire appdomain!
	/// use for proxiless/in-appdomain use only
	/// </summary>
	[Serializable]
	public class ExternalSponsor : MarshalByRefObject, ISponsor, IDisposable

	{
		private bool _alive = true;
		private Hashtable _htLeasesOfInstancesAppliedTo = new Hashtable();
		private TimeSpan _defaultRenewal = TimeSpan.FromMinutes(1);
		public ExternalSponsor(): base(){
		}

		~ExternalSponsor()
		{
			Dispose(false);
		}
		protected virtual void Dispose(bool yInDipose)
		{
			_alive = false;
			UnregisterFromAll();
			_htLeasesOfInstancesAppliedTo.Clear();
		}
#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
		}

#endregion
		#region ISponsor Members



		public bool IsAlive
		{
			get{
				return _alive;
			}
		}
		public TimeSpan DefaultRenewal
		{
			get{
				return _defaultRenewal;
			}
			set{
				_defaultRenewal = value;
			}
		}

		public void ApplyToInstance(MarshalByRefObject yInstance)
		{
			// Only a lease that is still in its Initial state is registered and recorded. An
			// instance whose lease is already active, or that returns no ILease, stays
			// unsponsored, and an instance that is already recorded is skipped.
			if (!_htLeasesOfInstancesAppliedTo.ContainsKey(yInstance)){
				Object oLeaseObj = yInstance.InitializeLifetimeService();
				ILease lease = oLeaseObj as ILease;
				if (lease != null){
					if (lease.CurrentState == LeaseState.Initial){
						lease.Register(this);
						_htLeasesOfInstancesAppliedTo[yInstance] = lease;
					}
				}
			}
		}

		public void UnregisterFromInstance(MarshalByRefObject yInstance)
		{
			ILease lease = _htLeasesOfInstancesAppliedTo[yInstance] as ILease;
			if (lease != null){
				_htLeasesOfInstancesAppliedTo.Remove(yInstance);
				lease.Unregister(this);
			}
		}

		public void UnregisterFromAll()
		{
			// Copying the entries into an ArrayList first lets UnregisterFromInstance remove them
			// from the hashtable while this loop walks the copy.
			ArrayList leasedInstances = new ArrayList(_htLeasesOfInstancesAppliedTo);
			foreach(DictionaryEntry de in leasedInstances){
				MarshalByRefObject mbr = de.Key as MarshalByRefObject;
				if (mbr != null)
				{
					UnregisterFromInstance(mbr);
				}
			}
		}

		public TimeSpan Renewal(ILease lease)
		{
			if (_alive)
			{
				return _defaultRenewal;
			}
			return TimeSpan.Zero;
		}

		#endregion
	}
}
