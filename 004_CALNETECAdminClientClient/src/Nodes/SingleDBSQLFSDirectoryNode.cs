/*
 * Represents one SQL FS directory of a database in the admin tree. Its subdirectories, and its
 * files when "show files" is on, are loaded from the core admin configuration service only on
 * refresh. Until then a placeholder subnode makes it expandable. Child directories become new
 * nodes of this same type and are added to both the tree and the content list, while file nodes go
 * only to the content list. The directory and file counts from the last load drive the detail
 * caption. Repository IDs are turned into names by walking up through parent directory nodes to a
 * DBSQLFSNode.
 */
using System;
using System.Text;
using System.Windows.Forms;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common.SQL.FileSpace;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Für die Administration der SQL FS Datei-Verzeichnisse.
	/// </summary>
	/// <remarks>
	/// Implementiert <see cref="CALNETEC.AdminClient.Client.Dialogs.IDlgEditSQLFSDirectoryService"/> für den Dialog für das Default-Repository.
	/// </remarks>
	public class SingleDBSQLFSDirectoryNode : AdminConsoleNode, CALNETEC.AdminClient.Client.Dialogs.IDlgEditSQLFSDirectoryService
	{
		/// <summary>
		/// Database key sent with every service call, and handed on to child directory and file
		/// nodes.
		/// </summary>
		private string _dbUniqueName;
		private SqlFSDirectory _directory;
		/// <summary>
		/// Separate collection returned by the ContentNodes override. Content holds both
		/// directories and files, while SubNodes, the tree, holds directories only.
		/// </summary>
		private ConsoleNodeCollection _contentNodes;
        /// <summary>
        /// Off by default and toggled by the "show files" action. While it is off, files are not
        /// fetched and the file count stays at -1.
        /// </summary>
        private bool _loadFiles;
		/// <summary>
		/// A value of -1 means not loaded yet, which lets RefreshDetailCaption tell an unloaded
		/// list apart from an empty one with 0 entries.
		/// </summary>
		private int _dirCount = -1, _fileCount = -1;

		/// <summary>
		/// Erzeugt eine neue Instanz für das SQLFS verzeichnis.
		/// </summary>
		/// <param name="yClient"></param>
		/// <param name="yDBUniqueName">Eindeutiger DB Name (bei neuen Versionen Name der Environment)</param>
		/// <param name="yDirectory"></param>
		/// <param name="yCACProvider"></param>
		public SingleDBSQLFSDirectoryNode(AdministrationClient yClient, string yDBUniqueName, SqlFSDirectory yDirectory, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yDirectory.Name, yCACProvider)
		{
			this._dbUniqueName = yDBUniqueName;
			this._directory = yDirectory;
			
			// Initialisierung
			this._contentNodes = new ConsoleNodeCollection(this);
			
			base.ImageIndex = 31;
			// Both counts are still -1 at this point, so the caption shows the generic text.
			RefreshDetailCaption();
			ReDefineActions();

			// Ein Verzeichnis zeigt nur jetzt im Refresh die Subcontenten an (notwendig da die Daten vom Server kommen).
			// Deshalb jetzt "-> Wird geladen" Node hier einhängen (macht den Ordner aufklappbar)
			ConsoleNodeBase nLoading = new ConsoleNodeBase("(wird geladen...)");
			// This placeholder disappears when ReloadContentNodes clears SubNodes.
			base.SubNodes.Add(nLoading);
		}

		#region Overrides

		/// <summary>
		/// Diese Liste enthält die Unterverzeichnisse und die Files
		/// </summary>
		public override ConsoleNodeCollection ContentNodes 
		{
			get
			{
				return this._contentNodes;
			}
		}
        
        /// <summary>
        /// false
        /// </summary>
        public override bool CanRename 
		{
			get
			{
				return false;
			}
		}
	
		#endregion

		#region Action

		private void ReDefineActions()
		{
			this.Actions.Clear();

			ConsoleNodeAction laShowFiles = this.Actions.AddNewAction("Dateien anzeigen");
			// The checked state reads _loadFiles, so the action shows as checked while files are
			// listed.
			laShowFiles.GetChecked += new CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodesActionGetAbilityDelegate(actionShowFiles_GetChecked);
			laShowFiles.OnAction += new PerformConsoleNodesActionDelegate(actionShowFiles_OnAction);
			
			ConsoleNodeAction laProperties = this.Actions.AddNewAction("Eigenschaften");
			laProperties.OnAction += new PerformConsoleNodesActionDelegate(actionEigenschaften_OnAction);

			ConsoleNodeAction laRefresh = this.Actions.AddNewAction("Aktualisieren");
			laRefresh.ShortCut = Shortcut.F5;
			laRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
		}
		private bool actionShowFiles_GetChecked(object sender, ConsoleNodesActionArgs e)
		{
			return this._loadFiles;
		}
		private void actionShowFiles_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Toggling reloads at once. Turning it off drops the file nodes, because the reload
			// clears the content list and sets the file count back to -1.
			this._loadFiles = !this._loadFiles;
			this.Refresh();
		}
		private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ExceptionListener laListener = new ExceptionListener("EditSQLFSDir");
			try
			{
				// The dialog gets a fresh copy from the server; the cached directory is replaced
				// only after OK.
				SqlFSDirectory laDirectory = this.Client.CoreAdminConfigurationService.GetDBSQLFSSingleDirectory(this._dbUniqueName, this._directory.ID, laListener);
				laListener.ThrowIfHasCatchedExceptions();

                // Passing this gives the dialog the IDlgEditSQLFSDirectoryService methods. After
                // OK this method makes no save call itself; it only reloads the directory and
                // refreshes.
                using (DlgEditSQLFSDirectory dlg = new DlgEditSQLFSDirectory(laDirectory, this))
				{
					if (dlg.ShowDialog(this.Client.MainForm) == DialogResult.OK)
					{
						this._directory = this.Client.CoreAdminConfigurationService.GetDBSQLFSSingleDirectory(this._dbUniqueName, this._directory.ID, laListener);
						// Refresh runs before the listener is checked, so the view is rebuilt even
						// when the reload recorded an error. If the reload leaves _directory null,
						// ReloadProperties skips its updates.
						this.Refresh();
						laListener.ThrowIfHasCatchedExceptions();
					}
				}
			}
			catch (Exception ex)
			{
				laListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (laListener.HasCatchedExceptions)
			{
				this.Client.ShowErrorMessagebox("Fehler beim Bearbeiten", "Speichern nicht möglich", laListener);
			}
		}
		private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Marks the node as not filled and marks the parent's repository cache dirty, so the
			// refresh resolves repository names against newly loaded data.
			this.Filled = false;
			DBSQLFSNode laDBSQLFSNode = this.ParentNode as DBSQLFSNode;
			if (laDBSQLFSNode != null) laDBSQLFSNode.SetRepoCacheDirty();
			this.Refresh();
		}
        #endregion

		/// <summary>
		/// Aktualisiert die Anzeige vom Directory (im CoreAdmin)
		/// </summary>
		protected override void Refresh()
		{
			base.Filled = true;

			base.BeginUpdate();
			try
			{
				// Actions are rebuilt on every refresh; ReDefineActions clears them first, so
				// handlers do not pile up.
				this.ReDefineActions();
				this.ReloadContentNodes();	
				this.ReloadProperties();
				this.RefreshDetailCaption();
			}
			finally
			{
				// Kept in finally so the base refresh runs and the update is ended even if one of
				// the reload steps throws.
				base.Refresh();
				base.EndUpdate();
			}
		}

		/// <summary>
		/// Lädt die Unterverzeichnisse und (falls aktiviert) die Dateien neu.
		/// </summary>
		public void ReloadContentNodes()
		{
			base.BeginUpdate();
			try
			{
				ExceptionListener laListener = new ExceptionListener("ReloadContentNodes");
				try
				{

					// Nothing is cleared until this call has returned. If it throws, the exception
					// goes to the listener and the existing child nodes stay as they were.
					SqlFSDirectory[] laDirectories = this.Client.CoreAdminConfigurationService.GetDBSQLFSSubDirectories(this._dbUniqueName, this._directory, laListener);
				
					this._dirCount = laDirectories.Length;

					// Clearing SubNodes also removes the "(wird geladen...)" placeholder added by
					// the constructor.
					this.SubNodes.Clear();
					this.ContentNodes.Clear();

					foreach (SqlFSDirectory laDirectory in laDirectories) 
					{
						// The child receives this node as its provider. Its own ResolveRepoID
						// therefore walks back up through this node.
						SingleDBSQLFSDirectoryNode laChildDirectoryNode = new SingleDBSQLFSDirectoryNode(this.Client, this._dbUniqueName, laDirectory, this);
						this.ContentNodes.Add(laChildDirectoryNode);
						// Directories go into both lists, while files later go only into the
						// content list. The tree therefore shows directories only.
						this.SubNodes.Add(laChildDirectoryNode);

						// Only the child's properties are filled now. Its subdirectories load when
						// it is refreshed itself, so until then it keeps its own placeholder.
						laChildDirectoryNode.ReloadProperties();
					}

					if (this._loadFiles)
					{
						// If the file query throws, the directory nodes already added stay. The
						// file count keeps its previous value and the caption is not refreshed.
						SqlFSFile[] laFiles = this.Client.CoreAdminConfigurationService.GetDBSQLFSFiles(this._dbUniqueName, this._directory, laListener);
						this._fileCount = laFiles.Length;

						foreach (SqlFSFile laFile in laFiles) 
						{
							SingleDBSQLFSFileNode laChildFileNode = new SingleDBSQLFSFileNode(this.Client, this._dbUniqueName, laFile, this);
							this.ContentNodes.Add(laChildFileNode);

							laChildFileNode.ReloadProperties();
						}
					}
                    else
                    {
						this._fileCount = -1;
                    }

					this.RefreshDetailCaption();
				}
				catch (Exception ex)
				{
					laListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
				// Errors are only written to the debug log and no message box is shown, so the
				// user sees the unchanged or partly rebuilt list.
				laListener.DebugLogIfCatchedExceptions();
            }
			finally
			{
				base.EndUpdate();
            }
        }
        
		/// <summary>
		/// Aktualisiert die Node-Ansicht
		/// </summary>
		public void ReloadProperties()
		{
			if (this._directory != null) 
			{
				this.DisplayName = this._directory.Name;
				
				ContentProperty laPropCrDate = base.Properties["Erstellt"];
				laPropCrDate.SortingType = ContentPropertySortingType.DateTimeSort;
				// Only the date part is shown, in dd.MM.yyyy form, although the column is set to
				// sort as date-time.
				laPropCrDate.Value = this._directory.CreateDate.ToString("dd.MM.yyyy");

				ContentProperty laPropLastWriteDate = base.Properties["Letzte Änderung"];
				laPropLastWriteDate.SortingType = ContentPropertySortingType.DateTimeSort;
				laPropLastWriteDate.Value = ""; // wird nicht benötigt beim Verzeichnis
				
				ContentProperty laPropLastAccessDate = base.Properties["Letzter Zugriff"];
				laPropLastAccessDate.SortingType = ContentPropertySortingType.DateTimeSort;
				laPropLastAccessDate.Value = ""; // wird nicht benötigt beim Verzeichnis

				ContentProperty laPropContentSize = base.Properties["Dateigröße"];
				laPropContentSize.SortingType = ContentPropertySortingType.NumericSort;
				laPropContentSize.Value = ""; // wird nicht benötigt beim Verzeichnis

				ContentProperty laProValue = base.Properties["Verzeichnis"];
				laProValue.SortingType = ContentPropertySortingType.CaseInsensitiveSort;
				laProValue.Value = this._directory.Path;
				
				laProValue = base.Properties["Repo."];
				// Shows "Ja" only when the directory has its own default repository, and stays
				// blank otherwise.
				laProValue.Value = this._directory.HasOwnDefaultRepositoryID ? "Ja" : "";

				laProValue = base.Properties["Repository"];
				Repository laRepo = null;
				// Lookup happens only for a non-empty ID. Resulting cases: empty ID gives "<Kein
				// Repository>"; a non-empty ID that no ancestor resolves gives "<Unbekanntes
				// Repository>"; otherwise the repository name is shown.
				if (this._directory.DefaultRepositoryID != Guid.Empty)
				{
					 laRepo = this.ResolveRepoID(this._directory.DefaultRepositoryID);
				}
				if (laRepo == null && this._directory.DefaultRepositoryID != Guid.Empty) 
				{
					laProValue.Value = "<Unbekanntes Repository>";			
				}
				else if (laRepo == null && this._directory.DefaultRepositoryID == Guid.Empty) 
				{
					laProValue.Value = "<Kein Repository>";
				} 
				else 
				{
					laProValue.Value = laRepo.Name;
				}

				laProValue = base.Properties["Repository ID"];
				laProValue.Value = this._directory.DefaultRepositoryID.ToString();
        }

		}

		/// <summary>
		/// Liefert das Repositorium zur übergebenen ID.
		/// </summary>
		/// <param name="yRepoID">ID vom Repositorium</param>
		/// <returns></returns>
		public Repository ResolveRepoID(Guid yRepoID)
		{
			// A DBSQLFSNode parent answers directly, and a directory parent passes the request
			// further up. Any other parent yields null, which ReloadProperties shows as an unknown
			// repository.
			DBSQLFSNode laDBSQLFSNode = this.ParentNode as DBSQLFSNode;
            if (laDBSQLFSNode != null) return laDBSQLFSNode.ResolveRepoID(yRepoID);

			SingleDBSQLFSDirectoryNode laDBSQLFSDirNode = this.ParentNode as SingleDBSQLFSDirectoryNode;
			if (laDBSQLFSDirNode != null) return laDBSQLFSDirNode.ResolveRepoID(yRepoID);
			
			return null;
        }
        #region IDlgEditSQLFSDirectoryService

		Repository[] CALNETEC.AdminClient.Client.Dialogs.IDlgEditSQLFSDirectoryService.GetAllRepositories(ExceptionListener yListener)
        {
            // Both dialog service methods use this node's database name, so the dialog only
            // supplies directory and repository IDs.
            return this.Client.CoreAdminConfigurationService.GetDBRepositories(this._dbUniqueName, yListener);
        }
		bool CALNETEC.AdminClient.Client.Dialogs.IDlgEditSQLFSDirectoryService.ChangeDirectoryDefaultRepository(Guid yDirectoryID, Guid yNewDefaultRepositoryID, ExceptionListener yListener)
        {
			return this.Client.CoreAdminConfigurationService.ChangeDBSQLFSSubDirectoryDefaultRepository(this._dbUniqueName, yDirectoryID, yNewDefaultRepositoryID, yListener);
        }
        #endregion
                
		private void RefreshDetailCaption()
        {
            StringBuilder yRetList = new StringBuilder();

			// Caption example: with 3 directories loaded and files off, the counts 3 and -1 give "
			// 3 Verzeichnisse <Dateien nicht geladen>", including the leading space. The generic
			// text is shown only when both counts are -1.
			if (this._fileCount < 0 && this._dirCount < 0) 
            {
				yRetList.Append("In dieser DB definierte SQL FS Verzeichnisse");
            }
            else
			{
				if (this._dirCount >= 0)
                {
					yRetList.AppendFormat(" {0} Verzeichnisse", this._dirCount);
                } 
				else
                {
					yRetList.AppendFormat(" <Verzeichnisse nicht geladen>");
                }
				if (this._fileCount >= 0)
                {
					yRetList.AppendFormat(" {0} Dateien", this._fileCount);
                }
				else
                {
                    yRetList.AppendFormat(" <Dateien nicht geladen>");
                }
            }

			base.DetailNodesAreaCaption = yRetList.ToString();
        }
	}
}
