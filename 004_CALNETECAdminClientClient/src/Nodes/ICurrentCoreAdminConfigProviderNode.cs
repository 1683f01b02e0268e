/*
 * Node that exposes the current core configuration and core admin configuration. Each has its own
 * save method.
 */
using CALNETEC.Environment.Data.Configuration.Dynamic;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// provides a CoreDynamicConfiguration and a CoreAdminDynamicConfiguration
	/// </summary>
	public interface ICurrentCoreAdminConfigProviderNode
	{
		void SaveCurrentCoreAdminConfig();
		CoreAdminDynamicConfiguration CurrentCoreAdminConfig { get; }
		void SaveCurrentCoreConfig();
		CoreDynamicConfiguration CurrentCoreConfig { get; }
	}
}
