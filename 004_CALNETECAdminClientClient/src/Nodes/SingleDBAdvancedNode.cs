/*
 * Provides the "Erweitert" node under a database; on each refresh it looks up that database's
 * connection data by unique name and asks the admin configuration service whether the connection
 * works. If the full-text catalog is active, it adds a "Volltextindizes" child whose two actions
 * are handled here. Those handlers send the connection data stored by the latest refresh to the
 * service and report the boolean result in a message box. Errors collected by ExceptionListener
 * instances are written only to the debug log. The Aktualisieren action (also F5) flags the sub
 * nodes dirty and runs Refresh again.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Busy;
using CALNETEC.Common.SQL;
using CALNETEC.ConfigConsole.ConfigConsole;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class SingleDBAdvancedNode : AdminConsoleNode
    {
        /// <summary>
        /// Connection data from the last Refresh, which the catalog action handlers reuse; until
        /// the first Refresh it is an empty instance.
        /// </summary>
        private SqlServerConnectionData _connectionData = new SqlServerConnectionData();
        private string _dbUniqueName = String.Empty;

        #region Konstruktor
        /// <summary>
        /// The constructor builds no children; they appear only once Refresh runs, and the unique
        /// name is kept for the lookup done there.
        /// </summary>
        public SingleDBAdvancedNode(AdministrationClient yClient, string yDBUniqueName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient, "Erweitert", yCACProvider)
        {
            DetailNodesAreaCaption = "Erweitert";
            _dbUniqueName = yDBUniqueName;
            ConsoleNodeAction cnaRefresh = Actions.AddNewAction("Aktualisieren");
            cnaRefresh.ShortCut = Shortcut.F5;
            cnaRefresh.OnAction += new PerformConsoleNodesActionDelegate(cnaRefresh_OnAction);
        }
        #endregion

        #region Eigenschaften
        public override bool CanRename
        {
            get { return false; }
        }
        #endregion

        #region Referesh
        protected override void Refresh()
        {
            BeginUpdate();
            // The lookup may give null, which is checked below; in that case no service call is
            // made and the node stays empty.
            _connectionData = CurrentCoreAdminConfig.DbConnectionInfos.GetDBConnectionData(_dbUniqueName);

            // Collects errors from the service calls during this refresh; they are logged after
            // EndUpdate.
            ExceptionListener exList = new ExceptionListener("SingleDBAdvancedNode");

            // Both lists are cleared before the rebuild, so a failed connection check or an
            // inactive catalog leaves the node empty instead of showing an old child.
            SubNodes.Clear();
            ContentNodes.Clear();

            if (_connectionData != null)
            {
                BusyForm.ShowForm("Bitte warten, Verbindung wird geprüft...");
                // The catalog state is only queried when the connection check reports success.
                if (Client.CoreAdminConfigurationService.CheckDBConnection(Client.ClientSessionId, _connectionData, exList).Success)
                {
                    if (Client.CoreAdminConfigurationService.FTCatalogGetActive(Client.ClientSessionId, _connectionData, exList))
                    {
                        AdminConsoleNode ftCatalog = new AdminConsoleNode(Client, "Volltextindizes", Cacprovider);
                        ContentNodes.Add(ftCatalog);
                        // The child is a plain AdminConsoleNode, but its actions are wired to this
                        // node's handlers, so they act on this node's `_connectionData`.
                        ftCatalog.Actions.AddNewAction("Inkrementelles Auffüllen starten").OnAction += new PerformConsoleNodesActionDelegate(cnaStartIncrementalBuild_OnAction);
                        ftCatalog.Actions.AddNewAction("ChangeTracking aktivieren").OnAction += new PerformConsoleNodesActionDelegate(cnaStartChangeTracking_OnAction);
                    }
                }
                // Reached whether or not the checks succeed; the busy form is only shown and
                // hidden when connection data was found.
                BusyForm.HideForm();
            }
            // Called inside the BeginUpdate/EndUpdate bracket, after the children have been
            // rebuilt.
            base.Refresh();
            EndUpdate();
            if (exList.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler beim Refresh:\r\n{0}", exList);
        }
        #endregion

        #region ActionHandler
        private void cnaStartIncrementalBuild_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener exCatch = new ExceptionListener("cnaStartIncrementalBuild_OnAction");
            BusyForm.ShowForm("Bitte warten, inkrementelles Auffüllen wird gestartet...");
            // Both branches close the busy form before the modal message, and only the boolean
            // from the service decides which message appears.
            if (Client.CoreAdminConfigurationService.FTCatalogStartIncrementalBuild(Client.ClientSessionId, _connectionData, exCatch))
            {
                BusyForm.HideForm();
                MessageBox.Show(Client.MainForm, "Inkrementelles Auffüllen erfolgreich gestartet.", "Volltextindizes", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                BusyForm.HideForm();
                MessageBox.Show(Client.MainForm, "Inkrementelles Auffüllen konnte nicht erfolgreich gestartet werden.", "Volltextindizes", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            if (exCatch.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler:\r\n{0}", exCatch);
        }

        private void cnaStartChangeTracking_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener exCatch = new ExceptionListener("cnaStartChangeTracking_OnAction");
            BusyForm.ShowForm("Bitte warten, ChangeTracking wird aktiviert...");
            // The success message depends only on the boolean returned by
            // FTCatalogCheckChangeTracking; errors go to the debug log below.
            if (Client.CoreAdminConfigurationService.FTCatalogCheckChangeTracking(Client.ClientSessionId, _connectionData, exCatch))
            {
                BusyForm.HideForm();
                MessageBox.Show(Client.MainForm, "ChangeTracking erfolgreich aktiviert.", "Volltextindizes", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                BusyForm.HideForm();
                MessageBox.Show(Client.MainForm, "ChangeTracking konnte nicht erfolgreich aktiviert werden.", "Volltextindizes", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            if (exCatch.HasCatchedExceptions)
                DebugLog.WriteLine("Fehler:\r\n{0}", exCatch);
        }

        private void cnaRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The menu entry and F5 both end up here: the node is flagged dirty for its sub nodes
            // and then rebuilt by the Refresh override above.
            base.SetDirty(ConsoleNodeDirtyTypes.SubNodes);
            Refresh();
        }
        #endregion
    }
}
