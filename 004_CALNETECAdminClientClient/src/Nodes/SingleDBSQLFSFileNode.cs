/*
 * Represents one file in a database's SQL file space, identified by the database unique name and
 * the file's ID. Refresh rebuilds the actions and fills the properties from the cached SqlFSFile.
 * Repository names are looked up through the parent node. The properties action loads the file
 * again, opens the edit dialog with this node as its service, and reloads after OK. Through the
 * explicit interface members, the dialog's repository listing, repositioning and download calls go
 * to the core admin configuration service for the same database.
 */
using System;

using CALNETEC;

using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.ConfigConsole.ConfigConsole;
using System.IO;

namespace CALNETEC.AdminClient.Client.Nodes {
	public class SingleDBSQLFSFileNode : AdminConsoleNode, IDlgEditSQLFSFileService {

		private String _dbUniqueName;
		private SqlFSFile _file;





		public SingleDBSQLFSFileNode(AdministrationClient yClient, String yDBUniqueName, SqlFSFile yFile, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yFile.Name, yCACProvider) {
			_dbUniqueName = yDBUniqueName;
			_file = yFile;
			ImageIndex = 32;
			DetailNodesAreaCaption = "";
			ReDefineActions();
		}
		public override Boolean CanRename {
			get {
				return false;
			}
		}
		/// <summary>
		/// The content area shows SubNodes, so the content list and the tree children are the same
		/// collection.
		/// </summary>
		public override ConsoleNodeCollection ContentNodes {
			get {
				return SubNodes;
			}
		}

		/// <summary>
		/// Clears the action list first, so the repeated calls from Refresh do not add the same
		/// actions twice.
		/// </summary>
		private void ReDefineActions() {
			Actions.Clear();
			ConsoleNodeAction actionEigenschaften = Actions.AddNewAction("Eigenschaften");
			actionEigenschaften.OnAction += actionEigenschaften_OnAction;
			DefaultAction = actionEigenschaften;
			ConsoleNodeAction actionRefresh = Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = System.Windows.Forms.Shortcut.F5;
			actionRefresh.OnAction += actionRefresh_OnAction;
		}

		private void actionEigenschaften_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			ExceptionListener EL = new ExceptionListener("EditSQLFSFile");
			try {

				// The file is loaded fresh, so the dialog edits the server's current state rather
				// than the cached copy.
				SqlFSFile File = Client.CoreAdminConfigurationService.GetDBSQLFSSingleFile(_dbUniqueName, _file.ID, EL);
				EL.ThrowIfHasCatchedExceptions();

				using (DlgEditSQLFSFile Dlg = new DlgEditSQLFSFile(File, this)) {
					if (Dlg.ShowDialog(Client.MainForm) == System.Windows.Forms.DialogResult.OK) {
						// After OK the cached file is replaced before Refresh. If the call returns
						// null, ReloadProperties skips the properties and the listener then
						// reports the error.
						_file = Client.CoreAdminConfigurationService.GetDBSQLFSSingleFile(_dbUniqueName, _file.ID, EL);
						Refresh();
						EL.ThrowIfHasCatchedExceptions();
					}
				}

			} catch (Exception ex) {
				EL.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// A message box appears only when something was collected.
			if (EL.HasCatchedExceptions) {
				Client.ShowErrorMessagebox("Fehler beim Bearbeiten", "Speichern nicht möglich", EL);
			}

		}

		/// <summary>
		/// Marks the node as not filled, marks the repository cache dirty when the parent is a
		/// DBSQLFSNode, and then reloads.
		/// </summary>
		private void actionRefresh_OnAction(Object sender, ConsoleNodesPerformActionArgs e) {
			Filled = false;
			if (ParentNode is DBSQLFSNode) {
				((DBSQLFSNode)ParentNode).SetRepoCacheDirty();
			}
			Refresh();
		}


		/// <summary>
		/// base.Refresh and EndUpdate run in finally, so the update pair is closed even when
		/// loading the properties throws.
		/// </summary>
		protected override void Refresh() {
			Filled = true;
			BeginUpdate();
			try {
				ReDefineActions();
				ReloadProperties();
			} finally {
				base.Refresh();
				EndUpdate();
			}
			

		}

