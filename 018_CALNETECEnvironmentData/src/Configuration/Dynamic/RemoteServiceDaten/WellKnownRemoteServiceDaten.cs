/*
 * Base for remote service settings that are identified by a fixed service name. Each subclass
 * supplies RemoteServiceName, which becomes ConfigName, and a RemoveAdditionalSettings hook.
 * RemoveSettings deletes the shared instance, channel and event log keys first and then runs the
 * hook, so a subclass only removes its own keys.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    [Serializable]
	public abstract class WellKnownRemoteServiceDaten:DynamicConfigurationBase
	{
		#region Eigenschaften  

        public abstract string RemoteServiceName { get; }

        public abstract void RemoveAdditionalSettings();

		/// <summary>
		/// Liefert/Setzt den Instanznamen.
		/// </summary>
		public string InstanceName
		{
            get { return (string)this["InstanceName", string.Empty]; }
            set { this["InstanceName"] = value; }
		}

        public override string ConfigName
        {
            get {
                return RemoteServiceName; 
            }
        }

        public override void InitDefaultSettings()
        {
            // An empty instance name is the default. Subclasses that call this first must set
            // their own instance name afterwards.
            InstanceName = string.Empty;
        }


		#endregion Eigenschaften

		#region Konstruktoren  

        public WellKnownRemoteServiceDaten(DynamicConfigurationBase yParentConfig) : base(yParentConfig) { }

		#endregion Konstruktoren

        public override void RemoveSettings()
        {
            RemoveSetting("InstanceName");
            RemoveSetting("ChannelName");
            RemoveSetting("EventLogName");
            RemoveAdditionalSettings();
        }

        public override void  InitializeChildMembers()
        {
 	        
        }
	}
}
