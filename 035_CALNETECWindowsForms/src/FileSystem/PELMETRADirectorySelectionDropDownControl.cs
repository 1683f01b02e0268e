/*
 * Combines a drop-down of recently used directory paths with a folder button that opens a
 * FolderBrowserDialog, and reports the chosen directory through DirectorySelectionChanged and
 * PELMETRAEventOccurred. OnLoad loads the MRU list from the settings store, and the button and
 * selection handlers then work on that list. Typing is blocked, so the text changes only through
 * the drop-down, the folder dialog (or a SelectFolder handler) and SetDirectoryName. Each text
 * change runs through cmbDirectoryName_TextChanged, which compares it with _directoryName, clears
 * paths that do not exist and raises the events; _directoryName is the shared state that decides
 * whether a change counts as new.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;

using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Settings;
namespace CALNETEC.Windows.Forms.FileSystem
{
    /// <summary>
    /// Obsolete with error set to true, so any code that references this type fails to compile and
    /// is pointed to PELMETRAFolderSelectionDropDownBox.
    /// </summary>
    [Obsolete("Bitte PELMETRAFolderSelectionDropDownBox verwenden", true)]

    public class PELMETRADirectorySelectionDropDownControl : CALNETEC.Common.PELMETRAUserControl, IReadOnlyControllable, IE2KEventNotifier
    {
        /// <summary>
        /// Identity-only key under which SelectFolder handlers are stored in the inherited Events
        /// list; keys are compared by reference, so each event needs its own instance.
        /// </summary>
        private Object _eventKeySelectFolder = new Object();
        /// <summary>
        /// Wird ausgelöst, wenn das Verzeichnis neu ausgewählt wird
        /// </summary>
        [Category("PELMETRADirectorySelectionControl")]
        public event PELMETRAStringSelectedEventHandler DirectorySelectionChanged
        {
            // Handlers are kept in the component's Events list under the key object instead of in
            // a delegate field.
            add
            {
                Events.AddHandler(_eventKeyDirectorySelectionChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyDirectorySelectionChanged, value);
            }
        }
        protected bool IsHookedDirectorySelectionChanged()
        {
            return (Events[_eventKeyDirectorySelectionChanged] != null);
        }
        /// <summary>
        /// Events returns the combined delegate for the key, or null when nobody subscribed; the
        /// type pattern fails on null, so nothing is invoked then.
        /// </summary>
        private void RaiseDirectorySelectionChanged(object ySender, PELMETRAStringSelectedEventArgs yArgs)
        {
            if (Events[_eventKeyDirectorySelectionChanged] is PELMETRAStringSelectedEventHandler FileEvent)
            {
                FileEvent(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for the DirectorySelectionChanged handlers, used by its add/remove accessors,
        /// IsHookedDirectorySelectionChanged and RaiseDirectorySelectionChanged.
        /// </summary>
        private object _eventKeyDirectorySelectionChanged = new object();
        /// <summary>
        /// Wird ausgelöst, wenn der Ordner ausgewählt wird
        /// </summary>
        [Category("PELMETRADirectorySelectionControl")]
        public event SelectFolderEventHandler SelectFolder
        {
            add
            {
                Events.AddHandler(_eventKeySelectFolder, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeySelectFolder, value);
            }
        }
        protected bool IsHookedSelectFolder()
        {
            return (Events[_eventKeySelectFolder] != null);
        }
        private void RaiseSelectFolder(object ySender, SelectFolderEventArgs yArgs)
        {
            if (Events[_eventKeySelectFolder] is SelectFolderEventHandler FileEvent)
            {
                FileEvent(ySender, yArgs);
            }
        }
        /// <summary>
        /// OnSelectFolder ist der vorgeschlagene Weg zur Überladung von Vererbungsklassen.
        /// </summary>
		protected virtual void OnSelectFolder(object ySender, SelectFolderEventArgs yArgs)
        {
            // Runs before the dialog in lblFolder_Click; an override that does not call this base
            // method suppresses the SelectFolder event.
            RaiseSelectFolder(ySender, yArgs);
        }

        private object _eventKeyPELMETRAEventOccurred = new object();
        /// <summary>
        /// Wird ausgelöst, wenn eine vom Control ausgelöste Änderung eintritt.
        /// </summary>
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add
            {
                Events.AddHandler(_eventKeyPELMETRAEventOccurred, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value);
            }
        }
        /// <summary>
        /// Testet, ob der EventHandler angeschlossene Event-Empfänger enthält.
        /// </summary>
        /// <returns>Wahr, wenn Event-Empfänger verbundnen sind. Falsch sonst.</returns>
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (Events[_eventKeyPELMETRAEventOccurred] != null);
        }
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAEventOccurred] is PELMETRANotificationEventHandler PELMETRAEventOccurredEvent)
            {
                PELMETRAEventOccurredEvent(ySender, yArgs);
            }
        }

        /// <summary>
        /// Enthält oder setzt, ob das Control als reines Lese-Control aktiviert wird.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            // Goes through XReadOnly so the setting is applied on the UI thread even when it is
            // set from another thread.
            set { XReadOnly(value); }
        }

        private void XReadOnly(bool yValue)
        {
            if (InvokeRequired)
            {
                // Re-enters XReadOnly on the UI thread via Invoke, which blocks until the call has
                // run there.
                Invoke(new BoolTellerDelegate(XReadOnly), yValue);
            }
            else
            {
                _readOnly = yValue;
                this.cmbDirectoryName.ReadOnly = yValue;

                // A disabled control receives no mouse clicks, so lblFolder_Click and with it the
                // folder dialog cannot be reached while read-only.
                lblFolder.Enabled = !yValue;
            }
        }
        private bool _readOnly = false;

        /// <summary>
        /// Gibt an, ob in jedem Fall der erste MRU-Wert angezeigt wird.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRADropDown")]
        [DefaultValue(true)]
        public bool RestoreFirstFromMRUList
        {
            get { return _restoreFirstFromMRUList; }
            set { _restoreFirstFromMRUList = value; }
        }
        /// <summary>
        /// Read only in OnLoad, so changing it after the control has loaded does not change the
        /// displayed path.
        /// </summary>
        private bool _restoreFirstFromMRUList = true;

        /// <summary>
        /// enthält das FolderBrowserDialog-Control.
        /// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FolderBrowserDialog DirectoryDialog
        {
            // Exposes the dialog so callers can preset its options; lblFolder_Click overwrites
            // SelectedPath when the current directory exists.
            get { return openDirectoryDialog; }
        }

        /// <summary>
        /// Ermittelt den Pfad der Datei, die im Eingabefeld angeboten wird.
        /// </summary>
		[Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DirectoryName
        {
            // Last directory accepted by cmbDirectoryName_TextChanged or set by SetDirectoryName;
            // after an invalid entry it is an empty string, not the text that was entered.
            get { return _directoryName; }
        }

        /// <summary>
        /// Setzt den Namen des Verzeichnis, wie er im Control angezeigt wird.
        /// </summary>
        public void SetDirectoryName(string yDirectoryName, bool yFireEvent = false)
        {
            // With yFireEvent only the text is set, so cmbDirectoryName_TextChanged sees a
            // difference from _directoryName, checks the path and raises both events, provided
            // _uiEvents is Enabled.
            if (yFireEvent)
            {
                cmbDirectoryName.Text = yDirectoryName;
            }
            else
            {
                // Without events, _directoryName is updated before the text, so even if
                // TextChanged runs it finds no difference and raises nothing; the text is also set
                // inside a PushPopSection of _uiEvents, whose Enabled state TextChanged checks.
                // Unlike the firing branch, the path is not checked here, so a non-existent
                // directory stays displayed.
                _directoryName = yDirectoryName;
                using (_uiEvents.PushPopSection())
                {
                    cmbDirectoryName.Text = yDirectoryName;
                }
            }
        }

        private string _directoryName = "";
        /// <summary>
        /// Shared by SetDirectoryName and cmbDirectoryName_TextChanged; its Enabled state gates the
        /// text-change handling.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();

        public PELMETRADirectorySelectionDropDownControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Outside run mode no MRU collection is created, so _mruDirectoryNames stays null and
            // the drop-down stays empty.
            if (CALNETECRunMode.Active)
            {
                // The MRU list is stored per user and workstation under the parent form's name
                // plus the control's name, e.g. form MainForm and control dirPicker give the key
                // MainForm.dirPicker; two controls with equal names on forms with equal names
                // share one list.
                _mruDirectoryNames = new E2KMRUNamesCollection(PELMETRAInfoScopeType.UserWorkstation, ParentForm.Name + "." + Name);
                _mruDirectoryNames.ReadFromSettingsStore();
                // Items are cleared before AddRange so the drop-down holds exactly the stored
                // list.
                cmbDirectoryName.Items.Clear();
                cmbDirectoryName.Items.AddRange(_mruDirectoryNames.GetNamesListe());


                if (RestoreFirstFromMRUList)
                {
                    // Shows the first MRU entry, or an empty string if there is none, without
                    // raising DirectorySelectionChanged because yFireEvent defaults to false.
                    RestoreFirstDirectoryNameFromMRUList("");
                }

            }
        }

        /// <summary>
        /// Gibt den letzten Wert aus der MRU-Liste zurück.
        /// </summary>
        public string GetMRUFirstDirectoryName(string yDefaultIfEmpty = "")
        {
            // Returns the default while _mruDirectoryNames is null (before OnLoad or outside run
            // mode) or empty.
            if (_mruDirectoryNames != null && _mruDirectoryNames.Count > 0)
            {
                return _mruDirectoryNames.GetFirstEntryName();
            }
            else
            {
                return yDefaultIfEmpty;
            }
        }

        /// <summary>
        /// Setzt das Verzeichnis zurück auf den zuletzt angezeigten Eintrag.
        /// </summary>
        public void RestoreFirstDirectoryNameFromMRUList(string yDefaultIfEmpty = "", bool yFireEvent = false)
        {
            // Passes yFireEvent through, so with true the restored path is checked for existence
            // and the events are raised.
            SetDirectoryName(GetMRUFirstDirectoryName(yDefaultIfEmpty), yFireEvent);
        }

        /// <summary>
        /// Lets SelectFolder subscribers supply the folder first and falls back to the
        /// FolderBrowserDialog only if none of them set Handled; a confirmed choice is added to the
        /// MRU list and displayed.
        /// </summary>
        private void lblFolder_Click(object sender, EventArgs e)
        {
            SelectFolderEventArgs DirArgs = new SelectFolderEventArgs();

            // A current directory that no longer exists is neither preselected in the dialog nor
            // passed on, so SelectedPath stays an empty string.
            if (System.IO.Directory.Exists(DirectoryName))
            {
                openDirectoryDialog.SelectedPath = DirectoryName;
                DirArgs.SelectedPath = DirectoryName;
            }

            OnSelectFolder(this, DirArgs);

            // A subscriber that set Handled also decides SelectionOK and SelectedPath itself; for
            // example Handled true with SelectionOK false ends the click without showing the
            // dialog and without any change.
            if (!DirArgs.Handled)
            {
                // Discards a SelectionOK a subscriber may have set without Handled, so in this
                // branch only the dialog result counts.
                DirArgs.SelectionOK = false;

                // On Cancel, Handled stays false and the block below is skipped, leaving the text
                // and MRU list unchanged.
                if (openDirectoryDialog.ShowDialog(this) == DialogResult.OK)
                {
                    DirArgs.SelectedPath = openDirectoryDialog.SelectedPath;
                    DirArgs.Handled = true;
                    DirArgs.SelectionOK = true;

                }
            }

            if (DirArgs.Handled)
            {
                if (DirArgs.SelectionOK)
                {
                    // The items are rebuilt from the MRU collection after AddItem so the drop-down
                    // reflects the updated collection.
                    _mruDirectoryNames.AddItem(DirArgs.SelectedPath, "");
                    cmbDirectoryName.Items.Clear();
                    cmbDirectoryName.Items.AddRange(_mruDirectoryNames.GetNamesListe());
                    // Setting the text triggers cmbDirectoryName_TextChanged, which raises
                    // DirectorySelectionChanged if the path differs from _directoryName and
                    // exists.
                    cmbDirectoryName.Text = DirArgs.SelectedPath;
                }
            }

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private System.ComponentModel.IContainer components;
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblFolder;
        private CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox cmbDirectoryName;
        private System.Windows.Forms.FolderBrowserDialog openDirectoryDialog;
        private E2KMRUNamesCollection _mruDirectoryNames = null;
        /// <summary>
        /// The combo box is added before the label; with docking, the label takes its 21 pixels on
        /// the right first and the Fill-docked combo box gets the remaining width.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFolder = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.cmbDirectoryName = new CALNETEC.Windows.Forms.DropDowns.PELMETRAComboBox();
            this.openDirectoryDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // lblFolder
            // 
            this.lblFolder.BackColor = System.Drawing.SystemColors.Window;
            this.lblFolder.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblFolder.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblFolder.EnableMouseHighLighting = true;
            this.lblFolder.ImageKeyName = "FOLDER.Open";
            this.lblFolder.Location = new System.Drawing.Point(243, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(21, 21);
            this.lblFolder.TabIndex = 0;
            this.lblFolder.Click += new System.EventHandler(this.lblFolder_Click);
            // 
            // cmbDirectoryName
            // 
            this.cmbDirectoryName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbDirectoryName.DropDownWidth = 500;
            this.cmbDirectoryName.FormattingEnabled = true;
            this.cmbDirectoryName.Location = new System.Drawing.Point(0, 0);
            this.cmbDirectoryName.MaxDropDownItems = 20;
            this.cmbDirectoryName.Name = "cmbDirectoryName";
            this.cmbDirectoryName.Size = new System.Drawing.Size(243, 21);
            this.cmbDirectoryName.TabIndex = 1;
            this.cmbDirectoryName.SelectionChangeCommitted += new System.EventHandler(this.cmbDirectoryName_SelectionChangeCommitted);
            this.cmbDirectoryName.SizeChanged += new System.EventHandler(this.cmbDirectoryName_SizeChanged);
            this.cmbDirectoryName.TextChanged += new System.EventHandler(this.cmbDirectoryName_TextChanged);
            this.cmbDirectoryName.Click += new System.EventHandler(this.cmbDirectoryName_Click);
            this.cmbDirectoryName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbDirectoryName_KeyDown);
            this.cmbDirectoryName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cmbDirectoryName_KeyPress);
            // 
            // PELMETRADirectorySelectionDropDownControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.cmbDirectoryName);
            this.Controls.Add(this.lblFolder);
            this.Name = "PELMETRADirectorySelectionDropDownControl";
            this.Size = new System.Drawing.Size(264, 21);
            this.ResumeLayout(false);

        }
        #region Other CODE
        private void cmbDirectoryName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows every printable character, so a path cannot be typed; control keys such as
            // Backspace still pass.
            if (!char.IsControl(e.KeyChar))
            {
                e.Handled = true;
            }
        }

        private void cmbDirectoryName_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the control exactly as tall as the combo box, whose height follows its font,
            // so no empty strip shows below it.
            this.Height = cmbDirectoryName.Height;
        }

        private void cmbDirectoryName_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Where a new directory is accepted: when the text differs from _directoryName it checks
        /// the path, replaces a missing one with an empty string, raises DirectorySelectionChanged
        /// and PELMETRAEventOccurred, then remembers the text.
        /// </summary>
        private void cmbDirectoryName_TextChanged(object sender, EventArgs e)
        {
            // While _uiEvents is not Enabled the change is ignored and _directoryName is left
            // unchanged as well.
            if (_uiEvents.Enabled)
            {
                if (_directoryName != cmbDirectoryName.Text)
                {
                    bool YExists = false;
                    try
                    {
                        // Empty text counts as not existing without calling Directory.Exists; any
                        // exception from the check also counts as not existing.
                        if (cmbDirectoryName.Text != "")
                        {
                            YExists = System.IO.Directory.Exists(cmbDirectoryName.Text);
                        }
                    }
                    catch
                    {
                    }
                    // Example: picking D:\Archive after that folder was deleted turns the text
                    // into an empty string, and subscribers receive an empty path rather than the
                    // missing one.
                    if (YExists == false)
                    {
                        cmbDirectoryName.Text = "";
                    }
                    RaiseDirectorySelectionChanged(this, new PELMETRAStringSelectedEventArgs(cmbDirectoryName.Text));
                    RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
                }

                // Updated even when no event was raised, so the next comparison is made against
                // the displayed text.
                _directoryName = cmbDirectoryName.Text;

            }

        }


        private void cmbDirectoryName_Click(object sender, EventArgs e)
        {
            // Opens the list on any click, since with typing blocked the drop-down is the main way
            // to pick a path.
            cmbDirectoryName.DroppedDown = true;
        }

        private void cmbDirectoryName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The chosen item is added to the MRU list again and the items are rebuilt; the text
            // is set last, and that assignment drives TextChanged and the events.
            string ZFile = this.cmbDirectoryName.Items[cmbDirectoryName.SelectedIndex].ToString();
            _mruDirectoryNames.AddItem(ZFile, "");
            cmbDirectoryName.Items.Clear();
            cmbDirectoryName.Items.AddRange(_mruDirectoryNames.GetNamesListe());
            cmbDirectoryName.Text = ZFile;


        }
        #endregion
    }
}
