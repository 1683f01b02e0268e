/*
 * Gives the remoting lease a 9999-day initial time, sponsorship timeout and renew-on-call time, so
 * the object practically never expires; these values are changed only while the lease is still in
 * its Initial state.
 */
using System;
using System.Runtime.Remoting.Lifetime;

namespace CALNETEC.Common
{
  public class MarshalByRefObjectEverlasting : System.MarshalByRefObject
  {
    public override object InitializeLifetimeService()
    {
      ILease lease = (ILease)base.InitializeLifetimeService();
      if (lease.CurrentState == LeaseState.Initial)
      {
        lease.InitialLeaseTime = TimeSpan.FromDays(9999);
        lease.SponsorshipTimeout = TimeSpan.FromDays(9999);
        lease.RenewOnCallTime = TimeSpan.FromDays(9999);
      }
      return lease;
    }
  }
}
