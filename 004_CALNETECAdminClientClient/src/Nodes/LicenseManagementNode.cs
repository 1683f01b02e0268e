/*
 * Shows the license holders known to the licensing service as child nodes of one console node, and
 * offers an action to import a license file. The constructor registers the import action and then
 * loads the holders. Refresh and a successful import rebuild the list the same way: clear the
 * content nodes, then create one holder node for each entry returned for the current client
 * session. The subnode list is the content node collection itself, so the tree and the detail area
 * show the same holder nodes.
 */
using System;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Admin.Licensing;
using System.Windows.Forms;
using CALNETEC.Common;


namespace CALNETEC.AdminClient.Client.Nodes
{
    public class LicenseManagementNode : AdminConsoleNode
    {
        #region Construct/Destruct
        public LicenseManagementNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            base.DetailNodesAreaCaption = "Lizenz-Holder...";			// Überschrift im rechten Bereich
            base.ImageIndex = 5;
            DefineActions();
            ReloadContent();
        }

        #endregion

        #region Actions

        private void DefineActions()
        {
            // The import action is the only action this node registers.
            Actions.AddNewAction("Lizenzdatei einspielen...").OnAction += new PerformConsoleNodesActionDelegate(actionImportLicenses_OnAction);
        }

        #endregion

        #region SubNodes Methods

        /// <summary>
        /// Returns ContentNodes rather than a separate collection, so the tree children are exactly
        /// the holder nodes built by ReloadContent.
        /// </summary>
        public override ConsoleNodeCollection SubNodes
        {
            get
            {
                return ContentNodes;
            }
        }

        #endregion

        #region privates

        /// <summary>
        /// Rebuilds the holder list from scratch between BeginUpdate and EndUpdate. If the service
        /// returns an empty array, the node has no children.
        /// </summary>
        private void ReloadContent()
        {
            base.BeginUpdate();
            ContentNodes.Clear();
            LizenzHolder[] arHolders = Client.LicenseManagementService.GetLizenzHolders(Client.ClientSessionId);
            foreach (LizenzHolder curHolder in arHolders)
            {
                // Each holder node gets the same config provider this node was given, which passes
                // the provider further down the tree.
                LicenseHolderNode node = new LicenseHolderNode(Client, curHolder, base.Cacprovider);
                ContentNodes.Add(node);
            }
            base.EndUpdate();
        }
        protected override void Refresh()
        {
            // The holders are reloaded before the base refresh runs, so the base works on the new
            // list.
            ReloadContent();
            base.Refresh();
        }

        private void actionImportLicenses_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The list is reloaded only when the import reports success. On false, the existing
            // holder nodes stay as they were.
            bool ok = Client.DoImportLicenses();
            if (ok)
            {
                ReloadContent();
            }

        }

        private void actionSelectImage_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            LizenzAssignment assign = e.Node.Tag as LizenzAssignment;
            if (assign != null)
            {
                Client.ShowImageSelectFormForMandant(assign.ID, e.Node.DisplayName);
            }

        }

        private void actionkickOut_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            LizenzAssignment lzas = e.Node.Tag as LizenzAssignment;
            if (lzas != null)
            {
                string yMess = @"Wollen Sie wirklich eine globale Kickout-Subscription für diesen Mandanten schießen??
Dadurch werden ALLE Sessions dieses Mandanten gekickt !!!";

                DialogResult dia = MessageBox.Show(Client.MainForm, yMess, "Alle rauskicken?", MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (dia == DialogResult.Yes)
                {
                    string yOptionalKickMessage = string.Format("Der User {0} auf {1} hat Sie soeben hinausgekickt."
                        , Client.UserInfo.Name
                        , Client.WorkstationInfo.Name);


                    Client.SendKickoutSubscription(Guid.Empty, lzas.ID, yOptionalKickMessage, TimeSpan.FromSeconds(30));
                }
            }
        }

        #endregion


    }
}
