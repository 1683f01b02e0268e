/*
 * Represents one user account in the admin console. It shows the user's name, full name,
 * description, status and id as properties, and offers set password, delete and properties
 * actions. On the administrator's node it also offers mass password reassignment and a switch to
 * strong security mode. The constructor picks the icon from the deactivated flag, registers the
 * actions and fills the properties from the User it receives; later, ReloadContent swaps in a
 * fresh copy from the security manager and fills them again. The actions that change a user notify
 * the parent with UserGroupsChanged. Failures are collected in an ExceptionListener and shown
 * through the security violation dialog or an error message box. The administrator id is
 * protected: set password, delete, properties and rename are disabled or refused for it.
 */
namespace CALNETEC.AdminClient.Client.Nodes
{
    using System;
    using System.Collections;

    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Common.Infos;
    using CALNETEC.ConfigConsole.ConfigConsole;
    using CALNETEC.Environment.Data.Admin.Users;
    using CALNETEC.AdminClient.Client.Dialogs;
    using CALNETEC.Security.Windows.Forms;

    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// Benutzer-Knoten.
    /// </summary>
    public class SingleUserNode : AdminConsoleNode
    {
        /// <summary>
        /// Cached copy of the user. It is replaced when a reload succeeds, and other SingleUserNode
        /// instances read it directly during multi-selection actions.
        /// </summary>
        private User _user;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="yClient">      </param>
        /// <param name="yUser">        </param>
        /// <param name="yNodeName">    </param>
        /// <param name="yCACProvider"></param>
        public SingleUserNode(AdministrationClient yClient, User yUser, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            this._user = yUser;

            // The icon is chosen only here, at construction, from the deactivated flag.
            if (this._user.Deactivated)
                this.ImageIndex = 34;
            else
                this.ImageIndex = 17;

            this.DefineActions();

            this.DefineContent();
        }

        private void ReloadContent()
        {
            // If LoadUser returns null, the old user and properties stay as they were. In both
            // cases the listener is handed to the security violation dialog.
            var el = new ExceptionListener("LoadUser");

            var user = this.Client.SecurityManager.LoadUser(this.Client.ClientSessionId, this._user.ID, el);
            if (user != null)
            {
                this._user = user;
                this.DefineContent();
            }

            SecurityDialogs.ShowSecurityViolationDialogIfNeeded(Client.AdminForm, el);
        }

        private void DefineContent()
        {
            this.Properties["Name"].Value = this._user.Name;
            this.Properties["Vollständiger Name"].Value = this._user.FullName;
            this.Properties["Beschreibung"].Value = this._user.Description;
            // An active user shows an empty status instead of a text.
            this.Properties["Status"].Value = this._user.Deactivated ? "Deaktiviert" : "";
            this.Properties["ID"].Value = this._user.ID;
        }

        /// <summary>
        /// Operationen.
        /// </summary>
        private void DefineActions()
        {
            var actionSetPassword = this.Actions.AddNewAction("Kennwort festlegen");
            actionSetPassword.OnAction += new PerformConsoleNodesActionDelegate(this.actionSetPassword_OnAction);
            // This enabled check returns true for every user except the administrator. It is
            // reused below for delete and properties.
            actionSetPassword.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(this.actionSetPassword_GetEnabled);

            var actionDelete = this.Actions.AddNewAction("Löschen");
            // MultipleEnabled lets the action run on a multi-selection; the handler then walks all
            // selected nodes in e.Nodes.
            actionDelete.MultipleEnabled = true;
            actionDelete.OnAction += new PerformConsoleNodesActionDelegate(this.actionDelete_OnAction);
            actionDelete.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(this.actionSetPassword_GetEnabled);

            //Strong erlauben, wenn nicht aktiv und Admin
            if (this._user.ID == CALNETEC.Common.Infos.User.AdminUserID)
            {
                // The activate action is added only if strong mode is off when the actions are
                // built. Its enabled check asks the service again each time, so the action is
                // disabled once the mode is active.
                if (!this.Client.SecurityManagementService.IsStrongSecurityMode())
                {
                    var actionActivateStrong = this.Actions.AddNewAction("Starke Sicherheit aktivieren");
                    actionActivateStrong.MultipleEnabled = false;
                    actionActivateStrong.OnAction += new PerformConsoleNodesActionDelegate(this.ActionActivateStrongMode_OnAction);
                    actionActivateStrong.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(this.ActionActivateStrongMode_GetEnabled);
                }
                // This action is offered only on the administrator's node, but it works on the
                // whole selection.
                var actionPasswortvergabe = this.Actions.AddNewAction("Passwörter neu vergeben...");
                actionPasswortvergabe.MultipleEnabled = true;
                actionPasswortvergabe.OnAction += new PerformConsoleNodesActionDelegate(this.ActionPasswortvergabe_OnAction);
            }

            var actionEigenschaften = this.Actions.AddNewAction("Eigenschaften");
            actionEigenschaften.OnAction += new PerformConsoleNodesActionDelegate(this.actionEigenschaften_OnAction);
            actionEigenschaften.GetEnabled += new ConsoleNodesActionGetAbilityDelegate(this.actionSetPassword_GetEnabled);

            this.DefaultAction = actionEigenschaften;
        }

