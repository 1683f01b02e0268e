/*
 * Group box whose caption is a check box and whose check state can lock its child controls. A
 * change of the check box updates the stored state, may recompute read-only state, and raises
 * PELMETRACheckChanged and a ControlValueChange notification. With AutoHandleReadOnly, children
 * become read-only when the group is ReadOnly or unchecked. Meanwhile _htxWasReadOnly remembers
 * each child's own wish, so that wish returns once the lock lifts. EndInit takes the first
 * snapshot of those wishes, so the children must already be added; the PELMETRASetReadOnly
 * overloads keep the snapshot current afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Colors;

namespace CALNETEC.Windows.Forms.GroupBoxes
{
    public class PELMETRACheckedGroupBox : GroupBox, IE2KEventNotifier, ISupportInitialize, IReadOnlyControllable
    {
        #region PELMETRACheckedGroupBox events

        /// <summary>
        /// Both events are stored in the control's Events list under private key objects, so the
        /// raise methods look the handler up by that key.
        /// </summary>
        private object _eventKeyPELMETRACheckChanged = new object();

        [Category("PELMETRACheckedGroupBox")]
        public event PELMETRACheckChangeEventHandler PELMETRACheckChanged { add { this.Events.AddHandler(_eventKeyPELMETRACheckChanged, value); } remove { this.Events.RemoveHandler(_eventKeyPELMETRACheckChanged, value); } }

        protected bool IsHookedPELMETRACheckChanged() { return this.Events[_eventKeyPELMETRACheckChanged] != null; }

        private void RaisePELMETRACheckChanged(object ySender, PELMETRACheckChangeEventArgs yArgs)
        {
            PELMETRACheckChangeEventHandler handler = this.Events[_eventKeyPELMETRACheckChanged] as PELMETRACheckChangeEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        #endregion PELMETRACheckedGroupBox events

        #region IE2KEventNotifier members

        /// <summary>
        /// chkBox_CheckedChanged does its work only while _uiEvents.Enabled is true.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();

        private object _eventKeyPELMETRAEventOccurred = new object();

        public event PELMETRANotificationEventHandler PELMETRAEventOccurred { add { this.Events.AddHandler(_eventKeyPELMETRAEventOccurred, value); } remove { this.Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value); } }
        protected bool IsHookedPELMETRAEventOccurred() { return this.Events[_eventKeyPELMETRAEventOccurred] != null; }
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            PELMETRANotificationEventHandler handler = this.Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
            if (handler != null)
                handler(ySender, yArgs);
        }

        protected virtual void OnPELMETRAEventOccurred(PELMETRANotificationEventArgs yArgs) { RaisePELMETRAEventOccurred(this, yArgs); }

        /// <summary>
        /// Reports a value change with an empty message to whoever listens on PELMETRAEventOccurred.
        /// </summary>
        public void PELMETRASetDataChanged()
        {
            this.OnPELMETRAEventOccurred(new PELMETRANotificationEventArgs(this, PELMETRANotificationEventType.ControlValueChange, ""));
        }
        #endregion IE2KEventNotifier members
        #region PELMETRACheckedGroupBox own members

        /// <summary>
        /// While true, the change events fire only when the check state really differs from the
        /// stored one.
        /// </summary>
        private bool _notifyChangedOnly = true;
        private string _caption = "";

        private CheckBox chkBox;

        /// <summary>
        /// The state the group reports. It lags behind chkBox.Checked until chkBox_CheckedChanged
        /// copies it over, and that lag is how the handler tells a user toggle from a programmatic
        /// one.
        /// </summary>
        private bool _checked;

        private bool _readOnly;

        private bool _handleReadOnly;

        /// <summary>
        /// ReadOnly or not Checked, refreshed only in OnPELMETRAHandleReadOnlyChanged. It therefore
        /// keeps its last value, false at start, while AutoHandleReadOnly is off.
        /// </summary>
        private bool _readOnlyEffective;

        /// <summary>
        /// Each child's own read-only wish, kept apart from the group lock so it can be restored
        /// once the group is editable again. The caption check box never gets an entry.
        /// </summary>
        private HashtableEx<Control, bool> _htxWasReadOnly = new HashtableEx<Control, bool>();

        public PELMETRACheckedGroupBox()
        {
            InitializeComponent();
            chkBox.Click += new EventHandler(chkBox_Click);
            chkBox.CheckedChanged += new EventHandler(chkBox_CheckedChanged);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.chkBox = new CheckBox();
            this.SuspendLayout();
            // 
            // chkBox
            // 
            this.chkBox.AutoSize = true;
            this.chkBox.Location = new Point(8, 0);
            this.chkBox.Name = "chkBox";
            this.chkBox.Size = new Size(15, 14);
            this.chkBox.TabIndex = 0;
            this.Controls.Add(this.chkBox);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void chkBox_Click(object sender, EventArgs e)
        {
        }


        #region Events clean-up and surpress feedback-loop

        private void chkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                // Compares the box with the value stored before this change. A user click makes
                // them differ. The Checked setter has already stored the new value, so both agree,
                // and with NotifyChangedOnly on, no events are raised.
                bool _onlyWhenBitMaskHasChanged = chkBox.Checked != Checked;
                //-------------------
                _checked = chkBox.Checked;

                // Read-only state of the children is recomputed on every handled change, even when
                // the events below are suppressed.
                if (_handleReadOnly)
                    this.OnPELMETRAHandleReadOnlyChanged();

                //-------------------
                if (_onlyWhenBitMaskHasChanged || !_notifyChangedOnly)
                {
                    // The args carry the new state. PELMETRASetDataChanged then reports the change
                    // a second way through PELMETRAEventOccurred.
                    PELMETRACheckChangeEventArgs args = new PELMETRACheckChangeEventArgs(Checked);
                    RaisePELMETRACheckChanged(this, args);
                    //----
                    this.PELMETRASetDataChanged();
                }
            }
        }

        #endregion Events

        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool ReadOnly
        {
            get { return this._readOnly; }
            set { this.PELMETRASetReadOnly(value); }
        }

        /// <summary>
        /// Text is hidden from the designer; the visible caption is the check box text set through
        /// Caption.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool Checked
        {
            get
            {
                return this._checked;
            }
            set
            {
                // Storing _checked before touching chkBox makes the CheckedChanged that follows
                // see no difference. Read-only handling still runs there, but the change events
                // are raised only when NotifyChangedOnly is false.
                this._checked = value;

                this.chkBox.Checked = value;
            }
        }
        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue("")]
        public string Caption
        {
            get { return this._caption; }
            set
            {
                this._caption = value;
                this.chkBox.Text = value;
            }
        }

        /// <summary>
        /// Controls whether the Checked property (1) will only be published when the bitMask really has changed.
        /// In this case, the CheckChanged-Event publishes only real bit-changes while the CheckChanging-Event
        /// publishes alway when the user tries to toogle state.
        /// Example: Set ChkBox.Checked = whatever, doesn't change  Checked, because it has already been set
        /// through "Checked=whatever" by the user / controller.
        /// (2) Controls wether the EventDesk shall be notified only on real changes.
        /// </summary>
        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true)]
        public bool NotifyChangedOnly
        {
            get { return _notifyChangedOnly; }
            set { this._notifyChangedOnly = value; }
        }

        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(false)]
        public bool AutoHandleReadOnly
        {
            get { return this._handleReadOnly; }
            set { this._handleReadOnly = value; }
        }

        [Category("PELMETRACheckedGroupBox"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), ReadOnly(true)]
        public bool ReadOnlyEffective
        {
            get { return this._readOnlyEffective; }
        }

        #region ISupportInitialize Members

        void ISupportInitialize.BeginInit()
        {
        }

        /// <summary>
        /// EndInit runs after the designer has added the children, so the read-only snapshot sees
        /// them. The check box back color is then aligned with the group's effective back color.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            if (_handleReadOnly)
                this.InitializeReadOnlyStateList();

            chkBox.BackColor = PELMETRAColorHelpers.PELMETRABackColorEffective(this);
        }

        #endregion ISupportInitialize Members

        public void InitializeReadOnlyStateList()
        {
            _htxWasReadOnly.Clear();

            // Children whose IsReadOnly answer is Undefined get no entry and later follow the
            // group lock alone.
            foreach (Control c in this.Controls)
            {
                if (c != this.chkBox)
                {
                    ThreeState iniReadOnlyState = PELMETRAControlHelpers.IsReadOnly(c);
                    if (iniReadOnlyState != ThreeState.Undefined)
                        _htxWasReadOnly[c] = iniReadOnlyState == ThreeState.Yes;
                }
            }
        }

        /// <summary>
        /// Sets a child's own read-only wish; the group lock still wins. A child in Controls that
        /// has no entry yet gets one, except the caption check box.
        /// </summary>
        public void PELMETRASetReadOnly(Control c, bool yReadOnly)
        {
            if (c != this.chkBox && (_htxWasReadOnly.ContainsKey(c) || this.Controls.Contains(c)))
                _htxWasReadOnly[c] = yReadOnly;

            if (this.Controls.Contains(c))
            {
                // The check box follows only ReadOnly, so it can still be ticked while the group
                // is unchecked; other children also follow the Checked state. For example, with
                // the group unchecked, passing false still leaves the child read-only.
                bool readOnly = (c == this.chkBox ? _readOnly : _readOnlyEffective) || yReadOnly;
                PELMETRAControlHelpers.SetReadOnly(c, readOnly);
            }
        }

        /// <summary>
        /// oldReadOnly keeps the previous value, so the branch below runs only when ReadOnly was
        /// already true and is set to true again.
        /// </summary>
        public void PELMETRASetReadOnly(bool yReadOnly)
        {
            bool oldReadOnly = _readOnly;

            _readOnly = yReadOnly;

            // Without AutoHandleReadOnly only the flag is stored and no child is touched.
            if (_handleReadOnly)
            {
                if (oldReadOnly && _readOnly)
                {
                    // readonly to readonly means a re-initialzation of the effective readonly-values.
                    this.InitializeReadOnlyStateList();
                }

                this.OnPELMETRAHandleReadOnlyChanged();
            }
        }

        private void OnPELMETRAHandleReadOnlyChanged()
        {
            // Trace: ReadOnly false and Checked false give true, so every child but the check box
            // is locked. Checked true gives false, and each child falls back to its stored wish,
            // or to editable when it has none.
            _readOnlyEffective = this._readOnly || !this.Checked;
            foreach (Control c in this.Controls)
            {
                if (c == this.chkBox)
                {
                    PELMETRAControlHelpers.SetReadOnly(c, _readOnly);
                }
                else if (_htxWasReadOnly.ContainsKey(c))
                {
                    PELMETRAControlHelpers.SetReadOnly(c, _readOnlyEffective || _htxWasReadOnly[c]);
                }
                else
                {
                    PELMETRAControlHelpers.SetReadOnly(c, _readOnlyEffective);
                }
            }

            // The check box back color is refreshed after every read-only pass, the same way
            // EndInit sets it.
            chkBox.BackColor = PELMETRAColorHelpers.PELMETRABackColorEffective(this);
        }
    }
        #endregion
}
