/*
 * Base tree node for the admin console that holds an AdministrationClient and reads and saves the
 * core-admin and core configurations, either through a provider node or straight through
 * Client.CoreAdminConfigurationService with Client.ClientSessionId. While _cacprovider is set,
 * reads without a local copy and both save methods are forwarded to it. ReLoadCoreAdminConfig and
 * ReLoadCoreDynamicConfigAndSetConfigStoring set it to null, after which this node fetches and
 * saves on its own. The subclasses shown pass Cacprovider on to the child nodes they create.
 */
using CALNETEC.AdminClient.Client;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common.Exceptions;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class AdminConsoleNode : ConfigConsole.ConfigConsole.ConsoleNodeBase, ICurrentCoreAdminConfigProviderNode
	{
		#region member fields
		private AdministrationClient _client;
		private ConsoleNodeCollection _contentNodes;
		private CoreAdminDynamicConfiguration _coreAdminConfig;
		private CoreDynamicConfiguration _coreDynamicConfig;
		private ICurrentCoreAdminConfigProviderNode _cacprovider;
		#endregion

		#region construction and destruction
		public AdminConsoleNode(AdministrationClient yClient, 
															string yNodeName,
															ICurrentCoreAdminConfigProviderNode yCACprovider)
			: base(yNodeName)
		{
			ImageIndex = (int)EDefaultImageIndex.ConfigNode;
			_cacprovider = yCACprovider;
			_client = yClient;
			// The collection is created with this node as its owner and is returned by
			// ContentNodes.
			_contentNodes = new CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeCollection(this);
		}
		#endregion

		#region IConsoleNode implementation
		public override ConsoleNodeCollection ContentNodes
		{
			get { return _contentNodes; }
		}
		#endregion

		#region eigene Methoden
		public CALNETEC.AdminClient.Client.AdministrationClient Client
		{
			get { return _client; }
		}
		#endregion

		#region ICurrentCoreAdminConfigProviderNode implementation
		/// <summary>
		/// Clearing the provider before fetching means every later read and save on this node goes
		/// straight to the service instead of being delegated. A core configuration not yet loaded
		/// locally is taken over from the provider first.
		/// </summary>
		public virtual void ReLoadCoreAdminConfig()
		{
			// Only a missing local core configuration is taken from the provider, so one loaded by
			// ReLoadCoreDynamicConfigAndSetConfigStoring is kept. This must run before the
			// provider is cleared, or CurrentCoreConfig would return null afterwards.
			if ((_cacprovider != null) && (_coreDynamicConfig == null))
				_coreDynamicConfig = _cacprovider.CurrentCoreConfig;
			_cacprovider = null;
			_coreAdminConfig = Client.CoreAdminConfigurationService.GetCoreAdminDynamicConfiguration(Client.ClientSessionId);
		}
	
		/// <summary>
		/// With no provider, CurrentCoreAdminConfig is read for the save, and it loads from the
		/// service first if nothing is held locally.
		/// </summary>
		public virtual void SaveCurrentCoreAdminConfig()
		{
			if (_cacprovider == null)
				Client.CoreAdminConfigurationService.SetCoreAdminDynamicConfiguration(Client.ClientSessionId, CurrentCoreAdminConfig);
			else
				_cacprovider.SaveCurrentCoreAdminConfig();
		}
	
		public virtual CoreAdminDynamicConfiguration CurrentCoreAdminConfig
		{
			get
			{ 
				// A local copy always wins. With no local copy and no provider, the getter loads
				// one. With a provider and no local copy, it delegates. Example: a node built with
				// provider P and nothing loaded returns P's configuration; after
				// ReLoadCoreAdminConfig it returns its own.
				if ((_coreAdminConfig != null) || (_cacprovider == null))
				{
					if (_coreAdminConfig == null)
						ReLoadCoreAdminConfig();
					return _coreAdminConfig;
				}
				return _cacprovider.CurrentCoreAdminConfig;
			}
		}
	
		/// <summary>
		/// Unlike CurrentCoreAdminConfig, this getter never loads. Without a provider it returns
		/// null until a core configuration has been loaded or taken over.
		/// </summary>
		public virtual CoreDynamicConfiguration CurrentCoreConfig
		{
			get
			{
				if (_cacprovider != null)
					return _cacprovider.CurrentCoreConfig;

				return _coreDynamicConfig;
			}
		}
	
		/// <summary>
		/// Only the core configuration is fetched. The admin configuration stays as it is, and
		/// CurrentCoreAdminConfig loads it on demand once the provider is gone.
		/// </summary>
		public virtual void ReLoadCoreDynamicConfigAndSetConfigStoring(string yCoreName)
		{
			_coreDynamicConfig = Client.CoreAdminConfigurationService.GetCoreDynamicConfiguration(Client.ClientSessionId, yCoreName);
			_cacprovider = null;
		}
	
		public virtual void SaveCurrentCoreConfig()
		{
			if (_cacprovider != null)
				_cacprovider.SaveCurrentCoreConfig();
			else
				Client.CoreAdminConfigurationService.SetCoreDynamicConfiguration(Client.ClientSessionId, _coreDynamicConfig);
		}
	
		public virtual string[] GetCoreNames()
		{
			return Client.CoreAdminConfigurationService.GetAllCoreNames(Client.ClientSessionId);
		}
	
		#endregion
	
		#region eigene Eigenschaften
		/// <summary>
		/// It is null once this node has reloaded, so children created after that talk to the
		/// service themselves.
		/// </summary>
		protected ICurrentCoreAdminConfigProviderNode Cacprovider
		{
			get { return _cacprovider; }
		}
		#endregion
	}
}
