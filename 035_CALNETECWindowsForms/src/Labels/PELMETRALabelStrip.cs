/*
 * Hosts a row of docked label controls and keeps their colours, layout and selection in step with
 * the strip. Colours come from the current global layout set and are stored in fields. They are
 * pushed to existing labels whenever a colour property changes, and copied onto each label added
 * later. Every add helper creates a label, through the factory or a caller-supplied instance, and
 * most finish in PELMETRAAddLabel(PELMETRALabel, alignment), which applies tooltip, colours, dock,
 * layout and z-order. Child Click events are hooked on add and unhooked on remove, and a left
 * click is re-raised as PELMETRALabelClicked. Dock changes resize the strip from DockDimensions
 * and can rotate the labels, and AutoWidth recomputes the width whenever children or Width change.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.ToolTips;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Labels
{
    public class PELMETRALabelStrip : Panels.PELMETRAPanel, IE2KGUILayoutSetAwareControl, CALNETEC.Windows.Forms.ToolTips.IE2KToolTipProvider
    {
        /// <summary>
        /// Default Name given to the label created by PELMETRAAddLabelTopMost; callers can pass a
        /// different name.
        /// </summary>
        public const string NAME_TOPMOST = "TOPMOST";
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Created in InitializeComponent and owned by the components container, so Dispose(true)
        /// releases it; every add path writes tooltip text for the new child through it.
        /// </summary>
        private PELMETRAToolTip toolTip;


        /// <summary>
        /// Per-instance key object for the Events handler list; handlers are stored and looked up
        /// by the identity of this object.
        /// </summary>
        private object _eventKeyPELMETRALabelClicked = new object();
        [Category("PELMETRALabelStrip")]
        public event PELMETRALabelStripEventHandler PELMETRALabelClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRALabelClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRALabelClicked, value); }
        }

        /// <summary>
        /// True when at least one handler is attached, so subclasses can skip building event args
        /// that nobody will receive.
        /// </summary>
        protected bool IsHookedPELMETRALabelClicked()
        {
            return this.Events[_eventKeyPELMETRALabelClicked] != null;
        }

        /// <summary>
        /// The Events list holds the combined delegate for the key; it is null when no handler is
        /// attached, in which case nothing is invoked.
        /// </summary>
        private void RaisePELMETRALabelClicked(object ySender, PELMETRALabelStripEventArgs yArgs)
        {
            var handler = (PELMETRALabelStripEventHandler)this.Events[_eventKeyPELMETRALabelClicked];
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        /// <summary>
        /// Maps a strip alignment to a DockStyle: Left to Left, Right to Right, Stretch to Fill,
        /// and any other value, None included, to Left.
        /// </summary>
        public static DockStyle GetDockStyleFromAligment(PELMETRALabelStripAlignment yAlign)
        {
            switch (yAlign)
            {
                case PELMETRALabelStripAlignment.Left:
                    return DockStyle.Left;
                case PELMETRALabelStripAlignment.Right:
                    return DockStyle.Right;
                case PELMETRALabelStripAlignment.Stretch:
                    return DockStyle.Fill;
                default:
                    return DockStyle.Left;
            }
        }

        /// <summary>
        /// Starting colours used until a layout set is applied; the constructor already replaces
        /// all of them except the separator colour, which ApplyLayoutSet never touches and which
        /// stays Gainsboro unless LabelSeparatorColor is set.
        /// </summary>
        private PELMETRAColorPair _labelNormalColor = new PELMETRAColorPair(SystemColors.WindowText, Color.Transparent);
        private PELMETRAColorPair _labelOverColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _labelDownColor = PELMETRAColorPair.Empty;
        private PELMETRAColorPair _labelSelectedColor = PELMETRAColorPair.Empty;
        private Color _labelBorderColor = Color.Gainsboro;
        private Color _labelSeparatorColor = Color.Gainsboro;

        /// <summary>
        /// Interface entry point; it forwards to the virtual method so subclasses can change what a
        /// refresh does.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Reads the label strip colours of the globally current layout set; the refresh type
            // argument is not used in this base implementation.
            PELMETRALabelStripLayoutSet yControlSet = E2KGUILayout.CurrentSet.CommonColors.LabelStrips;
            ApplyLayoutSet(yControlSet);
            ApplyColorsToExistingControls();
        }

        /// <summary>
        /// Applies the strip's own settings to this control first, then stores the label colours in
        /// the fields directly, bypassing the property setters so existing labels are not repainted
        /// once per colour.
        /// </summary>
        protected void ApplyLayoutSet(PELMETRALabelStripLayoutSet yCS)
        {
            yCS.Strip.ApplyToControl(this);
            _labelNormalColor = yCS.Labels.Normal;
            _labelOverColor = yCS.Labels.MouseOver;
            _labelDownColor = yCS.Labels.MouseDown;
            _labelSelectedColor = yCS.Labels.Selected;
            _labelBorderColor = yCS.Labels.Borders;
        }

        protected internal void ApplyColorsToExistingControls()
        {
            // When the helper reports that it handled the call, this call returns at once; the
            // lambda re-enters this method, and that second call runs the loop.
            if (this.InvokeOnlyIfRequired(() => ApplyColorsToExistingControls())) return;

            // Only PELMETRALabel children receive the colours; other controls added through
            // PELMETRAAddControl are left as they are.
            foreach (var yChild in Controls)
            {
                var yChildLabel = yChild as Labels.PELMETRALabel;
                if (yChildLabel != null)
                {
                    yChildLabel.NormalColor = LabelNormalColor;
                    yChildLabel.MouseOverColor = LabelOverColor;
                    yChildLabel.MouseDownColor = LabelDownColor;
                    yChildLabel.SelectedColor = LabelSelectedColor;
                    yChildLabel.BorderColor = LabelBorderColor;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// yChanged is a flag set: only the properties whose flag is present are copied from
        /// LabelsLayout. For example, Padding | Borders copies padding and borders and leaves image
        /// size, margins and highlighting unchanged.
        /// </summary>
        protected internal void ApplyLabelLayoutToExistingControls(PELMETRALabelStripLabelsLayoutProperty yChanged)
        {
            if (this.InvokeOnlyIfRequired(() => ApplyLabelLayoutToExistingControls(yChanged))) return;
            foreach (var yChild in Controls)
            {
                var yChildLabel = yChild as PELMETRALabel;
                if(yChildLabel!=null)
                {
                    if(yChanged.HasFlag(PELMETRALabelStripLabelsLayoutProperty.Padding))
                    {
                        yChildLabel.Padding = LabelsLayout.LabelPadding;
                    }
                    if (yChanged.HasFlag(PELMETRALabelStripLabelsLayoutProperty.PreferLargeImage))
                    {
                        yChildLabel.PreferLargeImage = LabelsLayout.PreferLargeImage;
                    }
                    if (yChanged.HasFlag(PELMETRALabelStripLabelsLayoutProperty.Borders))
                    {
                        // Flat labels keep their own border style, which PELMETRAAddFlatLabel sets
                        // to None.
                        if (!(yChild is PELMETRAFlatLabel))
                        {
                            yChildLabel.Borders = LabelsLayout.Borders;
                        }
                    }
                    if (yChanged.HasFlag(PELMETRALabelStripLabelsLayoutProperty.BorderMargin))
                    {
                        yChildLabel.BorderMargin = LabelsLayout.BorderMargin;
                    }
                    if (yChanged.HasFlag(PELMETRALabelStripLabelsLayoutProperty.BorderHighLighting))
                    {
                        yChildLabel.UseBorderHighLighting = LabelsLayout.BorderHighLighting;
                    }
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Looks the child up by Name and returns null when no child has that name or when the
        /// child is not a PELMETRALabel.
        /// </summary>
        public PELMETRALabel this[string yName]
        {
            get
            {
                return Controls[yName] as PELMETRALabel;
            }
        }
        public int ControlsCount => Controls.Count;
        /// <summary>
        /// Removes and disposes every child except those listed in yExcept; with no arguments every
        /// child goes. Layout stays suspended during the loop, and the finally block resumes it
        /// even if a removal or dispose throws.
        /// </summary>
        public void PELMETRAClearAndDisposeControls(params Control[] yExcept)
        {
            if (this.InvokeOnlyIfRequired(() => PELMETRAClearAndDisposeControls(yExcept))) return;

            try
            {
                this.SuspendLayout();
                // Exceptions are matched with List.Contains. Passing null as the whole array makes
                // this constructor throw ArgumentNullException, after which the finally block
                // still resumes layout.
                var yRemoveImmune = new List<Control>(yExcept);
                foreach (var yControl in ControlsArray)
                {
                    if (!yRemoveImmune.Contains(yControl))
                    {
                        // Each removal raises OnControlRemoved, which unhooks the Click handler
                        // and recomputes AutoWidth for every removed child.
                        this.Controls.Remove(yControl);
                        yControl.Dispose();
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        #region DockStuff
        /// <summary>
        /// (-1, -1) means no dock size is set. ApplyDockDimensionsByDockStyle ignores zero or
        /// negative values, and the designer compares against this value to decide whether to
        /// serialize.
        /// </summary>
        protected virtual Size GetDefaultDockDimensions()
        {
            return new Size(-1, -1);
        }

        #endregion DockStuff

        // Variables

        private PELMETRALabelStripLabelsLayout _labelsLayout;
        /// <summary>
        /// Holds the strip's height when docked top or bottom and its width when docked left or
        /// right; a value of zero or less on the relevant axis leaves the current size alone.
        /// </summary>
        private Size _dockDimensions = new Size(-1, -1);
        /// <summary>
        /// Width used for separators created by PELMETRAAddSeparator.
        /// </summary>
        private int _labelSeparatorWidth = 9;
        /// <summary>
        /// Flags that select the extra label refreshes done when the handle is created and when the
        /// font changes.
        /// </summary>
        private PELMETRALabelRefresh _refreshExtra;
        private bool _rotateContentsByDockStyle;
        /// <summary>
        /// When true, the strip's width is replaced by a computed width after each child add, each
        /// child removal and each Width assignment.
        /// </summary>
        private bool _autoWidth;

        // Variables and properties

        protected override Padding DefaultPadding
        {
            get
            {
                // Gives the strip a one-pixel padding on every side by default.
                return new Padding(1);
            }
        }

        /// <summary>
        /// Default used by the designer's ShouldSerialize and Reset methods for
        /// LabelSeparatorWidth.
        /// </summary>
        protected virtual int GetDefaultLabelSeparatorWidth()
        {
            return 9;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("PELMETRALabelStrip")]
        public PELMETRALabelStripLabelsLayout LabelsLayout
        {
            // Created lazily so a subclass override of OnPELMETRACreateLabelStripLayout is used.
            // The layout is linked back to this strip so its changes can reach the labels.
            get
            {
                if (_labelsLayout == null)
                {
                    _labelsLayout = OnPELMETRACreateLabelStripLayout();
                    _labelsLayout.SetParentLabelStrip(this);
                }
                return _labelsLayout;
            }
            set
            {
                // The value must not be null, since SetParentLabelStrip is called on it directly.
                _labelsLayout = value;
                _labelsLayout.SetParentLabelStrip(this);
            }
        }
        /// <summary>
        /// Called once by the LabelsLayout getter when no layout has been assigned yet.
        /// </summary>
        protected virtual PELMETRALabelStripLabelsLayout OnPELMETRACreateLabelStripLayout()
        {
            return PELMETRALabelStripLabelsLayout.Standard;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("Legt fest, wie breit oder wie hoch der Strip sein soll, wenn er gedockt wird." +
            "Default=(-1,-1). Vergiss die Size-Einstellung im gedockten Modus")]
        public Size DockDimensions
        {
            get
            {
                return _dockDimensions;
            }
            set
            {
                // The setter only stores the size; it takes effect on the next
                // ApplyDockDimensionsByDockStyle, which runs on a dock change or when called
                // directly.
                _dockDimensions = value;
            }
        }

        /// <summary>
        /// The WinForms designer finds this method by name and writes DockDimensions only when it
        /// differs from the default.
        /// </summary>
        private bool ShouldSerializeDockDimensions()
        {
            return DockDimensions != GetDefaultDockDimensions();
        }

        /// <summary>
        /// Found by name by the designer's Reset command; restores the default dock size without
        /// resizing the strip.
        /// </summary>
        private void ResetDockDimensions()
        {
            DockDimensions = GetDefaultDockDimensions();
        }
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("SeparatorenBreite (sinvoll ungerade)")]
        public int LabelSeparatorWidth
        {
            get
            {
                return _labelSeparatorWidth;
            }
            set
            {
                // Not validated and not pushed to existing separators; only separators added
                // afterwards get the new width.
                _labelSeparatorWidth = value;
            }
        }

        private bool ShouldSerializeLabelSeparatorWidth()
        {
            return LabelSeparatorWidth != GetDefaultLabelSeparatorWidth();
        }

        private void ResetLabelSeparatorWidth()
        {
            LabelSeparatorWidth = GetDefaultLabelSeparatorWidth();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("legt fest, ob und wann Extra-Refrsh für die Labels genacht werden soll")]
        [DefaultValue(PELMETRALabelRefresh.None)]
        public PELMETRALabelRefresh RefreshExtra
        {
            get { return _refreshExtra; }
            // Read only in OnHandleCreated and OnFontChanged.
            set { _refreshExtra = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRALabelStrip")]
        [Description("legt fest, ob die enthaltenen Labels laut aktuellen Dockstyle rotiert werden sollen")]
        [DefaultValue(false)]
        public bool RotateContentsByDockStyle
        {
            get { return _rotateContentsByDockStyle; }
            // Read on each dock change and in PELMETRAAddLabel; changing it does not rotate labels
            // that are already present.
            set { _rotateContentsByDockStyle = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelNormalColor
        {
            get { return _labelNormalColor; }
            // Hidden from the designer; each colour setter repaints all existing labels at once
            // through ApplyColorsToExistingControls.
            set
            {
                _labelNormalColor = value;
                ApplyColorsToExistingControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelOverColor
        {
            get { return _labelOverColor; }
            set
            {
                _labelOverColor = value;
                ApplyColorsToExistingControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelDownColor
        {
            get { return _labelDownColor; }
            set
            {
                _labelDownColor = value;
                ApplyColorsToExistingControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair LabelSelectedColor
        {
            get { return _labelSelectedColor; }
            set
            {
                _labelSelectedColor = value;
                ApplyColorsToExistingControls();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color LabelBorderColor
        {
            get { return _labelBorderColor; }
            set 
            {
                _labelBorderColor = value;
                ApplyColorsToExistingControls();
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color LabelSeparatorColor
        {
            get { return _labelSeparatorColor; }
            set
            {
                // Unlike the other colour setters, this one does not update existing separators;
                // only later PELMETRAAddSeparator calls use the new colour.
                _labelSeparatorColor = value;
            }
        }
        #region Startup
        /// <summary>
        /// InitializeComponent has to run first so the tooltip exists. Applying the layout set here
        /// sets the colour fields; the push to children only invalidates, because no children exist
        /// yet.
        /// </summary>
        public PELMETRALabelStrip() : base()
        {
            InitializeComponent();
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the layout set is already applied when the
        /// name is assigned.
        /// </summary>
        public PELMETRALabelStrip(string yName) : this()
        {
            Name = yName;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new PELMETRAToolTip(this.components);
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Disposing the components container also disposes the tooltip; child controls are left to
        /// the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Startup

        /// <summary>
        /// With the HandleCreated flag set, every label refreshes its image and text once the
        /// window handle exists.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (_refreshExtra.HasFlag(PELMETRALabelRefresh.HandleCreated))
            {
                foreach (var yLabel in PELMETRAGetLabels())
                {
                    yLabel.PELMETRARefreshImageAndText();
                }
            }
        }

        /// <summary>
        /// The extra refresh on font change happens only in active run mode and only when the
        /// FontChanged flag is set; the base handler always runs first.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            if(CALNETECRunMode.Active)
            {
                if (_refreshExtra.HasFlag(PELMETRALabelRefresh.FontChanged))
                {
                    foreach (var yLabel in PELMETRAGetLabels())
                    {
                        yLabel.PELMETRARefreshImageAndText();
                    }
                }
            }
        }

        /// <summary>
        /// Every child gets the Click hook, including separators and controls from
        /// PELMETRAAddControl, and AutoWidth is recomputed after each addition.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.Click += Control_Click;
            InternCalcAutoWidthIfSpecified();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            // Unhooks the same handler that OnControlAdded attached, so a child moved to another
            // parent no longer raises this strip's event.
            e.Control.Click -= Control_Click;
            InternCalcAutoWidthIfSpecified();
        }

        /// <summary>
        /// Clicks raised with plain EventArgs are ignored, and so are clicks with any button other
        /// than the left one. The forwarded args carry the child's Name, Tag and the control
        /// itself.
        /// </summary>
        private void Control_Click(object sender, EventArgs e)
        {
            var yMouseEventArgs = e as MouseEventArgs;
            var yControl = sender as Control;
            if (yControl != null && yMouseEventArgs != null)
            {
                if (yMouseEventArgs.Button == MouseButtons.Left)
                {
                    var yArgs = new PELMETRALabelStripEventArgs(yControl.Name, yControl.Tag, yControl);
                    OnPELMETRALabelClicked(yArgs);
                }
            }
        }

        /// <summary>
        /// Override point for derived strips; the base version raises the event with the strip, not
        /// the clicked child, as sender.
        /// </summary>
        protected virtual void OnPELMETRALabelClicked(PELMETRALabelStripEventArgs e)
        {
            this.RaisePELMETRALabelClicked(this, e);
        }

        /// <summary>
        /// Builds a new array of the PELMETRALabel children in ControlsArray order. Callers may add
        /// or remove children while iterating the result, because it does not change afterwards.
        /// </summary>
        public IEnumerable<PELMETRALabel> PELMETRAGetLabels()
        {
            var yList = new List<PELMETRALabel>();
            foreach (var ctrl in ControlsArray)
            {
                if (ctrl is PELMETRALabel)
                {
                    yList.Add(ctrl as PELMETRALabel);
                }
            }
            return yList.ToArray();
        }

        /// <summary>
        /// Returns an empty array when no label is selected.
        /// </summary>
        public PELMETRALabel[] PELMETRAGetSelectedLabels()
        {
            var yList = new List<PELMETRALabel>();
            foreach (var yLabel in PELMETRAGetLabels())
            {
                if (yLabel.Selected)
                {
                    yList.Add(yLabel);
                }
            }
            return yList.ToArray();
        }

        public string[] PELMETRAGetLabelNames()
        {
            var yList = new List<string>();
            foreach (var yItem in PELMETRAGetLabels())
            {
                yList.Add(yItem.Name);
            }
            return yList.ToArray();
        }

        /// <summary>
        /// Returns the first selected label in child order, or null when none is selected.
        /// </summary>
        public PELMETRALabel PELMETRAGetFirstSelectedLabel()
        {
            foreach (var ylabel in PELMETRAGetLabels())
            {
                if (ylabel.Selected)
                {
                    return ylabel;
                }
            }
            return null;
        }

        /// <summary>
        /// Passing null makes every label compare unequal, so all labels end up deselected.
        /// </summary>
        public void PELMETRAClearSelectedLabels()
        {
            this.PELMETRASingleSelectLabel((PELMETRALabel)null);
        }

        /// <summary>
        /// Only labels whose Tag is of type T are compared, using T's Equals. For example, a Tag
        /// holding int 5 matches a call with 5, but not a call with 5L, because a boxed int is not
        /// a long.
        /// </summary>
        public PELMETRALabel PELMETRAGetLabelByTag<T>(T yTag)
        {
            foreach (var ylabel in PELMETRAGetLabels())
            {
                var yCompare = ylabel.Tag;
                if (yCompare is T)
                {
                    if (((T)yCompare).Equals(yTag))
                    {
                        return ylabel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An unknown name does nothing. Other labels keep their state, so this can add to or
        /// remove from a multi-selection.
        /// </summary>
        public void PELMETRASelectLabel(string yName, bool ySelected = true)
        {
            var yLabel = this[yName];
            if (yLabel != null)
            {
                yLabel.Selected = ySelected;
            }
        }

        /// <summary>
        /// Adds the named labels to the current selection without clearing the others; names that
        /// match no label are ignored, and an empty call does nothing.
        /// </summary>
        public void PELMETRAMultiSelectLabels(params string[] yNames)
        {
            if (yNames.Length > 0)
            {
                var yList = new List<string>(yNames);
                foreach (PELMETRALabel ylabel in this.PELMETRAGetLabels())
                {
                    if (yList.Contains(ylabel.Name))
                    {
                        ylabel.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless overload, which clears everything;
        /// with names, only the named labels are deselected.
        /// </summary>
        public void PELMETRAClearSelectedLabels(params string[] yNames)
        {
            if (yNames.Length > 0)
            {
                var yList = new List<string>(yNames);
                foreach (PELMETRALabel ylabel in this.PELMETRAGetLabels())
                {
                    if (yList.Contains(ylabel.Name))
                    {
                        ylabel.Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Same matching as PELMETRAGetLabelByTag, but the first match becomes the only selected
        /// label. With no match the selection is left unchanged and null is returned.
        /// </summary>
        public PELMETRALabel PELMETRASelectLabelByTag<T>(T yTag)
        {
            foreach (var ylabel in PELMETRAGetLabels())
            {
                var yCompare = ylabel.Tag;
                if (yCompare is T)
                {
                    if (((T)yCompare).Equals(yTag))
                    {
                        this.PELMETRASingleSelectLabel(ylabel);
                        return ylabel;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Selects exactly yLabel. A null, or a label that is not a child of this strip, leaves
        /// every label deselected.
        /// </summary>
        public void PELMETRASingleSelectLabel(PELMETRALabel yLabel)
        {
            foreach (var ylabel in PELMETRAGetLabels())
            {
                ylabel.Selected = (ylabel == yLabel);
            }
        }

        /// <summary>
        /// Names are compared with string equality, so the match is case-sensitive, and every label
        /// carrying that name becomes selected.
        /// </summary>
        public void PELMETRASingleSelectLabel(string yName)
        {
            foreach (var ylabel in PELMETRAGetLabels())
            {
                ylabel.Selected = (ylabel.Name == yName);
            }
        }

        #region old methods
        /// <summary>
        /// Converts the screen mouse position to strip client coordinates and tests it against each
        /// label's Bounds. Returns the first hit in child order, or null.
        /// </summary>
        public PELMETRALabel GetMouseOverLabel()
        {
            foreach (var child in PELMETRAGetLabels())
            {
                if (child.Bounds.Contains(PointToClient(Control.MousePosition)))
                {
                    return child;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns null when no child has that name or when the child is of another type.
        /// </summary>
        public PELMETRACheckedLabel GetCheckedLabel(string yName)
        {
            return Controls[yName] as PELMETRACheckedLabel;
        }

        public PELMETRAStateLabel GetStateLabel(string yName)
        {
            return Controls[yName] as PELMETRAStateLabel;
        }

        /// <summary>
        /// Ignored unless yControl is a direct child. Note the argument order: the tooltip call
        /// takes the header before the text.
        /// </summary>
        public void SetToolTipTextAndHeader(Control yControl, string yToolTipText, string yToolTipHeader = "")
        {
            if (Controls.Contains(yControl))
            {
                toolTip.SetToolTipHeaderAndText(yControl, yToolTipHeader, yToolTipText);
            }
        }

        public PELMETRALabelWithMenu PELMETRAAddLabelWithMenu(
    string yName, string yText, string yImageKeyName, string yToolTipText,
    string yToolTipHeader = "",
    bool yEnableMouseHighLighting = true,
    PELMETRALabelStripAlignment yAlign = PELMETRALabelStripAlignment.Left,
    PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText
)
        {
            // Alignment is passed to the factory, and the add call uses None, so the dock chosen
            // from it is kept.
            var yLabel = PELMETRALabelFactory.CreateLabelWithMenu(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            return PELMETRAAddLabel(yLabel, PELMETRALabelStripAlignment.None) as PELMETRALabelWithMenu;
        }

        public Labels.PELMETRALabel PELMETRAAddLabel(
            string yName, string yText, string yImageKeyName, string yToolTipText,
            string yToolTipHeader = "",
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText
        )
        {
            // Forwards to the central add with alignment None, so the dock the factory derived
            // from yAlign is kept; a label left at DockStyle.None is docked Left.
            var yLabel = PELMETRALabelFactory.CreateLabel(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            return this.PELMETRAAddLabel(yLabel);
        }

        public Labels.PELMETRAFlatLabel PELMETRAAddFlatLabel(
            string yName, string yText, string yImageKeyName, string yToolTipText,
            string yToolTipHeader = "",
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText
        )
        {
            // Flat labels never use mouse highlighting and always get Borders None. Their border
            // margin is synced to LabelsLayout, with a refresh, only when it differs.
            var yLabel = PELMETRALabelFactory.CreateLabelTyped<Labels.PELMETRAFlatLabel>(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, false, yAlign, yDisplay, null);
            yLabel.Borders = PELMETRABorderStyle.None;
            if(yLabel.BorderMargin!=LabelsLayout.BorderMargin)
            {
                yLabel.BorderMargin = LabelsLayout.BorderMargin;
                yLabel.PELMETRARefreshImageAndText();
            }
            return PELMETRAAddLabel(yLabel, Labels.PELMETRALabelStripAlignment.None) as PELMETRAFlatLabel;
        }

        public Labels.PELMETRACheckedLabel PELMETRAAddCheckedLabel(
            string yName, string yText, bool yChecked, string yToolTipText,
            string yToolTipHeader = "",
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
        {
            // Checked labels take no image key or display style; the factory receives only text,
            // checked state, tooltip, highlighting and alignment.
            var yLabel = PELMETRALabelFactory.CreateCheckedLabel(yName, yText, yChecked, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, null);
            return this.PELMETRAAddLabel(yLabel) as Labels.PELMETRACheckedLabel;
        }

        public Labels.PELMETRAStateLabel PELMETRAAddStateLabel(
            string yName, string yTextUnchecked, string yTextChecked, bool yChecked,
            string yImageNameUnchecked, string yImageNameChecked, string yToolTipText,
            string yToolTipHeader = "",
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText)
        {
            // Both text and image are given per state, and the factory receives the initial
            // checked state.
            var yLabel = PELMETRALabelFactory.CreateStateLabel(yName, yTextUnchecked, yTextChecked, yChecked, yImageNameUnchecked, yImageNameChecked, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            return this.PELMETRAAddLabel(yLabel) as Labels.PELMETRAStateLabel;
        }

        public Labels.PELMETRABlinkLabel PELMETRAAddBlinkLabel(
            string yName, string yText, string yImageKeyName, string yToolTipText, string yToolTipHeader,
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText
        )
        {
            var yLabel = PELMETRALabelFactory.CreateBlinkLabel(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            return PELMETRAAddLabel(yLabel) as PELMETRABlinkLabel;
        }

        public Labels.PELMETRALinkLabel PELMETRAAddLinkLabel(
            string yName, string yText, string yImageKeyName, string yToolTipText, string yToolTipHeader,
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText)
        {
            var yLabel = PELMETRALabelFactory.CreateLinkLabel(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            return this.PELMETRAAddLabel(yLabel) as Labels.PELMETRALinkLabel;
        }

        public Labels.PELMETRALabel PELMETRAAddLabel(string yName, string yText,
           Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
        {
            // Shortcut with empty image key, tooltip text and header, mouse highlighting on, and
            // image-and-text display.
            return PELMETRAAddLabel(yName, yText, "", "", "", true, yAlign, PELMETRALabelStripDisplayStyle.ImageAndText);
        }

        /// <summary>
        /// Builds a non-interactive caption. A positive yWidth fixes the width after turning off
        /// image-based auto width; zero or a negative value keeps the automatic width.
        /// </summary>
        public Labels.PELMETRALabel PELMETRAAddCaption(string yName, string yText, int yWidth = 0)
        {
            var yLabel = PELMETRAAddLabel(yName, yText, "", "", "", false, Labels.PELMETRALabelStripAlignment.Left, PELMETRALabelStripDisplayStyle.ImageAndText);
            yLabel.EnableMouseHighLighting = false;
            if (yWidth > 0)
            {
                yLabel.AutoWidthRespectImage = false;
                yLabel.Width = yWidth;
            }
            return yLabel;
        }
        public Labels.PELMETRASeparatorLabel PELMETRAAddSeparator(
            string yName,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
        {
            // Creates a new separator with the given name and passes it to the overload below.
            return this.PELMETRAAddSeparator(new PELMETRASeparatorLabel(yName), yAlign);
        }

        /// <summary>
        /// Separators skip PELMETRAAddLabel, so they get no tooltip, hover colours or LabelsLayout.
        /// Only width, line colour and the dock mapped from yAlign are set, and the mapping turns
        /// None into Left.
        /// </summary>
        public Labels.PELMETRASeparatorLabel PELMETRAAddSeparator(
            PELMETRASeparatorLabel yLabel,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
        {
            yLabel.Width = LabelSeparatorWidth;
            yLabel.LineColor = LabelSeparatorColor;
            yLabel.Dock = GetDockStyleFromAligment(yAlign);
            Controls.Add(yLabel);
            yLabel.BringToFront();
            return yLabel;
        }

        /// <summary>
        /// Builds a right-aligned, image-only state label with highlighting and adds it through the
        /// central add path.
        /// </summary>
        public Labels.PELMETRAStateLabelTopMost PELMETRAAddLabelTopMost(bool yUseTopMostOnBaseForm, string yName = NAME_TOPMOST)
        {
            var ret = new Labels.PELMETRAStateLabelTopMost();
            ret.Name = yName;
            ret.EnableMouseHighLighting = true;
            ret.AutoWidthRespectImage = true;
            ret.LabelStripAlignment = PELMETRALabelStripAlignment.Right;
            ret.LabelStripDisplayStyle = PELMETRALabelStripDisplayStyle.ImageOnly;
            PELMETRAAddLabel(ret);
            // The form setting changes only when the strip already sits on a
            // PELMETRAFormWithManagedState, so call this after the strip is placed on its form.
            if (yUseTopMostOnBaseForm)
            {
                var yForm = this.ParentForm as Forms.PELMETRAFormWithManagedState;
                if (yForm != null)
                {
                    yForm.PELMETRAConfig.UseTopMost = true;
                }
            }
            return ret;
        }

        public T PELMETRAAddLabel<T>(string yName, string yText, string yImageKeyName, string yToolTipText,
            string yToolTipHeader = "",
            bool yEnableMouseHighLighting = true,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left,
            PELMETRALabelStripDisplayStyle yDisplay = PELMETRALabelStripDisplayStyle.ImageAndText) where T : Labels.PELMETRALabel
        {
            // generically, but still strongly typed

            var yLabel = PELMETRALabelFactory.CreateLabelTyped<T>(yName, yText, yImageKeyName, yToolTipText, yToolTipHeader, yEnableMouseHighLighting, yAlign, yDisplay, null);
            // The factory creates an instance of T, which the central add path then configures;
            // the cast back to T cannot fail because the same object is returned.
            return this.PELMETRAAddLabel(yLabel) as T;
        }


        /// <summary>
        /// Configures a caller-created label. An empty yName keeps the existing name, and a
        /// negative yWidth keeps the width. Without tooltip text, the label's trimmed Text is used.
        /// The dock comes from yAlign, and the central add, called with None, keeps it.
        /// </summary>
        public T PELMETRAAddLabel<T>(
            T yLabel, string yName, int yWidth = -1, string yToolTipText = "",
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
            where T : Labels.PELMETRALabel
        {
            // generically, but still strongly typed

            if (yName != "")
            {
                yLabel.Name = yName;
            }
            if (yWidth >= 0)
            {
                yLabel.Width = yWidth;
            }
            yLabel.Dock = PELMETRALabelStrip.GetDockStyleFromAligment(yAlign);
            if (yToolTipText != "")
            {
                toolTip.SetToolTipText(yLabel, yToolTipText);
            }
            else
            {
                toolTip.SetToolTipText(yLabel, yLabel.Text.Trim());
            }
            this.PELMETRAAddLabel(yLabel);
            return yLabel;
        }

        /// <summary>
        /// Adds an arbitrary control. The name is always overwritten, even with an empty string.
        /// Controls that implement IE2KBorderedControl take their border settings from LabelsLayout
        /// and LabelBorderColor. Colours and rotation are not applied, but OnControlAdded still
        /// hooks Click.
        /// </summary>
        public T PELMETRAAddControl<T>(T yControl, string yName, int yWidth = -1, string yToolTipText = "",
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.Left)
            where T : Control
        {
            // generically, but still strongly typed

            var yLabel = yControl;
            yLabel.Name = yName;
            if (yWidth >= 0)
            {
                yLabel.Width = yWidth;
            }
            yLabel.Dock = PELMETRALabelStrip.GetDockStyleFromAligment(yAlign);
            if (yToolTipText != "")
            {
                toolTip.SetToolTipText(yLabel, yToolTipText);
            }

            var yIBorderd = yControl as IE2KBorderedControl;
            if (yIBorderd != null)
            {
                yIBorderd.BorderMargin = LabelsLayout.BorderMargin;
                yIBorderd.Borders = LabelsLayout.Borders;
                yIBorderd.BorderColor = LabelBorderColor;
            }
            Controls.Add(yLabel);
            yLabel.BringToFront();
            return yLabel;
        }


        /// <summary>
        /// Central add path. Order matters: tooltip and colours are set first, then the dock, then
        /// LabelsLayout. Rotation needs the label to be a child already, so it comes after
        /// Controls.Add.
        /// </summary>
        public Labels.PELMETRALabel PELMETRAAddLabel(
            Labels.PELMETRALabel yLabel,
            Labels.PELMETRALabelStripAlignment yAlign = Labels.PELMETRALabelStripAlignment.None)
        {
            // all others call this!

            toolTip.SetToolTipTextAndHeader(yLabel, yLabel.JITToolTipText, yLabel.JITToolTipHeader);
            yLabel.NormalColor = _labelNormalColor;
            yLabel.MouseOverColor = _labelOverColor;
            yLabel.MouseDownColor = _labelDownColor;
            yLabel.SelectedColor = _labelSelectedColor;
            yLabel.BorderColor = LabelBorderColor;
            if (yAlign != Labels.PELMETRALabelStripAlignment.None)
            {
                yLabel.Dock = PELMETRALabelStrip.GetDockStyleFromAligment(yAlign);
            }
            // For example, a label created with Dock None and added with alignment None ends up
            // docked Left.
            if (yLabel.Dock == DockStyle.None)
            {
                yLabel.Dock = DockStyle.Left;
            }
            LabelsLayout.ApplyTo(yLabel);
            Controls.Add(yLabel);
            if (RotateContentsByDockStyle)
            {
                yLabel.ChangeRotationByParentDockStyle(this.Dock);
            }
            // WinForms docks children from the back of the z-order to the front, so bringing each
            // new label to the front places a Left-docked label to the right of earlier ones, and
            // a Right-docked label to the left of earlier Right-docked ones.
            yLabel.BringToFront();
            return yLabel;
        }

        /// <summary>
        /// With rotation on, the full re-dock path runs; otherwise only the dock size is reapplied.
        /// </summary>
        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);
            if (RotateContentsByDockStyle)
            {
                ChangeRotationAndApplyDockStyle(Dock);
            }
            else
            {
                ApplyDockDimensionsByDockStyle();
            }
        }

        /// <summary>
        /// Sets Dock, optionally stores a new size for the docked axis, applies the stored size and
        /// rotates the labels. For example, Left with 120 stores DockDimensions.Width = 120 and
        /// sets Width to 120, while 0 keeps the stored size.
        /// </summary>
        public void ChangeRotationAndApplyDockStyle(DockStyle yNewDockStyle, int yWidthOrHeight = 0)
        {
            this.Dock = yNewDockStyle;
            if (yWidthOrHeight > 0)
            {
                SetDockDimensionsByDockStyle(yWidthOrHeight);
            }
            ApplyDockDimensionsByDockStyle();
            ChangeContentRotationByDockStyle();
        }

        /// <summary>
        /// Only PELMETRALabel children rotate; each follows the strip's current Dock.
        /// </summary>
        internal void ChangeContentRotationByDockStyle()
        {
            var yControls = this.E2XGetControlsArray();
            foreach (var yChild in yControls)
            {
                var yChildLabel = yChild as PELMETRALabel;
                if (yChildLabel != null)
                {
                    yChildLabel.ChangeRotationByParentDockStyle(this.Dock);
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Changes only the axis matching the dock. For example, Top with 30 turns (-1, -1) into
        /// (-1, 30); Fill or None leaves DockDimensions unchanged.
        /// </summary>
        public void SetDockDimensionsByDockStyle(int yWidthOrHeight)
        {
            if (this.E2XIsDockTopOrBottom())
            {
                DockDimensions = new Size(DockDimensions.Width, yWidthOrHeight);
            }
            else if (this.E2XIsDockLeftOrRight())
            {
                DockDimensions = new Size(yWidthOrHeight, DockDimensions.Height);
            }
        }

        /// <summary>
        /// Top or Bottom applies the height, Left or Right applies the width, and a value of zero
        /// or less keeps the current size. Any other dock only repaints.
        /// </summary>
        public void ApplyDockDimensionsByDockStyle()
        {
            if (this.E2XIsDockTopOrBottom())
            {
                if (DockDimensions.Height > 0)
                {
                    Height = DockDimensions.Height;
                }
            }
            else if (this.E2XIsDockLeftOrRight())
            {
                if (DockDimensions.Width > 0)
                {
                    Width = DockDimensions.Width;
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Initializer assignments run in order. Setting Dock raises OnDockChanged while
        /// DockDimensions is still (-1, -1), so nothing is resized then. The height stored
        /// afterwards is reapplied on later dock changes.
        /// </summary>
        public static PELMETRALabelStrip CreateDockTop(string yName, int yHeight)
        {
            return new PELMETRALabelStrip
            {
                Name = yName,
                AutoSize = false,
                Height = yHeight,
                Dock = DockStyle.Top,
                DockDimensions = new Size(-1, yHeight),
            };
        }
        /// <summary>
        /// Same as CreateDockTop but docked to the bottom; the stored height lets later dock
        /// changes restore the size.
        /// </summary>
        public static PELMETRALabelStrip CreateDockBottom(string yName, int yHeight)
        {
            return new PELMETRALabelStrip
            {
                Name = yName,
                AutoSize = false,
                Height = yHeight,
                Dock = DockStyle.Bottom,
                DockDimensions = new Size(-1, yHeight),
            };
        }

        /// <summary>
        /// Turning AutoWidth on switches AutoSize off, and turning it off does not switch AutoSize
        /// back on. The width is recomputed immediately when the flag is on.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoWidth
        {
            get
            {
                return _autoWidth;
            }
            set
            {
                _autoWidth = value;
                if (_autoWidth)
                {
                    base.AutoSize = false;
                }
                InternCalcAutoWidthIfSpecified();
            }
        }
        /// <summary>
        /// Writes base.Width rather than Width, because the hiding Width setter calls this method
        /// again and would recurse without end.
        /// </summary>
        internal void InternCalcAutoWidthIfSpecified()
        {
            if (_autoWidth)
            {
                base.Width = this.E2XControlCalcAutoWidth();
            }
        }

        /// <summary>
        /// Hides Control.Width, so only code that uses a PELMETRALabelStrip-typed reference reaches
        /// this setter; code that goes through Control, such as layout, bypasses it. With AutoWidth
        /// on, the assigned value is replaced at once by the computed width.
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
                InternCalcAutoWidthIfSpecified();
            }
        }
        #endregion old methods
    }
}
