/*
 * Builds a host control that stacks docked label strips and keeps their label appearance in step.
 * PELMETRALabelStripLabelsLayout bundles padding, border, image and width settings. Its ApplyTo
 * methods push them onto a strip, its labels and any layout-aware children, and each property
 * setter asks an attached parent strip to reapply just that property. PELMETRALabelStripHost adds
 * strips through PELMETRAAddLabelStrip, which docks them, applies the host's labels layout if one
 * exists and subscribes to their label clicks. The host re-raises those clicks as
 * PELMETRALabelClicked, and PELMETRALabelStripHostEventArgs adds the strip and its name to the
 * original event data.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Controls;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Serializable, and expandable in the property grid, so the layout shows up in the designer as
    /// nested editable settings.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PELMETRALabelStripLabelsLayout : IE2KLabelStripLabelsLayoutAware
    {
        private Padding _labelPadding = new Padding(2);
        private Padding _borderMargin = new Padding(0);
        bool _preferLargeImage;
        PELMETRABorderStyle _borders;
        bool _borderHighLighting;
        int _additionalWidthForAutoRespect;
        int _additionalWidthForImageOnly;

        /// <summary>
        /// Strip that receives change notifications; null until SetParentLabelStrip is called, and
        /// while null the setters change only this object.
        /// </summary>
        PELMETRALabelStrip _parent;

        /// <summary>
        /// The Default* properties are the single reference for the constructor, IsEmpty and every
        /// ShouldSerialize/Reset pair, so changing a default here changes all of them together.
        /// Padding is a struct, so it is compared by value.
        /// </summary>
        private Padding DefaultLabelPadding => new Padding(2);
        private bool DefaultPreferLargeImage => false;
        private PELMETRABorderStyle DefaultBorders => PELMETRABorderStyle.None;
        private Padding DefaultBorderMargin => new Padding(0);
        private bool DefaultBorderHighLighting => false;
        private int DefaultAdditionalWidthForAutoRespect => 0;
        private int DefaultAdditionalWidthForImageOnly => 0;

        void NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty p)
        {
            // Passes which property changed so the strip can reapply only that one to its existing
            // controls.
            if (_parent != null)
            {
                _parent.ApplyLabelLayoutToExistingControls(p);
            }
        }

        /// <summary>
        /// Each preset getter builds a new instance, so callers may modify the result without
        /// affecting other users of the preset.
        /// </summary>
        public static PELMETRALabelStripLabelsLayout Empty
        {
            get
            {
                return new() { LabelPadding = new Padding(0) };
            }
        }
        public static PELMETRALabelStripLabelsLayout NoBorders
        {
            get
            {
                // Identical to the defaults, so IsEmpty() returns true for it.
                return new();
            }
        }
        public static PELMETRALabelStripLabelsLayout Standard
        {
            get
            {
                // Full borders, a 1-pixel margin around them and highlighting on; all other values
                // keep their defaults.
                return new()
                {
                    Borders = PELMETRABorderStyle.All,
                    BorderMargin = new Padding(1),
                    BorderHighLighting = true
                };
            }
        }

        /// <summary>
        /// Only sets the back reference; nothing is reapplied until a property setter runs.
        /// </summary>
        public void SetParentLabelStrip(PELMETRALabelStrip yParentLabelStrip)
        {
            _parent = yParentLabelStrip;
        }

        public PELMETRALabelStripLabelsLayout()
        {
            _labelPadding = DefaultLabelPadding;
            _preferLargeImage = DefaultPreferLargeImage;
            _borders = DefaultBorders;
            _borderMargin = DefaultBorderMargin;
            _borderHighLighting = DefaultBorderHighLighting;
            _additionalWidthForAutoRespect = DefaultAdditionalWidthForAutoRespect;
            _additionalWidthForImageOnly = DefaultAdditionalWidthForImageOnly;
        }

        ~PELMETRALabelStripLabelsLayout()
        {
            _parent = null;
        }

        public bool IsEmpty()
        {
            // True only when all seven values equal their defaults. A layout with LabelPadding 2
            // and everything else at its default is empty; one with Borders set to All is not.
            return
                _labelPadding == DefaultLabelPadding &&
                _preferLargeImage == DefaultPreferLargeImage &&
                _borderMargin == DefaultBorderMargin &&
                _borders == DefaultBorders &&
                _borderHighLighting == DefaultBorderHighLighting &&
                _additionalWidthForAutoRespect == DefaultAdditionalWidthForAutoRespect &&
                _additionalWidthForImageOnly == DefaultAdditionalWidthForImageOnly;
        }

        public void ImportFrom(PELMETRALabelStripLabelsLayout other)
        {
            // Copies through the public setters, so with a parent strip attached each assignment
            // triggers its own notification.
            LabelPadding = other.LabelPadding;
            BorderMargin = other.BorderMargin;
            Borders = other.Borders;
            BorderHighLighting = other.BorderHighLighting;
            AdditionalWidthForAutoRespect = other.AdditionalWidthForAutoRespect;
            AdditionalWidthForImageOnly = other.AdditionalWidthForImageOnly;
        }

        public void ImportFrom(PELMETRALabelStrip yLabelStrip)
        {
            // Reads the strip's LabelsLayout, so the strip must not be null.
            ImportFrom(yLabelStrip.LabelsLayout);
        }

        /// <summary>
        /// Value propagation of all relevant LabelStrip settings to LabelStrip.
        /// </summary>
        /// <param name="yLabelStrip"></param>
        public void ApplyTo(PELMETRALabelStrip yLabelStrip)
        {
            // The strip's layout is updated first, and then each child control gets the values
            // directly. A child that is both an PELMETRALabel and IE2KLabelStripLabelsLayoutAware
            // receives the values twice.
            yLabelStrip.LabelsLayout.ImportFrom(this);
            foreach (Control c in yLabelStrip.Controls)
            {
                PELMETRALabel l = c as PELMETRALabel;
                if (l != null)
                {
                    ApplyTo(l);
                }
                IE2KLabelStripLabelsLayoutAware lal = c as IE2KLabelStripLabelsLayoutAware;
                if (lal != null)
                {
                    ApplyTo(lal);
                }
            }
        }

        /// <summary>
        /// Value propagation of the settings relevant to LabelStrip labels 
        /// to the individual label yLabel.
        /// </summary>
        /// <param name="yLabel"></param>
        public void ApplyTo(Label yLabel)
        {
            // Padding applies to any Label; the remaining settings need a PELMETRALabel.
            yLabel.Padding = LabelPadding;

            PELMETRALabel l = yLabel as PELMETRALabel;
            if (l != null)
            {
                l.PreferLargeImage = PreferLargeImage;
                l.UseBorderHighLighting = BorderHighLighting;
                l.BorderMargin = BorderMargin;
                // PELMETRAFlatLabel instances keep their own Borders value, while every other
                // setting still applies to them.
                if (yLabel as PELMETRAFlatLabel == null)
                {
                    l.Borders = Borders;
                }
                l.AdditionalWidthForAutoRespect = AdditionalWidthForAutoRespect;
                l.AdditionalWidthForImageOnly = AdditionalWidthForImageOnly;
            }
        }

        public void ApplyTo(IE2KLabelStripLabelsLayoutAware yILayout)
        {
            // Interface targets get all seven values, including Borders, with no flat-label
            // exception.
            yILayout.LabelPadding = LabelPadding;
            yILayout.PreferLargeImage = PreferLargeImage;
            yILayout.BorderMargin = BorderMargin;
            yILayout.Borders = Borders;
            yILayout.BorderHighLighting = BorderHighLighting;
            yILayout.AdditionalWidthForAutoRespect = AdditionalWidthForAutoRespect;
            yILayout.AdditionalWidthForImageOnly = AdditionalWidthForImageOnly;
        }

        /// <summary>
        /// =new Padding(2) 
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Padding LabelPadding
        {
            get
            {
                return _labelPadding;
            }
            set
            {
                _labelPadding = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.Padding);
            }
        }
        /// <summary>
        /// Found by name through the designer's ShouldSerialize/Reset convention, so the property
        /// is written to designer code only when it differs from its default; the other properties
        /// below follow the same pattern.
        /// </summary>
        private bool ShouldSerializeLabelPadding()
        {
            return LabelPadding != DefaultLabelPadding;
        }
        private void ResetLabelPadding()
        {
            // Resetting goes through the setter, so an attached parent strip is notified as well.
            LabelPadding = DefaultLabelPadding;
        }

        /// <summary>
        /// Should image in PELMETRALabel have priority over TextImageRelation,
        /// False=Automatically based on the content: If there is no text, 
        /// us an image letter e.g. Use Text stuff.
        /// True = The image is preferred, regardless of the content. 
        /// Will not be used in the TextImageRelation is set as TextBeforeImage or ImageBeforeText
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool PreferLargeImage
        {
            get
            {
                return _preferLargeImage;
            }
            set
            {
                _preferLargeImage = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.PreferLargeImage);
            }
        }

        private bool ShouldSerializePreferLargeImage()
        {
            return (PreferLargeImage != DefaultPreferLargeImage);
        }
        private void ResetPreferLargeImage()
        {
            PreferLargeImage = DefaultPreferLargeImage;
        }

        /// <summary>
        /// Sets the padding around the borders, Altigkeit create the space between 
        /// the labels in addition to the padding property
        /// E.g., different behavior in the the background, 
        /// If Borders =="None" or "BackgroundColor" is set.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Padding BorderMargin
        {
            get
            {
                return _borderMargin;
            }
            set
            {
                _borderMargin = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.BorderMargin);
            }
        }
        private bool ShouldSerializeBorderMargin()
        {
            return BorderMargin != DefaultBorderMargin;
        }
        private void ResetBorderMargin()
        {
            BorderMargin = DefaultBorderMargin;
        }

        /// <summary>
        /// =PELMETRABorderStyle.None
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public PELMETRABorderStyle Borders
        {
            get
            {
                return _borders;
            }
            set
            {
                _borders = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.Borders);
            }
        }

        private bool ShouldSerializeBorders()
        {
            return (Borders != DefaultBorders);
        }
        private void ResetBorders()
        {
            Borders = DefaultBorders;
        }

        /// <summary>
        /// =false. 
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool BorderHighLighting
        {
            get
            {
                return _borderHighLighting;
            }
            set
            {
                _borderHighLighting = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.BorderHighLighting);
            }
        }
        private bool ShouldSerializeBorderHighLighting()
        {
            return BorderHighLighting != DefaultBorderHighLighting;
        }
        private void ResetBorderHighLighting()
        {
            BorderHighLighting = DefaultBorderHighLighting;
        }

        /// <summary>
        /// Additional pixels during calculation of the label 
        /// width when AutoRespectText is set. =0.
        /// Only useful in conjunction with AutoRespectText. 
        /// </summary>
        public int AdditionalWidthForAutoRespect
        {
            get
            {
                return _additionalWidthForAutoRespect;
            }
            set
            {
                _additionalWidthForAutoRespect = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.AdditionalWidthForAutoRespect);
            }
        }
        private bool ShouldSerializeAdditionalWidthForAutoRespect()
        {
            return AdditionalWidthForAutoRespect != DefaultAdditionalWidthForAutoRespect;
        }
        private void ResetAdditionalWidthForAutoRespect()
        {
            AdditionalWidthForAutoRespect = DefaultAdditionalWidthForAutoRespect;
        }

        /// <summary>
        /// To be taken into account when the width is automatically calculated when 
        /// determining the width of the control.
        /// Sensible only in conjunction with AutoWidth. =0
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int AdditionalWidthForImageOnly
        {
            get
            {
                return _additionalWidthForImageOnly;
            }
            set
            {
                _additionalWidthForImageOnly = value;
                NotifyParentLabelStrip(PELMETRALabelStripLabelsLayoutProperty.AdditionalWidthForImageOnly);
            }
        }
        private bool ShouldSerializeAdditionalWidthForImageOnly()
        {
            return AdditionalWidthForImageOnly != DefaultAdditionalWidthForImageOnly;
        }
        private void ResetAdditionalWidthForImageOnly()
        {
            AdditionalWidthForImageOnly = DefaultAdditionalWidthForImageOnly;
        }
    }

    /// <summary>
    /// A container that docks label strips, passes its label and strip layouts to them, and
    /// re-raises their label clicks as PELMETRALabelClicked.
    /// </summary>
    public class PELMETRALabelStripHost : PELMETRABorderedControl
    {
        /// <summary>
        /// Null until assigned or until the LabelsLayout getter runs; PELMETRAAddLabelStrip uses
        /// this null check to decide whether to apply a layout at all.
        /// </summary>
        private PELMETRALabelStripLabelsLayout _labelsLayout = null;
        private PELMETRALabelStripStripsLayout _stripsLayout = null;
        /// <summary>
        /// Created on first access of Standard.
        /// </summary>
        private PELMETRALabelStrip _standard = null;
        private System.ComponentModel.IContainer components;

        [Category("PELMETRALabelStripHost")]
        public event PELMETRALabelStripHostEventHandler PELMETRALabelClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRALabelClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRALabelClicked, value); }
        }

        protected bool IsHookedPELMETRALabelClicked()
        {
            return this.Events[_eventKeyPELMETRALabelClicked] != null;
        }

        private void RaisePELMETRALabelClicked(object ySender, PELMETRALabelStripHostEventArgs yArgs)
        {
            PELMETRALabelStripHostEventHandler handler = this.Events[_eventKeyPELMETRALabelClicked] as PELMETRALabelStripHostEventHandler;
            if (handler != null)
            {
                handler(ySender, yArgs);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStrip Standard
        {
            get
            {
                if (_standard == null)
                {
                    // The virtual factory lets subclasses supply their own strip type. The name is
                    // then forced to STANDARD whatever the factory set, and the strip fills the
                    // host.
                    PELMETRALabelStrip t = OnPELMETRACreateLabelStripStandard();
                    t.Name = "STANDARD";
                    _standard = PELMETRAAddLabelStrip(t, DockStyle.Fill, PELMETRAControlZOrder.BringToFront);
                }
                return _standard;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStrip this[string yName]
        {
            // Looks the strip up by control name; returns null when no child has that name or the
            // child is not a label strip.
            get { return Controls[yName] as PELMETRALabelStrip; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsLabelsLayoutSpecified => _labelsLayout != null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsStripsLayoutSpecified => _stripsLayout != null;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStripLabelsLayout LabelsLayout
        {
            get
            {
                // Reading this property creates a default layout, which makes
                // IsLabelsLayoutSpecified true and causes strips added afterwards to receive that
                // layout.
                if (_labelsLayout == null)
                {
                    _labelsLayout = new();
                }
                return _labelsLayout;
            }
            set
            {
                // Assigning never touches existing strips; call SetLabelsLayout with true, or
                // ApplyLabelsLayoutToExisting, to update them.
                SetLabelsLayout(value, false);
            }
        }

        public void SetLabelsLayout(PELMETRALabelStripLabelsLayout yLabelLayout, bool yApplyLayoutToExisting = false)
        {
            // A null value is accepted and stops the host from applying a labels layout to strips
            // added later.
            _labelsLayout = yLabelLayout;
            if (yApplyLayoutToExisting)
            {
                ApplyLabelsLayoutToExisting();
            }
        }

        public void ApplyLabelsLayoutToExisting()
        {
            // Uses the field rather than the lazy getter, so a labels layout must already be set
            // or created. Each strip copies the values into its own layout instead of sharing this
            // instance.
            foreach (PELMETRALabelStrip ls in this.E2XGetControlsArray<PELMETRALabelStrip>())
            {
                ls.LabelsLayout.ImportFrom(_labelsLayout);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStripStripsLayout StripsLayout
        {
            get
            {
                if (_stripsLayout == null)
                {
                    _stripsLayout = new();
                }
                return _stripsLayout;
            }
            set
            {
                SetStripsLayout(value, false);
            }
        }

        public void SetStripsLayout(PELMETRALabelStripStripsLayout yStripsLayout, bool yApplyLayoutToExisting = false)
        {
            _stripsLayout = yStripsLayout;
            if (yApplyLayoutToExisting)
            {
                ApplyStripsLayoutToExisting();
            }
        }

        public void ApplyStripsLayoutToExisting()
        {
            foreach (PELMETRALabelStrip ls in this.E2XGetControlsArray<PELMETRALabelStrip>())
            {
                // Same precondition as ApplyLabelsLayoutToExisting, here for the strips layout.
                _stripsLayout.ApplyToLabelStrip(ls);
            }
        }

        /// <summary>
        /// Override to return a different strip for Standard; the base creates one named STANDARD.
        /// </summary>
        protected virtual PELMETRALabelStrip OnPELMETRACreateLabelStripStandard()
        {
            return new("STANDARD");
        }

        object _eventKeyPELMETRALabelClicked = new object();

        public PELMETRALabelStripHost()
        {
            InitializeComponent();
            bool bhub = CALNETECRunMode.Active;
            return;
        }

        /// <summary>
        /// Hook for subclasses, called after docking and layout but before the host subscribes to
        /// the strip's events.
        /// </summary>
        protected virtual void OnAfterPELMETRALabelStripAdded(PELMETRALabelStrip yStrip)
        {

        }

        /// <summary>
        /// Subclasses can override this to intercept clicks; calling the base raises
        /// PELMETRALabelClicked with the host as sender.
        /// </summary>
        protected virtual void OnPELMETRALabelClicked(PELMETRALabelStripHostEventArgs e)
        {
            RaisePELMETRALabelClicked(this, e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
        }

        /// <summary>
        /// Add LabelStrip to control, adjust size if needed, set padding 
        /// and set docking style. 
        /// </summary>
        /// <param name="yLabelStrip"></param>
        /// <param name="yDock"></param>
        /// <param name="yZOrder"></param>
        /// <param name="yWidth">Width of LabelStrip, 0= Auto</param>
        /// <param name="yHeight">Height of LabelStrip, or 0 for auto height</param>
        /// <returns></returns>
        public T PELMETRAAddLabelStripTyped<T>(T yLabelStrip,
                               DockStyle yDock,
                               PELMETRAControlZOrder yZOrder = PELMETRAControlZOrder.BringToFront,
                               int yWidth = 0,
                               int yHeight = 0,
                               Action<PELMETRALabelStrip> yCustomize = null) where T:PELMETRALabelStrip
        {
            PELMETRAAddLabelStrip(yLabelStrip, yDock, yZOrder, yWidth, yHeight, yCustomize);
            return yLabelStrip;
        }

        public PELMETRALabelStrip PELMETRAAddLabelStrip(PELMETRALabelStrip yLabelStrip,
                               DockStyle yDock,
                               PELMETRAControlZOrder yZOrder = PELMETRAControlZOrder.BringToFront,
                               int yWidth = 0,
                               int yHeight = 0,
                               Action<PELMETRALabelStrip> yCustomize = null)
        {
            // A null strip is ignored and null is returned.
            if (yLabelStrip == null)
            {
                return null;
            }
            // Re-adding a strip the host already holds first unsubscribes and removes it. This
            // keeps the click handler from being attached twice and docks the strip again with the
            // new settings.
            if (this.E2XControlContains(yLabelStrip))
            {
                yLabelStrip.PELMETRALabelClicked -= labelStrip_PELMETRALabelClicked;
                this.E2XControlRemove(yLabelStrip);
            }
            // A width of 0 or less switches to automatic width: yWidth 120 fixes the strip at 120
            // pixels, while yWidth 0 sets AutoWidth.
            if (yWidth > 0)
            {
                yLabelStrip.Width = yWidth;
            }
            else
            {
                yLabelStrip.AutoWidth = true;
            }
            // Height changes only for positive values; otherwise the strip keeps its current
            // height.
            if (yHeight > 0)
            {
                yLabelStrip.Height = yHeight;
            }
            if (yCustomize != null)
            {
                // The customizer runs before docking and sees the sized strip. The host's labels
                // layout is applied after it and can override its label settings.
                yCustomize(yLabelStrip);
            }
            this.E2XControlAddDocked(yLabelStrip, yDock, -1, yZOrder);
            // Padding is reset after docking, overriding any padding the customizer set.
            yLabelStrip.Padding = new Padding(0);
            if (_labelsLayout != null)
            {
                LabelsLayout.ApplyTo(yLabelStrip);
            }
            yLabelStrip.InternCalcAutoWidthIfSpecified(); // relevant only when the width is wider than the contents
            OnAfterPELMETRALabelStripAdded(yLabelStrip);
            // Subscribed last, so clicks raised during the setup above are not forwarded.
            yLabelStrip.PELMETRALabelClicked += labelStrip_PELMETRALabelClicked;
            yLabelStrip.SizeChanged += labelStrip_SizeChanged;
            return yLabelStrip;
        }

        private void labelStrip_SizeChanged(object sender, EventArgs e)
        {

        }

        private void labelStrip_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
        {
            // sender is cast to a strip, and the event args constructor reads its Name, so the
            // sender must be a PELMETRALabelStrip.
            OnPELMETRALabelClicked(new PELMETRALabelStripHostEventArgs(sender as PELMETRALabelStrip, e));
        }

        /// <summary>
        /// Release all resources used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-created components only when disposing managed resources; the base
            // call always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PELMETRALabelStripHost
            // 
            this.Name = "PELMETRALabelStripHost";
            this.Size = new System.Drawing.Size(308, 38);
            this.ResumeLayout(false);

        }
        #endregion
    }

    [Serializable]
    public class PELMETRALabelStripHostEventArgs : PELMETRALabelStripEventArgs
    {
        /// <summary>
        /// The strip and its name are both captured once, so renaming the strip later does not
        /// change StripName.
        /// </summary>
        PELMETRALabelStrip _labelStrip;
        string _stripName = "";


        /// <summary>
        /// Copies name, tag and control from the strip's event args; yLabelStrip must not be null,
        /// because its Name is read here.
        /// </summary>
        public PELMETRALabelStripHostEventArgs(PELMETRALabelStrip yLabelStrip, PELMETRALabelStripEventArgs e)
            : base(e.Name, e.Tag, e.Control)
        {
            _labelStrip = yLabelStrip;
            _stripName = yLabelStrip.Name;
        }

        public string StripName
        {
            get { return _stripName; }
        }

        public PELMETRALabelStrip LabelStrip
        {
            get { return _labelStrip; }
        }
    }
}
