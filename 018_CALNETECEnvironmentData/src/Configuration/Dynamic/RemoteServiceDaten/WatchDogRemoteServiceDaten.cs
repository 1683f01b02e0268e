/*
 * Describes the watchdog that runs inside a process, under the configuration name
 * "IntegratedWatchDog". It adds an AutoAnswer flag, which reads false when its key is missing.
 * InitDefaultSettings sets the flag to true.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    [Serializable]
    public class WatchDogRemoteServiceDaten : WellKnownRemoteServiceDaten
    {
        public bool AutoAnswer
        {
            get { return (bool)this["AutoAnswer", false]; }
            set { this["AutoAnswer"] = value; }
        }

        public WatchDogRemoteServiceDaten(DynamicConfigurationBase yParentConfig) : base(yParentConfig) { }

        public override string RemoteServiceName
        {
            get { return "IntegratedWatchDog"; }
        }

        public override void InitDefaultSettings()
        {
            InstanceName = "WatchDog";
            AutoAnswer = true;
        }

        public override void RemoveAdditionalSettings()
        {
            // Called from the base RemoveSettings after the common keys are deleted.
            RemoveSetting("AutoAnswer");
        }
    }
}
