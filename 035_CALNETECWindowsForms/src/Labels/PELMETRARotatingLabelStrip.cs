/*
 * A FlowLayoutPanel that hosts PELMETRARotatingLabels. It sizes the strip and its children from
 * DockDimensions according to Dock, colors the labels from the GUI layout set, and turns left
 * mouse clicks on any child into a single PELMETRALabelClicked event. Four color fields hold the
 * state shared by these paths: the constructor loads them from the current layout set,
 * PELMETRAAddLabel copies them onto each new label, and setting a color or reapplying the layout
 * set pushes them to every existing label. OnControlAdded and OnControlRemoved attach and detach
 * the click handler for each child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Container Control for arranged RotatingLabels. DockStyle has to be Left or Right.
    /// </summary>
    public class PELMETRARotatingLabelStrip : FlowLayoutPanel, IE2KGUILayoutSetAwareControl
    {
        #region EventDeclarations

        #region PELMETRALabelClicked

        /// <summary>
        /// Per-instance key into the inherited Events list, under which all PELMETRALabelClicked
        /// handlers are stored together.
        /// </summary>
        private object _eventKeyPELMETRALabelClicked = new object();

        /// <summary>
        /// OnPELMETRALabelClicked
        /// </summary>
        [Category("PELMETRALabelStrip")]
        public event PELMETRARotatingLabelStripEventHandler PELMETRALabelClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRALabelClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRALabelClicked, value); }
        }

        /// <summary>
        /// True when at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRALabelClicked()
        {
            return (Events[_eventKeyPELMETRALabelClicked] != null);
        }

        /// <summary>
        /// RaisePELMETRALabelClicked
        /// </summary>
        /// <param name="ySender"></param>
        /// <param name="yArgs"></param>
        private void RaisePELMETRALabelClicked(object ySender, PELMETRARotatingLabelStripEventArgs yArgs)
        {
            // Events returns the combined delegate of all handlers, or null when none are
            // attached; the cast keeps a null result null.
            PELMETRARotatingLabelStripEventHandler myEvent = Events[_eventKeyPELMETRALabelClicked] as PELMETRARotatingLabelStripEventHandler;
            if (myEvent != null)
            {
                myEvent(ySender, yArgs);
            }
        }
        #endregion

        #endregion

        #region IE2KLayoutSetAwareControlMembers
        /// <summary>
        /// Interface entry point; it passes no layout set, so the current global set is always
        /// used.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelStripLayoutSet yCS = null)
        {
            if (yCS == null)
            {
                // With no explicit set, the label-strip part of the current global layout set is
                // used.
                yCS = E2KGUILayout.CurrentSet.CommonColors.LabelStrips;
            }
            yCS.Strip.ApplyToControl(this);
            // Stores the four label colors before the next call pushes them, so existing and later
            // labels receive the same values.
            ApplyLayoutSet(yCS);
            // Without this step only labels added later would get the new colors; labels already
            // on the strip would keep the old ones.
            ApplyColorsToExistingControls();
        }

        protected void ApplyLayoutSet(PELMETRALabelStripLayoutSet yCS)
        {
            yCS.Strip.ApplyToControl(this);
            // Writes the fields directly instead of using the color properties, so the children
            // are not recolored once per color; the caller does that in one pass.
            _labelNormalColor = yCS.Labels.Normal;
            _labelOverColor = yCS.Labels.MouseOver;
            _labelDownColor = yCS.Labels.MouseDown;
            _labelSelectedColor = yCS.Labels.Selected;
        }

        protected void ApplyColorsToExistingControls()
        {
            // Called from color setters and layout refreshes that may run off the UI thread;
            // Invoke re-runs the method on the owning thread, and the return stops the original
            // call.
            if (this.InvokeRequired)
            {
                Invoke(new MethodInvoker(ApplyColorsToExistingControls));
                return;
            }
            // Non-rotating children are skipped by the as-cast and keep their own colors.
            foreach (Control myControl in this.Controls)
            {
                PELMETRARotatingLabel myLabel = myControl as PELMETRARotatingLabel;
                if (myLabel != null)
                {
                    myLabel.NormalColor = _labelNormalColor;
                    myLabel.MouseOverColor = _labelOverColor;
                    myLabel.MouseDownColor = _labelDownColor;
                    myLabel.SelectedColor = _labelSelectedColor;
                }
            }
        }
        #endregion

        #region DefaultGetters

        /// <summary>
        /// Has to be overwritten by subclasses that do not compute a basic default value
        /// </summary>
        /// <returns></returns>
        protected virtual Size GetDefaultDockDimensions()
        {
            // Must stay equal to the field initializer and the constructor assignment, because
            // ShouldSerializeDockDimensions compares against this value.
            return new Size(30, 30);
        }

        /// <summary>
        /// Has to be overwritten by subclasses that do not compute a basic default value
        /// </summary>
        /// <returns></returns>
        protected virtual Padding GetDefaultLabelMargin()
        {
            return new Padding(3);
        }

        #endregion

        #region Designer Properties DockDimensions, LabelMargin

        #region ComplexProperty DockDimensions
        private Size _dockDimensions = new Size(30, 30);

        /// <summary>
        /// The height or width to be applied on controls added or changed DockStyle.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("Legt fest, wie breit oder wie hoch der Strip sein soll, wenn er gedockt wird." +
                     "Default=(30,30). Vergiss die Size-Einstellung im gedockten Modus")]
        public Size DockDimensions
        {
            get { return _dockDimensions; }
            set { _dockDimensions = value; }
        }

        /// <summary>
        /// The designer finds ShouldSerialize and Reset methods by name. DockDimensions is written
        /// to generated code only when it differs from the default, for example (30,40) against
        /// (30,30).
        /// </summary>
        private bool ShouldSerializeDockDimensions()
        {
            return (DockDimensions != GetDefaultDockDimensions());
        }

        private void ResetDockDimensions()
        {
            DockDimensions = GetDefaultDockDimensions();
        }
        #endregion

        #region ComplexProperty LabelMargin
        /// <summary>
        /// Default Padding(3) on every side; it is reset through GetDefaultLabelMargin in the
        /// constructor.
        /// </summary>
        private Padding _labelMargin = new Padding(3);

        /// <summary>
        /// The spacing between controls added via APIs.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("Legt fest, wie die Labels im Flowlayout mit Margin gepadded (default == Padding(3), von Control) werden sollen")]
        public Padding LabelMargin
        {
            get { return _labelMargin; }
            // Changing the value later does not alter labels already added; it applies to labels
            // added afterwards.
            set { _labelMargin = value; }
        }

        private bool ShouldSerializeLabelMargin()
        {
            return (LabelMargin != GetDefaultLabelMargin());
        }

        private void ResetLabelMargin()
        {
            LabelMargin = GetDefaultLabelMargin();
        }

        #endregion

        #region SimpleColorProperties
        /// <summary>
        /// Only the normal color has a non-empty start value. The constructor replaces all four
        /// from the layout set anyway.
        /// </summary>
        private PELMETRAColorPair _labelNormalColor = new PELMETRAColorPair(SystemColors.WindowText, Color.Transparent);
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelNormalColor
        {
            get
            {
                return _labelNormalColor;
            }
            set
            {
                _labelNormalColor = value;
                // Each color setter immediately recolors every existing rotating label on the
                // strip.
                ApplyColorsToExistingControls();
            }
        }

        private PELMETRAColorPair _labelOverColor = PELMETRAColorPair.Empty;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelOverColor
        {
            get
            {
                return _labelOverColor;
            }
            set
            {
                _labelOverColor = value;
                ApplyColorsToExistingControls();
            }
        }

        private PELMETRAColorPair _labelDownColor = PELMETRAColorPair.Empty;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelDownColor
        {
            get
            {
                return _labelDownColor;
            }
            set
            {
                _labelDownColor = value;
                ApplyColorsToExistingControls();
            }
        }

        private PELMETRAColorPair _labelSelectedColor = PELMETRAColorPair.Empty;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelSelectedColor
        {
            get
            {
                return _labelSelectedColor;
            }
            set
            {
                _labelSelectedColor = value;
                ApplyColorsToExistingControls();
            }
        }

        #endregion
        #endregion

        #region Custom Indexer

        /// <summary>
        /// Access to all underlying labels by their name.
        /// </summary>
        public PELMETRARotatingLabel this[string yName]
        {
            get
            {
                // Returns null both when no control has this name and when the named control is
                // not a PELMETRARotatingLabel.
                return this.Controls[yName] as PELMETRARotatingLabel;
            }
        }

        /// <summary>
        /// Number of Controls
        /// </summary>
        public int ControlsCount
        {
            get
            {
                // Counts every child control, including any that are not rotating labels.
                return this.Controls.Count;
            }
        }

        #endregion

        #region ConstructorSectionAPIMethods

        public PELMETRARotatingLabelStrip()
        {
            // Runs first so the tooltip component exists before anything can add labels.
            InitializeComponent();
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Both go through the virtual getters, so subclass defaults are applied during
            // construction.
            DockDimensions = GetDefaultDockDimensions();
            LabelMargin = GetDefaultLabelMargin();
            // Colors are loaded from the layout set at construction, so labels added later receive
            // them in PELMETRAAddLabel.
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }

        /// <summary>
        /// Returns an array copy, so callers can add or remove controls while iterating the result;
        /// children that are not rotating labels are left out.
        /// </summary>
        public IEnumerable<PELMETRARotatingLabel> GetLabels()
        {
            List<PELMETRARotatingLabel> myLabels = new List<PELMETRARotatingLabel>();
            foreach (Control myControl in this.Controls)
            {
                if (myControl is PELMETRARotatingLabel)
                {
                    myLabels.Add(myControl as PELMETRARotatingLabel);
                }
            }
            return myLabels.ToArray();
        }

        /// <summary>
        /// Builds a label with strip defaults and hands it to the overload below, which applies the
        /// tooltip, margin and colors and then adds it.
        /// </summary>
        public PELMETRARotatingLabel PELMETRAAddLabel(string yName, string yText, string yImageKeyName, string yToolTipText, object yTag)
        {
            PELMETRARotatingLabel myLabel = new PELMETRARotatingLabel();
            myLabel.EnableMouseHighLighting = true;
            myLabel.AutoLenght = true;
            myLabel.TextAlign = ContentAlignment.MiddleLeft;
            // With Top, Bottom or None docking, OnControlAdded replaces this height with
            // DockDimensions.Height; with Left or Right it sets the width instead, so 100 stays as
            // the starting height.
            myLabel.Height = 100;
            myLabel.Height = 100;
            myLabel.Name = yName;
            myLabel.Text = yText;
            myLabel.ImageKeyName = yImageKeyName;
            myLabel.ToolTipText = yToolTipText;
            // The other overload repeats this margin check, so labels built elsewhere get the
            // strip margin as well.
            if (myLabel.Margin != this.LabelMargin)
            {
                myLabel.Margin = this.LabelMargin;
            }
            myLabel.Tag = yTag;
            return this.PELMETRAAddLabel(myLabel);
        }

        public PELMETRARotatingLabel PELMETRAAddLabel(PELMETRARotatingLabel yLabel)
        {
            // Registers the label's ToolTipText with the strip's own tooltip component, which the
            // strip disposes along with its components.
            this.toolTip.SetToolTipText(yLabel, yLabel.ToolTipText);
            if (yLabel.Margin != this.LabelMargin)
            {
                yLabel.Margin = this.LabelMargin;
            }
            // Colors are copied at add time, so a label added after a layout change gets the
            // current values.
            yLabel.NormalColor = _labelNormalColor;
            yLabel.MouseOverColor = _labelOverColor;
            yLabel.MouseDownColor = _labelDownColor;
            yLabel.SelectedColor = _labelSelectedColor;
            // Adding raises OnControlAdded, which sizes the label from DockDimensions and hooks
            // the click handler.
            this.Controls.Add(yLabel);
            return yLabel;
        }

        /// <summary>
        /// Just for compatibility.
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <param name="yImageKeyName"></param>
        /// <param name="yToolTipText"></param>
        /// <returns></returns>
        public PELMETRARotatingLabel PELMETRAAddLabel(string yName, string yText, string yImageKeyName, string yToolTipText)
        {
            return this.PELMETRAAddLabel(yName, yText, yImageKeyName, yToolTipText, null);
        }

        /// <summary>
        /// Just for compatibility.
        /// </summary>
        /// <param name="yName"></param>
        /// <param name="yText"></param>
        /// <returns></returns>
        public PELMETRARotatingLabel PELMETRAAddLabel(string yName, string yText)
        {
            // Image key and tooltip become empty strings and Tag becomes null.
            return this.PELMETRAAddLabel(yName, yText, "", "", null);
        }

        /// <summary>
        /// Uses case-sensitive string equality on Name. Every label with a matching name is
        /// selected and all others are deselected, so a name that matches nothing clears the whole
        /// selection.
        /// </summary>
        public void SingleSelectLabel(string yName)
        {
            foreach (var myLabel in GetLabels())
            {
                myLabel.Selected = myLabel.Name == yName;
            }
        }

        #endregion

        #region ConstructorProcecures

        private System.ComponentModel.IContainer components;
        private PELMETRAToolTip toolTip;

        /// <summary>
        /// The container owns the tooltip, so disposing the container in Dispose also disposes the
        /// tooltip.
        /// </summary>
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

        #region OnChangedSection

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Sizes only the dimension the strip controls. Example: docked Left with
            // DockDimensions (30,40) gives the new child width 30; docked Top or undocked gives
            // height 40; Fill leaves the child as it is.
            if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right)
            {
                e.Control.Width = _dockDimensions.Width;
            }
            else if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
            {
                e.Control.Height = _dockDimensions.Height;
            }
            else if (this.Dock == DockStyle.None)
            {
                e.Control.Height = _dockDimensions.Height;
            }
            //has to be private cause otherwise designer magic will be broken!
            //might be to ugly but works and does not impact designer experience.
            e.Control.Click += Control_Click;
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Detaches the handler so a removed control no longer raises the strip's click event.
            e.Control.Click -= Control_Click;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // On an ordinary resize only the strip's own dimension is reset; children are left
            // alone.
            this.ApplyDockStyle(false);
        }

        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            // A dock change also resizes every child to match the strip.
            this.ApplyDockStyle(true);
        }

        /// <summary>
        /// Example: Dock changes to Top with DockDimensions (30,40), so the strip height becomes 40
        /// and each child's height becomes 40. Setting the strip size raises OnSizeChanged again,
        /// but that re-entrant call assigns the same value and does not resize children.
        /// </summary>
        private void ApplyDockStyle(bool yDockChange)
        {
            try
            {
                // SuspendLayout is paired with ResumeLayout in finally, so layout resumes even if
                // resizing a child throws.
                this.SuspendLayout();
                if (this.Dock == DockStyle.Left || this.Dock == DockStyle.Right)
                {
                    //take ownership of width.
                    this.Width = _dockDimensions.Width;
                    if (yDockChange)
                    {
                        foreach (var control in this.Controls)
                        {
                            ((Control)control).Width = this.Width;
                        }
                    }
                }
                else if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
                {
                    //take ownership of height.
                    this.Height = _dockDimensions.Height;
                    if (yDockChange)
                    {
                        foreach (var control in this.Controls)
                        {
                            ((Control)control).Height = this.Height;
                        }
                    }
                }
                else if (this.Dock == DockStyle.None)
                {
                    //take ownership of height.
                    this.Height = _dockDimensions.Height;
                    if (yDockChange)
                    {
                        foreach (var control in this.Controls)
                        {
                            ((Control)control).Height = this.Height;
                        }
                    }
                }
                else if (this.Dock == DockStyle.Fill)
                {
                    //do nothing do not interfere
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        private void Control_Click(object sender, EventArgs e)
        {
            // Control.Click carries MouseEventArgs only when it comes from the mouse. Other clicks
            // fail one of the checks below and raise nothing.
            MouseEventArgs Args = e as MouseEventArgs;
            Control myControl = sender as Control;
            if (myControl != null && Args != null)
            {
                if (Args.Button == MouseButtons.Left)
                {
                    // Label is null when the clicked control is not a PELMETRARotatingLabel; Name
                    // and Tag are still filled in.
                    var myEventArgs = new PELMETRARotatingLabelStripEventArgs(myControl.Name, myControl.Tag, myControl as PELMETRARotatingLabel);
                    // The strip, not the clicked label, is passed as sender; the label is reached
                    // through the event args.
                    this.RaisePELMETRALabelClicked(this, myEventArgs);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Carries the name, tag and label of the clicked child; the values are fixed at construction.
    /// </summary>
    [Serializable]
    public class PELMETRARotatingLabelStripEventArgs : EventArgs
    {
        private object _tag;
        private PELMETRARotatingLabel _label;
        private string _name = "";

        public PELMETRARotatingLabelStripEventArgs(string yName, object yTag, PELMETRARotatingLabel yLabel = null)
        {
            // Overwrites the empty-string initializer, so a null name argument gives a null Name.
            _name = yName;
            _tag = yTag;
            _label = yLabel;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public object Tag
        {
            get
            {
                return _tag;
            }
        }

        public PELMETRARotatingLabel Label
        {
            get
            {
                return _label;
            }
        }
    }
}
