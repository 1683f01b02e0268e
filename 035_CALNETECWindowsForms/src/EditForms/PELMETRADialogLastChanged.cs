/*
 * Shows, for one or more data holders, when each was last changed, by which user and station, and
 * every named value it holds, as an expandable tree list. A caller passes a session info provider
 * and two holder arrays to FillLastChangesInfo, which clears the list and builds one top-level
 * item per non-null holder through GetLastChangedInfoForDataHolder. The list's context menu reads
 * and changes the same list view. It can toggle grid lines, select all rows, or turn rows into
 * text through GetText for a plain-text viewer or the clipboard. At run time the history tab is
 * hidden, so only the last-change page is visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.ListViews;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Previews;
using CALNETEC.Windows.Forms.StatusStrips;

namespace CALNETEC.Windows.Forms.EditForms
{
    public class PELMETRADialogLastChanged : PELMETRADialogWithCloseBox
    {
        protected override bool OnPELMETRASettingsUseInfoStorage() => false;

        #region Designer

        private PELMETRAPreviewControlContextMenu ctxListe;
        private IContainer components;
        private Panel panelBase;
        protected PELMETRATabControl tabChanges;
        protected TabPage tpLastChange;
        private PELMETRAListView lvwLastChanges;
        protected TabPage tpHistory;
        private ImageList imlDummy4x16;

        #endregion

        /// <summary>
        /// Everything past InitializeComponent runs only when CALNETECRunMode.Active is set, so the
        /// designer sees the bare layout without columns, menu or icon.
        /// </summary>
        public PELMETRADialogLastChanged()
        {
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                Icon = ImageListStatifier.GetEnsuredIcon(Images.PELMETRAImageNames.DOCUMENT.Draft);

                lvwLastChanges.ListStyle = PELMETRAListViewStyle.TreeListView;
                // The first column holds the row label at a fixed width of 140. The second holds
                // the value and uses the ListView auto-size mode. Both headers must be added
                // before they are applied on the next lines.
                lvwLastChanges.PELMETRAAddColumnHeader("Name", "Info", 140, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.None, 40);
                lvwLastChanges.PELMETRAAddColumnHeader("Wert", "Letzte Änderung", 100, HorizontalAlignment.Left, true, PELMETRAListAutoSizeType.ListView, 40);
                lvwLastChanges.PELMETRAApplyColumnHeadersToListView();
                // The 8x16 image list gives each row a narrow image slot, which the items fill
                // through ImageIndex.
                lvwLastChanges.SmallImageList = imlDummy4x16;

                // The menu is created with the form's component container, and its handler is
                // attached before the menu is given to the list.
                ctxListe = new PELMETRAPreviewControlContextMenu(this.PELMETRAComponents);
                ctxListe.PELMETRAHandleMenuOperation += ctxListe_PELMETRAHandleMenuOperation;
                lvwLastChanges.ContextMenuStrip = ctxListe;

                tabChanges.SetTabPageVisible(tpHistory, false);

                Width += 1;
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // components owns imlDummy4x16, so disposing it also releases the image list.
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #endregion

        #region ctxListe_PELMETRAHandleMenuOperation

        private void ctxListe_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            switch (e.OperationTyp)
            {
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                    {
                        // Before each popup, the check mark is synced with the list's current
                        // grid-line state, so the toggle always shows the real state.
                        ctxListe.biGridlines.Checked = lvwLastChanges.GridLines;
                    }
                    break;
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                    {
                        // Items are matched by Name, and a name not listed here does nothing.
                        switch (e.ClickedMenuItem.Name)
                        {
                            case "GRIDLINES":
                                {
                                    lvwLastChanges.GridLines = !lvwLastChanges.GridLines;
                                }
                                break;
                            case "MARKALL":
                                {
                                    foreach (PELMETRAListViewItem i in lvwLastChanges.Items) { i.Selected = true; }
                                }
                                break;
                            case "SHOW":
                                {
                                    // GetText returns an empty builder when the list has no rows,
                                    // and then no viewer is opened.
                                    StringBuilder infos = GetText();
                                    if (infos.Length > 0)
                                    {
                                        E2KGUIManager.Viewers.PlainText.ShowText("", infos.ToString());
                                    }
                                }
                                break;
                            case "COPY":
                                {
                                    StringBuilder infos = GetText();
                                    if (infos.Length > 0)
                                    {
                                        PELMETRAClipBoard.SetText(infos.ToString());
                                    }
                                }
                                break;
                        }
                    }
                    break;
            }
        }        

        /// <summary>
        /// If no row is selected, the text covers every row; otherwise it covers only the selected
        /// rows. With exactly one selected row, only that row's value is returned, with no name or
        /// line break. Otherwise each row becomes "name&lt;TAB&gt;value" plus CRLF, and line breaks
        /// inside a value get a tab after them. For example, name "User:" with value "a\r\nb" gives
        /// "User:\ta\r\n\tb\r\n".
        /// </summary>
        private StringBuilder GetText()
        {
            bool isSingle = lvwLastChanges.SelectedIndices.Count == 1;
            StringBuilder infos = new StringBuilder();
            foreach (PELMETRAListViewItem item in lvwLastChanges.Items)
            {
                if (lvwLastChanges.SelectedItems.Count == 0 || item.Selected)
                {
                    string name = item.Text;
                    string value = "";
                    // Rows without a second column contribute an empty value.
                    if (item.SubItems.Count > 1) { value = item.SubItems[1].Text; }
                    if (isSingle)
                    {
                        infos.AppendFormat("{0}", value);
                    }
                    else
                    {
                        value = value.Replace("\r\n", "\r\n\t");
                        infos.AppendFormat("{0}\t{1}\r\n", name, value);
                    }
                }
            }
            return infos;
        }

        #endregion
        /// <summary>
        /// Clearing first makes each call replace the list rather than append to it. Null entries
        /// are skipped, but each array itself must be non-null for foreach. Main holders come
        /// first, then additional ones, which get a "Sub-" prefix in their labels.
        /// </summary>
        protected internal virtual void FillLastChangesInfo(IE2KLastSessionInfoProvider ySessionInfoProvider, UniversalDataHolderBase[] yDataHolders, UniversalDataHolderBase[] yAdditionalDataHolders)
        {
            lvwLastChanges.PELMETRAClearList();
            List<PELMETRAListViewItem> itemlist = new List<PELMETRAListViewItem>();
            foreach (var holder in yDataHolders)
            {
                if (holder is object)
                { 
                    PELMETRAListViewItem dataholderInfos = GetLastChangedInfoForDataHolder(ySessionInfoProvider, holder, false);
                    itemlist.Add(dataholderInfos);
                }
            }
            foreach (var holder in yAdditionalDataHolders)
            {
                if (holder is object)
                {
                    PELMETRAListViewItem dataholderInfos = GetLastChangedInfoForDataHolder(ySessionInfoProvider, holder, true);
                    itemlist.Add(dataholderInfos);
                }
            }
            // All items are added in one bulk call, and the tree is then expanded.
            lvwLastChanges.PELMETRABulkAddItems(itemlist.ToArray());
            lvwLastChanges.PELMETRAExpandAllItems(true, 1000);
        }

        /// <summary>
        /// Builds a header row showing the holder's runtime type name. Its children are an ID row
        /// (only for IIDTaintedObject holders), Datum, User, Station and Form.ID, followed by a
        /// "DataHolder:" node that lists every named value.
        /// </summary>
        protected virtual PELMETRAListViewItem GetLastChangedInfoForDataHolder(IE2KLastSessionInfoProvider ySessionInfoProvider, UniversalDataHolderBase yDataHolder, bool yIsAdditionalDataHolder)
        {
            string titel = yIsAdditionalDataHolder ? "Sub-" : "";

            PELMETRAListViewItem item = new PELMETRAListViewItem(titel + "Datenobjekt:", yDataHolder.GetType().Name);
            item.SetBackColor(Color.AliceBlue);
            item.ImageIndex = 1;

            bool isInfo = yDataHolder is IIDTaintedObject;
            if (isInfo) { item.ItemAdd(new PELMETRAListViewItem("Dataholder-ID:", (yDataHolder as IIDTaintedObject).ID.ToString())); }

            // MinValue and Empty mark "not found". They are replaced only when the fields hold
            // exactly a DateTime or a Guid.
            DateTime datum = DateTime.MinValue;
            Guid session = Guid.Empty;

            if (yDataHolder["LastChanged"] is DateTime)
            {
                datum = DataHelpers.SqlToDateTime((DateTime)yDataHolder["LastChanged"]);
            }
            if (yDataHolder["LastSession"] is Guid)
            {
                session = (Guid)yDataHolder["LastSession"];
            }

            if (datum != DateTime.MinValue) { item.ItemAdd(new PELMETRAListViewItem("Datum:", datum.ToString())); }
            else { item.ItemAdd(new PELMETRAListViewItem("Datum:", "<unbekannt>")); }

            string user = "<unbekannt>";
            string vornachname = "";
            string station = "<unbekannt>";
            // Session details are looked up only when a session Guid was found and a provider
            // exists. Otherwise user and station stay "<unbekannt>" and the full name stays empty.
            if (session != Guid.Empty && ySessionInfoProvider is object)
            {
                user = ySessionInfoProvider.GetUserName(session);
                vornachname = ySessionInfoProvider.GetUserFullName(session);
                station = ySessionInfoProvider.GetWorkStationName(session);
            }
            item.ItemAdd(new PELMETRAListViewItem("User:", string.Format(user + " " + vornachname)));
            item.ItemAdd(new PELMETRAListViewItem("Station:", station));
            // Form.ID depends only on the provider, not on the session.
            item.ItemAdd(new PELMETRAListViewItem("Form.ID:", ySessionInfoProvider is object ? ySessionInfoProvider.GetFormID().ToString() : "<unbekannt>"));

            PELMETRAListViewItem dm = new PELMETRAListViewItem(titel + "DataHolder:", "mehr...");
            // The names are copied into a list and sorted with the default culture-sensitive
            // string comparison, so the rows appear alphabetically.
            List<string> mem = new List<string>(yDataHolder.GetAllExistingNames());
            mem.Sort();
            foreach (string name in mem)
            {
                if (yDataHolder[name] is object)
                {
                    string text = yDataHolder[name].ToString();
                    // A long value is treated as ticks, and its formatted duration is put before
                    // the raw number. For example, 600000000 ticks is 60 seconds, shown as the
                    // formatted time, then ", 600000000".
                    if (yDataHolder[name] is long w)
                    {
                        text = PELMETRAFormatHelpers.TimeFormatted(TimeSpan.FromTicks(w), true) + ", " + text;
                    }
                    dm.ItemAdd(new PELMETRAListViewItem(name, text));
                }
                else { dm.ItemAdd(new PELMETRAListViewItem(name, "<Null>")); }
            }
            item.ItemAdd(dm);

            return item;

        }

        #region Designer

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            panelBase = new Panel();
            tabChanges = new PELMETRATabControl();
            tpLastChange = new TabPage();
            lvwLastChanges = new PELMETRAListView();
            tpHistory = new TabPage();
            imlDummy4x16 = new ImageList(components);
            panelBase.SuspendLayout();
            ((ISupportInitialize)tabChanges).BeginInit();
            tabChanges.SuspendLayout();
            tpLastChange.SuspendLayout();
            SuspendLayout();
            // 
            // panelBase
            // 
            panelBase.Controls.Add(tabChanges);
            panelBase.Dock = DockStyle.Fill;
            panelBase.Location = new Point(0, 0);
            panelBase.Name = "panelBase";
            panelBase.Padding = new Padding(2);
            panelBase.Size = new Size(484, 370);
            panelBase.TabIndex = 1;
            // 
            // tabChanges
            // 
            tabChanges.Controls.Add(tpLastChange);
            tabChanges.Controls.Add(tpHistory);
            tabChanges.Dock = DockStyle.Fill;
            tabChanges.ItemSize = new Size(92, 24);
            tabChanges.Location = new Point(2, 2);
            tabChanges.Name = "tabChanges";
            tabChanges.SelectedIndex = 0;
            tabChanges.Size = new Size(480, 366);
            tabChanges.TabIndex = 1;
            // 
            // tpLastChange
            // 
            tpLastChange.Controls.Add(lvwLastChanges);
            tpLastChange.Location = new Point(4, 28);
            tpLastChange.Name = "tpLastChange";
            tpLastChange.Padding = new Padding(3);
            tpLastChange.Size = new Size(472, 334);
            tpLastChange.TabIndex = 0;
            tpLastChange.Text = "Letzte Änderung";
            tpLastChange.UseVisualStyleBackColor = true;
            // 
            // lvwLastChanges
            // 
            lvwLastChanges.Dock = DockStyle.Fill;
            lvwLastChanges.FullRowSelect = true;
            lvwLastChanges.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvwLastChanges.HideSelection = false;
            lvwLastChanges.Location = new Point(3, 3);
            lvwLastChanges.Name = "lvwLastChanges";
            lvwLastChanges.Size = new Size(466, 328);
            lvwLastChanges.TabIndex = 1;
            lvwLastChanges.UseCompatibleStateImageBehavior = false;
            lvwLastChanges.View = View.Details;
            // 
            // tpHistory
            // 
            tpHistory.Location = new Point(4, 28);
            tpHistory.Name = "tpHistory";
            tpHistory.Padding = new Padding(3);
            tpHistory.Size = new Size(472, 334);
            tpHistory.TabIndex = 1;
            tpHistory.Text = "Änderungsverfolgung";
            tpHistory.UseVisualStyleBackColor = true;
            // 
            // imlDummy4x16
            // 
            imlDummy4x16.ColorDepth = ColorDepth.Depth8Bit;
            imlDummy4x16.ImageSize = new Size(8, 16);
            imlDummy4x16.TransparentColor = Color.Transparent;
            // 
            // PELMETRADialogLastChanged
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            ClientSize = new Size(484, 402);
            Controls.Add(panelBase);
            MinimizeBox = false;
            MinimumSize = new Size(500, 440);
            Name = "PELMETRADialogLastChanged";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Änderungen an diesem Datenelement";
            Controls.SetChildIndex(panelBase, 0);
            panelBase.ResumeLayout(false);
            ((ISupportInitialize)tabChanges).EndInit();
            tabChanges.ResumeLayout(false);
            tpLastChange.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
