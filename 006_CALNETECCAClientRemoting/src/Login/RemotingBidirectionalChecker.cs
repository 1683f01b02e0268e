using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Principal;
using CALNETEC.Common.Exceptions;
using Microsoft.Win32;

namespace CALNETEC.CAClient.Remoting.Login
{
    /// <summary>
    /// Summary description for RemotingBidirectionalChecker.
    /// </summary>
    [Serializable]
    public class RemotingBidirectionalChecker : MarshalByRefObject, ISponsor
    {		
        /// <summary>
        /// Instanzvariablen
        /// </summary>
        private bool _alive = true;
		#region Methoden
		/// <summary>
        /// Constructor.
        /// </summary>
        public RemotingBidirectionalChecker()    
        {
        }
        
        /// <summary>
        /// Close beendet die Verlängerung der Lease.
        /// </summary>
        public void Close()
        { 
            _alive = false; 
        } // Close

        /// <summary>
        /// CheckBidirectional
        /// </summary>
        public bool CheckBidirectional()
        {
			// Returns true as soon as the remote call succeeds, so the caller learns that calls on
			// this object get through.
			return true;
        }

        #endregion Methoden

		#region override

        /// <summary>
        /// <I>InitializeLifetimeService</I> in der eigenen Klasse mit "override", um die Werte für das Entfernen des Callbackobjektes bei Inaktivität zu verändern
        /// </summary>
        // InitializeLifetimeService von MarshalByRefObject
        public override object InitializeLifetimeService() 
        {
            // Das lease object ist an den reliablae object gebunden
            ILease lease = (ILease)base.InitializeLifetimeService();
    
            // Prüfung von CurrentState, ob der Lease-Status Initial (initialisiert, noch nicht in Benutzung) ist.
            if (lease.CurrentState == LeaseState.Initial) 
            {
                // Registers itself as sponsor only once, while the lease is still Initial;
                // afterwards the lease can no longer be changed.
                lease.Register(this);			
            } 
            return lease;
        }		
        #endregion override
        
		#region ISponsor Members
		/// <summary>
		/// <I>Renewal</I> vom "Sponsor-Interface", es gibt fünf Minuten mehr Leasingzeit, falls der Rückruf noch aktiv ist.
		/// </summary>
		TimeSpan ISponsor.Renewal(ILease lease)
        {
            // After Close, TimeSpan.Zero lets the lease expire at the next renewal query, so the
            // object is disconnected.
            if (_alive)
            {
                // Each sponsor query while alive extends the lease by five minutes, keeping the
                // callback object reachable indefinitely.
                return TimeSpan.FromMinutes(5);
            }
            else
            {
                return TimeSpan.Zero;
            }
        }

		#endregion
	}    
}
