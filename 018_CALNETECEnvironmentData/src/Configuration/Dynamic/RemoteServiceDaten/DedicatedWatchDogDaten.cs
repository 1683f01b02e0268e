/*
 * Holds the settings of the dedicated watchdog service under the configuration name
 * "DedicatedWatchDog", which the base class takes from RemoteServiceName. Each string property
 * reads its own key through the base indexer and falls back to an empty string when the key is
 * missing. InitDefaultSettings fills in fixed names for the application, instance, service and
 * event log, and leaves the user name and password empty. RemoveAdditionalSettings is the hook
 * that the base RemoveSettings runs after deleting the common keys.
 */
using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic.RemoteServiceDaten
{
    [Serializable]
    public class DedicatedWatchDogDaten:WellKnownRemoteServiceDaten
    {
        public override string RemoteServiceName
        {
            get { return "DedicatedWatchDog"; }
        }

        public string ApplicationName
        {
            get { return (string)this["ApplicationName", string.Empty]; }
            set { this["ApplicationName"] = value; }
        }

        public string ServiceName
        {
            get { return (string)this["ServiceName", string.Empty]; }
            set { this["ServiceName"] = value; }
        }

        public string ServiceUserName
        {
            get { return (string)this["ServiceUserName", string.Empty]; }
            set { this["ServiceUserName"] = value; }
        }

        public string ServicePassWord
        {
            get { return (string)this["ServicePassWord", string.Empty]; }
            set { this["ServicePassWord"] = value; }
        }

        public string EventLogName
        {
            get { return (string)this["EventLogName", string.Empty]; }
            set { this["EventLogName"] = value; }
        }

        public string EventLogSource
        {
            get { return (string)this["EventLogSource", string.Empty]; }
            set { this["EventLogSource"] = value; }
        }

        public DedicatedWatchDogDaten(DynamicConfigurationBase yParentConfig): base(yParentConfig) { }

        public override void InitDefaultSettings()
        {
            // The base call blanks InstanceName, so it must run before the line that sets the
            // instance name. Calling it afterwards would leave the instance name empty.
            base.InitDefaultSettings();
            this.ApplicationName = "CALNETECWatchdog";
            this.InstanceName = "DedicatedWatchDog";
            this.ServiceName = "CALNETEC.WatchDog";
            this.ServiceUserName = "";
            this.ServicePassWord = "";
            this.EventLogName = "[CALNETEC]WatchDog";
            this.EventLogSource = "CALNETEC.WatchDog";
        }

        public override void RemoveAdditionalSettings()
        {
            // Deletes this class's keys, together with three further keys that no property here
            // reads.
            RemoveSetting("ApplicationName");
            RemoveSetting("InstanceName");
            RemoveSetting("ServiceName");
            RemoveSetting("ServiceUserName");
            RemoveSetting("ServicePassWord");
            RemoveSetting("Intervall");
            RemoveSetting("ServerHostName");
            RemoveSetting("ServerPortNumber");
            RemoveSetting("EventLogName");
            RemoveSetting("EventLogSource");
        }
    }
}
