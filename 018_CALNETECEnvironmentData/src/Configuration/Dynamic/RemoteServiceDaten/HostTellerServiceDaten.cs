/*
 * Describes the "HostTeller" remote service. It stores nothing beyond the inherited instance name,
 * so RemoveAdditionalSettings has nothing to delete.
 */
using System;
using System.Xml.Serialization;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    public class HostTellerServiceDaten : WellKnownRemoteServiceDaten
	{
		#region Konstruktoren  
		public HostTellerServiceDaten(DynamicConfigurationBase yParentConfig) : base(yParentConfig) {}
        public override void  RemoveAdditionalSettings()
        {
        }

        public override string RemoteServiceName
        {
            get { return "HostTeller"; }
        }

        /// <summary>
        /// Sets the instance name directly and skips the base call, which would only have blanked
        /// it.
        /// </summary>
        public override void InitDefaultSettings()
        {
            this.InstanceName = "HostTeller";
        }
		#endregion Konstruktoren


	}
}
