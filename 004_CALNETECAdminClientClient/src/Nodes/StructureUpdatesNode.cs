/*
 * Lists the structure updates known to the server as child nodes of an admin console node, one
 * SingleKnownStructureUpdateNode per UpdateInfo from the update performing service. The list is
 * rebuilt on the base Refresh path and also by an "Aktualisieren" action that the constructor
 * registers.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Update.Data;
using CALNETEC.AdminClient.Remoting;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class StructureUpdatesNode: AdminConsoleNode
	{

		public StructureUpdatesNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient,yNodeName, yCACProvider)
		{
			this.DetailNodesAreaCaption = "Informationen über Struktur Updates";
			this.ImageIndex = 13;
			this.DefineActions();
		}

		private void ReloadContentNodes ()
		{
			BeginUpdate();
			Filled = true;
			ContentNodes.Clear();

			try
			{
				// A service failure is only logged. Any nodes added before the failure stay in the
				// list, and Filled has already been set, so the node still counts as filled.
				foreach (UpdateInfo lUpdateInfo in Client.UpdatePerformingManagementService.GetKnownUpdateInfos (Client.ClientSessionId))
				{
					SingleKnownStructureUpdateNode lNode = new SingleKnownStructureUpdateNode (Client, lUpdateInfo, Cacprovider);
					ContentNodes.Add (lNode);
				}
			}
			catch (Exception exp)
			{
				DebugLog.WriteLine ("AdminClient: Fehler beim Ermitteln der bekannten UpdateInfos:" + System.Environment.NewLine
					+ new CALNETEC.Common.Exceptions.ExceptionInfo (exp).ToString ());
			}

			EndUpdate ();
		}

		#region Actions

		private void DefineActions ()
		{
			ConsoleNodeAction lReloadAction = this.Actions.AddNewAction("Aktualisieren");
			lReloadAction.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisierenKSUPN_OnAction);
		}

		private void actionAktualisierenKSUPN_OnAction (object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadContentNodes();
		}

		#endregion

		protected override void Refresh()
		{
			// ReloadContentNodes opens its own BeginUpdate/EndUpdate pair, so this outer pair
			// nests around it and around base.Refresh.
			BeginUpdate();
			ReloadContentNodes();
			base.Refresh ();
			EndUpdate();
		}

	}
}
