/*
 * Forms the user management branch: sub nodes for users and groups that also serve as its content,
 * plus an "Aufgaben" menu. The menu's "User importieren" entry opens a data source selection
 * dialog. When UserGroupsChanged arrives, the node reloads both lists itself and stops the message
 * there.
 */
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class UserRootNode : AdminConsoleNode
	{
		private UserGroupsNode _groupsNode;
		private UserUsersNode _usersNode;
		private ConsoleNodeAction _aufgaben;
		private ConsoleNodeAction _importUsers;

		public UserRootNode (AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient, "Benutzerverwaltung", yCACProvider)
		{
			this.DetailNodesAreaCaption = "Verwaltung der Systemuser und -gruppen";
			this.ImageIndex = 16;

			// Users is added before groups, and each sub node loads its list in its own
			// constructor.
			_usersNode = new UserUsersNode (yClient, yCACProvider);
			this.SubNodes.Add (_usersNode);

			_groupsNode = new UserGroupsNode (yClient, yCACProvider);
			this.SubNodes.Add (_groupsNode);

			_aufgaben = Actions.AddNewAction ("Aufgaben");
			_importUsers = _aufgaben.SubActions.AddNewAction ("User importieren");
			_importUsers.OnAction +=new PerformConsoleNodesActionDelegate(_importUsers_OnAction);
		}

		#region ContentNodes
		public override ConsoleNodeCollection ContentNodes
		{
			get
			{
				return this.SubNodes;
			}
		}
		#endregion

		private void _importUsers_OnAction (object sender, ConsoleNodesPerformActionArgs e)
		{
			// The using block disposes the modal dialog once ShowDialog returns.
			using (DialogSelectUserDatenQuelle lDlg = new DialogSelectUserDatenQuelle (Client))
			{
				lDlg.ShowDialog (Client.MainForm);
			}
		}

		protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
		{
			if (yStringParameter == NodeMessageNames.UserGroupsChanged)
			{
				_usersNode.ReloadUsers();
				_groupsNode.ReloadGroups();
				// NoFurtherFlow ends propagation because both lists have just been reloaded
				// directly; every other message goes to the base handler.
				return MessageFlowDirection.NoFurtherFlow;
			}
			else
			{
				return base.OnMessageReceived (yStringParameter, yParameter, sender, yOriginalIntendedDirection);
			}
		}

	}
}
