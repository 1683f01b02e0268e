/*
 * Shows the repositories defined in one database, identified by the unique name given to the
 * constructor, as child nodes. It offers actions to refresh the list and to create a new
 * repository. Refresh and a successful create both end in ReloadContentNodes. That method asks the
 * service whether repositories are enabled for the database, then adds one SingleDBRepositoryNode
 * per repository. Errors from remote calls are gathered in an ExceptionListener and either written
 * to the debug log or shown in an error box.
 */
using System;
using System.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;

using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Knoten
    /// </summary>
    public class DBRepositoriesNode : AdminConsoleNode
    {
        private string _dbUniqueName = string.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yClient">Referenzierter Client</param>
        /// <param name="yDBUniqueName"></param>
        /// <param name="yCACProvider"></param>
        public DBRepositoriesNode(AdministrationClient yClient, string yDBUniqueName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "Repositories", yCACProvider)
        {
            this.ImageIndex = 30;
            this.DetailNodesAreaCaption = "In dieser DB definierte Repositorien";
            _dbUniqueName = yDBUniqueName;
            // Actions are defined in the constructor so they exist before the first refresh;
            // Refresh clears and defines them again.
            ReDefineActions();
        }

        public override bool CanRename => false;

        public override ConsoleNodeCollection ContentNodes => base.ContentNodes;

        #region Allgemeines Refresh

        /// <summary>
        /// The finally block runs base.Refresh and EndUpdate even when reloading throws, so the
        /// update bracket opened here is always closed.
        /// </summary>
        protected override void Refresh()
        {
            this.Filled = true;
            this.BeginUpdate();
            try
            {
                ReDefineActions();
                ReloadContentNodes();
            }
            finally
            {
                base.Refresh();
                this.EndUpdate();
            }
        }
        #endregion

        #region Action-Methoden
        private void actionNewRepo_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener lis = new ExceptionListener("CreateNewRepo");
            try
            {
                // An empty Guid from the service means nothing was created, so the list is
                // reloaded only for a non-empty id. The new repository starts with the fixed
                // placeholder name passed here.
                if (Client.CoreAdminConfigurationService.CreateNewRepository(_dbUniqueName, "Unbenannt", lis) != Guid.Empty)
                {
                    Refresh();
                }
            }
            catch (Exception exp)
            {
                lis.AddExceptionInfo(new ExceptionInfo(exp));
            }
            // Errors reported by the service through the listener and errors thrown by the call
            // itself end in the same error box.
            if (lis.HasCatchedExceptions)
            {
                Client.ShowErrorMessagebox("Fehler beim Anlegen des Repository:", "Repository nicht angelegt", lis);
            }
        }
        #endregion

        #region Aktionen

        private void ReDefineActions()
        {
            this.Actions.Clear();
            PerformConsoleNodesActionDelegate actD = new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
            ConsoleNodeAction act = this.Actions.AddNewAction("Aktualisieren");
            act.ShortCut = Shortcut.F5;
            act.OnAction += actD;

            this.Actions.AddNewAction("Neues Repository").OnAction += new PerformConsoleNodesActionDelegate(actionNewRepo_OnAction);
        }

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            this.Filled = false;
            Refresh();
        }
        #endregion

        #region ReloadContentNodes

        public void ReloadContentNodes()
        {
            this.BeginUpdate();
            try
            {
                ExceptionListener lis = new ExceptionListener("ReloadContentNodes");
                try
                {
                    this.ContentNodes.Clear();
                    // When repositories are not enabled for this database, the list simply stays
                    // empty and no error is recorded.
                    if (this.Client.CoreAdminConfigurationService.GetDBRepositoriesEnabled(_dbUniqueName))
                    {
                        Repository[] repos = this.Client.CoreAdminConfigurationService.GetDBRepositories(_dbUniqueName, lis);
                        foreach (Repository repo in repos)
                        {
                            SingleDBRepositoryNode iaNode = new SingleDBRepositoryNode(this.Client, _dbUniqueName, repo, this);
                            this.ContentNodes.Add(iaNode);
                        }
                    }
                }
                catch (Exception exp)
                {
                    lis.AddExceptionInfo(new ExceptionInfo(exp));
                }
                // Loading errors are only written to the debug log, and nodes added before a
                // failure stay in the list.
                lis.DebugLogIfCatchedExceptions();
            }
            finally
            {
                this.EndUpdate();
            }
        }
        #endregion
    }
}
