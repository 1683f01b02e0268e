/*
 * Remoting base object that sponsors its own lease, renewing it in five-minute steps until
 * sponsoring is closed. GetUsageHandler returns handlers that count active users, and while any
 * handler is open, Dispose only marks the object for disposal. When the last handler is disposed,
 * it runs that deferred Dispose, which sets the disposed flag and closes sponsoring, after which
 * the lease is no longer renewed.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace CALNETEC.Common
{
  [Serializable]
  public abstract class MarshalByRefWithLifetimeManagement : 
    MarshalByRefObject, ISponsor, IDisposable, IMarshalByRefWithLifetimeManagement
  {
    private int _usageCount;
    private bool _shouldBeDisposed;
    private bool _isDisposed;
    private bool _alive = true;


    public MarshalByRefWithLifetimeManagement() { }
    ~MarshalByRefWithLifetimeManagement()
    {
      Dispose(false);
    }

    public override object InitializeLifetimeService()
    {
      ILease lease = base.InitializeLifetimeService() as ILease;
      // Registration as sponsor happens only once, when the lease is first created.
      if (lease.CurrentState == LeaseState.Initial)
        lease.Register(this);
      return lease;
    }


    public virtual void CloseSponsoring()
    {
      _alive = false;
    }

    public virtual void StartSponsoring()
    {
      _alive = true;
    }

    public bool SponsoringAlive
    {
      get { return _alive; }
    }

    public virtual bool IsDisposed
    {
      get { return _isDisposed; }
    }

    public IDisposable GetUsageHandler()
    {
      return new UsageHandler(this);
    }






    /// <summary>
    /// Returning TimeSpan.Zero declines renewal, letting the lease expire once sponsoring is
    /// closed.
    /// </summary>
    TimeSpan ISponsor.Renewal(ILease lease)
    {
      if (_alive)
        return RenewalInterval();
      else
        return TimeSpan.Zero;
    }

    protected virtual TimeSpan RenewalInterval()
    {
      return TimeSpan.FromMinutes(5);
    }




    public void Dispose()
    {
      // Gib Dispose nur frei falls es keinen UsageHandler mehr gibt
      if (_usageCount > 0)
      {
        _shouldBeDisposed = true;
        return;
      }
      Dispose(true);
    }


    protected virtual void Dispose(bool yInDispose)
    {
      _isDisposed = true;
      CloseSponsoring();
    }

    /// <summary>
    /// Only the disposed flag is reset; sponsoring stays closed until StartSponsoring is called.
    /// </summary>
    protected void SetzeAusWasFuerImmerGruendenDisposeZuroeck()
    {
      _isDisposed = false;
    }


    #region UsageHandler

    /// <summary>
    /// Each handler is itself a lifetime-managed remoting object and sponsors its own lease.
    /// </summary>
    class UsageHandler : MarshalByRefWithLifetimeManagement
    {
      private MarshalByRefWithLifetimeManagement _parent;
      public UsageHandler(MarshalByRefWithLifetimeManagement yParent)
      {
        _parent = yParent;
        lock (_parent)
          _parent._usageCount++;
      }

      protected override void Dispose(bool yInDispose)
      {
        base.Dispose(yInDispose);
        if (_parent != null)
        {
          MarshalByRefWithLifetimeManagement parent = _parent;
          lock (parent)
          {
            // Clearing _parent means a second Dispose of the same handler does not decrement the
            // count again.
            _parent = null;
            parent._usageCount--;
            // Example: with two handlers open, Dispose on the parent is deferred; closing one
            // leaves a count of 1, and closing the second reaches 0 and disposes the parent.
            if (parent._usageCount <= 0)
              if (parent._shouldBeDisposed)
                parent.Dispose();
          }
        }
      }
    }

    #endregion
  }
}
