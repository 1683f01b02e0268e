/*
 * Lists the threads currently running in the CoreAdmin service as content nodes and lets the user
 * open the full stack traces of one thread. Refresh redefines the action list, then reloads the
 * content nodes, and only then calls base.Refresh, all inside a BeginUpdate/EndUpdate bracket. The
 * F5 action clears Filled before calling Refresh. Each thread node carries its EngineThreadInfo in
 * Tag, which the stack-trace action reads to ask the service for detailed info by managed thread
 * id. A second group of members resolves workstation ids to names through the service and writes
 * them into each node's WorkstationName property, depending on a toggle flag. The names are cached
 * by Guid in a hashtable that every reload empties.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.IO;

using CALNETEC.AdminClient.Remoting;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.ConfigConsole.ConfigConsole;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Knoten für die Anzeige der aktiven Threads im CoreAdmin-Service
    /// </summary>
    public class CoreAdminThreadsNode : AdminConsoleNode
    {
        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="yClient">Referenzierter Client</param>
        /// <param name="yCACProvider"></param>
        public CoreAdminThreadsNode(AdministrationClient yClient, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, "Threads", yCACProvider)
        {
            this.DetailNodesAreaCaption = "Aktive Threads im CoreAdmin-Service";
        }

        #region Allgemeines Refresh
        protected override void Refresh()
        {
            this.BeginUpdate();

            ReDefineActions();

            ReloadContentNodes();
            base.Refresh();

            this.EndUpdate();
        }

        /// <summary>
        /// Aktionen definieren
        /// </summary>
        private void ReDefineActions()
        {
            // Clearing first keeps repeated refreshes from adding a second Refresh action each
            // time.
            this.Actions.Clear();
            PerformConsoleNodesActionDelegate actD = new PerformConsoleNodesActionDelegate(actionRefresh_OnAction);
            ConsoleNodeAction act = this.Actions.AddNewAction("Aktualisieren");
            act.ShortCut = Shortcut.F5;
            act.OnAction += actD;
        }

        #region Action-Methoden
        private void actionShowStacktrace_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            if (e.Node == null)
            {
                return;
            }
            // Any exception while querying or building the dialog is caught by the empty catch
            // below and not reported, so the action then shows nothing.
            try
            {
                // Only nodes built by ReloadContentNodes carry an EngineThreadInfo tag; any other
                // tag yields null and skips the dialog.
                EngineThreadInfo ti = e.Node.Tag as EngineThreadInfo;

                if (ti != null)
                {
                    // The stack traces come from a separate query by managed thread id rather than
                    // from the listed entry.
                    EngineThreadInfo details = this.Client.CoreAdminConfigurationService.GetDetailedThreadInfo(ti.ManagedThreadId);

                    DialogShowTextFile diag = new DialogShowTextFile();
                    diag.Text = String.Format("{0} [{1}], Stacktrace", ti.Name, ti.ManagedThreadId);
                    diag.TextWordWrap = false;
                    // When the service returns no details, the dialog still opens, just without
                    // content text.
                    if (details != null)
                    {
                        using (StringWriter sw = new StringWriter())
                        {
                            sw.WriteLine("Aktueller StackTrace:");
                            sw.WriteLine("=====================");
                            sw.WriteLine(details.CurrentStackTrace);
                            sw.WriteLine();
                            sw.WriteLine("ThreadStart StackTrace:");
                            sw.WriteLine("=======================");
                            sw.WriteLine(details.StartStackTrace);
                            sw.Flush();
                            diag.ContentText = sw.ToString();
                        }
                    }
                    diag.Show(this.Client.MainForm);
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Die Kinderknoten nachladen
        /// </summary>
        private void ReloadContentNodes()
        {
            // Filled is set before the service call, so it stays true even if loading fails. The
            // workstation-name cache is emptied so names are queried again after each reload.
            this.Filled = true;
            this._htWorkstationNameByID.Clear();
            this.ContentNodes.Clear();
            // If the service call or building a node throws, the exception goes to the debug log
            // and the nodes added so far remain in the list.
            try
            {
                EngineThreadInfo[] tis = this.Client.CoreAdminConfigurationService.GetCurrentRunningThreads();
                int i = 0;
                foreach (EngineThreadInfo ti in tis)
                {
                    // Counter numbers the threads from 1 in the order the service returned them,
                    // which keeps that order available as a numerically sorted column.
                    i++;
                    ConsoleNodeBase sessNode = new ConsoleNodeBase(ti.Name);
                    sessNode.Tag = ti;
                    sessNode.Properties["Name"].Value = ti.Name;
                    sessNode.Properties["Counter"].Value = i;
                    sessNode.Properties["Counter"].SortingType = ContentPropertySortingType.NumericSort;
                    sessNode.Properties["ThreadID"].Value = ti.ManagedThreadId;
                    sessNode.Properties["ThreadID"].SortingType = ContentPropertySortingType.NumericSort;
                    // Timestamps are stored as formatted text (day.month.year, 24-hour time) and
                    // flagged for date-time sorting instead of plain text order.
                    sessNode.Properties["Erzeugt"].Value = ti.Created.ToString("dd.MM.yyyy HH:mm:ss");
                    sessNode.Properties["Erzeugt"].SortingType = ContentPropertySortingType.DateTimeSort;
                    sessNode.Properties["Zuletzt gestartet"].Value = ti.LastStarted.ToString("dd.MM.yyyy HH:mm:ss");
                    sessNode.Properties["Zuletzt gestartet"].SortingType = ContentPropertySortingType.DateTimeSort;
                    sessNode.Properties["Anzahl gestartet"].Value = ti.StartedCount;
                    sessNode.Properties["Priorität"].Value = ti.Priority;
                    sessNode.Properties["State"].Value = ti.State;
                    sessNode.Properties["IsEngineThread"].Value = ti.IsEngineThread;
                    string[] lines = StringHelpers.SplitToLines(ti.StartStackTrace);
                    // The column shows one line of the start stack trace: index 4, the fifth line,
                    // clamped to the last line for shorter traces. For example, a three-line trace
                    // gives index 2. An empty trace gives -1, which the Length check below turns
                    // into an empty value.
                    int line = 4;
                    if (line >= lines.Length)
                    {
                        line = lines.Length-1;
                    }
                    if (lines.Length > 0)
                    {
                        sessNode.Properties["StartStackTrace"].Value = lines[line];
                    }
                    else
                    {
                        sessNode.Properties["StartStackTrace"].Value = string.Empty;
                    }

                    // The stack-trace action is also the node's default action; its handler
                    // identifies the thread through the Tag set above.
                    ConsoleNodeAction act = sessNode.Actions.AddNewAction("kompletten StackTrace anzeigen...");
                    sessNode.DefaultAction = act;
                    
                    act.OnAction += new PerformConsoleNodesActionDelegate(actionShowStacktrace_OnAction);
                    
                    this.ContentNodes.Add(sessNode);

                }
            }
            catch (Exception exp)
            {
                DebugLog.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(exp));
            }
        }
        #endregion

        #region WS-Lookup
        private void RefreshWSNodes()
        {
            foreach (ConsoleNodeBase node in this.ContentNodes)
            {
                // With lookup off, every node shows the not-resolved marker. With lookup on, a
                // node whose WorkstationID property holds a Guid gets the resolved name, and any
                // other value shows the unknown marker.
                string wsName = "<nicht aufgelöst>";
                if (this._wsLookup)
                {
                    wsName = "<unbekannt>";
                    object o = node.Properties["WorkstationID"].Value;
                    if (o is Guid)
                    {
                        Guid wsID = (Guid) o;
                        wsName = this.GetWorkstationName(wsID);
                    }
                }
                node.Properties["WorkstationName"].Value = wsName;
            }
        }

        private void actionRefresh_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            this.Filled = false;
            Refresh();
        }

        /// <summary>
        /// Caches workstation names by Guid. Only a found workstation's name is stored, so unknown
        /// ids are queried again on every lookup.
        /// </summary>
        private System.Collections.Hashtable _htWorkstationNameByID = new System.Collections.Hashtable();

        private string GetWorkstationName(System.Guid yWorkstationID)
        {
            string name = this._htWorkstationNameByID[yWorkstationID] as string;
            if (name == null)
            {
                WorkstationInfo wsi = this.Client.CoreAdminConfigurationService.GetWorkstationInfoFromId(yWorkstationID);
                if (wsi != null)
                {
                    name = wsi.Name;
                    _htWorkstationNameByID[yWorkstationID] = name;
                }
            }
            // Null or empty names, whether cached or fresh from the service, are reported as the
            // unknown marker.
            if (StringHelpers.IsNullOrEmpty(name))
            {
                name = "<unbekannt>";
            }
            return name;
        }

        private void actionLookup_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // Toggling immediately rewrites the WorkstationName column of all current nodes;
            // _actionLookup_GetChecked reports this same flag as the action's checked state.
            this._wsLookup = !this._wsLookup;
            RefreshWSNodes();
        }

        private bool _wsLookup = false;
        private bool _actionLookup_GetChecked(object sender, ConsoleNodesActionArgs e)
        {
            return this._wsLookup;
        }

        private void _actionActivatorRenewal_OnAction(object sender, ConsoleNodesPerformActionArgs e)
        {
            // The listener collects exceptions from the remote call and its messages are shown in
            // an error box. Otherwise the success message only confirms that the renewal was
            // started, not that it finished.
            ExceptionListener lis = new ExceptionListener("ActivatorRenewal");
            this.Client.SubscriptionManagementService.StartSubscriptionActivatorRenewal(lis);
            if (lis.HasCatchedExceptions)
            {
                MessageBox.Show(this.Client.MainForm, lis.GetMessagesLinesOfCatchedExceptions(true), "Problem", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                MessageBox.Show(this.Client.MainForm, "Die Erneuerung des Activators wurde gestartet.", "Erfolgreich", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        #endregion

    }
}
