/*
 * Shows event log entries fetched from the admin configuration service as content nodes of a
 * console tree node, filtered by source type, source name, category, free text and a maximum
 * count. Refresh redefines the node's actions and then calls ReloadNodes, which queries entries
 * and categories with the current filter values. A node whose category filter is null becomes a
 * parent: it adds one child EventLogNode per category returned by the service. The three max-count
 * actions share _filterMaxCount, both to set the limit and to decide which menu entry shows as
 * checked. The export action writes the currently loaded entries to a text file chosen by the
 * user.
 */
using System;
using System.Windows.Forms;

using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common;

namespace CALNETEC.AdminClient.Client.Nodes
{
    /// <summary>
    /// Stellt den Eventlog Dialog mit allen Ereignisprotokoll Einträge dar.
    /// </summary>
    public class EventLogNode : AdminConsoleNode
    {
        // ===============>  intern  <===============

        string _filterSourceName = string.Empty;
        /// <summary>
        /// Left at the enum's default value unless a creator sets FilterSourceType before the node
        /// is refreshed.
        /// </summary>
        CAEventSourceType _filterSourceType;
        /// <summary>
        /// Each menu handler sets one of 50, 500 or 5000, but the public setter accepts any value;
        /// with any other value none of the three max-count actions reports itself as checked.
        /// </summary>
        int _filterMaxCount = 50;
        /// <summary>
        /// Null means this node lists the categories as child nodes; an empty string is a real
        /// filter for entries without a category.
        /// </summary>
        string _filterCategoryName;
        /// <summary>
        /// When this is empty or only whitespace, ReloadNodes calls the service overloads without
        /// text search arguments.
        /// </summary>
        string _filterText = "";

        /// <summary>
        /// Kept in fields because DefineActions creates them again, with fresh handlers, on every
        /// Refresh.
        /// </summary>
        ConsoleNodeAction _cnaSwitchMaxCount50;
        ConsoleNodeAction _cnaSwitchMaxCount500;
        ConsoleNodeAction _cnaSwitchMaxCount5000;
        ConsoleNodeAction _exportEintraegeToTextfile;


        public EventLogNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            DetailNodesAreaCaption = "Event-Log Einträge";
            this.ImageIndex = 23;
        }

        ~EventLogNode()
        {

        }

        public CAEventSourceType FilterSourceType
        {
            get { return _filterSourceType; }
            set { _filterSourceType = value; }
        }

        public string FilterSourceName
        {
            get { return _filterSourceName; }
            set { _filterSourceName = value; }
        }

        public int FilterMaxCount
        {
            get { return _filterMaxCount; }
            set { _filterMaxCount = value; }
        }

        public string FilterCategoryName
        {
            get { return _filterCategoryName; }
            set { _filterCategoryName = value; }
        }

        public string FilterText { get { return _filterText; } set { _filterText = value; } }

        /// <summary>
        /// Actions are defined before ReloadNodes so that the checked state of the max-count
        /// entries is evaluated against the current limit. The BeginUpdate and EndUpdate pair
        /// encloses the nested pair inside ReloadNodes.
        /// </summary>
        protected override void Refresh()
        {
            this.BeginUpdate();

            DefineActions();

            ReloadNodes();

            base.Refresh();

            this.EndUpdate();
        }

