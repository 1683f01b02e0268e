/*
 * A tool-window control that shows the user's notes as a stack of entry controls in a scrolling
 * panel. Menu, context-menu and toolbar commands add, delete and zoom notes, and import or export
 * them as XML. The notes live in a settings holder. OnLoad turns them into entry controls once.
 * Leaving the control, destroying its handle, Dispose, and each add, delete or import rebuild the
 * stored list from the panel and write it back. _clipboardControlsInitialized gates those writes,
 * so the store is not overwritten before the panel mirrors it or after disposal empties it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Settings;
using CALNETEC.Windows.Forms.ToolStrips;
using CALNETEC.Windows.Forms.ToolWindows;


namespace CALNETEC.Windows.Forms.Notes
{
    public class PELMETRAClipboardControl : PELMETRAToolWindowBaseControl
    {

        /// <summary>
        /// The item names here are also the command keys that HandleMenuItem switches on. The same
        /// items feed both the context menu and the toolbar buttons.
        /// </summary>
        public class PELMETRAClipboardMenuItem : PELMETRAMenuItem
        {

            public const string NAME_NEW = "NEW";
            public const string NAME_DELETE = "DELETE";
            public const string NAME_ZOOMIN = "ZOOMIN";
            public const string NAME_ZOOMOUT = "ZOOMOUT";

            public PELMETRAClipboardMenuItem()
               : base("CLIPBOARD", "Clipbord")
            {

                PELMETRAAddItem(NAME_NEW, "Neue Notiz", Shortcut.CtrlN, PELMETRAImageNames.OFFICE.NewComment, PELMETRASeparator.No, "Neue Notiz");
                PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.CtrlDel, PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.No, "Akuelle Notiz Löschen");
                PELMETRAAddItem(NAME_ZOOMIN, "Vergrößern", Shortcut.None, PELMETRAImageNames.VIEW.ZoomIn, PELMETRASeparator.Yes, "");
                PELMETRAAddItem(NAME_ZOOMOUT, "Verkleinern", Shortcut.None, PELMETRAImageNames.VIEW.ZoomOut, PELMETRASeparator.No, "");

            }

            /// <summary>
            /// Each property looks up, by name, one of the items that the constructor added.
            /// </summary>
            public PELMETRAMenuItem biNew { get { return this[NAME_NEW]; } }
            public PELMETRAMenuItem biDelete { get { return this[NAME_DELETE]; } }
            public PELMETRAMenuItem biZoomIn { get { return this[NAME_ZOOMIN]; } }
            public PELMETRAMenuItem biZoomOut { get { return this[NAME_ZOOMOUT]; } }


        }



        private System.ComponentModel.IContainer components;
        private PELMETRAContextMenuEditText ctxEditMenu;
        private PELMETRAContextMenuStrip ctxContextMenu;
        private PELMETRAClipboardMenuItem miClipboard;
        private PELMETRAToolStrip tsEntries;
        private Panel panelEntries;

        /// <summary>
        /// Created on the first load. While it is null, loading, saving and XML import/export all
        /// do nothing.
        /// </summary>
        private PELMETRASettingsHolderObject _clipHolder = null;
        /// <summary>
        /// Gates WriteCollectionToInfoStore. It is set once the panel has been filled from the
        /// store and cleared in Dispose.
        /// </summary>
        private bool _clipboardControlsInitialized = false;

        public PELMETRAClipboardControl()
        {
            InitializeComponent();

            // The menus and toolbar are built only when CALNETECRunMode.Active is true. Otherwise
            // miClipboard, ctxEditMenu, ctxContextMenu and tsEntries stay null.
            if (CALNETECRunMode.Active)
            {
                miClipboard = new PELMETRAClipboardMenuItem();
                miClipboard.PELMETRAMenuItemClicked += new PELMETRAMenuItemClickedEventHandler(miClipboard_PELMETRAMenuItemClicked);

                ctxEditMenu = new PELMETRAContextMenuEditText(this.components);

                ctxContextMenu = new PELMETRAContextMenuStrip(components, miClipboard, true);
                ctxContextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(ctxContextMenu_PELMETRAMenuItemClicked);

                tsEntries = new PELMETRAToolStrip();
                tsEntries.GripStyle = ToolStripGripStyle.Hidden;
                tsEntries.Padding = new Padding(2);

                tsEntries.PELMETRAAddItem(miClipboard.biNew.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.ImageAndText));
                tsEntries.PELMETRAAddItem(miClipboard.biDelete.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image));

                tsEntries.PELMETRAAddItem(miClipboard.biZoomOut.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image)).Alignment = ToolStripItemAlignment.Right;
                tsEntries.PELMETRAAddItem(miClipboard.biZoomIn.PELMETRACreateToolStripButton(ToolStripItemDisplayStyle.Image)).Alignment = ToolStripItemAlignment.Right;

                // These two buttons have no menu item behind them, so their names are matched in
                // tsEntries_ItemClicked rather than in HandleMenuItem.
                tsEntries.PELMETRAAddButton("READ_FROM_XMLFILE", "Laden", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.FILE.ImportXML, "Lädt den Inhalt von einer XML-Datei").Alignment = ToolStripItemAlignment.Right;
                tsEntries.PELMETRAAddButton("SAVE_TO_XMLFILE", "Speichern", ToolStripItemDisplayStyle.Image, PELMETRAImageNames.FILE.ExportXML, "Speichert den Inhalt als XML-Datei").Alignment = ToolStripItemAlignment.Right;

                tsEntries.ItemClicked += new ToolStripItemClickedEventHandler(tsEntries_ItemClicked);
                this.Controls.Add(tsEntries);
            }
        }

        /// <summary>
        /// Returns the first entry whose Selected flag is set, or null if none is. An entry's flag
        /// is true from its text box's Enter until its Leave.
        /// </summary>
        private PELMETRAClipboardEntryControl ActiveEntry
        {
            get
            {
                foreach (PELMETRAClipboardEntryControl ctl in panelEntries.Controls)
                {
                    if (ctl.Selected) return ctl;
                }
                return null;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Notes are read only once, because ReadCollectionFromInfoStore does nothing after
            // _clipHolder has been set.
            ReadCollectionFromInfoStore();
        }
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);

            // Storing on leave keeps edits when focus moves to another window or control.
            WriteCollectionToInfoStore();
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);

            WriteCollectionToInfoStore();
        }


        private void ReadCollectionFromInfoStore()
        {

            // _clipHolder is never reset, so this block runs at most once per control.
            if (_clipHolder == null)
            {
                _clipHolder = PELMETRAClipboardEntryCollection.GetSettingsHolderObject();
                _clipHolder.ReadFromSettingsStore();

                PELMETRAClipboardEntryCollection col = _clipHolder.GetSettingsAs<PELMETRAClipboardEntryCollection>();
                PELMETRAClipboardEntryControl last = null;

                foreach (PELMETRAClipboardEntry entry in col.InnerList)
                {
                    last = PELMETRAAddEntry(entry);
                }

                // An empty store gets one blank note, so the panel is not empty after loading. Its
                // write inside OnPELMETRANewEntry is skipped because the flag is still false.
                if (col.InnerList.Count == 0)
                {
                    last = OnPELMETRANewEntry();
                }

                if (last != null)
                {
                    last.Focus();
                }
                // Set only after the panel mirrors the stored list, so the writes triggered above
                // by OnPELMETRANewEntry were skipped and the flag now allows later saves.
                _clipboardControlsInitialized = true;
            }
        }
        /// <summary>
        /// Clears the stored list, then refills it in panel order, so the store becomes exactly
        /// what the panel holds. Nothing is written before initialization or after Dispose.
        /// </summary>
        private void WriteCollectionToInfoStore()
        {
            if (_clipboardControlsInitialized && _clipHolder != null)
            {
                PELMETRAClipboardEntryCollection col = _clipHolder.GetSettingsAs<PELMETRAClipboardEntryCollection>();
                col.InnerList.Clear();

                foreach (PELMETRAClipboardEntryControl ctl in panelEntries.Controls)
                {
                    ctl.Validate(); // evtl. noch offenen Text holen
                    // Each stored entry takes the control's current text and its timestamp, which
                    // a text change resets to the time of that change.
                    PELMETRAClipboardEntry entry = new PELMETRAClipboardEntry(ctl.Datum, ctl.ClipbordText);
                    col.InnerList.Add(entry);
                }

                _clipHolder.WriteToSettingsStore();
            }
        }

        private void ctxContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            HandleMenuItem(e.ClickedItem.Name);
        }
        private void miClipboard_PELMETRAMenuItemClicked(object sender, PELMETRAMenuItemClickedEventArgs e)
        {
            HandleMenuItem(e.ClickedItem.Name);
        }
        private void tsEntries_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            string name = e.ClickedItem.Name;
            // Names not listed here fall through and are ignored.
            switch (name)
            {
                case "READ_FROM_XMLFILE":
                    OnPELMETRAReadFromXMLFile();
                    break;
                case "SAVE_TO_XMLFILE":
                    OnPELMETRASaveToXMLFile();
                    break;
            }
        }


        /// <summary>
        /// Shared by the menu-item and context-menu click handlers. Names that match no case are
        /// ignored.
        /// </summary>
        private void HandleMenuItem(string yClickedItem)
        {
            switch (yClickedItem)
            {
                case PELMETRAClipboardMenuItem.NAME_NEW:
                    OnPELMETRANewEntry();
                    break;
                case PELMETRAClipboardMenuItem.NAME_DELETE:
                    OnPELMETRADeleteEntry();
                    break;
                case PELMETRAClipboardMenuItem.NAME_ZOOMIN:
                    OnPELMETRAZoomIn();
                    break;
                case PELMETRAClipboardMenuItem.NAME_ZOOMOUT:
                    OnPELMETRAZoomOut();
                    break;
            }
        }


        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelEntries = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panelEntries
            // 
            this.panelEntries.AutoScroll = true;
            this.panelEntries.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.panelEntries.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEntries.Location = new System.Drawing.Point(0, 0);
            this.panelEntries.Name = "panelEntries";
            this.panelEntries.Size = new System.Drawing.Size(500, 337);
            this.panelEntries.TabIndex = 0;
            // 
            // PELMETRAClipboardControl
            // 
            this.Controls.Add(this.panelEntries);
            this.Name = "PELMETRAClipboardControl";
            this.Size = new System.Drawing.Size(500, 337);
            this.ResumeLayout(false);
        }

        #endregion


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Notes are stored while the panel still holds them; the later handle destruction
            // must not store the emptied panel.
            if (disposing) WriteCollectionToInfoStore();
            _clipboardControlsInitialized = false;
            // Entry controls are detached and disposed only on an explicit Dispose, not from the
            // finalizer path.
            if (disposing) ClearAndDisposeControls();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Detaches the shared context menu from each entry, then copies the entries into a list
        /// before clearing the panel. The copy is needed because each control is disposed only
        /// after the panel no longer holds it.
        /// </summary>
        private void ClearAndDisposeControls()
        {
            List<Control> ctls = new List<Control>();

            foreach (Control ctl in panelEntries.Controls)
            {
                ctl.ContextMenuStrip = null;
                ctls.Add(ctl);
            }
            panelEntries.Controls.Clear();

            foreach (Control ctl in ctls)
            {
                ctl.Dispose();
            }
        }
        /// <summary>
        /// Rebuilds the panel from the collection after an XML import. This follows the same steps
        /// as the first load but keeps the existing holder. The flag is normally already true here,
        /// so a blank note added for an empty file is written at once.
        /// </summary>
        private void ReadControlsFromCollectionPrivateAfterReadFromXMLFile()
        {
            if (_clipHolder != null)
            {
                PELMETRAClipboardEntryCollection col = _clipHolder.GetSettingsAs<PELMETRAClipboardEntryCollection>();
                PELMETRAClipboardEntryControl last = null;

                foreach (PELMETRAClipboardEntry entry in col.InnerList)
                {
                    last = PELMETRAAddEntry(entry);
                }

                if (col.InnerList.Count == 0)
                {
                    last = OnPELMETRANewEntry();
                }

                if (last != null)
                {
                    last.Focus();
                }
                _clipboardControlsInitialized = true;
            }
        }

        /// <summary>
        /// The new entry's timestamp is its construction time. It is stored right away and returned
        /// so the load paths can focus it.
        /// </summary>
        protected virtual PELMETRAClipboardEntryControl OnPELMETRANewEntry()
        {
            PELMETRAClipboardEntryControl ctl = new PELMETRAClipboardEntryControl();

            PELMETRAAddEntryControl(ctl);
            WriteCollectionToInfoStore();
            ctl.Focus();

            return ctl;
        }

        private PELMETRAClipboardEntryControl PELMETRAAddEntryControl(PELMETRAClipboardEntryControl entryControl)
        {
            entryControl.Dock = DockStyle.Top;
            entryControl.SetTextBoxContextMenuStrip(ctxEditMenu);
            entryControl.ContextMenuStrip = ctxContextMenu;

            // Both new and loaded entries start at NORMAL_HEIGHT, which is 60.
            entryControl.Height = PELMETRAClipboardEntryControl.NORMAL_HEIGHT;

            try
            {
                SuspendLayout();
                panelEntries.Controls.Add(entryControl);
            }
            finally
            {
                ResumeLayout();
            }

            return entryControl;
        }
        private PELMETRAClipboardEntryControl PELMETRAAddEntry(PELMETRAClipboardEntry yEntry)
        {
            PELMETRAClipboardEntryControl ctl = new PELMETRAClipboardEntryControl(yEntry.Datum, yEntry.Text);
            return PELMETRAAddEntryControl(ctl);
        }


        /// <summary>
        /// Removes the selected entry and moves focus to the entry just before it. For entries at
        /// indices 0, 1 and 2: deleting 2 gives idx 1, which is then focused. Deleting 1 gives idx
        /// 0, which fails idx &gt; 0, so index 0 is focused. Deleting 0 gives -1, so the new index
        /// 0 is focused if one exists, otherwise the control itself.
        /// </summary>
        protected virtual void OnPELMETRADeleteEntry()
        {
            try
            {
                SuspendLayout();
                if (ActiveEntry != null)
                {
                    // ActiveEntry scans the panel on every access, so it is read once here.
                    PELMETRAClipboardEntryControl ctl = ActiveEntry;

                    int idx = panelEntries.Controls.GetChildIndex(ctl) - 1;
                    panelEntries.Controls.Remove(ctl);
                    ctl.Dispose();

                    if (idx > 0 && idx < panelEntries.Controls.Count)
                    {
                        panelEntries.Controls[idx].Focus();
                    }
                    else
                    {
                        if (panelEntries.Controls.Count > 0)
                        {
                            panelEntries.Controls[0].Focus();
                        }
                        else
                        {
                            this.Focus();
                        }
                    }

                    // Stored only after removal, so the deleted note is left out.
                    WriteCollectionToInfoStore();
                }
            }
            finally
            {
                ResumeLayout();
            }
        }
        protected virtual void OnPELMETRAZoomIn()
        {
            // Each zoom step is 240 pixels, floored at 60. For example, 60 + 240 = 300, 300 - 240
            // = 60, and 60 - 240 stays 60.
            if (ActiveEntry != null) ActiveEntry.Zoom(+240);
        }
        protected virtual void OnPELMETRAZoomOut()
        {
            if (ActiveEntry != null) ActiveEntry.Zoom(-240);
        }
        protected virtual void OnPELMETRASaveToXMLFile()
        {
            if (_clipHolder != null)
            {
                // Suggested file name from the current time, e.g.
                // PELMETRAClipboardCollection_20240131_0915.xml.
                string fileName = String.Format("{0}_{1:yyyyMMdd_HHmm}.xml", "PELMETRAClipboardCollection", DateTime.Now);
                // The panel is stored first, so the exported collection matches what is on screen.
                WriteCollectionToInfoStore();

                PELMETRAClipboardEntryCollection col = _clipHolder.GetSettingsAs<PELMETRAClipboardEntryCollection>();
                if (col != null)
                {
                    using (SaveFileDialog dialog = new SaveFileDialog())
                    {
                        dialog.FileName = fileName;
                        dialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
                        dialog.FilterIndex = 1;
                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            PELMETRAXmlHelper.WriteToXMLFile(col, dialog.FileName);
                        }
                    }
                }
            }
        }
        protected virtual void OnPELMETRAReadFromXMLFile()
        {
            if (_clipHolder != null)
            {
                string fileName = "";

                PELMETRAClipboardEntryCollection col = _clipHolder.GetSettingsAs<PELMETRAClipboardEntryCollection>();
                if (col != null)
                {
                    using (OpenFileDialog dialog = new OpenFileDialog())
                    {
                        dialog.Filter = "xml files (*.xml)|*.xml|All files (*.*)|*.*";
                        dialog.FilterIndex = 1;

                        if (dialog.ShowDialog(this) == DialogResult.OK)
                        {
                            fileName = dialog.FileName;

                            // The collection is cleared before reading, so a file replaces the
                            // notes rather than adding to them. If ReadFromXMLFile returns false,
                            // the panel keeps the old notes, and the next write rebuilds the list
                            // from them.
                            col.InnerList.Clear();

                            if (PELMETRAXmlHelper.ReadFromXMLFile(col, fileName))
                            {
                                ClearAndDisposeControls();
                                ReadControlsFromCollectionPrivateAfterReadFromXMLFile();

                                // Stores the imported notes as the user's current notes.
                                WriteCollectionToInfoStore();
                            }
                        }
                    }
                }
            }
        }
    }
}
