/*
 * Administers one repository definition stored in a database, which is identified by a unique name
 * sent with every call to the core admin configuration service. The node caches the repository
 * record and shows its type, root path and database alias. It offers editing as the default
 * action, plus deleting and renaming. Each operation collects failures in an ExceptionListener,
 * including exceptions it raises itself, and shows them together at the end. The node also serves
 * the repository dialog: it forwards usage, save and path-check requests and adds its own database
 * name to each.
 */
using System;
using System.Windows.Forms;

using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Repositories;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common.Busy;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Für die Administration einer einzelnen Repository-Definition in der DB.
	/// </summary>
	public class SingleDBRepositoryNode : AdminConsoleNode, IDialogEditRepositoryService
	{
		/// <summary>
		/// This key is passed to every service call. When it is empty, OnRename skips the rename
		/// entirely.
		/// </summary>
		private string _dbUniqueName;
		/// <summary>
		/// Cached record that backs the display. Editing and renaming replace it with a copy
		/// reloaded from the server after a successful save.
		/// </summary>
		private Repository _repository;

		/// <summary>
		/// Erzeugt eine neue Instanz einer <see cref="SingleDBRepositoryNode"/> Instanz.
		/// </summary>
		/// <param name="yClient"></param>
		/// <param name="yDBUniqueName">Eindeutiger DB Name (bei neuen Versionen Name der Environment)</param>
		/// <param name="yRepository"></param>
		/// <param name="yCACProvider"></param>
		public SingleDBRepositoryNode(AdministrationClient yClient, string yDBUniqueName, Repository yRepository, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base (yClient, yRepository.Name, yCACProvider)
		{
			base.ImageIndex = 30;
			base.DetailNodesAreaCaption = "Repository";

			this._dbUniqueName = yDBUniqueName;
			this._repository = yRepository;
			this.ReloadContent();
			this.ReDefineActions();
		}
		private void ReloadContent()
		{
			base.BeginUpdate();
			this.DisplayName = this._repository.Name;
			// Settings may be null; in that case the type, path and alias properties keep whatever
			// values they held before.
			if (this._repository.Settings != null) 
			{
				base.Properties["Typ"].Value = this._repository.Settings.Type.ToString();
				base.Properties["Pfad"].Value = this._repository.Settings.RootPath;
				base.Properties["Alias"].Value = this._repository.Settings.RepositoryDataBaseAlias;
			}
			base.EndUpdate();
		}
		private void ReDefineActions()
		{
			this.Actions.Clear();
            ConsoleNodeAction laProperties = this.Actions.AddNewAction("Eigenschaften");
            laProperties.OnAction += new PerformConsoleNodesActionDelegate(actionEdit_OnAction);

			this.Actions.AddSeparator();

			ConsoleNodeAction laDelete = this.Actions.AddNewAction("Löschen");
			laDelete.OnAction += new PerformConsoleNodesActionDelegate(actionDeleteRepo_OnAction);

			this.DefaultAction = laProperties;
		}
		private void actionDeleteRepo_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			if (MessageBox.Show(this.Client.MainForm, 
				string.Format("Wollen Sie das Repository \"{0}\" wirklich löschen?", this._repository.Name), 
				"Wirklich löschen?", 
				MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				ExceptionListener laListener = new ExceptionListener("RemoveRepo");
				try
				{
					// Usage is checked before anything is removed, so a repository that is still
					// referenced is not removed from here. Only NotUsed leads to
					// RemoveDBRepository.
					RepositoryUsage laUsage = this.Client.CoreAdminConfigurationService.GetDBRepositoryUsage(this._dbUniqueName, this._repository.ID, laListener);
					// Stops before the switch when the usage query recorded an error, so no action
					// is taken on a usage value that may not be valid.
					laListener.ThrowIfHasCatchedExceptions();

					switch (laUsage) 
					{
						case RepositoryUsage.NotUsed:
							this.Client.CoreAdminConfigurationService.RemoveDBRepository(this._dbUniqueName, this._repository.ID, laListener);
							laListener.ThrowIfHasCatchedExceptions();
							// The parent list is reloaded only when the parent is a
							// DBRepositoriesNode; under any other parent the removed node stays in
							// the tree.
							if (this.ParentNode is DBRepositoriesNode) ((DBRepositoriesNode)this.ParentNode).ReloadContentNodes();
							break;
						case RepositoryUsage.UsedAsDefaultRepository:
							MessageBox.Show(this.Client.MainForm, 
								"Das Repository wird zumindest in einem Directory als Standard-Repositorium verwendet!", 
								"Repository wird verwendet", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Hand);
							break;
						case RepositoryUsage.UsedByFileVersion:
							MessageBox.Show(this.Client.MainForm, 
								"Das Repository wird von einem File verwendet!", 
								"Repository wird verwendet", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Hand);
							break;
						// Any other usage value does nothing and shows no message.
						default:
							break;
					}
					
				}
				catch (Exception ex)
				{
					// Every exception, including those thrown by ThrowIfHasCatchedExceptions, is
					// added to the listener, so one error box reports them all.
					laListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				
				if (laListener.HasCatchedExceptions)
				{
					this.Client.ShowErrorMessagebox("Fehler beim Löschen", "Löschen nicht möglich", laListener);
				}
			}
		}
		private void actionEdit_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ExceptionListener laListener = new ExceptionListener("EditRepo");
			try
			{
				// The dialog edits a fresh copy loaded from the server, not the cached record.
				// Cancelling the dialog therefore leaves the cache unchanged.
				Repository laRepository = this.Client.CoreAdminConfigurationService.GetDBSingleRepository(this._dbUniqueName, this._repository.ID, laListener);
				laListener.ThrowIfHasCatchedExceptions();

				// Passing this gives the dialog the IDialogEditRepositoryService methods at the
				// end of the class, already bound to this database.
				using (DialogEditRepository dlg = new DialogEditRepository(this, laRepository, false))
				{
					if (dlg.ShowDialog(this.Client.MainForm) == DialogResult.OK)
					{
						// The cache is reloaded and the display redrawn only when the save reports
						// success. Otherwise the node keeps showing the old values.
						if (this.Client.CoreAdminConfigurationService.SetDBRepository(this._dbUniqueName, laRepository, laListener))
						{
							this._repository = this.Client.CoreAdminConfigurationService.GetDBSingleRepository(this._dbUniqueName, this._repository.ID, laListener);
							this.ReloadContent();
						}
						// Checked after the reload, so errors from either the save or the reload
						// reach the error box.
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
        /// <summary>
        /// true
        /// </summary>
        public override bool CanRename 
		{
            get
            {
                return true;
            }
        }
		/// <summary>
		/// Setzt den neuen Namen der Node.
		/// Wenn der Name sich ändert, wird die Node im CoreAdmin umbenannt.
		/// </summary>
		/// <param name="yNewName">Neuer Name der Node.</param>
		/// <returns>Wenn das rename nicht zulässig ist, wird der alte Name zurückgeliefert.</returns>
		public override string OnRename(string yNewName)
		{
			// The current name is the default result, so the tree keeps the old name whenever the
			// rename is skipped, refused or fails.
			string lsRetName = this._repository.Name;
			ExceptionListener laListener = new ExceptionListener("NameExceptionListener");
			// An unchanged name or an empty database name sends nothing to the server, shows no
			// busy form and returns the old name.
			if (yNewName != this._repository.Name && this._dbUniqueName != string.Empty) 
			{
				BusyForm.ShowForm("Bitte warten, Repository wird umbenannt...");
				try
				{
					bool lbIsOk = this.Client.CoreAdminConfigurationService.RenameRepository(this._dbUniqueName, this._repository.ID, yNewName, laListener);
					// When the service returns false, nothing is thrown here. The old name is
					// returned, and a message appears only if the listener caught an error.
					if (lbIsOk) 
					{
						laListener.ThrowIfHasCatchedExceptions();
						
						Repository laRepo = this.Client.CoreAdminConfigurationService.GetDBSingleRepository(this._dbUniqueName, this._repository.ID, laListener);
						laListener.ThrowIfHasCatchedExceptions();
						this._repository = laRepo;
						// The returned name comes from the record reloaded from the server, not
						// from yNewName.
						lsRetName = this._repository.Name;
					}
				}
				catch (Exception ex)
				{
					laListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				finally 
				{
					// Hiding the busy form in finally keeps it from staying open when the rename
					// throws.
					BusyForm.HideForm();
				}
				// The refresh runs whether the rename succeeded or not.
				this.Refresh();
				if (laListener.HasCatchedExceptions)
				{
					MessageBox.Show(this.Client.MainForm, 
						"Das Repository konnte nicht umbenannt werden!\r\n" + laListener.GetMessagesLinesOfCatchedExceptions(true), 
						"Umbenennen nicht möglich", 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Hand);
				}
			}
			return lsRetName;
		}
		/// <summary>
		/// Liefert die Verwendung des Repositories.
		/// </summary>
		public RepositoryUsage GetDBRepositoryUsage(Guid yRepositoryID, ExceptionListener yListener)
		{
			// Like the two methods below, this only adds this node's database name to the dialog's
			// request, so the dialog can work on a repository without knowing which database holds
			// it.
			return this.Client.CoreAdminConfigurationService.GetDBRepositoryUsage(this._dbUniqueName, yRepositoryID, yListener);
		}
		/// <summary>
		/// Speichert das Repository.
		/// </summary>
		public bool SetDBRepository(Repository yRepository, ExceptionListener yListener)
		{
			return this.Client.CoreAdminConfigurationService.SetDBRepository(this._dbUniqueName, yRepository, yListener);
		}
		/// <summary>
		/// Prüft die Pfadangaben des Repositories.
		/// </summary>
		public bool CheckDBRepositoryPathInformation(Repository yRepository, RepositoryCheckPathMethod yMethod, ExceptionListener yListener)
		{
			return this.Client.CoreAdminConfigurationService.CheckDBRepositoryPathInformation(this._dbUniqueName, yRepository, yMethod, yListener);
		}
	}
}
