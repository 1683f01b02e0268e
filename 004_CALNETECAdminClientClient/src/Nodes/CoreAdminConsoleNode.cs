/*
 * Represents the CoreAdmin service in the admin console tree. The constructor builds a fixed set
 * of child nodes and a context-menu action list. Each action handler calls
 * Client.CoreAdminConfigurationService or the Client directly and reports results in message
 * boxes. The node also implements IChannelsProviderNode and IWebServiceURlsProviderNode,
 * forwarding reload, save and read requests to the inherited CurrentCoreAdminConfig,
 * ReLoadCoreAdminConfig and SaveCurrentCoreAdminConfig. ReloadSubNodes rebuilds the children from
 * scratch, and both the constructor and the properties handler call it, so whether the
 * web-services node appears follows WebServiceEnabled at that moment. Several handlers collect
 * failures in an ExceptionListener and write them to the debug log in a finally block.
 */
#region

using System;
using System.Windows.Forms;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.AdminClient.Client.Nodes;
using CALNETEC.Common;
using CALNETEC.Common.Busy;
using CALNETEC.Common.Exceptions;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Internet;
using ExceptionInfo = CALNETEC.Common.Exceptions.ExceptionInfo;

#endregion

namespace CALNETEC.AdminClient.Client.Nodes
{
    public class CoreAdminConsoleNode : AdminConsoleNode, IChannelsProviderNode, IWebServiceURlsProviderNode
    {
        #region Ctor

        /// <summary>
        /// ReloadSubNodes reads CurrentCoreAdminConfig, which depends on the provider handed to the
        /// base constructor, so it can only run after base(...) has completed. DefineActions runs
        /// after the children are built.
        /// </summary>
        public CoreAdminConsoleNode(AdministrationClient yClient, string yCoreAdminNodeName,
                                    ICurrentCoreAdminConfigProviderNode yCACProvider) :
            base(yClient, yCoreAdminNodeName, yCACProvider)
        {
            DetailNodesAreaCaption = "CoreAdmin Konfigurationsinformationen";
            ImageIndex = 2;
            ReloadSubNodes();
            DefineActions();
        }

        #endregion

        #region Implementation of IChannelsProviderNode

        /// <summary>
        /// Content nodes and tree sub-nodes are the same collection here, so the children listed in
        /// the detail area are the same objects as the nodes in the tree.
        /// </summary>
        public override ConsoleNodeCollection ContentNodes
        {
            get { return SubNodes; }
        }

        /// <summary>
        /// Every call discards the existing children and creates new instances, so any state held
        /// by the old child nodes is lost. The properties handler calls it again after saving.
        /// </summary>
        public void ReloadSubNodes()
        {
            Filled = true;
            SubNodes.Clear();
            // ContentNodes returns SubNodes, so this clears the same collection that was just
            // cleared and leaves it empty.
            ContentNodes.Clear();

            _dbsNode = new DBConnectionsNode(Client, "Datenbankverbindungen", this);
            SubNodes.Add(_dbsNode);
            _sqlServersNode = new SQLServersNode(Client, "SQL-Server", this);
            SubNodes.Add(_sqlServersNode);

            // The node is passed along with Client. Through IChannelsProviderNode it exposes
            // RemoteChannels and reload/save of the CoreAdmin config.
            _channelsNode = new ChannelsNode(this, Client, "Remote-Channels", this);
            SubNodes.Add(_channelsNode);
            // The web-services node is added only while WebServiceEnabled is set. Otherwise
            // _webServiceUrlsNode keeps its earlier instance, or null on the first build, even
            // though it is not in SubNodes.
            if (CurrentCoreAdminConfig.WebServiceEnabled)
            {
                _webServiceUrlsNode = new WebServiceUrlsNode(this, Client, "WebServices", this);
                SubNodes.Add(_webServiceUrlsNode);
            }
            _cmZuordnungen = new CoreMandantenZuordnungenNode(Client, "Core-Mandanten-Zuordnungen", this);
            SubNodes.Add(_cmZuordnungen);
            _schedulesNode = new SchedulesNode(this.Client, "Schedules", this);
            SubNodes.Add(this._schedulesNode);

            _statistics = new StatisticsNode(Client, this);
            SubNodes.Add(_statistics);
            // These two nodes receive the inherited Cacprovider as their config provider instead
            // of this node.
            _allEventLogsNode = new CoreAdminAllEventLogsNode(Client, "Ereignisprotokolle", Cacprovider);
            SubNodes.Add(_allEventLogsNode);
            _logFilesNode = new CoreAdminLogFilesNode(Client, "Log-Files", Cacprovider);
            SubNodes.Add(_logFilesNode);
        }

