/*
 * Lists each mandant-to-core assignment in the CoreAdmin configuration as a numbered child node.
 * The user can add an assignment through DialogMandantenZuweisen, which works on the current
 * config object. After the user confirms, the whole config is saved and the list is rebuilt from
 * GetAllMandantCoreAssignments.
 */
#region

using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Common.Busy;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CoreMandantenZuordnungenNode : AdminConsoleNode
    {
        #region Constructor

        public CoreMandantenZuordnungenNode(AdministrationClient yClient, string yNodeName,
                                            ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, yNodeName, yCACProvider)
        {
            ImageIndex = 15;
            DetailNodesAreaCaption = "Core-Mandanten Zuordnungen";
            ReloadContentNodes();
            DefineActions();
        }

        #endregion

        public void ReloadContentNodes()
        {
            BeginUpdate();
            ContentNodes.Clear();
            CoreAdminDynamicConfiguration.MandantCoreNameAssignment[] arrAssignements =
                CurrentCoreAdminConfig.GetAllMandantCoreAssignments();
            // iStep is incremented before use, so names start at one: three assignments become
            // Zuweisung 1, Zuweisung 2 and Zuweisung 3. Numbers follow array order and are not
            // stored, so they shift when an earlier assignment disappears.
            int iStep = 0;
            foreach (CoreAdminDynamicConfiguration.MandantCoreNameAssignment a1 in arrAssignements)
            {
                iStep++;
                SingleCoreMandantenAssignmentNode a2 = new SingleCoreMandantenAssignmentNode(this, a1, Client,
                                                                                             "Zuweisung " +
                                                                                             iStep.ToString(),
                                                                                             Cacprovider);
                ContentNodes.Add(a2);
            }
            EndUpdate();
        }

        #region Private Methods

        private void DefineActions()
        {
            ConsoleNodeAction a2 = Actions.AddNewAction("Neu");
            a2.SubActions.AddNewAction("Zuordnung").OnAction +=
                actionNewMandantZuordnung_OnAction;

            ConsoleNodeAction a3 = Actions.AddNewAction("Aktualisieren");
            a3.ShortCut = Shortcut.F5;
            a3.OnAction += actionAktualisieren_OnAction;
        }

        private void actionNewMandantZuordnung_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The dialog gets all mandants from the license service, all core names for this
            // session and the config object itself. These service calls run before the dialog
            // opens and are not wrapped in a try.
            using (DialogMandantenZuweisen dlg =
                new DialogMandantenZuweisen(Client.LicenseManagementService.GetMandanten(),
                                            Client.CoreAdminConfigurationService.GetAllCoreNames(
                                                Client.ClientSessionId), CurrentCoreAdminConfig))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    BusyForm.ShowForm("Bitte warten... Mandanten Zuordnung wird gespeichert!");
                    // Only the OK path saves. The list is reloaded after either button, so it
                    // shows whatever assignments the config holds at that point.
                    SaveCurrentCoreAdminConfig();
                    BusyForm.HideForm();
                }
                ReloadContentNodes();
            }
        }

        private void actionAktualisieren_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ReloadContentNodes();
        }

        #endregion
    }
}
