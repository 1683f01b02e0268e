/*
 * Shows the remote channels held by an IChannelsProviderNode as child nodes and edits that list.
 * Every edit goes through _providerNode: remove and rename reload its configuration, change it and
 * save, and add saves after adding. A busy form is shown while each edit runs. Add and remove then
 * rebuild the children, since each child holds its list index.
 */
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for ChannelsNode.
	/// </summary>
	public class ChannelsNode : AdminConsoleNode
	{
		#region member fields
		/// <summary>
		/// The provider owns the channel list and its ReloadConfig and SaveConfig. This node keeps
		/// no copy of the list.
		/// </summary>
		private IChannelsProviderNode _providerNode;
		#endregion

		#region construction and destruction
		public ChannelsNode(IChannelsProviderNode yProviderNode,
												AdministrationClient yClient, 
												string yNodeName,
												ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			DetailNodesAreaCaption = "Auflistung aller definierten Channels...";
			ImageIndex = (int)EDefaultImageIndex.ValueNode;
			_providerNode = yProviderNode;
			DefineActions();
			ReloadChannels();
			// ReloadChannels marks NodeInfo dirty, so the constructor resets that, and a freshly
			// built node starts clean.
			base.SetClean();
		}
		#endregion

		#region own member
		private void DefineActions()
		{
			ConsoleNodeAction caNeu = Actions.AddNewAction("Neu");
			caNeu.SubActions.AddNewAction("Channel").OnAction += new CALNETEC.ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(actionNeuerChannel_OnAction);

			ConsoleNodeAction caAktualisieren = Actions.AddNewAction("Aktualisieren");
			caAktualisieren.ShortCut = System.Windows.Forms.Shortcut.F5;
			caAktualisieren.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
		}


		private void ReloadChannels()
		{
			BeginUpdate();
			ContentNodes.Clear();
			// Each child is given i, its position in RemoteChannels at this moment. Example: after
			// removing index 1 of three channels, the list is rebuilt and the former index-2
			// channel becomes index 1. Without the rebuild it would still address index 2.
			for (int i = 0; i < _providerNode.RemoteChannels.Count; i++)
			{
				RemoteChannelDynamicConfiguration ioChannel = _providerNode.RemoteChannels[i];
				string nodeName = ioChannel.ChannelName;
				// Only an empty name is shown as "Unbenannt". The stored channel name is left
				// unchanged.
				if (nodeName == string.Empty)
					nodeName = "Unbenannt";
				// The child gets this node and its index, so it can call RemoveChannelAt or
				// RenameChannelAt later.
				SingleChannelNode ioNode = new SingleChannelNode(this, 
																												i, 
																												ioChannel, 
																												this.Client, 
																												nodeName, 
																												Cacprovider);
				ContentNodes.Add(ioNode);
			}
			this.SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
			this.EndUpdate();
		}

		public void RemoveChannelAt(int yIndex)
		{
			CALNETEC.Common.Busy.BusyForm.ShowForm("Bitte warten, Channel wird entfernt...");
			// The index is applied to the freshly reloaded list, not to the one the children were
			// built from.
			_providerNode.ReloadConfig();
			_providerNode.RemoteChannels.RemoveAt(yIndex);
			_providerNode.SaveConfig();
			ReloadChannels();
			CALNETEC.Common.Busy.BusyForm.HideForm();
		}


		/// <summary>
		/// Returns true when the rename was saved. The tree is not reloaded here; the renamed
		/// node takes the new name from this result.
		/// </summary>
		public bool RenameChannelAt(int yIndex, string yNewName)
		{
			bool returnValue = false;
			CALNETEC.Common.Busy.BusyForm.ShowForm("Bitte warten, Channel wird umbenannt...");
			_providerNode.ReloadConfig();
			// The entry is taken from the list just reloaded. Only a non-null entry is renamed and
			// saved.
			RemoteChannelDynamicConfiguration ioChannel = _providerNode.RemoteChannels[yIndex];
			if (ioChannel != null)
			{
				ioChannel.ChannelName = yNewName;
				_providerNode.SaveConfig();
				returnValue = true;
			}
			CALNETEC.Common.Busy.BusyForm.HideForm();
			return returnValue;
		}

		public void SaveChannels()
		{
			// The provider's current in-memory list is saved without reloading first.
			_providerNode.SaveConfig();
		}
		#endregion

		#region List-Actions
		private void actionNeuerChannel_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
		{
			CALNETEC.Common.Busy.BusyForm.ShowForm("Bitte warten, Channel wird hinzugefügt...");
			// AddNew changes the provider's list. It is saved before the children are rebuilt, so
			// the new channel appears as a node.
			_providerNode.RemoteChannels.AddNew();
			_providerNode.SaveConfig();

			ReloadChannels();
			CALNETEC.Common.Busy.BusyForm.HideForm();
		}

		private void actionRefresh_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
		{
			this.ReloadChannels();
		}
		#endregion
	}
}
