/*
 * Defines the admin console tree nodes for single items: a security group, a known fix data
 * package, a known structure update, update packages, a plug-in, a schedule, a client session, a
 * SQL server and its statistics. Each constructor fills the node's Properties with name/value
 * pairs and registers handlers through Actions.AddNewAction. The handlers call services on the
 * shared AdministrationClient, passing its ClientSessionId, and then reload the node's properties,
 * remove the node from its parent or flag it dirty. Several calls collect errors in an
 * ExceptionListener, which is then checked, shown through SecurityDialogs or logged.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Admin.Scheduling20;
using CALNETEC.Environment.Data.FixData;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.UpdatePackages;
using CALNETEC.Infos.Store.Remoting;
using CALNETEC.Security.Windows.Forms;
using CALNETEC.Update.Data;
using CALNETEC.Update.Shared;


namespace CALNETEC.AdminClient.Client.Nodes
{
	/// <summary>
	/// Beschreibung für SingleGroupNode.
	/// </summary>
	public class SingleGroupNode : AdminConsoleNode
	{
		/// <summary>
		/// The group shown by this node. ReloadContent replaces it with a freshly loaded copy, so
		/// the handlers always read the latest copy held here.
		/// </summary>
		private CALNETEC.Common.Infos.Group _group;
		/// <summary>
		/// Initialisiert ein neues SingleGroupNode.
		/// </summary>
		/// <param name="yNodeName">Name dieses ConsoleNodes.</param>
		public SingleGroupNode(AdministrationClient yClient, CALNETEC.Common.Infos.Group yGroup, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yNodeName, yCACProvider)
		{
			// _group must be assigned before DefineContent runs, because every property value is
			// read from it.
			this._group = yGroup;
			ImageIndex = 16;

			DefineActions();
			DefineContent();
		}

		/// <summary>
		/// Loads the group again by its ID. If LoadGroup returns null, the old _group and its
		/// property values stay as they were.
		/// </summary>
		private void ReloadContent()
		{
			ExceptionListener eListener = new ExceptionListener("LoadGroup");
			CALNETEC.Common.Infos.Group loadedGroup = this.Client.SecurityManager.LoadGroup(this.Client.ClientSessionId, this._group.ID, eListener);
			if (loadedGroup != null)
			{
				this._group = loadedGroup;
				this.DefineContent();
			}
			// Runs whether or not the load succeeded, so exceptions caught by the listener still
			// reach the user when nothing was loaded.
			CALNETEC.Security.Windows.Forms.SecurityDialogs.ShowSecurityViolationDialogIfNeeded(this.Client.AdminForm, eListener);
		}

		private void DefineContent()
		{
			this.Properties["Name"].Value = this._group.Name;
			this.Properties["Beschreibung"].Value = this._group.Description;
			// IsPrinciple true shows "System"; otherwise an empty string leaves the column blank.
			this.Properties["System"].Value = this._group.IsPrinciple ? "System" : "";
			this.Properties["ID"].Value = this._group.ID;
		}

		private void DefineActions()
		{
			this.Actions.AddNewAction("Mitglied hinzufügen").OnAction += new PerformConsoleNodesActionDelegate(actionAddUser_OnAction);
			this.Actions.AddNewAction("Löschen").OnAction += new PerformConsoleNodesActionDelegate(actionDelete_OnAction);
			ConsoleNodeAction actAktionEigenschaften = this.Actions.AddNewAction("Eigenschaften");
			actAktionEigenschaften.OnAction += new PerformConsoleNodesActionDelegate(actionEigenschaften_OnAction);
			// "Eigenschaften" is also stored as DefaultAction. It is added last, so the action
			// order is add member, delete, properties.
			this.DefaultAction = actAktionEigenschaften;
		}

		private void actionDelete_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Only a Yes answer continues; No returns without calling the server.
			if (DialogResult.Yes == MessageBox.Show(string.Format("Sind sie sicher das Sie die Gruppe {0} löschen wollen?", this._group.Name),
				string.Format("Gruppe '{0}' wirklich löschen...", this._group.Name), MessageBoxButtons.YesNo, MessageBoxIcon.Question))
			{
				ExceptionListener eListener = new ExceptionListener("RemoveGroup");
				// Deletion counts as successful only when RemoveGroup returns true and the
				// listener caught nothing. Either failure leads to the dialog and the error
				// message.
				if (this.Client.SecurityManager.RemoveGroup(this.Client.ClientSessionId, _group.ID, eListener) && !eListener.HasCatchedExceptions)
				{
					// The node is removed and the change announced only when it hangs under a
					// parent. Otherwise the group is gone on the server but the tree is left as it
					// is.
					if (e.Node != null && e.Node.ParentNode != null)
					{
						e.Node.ParentNode.ContentNodes.Remove(e.Node);
						// The message flows to sub nodes, the parent and content nodes, so other
						// nodes listing groups can react to the change.
						this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent | MessageFlowDirection.FlowContentNodes);
					}
				}
				else
				{
					CALNETEC.Security.Windows.Forms.SecurityDialogs.ShowSecurityViolationDialogIfNeeded(this.Client.AdminForm, eListener);
					MessageBox.Show(string.Format("Die Gruppe {0} konnte nicht gelöscht werden.", this._group.Name),
						string.Format("Kann Gruppe {0} nicht löschen", this._group.Name), MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The edit dialog gets only the group ID, not the _group object. After OK the node
			// must reload to see what was saved.
			DialogResult re = CALNETEC.Security.Windows.Forms.SecurityDialogs.ShowGroupEditDialog(this.Client.MainForm, this._group.ID);

			switch (re)
			{
				case DialogResult.OK:
					// Reloads before sending the message, so this node already shows the new
					// values when others react.
					ReloadContent();
					this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent | MessageFlowDirection.FlowContentNodes);
					break;
				// Abort shows a warning. Every other result, such as Cancel, does nothing.
				case DialogResult.Abort:
					MessageBox.Show(this.Client.AdminForm, "Es wurde keine neue Gruppe angelegt !", "Abbruch", MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
					break;
				default:
					break;
			}
		}

		private void actionAddUser_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// One listener gathers errors from the selection dialog, from the save and from any
			// exception thrown, so all of them are reported once at the end.
			ExceptionListener eListener = new ExceptionListener("DialogListener");

			bool lSucceeded = false;

			try
			{
				// Reloads first so the member IDs given to the selection dialog, and the group
				// saved below, reflect the server's current state rather than the copy held since
				// the last load.
				ReloadContent();
				CALNETEC.Common.Infos.User[] users = CALNETEC.Security.Windows.Forms.SecurityDialogs.SelectUsers(this.Client.AdminForm, this.Client.ClientSessionId,
					_group.UsersInGroup.IDs, eListener);

				// Turns errors collected during selection into an exception, so the save is
				// skipped and control goes to the catch block.
				eListener.ThrowIfHasCatchedExceptions();

				// An empty selection counts as success: nothing is saved and no warning is shown.
				if (users.Length > 0)
				{
					// Each selected user is added to the in-memory member list, and the whole
					// group is then saved in a single SaveIdentity call.
					foreach (CALNETEC.Common.Infos.UserData u in users)
					{
						_group.UsersInGroup.Add(u);
					}
					lSucceeded = this.Client.SecurityManager.SaveIdentity(this.Client.ClientSessionId,
						this._group, eListener);
					// The change message and the reload run after the save whatever SaveIdentity
					// returned.
					this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowSubNodes | MessageFlowDirection.FlowParent | MessageFlowDirection.FlowContentNodes);
					ReloadContent();
				}
				else
				{
					lSucceeded = true;
				}
			}
			catch (Exception ex)
			{
				// Any exception, including the one raised by ThrowIfHasCatchedExceptions, is
				// recorded in the listener so the reporting below handles it.
				eListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			if (eListener.HasCatchedExceptions)
			{
				// Any recorded error overrides a true result from SaveIdentity.
				lSucceeded = false;
			}
			CALNETEC.Security.Windows.Forms.SecurityDialogs.ShowSecurityViolationDialogIfNeeded(this.Client.AdminForm, eListener);
			// Example: two users are picked and SaveIdentity returns false, so lSucceeded stays
			// false and this warning appears after any security dialog.
			if (!lSucceeded)
			{
				MessageBox.Show(this.Client.AdminForm, "Es wurde kein Benutzer hinzugefügt !", "Abbruch", MessageBoxButtons.OK,
					MessageBoxIcon.Warning);
			}
		}
	}



	#region KFDs

	/// <summary>
	/// SingleKFDPNode ist eine Klasse für den SingleKnwonFDPackageNodeDarstellungsbaum.
	/// </summary>
	public class SingleKFDPNode : SingleFDPNode
	{
		/// <summary>
		/// Liefert den <see cref="CALNETEC.Environment.Data.FixData.KnownFixDataPackInfo">KnownFixDataPackInfo</see> 
		/// des AdminConcoleNodes.
		/// </summary>
		public KnownFixDataPackInfo KFDPInfo
		{
			// Casts the base FDPInfo on every read. The constructor passes a KnownFixDataPackInfo
			// to the base, so the cast holds for nodes built through it.
			get { return (KnownFixDataPackInfo) this.FDPInfo; }
		}

		/// <summary>
		/// SingleKFDPNode Konstruktor
		/// </summary>
		/// <param name="yClient">AdministartionClient, der auf diesem AdminConsoleNode arbeitet.</param>
		/// <param name="yKPackageInfo">KnownFixDataPackInfo dieses Admin Console Node.</param>
		/// <param name="yNodeName">Anzeigename des AdminConsoleNodes</param>
		/// <param name="yCACProvider">ICACProvider</param>
		public SingleKFDPNode(AdministrationClient yClient, KnownFixDataPackInfo yKPackageInfo, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yKPackageInfo, yNodeName, yCACProvider)
		{
			// Runs after the base constructor, so the base's setup is done before the caption, the
			// apply action and the FileName property are added here.
			base.DetailNodesAreaCaption = "Bekannte Fix Daten Packages der DB...";
			DefineActions();
			ReloadContent();
		}

		/// <summary>
		/// definiert die Aktionen für diesen KonsolNode
		/// </summary>
		private void DefineActions()
		{
			this.Actions.AddNewAction("FDP auf Datenbank applizieren...").OnAction += new PerformConsoleNodesActionDelegate(actionAppliziereFDP_OnAction);
		}

		/// <summary>
		/// Applikationsaktion für den SingleKFD
		/// </summary>
		private void actionAppliziereFDP_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// The dialog offers every database unique name in the current core admin
			// configuration.
			DialogSelectUniqueDBName selectUniqueDBValue =
				new DialogSelectUniqueDBName(this.CurrentCoreAdminConfig.DbConnectionInfos.DataBaseUniqueNames);

			if (selectUniqueDBValue.ShowDialog() == DialogResult.OK)
			{
				// The busy form appears before the name is checked, and it is hidden after the if
				// block in both cases.
				BusyForm.ShowForm("Bitte warten, FixDatenPackage wird eingespielt...");

				string lSelDBUname = selectUniqueDBValue.SelectedDBUniqueName;
				// An empty or null selection skips the apply call.
				if (lSelDBUname != string.Empty && lSelDBUname != null)
				{
					// The apply call takes a collection, so this node's single package is wrapped
					// in a one-element collection.
					KnownFixDataPackInfoCollection lKFDPInfoCol = new KnownFixDataPackInfoCollection();
					lKFDPInfoCol.Add(this.KFDPInfo);

					this.Client.FixDataPackageManagement.ApplyFixDataPackageForDB(lSelDBUname, lKFDPInfoCol, this.Client.ClientSessionId);
				}
				BusyForm.HideForm();
			}
		}

		/// <summary>
		/// Schreibt den Dateinamen des Packages in die Properties.
		/// </summary>
		private void ReloadContent()
		{
			// Only the package file name is written here; any other properties come from the base
			// node.
			this.Properties["FileName"].Value = this.KFDPInfo.PackageFileName;
		}
	}
	#endregion

	#region KSUs

	/// <summary>
	/// SingleKnownStructureUpdateNode ist ein Darstellungsbaumknoten für ein bekanntes Strukturupdate.
	/// </summary>
	public class SingleKnownStructureUpdateNode : SingleStructureUpdateNode
	{
		/// <summary>
		/// SingleKnownStructureUpdateNode Konstruktor
		/// </summary>
		/// <param name="yClient">AdministrationClient, der auf diesem AdminConsoleNode arbeitet.</param>
		/// <param name="yUpdateInfo">Zugrundeliegendes UpdateInfo des Admin Console Node.</param>
		/// <param name="yCACProvider">ICACProvider</param>
		public SingleKnownStructureUpdateNode(AdministrationClient yClient, UpdateInfo yUpdateInfo, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yUpdateInfo, yCACProvider)
		{
			// Content is filled before the actions are defined. Both read UpdateInfo, which the
			// base constructor supplies.
			base.DetailNodesAreaCaption = "Bekannte Struktur Updates...";
			SetContentFromUpdateInfo();
			DefineActions();
		}

		/// <summary>
		/// Schreibt die Inhalte aus den UpdateInfo in die AdminConsole Node Properties
		/// </summary>
		private void SetContentFromUpdateInfo()
		{
			// Writes one property per success entry, keyed by database. Example: an entry for
			// database "A" gives the property "Erfolg in A" with the status's ToString text.
			// Entries that are no longer in Success are not removed here.
			foreach (UpdateSuccessInfo lItem in UpdateInfo.Success)
			{
				this.Properties["Erfolg in " + lItem.DbUniqueName].Value = lItem.Status.ToString();
			}
		}

		/// <summary>
		/// Lädt die Inhalte aus den UpdateInfo neu in die AdminConsole Node Properties
		/// </summary>
		private void ReloadContent()
		{
			// ReloadUpdateInfo must run first, or SetContentFromUpdateInfo would write the old
			// statuses again.
			ReloadUpdateInfo();
			SetContentFromUpdateInfo();
		}

		/// <summary>
		/// Definiert die Aktionen für den SingleKSUNode
		/// </summary>
		private void DefineActions()
		{
			this.Actions.AddNewAction("Struktur Update als für DB notwendig setzen...").OnAction += new PerformConsoleNodesActionDelegate(actionSetNeededForDB_OnAction);	
		}

		/// <summary>
		/// OnAction Handler für die ausgewählte Action
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">ConsoleNodesPerformActionArgs</param>
		private void actionSetNeededForDB_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Collects the databases this update can still be set as needed for: those with no
			// success entry, or with status Unknown.
			ArrayList l1UpdateFreeDBUNameDummyList = new ArrayList();

			foreach (string l1CheckDBName in this.CurrentCoreAdminConfig.DbConnectionInfos.DataBaseUniqueNames)
			{
				// Looks up the entry by unique name. A null result means the update has no status
				// for that database yet.
				UpdateSuccessInfo lUpdateSuccessInfo = this.UpdateInfo.Success[l1CheckDBName];
				if (lUpdateSuccessInfo == null || lUpdateSuccessInfo.Status == UpdateSuccessStatus.Unknown)
				{
					l1UpdateFreeDBUNameDummyList.Add(l1CheckDBName);
				};
			};

			// When every configured database already has a known status, an information box is
			// shown instead of an empty selection dialog.
			if (l1UpdateFreeDBUNameDummyList.Count > 0)
			{
				DialogSelectUniqueDBName selectUniqueDBValue =
					new DialogSelectUniqueDBName((string[]) l1UpdateFreeDBUNameDummyList.ToArray(typeof (string)));

				if (selectUniqueDBValue.ShowDialog() == DialogResult.OK)
				{
					string lSelDBUname = selectUniqueDBValue.SelectedDBUniqueName;
					// Only the empty string is filtered here. The list passed to the dialog came
					// from the configured names.
					if (lSelDBUname != string.Empty)
					{
						BusyForm.ShowForm("Bitte warten! Struktur Update wird für Datenbank " + lSelDBUname + " wird als Needed gesetzt!");
						// Marks the update as needed on the server, then reloads so the new status
						// appears in this node's properties.
						this.Client.UpdatePerformingManagementService.SetUpdateStatusNeeded(this.UpdateInfo.UpdateId, lSelDBUname, this.Client.ClientSessionId);
						ReloadContent();

						// Tells the caller that the sub nodes are out of date and must be rebuilt.
						e.NodesDirty = ConsoleNodeDirtyTypes.SubNodes;
						BusyForm.HideForm();
					};
				}
			} else
			{
				MessageBox.Show("Dieses Update ist bereits in allen Datenbanken als notwendig eingetragen!", "Bereits überall notwendig...", MessageBoxButtons.OK, MessageBoxIcon.Information);
			};
		}
	}
	#endregion

	#region KUPs

	/// <summary>
	/// SingleUnknownUpdatePackageNode wird verwendet, um die bekannten, aber noch nicht applizierten UpdatePackages im AdminConsoleNode-Darstellungsbaum anzuzeigen.
	/// Zugrunde liegt bei einem SingleUnknownUpdatePackageNode immer ein  noch nicht einspielter CALNETEC.Environment.Data.UpdatePackages.KnownUpdatePackageInfo .
	/// Folgende Aktionen sind für ein SingleKnownUpdatePackageNode vorgesehen:
	/// 1] UpdatePackage einspielen 
	/// Wird ein UpdatePackage erfolgreich für die Datenbank aktualisiert, verschwindet es unter dem Knoten SingleKnownUpdatePackage und wandert unter den Knoten SingleProcessedUpdatePackage.
	/// </summary>
	public class SingleKnownUpdatePackageNode : SingleUpdatePackageNode
	{
		/// <summary>
		/// SingleUnknownUpdatePackageNode Konstruktor
		/// </summary>
		/// <param name="yClient">AdministrationClient, der auf diesem AdminConsoleNode arbeitet.</param>
		/// <param name="yKUPI">Zugrundeliegendes KnownUpdatePackageInfo dieses Admin Console Node.</param>
		/// <param name="yNodeName">Anzeigename des AdminConsoleNodes.</param>
		/// <param name="yCACProvider">ICACProvider</param>
		public SingleKnownUpdatePackageNode(AdministrationClient yClient, KnownUpdatePackageInfo yKUPI, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yKUPI, yNodeName, yCACProvider)
		{
			// Only the caption and the label of the processing action differ from
			// SingleProcessedUpdatePackageNode. The processing itself comes from
			// SingleUpdatePackageNode.
			base.DetailNodesAreaCaption = "Bekannte, noch nicht eingespielte Update Package(s)...";
			SetDoProcessUPDActionName("UpdatePackage einspielen");
		}
	}
	#endregion

	#region PlugIn-Info-Node

	/// <summary>
	/// SinglePlugInInfoNode wird zur Anzeigen von PlugIns im AdminConsoleNode-Darstellungsbaum verwendet.
	/// Derzeit gibt es zu dieser Klasse keine UpdateInfo, da die Informationen über PlugIns als eigene Klasse (PlugInDefinitionAttribute) vorliegt.
	/// </summary>
	public class SinglePlugInInfoNode : AdminConsoleNode
	{
		/// <summary>
		/// The plug-in description shown by this node. Its assembly, class and plug-in name also
		/// identify the plug-in when it is unregistered.
		/// </summary>
		private PlugInDefinitionAttribute _plugInInfo;
		/// <summary>
		/// Receives the unregister call. The node never reads from it.
		/// </summary>
		private IPlugInUnregistrator _plugInRegistry;
		/// <summary>
		/// SinglePlugInInfoNode Konstruktor
		/// </summary>
		/// <param name="yClient">AdministrationClient, der auf diesem AdminConsoleNode arbeitet.</param>
		/// <param name="yPlugInDefinition">Zugrundeliegendes PlugInDefinitionAttribute dieses Admin Console Node.</param>
		/// <param name="yCACProvider">ICACProvider</param>
		public SinglePlugInInfoNode(AdministrationClient yClient, IPlugInUnregistrator yPluginRegistry, PlugInDefinitionAttribute yPlugInDefinition, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yPlugInDefinition.PlugInName, yCACProvider)
		{
			this._plugInInfo = yPlugInDefinition;
			this._plugInRegistry = yPluginRegistry;
			this.ImageIndex = 13;
			DefineInfo();
		}

		/// <summary>
		/// Belegt die Properties und Actions für den SinglePlugInInfoNode
		/// </summary>
		private void DefineInfo()
		{
			this.Properties["Beschreibung"].Value = this._plugInInfo.PlugInDescription;
			this.Properties["PlugIn Typ"].Value = this._plugInInfo.PlugInType;
			// Builds a comma-separated list from the two flags. Both set gives "Client,Server",
			// only the server flag gives "Server", and neither gives an empty string.
			string lMyPlugInTypeAsString = "";
			if (this._plugInInfo.IsClientPlugIn)
			{
				lMyPlugInTypeAsString += lMyPlugInTypeAsString == string.Empty ? "Client" : ",Client";
			}
			if (this._plugInInfo.IsServerPlugIn)
			{
				lMyPlugInTypeAsString += lMyPlugInTypeAsString == string.Empty ? "Server" : ",Server";
			}
			this.Properties["PlugIn Art"].Value = lMyPlugInTypeAsString;
			this.Properties["Assembly"].Value = this._plugInInfo.AssemblyName;
			this.Properties["Class-Name"].Value = this._plugInInfo.ClassName;
			// Existing actions are cleared, so this node offers only the unregister action.
			this.Actions.Clear();
			this.Actions.AddNewAction("Registrierung aufheben").OnAction += new PerformConsoleNodesActionDelegate(removePlugIn_OnAction);
		}

		private void removePlugIn_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Only the registry is called. The node is not removed or refreshed here.
			this._plugInRegistry.UnRegisterPlugIn(this._plugInInfo.AssemblyName, this._plugInInfo.ClassName, this._plugInInfo.PlugInName);
		}
	}

	#endregion

	#region PackageNodes

	/// <summary>
	/// SingleProcessedUpdatePackageNode wird verwendet, um die bekannten, aber bereit applizierten UpdatePackages im AdminConsoleNode-Darstellungsbaum anzuzeigen.
	/// Zugrunde liegt bei einem SingleProcessedUpdatePackageNode immer ein KnownUpdatePackageInfo.
	/// Folgende Aktionen sind für ein SingleProcessedUpdatePackageNode vorgesehen:
	/// 1] UpdatePackage ERNEUT einspielen (überschreiben) 
	/// </summary>
	public class SingleProcessedUpdatePackageNode : SingleUpdatePackageNode
	{
		/// <summary>
		/// SingleProcessedUpdatePackageNode Konstruktor
		/// </summary>
		/// <param name="yClient">AdministrationClient, der auf diesem AdminConsoleNode arbeitet.</param>
		/// <param name="yKUPI">Zugrundeliegendes KnownUpdatePackageInfo dieses Admin Console Node.</param>
		/// <param name="yNodeName">Anzeigename des AdminConsoleNodes.</param>
		/// <param name="yCACProvider">ICACProvider</param>
		public SingleProcessedUpdatePackageNode(AdministrationClient yClient, KnownUpdatePackageInfo yKUPI, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, yKUPI, yNodeName, yCACProvider)
		{
			base.DetailNodesAreaCaption = "Durchgeführte Update Package(s)...";
			SetDoProcessUPDActionName("UpdatePackage erneut einspielen...");
		}
	}
	#endregion

	#region ScheduleNodes

	/// <summary>
	/// Darstellungsklasse für einzelne Schedules.
	/// </summary>
	public class SingleScheduleNode : AdminConsoleNode
	{
		/// <summary>
		/// Enthält den dargestellten Schedule.
		/// </summary>
		private Schedule _schedule;
		/// <summary>
		/// Enthält den zugehörigen SchedulesNode.
		/// </summary>
		private SchedulesNode _parentNode;

		/// <summary>
		/// initialisiert ein neues SingleSchedule
		/// </summary>
		/// <param name="yClient">zugrunde liegender Client</param>
		/// <param name="yParentNode">übergeordneter Schedule</param>
		/// <param name="ySchedule">dazugehöriger Schedule</param>
		/// <param name="yCACProvider">Zugriff auf CAC</param>
		public SingleScheduleNode(AdministrationClient yClient, SchedulesNode yParentNode, Schedule ySchedule, ICurrentCoreAdminConfigProviderNode yCACProvider)
			: base(yClient, ySchedule.Name, yCACProvider)
		{
			// _parentNode is kept because renaming checks name uniqueness through it, and deletion
			// is delegated to it.
			this._schedule = ySchedule;
			this._parentNode = yParentNode;
			this.ImageIndex = 27;
			this.DetailNodesAreaCaption = "";
			ReloadContent();
			DefineActions();
		}

		/// <summary>
		/// Aktualisiert diesen Node.
		/// </summary>
		protected override void Refresh()
		{
			// Reloads the properties and runs the base refresh between one BeginUpdate/EndUpdate
			// pair. ReloadContent nests its own pair inside it.
			this.BeginUpdate();
			ReloadContent();
			base.Refresh();
			this.EndUpdate();
		}

		private void ReloadContent()
		{
			this.BeginUpdate();
			this.Properties["Name"].Value = this._schedule.Name;
			// Both dates start at MinValue and take the latest value over all plans. Example:
			// plans tried at 10:00 and 12:00 give 12:00. With no plans both stay MinValue.
			DateTime lastTry = DateTime.MinValue;
			DateTime lastOk = DateTime.MinValue;
			foreach (SchedulePlan plan in this._schedule.Plans)
			{
				if (plan.LastOccuranceTry > lastTry)
				{
					lastTry = plan.LastOccuranceTry;
				}
				if(plan.LastOccuranceOK > lastOk)
				{
					lastOk = plan.LastOccuranceOK;
				}
			}
			// When DataHelpers.IsNeutralVonDatum accepts the date, "nie" is shown instead of a
			// DateTime value. The same check applies to the last success below.
			if (DataHelpers.IsNeutralVonDatum(lastTry))
			{
				this.Properties["Letzter Versuch"].Value = "nie";
			}
			else 
			{
				this.Properties["Letzter Versuch"].Value = lastTry;
			}
			if (DataHelpers.IsNeutralVonDatum(lastOk))
			{
				this.Properties["Letzter Erfolg"].Value = "nie";
			}
			else 
			{
				this.Properties["Letzter Erfolg"].Value = lastOk;
			}
			this.EndUpdate();
		}

		/// <summary>
		/// Definiert die dargestellten Aktionen für diesen Knoten.
		/// </summary>
		private void DefineActions()
		{
			ConsoleNodeAction cnaScheduleEigenschaften = this.Actions.AddNewAction("Eigenschaften");
			cnaScheduleEigenschaften.OnAction += new PerformConsoleNodesActionDelegate(cnaScheduleEigenschaften_OnAction);
			this.DefaultAction = cnaScheduleEigenschaften;
			// The separator sets "Entfernen" apart from "Eigenschaften", which is also the default
			// action.
			this.Actions.AddSeparator();
			this.Actions.AddNewAction("Entfernen").OnAction += new PerformConsoleNodesActionDelegate(cnaScheduleDelete_OnAction);
		}


		/// <summary>
		/// Diese Node lässt umbenennen.
		/// </summary>
		public override bool CanRename
		{
			get
			{
				// Always true, so the console lets the user rename any schedule node through
				// OnRename.
				return true;
			}
		}
		/// <summary>
		/// Setzt einen neuen Namen.
		/// </summary>
		/// <param name="yNewName">neuer Name</param>
		/// <returns>wirksam gesetzter Name</returns>
		public override string OnRename(string yNewName)
		{
			// Returns the current DisplayName unless the new name is unique among the parent's
			// schedules (excluding this schedule's ID) and SetSchedule succeeds without caught
			// exceptions.
			string newName = this.DisplayName;
			if (this._parentNode.ScheduleNameIsUnique(yNewName, this._schedule.ID))
			{
				// The new name is written to the in-memory schedule before saving. When the save
				// fails, the returned display name is still the old one.
				this._schedule.Name = yNewName;
				ExceptionListener eListener = new ExceptionListener("ScheduleOnRename");
				if ((this.Client.ScheduleManagementService.SetSchedule(this.Client.ClientSessionId, this._schedule, eListener)) 
					&& (!eListener.HasCatchedExceptions))
				{
					newName = yNewName;
				}
				if (eListener.HasCatchedExceptions)
				{
					// Errors are only written to the debug log; the user sees no message here.
					DebugLog.WriteLine("Fehler:\r\n{0}", eListener);
				}
			}
			return newName;
		}


		void cnaScheduleDelete_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Removal is left entirely to the parent SchedulesNode.
			this._parentNode.RemoveSchedule(this._schedule);
		}

		void cnaScheduleEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Every path ends in the finally block with EndEdit or CancelEdit, so dialog changes
			// to the schedule are kept only when the save succeeded.
			this._schedule.BeginEdit();
			bool changeMade = false;
			try
			{
				using (DialogEditSchedule lMyDialog = new DialogEditSchedule(this.Client))
				{
					// Lets the dialog ask the parent for a unique name while the schedule is
					// edited.
					lMyDialog.Renaming += new GetUniqueNameDelegate(dialog_Renaming);
					lMyDialog.Schedule = this._schedule;
					if (lMyDialog.ShowDialog(this.Client.MainForm) == DialogResult.OK)
					{
						ExceptionListener listener = new ExceptionListener("cnaScheduleEigenschaften_OnAction");
						if ((this.Client.ScheduleManagementService.SetSchedule(this.Client.ClientSessionId, this._schedule, listener))
							&& (!listener.HasCatchedExceptions))
						{
							changeMade = true;
						}
						else
						{
							MessageBox.Show(this.Client.MainForm, "Der Schedule konnte nicht gespeichert werden.", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
			finally
			{
				if (changeMade)
				{
					this._schedule.EndEdit();
					// After a successful save the node is marked fully dirty and refreshed, which
					// reloads the name and last run dates.
					SetDirty(ConsoleNodeDirtyTypes.Full);
					this.Refresh();
				}
				else
				{
					// Reached on Cancel, on a failed save and on an exception, which still
					// propagates after the edit is cancelled.
					this._schedule.CancelEdit();
				}
			}
		}

		private string dialog_Renaming(string yNewName, Guid yExceptID)
		{
			// Passes the name and the excluded ID unchanged to the parent's GetUniqueScheduleName.
			return this._parentNode.GetUniqueScheduleName(yNewName, yExceptID);
		}
	}

	#endregion

	#region SessionConsoleNodes

	/// <summary>
	/// Klasse stellt eine einzelne Session eines Dienstes in einer eigenen Node dar.
	/// </summary>
	public class SingleSessionConsoleNode : AdminConsoleNode
	{
	  private string _coreName = string.Empty;
	  /// <summary>
	  /// The session shown. Kick Out reads its SessionId from here, while Löschen reads the same
	  /// data back from Tag.
	  /// </summary>
	  private ClientSessionData _sessionData;

		/// <summary>
		/// Konstruktor initialisiert neue Instanz.
		/// </summary>
		/// <param name="yClient">Client dem dies hier gehört</param>
		/// <param name="yNodeName">Name, der für diese Node angezeigt wird</param>
		/// <param name="yCoreName">Name, des zugehörigen Dienstes</param>
		/// <param name="ySessionData">Einstellungen dieser Session.</param>
		/// <param name="yCACProvider">CAC</param>
		public SingleSessionConsoleNode(AdministrationClient yClient, string yNodeName, string yCoreName
    , ClientSessionData ySessionData, ICurrentCoreAdminConfigProviderNode yCACProvider)
			:base(yClient, yNodeName, yCACProvider)
		{
      _coreName = yCoreName;
      _sessionData = ySessionData;

      // Actions are defined first. The properties below are filled once from the session data
      // passed in and are not reloaded elsewhere in this class.
      this.DefineActions();
      base.DetailNodesAreaCaption = "Session(s) Eigenschaft(en)...";
      bool l1SessionDeactivated = ySessionData.Deactivated;
      
      // Format "D" writes the Guid as 32 hex digits in hyphen-separated groups.
      this.Properties["SessionID"].Value = ySessionData.SessionId.ToString("D");
      this.Properties["User Name"].Value = ySessionData.Context.UserName;
      this.Properties["Workstation Name"].Value = ySessionData.Context.WorkStationName;
      this.Properties["Culture Name"].Value = ySessionData.Context.CultureName;
      this.Properties["Core Name"].Value = yCoreName;
      this.Properties["Session Typ"].Value = ySessionData.SessionType;
      // Format "G" gives the general date with long time in the current culture. LastKeepAlive
      // below uses the same format.
      this.Properties["gestartet"].Value = ySessionData.Started.ToString("G");
      // A deactivated session shows "Deaktiviert" and a blank last activation. An active one shows
      // its last keep-alive time.
      if (l1SessionDeactivated)
      {
        this.Properties["Aktiv"].Value = "Deaktiviert";
        this.Properties["Letzte Aktivierung"].Value = "";
      }
      else
      {
        this.Properties["Aktiv"].Value = "Aktiv";
        this.Properties["Letzte Aktivierung"].Value = ySessionData.LastKeepAlive.ToString("G");
      };

      // The delete handler casts Tag back to ClientSessionData, so Tag must keep holding it.
      base.Tag = ySessionData;
    }




    private void DefineActions()
    {
      this.Actions.AddNewAction("Löschen").OnAction += new PerformConsoleNodesActionDelegate(actionLoeschen_OnAction);
      // Kick Out is offered only when the current user is an administrator at the time the node is
      // built.
      if (this.Client.CurrentUserIsAdministrator())
      {
          this.Actions.AddSeparator();
          this.Actions.AddNewAction("Kick Out").OnAction += new PerformConsoleNodesActionDelegate(actionkickOut_OnAction);
      }
    }

    /// <summary>
    /// EventHandler für die Action-Löschen....
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// 
    private void actionLoeschen_OnAction(object sender, ConsoleNodesPerformActionArgs e)
    {
      CALNETEC.Common.Busy.BusyForm.ShowForm("Bitte warten! Ausgewählte Session wird beendet!");

      // The node leaves its parent's content only when CancelSession returns true. The busy form
      // is hidden afterwards in both cases.
      if (
        this.Client.CoreWindowsServiceManagementService.CancelSession(((ClientSessionData) this.Tag).SessionId)
        )
      {
        if (e.Node != null)
        {
          e.Node.ParentNode.ContentNodes.Remove(e.Node);
        }
      }

      CALNETEC.Common.Busy.BusyForm.HideForm();
    }

    /// <summary>
    /// EventHandler für die Action-KickOut....
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// 
    private void actionkickOut_OnAction(object sender, ConsoleNodesPerformActionArgs e)
    {
        // The kickout is sent for this session's ID with Guid.Empty, a message naming the acting
        // user and workstation, and a 30-second span.
        Guid kickID = _sessionData.SessionId;
        string message = string.Format("Der User {0} auf {1} hat Sie soeben hinausgekickt.", this.Client.UserInfo.Name, this.Client.WorkstationInfo.Name);
        this.Client.SendKickoutSubscription(kickID, Guid.Empty, message, TimeSpan.FromSeconds(30));
    }
	}
    #endregion

    #region SQL Server Nodes

    /// <summary>
    /// Zeigt SQL-Server (Rechnername) mit Statistik-Infos an...
    /// </summary>
    public class SingleSQLServerNode : AdminConsoleNode
    {
        /// <summary>
        /// The server name. It is the key for every backup path and statistics call on this node.
        /// </summary>
        private string _serverHostname = string.Empty;

        /// <summary>
        /// Initialisiert SingleSQLServerNode...
        /// </summary>
        /// <param name="yClient"></param>
        /// <param name="ySqlServerName"></param>
        /// <param name="yCACProvider"></param>
        public SingleSQLServerNode(
            AdministrationClient yClient, string ySqlServerName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, ySqlServerName, yCACProvider)
        {
            _serverHostname = ySqlServerName;
            // Properties are loaded before the statistics sub node is added, and actions are
            // defined last.
            ReloadContent();

            //Hinzufügen der Unternodes
            ReloadSubNodes();

            DefineActions();
        }

        private void ReloadContent()
        {
            this.BeginUpdate();

            this.Properties["Name"].Value = _serverHostname;
            // Reading SqlServerBackupPath calls the backup service, so each reload makes one
            // server call.
            this.Properties["Backup-Pfad"].Value = this.SqlServerBackupPath;

            this.EndUpdate();
        }

        private void ReloadSubNodes()
        {
            this.BeginUpdate();

            // Adds one statistics node without clearing SubNodes. It is called only from the
            // constructor.
            SingleSQLServerStatisticsNode l1SQLStatNode = new SingleSQLServerStatisticsNode(this.Client, _serverHostname, this.Cacprovider);
            this.SubNodes.Add(l1SQLStatNode);
            this.EndUpdate(); 
        }

        /// <summary>
        /// Zeigt, wohin das Server-Backup geschrieben wird...
        /// </summary>
        public string SqlServerBackupPath
        {
            get
            {
                // No caching: every read asks the service again for this server's backup path.
                string sqlServerBackupPath = this.Client.BackupManagementService.GetServerBackupPath(this.Client.ClientSessionId, _serverHostname);
                return sqlServerBackupPath;
            }
        }
        



        private void DefineActions()
        {
            this.Actions.AddSeparator();
            ConsoleNodeAction lSetServerAction = this.Actions.AddNewAction("Eigenschaften");
            this.DefaultAction = lSetServerAction;
            lSetServerAction.OnAction += new PerformConsoleNodesActionDelegate(editSqlServerDetails_OnAction);
        }

        private void editSqlServerDetails_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            DialogEditSqlServerProperties l1Dialog = new DialogEditSqlServerProperties();
            l1Dialog.SqlServerName = _serverHostname;
            // Fills the dialog with the path currently stored on the server.
            l1Dialog.SqlServerBackupPath = SqlServerBackupPath;

            if (l1Dialog.ShowDialog() == DialogResult.OK)
            {
                // Saves using the server name as returned by the dialog, then reloads so the
                // property shows the stored path.
                this.Client.BackupManagementService.SetServerBackupPath(this.Client.ClientSessionId, l1Dialog.SqlServerName, l1Dialog.SqlServerBackupPath);
                ReloadContent();
            };
        }
    }

    /// <summary>
    /// Zeigt Statistik-Daten eines Sql-Servers an...
    /// </summary>
    public class SingleSQLServerStatisticsNode : AdminConsoleNode
    {
        /// <summary>
        /// The server whose statistics are loaded. The constructor sets only this name and the
        /// refresh action; the tables are built in Refresh.
        /// </summary>
        private string _serverHostname = string.Empty;
        /// <summary>
        /// Initialisiert SingleSQLServerStatisticsNode...
        /// </summary>
        /// <param name="yClient"></param>
        /// <param name="ySqlServerName"></param>
        /// <param name="yCACProvider"></param>
        public SingleSQLServerStatisticsNode(
            AdministrationClient yClient, string ySqlServerName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "Statistik", yCACProvider)
        {
            _serverHostname = ySqlServerName;
            
            DefineActions();
        }

        /// <summary>
        /// Zeigt, wohin das Server-Backup geschrieben wird...
        /// </summary>
        public string SqlServerBackupPath
        {
            get
            {
                string sqlServerBackupPath = this.Client.BackupManagementService.GetServerBackupPath(this.Client.ClientSessionId, _serverHostname);
                return sqlServerBackupPath;
            }
        }

        /// <summary>
        /// Content and tree children are the same collection, so rows and groups added to SubNodes
        /// also appear as content.
        /// </summary>
        public override ConsoleNodeCollection ContentNodes
        {
            get { return this.SubNodes; }
        }

        protected override void Refresh()
        {
            BeginUpdate();
            // Clears the old nodes so repeated refreshes don't pile up copies.
            this.SubNodes.Clear();

            ExceptionListener eListener = new ExceptionListener("SQLServerStatistics");
            // Builds one table node per DataTable returned. Errors caught by the listener are not
            // shown here.
            foreach (DataTable tab in this.Client.BackupManagementService.GetSQLServerStatistics(_serverHostname, eListener).Tables)
            {
                // Created anew per table, it maps a trimmed first-column value to its group node,
                // so rows sharing that value are gathered under one node.
                Hashtable namenDictionary = new Hashtable();
                AdminConsoleNode l1TabellenNode = new AdminConsoleNode(this.Client, tab.TableName, Cacprovider);
                this.SubNodes.Add(l1TabellenNode);

                foreach (DataRow row in tab.Rows)
                {
                    // Each row gets its own node named after its table. Its properties are the
                    // row's cells.
                    AdminConsoleNode l1RowNode = new AdminConsoleNode(this.Client, tab.TableName, Cacprovider);
                    bool firstCol = true;
                    AdminConsoleNode firstNode = null;
                    string firstColName = "";
                    foreach (DataColumn col in tab.Columns)
                    {
                        bool isKey = false;
                        string lColName = col.ColumnName;
                        // The first column is the grouping key for the row.
                        if (firstCol)
                        {
                            firstCol = false;
                            isKey = true;
                        }
                        object lCellObj = row[col];
                        object val = lCellObj;
                        // Strings and the key are trimmed. The key is turned into a string even
                        // when it isn't one, so " master " and "master" map to the same group.
                        if (val is String || isKey)
                        {
                            val = val.ToString().Trim();
                        }
                        if (isKey)
                        {
                            // The first row with a new key value creates the group node under the
                            // table node and sets the row's Name to the key. Later rows with that
                            // value reuse the node.
                            firstNode = namenDictionary[val] as AdminConsoleNode;
                            if (firstNode == null)
                            {
                                firstNode = new AdminConsoleNode(this.Client, val.ToString(), Cacprovider);
                                l1TabellenNode.SubNodes.Add(firstNode);
                                namenDictionary[val] = firstNode;
                                l1RowNode.Properties["Name"].Value = val.ToString();
                            }
                        }
                        else
                        {
                            // firstColName is reset for each row, so in each row the first non-key
                            // string column is stored as "Name". Example: columns db, file, size
                            // and row "master", "m.mdf", 4 give group "master" and a row with Name
                            // "m.mdf" and size 4.
                            if (firstColName == "" && lCellObj is String)
                            {
                                firstColName = lColName;
                                lColName = "Name";
                            }
                            if (lCellObj == null || lCellObj is DBNull)
                            {
                                // A null or DBNull cell is shown as an empty string.
                                l1RowNode.Properties[lColName].Value = "";
                            }
                            else
                            {
                                l1RowNode.Properties[lColName].Value = val;
                            }
                        }
                    }
                    // Each row node is listed both in the table node's content and in its group
                    // node's content.
                    l1TabellenNode.ContentNodes.Add(l1RowNode);
                    firstNode.ContentNodes.Add(l1RowNode);
                }
            }
            // Runs after the nodes are rebuilt, inside the same BeginUpdate/EndUpdate pair.
            base.Refresh();
            this.EndUpdate();
        }

        private void DefineActions()
        {
            this.Actions.AddNewAction("Aktualisieren").OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
        }

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Resets Filled before Refresh, so the node counts as not yet filled while its
            // statistics are loaded again.
            this.Filled = false;
            this.Refresh();
        }

    }
    #endregion
}
