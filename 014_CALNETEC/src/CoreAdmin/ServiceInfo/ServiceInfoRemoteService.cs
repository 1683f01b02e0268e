/*
 * Exposes, as a remote object passed by reference, the service name, machine name, version text
 * and service info list kept statically in ServiceInfoRemoteServiceReactions, forwarding each
 * interface call to that class. The constructor copies its event log and debug flag, so an
 * instance keeps the values current at its creation.
 */
using System;
using System.Diagnostics;
using CALNETEC.CAClient.Remoting.ServiceInfo;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.CoreAdmin.ServiceInfo
{
	public class ServiceInfoRemoteService : MarshalByRefObject, IServiceInfoService
	{
		private EventLog myEventLog;
		private bool DebugMode;

		public ServiceInfoRemoteService()
		{
			this.myEventLog = ServiceInfoRemoteServiceReactions.myEventLog;
			this.DebugMode = ServiceInfoRemoteServiceReactions.DebugMode;
		}
		#region IServiceInfoService Members
		public string GetCoreAdminServiceName()
		{
			return ServiceInfoRemoteServiceReactions.CoreAdminServiceName;
		}

        public string GetCoreAdminMachineName()
        {
            return ServiceInfoRemoteServiceReactions.CoreAdminMachineName;
        }

        public string GetCoreAdminVersionInfo()
		{
			return ServiceInfoRemoteServiceReactions.CoreAdminVersionInfo;
		}

		public Common.Ergebnis GetServiceInfos()
		{
			return ServiceInfoRemoteServiceReactions.RequestForServiceInfos();
		}
		#endregion

		#region IRemoteManager Members
		/// <summary>
		/// Always returns true without checking anything.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}
		#endregion
    }
}
