/*
 * Stores and loads the client's dynamic configuration under one fixed relative node, "Client", by
 * handing the config object to the inherited InternSetConfiguration and InternFillConfiguration
 * helpers.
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
	/// Zusammenfassung für ClientDynamicConfigurationManager.
	/// </summary>
    public class ClientDynamicConfigurationManager : DynamicConfigurationManagerBase
	{
		private InfoNodePath _storePath;
		
		public ClientDynamicConfigurationManager(InfoManager yInfoManager) : base(yInfoManager)
		{
			_storePath = new InfoNodePath("Client");
		}
		
#region public Methoden

		public void SetConfiguration(ClientDynamicConfiguration yConfig, string yCoreName, Guid ySessionId, ExceptionListener yExListener)
		{
			// Always saves in FullSave mode to the fixed _storePath node.
			InternSetConfiguration(_storePath, DynamicConfigSaveMode.FullSave, yConfig,  ySessionId, yExListener);
		}

		public void FillConfiguration(ClientDynamicConfiguration yConfigToFill, string yName, ExceptionListener yExListener)
		{
			// The helper's boolean result is discarded, so read failures show up only through
			// yExListener.
			InternFillConfiguration(_storePath, yConfigToFill, yExListener);
		}

#endregion

	}
}
