/*
 * Lists the log files returned by CoreAdminConfigurationService.ListLogFiles as child nodes. The
 * list loads on construction and again on Refresh (F5). Service errors are collected in an
 * ExceptionListener and raised inside the try. The catch puts them back into the listener, and the
 * finally debug-logs them. A failure therefore leaves the list cleared or partly filled rather
 * than propagating.
 */
using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class CoreAdminLogFilesNode : AdminConsoleNode
	{
		#region construction and destruction
		public CoreAdminLogFilesNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			DetailNodesAreaCaption = "Logfiles im Arbeitsverzeichnis des CoreAdmin-Services";
			ImageIndex = (int)EDefaultImageIndex.HistoryNode;

			ConsoleNodeAction caAktualisieren = Actions.AddNewAction("Aktualisieren");
			caAktualisieren.ShortCut = System.Windows.Forms.Shortcut.F5;
			caAktualisieren.OnAction += new PerformConsoleNodesActionDelegate(AktualisierenAction_OnAction);


			ReloadContentNodes();
		}
		#endregion

		#region public member

		private void ReloadContentNodes()
		{

	  // Reading CurrentCoreAdminConfig may itself load from the service. Returning here comes
	  // before BeginUpdate, so no update is left open.
	  if (CurrentCoreAdminConfig == null)
				return;

			BeginUpdate();
			ExceptionListener ioEL = new ExceptionListener("ReloadContentNodes");
			try
			{
				if (ContentNodes.Count > 0)
					ContentNodes.Clear();
				AdminLogFileInfo[] logFiles  = Client.CoreAdminConfigurationService.ListLogFiles(Client.ClientSessionId, ioEL);
				// Errors reported by the service are thrown here, so no nodes are built from a
				// failed listing.
				ioEL.ThrowIfHasCatchedExceptions();
				foreach(AdminLogFileInfo subGroup in logFiles)
				{
					// Each file node gets this node as its third argument.
					SingleCoreAdminLogFileNode nodeT = new SingleCoreAdminLogFileNode(Client, subGroup, this);
					nodeT.ImageIndex = (int)EDefaultImageIndex.HistoryNode;
					ContentNodes.Add(nodeT);

				}
			}
			catch(Exception ex)
			{
				ioEL.AddExceptionInfo(new ExceptionInfo(ex));
			}
			finally
			{
				ioEL.DebugLogIfCatchedExceptions();
				// NodeInfo is marked dirty in the finally, so it happens whether or not the
				// listing succeeded.
				SetDirty(ConsoleNodeDirtyTypes.NodeInfo);
				this.EndUpdate();
			}
		}
		#endregion


		private void AktualisierenAction_OnAction(object sender, CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
		{
			ReloadContentNodes();
		}
	}
}
