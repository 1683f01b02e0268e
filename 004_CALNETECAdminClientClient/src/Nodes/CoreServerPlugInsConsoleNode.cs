/*
 * Shows the server plug-ins that the current core configuration has registered, as child info
 * nodes, and passes register and unregister requests on to the owning single-core node. The
 * constructor keeps that core node, sets caption and icon, defines the Refresh (F5) and "Neu"
 * actions, and loads the contents at once. Loading asks the client for the available server
 * plug-ins, indexes them by an upper-cased "assembly,class" key, then walks the registered names
 * in the configuration. A child node is created only for names that match an available plug-in.
 */
using System;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Update.Shared;
using System.Windows.Forms;
using CALNETEC.Common;
using System.Collections;

namespace CALNETEC.AdminClient.Client.Nodes
{
	public class CoreServerPlugInsConsoleNode : AdminConsoleNode, IPlugInUnregistrator
	{
		/// <summary>
		/// Owning core node; registering and unregistering are delegated to it.
		/// </summary>
		private SingleCoreConsoleNode _coreConsoleNode = null;


		public CoreServerPlugInsConsoleNode(AdministrationClient yClient, SingleCoreConsoleNode yCoreNode, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, "Server", yCACProvider)
		{
			this._coreConsoleNode = yCoreNode;

			this.DetailNodesAreaCaption = "Informationen zu Core-PlugIns";

			base.ImageIndex = 18;

			this.DefineActions();
			this.ReloadContentNodes();
		}


		/// <summary>
		/// Use this property to indicate, whether this Node can be renamed or not. Override get to customize behaviour
		/// </summary>
		public override bool CanRename
		{
			get
			{
				return false;
			}
		}

		private void DefineActions()
		{
			// Clears existing actions first, so a second call does not add duplicate entries.
			this.Actions.Clear();

			ConsoleNodeAction actionRefresh = this.Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);

			this.Actions.AddSeparator();

			ConsoleNodeAction actionNew = this.Actions.AddNewAction("Neu");
			actionNew.SubActions.AddNewAction("Verfügbares Plug registrieren...").OnAction += new PerformConsoleNodesActionDelegate(newPlugIn_OnAction);
		}


		#region ContentNode-Eigenschaften_und_Methoden

		private void ReloadContentNodes()
		{
			this.BeginUpdate();
			ContentNodes.Clear();

			// The returned definitions are the pool that the registered names are matched against.
			PlugInDefinitionAttribute[] aPlugInAttributs = this.Client.GetServerPlugIns(new string[] { });
			
			Hashtable registratorByName = new Hashtable();
			foreach (PlugInDefinitionAttribute it in aPlugInAttributs)
			{
				// Builds an upper-case key so the lookup below ignores case, e.g. "Foo.dll" and
				// "Bar" give "FOO.DLL,BAR". If two definitions produce the same key, the Hashtable
				// indexer keeps the later one.
				registratorByName[it.AssemblyName.ToUpper() + "," + it.ClassName.ToUpper()] = it;
			}

			foreach (string compositeClassName in this.CurrentCoreConfig.RegisteredServerPlugIns)
			{
				// The Hashtable indexer returns null for an unknown key. A registered name with no
				// matching available plug-in therefore gets no node and raises no error.
				PlugInDefinitionAttribute reg = registratorByName[compositeClassName.ToUpper()] as PlugInDefinitionAttribute;
				if (reg != null)
				{
					SinglePlugInInfoNode aNode = new SinglePlugInInfoNode(this.Client, this, reg, this.Cacprovider);
					ContentNodes.Add(aNode);
				}
			}

			this.EndUpdate();
		}

		#endregion

		private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ReloadContentNodes();
		}

		#region IPlugInUnregistrator Members

		public void UnRegisterPlugIn(string yAssemblyName, string yClassName, string yPlugInName)
		{
			// Passes the request unchanged to the core node, which owns the actual unregistration.
			this._coreConsoleNode.UnRegisterPlugInOfCore(true, yAssemblyName, yClassName, yPlugInName);
		}

		#endregion

		private void newPlugIn_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			this._coreConsoleNode.RegisterNewPlugIn(true);
		}
	}
}
