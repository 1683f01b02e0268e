/*
 * Builds admin console tree nodes for one configured database connection and items tied to it: a
 * connection node, an event log filtered to one database, one structure update as seen from one
 * database, one event log entry and one fix data package. The connection node reads its server and
 * database from the shared core admin configuration and its backup and check history from the
 * backup management service. It shows these as properties and rebuilds a fixed set of child nodes
 * on every reload. Its actions call the same service and then reload, or change and save the
 * configuration's connection entries. The entry named MAIN cannot be renamed, deleted or edited
 * here.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Backup;
using CALNETEC.Environment.Data.FixData;
using CALNETEC.FileDelivery.Remoting;
using CALNETEC.Infos;
using CALNETEC.Update.Data;

namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// This node represents one single DB.
	/// </summary>
	public class SingleDBConnectionNode: AdminConsoleNode
	{
		#region variables
		/// <summary>
		/// Replaced on every reload with the configuration's entry for _dbUniqueName. That entry
		/// may be null when the name has no entry, so code reading it later must allow for that.
		/// </summary>
		private SqlServerConnectionData _connectionData = new SqlServerConnectionData();

        /// <summary>
        /// Key of this connection in the configuration and in every backup service call. OnRename
        /// changes it, and the delete action uses the node's DisplayName instead.
        /// </summary>
        private string _dbUniqueName = string.Empty;
		#endregion

		#region public methods
		public SingleDBConnectionNode(AdministrationClient yClient, string yDBUniqueName,
            ICurrentCoreAdminConfigProviderNode yCACProvider): base(yClient, yDBUniqueName, yCACProvider)
		{
			// The node is fully populated and its actions registered before the constructor
			// returns. This costs one configuration lookup and several service calls per node
			// created.
			base.DetailNodesAreaCaption = "SQL Server Verbindungsdaten Informationen...";
            _dbUniqueName = yDBUniqueName;

			ReloadContent();
			DefineActions();
		}
		#endregion

		#region private methods

		private void ReloadContent()
		{
			// The whole refresh sits between BeginUpdate and EndUpdate, so property and child node
			// changes are grouped into one update.
			BeginUpdate();
			_connectionData = CurrentCoreAdminConfig.DbConnectionInfos.
				GetDBConnectionData(_dbUniqueName);
			// A name with no configuration entry still produces a node. Its server and database
			// show as empty text instead of failing.
			if (_connectionData != null)
			{
				Properties["SQL-Server"].Value = _connectionData.ServerName;
				Properties["Datenbank"].Value = _connectionData.Database;
			}
			else
			{
				Properties["SQL-Server"].Value = "";
				Properties["Datenbank"].Value = "";
			}

            // In each service call below, DateTime.MinValue means the event never happened and is
            // shown as "Nie". Any other value is formatted with "G", the current culture's short
            // date plus long time.
            DateTime lastBackup = this.Client.BackupManagementService.GetLastBackupDateTime(this.Client.
                ClientSessionId, _dbUniqueName);
            if (lastBackup == DateTime.MinValue)
            {
                Properties["Letzte Sicherung"].Value = "Nie";
            }
            else
            {
                Properties["Letzte Sicherung"].Value = lastBackup.ToString("G");
            }
            // DateTimeSort makes the column sort by time rather than by the formatted text, which
            // differs between cultures.
            Properties["Letzte Sicherung"].SortingType = ContentPropertySortingType.DateTimeSort;

            DateTime lastTry = this.Client.BackupManagementService.GetLastBackupTryDateTime(this.Client.
                ClientSessionId, _dbUniqueName);
            if (lastTry == DateTime.MinValue)
            {
                Properties["Letzter Sich.Versuch"].Value = "Nie";
            }
            else
            {
                Properties["Letzter Sich.Versuch"].Value = lastTry.ToString("G");
            }
            Properties["Letzter Sich.Versuch"].SortingType = ContentPropertySortingType.DateTimeSort;

            string lastResult = this.Client.BackupManagementService.GetLastBackupTryResultCode(this.Client.
                ClientSessionId, _dbUniqueName);
            // The result code string is shown as returned. After a reset action it is whatever the
            // service returns for the empty code it was given.
            Properties["LSV Res.Code"].Value = lastResult;
            Properties["LSV Res.Code"].SortingType = ContentPropertySortingType.CaseInsensitiveSort;


            BackupSettings backupSettings = this.Client.BackupManagementService.GetBackupSettings(this.Client.
                ClientSessionId, _dbUniqueName);
            // The planned time is shown via ToString() without a format, unlike the other time
            // columns.
            Properties["Si.Planzeit"].Value = backupSettings.PlannedBackupTime.ToString();
            Properties["Si.Planzeit"].SortingType = ContentPropertySortingType.DateTimeSort;


            DateTime lastCheckOK = this.Client.BackupManagementService.GetLastCheckDBOKDateTime(this.Client.
                ClientSessionId, _dbUniqueName);
            if (lastCheckOK == DateTime.MinValue)
            {
                Properties["Letzte Prüfung OK"].Value = "Nie";
            }
            else
            {
                Properties["Letzte Prüfung OK"].Value = lastCheckOK.ToString("G");
            }
            Properties["Letzte Prüfung OK"].SortingType = ContentPropertySortingType.DateTimeSort;

            DateTime lastCheckTry = this.Client.BackupManagementService.GetLastCheckDBTryDateTime(this.Client.
                ClientSessionId, _dbUniqueName);
            if (lastCheckTry == DateTime.MinValue)
            {
                Properties["Letzter Prüf-Versuch"].Value = "Nie";
            }
            else
            {
                Properties["Letzter Prüf-Versuch"].Value = lastCheckTry.ToString("G");
            }
            Properties["Letzter Prüf-Versuch"].SortingType = ContentPropertySortingType.DateTimeSort;

            string lastCheckResult = this.Client.BackupManagementService.GetLastCheckDBTryResultCode(this.Client.
                ClientSessionId, _dbUniqueName);
            Properties["LPV Res.Code"].Value = lastCheckResult;
            Properties["LPV Res.Code"].SortingType = ContentPropertySortingType.CaseInsensitiveSort;


			// Child nodes are thrown away and recreated on each reload, so callers must not keep
			// references to old children. The six children are always added in this order.
			SubNodes.Clear();
            var appliedFixesNode = new DBAppliedFixDatasNode(Client, _dbUniqueName, "Applizierte FDP", this);
            SubNodes.Add(appliedFixesNode);

			var structureUpdatesNode = new DBStructureUpdatesNode(this.Client, "Struktur Updates", _dbUniqueName, this);
			SubNodes.Add(structureUpdatesNode);

            var advanced = new SingleDBAdvancedNode(this.Client, _dbUniqueName, this);
			SubNodes.Add(advanced);

            var eventLogNode = new SingleDBEventLogNode(this.Client, _dbUniqueName, this);
            SubNodes.Add(eventLogNode);

            // add repositories tables node
            DBRepositoriesNode repositoriesNode = new DBRepositoriesNode(this.Client, _dbUniqueName, this);
            SubNodes.Add(repositoriesNode);

            // add sqlfs node
            DBSQLFSNode sqlfsNode = new DBSQLFSNode(this.Client, _dbUniqueName, this);
            SubNodes.Add(sqlfsNode);

			EndUpdate();
		}

		private void DefineActions()
		{
			// Computed once. The actions for the MAIN entry are fixed when the node is built.
			var IsMainDB = IsMAINDB(_dbUniqueName);

            // The regular and special backup actions differ only in the flag passed to
            // PerformBackup.
            Actions.AddNewAction("Planmäßige Sicherung durchführen...").OnAction += new PerformConsoleNodesActionDelegate(this.performBackupAction_OnAction);

            Actions.AddSeparator();

            Actions.AddNewAction("Außerplanmäßige Sicherung durchführen...").OnAction += new PerformConsoleNodesActionDelegate(this.performSpecialBackupAction_OnAction);

            Actions.AddSeparator();
            Actions.AddNewAction("DB-Prüfung durchführen...").OnAction += new PerformConsoleNodesActionDelegate(this.performCheckAction_OnAction);

            Actions.AddSeparator();
            Actions.AddNewAction("Letzten Sicherungsversuch rücksetzen...").OnAction += new PerformConsoleNodesActionDelegate(this.performResetBackupTry_OnAction);
            Actions.AddNewAction("Letzten Prüfungsversuch rücksetzen...").OnAction += new PerformConsoleNodesActionDelegate(this.performResetCheckTry_OnAction);
            Actions.AddSeparator();

			// Only non-MAIN connections get Delete and Properties. The MAIN entry therefore has no
			// default action, and double-clicking it does nothing.
			if (!IsMainDB)
			{
				Actions.AddNewAction("Löschen...").OnAction += new PerformConsoleNodesActionDelegate(this.deleteDBAction_OnAction);
				Actions.AddSeparator();
			}

			ConsoleNodeAction defaultAction = null;
			if (!IsMainDB)
			{
				defaultAction = Actions.AddNewAction("Eigenschaften");
				DefaultAction = defaultAction;
				defaultAction.OnAction += new PerformConsoleNodesActionDelegate(this.editDBAction_OnAction);
				Actions.AddSeparator();
			}

            Actions.AddNewAction("Sicherungsplanzeit ...").
                OnAction += new PerformConsoleNodesActionDelegate(this.editPlanZeitAction_OnAction);

			if (defaultAction != null)
			{
				DefaultAction = defaultAction;
			}
		}
		#endregion

		#region internal properties
		/// <summary>
		/// Renaming is offered for every connection except MAIN, compared case-insensitively
		/// through IsMAINDB.
		/// </summary>
		public override bool CanRename
		{
			get
			{
				return !IsMAINDB(_dbUniqueName);
			}
		}
		#endregion

		#region delegate methods
		/// <summary>
		/// Returns the name the node should show. That is yNewName on success, or the old name when
		/// the new one is already taken. If the name is unchanged or the current name is empty, it
		/// returns yNewName without touching the configuration or _dbUniqueName.
		/// </summary>
		public override string OnRename(string yNewName)
		{
            DebugLog.WriteLine("DBC-Knoten wird umbenannt von {0} auf {1}.", _dbUniqueName, yNewName);
            
            if (yNewName != _dbUniqueName && _dbUniqueName != string.Empty)
			{
                string dbUN = yNewName;

                BusyForm.ShowForm("Bitte warten, Datenbankverbindung wird umbenannt...");
                {
                    // The configuration is reloaded first, so the existence check and the change
                    // both run on freshly loaded data rather than on this node's cached copy.
                    ReLoadCoreAdminConfig();
                    _connectionData = CurrentCoreAdminConfig.DbConnectionInfos.
                        GetDBConnectionData(_dbUniqueName);

                    // The name is free only when no entry exists under it. An existing entry
                    // cancels the rename and reverts dbUN to the old name.
                    if (CurrentCoreAdminConfig.DbConnectionInfos.GetDBConnectionData(yNewName) == null)
                    {
                        CurrentCoreAdminConfig.BeginChange();
                        {
                            // Remove and add happen between BeginChange and CommitChange, and the
                            // result is saved only after the commit. The stored connection data
                            // object stays the same; only its key changes.
                            CurrentCoreAdminConfig.DbConnectionInfos.RemoveDBConnectionData(_dbUniqueName);
                            CurrentCoreAdminConfig.DbConnectionInfos.SetDBConnectionData(yNewName, _connectionData);
                        }
                        CurrentCoreAdminConfig.CommitChange();

                        SaveCurrentCoreAdminConfig();
                        BusyForm.HideForm();
                    }
                    else
                    {
                        dbUN = _dbUniqueName;
                        BusyForm.HideForm();
                        MessageBox.Show("Eine Datenbankverbindung mit diesem Namen ist bereits vorhanden.",
                            "Datenbankverbindung mit diesem Existiert bereits", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // The field takes the final name in both branches, so later service calls use the
                // name that is actually stored.
                _dbUniqueName = dbUN;
                return dbUN;
			}
			return yNewName;
		}

        public override ConsoleNodeCollection ContentNodes
		{
			get
			{
				return SubNodes;
			}
		}

        #region actions

        private void deleteDBAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Deletion needs a node with a parent, because the node is removed from the parent's
            // content list, and an explicit Yes from the user.
            if (e.Node != null &&
                e.Node.ParentNode != null &&
                MessageBox.Show("Wollen Sie wirklich die Datenbankverbindung '" + e.Node.DisplayName + "' entfernen?",
                "Löschen von Datenbankverbindung bestätigen", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                BusyForm.ShowForm("Bitte warten, Datenbankverbindung wird entfernt...");
                {
                    ReLoadCoreAdminConfig();
                    // The configuration entry is looked up by the node's DisplayName, which
                    // OnRename keeps equal to _dbUniqueName. The configuration is reloaded just
                    // before and saved just after.
                    CurrentCoreAdminConfig.DbConnectionInfos.RemoveDBConnectionData(e.Node.DisplayName);
                    SaveCurrentCoreAdminConfig();

                    // Removing the node from the tree only happens after the configuration was
                    // saved.
                    e.Node.ParentNode.ContentNodes.Remove(e.Node);
                    e.Node.SetDirty(ConsoleNodeDirtyTypes.SubNodes);
                }
                BusyForm.HideForm();
            }
        }

        private void editDBAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            // The entry is saved under DisplayName. The dialog edits connection data only, not the
            // key.
            string dbUN = e.Node.DisplayName;

            // The dialog gets the node's _connectionData object, and that same object is stored
            // again on OK. Edits must therefore arrive through that instance.
            var dlg = new SqlServerConnectionDataForm
            {
                ConnectionData = _connectionData
            };
            // The dialog's connection test is sent to the server's CheckDBConnection with the
            // current session. The check runs on the server, not on this client.
            dlg.CheckSqlServerConnectionDataEvent += this.curSqlConnectionForm_CheckSqlServerConnectionDataEvent;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                BusyForm.ShowForm("Bitte warten, Datenbankverbindung wird gespeichert...");
                {
                    CurrentCoreAdminConfig.DbConnectionInfos.SetDBConnectionData(dbUN, _connectionData);

                    CurrentCoreAdminConfig.CommitChange();
                    SaveCurrentCoreAdminConfig();

                    // The reload re-reads the connection data from the configuration and refreshes
                    // the history columns.
                    ReloadContent();
                }
                BusyForm.HideForm();
            }
        }

        private CheckConnectionResult curSqlConnectionForm_CheckSqlServerConnectionDataEvent(SqlServerConnectionData yConnectionData, ExceptionListener yListener)
        {
            return this.Client.CoreAdminConfigurationService.CheckDBConnection(this.Client.ClientSessionId, yConnectionData, yListener);
        }

        private void performBackupAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            PerformBackup(true);
        }

        private void performSpecialBackupAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            PerformBackup(false);
        }

        private void performCheckAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            PerformCheck();
        }

        private void performResetBackupTry_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Writing DateTime.MinValue with an empty result code makes ReloadContent show the
            // last try as "Nie" again.
            this.Client.BackupManagementService.SetLastBackupTryDateTime(this.Client.ClientSessionId, _dbUniqueName, DateTime.MinValue, "");
            ReloadContent();
        }

        private void performResetCheckTry_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Same reset as for backups, applied to the last database check try.
            this.Client.BackupManagementService.SetLastCheckDBTryDateTime(this.Client.ClientSessionId, _dbUniqueName, DateTime.MinValue, "");
            ReloadContent();
        }

        /// <summary>
        /// yRegular true starts the planned backup and false starts the special backup. In both
        /// cases the service's boolean result decides which message is shown, and the node reloads
        /// afterwards so the new backup times appear.
        /// </summary>
        private void PerformBackup(bool yRegular)
        {
            // Asks which of the given databases are marked RC_BACKUP_RUNNING. Only this database
            // is passed in, so a non-empty answer means this one. The user can still go ahead with
            // OK; Cancel aborts before anything starts.
            string[] dbuns = this.Client.BackupManagementService.GetDBsMarkedAs(this.Client.ClientSessionId,
                new string[] { _dbUniqueName }, BackupManagerResultCodes.RC_BACKUP_RUNNING);
            if (dbuns != null && dbuns.Length > 0)
            {
                if (MessageBox.Show(this.Client.MainForm, "Für zumindest folgende DBs läuft anscheinend gerade ein Backup:\r\n"+
                    CommaSeparated.GetList(dbuns) + "\r\n" +
                    "Wollen Sie trotzdem ein Backup starten?",
                    "Backup läuft bereits", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    return;
                }
            }

            // The busy form covers the blocking service call. An exception from that call would
            // leave it open, because there is no try/finally here.
            BusyForm.ShowForm("Bitte warten, Sicherung wird durchgeführt...");
            bool success = false;
            if (yRegular)
            {
                success = this.Client.BackupManagementService.PerformRegularDatabaseBackup(this.Client.
                    ClientSessionId, _dbUniqueName);
            }
            else
            {
                success = this.Client.BackupManagementService.PerformSpecialDatabaseBackup(this.Client.
                    ClientSessionId, _dbUniqueName);
            }
            BusyForm.HideForm();

            if (success)
            {
                MessageBox.Show(string.Format("Die Sicherung der Datenbankverbindung {0} wurde erfolgreich durchgeführt.", _dbUniqueName), "Sicherung erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                // A failed backup is shown with the Information icon, the same as success, and
                // only the text tells them apart.
                MessageBox.Show(string.Format("Die Datenbank {0} konnte NICHT erfolgreich gesichert werden.", _dbUniqueName), "Sicherung nicht erfolgt", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            ReloadContent();
        }

        private void PerformCheck()
        {
            // The listener collects exceptions from the server check and from any failure here.
            // The finally block writes them to the debug log in every case.
            ExceptionListener listener = new ExceptionListener("PerformCheck");
            try
            {
                BusyForm.ShowForm("Bitte warten, Prüfung wird durchgeführt...");
                bool dbOk = this.Client.BackupManagementService.PerformDatabaseCheck(this.Client.ClientSessionId, 
                    _dbUniqueName, listener);
                BusyForm.HideForm();

                if (dbOk)
                {
                    MessageBox.Show(string.Format("Die Prüfung der Datenbankverbindung {0} wurde erfolgreich durchgeführt und die DB für OK befunden..", _dbUniqueName), "Prüfung erfolgreich und OK", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // When the check fails, a text report is built: a header, the caught exception
                    // messages, a blank line, then the listener's full details. It is shown in a
                    // non-modal window owned by the main form, with word wrap off.
                    using (StringWriter sw = new StringWriter())
                    {
                        sw.WriteLine("Beim Prüfen der DB {0} sind folgende Fehler aufgetreten:", _dbUniqueName);
                        sw.WriteLine(listener.GetMessagesLinesOfCatchedExceptions(true));
                        sw.WriteLine();
                        sw.WriteLine("Details:");
                        sw.WriteLine(listener.ToString());
                        DialogShowTextFile dlg = new DialogShowTextFile();
                        {
                            dlg.Text = string.Format("Datenbankprüfung {0}", _dbUniqueName);
                            dlg.TextWordWrap = false;
                            dlg.ContentText = sw.ToString();
                        }
                        dlg.Show(this.Client.MainForm);
                    }
                }

                // The reload is inside the try, so a failure while refreshing is also reported as
                // a failed check.
                ReloadContent();
            }
            catch (Exception ex)
            {
                // In the error path the busy form is hidden again before the message box, because
                // the exception may come from between ShowForm and HideForm.
                listener.AddExceptionInfo(new ExceptionInfo(ex));
                BusyForm.HideForm();
                MessageBox.Show(string.Format("Bei der Prüfung der Datenbankverbindung {0} ist ein Fehler aufgetreten:\r\n{1}", _dbUniqueName, ex.Message), "Prüfung fehlgeschlagen", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                listener.DebugLogIfCatchedExceptions();
            }
        }

        private void editPlanZeitAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            BackupSettings settings = this.Client.BackupManagementService.GetBackupSettings(this.Client.
                ClientSessionId, _dbUniqueName);
            // The same settings instance handed to the dialog is the one saved on OK, so edits
            // reach the server only through that instance. The node does not reload here, so
            // "Si.Planzeit" keeps its old value until the next reload.
            using (var dlg = new Dialogs.DialogEditBackupSettings())
            {
                dlg.DBUniqueName = _dbUniqueName;
                dlg.Settings = settings;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.Client.BackupManagementService.SetBackupSettings(this.Client.ClientSessionId, _dbUniqueName, settings);
                }
            }
        }
        #endregion

        public const string MAINDBUN = "MAIN";
        /// <summary>
        /// Case-insensitive comparison with MAIN, so "main" and "Main" both count. A null name
        /// throws because ToLowerInvariant is called on it.
        /// </summary>
        public static bool IsMAINDB(string yDBUN)
        {
            return yDBUN.ToLowerInvariant() == MAINDBUN.ToLowerInvariant();
        }
		#endregion
	}

    /// <summary>
    /// EventLog node filtered to one single DB
    /// </summary>
    public class SingleDBEventLogNode : EventLogNode
    {
        public SingleDBEventLogNode(AdministrationClient yClient, string yDBUN,
            ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "Event-Log", null)
        {
            // The inherited event log is narrowed to entries whose source is a database with this
            // unique name.
            this.FilterSourceName = yDBUN;
            this.FilterSourceType = CAEventSourceType.DataBase;
        }
    }

	/// <summary>
	/// stellt ein updateinfo in einer datenbank dar.
	/// </summary>
	public class SingleDBStructureUpdateNode : SingleStructureUpdateNode
	{
		#region variables
		private string _dbname = string.Empty;
		#endregion

		#region public methods
		/// <summary>
		/// The database name is stored before Info runs, because Info uses it to pick this
		/// database's entry from the update's results.
		/// </summary>
		public SingleDBStructureUpdateNode(AdministrationClient yClient, UpdateInfo yUpdateInfo, string yDbName,
			ICurrentCoreAdminConfigProviderNode yCACProvider):	base(yClient, yUpdateInfo, yCACProvider)
		{
			base.DetailNodesAreaCaption = "Bekannte Struktur Updates...";
			_dbname = yDbName;

			DefineActions();
			Info();
		}
		#endregion

		#region private methods
		private void Info()
		{
			// Uses the first success entry whose database name matches case-insensitively through
			// ToUpper, then returns. If nothing matches, Status and Durchgeführt are never set.
			foreach (UpdateSuccessInfo updOfDB in UpdateInfo.Success)
			{
				if (updOfDB.DbUniqueName.ToUpper() == this._dbname.ToUpper())
				{
					Properties["Status"].Value =  updOfDB.Status;
					// An entry that has not been performed keeps DateTime.MinValue and is shown as
					// empty. Otherwise the text is the short date and the long time joined by a
					// space.
					if (updOfDB.Performed != DateTime.MinValue)
					{
						Properties["Durchgeführt"].Value = 
							updOfDB.Performed.ToShortDateString() + " " + updOfDB.Performed.ToLongTimeString();
					}
					else
					{
						Properties["Durchgeführt"].Value = "";
					}
					Properties["Durchgeführt"].SortingType = ContentPropertySortingType.DateTimeSort;
					return;
				}
			} // foreach

		}

		private void DefineActions()
		{
			Actions.AddNewAction("Update für diese DB auf Error zurücksetzen...").OnAction += new PerformConsoleNodesActionDelegate(this.actionResetUpdateForDB_OnAction);
		}		

		

		#endregion

		#region delegate methods
		private void actionResetUpdateForDB_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			BusyForm.ShowForm("Bitte warten... Status des Updates wird auf Error gesetzt!");
            // The service marks this update as Error for this one database only.
            this.Client.UpdatePerformingManagementService.SetUpdateAsErrorInDB(UpdateInfo.UpdateId,
				_dbname, Client.ClientSessionId);
			// The parent is marked as having dirty sub-nodes, and a StructureUpdateChanged message
			// is sent upward so other nodes showing update state can refresh.
			ParentNode.SetDirty(ConsoleNodeDirtyTypes.SubNodes);
            SendInformationBasedMessage(NodeMessageNames.StructureUpdateChanged, null, MessageFlowDirection.FlowParent);
			BusyForm.HideForm();
		}    
		#endregion
	}


	/// <summary>
	/// stellt einen einzelnen Eintrag im EventLog dar
	/// </summary>
    public class SingleEventLogConsoleNode : AdminConsoleNode
	{
		public SingleEventLogConsoleNode(AdministrationClient yClient, CAEventLogEntry yEntry,
            ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yEntry.Source.Name, yCACProvider)
		{
			base.DetailNodesAreaCaption = "EventLog Eigenschaft...";
			base.Properties["Source Typ"].Value = yEntry.Source.Type.ToString();
			base.Properties["Typ"].Value = yEntry.Type.ToString();
			
			base.Properties["Category"].Value = yEntry.Category;
			this.Properties["Datum/Zeit"].Value = yEntry.DateTime.ToString("G");
			this.Properties["Datum/Zeit"].SortingType = ContentPropertySortingType.DateTimeSort;
			// Every line break becomes a single space so the message fits one list cell. For
			// example "a\r\nb\nc" becomes "a b c". The CRLF pair is turned into CR first so it
			// yields one space, not two.
			string msg = yEntry.Text;
			msg = msg.Replace("\r\n", "\r");
			msg = msg.Replace("\n", "\r");
			msg = msg.Replace("\r", " ");
			// Only the list column is shortened, with StringHelpers.Left and 100. The full entry
			// stays available through Tag.
			this.Properties["Message"].Value = StringHelpers.Left(msg, 100);
			
			// Only string.Empty and Guid.Empty get the "<nicht zugeordnet>" placeholder. Other
			// values are shown as they are.
			if (yEntry.UserName == string.Empty)
				this.Properties["User Name"].Value = "<nicht zugeordnet>";		
			else
				this.Properties["User Name"].Value = yEntry.UserName;

			if (yEntry.UserID == Guid.Empty)			
				this.Properties["User ID"].Value = "<nicht zugeordnet>";
			else
				this.Properties["User ID"].Value = yEntry.UserID.ToString();

			if (yEntry.WorkstationName == string.Empty)
				this.Properties["Workstation Name"].Value = "<nicht zugeordnet>";		
			else
				this.Properties["Workstation Name"].Value = yEntry.WorkstationName;

			if (yEntry.WorkstationID == Guid.Empty)			
				this.Properties["Workstation ID"].Value = "<nicht zugeordnet>";
			else
				this.Properties["Workstation ID"].Value = yEntry.WorkstationID.ToString();

			
			if (yEntry.SessionID == Guid.Empty)			
				this.Properties["Session ID"].Value = "<nicht zugeordnet>";
			else
				this.Properties["Session ID"].Value = yEntry.SessionID.ToString();

			// Only Info, Warning and Error set an icon. Any other type keeps the base node's
			// ImageIndex.
			switch(yEntry.Type)
			{
				case CAEventType.Info:
					this.ImageIndex = (int)ConfigurationIcons.Info;
					break;
				case CAEventType.Warning:
					this.ImageIndex = (int)ConfigurationIcons.Warning;
					break;
				case CAEventType.Error:
					this.ImageIndex = (int)ConfigurationIcons.Error;
					break;
			}
			
			// The entry is kept in Tag, and LogEntry reads it from there.
			this.Tag = yEntry;

			DefineActions();
		}

		/// <summary>
		/// liefert den LogEntry dieses Knotens wenn vorhanden.
		/// </summary>
		internal CAEventLogEntry LogEntry
		{
			get
			{
				// Uses as, so it yields null when Tag holds anything other than an event log
				// entry.
				return this.Tag as CAEventLogEntry;
			}
		}

		private void DefineActions()
		{
			ConsoleNodeAction details = this.Actions.AddNewAction("Details");
			details.OnAction += new PerformConsoleNodesActionDelegate(this._details_OnAction);
			this.DefaultAction = details;			
		}

		private void _details_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The entry form receives all sibling nodes of the parent as well as this node, so it
			// can show this entry among the others.
			FormShowEventLogEntries.ShowSingleInstance(this.ParentNode.ContentNodes, this);
		}
	}

	/// <summary>
	/// Stellt ein einzelnes Fix Daten Package mit seinen Versionsdaten dar.
	/// </summary>
	public class SingleFDPNode : AdminConsoleNode
	{
		private FixDataPackageInfo _packageInfo = null;

		public SingleFDPNode(AdministrationClient yClient, FixDataPackageInfo yPackageInfo, 
			string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			base.DetailNodesAreaCaption = "Fix Daten Package Informationen...";
			_packageInfo = yPackageInfo;
			base.ImageIndex = (int)ConfigurationIcons.ApplicationInstalled;

			ReloadContent();
		}

		private void ReloadContent()
		{
			// The package info must be non-null, with non-null PartitionName and Version, or this
			// throws during construction.
			this.Properties["PartitionName"].Value = _packageInfo.PartitionName.Name;
			Properties["Version"].Value = _packageInfo.Version.ToString();
			Properties["Version"].SortingType = ContentPropertySortingType.VersionSort;
			// The version date is computed from the version's Build and Revision numbers. It is
			// formatted with a fixed day.month.year pattern, independent of culture, and sorted as
			// a date.
			Properties["Version-Datum"].Value = DataHelpers.GetVersionDate(_packageInfo.Version.Build,
				_packageInfo.Version.Revision).ToString("dd.MM.yyyy HH:mm:ss");
			Properties["Version-Datum"].SortingType = ContentPropertySortingType.DateTimeSort;
			Properties["ApplicationCulture"].Value = _packageInfo.ApplicationCulture;
		}

		/// <summary>
		/// gibt die FDP-Info die zu diesem Knoten gehört.
		/// </summary>
		public FixDataPackageInfo FDPInfo
		{
			get
			{
				return _packageInfo;
			}
		}
	}

}
