/*
 * Shows one core module's configuration as a console tree node, with one child node per database
 * alias mapping in that module. The constructor registers the menu actions, fetches the module
 * entry from the current core configuration by name and builds the children from its alias list.
 * Renaming, deleting, editing properties and adding an alias all change the shared core
 * configuration and then save it through SaveCurrentCoreConfig. `_modulName` and
 * `_moduleConfiguration` must keep pointing at the same entry, because every action looks the
 * module up through them.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.AdminClient.Client.Dialogs;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class SingleCoreModuleConsoleNode : AdminConsoleNode
    {
        /// <summary>
        /// Live entry that the properties dialog, the new-alias action and ReloadNodes work on; it
        /// is replaced on rename so that these keep working on the entry stored under the new name.
        /// </summary>
        private CoreModuleConfiguration _moduleConfiguration;
        /// <summary>
        /// Key of the module inside CoreModules; it is changed only after a rename has been saved.
        /// </summary>
        private string _modulName = String.Empty;

        #region Konstruktor
        public SingleCoreModuleConsoleNode(AdministrationClient yClient, string yModuleName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yModuleName, yCACProvider)
        {
            DetailNodesAreaCaption = "Core Modul Informationen...";
            // andere Bildnummer
            ImageIndex = 10;

            DebugLog.WriteLine(Cacprovider);

            _modulName = yModuleName;

            DefineActions();
            // Must be assigned before ReloadNodes below, which reads this entry's alias names to
            // build the children.
            _moduleConfiguration = CurrentCoreConfig.CoreModules.GetModuleConfig(yModuleName);

            ReloadNodes();
        }

        /// <summary>
        /// Alle definierten ActionHandler anhängen
        /// </summary>
        private void DefineActions()
        {
            // "Neu" has no handler of its own; adding an alias is reached only through its "Alias
            // DB Name" sub-action.
            Actions.AddNewAction("Neu").SubActions.AddNewAction("Alias DB Name").OnAction += new PerformConsoleNodesActionDelegate(actionNewAliasDBName_OnAction);
            Actions.AddSeparator();
            Actions.AddNewAction("Eigenschaften").OnAction += new PerformConsoleNodesActionDelegate(editModulAction_OnAction);
            Actions.AddNewAction("Löschen...").OnAction += new PerformConsoleNodesActionDelegate(deleteModulAction_OnAction);
            Actions.AddSeparator();
            ConsoleNodeAction cnaUpdate = Actions.AddNewAction("Aktualisieren");
            // F5 runs the same handler as the menu entry, which only rebuilds the children and
            // saves nothing.
            cnaUpdate.ShortCut = Shortcut.F5;
            cnaUpdate.OnAction += new PerformConsoleNodesActionDelegate(aktualisierenModulAction_OnAction);
        }
        #endregion

        #region Eigenschaften
        public override bool CanRename
        {
            get { return true; }
        }
        #endregion

        #region Rename
        /// <summary>
        /// Rename Methode
        /// </summary>
        public override string OnRename(string yNewName)
        {
            // Starts as the old name, so an unchanged name or a name that is already taken returns
            // the old name.
            string result = _modulName;

            // Renaming to the same name does nothing: no busy form, no lookup and no save.
            if (yNewName != _modulName)
            {
                BusyForm.ShowForm("Bitte warten, das Modul wird umbenannt...");
                string[] moduleNames = CurrentCoreConfig.CoreModules.ModuleNames;
                // Example: renaming "A" to "B" while a module "B" exists shows the stop message,
                // changes nothing and returns "A".
                if (!StringHelpers.Contains(yNewName, moduleNames))
                {
                    // The instance name, start class, start assembly and alias mappings are copied
                    // to the new entry.
                    CoreModuleConfiguration coreModuleConfig = CurrentCoreConfig.CoreModules.GetModuleConfig(_modulName);
                    string instanceName = coreModuleConfig.InstanzName;
                    string startClassAssemblyName = coreModuleConfig.StartClassAssemblyName;
                    string startClassName = coreModuleConfig.StartClassName;
                    // The rename is done as remove plus add under the new name, and the save comes
                    // only after every field and mapping has been copied to the new entry.
                    CurrentCoreConfig.CoreModules.RemoveModule(_modulName);
                    _moduleConfiguration = CurrentCoreConfig.CoreModules.AddNewModuleConfig(yNewName);
                    _moduleConfiguration.StartClassName = startClassName;
                    _moduleConfiguration.StartClassAssemblyName = startClassAssemblyName;
                    _moduleConfiguration.InstanzName = instanceName;
                    // Each alias is copied with its unique database name and its fix-data flag, so
                    // the child alias nodes show the same mappings after the rename.
                    foreach (string alias in coreModuleConfig.DbMapping.DBAliasNames)
                        _moduleConfiguration.DbMapping.SetNewAliasDBUniqueMapping(alias, coreModuleConfig.DbMapping.GetDBUniqueNameFromAlias(alias), coreModuleConfig.DbMapping.NeedsAliasFixData(alias));
                    SaveCurrentCoreConfig();
                    // Updated after the save so that a later delete or rename uses the new key.
                    _modulName = yNewName;
                    result = yNewName;
                    BusyForm.HideForm();
                }
                else
                {
                    // The busy form is closed before the modal message box, so it is not left open
                    // while the message waits for the user.
                    BusyForm.HideForm();
                    MessageBox.Show("Es existiert bereits ein Modul mit diesem Namen.", "Modul existiert bereits", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
            return result;
        }
        #endregion

        #region ActionHandling
        /// <summary>
        /// Removes the module and saves without asking for confirmation; the node then leaves the
        /// module list.
        /// </summary>
        private void deleteModulAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            BusyForm.ShowForm("Bitte warten! Modul Konfiguration wird entfernt!");
            CurrentCoreConfig.CoreModules.RemoveModule(_modulName);
            SaveCurrentCoreConfig();
            // Removes this node from the parent's content list, so the tree no longer lists the
            // deleted module.
            ParentNode.ContentNodes.Remove(this);
            BusyForm.HideForm();
        }

        private void editModulAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The dialog gets the live configuration object, and the change is saved only when the
            // user confirms with OK.
            DialogCoreModulProperties dialog = new DialogCoreModulProperties(_moduleConfiguration);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                BusyForm.ShowForm("Bitte warten! Modul Konfiguration wird gespeichert!");
                SaveCurrentCoreConfig();

                BusyForm.HideForm();
            }
        }

        private void actionNewAliasDBName_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            BusyForm.ShowForm("Bitte warten! Neuer Alias DB Name wird hinzugefügt!");
            // Adds a placeholder mapping in which alias and unique name are both "unbenannt" and
            // the fix-data flag is true; it is saved at once and appears as a new child after the
            // reload.
            _moduleConfiguration.DbMapping.SetNewAliasDBUniqueMapping("unbenannt", "unbenannt", true);
            SaveCurrentCoreConfig();
            ReloadNodes();
            BusyForm.HideForm();
        }

        private void aktualisierenModulAction_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReloadNodes();
        }
        #endregion

        #region ReloadNodes
        /// <summary>
        /// Rebuilds the children from scratch, one SingleAliasDBname per alias name; a module
        /// without aliases ends with no children. BeginUpdate and EndUpdate bracket the clear and
        /// the adds.
        /// </summary>
        private void ReloadNodes()
        {
            BeginUpdate();
            ContentNodes.Clear();
            foreach (string alias in _moduleConfiguration.DbMapping.DBAliasNames)
            {
                SingleAliasDBname singleAliasDBname = new SingleAliasDBname(Client, alias, _moduleConfiguration, Cacprovider);
                ContentNodes.Add(singleAliasDBname);
            }
            EndUpdate();
        }
        #endregion
    }
}
