/*
 * Keeps the settings of one remoting channel as keyed values under a parent dynamic configuration,
 * in a child named by the channel's index. Each property reads its key through the two-argument
 * indexer with a fallback value and writes it through the one-argument indexer. CopyToConfig
 * pushes the values to another IChannelConfiguration, and RemoveSettings deletes the same seven
 * keys.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using System.Runtime.Remoting.Channels;

namespace CALNETEC.Environment.Data.Configuration.Dynamic
{
	/// <summary>
	/// ABS-Einstellungen für einen bzw. mehrere Remotings-Channels.
	/// </summary>
	/// <threadsafety static="true" instance="true" />
	[Serializable]
	public class RemoteChannelDynamicConfiguration : DynamicConfigurationBase, IChannelConfiguration
	{
		/// <param name="yIndex">Der Index des Kanales</param>
		internal RemoteChannelDynamicConfiguration(DynamicConfigurationBase yParentKonfiguration, int yIndex) 
			: base(yParentKonfiguration, yIndex.ToString())
		{
		}
		
		public string		ChannelName
		{
			get
			{
				return (string)this["ChannelName", "UnnamedChannel"];
			}
			set
			{
				this["ChannelName"] = value;
			}
		}

		public string		ChannelProtokoll
		{
			get
			{
				return (string)this["ChannelProtokoll", "tcp"];
			}
			set
			{
				this["ChannelProtokoll"] = value;
			}
		}
		
		public int			PortNumber
		{
			get
			{
				return (int)this["PortNumber", 8799];
			}
			set
			{
				this["PortNumber"] = value;
			}
		}

		public string PortName
		{
			get
			{
				return (string)this["PortName", ""];
			}
			set
			{
				this["PortName"] = value;
			}
		}

		public string BindTo
		{
			get
			{
				return (string)this["BindTo", ""];
			}
			set
			{
				this["BindTo"] = value;
			}
		}
		
		public SocketCachePolicy	SocketCachePolicy
		{
			get
			{
				// The policy is stored as its enum name. Any name Enum.Parse rejects, such as a
				// misspelled or differently cased name, falls back to Default rather than
				// throwing.
				string val = (string)this["SocketCachePolicy", "Default"];
				try
				{
					return (SocketCachePolicy)Enum.Parse(typeof(SocketCachePolicy), val);
				}
				catch
				{
					return SocketCachePolicy.Default;
				}
			}
			set
			{
				// Written as the name string, so the getter's cast to string and its parse can
				// read it back.
				this["SocketCachePolicy"] = value.ToString();
			}
		}
		
		public int SocketCacheTimeOutSeconds
		{
			get
			{
				return (int)this["SocketCacheTimeOutSeconds", -1];
			}
			set
			{
				this["SocketCacheTimeOutSeconds"] = value;
			}
		}
		
		/// <summary>
		/// Writes nothing, so until a value is set, readers get the fallback values passed in each
		/// getter.
		/// </summary>
		public override void InitDefaultSettings()
		{
		}

		/// <summary>
		/// Reads through the getters, so unset keys reach the other configuration as fallbacks; for
		/// example, an untouched channel copies protocol "tcp" and port 8799.
		/// </summary>
		public void CopyToConfig( IChannelConfiguration yOtherConfig )
		{
			yOtherConfig.ChannelName = ChannelName;
			yOtherConfig.ChannelProtokoll = ChannelProtokoll;
			yOtherConfig.PortNumber = PortNumber;
			yOtherConfig.PortName = PortName;
			yOtherConfig.BindTo = BindTo;
			yOtherConfig.SocketCachePolicy = SocketCachePolicy;
			yOtherConfig.SocketCacheTimeOutSeconds = SocketCacheTimeOutSeconds;
		}

		/// <summary>
		/// Löscht alle Settings
		/// </summary>
		public override void RemoveSettings()
		{
			// These key strings must match those used in the properties; any key left out here
			// stays stored.
			RemoveSetting( "ChannelName" );
			RemoveSetting( "ChannelProtokoll" );
			RemoveSetting( "PortNumber" );
			RemoveSetting( "PortName" );
			RemoveSetting( "BindTo" );
			RemoveSetting( "SocketCachePolicy" );
			RemoveSetting( "SocketCacheTimeOutSeconds" );
		}

		/// <summary>
		/// Überschriebene Methode der Basisklasse.
		/// Hier erfolgt die Initialisierung der Kindelemente.
		/// </summary>
		public	override void		InitializeChildMembers()
		{
		}
	}
}
