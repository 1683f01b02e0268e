/*
 * Node that reloads, exposes and saves the remote channel configuration.
 */
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public interface IChannelsProviderNode
	{
		void ReloadConfig();
		RemoteChannelDynamicConfigurationCollection RemoteChannels { get; }
		void SaveConfig();
	}
}
