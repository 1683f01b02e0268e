/*
 * Describes the "Login" remote service. Its defaults set only the instance name, and it adds no
 * keys of its own for RemoveAdditionalSettings to delete.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    [Serializable]
    public class LoginRemoteServiceDaten : WellKnownRemoteServiceDaten
    {
        public LoginRemoteServiceDaten(DynamicConfigurationBase yParentConfig): base(yParentConfig) { }

        public override string RemoteServiceName
        {
            get { return "Login"; }
        }

        public override void InitDefaultSettings()
        {
            InstanceName = "Login";
        }

        public override void RemoveAdditionalSettings()
        {
        }
    }
}
