/*
 * A composite file picker made of a combo box and a folder label that opens an OpenFileDialog.
 * Chosen paths are kept in a most-recently-used list stored per user and workstation, keyed by the
 * parent form's name and this control's name. The combo text is accepted only as an existing file
 * path, and typing is blocked. Each accepted change updates FileName and raises
 * FileSelectionChanged and PELMETRAEventOccurred. SetFileName can set the text without raising
 * those events.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.DropDowns;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Settings;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.FileSystem
{
    /// <summary>
    /// The true flag makes any use of this type a compile error, not just a warning.
    /// </summary>
    [Obsolete("Bitte PELMETRAFileSelectionDropDownBox verwenden", true)]
    public class PELMETRAFileSelectionDropDownControl : PELMETRAUserControl, IReadOnlyControllable, IE2KEventNotifier
    {
        /// <summary>
        /// Handlers live in the control's Events list under a private key, not in a delegate field.
        /// </summary>
        [Category("PELMETRAFileSelectionControl")]
        public event PELMETRAStringSelectedEventHandler FileSelectionChanged
        {
            add { Events.AddHandler(_eventKeyFileSelectionChanged, value); }
            remove { Events.RemoveHandler(_eventKeyFileSelectionChanged, value); }
        }
        protected Boolean IsHookedFileSelectionChanged()
        {
            return Events[_eventKeyFileSelectionChanged] != null;
        }
        private void RaiseFileSelectionChanged(object ySender, PELMETRAStringSelectedEventArgs yArgs)
        {
            PELMETRAStringSelectedEventHandler del = Events[_eventKeyFileSelectionChanged] as PELMETRAStringSelectedEventHandler;
            if (del != null)
            {
                del(ySender, yArgs);
            }
        }
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }
        protected Boolean IsHookedPELMETRAEventOccurred()
        {
            return Events[_eventKeyPELMETRAEventOccurred] != null;
        }
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler del = Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
            if (del != null)
            {
                del(ySender, yArgs);
            }
        }

        /// <summary>
        /// One key object per instance, used only as a lookup key in Events.
        /// </summary>
        private Object _eventKeyFileSelectionChanged = new object();
        private Object _eventKeyPELMETRAEventOccurred = new object();


        /// <summary>
        /// Stays null until OnLoad runs in active run mode; the click and selection handlers use it
        /// after that.
        /// </summary>
        private E2KMRUNamesCollection _mruFileNames;
        private string _fileName = "";
        protected StatusStack _uiEvents = new StatusStack();

        private IContainer components = null;
        private PELMETRALabel lblFolder;
        private PELMETRAComboBox cmbFileName;
        private OpenFileDialog openFileDialog;

        public PELMETRAFileSelectionDropDownControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All MRU setup is skipped unless CALNETECRunMode.Active is set. The list is read from the
        /// settings store, copied into the combo, and the first entry is restored if
        /// RestoreFirstFromMRUList is on.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (CALNETECRunMode.Active)
            {
                _mruFileNames = new E2KMRUNamesCollection(PELMETRAInfoScopeType.UserWorkstation, ParentForm.Name + "." + Name);
                _mruFileNames.ReadFromSettingsStore();
                cmbFileName.Items.Clear();
                cmbFileName.Items.AddRange(_mruFileNames.GetNamesListe());

                if (RestoreFirstFromMRUList)
                {
                    RestoreFirstFileNameFromMRUList();
                }
            }
        }

        /// <summary>
        /// Returns the default when the MRU list is missing or empty, so this also works before
        /// OnLoad.
        /// </summary>
        public string GetMRUFirstFileName(string yDefaultIfEmpty = "")
        {
            if (_mruFileNames != null && _mruFileNames.Count > 0)
            {
                return _mruFileNames.GetFirstEntryName();
            }
            else
            {
                return yDefaultIfEmpty;
            }
        }
        public void RestoreFirstFileNameFromMRUList(string yDefaultIfEmpty = "", Boolean yFireEvent = false)
        {
            SetFileName(GetMRUFirstFileName(yDefaultIfEmpty), yFireEvent);
        }

        /// <summary>
        /// Calls from another thread are sent to the UI thread with Invoke; there the flag, the
        /// combo's ReadOnly and the label's Enabled change together.
        /// </summary>
        private void XReadOnly(Boolean yValue)
        {
            if (InvokeRequired)
            {
                Invoke(new CALNETEC.Common.Delegates.BoolTellerDelegate(XReadOnly), yValue);
            }
            else
            {
                _readOnly = yValue;
                cmbFileName.ReadOnly = yValue;
                lblFolder.Enabled = !yValue;
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public Boolean ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                XReadOnly(value);
            }
        }

        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Category("PELMETRADropDown")]
        [DefaultValue(true)]
        public Boolean RestoreFirstFromMRUList
        {
            get
            {
                return _restoreFirstFromMRUList;
            }
            set
            {
                _restoreFirstFromMRUList = value;
            }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OpenFileDialog FileDialog
        {
            get
            {
                return openFileDialog;
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FileName
        {
            get
            {
                return _fileName;
            }
        }
        /// <summary>
        /// With yFireEvent set, only the text changes, and TextChanged then checks the file and
        /// raises the events. Otherwise _fileName is updated first, so TextChanged sees no
        /// difference and raises nothing.
        /// </summary>
        public void SetFileName(string yFileName, Boolean yFireEvent = false)
        {
            if (yFireEvent)
            {
                cmbFileName.Text = yFileName;
            }
            else
            {
                _fileName = yFileName;
                using (_uiEvents.PushPopSection())
                {
                    cmbFileName.Text = yFileName;
                }
            }
        }

        private bool _restoreFirstFromMRUList = true;
        private Boolean _readOnly = false;

        /// <summary>
        /// A confirmed dialog adds the file to the MRU list and rebuilds the items; setting the
        /// text then runs the usual TextChanged check and events.
        /// </summary>
        private void lblFolder_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                _mruFileNames.AddItem(openFileDialog.FileName, "");
                cmbFileName.Items.Clear();
                cmbFileName.Items.AddRange(_mruFileNames.GetNamesListe());
                cmbFileName.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Keeps the control exactly as tall as the combo box.
        /// </summary>
        private void cmbFileName_SizeChanged(object sender, EventArgs e)
        {
            Height = cmbFileName.Height;
        }
        /// <summary>
        /// Every printable character is swallowed, so the path cannot be typed; only control keys
        /// get through.
        /// </summary>
        private void cmbFileName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!CALNETECRunMode.Active)
                return;

            if (!Char.IsControl(e.KeyChar))
                e.Handled = true;
        }
        /// <summary>
        /// Delete or Backspace clears the whole selection at once instead of editing a character.
        /// </summary>
        private void cmbFileName_KeyDown(object sender, KeyEventArgs e)
        {
            if (!CALNETECRunMode.Active)
                return;

            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                cmbFileName.Text = "";
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Runs only when the text differs from the accepted name. For example, a path to a missing
        /// file, or one that makes File.Exists throw, clears the text, sets FileName to "" and
        /// raises both events with an empty name.
        /// </summary>
        private void cmbFileName_TextChanged(object sender, EventArgs e)
        {
            if (!CALNETECRunMode.Active)
                return;

            if (_fileName != cmbFileName.Text)
            {
                bool fileExists = false;
                try
                {
                    if (cmbFileName.Text != "")
                    {
                        fileExists = File.Exists(cmbFileName.Text);
                    }
                }
                catch { }
                if (!fileExists)
                {
                    cmbFileName.Text = "";
                }
                _fileName = cmbFileName.Text;
                RaiseFileSelectionChanged(this, new PELMETRAStringSelectedEventArgs(cmbFileName.Text));
                RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange));
            }
        }

        private void cmbFileName_Click(object sender, EventArgs e)
        {
            if (!CALNETECRunMode.Active)
                return;

            // A click opens the list, since the text cannot be typed into.
            cmbFileName.DroppedDown = true;
        }

        /// <summary>
        /// Moves the committed entry into the MRU list and rebuilds the items from it.
        /// </summary>
        private void cmbFileName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (!CALNETECRunMode.Active)
                return;

            // The name is read before Items.Clear, because clearing the items resets the
            // selection.
            string fileName = cmbFileName.Items[cmbFileName.SelectedIndex].ToString();
            _mruFileNames.AddItem(fileName, "");
            cmbFileName.Items.Clear();
            cmbFileName.Items.AddRange(_mruFileNames.GetNamesListe());
            cmbFileName.Text = fileName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The label, docked to the right, acts as the browse button, and the combo fills the rest
        /// of the width.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFolder = new PELMETRALabel();
            this.cmbFileName = new PELMETRAComboBox();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblFolder
            // 
            this.lblFolder.BackColor = SystemColors.Window;
            this.lblFolder.Borders = PELMETRABorderStyle.All;
            this.lblFolder.Dock = DockStyle.Right;
            this.lblFolder.EnableMouseHighLighting = true;
            this.lblFolder.ImageKeyName = "FOLDER.Open";
            this.lblFolder.Location = new Point(243, 0);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new Size(21, 21);
            this.lblFolder.TabIndex = 0;
            this.lblFolder.Click += new EventHandler(this.lblFolder_Click);
            // 
            // cmbFileName
            // 
            this.cmbFileName.Dock = DockStyle.Fill;
            this.cmbFileName.DropDownWidth = 500;
            this.cmbFileName.FormattingEnabled = true;
            this.cmbFileName.Location = new Point(0, 0);
            this.cmbFileName.Name = "cmbFileName";
            this.cmbFileName.Size = new Size(243, 21);
            this.cmbFileName.TabIndex = 1;
            this.cmbFileName.SelectionChangeCommitted += new EventHandler(this.cmbFileName_SelectionChangeCommitted);
            this.cmbFileName.SizeChanged += new EventHandler(this.cmbFileName_SizeChanged);
            this.cmbFileName.TextChanged += new EventHandler(this.cmbFileName_TextChanged);
            this.cmbFileName.Click += new EventHandler(this.cmbFileName_Click);
            this.cmbFileName.KeyDown += new KeyEventHandler(this.cmbFileName_KeyDown);
            this.cmbFileName.KeyPress += new KeyPressEventHandler(this.cmbFileName_KeyPress);
            // 
            // PELMETRAFileSelectionDropDownControl
            // 
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.cmbFileName);
            this.Controls.Add(this.lblFolder);
            this.Name = "PELMETRAFileSelectionDropDownControl";
            this.Size = new Size(264, 21);
            this.ResumeLayout(false);
        }
    }
}
