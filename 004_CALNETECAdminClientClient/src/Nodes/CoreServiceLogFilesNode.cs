/*
 * Lists the log files that CoreWindowsServiceManagementService reports for one core as child
 * nodes. The core name is fixed at construction, used in the caption, and passed to the service
 * and to every file node. The list loads on construction and on Refresh (F5). Errors are collected
 * in an ExceptionListener and debug-logged rather than propagated, and NodeInfo is marked dirty
 * either way.
 */
using System;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common.Exceptions;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration;
using CALNETEC.Version;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class CoreServiceLogFilesNode : AdminConsoleNode
	{
		/// <summary>
		/// This name selects the core both when listing files and in each file node.
		/// </summary>
		private string _coreName;
		#region construction and destruction
		public CoreServiceLogFilesNode(AdministrationClient yClient, string yCoreName, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			_coreName = yCoreName;
			DetailNodesAreaCaption = "Logfiles im Arbeitsverzeichnis des Core-Services \"" + yCoreName + "\"";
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

	  // Reading CurrentCoreAdminConfig may load it from the service. If none is available, the
	  // list is left untouched.
	  if (CurrentCoreAdminConfig == null)
				return;

			BeginUpdate();
			ExceptionListener ioEL = new ExceptionListener("ReloadContentNodes");
			try
			{
				if (ContentNodes.Count > 0)
					ContentNodes.Clear();
				AdminLogFileInfo[] logFiles  = Client.CoreWindowsServiceManagementService.ListLogFiles(Client.ClientSessionId, _coreName, ioEL);
				// Errors the service put into the listener are thrown here and caught below, so
				// the loop runs only on a clean listing.
				ioEL.ThrowIfHasCatchedExceptions();
				foreach(AdminLogFileInfo subGroup in logFiles)
				{
					SingleCoreServiceLogFileNode nodeT = new SingleCoreServiceLogFileNode(Client, _coreName, subGroup, this);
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
