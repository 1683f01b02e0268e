/*
 * Loads the system's groups through the security manager into SingleGroupNode content nodes, with
 * actions to create a group and to reload. Loading happens in the constructor and again after each
 * successful create or refresh. Errors are gathered in an ExceptionListener and shown through the
 * security violation dialog after the update bracket closes.
 */
using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Security.Windows.Forms;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class UserGroupsNode: AdminConsoleNode
	{

		public UserGroupsNode(AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient,"Gruppen", yCACProvider)
		{
			this.DetailNodesAreaCaption = "Verwaltung der Systemgruppen";
			this.ImageIndex = 16;
			this.DefineActions();	
			ReloadGroups();
		}
		
		#region Actions
		
		private void DefineActions ()
		{
			ConsoleNodeAction lNewAction = Actions.AddNewAction("Neu");
			ConsoleNodeAction lNewGroupAction = lNewAction.SubActions.AddNewAction(@"Gruppe...");
			lNewGroupAction.OnAction += new PerformConsoleNodesActionDelegate(_newGroupAction_OnAction);

			this.Actions.AddSeparator();
			ConsoleNodeAction lrefreshAction = this.Actions.AddNewAction("Aktualisieren");
			lrefreshAction.OnAction +=new PerformConsoleNodesActionDelegate(_refreshAction_OnAction);
		}

		#endregion
		
		public void ReloadGroups ()
		{
			BeginUpdate();

			// DE: Load groups from security manager and display them as nodes
			ContentNodes.Clear();
			ExceptionListener exceptionListener = new ExceptionListener ("ReloadGroups");

			try
			{
                // These flags combine Groups with FetchAll; UserUsersNode requests users with
                // Users instead.
                IdentityLoadParameters ilp = new IdentityLoadParameters(Client.ClientSessionId, IdentityLoadMode.Groups | IdentityLoadMode.FetchAll);

				foreach (Group g in Client.SecurityManager.LoadIdentities (ilp, exceptionListener).LoadedGroups)
				{
					SingleGroupNode lNode = new SingleGroupNode(Client, g, g.Name, Cacprovider);
					ContentNodes.Add (lNode);
				}

			}
			catch (Exception exp)
			{
				// Exceptions thrown by the call go into the same listener that was passed to
				// LoadIdentities, so one dialog covers both.
				exceptionListener.AddExceptionInfo (new ExceptionInfo (exp));
			}
			finally
			{
				// EndUpdate closes the update bracket on success and after an exception.
				EndUpdate();
			}

			// This runs after EndUpdate and outside the try, so it is reached whether or not
			// loading failed; the listener is what it receives to decide on a dialog.
			SecurityDialogs.ShowSecurityViolationDialogIfNeeded (Client.AdminForm, exceptionListener);
		}
		
		#region Live-Cycle
		
		private void _newGroupAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// This BeginUpdate is matched by the EndUpdate after the switch.
			BeginUpdate();
			DialogResult dr = SecurityDialogs.ShowGroupCreateDialog(Client.AdminForm);

			// Only OK reloads and only Abort warns. Any other result, such as Cancel, closes the
			// bracket with nothing changed.
			switch (dr)
			{
				case DialogResult.OK:
					ReloadGroups();
					break;

				case DialogResult.Abort:
					MessageBox.Show (Client.AdminForm, "Es wurde keine neue Gruppe angelegt !", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					break;
			}
			EndUpdate();
		}
		#endregion
		
		#region Action Behandlung_refreshAction_OnAction
		private void _refreshAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadGroups();
		}
		#endregion
	}
}
