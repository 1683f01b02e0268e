/*
 * Shows one backup log entry in the admin console, taking its icon and its Datum, Erfolg and
 * FileName columns from the given short info. It registers two actions: Öffnen, which is also the
 * default, and Drucken. Both actions fetch the log text from the backup management service, using
 * the file name and the client session id. Each first switches onto the thread of the admin form.
 * Opening shows the text in a non-modal dialog owned by that form, while printing fills a dialog
 * that is never shown and disposes it after printing.
 */
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Backup;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Zeigt ein Backup Logfile an
    /// </summary>
    public class SingleBackupLogNode : AdminConsoleNode
    {
        /// <summary>
        /// Die Kurzinfo der BackupLogDatei
        /// </summary>
        private BackupLogKurzinfo _blki;

        /// <summary>
        /// Anzeige der Einzelinfo
        /// </summary>
        public SingleBackupLogNode(AdministrationClient yClient, string yNodeName, BackupLogKurzinfo yKurzinfo, ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, yNodeName, yCACProvider)
        {
            _blki = yKurzinfo;

            // A successful backup gets image 20 and a failed one gets image 21.
            if (_blki.OK)
            {
                ImageIndex = 20;
            }
            else
            {
                ImageIndex = 21;
            }

            // The date is day-first text, so plain string order would rank 02.01.2023 after
            // 01.02.2024, which is why the sorting type is set on the next line.
            Properties["Datum"].Value = _blki.Datum.ToString("dd.MM.yyyy HH:mm:ss");
            Properties["Datum"].SortingType = ConfigConsole.ConfigConsole.ContentPropertySortingType.DateTimeSort;
            Properties["Erfolg"].Value = _blki.OK ? "OK" : "Fehler";
            Properties["FileName"].Value = _blki.FileName;

            DefineActions();

        }
        
        /// <summary>
        /// Aktionen definieren
        /// </summary>
        private void DefineActions()
        {
            ConfigConsole.ConfigConsole.ConsoleNodeAction caction = Actions.AddNewAction("Öffnen");
            caction.OnAction += actionOpen_OnAction;
            DefaultAction = caction;

            Actions.AddNewAction("Drucken...").OnAction += actionPrint_OnAction;
        }

        /// <summary>
        /// Datei öffnen
        /// </summary>
        private void actionOpen_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            ShowContent();
        }
        /// <summary>
        /// Datei anzeigen
        /// </summary>
        private void ShowContent()
        {
            // When called from another thread, this re-runs itself on the form's thread through
            // Invoke and returns, so the dialog is created there.
            if (Client.AdminForm.InvokeRequired)
            {
                Client.AdminForm.Invoke(new MethodInvoker(ShowContent));
                return;
            }

            // The service call runs on the UI thread, so the form waits until the log text
            // arrives.
            DialogShowTextFile dstf = new DialogShowTextFile
                                          {
                                              FileName = _blki.Name,
                                              TextWordWrap = false,
                                              ContentText =
                                                  Client.BackupManagementService.OpenBackupLogFile(
                                                      _blki.FileName, Client.ClientSessionId)
                                          };
            dstf.Show(Client.AdminForm);
        }
        private void PrintDialog()
        {


            // This uses the same thread switch as ShowContent, because the dialog below must be
            // created on the form's thread.
            if (Client.AdminForm.InvokeRequired)
            {
                Client.AdminForm.Invoke(new MethodInvoker(PrintDialog));
                return;
            }

            // The dialog is disposed as soon as Print returns.
            using (DialogShowTextFile dstf = new DialogShowTextFile
            {
                FileName = _blki.Name,
                TextWordWrap = false,
                ContentText =
                    Client.BackupManagementService.OpenBackupLogFile(
                        _blki.FileName, Client.ClientSessionId)
            })
            {
                dstf.Print();
            }
        }
        private void actionPrint_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            PrintDialog();
        }
    }
}
