/*
 * Builds the top level of the event log tree for one source type: one EventLogNode per source name
 * returned by the admin configuration service, followed by any text search nodes the user has
 * created. ContentNodes is redirected to SubNodes, so the same collection serves as the detail
 * list and as the tree children. The text search action asks the user for search terms in an
 * editable text dialog and stores the result in _sucheNodes. ReloadNodes then rebuilds every
 * displayed node from the source names and that stored list. FilterSourceType must be set before
 * Refresh, because every query and child node takes it from there.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.ConfigConsole.ConfigConsole;
using CALNETEC.Common.Exceptions;
using CALNETEC.AdminClient.Client.Dialogs;
using CALNETEC.Common;


namespace CALNETEC.AdminClient.Client.Nodes
{
    public class EventLogsNode : AdminConsoleNode
    {
        // ===============>  intern  <===============

        private CAEventSourceType _filterSourceType;

        public EventLogsNode(AdministrationClient yClient, string yNodeName, ICurrentCoreAdminConfigProviderNode yCACProvider)
            : base(yClient, yNodeName, yCACProvider)
        {
            DetailNodesAreaCaption = "Ereignisprotokolle";
            this.ImageIndex = 23;
        }

        ~EventLogsNode()
        {

        }

        /// <summary>
        /// Because both properties return one collection, the ContentNodes.Clear in ReloadNodes
        /// also removes every tree child, including the search nodes; this is why ReloadNodes adds
        /// them again.
        /// </summary>
        public override ConsoleNodeCollection ContentNodes
        {
            get
            {
                return this.SubNodes;
            }
        }

        public CAEventSourceType FilterSourceType { get { return _filterSourceType; } set { _filterSourceType = value; } }  // VORSICHT: in die Ableitungen muss filtersourcetype explizit reingeschrichen werden!!!


        /// <summary>
        /// Same order as in EventLogNode: actions first, then the data, with base.Refresh enclosed
        /// in one BeginUpdate/EndUpdate pair.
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
        /// Rebuilt on each Refresh after a Clear, so there are only ever these two actions and
        /// their separators.
        /// </summary>
        private void DefineActions()
        {
            this.Actions.Clear();
            ConsoleNodeAction cna;
            cna = this.Actions.AddNewAction("Aktualisieren"); cna.ShortCut = Shortcut.F5; cna.OnAction += new PerformConsoleNodesActionDelegate(actionAktualisieren_OnAction);
            this.Actions.AddSeparator();

            cna = this.Actions.AddNewAction("Textsuche..."); cna.OnAction += new PerformConsoleNodesActionDelegate(actionTextSuche_OnAction);
            this.Actions.AddSeparator();
        }

        /// <summary>
        /// Holds template nodes for the text searches created in this session. The list survives
        /// reloads and refreshes, so searches remain until the node object itself is discarded.
        /// </summary>
        List<EventLogNode> _sucheNodes = new List<EventLogNode>();

        private void actionTextSuche_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            // Marks the line that carries the search name. It begins with "#", so under the rules
            // the template text itself explains, the line counts as a comment line and is not
            // searched for.
            string SUCHEZEILE = "#SUCHE=";
            string msg;

            using (System.IO.StringWriter swr = new System.IO.StringWriter())
            {
                swr.WriteLine("# Hier können Sie unten die Begriffe eingeben, nach denen Sie suchen wollen!");
                swr.WriteLine("# Sobald Sie dieses Fenster schließen und diesen Text speichern, wird ");
                swr.WriteLine("# ein Suchknoten eingeblendet, der die (hoffentlich) gewünschten EventLog-Einträge anzeigt. ");
                swr.WriteLine();
                swr.WriteLine("# Zum Aufbau der Suchbegriffliste:");
                swr.WriteLine("# In jeder Zeile ein Suchbegriff.");
                swr.WriteLine("# Die einzelnen Suchbegriffe werden mit OR verknüpft, es sei denn,");
                swr.WriteLine("# die Zeile beginnt mit einem \"+\", dann wird der Suchbegriff dieser ");
                swr.WriteLine("# Zeile mit AND verknüpft.");
                swr.WriteLine("# Es gilt AND vor OR bei der Verkettung. Es gibt keine Klammernebenen.");
                swr.WriteLine("# Das Zeichen \"#\" am Anfang der Zeile leitet ein Kommentar ein.");
                swr.WriteLine("# Dadurch wird nach diesem Beschreibungstext NICHT gesucht ;) !");
                swr.WriteLine("# Leere Zeilen werden ignoriert.");
                swr.WriteLine();
                swr.WriteLine("# Zum Suchbegriff selbst:");
                swr.WriteLine("# Ein Fragezeichen(?) steht für ein beliebiges Zeichen auch Leerräume.");
                swr.WriteLine("# Ein Stern (*) steht für beliebig viele beliebige Zeichen (auch kein Zeichen).");
                swr.WriteLine("# Es wird erstmals davon ausgegangen, dass VOR dem Suchbegriff eine beliebige Anzahl");
                swr.WriteLine("# von beliebigen Zeichen stehen können. ");
                swr.WriteLine("# (Also es wird erstmals am Anfang des Suchbegriffs automatisch ein * eingefügt.)");
                swr.WriteLine("# Wenn dies nicht erwünscht ist, so muss der Suchbegriff mit | eingeleitet werden.");
                swr.WriteLine("# (Also z.B.: \"|Beginn\" oder \"+|Beginn\", falls es als AND gewünscht ist.)");
                swr.WriteLine("# Es wird immer davon ausgegangen, dass NACH dem Suchbegriff eine beliebige Anzahl von beliebigen Zeichen kommen können.");
                swr.WriteLine("# (Also es wird immer am Ende des Suchbegriffs automatisch ein * hinzugefügt.)");
                swr.WriteLine();
                swr.WriteLine("# In der nächsten Zeile steht der Name der Suche:");
                // Pre-fills a default name from the current local time, for example
                // "#SUCHE=Textsuche_20240131_142500".
                swr.WriteLine("{0}Textsuche_{1:yyyyMMdd_HHmmss}", SUCHEZEILE, DateTime.Now);
                swr.WriteLine("# In den nächsten Zeilen tragen Sie nun bitte Ihre Suchbegriffe ein!");
                swr.WriteLine();

                msg = swr.ToString();
            }

            using (DialogShowTextFile sftf = new DialogShowTextFile())
            {
                sftf.Text = "Textsuche";
                sftf.ContentText = msg;
                sftf.ReadOnly = false;
                sftf.TextWordWrap = false;
                // Cancelling the dialog leaves the tree unchanged.
                if (sftf.ShowDialog(this.Client.MainForm) == DialogResult.OK)
                {
                    msg = sftf.ContentText;
                    string[] zeilen = StringHelpers.SplitToLines(msg);
                    string name = "";
                    // Every line starting with the marker overwrites name, so if the user leaves
                    // several such lines, the last one wins. Example: "#SUCHE=  Fehler " gives
                    // "Fehler".
                    foreach (string zeile in zeilen)
                    {
                        if (zeile.StartsWith(SUCHEZEILE))
                        {
                            name = StringHelpers.Substring(zeile, SUCHEZEILE.Length).Trim();
                        }
                    }
                    // A missing marker line, or one with nothing after it, falls back to a fresh
                    // timestamp name.
                    if (StringHelpers.IsNullOrEmptyTrimmed(name))
                    {
                        name = string.Format("Textsuche_{0:yyyyMMdd_HHmmss}", DateTime.Now);
                    }

                    EventLogNode newNode = new EventLogNode(this.Client, name, this.Cacprovider);
                    newNode.FilterSourceType = FilterSourceType;
                    newNode.FilterSourceName = "";
                    // The whole edited text, comment lines included, becomes the filter;
                    // interpreting the lines is left to the search arguments that EventLogNode
                    // builds from it. The source name is "" and the category stays null, so the
                    // search node lists the categories of its matches as children.
                    newNode.FilterText = msg;
                    this._sucheNodes.Add(newNode);
                    ReloadNodes();
                }
            }

        }

        /// <summary>
        /// Source nodes are recreated from the service on each call. Each gets the shared source
        /// type and its own source name; the category filter is left null, so each one lists its
        /// categories as children.
        /// </summary>
        void ReloadNodes()
        {
            ExceptionListener thisListner = new ExceptionListener("ReloadNodes");

            string[] saSourceNames;

            saSourceNames = this.Client.CoreAdminConfigurationService.GetEventLogSourceNames(FilterSourceType);

            ContentNodes.Clear();
            foreach (string sSourceName in saSourceNames)
            {
                EventLogNode node = new EventLogNode(Client, sSourceName, Cacprovider);
                node.FilterSourceType = FilterSourceType;
                node.FilterSourceName = sSourceName;
                ContentNodes.Add(node);
            }

            // Suchnodes hinzufügen
            List<EventLogNode> newNodes = new List<EventLogNode>();
            // Displayed search nodes are new instances built from the stored templates by copying
            // their name and filter text. They take the current FilterSourceType, not the one in
            // force when the search was created. The stored list ends with the same template
            // objects it started with.
            foreach (EventLogNode oNode in this._sucheNodes)
            {
                EventLogNode newNode = new EventLogNode(this.Client, oNode.DisplayName, this.Cacprovider);
                newNode.FilterSourceType = this.FilterSourceType;
                newNode.FilterSourceName = "";
                newNode.FilterText = oNode.FilterText;
                ContentNodes.Add(newNode);
                newNodes.Add(oNode);
            }
            this._sucheNodes.Clear();
            this._sucheNodes.AddRange(newNodes);
        }

        void actionAktualisieren_OnAction(object sender, ConfigConsole.ConfigConsole.ConsoleNodesPerformActionArgs e)
        {
            ReloadNodes();
        }
    }
}
