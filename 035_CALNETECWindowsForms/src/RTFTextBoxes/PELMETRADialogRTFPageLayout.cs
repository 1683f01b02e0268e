/*
 * Provides a dialog that edits the page layout of a PELMETRARichTextBoxExtended, covering paper
 * format, orientation and margins, along with a few display settings of the box: selection margin,
 * right margin style and right margin color. SetRTFBox deep-clones the box's layout into
 * _pageLayout, caches the box's display values, fills the controls and runs validation. Picking a
 * preset in the paper or margin dropdown copies a clone of it into the layout and its values into
 * the spinners. Editing a spinner away from the selected preset clears that dropdown and blanks
 * the layout part's Name. Validation writes the controls into _pageLayout and reads it back, and
 * saving hands _pageLayout and the display settings to the box, so a box must be set before the
 * dialog is saved.
 */
namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    using CALNETEC.Common;
    using CALNETEC.Common.Exceptions;
    using CALNETEC.Windows.Forms.Colors;
    using CALNETEC.Windows.Forms.Dialogs;
    using CALNETEC.Windows.Forms.DropDowns;
    using CALNETEC.Windows.Forms.Images;
    using CALNETEC.Windows.Forms.Labels;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Page-setup dialog on top of the validating dialog base; it works on a private clone of the
    /// box's layout and touches the box only in OnPELMETRASaveData.
    /// </summary>
    public class PELMETRADialogRTFPageLayout : PELMETRADialogWithValidation
    {
        #region Fields

        /// <summary>
        /// The box being edited, set only through SetRTFBox; it may be null, in which case the
        /// dialog edits PELMETRARichTextBoxPageLayout.Empty and the caches keep their previous or
        /// default values.
        /// </summary>
        private PELMETRARichTextBoxExtended _rtfBox;
        /// <summary>
        /// Box values captured in SetRTFBox; in this class they are read only there, to seed the
        /// display tab controls.
        /// </summary>
        private bool _cacheRTFshowSelectionMargin;
        /// <summary>
        /// Right margin in pixels as read from the box; SetRTFBox also formats it as millimetres
        /// for lblDimsMarginRightMM.
        /// </summary>
        private int _cacheRTFRightMarginPx;
        /// <summary>
        /// Style value matched by tag in ddbDimRightMarginStyle when data is read.
        /// </summary>
        private PELMETRARichTextBoxRightMarginStyle _cacheRTFRightMarginStyle;
        /// <summary>
        /// Starts as A4_Portrait so a dialog built without a box has a layout to show; SetRTFBox
        /// replaces it with a clone of the box's layout or with Empty.
        /// </summary>
        private PELMETRARichTextBoxPageLayout _pageLayout = PELMETRARichTextBoxPageLayout.A4_Portrait;

        #endregion

        #region Properties - private parts

        #region Internal RTF Box

        /// <summary>
        /// Gets an internal reference to the RTF Box that created this dialog.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PELMETRARichTextBoxExtended RTFBOX => _rtfBox;

        #endregion

        #endregion

        #region Properties - public parts

        /// <summary>
        /// Gets the object representing the page layout edited by this dialog.
        /// </summary>
        public PELMETRARichTextBoxPageLayout PageLayout => _pageLayout;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls, then does runtime-only setup when CALNETECRunMode.Active is true:
        /// caption and icon, dropdown data sources and the handlers that keep spinners and presets
        /// in step. When it is false, the controls keep their InitializeComponent values and none
        /// of these handlers are attached.
        /// </summary>
        public PELMETRADialogRTFPageLayout ()
        {
            // Must run first, because every statement after it uses controls that
            // InitializeComponent creates.
            this.InitializeComponent ();

            if (CALNETECRunMode.Active == true)
            {
                // Uses the same change-orientation image as the orientation group header label.
                this.PELMETRASetCaptionAndIcon ("Seite einrichten", PELMETRAImageNames.PRINT.ChangeOrientation);

                //	Append special handling for DropDowns and other design controls like this:
                ddbPaperFormat.PELMETRASetListDataSource (PELMETRARichTextBoxPaperFormat.GetListDataSource (), PELMETRADropDownSetDataSourceFlags.None);
                // Selecting a paper preset pushes its width and height into the spinners and a
                // clone of it into the layout.
                ddbPaperFormat.PELMETRADropDownSelectionChanged += new EventHandler (ddbPaperFormat_PELMETRADropDownSelectionChanged);

                // Margin presets come from PELMETRARichTextBoxMargins; OnPELMETRAReadData later
                // finds the matching item by the text FormattedSmall returns.
                ddbMargins.PELMETRASetListDataSource (PELMETRARichTextBoxMargins.GetListDataSource (), PELMETRADropDownSetDataSourceFlags.None);
                // Selecting a margin preset pushes its four values into the spinners and a clone
                // of it into the layout.
                ddbMargins.PELMETRADropDownSelectionChanged += new EventHandler (ddbMargins_PELMETRADropDownSelectionChanged);

                // No selection handler is attached here; the chosen style is read only when the
                // dialog saves.
                ddbDimRightMarginStyle.PELMETRASetListDataSource (PELMETRARichTextBox.GetListRightMarginStyles (), PELMETRADropDownSetDataSourceFlags.None);

                // Both orientation labels share one handler, which decides by the sender's Name
                // which of them becomes selected.
                lblPortrait.Click += new EventHandler (lblPortrait_Landscape_Click);
                // Same handler as the portrait label, so the two Selected flags are always set
                // together by a click.
                lblLandscape.Click += new EventHandler (lblPortrait_Landscape_Click);

                // Width and height spinners share a handler that drops the paper preset once
                // either value departs from it.
                spnPaperHeight.ValueChanged += new EventHandler (spnPaperFormat_ValueChanged);
                spnPaperWidth.ValueChanged += new EventHandler (spnPaperFormat_ValueChanged);

                // All four margin spinners share one handler that drops the margin preset once any
                // value departs from it.
                spnMarginLeft.ValueChanged += new EventHandler (spnMargin_ValueChanged);
                spnMarginRight.ValueChanged += new EventHandler (spnMargin_ValueChanged);
                spnMarginTop.ValueChanged += new EventHandler (spnMargin_ValueChanged);
                spnMarginBottom.ValueChanged += new EventHandler (spnMargin_ValueChanged);
            }
        }

        /// <summary>
        /// Convenience constructor: runs the parameterless setup first, then binds the box and
        /// fills the controls from it.
        /// </summary>
        public PELMETRADialogRTFPageLayout (PELMETRARichTextBoxExtended yRTFTextBox) : this ()
        {
            // Reads data immediately, so the dialog shows the box's current layout as soon as it
            // is built.
            this.SetRTFBox (yRTFTextBox, true);
        }

        #endregion

        #region RTF Box referencing

        /// <summary>
        /// Binds the dialog to a box and optionally fills the controls from it. The layout is
        /// deep-cloned through serialization, so spinner and preset edits change only the dialog's
        /// copy until save. A null box gives the Empty layout and leaves the cached display values
        /// unchanged. With yReadData true it runs the read step, sets the display tab controls from
        /// the caches and then validates; with false the controls keep whatever they showed before.
        /// </summary>
        public void SetRTFBox (PELMETRARichTextBoxExtended yRTFTextBox, bool yReadData = true)
        {
            // OnPELMETRASaveData writes through this reference, so the box set here is the one
            // that receives the result.
            _rtfBox = yRTFTextBox;

            //  Make a local copy:
            if (_rtfBox != null)
                _pageLayout = DeepCloner.CloneWithSerialize (_rtfBox.PageLayout);
            else
                _pageLayout = PELMETRARichTextBoxPageLayout.Empty;

            //  Initialize cache for canceling dialog changes:
            if (_rtfBox != null)
            {
                // Captured before any controls are touched, so the display tab starts from the
                // box's values rather than the control defaults.
                _cacheRTFshowSelectionMargin = _rtfBox.ShowSelectionMargin;
                _cacheRTFRightMarginPx = _rtfBox.RightMargin;
                _cacheRTFRightMarginStyle = _rtfBox.RightMarginStyle;
                // The color cache is declared further down, next to the UI handlers, but is filled
                // here along with the others.
                _cacheRTFRightMarginColor = _rtfBox.NoneEditRegionBackColor;
            }

            //  Transfer data or clear?
            if (yReadData)
            {
                // Read step for the page tab (see OnPELMETRAReadData), done before the display tab
                // controls are set from the caches.
                this.PELMETRAReadData ();

                // Changing Checked can raise CheckedChanged, whose handler also sets
                // spnDimsMarginLeft; the next line sets it anyway, so the value is right even when
                // Checked did not change.
                chkSelectionMargin.Checked = _cacheRTFshowSelectionMargin;
                // Same formula as chkSelectionMargin_CheckedChanged: checked gives 6 + 2 = 8,
                // unchecked gives 0 + 2 = 2.
                spnDimsMarginLeft.Value = (chkSelectionMargin.Checked ? 6 : 0) + 2;
                // Shows the box's right margin in pixels; the spinner's Maximum is 10000.
                spnDimsMarginRight.Value = _cacheRTFRightMarginPx;
                // Millimetre text computed once from the cached pixel value by
                // PELMETRAGraphics.E2XToWidthMM and shown with an " mm" suffix.
                lblDimsMarginRightMM.Text = string.Format ("{0} mm", PELMETRAGraphics.E2XToWidthMM (_cacheRTFRightMarginPx));
                ddbDimRightMarginStyle.SetSelectedItemByTag (_cacheRTFRightMarginStyle, false);
                // Overrides the AliceBlue default that InitializeComponent gives this color label.
                lbcDimRightMarginColor.SetSelectedKnownColorWithEvents (_cacheRTFRightMarginColor);

                // Validation at the end leaves the controls and the layout in agreement after the
                // initial fill.
                this.PELMETRAValidateData ();
            }
        }

        #endregion

        #region Dialog data exchange

        /// <summary>
        /// Copies _pageLayout into the page tab controls: paper preset and size, orientation,
        /// margin preset and values, and the derived text dimensions. The base read runs first.
        /// OnPELMETRAValidateData calls it right after a write, so the controls then show what the
        /// layout holds, including any values the layout derives from what was written.
        /// </summary>
        protected override void OnPELMETRAReadData ()
        {
            base.OnPELMETRAReadData ();
            // DoWith runs the lambda with the layout as p, so every control below reads from that
            // one object.
            _pageLayout.DoWith (p =>
            {
                // The paper preset is looked up by the layout's PaperFormat name;
                // spnPaperFormat_ValueChanged blanks that name once the size is edited away from
                // the preset.
                ddbPaperFormat.SetSelectedItemByName (p.PaperFormat.Name, false);
                // Width and height are set even when a preset matched, because a preset name and
                // the stored size can differ.
                spnPaperWidth.Value = p.PaperFormat.WidthMM;
                spnPaperHeight.Value = p.PaperFormat.HeightMM;

                // Exactly one label ends up selected for Portrait or Landscape; any other
                // orientation value leaves both unselected.
                lblPortrait.Selected = p.Orientation == PELMETRARichTextBoxOrientation.Portrait;
                lblLandscape.Selected = p.Orientation == PELMETRARichTextBoxOrientation.Landscape;

                // Margin presets are matched by the text FormattedSmall gives for the current
                // margins, not by Margins.Name.
                ddbMargins.SetSelectedItemByName (p.Margins.FormattedSmall (), false);
                // Values are loaded after the dropdown is set, so the spinners end with the
                // layout's own numbers.
                spnMarginLeft.Value = p.Margins.LeftMM;
                spnMarginRight.Value = p.Margins.RightMM;
                spnMarginTop.Value = p.Margins.TopMM;
                spnMarginBottom.Value = p.Margins.BottomMM;

                // Text dimensions are never written back by OnPELMETRAWriteData; these read-only
                // controls only display what the layout reports.
                spnDimsWidthMM.Value = p.TextDimensions.WidthMM;
                spnDimsHeightMM.Value = p.TextDimensions.HeightMM;
                // Pixel counterparts of the text size, shown on the display tab in spinners capped
                // at 10000.
                spnDimsWidthPx.Value = p.TextDimensions.WidthPx;
                spnDimsHeightPx.Value = p.TextDimensions.HeightPx;
            });
        }

        /// <summary>
        /// Copies the page tab controls into _pageLayout: paper size, orientation and margins. The
        /// paper and margin names and the text dimensions are not written here. The name fields are
        /// maintained by the dropdown and spinner handlers, and the text dimensions are only
        /// displayed.
        /// </summary>
        protected override void OnPELMETRAWriteData ()
        {
            base.OnPELMETRAWriteData ();
            _pageLayout.DoWith (p =>
            {
                // The sizes go into the layout's current PaperFormat object. If a preset was just
                // selected, that object is a copy of the preset.
                p.PaperFormat.WidthMM = spnPaperWidth.Value;
                // Paper size is stored as entered, in millimetres; orientation is held separately
                // in p.Orientation.
                p.PaperFormat.HeightMM = spnPaperHeight.Value;

                // Landscape only when its label is selected; any other state, including neither
                // label selected, is stored as Portrait.
                if (lblLandscape.Selected == true)
                    p.Orientation = PELMETRARichTextBoxOrientation.Landscape;
                else
                    p.Orientation = PELMETRARichTextBoxOrientation.Portrait;

                // Margins go into the layout's current Margins object, which is a clone whenever a
                // preset was picked in ddbMargins.
                p.Margins.LeftMM = spnMarginLeft.Value;
                p.Margins.RightMM = spnMarginRight.Value;
                p.Margins.TopMM = spnMarginTop.Value;
                p.Margins.BottomMM = spnMarginBottom.Value;
            });
        }

        /// <summary>
        /// Applies the dialog's results to the bound box: first the layout object, then right
        /// margin color, right margin style and selection margin, then a change notification. It
        /// uses RTFBOX without a null check, so a box must have been set through SetRTFBox or the
        /// box constructor. The display settings come straight from their controls, not from the
        /// caches.
        /// </summary>
        protected override void OnPELMETRASaveData ()
        {
            base.OnPELMETRASaveData ();

            // Hands the edited layout to the box's PageLayout setter; the layout was filled by
            // OnPELMETRAWriteData during validation.
            RTFBOX.PageLayout = _pageLayout;

            // The color comes from the color label as it stands at save time, which starts at the
            // cached box color.
            this.RTFBOX.NoneEditRegionBackColor = this.lbcDimRightMarginColor.SelectedKnownColor;
            // The box's current style is passed as the argument to GetSelectedItemTag along with
            // the dropdown selection.
            this.RTFBOX.PELMETRASetRightMarginStyle (ddbDimRightMarginStyle.GetSelectedItemTag (RTFBOX.RightMarginStyle));
            this.RTFBOX.ShowSelectionMargin = chkSelectionMargin.Checked;

            // Raised last, after layout and display properties are all set, so listeners see the
            // final state with reason PageLayout.
            RTFBOX.E2KRTFNotifyTextMetaChangeOccurred (new E2KRTFBoxMetaTextChangeEventArgs (E2KRTFBoxMetaTextChangeReason.PageLayout));
        }

        /// <summary>
        /// Round trip before base validation: controls go into the layout, then the layout comes
        /// back into the controls. Writing first keeps the user's edits; reading first would
        /// overwrite them with the old layout values. The reread also refreshes the derived text
        /// dimension fields and reselects presets whose name or formatted margins match.
        /// </summary>
        protected override bool OnPELMETRAValidateData (CheckErrorListener yListener, PELMETRANotificationEventArgs e)
        {
            // Pushes the current spinner and orientation values into _pageLayout.
            this.OnPELMETRAWriteData ();
            // Pulls the layout back so the read-only text dimension fields reflect the values just
            // written.
            this.OnPELMETRAReadData ();
            return base.OnPELMETRAValidateData (yListener, e);
        }

        #endregion

        #region UI event handling

        /// <summary>
        /// Cached right margin color, declared here among the UI members; SetRTFBox fills it and
        /// feeds it to lbcDimRightMarginColor.
        /// </summary>
        private Color _cacheRTFRightMarginColor = Color.Empty;

        /// <summary>
        /// Click handler for both orientation labels. The label whose Name matches becomes selected
        /// and the other is cleared. For example, clicking lblLandscape gives Portrait false and
        /// Landscape true. The layout itself changes only at the next write.
        /// </summary>
        private void lblPortrait_Landscape_Click (object sender, EventArgs e)
        {
            // The comparison uses the control names set in InitializeComponent, so renaming either
            // label there breaks this handler.
            lblPortrait.Selected = (sender as PELMETRALabel).Name == "lblPortrait";
            lblLandscape.Selected = (sender as PELMETRALabel).Name == "lblLandscape";
            // Marks the dialog as changed, since orientation lives only in label state until the
            // next write.
            this.PELMETRASetDataChanged ();
        }

        /// <summary>
        /// Applies a chosen paper preset when UI events are enabled. The clone goes into the
        /// layout, and the preset size goes into the paper spinners and the text dimension fields.
        /// The spinner assignments run inside the _uiEvents section; setting width before height
        /// could otherwise let spnPaperFormat_ValueChanged see the old height, find it different
        /// from the new preset and clear the selection just made.
        /// </summary>
        private void ddbPaperFormat_PELMETRADropDownSelectionChanged (object sender, EventArgs e)
        {
            if (_uiEvents.Enabled == true)
            {
                using (this._uiEvents.PushPopSection ())
                {
                    // The tag is null for the nothing-selected entry or a non-paper tag, and then
                    // nothing changes.
                    PELMETRARichTextBoxPaperFormat paper = ddbPaperFormat.GetSelectedItemTag () as PELMETRARichTextBoxPaperFormat;
                    if (paper != null)
                    {
                        // A clone, so later writes of spinner values into p.PaperFormat do not
                        // alter the preset held by the dropdown list.
                        _pageLayout.PaperFormat = DeepCloner.CloneWithSerialize (paper);
                        // The spinners take the preset's numbers; they reach the layout at the
                        // next write.
                        spnPaperWidth.Value = paper.WidthMM;
                        spnPaperHeight.Value = paper.HeightMM;

                        // The text dimension fields show the raw paper size here until the next
                        // read replaces them with the layout's TextDimensions.
                        spnDimsWidthMM.Value = paper.WidthMM;
                        spnDimsHeightMM.Value = paper.HeightMM;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a chosen margin preset, following the paper handler: it returns at once while UI
        /// events are disabled, then clones the preset into the layout and copies its four values
        /// into the margin spinners inside a _uiEvents section.
        /// </summary>
        private void ddbMargins_PELMETRADropDownSelectionChanged (object sender, EventArgs e)
        {
            //  if the controls are initializing, were are not active
            if (_uiEvents.Enabled == false) return;

            using (_uiEvents.PushPopSection ())
            {
                // Null for the nothing-selected entry, which leaves margins and spinners
                // untouched.
                PELMETRARichTextBoxMargins m = ddbMargins.GetSelectedItemTag () as PELMETRARichTextBoxMargins;
                if (m != null)
                {
                    // A copy of the preset object is assigned.
                    _pageLayout.Margins = DeepCloner.CloneWithSerialize (m);
                    // Set inside the section, because each single assignment leaves the other
                    // three spinners on old values that spnMargin_ValueChanged would compare
                    // against this preset.
                    spnMarginLeft.Value = m.LeftMM;
                    spnMarginRight.Value = m.RightMM;
                    spnMarginTop.Value = m.TopMM;
                    spnMarginBottom.Value = m.BottomMM;
                }
            }
        }

        /// <summary>
        /// Drops the paper preset once a size spinner departs from it. Only when a preset is
        /// selected and either spinner differs from its size is the dropdown cleared and the
        /// layout's PaperFormat name blanked. For example, with a 210 x 297 preset selected,
        /// changing the width to 200 clears the selection. The sizes themselves reach the layout
        /// only at the next write.
        /// </summary>
        private void spnPaperFormat_ValueChanged (object sender, EventArgs e)
        {
            if (_uiEvents.Enabled == true)
            {
                using (this._uiEvents.PushPopSection ())
                {
                    // With nothing selected the tag is null, so edits to a custom size do nothing
                    // here.
                    PELMETRARichTextBoxPaperFormat paper = ddbPaperFormat.GetSelectedItemTag () as PELMETRARichTextBoxPaperFormat;
                    if (paper != null)
                    {
                        // Either dimension differing is enough; matching both keeps the preset
                        // selected.
                        if ((spnPaperWidth.Value != paper.WidthMM) || (spnPaperHeight.Value != paper.HeightMM))
                        {
                            // Runs inside the section, so the dropdown change does not re-enter
                            // the preset handler.
                            ddbPaperFormat.ClearSelection ();
                            // PageLayout returns _pageLayout; its PaperFormat is a clone after a
                            // preset pick, so blanking the name does not touch the preset list.
                            PageLayout.PaperFormat.Name = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wired in InitializeComponent rather than in the constructor, so it is active whether or
        /// not CALNETECRunMode.Active is true. It keeps the read-only left margin spinner in step
        /// with the checkbox.
        /// </summary>
        private void chkSelectionMargin_CheckedChanged (object sender, EventArgs e)
        {
            // Same formula as in SetRTFBox: 8 when checked, 2 when not.
            spnDimsMarginLeft.Value = (chkSelectionMargin.Checked ? 6 : 0) + 2;
        }

        /// <summary>
        /// Drops the margin preset once any of the four margin spinners departs from it. When a
        /// preset is selected and any value differs, the dropdown is cleared and the layout's
        /// Margins name blanked. The values reach the layout at the next write.
        /// </summary>
        private void spnMargin_ValueChanged (object sender, EventArgs e)
        {
            if (_uiEvents.Enabled == true)
            {
                using (this._uiEvents.PushPopSection ())
                {
                    // Nothing selected gives a null tag, and custom margins are then left alone.
                    PELMETRARichTextBoxMargins m = ddbMargins.GetSelectedItemTag () as PELMETRARichTextBoxMargins;
                    if (m != null)
                    {
                        // A single differing side, for example a left margin of 25 against a
                        // preset value of 20, is enough to leave the preset.
                        if (spnMarginLeft.Value != m.LeftMM || spnMarginRight.Value != m.RightMM || spnMarginTop.Value != m.TopMM || spnMarginBottom.Value != m.BottomMM)
                        {
                            ddbMargins.ClearSelection ();
                            // Blanks the name on the layout's own Margins object; the read step
                            // still matches margin presets by the text FormattedSmall returns.
                            PageLayout.Margins.Name = "";
                        }
                    }
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Disposes the components container only on an explicit dispose and only when it exists,
        /// then lets the base dispose the rest.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        /// <summary>
        /// Creates and lays out all controls of both tabs. Initialization is bracketed by BeginInit
        /// and SuspendLayout calls that are matched by EndInit and ResumeLayout at the end, so
        /// properties are set without intermediate layout passes. Orientation, color and other
        /// defaults set here are replaced at runtime by SetRTFBox and the read step.
        /// </summary>
        private void InitializeComponent ()
        {
            // Supplies the images for the header and orientation labels, looked up by keys such as
            // "lblPortrait.Image".
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (PELMETRADialogRTFPageLayout));
            this.grpMargins = new System.Windows.Forms.GroupBox ();
            this.pelmeTraLabel6 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.ddbMargins = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown ();
            this.lblHMargins = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.spnMarginBottom = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.spnMarginTop = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.spnMarginRight = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.spnMarginLeft = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.lblHMarginRight = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHMarginBottom = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHMarginTop = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHMarginLeft = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.panelBase = new System.Windows.Forms.Panel ();
            this.tabPageLayout = new System.Windows.Forms.TabControl ();
            this.tpPageLayout = new System.Windows.Forms.TabPage ();
            this.grpTextDimensions = new System.Windows.Forms.GroupBox ();
            this.spnDimsHeightMM = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.spnDimsWidthMM = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.pelmeTraLabel2 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.pelmeTraLabel3 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.grpOrientation = new System.Windows.Forms.GroupBox ();
            this.lblPortrait = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.pelmeTraLabel1 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblLandscape = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.grpPaperFormat = new System.Windows.Forms.GroupBox ();
            this.lblHFormat = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.spnPaperHeight = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.ddbPaperFormat = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown ();
            this.spnPaperWidth = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinFloatMM ();
            this.lblHPaperFormat = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHHeight = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHWidth = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.tpDimensions = new System.Windows.Forms.TabPage ();
            this.grpInternal = new System.Windows.Forms.GroupBox ();
            this.lblHDimensions = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.spnDimsHeightPx = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner ();
            this.spnDimsWidthPx = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner ();
            this.lblHDimsHeightPx = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHDimsWidthPx = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblDimsMarginRightMM = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHRightMarginColor = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lbcDimRightMarginColor = new CALNETEC.Windows.Forms.Colors.PELMETRAColorSelectionLabel ();
            this.lblHRightMarginStyle = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.ddbDimRightMarginStyle = new CALNETEC.Windows.Forms.DropDowns.PELMETRAListDropDown ();
            this.chkSelectionMargin = new System.Windows.Forms.CheckBox ();
            this.spnDimsMarginRight = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner ();
            this.spnDimsMarginLeft = new CALNETEC.Windows.Forms.TextBoxes.PELMETRASpinner ();
            this.pelmeTraLabel4 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.pelmeTraLabel5 = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            this.lblHDimMargins = new CALNETEC.Windows.Forms.Labels.PELMETRALabel ();
            ((System.ComponentModel.ISupportInitialize) (this.errorProvider)).BeginInit ();
            // Layout of each container is suspended before its children are added and resumed
            // after everything is configured.
            this.grpMargins.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbMargins)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginBottom)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginTop)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginRight)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginLeft)).BeginInit ();
            this.panelBase.SuspendLayout ();
            this.tabPageLayout.SuspendLayout ();
            this.tpPageLayout.SuspendLayout ();
            this.grpTextDimensions.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsHeightMM)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsWidthMM)).BeginInit ();
            this.grpOrientation.SuspendLayout ();
            this.grpPaperFormat.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnPaperHeight)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbPaperFormat)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnPaperWidth)).BeginInit ();
            this.tpDimensions.SuspendLayout ();
            this.grpInternal.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsHeightPx)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsWidthPx)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbDimRightMarginStyle)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsMarginRight)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsMarginLeft)).BeginInit ();
            // The form's own layout is suspended last and resumed last, after all child
            // containers.
            this.SuspendLayout ();
            // 
            // grpMargins
            // 
            this.grpMargins.Controls.Add (this.pelmeTraLabel6);
            // The margin preset dropdown and its four spinners share this group.
            this.grpMargins.Controls.Add (this.ddbMargins);
            this.grpMargins.Controls.Add (this.lblHMargins);
            this.grpMargins.Controls.Add (this.spnMarginBottom);
            this.grpMargins.Controls.Add (this.spnMarginTop);
            this.grpMargins.Controls.Add (this.spnMarginRight);
            this.grpMargins.Controls.Add (this.spnMarginLeft);
            this.grpMargins.Controls.Add (this.lblHMarginRight);
            this.grpMargins.Controls.Add (this.lblHMarginBottom);
            this.grpMargins.Controls.Add (this.lblHMarginTop);
            this.grpMargins.Controls.Add (this.lblHMarginLeft);
            // Docked to the top; the stacking order of the page tab groups follows the order they
            // are added to tpPageLayout.
            this.grpMargins.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpMargins.Location = new System.Drawing.Point (3, 165);
            this.grpMargins.Name = "grpMargins";
            this.grpMargins.Size = new System.Drawing.Size (402, 107);
            this.grpMargins.TabIndex = 2;
            this.grpMargins.TabStop = false;
            // Group caption states that margin values are in millimetres, matching the
            // PELMETRASpinFloatMM spinners.
            this.grpMargins.Text = "Seitenränder (mm): ";
            // 
            // pelmeTraLabel6
            // 
            this.pelmeTraLabel6.AutoSize = true;
            this.pelmeTraLabel6.Location = new System.Drawing.Point (58, 24);
            this.pelmeTraLabel6.Name = "pelmeTraLabel6";
            this.pelmeTraLabel6.Size = new System.Drawing.Size (53, 13);
            this.pelmeTraLabel6.TabIndex = 9;
            this.pelmeTraLabel6.Text = "Vorlagen:";
            // 
            // ddbMargins
            // 
            this.cmEventNotifier.SetEventNotification (this.ddbMargins, true);
            // The margin preset dropdown sits above the two columns of spinners, left/right and
            // top/bottom.
            this.ddbMargins.Location = new System.Drawing.Point (117, 21);
            this.ddbMargins.Name = "ddbMargins";
            // Shows a nothing-selected entry with the text set on the next line, which is where
            // the dropdown stands once the spinner handlers clear a preset.
            this.ddbMargins.NothingSelectedItemVisible = true;
            this.ddbMargins.NothingSelectedText = "<Benutzerdefiniert>";
            this.ddbMargins.Size = new System.Drawing.Size (228, 21);
            this.ddbMargins.TabIndex = 10;
            // 
            // lblHMargins
            // 
            this.lblHMargins.BackColor = System.Drawing.Color.Transparent;
            // Image loaded from resources, with ImageKeyName kept alongside it.
            this.lblHMargins.Image = ((System.Drawing.Image) (resources.GetObject ("lblHMargins.Image")));
            this.lblHMargins.ImageKeyName = "FORMAT.Margins";
            this.lblHMargins.Location = new System.Drawing.Point (6, 18);
            this.lblHMargins.Name = "lblHMargins";
            this.lblHMargins.PreferLargeImage = true;
            this.lblHMargins.Size = new System.Drawing.Size (32, 32);
            this.lblHMargins.TabIndex = 0;
            this.lblHMargins.TabStop = true;
            // 
            // spnMarginBottom
            // 
            this.spnMarginBottom.Location = new System.Drawing.Point (266, 72);
            this.spnMarginBottom.Name = "spnMarginBottom";
            this.spnMarginBottom.Size = new System.Drawing.Size (80, 21);
            // Tab indexes run 2, 4, 6, 8 for left, right, top and bottom, each after its label.
            this.spnMarginBottom.TabIndex = 8;
            // 
            // spnMarginTop
            // 
            this.spnMarginTop.Location = new System.Drawing.Point (266, 48);
            this.spnMarginTop.Name = "spnMarginTop";
            this.spnMarginTop.Size = new System.Drawing.Size (80, 21);
            this.spnMarginTop.TabIndex = 6;
            // 
            // spnMarginRight
            // 
            this.spnMarginRight.Location = new System.Drawing.Point (117, 72);
            this.spnMarginRight.Name = "spnMarginRight";
            this.spnMarginRight.Size = new System.Drawing.Size (80, 21);
            this.spnMarginRight.TabIndex = 4;
            // 
            // spnMarginLeft
            // 
            this.spnMarginLeft.Location = new System.Drawing.Point (117, 48);
            this.spnMarginLeft.Name = "spnMarginLeft";
            this.spnMarginLeft.Size = new System.Drawing.Size (80, 21);
            this.spnMarginLeft.TabIndex = 2;
            // 
            // lblHMarginRight
            // 
            this.lblHMarginRight.AutoSize = true;
            this.lblHMarginRight.Location = new System.Drawing.Point (64, 74);
            this.lblHMarginRight.Name = "lblHMarginRight";
            this.lblHMarginRight.Size = new System.Drawing.Size (44, 13);
            this.lblHMarginRight.TabIndex = 3;
            this.lblHMarginRight.Text = "Rechts:";
            // 
            // lblHMarginBottom
            // 
            this.lblHMarginBottom.AutoSize = true;
            this.lblHMarginBottom.Location = new System.Drawing.Point (212, 74);
            this.lblHMarginBottom.Name = "lblHMarginBottom";
            this.lblHMarginBottom.Size = new System.Drawing.Size (40, 13);
            this.lblHMarginBottom.TabIndex = 7;
            this.lblHMarginBottom.Text = "Unten:";
            // 
            // lblHMarginTop
            // 
            this.lblHMarginTop.AutoSize = true;
            this.lblHMarginTop.Location = new System.Drawing.Point (212, 50);
            this.lblHMarginTop.Name = "lblHMarginTop";
            this.lblHMarginTop.Size = new System.Drawing.Size (37, 13);
            this.lblHMarginTop.TabIndex = 5;
            this.lblHMarginTop.Text = "Oben:";
            // 
            // lblHMarginLeft
            // 
            this.lblHMarginLeft.AutoSize = true;
            this.lblHMarginLeft.Location = new System.Drawing.Point (64, 50);
            this.lblHMarginLeft.Name = "lblHMarginLeft";
            this.lblHMarginLeft.Size = new System.Drawing.Size (34, 13);
            this.lblHMarginLeft.TabIndex = 1;
            this.lblHMarginLeft.Text = "Links:";
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add (this.tabPageLayout);
            // Fills the client area; its single child is the tab control.
            this.panelBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBase.Location = new System.Drawing.Point (0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new System.Windows.Forms.Padding (4);
            this.panelBase.Size = new System.Drawing.Size (424, 369);
            this.panelBase.TabIndex = 0;
            // 
            // tabPageLayout
            // 
            this.tabPageLayout.Controls.Add (this.tpPageLayout);
            // Two tabs: the page layout tab and the display tab.
            this.tabPageLayout.Controls.Add (this.tpDimensions);
            this.tabPageLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPageLayout.Location = new System.Drawing.Point (4, 4);
            this.tabPageLayout.Name = "tabPageLayout";
            this.tabPageLayout.SelectedIndex = 0;
            this.tabPageLayout.Size = new System.Drawing.Size (416, 361);
            this.tabPageLayout.TabIndex = 0;
            // 
            // tpPageLayout
            // 
            this.tpPageLayout.Controls.Add (this.grpTextDimensions);
            this.tpPageLayout.Controls.Add (this.grpMargins);
            this.tpPageLayout.Controls.Add (this.grpOrientation);
            this.tpPageLayout.Controls.Add (this.grpPaperFormat);
            this.tpPageLayout.Location = new System.Drawing.Point (4, 22);
            this.tpPageLayout.Name = "tpPageLayout";
            this.tpPageLayout.Padding = new System.Windows.Forms.Padding (3);
            this.tpPageLayout.Size = new System.Drawing.Size (408, 335);
            this.tpPageLayout.TabIndex = 0;
            this.tpPageLayout.Text = "Seite";
            this.tpPageLayout.UseVisualStyleBackColor = true;
            // 
            // grpTextDimensions
            // 
            this.grpTextDimensions.Controls.Add (this.spnDimsHeightMM);
            this.grpTextDimensions.Controls.Add (this.spnDimsWidthMM);
            this.grpTextDimensions.Controls.Add (this.pelmeTraLabel2);
            this.grpTextDimensions.Controls.Add (this.pelmeTraLabel3);
            // Fill takes what is left below the three top groups: 335 - 3 - 272 = 60, the group's
            // height.
            this.grpTextDimensions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpTextDimensions.Location = new System.Drawing.Point (3, 272);
            this.grpTextDimensions.Name = "grpTextDimensions";
            this.grpTextDimensions.Size = new System.Drawing.Size (402, 60);
            this.grpTextDimensions.TabIndex = 3;
            this.grpTextDimensions.TabStop = false;
            this.grpTextDimensions.Text = "Resultierender Textbereich (mm): ";
            // 
            // spnDimsHeightMM
            // 
            this.spnDimsHeightMM.Location = new System.Drawing.Point (266, 22);
            this.spnDimsHeightMM.Name = "spnDimsHeightMM";
            // Read-only, because the value comes from the layout's TextDimensions or from a paper
            // preset pick, never from typing.
            this.spnDimsHeightMM.ReadOnly = true;
            this.spnDimsHeightMM.Size = new System.Drawing.Size (80, 21);
            this.spnDimsHeightMM.TabIndex = 3;
            // 
            // spnDimsWidthMM
            // 
            this.spnDimsWidthMM.Location = new System.Drawing.Point (117, 22);
            this.spnDimsWidthMM.Name = "spnDimsWidthMM";
            this.spnDimsWidthMM.ReadOnly = true;
            this.spnDimsWidthMM.Size = new System.Drawing.Size (80, 21);
            this.spnDimsWidthMM.TabIndex = 1;
            // 
            // pelmeTraLabel2
            // 
            this.pelmeTraLabel2.AutoSize = true;
            this.pelmeTraLabel2.Location = new System.Drawing.Point (212, 24);
            this.pelmeTraLabel2.Name = "pelmeTraLabel2";
            this.pelmeTraLabel2.Size = new System.Drawing.Size (36, 13);
            this.pelmeTraLabel2.TabIndex = 2;
            this.pelmeTraLabel2.Text = "Höhe:";
            // 
            // pelmeTraLabel3
            // 
            this.pelmeTraLabel3.AutoSize = true;
            this.pelmeTraLabel3.Location = new System.Drawing.Point (63, 24);
            this.pelmeTraLabel3.Name = "pelmeTraLabel3";
            this.pelmeTraLabel3.Size = new System.Drawing.Size (39, 13);
            this.pelmeTraLabel3.TabIndex = 0;
            this.pelmeTraLabel3.Text = "Breite:";
            // 
            // grpOrientation
            // 
            this.grpOrientation.Controls.Add (this.lblPortrait);
            this.grpOrientation.Controls.Add (this.pelmeTraLabel1);
            this.grpOrientation.Controls.Add (this.lblLandscape);
            this.grpOrientation.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpOrientation.Location = new System.Drawing.Point (3, 82);
            this.grpOrientation.Name = "grpOrientation";
            this.grpOrientation.Size = new System.Drawing.Size (402, 83);
            this.grpOrientation.TabIndex = 1;
            this.grpOrientation.TabStop = false;
            this.grpOrientation.Text = "Ausrichtung: ";
            // 
            // lblPortrait
            // 
            this.lblPortrait.BackColor = System.Drawing.Color.Transparent;
            // Bordered and mouse-highlighted so the label behaves like a toggle button; the click
            // handler sets its Selected state.
            this.lblPortrait.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblPortrait.EnableMouseHighLighting = true;
            this.lblPortrait.Image = ((System.Drawing.Image) (resources.GetObject ("lblPortrait.Image")));
            this.lblPortrait.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            // Image key and resource image refer to the same picture; the Text below the image
            // names the orientation.
            this.lblPortrait.ImageKeyName = "PRINT.Portrait";
            this.lblPortrait.Location = new System.Drawing.Point (115, 16);
            this.lblPortrait.Name = "lblPortrait";
            this.lblPortrait.Padding = new System.Windows.Forms.Padding (1);
            this.lblPortrait.PreferLargeImage = true;
            this.lblPortrait.Size = new System.Drawing.Size (83, 55);
            this.lblPortrait.TabIndex = 1;
            this.lblPortrait.TabStop = true;
            this.lblPortrait.Text = "Hochformat";
            this.lblPortrait.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblPortrait.UseBorderHighLighting = true;
            // 
            // pelmeTraLabel1
            // 
            this.pelmeTraLabel1.BackColor = System.Drawing.Color.Transparent;
            this.pelmeTraLabel1.Image = ((System.Drawing.Image) (resources.GetObject ("pelmeTraLabel1.Image")));
            this.pelmeTraLabel1.ImageKeyName = "PRINT.ChangeOrientation";
            this.pelmeTraLabel1.Location = new System.Drawing.Point (6, 16);
            this.pelmeTraLabel1.Name = "pelmeTraLabel1";
            this.pelmeTraLabel1.PreferLargeImage = true;
            this.pelmeTraLabel1.Size = new System.Drawing.Size (32, 32);
            this.pelmeTraLabel1.TabIndex = 0;
            this.pelmeTraLabel1.TabStop = true;
            // 
            // lblLandscape
            // 
            this.lblLandscape.BackColor = System.Drawing.Color.Transparent;
            // Mirrors lblPortrait except for position, image and text, since both share one click
            // handler.
            this.lblLandscape.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblLandscape.EnableMouseHighLighting = true;
            this.lblLandscape.Image = ((System.Drawing.Image) (resources.GetObject ("lblLandscape.Image")));
            this.lblLandscape.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblLandscape.ImageKeyName = "PRINT.Landscape";
            this.lblLandscape.Location = new System.Drawing.Point (212, 16);
            // The click handler compares against this exact Name.
            this.lblLandscape.Name = "lblLandscape";
            this.lblLandscape.Padding = new System.Windows.Forms.Padding (1);
            this.lblLandscape.PreferLargeImage = true;
            this.lblLandscape.Size = new System.Drawing.Size (83, 55);
            this.lblLandscape.TabIndex = 2;
            this.lblLandscape.TabStop = true;
            this.lblLandscape.Text = "Querformat";
            this.lblLandscape.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.lblLandscape.UseBorderHighLighting = true;
            // 
            // grpPaperFormat
            // 
            this.grpPaperFormat.Controls.Add (this.lblHFormat);
            this.grpPaperFormat.Controls.Add (this.spnPaperHeight);
            this.grpPaperFormat.Controls.Add (this.ddbPaperFormat);
            this.grpPaperFormat.Controls.Add (this.spnPaperWidth);
            this.grpPaperFormat.Controls.Add (this.lblHPaperFormat);
            this.grpPaperFormat.Controls.Add (this.lblHHeight);
            this.grpPaperFormat.Controls.Add (this.lblHWidth);
            this.grpPaperFormat.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpPaperFormat.Location = new System.Drawing.Point (3, 3);
            this.grpPaperFormat.Name = "grpPaperFormat";
            this.grpPaperFormat.Size = new System.Drawing.Size (402, 79);
            this.grpPaperFormat.TabIndex = 0;
            this.grpPaperFormat.TabStop = false;
            this.grpPaperFormat.Text = "Papierformat (mm): ";
            // 
            // lblHFormat
            // 
            this.lblHFormat.AutoSize = true;
            this.lblHFormat.Location = new System.Drawing.Point (59, 24);
            this.lblHFormat.Name = "lblHFormat";
            this.lblHFormat.Size = new System.Drawing.Size (45, 13);
            this.lblHFormat.TabIndex = 1;
            this.lblHFormat.Text = "Format:";
            // 
            // spnPaperHeight
            // 
            this.spnPaperHeight.Location = new System.Drawing.Point (266, 48);
            this.spnPaperHeight.Name = "spnPaperHeight";
            this.spnPaperHeight.Size = new System.Drawing.Size (80, 21);
            this.spnPaperHeight.TabIndex = 6;
            // 
            // ddbPaperFormat
            // 
            this.cmEventNotifier.SetEventNotification (this.ddbPaperFormat, true);
            this.ddbPaperFormat.Location = new System.Drawing.Point (118, 21);
            this.ddbPaperFormat.Name = "ddbPaperFormat";
            this.ddbPaperFormat.NothingSelectedItemVisible = true;
            this.ddbPaperFormat.NothingSelectedText = "<Benutzerdefiniert>";
            this.ddbPaperFormat.Size = new System.Drawing.Size (228, 21);
            this.ddbPaperFormat.TabIndex = 2;
            // 
            // spnPaperWidth
            // 
            this.spnPaperWidth.Location = new System.Drawing.Point (118, 46);
            this.spnPaperWidth.Name = "spnPaperWidth";
            this.spnPaperWidth.Size = new System.Drawing.Size (80, 21);
            this.spnPaperWidth.TabIndex = 4;
            // 
            // lblHPaperFormat
            // 
            this.lblHPaperFormat.BackColor = System.Drawing.Color.Transparent;
            this.lblHPaperFormat.Image = ((System.Drawing.Image) (resources.GetObject ("lblHPaperFormat.Image")));
            this.lblHPaperFormat.ImageKeyName = "FORMAT.PaperFormat";
            this.lblHPaperFormat.Location = new System.Drawing.Point (6, 17);
            this.lblHPaperFormat.Name = "lblHPaperFormat";
            this.lblHPaperFormat.PreferLargeImage = true;
            this.lblHPaperFormat.Size = new System.Drawing.Size (32, 32);
            this.lblHPaperFormat.TabIndex = 0;
            this.lblHPaperFormat.TabStop = true;
            // 
            // lblHHeight
            // 
            this.lblHHeight.AutoSize = true;
            this.lblHHeight.Location = new System.Drawing.Point (212, 50);
            this.lblHHeight.Name = "lblHHeight";
            this.lblHHeight.Size = new System.Drawing.Size (36, 13);
            this.lblHHeight.TabIndex = 5;
            this.lblHHeight.Text = "Höhe:";
            // 
            // lblHWidth
            // 
            this.lblHWidth.AutoSize = true;
            this.lblHWidth.Location = new System.Drawing.Point (63, 48);
            this.lblHWidth.Name = "lblHWidth";
            this.lblHWidth.Size = new System.Drawing.Size (39, 13);
            this.lblHWidth.TabIndex = 3;
            this.lblHWidth.Text = "Breite:";
            // 
            // tpDimensions
            // 
            this.tpDimensions.Controls.Add (this.grpInternal);
            this.tpDimensions.Location = new System.Drawing.Point (4, 22);
            this.tpDimensions.Name = "tpDimensions";
            this.tpDimensions.Padding = new System.Windows.Forms.Padding (3);
            this.tpDimensions.Size = new System.Drawing.Size (408, 335);
            this.tpDimensions.TabIndex = 1;
            this.tpDimensions.Text = "Darstellung";
            this.tpDimensions.UseVisualStyleBackColor = true;
            // 
            // grpInternal
            // 
            this.grpInternal.Controls.Add (this.lblHDimensions);
            this.grpInternal.Controls.Add (this.spnDimsHeightPx);
            this.grpInternal.Controls.Add (this.spnDimsWidthPx);
            this.grpInternal.Controls.Add (this.lblHDimsHeightPx);
            this.grpInternal.Controls.Add (this.lblHDimsWidthPx);
            this.grpInternal.Controls.Add (this.lblDimsMarginRightMM);
            this.grpInternal.Controls.Add (this.lblHRightMarginColor);
            this.grpInternal.Controls.Add (this.lbcDimRightMarginColor);
            this.grpInternal.Controls.Add (this.lblHRightMarginStyle);
            this.grpInternal.Controls.Add (this.ddbDimRightMarginStyle);
            this.grpInternal.Controls.Add (this.chkSelectionMargin);
            this.grpInternal.Controls.Add (this.spnDimsMarginRight);
            this.grpInternal.Controls.Add (this.spnDimsMarginLeft);
            this.grpInternal.Controls.Add (this.pelmeTraLabel4);
            this.grpInternal.Controls.Add (this.pelmeTraLabel5);
            this.grpInternal.Controls.Add (this.lblHDimMargins);
            this.grpInternal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpInternal.Location = new System.Drawing.Point (3, 3);
            this.grpInternal.Name = "grpInternal";
            this.grpInternal.Size = new System.Drawing.Size (402, 329);
            this.grpInternal.TabIndex = 4;
            this.grpInternal.TabStop = false;
            this.grpInternal.Text = "Sichtbarer Textbereich (px):";
            // 
            // lblHDimensions
            // 
            this.lblHDimensions.AutoSize = true;
            this.lblHDimensions.Location = new System.Drawing.Point (6, 25);
            this.lblHDimensions.Name = "lblHDimensions";
            this.lblHDimensions.Size = new System.Drawing.Size (64, 13);
            this.lblHDimensions.TabIndex = 28;
            this.lblHDimensions.Text = "Dimensions:";
            // 
            // spnDimsHeightPx
            // 
            this.spnDimsHeightPx.Location = new System.Drawing.Point (292, 23);
            // Pixel spinners are capped at 10000; all four pixel spinners on this tab share that
            // maximum.
            this.spnDimsHeightPx.Maximum = 10000;
            this.spnDimsHeightPx.Name = "spnDimsHeightPx";
            // Read-only, because the pixel text size only mirrors the layout's TextDimensions.
            this.spnDimsHeightPx.ReadOnly = true;
            this.spnDimsHeightPx.Size = new System.Drawing.Size (80, 21);
            this.spnDimsHeightPx.TabIndex = 27;
            // 
            // spnDimsWidthPx
            // 
            this.spnDimsWidthPx.Location = new System.Drawing.Point (143, 23);
            this.spnDimsWidthPx.Maximum = 10000;
            this.spnDimsWidthPx.Name = "spnDimsWidthPx";
            this.spnDimsWidthPx.ReadOnly = true;
            this.spnDimsWidthPx.Size = new System.Drawing.Size (80, 21);
            this.spnDimsWidthPx.TabIndex = 25;
            // 
            // lblHDimsHeightPx
            // 
            this.lblHDimsHeightPx.AutoSize = true;
            this.lblHDimsHeightPx.Location = new System.Drawing.Point (238, 25);
            this.lblHDimsHeightPx.Name = "lblHDimsHeightPx";
            this.lblHDimsHeightPx.Size = new System.Drawing.Size (36, 13);
            this.lblHDimsHeightPx.TabIndex = 26;
            this.lblHDimsHeightPx.Text = "Höhe:";
            // 
            // lblHDimsWidthPx
            // 
            this.lblHDimsWidthPx.AutoSize = true;
            this.lblHDimsWidthPx.Location = new System.Drawing.Point (89, 25);
            this.lblHDimsWidthPx.Name = "lblHDimsWidthPx";
            this.lblHDimsWidthPx.Size = new System.Drawing.Size (39, 13);
            this.lblHDimsWidthPx.TabIndex = 24;
            this.lblHDimsWidthPx.Text = "Breite:";
            // 
            // lblDimsMarginRightMM
            // 
            this.lblDimsMarginRightMM.AutoSize = true;
            this.lblDimsMarginRightMM.Location = new System.Drawing.Point (233, 84);
            this.lblDimsMarginRightMM.Name = "lblDimsMarginRightMM";
            this.lblDimsMarginRightMM.Size = new System.Drawing.Size (107, 13);
            this.lblDimsMarginRightMM.TabIndex = 23;
            // Placeholder text that SetRTFBox replaces with the millimetre value of the right
            // margin.
            this.lblDimsMarginRightMM.Text = "<RightMargin (mm)>";
            // 
            // lblHRightMarginColor
            // 
            this.lblHRightMarginColor.AutoSize = true;
            this.lblHRightMarginColor.Location = new System.Drawing.Point (91, 149);
            this.lblHRightMarginColor.Name = "lblHRightMarginColor";
            this.lblHRightMarginColor.Size = new System.Drawing.Size (39, 13);
            this.lblHRightMarginColor.TabIndex = 22;
            this.lblHRightMarginColor.Text = "Farbe:";
            // 
            // lbcDimRightMarginColor
            // 
            this.lbcDimRightMarginColor.BackColor = System.Drawing.Color.Transparent;
            this.lbcDimRightMarginColor.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lbcDimRightMarginColor.EnableMouseHighLighting = true;
            this.lbcDimRightMarginColor.FrameColor = System.Drawing.Color.Gainsboro;
            this.lbcDimRightMarginColor.Location = new System.Drawing.Point (142, 144);
            this.lbcDimRightMarginColor.Margin = new System.Windows.Forms.Padding (2);
            this.lbcDimRightMarginColor.Name = "lbcDimRightMarginColor";
            this.lbcDimRightMarginColor.Padding = new System.Windows.Forms.Padding (22, 0, 0, 0);
            // Design-time default color, replaced by the cached box color when data is read.
            this.lbcDimRightMarginColor.SelectedKnownColor = System.Drawing.Color.AliceBlue;
            this.lbcDimRightMarginColor.Size = new System.Drawing.Size (147, 22);
            this.lbcDimRightMarginColor.TabIndex = 21;
            this.lbcDimRightMarginColor.Text = "AliceBlue";
            this.lbcDimRightMarginColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHRightMarginStyle
            // 
            this.lblHRightMarginStyle.AutoSize = true;
            this.lblHRightMarginStyle.Location = new System.Drawing.Point (89, 122);
            this.lblHRightMarginStyle.Name = "lblHRightMarginStyle";
            this.lblHRightMarginStyle.Size = new System.Drawing.Size (36, 13);
            this.lblHRightMarginStyle.TabIndex = 17;
            this.lblHRightMarginStyle.Text = "Rand:";
            // 
            // ddbDimRightMarginStyle
            // 
            this.ddbDimRightMarginStyle.Location = new System.Drawing.Point (143, 119);
            this.ddbDimRightMarginStyle.Name = "ddbDimRightMarginStyle";
            this.ddbDimRightMarginStyle.Size = new System.Drawing.Size (146, 21);
            this.ddbDimRightMarginStyle.TabIndex = 16;
            // 
            // chkSelectionMargin
            // 
            this.chkSelectionMargin.AutoSize = true;
            this.chkSelectionMargin.Location = new System.Drawing.Point (236, 62);
            this.chkSelectionMargin.Name = "chkSelectionMargin";
            this.chkSelectionMargin.Size = new System.Drawing.Size (130, 17);
            this.chkSelectionMargin.TabIndex = 15;
            this.chkSelectionMargin.Text = "Show SelectionMargin";
            this.chkSelectionMargin.UseVisualStyleBackColor = true;
            // Handler attached here, not in the constructor, so the left margin spinner follows
            // the checkbox in every run mode.
            this.chkSelectionMargin.CheckedChanged += new System.EventHandler (this.chkSelectionMargin_CheckedChanged);
            // 
            // spnDimsMarginRight
            // 
            this.spnDimsMarginRight.Location = new System.Drawing.Point (143, 82);
            this.spnDimsMarginRight.Maximum = 10000;
            this.spnDimsMarginRight.Name = "spnDimsMarginRight";
            this.spnDimsMarginRight.Size = new System.Drawing.Size (80, 21);
            this.spnDimsMarginRight.TabIndex = 14;
            // 
            // spnDimsMarginLeft
            // 
            this.spnDimsMarginLeft.Location = new System.Drawing.Point (143, 58);
            this.spnDimsMarginLeft.Maximum = 10000;
            this.spnDimsMarginLeft.Name = "spnDimsMarginLeft";
            // Read-only, because its value is always derived from chkSelectionMargin.
            this.spnDimsMarginLeft.ReadOnly = true;
            this.spnDimsMarginLeft.Size = new System.Drawing.Size (80, 21);
            this.spnDimsMarginLeft.TabIndex = 12;
            // 
            // pelmeTraLabel4
            // 
            this.pelmeTraLabel4.AutoSize = true;
            this.pelmeTraLabel4.Location = new System.Drawing.Point (89, 84);
            this.pelmeTraLabel4.Name = "pelmeTraLabel4";
            this.pelmeTraLabel4.Size = new System.Drawing.Size (44, 13);
            this.pelmeTraLabel4.TabIndex = 13;
            this.pelmeTraLabel4.Text = "Rechts:";
            // 
            // pelmeTraLabel5
            // 
            this.pelmeTraLabel5.AutoSize = true;
            this.pelmeTraLabel5.Location = new System.Drawing.Point (89, 60);
            this.pelmeTraLabel5.Name = "pelmeTraLabel5";
            this.pelmeTraLabel5.Size = new System.Drawing.Size (34, 13);
            this.pelmeTraLabel5.TabIndex = 11;
            this.pelmeTraLabel5.Text = "Links:";
            // 
            // lblHDimMargins
            // 
            this.lblHDimMargins.AutoSize = true;
            this.lblHDimMargins.Location = new System.Drawing.Point (6, 60);
            this.lblHDimMargins.Name = "lblHDimMargins";
            this.lblHDimMargins.Size = new System.Drawing.Size (43, 13);
            this.lblHDimMargins.TabIndex = 6;
            this.lblHDimMargins.Text = "Margin:";
            // 
            // PELMETRADialogRTFPageLayout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF (96F, 96F);
            // The client is 401 pixels high while panelBase is 369, leaving room for any other
            // controls the form docks.
            this.ClientSize = new System.Drawing.Size (424, 401);
            // panelBase is the only control this class adds directly to the form.
            this.Controls.Add (this.panelBase);
            // The minimum outer size keeps the 424-pixel-wide client and the two tabs from being
            // shrunk.
            this.MinimumSize = new System.Drawing.Size (440, 440);
            this.Name = "PELMETRADialogRTFPageLayout";
            this.Text = "PELMETRAFormRTFPageFormat";
            // Moving panelBase to child index 0 makes it the last control docked, so its Fill
            // takes the space left by the form's other docked controls.
            this.Controls.SetChildIndex (this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize) (this.errorProvider)).EndInit ();
            // ResumeLayout(false) skips the immediate pass; PerformLayout then lays out groups
            // that contain AutoSize labels.
            this.grpMargins.ResumeLayout (false);
            this.grpMargins.PerformLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbMargins)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginBottom)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginTop)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginRight)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnMarginLeft)).EndInit ();
            this.panelBase.ResumeLayout (false);
            this.tabPageLayout.ResumeLayout (false);
            this.tpPageLayout.ResumeLayout (false);
            this.grpTextDimensions.ResumeLayout (false);
            this.grpTextDimensions.PerformLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsHeightMM)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsWidthMM)).EndInit ();
            this.grpOrientation.ResumeLayout (false);
            this.grpPaperFormat.ResumeLayout (false);
            this.grpPaperFormat.PerformLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnPaperHeight)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbPaperFormat)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnPaperWidth)).EndInit ();
            this.tpDimensions.ResumeLayout (false);
            this.grpInternal.ResumeLayout (false);
            this.grpInternal.PerformLayout ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsHeightPx)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsWidthPx)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.ddbDimRightMarginStyle)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsMarginRight)).EndInit ();
            ((System.ComponentModel.ISupportInitialize) (this.spnDimsMarginLeft)).EndInit ();
            // Resumes the form's layout last, after every child container has been resumed.
            this.ResumeLayout (false);
        }

        /// <summary>
        /// The container the Dispose override checks for null before disposing it.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Control fields created in InitializeComponent; the constructor and data-exchange methods
        /// reach the controls through these fields.
        /// </summary>
        private GroupBox grpMargins;
        private Panel panelBase;
        private TextBoxes.PELMETRASpinFloatMM spnMarginLeft;
        private PELMETRALabel lblHMarginRight;
        private PELMETRALabel lblHMarginBottom;
        private PELMETRALabel lblHMarginTop;
        private PELMETRALabel lblHMarginLeft;
        private TextBoxes.PELMETRASpinFloatMM spnMarginBottom;
        private TextBoxes.PELMETRASpinFloatMM spnMarginTop;
        private TextBoxes.PELMETRASpinFloatMM spnMarginRight;
        private PELMETRALabel lblLandscape;
        private PELMETRALabel lblPortrait;
        private GroupBox grpPaperFormat;
        private PELMETRALabel lblHMargins;
        private PELMETRALabel pelmeTraLabel1;
        /// <summary>
        /// The paper preset dropdown; its selected tag is compared against the size spinners in
        /// spnPaperFormat_ValueChanged.
        /// </summary>
        private PELMETRAListDropDown ddbPaperFormat;
        private PELMETRALabel lblHPaperFormat;
        private TextBoxes.PELMETRASpinFloatMM spnPaperHeight;
        private TextBoxes.PELMETRASpinFloatMM spnPaperWidth;
        private PELMETRALabel lblHHeight;
        private PELMETRALabel lblHWidth;
        private GroupBox grpInternal;
        private PELMETRALabel lblHDimMargins;
        /// <summary>
        /// The editable right margin spinner on the display tab; it is filled from the cached pixel
        /// value in SetRTFBox.
        /// </summary>
        private TextBoxes.PELMETRASpinner spnDimsMarginRight;
        private TextBoxes.PELMETRASpinner spnDimsMarginLeft;
        private PELMETRALabel pelmeTraLabel4;
        private PELMETRALabel pelmeTraLabel5;
        private CheckBox chkSelectionMargin;
        private PELMETRALabel lblHRightMarginStyle;
        private PELMETRAListDropDown ddbDimRightMarginStyle;
        private PELMETRALabel lblHRightMarginColor;
        /// <summary>
        /// Color picker for the right margin; its SelectedKnownColor becomes the box's
        /// NoneEditRegionBackColor on save.
        /// </summary>
        private PELMETRAColorSelectionLabel lbcDimRightMarginColor;
        private PELMETRALabel lblDimsMarginRightMM;
        private TabControl tabPageLayout;
        private TabPage tpPageLayout;
        private GroupBox grpOrientation;
        private PELMETRALabel lblHFormat;
        private TabPage tpDimensions;
        private GroupBox grpTextDimensions;
        private TextBoxes.PELMETRASpinFloatMM spnDimsHeightMM;
        private TextBoxes.PELMETRASpinFloatMM spnDimsWidthMM;
        private PELMETRALabel pelmeTraLabel2;
        private PELMETRALabel pelmeTraLabel3;
        private TextBoxes.PELMETRASpinner spnDimsHeightPx;
        private TextBoxes.PELMETRASpinner spnDimsWidthPx;
        private PELMETRALabel lblHDimsHeightPx;
        private PELMETRALabel lblHDimsWidthPx;
        private PELMETRALabel pelmeTraLabel6;
        /// <summary>
        /// The margin preset dropdown; its selected tag is compared against the four margin
        /// spinners in spnMargin_ValueChanged.
        /// </summary>
        private PELMETRAListDropDown ddbMargins;
        private PELMETRALabel lblHDimensions;

        #endregion
    }
}
