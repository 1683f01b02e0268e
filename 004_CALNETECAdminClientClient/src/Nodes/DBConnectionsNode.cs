/*
 * Shows the database connections of the current core admin configuration: first a backup log node,
 * then one node per database unique name. It also offers actions for new connections, MAIN-DB
 * backup settings, backup checks, a test message and a special full backup. Configuration is
 * fetched with ReLoadCoreAdminConfig before it is read and written back with
 * SaveCurrentCoreAdminConfig after a connection is added. Content nodes are the sub nodes, so the
 * detail list and the tree share them.
 */
using System;
using System.Windows.Forms;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Busy;
using CALNETEC.Environment.Data;
using CALNETEC.ConfigConsole.ConfigConsole;




namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Summary description for DBConnectionsNode.
	/// </summary>
	public class DBConnectionsNode : AdminConsoleNode
	{
		/// <summary>
		/// Defines all actions inline, then loads the configuration and contents. It ends with
		/// SetClean, so the initial load, which marks sub nodes dirty, does not count as a change.
		/// </summary>
		public DBConnectionsNode(AdministrationClient yClient, String yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			base.DetailNodesAreaCaption = "DB-Unique Namen / Datenbankverbindungen";
			base.ImageIndex = 6;
            
			ConsoleNodeAction actionNewDBAction = this.Actions.AddNewAction("Neu");
            actionNewDBAction.SubActions.AddNewAction("Datenbankverbindung").OnAction += new PerformConsoleNodesActionDelegate(this.neuDBAction_OnAction);

			this.Actions.AddSeparator();

			this.Actions.AddNewAction("Sicherungsplanzeit MAIN-DB...").OnAction += new PerformConsoleNodesActionDelegate(this.editMAINBackupSettings_OnAction);
			this.Actions.AddNewAction("Letzten Sicherungsversuch MAIN-DB rücksetzen...").OnAction += new PerformConsoleNodesActionDelegate(this.resetMAINBackupTry_OnAction);
			this.Actions.AddNewAction("MAIN-DB einblenden...").OnAction += new PerformConsoleNodesActionDelegate(this.insertMainDB_OnAction);
			
			this.Actions.AddSeparator();

			this.Actions.AddNewAction("Fällige Sicherungen prüfen...").OnAction += new PerformConsoleNodesActionDelegate(this.backupNeededAction_OnAction);
			this.Actions.AddNewAction("Sicherungstestnachricht senden...").OnAction += new PerformConsoleNodesActionDelegate(this.sendBackupAction_OnAction);
			
			this.Actions.AddSeparator();

			this.Actions.AddNewAction("Außerplanmäßige Komplettsicherung durchführen...").OnAction += new PerformConsoleNodesActionDelegate(this.backupSpecialAction_OnAction);

			ConsoleNodeAction actionRefresh = this.Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(this.aktualisierenAction_OnAction);
            
			this.ReLoadCoreAdminConfig();
			this.ReloadContentNodes();
			base.SetClean();
		}


		public override ConsoleNodeCollection ContentNodes
		{
			get { return SubNodes; }
		}

		private void ReloadContentNodes()
		{
			// Without a loaded configuration nothing happens, and any existing nodes stay as they
			// are.
			if (this.CurrentCoreAdminConfig == null)
				return;

			this.BeginUpdate();

			String[] aDBUniqueNames = this.CurrentCoreAdminConfig.DbConnectionInfos.DataBaseUniqueNames;
			if (this.ContentNodes.Count > 0)
				this.ContentNodes.Clear();


			// The backup log node is always added first, before the database nodes.
			BackupLogsNode aBackupLogsNode = new BackupLogsNode(this.Client, "Backup-Protokolle", this.Cacprovider);
			this.ContentNodes.Add(aBackupLogsNode);

			foreach (String aDBUniqueName in aDBUniqueNames)
			{
				this.InsertContentNodeForDBConnection(aDBUniqueName);
			}

			base.SetDirty(CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes);
			this.EndUpdate();
		}


		/// <summary>
		/// Used both when rebuilding from the configuration and when adding a single node. Every
		/// database node gets image 7.
		/// </summary>
		private void InsertContentNodeForDBConnection(String yDBUniqueName)
		{
			SingleDBConnectionNode aNode = new SingleDBConnectionNode(this.Client, yDBUniqueName, this);
			aNode.ImageIndex = 7;
			
			this.ContentNodes.Add(aNode);
		}

		#region ActionMethods

		private void neuDBAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Runs only when the action is invoked with a node.
			if (e.Node != null)
			{	
				BusyForm.ShowForm("Bitte warten, neue Datenbankverbindung wird erstellt...");

				try
				{
					String aDefaultDBUniqueName = String.Empty;
					// Reloads first, so the free-name search checks the latest stored
					// configuration.
					this.ReLoadCoreAdminConfig();
					bool aFreeDBUniqueNameFound = false;
					int aCounter = 0;
					// Tries "Unbenannt", then "Unbenannt1", "Unbenannt2" and so on, until
					// GetDBConnectionData returns null. If only "Unbenannt" exists, the counter
					// reaches 1 and "Unbenannt1" is used.
					while (!aFreeDBUniqueNameFound)
					{
						aDefaultDBUniqueName = "Unbenannt";
						if (aCounter > 0)
						{
							aDefaultDBUniqueName += aCounter.ToString();
						}

						if (this.CurrentCoreAdminConfig.DbConnectionInfos.GetDBConnectionData(aDefaultDBUniqueName) == null)
							aFreeDBUniqueNameFound = true;
					
						aCounter++;
					}

					// Lege eine neue Default-Datenbankverbindung an
					this.CurrentCoreAdminConfig.DbConnectionInfos.SetDBConnectionData(aDefaultDBUniqueName, new SqlServerConnectionData()); 
			
					#region Neue Objekte nach der Erweiterung zu speichern
					// Saved before the node is added, so the view shows only a connection that has
					// already been written back.
					this.SaveCurrentCoreAdminConfig();
					#endregion

					// Füge der aktuellen View hinzu
					this.InsertContentNodeForDBConnection(aDefaultDBUniqueName);

					// Reports the added sub node to the caller through the action arguments.
					e.NodesDirty = CALNETEC.ConfigConsole.ConfigConsole.ConsoleNodeDirtyTypes.SubNodes;
				}
				finally
				{
					// The finally block hides the busy form even if loading, saving or adding
					// throws.
					BusyForm.HideForm();
				}
			}
		}

		private void aktualisierenAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			this.ReLoadCoreAdminConfig();
			this.ReloadContentNodes();
		}


		private void backupNeededAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			this.Client.DoCheckNeededBackups();
			// Rebuilds from the configuration already held; it is not fetched again here.
			ReloadContentNodes();
		}

		private void backupSpecialAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			this.Client.DoSpecialCompleteBackup();
			ReloadContentNodes();
		}

		private void sendBackupAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			ExceptionListener exceptionListener = new ExceptionListener("Testnachricht");
			try
			{
				// The send counts as failed if the service returns false or the listener caught
				// any exception. The report says which case applied.
				if (!this.Client.BackupManagementService.SendTestNachricht(exceptionListener) || exceptionListener.HasCatchedExceptions)
				{
					System.Text.StringBuilder report = new System.Text.StringBuilder();
					report.AppendFormat("Die Testnachricht konnte NICHT erfolgreich gesendet werden.\r\n");
					if (exceptionListener.HasCatchedExceptions)
					{
						report.AppendFormat("Folgende Fehler sind aufgetreten:\r\n{0}", exceptionListener.ToString());
					}
					else
					{
						report.AppendFormat("Der Grund dafür ist unbekannt.\r\n");
					}

					using (DialogShowTextFile dialog = new DialogShowTextFile())
					{
						dialog.Text = "Testnachricht NICHT erfolgreich";
						dialog.ContentText = report.ToString();
						dialog.ShowDialog(this.Client.MainForm);
					}
				}
				else
				{
					MessageBox.Show(this.Client.MainForm, "Die Testnachricht wurde erfolgreich gesendet.", "Testnachricht erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch (System.Exception ex)
			{
				// An exception thrown in the try block is only recorded in the listener. The user
				// sees no message for it.
				exceptionListener.AddExceptionInfo(new ExceptionInfo(ex));
			}

			// Runs on every path after the try, including a successful send.
			DebugLog.WriteLine("Fehler:\r\n{0}", exceptionListener.ToString());
		}

		private void editMAINBackupSettings_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Backup settings are edited for the fixed unique name "MAIN".
			String aDBUniqueName = "MAIN";
			CALNETEC.Environment.Data.Backup.BackupSettings aSettings = this.Client.BackupManagementService.GetBackupSettings(this.Client.ClientSessionId, aDBUniqueName);
			using (CALNETEC.AdminClient.Client.Dialogs.DialogEditBackupSettings aDialog = new CALNETEC.AdminClient.Client.Dialogs.DialogEditBackupSettings())
			{
				aDialog.DBUniqueName = aDBUniqueName;
				aDialog.Settings = aSettings;
				if (aDialog.ShowDialog() == DialogResult.OK)
				{
					// Sends back aSettings, the same object handed to the dialog; the dialog's
					// Settings property is not read again.
					this.Client.BackupManagementService.SetBackupSettings(this.Client.ClientSessionId, aDBUniqueName, aSettings);
				}
			}
		}

		private void resetMAINBackupTry_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			String aDBUniqueName = "MAIN";
			// Resets the last backup attempt by storing DateTime.MinValue with an empty string.
			this.Client.BackupManagementService.SetLastBackupTryDateTime(this.Client.ClientSessionId, aDBUniqueName, DateTime.MinValue, ""); 
		}

		private void insertMainDB_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Adds the node only to the view, without changing the configuration. The next reload
			// rebuilds from the configuration's names, so the node stays only if "MAIN" is among
			// them.
			this.InsertContentNodeForDBConnection("MAIN");
		}
		#endregion
	}
}
