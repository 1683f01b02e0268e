/*
 * Builds the update package branch of the admin console: a parent node with two child nodes, one
 * for delivered packages not yet processed and one for packages already processed. The parent's
 * "UPD bereitstellen..." action runs the interactive delivery. When a package comes back, it sends
 * UpdatePackagesChanged down to its sub nodes. The not-yet-processed node loads in its constructor
 * and reloads on every such message. The processed node loads only in Refresh, behind a busy form,
 * and reacts to the message only while Filled is true. Each child has its own "Aktualisieren"
 * action.
 */
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.UpdatePackages;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Knoten "UpdatePackages"
	/// </summary>
	public class UpdatePackagesNode: AdminConsoleNode
	{
		private UpdatePackagesNotYetProcessedNode _notYetProcessed;
		private UpdatePackagesProcessedNode _processed;

		public UpdatePackagesNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient,yNodeName, yCACProvider)
		{
			this.DetailNodesAreaCaption = "Verfügbare Update Packages";
			this.ImageIndex = 12;
			this.DefineActions();

			// Both children share this node's client and provider.
			_notYetProcessed = new UpdatePackagesNotYetProcessedNode(yClient, "Bereitgestellte UPDs", yCACProvider);
			_processed = new UpdatePackagesProcessedNode(yClient, "Eingespielte UPDs", yCACProvider);
			this.SubNodes.Add(_notYetProcessed);
			this.SubNodes.Add(_processed);
		}

		#region ContentNodes
		public override ConsoleNodeCollection ContentNodes
		{
			// Returning SubNodes makes the two child nodes appear as this node's content, so it
			// keeps no separate content list.
			get
			{
				return this.SubNodes;
			}
		}
		#endregion

		#region Actions

		private void DefineActions ()
		{
			ConsoleNodeAction lNew = Actions.AddNewAction("Neu");
			ConsoleNodeAction lNew_UPD = lNew.SubActions.AddNewAction("UPD bereitstellen...");
			lNew_UPD.OnAction += new PerformConsoleNodesActionDelegate(actionDeliverUPD_OnAction);
		}

		private void actionDeliverUPD_OnAction (object sender, ConsoleNodesPerformActionArgs e)
		{
			// A null result means nothing was delivered, so no message is sent and neither child
			// reloads.
			KnownUpdatePackageInfo lUPD = Client.DoInteractiveDeliverUpdatePackage(false);

			if (lUPD != null)
			{
				// FlowSubNodes sends the message to the children, whose OnMessageReceived
				// overrides reload their lists.
				SendInformationBasedMessage(NodeMessageNames.UpdatePackagesChanged,null, MessageFlowDirection.FlowSubNodes);
			}
		}

		#endregion

	}

	/// <summary>
	/// Knoten "UpdatePackagesNotYetProcessed"
	/// </summary>
	public class UpdatePackagesNotYetProcessedNode: AdminConsoleNode
	{
		public UpdatePackagesNotYetProcessedNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient,yNodeName, yCACProvider)
		{
			this.DetailNodesAreaCaption = "Bekannte, noch nicht eingespielte Update Packages...";
			this.ImageIndex = 12;
			this.DefineActions();
			// Loading in the constructor fills the not-yet-processed list as soon as the node is
			// built, with one service call per node instance.
			ReloadContentNodes();
		}

		protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
		{
			if (yStringParameter == NodeMessageNames.UpdatePackagesChanged)
			{
				ReloadContentNodes();
			}
			// Returning the original direction passes the message on unchanged.
			return yOriginalIntendedDirection;
		}

		#region Actions

		private void DefineActions ()
		{
			ConsoleNodeAction lRefresh = Actions.AddNewAction("Aktualisieren");
			lRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisierenUPD_OnAction);
		}

		#endregion

		#region ReloadContentNodes

		/// <summary>
		/// No try/catch here. A service failure still reaches EndUpdate through the finally block.
		/// </summary>
		private void ReloadContentNodes ()
		{
			BeginUpdate();
			try
			{
			ContentNodes.Clear();
            foreach (KnownUpdatePackageInfo kupdi in Client.UpdatePackageManagement.GetNotYetProcessedUpdatePackages(Client.ClientSessionId))
            {
                SingleKnownUpdatePackageNode lNode = new SingleKnownUpdatePackageNode(Client, kupdi, kupdi.PackageName, this);
                ContentNodes.Add(lNode);
            }
			}
			finally
			{
				EndUpdate();
			}
		}

		private void actionAktualisierenUPD_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadContentNodes();
		}

		#endregion

	}

	/// <summary>
	/// Knoten "UpdatePackagesProcessed"
	/// </summary>
	public class UpdatePackagesProcessedNode: AdminConsoleNode
	{

		public UpdatePackagesProcessedNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient,yNodeName, yCACProvider)
		{
			this.DetailNodesAreaCaption = "Bereits eingespielte Update Packages...";
			this.ImageIndex = 12;
			this.DefineActions();
		}

		#region Refresh relevant
		/// <summary>
		/// Called after user selects refresh action or request content from parent. Refresh node display an all children.
		/// </summary>
		protected override void  Refresh ()
		{
			BeginUpdate();
			try
			{
			// The list is cleared before the busy form appears, so a failing service call leaves
			// it empty. The outer finally still closes the update bracket.
			ContentNodes.Clear();
            // The busy form is hidden whether or not the loop finishes without an exception.
            BusyForm.ShowForm("Bitte warten... Eingespielte Update Packages werden ermittelt...");
            try
            {
            foreach (KnownUpdatePackageInfo kupdi in Client.UpdatePackageManagement.GetProcessedUpdatePackages(Client.ClientSessionId))
			{
				SingleProcessedUpdatePackageNode lNode = new SingleProcessedUpdatePackageNode(Client, kupdi, kupdi.PackageName, this);
				ContentNodes.Add (lNode);
			}
            }
            finally
            {
			BusyForm.HideForm();
            }
			// base.Refresh runs only after the busy form is hidden, and it is skipped when the
			// load throws.
			base.Refresh ();
			}
			finally
			{
				EndUpdate();
			}
		}
		#endregion
		#region Actions

		private void DefineActions ()
		{
			ConsoleNodeAction lRefresh = Actions.AddNewAction("Aktualisieren");
			lRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisierenUPD_OnAction);
		}

		private void actionAktualisierenUPD_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			Refresh();
		}
		#endregion

		protected override MessageFlowDirection OnMessageReceived(string yStringParameter, object yParameter, ConsoleNodeBase sender, MessageFlowDirection yOriginalIntendedDirection)
		{
			// The Filled check keeps a delivery from triggering the processed-package query while
			// Filled is false.
			if (Filled && yStringParameter == NodeMessageNames.UpdatePackagesChanged)
			{
				Refresh();
			}
			return yOriginalIntendedDirection;
		}
	}
}
