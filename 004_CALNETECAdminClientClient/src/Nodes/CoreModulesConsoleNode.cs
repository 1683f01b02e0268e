/*
 * Lists the modules in the current core configuration as tree sub-nodes, one
 * SingleCoreModuleConsoleNode per module name. The New action adds a module named unbenannt,
 * writes the core config and then rebuilds the whole list. Refresh rebuilds the list without
 * saving.
 */
#region

using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Common.Busy;
using CALNETEC.ConfigConsole.ConfigConsole;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CoreModulesConsoleNode : AdminConsoleNode
    {
        #region Private Members

        private string _coreName = string.Empty;

        #endregion

        public CoreModulesConsoleNode(AdministrationClient yClient, string yCoreName, string yNodeName,
                                      ICurrentCoreAdminConfigProviderNode yCACProvider)
            :
                base(yClient, yNodeName, yCACProvider)
        {
            // The later assignment to DetailNodesAreaCaption replaces this text, so the caption
            // shown is Core Module.
            DetailNodesAreaCaption = "Auflistung aller bekannten Module für Core " + yCoreName;
            ImageIndex = 10;
            _coreName = yCoreName;
            DetailNodesAreaCaption = "Core Module";
            ReloadModuleNodes();
            DefineActions();
            SetClean();
        }

        /// <summary>
        /// Returning SubNodes makes the module list shown in the detail area the same collection as
        /// the tree children.
        /// </summary>
        public override ConsoleNodeCollection ContentNodes
        {
            get { return SubNodes; }
        }

        #region Private Methods

        private void ReloadModuleNodes()
        {
            BeginUpdate();
            SubNodes.Clear();

            foreach (string strModule in CurrentCoreConfig.CoreModules.ModuleNames)
            {
                SingleCoreModuleConsoleNode node = new SingleCoreModuleConsoleNode(Client, strModule,Cacprovider);
                SubNodes.Add(node);
            }
            EndUpdate();
        }

        private void DefineActions()
        {
            ConsoleNodeAction a2 = Actions.AddNewAction("Neu");
            a2.SubActions.AddNewAction("Modul").OnAction +=
                actionNewCoreModul_OnAction;

            ConsoleNodeAction a3 = Actions.AddNewAction("Aktualisieren");
            a3.ShortCut = Shortcut.F5;
            a3.OnAction += actionAktualisieren_OnAction;
        }

        private void actionNewCoreModul_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            BusyForm.ShowForm("Bitte warten! Neues Core-Modul wird erstellt");
            // Each click adds another module named unbenannt. The save comes before the rebuild,
            // so the new node is built from the stored config.
            CurrentCoreConfig.CoreModules.AddNewModuleConfig("unbenannt");
            SaveCurrentCoreConfig();
            ReloadModuleNodes();
            BusyForm.HideForm();
        }


        private void actionAktualisieren_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReloadModuleNodes();
        }

        #endregion
    }
}
