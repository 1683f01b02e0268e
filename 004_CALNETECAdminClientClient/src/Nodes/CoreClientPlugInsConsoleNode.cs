/*
 * Lists the client plug-ins registered for one core as content nodes. It fetches the client
 * plug-in definitions from the Client and indexes them by upper-cased assembly and class name. It
 * then shows a SinglePlugInInfoNode for each registered key that matches a definition. Registering
 * and unregistering go to the owning SingleCoreConsoleNode with false as first argument. This node
 * only rebuilds its list on construction and on Refresh.
 */
#region

using System.Collections;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Update.Shared;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CoreClientPlugInsConsoleNode : AdminConsoleNode, IPlugInUnregistrator
    {
        #region Constructor

        public CoreClientPlugInsConsoleNode(AdministrationClient yClient, SingleCoreConsoleNode yCoreNode,
                                            ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, "Client", yCACProvider)
        {
            _coreConsoleNode = yCoreNode;
            DetailNodesAreaCaption = "Informationen zu Core-PlugIns";
            ImageIndex = 18;
            DefineActions();
            ReloadContentNodes();
        }

        #endregion

        public override bool CanRename
        {
            get { return false; }
        }

        #region Private Members

        private readonly SingleCoreConsoleNode _coreConsoleNode;

        #endregion

        #region Private Methods

        /// <summary>
        /// Actions.Clear drops any actions already present, leaving Refresh (F5), a separator and a
        /// Neu submenu with the register entry.
        /// </summary>
        private void DefineActions()
        {
            Actions.Clear();
            ConsoleNodeAction a1 = Actions.AddNewAction("Aktualisieren");
            a1.ShortCut = Shortcut.F5;
            a1.OnAction += actionRefresh_OnAction;

            Actions.AddSeparator();

            ConsoleNodeAction a2 = Actions.AddNewAction("Neu");
            a2.SubActions.AddNewAction("Verfügbares Plug registrieren...").OnAction +=
                newPlugIn_OnAction;
        }

        private void ReloadContentNodes()
        {
            BeginUpdate();
            ContentNodes.Clear();
            PlugInDefinitionAttribute[] plugIns = Client.GetClientPlugIns(new string[0]);
            // Keys are ASSEMBLY,CLASS in upper case; for example, assembly Foo.Bar with class X
            // gives FOO.BAR,X. A later definition with the same key overwrites the earlier one.
            Hashtable hash = new Hashtable();
            foreach (PlugInDefinitionAttribute plugInAttribute in plugIns)
            {
                hash[plugInAttribute.AssemblyName.ToUpper() + "," + plugInAttribute.ClassName.ToUpper()] =
                    plugInAttribute;
            }
            // Registered keys are upper-cased before lookup, so matching ignores case. A key with
            // no matching definition produces no node and is not reported. The pattern match also
            // skips a null lookup result.
            foreach (string key in CurrentCoreConfig.RegisteredClientPlugIns)
            {
                if (hash[key.ToUpper()] is PlugInDefinitionAttribute plugInAttribute)
                {
                    SinglePlugInInfoNode singlePlugInNode = new SinglePlugInInfoNode(Client, this, plugInAttribute, Cacprovider);
                    ContentNodes.Add(singlePlugInNode);
                }
            }
            EndUpdate();
        }

        #endregion

        #region

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReloadContentNodes();
        }

        #endregion Private Methods

        #region Public Methods

        public void UnRegisterPlugIn(string yAssemblyName, string yClassName, string yPlugInName)
        {
            _coreConsoleNode.UnRegisterPlugInOfCore(false, yAssemblyName, yClassName, yPlugInName);
        }

        private void newPlugIn_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            _coreConsoleNode.RegisterNewPlugIn(false);
        }

        #endregion
    }
}
