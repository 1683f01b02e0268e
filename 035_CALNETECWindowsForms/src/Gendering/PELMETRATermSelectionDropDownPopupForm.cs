/*
 * Builds the pages of a term-selection popup in order. A preset-terms page comes first, but only
 * when the source drop-down has any; then a search page; then one page for each of the Local,
 * Inherited, Published and Public scopes. Every list is bound to the source drop-down's data store
 * and reports selection to one handler, which passes the term to the source drop-down and closes
 * the popup. Text typed in the header refills the search page. All of this is built only in active
 * run mode.
 */
#region Using directives

using System;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.TextBoxes;

#endregion

namespace CALNETEC.Windows.Forms.Gendering
{
    #region PELMETRATermSelectionDropDownPopupForm

    /// <summary>
    /// Popup of the <see cref="PELMETRATermSelectionDropDownControl"/>: one page per
    /// <see cref="PELMETRATermSelectionDropDownContent"/> (preset terms, search, and the terms of
    /// each scope). Selecting a term hands it to the drop-down and closes the popup.
    /// </summary>
    public class PELMETRATermSelectionDropDownPopupForm : PELMETRAMultiPageDropDownPopupForm
    {
        #region Member Variables

        /// <summary>
        /// Kept as fields because the search handler refills ctlSearch and the constructor starts a
        /// search through ctlHeader. The other lists are reached only through their pages.
        /// </summary>
        private PELMETRATermSelectionDropDownHeaderControl ctlHeader;
        private PELMETRATermDefinitionListControl ctlSearch;

        #endregion

        #region Constructor

        public PELMETRATermSelectionDropDownPopupForm(IE2KTermSelectionDropDownControl ySourceDropDown)
            : base(ySourceDropDown)
        {
            // Outside active run mode the popup gets no header and no pages, and ctlSearch stays
            // null.
            if (CALNETECRunMode.Active)
            {
                ctlHeader = new PELMETRATermSelectionDropDownHeaderControl();
                ctlHeader.Dock = DockStyle.Fill;
                ctlHeader.SearchTextTriggered += new PELMETRASearchTextBoxEventHandler(ctlHeader_SearchTextTriggered);
                panelTop.Controls.Add(ctlHeader);

                // Example: with TermsPredefinedCount 0 no Predefined page exists, so the
                // start-page choice below falls to the search page.
                if (SourceDropDown.TermsPredefinedCount > 0)
                {
                    PELMETRATermDefinitionListControl ctlPredefined = CreateList();
                    ctlPredefined.SetDefinitionList(SourceDropDown.TermsPredefined);
                    PELMETRASetTabPage(PELMETRATermSelectionDropDownContent.Predefined.ToString(), SourceDropDown.TermsPredefinedName, SourceDropDown.TermsPredefinedImageKeyPath, SourceDropDown.TermsPredefinedHilfeText, ctlPredefined);
                }

                // The search page is always created, and it stays empty until a search fills it.
                ctlSearch = CreateList();
                PELMETRASetTabPage(PELMETRATermSelectionDropDownContent.Search.ToString(), "Suche", PELMETRAImageNames.FILTER.FilterSmall, "Suchergebnis", ctlSearch);

                // Each page key is the enum name from ToString, such as "Local", while its title,
                // image and description come from PELMETRATermDefinition for the scope.
                AddScopePage(PELMETRATermSelectionDropDownContent.Local, PELMETRATermScopeType.Local);
                AddScopePage(PELMETRATermSelectionDropDownContent.Inherited, PELMETRATermScopeType.Inherited);
                AddScopePage(PELMETRATermSelectionDropDownContent.Published, PELMETRATermScopeType.Published);
                AddScopePage(PELMETRATermSelectionDropDownContent.Public, PELMETRATermScopeType.Public);

                // A preset search text (StartSearch) opens the search page with that text;
                // otherwise the preset terms come first, if there are any.
                if (SourceDropDown.TermsPredefinedSearchText != "")
                {
                    PELMETRASetTabPagedSelected(ctlSearch);
                    ctlHeader.StartTextSearch(SourceDropDown.TermsPredefinedSearchText);
                }
                else if (SourceDropDown.TermsPredefinedCount > 0)
                {
                    // Selected by the same "Predefined" key string that was used when the page was
                    // created.
                    PELMETRASetTabPagedSelected(PELMETRATermSelectionDropDownContent.Predefined.ToString());
                }
                else
                {
                    PELMETRASetTabPagedSelected(ctlSearch);
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The base's _sourceDropDown is cast with "as", which yields null when it holds another
        /// type.
        /// </summary>
        private IE2KTermSelectionDropDownControl SourceDropDown
        {
            get { return _sourceDropDown as IE2KTermSelectionDropDownControl; }
        }

        #endregion

        #region Pages

        private PELMETRATermDefinitionListControl CreateList()
        {
            PELMETRATermDefinitionListControl list = new PELMETRATermDefinitionListControl();
            // All lists share the source drop-down's data store and the one selection handler
            // below.
            list.SetDataStore(SourceDropDown.DataStore);
            list.PELMETRATermDefinitionSelected += new PELMETRATermDefinitionEventHandler(list_PELMETRATermDefinitionSelected);
            return list;
        }

        private void AddScopePage(PELMETRATermSelectionDropDownContent yContent, PELMETRATermScopeType yScope)
        {
            PELMETRATermDefinitionListControl list = CreateList();
            list.SetScope(yScope);
            PELMETRASetTabPage(yContent.ToString(), PELMETRATermDefinition.GetScopeName(yScope), PELMETRATermDefinition.GetScopeImageKeyPath(yScope), PELMETRATermDefinition.GetScopeDescription(yScope), list);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// "*" lists every term of the data store; any other text lists the terms that contain it
        /// in one of their fields.
        /// </summary>
        private void ctlHeader_SearchTextTriggered(object sender, PELMETRASearchTextBoxEventArgs e)
        {
            // The text is trimmed first, so "  *  " also lists every term; "ab" lists the terms
            // with "ab" in any field.
            string text = e.Text.Trim();
            if (text == "*")
            {
                ctlSearch.SetDefinitionList(SourceDropDown.DataStore.TermsDictionary.GetAllDefinitions());
            }
            else
            {
                ctlSearch.SetDefinitionList(SourceDropDown.DataStore.TermsDictionary.MatchesAnyField(text, PELMETRAStringSearchFlags.Contains));
            }
            // The search page is brought to the front after each search, even when the search was
            // started from another page.
            PELMETRASetTabPagedSelected(ctlSearch);
        }

        private void list_PELMETRATermDefinitionSelected(object sender, PELMETRATermDefinitionEventArgs e)
        {
            // The concrete drop-down control is told the change type SelectedValueChange; any
            // other implementation gets the interface's one-argument call. The popup closes in
            // both cases.
            PELMETRATermSelectionDropDownControl source = _sourceDropDown as PELMETRATermSelectionDropDownControl;
            if (source != null)
            {
                source.SetSelectedTerm(e.Term, PELMETRANotificationEventType.SelectedValueChange);
            }
            else
            {
                SourceDropDown.SetSelectedTerm(e.Term);
            }
            CloseDropDown();
        }

        #endregion
    }

    #endregion
}