        /// <summary>
        /// Clearing first keeps repeated Refresh calls from adding duplicate menu entries. F5 on
        /// the refresh action reloads the data only; it does not rebuild the actions.
        /// </summary>
        void DefineActions()
        {
            Actions.Clear();
            ConsoleNodeAction cna;
            cna = Actions.AddNewAction("Aktualisieren"); cna.ShortCut = Shortcut.F5; cna.OnAction += new PerformConsoleNodesActionDelegate(this.actionAktualisieren_OnAction);
            Actions.AddSeparator();
            this._cnaSwitchMaxCount50 = Actions.AddNewAction("Maximal 50 anzeigen"); this._cnaSwitchMaxCount50.GetChecked += new ConsoleNodesActionGetAbilityDelegate(_cnaSwitchMaxCount50_GetChecked); this._cnaSwitchMaxCount50.OnAction += new PerformConsoleNodesActionDelegate(_cnaSwitchMaxCount50_OnAction);
            this._cnaSwitchMaxCount500 = Actions.AddNewAction("Maximal 500 anzeigen"); this._cnaSwitchMaxCount500.GetChecked += new ConsoleNodesActionGetAbilityDelegate(_cnaSwitchMaxCount500_GetChecked); this._cnaSwitchMaxCount500.OnAction += new PerformConsoleNodesActionDelegate(_cnaSwitchMaxCount500_OnAction);
            this._cnaSwitchMaxCount5000 = Actions.AddNewAction("Maximal 5000 anzeigen"); this._cnaSwitchMaxCount5000.GetChecked += new ConsoleNodesActionGetAbilityDelegate(_cnaSwitchMaxCount5000_GetChecked); this._cnaSwitchMaxCount5000.OnAction += new PerformConsoleNodesActionDelegate(_cnaSwitchMaxCount5000_OnAction);
            this._exportEintraegeToTextfile = Actions.AddNewAction("Einträge in Textfile exportieren..."); this._exportEintraegeToTextfile.OnAction += new PerformConsoleNodesActionDelegate(_exportEintraegeToTextfile_OnAction);
        }

