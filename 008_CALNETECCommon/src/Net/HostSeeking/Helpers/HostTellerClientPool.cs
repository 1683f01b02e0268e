using System;
using System.Collections.Generic;
using System.Net;

namespace CALNETEC.Common.Net.HostSeeking.Helpers
{
    /// <summary>
    /// Die Clients (HostFinder), die sich beim HostTeller gemeldet haben.
    /// </summary>
    public class HostTellerClientPool
    {
        public List<HostTellerClient> myList = new List<HostTellerClient>();
    }

    /// <summary>
    /// Ein beim HostTeller gemeldeter Client mit seinem Endpunkt.
    /// </summary>
    public class HostTellerClient
    {
        public IPEndPoint myEP;

        public HostTellerClient(IPEndPoint yEP)
        {
            myEP = yEP;
        }
    }

    /// <summary>
    /// Änderung eines Clients im HostTellerClientPool: angelegt bzw. gelöscht.
    /// </summary>
    public enum HostTellerClientStatus
    {
        Angelegt,
        Geloescht
    }
}
