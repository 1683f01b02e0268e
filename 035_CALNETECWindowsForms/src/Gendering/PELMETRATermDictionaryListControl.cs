/*
 * A left label strip switches between a search page and four scope pages, and the embedded
 * definition list shows the chosen page. A scope page passes its scope to the list, which then
 * loads that scope from the store. The search page shows a search box; its delayed text change or
 * the "show all" button starts a search in the dictionary, and the matches are handed to the list
 * with `SetDefinitionList`. `SetDataStore` must be called before searching, because the search
 * reads the store directly.
 */
using System;
using System.Linq;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

namespace CALNETEC.Windows.Forms.Gendering
{
    public partial class PELMETRATermDictionaryListControl : PELMETRADataControl
    {
        #region methods and properties
        private PELMETRAGenderingDataStore _dataStore;
        /// <summary>
        /// Also hands the store to the inner list, so both work on the same store.
        /// </summary>
        public void SetDataStore(PELMETRAGenderingDataStore yDataStore)
        {
            _dataStore = yDataStore;
            ctlTermDefinitions.SetDataStore(yDataStore);
        }

        private PELMETRAGenderingDataStore DataStore
        {
            get { return _dataStore; }
        }
        #endregion
        #region Konstruktor
        public PELMETRATermDictionaryListControl()
        {
            InitializeComponent();
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.lsLeft.PELMETRAAddLabel("SEARCH", "", PELMETRAImageNames.COMMON.Lookup, "Suche nach Termen");
                this.lsLeft.PELMETRAAddLabel("LOCAL", "", PELMETRAImageNames.SCOPES.Local, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Local));
                this.lsLeft.PELMETRAAddLabel("INHERITED", "", PELMETRAImageNames.SCOPES.Inherited, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Inherited));
                this.lsLeft.PELMETRAAddLabel("PUBLISHED", "", PELMETRAImageNames.SCOPES.Published, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Published));
                this.lsLeft.PELMETRAAddLabel("PUBLIC", "", PELMETRAImageNames.SCOPES.Public, PELMETRATermDefinition.GetScopeToolTip(PELMETRATermScopeType.Public));
                this.lsLeft.PELMETRALabelClicked += lsLeft_PELMETRALabelClicked;
                // The control opens on the `Local` page.
                this.SelectPage("LOCAL");
            }
        }
        private void lsLeft_PELMETRALabelClicked(object sender, PELMETRARotatingLabelStripEventArgs e)
        {
            this.SelectPage(e.Name);
        }
        #endregion
        /// <summary>
        /// Shows the search panel only for "SEARCH", which sets scope `None` so the list keeps its
        /// rows until a search supplies new ones. An unknown name only hides the panel and updates
        /// the strip's selection.
        /// </summary>
        private void SelectPage(string yName)
        {
            this.panelSearch.Visible = yName == "SEARCH";
            switch (yName)
            {
                case "SEARCH":
                    this.ctlTermDefinitions.SetScope(PELMETRATermScopeType.None);
                    break;
                case "PUBLIC":
                    this.ctlTermDefinitions.SetScope(PELMETRATermScopeType.Public);
                    break;
                case "PUBLISHED":
                    this.ctlTermDefinitions.SetScope(PELMETRATermScopeType.Published);
                    break;
                case "INHERITED":
                    this.ctlTermDefinitions.SetScope(PELMETRATermScopeType.Inherited);
                    break;
                case "LOCAL":
                    this.ctlTermDefinitions.SetScope(PELMETRATermScopeType.Local);
                    break;
            }
            this.lsLeft.SingleSelectLabel(yName);
        }

        #region Gendering Searching

        private void txtSearch_DelayedTextChanged(object sender, EventArgs e)
        {
            this.txtSearch.PELMETRAStartSearch();
        }

        /// <summary>
        /// Blank or whitespace-only text starts no search. A `*` or `?` switches the flag to
        /// `Contains`; otherwise `None` is used. Example: "Lehr*" searches with `Contains`.
        /// </summary>
        private void txtSearch_StartSearchTriggered(object sender, PELMETRASearchTextBoxEventArgs e)
        {
            if (e.Text.Trim() != "")
            {
                PELMETRAStringSearchFlags sf = PELMETRAStringSearchFlags.None;
                if (e.Text.Contains("*") || e.Text.Contains("?"))
                {
                    sf = PELMETRAStringSearchFlags.Contains;
                }

                var gsr = DataStore.TermsDictionary.MatchesAnyField(this.txtSearch.Text, sf);
                this.ctlTermDefinitions.SetDefinitionList(gsr);
            }
        }

        private void btnShowAll_Click(object sender, EventArgs e)
        {
            // "*" contains a wildcard, so the search runs with `Contains`.
            this.txtSearch.Text = "*";
            this.txtSearch.PELMETRAStartSearch();
        }
        #endregion
    }
}