        /// <summary>
        /// Exports only the nodes already loaded into ContentNodes, so the output follows the
        /// current filters and the max count. Each entry is followed by two blank lines. Exceptions
        /// from the dialog, the file write or the launch of the file are collected in a local
        /// listener rather than thrown, and the finally block passes them on to yListener. The menu
        /// handler calls this without a listener.
        /// </summary>
        private void OnExportViewedLogEntries(ExceptionListener yListener = null)
        {
            ExceptionListener thisListener = new ExceptionListener("OnExportViewedLogentries");
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "txt-Dateien|*.txt|Alle Dateien|*.*";
                    sfd.FilterIndex = 1;
                    sfd.DefaultExt = "txt";
                    if (sfd.ShowDialog(this.Client.MainForm) == DialogResult.OK)
                    {
                        using (System.IO.StreamWriter stwr = System.IO.File.CreateText(sfd.FileName))
                        {
                            // ContentNodes may hold objects of other types; those, and nodes
                            // without a LogEntry, are skipped.
                            foreach (Object o in this.ContentNodes)
                            {
                                SingleEventLogConsoleNode seLogNode = o as SingleEventLogConsoleNode;
                                if (seLogNode != null && seLogNode.LogEntry != null)
                                {
                                    FormShowEventLogEntries.WriteEventLogEntry(stwr, seLogNode.LogEntry);
                                    stwr.WriteLine();
                                    stwr.WriteLine();
                                }
                            }
                        }

                        // Opens the written file with the program the shell associates with it.
                        // This runs only after the using block has closed the writer, so the file
                        // is complete when it opens.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(sfd.FileName) { UseShellExecute = true });
                    }
                }
            }
            catch (Exception thrownException)
            {
                thisListener.AddExceptionInfo(new ExceptionInfo(thrownException));
            }
            finally
            {
                thisListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
        }

        private void _exportEintraegeToTextfile_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            this.OnExportViewedLogEntries();
        }

        private void _cnaSwitchMaxCount5000_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            // Changing the limit reloads right away, but the categories are re-queried as well, so
            // the child nodes are rebuilt.
            FilterMaxCount = 5000;
            ReloadNodes();
        }

        private void _cnaSwitchMaxCount500_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            FilterMaxCount = 500;
            ReloadNodes();
        }

        void _cnaSwitchMaxCount50_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            FilterMaxCount = 50;
            ReloadNodes();
        }

        bool _cnaSwitchMaxCount5000_GetChecked(object sender, ConfigConsole.ConfigConsole.ConsoleNodesActionArgs e)
        {
            return _filterMaxCount == 5000;
        }

        bool _cnaSwitchMaxCount500_GetChecked(object sender, ConfigConsole.ConfigConsole.ConsoleNodesActionArgs e)
        {
            return _filterMaxCount == 500;
        }

        bool _cnaSwitchMaxCount50_GetChecked(object sender, ConfigConsole.ConfigConsole.ConsoleNodesActionArgs e)
        {
            return _filterMaxCount == 50;
        }

        /// <summary>
        /// Loads the entries first, then the categories. Both queries use the same source, source
        /// name and text filters; the category query ignores FilterCategoryName and FilterMaxCount.
        /// The time range is always unbounded (MinValue to MaxValue).
        /// </summary>
        void ReloadNodes()
        {
            ExceptionListener thisListner = new ExceptionListener("ReloadNodes");

            CAEventLogEntry[] entries;
            if (StringHelpers.IsNullOrEmptyTrimmed(FilterText))
            {
                entries = Client.CoreAdminConfigurationService.GetEventLogEntries(FilterSourceType, FilterSourceName, FilterCategoryName, DateTime.MinValue, DateTime.MaxValue, FilterMaxCount);
            }
            else
            {
                CAEventLogTextSucheArgs args = new CAEventLogTextSucheArgs(FilterText);
                entries = Client.CoreAdminConfigurationService.GetEventLogEntries(FilterSourceType, FilterSourceName, FilterCategoryName, DateTime.MinValue, DateTime.MaxValue, FilterMaxCount, args);
            }

            // Suspends updates only while ContentNodes is rebuilt. The finally block guarantees
            // EndUpdate even when constructing a node throws.
            this.BeginUpdate();

            try
            {
                // Entries are replaced, not merged, so a reload never shows duplicates.
                ContentNodes.Clear();
                foreach (CAEventLogEntry entry in entries)
                {
                    SingleEventLogConsoleNode node = new SingleEventLogConsoleNode(this.Client, entry, this.Cacprovider);
                    ContentNodes.Add(node);
                }
            }
            finally
            {
                this.EndUpdate();
            }

            string[] saCategory;
            if (StringHelpers.IsNullOrEmptyTrimmed(FilterText))
            {
                saCategory = Client.CoreAdminConfigurationService.GetEventLogCategories(FilterSourceType, FilterSourceName);
            }
            else
            {
                CAEventLogTextSucheArgs args = new CAEventLogTextSucheArgs(FilterText);
                saCategory = Client.CoreAdminConfigurationService.GetEventLogCategories(FilterSourceType, FilterSourceName, args);
            }

            if (FilterCategoryName == null) // dann bekommen wir nachher die Unternodes mit den Kategorien!
            {
                // Children are rebuilt from scratch on every reload, so they lose any filter
                // changes made on them, such as a different max count; new children start with the
                // default limit of 50.
                SubNodes.Clear();
                // anfuegen oder gar nicht antworten lassen, wenn es nur genau eine ungesetzte Kategorie gibt!
                if (!(saCategory.Length == 1 && saCategory[0] == ""))
                {
                    // Example: categories "" and "Start" produce the two children "(Keine)" and
                    // "Start" with category filters "" and "Start". A single "" produces no
                    // children, and an empty array produces none either. Because each child's
                    // category filter is non-null, a child never builds children of its own.
                    foreach (string sCategory in saCategory)
                    {
                        string sDisplayText = sCategory;
                        if (sDisplayText == String.Empty)
                        {
                            sDisplayText = "(Keine)";
                        }
                        EventLogNode newNode = new EventLogNode(this.Client, sDisplayText, this.Cacprovider);
                        newNode.FilterSourceName = FilterSourceName;
                        newNode.FilterSourceType = FilterSourceType;
                        newNode.FilterCategoryName = sCategory;
                        // expliziert NICHT die .FilterText weitergeben, das wird ja dann vom ChildNode auf die der Kategorien gesetzt!
                        this.SubNodes.Add(newNode);
                    }
                }
            }
        }

        void actionAktualisieren_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            this.ReloadNodes();
        }
    }
}
