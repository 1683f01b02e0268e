/*
 * Lays out the switch tree of a settings switch collection as a wrapping flow of tiles and keeps
 * each switch in step with its check box. PELMETRASetSettingsSwitchesRoot only stores the
 * collection and the write mode; PELMETRARefreshList then disposes the old tiles and walks the
 * tree recursively through AddTiles. Headers become bold labels that end their line, and all other
 * nodes become check boxes tagged with their switch. A toggled box sets its switch, writes the
 * collection when direct write is on, and raises PELMETRAEventOccurred.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Settings
{
    /// <summary>
    /// Shows the switch tree of a PELMETRASettingsSwitchCollection as tiles: each header as a
    /// caption line with its image, each switch as a check box of CaptionWidth beside the others.
    /// Checking a box sets the switch at once; with direct write the collection is also written to
    /// the settings store at once. Every change is reported through PELMETRAEventOccurred.
    /// </summary>
    public class PELMETRASettingsSwitchesTiledListControl : UserControl, IE2KEventNotifier
    {
        /// <summary>
        /// Left margin per tree level: a header at level 0 gets no margin, and a switch directly
        /// under it (level 1) gets 16 × (1 + 1) = 32 pixels.
        /// </summary>
        private const int INDENT_PER_LEVEL = 16;

        private FlowLayoutPanel panelTiles;
        private PELMETRASettingsSwitchCollection _switches;
        private bool _useDirectWriteToStore;
        private int _captionWidth = 150;
        /// <summary>
        /// CheckBox_CheckedChanged ignores every change while this is set, which is the whole time
        /// a rebuild runs.
        /// </summary>
        private bool _refreshing;

        /// <summary>
        /// Key of the event's handlers in the component's Events list.
        /// </summary>
        private object _eventKeyPELMETRAEventOccurred = new object();

        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }

        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            // The lookup yields null while no handler is attached, and then nothing is called.
            if (Events[_eventKeyPELMETRAEventOccurred] is PELMETRANotificationEventHandler eventDelegate)
                eventDelegate(ySender, yArgs);
        }

        public PELMETRASettingsSwitchesTiledListControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Width of the tile of one switch.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(150)]
        [Category("PELMETRASettingsSwitchesTiledListControl")]
        public int CaptionWidth
        {
            get { return _captionWidth; }
            set { _captionWidth = value; }
        }

        /// <summary>
        /// Only stores the values; the tiles show the new tree after the next PELMETRARefreshList.
        /// </summary>
        public void PELMETRASetSettingsSwitchesRoot(PELMETRASettingsSwitchCollection ySwitches, bool yUseDirectWriteToStore)
        {
            _switches = ySwitches;
            _useDirectWriteToStore = yUseDirectWriteToStore;
        }

        /// <summary>
        /// Builds the tiles anew from the switch tree (the root itself is not shown).
        /// </summary>
        public void PELMETRARefreshList()
        {
            // A call from another thread is run on the UI thread through Invoke and waits there
            // until the rebuild ends.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRARefreshList));
                return;
            }

            _refreshing = true;
            panelTiles.SuspendLayout();
            try
            {
                // The old tiles are copied out, removed and then disposed, so they are released
                // and not merely detached.
                Control[] yOld = new Control[panelTiles.Controls.Count];
                panelTiles.Controls.CopyTo(yOld, 0);
                panelTiles.Controls.Clear();
                foreach (Control xControl in yOld)
                {
                    xControl.Dispose();
                }

                // The root gets no tile of its own, and its children start at level 0; a missing
                // collection or root leaves the panel empty.
                PELMETRASettingsSwitch yRoot = (_switches == null) ? null : _switches.Root;
                if (yRoot != null)
                {
                    foreach (PELMETRASettingsSwitch xSwitch in yRoot.Switches)
                    {
                        AddTiles(xSwitch, 0);
                    }
                }
            }
            finally
            {
                // Layout is resumed and the flag cleared even when building a tile throws.
                panelTiles.ResumeLayout();
                _refreshing = false;
            }
        }

        private void AddTiles(PELMETRASettingsSwitch ySwitch, int yLevel)
        {
            // An empty description falls back to the switch name.
            string yText = (ySwitch.Description != "") ? ySwitch.Description : ySwitch.Name;

            if (ySwitch.IsHeader)
            {
                PELMETRALabel yHeader = new PELMETRALabel();
                yHeader.Name = ySwitch.Path;
                yHeader.AutoSize = false;
                // With a client width of 400 at level 1, the header is 400 − 16 − 8 = 376 pixels
                // wide; it is never narrower than CaptionWidth.
                yHeader.Size = new Size(Math.Max(_captionWidth, panelTiles.ClientSize.Width - INDENT_PER_LEVEL * yLevel - 8), 22);
                yHeader.Margin = new Padding(INDENT_PER_LEVEL * yLevel, 6, 0, 2);
                yHeader.Font = new Font(Font, FontStyle.Bold);
                yHeader.PELMETRASetImageAndText(ySwitch.ImageKeyPath, yText, ContentAlignment.MiddleLeft);
                panelTiles.Controls.Add(yHeader);
                // The break after the header puts its children on the next line.
                panelTiles.SetFlowBreak(yHeader, true);

                foreach (PELMETRASettingsSwitch xChild in ySwitch.Switches)
                {
                    AddTiles(xChild, yLevel + 1);
                }

                // The tiles of the next header start on a new line.
                if (panelTiles.Controls.Count > 0)
                {
                    // The last control added is the last tile of this header's subtree, or the
                    // header itself when it has no children.
                    panelTiles.SetFlowBreak(panelTiles.Controls[panelTiles.Controls.Count - 1], true);
                }
            }
            else
            {
                CheckBox yCheckBox = new CheckBox();
                yCheckBox.Name = ySwitch.Path;
                yCheckBox.Text = yText;
                // The handler reads the switch back from the Tag.
                yCheckBox.Tag = ySwitch;
                yCheckBox.Checked = ySwitch.Checked;
                yCheckBox.AutoSize = false;
                yCheckBox.Size = new Size(_captionWidth, 20);
                yCheckBox.Margin = new Padding(INDENT_PER_LEVEL * (yLevel + 1), 1, 0, 1);
                // The handler is attached only after Checked is set, so the initial state does not
                // count as a change.
                yCheckBox.CheckedChanged += new EventHandler(CheckBox_CheckedChanged);
                panelTiles.Controls.Add(yCheckBox);

                // Children of a switch follow it in the same flow, one level deeper, with no line
                // break.
                foreach (PELMETRASettingsSwitch xChild in ySwitch.Switches)
                {
                    AddTiles(xChild, yLevel + 1);
                }
            }
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_refreshing)
            {
                return;
            }

            CheckBox yCheckBox = (CheckBox)sender;
            PELMETRASettingsSwitch ySwitch = (PELMETRASettingsSwitch)yCheckBox.Tag;
            // The switch is updated before the write, so the store receives the new state.
            ySwitch.Checked = yCheckBox.Checked;

            // Without direct write the change stays in memory until the collection is written
            // elsewhere.
            if (_useDirectWriteToStore && _switches != null)
            {
                _switches.WriteToSettingsStore();
            }

            // The notification carries the box, the ControlCheckChange type and the switch path.
            RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(yCheckBox, PELMETRANotificationEventType.ControlCheckChange, ySwitch.Path));
        }

        /// <summary>
        /// LeftToRight flow with wrapping puts switch tiles side by side and breaks at the panel
        /// edge; AutoScroll handles trees taller than the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTiles = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // panelTiles
            // 
            this.panelTiles.AutoScroll = true;
            this.panelTiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTiles.FlowDirection = System.Windows.Forms.FlowDirection.LeftToRight;
            this.panelTiles.Location = new System.Drawing.Point(0, 0);
            this.panelTiles.Name = "panelTiles";
            this.panelTiles.Padding = new System.Windows.Forms.Padding(4);
            this.panelTiles.Size = new System.Drawing.Size(400, 300);
            this.panelTiles.TabIndex = 0;
            this.panelTiles.WrapContents = true;
            // 
            // PELMETRASettingsSwitchesTiledListControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelTiles);
            this.Name = "PELMETRASettingsSwitchesTiledListControl";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
        }
    }
}
