/*
 * Hosts one or more tool-window controls, stacked with Fill docking in panelContents so that only
 * the front one shows, under a header with a caption, a position menu, a close button and a
 * fix-to-top button. Every tool window added to panelContents gets a tab label in panelBottom
 * through the ControlAdded handler, and the tab strip is shown only when it holds two or more
 * labels. A drag from a tab label, or from the header with Shift held or inside the main docking
 * form, carries a PELMETRADockingDragDropDescriptor. Dropping that descriptor, or a system sidebar
 * group, on the centred target panel calls PELMETRAAddContainerControl, which either merges the
 * content into this container or docks a container at one edge of the parent host form. Most
 * layout changes end with PELMETRASignalSettingsChanged, and all interactive handlers are wired
 * only in run mode.
 */
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.SideBars;
using CALNETEC.Windows.Forms.ToolWindows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    public partial class PELMETRADockingHostContainer : PELMETRAPanelWithSplitter
    {
        /// <summary>
        /// Created by ShowDragDropTargetPanel on the first drag that qualifies, then reused; its
        /// TargetDockStyle decides whether a drop merges into this container or docks at an edge.
        /// </summary>
        private PELMETRADockingDragDropTargetPanel panelDD;
        /// <summary>
        /// Stays null outside run mode; lblPosition_Click shows it just below the position label.
        /// </summary>
        private PELMETRADockingPositionMenu ctxPosition;

        #region EVENTS
        /// <summary>
        /// Each event uses its own fresh object as its key into the inherited Events list, so the
        /// three events never share a handler slot.
        /// </summary>
        private object _eventKeyContainerMouseDown = new object();
        public event MouseEventHandler ContainerMouseDown
        {
            add { Events.AddHandler(_eventKeyContainerMouseDown, value); }
            remove { Events.RemoveHandler(_eventKeyContainerMouseDown, value); }
        }
        /// <summary>
        /// True when at least one handler is attached to ContainerMouseDown.
        /// </summary>
        protected bool IsHookedContainerMouseDown()
        {
            return Events[_eventKeyContainerMouseDown] != null;
        }
        /// <summary>
        /// Calls the combined delegate stored under the key and does nothing when no handler is
        /// attached; the header mouse-down handler always passes this container as the sender.
        /// </summary>
        private void RaiseContainerMouseDown(object ySender, MouseEventArgs yArgs)
        {
            if (Events[_eventKeyContainerMouseDown] is MouseEventHandler _handlerContainerMouseDown)
            {
                _handlerContainerMouseDown(ySender, yArgs);
            }
        }

        /// <summary>
        /// Same keyed-event pattern as ContainerMouseDown; it is raised only from the header
        /// mouse-move handler, and only when no container drag is being armed.
        /// </summary>
        private object _eventKeyContainerMouseMove = new object();
        public event MouseEventHandler ContainerMouseMove
        {
            add { Events.AddHandler(_eventKeyContainerMouseMove, value); }
            remove { Events.RemoveHandler(_eventKeyContainerMouseMove, value); }
        }
        protected bool IsHookedContainerMouseMove()
        {
            return Events[_eventKeyContainerMouseMove] != null;
        }
        private void RaiseContainerMouseMove(object ySender, MouseEventArgs yArgs)
        {
            if (Events[_eventKeyContainerMouseMove] is MouseEventHandler _handlerContainerMouseMove)
            {
                _handlerContainerMouseMove(ySender, yArgs);
            }
        }

        /// <summary>
        /// Keyed event that passes a ControlEventArgs to its handlers.
        /// </summary>
        private object _eventKeyContainerClose = new object();
        public event ControlEventHandler ContainerClose
        {
            add { Events.AddHandler(_eventKeyContainerClose, value); }
            remove { Events.RemoveHandler(_eventKeyContainerClose, value); }
        }
        protected bool IsHookedContainerClose()
        {
            return Events[_eventKeyContainerClose] != null;
        }
        private void RaiseContainerClose(object ySender, ControlEventArgs yArgs)
        {
            if (Events[_eventKeyContainerClose] is ControlEventHandler _handlerContainerClose)
            {
                _handlerContainerClose(ySender, yArgs);
            }
        }
        #endregion EVENTS
        #region Property
        /// <summary>
        /// Reads and writes the flag on the parent host form; without such a form the getter
        /// returns false and the setter does nothing.
        /// </summary>
        public bool IsFixedToTop
        {
            get
            {
                return ParentHostForm != null && ParentHostForm.IsFixedToTop;
            }
            set
            {
                if (ParentHostForm != null)
                {
                    ParentHostForm.IsFixedToTop = value;
                }
            }
        }
        /// <summary>
        /// False when the container is not inside a PELMETRADockingHostForm.
        /// </summary>
        public bool ParentIsMainDockingForm
        {
            get
            {
                return ParentHostForm != null && ParentHostForm.IsMainDockingForm;
            }
        }
        /// <summary>
        /// The as-cast yields null when the top-level form is of another type or when there is no
        /// form.
        /// </summary>
        private PELMETRADockingHostForm ParentHostForm
        {
            get
            {
                return ParentForm as PELMETRADockingHostForm;
            }
        }
        /// <summary>
        /// Counts every child of panelContents, so it becomes true as soon as a second control is
        /// tabbed in; the position menu uses it to enable the Undock entry.
        /// </summary>
        public bool IsMainDockingContainer
        {
            get
            {
                return panelContents.Controls.Count >= 2;
            }
        }
        public int HeaderHeightForFixTop
        {
            get
            {
                return panelHeader.Height;
            }
        }
        /// <summary>
        /// True only for the four edge styles; Fill and None both give false.
        /// </summary>
        private bool IsDocked
        {
            get
            {
                return Dock == DockStyle.Left || Dock == DockStyle.Right || Dock == DockStyle.Top || Dock == DockStyle.Bottom;
            }
        }

        /// <summary>
        /// Counts all children of panelContents, not only tool windows.
        /// </summary>
        public int ContentControlsCount
        {
            get
            {
                return panelContents.Controls.Count;
            }
        }
        /// <summary>
        /// When tab labels exist, the list follows the tab strip's control order and every child of
        /// panelBottom is cast to a tab label; otherwise it falls back to scanning panelContents
        /// for tool windows. The returned array is a copy, so moving the controls elsewhere while
        /// iterating it does not change what is enumerated.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PELMETRAToolWindowBaseControl> ContentControls
        {
            get
            {
                List<PELMETRAToolWindowBaseControl> yList = new List<PELMETRAToolWindowBaseControl>();
                if (panelBottom.Controls.Count > 0)
                {
                    foreach (PELMETRADockingTabLabel tabLabel in panelBottom.Controls)
                    {
                        yList.Add(tabLabel.TabbedControl);
                    }
                }
                else
                {
                    foreach (Control c in panelContents.Controls)
                    {
                        if (c is PELMETRAToolWindowBaseControl)
                        {
                            yList.Add(c as PELMETRAToolWindowBaseControl);
                        }
                    }
                }
                return yList.ToArray();
            }
        }
        /// <summary>
        /// With several children it returns the tool window that contains the focus, or null when
        /// none does; with one child it returns that child as a tool window; with no children it
        /// returns null. The menu actions do nothing whenever this is null.
        /// </summary>
        public PELMETRAToolWindowBaseControl ActiveContentControl
        {
            get
            {
                if (panelContents.Controls.Count > 1)
                {
                    foreach (Control c in panelContents.Controls)
                    {
                        if (c is PELMETRAToolWindowBaseControl && c.ContainsFocus)
                        {
                            return c as PELMETRAToolWindowBaseControl;
                        }
                    }
                    return null;
                }
                else if (panelContents.Controls.Count == 1)
                {
                    return panelContents.Controls[0] as PELMETRAToolWindowBaseControl;
                }
                return null;
            }
        }
        #endregion Property
        #region public functions
        /// <summary>
        /// Every content control is docked Fill, so they overlap; BringToFront makes the new one
        /// visible, and Focus raises its Enter event, which selects its tab. In run mode the Add
        /// call raises ControlAdded, which builds the tab label.
        /// </summary>
        internal void PELMETRAAddContentControl(PELMETRAToolWindowBaseControl yControl)
        {
            yControl.Dock = DockStyle.Fill;
            panelContents.Controls.Add(yControl);
            yControl.BringToFront();
            yControl.Focus();
        }
        /// <summary>
        /// None and Fill merge the content into this container, and the edge styles dock it beside
        /// this one in the host form; a non-null tab label means a single tab was dragged, and null
        /// means the whole container was dragged.
        /// </summary>
        internal void PELMETRAAddContainerControl(DockStyle yDockStyle, PELMETRADockingHostContainer yContainer, PELMETRADockingTabLabel yTabLabel = null)
        {
            if (yDockStyle == DockStyle.None || yDockStyle == DockStyle.Fill)
            {
                // Adding the tabbed control here takes it out of its previous parent panel, so
                // that container's ControlRemoved handler drops its old tab; a control already
                // present is skipped.
                if (yTabLabel != null)
                {
                    if (!panelContents.Contains(yTabLabel.TabbedControl))
                    {
                        PELMETRAAddContentControl(yTabLabel.TabbedControl);
                    }
                }
                else if (yContainer.Parent != null)
                {
                    yContainer.Parent.Controls.Remove(yContainer);
                    foreach (PELMETRAToolWindowBaseControl c in yContainer.ContentControls)
                    {
                        PELMETRAAddContentControl(c);
                    }
                    yContainer.Dispose();
                }
            }
            else if (ParentHostForm != null)
            {
                if (yTabLabel != null)
                {
                    // The constructor sizes the new container from the control and moves the
                    // control out of this container.
                    PELMETRADockingHostContainer container = new PELMETRADockingHostContainer(yTabLabel.TabbedControl);
                    ParentHostForm.PELMETRAAddContainerControl(container, DockStyle.Fill);
                    SetDockAndCorrectSize(container, yDockStyle);
                    container.SplitterActive = true;
                    // In WinForms docking, controls at the back of the z-order take their edge
                    // first, so sending the new container back gives it the edge before the Fill
                    // container takes the remaining space.
                    container.SendToBack();
                }
                else
                {
                    // A container not yet in the host form is added as Fill and then re-docked. If
                    // it was already the Fill container, ApplyDockFillToNextContainer is called
                    // before it moves to an edge.
                    if (!ParentHostForm.PELMETRAContains(yContainer))
                    {
                        ParentHostForm.PELMETRAAddContainerControl(yContainer, DockStyle.Fill);
                    }
                    else if (yContainer.Dock == DockStyle.Fill)
                    {
                        ParentHostForm.ApplyDockFillToNextContainer(yContainer);
                    }
                    SetDockAndCorrectSize(yContainer, yDockStyle);
                    yContainer.SplitterActive = true;
                    yContainer.SendToBack();
                }
            }
            // Reached on every path, including the cases where nothing was moved.
            E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
        }
        /// <summary>
        /// Sets the dock style, then sizes the container to a quarter of the host form's client
        /// area. For example, with a client area of 1200x800, Left gives a width of 300 and Bottom
        /// gives a height of 200; Fill and None keep the size. It reads ParentHostForm without a
        /// null check and is called only where that form exists.
        /// </summary>
        private void SetDockAndCorrectSize(Control yContainer, DockStyle yDockStyle)
        {
            yContainer.Dock = yDockStyle;
            if (yDockStyle == DockStyle.Left || yDockStyle == DockStyle.Right)
            {
                yContainer.Width = ParentHostForm.ClientSize.Width / 4;
            }
            else if (yDockStyle == DockStyle.Top || yDockStyle == DockStyle.Bottom)
            {
                yContainer.Height = ParentHostForm.ClientSize.Height / 4;
            }
        }
        #endregion public functions
        #region Constructor and Dstor
        /// <summary>
        /// Uses the tool window's preferred size, or its current size when the preferred size is
        /// Size.Empty, and adds the header height plus both paddings. For example, with a preferred
        /// size of 300x200, a header of 18 and a Padding of 1 on each side (Size 2x2), and
        /// panelContents padding (0,0,0,1) (Size 0x1), the result is 302x221. The size is set
        /// before the control is added.
        /// </summary>
        public PELMETRADockingHostContainer(PELMETRAToolWindowBaseControl yControl)
            : this()
        {
            Size yContentControlSize = yControl.ToolWindowDefinition.PreferredSize;
            if (yContentControlSize == Size.Empty)
            {
                yContentControlSize = yControl.Size;
            }
            Size = yContentControlSize + new Size(0, panelHeader.Size.Height) + Padding.Size + panelContents.Padding.Size;
            PELMETRAAddContentControl(yControl);
        }
        public PELMETRADockingHostContainer()
            : base()
        {
            InitializeComponent();
            // Menus, colours and handlers are wired only when CALNETECRunMode.Active is set.
            // Without it, ctxPosition stays null and none of the mouse, click or content handlers
            // run.
            if (CALNETECRunMode.Active)
            {
                // The menu is created with the components container, so Dispose releases it
                // together with the tooltip.
                ctxPosition = new PELMETRADockingPositionMenu(components);
                ctxPosition.PELMETRAHandleMenuOperation += ctxPosition_PELMETRAHandleMenuOperation;
                // These starting colours are the same black-on-white scheme that OnLeave restores.
                lblCaption.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
                lblPosition.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
                lblClose.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
                lblFixTop.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
                // These two handlers keep the tab strip and the tool-window states in step with
                // panelContents.
                panelContents.ControlAdded += panelContents_ControlAdded;
                panelContents.ControlRemoved += panelContents_ControlRemoved;
                // The header panel and the caption label share the same down and move handlers, so
                // a drag can start from either one.
                panelHeader.MouseDown += lblCaptionOrHeader_MouseDown;
                panelHeader.MouseMove += lblCaptionOrHeader_MouseMove;
                lblPosition.Click += lblPosition_Click;
                lblClose.Click += lblClose_Click;
                lblCaption.MouseDown += lblCaptionOrHeader_MouseDown;
                lblCaption.MouseMove += lblCaptionOrHeader_MouseMove;
                lblCaption.MouseDoubleClick += lblCaption_MouseDoubleClick;
                lblFixTop.Click += lblFixTop_Click;
            }
        }
        /// <summary>
        /// The components container holds the tooltip and, in run mode, the position menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Constructor and Dstor
        #region Events
        /// <summary>
        /// The lblCaption field is null until InitializeComponent has run, so location changes
        /// raised before then do not signal a settings change.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            if (lblCaption != null)
            {
                E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
            }
        }
        /// <summary>
        /// Uses the same guard as OnLocationChanged, for size changes that happen before
        /// InitializeComponent has run.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (lblCaption != null)
            {
                E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
            }
        }
        /// <summary>
        /// Expects every added control to be a tool window, since ClassName is read from the cast
        /// result. It marks the window as InDockingHost, hooks Enter so that focusing the content
        /// selects its tab, and builds a tab label docked left with a SteelBlue selection colour.
        /// </summary>
        private void panelContents_ControlAdded(object sender, ControlEventArgs e)
        {
            PELMETRAToolWindowBaseControl yContentControl = e.Control as PELMETRAToolWindowBaseControl;
            E2KGUIManager.ToolWindows.SetState(yContentControl.ClassName, PELMETRAToolWindowState.InDockingHost);
            e.Control.Enter += Control_Enter;
            PELMETRADockingTabLabel yTabLabel = new PELMETRADockingTabLabel(yContentControl);
            yTabLabel.SelectedColor = new PELMETRAColorPair(Color.SteelBlue, Color.White);
            yTabLabel.TextAlign = ContentAlignment.MiddleLeft;
            yTabLabel.Dock = DockStyle.Left;
            yTabLabel.EnableMouseHighLighting = true;
            yTabLabel.AutoSize = true;
            yTabLabel.MinimumSize = new Size(0, panelBottom.Height);
            yTabLabel.BorderColor = Color.Gainsboro;
            yTabLabel.Borders = PELMETRABorderStyle.Right;
            yTabLabel.Click += label_Click;
            yTabLabel.SelectionChanged += label_SelectionChanged;
            yTabLabel.MouseDown += label_MouseDown;
            yTabLabel.MouseMove += label_MouseMove;
            yTabLabel.DragOver += label_DragOver;
            yTabLabel.DragDrop += label_DragDrop;
            yTabLabel.DragEnter += label_DragEnter;
            yTabLabel.DragLeave += label_DragLeave;
            yTabLabel.GiveFeedback += label_GiveFeedback;
            yTabLabel.AllowDrop = true;
            // Marks the new tab as selected; label_SelectionChanged copies a selected label's text
            // into the caption.
            yTabLabel.Selected = true;
            panelBottom.Controls.Add(yTabLabel);
            // With only one content control the tab strip stays hidden, and it appears once a
            // second control arrives.
            panelBottom.Visible = panelBottom.Controls.Count >= 2;
        }
        /// <summary>
        /// Resets the state to Idle only while it is still InDockingHost and leaves any other state
        /// untouched. The label is found by using the control's ClassName as the key in
        /// panelBottom, so it is found only when the label's Name matches that key.
        /// </summary>
        private void panelContents_ControlRemoved(object sender, ControlEventArgs e)
        {
            PELMETRAToolWindowBaseControl yContentControl = e.Control as PELMETRAToolWindowBaseControl;
            if (E2KGUIManager.ToolWindows.GetState(yContentControl.ClassName) == PELMETRAToolWindowState.InDockingHost)
            {
                E2KGUIManager.ToolWindows.SetState(yContentControl.ClassName, PELMETRAToolWindowState.Idle);
            }
            e.Control.Enter -= Control_Enter;
            PELMETRADockingTabLabel yLabel = panelBottom.Controls[yContentControl.ClassName] as PELMETRADockingTabLabel;
            if (yLabel != null)
            {
                yLabel.Click -= label_Click;
                yLabel.SelectionChanged -= label_SelectionChanged;
                yLabel.MouseDown -= label_MouseDown;
                yLabel.MouseMove -= label_MouseMove;
                yLabel.DragOver -= label_DragOver;
                yLabel.DragDrop -= label_DragDrop;
                yLabel.DragLeave -= label_DragLeave;
                yLabel.GiveFeedback -= label_GiveFeedback;
                panelBottom.Controls.Remove(yLabel);
                yLabel.Dispose();
            }
            panelBottom.Visible = panelBottom.Controls.Count >= 2;
        }
        private void Control_Enter(object sender, EventArgs e)
        {
            SingleSelectLabelByControl(sender as Control);
        }
        /// <summary>
        /// The argument is the content control that received focus; the label tabbing that control
        /// is selected and every other label is deselected.
        /// </summary>
        private void SingleSelectLabelByControl(Control yLabel)
        {
            foreach (PELMETRADockingTabLabel l in panelBottom.Controls)
            {
                l.Selected = l.TabbedControl == yLabel;
            }
        }
        /// <summary>
        /// Selects exactly the given label and deselects all others.
        /// </summary>
        private void SingleSelectLabel(PELMETRADockingTabLabel yLabel)
        {
            foreach (PELMETRADockingTabLabel l in panelBottom.Controls)
            {
                l.Selected = l == yLabel;
            }
        }
        #region Context Menu
        /// <summary>
        /// BeforePopup adjusts the menu to the current state, and MenuItemClick acts on
        /// ActiveContentControl only when there is a host form and an active control.
        /// </summary>
        private void ctxPosition_PELMETRAHandleMenuOperation(object sender, PELMETRAContextMenuHandleOperationEventArgs e)
        {
            switch (e.OperationTyp)
            {
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.BeforePopup:
                    // Undock is enabled when the container holds two or more controls or sits in
                    // the main docking form; TopMost is hidden in the main form, and its check
                    // mark mirrors the host form.
                    ctxPosition.biUnDock.Enabled = IsMainDockingContainer || ParentIsMainDockingForm;
                    ctxPosition.biTopMost.Available = !ParentIsMainDockingForm;
                    ctxPosition.biTopMost.Checked = ParentHostForm != null && ParentHostForm.TopMost;
                    break;
                case PELMETRAContextMenuHandleOperationEventArgs.PELMETRAOperationTyp.MenuItemClick:
                    if (ParentHostForm != null)
                    {
                        PELMETRAToolWindowBaseControl yControl = ActiveContentControl;
                        if (yControl != null)
                        {
                            switch (e.ClickedMenuItem.Name)
                            {
                                case "UNDOCK":
                                    // With a single window, this container is removed from its
                                    // parent before the control is handed to a new docking
                                    // form.
                                    if (panelContents.Controls.Count < 2)
                                    {
                                        Parent.Controls.Remove(this);
                                    }
                                    E2KGUIManager.Docking.PELMETRAAddAndShowNewDockingForm(yControl);
                                    break;
                                case "SIDEBAR_LEFT":
                                    // The active control is handed to the left system sidebar, and
                                    // then this whole container is removed and disposed.
                                    E2KGUIManager.SideBars.SystemSideBarLeft.PELMETRAAddGroupByControl(yControl, true);
                                    Parent.Controls.Remove(this);
                                    Dispose();
                                    break;
                                case "SIDEBAR_RIGHT":
                                    // Same as the left case, but the control goes to the right
                                    // system sidebar.
                                    E2KGUIManager.SideBars.SystemSideBarRight.PELMETRAAddGroupByControl(yControl, true);
                                    Parent.Controls.Remove(this);
                                    Dispose();
                                    break;
                                case "TOPMOST":
                                    // ShowInTaskbar is set to the opposite of the new TopMost
                                    // value; for example, switching TopMost from false to true
                                    // sets ShowInTaskbar to false.
                                    ParentHostForm.TopMost = !ParentHostForm.TopMost;
                                    ParentHostForm.ShowInTaskbar = !ParentHostForm.TopMost;
                                    E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
                                    break;
                                default: break;
                            }
                        }
                    }
                    break;
            }
        }
        #endregion Context Menu
        #region Drag Support
        /// <summary>
        /// These hold the last mouse positions for the tab drag and the header drag; Point.Empty
        /// means no drag is armed.
        /// </summary>
        private Point _lastLabelPoint = Point.Empty;
        private Point _lastPoint = Point.Empty;
        /// <summary>
        /// Works only with the left button while the cursor is inside the host form's client area,
        /// and leaving that area disarms the drag. The point is refreshed on every move, so the
        /// 4-pixel test compares consecutive move events: from (10,5) to (15,5) gives dx = 5 &gt; 4
        /// and starts a drag that carries this container and the label.
        /// </summary>
        private void label_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ParentHostForm.ClientRectangle.Contains(ParentHostForm.PointToClient(Control.MousePosition)))
                {
                    if (_lastLabelPoint != Point.Empty)
                    {
                        if (Math.Abs(e.Location.X - _lastLabelPoint.X) > 4 || Math.Abs(e.Location.Y - _lastLabelPoint.Y) > 4)
                        {
                            _lastLabelPoint = Point.Empty;
                            PELMETRADockingTabLabel yLabel = sender as PELMETRADockingTabLabel;
                            DoDragDrop(new PELMETRADockingDragDropDescriptor(this, yLabel), DragDropEffects.Move);
                        }
                    }
                    _lastLabelPoint = e.Location;
                }
                else
                {
                    _lastLabelPoint = Point.Empty;
                }
            }
        }
        /// <summary>
        /// A left press arms the tab drag at the press position.
        /// </summary>
        private void label_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _lastLabelPoint = e.Location;
            }
        }
        /// <summary>
        /// Brings the label's control to the front and focuses it; the resulting Enter event
        /// updates the tab selection.
        /// </summary>
        private void label_Click(object sender, EventArgs e)
        {
            PELMETRADockingTabLabel yLabel = sender as PELMETRADockingTabLabel;
            yLabel.TabbedControl.BringToFront();
            yLabel.TabbedControl.Focus();
        }
        /// <summary>
        /// Only a label that becomes selected updates the caption; deselection leaves the caption
        /// as it is.
        /// </summary>
        private void label_SelectionChanged(object sender, PELMETRABoolSelectedEventArgs e)
        {
            if (e.Selected)
            {
                PELMETRADockingTabLabel yLabel = sender as PELMETRADockingTabLabel;
                lblCaption.Text = yLabel.Text;
            }
        }
        /// <summary>
        /// Allows Move for any docking descriptor except one carrying this same label, which
        /// includes header drags whose TabLabel is null. It also allows Move for a system sidebar
        /// group that has content.
        /// </summary>
        private void label_DragOver(object sender, DragEventArgs e)
        {
            PELMETRADockingTabLabel yLabel = sender as PELMETRADockingTabLabel;
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
            {
                PELMETRADockingDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                if (yDescriptor.TabLabel != yLabel)
                {
                    e.Effect = e.AllowedEffect & DragDropEffects.Move;
                }
            }
            else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
            {
                PELMETRASideBarDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                if (yDescriptor.SideBar.IsSystemSideBar && yDescriptor.SideBarGroup.ContentControl != null)
                {
                    e.Effect = e.AllowedEffect & DragDropEffects.Move;
                }
            }
        }
        /// <summary>
        /// Reorders tabs only when the dragged label already belongs to this strip and differs from
        /// the target. The dragged label takes the target's child index; for example, labels at
        /// indexes 0, 1 and 2 with index 2 dropped on index 0 put the dragged label at 0 and shift
        /// the others up by one. Its control is then shown and focused.
        /// </summary>
        private void label_DragDrop(object sender, DragEventArgs e)
        {
            PELMETRADockingTabLabel yLabel = sender as PELMETRADockingTabLabel;
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
            {
                PELMETRADockingDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                if (yDescriptor.TabLabel != null && yDescriptor.TabLabel != yLabel && panelBottom.Controls.Contains(yDescriptor.TabLabel))
                {
                    int idxOld = panelBottom.Controls.GetChildIndex(yLabel);
                    panelBottom.Controls.SetChildIndex(yDescriptor.TabLabel, idxOld);
                    yDescriptor.TabLabel.TabbedControl.BringToFront();
                    yDescriptor.TabLabel.TabbedControl.Focus();
                    if (panelDD != null)
                    {
                        panelDD.Visible = false;
                    }
                    E2KGUIManager.Docking.PELMETRASignalSettingsChanged();
                }
            }
            else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
            {
                PELMETRASideBarDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                if (yDescriptor.SideBar.IsSystemSideBar && yDescriptor.SideBarGroup.ContentControl != null)
                {
                    _ = yDescriptor.SideBarGroup.ContentControl;
                }
            }
        }
        /// <summary>
        /// This and the two drag handlers below only write diagnostic entries to the debug log.
        /// </summary>
        private void label_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRADocking", "label_GiveFeedback {0} {1}", e.Effect, e.UseDefaultCursors);
        }
        private void label_DragEnter(object sender, EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRADocking", "Label.DragEnter Mouse: {0}", Control.MousePosition);
        }
        private void label_DragLeave(object sender, EventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRADocking", "Label.DragLeave Mouse: {0}", Control.MousePosition);
        }
        #endregion Drag Support
        /// <summary>
        /// Highlights the header white on SteelBlue and switches the position and close buttons to
        /// their white images. The fix button is hidden in the main docking form; elsewhere it
        /// shows FixBottom while the host form is fixed to the top and FixTop otherwise.
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            panelHeader.ForeColor = Color.White;
            panelHeader.BackColor = Color.SteelBlue;
            lblCaption.NormalColor = new PELMETRAColorPair(Color.White, Color.SteelBlue);
            lblPosition.NormalColor = new PELMETRAColorPair(Color.White, Color.SteelBlue);
            lblClose.NormalColor = new PELMETRAColorPair(Color.White, Color.SteelBlue);
            lblFixTop.NormalColor = new PELMETRAColorPair(Color.White, Color.SteelBlue);
            lblPosition.PELMETRASetImage(Images.PELMETRAImageNames.DOCKING.DownArrowWhite);
            lblClose.PELMETRASetImage(Images.PELMETRAImageNames.DOCKING.DockCloseWhite);
            if (ParentIsMainDockingForm)
            {
                lblFixTop.Visible = false;
            }
            else
            {
                lblFixTop.Visible = true;
                lblFixTop.PELMETRASetImage(IsFixedToTop ? Images.PELMETRAImageNames.DOCKING.FixBottomWhite : Images.PELMETRAImageNames.DOCKING.FixTopWhite);
            }
        }
        /// <summary>
        /// Mirrors OnEnter with the black-on-white scheme and the normal images.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            panelHeader.ForeColor = Color.Black;
            panelHeader.BackColor = Color.White;
            lblCaption.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
            lblPosition.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
            lblClose.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
            lblFixTop.NormalColor = new PELMETRAColorPair(Color.Black, Color.White);
            lblPosition.PELMETRASetImage(Images.PELMETRAImageNames.DOCKING.DownArrow);
            lblClose.PELMETRASetImage(Images.PELMETRAImageNames.DOCKING.DockClose);
            if (ParentIsMainDockingForm)
            {
                lblFixTop.Visible = false;
            }
            else
            {
                lblFixTop.Visible = true;
                lblFixTop.PELMETRASetImage(IsFixedToTop ? Images.PELMETRAImageNames.DOCKING.FixBottom : Images.PELMETRAImageNames.DOCKING.FixTop);
            }
        }
        /// <summary>
        /// Shows the target panel for any docking drag except this container dragged by its own
        /// header (same container and no tab label), and for system sidebar groups that have
        /// content. Exceptions are logged and not rethrown.
        /// </summary>
        protected override void OnDragEnter(DragEventArgs e)
        {
            base.OnDragEnter(e);
            try
            {
                if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
                {
                    PELMETRADockingDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                    if ((yDescriptor.Container != this) || (yDescriptor.TabLabel != null))
                    {
                        ShowDragDropTargetPanel();
                    }
                }
                else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
                {
                    PELMETRASideBarDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                    if (yDescriptor.SideBar.IsSystemSideBar && yDescriptor.SideBarGroup.ContentControl != null)
                    {
                        ShowDragDropTargetPanel();
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        /// <summary>
        /// Hides the target panel when the mouse moves over it with no button pressed.
        /// </summary>
        private void panelDD_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.None)
            {
                HideDragDropTargetPanel();
            }
        }

        /// <summary>
        /// The panel is created and wired once, then centred on every call with integer division;
        /// for example, with a width of 415 and a panel width of 100, x = 315 / 2 = 157.
        /// BringToFront lifts it above the content controls.
        /// </summary>
        private void ShowDragDropTargetPanel()
        {
            if (panelDD == null)
            {
                panelDD = new PELMETRADockingDragDropTargetPanel();
                panelDD.AllowDrop = true;
                panelDD.DragDrop += panelDD_DragDrop;
                panelDD.DragLeave += panelDD_DragLeave;
                panelDD.MouseMove += panelDD_MouseMove;
                Controls.Add(panelDD);
            }
            panelDD.Location = new Point((Width - panelDD.Width) / 2, (Height - panelDD.Height) / 2);
            panelDD.Visible = true;
            panelDD.BringToFront();
            panelDD.Invalidate();
        }

        private void HideDragDropTargetPanel()
        {
            if (panelDD != null)
            {
                panelDD.Visible = false;
            }
        }
        /// <summary>
        /// A docking descriptor is placed according to the panel's TargetDockStyle. A sidebar
        /// group's name is read before the group is transferred, the control returned by the
        /// transfer is wrapped in a new container and placed, and the group is then removed by the
        /// saved name.
        /// </summary>
        private void panelDD_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor)))
            {
                HideDragDropTargetPanel();
                PELMETRADockingDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                PELMETRAAddContainerControl(panelDD.TargetDockStyle, yDescriptor.Container, yDescriptor.TabLabel);
            }
            else if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRASideBarDragDropDescriptor)))
            {
                HideDragDropTargetPanel();
                PELMETRASideBarDragDropDescriptor yDescriptor = e.Data.GetData(typeof(PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                string yName = yDescriptor.SideBarGroup.Name;
                PELMETRADockingHostContainer container = new PELMETRADockingHostContainer(yDescriptor.SideBar.PELMETRATransferGroupToDockingManager(yDescriptor.SideBarGroup));
                PELMETRAAddContainerControl(panelDD.TargetDockStyle, container);
                yDescriptor.SideBar.PELMETRARemoveGroup(yName);
            }
        }
        private void panelDD_DragLeave(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// In WinForms, DragLeave also fires when the pointer moves onto a child such as panelDD,
        /// so the panel is hidden only when the cursor is really outside this container's client
        /// area.
        /// </summary>
        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave(e);
            if (panelDD != null)
            {
                if (!ClientRectangle.Contains(PointToClient(Control.MousePosition)))
                {
                    panelDD.Visible = false;
                }
            }
        }
        /// <summary>
        /// Needs a host form and the left button. A container drag is armed only with Shift held or
        /// inside the main docking form, using the same consecutive-move test of more than 4 pixels
        /// as the tabs. Otherwise the drag point is cleared, and in a non-main host form the move
        /// is forwarded to ContainerMouseMove subscribers.
        /// </summary>
        private void lblCaptionOrHeader_MouseMove(object sender, MouseEventArgs e)
        {
            if (ParentForm is PELMETRADockingHostForm && e.Button == MouseButtons.Left)
            {
                if (Control.ModifierKeys.HasFlag(Keys.Shift) || ParentIsMainDockingForm)
                {
                    if (_lastPoint != Point.Empty)
                    {
                        if (Math.Abs(e.Location.X - _lastPoint.X) > 4 || Math.Abs(e.Location.Y - _lastPoint.Y) > 4)
                        {
                            _lastPoint = Point.Empty;
                            DoDragDrop(new PELMETRADockingDragDropDescriptor(this, null), DragDropEffects.Move);
                        }
                    }
                    _lastPoint = e.Location;
                }
                else
                {
                    _lastPoint = Point.Empty;
                    if (!ParentIsMainDockingForm)
                    {
                        RaiseContainerMouseMove(this, e);
                    }
                }
            }
        }
        /// <summary>
        /// Raises ContainerMouseDown inside a host form and arms the header drag. If focus lies
        /// outside this container, it focuses panelContents, which makes OnEnter highlight the
        /// header.
        /// </summary>
        private void lblCaptionOrHeader_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (ParentForm is PELMETRADockingHostForm)
                {
                    RaiseContainerMouseDown(this, e);
                }
                _lastPoint = e.Location;
                if (!ContainsFocus)
                {
                    panelContents.Focus();
                }
            }
        }
        /// <summary>
        /// Acts only while the fix button is visible, which is never the case in the main docking
        /// form once Enter or Leave has run.
        /// </summary>
        private void lblCaption_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && lblFixTop.Visible)
            {
                IsFixedToTop = !IsFixedToTop;
                XShowWindowState();
            }
        }
        /// <summary>
        /// Does nothing when the container has no parent; otherwise it removes and disposes the
        /// container.
        /// </summary>
        private void lblClose_Click(object sender, EventArgs e)
        {
            if (Parent != null)
            {
                Parent.Controls.Remove(this);
                Dispose();
            }
        }
        private void lblPosition_Click(object sender, EventArgs e)
        {
            // Opens the menu 2 pixels below the bottom edge of the position label.
            ctxPosition.Show(lblPosition, 0, lblPosition.Height + 2);
        }
        private void lblFixTop_Click(object sender, EventArgs e)
        {
            IsFixedToTop = !IsFixedToTop;
            XShowWindowState();
        }
        /// <summary>
        /// Picks the white or normal fix image depending on whether the host form has focus,
        /// matching OnEnter and OnLeave. Invalidate(true) repaints the child controls too.
        /// </summary>
        private void XShowWindowState()
        {
            if (ParentIsMainDockingForm)
            {
                lblFixTop.Visible = false;
            }
            else
            {
                lblFixTop.Visible = true;
                if (ParentHostForm.ContainsFocus)
                {
                    lblFixTop.PELMETRASetImage(IsFixedToTop ? Images.PELMETRAImageNames.DOCKING.FixBottomWhite : Images.PELMETRAImageNames.DOCKING.FixTopWhite);
                }
                else
                {
                    lblFixTop.PELMETRASetImage(IsFixedToTop ? Images.PELMETRAImageNames.DOCKING.FixBottom : Images.PELMETRAImageNames.DOCKING.FixTop);
                }
            }
            Invalidate(true);
        }
        #endregion Events
    }
}
