/*
 * Shows the definitions of a collection as an editable tree list. Only the value column can be
 * edited, through a custom edit control. Loading a collection clears the list and messages and
 * rebuilds them. Message definitions go to the message panel instead of becoming rows. Other
 * definitions become items, and group items create their own child items. A text change in the
 * value column refreshes the row and the preview. While ListUIEvents is enabled, value-column
 * edits also mark the data as changed. The second class defines the five columns and fills each
 * row's cells from its definition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Collapsibles;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.UserDefinedVariables
{
    public class E2KUDVEditValuesListControl : PELMETRAListControl
    {
        /// <summary>
        /// The setter only stores the flag. A change shows up on the next ReadList, which is where
        /// messages are routed.
        /// </summary>
        private bool _showMessages = true;

        [DefaultValue(true)] [Browsable(true)] [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)] [Category("E2KUDVEditValuesListControl")] [Description("Sollen Nachrichten(Info/Warning/Error) angezeigt werden?")]
        public bool ShowMessages
        {
            get { return _showMessages; }
            set
            {
                _showMessages = value;
            }
        }

        private E2KUDVDefinitionCollection _collection;

        /// <summary>
        /// Every call replaces the collection and runs a full rebuild through ReadList.
        /// </summary>
        public void E2KUDVSetCollection(E2KUDVDefinitionCollection yCollection)
        {
            _collection = yCollection;
            ReadList();
        }

        private void ReadList()
        {
            // The editor, rows and messages are all cleared first, so calling ReadList again
            // rebuilds from scratch rather than adding to what is shown.
            ItemEditor.PELMETRAHideEditPanel();
            PELMETRAClearList();
            PELMETRAClearAllMessages();
            List<E2KUDVEditValueListViewItem> liste = new List<E2KUDVEditValueListViewItem>();
            // Each definition returned here becomes a top-level row unless it is skipped. Members
            // of a group are added by the E2KUDVEditValueListViewItem constructor.
            foreach (E2KUDVDefinitionBase d in _collection.VisibleDefinitions(false))
            {
                // A group whose CountVisible(true) is 0 is skipped entirely, so it never appears
                // as a row with nothing under it.
                if (d.IsGroup && d.AsGroup.CountVisible(true) == 0) continue;

                // A message definition never becomes a row. It is shown only when both
                // ShowMessages and its own Visible are true; otherwise it is dropped.
                if (d.IsMessage)
                {
                    if (_showMessages && d.AsMessage.Visible)
                    {
                        // A MessageTyp other than the three listed cases shows nothing.
                        // AutoHideOnClick is turned off, so a shown message stays until the next
                        // ReadList clears all messages.
                        switch (d.AsMessage.MessageTyp)
                        {
                            case E2KUDVMessageDefinitionType.Info:
                                PanelMessages.PELMETRAShowInfo(d.Name, d.AsMessage.MessageText, d.HelpText, d.AsMessage.GetImageKeyName())
                                    .AutoHideOnClick = false;
                                break;
                            case E2KUDVMessageDefinitionType.Warning:
                                PanelMessages.PELMETRAShowWarning(d.Name, d.AsMessage.MessageText, d.HelpText, d.AsMessage.GetImageKeyName())
                                    .AutoHideOnClick = false;
                                break;
                            case E2KUDVMessageDefinitionType.Error:
                                PanelMessages.PELMETRAShowError(d.Name, d.AsMessage.MessageText, d.HelpText, d.AsMessage.GetImageKeyName())
                                    .AutoHideOnClick = false;
                                break;
                        }
                    }

                    continue;
                }

                liste.Add(new E2KUDVEditValueListViewItem(d));
            }
            // All rows are added in one bulk call inside a ListUIEvents section. The using block
            // closes the section even if adding throws.
            using (ListUIEvents.PushPopSection())
            {
                PELMETRABulkAddItems(liste);
            }
        }

        /// <summary>
        /// Created in InitializeComponent and given the components container. It must exist before
        /// the constructor attaches its handlers.
        /// </summary>
        private PELMETRAListViewItemEditor itemEditor;
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] 
        public PELMETRAListViewItemEditor ItemEditor { get { return itemEditor; } }

        private IContainer components;
        private E2KUDVDefinitionPreviewControl ctlPreview;

        public E2KUDVEditValuesListControl()
        {
            this.InitializeComponent();

            // Configuration runs only when CALNETECRunMode.Active is set; otherwise the control
            // stays as InitializeComponent left it.
            if (CALNETECRunMode.Active)
            {
                this.ListStyle = PELMETRAListViewStyle.TreeListView;
                this.MultiSelect = false;
                // Builds the column headers from a template item with a null definition. Its Tag
                // is null, so Definition is null, the group check fails and no child items are
                // created.
                this.PELMETRAApplyColumnHeadersFrom(new E2KUDVEditValueListViewItem(null), true);


                PELMETRAConfig.UseSettingsInfoStorage = true;
                PELMETRAConfig.ExpandOnDoubleClick = PELMETRAListViewDoubleClickExpandBehaviour.CheckItem;
                PELMETRAConfig.DoubleClickBehaviour = PELMETRAListControlDoubleClickBehaviour.None;
                PELMETRAConfig.ContextMenuStyle = PELMETRAListControlMenuStyle.None;
                PELMETRAConfig.SimpleToolstripVisible = false;
                PELMETRAConfig.Details.Possible = true;
                PELMETRAConfig.Details.RightPossible = false;

                // Row icons come from the shared native image list, which the ImageIndex set in
                // OnRefreshEffectiveFromTag indexes into.
                this.ListView.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList;
                this.ListView.ShowItemToolTips = true;

                this.itemEditor.ReadListViewItemData += itemEditor_ReadListViewItemData;
                this.itemEditor.WriteListViewItemData += itemEditor_WriteListViewItemData;
                this.itemEditor.EditControlCreated += itemEditor_EditControlCreated;
                this.itemEditor.EditControlTextChanged += itemEditor_EditControlTextChanged;
                this.itemEditor.EditControlValidated += itemEditor_EditControlValidated;
                this.itemEditor.EditControlPELMETRAEventOccurred += itemEditor_EditControlPELMETRAEventOccurred;

                // The custom value editor is registered only for the VALUE column.
                // ApplyColumnHeaders marks every other column ReadOnly.
                itemEditor.PELMETRAAddCustomColumn(E2KUDVEditValueListViewItem.CH_VALUE, new E2KUDVEditValueControl(this.itemEditor), false);

                // Applied last, after the handlers and the custom column are in place.
                this.itemEditor.ApplyToListView(this.ListView,true);
            }
        }

        /// <summary>
        /// Ignores events from other columns. Data is marked changed only while
        /// ListUIEvents.Enabled is true.
        /// </summary>
        void itemEditor_EditControlPELMETRAEventOccurred(object sender, PELMETRAListViewEditorEventArgs e)
        {
            if (e.ColumnName != E2KUDVEditValueListViewItem.CH_VALUE) return;

            if(ListUIEvents.Enabled) 
                PELMETRASetDataChanged();
             
        }

        /// <summary>
        /// Each keystroke in the value column refreshes the edited row, so its validity icon and
        /// value follow the edit, then refreshes the details preview.
        /// </summary>
        void itemEditor_EditControlTextChanged(object sender, PELMETRAListViewEditorEventArgs e)
        {
            if (e.ColumnName != E2KUDVEditValueListViewItem.CH_VALUE) return;

            Control c = e.EditControl;

            E2KUDVEditValueListViewItem item = e.SelectedItem as E2KUDVEditValueListViewItem;
            PELMETRARefreshItem(item);
            PELMETRADetailsCheckAndShowPreview();

            if (ListUIEvents.Enabled) 
                PELMETRASetDataChanged();
        }

        void itemEditor_EditControlValidated(object sender, PELMETRAListViewEditorEventArgs e)
        {
        }

        void itemEditor_EditControlCreated(object sender, PELMETRAListViewEditorEventArgs e)
        {

        }

        void itemEditor_WriteListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {
        }

        /// <summary>
        /// Loads the selected row's definition into the VALUE column's edit control, so the control
        /// edits the row it is opened on.
        /// </summary>
        void itemEditor_ReadListViewItemData(object sender, PELMETRAListViewEditorItemEventArgs e)
        {
            E2KUDVEditValueListViewItem it = e.SelectedItem as E2KUDVEditValueListViewItem;

            (itemEditor[E2KUDVEditValueListViewItem.CH_VALUE].EditControl as E2KUDVEditValueControl).SetDefinition(it.Definition);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container, which holds the item editor, is disposed only on explicit
            // disposal.
            if (disposing) {
                if ((components != null)) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The preview control fills the details panel below the list.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.itemEditor = new CALNETEC.Windows.Forms.ListViews.PELMETRAListViewItemEditor(this.components);
            this.ctlPreview = new CALNETEC.Windows.Forms.UserDefinedVariables.E2KUDVDefinitionPreviewControl();
            this.panelDetails.SuspendLayout();
            this.panelContents.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelListe
            // 
            this.panelListe.Size = new System.Drawing.Size(482, 159);
            // 
            // panelDetails
            // 
            this.panelDetails.Controls.Add(this.ctlPreview);
            this.panelDetails.Location = new System.Drawing.Point(0, 162);
            this.panelDetails.Size = new System.Drawing.Size(482, 165);
            this.panelDetails.Controls.SetChildIndex(this.ctlPreview, 0);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(482, 0);
            // 
            // panelContents
            // 
            this.panelContents.Size = new System.Drawing.Size(482, 327);
            // 
            // ctlPreview
            // 
            this.ctlPreview.AutoSizeColumns = 1;
            this.ctlPreview.BackColor = System.Drawing.Color.White;
            this.ctlPreview.ColumnWidth = 457;
            this.ctlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctlPreview.GridLines = true;
            this.ctlPreview.ItemAlignment = System.Windows.Forms.ListViewAlignment.Top;
            this.ctlPreview.Location = new System.Drawing.Point(2, 2);
            this.ctlPreview.Name = "ctlPreview";
            this.ctlPreview.Size = new System.Drawing.Size(478, 161);
            this.ctlPreview.TabIndex = 2;
            // 
            // E2KUDVEditValuesListControl
            // 
            this.Name = "E2KUDVEditValuesListControl";
            this.Size = new System.Drawing.Size(510, 369);
            this.panelDetails.ResumeLayout(false);
            this.panelContents.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// A row bound to one definition, which is kept in Tag.
    /// </summary>
    [Serializable]
    public class E2KUDVEditValueListViewItem : PELMETRAListViewItem
    {
        public const string CH_ICON = "ICON";
        public const string CH_CAPTION = "CAPTION";
        public const string CH_ISVALID = "ISVALID";
        public const string CH_VALUE = "VALUE";
        public const string CH_HELPTEXT = "HELPTEXT";

        /// <summary>
        /// Double-click expansion applies only to group rows.
        /// </summary>
        protected override bool OnExpandOnDoubleClick()
        {
            return Definition.IsGroup;
        }

        /// <summary>
        /// Returns null when Tag does not hold an E2KUDVDefinitionBase.
        /// </summary>
        public E2KUDVDefinitionBase Definition { get { return Tag as E2KUDVDefinitionBase; } }

        /// <summary>
        /// Builds the subtree at construction. A group adds a child for each visible member, and
        /// nested groups repeat this recursively.
        /// </summary>
        public E2KUDVEditValueListViewItem(E2KUDVDefinitionBase yDefinition)
        {
            Tag = yDefinition;
            if (Definition is E2KUDVGroupDefinition)
            {
                foreach (E2KUDVDefinitionBase d in Definition.AsGroup.VisibleDefinitions(false))
                {
                    ItemAdd(new E2KUDVEditValueListViewItem(d));
                }
            }
        }
        /// <summary>
        /// Columns are added in the order ICON, CAPTION, ISVALID, VALUE, HELPTEXT.
        /// OnRefreshEffectiveFromTag appends cells in this same order.
        /// </summary>
        public override void ApplyColumnHeaders(PELMETRAListControl yLCB)
        {
            base.ApplyColumnHeaders(yLCB);

            yLCB.PELMETRAAddColumnHeader(CH_ICON, "", 80, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 60, 0, PELMETRAListSortType.None, "Struktur").ReadOnly = true;
            yLCB.PELMETRAAddColumnHeader(CH_CAPTION, "Beschriftung", 150, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Beschriftung").ReadOnly = true;
            // State index 0 shows the invalid image and 1 the commit image, matching the 1 or 0
            // chosen from IsValueValid when cells are filled.
            PELMETRAListViewColumnHeader ch = yLCB.PELMETRAAddColumnHeader(CH_ISVALID, "?", 30, HorizontalAlignment.Center, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Ist Gültig?");
            ch.ColumnTyp = PELMETRAListViewColumnType.StateImage;
            ch.AddStateImageKey(0, PELMETRAImageNames.STATES.SmallInvalid);
            ch.AddStateImageKey(1, PELMETRAImageNames.STATES.SmallCommit);
            ch.ReadOnly = true;

            // The only column not set ReadOnly, so it is the one the item editor edits.
            yLCB.PELMETRAAddColumnHeader(CH_VALUE, "Wert", 200, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 30, 0, PELMETRAListSortType.None, "Wert");
            yLCB.PELMETRAAddColumnHeader(CH_HELPTEXT, "Hilfetext", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 30, 0, PELMETRAListSortType.None, "Hilfetext").ReadOnly = true;

        }

        /// <summary>
        /// Fills one cell per column: an empty Text for ICON, then caption, state or blank, value
        /// or blank, then help text. For example, a variable with an invalid value gets state 0 and
        /// a maroon value cell. A group gets bold text, two blanks and its expanded state.
        /// </summary>
        public override bool OnRefreshEffectiveFromTag(object yTag, out bool yClearInternalSubItemsAfterwards)
        {
            Text = "";
            this.ImageIndex = E2KUDVDefinitionTreeListControl.PELMETRAGetImageIndex(Definition.DataType);
            Add(Definition.Caption);
            if (Definition.IsGroup)
            {
                FontStyle = System.Drawing.FontStyle.Bold;
                AddBlank();
                AddBlank();
                SetExpandedSimple(Definition.AsGroup.State == PELMETRACollapsibleState.Expanded);
            }
            else
            {
                var stsi = AddImageStateImage(Definition.IsValueValid() ? 1 : 0);
                stsi.BackColor = System.Drawing.Color.White;
                var value = AddMultiLine(Definition.AsVariable.GetFormattedValue());
                value.BackColor = System.Drawing.Color.White;
                if (!Definition.IsValueValid()) value.ForeColor = System.Drawing.Color.Maroon;
            }
            AddMultiLine(Definition.HelpText);
            // The AliceBlue background is set after all cells are added, so group rows are tinted
            // across every column.
            if (Definition.IsGroup) { this.SetBackColor(System.Drawing.Color.AliceBlue); }
            yClearInternalSubItemsAfterwards = true;
            return true;
        }
    }

}
