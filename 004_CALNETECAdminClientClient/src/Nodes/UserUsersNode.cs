/*
 * Loads the system users through the security manager into multi-selectable SingleUserNode content
 * nodes. The "Neu > Benutzer..." and "Aktualisieren" actions are also visible in sub nodes.
 * ReloadUsers is public so UserRootNode can call it when it receives UserGroupsChanged. It also
 * runs in the constructor, after a user is created and on refresh.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Security.Windows.Forms;
using CALNETEC.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class UserUsersNode: AdminConsoleNode
	{

		public UserUsersNode(AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient, "Benutzer", yCACProvider)
		{
			this.DetailNodesAreaCaption = "Verwaltung der Systemuser";
			this.ContentNodes.MultiSelect = true;
			this.ImageIndex = 17;
			this.DefineActions();
			ReloadUsers();
		}
		
		#region Actions
		private void DefineActions ()
		{
			ConsoleNodeAction lNewAction = Actions.AddNewAction("Neu");
			lNewAction.VisibleInSubNode = true;
			ConsoleNodeAction lNewUserAction = lNewAction.SubActions.AddNewAction(@"Benutzer...");
			lNewUserAction.OnAction += new PerformConsoleNodesActionDelegate(_newUserAction_OnAction);
			lNewUserAction.ShortCut = Shortcut.CtrlShiftU;

			Actions.AddSeparator(true);
			
			ConsoleNodeAction lrefreshAction = this.Actions.AddNewAction("Aktualisieren");
			lrefreshAction.VisibleInSubNode = true;
			lrefreshAction.OnAction +=new PerformConsoleNodesActionDelegate(_refreshAction_OnAction);
			lrefreshAction.ShortCut = Shortcut.F5;
		}

		#endregion

		public void ReloadUsers ()
		{
			BeginUpdate();
			// The list is cleared before loading, so a failed load leaves the node empty rather
			// than showing old users.
			ContentNodes.Clear();
			
			IdentityLoadParameters ilp = new IdentityLoadParameters(Client.ClientSessionId, IdentityLoadMode.Users | IdentityLoadMode.FetchAll);
			// DE: Load users from security manager and display them as nodes
			ExceptionListener el = new ExceptionListener ("LoadUsers");
			IdentityLoadResult ilr = Client.SecurityManager.LoadIdentities (ilp, el);

			// Users are added only when a result came back and the listener caught nothing. Any
			// caught exception leaves the list empty, and nothing from the listener is shown to
			// the user here.
			if ((ilr != null) && !el.HasCatchedExceptions)
			{
				foreach (User user in ilr.LoadedUsers)
				{
					SingleUserNode lNode = new SingleUserNode(Client, user, user.Name, Cacprovider);
					ContentNodes.Add (lNode);
				}
			}

			EndUpdate();
		}
		
		#region Live-Cycle
		
		private void _newUserAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// This BeginUpdate is matched by the EndUpdate after the dialog result is handled.
			BeginUpdate();
			DialogResult dr = SecurityDialogs.ShowUserCreateDialog(Client.AdminForm);

			// OK reloads the list and Abort shows a warning. Other results leave the list as it is
			// before the bracket closes.
			switch (dr)
			{
				case DialogResult.OK:
					ReloadUsers();
					break;

				case DialogResult.Abort:
					MessageBox.Show (Client.AdminForm, "Es wurde kein neuer Benutzer angelegt !", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
			}
			EndUpdate();
		}
		#endregion
		
		#region Action Behandlung_refreshAction_OnAction
		private void _refreshAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadUsers();
		}
		#endregion
	}
}
