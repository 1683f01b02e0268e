/*
 * Shows name/value rows in a details list run as a tree list, and routes its context-menu events.
 * In active run mode the constructor takes the column headers from a blank item, sets the shared
 * small image list and creates a context menu whose three events are passed on to this control's
 * own subscribers before the built-in handling runs. Menu commands are chosen by the clicked
 * item's name. Rename turns on label editing, and the after-label-edit handler writes the new text
 * back into the item's pair and then turns editing off again. Show and copy build tab-separated
 * text from the rows.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ListViews;

namespace CALNETEC.Windows.Forms.Previews
{
    /// <summary>
    /// Preview-Control für eine Treelist.
    /// </summary>
    public partial class PELMETRAPreviewTreeListViewControl : PELMETRAUserControl
    {
        #region *** Constructors ***
        public PELMETRAPreviewTreeListViewControl()
            : base()
        {
            InitializeComponent();

            // When the run mode is not active, only the designer settings apply and no context
            // menu is created, so ctxListe stays null and no handlers are attached.
            if (CALNETECRunMode.Active) // Nur Wenn im aktiven Modus
            {
                lvwInfos.ListStyle = PELMETRAListViewStyle.TreeListView;
                // The blank item carries a null pair and serves only as a template from which the
                // list takes the NAME and VALUE column definitions.
                lvwInfos.PELMETRAApplyColumnHeadersFrom(new PELMETRAPreviewTreeListViewItem(null));
                lvwInfos.PELMETRAApplyColumnHeadersToListView();
                lvwInfos.SmallImageList = PELMETRAImageListStatifier.PELMETRANativeImageList; // Auf die Standard-ImageList referenzieren (Wird sonst nicht gesetzt)

                // Am Ende, weil auf die Eventlisteners der ListView - Controls zugegriffen wird
                this.ctxListe = new PELMETRAPreviewControlContextMenu(base._components);
                lvwInfos.ContextMenuStrip = this.ctxListe;
                this.ctxListe.PELMETRAHandleMenuOperation += new PELMETRAContextMenuHandleOperationEventHandler(ctxListe_PELMETRAHandleMenuOperation);
                this.ctxListe.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(ctxListe_PELMETRABeforePopup);
                this.ctxListe.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxListe_PELMETRAMenuItemClicked);

                this.lvwInfos.AfterLabelEdit += new LabelEditEventHandler(lvwInfos_AfterLabelEdit);

                this.Name = "PELMETRAContextMenuHolder";
                this.ResumeLayout(false);
            }
        }

        /// <summary>
        /// Designerversion.
        /// </summary>
        private void InitializeComponent()
        {
            this.lvwInfos = new CALNETEC.Windows.Forms.ListViews.PELMETRAListView();
            this.SuspendLayout();
            // 
            // lvwInfos
            // 
            this.lvwInfos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwInfos.FullRowSelect = true;
            this.lvwInfos.GridLines = true;
            this.lvwInfos.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvwInfos.HideSelection = false;
            this.lvwInfos.Location = new System.Drawing.Point(0, 0);
            this.lvwInfos.Name = "lvwInfos";
            this.lvwInfos.Size = new System.Drawing.Size(188, 153);
            this.lvwInfos.TabIndex = 0;
            this.lvwInfos.UseCompatibleStateImageBehavior = false;
            this.lvwInfos.View = System.Windows.Forms.View.Details;
            // 
            // PELMETRAPreviewTreeListViewControl
            // 
            this.Controls.Add(this.lvwInfos);
            this.Name = "PELMETRAPreviewTreeListViewControl";
            this.Size = new System.Drawing.Size(188, 153);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Prüft, ob manuell die Ressourcen freigegeben werden müssen
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// AfterLabelEdit
        /// </summary>
        private void lvwInfos_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            // The handler acts only while LabelEdit is on, which the RENAME command sets, so edits
            // started any other way are ignored.
            if (lvwInfos.LabelEdit) // Nur, wenn im Label-Edit-Modus
            {
                // A cancelled edit or a null label leaves the name unchanged, but editing is still
                // switched off below either way.
                if (!e.CancelEdit && e.Label != null)
                {
                    PELMETRAPreviewTreeListViewItem item = lvwInfos.PELMETRAGetFirstSelectedListViewItem<PELMETRAPreviewTreeListViewItem>();
                    if (item != null)
                    {
                        // The name is stored in the pair first and the row is then rebuilt from
                        // its tag, so the shown text follows the stored name.
                        item.NVP.Name = e.Label;
                        item.RefreshEffective();
                    }
                }
                lvwInfos.LabelEdit = false;
            }
        }
        /// <summary>
        /// Klick auf einer vom Menü-System erstellten Menüpunkt, Eigene Entwicklungen können hier dem UI - Thread entzogen werden
        /// </summary>
        private void ctxListe_PELMETRAMenuItemClicked(Object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Each re-raise passes this control as the sender in place of the menu, so subscribers
            // see the control that hosts the list.
            RaisePELMETRAContextMenuItemClicked(this, e);
        }
        /// <summary>
        /// BeforePopup einer vom Menü-System erstellten Menüpunkt, Eigene Entwicklungen können hier dem UI - Thread entzogen werden
        /// </summary>
        private void ctxListe_PELMETRABeforePopup(Object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            RaisePELMETRAContextMenuBeforePopup(this, e);
        }
        private void ctxListe_PELMETRAHandleMenuOperation(Object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            // Outside subscribers get the operation before the default handling below, which then
            // runs whether or not anyone is subscribed.
            RaisePELMETRAHandleMenuOperation(this, e);
            switch (e.OperationTyp)
            {
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                    // Before the menu opens, the gridlines check mirrors the current setting and
                    // delete is offered only when at least one row is selected.
                    ctxListe.biGridlines.Checked = lvwInfos.GridLines;
                    ctxListe.biDelete.Available = lvwInfos.SelectedCount > 0;
                    break;

                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                    // Commands are matched by the menu item's Name, and a name not listed here
                    // does nothing.
                    string itemName = e.ClickedMenuItem.Name;

                    #region *** Lösch- und Umbenennen-Funktion ***

                    if (itemName == "RENAME")
                    {
                        this.lvwInfos.LabelEdit = true;

                        // 1. SelectedItem
                        lvwInfos.PELMETRAStartLabelEditFirstSelectedItem();
                    }
                    // lvwInfosDELETE
                    else if (itemName == "DELETE")
                    {
                        lvwInfos.PELMETRARemoveSelectedItems(false);
                    }
                    #endregion

                    #region *** GridLines-Funktion ***

                    // lvwInfosGRIDLINES
                    else if (itemName == "GRIDLINES")
                    {
                        lvwInfos.GridLines = !lvwInfos.GridLines;
                    }
                    #endregion

                    #region *** Select-All-Funktion ***

                    // lvwInfosMARKALL
                    else if (itemName == "MARKALL")
                    {
                        // Selects every row in Items, collapsed children included if they are held
                        // in that collection.
                        foreach (ListViewItem o in lvwInfos.Items)
                        {
                            o.Selected = true;
                        }
                    }
                    #endregion

                    #region *** Show All-Funktion ***

                    else if (itemName == "SHOW")
                    {
                        // Show always uses all rows, whatever the selection, and opens the viewer
                        // only when there is some text.
                        StringBuilder sText = GetText(true);
                        if (sText.Length > 0)
                        {
                            E2KGUIManager.Viewers.PlainText.ShowText("",sText.ToString());
                        }
                    }
                    #endregion

                    #region *** Copy-To-Clipboard-Funktion ***

                    else if (itemName == "COPY")
                    {
                        // Copy depends on the selection, and empty text leaves the clipboard as it
                        // was.
                        StringBuilder sText = GetText(false);
                        if (sText.Length > 0)
                        {
                            PELMETRAClipBoard.SetText(sText.ToString());
                        }
                    }
                    #endregion

                    break;
            }
        }

        /// <summary>
        /// Erstellt den kompletten Text
        /// </summary>
        private StringBuilder GetText(bool yAllLines)
        {
            // A single selected row yields only its value. For example, copying one row with value
            // 42 gives "42", while two rows give "Name\tValue\r\n" for each.
            bool OneSelected = lvwInfos.SelectedIndices.Count == 1 && !yAllLines;
            StringBuilder sb = new StringBuilder();
            // When all lines are wanted or nothing is selected, only top-level rows (IndentCount
            // 0) start the walk, and the recursion adds the children, so each row is written once
            // under its parent.
            if (yAllLines || lvwInfos.SelectedItems.Count == 0)
            {
                foreach (PELMETRAPreviewTreeListViewItem o in lvwInfos.Items)
                {
                    if (o.IndentCount == 0)
                        GetText(sb, o);
                }
            }
            else
            {
                foreach (PELMETRAPreviewTreeListViewItem o in lvwInfos.SelectedItems)
                {
                    string Header = o.NVP.Name;
                    string Value = o.NVP.Value;
                    if (OneSelected)
                    { sb.AppendFormat("{0}", Value); }
                    else
                    {
                        // Continuation lines of a multi-line value get a leading tab, so they line
                        // up under the value column.
                        Value = Value.Replace("\r\n", "\r\n\t");
                        sb.AppendFormat("{0}\t{1}\r\n", Header, Value); 
                    }
                }
            }
            return sb;
        }
        /// <summary>
        /// Erstellt den kompletten Text - Rekursiv
        /// </summary>
        private void GetText(StringBuilder sb, PELMETRAPreviewTreeListViewItem yLVI)
        {
            // The indent is three spaces per level, so a row at IndentCount 2 starts with six
            // spaces; continuation lines get only the tab, not this indent.
            string Indent = "".PadRight(yLVI.IndentCount * 3);
            string Header = yLVI.NVP.Name;
            string Value = yLVI.NVP.Value;
            Value = Value.Replace("\r\n", "\r\n\t");
            sb.AppendFormat(Indent + "{0}\t{1}\r\n", Header, Value);
            // Children are written depth-first in the order of the item's Items.
            foreach (PELMETRAPreviewTreeListViewItem sub in yLVI.Items)
            { GetText(sb, sub); }
        }
    }
}