        private void ActionPasswortvergabe_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Every exception ends up in this listener, including the one thrown when the session
            // user lookup fails. The listener is logged and shown once, at the end.
            var el = new ExceptionListener("SingleUserNode.ActionPasswortvergabe_OnAction");

            try
            {
                //Muss was geben...
                if (e.Nodes.Length == 0)
                    return;

                //SUPVI?
                if (!this.Client.HasSessionSuperVisorRights())
                {
                    MessageBox.Show(this.Client.MainForm, "Nicht ausreichende Berechtigung!", "Nicht ausreichende Berechtigung!", MessageBoxButtons.OK);
                    return;
                }

                //Wenn eigener Benutzer im Set und nicht bestätigt
                bool bWarnOwnUser = false;

                //ID prüfen
                var sessionUserId = this.Client.SecurityManagementService.GetSessionUserId(this.Client.ClientSessionId, el);
                // Processing stops here if the session user id could not be read. The thrown
                // exception is caught below and shown in the final error box.
                el.ThrowIfHasCatchedExceptions();

                //Infos auslesen
                var datas = new List<UserData>();
                // Nodes that are not a SingleUserNode, have no user, or are the administrator are
                // skipped. For example, a selection of the administrator plus two users yields two
                // entries.
                foreach (ConsoleNodeBase node in e.Nodes)
                {
                    //Stimmt node-Art?
                    SingleUserNode sun = node as SingleUserNode;
                    var user = sun?._user;
                    if (user == null)
                        continue;

                    //Admin in Set?
                    if (user.ID == User.AdminUserID)
                        continue;

                    //UserData an Liste anhängen
                    datas.Add(user);

                    //Eigene User-ID in Set?
                    if (user.ID == sessionUserId)
                        bWarnOwnUser = true;
                }

                //Warnung?
                if (bWarnOwnUser && MessageBox.Show(this.Client.MainForm, "Ist Ihnen bewusst, dass Ihr eigener Benutzer in der Auswahl enthalten ist?", "Eigener Benutzer enthalten", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;

                //Kann was geben?
                if (datas.Count <= 0)
                {
                    MessageBox.Show(this.Client.MainForm, "Kein Benutzer ausgewählt!", "Kein Benutzer ausgewählt", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //Passwortänderungs-Daten berechnen
                var changeArgs = new BatchChangeUserPasswordArgs();
                // One password holder is created per collected user, and the dialog works on these
                // holders.
                foreach (UserData userData in datas)
                    changeArgs.PasswordsToChange.Add(new UserPasswordHolder(userData));

                //Dialog
                using (var dlg = new DialogBatchChangePasswords(this.Client, changeArgs))
                    dlg.ShowDialog(this.Client.MainForm);
            }
            catch (Exception ex)
            { el.AddExceptionInfo(new ExceptionInfo(ex)); }

            el.DebugLogIfCatchedExceptions();
            Client.ShowErrorMessageboxIfExceptions("Fehler", "Fehler", el);
        }

        private bool ActionActivateStrongMode_GetEnabled(object sender, ConsoleNodesActionArgs e)
        {
            return !this.Client.SecurityManagementService.IsStrongSecurityMode();
        }

        private void ActionActivateStrongMode_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            //SUPVI?
            if (!this.Client.HasSessionSuperVisorRights())
            {
                MessageBox.Show(this.Client.MainForm, "Nicht ausreichende Berechtigung!", "Nicht ausreichende Berechtigung!", MessageBoxButtons.OK);
                return;
            }

            // Three confirmations are needed: OK on the first box, Yes on the second and No on the
            // third. Any other answer stops before the service is called.
            if (MessageBox.Show(this.Client.MainForm, "Soll der Starke Sicherheitsmodus aktiviert werden?\r\nHinweis: Dies kann nicht rückgängig gemacht werden!\r\nSämtliche Benutzer-Passwörter werden ungültig!\r\nÄndern Sie ihr Passwort danach umgehend in dieser Sitzung!\r\nAnsonsten werden auch Sie den Zugriff verlieren!\r\nEin Neustart des CoreAdmin-Hauptdienstes wird unbedingt empfohlen!", "Wirklich aktivieren?", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
                return;

            if (MessageBox.Show(this.Client.MainForm, "Soll WIRKLICH der Starke Sicherheitsmodus aktiviert werden?", "Wirklich aktivieren?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                return;

            // The question is inverted here, so answering Yes cancels the activation.
            if (MessageBox.Show(this.Client.MainForm, "Wollen Sie jetzt abbrechen?\r\nHinweis: Letzte Möglichkeit!", "Wollen Sie jetzt abbrechen?", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.No)
            {
                MessageBox.Show(this.Client.MainForm, "Sie haben die Aktivierung abgebrochen!", "Starke Sicherheit NICHT aktiv", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var el = new ExceptionListener("ActionActivateStrongMode_OnAction");
            try
            {
                this.Client.SecurityManagementService.ActivateStrongSecurityMode(this.Client.ClientSessionId, el);
            }
            catch (Exception ex)
            { el.AddExceptionInfo(new ExceptionInfo(ex)); }
            el.DebugLogIfCatchedExceptions();

            // When an error was recorded, the check of the mode below is skipped.
            if (el.HasCatchedExceptions)
            {
                MessageBox.Show(this.Client.MainForm, "Fehler:\r\n" + el.GetMessagesLinesOfCatchedExceptions(true), "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The service is asked again instead of relying on the call, so a call that returned
            // without error but did not switch the mode is reported as an unexpected state.
            if (this.Client.SecurityManagementService.IsStrongSecurityMode())
            {
                MessageBox.Show(this.Client.MainForm, "Der Starke Sicherheitsmodus ist nun aktiv!", "Starke Sicherheit aktiv", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            else
            {
                MessageBox.Show(this.Client.MainForm, "Unerwarteter Zustand: Der Starke Sicherheitsmodus ist NICHT aktiv!", "Starke Sicherheit NICHT aktiv", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        private void actionSetPassword_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The administrator's password is never changed from here, and the action's enabled
            // check already returns false for that id.
            if (this._user.ID != User.AdminUserID)
            {
                if (SecurityDialogs.ShowDialogChangePassword(this.Client.AdminForm, this._user.ID) == DialogResult.Abort)
                    MessageBox.Show(this.Client.AdminForm, "Das Passwort konnte nicht geändert werden !", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void actionDelete_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The clicked node is checked for being the admin here; in a multi-selection, admin
            // nodes among the others are skipped when removing.
            if (this._user.ID != User.AdminUserID)
            {
                if (e.Nodes.Length > 1)
                {
                    // Names are collected from every selected user node, including the
                    // administrator's, so the prompt and both counts include it even though it is
                    // skipped when removing.
                    var names = new ArrayList();

                    foreach (ConsoleNodeBase node in e.Nodes)
                    {
                        var user = node as SingleUserNode;

                        if (user != null && user._user != null)
                            names.Add(user._user.Name);
                    }

                    if (DialogResult.Yes == MessageBox.Show($"Sind sie sicher das Sie die Benutzer {Common.CommaSeparated.GetList(names)} löschen wollen?", $"{names.Count} Benutzer wirklich löschen...", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        var el = new ExceptionListener("DialogListener");

                        bool allOk = true;

                        foreach (ConsoleNodeBase node in e.Nodes)
                        {
                            var user = node as SingleUserNode;

                            // Each successful removal takes that node out of its own parent's
                            // content list right away. A failed removal leaves the node in place
                            // and sets allOk to false.
                            if (user != null && user._user != null && user._user.ID != User.AdminUserID)
                            {
                                if (!this.Client.SecurityManager.RemoveUser(this.Client.ClientSessionId, user._user.ID, el))
                                    allOk = false;
                                else
                                    user.ParentNode.ContentNodes.Remove(user);
                            }
                        }

                        if (!allOk)
                        {
                            SecurityDialogs.ShowSecurityViolationDialogIfNeeded(Client.AdminForm, el);
                            MessageBox.Show($"Es konnten nicht alle angegebenen {names.Count} Benutzer gelöscht werden.", $"Nicht alle {names.Count} angegebenen konnten gelöscht werden", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }

                        // Sent after every confirmed multi-delete, even when some removals failed.
                        this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowParent);
                    }
                }
                else
                {
                    if (DialogResult.Yes == MessageBox.Show($"Sind sie sicher das Sie den Benutzer {this._user.Name} löschen wollen?", $"Benutzer '{this._user.Name}' wirklich löschen...", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    {
                        var el = new ExceptionListener("DialogListener");

                        if (this.Client.SecurityManager.RemoveUser(this.Client.ClientSessionId, this._user.ID, el))
                        {
                            // The node taken out of the tree is e.Node, the clicked node. If it is
                            // null, the user is still removed through the security manager, but
                            // the tree stays unchanged and no message is sent.
                            if (e.Node != null)
                            {
                                e.Node.ParentNode.ContentNodes.Remove(e.Node);
                                this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowParent);
                            }
                        }
                        else
                        {
                            SecurityDialogs.ShowSecurityViolationDialogIfNeeded(Client.AdminForm, el);
                            MessageBox.Show($"Der Benutzer {this._user.Name} konnte nicht gelöscht werden.", $"'{this._user.Name}' konnte nicht gelöscht werden", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            else
                MessageBox.Show($"Der Benutzer {this._user.Name} darf nicht gelöscht werden.", $"'{this._user.Name}' darf nicht gelöscht werden", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            var mandanten = Client.LicenseManagementService.GetMandanten();

            var res = SecurityDialogs.ShowUserEditDialog(this.Client.MainForm, this._user.ID, mandanten);

            // OK reloads the user and notifies the parent, and Abort shows a warning. Any other
            // dialog result leaves everything unchanged.
            switch (res)
            {
                case DialogResult.OK:
                    ReloadContent();
                    this.SendInformationBasedMessage(NodeMessageNames.UserGroupsChanged, null, MessageFlowDirection.FlowParent);
                    break;
                case DialogResult.Abort:
                    MessageBox.Show(this.Client.AdminForm, "Der Benutzer wurde nicht verändert !", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    break;
            }
        }

        /// <summary>
        /// Umbenennen erlaubt?
        /// </summary>
        public override bool CanRename
        {
            get
            {
                // der Administrator kann "nicht" umbenannt werden
                if (this._user.ID != User.AdminUserID)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// neuer Namen für den Benutzer
        /// </summary>
        /// <param name="yNewName">  Der neue Name für den Benutzer </param>
        /// <returns> Der neu gesetzte Name des Benutzers</returns>
        public override string OnRename(string yNewName)
        {
            var oldName = this._user.Name;
            // The user is reloaded first, so the save sends the current stored state with only the
            // name changed.
            this.ReloadContent();
            if (this._user != null)
            {
                this._user.Name = yNewName;
                var el = new ExceptionListener("OnRename");
                // For the administrator, SaveIdentity is not called and the failure branch runs;
                // CanRename also returns false for that id.
                if (this._user.ID != User.AdminUserID && this.Client.SecurityManager.SaveIdentity(this.Client.ClientSessionId, this._user, el))	// Hat das Bearbeiten des Benutzers geklappt
                {
                    BeginUpdate();
                    // After a successful save, the returned value becomes the new name; otherwise
                    // the name read before the reload is returned. For example, renaming "a" to
                    // "b" returns "b" on success and "a" on failure.
                    oldName = this._user.Name;
                    this.DefineContent();
                    this.EndUpdate();
                }
                else
                {
                    SecurityDialogs.ShowSecurityViolationDialogIfNeeded(this.Client.AdminForm, el);
                    MessageBox.Show(this.Client.AdminForm, "Der Name des Benutzers konnte nicht geändert werden.", "Abbruch", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
                MessageBox.Show("Der Benutzer konnte nicht geladen werden.");

            return oldName;
        }

        private bool actionSetPassword_GetEnabled(object sender, ConsoleNodesActionArgs e)
        {
            return this._user.ID != User.AdminUserID;
        }
    }
}
