/*
 * Represents one core in the administration console tree, and adds a small node for one
 * core-to-mandant assignment. Each time the core node refreshes, it rebuilds its context-menu
 * actions and child nodes. Its actions call the client's remote services for the core's Windows
 * service or its configuration, and a busy form is shown around the longer calls. Configuration
 * edits follow a fixed order: reload the core's dynamic configuration into CurrentCoreConfig,
 * change that object, then save it. The channel and web-service interface members give child nodes
 * access to that same shared CurrentCoreConfig, so their reload and save calls act on the state
 * this node edits.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.AdminClient.Client.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Knoten, der eine CALNETEC-Core-Instanz repräsentiert 
    /// </summary>
    public class SingleCoreConsoleNode: AdminConsoleNode,
						IChannelsProviderNode,
                        IWebServiceURlsProviderNode
	{
		/// <summary>
		/// Current core name, used as the key for every remote call. It changes only at the end of
		/// a rename that got past the duplicate check.
		/// </summary>
		private string _coreName = String.Empty;

		/// <summary>
		/// Child node references are replaced each time ReloadSubNodes runs.
		/// </summary>
		private ChannelsNode _channelsNode;
		private CoreModulesConsoleNode _modulesNode;
		private SessionsConsoleNode _sessionsNode;
		private CoreEventLogNode _eventLogNode;
		private CoreServiceLogFilesNode _logFiles;
        /// <summary>
        /// Set only when the loaded configuration has web services enabled; otherwise it stays null
        /// or keeps the instance from an earlier reload.
        /// </summary>
        private WebServiceUrlsNode _webServiceUrlsNode;


        /// <summary>
        /// Created on first use by the DialogSelectPlugin property and then reused for every later
        /// plug-in registration.
        /// </summary>
        private DialogSelectPlugIn _dialogSelectPlugin;
        private CorePlugInsConsoleNode _plugInsNode;

        /// <summary>
        /// Child nodes and actions are not built here; they appear once Refresh runs. Base receives
        /// null as its third argument, unlike the assignment node below.
        /// </summary>
        public SingleCoreConsoleNode(AdministrationClient yClient, string yCoreName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base (yClient, yCoreName, null)
		{
            DetailNodesAreaCaption = "Informationen zu Core " + yCoreName;
            _coreName = yCoreName;
            base.ImageIndex = 4;
        }

        /// <summary>
        /// Renaming is handled by OnRename, which the base calls with the name the user typed.
        /// </summary>
        public override bool CanRename
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Inhaltsknoten des Knotens
        /// </summary>
        public override ConsoleNodeCollection ContentNodes
		{
			// SubNodes and ContentNodes are the same collection, so anything added as a child node
			// also appears in the content area.
			get
			{
			    // Dieser ConsoleNode besitzt nur Unterknoten
			    return SubNodes;
			}
		}

        /// <summary>
        /// Returns the name the node should display: the new name on success, or the old one when
        /// the name is unchanged or already taken. Example: renaming "A" to "B" while "B" exists
        /// shows an error and returns "A".
        /// </summary>
        public override string OnRename(string yNewName)
        {
            string retval = _coreName;
            if (yNewName != _coreName)
            {
                BusyForm.ShowForm("Bitte warten, Core wird umbenannt...");

                // The full list of names is fetched from the server, so the duplicate check covers
                // cores not shown in this tree.
                string[] coreNames = Client.CoreAdminConfigurationService.GetAllCoreNames(Client.ClientSessionId);

                // prüfen, ob der neue Core-Name schon existiert
                if (StringHelpers.Contains(yNewName, coreNames) == false)
                {
                    // Loads the stored configuration under the old name, so the configuration that
                    // is renamed and saved holds the core's latest settings.
                    ReLoadCoreDynamicConfigAndSetConfigStoring(_coreName);

                    // The entry under the old name is removed first; the configuration is written
                    // again under the new name only when SaveCurrentCoreConfig runs below.
                    Client.CoreAdminConfigurationService.RemoveCoreDynamicConfiguration(_coreName);

                    CurrentCoreConfig.Name = yNewName;

                    // Mandant assignments are moved to the new name before the core configuration
                    // is saved.
                    ChangeCoreNameInCMZuordnung(_coreName, yNewName);

                    SaveCurrentCoreConfig();

                    // Updating the field last keeps later remote calls on the new name only after
                    // all the steps above have run.
                    _coreName = yNewName;
                    retval = yNewName;

                    BusyForm.HideForm();
                }
                else
                {
                    BusyForm.HideForm();
                    MessageBox.Show("Es existiert bereits ein Core mit diesem Namen.", "Core existiert bereits", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return retval;

        }

        /// <summary>
        /// Configuration is reloaded before the actions and child nodes are rebuilt, because
        /// ReloadSubNodes reads CurrentCoreConfig.WebServicesEnabled. BeginUpdate and EndUpdate
        /// bracket all the changes.
        /// </summary>
        protected override void Refresh()
        {
            BeginUpdate();

            ReLoadCoreDynamicConfigAndSetConfigStoring(DisplayName);

            ReDefineActions();
            ReloadSubNodes();

            base.Refresh();

            EndUpdate();
        }

        /// <summary>
        /// Clearing first keeps repeated refreshes from adding duplicate menu entries. The
        /// GetEnabled handlers query the server's core status each time they are evaluated.
        /// </summary>
        private void ReDefineActions()
		{
			Actions.Clear();

			ConsoleNodeAction actionRefresh = Actions.AddNewAction("Aktualisieren");
			actionRefresh.ShortCut = Shortcut.F5;
			actionRefresh.OnAction += new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);

			Actions.AddSeparator();

			ConsoleNodeAction actionStart = Actions.AddNewAction("Windows-Service starten");
			actionStart.OnAction += new PerformConsoleNodesActionDelegate(actionStart_OnAction);
			actionStart.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionStart_GetEnabled);

			ConsoleNodeAction actionStop = Actions.AddNewAction("Windows-Service stoppen");
			actionStop.OnAction += new PerformConsoleNodesActionDelegate(actionStop_OnAction);
			actionStop.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionStop_GetEnabled);

			Actions.AddSeparator();

			ConsoleNodeAction actionInstall = Actions.AddNewAction("Windows-Service installieren");
			actionInstall.OnAction += new PerformConsoleNodesActionDelegate(actionInstall_OnAction);
			actionInstall.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionInstall_GetEnabled);

			ConsoleNodeAction actionDeInstall = Actions.AddNewAction("Windows-Service deinstallieren");
			actionDeInstall.OnAction += new PerformConsoleNodesActionDelegate(actionDeInstall_OnAction);
			actionDeInstall.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionDeInstall_GetEnabled);

			ConsoleNodeAction actionDelete = Actions.AddNewAction("Löschen");
			actionDelete.OnAction += new PerformConsoleNodesActionDelegate(actionDelete_OnAction);
			actionDelete.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionDelete_GetEnabled);

			Actions.AddSeparator();

			ConsoleNodeAction actionDuplicate = Actions.AddNewAction("Duplizieren");
			actionDuplicate.OnAction += new PerformConsoleNodesActionDelegate(actionDuplicate_OnAction);
			actionDuplicate.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(actionDuplicate_GetEnabled);

			Actions.AddSeparator();

			ConsoleNodeAction actionDownLoadLogFiles = Actions.AddNewAction("Log-Dateien herunterladen...");
			actionDownLoadLogFiles.OnAction += new PerformConsoleNodesActionDelegate(actionDownloadLogFiles_OnAction);

			Actions.AddSeparator();

			ConsoleNodeAction actionEigenschaften = Actions.AddNewAction("Eigenschaften");
			actionEigenschaften.OnAction += new PerformConsoleNodesActionDelegate(actionEigenschaften_OnAction);
		}

		/// <summary>
		/// Löscht die aktuellen Subknoten und erstellt neue entsprechend des Datensatzes
		/// </summary>
		private void ReloadSubNodes()
		{
            // Marks the node as loaded; the refresh action resets this to false before it calls
            // Refresh.
            Filled = true;

            // clear all subnodes
			SubNodes.Clear();
			// ContentNodes returns SubNodes, so this clears the collection that was just cleared.
			ContentNodes.Clear();

            // Channels
			_channelsNode = new ChannelsNode(this, this.Client, "Remote-Channels", this);
			SubNodes.Add(_channelsNode);

            // WebService Urls
            if (CurrentCoreConfig.WebServicesEnabled)
            {
                // Created only when the current configuration enables web services, so changing
                // that setting changes the set of child nodes on the next reload.
                _webServiceUrlsNode = new WebServiceUrlsNode(this, this.Client, "WebService-Definitionen", this);
                SubNodes.Add(_webServiceUrlsNode);                
            }

            // Module-Knoten initialisieren
			_modulesNode = new CoreModulesConsoleNode(this.Client, _coreName, "Module", this);
			SubNodes.Add(_modulesNode);

            // PlugIns own Node
            _plugInsNode = new CorePlugInsConsoleNode(this.Client, this, this);
            SubNodes.Add(_plugInsNode);

            // Sessions
			_sessionsNode = new SessionsConsoleNode(this.Client, "Sessions", _coreName, this);
			SubNodes.Add(_sessionsNode);

            // Event-Logs
			_eventLogNode = new CoreEventLogNode(this.Client, _coreName, this);
			SubNodes.Add(_eventLogNode);

            // Log-Dateien des Services
			_logFiles = new CoreServiceLogFilesNode(this.Client, _coreName, "Log-Files", this);
			SubNodes.Add(_logFiles);
		}

        /// <summary>
        /// Moves every mandant assignment from the old core name to the new one in the core admin
        /// configuration, then saves it. Example: two mandant IDs assigned to "A" cause two
        /// removals and then two additions for "B". An empty list changes nothing, but the
        /// configuration is still committed and saved.
        /// </summary>
        private void ChangeCoreNameInCMZuordnung(string yOldName, string yNewName)
        {
            // Reloads the admin configuration so that the IDs and the changes are based on its
            // current stored state.
            ReLoadCoreAdminConfig();

            Guid[] mandantsId = CurrentCoreAdminConfig.GetMandantIdFromCoreName(yOldName);

            // 1 remove mandantId assign for OldName

            CurrentCoreAdminConfig.BeginChange();

            // All removals run before any addition, inside one BeginChange/CommitChange pair.
            foreach (Guid mandantId in mandantsId)
                    CurrentCoreAdminConfig.RemoveMandantCoreNameAssignments(yOldName, mandantId);

            foreach (Guid mandantId in mandantsId)
                    CurrentCoreAdminConfig.AddMandantCoreNameAssignment(yNewName, mandantId);
                

            CurrentCoreAdminConfig.CommitChange();

            SaveCurrentCoreAdminConfig();
        }

        #region popup - actions

        /// <summary>
        /// Resetting Filled before Refresh marks the child nodes to be loaded again.
        /// </summary>
        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            Filled = false; // evtl. subnodes zum laden markieren

            Refresh();
		}

        /// <summary>
        /// The properties dialog edits the freshly loaded CurrentCoreConfig directly. The
        /// configuration is saved only on OK, and the child nodes are rebuilt because the
        /// web-service setting may have changed.
        /// </summary>
        private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReLoadCoreDynamicConfigAndSetConfigStoring(CoreName);

            using (DialogCoreProperties dlg = new DialogCoreProperties(CurrentCoreConfig))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    BusyForm.ShowForm("Bitte warten! Die Core Konfiguration wird gespeichert...");

                    SaveCurrentCoreConfig();

                    ReloadSubNodes();

                    BusyForm.HideForm();
                }
            }
        }

        /// <summary>
        /// Deletion runs only after the user confirms. It deinstalls the Windows service if one
        /// exists, then removes the core's stored configuration.
        /// </summary>
        private void actionDelete_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			bool doDeinstall = false;
			if (MessageBox.Show("Wollen Sie wirklich den Core " + _coreName + " deinstallieren, seine Dateien löschen und seine Config entfernen?", "Sind Sie sich sicher?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK)
			{
                BusyForm.ShowForm("Bitte warten, der Core " + _coreName + " wird entfernt...");
				
				// When the status is Unknown or NotInstalled there is nothing to deinstall, so
				// that case counts as success.
				CoreStatus coreService = Client.CoreWindowsServiceManagementService.GetCoreStatus(Client.ClientSessionId, _coreName);
				if (coreService.Type != CoreStatusType.Unknown &&	coreService.Type != CoreStatusType.NotInstalled)
				{
					doDeinstall = DoDeinstall();
				}
				else
				{
					doDeinstall = true;
				}

				if (doDeinstall == true)
				{
					// The configuration is removed only when deinstallation succeeded or was not
					// needed.
					Client.CoreAdminConfigurationService.RemoveCoreDynamicConfiguration(_coreName);
					BusyForm.HideForm();
				}
				else
				{
					BusyForm.HideForm();
                    MessageBox.Show("Der Core " + _coreName + " konnte nicht entfernt werden.", "Entfernen nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

				// 'CoreNames' im 'CoreConsole' veraltet, daher dirty markieren, dass im RW-W/B die aktuelle Liste geladen wird
				// Da andere Knoten einen anderen Kind/Eltern Zusammenhang haben, gibt es kein gemeinsamen Eltern, so daß wir danach noch auf die 
				// Kinder des Eltern (RW-W/K-Bereich) zugreifen, indem wir die gewünschte Nachricht direkt an den wirklichen Eltern-Knoten der
				// Core-Liste senden

				ParentNode.SetDirty(ConsoleNodeDirtyTypes.SubNodes);
                // The parent is marked dirty and RefreshCores is sent whenever the user confirmed,
                // whether or not the removal succeeded.
                SendInformationBasedMessage(NodeMessageNames.RefreshCores, null, MessageFlowDirection.FlowParent);
			}
		}

        /// <summary>
        /// Installs the core's Windows service; on failure the busy form is hidden before the error
        /// message, and on success it is simply hidden.
        /// </summary>
        private void actionInstall_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            BusyForm.ShowForm("Bitte warten, das Windows-Service des Cores " + _coreName + " wird installiert...");

			if (Client.CoreWindowsServiceManagementService.InstallCore(Client.ClientSessionId, _coreName) == false)
            {
                BusyForm.HideForm();
                MessageBox.Show("Der Core " + _coreName + " konnte nicht installiert werden.", "Installieren nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
			}

            BusyForm.HideForm();		
        }

        private void actionStart_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            BusyForm.ShowForm("Bitte warten, das Windows-Service des Cores " + _coreName + " wird gestartet...");

			if (Client.CoreWindowsServiceManagementService.StartCore(Client.ClientSessionId, _coreName) == false)
            {
                BusyForm.HideForm();
                MessageBox.Show("Das Windows-Service des Cores " + _coreName + " konnte nicht gestartet werden.", "Starten nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
			}

            BusyForm.HideForm();
		}

        private void actionStop_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            BusyForm.ShowForm("Bitte warten, das Windows-Service des Cores " + _coreName + " wird gestoppt...");

			// A core that cannot stop without force but can with force is treated as having user
			// sessions, and the user is asked. Example: checks returning false then true show the
			// prompt; Yes sets force to true.
			bool force = false;
			if (Client.CoreWindowsServiceManagementService.CanStopCoreService(Client.ClientSessionId, _coreName, false) == false &&
				Client.CoreWindowsServiceManagementService.CanStopCoreService(Client.ClientSessionId, _coreName, true) == true)
			{
				// warnung, wenn nochsitzungen bestehen !!!
                BusyForm.HideForm();
                if (MessageBox.Show("Es sind Benutzersitzungen auf dem Core " + _coreName + " vorhanden.\r\nWollen Sie das Windows-Service wirklich stoppen?", "Benutzersitzungen", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					force = true;
				}
			}
		
			// If the user answers No, the stop is still attempted, with force false. If the first
			// check already allowed the stop, force also stays false.
			if (Client.CoreWindowsServiceManagementService.StopCore(Client.ClientSessionId, _coreName, force) == false)
			{
                BusyForm.HideForm();
                MessageBox.Show("Das Windows-Service des Cores " + _coreName + " konnte nicht gestoppt werden.", "Stoppen nicht möglich", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
			}

            BusyForm.HideForm();
		}
						
        /// <summary>
        /// Uses DoDeinstall; a false result shows a warning that the deinstallation may be partial.
        /// </summary>
        private void actionDeInstall_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            BusyForm.ShowForm("Bitte warten, der Core " + _coreName + " wird deinstalliert...");

			if (DoDeinstall() == false)
			{
                BusyForm.HideForm();
                MessageBox.Show("Das Windows-Service des Cores " + _coreName + " konnte nicht problemlos deinstalliert werden. Bitte prüfen Sie manuell, wieweit die Deinstallation gekommen ist.", "Deinstallation nicht vollständig", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

            BusyForm.HideForm();
		}

		/// <summary>
		/// versucht den Core zu deinstallieren
		/// </summary>
		/// <returns>true wenn OK, false wenn fehlgeschlagen</returns>
		private bool DoDeinstall()
		{
			// Same two-step check as stopping: a deinstall that needs force means sessions exist,
			// and force is set only if the user answers Yes. DoDeinstall shows no busy form
			// itself; the callers handle that.
			bool force = false;
			if (Client.CoreWindowsServiceManagementService.CanDeinstallCore(Client.ClientSessionId, _coreName, false) == false &&
				Client.CoreWindowsServiceManagementService.CanDeinstallCore(Client.ClientSessionId, _coreName, true) == true)
			{
                if (MessageBox.Show("Es sind Benutzersitzungen auf dem Core " + _coreName + " vorhanden.\r\nWollen Sie das Windows-Service wirklich deinstallieren?", "Benutzersitzungen", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					force = true;
				}
			}

            return Client.CoreWindowsServiceManagementService.UninstallCore(Client.ClientSessionId, _coreName, force);
		}
		
		/// <summary>
		/// CoreStatusType is tested as bit flags: the action is enabled only when the Stopped bit
		/// is set.
		/// </summary>
		private bool actionStart_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			// Nur, wenn installiert und gestoppt
			return (Client.CoreWindowsServiceManagementService.GetCoreStatus(Client.ClientSessionId, _coreName).Type & CoreStatusType.Stopped) == CoreStatusType.Stopped;
		}

		/// <summary>
		/// Enabled whenever stopping is possible at least with force, so the stop action can still
		/// lead to the session prompt.
		/// </summary>
		private bool actionStop_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			return Client.CoreWindowsServiceManagementService.CanStopCoreService(Client.ClientSessionId, _coreName, true);
		}

		/// <summary>
		/// Disabled whenever the Installed bit is set; every other status allows installing.
		/// </summary>
		private bool actionInstall_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			// Nur, wenn nicht instaliert
			if ((Client.CoreWindowsServiceManagementService.GetCoreStatus(Client.ClientSessionId, _coreName).Type & CoreStatusType.Installed) == CoreStatusType.Installed)
			{
				return false;
			}
			// sonst geht es immer
			return true;
		}

		private bool actionDeInstall_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			return Client.CoreWindowsServiceManagementService.CanDeinstallCore(Client.ClientSessionId, _coreName, true);
		}

		/// <summary>
		/// Deletion is enabled under the same condition as deinstallation.
		/// </summary>
		private bool actionDelete_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			return Client.CoreWindowsServiceManagementService.CanDeinstallCore(Client.ClientSessionId, _coreName, true);
		}

		/// <summary>
		/// Clones the current configuration and appends "_1" until no existing core name matches,
		/// ignoring case. Example: for "Core" with "Core_1" already present, "Core_1" is taken, so
		/// the result is "Core_1_1".
		/// </summary>
		private void actionDuplicate_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
			// Core Konfiguration clonen
			CoreDynamicConfiguration newConfig = CurrentCoreConfig.Clone() as CoreDynamicConfiguration;

			// Neuen Namen festlegen
			string newName = newConfig.CoreName;
			// Starting with true makes the loop run at least once, so the copy always gets at
			// least one "_1" suffix. The name list is fetched again on every pass.
			bool isExisting = true;
			while (isExisting == true)
			{
				isExisting = false;
				newName += "_1";
				string[] coreNames = Client.CoreAdminConfigurationService.GetAllCoreNames(Client.ClientSessionId);
				foreach (string coreName in coreNames)
				{
					if (String.Compare(coreName, newName, true) == 0)
					{
						isExisting = true;
						break;
					}
				}
			}
			newConfig.CoreName = newName;

            // This reminder is shown before saving, whatever the outcome.
            MessageBox.Show(Client.MainForm, "Bitte beachten Sie, daß für Netzwerk-, Windows- und EventLog-Einstellungen auch eindeutige Werte gefunden werden sollten !", "Eindeutige Werte sicherstellen !", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

			// The parent is told to refresh its core list only when the server accepts the new
			// configuration; a false result shows nothing.
			if (Client.CoreAdminConfigurationService.SetCoreDynamicConfiguration(Client.ClientSessionId, newConfig) == true)
			{
                SendInformationBasedMessage(NodeMessageNames.RefreshCores, null, MessageFlowDirection.FlowParent);
            }
		}

		/// <summary>
		/// Duplication is always available.
		/// </summary>
		private bool actionDuplicate_GetEnabled(object sender, ConsoleNodesActionArgs e)
		{
			return true;
		}

        #endregion


        #region IChannelsProviderNode - Members
        /// <summary>
        /// Lets the channels child node reload the shared CurrentCoreConfig before it edits
        /// RemoteChannels.
        /// </summary>
        void IChannelsProviderNode.ReloadConfig()
        {
            ReLoadCoreDynamicConfigAndSetConfigStoring(_coreName);
        }

        /// <summary>
        /// Returns the collection held by CurrentCoreConfig, so changes made through it are written
        /// by SaveConfig.
        /// </summary>
        RemoteChannelDynamicConfigurationCollection IChannelsProviderNode.RemoteChannels
        {
            get
            {
                return CurrentCoreConfig.RemoteChannels;
            }
        }

        void IChannelsProviderNode.SaveConfig()
        {
            SaveCurrentCoreConfig();
        }
        #endregion

        /// <summary>
        /// Exposes the name the remote calls use, which changes after a successful rename.
        /// </summary>
        public string CoreName
        {
            get { return _coreName; }
        }

        /// <summary>
        /// Removes every entry that matches "assembly,class" in the chosen server or client list,
        /// ignoring case; all other entries keep their order. Example: "Asm,Cls" is removed for
        /// arguments "asm" and "cls".
        /// </summary>
        public void UnRegisterPlugInOfCore(bool yServer, string yAssemblyName, string yClassName, string yPlugInName)
        {
            BusyForm.ShowForm(string.Format("Bitte warten! Die Registrierung des PlugIns {0} wird aufgehoben...", yPlugInName));
            
            ReLoadCoreDynamicConfigAndSetConfigStoring(CoreName);
            
            System.Collections.ArrayList keepPlugins = new System.Collections.ArrayList();
            string[] plugins = null;

            if (yServer)
                plugins = CurrentCoreConfig.RegisteredServerPlugIns;
            else
                plugins = CurrentCoreConfig.RegisteredClientPlugIns;

            foreach (string registeredPlugin in plugins)
            {
                // Only the assembly and class names are compared; yPlugInName appears only in the
                // busy message.
                if (registeredPlugin.ToUpper() != yAssemblyName.ToUpper() + "," + yClassName.ToUpper())
                {
                    keepPlugins.Add(registeredPlugin);
                }
            }

            if (yServer)
                CurrentCoreConfig.RegisteredServerPlugIns = (string[])keepPlugins.ToArray(typeof(string));
            else
                CurrentCoreConfig.RegisteredClientPlugIns = (string[])keepPlugins.ToArray(typeof(string));

            SaveCurrentCoreConfig();

            BusyForm.HideForm();
        }

        /// <summary>
        /// Offers the plug-ins whose assembly/class signature, compared case-insensitively, is not
        /// yet registered in the chosen list, and adds the user's selection. The configuration is
        /// reloaded first so that the registered list and the later save use current data.
        /// </summary>
        public void RegisterNewPlugIn(bool yServer)
        {
            ReLoadCoreDynamicConfigAndSetConfigStoring(CoreName);
       
        BusyForm.ShowForm("Bitte warten, PlugIn-Informationen werden geladen...");
            System.Collections.ArrayList notRegisteredPlugIns = new System.Collections.ArrayList();

            CALNETEC.Update.Shared.PlugInDefinitionAttribute[] allPlugins = null;

            if (yServer)
                allPlugins = Client.GetServerPlugIns(new string[0]);
            else
                allPlugins = Client.GetClientPlugIns(new string[0]);
            
            string[] registeredPlugins = null;

            if (yServer)
                registeredPlugins = CurrentCoreConfig.RegisteredServerPlugIns;
            else
                registeredPlugins = CurrentCoreConfig.RegisteredClientPlugIns;

            foreach (CALNETEC.Update.Shared.PlugInDefinitionAttribute def in allPlugins)
            {
                bool match = false;
                // The signature is built in upper case to match the stored entries without regard
                // to case.
                string signature = def.AssemblyName.ToUpper() + "," + def.ClassName.ToUpper();

                foreach (string registered in registeredPlugins)
                {
                    if (registered.ToUpper() == signature)
                    {
                        match = true;
                        break;
                    }
                }

                if (!match)
                {
                    notRegisteredPlugIns.Add(def);
                }
            }

            CALNETEC.Update.Shared.PlugInDefinitionAttribute[] reallyNotRegistered = 
                (CALNETEC.Update.Shared.PlugInDefinitionAttribute[])notRegisteredPlugIns.ToArray(typeof(CALNETEC.Update.Shared.PlugInDefinitionAttribute));
            BusyForm.HideForm();
            
            // The reused dialog gets its selectable list replaced on each call.
            DialogSelectPlugin.SelectablePlugIns = reallyNotRegistered;
            if (DialogSelectPlugin.ShowDialog() == DialogResult.OK)
            {
                System.Collections.ArrayList newRegisters = new System.Collections.ArrayList();
                // Existing entries are kept in order; new ones are appended with their original
                // casing in the same "assembly,class" form.
                newRegisters.AddRange(registeredPlugins);
                
                foreach (CALNETEC.Update.Shared.PlugInDefinitionAttribute def in DialogSelectPlugin.SelectedPluginDefinitions)
                {
                    newRegisters.Add(def.AssemblyName + "," + def.ClassName);
                }

                if (yServer)
                    CurrentCoreConfig.RegisteredServerPlugIns = (string[])newRegisters.ToArray(typeof(string));
                else
                    CurrentCoreConfig.RegisteredClientPlugIns = (string[])newRegisters.ToArray(typeof(string));

                BusyForm.ShowForm("Bitte warten, geänderte Core-Konfiguration wird gespeichert...");
                SaveCurrentCoreConfig();
                BusyForm.HideForm();
            }
        }

        /// <summary>
        /// Creates the dialog once and returns that same instance on later calls.
        /// </summary>
        public DialogSelectPlugIn DialogSelectPlugin
        {
            get
            {
                if (_dialogSelectPlugin == null)
                {
                    _dialogSelectPlugin = new DialogSelectPlugIn();
                }
                return _dialogSelectPlugin;
            }
        }

        /// <summary>
        /// Downloads the core's log files as a compressed stream into a temporary file stream, then
        /// lets the user save it. Example: core "Core1" suggests "Log-FilesCore1.zip" after invalid
        /// file-name characters are removed.
        /// </summary>
        private void actionDownloadLogFiles_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener exLst = new ExceptionListener("DownloadLogFiles");

            try
            {
                // TempFile verwenden, da direkter Download nur im Binär-Format geht
                using (TempFileStream tm = new TempFileStream())
                {
                    BusyForm.ShowForm("Bitte warten, Log-Dateien werden heruntergeladen...");

                    // When writing returns false, nothing is shown to the user and the listener is
                    // not inspected here.
                    if (Client.CoreWindowsServiceManagementService.WriteCompressedCoreLogFiles(_coreName, tm, exLst))
                    {
                        // Rewinding is needed because writing left the position at the end, and
                        // the copy to file reads from the current position.
                        StreamHelper.Rewind(tm);
                        BusyForm.HideForm();
                        using (SaveFileDialog sfd = new SaveFileDialog())
                        {
                            string name = string.Format("Log-Files{0}.zip", _coreName); 
                            name = StringHelpers.StripToValidFileName(name);
                            
                            sfd.FileName = name;

                            if (sfd.ShowDialog(Client.MainForm) == DialogResult.OK)
                            {
                                StreamHelper.WriteStreamToFile(tm, sfd.FileName);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the debug log; the finally block hides the busy form
                // on every path, including after the earlier HideForm on success.
                DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
            finally
            {
                BusyForm.HideForm();
            }
        }

        #region IWebServiceURlsProviderNode - Members

        /// <summary>
        /// Lets the web-service URL child node reload the shared configuration before it reads the
        /// infos.
        /// </summary>
        void IWebServiceURlsProviderNode.ReloadConfig()
        {
            ReLoadCoreDynamicConfigAndSetConfigStoring(_coreName);
        }

        void IWebServiceURlsProviderNode.SaveConfig()
        {
            SaveCurrentCoreConfig();
        }

        /// <summary>
        /// Reads the infos from the shared CurrentCoreConfig; they reflect the last reload.
        /// </summary>
        public CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo[] GetWebServiceInfos()
        {
            return CurrentCoreConfig.WebServiceInfos;
        }

        public void SetWebServiceInfos(CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo[] yInfos)
        {
            // Only replaces the in-memory value; SaveConfig has to be called to store it.
            CurrentCoreConfig.WebServiceInfos = yInfos;
        }

        /// <summary>
        /// Always returns true for this core node.
        /// </summary>
        public bool GetVisibleWSTypName()
        {
            return true;
        }

        /// <summary>
        /// Returns the server's check result unchanged. If the call throws, the collected exception
        /// message lines are returned instead of an exception.
        /// </summary>
        public string CheckWebServiceInfo(CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo yWSI)
        {
            ExceptionListener exLst = new ExceptionListener("CheckWebServiceInfo");

            try
            {
                return this.Client.CoreAdminConfigurationService.CheckCoreWebServiceInfo(this.Client.ClientSessionId, yWSI); ;
            }
            catch (Exception exc)
            {
                exLst.AddExceptionInfo(new ExceptionInfo(exc));
            }

            if (exLst.HasCatchedExceptions)
            {
                return exLst.GetMessagesLinesOfCatchedExceptions(true);
            }
            return null;        
        }

        #endregion
    }

	/// <summary>
	/// Shows one assignment of a mandant to a core name, and offers removing it.
	/// </summary>
	public class SingleCoreMandantenAssignmentNode: AdminConsoleNode
	{
		private CoreAdminDynamicConfiguration.MandantCoreNameAssignment _coreAssignment;
		private CoreMandantenZuordnungenNode _zuordnungenNode;

		/// <summary>
		/// Unlike the core node, this node fills its properties and actions directly in the
		/// constructor, which means a license service call during construction.
		/// </summary>
		public SingleCoreMandantenAssignmentNode(CoreMandantenZuordnungenNode yZuordnungenNode, CoreAdminDynamicConfiguration.MandantCoreNameAssignment yAssignment, AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider) : base(yClient, yNodeName, yCACProvider)
		{
			_zuordnungenNode = yZuordnungenNode;
			_coreAssignment = yAssignment;

			base.ImageIndex = 15;

			DetailNodesAreaCaption = "Core-Mandanten Zuordnungen";

			// reload the content and set the image and detail info text
			ReloadContent();
			DefineActions();
		}

		/// <summary>
		/// Rebuilds the property list from the assignment and the mandant looked up by ID; a null
		/// lookup result shows placeholder texts.
		/// </summary>
		public void ReloadContent()
		{
			string name = DisplayName;

			Properties.Clear();

            MandantenInfo mandant = Client.LicenseManagementService.GetMandant(_coreAssignment.MandantId);

			Properties["Name"].Value = name;
			Properties["Core-Name"].Value = _coreAssignment.CoreName;
            if (mandant != null)
            {
                Properties["Mandant"].Value = mandant.Name;
                Properties["Mandant-Beschreibung"].Value = mandant.Bezeichnung;
            }
            else
            {
                Properties["Mandant"].Value = "<Unbekannt>";
                Properties["Mandant-Beschreibung"].Value = "Kein definierter Mandant";
            }
		}

		/// <summary>
		/// Definiert die Aktionen, die ein Anwender für diesen Knoten durchführen kann
		/// </summary>
		private void DefineActions()
		{
			ConsoleNodeAction actionEntfernen = Actions.AddNewAction("Entfernen");
			actionEntfernen.OnAction += new PerformConsoleNodesActionDelegate(actionEntfernen_OnAction);
		}

		#region Reaktionen auf die Aktionen im Popup-Menü und absolute Doppelklick
		/// <summary>
		/// Removes this core-name/mandant pair from the admin configuration without reloading it
		/// first, saves it, then asks the parent assignments node to reload its content nodes.
		/// </summary>
		private void actionEntfernen_OnAction(object sender, ConsoleNodesPerformActionArgs e)
		{
            BusyForm.ShowForm("Bitte warten! Die Mandanten Zuweisung wird gelöscht!");
            
			CurrentCoreAdminConfig.RemoveMandantCoreNameAssignments(_coreAssignment.CoreName, _coreAssignment.MandantId);

			SaveCurrentCoreAdminConfig();

			// Zuordnungsknoten neu laden
			_zuordnungenNode.ReloadContentNodes();

			BusyForm.HideForm();
		}

		#endregion
	}
}
