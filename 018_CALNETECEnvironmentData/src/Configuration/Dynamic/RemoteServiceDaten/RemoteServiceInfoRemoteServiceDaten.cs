/*
 * Describes the "RemoteServiceInfo" remote service. It stores only the inherited instance name,
 * whose default matches the service name, so it has no extra keys to remove.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    [Serializable]
    public class RemoteServiceInfoRemoteServiceDaten : WellKnownRemoteServiceDaten
    {
        public RemoteServiceInfoRemoteServiceDaten(DynamicConfigurationBase yParentConfig) : base(yParentConfig) { }

        public override string RemoteServiceName
        {
            get { return "RemoteServiceInfo"; }
        }

        public override void InitDefaultSettings()
        {
            InstanceName = "RemoteServiceInfo";
        }

        public override void RemoveAdditionalSettings()
        {
        }
    }
}
