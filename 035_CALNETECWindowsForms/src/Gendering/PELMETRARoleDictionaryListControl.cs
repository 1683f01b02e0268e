/*
 * Wraps a role-definition list with a vertical strip of page labels: Search plus one label per
 * scope. Choosing a page sets the inner list's scope and shows the search panel only on the Search
 * page. A search queries the data store's role dictionary and hands the matches to the inner list
 * as an explicit list. SetDataStore must be called before a search runs, because the search
 * handler reads the store directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRARoleDictionaryListControl : PELMETRADataControl
    {
        #region Variablen

        #region DataStore: Eigenschaft
        PELMETRAGenderingDataStore _dataStore;

        /// <summary>
        /// legt den Datenspeicher fest
        /// </summary>
        /// <param name="yDataStore"></param>
        public void SetDataStore(PELMETRAGenderingDataStore yDataStore)
        {
            _dataStore = yDataStore;
            // The store is also forwarded to the inner list, which needs it to load scope lists
            // and to edit roles.
            this.ctlRoleDefinitions.SetDataStore(yDataStore);
        }

        /// <summary>
        /// gibt den Datenspeicher zurück
        /// </summary>
        private PELMETRAGenderingDataStore DataStore
        {
            get
            {
                return _dataStore;
            }
        }
        #endregion
        #region SelectedCount: Eigenschaft
        /// <summary>
        /// gibt die Selektionmenge zurück
        /// </summary>
        public int SelectedCount
        {
            get
            {
                return this.ctlRoleDefinitions.SelectedCount;
            }
        }
        #endregion

        #endregion
        #region Funktionen
        #region GetFirstSelectedRole: Funktion
        /// <summary>
        /// gibt die erste selektierte Rolle der Liste zurück
        /// </summary>
        /// <returns></returns>
        public PELMETRARoleDefinition GetFirstSelectedRole()
        {
            return this.ctlRoleDefinitions.PELMETRAGetFirstSelectedListViewItemTag<PELMETRARoleDefinition>();
        }
        #endregion

        #endregion
        #region Konstruktor

        public PELMETRARoleDictionaryListControl()
        {
            InitializeComponent();
            if (Common.CALNETECRunMode.Active)
            {
                this.lsLeft.PELMETRAAddLabel("SEARCH", "", PELMETRAImageNames.COMMON.Lookup, "Suche nach Termen");
                this.lsLeft.PELMETRAAddLabel("LOCAL", "", PELMETRAImageNames.SCOPES.Local, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Local));
                this.lsLeft.PELMETRAAddLabel("INHERITED", "", PELMETRAImageNames.SCOPES.Inherited, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Inherited));
                this.lsLeft.PELMETRAAddLabel("PUBLISHED", "", PELMETRAImageNames.SCOPES.Published, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Published));
                this.lsLeft.PELMETRAAddLabel("PUBLIC", "", PELMETRAImageNames.SCOPES.Public, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Public));

                this.lsLeft.PELMETRALabelClicked += new PELMETRARotatingLabelStripEventHandler(lsLeft_PELMETRALabelClicked);
                // The Local page is selected during construction, before any data store has been
                // set.
                SelectPage("LOCAL");

            }
        }


        private void lsLeft_PELMETRALabelClicked(object sender, PELMETRARotatingLabelStripEventArgs e)
        {
            SelectPage(e.Name);
        }

        private void SelectPage(string yName)
        {
            // The search box is visible only on the Search page.
            this.panelSearch.Visible = yName == "SEARCH";
            switch (yName)
            {
                case "SEARCH":
                    // Scope None keeps whatever list the inner control already shows until a
                    // search supplies new matches.
                    this.ctlRoleDefinitions.SetScope(PELMETRATermScopeType.None);

                    break;
                case "PUBLIC":
                    this.ctlRoleDefinitions.SetScope(PELMETRATermScopeType.Public);
                    break;
                case "PUBLISHED":
                    this.ctlRoleDefinitions.SetScope(PELMETRATermScopeType.Published);
                    break;
                case "INHERITED":
                    this.ctlRoleDefinitions.SetScope(PELMETRATermScopeType.Inherited);
                    break;
                case "LOCAL":
                    this.ctlRoleDefinitions.SetScope(PELMETRATermScopeType.Local);
                    break;
            }
            // Highlights only the chosen label. A name that matches no case still hides the search
            // panel and updates the highlight, but leaves the inner list's scope unchanged.
            lsLeft.SingleSelectLabel(yName);
        }


        #endregion
        #region Ereignisse
        #region Unbehandelte Ereignisse
        private void txtSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            // Typing starts a search once the delay configured on the search box has passed after
            // the last change.
            this.txtSearch.PELMETRAStartSearch();
        }
        #endregion
        #region Suche
        #region txtSearch_StartSearchTriggered: Ereignis

        /// <summary>
        /// behandelt das Ereignis, auf Änderung des Suchtextes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSearch_StartSearchTriggered(object sender, PELMETRASearchTextBoxEventArgs e)
        {
            // Blank or whitespace-only text is ignored, so clearing the box keeps the last result
            // on screen. Text containing * or ? switches the flags to Contains, while plain text
            // searches with None.
            if (e.Text.Trim() != "")
            {
                PELMETRAStringSearchFlags StringSearchFlags = PELMETRAStringSearchFlags.None;
                if (e.Text.Contains('*') || e.Text.Contains('?'))
                {
                    StringSearchFlags = PELMETRAStringSearchFlags.Contains;
                }
                var items = this.DataStore.RolesDictionary.MatchesAnyField(txtSearch.Text, StringSearchFlags);
                // The matches replace the inner list through SetDefinitionList, which also sets
                // its scope to None.
                this.ctlRoleDefinitions.SetDefinitionList(items);
            }
        }
        #endregion
        #region btnShowAll_Click: Ereignis
        /// <summary>
        /// behandelt das Ereignis, alle Rollen anzuzeigen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowAll_Click(object sender, EventArgs e)
        {
            // Show All puts a lone * in the box and starts the search at once, so the search takes
            // the wildcard branch with Contains.
            this.txtSearch.Text = "*";
            this.txtSearch.PELMETRAStartSearch();
        }
        #endregion
        #endregion

        #endregion
    }
}
