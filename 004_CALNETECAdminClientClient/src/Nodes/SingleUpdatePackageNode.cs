/*
 * Represents one known update package as a console node. Its name, version, description and file
 * name become properties, and one action runs the package. The action is kept in a field so that
 * subclasses can change its display text through SetDoProcessUPDActionName. Running the action
 * passes the package info to the client's PerformUpdatePackage. Only when the returned listener
 * reports Ok are change messages sent both up to the parent and down to the sub nodes, so that
 * other nodes can refresh their package lists.
 */
namespace CALNETEC.AdminClient.Client.Nodes
{
    using System;

    using CALNETEC.ConfigConsole.ConfigConsole;
    using CALNETEC.Environment.Data.UpdatePackages;

    /// <summary>
    /// Update-Package: Knoten
    /// </summary>
    public class SingleUpdatePackageNode : AdminConsoleNode
    {
        private KnownUpdatePackageInfo _knownUpdatePackInfo;
        private ConsoleNodeAction _actionDoProcessUPD;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="yClient">  </param>
        /// <param name="yKUPI">    </param>
        /// <param name="yNodeName">Anzeigename</param>
        /// <param name="yCACProvider"></param>
        public SingleUpdatePackageNode(AdministrationClient yClient, KnownUpdatePackageInfo yKUPI, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            this._knownUpdatePackInfo = yKUPI;

            this.ImageIndex = 12;

            this.DefineActions();

            this.DefineInfos();
        }

        /// <summary>
        /// Eigenschaften
        /// </summary>
        private void DefineInfos()
        {
            this.Properties["Name"].Value = this._knownUpdatePackInfo.PackageName;
            this.Properties["Version"].Value = this._knownUpdatePackInfo.UpdatePackageVersion.ToString();
            // The version is stored as text by ToString, so it is marked for numeric sorting
            // explicitly.
            this.Properties["Version"].SortingType = ContentPropertySortingType.NumericSort;
            this.Properties["Beschreibung"].Value = this._knownUpdatePackInfo.Beschreibung;
            this.Properties["Dateiname"].Value = this._knownUpdatePackInfo.FileName;
        }

        /// <summary>
        /// Name des Actions setzen.
        /// </summary>
        /// <param name="yName"></param>
        protected void SetDoProcessUPDActionName(string yName)
        {
            // This works only after DefineActions has run in the constructor. Before that, the
            // field is null.
            this._actionDoProcessUPD.DisplayName = yName;
        }

        /// <summary>
        /// Actions
        /// </summary>
        private void DefineActions()
        {
            this._actionDoProcessUPD = this.Actions.AddNewAction("Update Package durchführen");
            this._actionDoProcessUPD.OnAction += new PerformConsoleNodesActionDelegate(this.actionDoUpdateUPD_OnAction);
        }

        private void actionDoUpdateUPD_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            var listener = this.Client.PerformUpdatePackage(this._knownUpdatePackInfo);
            // If the package fails, no message is sent and other nodes keep their current lists.
            if (listener.Ok)
            {
                // Both update packages and fix data packages are announced as changed after a
                // successful run.
                this.SendInformationBasedMessage(NodeMessageNames.UpdatePackagesChanged, null, MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent);
                this.SendInformationBasedMessage(NodeMessageNames.FixDataPackagesChanged, null, MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent);
            }
        }

    }
}
