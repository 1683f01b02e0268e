/*
 * Shows the backup logs reported by the backup management service as child nodes, by default only
 * up to a cap, with a checked action that switches to listing all of them. The constructor defines
 * the actions, then loads. Both the toggle and Refresh (F5) rebuild the list through LoadSubNodes,
 * which clears and refills ContentNodes between BeginUpdate and EndUpdate.
 */
using CALNETEC.AdminClient.Client;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for BackupLogsNode.
	/// </summary>
	public class BackupLogsNode : AdminConsoleNode
	{
		#region member fields
		private bool _alleAnzeigen;
		/// <summary>
		/// This cap is passed to the service as the count unless "Alle anzeigen" is on.
		/// </summary>
		private int _maxLogCount = 500;
		#endregion

		#region construction and destruction
		public BackupLogsNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			DetailNodesAreaCaption = "Logs der Sicherungen";
			DefineActions();
			LoadSubNodes();
			ImageIndex = (int)EDefaultImageIndex.BackupNode;
		}
		#endregion
		#region private
		private void DefineActions()
		{
			// The list is cleared first, so this node offers only the actions added here.
			Actions.Clear();
			Actions.AddSeparator();

			ConsoleNodeAction caAlleAnzeigen = Actions.AddNewAction("Alle anzeigen");
			// The checked state of the action is read from _alleAnzeigen.
			caAlleAnzeigen.GetChecked += new ConsoleNodesActionGetAbilityDelegate(cnaAlleAnzeigen_GetChecked);
			caAlleAnzeigen.OnAction += new CALNETEC.ConfigConsole.ConfigConsole.PerformConsoleNodesActionDelegate(cnaAlleAnzeigen_OnAction);
			Actions.AddSeparator();

			ConsoleNodeAction caAktualisieren = Actions.AddNewAction("Aktualisieren");
			caAktualisieren.ShortCut = System.Windows.Forms.Shortcut.F5;
			caAktualisieren.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
		}

		private void cnaAlleAnzeigen_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The list is reloaded right away, so the new setting shows without a separate
			// refresh.
			_alleAnzeigen = !_alleAnzeigen;
			LoadSubNodes();
		}


		private bool cnaAlleAnzeigen_GetChecked(object sender, ConsoleNodesActionArgs e)
		{
			return _alleAnzeigen;
		}

		/// <summary>
		/// load SubNode with backuplogs
		/// </summary>
		void LoadSubNodes()
		{
			this.BeginUpdate();
			ContentNodes.Clear();

			int maxLogCount = _maxLogCount;

			// The toggle replaces the cap with 0 as the count passed to the service. Example: with
			// the toggle off 500 is passed, with it on 0 is passed.
			if (_alleAnzeigen)
				maxLogCount = 0;

			foreach(BackupLogKurzinfo item in Client.BackupManagementService.GetBackupLogKurzInfos(Client.ClientSessionId, maxLogCount))
			{
				// Each child is named after its entry and gets this node's provider.
				SingleBackupLogNode nodeT = new SingleBackupLogNode(Client, item.Name, item, Cacprovider);
				ContentNodes.Add(nodeT);
			}
			this.EndUpdate();
		}
		#endregion

		#region List-Actions

		private void actionRefresh_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
		{
			this.LoadSubNodes();
		}
		#endregion
	}
}
