/*
 * Holds toggle labels added at run time, each looked up by its Name, and reports their check
 * changes through two events stored in the component's Events list. PELMETRAAddToggleLabel copies
 * the panel's label settings into each new label: height, padding, borders, border colour and
 * image preference. It then docks the label at the top, seeds its Tag with the start state and
 * hooks c_CheckedChanged. From then on Tag follows Checked and is what PELMETRAGetValue reads. The
 * name-based getters and setters re-run themselves on the UI thread through Invoke, and
 * PELMETRAClearAll unhooks and disposes every child.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.UIEditors;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.CheckBoxes;

namespace CALNETEC.Windows.Forms.Panels
{
    public class PELMETRAToggleLabelPanel : PELMETRAPanel
    {
        private PELMETRAToolTip toolTip;
        private IContainer components;

        /// <summary>
        /// Per-instance keys into the inherited Events list. Each event stores and finds its
        /// handlers under its own key.
        /// </summary>
        private object _eventKeyPELMETRAToggleLabelValueChanged = new object();
        private object _eventKeyPELMETRAEventOccurred = new object();

        [Category("PELMETRAToggleLabelPanel")]
        public event PELMETRACheckedEventHandler PELMETRAToggleLabelValueChanged
        {
            add { Events.AddHandler(_eventKeyPELMETRAToggleLabelValueChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAToggleLabelValueChanged, value); }
        }
        /// <summary>
        /// True once any handler is attached, because Events returns null for a key with no
        /// handlers.
        /// </summary>
        protected bool IsHookedPELMETRAToggleLabelValueChanged()
        {
            return (Events[_eventKeyPELMETRAToggleLabelValueChanged] != null);
        }
        private void RaisePELMETRAToggleLabelValueChanged(object ySender, PELMETRACheckedEventArgs yArgs)
        {
            var handler = (PELMETRACheckedEventHandler)Events[_eventKeyPELMETRAToggleLabelValueChanged];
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
        /// Virtual default, which the designer-serialization pair below also compares against.
        /// </summary>
        protected virtual Padding GetDefaultToggleLabelPadding() { return new Padding(2, 0, 4, 0); }

        private Padding _toggleLabelPadding;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToggleLabelPanel")]
        public Padding ToggleLabelPadding
        {
            get { return _toggleLabelPadding; }
            set { _toggleLabelPadding = value; }
        }
        /// <summary>
        /// The designer finds these methods by name. It writes the padding only when it differs
        /// from Padding(2, 0, 4, 0), and Reset restores that value.
        /// </summary>
        private bool ShouldSerializeToggleLabelPadding() { return (_toggleLabelPadding != GetDefaultToggleLabelPadding()); }
        private void ResetToggleLabelPadding() { _toggleLabelPadding = GetDefaultToggleLabelPadding(); }

        /// <summary>
        /// These label settings are copied into a label only when it is added. The setters store
        /// the value and repaint the panel, but they do not change labels already added.
        /// </summary>
        private PELMETRABorderStyle _toggleLabelBorders;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRABorderStyle.None)]
        [Category("PELMETRAToggleLabelPanel")]
        [Editor(typeof(PELMETRAFlagEnumUIEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public PELMETRABorderStyle ToggleLabelBorders
        {
            get { return _toggleLabelBorders; }
            set { _toggleLabelBorders = value; Invalidate(); }
        }

        private Color _toggleLabelBorderColor = Color.Gainsboro;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Gainsboro")]
        [Category("PELMETRAToggleLabelPanel")]
        public Color ToggleLabelBorderColor
        {
            get { return _toggleLabelBorderColor; }
            set { _toggleLabelBorderColor = value; Invalidate(); }
        }


        private int _toggleLabelHeight = 24;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToggleLabelPanel")]
        [DefaultValue(24)]
        public int ToggleLabelHeight
        {
            get { return _toggleLabelHeight; }
            set { _toggleLabelHeight = value; }
        }


        private bool _toggleLabelPreferLargeImage = false;
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAToggleLabelPanel")]
        [DefaultValue(false)]
        public bool ToggleLabelPreferLargeImage
        {
            get { return _toggleLabelPreferLargeImage; }
            set { _toggleLabelPreferLargeImage = value; }
        }

        /// <summary>
        /// Returns null when no child has that name or when that child is not a
        /// PELMETRAToggleLabel.
        /// </summary>
        public PELMETRAToggleLabel this[string yName] { get { return Controls[yName] as PELMETRAToggleLabel; } }

        public PELMETRAToggleLabelPanel()
            : base()
        {
            InitializeComponent();

            // Set after InitializeComponent so each new panel starts with the default padding,
            // including any value from an override.
            ToggleLabelPadding = GetDefaultToggleLabelPadding();
        }


        #region Designer Code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.toolTip = new PELMETRAToolTip(this.components);
            this.SuspendLayout();

            this.ResumeLayout(false);
        }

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
        /// Off the UI thread, the call blocks in Invoke until the UI thread returns the result.
        /// Returns false for an unknown name, another control type, or a Tag that is not a bool.
        /// </summary>
        public bool PELMETRAGetValue(string yName)
        {
            if (this.InvokeRequired) return (bool)this.Invoke(new NameValueTellerDelegate(this.PELMETRAGetValue), yName);

            PELMETRAToggleLabel li = Controls[yName] as PELMETRAToggleLabel;
            if ((li != null) && (li.Tag is bool)) return (bool)li.Tag;
            return false;
        }

        /// <summary>
        /// Stores the value in the named label's Tag, where PELMETRAGetValue reads it. An unknown
        /// name is ignored.
        /// </summary>
        public void PELMETRASetValue(string yName, bool yValue)
        {
            if (this.InvokeRequired) { this.Invoke(new NameValueGetterDelegate(this.PELMETRASetValue), yName, yValue); return; }

            PELMETRAToggleLabel li = Controls[yName] as PELMETRAToggleLabel;
            if (li != null) li.Tag = yValue;
        }

        public void PELMETRASetVisible(string yName, bool yVisible)
        {
            if (this.InvokeRequired) { this.Invoke(new NameValueGetterDelegate(this.PELMETRASetVisible), yName, yVisible); return; }

            PELMETRAToggleLabel li = Controls[yName] as PELMETRAToggleLabel;
            if (li != null) li.Visible = yVisible;
        }

        /// <summary>
        /// Unhooks c_CheckedChanged from every toggle label so the panel keeps no subscription to
        /// disposed labels. Children of other types are disposed too.
        /// </summary>
        public void PELMETRAClearAll()
        {
            foreach (Control c in this.ControlsArray)
            {
                if (c is PELMETRAToggleLabel) (c as PELMETRAToggleLabel).CheckedChanged -= c_CheckedChanged;
                c.Dispose();
            }

            // Removes whatever entries are still in the collection after the disposals.
            this.Controls.Clear();
        }

        /// <summary>
        /// Does not marshal itself like the name-based methods, so it must run on the panel's UI
        /// thread.
        /// </summary>
        public PELMETRAToggleLabel PELMETRAAddToggleLabel(string yName, string yText, bool yChecked, string yToolTip)
        {
            PELMETRAToggleLabel li = new PELMETRAToggleLabel();
            li.Name = yName;
            li.Text = yText;
            li.Height = ToggleLabelHeight;
            li.Padding = ToggleLabelPadding;
            li.Borders = ToggleLabelBorders;
            li.BorderColor = ToggleLabelBorderColor;
            li.PreferLargeImage = ToggleLabelPreferLargeImage;
            // Labels always dock Top; this panel has no Direction setting.
            li.Dock = DockStyle.Top;
            // Set before the handler is attached, so the start value raises no change event; Tag
            // is set here to match it.
            li.Checked = yChecked;
            li.Tag = yChecked;
            li.CheckedChanged += c_CheckedChanged;

            try
            {
                this.SuspendLayout();  // improve performance by calling SuspendLayout/ResumeLayout around the routine
                this.Controls.Add(li);
                // Top docking lays children out from the highest child index down, so index 0
                // places the new label below those added before it.
                this.Controls.SetChildIndex(li, 0);
                toolTip.SetToolTipText(li, yToolTip);
            }
            finally { this.ResumeLayout(); }

            return li;
        }

        private void c_CheckedChanged(object sender, EventArgs e)
        {
            PELMETRAToggleLabel ri = sender as PELMETRAToggleLabel;
            if (ri != null)
            {
                // Copies the state into Tag first so handlers calling PELMETRAGetValue already see
                // the new value.
                ri.Tag = ri.Checked;
                // Focused tells handlers whether the label had input focus when it changed.
                PELMETRACheckedEventArgs yArgs = new PELMETRACheckedEventArgs(ri.Focused);
                OnE2KE2KToggleLabelValueChanged(ri, yArgs);
                // The general notification is raised only for a focused label. A change to an
                // unfocused label reaches only PELMETRAToggleLabelValueChanged.
                if (ri.Focused) RaisePELMETRAEventOccurred(this,
                    new PELMETRANotificationEventArgs(ri, PELMETRANotificationEventType.ControlCheckChange, ""));
            }
        }

        /// <summary>
        /// An override that skips the base call suppresses PELMETRAToggleLabelValueChanged.
        /// </summary>
        protected virtual void OnE2KE2KToggleLabelValueChanged(object sender, PELMETRACheckedEventArgs e) { RaisePELMETRAToggleLabelValueChanged(sender, e); }
    }
}
