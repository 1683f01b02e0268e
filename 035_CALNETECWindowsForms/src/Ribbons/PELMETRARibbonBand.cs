/*
 * Builds a ribbon strip from two stacked top-docked panels: a row of tab head labels over an area
 * holding tab bars, with a file label at the left of the head row. Adding a tab bar creates a head
 * label named "th_" plus the bar's name, wires that label's TabSelected to tabHead_TabSelected,
 * and hooks the bar's parent control events for debug logging. Removal undoes those hooks and
 * takes head and bar out again. A head selection lands in tabHead_TabSelected, which shifts
 * current to last selection, shows the chosen bar, hides the others and raises TabSelected. Layout
 * set refreshes size the panels from the current ribbon font, recolour the band and pass the
 * refresh on to both panels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;

namespace CALNETEC.Windows.Forms.Ribbons
{
    /// <summary>
    /// Carries the newly selected tab head to TabSelected subscribers. Within this file it is built
    /// only in tabHead_TabSelected, after a null check on the head.
    /// </summary>
    [Serializable]
    public class PELMETRARibbonTabSelectedEventArgs : EventArgs
    {
        private PELMETRARibbonTabHeadLabel _tabHead = null;

        public PELMETRARibbonTabSelectedEventArgs(PELMETRARibbonTabHeadLabel yTabHead)
        {
            // The head is fixed here; TabHead has no setter, so the args cannot be changed after
            // the event is raised.
            _tabHead = yTabHead;
        }

        public PELMETRARibbonTabHeadLabel TabHead
        {
            get { return _tabHead; }
        }
    }

	/// <summary>
	/// Derives from a layout-change-aware base, so restyling arrives through
	/// OnPELMETRAApplyGUILayoutSet. The data object set consumer interface is met by storing the
	/// set it is given and calling a virtual hook.
	/// </summary>
	public class PELMETRARibbonBand :
		E2KGUILayoutChangeAwareControl,
        IE2KRibbonDataObjectSetConsumer
    {
		#region Designer Code

		// Required designer variable.
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds one PELMETRARibbonTabHeadLabel per added tab bar. tabHead_TabSelected and
        /// PELMETRAUnselectAllRibbonTabBars iterate its controls as head labels.
        /// </summary>
        private PELMETRARibbonTabHeadsPanel panelTabHeads;
        /// <summary>
        /// Holds the tab bars themselves, keyed by each bar's Name. The indexer,
        /// PELMETRAContainsTabBar and removal look bars up by that key.
        /// </summary>
        private PELMETRARibbonTabBarsPanel panelTabBars;
        /// <summary>
        /// Hidden until the first layout set is applied, which shows it and sizes it to the head
        /// row.
        /// </summary>
        private CALNETEC.Windows.Forms.Labels.PELMETRALabel lblFile;

        /// <summary>
        /// Both panels dock Top, and the control added last is docked first, so panelTabHeads ends
        /// up above panelTabBars. lblFile is not docked; it sits at 0,0 above the heads panel,
        /// inside that panel's wide left padding.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTabHeads = new PELMETRARibbonTabHeadsPanel();
            this.panelTabBars = new PELMETRARibbonTabBarsPanel();
            this.lblFile = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
            this.SuspendLayout();
            // 
            // panelTabHeads
            // 
            this.panelTabHeads.BackColor = System.Drawing.Color.Transparent;
            this.panelTabHeads.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTabHeads.Location = new System.Drawing.Point(0, 0);
            this.panelTabHeads.Margin = new System.Windows.Forms.Padding(0);
            this.panelTabHeads.Name = "panelTabHeads";
            this.panelTabHeads.Padding = new System.Windows.Forms.Padding(80, 6, 4, 4);
            this.panelTabHeads.Size = new System.Drawing.Size(598, 23);
            this.panelTabHeads.TabIndex = 0;
            // 
            // panelTabBars
            // 
            this.panelTabBars.BackColor = System.Drawing.Color.Transparent;
            this.panelTabBars.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTabBars.Location = new System.Drawing.Point(0, 23);
            this.panelTabBars.Margin = new System.Windows.Forms.Padding(0);
            this.panelTabBars.Name = "panelTabBars";
            this.panelTabBars.Size = new System.Drawing.Size(598, 77);
            this.panelTabBars.TabIndex = 1;
            // 
            // lblFile
            // 
            this.lblFile.Location = new System.Drawing.Point(0, 0);
            this.lblFile.Name = "lblFile";
            this.lblFile.Size = new System.Drawing.Size(64, 23);
            this.lblFile.TabIndex = 2;
            this.lblFile.Text = "DATEI";
            this.lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblFile.Visible = false;
            this.lblFile.Click += new System.EventHandler(this.lblFile_Click);
            // 
            // PELMETRARibbonBand
            // 
            this.Controls.Add(this.lblFile);
            this.Controls.Add(this.panelTabBars);
            this.Controls.Add(this.panelTabHeads);
            this.Name = "PELMETRARibbonBand";
            this.ResumeLayout(false);
        }

		#endregion Designer Code

		//--------------------------------

		#region Constructor, Dispose
		public PELMETRARibbonBand()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        /// <summary>
        /// Releases designer components when disposing. Child controls are disposed by the base
        /// Control.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		#endregion Constructor, Dispose

		//--------------------------------

		#region E2KGUILayoutChangeAwareControl: Overrides
		protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // After the first apply, this refresh does work only if the current set name has
            // changed since then, because it is not a LayoutChangedEvent.
            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.OnParentChanged);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws the band's bottom frame line in the layout colour. The one-pixel bottom
            // Padding set during layout keeps the docked panels off that row.
            PELMETRAGraphics.PELMETRADrawLineBottom(e.Graphics, _frameColor, ClientRectangle);
        }
        #endregion E2KGUILayoutChangeAwareControl: Overrides

        //--------------------------------

        #region Event: TabSelected
        private object _eventKeyTabSelected = new object();

        /// <summary>
        /// Handlers live in the control's Events list under a private key object, so unhooked
        /// events cost no delegate field.
        /// </summary>
        [Category("PELMETRARibbonBand")]
        public event PELMETRARibbonTabSelectedEventHandler TabSelected
        {
            add { Events.AddHandler(_eventKeyTabSelected, value); }
            remove { Events.RemoveHandler(_eventKeyTabSelected, value); }
        }

        /// <summary>
        /// Lets subclasses check whether anyone listens before building event arguments.
        /// </summary>
        protected bool IsHookedTabSelected()
        {
            return Events[_eventKeyTabSelected] != null;
        }

        private void RaiseTabSelected(object ySender, PELMETRARibbonTabSelectedEventArgs yArgs)
        {
            // The handler is read once into a local and invoked only if non-null. With no
            // subscribers, the call does nothing.
            PELMETRARibbonTabSelectedEventHandler tmpEvents = Events[_eventKeyTabSelected] as PELMETRARibbonTabSelectedEventHandler;
            if (tmpEvents != null)
                tmpEvents(ySender, yArgs);
        }
        #endregion Event: TabSelected

        //--------------------------------

        #region Event: FileTabClicked
        private object _eventKeyFileTabClicked = new object();

        /// <summary>
        /// Raised from lblFile_Click, and only while _uiEvents is enabled.
        /// </summary>
        [Category("PELMETRARibbonBand")]
        public event EventHandler FileTabClicked
        {
            add { Events.AddHandler(_eventKeyFileTabClicked, value); }
            remove { Events.RemoveHandler(_eventKeyFileTabClicked, value); }
        }

        protected bool IsHookedFileTabClicked()
        {
            return Events[_eventKeyFileTabClicked] != null;
        }

        private void RaiseFileTabClicked(object ySender, EventArgs yArgs)
        {
            EventHandler tmpEvents = Events[_eventKeyFileTabClicked] as EventHandler;
            if (tmpEvents != null)
                tmpEvents(ySender, yArgs);
        }
        #endregion Event: FileTabClicked

        //--------------------------------

        #region Properties
        private Color _backColor = SystemColors.Control;
        /// <summary>
        /// Frame colour used by OnPaint; it stays green until a layout set supplies the ribbon
        /// border colour.
        /// </summary>
        private Color _frameColor = Color.Green;
        private string _lastAppliedGUILayoutSet = "<none>";
        /// <summary>
        /// Checked through Enabled before a File label click is forwarded as FileTabClicked.
        /// </summary>
        private StatusStack _uiEvents = new StatusStack();
        /// <summary>
        /// Checked through Enabled before layout is applied; the work runs inside a PushPopSection
        /// using block.
        /// </summary>
        private StatusStack _guiEvents = new StatusStack();

        /// <summary>
        /// Calls from other threads are re-sent to the UI thread with Invoke and the same refresh
        /// type, so all restyling happens on the control's thread.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new PELMETRAApplyGUILayoutSetDelegate(OnPELMETRAApplyGUILayoutSet), new object[] { yRefreshType });
            }
            else
            {
                // Example: after set "A" was applied, a parent change with the set still "A" is
                // skipped, while a LayoutChangedEvent re-applies "A" anyway.
                if (_lastAppliedGUILayoutSet != E2KGUILayout.CurrentSetName || yRefreshType == E2KGUILayoutSetAwareType.LayoutChangedEvent)
                {
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "ApplyGUILayoutSet: {0} -> {1}", _lastAppliedGUILayoutSet, E2KGUILayout.CurrentSetName);
                    // The name is recorded before the Enabled check, so a call while _guiEvents is
                    // disabled still marks this set name as applied.
                    _lastAppliedGUILayoutSet = E2KGUILayout.CurrentSetName;
                    if (_guiEvents.Enabled)
                    {
                        using (_guiEvents.PushPopSection())
                        {
                            E2KGUILayoutSet.PELMETRARibbonLayoutSet tmpRibbon = E2KGUILayout.CurrentSet.Ribbon;

                            this.BackColor = tmpRibbon.Band.Normal.BackColor;
                            _frameColor = tmpRibbon.Band.Borders;

                            Padding tmpTabBarPadding = PELMETRARibbonRenderer.TAB_BAR_PADDING_FRAME;
                            Padding tmpTabHeadPadding = PELMETRARibbonRenderer.TAB_HEAD_PADDING_FRAME;

                            // The font is set first because both panel heights below and the head
                            // widths measured in PELMETRAAddRibbonTabBar depend on Font.
                            this.Font = tmpRibbon.FontOnDemandCached; ;
                            // Each row's height is the renderer's font-based height plus the
                            // vertical padding it will get. Example: a head height of 15 with a
                            // padding of 6 on top and 4 on the bottom gives 25.
                            panelTabHeads.Height = PELMETRARibbonRenderer.GetTabHeadHeight(Font) + tmpTabHeadPadding.Vertical;
                            panelTabBars.Height = PELMETRARibbonRenderer.GetTabBarsHeight(Font) + tmpTabBarPadding.Vertical;

                            lblFile.EnableMouseHighLighting = true;
                            lblFile.NormalColor = tmpRibbon.FileTab.FileLabel.Normal;
                            lblFile.MouseOverColor = tmpRibbon.FileTab.FileLabel.MouseOver;
                            lblFile.MouseDownColor = tmpRibbon.FileTab.FileLabel.MouseOver;
                            lblFile.Visible = true;
                            // The label is one pixel shorter than the heads panel, so it does not
                            // reach that panel's bottom row.
                            lblFile.Height = panelTabHeads.Height - 1;
                            // Padding is a struct, so this edits the local copy, which takes
                            // effect when assigned below. Widening the left padding by the label
                            // width starts the first head right of the label; a left padding of 4
                            // and a 64-pixel label put it at x=68.
                            tmpTabHeadPadding.Left = tmpTabHeadPadding.Left + lblFile.Width;

                            panelTabBars.Padding = tmpTabBarPadding;
                            panelTabHeads.Padding = tmpTabHeadPadding;
                            Padding = new Padding(0, 0, 0, 1);
                            Margin = new Padding(0);
                            // The band height is the sum of both rows plus the one-pixel bottom
                            // padding. With the designer sizes, 23 + 77 + 1 gives 101.
                            Height = panelTabHeads.Height + panelTabBars.Height + Padding.Vertical;

                            // The panels are refreshed after their heights are set, with the same
                            // refresh type, so their own set-name checks behave the same way.
                            panelTabHeads.PELMETRAApplyGUILayoutSet(yRefreshType);
                            panelTabBars.PELMETRAApplyGUILayoutSet(yRefreshType);

                            // Passing true repaints the child panels and labels as well as the
                            // band.
                            this.Invalidate(true);
                        }
                    }
                }
            }
        }

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabHeadLabel PELMETRASelectedTabHead
        {
            // Null before any selection, and after the selected head has been removed.
            get { return _selectedTabHead; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabBar PELMETRASelectedTabBar
        {
            // Each derived property follows the chain head, then bar, then name or parent, and
            // yields null as soon as a link is missing.
            get { return ((_selectedTabHead != null) ? _selectedTabHead.TabBar : null); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PELMETRASelectedTabBarName
        {
            get { return ((PELMETRASelectedTabBar != null) ? PELMETRASelectedTabBar.Name : null); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control PELMETRASelectedTabBarParentControl
        {
            get { return ((PELMETRASelectedTabBar != null) ? PELMETRASelectedTabBar.ParentControl : null); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabHeadLabel PELMETRALastSelectedTabHead
        {
            // Holds the head that was selected before the current one; it is set in
            // tabHead_TabSelected.
            get { return _lastSelectedTabHead; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRARibbonTabBar PELMETRALastSelectedTabBar
        {
            // Previous selection, kept so PELMETRASelectLastRibbonTabBar can switch back.
            get { return ((_lastSelectedTabHead != null) ? _lastSelectedTabHead.TabBar : null); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PELMETRALastSelectedTabBarName
        {
            get { return ((PELMETRALastSelectedTabBar != null) ? PELMETRALastSelectedTabBar.Name : null); }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Control PELMETRALastSelectedTabBarParentControl
        {
            get { return ((PELMETRALastSelectedTabBar != null) ? PELMETRALastSelectedTabBar.ParentControl : null); }
        }

        //************************************************************
        //      IE2KRibbonDataObjectSetConsumer - Implementation:
        //
        private PELMETRARibbonDataObjectSet _selectedDataObjectSet = null;
        /// <summary>
        /// Written in tabHead_TabSelected and reset to null when its head is removed.
        /// </summary>
        private PELMETRARibbonTabHeadLabel _selectedTabHead = null;
        private PELMETRARibbonTabHeadLabel _lastSelectedTabHead = null;

        public PELMETRARibbonDataObjectSet SelectedDataObjectSet
        {
            get { return _selectedDataObjectSet; }
        }

        /// <summary>
        /// Stores the set first, so an override of the hook can also read it through
        /// SelectedDataObjectSet.
        /// </summary>
        public void PELMETRASetSelectedDataObjectSet(PELMETRARibbonDataObjectSet yDataObjectSet)
        {
            _selectedDataObjectSet = yDataObjectSet;
            OnPELMETRASetSelectedDataObjectSet(_selectedDataObjectSet);
        }

        /// <summary>
        /// Clearing reaches the same hook with null, so overrides must accept a null set.
        /// </summary>
        public void PELMETRAClearSelectedDataObjectSet()
        {
            _selectedDataObjectSet = null;
            OnPELMETRASetSelectedDataObjectSet(_selectedDataObjectSet);
        }

        /// <summary>
        /// Empty here; subclasses override it to react to set changes.
        /// </summary>
        protected virtual void OnPELMETRASetSelectedDataObjectSet(PELMETRARibbonDataObjectSet yDataObjectSet)
        {
            // Just for having a virtual behavior
        }
        //      IE2KRibbonDataObjectSetConsumer - Implementation:
        //************************************************************
        #endregion Properties

        //--------------------------------

        #region Protected Fields
        internal FlowLayoutPanel PanelTabHeads
        {
            // Exposes the panels to other classes in the assembly.
            get { return panelTabHeads; }
        }

        internal Panel PanelTabBars
        {
            get { return panelTabBars; }
        }
        #endregion Protected Fields

        //--------------------------------

        #region Public methods

        public PELMETRARibbonTabBar this[string yName]
        {
            // Returns null both when no control has that name and when the named control is not a
            // PELMETRARibbonTabBar.
            get { return (panelTabBars.Controls.ContainsKey(yName) ? panelTabBars.Controls[yName] as PELMETRARibbonTabBar : null); }
        }

        public bool PELMETRAContainsTabBar(string yName)
        {
            return panelTabBars.Controls.ContainsKey(yName);
        }

        public PELMETRARibbonTabBar PELMETRAAddRibbonTabBar(Control yParentControl, PELMETRARibbonTabBar yTabBar)
        {
            // The first bar added is selected automatically, because no heads exist yet; later
            // bars are added unselected.
            return PELMETRAAddRibbonTabBar(yParentControl, yTabBar, (panelTabHeads.Controls.Count == 0));
        }

        public PELMETRARibbonTabBar PELMETRAAddRibbonTabBar(Control yParentControl, PELMETRARibbonTabBar yTabBar, bool ySelectTab)
        {
            PELMETRARibbonTabHeadLabel tmpHeadLabel = new PELMETRARibbonTabHeadLabel();
            // The head name is derived from the bar name; PELMETRAGetTabHead and removal find the
            // head only through this prefix.
            string tmpHeadLabelName = "th_" + yTabBar.Name;
            tmpHeadLabel.Name = tmpHeadLabelName;
            tmpHeadLabel.Text = yTabBar.Caption;
            // Head width is the measured caption plus the label's horizontal padding. Example: a
            // 50-pixel caption with 3 pixels of padding on each side gives 56.
            tmpHeadLabel.Width = TextRenderer.MeasureText(tmpHeadLabel.Text, Font).Width + tmpHeadLabel.Padding.Horizontal;

            // The head fills the panel's inner height. With the designer values, 23 - (6 + 4)
            // gives 13.
            tmpHeadLabel.Height = (panelTabHeads.Height - panelTabHeads.Padding.Vertical);
            // Subscribed before the head is added and selected, so a selection made below already
            // reaches tabHead_TabSelected.
            tmpHeadLabel.TabSelected += new EventHandler(tabHead_TabSelected);
            tmpHeadLabel.TabBar = yTabBar;

            // The head must be in panelTabHeads before selection, because tabHead_TabSelected
            // shows and hides bars by iterating that panel's controls.
            panelTabHeads.Controls.Add(tmpHeadLabel);
            panelTabBars.PELMETRAAddTabBar(yTabBar);

            if (ySelectTab)
                tmpHeadLabel.SelectItem();
            // The bar's visibility follows the head's Selected state, so a bar added without
            // selection stays hidden.
            yTabBar.Visible = tmpHeadLabel.Selected;

            // The parent is assigned before hooking, since every subscription below targets
            // yTabBar.ParentControl.
            yTabBar.AssignParentControl(yParentControl);
            if (yTabBar.ParentControl is Form)
            {
                // These form handlers only write debug log entries. They are unhooked again in
                // PELMETRARemoveRibbonTabBar.
                yTabBar.ParentControlAsForm.Activated += ParentControlAsForm_Activated;
                yTabBar.ParentControlAsForm.Deactivate += ParentControlAsForm_Deactivate;
            }

            // Enter, Leave and HandleDestroyed are logged for diagnostics, and
            // PELMETRARemoveRibbonTabBar removes these subscriptions.
            yTabBar.ParentControl.Enter += PELMETRATabBarParentControl_Enter;
            yTabBar.ParentControl.Leave += PELMETRATabBarParentControl_Leave;
            yTabBar.ParentControl.HandleDestroyed += PELMETRATabBarParentControl_HandleDestroyed;
            Control tmpPC = yTabBar.ParentControl;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar(+ParentControl)_Add: {0} {1} {2} {3}", yTabBar.Name, tmpPC.Name, tmpPC.GetType().ToString(), tmpPC.Text);

            return yTabBar;
        }

        /// <summary>
        /// Logs the deactivation; E2KMDIChildForm senders get their own log tag.
        /// </summary>
        private void ParentControlAsForm_Deactivate(object sender, EventArgs e)
        {
            if (sender is CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm)
            {
                CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm tmpCF = sender as CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm;
                E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "ParentMDIForm_Deactivate: {0} {1} {2}", tmpCF.Name, tmpCF.GetType().ToString(), tmpCF.Text);
            }
            else
            {
                Form tmpF = sender as Form;
                E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "ParentForm_Deactivate: {0} {1} {2}", tmpF.Name, tmpF.GetType().ToString(), tmpF.Text);
            }
        }

        /// <summary>
        /// Logs the activation, with the same split between MDI child forms and plain forms as the
        /// deactivate handler.
        /// </summary>
        private void ParentControlAsForm_Activated(object sender, EventArgs e)
        {
            if (sender is CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm)
            {
                CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm tmpCF = sender as CALNETEC.Windows.Forms.TabbedMDI.E2KMDIChildForm;
                E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "ParentMDIForm_Activated: {0} {1} {2}", tmpCF.Name, tmpCF.GetType().ToString(), tmpCF.Text);
            }
            else
            {
                Form tmpF = sender as Form;
                E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "ParentForm_Activated: {0} {1} {2}", tmpF.Name, tmpF.GetType().ToString(), tmpF.Text);
            }
        }

        /// <summary>
        /// The parent's handle destruction is logged only; the bar stays in the band.
        /// </summary>
        private void PELMETRATabBarParentControl_HandleDestroyed(object sender, EventArgs e)
        {
            Control tmpC = sender as Control;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar.ParentControl_HandleDestroyed: {0} {1} {2}", tmpC.Name, tmpC.GetType().ToString(), tmpC.Text);
        }

        private void PELMETRATabBarParentControl_Leave(object sender, EventArgs e)
        {
            Control tmpC = sender as Control;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar.ParentControl_Leave: {0} {1} {2}", tmpC.Name, tmpC.GetType().ToString(), tmpC.Text);
        }

        private void PELMETRATabBarParentControl_Enter(object sender, EventArgs e)
        {
            Control tmpC = sender as Control;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar.ParentControl_Enter: {0} {1} {2}", tmpC.Name, tmpC.GetType().ToString(), tmpC.Text);
        }

        /// <summary>
        /// Builds a bar from a name, a caption and tab groups, added in the given order. It then
        /// uses the two-argument overload, so the bar is selected only if it is the first one.
        /// </summary>
        public PELMETRARibbonTabBar PELMETRAAddRibbonTabBar(Control yParentControl, string yName, string yCaption, params PELMETRARibbonTabGroup[] yTabGroups)
        {
            PELMETRARibbonTabBar tmpTabBar = new PELMETRARibbonTabBar();
            tmpTabBar.Name = yName;
            tmpTabBar.Caption = yCaption;

            foreach (PELMETRARibbonTabGroup tmpTabGroup in yTabGroups)
                tmpTabBar.PELMETRAAddRibbonTabGroup(tmpTabGroup);

            return PELMETRAAddRibbonTabBar(yParentControl, tmpTabBar);
        }

        /// <summary>
        /// Does nothing when no bar has that name.
        /// </summary>
        public void PELMETRARemoveRibbonTabBar(string yName, bool yDisposeTabBar)
        {
            PELMETRARibbonTabBar tmpTabBar = this[yName];
            if (tmpTabBar != null)
                PELMETRARemoveRibbonTabBar(tmpTabBar, yDisposeTabBar);
        }

        /// <summary>
        /// Steps run in a fixed order: unhook the parent events, unhook and remove the head, clear
        /// selection references, remove the bar, then dispose it if asked. The finally block
        /// resumes layout even if a step throws.
        /// </summary>
        public void PELMETRARemoveRibbonTabBar(PELMETRARibbonTabBar yTabBar, bool yDisposeTabBar)
        {
            try
            {
                SuspendLayout();
                //----------------------------
                // Unhook events:
                //
                if (yTabBar.ParentControl != null)
                {
                    if (yTabBar.ParentControl is Form)
                    {
                        yTabBar.ParentControlAsForm.Activated -= ParentControlAsForm_Activated;
                        yTabBar.ParentControlAsForm.Deactivate -= ParentControlAsForm_Deactivate;
                    }

                    yTabBar.ParentControl.Enter -= PELMETRATabBarParentControl_Enter;
                    yTabBar.ParentControl.Leave -= PELMETRATabBarParentControl_Leave;
                    yTabBar.ParentControl.HandleDestroyed -= PELMETRATabBarParentControl_HandleDestroyed;
                }

                // The head is found through the "th_" prefix on the bar name, the same naming used
                // when it was added.
                PELMETRARibbonTabHeadLabel tmpHeadLabel = PELMETRAGetTabHead(yTabBar.Name);
                if (tmpHeadLabel != null)
                {
                    tmpHeadLabel.TabSelected -= tabHead_TabSelected;
                }

                //----------------------------
                // Remove TabHead:
                if (tmpHeadLabel != null)
                {
                    panelTabHeads.Controls.Remove(tmpHeadLabel);
                    // Removing the selected head does not select another one; the band is then
                    // left with no selection.
                    if (_selectedTabHead == tmpHeadLabel)
                        _selectedTabHead = null;

                    if (_lastSelectedTabHead == tmpHeadLabel)
                        _lastSelectedTabHead = null;

                    tmpHeadLabel.Dispose();
                }

                //----------------------------
                // Remove TabBar:
                if (panelTabBars.Controls.ContainsKey(yTabBar.Name))
                {
                    panelTabBars.Controls.RemoveByKey(yTabBar.Name);
                    Control tmpPC = yTabBar.ParentControl;
                    E2KGUIManager.DebugLog.AddIfActive("PELMETRARibbons", "TabBar(+ParentControl)_Remove: {0} {1} {2} {3}", yTabBar.Name, tmpPC.Name, tmpPC.GetType().ToString(), tmpPC.Text);
                }

                // When false, the caller keeps ownership of the bar, which is now detached from
                // the band.
                if (yDisposeTabBar)
                    yTabBar.Dispose();
            }
            finally
            {
                //----------------------------
                // Authorize 'Repaint':
                ResumeLayout();
                // Repaints the band once the head row has changed.
                Invalidate();
            }
        }

        public void PELMETRASelectLastRibbonTabBar()
        {
            // When SelectItem reports the selection through tabHead_TabSelected, the current head
            // becomes the last one, so two calls in a row switch back and forth between two tabs.
            PELMETRARibbonTabHeadLabel tmpLastTabHead = _lastSelectedTabHead;
            if (tmpLastTabHead != null)
            {
                tmpLastTabHead.SelectItem();
            }
        }

        public void PELMETRASelectRibbonTabBar(string yName)
        {
            // Takes the bar name, not the head name. Unknown names are ignored.
            PELMETRARibbonTabHeadLabel tmpTabHead = PELMETRAGetTabHead(yName);
            if (tmpTabHead != null)
            {
                tmpTabHead.SelectItem();
            }
        }

        /// <summary>
        /// Hides heads as well as bars, unlike a tab selection, which may keep unselected heads
        /// visible. The selection fields are left unchanged.
        /// </summary>
        public void PELMETRAUnselectAllRibbonTabBars()
        {
            try
            {
                SuspendLayout();

                foreach (PELMETRARibbonTabHeadLabel tmpTabHead in panelTabHeads.Controls)
                {
                    tmpTabHead.TabBar.Visible = false;
                    tmpTabHead.Visible = false;
                    tmpTabHead.UnSelectItem();
                }
            }
            finally
            {
                ResumeLayout();
                panelTabHeads.Invalidate();
            }
        }
        #endregion Public methods

        //--------------------------------

        #region Private methods (TabHead - Selection)
        private void tabHead_TabSelected(object sender, EventArgs e)
        {
            // Repaints the head row so the selected tab frame moves to the new head.
            panelTabHeads.Invalidate();
            PELMETRARibbonTabHeadLabel yClickedTabHead = sender as PELMETRARibbonTabHeadLabel;
            // The previous head becomes the last one even if the same head is selected again;
            // selecting A twice leaves both fields pointing at A.
            _lastSelectedTabHead = _selectedTabHead;
            _selectedTabHead = yClickedTabHead;

            if (yClickedTabHead != null)
            {
                try
                {
                    // Show the selected TabBar:
                    SuspendLayout();
                    foreach (PELMETRARibbonTabHeadLabel tmpTabHead in panelTabHeads.Controls)
                    {
                        if (tmpTabHead != yClickedTabHead)
                        {
                            tmpTabHead.TabBar.Visible = false;
                            // Whether an unselected head stays visible is decided by its bar
                            // through TabHeadVisibleWhenParentFocused.
                            tmpTabHead.Visible = tmpTabHead.TabBar.TabHeadVisibleWhenParentFocused();
                            tmpTabHead.UnSelectItem();
                        }
                        else
                        {
                            // The clicked head is forced visible, even if it had been hidden by
                            // PELMETRAUnselectAllRibbonTabBars.
                            tmpTabHead.TabBar.Visible = true;
                            tmpTabHead.Visible = true;
                        }
                    }
                    // Raise the 'Selected' event:
                    RaiseTabSelected(this, new PELMETRARibbonTabSelectedEventArgs(yClickedTabHead));
                }
                finally
                {
                    // Layout is resumed after the event handlers have run, even if a handler
                    // throws.
                    ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Takes a bar name and prefixes "th_". It returns null when no head has that name or the
        /// control is not a head label.
        /// </summary>
        public PELMETRARibbonTabHeadLabel PELMETRAGetTabHead(string yName)
        {
            PELMETRARibbonTabHeadLabel yTabHead = null;
            string tmpHeadLabelName = "th_" + yName;

            if (panelTabHeads.Controls.ContainsKey(tmpHeadLabelName))
            {
                yTabHead = PanelTabHeads.Controls[tmpHeadLabelName] as PELMETRARibbonTabHeadLabel;
            }

            return yTabHead;
        }
        #endregion Private methods (TabHead - Selection)

        //--------------------------------

        #region Event handling (lblFile.Click)
        private void lblFile_Click(object sender, EventArgs e)
        {
            // A click is forwarded only while _uiEvents is enabled; otherwise it is dropped.
            if (_uiEvents.Enabled)
            {
                // Raise the 'Select' event:
                RaiseFileTabClicked(this, EventArgs.Empty);
            }
        }
        #endregion Event handling (lblFile.Click)
    }
}
