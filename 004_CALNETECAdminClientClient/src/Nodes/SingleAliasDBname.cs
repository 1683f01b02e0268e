/*
 * Represents one alias database name in a core module configuration. It lets the user rename the
 * alias, edit its mapping to a database unique name, check that name against the server, or delete
 * the mapping. Changes are made on the configuration's DbMapping and then written by
 * SaveCurrentCoreConfig, with a busy form shown around each save. The current alias is held in
 * _aliasName, which changes only after a successful rename.
 */
using System;
using System.Windows.Forms;
using System.IO;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common;
using CALNETEC.Common.Busy;

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class SingleAliasDBname : AdminConsoleNode
    {
        private CoreModuleConfiguration _modulKonfiguration;
        /// <summary>
        /// The key for every DbMapping lookup on this node, so it must follow renames.
        /// </summary>
        private string _aliasName = string.Empty;

        public SingleAliasDBname(AdministrationClient yClient, string yAliasName, CoreModuleConfiguration yModulKonfig, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yAliasName, yCACProvider)
        {
            base.DetailNodesAreaCaption = "Alias Datenbank Name";
            _modulKonfiguration = yModulKonfig;
            _aliasName = yAliasName;
            DefineActions();
            ReloadInfo();
        }

        #region Action Methods


        public override bool CanRename
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Returns the name the node ends up with: yNewName when RenameAliasDbName succeeds,
        /// otherwise the old alias, so a refused rename leaves the shown name unchanged. The
        /// configuration is saved only on success.
        /// </summary>
        public override string OnRename(string yNewName)
        {
            BusyForm.ShowForm("Bitte warten! Der neue Alias Name wird gespeichert!");
            bool bOK =  _modulKonfiguration.DbMapping.RenameAliasDbName(_aliasName, yNewName);
            if (bOK)
            {
                SaveCurrentCoreConfig();
                _aliasName = yNewName;
            }
            BusyForm.HideForm();
            return _aliasName;
        }

        #endregion

        #region Actions


        private void DefineActions()
        {
            ConsoleNodeAction cna = Actions.AddNewAction("Eigenschaften");

            cna.OnAction += new PerformConsoleNodesActionDelegate(actionEigenschaften_OnAction);
            // The properties action is also the node's default action.
            base.DefaultAction = cna;

            Actions.AddNewAction("Löschen").OnAction += new PerformConsoleNodesActionDelegate(actionLoeschen_OnAction);
        }
        private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {

            // Only an OK result saves the configuration and reloads the properties. A cancel saves
            // nothing here.
            using (DialogDBUniqueName curDBUniqueName = new DialogDBUniqueName(_modulKonfiguration, _aliasName))
            {
                curDBUniqueName.CheckDBUN += new CheckDBUNEventHandler(curDBUniqueName_CheckDBUN);
                DialogResult dr = curDBUniqueName.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    BusyForm.ShowForm("Bitte warten! Alias-Unique Datenbank Zuordnung wird gespeichert!");
                    SaveCurrentCoreConfig();
                    BusyForm.HideForm();
                    ReloadInfo();
                }
            }
        }

		/// <summary>
		/// Runs the server check for the DBUN entered in the dialog and reports the result in a
		/// message box. The icon is Error when the connection failed and Information otherwise. The
		/// "found" line is added only when DBUNOK is set, and the server's message always follows
		/// it.
		/// </summary>
		private void curDBUniqueName_CheckDBUN(object ySender, CheckDBUNEventArgs yArgs)
		{
			Remoting.DBUNCheckResult yResult = this.Client.CoreAdminConfigurationService.CheckDBUN(this.Client.ClientSessionId, yArgs.DBUN);
			MessageBoxIcon yIcon = MessageBoxIcon.Information;

			if (! yResult.ConnectionOK)
			{
				yIcon = MessageBoxIcon.Error;
			}

			using (StringWriter yWriter = new StringWriter())
			{
				if (yResult.DBUNOK)
				{
					yWriter.WriteLine("Der DBUN \"{0}\" konnte gefunden werden!", yArgs.DBUN);
				}

				yWriter.WriteLine(yResult.Message);
				MessageBox.Show(this.Client.MainForm, yWriter.ToString(), "Prüfung DBUN", MessageBoxButtons.OK, yIcon);
			}
		}


        /// <summary>
        /// Clears the mapping and saves at once, with no confirmation prompt. This node's
        /// properties are not reloaded here.
        /// </summary>
        private void actionLoeschen_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            BusyForm.ShowForm("Bitte warten! Die Alias Name Zuweisung wird gelöscht!");
            _modulKonfiguration.DbMapping.ClearAliasDBUniqueMapping(_aliasName);
            SaveCurrentCoreConfig();
            BusyForm.HideForm();

        }


        #endregion

        private void ReloadInfo()
        {
            Properties["DBUniqueName"].Value = _modulKonfiguration.DbMapping.GetDBUniqueNameFromAlias(_aliasName);
            // Shows "Ja" or "Nein" depending on whether the alias needs fix data.
            Properties["Fix-Daten"].Value = _modulKonfiguration.DbMapping.NeedsAliasFixData(_aliasName) ? "Ja" : "Nein";
        }
    }
}
