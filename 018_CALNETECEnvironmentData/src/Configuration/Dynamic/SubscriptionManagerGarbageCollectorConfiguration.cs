using System;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
    /// <summary>
    /// Settings section "GarbageCollector" under the given self-storing parent configuration. It
    /// holds the collect interval, activator thread and job age limits, and the UDP delivery switch
    /// with its port range. Each getter's fallback matches the value InitDefaultSettings writes, so
    /// a missing key reads the same as a freshly initialised one. SubscriptionManagerUrl is neither
    /// written by InitDefaultSettings nor deleted by RemoveSettings, so its "SubscriptionManager"
    /// default comes only from its getter.
    /// </summary>
    public class SubscriptionManagerGarbageCollectorConfiguration:DynamicConfigurationBase 
    {
        public SubscriptionManagerGarbageCollectorConfiguration(SelfStoringDynamicConfigurationBase yCoreAdminConfig)
            : base(yCoreAdminConfig,"GarbageCollector") {}

        public string SubscriptionManagerUrl
        {
            get
            {
                return (string)this["SubscriptionManagerUrl", "SubscriptionManager"];
            }
            set
            {
                this["SubscriptionManagerUrl"] = value;
            }
        }

        public int SubscriptionActivatorMaximumThreadCount
        {
            get
            {
                return (int)this["SubscriptionActivatorMaximumThreadCount", 0];
            }
            set
            {
                this["SubscriptionActivatorMaximumThreadCount"] = value;
            }
        }

        public int SubscriptionActivationJobMaximumAgeMinutes
        {
            get
            {
                return (int)this["SubscriptionActivationJobMaximumAgeMinutes", 10];
            }
            set
            {
                this["SubscriptionActivationJobMaximumAgeMinutes"] = value;
            }
        }

        public int CollectTimeSek
        {
            get
            {
                return (int)this["CollectTimeSek", 50];
            }
            set
            {
                this["CollectTimeSek"] = value;
            }
        }

        public bool UseUDPDelivery
        {
            get
            {
                return (bool)this["UseUDPDelivery", false];
            }
            set
            {
                this["UseUDPDelivery"] = value;
            }
        }

        public int UDPMinPortNumber
        {
            get
            {
                // With the defaults, the range runs from 5301 to 5399, and UDPMaxPortNumber gives
                // the upper end. Nothing here checks that the minimum stays below the maximum.
                return (int)this["UDPMinPortNumber", 5301];
            }
            set
            {
                this["UDPMinPortNumber"] = value;
            }
                            
        }

        public int UDPMaxPortNumber
        {
            get
            {
                return (int)this["UDPMaxPortNumber", 5399];
            }
            set
            {
                this["UDPMaxPortNumber"] = value;
            }

        }

        
        /// <summary>
        /// Writes every key except SubscriptionManagerUrl.
        /// </summary>
        public override void  InitDefaultSettings()
        {
 	        CollectTimeSek=50;
 	        SubscriptionActivatorMaximumThreadCount=0;
            SubscriptionActivationJobMaximumAgeMinutes=10;
            UseUDPDelivery = false;
            UDPMinPortNumber = 5301;
            UDPMaxPortNumber = 5399;
        }

        public override void  RemoveSettings()
        {
 	        // Removes the same six keys that InitDefaultSettings writes, after which the getters
 	        // fall back to their defaults.
 	        RemoveSetting("CollectTimeSek");
            RemoveSetting("SubscriptionActivatorMaximumThreadCount");
            RemoveSetting("SubscriptionActivationJobMaximumAgeMinutes");
            RemoveSetting("UseUDPDelivery");
            RemoveSetting("UDPMinPortNumber");
            RemoveSetting("UDPMaxPortNumber");
        }

        public override void  InitializeChildMembers()
        {
        }
    }
}