        /// <summary>
        /// Both interfaces declare ReloadConfig and SaveConfig. Explicit implementation lets each
        /// pair map to the same CoreAdmin config calls without a name clash.
        /// </summary>
        void IChannelsProviderNode.ReloadConfig()
        {
            ReLoadCoreAdminConfig();
        }

        RemoteChannelDynamicConfigurationCollection IChannelsProviderNode.RemoteChannels
        {
            get { return CurrentCoreAdminConfig.RemoteChannels; }
        }

        void IChannelsProviderNode.SaveConfig()
        {
            SaveCurrentCoreAdminConfig();
        }

        #endregion Implementation of IChannelsProviderNode

        #region Implementation of IWebServiceURlsProviderNode

        void IWebServiceURlsProviderNode.ReloadConfig()
        {
            ReLoadCoreAdminConfig();
        }

        void IWebServiceURlsProviderNode.SaveConfig()
        {
            SaveCurrentCoreAdminConfig();
        }

        /// <summary>
        /// Both members go straight to CurrentCoreAdminConfig.WebServiceInfos. SetWebServiceInfos
        /// makes no save call itself; storing the change is left to SaveConfig.
        /// </summary>
        public WebServiceInfo[] GetWebServiceInfos()
        {
            return CurrentCoreAdminConfig.WebServiceInfos;
        }

        public void SetWebServiceInfos(WebServiceInfo[] yInfos)
        {
            CurrentCoreAdminConfig.WebServiceInfos = yInfos;
        }

        #endregion Implementation of IWebServiceURlsProviderNode

        #region Private Mimbers

        /// <summary>
        /// Each field refers to a child built by ReloadSubNodes, and each rebuild replaces it with
        /// a new instance.
        /// </summary>
        private DBConnectionsNode _dbsNode;
        private ChannelsNode _channelsNode;
        private CoreMandantenZuordnungenNode _cmZuordnungen;
        private SQLServersNode _sqlServersNode;
        private CoreAdminAllEventLogsNode _allEventLogsNode;
        private SchedulesNode _schedulesNode;
        private StatisticsNode _statistics;
        private WebServiceUrlsNode _webServiceUrlsNode;
        private CoreAdminLogFilesNode _logFilesNode;

        #endregion

        #region Private Methods

        /// <summary>
        /// Actions are added in menu order, with separators between groups. The first action,
        /// Eigenschaften, also becomes the DefaultAction, so it runs the properties dialog.
        /// </summary>
        private void DefineActions()
        {
            ConsoleNodeAction a1 = Actions.AddNewAction("Eigenschaften");
            a1.OnAction += actionEigenschaften_OnAction;
            DefaultAction = a1;
            Actions.AddSeparator();
            Actions.AddNewAction("Jetzt auf neue Updates prüfen ...").OnAction +=
                actionCheckUpdatesNow_OnAction;
            Actions.AddNewAction("Jetzt neue Updates downloaden").OnAction +=
                actionDownloadUpdatesNow_OnAction;
            Actions.AddSeparator();
            Actions.AddNewAction("Critical State aktualisieren").OnAction +=
                actionRefreshCriticalState_OnAction;
            Actions.AddSeparator();
            Actions.AddNewAction("Global.config aktualisieren").OnAction +=
                actionSaveStaticConfig_OnAction;
            Actions.AddSeparator();
            Actions.AddNewAction("Anmeldestopp setzen").OnAction +=
                actionSetAnmeldeStopp_OnAction;
            Actions.AddNewAction("Anmeldestopp entfernen").OnAction +=
                actionClearAnmeldeStopp_OnAction;
            Actions.AddSeparator();
            Actions.AddNewAction("Log-Dateien herunterladen...").OnAction +=
                actionDownloadLogFiles_OnAction;
            Actions.AddSeparator();
            Actions.AddNewAction("Jetzt \"GC.Collect\" durchführen").OnAction +=
                actionStartGCCollectro_OnAction;
        }


