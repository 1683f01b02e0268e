/*
 * Groups event logs by source under fixed child nodes. There is one EventLogNode for the CoreAdmin
 * source and an EventLogsNode each for Core, CoreModule, CoreClient, DataBase and Test. Each
 * child's FilterSourceType is set right after creation. ContentNodes returns SubNodes, so the
 * content area shows these same children. One extra action opens a cleanup form for the client.
 */
using CALNETEC.AdminClient.Client;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class CoreAdminAllEventLogsNode : AdminConsoleNode
	{
		#region construction and destruction
		public CoreAdminAllEventLogsNode(AdministrationClient yClient, 
															string yNodeName,
															ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			DetailNodesAreaCaption = "Auflistung aller Ereignisprotokolle";
			ImageIndex = (int)EDefaultImageIndex.EventsNode;
			DefineNodes();

			Actions.AddNewAction("CA-EventLog aufräumen").OnAction += new PerformConsoleNodesActionDelegate(CoreAdminAllEventLogsNode_OnAction_Cleanup);
		}

		private void CoreAdminAllEventLogsNode_OnAction_Cleanup(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The form is given the client and shown with Client.MainForm as owner.
			FormEventLogAufraeumen ioForm = new FormEventLogAufraeumen(Client);
			ioForm.Show(Client.MainForm);
		}
		#endregion

		private void DefineNodes()
		{
			// Clearing first means a repeated call replaces the six children instead of adding
			// duplicates.
			SubNodes.Clear();

			EventLogNode aoNode = new EventLogNode(Client, "CoreAdmin", Cacprovider);
			aoNode.FilterSourceType = CAEventSourceType.CoreAdmin;
			SubNodes.Add(aoNode);
	
		
			// This variable is reused for each of the five grouped nodes. Each instance is added
			// before the variable is reassigned.
			EventLogsNode event_coresnode = new EventLogsNode(Client, "Cores", Cacprovider);
			event_coresnode.FilterSourceType = CAEventSourceType.Core;
			SubNodes.Add(event_coresnode);


			event_coresnode = new EventLogsNode(Client, "Core-Module", Cacprovider);
			event_coresnode.FilterSourceType = CAEventSourceType.CoreModule;
			SubNodes.Add(event_coresnode);


			event_coresnode = new EventLogsNode(Client, "Core-Clients", Cacprovider);
			event_coresnode.FilterSourceType = CAEventSourceType.CoreClient;
			SubNodes.Add(event_coresnode);

			
			event_coresnode = new EventLogsNode(Client, "Datenbanken", Cacprovider);
			event_coresnode.FilterSourceType = CAEventSourceType.DataBase;
			SubNodes.Add(event_coresnode);

			event_coresnode = new EventLogsNode(Client, "Test", Cacprovider);
			event_coresnode.FilterSourceType = CAEventSourceType.Test;
			SubNodes.Add(event_coresnode);
		}

		/// <summary>
		/// Exposing SubNodes here makes the content list and the tree children one collection.
		/// </summary>
		public override CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeCollection ContentNodes
		{
			get { return SubNodes; }
		}
	}
}