		public void ReloadProperties() {

			if (_file != null) {
				DisplayName = _file.Name;
				// Dates are stored as day.month.year strings but are tagged for date sorting.
				Properties["Erstellt"].DoWith(e => { e.SortingType = ContentPropertySortingType.DateTimeSort; e.Value = _file.CreateDate.ToString("dd.MM.yyyy"); });
				Properties["Letzte Änderung"].DoWith(e => { e.SortingType = ContentPropertySortingType.DateTimeSort; e.Value = _file.ModifiedDate.ToString("dd.MM.yyyy"); });
				Properties["Letzter Zugriff"].DoWith(e => { e.SortingType = ContentPropertySortingType.DateTimeSort; e.Value = _file.LastAccessDate.ToString("dd.MM.yyyy"); });
				// The size is stored as formatted text, although the column is marked for numeric
				// sorting.
				Properties["Dateigröße"].DoWith(e => { e.SortingType = ContentPropertySortingType.NumericSort; e.Value = DataHelpers.FormatByteSize(_file.FileSize); });
				Properties["Verzeichnis"].DoWith(e => { e.SortingType = ContentPropertySortingType.CaseInsensitiveSort; e.Value = _file.Path; });

				Properties["Repo."].DoWith(e => { e.Value = _file.RepositoryID != Guid.Empty ? "Ja" : ""; });
				// There are three cases. An empty ID shows "<Kein Repository>", an ID that cannot
				// be resolved shows "<Unbekanntes Repository>", and otherwise the repository's
				// name is shown.
				Properties["Repository"].DoWith(e => {
					Repository R = null;
					if (_file.RepositoryID != Guid.Empty) {
						R = ResolveRepoID(_file.RepositoryID);
					}
					if ((R == null) && (_file.RepositoryID != Guid.Empty)) {
						e.Value = "<Unbekanntes Repository>";
					} else if ((R == null) && (_file.RepositoryID == Guid.Empty)) {
						e.Value = "<Kein Repository>";
					} else {
						e.Value = R.Name;
					}
				});
				Properties["Repository ID"].DoWith(e => { e.Value = _file.RepositoryID.ToString(); });
			}
		}

		/// <summary>
		/// Passes the lookup to the parent only when it is a DBSQLFSNode or a
		/// SingleDBSQLFSDirectoryNode. Any other parent gives null, which the properties show as an
		/// unknown repository.
		/// </summary>
		public Repository ResolveRepoID(Guid yRepoID) {
			if (ParentNode is DBSQLFSNode) {
				return ((DBSQLFSNode)ParentNode).ResolveRepoID(yRepoID);
			} else if (ParentNode is SingleDBSQLFSDirectoryNode) {
				return ((SingleDBSQLFSDirectoryNode)ParentNode).ResolveRepoID(yRepoID);
			}
			return null;
			
		}

		#region IDlgEditSQLFSFileService Member

		/// <summary>
		/// These explicit members can only be reached through IDlgEditSQLFSFileService. Each one
		/// passes this node's database unique name to the service.
		/// </summary>
		Repository[] IDlgEditSQLFSFileService.GetAllRepositories(ExceptionListener yListener) {
			return Client.CoreAdminConfigurationService.GetDBRepositories(_dbUniqueName, yListener);
		}

		bool IDlgEditSQLFSFileService.PerformRepositionFile(Guid yFileID, Guid yNewRepositoryID, Boolean yUseDirectoryDefault, ExceptionListener yListener) {
			return Client.CoreAdminConfigurationService.DBSQLFSPerformRepositionFile(_dbUniqueName, yFileID, yNewRepositoryID, yUseDirectoryDefault, yListener);
		}
		bool IDlgEditSQLFSFileService.DownloadFile(Guid yFileID, Stream yStream, ExceptionListener yListener) {
			return Client.CoreAdminConfigurationService.DBSQLFSDownloadFile(_dbUniqueName, yFileID, yStream, yListener);
		}
		#endregion
	}

}