        /// <summary>
        /// Failures are written to the debug log and reported to the user in a message box.
        /// </summary>
        private void actionClearAnmeldeStopp_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener listener = new ExceptionListener("actionClearAnmeldeStopp_OnAction");
            try
            {
                // Nothing is sent unless the user confirms with OK. Cancel leaves the service
                // untouched and produces no message.
                if (MessageBox.Show(Client.AdminForm,
                                    "Wollen Sie einen etwaig gesetzten Anmeldestopp entfernen?",
                                    "Anmeldestopp entfernen?",
                                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // The call is sent with the client session id. An exception from it reaches
                    // the catch, which records it and shows ex.Message to the user.
                    Client.CoreAdminConfigurationService.ClearExternalReasonNotPossible(Client.ClientSessionId);
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
                MessageBox.Show(Client.AdminForm, "Anmeldestopp konnte NICHT entfernt werden!\r\n" + ex.Message,
                                "NICHT Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                listener.DebugLogIfCatchedExceptions();
            }
        }

        /// <summary>
        /// Needs two confirmations. The reason is first entered in DlgEditExternalReason and then
        /// shown back in a confirm box. SetExternalReasonNotPossible is called with that reason
        /// only if both return OK. Failures are logged and shown as with the clear action.
        /// </summary>
        private void actionSetAnmeldeStopp_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener listener = new ExceptionListener("actionSetAnmeldeStopp_OnAction");
            try
            {
                // The using block disposes the dialog even when the service call throws.
                using (DlgEditExternalReason dlg = new DlgEditExternalReason())
                {
                    if (dlg.ShowDialog(Client.MainForm) == DialogResult.OK)
                    {
                        if (MessageBox.Show(Client.AdminForm,
                                            "Wollen Sie einen generellen Anmeldestopp bis zum Neustart des CoreAdmin-Service aktivieren?\r\nDie angezeigte Meldung ist:\r\n" +
                                            dlg.Reason, "Anmeldestopp aktivieren?",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                        {
                            Client.CoreAdminConfigurationService.SetExternalReasonNotPossible(Client.ClientSessionId,
                                                                                              dlg.Reason);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                listener.AddExceptionInfo(new ExceptionInfo(ex));
                MessageBox.Show(Client.AdminForm, "Anmeldestopp konnte NICHT aktiviert werden!\r\n" + ex.Message,
                                "NICHT Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                listener.DebugLogIfCatchedExceptions();
            }
        }

        /// <summary>
        /// RefreshCriticalState returns a text. When IsNullOrEmptyTrimmed holds for it, the user is
        /// told there is no critical state. Any other text is shown as the current critical state
        /// with an error icon.
        /// </summary>
        private void actionRefreshCriticalState_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener listener = new ExceptionListener("actionRefreshCriticalState_OnAction");
            try
            {
                string result = Client.CoreAdminConfigurationService.RefreshCriticalState();
                if (result.IsNullOrEmptyTrimmed())
                {
                    MessageBox.Show(Client.MainForm, "Aktuell ist kein kritischer Status erreicht!",
                                    "Kritischer Status",
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(Client.MainForm,
                                    string.Format("Aktueller, kritischer Status:\r\n{0}", result), "Kritischer Status",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                // Failures here only reach the debug log; no message box reports them to the user.
                listener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                listener.DebugLogIfCatchedExceptions();
            }
        }


        /// <summary>
        /// Nothing happens unless the user confirms. The listener is passed into
        /// WriteCoreAdminStaticConfig and also used by the local catch, so the error box can list
        /// messages collected by the service call and by this method alike.
        /// </summary>
        private void actionSaveStaticConfig_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            if (MessageBox.Show(Client.AdminForm,
                                "Wollen Sie die Global.config" +
                                " im CoreAdminService\\bin-Verzeichnis wirklich aktualisieren (neu rausschreiben)?",
                                "Global.config aktualisieren?",
                                MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // bRet stays false when the call throws, so both a false return and an exception
                // lead to the error box.
                bool bRet = false;
                ExceptionListener listener = new ExceptionListener("WriteCoreAdminStaticConfig");
                try
                {
                    bRet = Client.CoreAdminConfigurationService.WriteCoreAdminStaticConfig(listener);
                }
                catch (Exception ex)
                {
                    listener.AddExceptionInfo(new ExceptionInfo(ex));
                }

                if (bRet)
                {
                    MessageBox.Show(Client.AdminForm, "Aktualisierung erfolgreich.", "Erfolgreich",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(Client.AdminForm,
                                    "Aktualisierung NICHT erfolgreich!\r\n" + listener.GetMessagesLinesOfCatchedExceptions(true),
                                    "NICHT Erfolgreich",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }


        /// <summary>
        /// The four settings are fetched before the dialog opens. These calls are not inside the
        /// try below, so a failure in any of them propagates out of the handler.
        /// </summary>
        private void actionEigenschaften_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            EMailNotificationSettings currEmailSettings =
                Client.CoreAdminConfigurationService.GetEMailNotificationSettings();
            UpdateAutoDownloadSettings currentUpdateAutoDownloadSettings =
                Client.CoreAdminConfigurationService.GetUpdateAutoDownloadSettings();
            bool autoSubmitIP = Client.CoreAdminConfigurationService.GetAutoSubmitIPAdress(Client.ClientSessionId);
            string currentVersionUrl =
                Client.CoreAdminConfigurationService.GetEffectiveCurrentVersionURL(Client.ClientSessionId);
            // The same currEmailSettings and currentUpdateAutoDownloadSettings objects given to
            // the dialog are sent back on save. The IP flag and the version URL are read from dlg
            // properties instead.
            using (DialogCoreAdminProperties dlg = new DialogCoreAdminProperties(CurrentCoreAdminConfig,
                                                                                 currEmailSettings,
                                                                                 currentUpdateAutoDownloadSettings,
                                                                                 autoSubmitIP,
                                                                                 currentVersionUrl))
            {
                // Cancel skips every save call and the rebuild of the children.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The busy form is hidden in the finally block, also when a save call throws.
                    BusyForm.ShowForm("Bitte warten! Die geänderte Konfiguration wird gespeichert!");
                    try
                    {
                    // The CoreAdmin config is saved first. If any call throws, the calls after it
                    // are skipped, the earlier ones stay applied, and the user sees ex.Message.
                    SaveCurrentCoreAdminConfig();
                    Client.CoreAdminConfigurationService.SetEMailNotificationSettings(Client.ClientSessionId,
                                                                                      currEmailSettings);
                    Client.CoreAdminConfigurationService.SetAutoSubmitIPAdress(Client.ClientSessionId,
                                                                               dlg.AutoSubmitIPAddress);

                    Client.CoreAdminConfigurationService.SetEffectiveCurrentVersionURL(Client.ClientSessionId,
                                                                                       dlg.CurrentVersionUrl);

                    Client.CoreAdminConfigurationService.SetUpdateAutoDownloadSettings(Client.ClientSessionId,
                                                                                       currentUpdateAutoDownloadSettings);
                    }
                    catch (Exception ex)
                    {
                        BusyForm.HideForm();
                        MessageBox.Show(Client.AdminForm, "Speichern NICHT erfolgreich!\r\n" + ex.Message,
                                        "NICHT Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        BusyForm.HideForm();
                    }
                    // Runs after both success and failure, so the children follow the config's
                    // current WebServiceEnabled value.
                    ReloadSubNodes();
                }
            }
        }

        private void actionStartGCCollectro_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            DebugLog.WriteLine("Starte DoCollectNow von GC...");
            BusyForm.ShowForm("Starte Garbage Collector...");
                Client.DoGarbageCollectorCollectNow();
            BusyForm.HideForm();
        }


        /// <summary>
        /// Both update actions hand the whole job to the Client; this node shows nothing itself.
        /// </summary>
        private void actionCheckUpdatesNow_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            Client.CheckForUpdatesNow();
        }

        private void actionDownloadUpdatesNow_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            Client.DownloadUpdatesNow();
        }


        /// <summary>
        /// The service writes the compressed log files into a temporary stream. The stream is
        /// rewound and copied to a file the user picks in a save dialog. A false return from the
        /// service skips the dialog and shows no message.
        /// </summary>
        private void
            actionDownloadLogFiles_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            ExceptionListener listener = new ExceptionListener("DownloadLogFiles");
            try
            {
                using (TempFileStream ms = new TempFileStream())
                {
                    try
                    {
                        BusyForm.ShowForm("Bitte warten, Log-Dateien werden heruntergeladen...");
                        if (Client.CoreAdminConfigurationService.WriteCompressedCoreAdminLogFiles(ms, listener))
                        {
                            StreamHelper.Rewind(ms);
                            // The busy form is hidden before the save dialog opens. The finally
                            // hides it again, which covers the false-return and exception paths.
                            BusyForm.HideForm();
                            using (SaveFileDialog sfd = new SaveFileDialog())
                            {
                                string fileName =
                                    string.Format("{0}.zip", "Log-FilesCoreAdmin");
                                // The suggested name starts from the fixed text
                                // Log-FilesCoreAdmin.zip and passes through StripToValidFileName
                                // before it goes into the dialog.
                                fileName = StringHelpers.StripToValidFileName(fileName);
                                sfd.FileName = fileName;
                                if (sfd.ShowDialog(this.Client.MainForm) == DialogResult.OK)
                                {
                                    StreamHelper.WriteStreamToFile(ms, sfd.FileName);
                                }
                            }

                        }
                    }
                    finally
                    {
                        ms.Close();
                        BusyForm.HideForm();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only written to the debug log; the user sees no error message.
                DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        #endregion


        /// <summary>
        /// These return constants. GetVisibleWSTypName is always false, and CheckWebServiceInfo
        /// returns null for any WebServiceInfo without inspecting it.
        /// </summary>
        public bool GetVisibleWSTypName()
        {
            return false;
        }


        public string CheckWebServiceInfo(WebServiceInfo yWSI)
        {
            return null;
        }
    }
}
