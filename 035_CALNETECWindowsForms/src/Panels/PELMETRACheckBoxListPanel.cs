/*
 * Builds a list of checkboxes at run time, each looked up by its control Name, and reports their
 * changes through two events stored in the component's Events list. PELMETRAAddItem creates a box,
 * docks it according to Direction, copies CheckBoxPadding into it, seeds its Tag with the start
 * state and hooks c_CheckedChanged. From then on Tag follows Checked, and PELMETRAGetValue reads
 * it. The name-based getters and setters can be called from any thread, because each one re-runs
 * itself on the UI thread through Invoke.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.CheckBoxes;
using CALNETEC.Windows.Forms.UIEditors;

namespace CALNETEC.Windows.Forms.Panels
{
    public class PELMETRACheckBoxListPanel : PELMETRAPanel, IE2KEventNotifier
    {
        private ToolTip toolTip;
        private IContainer components;

        /// <summary>
        /// Per-instance keys into the inherited Events list. Each event stores and finds its
        /// handlers under its own key, so the two events never share handlers.
        /// </summary>
        private object _eventKeyCheckBoxValueChanged = new object();
        private object _eventKeyPELMETRAEventOccurred = new object();

        [Category("PELMETRACheckBoxCollectionControl")]
        public event PELMETRACheckedEventHandler CheckBoxValueChanged
        {
            add { Events.AddHandler(_eventKeyCheckBoxValueChanged, value); }
            remove { Events.RemoveHandler(_eventKeyCheckBoxValueChanged, value); }
        }
        /// <summary>
        /// True once at least one handler is attached, because Events returns null for a key with
        /// no handlers.
        /// </summary>
        protected bool IsHookedCheckBoxValueChanged()
        {
            return (Events[_eventKeyCheckBoxValueChanged] != null);
        }
        private void RaiseCheckBoxValueChanged(object ySender, PELMETRACheckedEventArgs yArgs)
        {
            var handler = (PELMETRACheckedEventHandler)Events[_eventKeyCheckBoxValueChanged];
            if (handler != null) handler(ySender, yArgs);
        }

        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add { Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); }
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (Events[_eventKeyPELMETRAEventOccurred] != null);
        }
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            var handler = (PELMETRANotificationEventHandler)Events[_eventKeyPELMETRAEventOccurred];
            if (handler != null) handler(ySender, yArgs);
        }


        /// <summary>
        /// Virtual so a subclass can change the defaults. The designer-serialization pairs below
        /// compare against these same values.
        /// </summary>
        protected virtual Padding GetDefaultCheckBoxPadding() { return new Padding(4); }
        protected virtual FlowDirection GetDefaultDirection() { return FlowDirection.TopDown; }

        private Padding _checkBoxPadding;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckBoxCollectionControl")]
        public Padding CheckBoxPadding
        {
            get { return _checkBoxPadding; }
            set { _checkBoxPadding = value; }
        }
        /// <summary>
        /// The Windows Forms designer finds these methods by name. It writes the padding to
        /// designer code only when it differs from the default, and Reset restores it. With the
        /// default Padding(4), a padding of 4 on every side is not written.
        /// </summary>
        private bool ShouldSerializeCheckBoxPadding() { return (_checkBoxPadding != GetDefaultCheckBoxPadding()); }
        private void ResetCheckBoxPadding() { _checkBoxPadding = GetDefaultCheckBoxPadding(); }


        // Defines in which direction the label are placed
        // LeftToRight: label will be placed next to each other leftward
        // RightToLeft: same as LeftToRight, except from mirrored left to right
        // TopDown: label will be placed next to each other downward
        // BottomUp: same as TopDown, except from below to top
        private FlowDirection _direction = FlowDirection.TopDown;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRACheckBoxCollectionControl")]
        public FlowDirection Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }
        private bool ShouldSerializeDirection() { return !(_direction == GetDefaultDirection()); }
        private void ResetDirection() { _direction = GetDefaultDirection(); }

        /// <summary>
        /// Returns null when no child has that name or when that child is not a CheckBox.
        /// </summary>
        public CheckBox this[string yName] { get { return Controls[yName] as CheckBox; } }

        public PELMETRACheckBoxListPanel()
            : base()
        {
            InitializeComponent();

            // Set after InitializeComponent so each new panel starts with the default padding,
            // including any value from an override.
            CheckBoxPadding = GetDefaultCheckBoxPadding();
        }


        #region Designer Code

        /// <summary>
        /// The ToolTip delays are in milliseconds: a tip appears after 1 s, stays for 5 s, and
        /// shows after 0.1 s when the pointer moves to another box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 5000;
            this.toolTip.InitialDelay = 1000;
            this.toolTip.ReshowDelay = 100;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// The components container owns the tooltip, so disposing the container releases the
        /// tooltip along with the panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private delegate void NameValueGetterDelegate(string yName, bool yValue);
        private delegate bool NameValueTellerDelegate(string yName);

        /// <summary>
        /// Off the UI thread, the call goes through Invoke, which blocks until the UI thread has
        /// run it and then returns the boxed result. Returns false for an unknown name, a child
        /// that is not a CheckBox, or a Tag that is not a bool.
        /// </summary>
        public bool PELMETRAGetValue(string yName)
        {
            if (this.InvokeRequired) return (bool)this.Invoke(new NameValueTellerDelegate(this.PELMETRAGetValue), yName);

            CheckBox cb = Controls[yName] as CheckBox;
            if ((cb != null) && (cb.Tag is bool)) return (bool)cb.Tag;
            return false;
        }

        /// <summary>
        /// Stores the value in the named box's Tag, where PELMETRAGetValue reads it. An unknown
        /// name is ignored.
        /// </summary>
        public void PELMETRASetValue(string yName, bool yValue)
        {
            if (this.InvokeRequired) { this.Invoke(new NameValueGetterDelegate(this.PELMETRASetValue), yName, yValue); return; }

            CheckBox cb = Controls[yName] as CheckBox;
            if (cb != null) cb.Tag = yValue;
        }

        public void PELMETRASetVisible(string yName, bool yVisible)
        {
            if (this.InvokeRequired) { this.Invoke(new NameValueGetterDelegate(this.PELMETRASetVisible), yName, yVisible); return; }

            CheckBox cb = Controls[yName] as CheckBox;
            if (cb != null) cb.Visible = yVisible;
        }

        /// <summary>
        /// Unlike the name-based methods, this does not marshal itself, so it must run on the
        /// panel's UI thread. Later lookups by name return the first child with that name.
        /// </summary>
        public CheckBox PELMETRAAddItem(string yName, string yText, bool yChecked, string yToolTip)
        {
            CheckBox cb = new CheckBox();
            cb.Name = yName;
            cb.Text = yText;
            cb.AutoSize = true;
            cb.Padding = CheckBoxPadding;
            // Maps Direction to a dock side. For example, LeftToRight docks each box Left, so the
            // boxes form a row. TopDown and any other value dock Top.
            switch (Direction)
            {
                case FlowDirection.LeftToRight:
                    cb.Dock = DockStyle.Left;
                    break;
                case FlowDirection.RightToLeft:
                    cb.Dock = DockStyle.Right;
                    break;
                case FlowDirection.BottomUp:
                    cb.Dock = DockStyle.Bottom;
                    break;
                default:
                    cb.Dock = DockStyle.Top;
                    break;
            }
            // Set before the handler is attached, so adding a box raises no change event; Tag
            // is set here to match.
            cb.Checked = yChecked;
            cb.Tag = yChecked;
            cb.CheckedChanged += c_CheckedChanged;

            try
            {
                this.SuspendLayout();  // improve performance by calling SuspendLayout/ResumeLayout around the routine
                this.Controls.Add(cb);
                // Docking lays children out starting from the highest child index. Moving the new
                // box to index 0 therefore places it after the boxes already added: with Top
                // docking, the third box added sits below the second.
                this.Controls.SetChildIndex(cb, 0);
                toolTip.SetToolTip(cb, yToolTip);
            }
            finally { this.ResumeLayout(); }

            return cb;
        }

        private void c_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                // Updated before handlers run so PELMETRAGetValue returns the new state inside
                // them.
                cb.Tag = cb.Checked;
                // Focused tells handlers whether the box had input focus when it changed.
                PELMETRACheckedEventArgs yArgs = new PELMETRACheckedEventArgs(cb.Focused);
                OnPELMETRACheckBoxValueChanged(cb, yArgs);
                // The general notification is raised only when the box is focused. A change to an
                // unfocused box reaches CheckBoxValueChanged alone.
                if (cb.Focused) RaisePELMETRAEventOccurred(this,
                    new PELMETRANotificationEventArgs(cb, PELMETRANotificationEventType.ControlCheckChange, ""));
            }
        }

        /// <summary>
        /// An override that does not call the base method suppresses CheckBoxValueChanged.
        /// </summary>
        protected virtual void OnPELMETRACheckBoxValueChanged(object sender, PELMETRACheckedEventArgs e) { RaiseCheckBoxValueChanged(sender, e); }
    }
}
