/*
 * Combines a date drop-down and a time drop-down into one control that edits a single DateTime.
 * Setting DateValue splits the value into a date part for dddDatum and a time-of-day part for
 * tddTime. When either child reports a change, its handler rebuilds the stored value from both
 * children and raises DateValueChanged with a combined "date time" text. ReadOnly and the
 * mouse-wheel setting are pushed to both children, and notification events from either child are
 * re-raised with this control as sender. Two design-time classes copy the baseline snap line of an
 * inner control onto the outer control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;

using System.Windows.Forms;
using System.Windows.Forms.Design;

using CALNETEC.Common;
using CALNETEC.Windows.Forms;




namespace CALNETEC.Windows.Forms.DropDowns
{
    /// <summary>
    /// Attaches the designer defined further down, so the forms designer offers the date part's
    /// text baseline as a snap line for the whole composite.
    /// </summary>
    [Designer(typeof(PELMETRADateTimeDropDownDesigner), typeof(System.ComponentModel.Design.IDesigner))]
    public class PELMETRADateTimeDropDown : PELMETRAUserControl, IChangedNotifier, IE2KEventNotifier, IReadOnlyControllable
    {
        #region " E V E N T S "

        /// <summary>
        /// Each event keeps its handlers in the inherited Events list under its own private key
        /// object, so a control with no subscribers stores no delegate for that event.
        /// </summary>
        private object _eventKeyReadOnlyChanged = new object();
        [Category("PELMETRADateTimeDropDown")]
        public event EventHandler ReadOnlyChanged
        {
            add => Events.AddHandler(_eventKeyReadOnlyChanged, value);
            remove => Events.RemoveHandler(_eventKeyReadOnlyChanged, value);
        }
        /// <summary>
        /// Lets derived classes skip work when nobody listens; returns true as soon as at least one
        /// handler is registered under the key.
        /// </summary>
        protected bool IsHookedReadOnlyChanged()
        {
            return Events[_eventKeyReadOnlyChanged] != null;
        }
        /// <summary>
        /// The pattern match on the stored delegate makes this a no-op when no handler is
        /// registered, so callers need no null check.
        /// </summary>
        private void RaiseReadOnlyChanged(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyReadOnlyChanged] is EventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// Key for DateValueChanged, which both child change handlers raise after recomputing the
        /// combined value.
        /// </summary>
        private object _eventKeyDateValueChanged = new object();
        [Category("PELMETRADateTimeDropDown")]
        public event DateValueEventHandler DateValueChanged
        {
            add => Events.AddHandler(_eventKeyDateValueChanged, value);
            remove => Events.RemoveHandler(_eventKeyDateValueChanged, value);
        }
        protected bool IsHookedDateValueChanged()
        {
            return Events[_eventKeyDateValueChanged] != null;
        }
        /// <summary>
        /// Invokes every subscribed handler synchronously on the calling thread, in subscription
        /// order, through the multicast delegate.
        /// </summary>
        private void RaiseDateValueChanged(object ySender, DateValueEventArgs yArgs)
        {
            if (Events[_eventKeyDateValueChanged] is DateValueEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }


        /// <summary>
        /// Key for the notification event declared for IChangedNotifier; handlers are stored and
        /// removed like the other events.
        /// </summary>
        private object _eventKeyChangedNotification = new object();
        public event EventHandler ChangedNotification
        {
            add => Events.AddHandler(_eventKeyChangedNotification, value);
            remove => Events.RemoveHandler(_eventKeyChangedNotification, value);
        }
        protected bool IsHookedChangedNotification()
        {
            return Events[_eventKeyChangedNotification] != null;
        }
        private void RaiseChangedNotification(object ySender, EventArgs yArgs)
        {
            if (Events[_eventKeyChangedNotification] is EventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }


        /// <summary>
        /// Key for the event that forwards PELMETRA notifications coming from either child
        /// drop-down.
        /// </summary>
        private object _eventKeyPELMETRAEventOccurred = new object();
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add => Events.AddHandler(_eventKeyPELMETRAEventOccurred, value);
            remove => Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value);
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return Events[_eventKeyPELMETRAEventOccurred] != null;
        }
        /// <summary>
        /// Passes the child's event args through unchanged; only the sender is replaced by the two
        /// forwarding handlers.
        /// </summary>
        private void RaisePELMETRAEventOccurred(object ySender, PELMETRANotificationEventArgs yArgs)
        {
            if (Events[_eventKeyPELMETRAEventOccurred] is PELMETRANotificationEventHandler eh)
            {
                eh(ySender, yArgs);
            }
        }
        #endregion


        /// <summary>
        /// Cached read-only state; InternSetReadOnly compares against it to decide whether
        /// ReadOnlyChanged fires.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Holds the combined date and time; it stays at DateTime.MinValue until DateValue is set
        /// or a child reports a change.
        /// </summary>
        private DateTime _dateValue = DateTime.MinValue;

        /// <summary>
        /// Container field used only by Dispose, which skips it while it is null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private PELMETRADateDropDown dddDatum;
        private PELMETRATimeDropDown tddTime;


        /// <summary>
        /// Hidden from the property grid and from designer serialization, so the value is set only
        /// at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime DateValue
        {
            get => _dateValue;
            set
            {
                // The cached value is stored first, then split: the date part goes to the date
                // drop-down and the time of day to the time drop-down. This setter raises no event
                // itself.
                _dateValue = value;

                DateDropDown.DateValue = value.Date;
                TimeDropDown.TimeValue = value.TimeOfDay;
            }
        }

        /// <summary>
        /// Shown in the designer with a default of false, so only a true value is written into the
        /// serialized form code.
        /// </summary>
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ReadOnly
        {
            get => _readOnly;
            set => InternSetReadOnly(value);
        }
        /// <summary>
        /// Applies the read-only state to the composite and both children, and raises
        /// ReadOnlyChanged only when the value actually changes.
        /// </summary>
        private void InternSetReadOnly(bool yNewReadOnly)
        {
            // When InvokeOnlyIfRequired returns true this call returns at once and the lambda
            // re-enters this method; otherwise the body below runs on the current thread.
            if (this.InvokeOnlyIfRequired(() =>
                                          {
                                              this.InternSetReadOnly(yNewReadOnly);
                                          }))
            {
                return;
            }

            // Compared before the field is overwritten; setting the same value again still pushes
            // it to both children but raises no event.
            var sendEvent = (yNewReadOnly != _readOnly);

            _readOnly = yNewReadOnly;
            // Both children always get the state, even when it is unchanged, which keeps them in
            // step with the composite.
            DateDropDown.ReadOnly = _readOnly;
            TimeDropDown.ReadOnly = _readOnly;

            if (sendEvent)
            {
                OnReadOnlyChanged();
            }
        }

        /// <summary>
        /// Hidden from the designer; reads come only from the date drop-down, while writes go to
        /// both children.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PELMETRAMouseWheelSelectionOnlyFocused
        {
            get => DateDropDown.PELMETRAMouseWheelSelectionOnlyFocused;
            set
            {
                DateDropDown.PELMETRAMouseWheelSelectionOnlyFocused = value;
                TimeDropDown.PELMETRAMouseWheelSelectionOnlyFocused = value;
            }
        }


        /// <summary>
        /// Virtual hook so derived controls can react to a read-only change or suppress the event
        /// by not calling the base.
        /// </summary>
        protected virtual void OnReadOnlyChanged()
        {
            RaiseReadOnlyChanged(this, EventArgs.Empty);
        }

        #region " C O N S T R U C T O R "

        /// <summary>
        /// InitializeComponent must run first because it creates dddDatum and tddTime; before that
        /// both fields are null.
        /// </summary>
        public PELMETRADateTimeDropDown()
        {
            this.InitializeComponent();

            // Turns off the weekday display on the date part, presumably to leave room for the
            // time part beside it.
            dddDatum.ShowDayOfWeek = false;
        }

        #endregion

        /// <summary>
        /// Exposes the inner date drop-down so callers and the designer can set its own properties
        /// directly.
        /// </summary>
        [Browsable(true)]
        [Category("PELMETRADateTimeDropDown")]
        public PELMETRADateDropDown DateDropDown
        {
            get => dddDatum;
        }

        /// <summary>
        /// Exposes the inner time drop-down for the same reason as DateDropDown.
        /// </summary>
        [Browsable(true)]
        [Category("PELMETRADateTimeDropDown")]
        public PELMETRATimeDropDown TimeDropDown
        {
            get => tddTime;
        }





        /// <summary>
        /// Locks the composite to a fixed size whatever size a caller sets. Example: minimum widths
        /// of 100 and 70 give a width of 170 and the height of the date drop-down.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            // The guard covers calls that arrive before InitializeComponent has created the
            // children.
            if (dddDatum != null && tddTime != null)
            {
                // Setting Height and Width here can raise OnSizeChanged again; on that second pass
                // the values already match, so the size stays the same.
                this.Height = dddDatum.Height;

                this.Width = dddDatum.MinimumSize.Width + tddTime.MinimumSize.Width;
            }
        }




        #region " E V E N T   H A N D L I N G "

        /// <summary>
        /// Re-raises the date drop-down's notification with this control as sender, so subscribers
        /// see only the composite.
        /// </summary>
        private void dddDatum_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            this.RaisePELMETRAEventOccurred(this, e);
        }
        /// <summary>
        /// Same forwarding for the time drop-down, so one subscription on the composite covers both
        /// children.
        /// </summary>
        private void tddTime_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            this.RaisePELMETRAEventOccurred(this, e);
        }



        /// <summary>
        /// Rebuilds the combined value from both children, not from the event args. Example: a date
        /// at midnight plus a time value of 14:30 gives that day at 14:30.
        /// </summary>
        private void dddDatum_DateValueChanged(object sender, DateValueEventArgs e)
        {
            _dateValue = DateDropDown.DateValue.Add(TimeDropDown.TimeValue);

            // The text passed along joins the formatted date and the formatted time with a single
            // space.
            RaiseDateValueChanged(this, new DateValueEventArgs(_dateValue,
                                                               DateDropDown.GetSelectedDateFormatted() + " " +
                                                               TimeDropDown.TimeFormatted));
        }
        /// <summary>
        /// Mirrors the date handler: a change to the time alone also rebuilds the full value and
        /// raises DateValueChanged.
        /// </summary>
        private void tddTime_TimeValueChanged(object sender, TimeValueEventArgs e)
        {
            _dateValue = DateDropDown.DateValue.Add(TimeDropDown.TimeValue);

            RaiseDateValueChanged(this, new DateValueEventArgs(_dateValue,
                                                               DateDropDown.GetSelectedDateFormatted() + " " +
                                                               TimeDropDown.TimeFormatted));
        }


        #endregion




        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from a finalizer;
            // base.Dispose then releases the control and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region " C O M P O N E N T   D E S I G N E R "

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor verändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.dddDatum = new CALNETEC.Windows.Forms.DropDowns.PELMETRADateDropDown();
            this.tddTime = new CALNETEC.Windows.Forms.DropDowns.PELMETRATimeDropDown();

            ((System.ComponentModel.ISupportInitialize)(this.dddDatum)).BeginInit();
            this.SuspendLayout();
            // 
            // dddDatum
            // 
            this.dddDatum.Dock = System.Windows.Forms.DockStyle.Top;
            this.dddDatum.Location = new System.Drawing.Point(0, 0);
            this.dddDatum.MinimumSize = new System.Drawing.Size(100, 21);
            this.dddDatum.Name = "dddDatum";
            this.dddDatum.Size = new System.Drawing.Size(100, 21);
            this.dddDatum.TabIndex = 0;
            this.dddDatum.DateValueChanged += new CALNETEC.Windows.Forms.DropDowns.DateValueEventHandler(this.dddDatum_DateValueChanged);
            this.dddDatum.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(dddDatum_PELMETRAEventOccurred);
            // 
            // tddTime
            // 
            this.tddTime.Dock = System.Windows.Forms.DockStyle.Right;
            this.tddTime.Location = new System.Drawing.Point(98, 0);
            this.tddTime.MinimumSize = new System.Drawing.Size(70, 21);
            this.tddTime.Name = "tddTime";
            this.tddTime.Size = new System.Drawing.Size(70, 21);
            this.tddTime.TabIndex = 1;
            this.tddTime.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(tddTime_PELMETRAEventOccurred);
            this.tddTime.TimeValueChanged += new CALNETEC.Windows.Forms.DropDowns.TimeValueEventHandler(this.tddTime_TimeValueChanged);
            // 
            // PELMETRADateTimeDropDown
            // 
            this.Controls.Add(this.dddDatum);
            this.Controls.Add(this.tddTime);
            this.Name = "PELMETRADateTimeDropDown";
            this.Size = new System.Drawing.Size(168, 21);

            ((System.ComponentModel.ISupportInitialize)(this.dddDatum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

    }




    /// <summary>
    /// Design-time helper that adds the date drop-down's baseline snap line to the composite, so
    /// the whole control lines up with labels on the same text baseline.
    /// </summary>
    internal class PELMETRADateTimeDropDownDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public override IList SnapLines
        {
            get
            {
                // The designer's default snap lines form the base list; any extra lines are
                // appended to it.
                var result = base.SnapLines;
                try
                {
                    if (this.Component is PELMETRADateTimeDropDown uc)
                    {
                        if (uc.DateDropDown != null)
                        {
                            // A temporary designer is created for the inner date drop-down to read
                            // its snap lines; the using block disposes it afterwards.
                            var myDesigner = TypeDescriptor.CreateDesigner(uc.DateDropDown, typeof(IDesigner));
                            if (myDesigner != null)
                            {
                                using (myDesigner)
                                {
                                    // The temporary designer must be initialized with its
                                    // component before its SnapLines property can be read.
                                    myDesigner.Initialize(uc.DateDropDown);
                                    try
                                    {
                                        if (myDesigner is ControlDesigner myControlDesigner)
                                        {
                                            var myList = myControlDesigner.SnapLines;

                                            if (myList != null)
                                            {
                                                foreach (System.Windows.Forms.Design.Behavior.SnapLine mySnap in myList)
                                                {
                                                    // Only baseline lines are copied, because the
                                                    // composite's own edges already come from the base
                                                    // list.
                                                    if (mySnap.SnapLineType ==
                                                        System.Windows.Forms.Design.Behavior.SnapLineType.Baseline)
                                                    {
                                                        // A child's offset is relative to that child; the
                                                        // switch shifts it into the composite's coordinates.
                                                        // Example: baseline 15 in a child at Top 0 stays 15.
                                                        var myOffset = mySnap.Offset;

                                                        switch (mySnap.SnapLineType)
                                                        {
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Baseline:
                                                                myOffset += uc.DateDropDown.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Bottom:
                                                                myOffset += uc.DateDropDown.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Horizontal:
                                                                myOffset += uc.DateDropDown.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Left:
                                                                myOffset += uc.DateDropDown.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Right:
                                                                myOffset += uc.DateDropDown.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Top:
                                                                myOffset += uc.DateDropDown.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Vertical:
                                                                myOffset += uc.DateDropDown.Left;
                                                                break;
                                                        }

                                                        // A new snap line is built with the shifted offset,
                                                        // while type, filter and priority are kept from the
                                                        // source line.
                                                        var mySnapLine =
                                                            new System.Windows.Forms.Design.Behavior.SnapLine(
                                                                                                              mySnap.SnapLineType,
                                                                                                              myOffset,
                                                                                                              mySnap.Filter,
                                                                                                              mySnap.Priority);

                                                        // Appended to the base list, so the composite offers
                                                        // its edge lines plus the inner baseline.
                                                        result.Add(mySnapLine);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Any exception while reading the inner snap lines is swallowed, so the designer
                // always gets at least the base list.
                return result;
            }
        }
    }

    /// <summary>
    /// Same snap-line logic for the time drop-down, taking the baseline from its inner native combo
    /// box.
    /// </summary>
    internal class PELMETRATimeDropDownDesigner : System.Windows.Forms.Design.ControlDesigner
    {
        public override IList SnapLines
        {
            get
            {
                var result = base.SnapLines;
                try
                {
                    if (this.Component is PELMETRATimeDropDown uc)
                    {
                        // The inner combo box is the source of the baseline because it holds the
                        // visible text of the time drop-down.
                        if (uc.NativeComboBox != null)
                        {
                            var myDesigner = TypeDescriptor.CreateDesigner(uc.NativeComboBox, typeof(IDesigner));
                            if (myDesigner != null)
                            {
                                using (myDesigner)
                                {
                                    myDesigner.Initialize(uc.NativeComboBox);
                                    try
                                    {
                                        if (myDesigner is ControlDesigner myControlDesigner)
                                        {
                                            var myList = myControlDesigner.SnapLines;

                                            if (myList != null)
                                            {
                                                foreach (System.Windows.Forms.Design.Behavior.SnapLine mySnap in myList)
                                                {
                                                    if (mySnap.SnapLineType ==
                                                        System.Windows.Forms.Design.Behavior.SnapLineType.Baseline)
                                                    {
                                                        // Shifted by the combo box's position inside the
                                                        // time drop-down. Example: a baseline of 14 in a
                                                        // combo box at Top 2 becomes 16.
                                                        var myOffset = mySnap.Offset;

                                                        switch (mySnap.SnapLineType)
                                                        {
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Baseline:
                                                                myOffset += uc.NativeComboBox.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Bottom:
                                                                myOffset += uc.NativeComboBox.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Horizontal:
                                                                myOffset += uc.NativeComboBox.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Left:
                                                                myOffset += uc.NativeComboBox.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Right:
                                                                myOffset += uc.NativeComboBox.Left;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Top:
                                                                myOffset += uc.NativeComboBox.Top;
                                                                break;
                                                            case System.Windows.Forms.Design.Behavior.SnapLineType.Vertical:
                                                                myOffset += uc.NativeComboBox.Left;
                                                                break;
                                                        }

                                                        var mySnapLine =
                                                            new System.Windows.Forms.Design.Behavior.SnapLine(
                                                                                                              mySnap.SnapLineType,
                                                                                                              myOffset,
                                                                                                              mySnap.Filter,
                                                                                                              mySnap.Priority);

                                                        // Appended to the time drop-down's own snap lines in
                                                        // the same way as in the date-time designer.
                                                        result.Add(mySnapLine);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }

                // Returns the base lines unchanged when the control is not a time drop-down, has
                // no combo box, or an error occurs.
                return result;
            }
        }
    }


}
