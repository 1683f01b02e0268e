/*
 * Dashboard tile that hosts one control in a content panel below a header of icon, caption and
 * undock, minimize and close labels. The constructors size the tile around the hosted control and
 * dock it to fill the content area. Selection colors the tile from the current layout set's
 * caption color pairs and, when the parent layout panel asks for it, zooms the tile by five
 * percent until deselection restores the stored size. Minimizing shrinks the tile to its header
 * height, and dragging the caption moves the tile. Close and remove requests ask each hosted
 * IE2KDashboardAwareControl first, and any one of them can cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Labels;
namespace CALNETEC.Windows.Forms.Panels.Dashboard
{
    /// <summary>
    /// Dashboard tile with a header row (icon, caption, undock, minimize, close) above a content
    /// panel; selection, closing and undocking go through the parent PELMETRADashboardLayoutPanel,
    /// so most actions do nothing while the panel has no such parent.
    /// </summary>
    public class PELMETRADashboardPanel : PELMETRAResizeablePanel, IIDTaintedObject, IE2KGUILayoutSetAwareControl
    {
        #region interface IE2KGUILayoutSetAwareControl

        /// <summary>
        /// PELMETRAApplyGUILayoutSet : public method because of Invoke in Control class needs access on that method
        /// </summary>
        /// <param name="yRefreshType"></param>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Off the UI thread the method re-enters itself through Invoke and the current call
            // returns, so the colors are read and applied on the UI thread.
            if (InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
                return;
            }

            // Both color pairs are stored first; ShowSelectionState then applies whichever matches
            // _selected, so a layout change recolors the tile at once.
            PELMETRADashboardLayoutSet vSet = E2KGUILayout.CurrentSet.Dashboard;

            PanelActiveCaptionColor = vSet.PanelActiveCaption;
            PanelInactiveCaptionColor = vSet.PanelInactiveCaption;

            ShowSelectionState();
        }

        #endregion
        //---------------------------------------------------------------------------------------

        #region PELMETRA-Stuff

        private Guid _id = Guid.Empty;
        /// <summary>
        /// Guid.Empty until one of the public constructors sets it; there is no setter.
        /// </summary>
        public Guid ID
        {
            get { return _id; }
        }

        private string _caption = "";

        private bool _canClose = true;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanClose
        {
            get { return _canClose; }
            set
            {
                _canClose = value;
                // The close label's enabled state follows this flag, and PELMETRAClose with
                // checking also does nothing while it is false.
                XAbleControls();
            }
        }

        private Point _dragStartLocation = Point.Empty;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Point DragStartLocation
        {
            // Mouse position inside the caption label at the last mouse down, in label
            // coordinates.
            get { return _dragStartLocation; }
        }

        #endregion  // PELMETRA-Stuff
        //---------------------------------------------------------------------------------------

        #region Felder

        private PELMETRADashboardPanelLayoutStyle _style;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADashboardPanelLayoutStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                //-- because panel's style should not changeable by move to another panel
                _style = DeepCloner.CloneWithSerialize(value);  // Work around : auf jeden Fall anderes Objekt erzeugen

                // Style changes are shown at once; the header is also re-evaluated on every parent
                // change.
                PELMETRAApplyStyle();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADashboardLayoutPanel ParentPanel
        {
            get
            {
                // Null whenever the parent is not a dashboard layout panel, such as a Form;
                // selecting, undocking and closing check for this and do nothing then.
                return Parent as PELMETRADashboardLayoutPanel;
            }
        }
        /// <summary>
        /// Size before the selection zoom, restored on deselection.
        /// </summary>
        private Size _orgSize = Size.Empty;

        private Point _startClick = Point.Empty;
        private PELMETRAColorPair _panelActiveCaptionColor = PELMETRAColorPair.Empty;

        private PELMETRAColorPair _panelInactiveCaptionColor = PELMETRAColorPair.Empty;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair PanelActiveCaptionColor
        {
            get { return _panelActiveCaptionColor; }
            set { _panelActiveCaptionColor = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair PanelInactiveCaptionColor
        {
            get { return _panelInactiveCaptionColor; }
            set { _panelInactiveCaptionColor = value; }
        }

        private bool _selected = false;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Selected
        {
            get { return _selected; }
            set
            {
                // Colors and zoom are re-evaluated on every set, even with an unchanged value; the
                // _zoomed flag keeps a repeated true from zooming twice.
                _selected = value;
                ShowSelectionState();
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                // Only the label text follows; the caption tooltip keeps the text given to the
                // constructor.
                OnSetCaption();
            }
        }

        private void OnSetCaption()
        {
            lblCaption.Text = _caption;
        }

        protected void SetImage(Image yImage)
        {
            lblIcon.Image = yImage;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control.ControlCollection ContainedControls
        {
            get
            {
                return panelContents.Controls;
            }
        }

        /// <summary>
        /// Checks only the direct children of the content panel, in collection order, and returns
        /// the first one of type T; for a reference type T with no match, or no children, the
        /// result is null.
        /// </summary>
        public T GetFirstContainedControl<T>()
        {
            T result = default(T);

            foreach (Control _control in ContainedControls)
            {
                result = _control is T ? (T)(Object)_control : default(T);
                if (result != null)
                {
                    return result;
                }
            }

            result = default(T);

            return result;
        }

        #endregion  // Felder
        //--------------------------------------------------------------------

        #region Konstruktoren

        protected PELMETRADashboardPanel()
        {
            // Every public constructor chains to this one through this(), so these header parts,
            // images and colors are always set up before the ID, caption and content.
            InitializeComponent();

            // Header button images are set only when image list stores are registered; otherwise
            // the labels keep no image.
            if (ImageListStatifier.HasRegisteredImageListStores)
            {
                lblClose.Image = ImageListStatifier.GetEnsuredImage(Windows.Forms.Images.PELMETRAImageNames.FILE.Close);
                lblMinMax.Image = ImageListStatifier.GetEnsuredImage(Windows.Forms.Images.PELMETRAImageNames.VIEW.Fade);
                lblUndock.Image = ImageListStatifier.GetEnsuredImage(Windows.Forms.Images.PELMETRAImageNames.DOCKING.UnDock);
            }

            // Applying the layout set here gives the tile its caption colors before it is first
            // selected or deselected.
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }

        public PELMETRADashboardPanel(
                                 Guid yID
                                 , string yCaption
                                 , Control yControl)
            : this(yID, yCaption, yControl, Size.Empty)
        {
        }

        public PELMETRADashboardPanel(
                                 Guid yID
                                 , string yCaption
                                 , Control yControl
                                 , Size ySize)
            : this() // aus DesignerKonstruktor
        {
            _id = yID;

            Caption = yCaption;
            toolTip.SetToolTip(lblCaption, yCaption);

            if (yControl != null)
            {

                // Sizes the tile so the hosted control fits below the header. Example: a 300 by
                // 200 control with the 20-pixel header and padding of 4 on each side gives 308 by
                // 228.
                this.Height = yControl.Height + panelHeader.Height + this.Padding.Top + this.Padding.Bottom;
                this.Width = yControl.Width + this.Padding.Left + this.Padding.Right;

                panelContents.Controls.Add(yControl);
                // Fill docking then stretches the control over whatever content area the tile size
                // leaves.
                yControl.Dock = DockStyle.Fill;
            }

            // Size.Empty means keep the size computed from the control, or the designer size when
            // there is no control.
            if (ySize != System.Drawing.Size.Empty)
            {
                this.Size = ySize;
            }


        }

        public PELMETRADashboardPanel(
                                Guid yID
                                , string yCaption
                                , Control yControl
                                , Size ySize
                                , string yImageKeyPath)
                       : this(yID, yCaption, yControl, ySize)
        {
            // An empty key skips the icon, and so does a setup with no registered image list
            // stores.
            if (yImageKeyPath != "" && ImageListStatifier.HasRegisteredImageListStores)
            {
                lblIcon.Image = ImageListStatifier.GetEnsuredImage(yImageKeyPath);
            }
        }

        public PELMETRADashboardPanel(
                                Guid yID
                                , string yCaption
                                , Control yControl
                                , Size ySize
                                , Image yImage)
                       : this(yID, yCaption, yControl, ySize)
        {
            // The given image is used only when image list stores are registered, even though it
            // does not come from them.
            if (yImage != null && ImageListStatifier.HasRegisteredImageListStores)
            {
                lblIcon.Image = yImage;
            }
        }

        #endregion  // Konstruktoren
        //---------------------------------------------------------------------

        #region Overrides

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            //-- disposing contained controls
            try
            {
                // Children are copied first because disposing a control removes it from its
                // parent's collection, which would change the collection while it is being
                // enumerated.
                List<Control> _l = new List<Control>();
                foreach (Control c in ContainedControls)
                {
                    _l.Add(c);
                }

                foreach (Control c in _l)
                {
                    // Children already disposed or being disposed are skipped, so none is disposed
                    // twice from here.
                    if (null != c && !c.IsDisposed && !c.Disposing)
                    {
                        c.Dispose();
                    }
                }
            }
            catch
            {
            }

            // Any exception from the children is swallowed above, so the base disposal is still
            // reached.
            base.Dispose(disposing);
        }

        protected override void ScaleControl(
                        SizeF factor,
                        BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }


        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            //--> state also for all other created childs
            if (ParentPanel != null && ParentPanel.FindSelectedPanel() == null)
            {
                Selected = true;
            }

            // Header visibility depends on whether the parent is a Form, so the style is applied
            // again after every parent change.
            PELMETRAApplyStyle();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            PELMETRASelect();
        }

        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);

            try
            {
                // Dragging other data over an unselected tile selects it; dragging a dashboard
                // panel over it does not, and errors are only logged.
                if (!Selected
                    && !DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(PELMETRADashboardPanel)))
                {
                    PELMETRASelect();
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// GetMinimizedHeight
        /// </summary>
        /// <remarks>Zum überschreiben.</remarks>
        /// <returns>Höhe für minimierte Anzeige.</returns>
        public override int GetMinimizedHeight()
        {
            // Header plus top padding; with the designer values that is 20 + 4 = 24, and the
            // bottom padding is left out.
            return panelHeader.Height + this.Padding.Top;
        }
        #endregion  // Overrides
        //--------------------------------------------------------------------

        #region Events

        private void lblCaption_Click(object sender, EventArgs e)
        {
            PELMETRASelect();
        }

        private void lblClose_Click(object sender, EventArgs e)
        {
            // Selecting first makes this the selected tile before the parent removes it.
            PELMETRASelect();
            PELMETRAClose(true);
        }

        private void lblCaption_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.SizeAll;

                // Event coordinates are relative to the caption label, which moves with the tile,
                // so each move shifts the tile by the offset from the grab point. Example: grabbed
                // at (50, 10), mouse at (58, 7) moves the tile 8 right and 3 up.
                this.Left += e.X - _lastPosition.X;
                this.Top += e.Y - _lastPosition.Y;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }

        private bool _isMouseDown = false;
        private void lblCaption_MouseDown(object sender, MouseEventArgs e)
        {
            _startClick = e.Location;
            _dragStartLocation = e.Location;

            // True when the left button is among the pressed buttons.
            _isMouseDown = (e.Button & MouseButtons.Left) == MouseButtons.Left;

            _lastPosition = e.Location;
        }

        private void lblCaption_MouseUp(object sender, MouseEventArgs e)
        {
            _startClick = Point.Empty;
            _isMouseDown = false;
        }

        private void lblCaption_DragEnter(object sender, DragEventArgs e)
        {
            // Same selection rule as OnDragEnter, for drags over the caption label, which accepts
            // drops; errors here are not caught.
            if (!Selected
                && !DragDropExtensions.PELMETRAGetDataPresent(e.Data, typeof(PELMETRADashboardPanel)))
            {
                PELMETRASelect();
            }
        }

        private void lblMinMax_Click(object sender, EventArgs e)
        {
            PELMETRASelect();
            ToggleMinimized();
        }

        private void lblUndock_Click(object sender, EventArgs e)
        {
            PELMETRASelect();

            // Opening the content elsewhere is left to the parent layout panel; without one only
            // the selection above happens.
            if (ParentPanel != null)
            {
                ParentPanel.PELMETRAOpenPanelContent(this);
            }
        }

        private void lblCaption_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            PELMETRASelect();
            ToggleMinimized();
        }

        #endregion  // Events
        //--------------------------------------------------------------------

        #region PELMETRAGenerator-Stuff

        protected virtual void OnPELMETRAShowSelectionState()
        {
            //-- to override
        }

        protected internal void OnPELMETRABeforeOpenPanel(out bool yCancel)
        {
            // Always reports no cancel.
            yCancel = false;

            //-- to override
        }
        protected internal virtual void OnPELMETRABeforeRemovePanel(out bool yCancel)
        {
            // Removal is cancelled when any hosted dashboard-aware control refuses it.
            yCancel = !ContainedControlsCanBeRemoved();
        }

        private bool ContainedControlsCanBeRemoved()
        {
            if (InvokeRequired)
            {
                // Off the UI thread the check runs again through Invoke and its boxed bool result
                // is returned.
                return (bool)(this.Invoke(new BoolGetterDelegate(ContainedControlsCanBeRemoved)));
            }


            // Stops at the first refusing child; children that do not implement
            // IE2KDashboardAwareControl never block, and an empty content panel allows removal.
            foreach (Control _c in ContainedControls)
            {
                IE2KDashboardAwareControl _control = _c as IE2KDashboardAwareControl;

                if (_control != null && !_control.OnCanBeRemoved())
                {
                    return false;
                }
            }

            return true;
        }

        protected virtual void OnPELMETRACloseClick(out bool yCancel)
        {
            // Closing is cancelled when any hosted dashboard-aware control returns false from its
            // close handler.
            yCancel = !ContainedControlsOnCloseClick();
        }

        private bool ContainedControlsOnCloseClick()
        {
            if (InvokeRequired)
            {
                return (bool)(this.Invoke(new BoolGetterDelegate(ContainedControlsOnCloseClick)));
            }

            foreach (Control _c in ContainedControls)
            {
                IE2KDashboardAwareControl _control = _c as IE2KDashboardAwareControl;

                if (_control != null && !_control.OnCloseClick())
                {
                    return false;
                }
            }

            return true;
        }

        public void PELMETRASelect()
        {
            if (ParentPanel != null)
            {
                // The parent receives the current modifier keys along with this tile.
                ParentPanel.PELMETRAShowPanelSelected(this, ModifierKeys);
            }
        }

        public void PELMETRAClose(bool yCheckCanClose)
        {
            if (ParentPanel != null)
            {
                // With checking, the tile is removed only when CanClose is true and no hosted
                // control cancels; without checking it is removed regardless of both, and the
                // parent gets false instead of true.
                if (yCheckCanClose == true)
                {
                    if (_canClose == true)
                    {
                        bool _cancel;
                        OnPELMETRACloseClick(out _cancel);
                        if (_cancel == false)
                        {
                            ParentPanel.PELMETRARemovePanel(this, true);
                        }
                    }
                }
                else
                {
                    ParentPanel.PELMETRARemovePanel(this, false);
                }
            }
        }

        public void PELMETRAApplyStyle()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(PELMETRAApplyStyle));
                return;
            }

            // The header is hidden whenever the tile sits directly in a Form; otherwise it shows
            // unless a style hides it, and with no style it is visible.
            this.panelHeader.Visible = !(this.Parent is Form) && (_style == null || _style.HeaderVisible);

            if (_style == null)
            {
                // Without a style the header labels keep their current visibility.
                return;
            }

            lblCaption.Visible = _style.CaptionVisible;
            lblIcon.Visible = _style.ImageVisible;

            lblUndock.Visible = _style.UndockVisible;
            lblMinMax.Visible = _style.MinimizeVisible;
            lblClose.Visible = _style.CloseVisible;
        }


        private void XAbleControls()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(XAbleControls));
                return;
            }

            lblClose.Enabled = _canClose;
        }

        private void ShowSelectionState()
        {
            if (_selected)
            {
                // When selected, the active colors are applied and, if the parent asks for
                // ZoomSelected and the tile is not already zoomed, the current size is stored and
                // scaled by 1.05, so 382 by 368 becomes about 401 by 386.
                PanelActiveCaptionColor.ApplyToControlIfNotEmpty(this);

                //--> zoomed-effect
                if (ParentPanel != null && ParentPanel.PanelAutoSize == PELMETRADashboardPanelAutoSizeType.ZoomSelected
                    && !_zoomed
                    )
                {
                    //--> bei selected
                    _orgSize = this.Size;
                    this.Size = ScalingHelpers.Scale(this.Size, new SizeF(1.05F, 1.05F));
                    _zoomed = true;
                }
            }
            else
            {
                PanelInactiveCaptionColor.ApplyToControlIfNotEmpty(this);

                // Stores a size on the first deselection so _orgSize is not left empty.
                if (_orgSize == System.Drawing.Size.Empty)
                {
                    _orgSize = this.Size;
                }


                //--> zoomed-effect
                if (_zoomed)
                {
                    //--> bei deselected
                    this.Size = _orgSize;
                }

                _zoomed = false;

            }
        }

        Point _lastPosition = Point.Empty;

        private bool _zoomed = false;
        #endregion  // PELMETRAGenerator-Stuff
        //--------------------------------------------------------------------

        #region GUI

        private void ToggleMinimized()
        {
            // Minimizing stores the full size and keeps the width with only the header height;
            // restoring goes back to that stored size and switches the button image back.
            Minimized = !Minimized;

            if (Minimized)
            {
                _sizeOriginal = this.Size;
                this.Size = new System.Drawing.Size(this.Width, this.GetMinimizedHeight());
                lblMinMax.Image = ImageListStatifier.GetEnsuredImage(Windows.Forms.Images.PELMETRAImageNames.VIEW.Empty);

            }
            else
            {
                this.Size = _sizeOriginal;
                lblMinMax.Image = ImageListStatifier.GetEnsuredImage(Windows.Forms.Images.PELMETRAImageNames.VIEW.Fade);

            }

        }

        /// <summary>
        /// Holds the size from before the last minimize; it is empty until the tile is first
        /// minimized.
        /// </summary>
        Size _sizeOriginal;

        #endregion  // GUI

        #region Component Designer generated code

        /// <summary>
        /// panelHeader is added after panelContents, so it is docked to the top first and the Fill
        /// content panel takes the remaining area inside the padding of 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblCaption = new System.Windows.Forms.Label();
            this.panelContents = new System.Windows.Forms.Panel();
            this.panelHeader = new System.Windows.Forms.Panel();
            this.lblIcon = new System.Windows.Forms.Label();
            this.lblUndock = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblMinMax = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.lblClose = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            //
            // lblCaption
            //
            this.lblCaption.AllowDrop = true;
            this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblCaption.Location = new System.Drawing.Point(16, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(298, 20);
            this.lblCaption.TabIndex = 0;
            this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCaption.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblCaption_MouseMove);
            this.lblCaption.Click += new System.EventHandler(this.lblCaption_Click);
            this.lblCaption.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lblCaption_MouseDoubleClick);
            this.lblCaption.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblCaption_MouseDown);
            this.lblCaption.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblCaption_MouseUp);
            this.lblCaption.DragEnter += new System.Windows.Forms.DragEventHandler(this.lblCaption_DragEnter);
            //
            // panelContents
            //
            this.panelContents.BackColor = System.Drawing.SystemColors.Control;
            this.panelContents.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContents.Location = new System.Drawing.Point(4, 24);
            this.panelContents.Name = "panelContents";
            this.panelContents.Size = new System.Drawing.Size(374, 340);
            this.panelContents.TabIndex = 1;
            //
            // panelHeader
            //
            this.panelHeader.BackColor = System.Drawing.Color.Transparent;
            this.panelHeader.Controls.Add(this.lblCaption);
            this.panelHeader.Controls.Add(this.lblIcon);
            this.panelHeader.Controls.Add(this.lblUndock);
            this.panelHeader.Controls.Add(this.lblMinMax);
            this.panelHeader.Controls.Add(this.lblClose);
            this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHeader.Location = new System.Drawing.Point(4, 4);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(374, 20);
            this.panelHeader.TabIndex = 2;
            //
            // lblIcon
            //
            this.lblIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblIcon.Location = new System.Drawing.Point(0, 0);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Size = new System.Drawing.Size(16, 20);
            this.lblIcon.TabIndex = 3;
            //
            // lblUndock
            //
            this.lblUndock.BackColor = System.Drawing.Color.Transparent;
            this.lblUndock.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblUndock.EnableMouseHighLighting = true;
            this.lblUndock.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblUndock.Location = new System.Drawing.Point(314, 0);
            this.lblUndock.Name = "lblUndock";
            this.lblUndock.Size = new System.Drawing.Size(20, 20);
            this.lblUndock.TabIndex = 5;
            this.toolTip.SetToolTip(this.lblUndock, "In neuem Fenster bearbeiten");
            this.lblUndock.Click += new System.EventHandler(this.lblUndock_Click);
            //
            // lblMinMax
            //
            this.lblMinMax.BackColor = System.Drawing.Color.Transparent;
            this.lblMinMax.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblMinMax.EnableMouseHighLighting = true;
            this.lblMinMax.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblMinMax.Location = new System.Drawing.Point(334, 0);
            this.lblMinMax.Name = "lblMinMax";
            this.lblMinMax.Size = new System.Drawing.Size(20, 20);
            this.lblMinMax.TabIndex = 4;
            this.toolTip.SetToolTip(this.lblMinMax, "Minimieren");
            this.lblMinMax.Click += new System.EventHandler(this.lblMinMax_Click);
            //
            // lblClose
            //
            this.lblClose.BackColor = System.Drawing.Color.Transparent;
            this.lblClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblClose.EnableMouseHighLighting = true;
            this.lblClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblClose.Location = new System.Drawing.Point(354, 0);
            this.lblClose.Name = "lblClose";
            this.lblClose.Size = new System.Drawing.Size(20, 20);
            this.lblClose.TabIndex = 2;
            this.toolTip.SetToolTip(this.lblClose, "Schließen");
            this.lblClose.Click += new System.EventHandler(this.lblClose_Click);
            //
            // DashboardPanel
            //
            this.AllowDrop = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.panelContents);
            this.Controls.Add(this.panelHeader);
            this.Name = "DashboardPanel";
            this.Padding = new System.Windows.Forms.Padding(4);
            this.Size = new System.Drawing.Size(382, 368);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Protected, so derived tiles can add their own tooltips to the same component.
        /// </summary>
        protected ToolTip toolTip;
        private System.ComponentModel.IContainer components;

        private Label lblCaption;
        private Panel panelContents;
        /// <summary>
        /// Header row; its height sets the minimized height and the extra height added around a
        /// hosted control.
        /// </summary>
        private Panel panelHeader;
        private Label lblIcon;
        private PELMETRALabel lblClose;
        private PELMETRALabel lblMinMax;
        private PELMETRALabel lblUndock;
    }
}
