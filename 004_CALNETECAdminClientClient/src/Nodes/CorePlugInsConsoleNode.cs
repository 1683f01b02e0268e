/*
 * Groups a core's plug-ins into two fixed children, one for client plug-ins and one for server
 * plug-ins. Both are built with the same SingleCoreConsoleNode and config provider. Refresh
 * replaces both children with new instances, and the client child reloads its list in its own
 * constructor.
 */
#region

using System.Windows.Forms;

using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.ConfigConsole.ConfigConsole;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CorePlugInsConsoleNode : AdminConsoleNode
    {
        #region Constructor

        public CorePlugInsConsoleNode(AdministrationClient yClient, SingleCoreConsoleNode yCoreNode,
                                      ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, "PlugIns", yCACProvider)
        {
            _coreConsoleNode = yCoreNode;
            DetailNodesAreaCaption = "Informationen zu Core-PlugIns";
            ImageIndex = 18;
            ReloadSubNodes();
            DefineActions();
        }

        #endregion

        public override bool CanRename
        {
            get { return false; }
        }

        public override ConsoleNodeCollection ContentNodes
        {
            get { return SubNodes; }
        }

        #region Private Members

        private readonly SingleCoreConsoleNode _coreConsoleNode;
        private CoreClientPlugInsConsoleNode _clientPlugInsNode;
        private CoreServerPlugInsConsoleNode _serverPlugInsNode;

        #endregion

        #region Private Methods

        private void DefineActions()
        {
            // Clearing first leaves only Refresh (F5) followed by a separator.
            Actions.Clear();
            ConsoleNodeAction a1 = Actions.AddNewAction("Aktualisieren");
            a1.ShortCut = Shortcut.F5;
            a1.OnAction += actionRefresh_OnAction;

            Actions.AddSeparator();
        }

        private void ReloadSubNodes()
        {
            BeginUpdate();
            SubNodes.Clear();
            // ContentNodes returns SubNodes, so this clears the same collection again, and adding
            // to ContentNodes puts the two children into the tree.
            ContentNodes.Clear();
            _clientPlugInsNode = new CoreClientPlugInsConsoleNode(Client, _coreConsoleNode, Cacprovider);
            _serverPlugInsNode = new CoreServerPlugInsConsoleNode(Client, _coreConsoleNode, Cacprovider);

            ContentNodes.Add(_clientPlugInsNode);
            ContentNodes.Add(_serverPlugInsNode);
            EndUpdate();
        }

        #endregion

        #region

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReloadSubNodes();
        }

        #endregion Private Methods
    }
}
