/*
 * Manages the CoreAdmin dynamic configuration stored under the fixed node "CoreAdmin". It can save
 * a config object either in full or with only its changed values, and it reads the stored values
 * back into a new or a supplied object. When reading finds the node missing, the object is filled
 * with built-in defaults instead, so a first start still yields a usable configuration. These
 * defaults are only copied into the returned object and are not written to the store.
 */
using System;
using CALNETEC.Infos;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.Environment.Admin.Configuration
{
	/// <summary>
	/// Zusammenfassung für CoreAdminDynamicConfigurationManager.
	/// </summary>
    public class CoreAdminDynamicConfigurationManager : DynamicConfigurationManagerBase
	{
		private InfoNodePath _storePath;
		
		public CoreAdminDynamicConfigurationManager(InfoManager yInfoManager) : base(yInfoManager)
		{
			_storePath = new InfoNodePath("CoreAdmin");
		}
		
#region public Methoden

		public void SetConfiguration(CoreAdminDynamicConfiguration yConfig, Guid ySessionId, ExceptionListener yExListener)
		{
			InternSetConfiguration(_storePath, DynamicConfigSaveMode.FullSave, yConfig, ySessionId, yExListener);
		}
		
        public void SetConfigurationOnlyChanged(CoreAdminDynamicConfiguration yConfig, Guid ySessionId, ExceptionListener yExListener)
        {
            InternSetConfiguration(_storePath, DynamicConfigSaveMode.SaveOnlyChanged, yConfig, ySessionId, yExListener);
        }

		public CoreAdminDynamicConfiguration GetConfiguration(ExceptionListener yListener)
		{
			// Passing null makes FillConfiguration create a fresh object.
			return FillConfiguration(null, yListener);
		}

		/// <param name="yDynConfigToFill">Wenn dieser Parameter NULL ist, wird ein neues Objekt erzeugt,
		/// ansonsten wird das hier übergebene Objekt gefüllt und zurückgegeben.</param>
		public CoreAdminDynamicConfiguration FillConfiguration(
			CoreAdminDynamicConfiguration yDynConfigToFill, ExceptionListener yExListener)
		{
			CoreAdminDynamicConfiguration config = yDynConfigToFill;
			// A private listener collects the read errors so they can be filtered before any of
			// them reach the caller's yExListener.
			ExceptionListener subListener = new ExceptionListener("FillConfiguration");
			if (config == null) config = new CoreAdminDynamicConfiguration();
			if(!InternFillConfiguration(_storePath, config, subListener))
			{
				bool firstTime = true;
				// Only the first InfoNodeNotFoundException triggers the defaults; every other
				// exception, including a later not-found one, is forwarded to yExListener. If the
				// read returns false without any exception, for example because the node exists
				// but is empty, the object comes back unchanged.
				foreach(ExceptionInfo ei in subListener.VeryAllExceptions)
				{
					if (firstTime && ei.TypeName == typeof(InfoNodeNotFoundException).FullName)
					{
						DebugLog.WriteLine("COREADMINDYNAMICCONFIGURATIONMANAGER: Ersterstellung CoreAdmin-Config, weil Knoten {0} nicht gefunden wurde.", _storePath.NodePath	);
						ISelfStoringFlatInfoHolder destConfig = config;
						ISelfStoringFlatInfoHolder  srcConfig = GetDefaultCAConfig();
						// Copies the defaults key by key through the flat info interface,
						// overwriting any values with the same key that are already in the object.
						foreach(string k in srcConfig.DataHolder.Keys)
						{
							destConfig.SetInfo(k, srcConfig.GetInfo(k));
						}
						firstTime = false;
					}
					else
					{
						yExListener.ExceptionSlots.Add(ei);
					}
				}
			}
			return config;
		}
		
		/// <summary>
		/// Builds the default config: fixed names, debug level 1, and a watchdog interval of 2 with
		/// the watchdog disabled. It also adds two TCP remote channels on ports 8099 and 8100.
		/// </summary>
		private CoreAdminDynamicConfiguration GetDefaultCAConfig()
		{
			CoreAdminDynamicConfiguration config =
				new CoreAdminDynamicConfiguration();
			config.Name = "CALNETEC.CoreAdmin";
			config.ApplicationName = "CALNETECCoreAdmin";
			config.ServerHostName = "CV";
			config.ServiceName = "CALNETEC.CoreAdmin";
			config.DebugLevel = 1;
			config.WatchDogInterval = 2;
			config.WatchDogEnabled = false;
			config.LoginConfig.InstanceName = "Login";
			config.WatchDogConfig.InstanceName = "WatchDog";
			config.HostTellerConfig.InstanceName = "HostTeller";
			config.RemoteServiceInfoConfig.InstanceName = "RemoteServiceInfo";
			
			config.WatchDogConfig.AutoAnswer = true;
			
			RemoteChannelDynamicConfiguration remChConfig1 = config.RemoteChannels.AddNew();
			remChConfig1.ChannelName = "CA8099";
			remChConfig1.ChannelProtokoll = "tcp";
			remChConfig1.PortNumber = 8099;
			RemoteChannelDynamicConfiguration remChConfig2 = config.RemoteChannels.AddNew();
			remChConfig2.ChannelName = "CA8100";
			remChConfig2.ChannelProtokoll = "tcp";
			remChConfig2.PortNumber = 8100;
			
			return config;
		}
#endregion

	}
}
