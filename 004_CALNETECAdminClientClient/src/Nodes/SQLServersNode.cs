/*
 * Shows the SQL servers reported by the backup management service as one child node each, and
 * offers a refresh action and two backup actions on them. The constructor registers the three
 * actions, fills the children once through ReloadContentNodes and then calls SetClean, so the
 * initial load is not left marked dirty. Every action ends in ReloadContentNodes, which throws
 * away all child nodes and builds them again from a fresh list of server names. SubNodes returns
 * the same ContentNodes collection, so the tree children and the content list are one and the
 * same.
 */
namespace CALNETEC.AdminClient.Client.Nodes
{
    using CALNETEC.ConfigConsole.ConfigConsole;

    /// <summary>
    /// Liste der SQL-Server.
    /// </summary>
    public class SQLServersNode
        :       AdminConsoleNode
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="yClient">      </param>
        /// <param name="yNodeName">    </param>
        /// <param name="yCACProvider"></param>
        public SQLServersNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            this.DetailNodesAreaCaption = "Verwendete SQL-Server";
            this.ImageIndex = 6;

            this.Actions.AddNewAction("Aktualisieren").OnAction += new PerformConsoleNodesActionDelegate(this.aktualisierenAction_OnAction);
            this.Actions.AddSeparator();
            this.Actions.AddNewAction("Auf fällige Sicherungen prüfen...").OnAction += new PerformConsoleNodesActionDelegate(this.performNeededBackupsAction_OnAction);
            this.Actions.AddSeparator();
            this.Actions.AddNewAction("Außerplanmäßige Komplettsicherung durchführen...").OnAction += new PerformConsoleNodesActionDelegate(this.backupSpecialAction_OnAction);

            this.ReloadContentNodes();

            this.SetClean();
        }

        /// <summary>
        /// Inhaltsknoten neu laden.
        /// </summary>
        private void ReloadContentNodes()
        {
            // wenn es keine Konfiguration gibt, gibt es nichts anzuzeigen
            if (this.CurrentCoreAdminConfig == null)
                return;

            // The clear and all inserts sit between one BeginUpdate and EndUpdate pair, so the
            // node is rebuilt as a single update.
            this.BeginUpdate();

            // The name list is fetched before the old children are cleared. If the list is empty,
            // the node ends up with no children.
            var sqlServerNames = this.Client.BackupManagementService.GetAllServerNames(this.Client.ClientSessionId);
            if (this.ContentNodes.Count > 0)
                this.ContentNodes.Clear();

            foreach (var sqlServername in sqlServerNames)
                this.InsertContentNodeForSqlServer(sqlServername);

            // weil das Stamm der Unterknoten ausgetauscht wurde müssen auch neue Informationen angefordert werden
            this.SetDirty(ConsoleNodeDirtyTypes.SubNodes | ConsoleNodeDirtyTypes.NodeInfo);

            this.EndUpdate();
        }

        /// <summary>
        /// Inhaltsknoten für den SQL-Server einhängen.
        /// </summary>
        /// <param name="ySqlServername">   Name des SQL-Servers</param>
        private void InsertContentNodeForSqlServer(string ySqlServername)
        {
            // Each child gets the same client and config provider as this node, so every server
            // node works with the same client session.
            var singleSqlServerNode = new SingleSQLServerNode(this.Client, ySqlServername, this.Cacprovider);
            singleSqlServerNode.ImageIndex = 7;

            this.ContentNodes.Add(singleSqlServerNode);
        }

        /// <summary>
        /// Die Sub-Nodes des aktuellen Knotens
        /// </summary>
        public override ConsoleNodeCollection SubNodes
        {
            get { return this.ContentNodes; }
        }

        #region //Actions

        private void aktualisierenAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            this.ReloadContentNodes();
        }

        private void performNeededBackupsAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The list is reloaded after the client call, so it shows the state that the backup
            // check left behind.
            this.Client.DoCheckNeededBackups();
            this.ReloadContentNodes();
        }

        private void backupSpecialAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // As with the check, the node reloads afterwards, so the server list reflects the
            // state after the backup.
            this.Client.DoSpecialCompleteBackup();
            this.ReloadContentNodes();
        }

        #endregion //Actions
    }
}
