/*
 * Lets side bar groups be reordered or moved between side bars by drag and drop, and lets docked
 * tool windows be dropped into a side bar as new groups. The strip accepts drops for its owning
 * side bar as a whole. Each group panel's caption label is both a drag source and a drop target. A
 * drag carries either a side bar descriptor (a side bar plus one of its groups) or a docking
 * descriptor (a tab label or a container of tool windows). Drag-over handlers pick the allowed
 * effect, and drop handlers repeat those checks before changing anything. After every change,
 * HandlePanelStateChanged and WriteAllSideBarGroupSettings run on each side bar touched, so layout
 * and saved settings follow the new group order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls.Docking;
using CALNETEC.Windows.Forms.Panels;
using CALNETEC.Windows.Forms.Splitters;
using CALNETEC.Windows.Forms.ToolWindows;

namespace CALNETEC.Windows.Forms.SideBars
{
    /// <summary>
    /// Drop target for a whole side bar. It refuses every drop until it has an owning side bar, and
    /// only the one-argument constructor sets one.
    /// </summary>
    public class PELMETRASideBarGroupLabelStrip : Labels.PELMETRARotatingLabelStrip, IE2KGUILayoutSetAwareControl
    {
        private PELMETRASideBar _sideBar;

        /// <summary>
        /// Ignores both arguments and always takes the collapsed-strip colors from the current
        /// layout set, then recolors the child controls that already exist.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelStripLayoutSet yCS = null)
        {
            var layout = E2KGUILayout.CurrentSet.SideBars;
            ApplyLayoutSet(layout.StripCollapsed);
            ApplyColorsToExistingControls();
        }

        public PELMETRASideBarGroupLabelStrip(PELMETRASideBar ySideBar) :
            this()
        {
            this._sideBar = ySideBar;
        }

        public PELMETRASideBarGroupLabelStrip()
        {
            // Without AllowDrop the drag events handled below would never be raised for this
            // control.
            AllowDrop = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the side bar reference makes both drag handlers fall through to doing
            // nothing once the strip is disposed.
            _sideBar = null;
            base.Dispose(disposing);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            // Starts from None, so every case not matched below refuses the drop; Move is the only
            // effect ever offered, and only if the source allows it.
            e.Effect = DragDropEffects.None;

            if (_sideBar != null)
            {
                if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRASideBarDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                    if (d != null)
                    {
                        // Example: with groups A, B, C and C last, dragging A or B is offered and
                        // dragging C is not; a side bar with a single group refuses every drag
                        // from itself.
                        if (_sideBar == d.SideBar)
                        {
                            // nicht auf sich selbst ziehen, nur sinnvoll wenn mehrere Gruppen enthalten sind
                            // und nur in die untere SideBarGruppe ziehen (kann man umdrehen wenn gewünscht,
                            // sieht dann aber weird aus, da die Maus die Strip überdeckt)
                            if (_sideBar.GroupCount > 1 &&
                                (d.SideBarGroup != _sideBar.LastGroup))
                            {
                                e.Effect = e.AllowedEffect & DragDropEffects.Move;
                            }
                        }
                        else
                        {
                            // A group from another side bar is accepted only when both side bars
                            // use the same group set name.
                            if (_sideBar.GroupDefinitions.GroupSetName ==
                                d.SideBar.GroupDefinitions.GroupSetName)
                            {
                                e.Effect = e.AllowedEffect & DragDropEffects.Move;
                            }
                        }
                    }
                }
                else if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADockingDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                    if (d != null)
                    {
                        // Any docking descriptor is offered Move here; whether this is a system
                        // side bar is checked only on drop.
                        e.Effect = e.AllowedEffect & DragDropEffects.Move;
                    }
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);

            if (_sideBar != null)
            {
                // Each branch repeats the matching drag-over condition before changing the side
                // bar.
                if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRASideBarDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                    if (d != null)
                    {
                        if (_sideBar == d.SideBar)
                        {
                            // nicht auf sich selbst ziehen, nur sinnvoll wenn mehrere Gruppen enthalten sind
                            // und nur in die untere SideBarGruppe ziehen (kann man umdrehen wenn gewünscht,
                            // sieht dann aber weird aus, da die Maus die Strip überdeckt)
                            if (_sideBar.GroupCount > 1 &&
                                (d.SideBarGroup != _sideBar.LastGroup))
                            {
                                // For A, B, C with A dragged, the last group C and A are passed to
                                // PELMETRAMoveGroupAfter, then the side bar relays out and saves
                                // its group settings.
                                _sideBar.PELMETRAMoveGroupAfter(_sideBar.LastGroup, d.SideBarGroup);
                                _sideBar.HandlePanelStateChanged();
                                _sideBar.WriteAllSideBarGroupSettings();
                            }
                        }
                        else
                        {
                            if (_sideBar.GroupDefinitions.GroupSetName ==
                                d.SideBar.GroupDefinitions.GroupSetName)
                            {
                                // The group is added here and this side bar saves first, then the
                                // source side bar removes it by name and saves its own settings.
                                _sideBar.PELMETRAAddGroup(d.SideBarGroup);
                                _sideBar.HandlePanelStateChanged();
                                _sideBar.WriteAllSideBarGroupSettings();

                                d.SideBar.PELMETRARemoveGroup(d.SideBarGroup.Name);
                                d.SideBar.HandlePanelStateChanged();
                                d.SideBar.WriteAllSideBarGroupSettings();
                            }
                        }
                    }
                }
                else if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADockingDragDropDescriptor)))
                {
                    var d2 = e.Data.GetData(typeof (PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                    // Only a system side bar takes docked tool windows.
                    if (d2 != null && _sideBar.IsSystemSideBar)
                    {
                        // A tab label stands for one tabbed tool window, which becomes a single
                        // collapsed group; the container is left in place in this branch.
                        if (d2.TabLabel != null)
                        {
                            var g = new PELMETRASideBarGroupPanel(d2.TabLabel.TabbedControl, false, false, ContentAlignment.MiddleLeft);
                            _sideBar.PELMETRAAddGroup(g);
                            _sideBar.HandlePanelStateChanged();
                            _sideBar.WriteAllSideBarGroupSettings();
                        }
                        else
                        {
                            // Without a tab label the whole container is taken: each of its
                            // content controls becomes a collapsed group, and the side bar relays
                            // out and saves after every single add.
                            foreach (PELMETRAToolWindowBaseControl c in d2.Container.ContentControls)
                            {
                                var g = new PELMETRASideBarGroupPanel(c, false, false, ContentAlignment.MiddleLeft);
                                _sideBar.PELMETRAAddGroup(g);
                                _sideBar.HandlePanelStateChanged();
                                _sideBar.WriteAllSideBarGroupSettings();
                            }

                            // After its tool windows are wrapped in groups, the container is
                            // detached from its parent and disposed.
                            d2.Container.Parent.Controls.Remove(d2.Container);
                            d2.Container.Dispose();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A collapsible group in a side bar that hosts one tool window as its first child. Its caption
    /// label starts group drags, takes group and docking drops, and opens the group when other data
    /// is held over it.
    /// </summary>
    public class PELMETRASideBarGroupPanel : E2KHCollapsibleGroupPanel, IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// One-shot timer started when foreign data enters the caption; its tick expands the group.
        /// </summary>
        private System.Windows.Forms.Timer timerDragDropEnter;
        private System.ComponentModel.IContainer components;
        private Image _image;
        private string _imageKeyName = "";
        /// <summary>
        /// Delay in milliseconds before data held over the caption opens the group; it is copied
        /// into the timer on each drag enter.
        /// </summary>
        private int _dragOverSelectIntervall = 250;
        private bool _currentlyOpenedInWindow;
        /// <summary>
        /// Mouse-down position on the caption, used as the reference point for the drag threshold
        /// in LabelCaption_MouseMove.
        /// </summary>
        private Point _lastMouse = Point.Empty;
        internal int _lastExpandedWidth;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(250)]
        [Category("PELMETRASideBarGroupPanel")]
        public int DragOverSelectIntervall
        {
            get { return _dragOverSelectIntervall; }
            set { _dragOverSelectIntervall = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")]
        [Category("PELMETRASideBarGroupPanel")]
        public string ImageKeyName
        {
            get { return _imageKeyName; }
            set
            {
                // An empty key is replaced by the tools image name, so once a value has been
                // assigned the key is never empty.
                if (value == "")
                    _imageKeyName = Images.PELMETRAImageNames.TOOLS.Tools;
                else
                    _imageKeyName = value;

                // Clears the cached image so the Image getter loads the image for the new key on
                // its next read.
                _image = null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CurrentlyOpenedInWindow
        {
            get { return _currentlyOpenedInWindow; }
            internal set { _currentlyOpenedInWindow = value; }
        }

        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            // Control properties may only be changed on the thread that owns the handle, so the
            // call is re-run there through Invoke and this pass returns.
            if (InvokeRequired)
            {
                Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] {yRefreshType});
                return;
            }

            // Panel body, border, header background and all four header labels take their colors
            // from the content host part of the current side bar layout set.
            var layout = E2KGUILayout.CurrentSet.SideBars;
            BackColor = layout.ContentHost.Panel.Normal.BackColor;
            BorderColor = layout.ContentHost.Panel.Borders;

            panelHeader.BackColor = layout.ContentHost.Header.Panel.Normal.BackColor;
            LabelCaption.PELMETRAApplyColorSet(layout.ContentHost.Header.Labels);
            LabelCollapse.PELMETRAApplyColorSet(layout.ContentHost.Header.Labels);
            LabelClose.PELMETRAApplyColorSet(layout.ContentHost.Header.Labels);
            LabelImage.PELMETRAApplyColorSet(layout.ContentHost.Header.Labels);
            Invalidate();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private PELMETRASideBar SideBar
        {
            get
            {
                // The side bar is the grandparent, because the panel's parent is itself a child of
                // the side bar. Otherwise this returns null, and most handlers here then do
                // nothing.
                if (Parent != null)
                {
                    return Parent.Parent as PELMETRASideBar;
                }

                return null;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                // Loaded lazily and cached. While the key still has its initial empty value, the
                // getter returns null.
                if (_image == null && _imageKeyName != "")
                {
                    _image = ImageListStatifier.GetEnsuredImage(_imageKeyName);
                }

                return _image;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolWindowBaseControl ContentControl
        {
            get
            {
                // Returns null when there are no children or when the first child is not a tool
                // window.
                if (Controls.Count > 0)
                {
                    return Controls[0] as PELMETRAToolWindowBaseControl;
                }

                return null;
            }
        }

        protected override Collapsibles.PELMETRACollapsiblePanelStyle GetDefaultPanelStyle()
        {
            // Side bar groups hide the collapse button; this is set as a side effect when the base
            // asks for the default style.
            CollapseVisible = false;
            return Collapsibles.PELMETRACollapsiblePanelStyle.GroupPanel;
        }

        protected override ContentAlignment GetDefaultCaptionAlignment()
        {
            return ContentAlignment.MiddleLeft;
        }

        public void SetCaptionContextMenu(Menus.PELMETRAContextMenuStrip yContextMenu)
        {
            panelHeader.SetCaptionContextMenu(yContextMenu);
        }

        public PELMETRASideBarGroupPanel(PELMETRAToolWindowBaseControl yControl, bool yExpanded = false, bool yCloseVisible = false,
                                    ContentAlignment yCaptionAlignment = ContentAlignment.MiddleLeft)
            : this()
        {
            // The definition's class name becomes the group name that side bars later use to
            // remove the group.
            Name = yControl.ToolWindowDefinition.ClassName;
            Caption = yControl.ToolWindowDefinition.Caption;
            ImageKeyName = yControl.ToolWindowDefinition.ImageKeyName;
            State = yExpanded ? Collapsibles.PELMETRACollapsibleState.Expanded : Collapsibles.PELMETRACollapsibleState.Collapsed;
            CloseVisible = yCloseVisible;
            CaptionAlignment = yCaptionAlignment;
            ToolTipTextClose = "Popup entfernen";
            Dock = DockStyle.Top;

            // A preferred size from the definition wins. Otherwise the control's size plus the
            // header height is used, e.g. a 200x300 control under a 24-pixel header gives 200x324.
            if (yControl.ToolWindowDefinition.PreferredSize != Size.Empty)
            {
                ExpandedSize = yControl.ToolWindowDefinition.PreferredSize;
            }
            else
            {
                ExpandedSize = new Size(yControl.Width, yControl.Height + HeaderSize.Height);
            }
            // The caption must accept drops for the handlers wired in the default constructor to
            // be raised.
            LabelCaption.AllowDrop = true;
            LabelImage.PELMETRASetImage(yControl.ToolWindowDefinition.ImageKeyName);
            LabelImage.Dock = DockStyle.Left;

            if (yControl != null)
            {
                PELMETRAAddContentControl(yControl);
            }
        }

        public PELMETRASideBarGroupPanel()
        {
            InitializeComponent();

            // Hooking the caption label, not the panel, makes the header the drag source and drop
            // target.
            LabelCaption.DragEnter += LabelCaption_DragEnter;
            LabelCaption.DragLeave += LabelCaption_DragLeave;
            LabelCaption.DragOver += LabelCaption_DragOver;
            LabelCaption.MouseMove += LabelCaption_MouseMove;
            LabelCaption.DragDrop += LabelCaption_DragDrop;
            LabelCaption.MouseDown += LabelCaption_MouseDown;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerDragDropEnter = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // timerDragDropEnter
            // 
            this.timerDragDropEnter.Interval = 250;
            this.timerDragDropEnter.Tick += new System.EventHandler(this.timerDragDropEnter_Tick);
            // 
            // PELMETRASideBarGroupPanel
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the components container also disposes the drag-enter timer created in it.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnPanelStateChanged(Collapsibles.PELMETRACollapsibleStateEventArgs e)
        {
            base.OnPanelStateChanged(e);
            // Only when hosted in a side bar: collapsing deselects the caption and moves focus to
            // the side bar; expanding selects it and focuses the hosted tool window.
            if (SideBar != null)
            {
                if (IsCollapsed)
                {
                    LabelCaption.Selected = false;
                    SideBar.Focus();
                }
                else
                {
                    LabelCaption.Selected = true;
                    ContentControl.Focus();
                }
            }
        }

        protected override void OnSplitterMoved(PELMETRASplitterEventArgs e)
        {
            base.OnSplitterMoved(e);
            // A splitter move is also reported as an interactive change of the panel.
            OnPanelInteractiveChange(EventArgs.Empty);
        }

        internal void ReadFromSettings(PELMETRASideBarGroupSettings ySettings)
        {
            // Only the stored height is used; the expanded width is set to 0.
            ExpandedSize = new Size(0, ySettings.ExpandedHeight);
            Height = ySettings.ExpandedHeight;
            State = ySettings.Expanded ? Collapsibles.PELMETRACollapsibleState.Expanded : Collapsibles.PELMETRACollapsibleState.Collapsed;
        }

        internal void WriteToSettings(PELMETRASideBarGroupSettings ySettings, bool yUseAutoGrouping)
        {
            // Height is stored only while the panel is expanded and auto grouping is off, so a
            // collapsed height never overwrites the saved expanded height; the expanded flag is
            // always written.
            if (!yUseAutoGrouping && IsExpanded)
            {
                ySettings.ExpandedHeight = Height;
            }

            ySettings.Expanded = (State == Collapsibles.PELMETRACollapsibleState.Expanded);
        }

        private void panelHeader_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// With top docking, higher child indices lie visually above, so this walks upward and
        /// skips children that are not group panels. Returns null at the top or without a parent.
        /// </summary>
        public PELMETRASideBarGroupPanel GetUpperSideBarGroup()
        {
            if (Parent != null)
            {
                for (int j = Parent.Controls.GetChildIndex(this)+1; j < Parent.Controls.Count; j++)
                {
                    var c = Parent.Controls[j];
                    if (c is PELMETRASideBarGroupPanel)
                    {
                        return c as PELMETRASideBarGroupPanel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same search as GetUpperSideBarGroup, walking down toward index 0.
        /// </summary>
        public PELMETRASideBarGroupPanel GetLowerSideBarGroup()
        {
            if (Parent != null)
            {
                for (int j = Parent.Controls.GetChildIndex(this) - 1; j >= 0; j--)
                {
                    var c = Parent.Controls[j];
                    if (c is PELMETRASideBarGroupPanel)
                    {
                        return c as PELMETRASideBarGroupPanel;
                    }
                }
            }

            return null;
        }

        private void LabelCaption_MouseDown(object sender, MouseEventArgs e)
        {
            _lastMouse = e.Location;
        }

        private void LabelCaption_MouseMove(object sender, MouseEventArgs e)
        {
            if (SideBar != null)
            {
                if (e.Button == MouseButtons.Left)
                {
                    // Example: mouse down at (10,10); a move to (15,11) gives dX 5 and starts a
                    // drag, a move to (13,13) does not.
                    int dX = System.Math.Abs(e.X-_lastMouse.X);
                    int dY = System.Math.Abs(e.Y - _lastMouse.Y);

                    // Test auf min. Mausbewegung in einer Richtung 4 Pixel wegen X und Y
                    if ((dX > 4) || (dY > 4))
                    {
                        // The descriptor carries this side bar and this panel, which the drop
                        // handlers compare against their own.
                        DoDragDrop(new PELMETRASideBarDragDropDescriptor(SideBar, this), DragDropEffects.Move);
                    }
                }


            }
        }

        private void timerDragDropEnter_Tick(object sender, System.EventArgs e)
        {
            // Stopped first so the tick fires only once per drag enter.
            timerDragDropEnter.Stop();

            if (SideBar != null)
            {
                PELMETRAShowPanel(Collapsibles.PELMETRACollapsibleState.Expanded);
            }
        }

        private void LabelCaption_DragEnter(object sender, DragEventArgs e)
        {
            if (SideBar != null)
            {
                // Only data that is neither a group drag nor a docking drag starts the hover
                // timer, so moving groups never opens one by hovering.
                if (!e.Data.PELMETRAGetDataPresent(typeof (PELMETRASideBarDragDropDescriptor)) &&
                    !e.Data.PELMETRAGetDataPresent(typeof (PELMETRADockingDragDropDescriptor)))
                {
                    e.Effect = DragDropEffects.Copy;

                    timerDragDropEnter.Interval = DragOverSelectIntervall;
                    timerDragDropEnter.Start();
                }
            }
        }

        private void LabelCaption_DragLeave(object sender, System.EventArgs e)
        {
            // Leaving before the interval ends cancels the pending expand.
            timerDragDropEnter.Stop();
            Parent.Invalidate();
        }

        private void LabelCaption_DragOver(object sender, DragEventArgs e)
        {
            // None is the default, so data matching no branch, or arriving while the panel is not
            // in a side bar, is refused.
            e.Effect = DragDropEffects.None;

            if (SideBar != null)
            {
                if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRASideBarDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                    if (d != null)
                    {
                        // Within the same side bar any other group may be dropped here; unlike the
                        // strip, there is no group count rule.
                        if (SideBar == d.SideBar)
                        {
                            // nicht auf sich selbst ziehen
                            if (this != d.SideBarGroup)
                            {
                                e.Effect = e.AllowedEffect & DragDropEffects.Move;
                            }
                        }
                        else
                        {
                            if (SideBar.GroupDefinitions.GroupSetName == d.SideBar.GroupDefinitions.GroupSetName)
                            {
                                e.Effect = e.AllowedEffect & DragDropEffects.Move;
                            }
                        }
                    }
                }
                else if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADockingDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                    if (d != null)
                    {
                        e.Effect = e.AllowedEffect & DragDropEffects.Move;
                    }
                }
                else
                {
                    // Any other data is shown as Copy; the drop handler has no branch for it.
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void LabelCaption_DragDrop(object sender, DragEventArgs e)
        {
            if (SideBar != null)
            {
                if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRASideBarDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRASideBarDragDropDescriptor)) as PELMETRASideBarDragDropDescriptor;
                    if (d != null)
                    {
                        if (SideBar == d.SideBar)
                        {
                            // Drag-over refuses a group dropped on itself, so this moves a
                            // different group before this one and saves the new order.
                            SideBar.PELMETRAMoveGroupBefore(this, d.SideBarGroup);
                            SideBar.HandlePanelStateChanged();
                            SideBar.WriteAllSideBarGroupSettings();
                        }
                        else
                        {
                            if (SideBar.GroupDefinitions.GroupSetName == d.SideBar.GroupDefinitions.GroupSetName)
                            {
                                // Inserts the group relative to this one here, then the source
                                // side bar removes it by name; each side bar saves its own
                                // settings.
                                SideBar.PELMETRAInsertGroup(this, d.SideBarGroup);
                                SideBar.HandlePanelStateChanged();
                                SideBar.WriteAllSideBarGroupSettings();

                                d.SideBar.PELMETRARemoveGroup(d.SideBarGroup.Name);
                                d.SideBar.HandlePanelStateChanged();
                                d.SideBar.WriteAllSideBarGroupSettings();
                            }
                        }

                    }
                }
                else if (e.Data.PELMETRAGetDataPresent(typeof (PELMETRADockingDragDropDescriptor)))
                {
                    var d = e.Data.GetData(typeof (PELMETRADockingDragDropDescriptor)) as PELMETRADockingDragDropDescriptor;
                    // Unlike the strip, no tab label is looked at. Every content control of the
                    // container is inserted relative to this group, with relayout and saving after
                    // each one, and the container is then detached and disposed.
                    if (d != null && (SideBar.IsSystemSideBar))
                    {
                        foreach (PELMETRAToolWindowBaseControl c in d.Container.ContentControls)
                        {
                            var g = new PELMETRASideBarGroupPanel(c, false, false, ContentAlignment.MiddleLeft);
                            SideBar.PELMETRAInsertGroup(this, g);
                            SideBar.HandlePanelStateChanged();
                            SideBar.WriteAllSideBarGroupSettings();
                        }

                        d.Container.Parent.Controls.Remove(d.Container);
                        d.Container.Dispose();
                    }
                }
            }
        }
    }
}
