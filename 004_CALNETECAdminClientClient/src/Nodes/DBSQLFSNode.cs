/*
 * Shows the SQL FS directory tree of one database as a single root directory node, with a refresh
 * action and a directory-structure repair. ReloadContentNodes adds a SingleDBSQLFSDirectoryNode
 * for the root directory when SQL FS is enabled for the database, passing this node along.
 * ResolveRepoID looks up repositories of the same database by id. It reads them from a cache that
 * is filled on first use and reset only by SetRepoCacheDirty, which the F5 action calls before
 * reloading.
 */
using System;
using System.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;

using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Windows.Forms;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Knoten
    /// </summary>
    public class DBSQLFSNode : AdminConsoleNode
    {
        private string _dbUniqueName = string.Empty;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yClient">Referenzierter Client</param>
        /// <param name="yDBUniqueName"></param>
        /// <param name="yCACProvider"></param>
        public DBSQLFSNode(AdministrationClient yClient, string yDBUniqueName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "SQL FS", yCACProvider)
        {
            this.ImageIndex = 31;
            this.DetailNodesAreaCaption = "In dieser DB definierte SQL FS Verzeichnisse";
            _dbUniqueName = yDBUniqueName;
            ReDefineActions();
        }

        public override bool CanRename => false;

        /// <summary>
        /// Content nodes here are the base class's SubNodes, so the root directory node added in
        /// ReloadContentNodes lands in that collection.
        /// </summary>
        public override ConsoleNodeCollection ContentNodes => base.SubNodes;

        #region Allgemeines Refresh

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

        #region Aktionen

        private void ReDefineActions()
        {
            this.Actions.Clear();
            // Clearing first keeps repeated refreshes from duplicating the repair and Refresh
            // actions.
            this.Actions.AddNewAction("Strukturreparatur").OnAction += new PerformConsoleNodesActionDelegate(actionFixit_OnAction);

            ConsoleNodeAction act = this.Actions.AddNewAction("Aktualisieren");
            act.ShortCut = Shortcut.F5;
            act.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
        }
        #endregion

        #region Action-Methoden

        private void actionFixit_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener lis = new ExceptionListener("DBSQLFSSpecialCorrectDirectoryStructure");
            try
            {
                // Nothing runs unless the user confirms with OK; cancelling leaves no trace, not
                // even a log entry.
                if (MessageBox.Show(this.Client.MainForm, "Wollen Sie wirklich eine SQLFS-Directory-Struktur-Reparatur durchführen?", "Wirklich durchführen?", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    Progress progress = new Progress();
                    // The progress form and a Progress object are both handed to the repair call
                    // below.
                    FormShowDBSQLRepairFortschritt fShowProgress = (FormShowDBSQLRepairFortschritt)Windows.Forms.FormBase.CreateFormForRunAsNewApplication(typeof(FormShowDBSQLRepairFortschritt));
                    fShowProgress.Show();
                    try
                    {
                        this.Client.CoreAdminConfigurationService.DBSQLFSSpecialCorrectDirectoryStructure(_dbUniqueName, fShowProgress, progress, lis);
                        // Errors the service only recorded in the listener become an exception
                        // here, which lands in the catch below. In every case, errors reach only
                        // the debug log.
                        lis.ThrowIfHasCatchedExceptions();
                    }
                    finally
                    {
                        // Runs whether the repair succeeded or threw, so the progress form becomes
                        // closable afterwards.
                        fShowProgress.Closable = true;
                    }
                }
            }
            catch (Exception exp)
            {
                lis.AddExceptionInfo(new ExceptionInfo(exp));
            }
            lis.DebugLogIfCatchedExceptions();
        }

        /// <summary>
        /// Cache der IRepositories löschen
        /// </summary>
        public void SetRepoCacheDirty()
        {
            _htexRepos = null;
        }

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            this.Filled = false;
            // Only this action resets the repository cache; a Refresh reached any other way keeps
            // the cached repositories.
            this.SetRepoCacheDirty();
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
                    if (this.Client.CoreAdminConfigurationService.GetDBSQLFSEnabled(_dbUniqueName))
                    {
                        SqlFSDirectory directory = this.Client.CoreAdminConfigurationService.GetDBSQLFSRootDirectory(_dbUniqueName, lis);
                        // A null root directory leaves the list empty.
                        if (directory != null)
                        {
                            SingleDBSQLFSDirectoryNode iaNode = new SingleDBSQLFSDirectoryNode(this.Client, _dbUniqueName, directory, this);
                            this.ContentNodes.Add(iaNode);
                            iaNode.ReloadProperties();
                        }
                    }
                }
                catch (Exception exp)
                {
                    lis.AddExceptionInfo(new ExceptionInfo(exp));
                }
                lis.DebugLogIfCatchedExceptions();
            }
            finally
            {
                this.EndUpdate();
            }
        }
        #endregion

        #region ResolveFullDirectoryPathPerThis
        private HashtableEx<Guid, Repository> _htexRepos = null;

        /// <summary>
        /// The first call fetches all repositories of the database in one service call and indexes
        /// them by ID; later calls read only the cache. Service errors are logged, not thrown.
        /// </summary>
        public Repository ResolveRepoID(Guid yRepoID)
        {
            if (this._htexRepos == null)
            {
                this._htexRepos = new HashtableEx<Guid, Repository>();
                ExceptionListener el = new ExceptionListener("GetDBRepositories");
                Repository[] repos = this.Client.CoreAdminConfigurationService.GetDBRepositories(_dbUniqueName, el);
                el.DebugLogIfCatchedExceptions();
                foreach (Repository repo in repos)
                {
                    // A later repository with the same ID overwrites an earlier one.
                    this._htexRepos[repo.ID] = repo;
                }
            }
            return this._htexRepos[yRepoID];
        }
        #endregion
    }
}
