/*
 * Shows a strip of tab buttons for one group of MDI child forms, keeps those forms sized to the
 * area below the strip, and passes user actions on to the shared TabbedMDIControllerBase. Two maps
 * track the forms: _htxMDIChildForms holds the forms now shown in this group, and _htxLinkedForms
 * holds the forms whose Activated, Deactivate, FormClosing, FormClosed and TextChanged events this
 * instance has subscribed to. A form can be removed from the first map but stay in the second
 * while it moves to another group. Setting VirtualBounds moves the strip and restarts a one-shot
 * 100 ms timer, and the resize of the child forms then runs on the UI thread. Tab clicks, the
 * context menu, the list-of-windows menu, the scroll labels and drag hovering all go through the
 * flow layout control or the controller; SetMDITabController, normally called by the public
 * constructor, must run before them.
 */
#region using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Tools;
using CALNETEC.Windows.Forms.Tools.XPMenus;
using CALNETEC.Windows.Forms.FlowLayout;
using CALNETEC.Windows.Forms.XPPopupMenus;

#endregion

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    public partial class TabbedMDITabGroupControl : CALNETEC.Common.PELMETRAUserControl
    {
        /// <summary>
        /// Set once by the public constructor; almost every member below reads it through
        /// MDITabController without a null check, ResizeMDIClients being the one exception.
        /// </summary>
        private TabbedMDIControllerBase _MDITabController;
        /// <summary>
        /// Context menu for the tab buttons, supplied by the controller in the constructor and also
        /// exposed through GetActivePopupMenu.
        /// </summary>
        TabbedMDITabButtonMenuBase _popupMenu = null;
        /// <summary>
        /// Tab under the mouse when the context menu opened; a later BarItemClicked acts on this
        /// item rather than on the tab under the mouse at click time.
        /// </summary>
        private FlowLayoutItem _beforePopupMouseOverItem;

        public TabbedMDITabButtonMenuBase GetActivePopupMenu()
        {
            return _popupMenu;
        }

        /// <summary>
        /// Area given to this group in the coordinates of the controller's VirtualBounds; it covers
        /// both the tab strip and the child forms below it.
        /// </summary>
        Rectangle _virtualBounds;
        /// <summary>
        /// Fixed inset subtracted from the right and bottom of the child-form area in
        /// CalcMDIClientBounds.
        /// </summary>
        Padding _mdiClientAreaSystemPadding = new Padding(0, 0, 4, 4);
        /// <summary>
        /// Extra inset added to the system padding; all zero here, so only the system padding takes
        /// effect.
        /// </summary>
        Padding _mdiClientAreaCustomPadding = new Padding(0, 0, 0, 0);

        /// <summary>
        /// Area below the tab strip, shifted so it is relative to the controller's VirtualBounds.
        /// Example: VirtualBounds (10, 50, 400, 300), controller bounds at (0, 0), strip height 24
        /// gives (10, 74, 400, 276).
        /// </summary>
        public Rectangle MDIClientAreaBounds
        {
            get
            {
                // Height left for child forms once the tab strip is taken off; clamped at 0 for
                // groups shorter than the strip. The width is not clamped.
                int h = VirtualBounds.Height - MDITabsFlowLayoutPanel.Height;
                if (h < 0) h = 0;

                // The controller's origin is subtracted below, which turns this group's
                // coordinates into offsets inside the controller's area.
                Rectangle r = this.MDITabController.VirtualBounds;

                Rectangle bounds = new Rectangle(this.VirtualBounds.Left - r.Left,
                                this.VirtualBounds.Top + MDITabsFlowLayoutPanel.Height - r.Top,
                                this.VirtualBounds.Width,
                                h);

                return bounds;
            }
        }


        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle VirtualBounds
        {
            get { return _virtualBounds; }
            // Any assignment, even of an unchanged value, moves this control and restarts the
            // debounced resize of the child forms.
            set
            {
                _virtualBounds = value;

                HandleSizeChanged();
            }
        }

        /// <summary>
        /// Stays empty with the private constructor; the public constructor replaces it with a new
        /// GUID string.
        /// </summary>
        string _id ="";

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Forms currently shown as tabs in this group; key and value are the same form, so the map
        /// serves as a set.
        /// </summary>
        HashtableEx<Form, Form> _htxMDIChildForms = new HashtableEx<Form, Form>();
        /// <summary>
        /// Forms whose events this instance has subscribed to; it can hold more forms than
        /// _htxMDIChildForms while a form moves between groups or has been untabbed.
        /// </summary>
        HashtableEx<Form, Form> _htxLinkedForms = new HashtableEx<Form, Form>(); // merkt die verbundenen childform

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<Form> MDIChildForms
        {
            // Live key view of the map, so callers that close forms while enumerating should copy
            // it first, as OnCloseExceptThisMDIChildform does.
            get { return _htxMDIChildForms.Keys; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ContainsMDIChildForm(Form yMDIChildForm)
        {
            // Checks only this group's forms; the controller's ContainsMDIChildForm covers every
            // group.
            return _htxMDIChildForms.ContainsKey(yMDIChildForm);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MDIChildFormCount
        {
            // Same count as the keys, since every key is stored with itself as value.
            get { return _htxMDIChildForms.Values.Count; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private TabbedMDIControllerBase MDITabController
        {
            get { return _MDITabController; }
        }

        /// <summary>
        /// Sets only this control's reference; the public constructor also passes the controller to
        /// the flow layout control.
        /// </summary>
        public void SetMDITabController(TabbedMDIControllerBase yMDITabController)
        {
            this._MDITabController = yMDITabController;
        }


        /// <summary>
        /// Builds the designer controls and binds the three arrow labels to named images in the
        /// image store; used only through the public constructor.
        /// </summary>
        private TabbedMDITabGroupControl()
        {
            InitializeComponent();
            imageListStatifier.SetImageStorePath(this.lblTabsScrollLeft, ImageListStoreKeyPath.Parse("Pfeile.PopupLeft"));
            imageListStatifier.SetImageStorePath(this.lblTabsScrollRight, ImageListStoreKeyPath.Parse("Pfeile.PopupRight"));
            imageListStatifier.SetImageStorePath(this.lblTabsListeMenu, ImageListStoreKeyPath.Parse("Pfeile.PopupDown"));
        }

        /// <summary>
        /// Order matters: the controller must be set before the popup menu, colors and initial
        /// resize that read it.
        /// </summary>
        public TabbedMDITabGroupControl(TabbedMDIControllerBase yMDITabController)
            : this()
        {
            // Gives each group a unique ID.
            this._id = Guid.NewGuid().ToString();

            this.SetMDITabController(yMDITabController);

            // The tab strip needs the controller too, for example to look up forms by their tab
            // IDs.
            this.MDITabsFlowLayout.SetMDITabController(yMDITabController);

            // PopupMenu01
            _popupMenu = yMDITabController.GetNewTabButtonPopupMenu();
            // The same menu also serves as the context menu of the tab strip, wired just below.
            this.popupMenuController.SetPopupMenu(_popupMenu); // Menu einer Komponente zuordnen, steuert auch das ContextMenu im Tabbed MDI Control             
            popupMenuController.AssignContexMenu(this.MDITabsFlowLayout); // Contextmenu
            // Every menu event from the context menu reaches
            // popupMenuController_HandleMenuOperation, which in turn forwards it to the
            // controller.
            popupMenuController.HandleMenuOperation += new XPPopupMenuOperationHandler(popupMenuController_HandleMenuOperation);
            // PopupMenu01
         
            _popupMenuMDIChildForms.AnyBarItemClick += new EventHandler(_popupMenuMDIChildForms_AnyBarItemClick);

            // Tab colors come from the controller so all groups look alike.
            this.MDITabsFlowLayout.InActiveItemForeColor = yMDITabController.TabButtonItemForeColor;
            this.MDITabsFlowLayout.InActiveItemBackColor = yMDITabController.TabButtonItemBackColor;
            this.MDITabsFlowLayout.MouseDownItemBackColor = yMDITabController.TabButtonMouseDownItemBackColor;
            this.MDITabsFlowLayout.MouseOverItemBackColor = yMDITabController.TabButtonMouseOverItemBackColor;

            // Runs before any form is added, so at this point it only locks and unlocks the MDI
            // client.
            ResizeMDIClients();
            // One-shot timer: each Elapsed needs a new Start, which HandleSizeChanged does.
            _timerPerformResize.AutoReset = false;
            _timerPerformResize.Elapsed += new System.Timers.ElapsedEventHandler(_timerPerformResize_Elapsed);

        }

        /// <summary>
        /// Debounce delay in milliseconds between the last VirtualBounds change and the resize of
        /// the child forms.
        /// </summary>
        const double TIMER_Interval = 100;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the handler
        /// marshals back with BeginInvoke.
        /// </summary>
        System.Timers.Timer _timerPerformResize = new System.Timers.Timer(TIMER_Interval);

        /// <summary>
        /// Called from Dispose to detach handlers from linked forms that are not disposed and have
        /// no window handle; any exception is swallowed so Dispose can go on.
        /// </summary>
        private void CheckAndUnlinkAllLinkedForms()
        {
            try
            {
                if (_htxLinkedForms.Count > 0)
                {

                    // Keys are copied because unlinking removes entries from the map being
                    // enumerated.
                    List<Form> linkedForms = new List<Form>(_htxLinkedForms.Keys);
                    foreach (Form f in linkedForms)
                    {
                        // Forms that are disposed, being disposed or still have a handle are left
                        // as they are.
                        if (!f.IsDisposed && !f.Disposing && !f.IsHandleCreated)
                        {
                            this.RemoveLocalAndEntlinkeMDIChildFormEvents(f);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Releases the designer components, the list-of-windows menu with its images, then unlinks
        /// forms and disposes the resize timer before base disposal; the menu and images are
        /// released whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Items and images are cleared before disposal, and the fields are set to null so
            // later code finds no menu.
            if (_popupMenuMDIChildForms != null)
            {
                _popupMenuMDIChildForms.RootItem.Items.Clear();
                _popupMenuMDIChildForms.Dispose();
            }
            _popupMenuMDIChildForms = null;
            if (_popupMenuMDIChildFormsImages != null)
            {
                this._popupMenuMDIChildFormsImages.Images.Clear(); ;
                _popupMenuMDIChildFormsImages.Dispose();
            }
            _popupMenuMDIChildFormsImages = null;

            // Runs after the menus are gone but before the base Dispose, while the form maps are
            // still intact.
            CheckAndUnlinkAllLinkedForms();

            // The timer is disposed and set to null, so a later HandleSizeChanged would fail on
            // it.
            if (this._timerPerformResize != null)
                this._timerPerformResize.Dispose();

            this._timerPerformResize = null;

            base.Dispose(disposing);
        }

        #region methods

        /// <summary>
        /// Menu listing every tab of this group, rebuilt each time before it is shown.
        /// </summary>
        XPPopupMenu _popupMenuMDIChildForms = new XPPopupMenu();
        /// <summary>
        /// Holds copies of the tab images used by the list-of-windows menu; cleared on each
        /// rebuild.
        /// </summary>
        ImageList _popupMenuMDIChildFormsImages = new ImageList();

        /// <summary>
        /// Returns false and leaves the form alone when no tab in this group matches it.
        /// </summary>
        public bool ActivateMDIChildForm(Form yMDIChildForm)
        {
            DebugLogI.WriteLine("TabbedMDITabGroupControl.ActivateMDIChildForm: {0}", yMDIChildForm);
            bool result = false;
            // Selecting the tab first keeps the strip in step with the form that is about to be
            // activated.
            if (MDITabsFlowLayout.SelectItemByMDIChildForm(yMDIChildForm))
            {
                ActivateMDIChildFormIntern(yMDIChildForm);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Brings the form to the front of the MDI client and activates it, without touching the
        /// tab strip.
        /// </summary>
        private void ActivateMDIChildFormIntern(Form yMDIChildForm)
        {
            DebugLogI.WriteLine("TabbedMDITabGroupControl.ActivateMDIChildFormIntern: {0}", yMDIChildForm);
            // BringToFront runs even for hidden forms so the z-order follows the selected tab.
            yMDIChildForm.BringToFront();

            // Activating only a visible form that is not already the active MDI child avoids
            // raising Activated again when nothing would change.
            if (yMDIChildForm.Visible && ((Form)this.MDITabController.MDIParentForm).ActiveMdiChild != yMDIChildForm)
            {
                yMDIChildForm.Activate();
            }
        }

        /// <summary>
        /// Null when no tab is selected or the controller knows no form for the selected tab's ID.
        /// </summary>
        public Form GetSelectedMDIChildForm()
        {
            Form foundForm = GetMDIChildFormByItem(MDITabsFlowLayout.SelectedItem);

            if (foundForm != null)
            {
                return foundForm;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the tab that was selected before the current one, as tracked by the flow layout
        /// control; null when there is none.
        /// </summary>
        public Form GetLastSelectedMDIChildForm()
        {

            Form result = this.GetMDIChildFormByItem(this.MDITabsFlowLayout.LastSelectedItem);
            if (result != null)
            {
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Forms of other groups are ignored, so one TextChanged cannot refresh a tab in the wrong
        /// group.
        /// </summary>
        public void RefreshTabButtonByMDIChildForm(Form yMDIChildform)
        {
            if (this.ContainsMDIChildForm(yMDIChildform))
            {
                this.MDITabsFlowLayout.RefreshTabButtonByMDIChildForm(yMDIChildform);
            }
        }

        #region Aktionseigenschaften nach außen (TabbedMDIController)

        /// <summary>
        /// Called by the controller for Ctrl+Tab; the flow layout moves the selection, which then
        /// activates the form through FlowLayoutItem_Selected.
        /// </summary>
        internal void MoveToNextMDIChildForm()
        {
            this.MDITabsFlowLayout.SelectNextItem();
        }

        /// <summary>
        /// Counterpart of MoveToNextMDIChildForm for stepping back.
        /// </summary>
        internal void MoveToPreviousPreviousMDIChildForm()
        {
            this.MDITabsFlowLayout.SelectPreviousItem();
        }

        /// <summary>
        /// Removes the form's tab and detaches all its event handlers; any error, including a null
        /// form, is logged and not rethrown.
        /// </summary>
        internal void RemoveMDIChildFormAndUnlink(Form yMDIChildForm) // wird vom TabbedMDIController aufgerufen, soll den MDITabGroupControl kagge machen und unlinken
        {
            try
            {
                if (yMDIChildForm == null) throw new ArgumentNullException("MDIChildForm");

                // Unlinking happens before the ID lookup, so the handlers are gone even if the
                // lookup or tab removal fails.
                RemoveLocalAndEntlinkeMDIChildFormEvents(yMDIChildForm);

                // The tab is found by the ID the controller gave the form when it was first added.
                string id = this.MDITabController.GetMDIChildFormID(yMDIChildForm);

                this.MDITabsFlowLayout.RemoveItemByID(id);

            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Removes the tab and drops the form from this group, but keeps its event handlers so it
        /// can be re-added elsewhere; errors are logged only.
        /// </summary>
        internal void RemoveMDIChildFormAndStayLinked(Form yMDIChildForm) // wird vom TabbedMDIController aufgerufen, soll den MDITabGroupControl kagge machen und linked bleiben um woanders wieder zuzufügen
        {
            try
            {
                if (yMDIChildForm == null) throw new ArgumentNullException("MDIChildForm");

                // Only the membership entry goes; the form stays in _htxLinkedForms.
                this.RemoveLocalButStayLinkedToMDIChildFormEvents(yMDIChildForm);

                string id = this.MDITabController.GetMDIChildFormID(yMDIChildForm);

                this.MDITabsFlowLayout.RemoveItemByID(id);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Adds a tab for the form at position yPosition, sizes the form to this group's area and
        /// selects it. Returns false when any check fails; the reason is logged instead of thrown.
        /// </summary>
        internal bool AddMDIChildForm(Form yMDIChildForm, MDIAddOptions yOptions, int yPosition)
        {
            try
            {
                if (yMDIChildForm == null) throw new ArgumentNullException("MDIChildForm");
                if (yMDIChildForm.MdiParent == null) throw new ArgumentNullException("MDIChildForm.MdiParent");

                // For a move the form must already be known to the controller; for a new add it
                // must not be, which prevents the same form from being registered twice.
                if (yOptions == MDIAddOptions.MoveExistingChildForm)
                {
                    if (!this.MDITabController.ContainsMDIChildForm(yMDIChildForm)) throw new ArgumentException("MOVE EXISTING: Dieses Form ist NICHT im MDITabController vorhanden", "MDIChildForm");
                }
                else
                {
                    if (this.MDITabController.ContainsMDIChildForm(yMDIChildForm)) throw new ArgumentException("ADD NEW: Dieses Form ist bereits im MDITabController vorhanden", "MDIChildForm");
                }

                // Even a move may not target a group that already shows the form.
                if (this.ContainsMDIChildForm(yMDIChildForm)) throw new ArgumentException("Dieses Form ist bereits in der MDITabGroup vorhanden", "MDIChildForm");

                // Subscribes to the form's events only if this instance has not linked it before,
                // so moving a form back does not double the handlers.
                AddLocalAndVerlinkeMDIChildFormEvents(yMDIChildForm);

                string id = "";

                // A moved form keeps its existing ID; a new form is registered in the controller's
                // cache, which returns a new ID tied to this group.
                if (yOptions == MDIAddOptions.MoveExistingChildForm)
                {
                    id = this.MDITabController.GetMDIChildFormID(yMDIChildForm);
                }
                else
                {
                    id = this.MDITabController.AddMDIChildToMDICache(yMDIChildForm, this);
                }

                // The tab button carries the ID so later lookups can map a tab back to its form.
                TabbedMDITabButton tb = this.MDITabsFlowLayout.AddTabButtonForMDIChildForm(yMDIChildForm, id);

                // Sets the button's position among the strip's child controls, which sets its
                // place in the tab order.
                this.MDITabsFlowLayout.Controls.SetChildIndex(tb, yPosition);

                yMDIChildForm.SuspendLayout();
                
                // Layout is suspended so the form lays out only once for its new bounds.
                yMDIChildForm.Bounds = this.CalcMDIClientBounds();

                yMDIChildForm.ResumeLayout();

                // Selecting the new tab raises the selection event, which activates the form.
                this.MDITabsFlowLayout.SelectItemByID(id);


                return true;
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
                return false;
            }
            finally
            {
                // Runs on success and failure, so a drag that ended in this add never leaves the
                // strip in drag mode.
                MDITabsFlowLayout.ResetButtonDragStatus();
            }            
        }

        /// <summary>
        /// Colors the strip as active or inactive depending on whether this group holds the
        /// controller's active child form.
        /// </summary>
        internal void ShowTabbedMDIPanelActiveIfContainsActiveChildForm()
        {
            // Invoke waits for the UI thread, so callers on other threads return only after the
            // colors are set.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(ShowTabbedMDIPanelActiveIfContainsActiveChildForm));
                return;
            }

            // An inactive group also clears its tab selection, so only one group shows a selected
            // tab.
            if (this.ContainsMDIChildForm(this.MDITabController.ActiveMDIChildForm))
                this.MDITabsFlowLayoutPanel.BackColor = this.MDITabController.TabStripActivBackColor;
            else
            {
                this.MDITabsFlowLayoutPanel.BackColor = this.MDITabController.TabStripInActivBackColor;
                this.MDITabsFlowLayout.UnSelectAllItems();

            }

            // Resets the hover highlighting of the three arrow labels, which can stay set when the
            // mouse leaves without a MouseLeave.
            lblTabsListeMenu.BackColor = Color.Transparent;
            lblTabsListeMenu.BorderStyle = BorderStyle.None;
            lblTabsScrollLeft.BackColor = Color.Transparent;
            lblTabsScrollLeft.BorderStyle = BorderStyle.None;
            lblTabsScrollRight.BackColor = Color.Transparent;
            lblTabsScrollRight.BorderStyle = BorderStyle.None;

        }
        #endregion

        #region private und internal methods

        /// <summary>
        /// Marks the form as a member of this group and, on first link only, subscribes to its five
        /// events.
        /// </summary>
        private void AddLocalAndVerlinkeMDIChildFormEvents(Form yMDIChildForm)
        {
            _htxMDIChildForms[yMDIChildForm] = yMDIChildForm;

            // The linked map guards against subscribing the same handlers twice.
            if (!_htxLinkedForms.ContainsKey(yMDIChildForm))
            {
                _htxLinkedForms[yMDIChildForm] = yMDIChildForm;
                yMDIChildForm.Activated += new EventHandler(yMDIChildForm_Activated);
                yMDIChildForm.Deactivate += new EventHandler(yMDIChildForm_Deactivate);
                yMDIChildForm.FormClosing += new FormClosingEventHandler(yMDIChildForm_FormClosing);
                yMDIChildForm.FormClosed += new FormClosedEventHandler(yMDIChildForm_FormClosed);
                yMDIChildForm.TextChanged += new EventHandler(yMDIChildForm_TextChanged);
            }
        }

        /// <summary>
        /// Drops the form from this group but leaves it in _htxLinkedForms with its handlers
        /// attached.
        /// </summary>
        private void RemoveLocalButStayLinkedToMDIChildFormEvents(Form yMDIChildForm)
        {
            if (_htxMDIChildForms.ContainsKey(yMDIChildForm))
            {
                _htxMDIChildForms[yMDIChildForm] = yMDIChildForm;
                _htxMDIChildForms.Remove(yMDIChildForm);
            }
        }

        /// <summary>
        /// Drops the form from this group and, if it was linked, removes all five handlers and the
        /// link entry.
        /// </summary>
        private void RemoveLocalAndEntlinkeMDIChildFormEvents(Form yMDIChildForm)
        {
            if (_htxMDIChildForms.ContainsKey(yMDIChildForm))
            {
                _htxMDIChildForms.Remove(yMDIChildForm);
            }
            // Unsubscribing is skipped for forms never linked here, so the removal is harmless for
            // unknown forms.
            if (_htxLinkedForms.ContainsKey(yMDIChildForm))
            {
                yMDIChildForm.Activated -= new EventHandler(yMDIChildForm_Activated);
                yMDIChildForm.Deactivate -= new EventHandler(yMDIChildForm_Deactivate);
                yMDIChildForm.FormClosing -= new FormClosingEventHandler(yMDIChildForm_FormClosing);
                yMDIChildForm.FormClosed -= new FormClosedEventHandler(yMDIChildForm_FormClosed);
                yMDIChildForm.TextChanged -= new EventHandler(yMDIChildForm_TextChanged);
                _htxLinkedForms.Remove(yMDIChildForm);
            }
        }

        /// <summary>
        /// Forwards activation to the controller, moves the tab selection to the form if it is in
        /// this group, then notifies forms that implement ITabbedMDIChildForm.
        /// </summary>
        private void yMDIChildForm_Activated(object sender, EventArgs e)
        {
            var mdiChildForm = sender as Form;
            if (mdiChildForm != null)
            {
                DebugLogI.WriteLine("this.yMDIChildForm_Activated({0})", mdiChildForm);

                // Runs for linked forms even if they no longer belong to this group, so the
                // controller always learns of the activation.
                this.MDITabController.OnMdiChildActivated(sender, e);

                if (this.ContainsMDIChildForm(mdiChildForm))
                {
                    // The selected event is held back because its handler would activate the form
                    // and set the active group again while this activation is still going on.
                    this.MDITabsFlowLayout.SuspendFireTabSelectedEvent();
                    this.MDITabsFlowLayout.SelectItemByMDIChildForm(mdiChildForm);
                    this.MDITabsFlowLayout.ResumeFireTabSelectedEvent();
                }

                // Forms that implement ITabbedMDIChildForm get their own activation call with this
                // group as sender.
                if (mdiChildForm is ITabbedMDIChildForm)
                {
                    ((ITabbedMDIChildForm)mdiChildForm).OnTabbedMDIActivated(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Only passes the deactivation on to forms that implement ITabbedMDIChildForm.
        /// </summary>
        private void yMDIChildForm_Deactivate(object sender, EventArgs e)
        {
            var mdiChildForm = sender as Form;
            if (mdiChildForm != null)
            {
                DebugLogI.WriteLine("this.yMDIChildForm_Deactivated({0})", mdiChildForm);

                if (mdiChildForm is ITabbedMDIChildForm)
                {
                    ((ITabbedMDIChildForm)mdiChildForm).OnTabbedMDIDeactivate(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Keeps the tab caption in step with the form's title.
        /// </summary>
        private void yMDIChildForm_TextChanged(object sender, EventArgs e)
        {
            var mdiChildForm = sender as Form;
            if (mdiChildForm != null)
            {
                this.RefreshTabButtonByMDIChildForm(mdiChildForm);
            }
        }

        /// <summary>
        /// After a form closes, the controller removes it; this runs for every form still linked to
        /// this instance.
        /// </summary>
        private void yMDIChildForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            var mdiChildForm = sender as Form;
            if (mdiChildForm != null)
            {
                this.MDITabController.RemoveMDIChildFrom(mdiChildForm);
            }
        }

        /// <summary>
        /// Lets a user re-tab an untabbed form: closing it with Shift held puts it back into the
        /// MDI parent instead of closing it.
        /// </summary>
        private void yMDIChildForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!e.Cancel)
            {
                var mdiChildForm = sender as Form;
                // Applies only to user closes of forms the controller no longer holds, such as
                // forms that have been untabbed but are still linked here.
                if ((mdiChildForm != null) && (!this.MDITabController.ContainsMDIChildForm(mdiChildForm)) && (e.CloseReason == CloseReason.UserClosing))
                {
                    // Equality means Shift alone; Shift combined with Ctrl or Alt does not re-tab.
                    if ((Control.ModifierKeys == Keys.Shift)) // shift immer re-tabben
                    {
                        ITabbedMDIUnTabEnabledForm tabbedMDIUnTabEnabledForm = mdiChildForm as ITabbedMDIUnTabEnabledForm;
                        if (tabbedMDIUnTabEnabledForm != null)
                        {
                            var args = new CancelEventArgs();
                            tabbedMDIUnTabEnabledForm.OnMDIReTabbing(this, args);
                            if (!args.Cancel)
                            {
                                // Handlers are removed first, so the form is linked afresh when
                                // the controller adds it back.
                                this.RemoveLocalAndEntlinkeMDIChildFormEvents(mdiChildForm);
                                mdiChildForm.WindowState = FormWindowState.Normal;
                                // Setting MdiParent makes the form an MDI child again; adding it
                                // to a group is left to code that reacts to this.
                                mdiChildForm.MdiParent = (Form)this.MDITabController.MDIParentForm;
                                tabbedMDIUnTabEnabledForm.OnMDIReTabbed(this, EventArgs.Empty);

                                // Cancelling keeps the form open now that it is an MDI child
                                // again.
                                e.Cancel = true;
                                return;

                            }
                        }
                    }
                }
            }
        }

        private void ReTab()
        {

        }

        #region FlowLayout Events
        /// <summary>
        /// Clicking the strip outside a tab makes this the active group and re-activates the
        /// controller's active child form; layout is suspended for the switch.
        /// </summary>
        private void MDITabsFlowLayout_Click(object sender, EventArgs e)
        {
            try
            {
                this.SuspendLayout();
                // The controller decides which form is active once this group becomes active, so
                // the form is read only after this call.
                this.MDITabController.SetActiveMDITabGroupIntern(this);
                Form ac = MDITabController.ActiveMDIChildForm;
                if (ac != null) ActivateMDIChildFormIntern(ac);
            }
            finally
            {
                this.ResumeLayout();
            }

        }

        /// <summary>
        /// Only acts when the group has exactly one form, selecting the tab of the form that was
        /// clicked.
        /// </summary>
        private void MDITabsFlowLayout_FlowLayoutItem_Clicked(object sender, FlowLayoutItemEventArgs e)
        {
            Form newSelectedMDIChildForm = this.MDITabController.GetMDIChildFormByID(e.Item.ID);

            if (newSelectedMDIChildForm != null && MDIChildFormCount == 1)
                this.MDITabsFlowLayout.SelectItemByMDIChildForm(newSelectedMDIChildForm);
        }

        /// <summary>
        /// Maps the newly selected tab to its form, brings the form forward and tells the
        /// controller which group is now active.
        /// </summary>
        private void MDITabsFlowLayout_FlowLayoutItem_Selected(object sender, FlowLayoutItemEventArgs e)
        {
            Form newSelectedMDIChildForm = this.MDITabController.GetMDIChildFormByID(e.Item.ID);
            if (newSelectedMDIChildForm != null)
            {
                this.ActivateMDIChildFormIntern(newSelectedMDIChildForm);
                // Runs after activation, so the controller sees the form already active when it
                // updates the group.
                this.MDITabController.SetActiveMDITabGroupByFormAfterSelect(newSelectedMDIChildForm);
            }
        }

        /// <summary>
        /// Closing goes through the normal FormClosing/FormClosed path, which also removes the tab.
        /// </summary>
        private void MDITabsFlowLayout_FlowLayoutItem_CloseClicked(object sender, FlowLayoutItemEventArgs e)
        {
            Form closeMDIChildForm = GetMDIChildFormByItem(e.Item);
            if (closeMDIChildForm != null) closeMDIChildForm.Close();           
        }
        #endregion

        #region popup

        /// <summary>
        /// Runs a menu command for the selected tab, for example from a keyboard shortcut, then
        /// forwards it to the controller as a ParentBarItemClicked operation.
        /// </summary>
        public void PerformBarItemClickedForActiveMDICHild(BarItem yItem)
        {
            FlowLayoutItem buttonItem = this.MDITabsFlowLayout.SelectedItem;
            // Uses the selected tab, while context-menu clicks use the tab under the mouse stored
            // in _beforePopupMouseOverItem.
            this.PerformBarItemClickedForMDIChild(yItem.ID, buttonItem);
            XPPopupMenuOperationArgs menuArgs = new XPPopupMenuOperationArgs(this._popupMenu, XPPopupMenuOperationTyp.ParentBarItemClicked, yItem);
            this._MDITabController.HandleMenuOperation(this, menuArgs, this, buttonItem);
        }

        /// <summary>
        /// Maps a menu item ID to its action; unknown IDs do nothing here but are still passed to
        /// the controller by the callers.
        /// </summary>
        private void PerformBarItemClickedForMDIChild(string yItemID, FlowLayoutItem flowItem)
        {
            switch (yItemID)
            {
                case "UNTAB_MDI":
                    OnUnTabMDIChildform(flowItem);
                    break;
                case "CLOSE_MDI":
                    OnCloseMDIChildform(flowItem);
                    break;
                case "CLOSE_EXCEPT_THIS_MDI":
                    OnCloseExceptThisMDIChildform(flowItem);
                    break;

                case "NEW_HORIZONTAL_TAB":
                    OnNewHorizontalTab(flowItem);
                    break;
                case "NEW_VERTICAL_TAB":
                    OnNewVerticalTab(flowItem);
                    break;
                case "MOVETO_PREVIOUS_TAB":
                    OnMoveToPreviousTab(flowItem);
                    break;
                case "MOVETO_NEXT_TAB":
                    OnMoveToNextTab(flowItem);
                    break;
            }
        }

        /// <summary>
        /// Updates the menu's enabled and visible items for the selected tab, then forwards a
        /// BeforePopupMenu operation to the controller.
        /// </summary>
        public void PerformXAblePopupMenuForActiveMDIChild()
        {
            FlowLayoutItem buttonItem = this.MDITabsFlowLayout.SelectedItem;
            this.PerformXAblePopupMenuForMDIChild(buttonItem);
            XPPopupMenuOperationArgs menuArgs = new XPPopupMenuOperationArgs(this._popupMenu, XPPopupMenuOperationTyp.BeforePopupMenu, null);
            this._MDITabController.HandleMenuOperation(this, menuArgs, this, buttonItem);
        }

        /// <summary>
        /// Enables or shows each command only when it can apply to the given tab; a null tab hides
        /// or disables every per-tab command.
        /// </summary>
        private void PerformXAblePopupMenuForMDIChild(FlowLayoutItem yFlowItem)
        {
            Form formByItem = null;
            if (yFlowItem != null) formByItem = this.MDITabController.GetMDIChildFormByID(yFlowItem.ID);

            // Close stays visible but is disabled when no tab is under the mouse.
            this._popupMenu.biCloseMDI.Enabled = yFlowItem != null;
            // "Close all except this" needs at least two forms. Example: with 3 forms and a tab
            // under the mouse it is shown; with 1 form it is hidden.
            this._popupMenu.biCloseExceptThisMDI.Visible = yFlowItem != null && this.MDIChildFormCount > 1;
            // Untab is offered only for forms that implement ITabbedMDIUnTabEnabledForm.
            this._popupMenu.biUnTabMDI.Visible = formByItem != null && formByItem is ITabbedMDIUnTabEnabledForm; 
            // The window-switch submenu is pointless with one form, so it needs at least two.
            this._popupMenu.pbiChangeTo.Visible = this.MDIChildFormCount > 1;
            this._popupMenu.biNewHorizontalTab.Visible = yFlowItem != null && this.MDITabController.CanCreateNewMDITabGroup(TabbedMDIPanelAlignment.Horizontal);
            this._popupMenu.biNewVerticalTab.Visible = yFlowItem != null && this.MDITabController.CanCreateNewMDITabGroup(TabbedMDIPanelAlignment.Vertical);
            this._popupMenu.biMovePreviousTab.Visible = yFlowItem != null && this.MDITabController.CanMoveMDIChildFormPrevious(formByItem);
            this._popupMenu.biMoveNextTab.Visible = yFlowItem != null && this.MDITabController.CanMoveMDIChildFormNext(formByItem);
        }

        /// <summary>
        /// Handles the context menu in three phases: fill the window-switch submenu before it
        /// opens, set up commands when the menu opens, and run a command when one is clicked. Every
        /// operation is then passed on to the controller.
        /// </summary>
        private void popupMenuController_HandleMenuOperation(object sender, XPPopupMenuOperationArgs e)
        {
            FlowLayoutItem buttonItem = null;
            switch (e.OperationTyp)
            {
                case XPPopupMenuOperationTyp.ParentBarItemBeforePopup:
                    // The submenu is rebuilt from the current tabs each time it opens, so it lists
                    // the forms that exist at that moment.
                    if (e.Item == this._popupMenu.pbiChangeTo && MDIChildFormCount > 1)
                    {
                        this.RefreshMDIChildFormPopupMenuListe();
                        _popupMenu.pbiChangeTo.Items.Clear();
                        _popupMenu.pbiChangeTo.MergeItems(this._popupMenuMDIChildForms.ParentBarItem);
                    }
                    break;
                case XPPopupMenuOperationTyp.BeforePopupMenu: // mouse-rechts-popup-Down entsteht wenn Maus im Bereich Komponente/Control rechts-down gedrÃ¼ck wurde
                    // The tab under the mouse when the right click opened the menu; null when the
                    // click was on an empty part of the strip.
                    buttonItem = this.MDITabsFlowLayout.MouseOverItem;
                    // Stored because by the time a menu item is clicked the mouse is over the
                    // menu, not over the tab.
                    this._beforePopupMouseOverItem = buttonItem;
                    this.PerformXAblePopupMenuForMDIChild(buttonItem);
                    break;
                case XPPopupMenuOperationTyp.BarItemClicked: // Button, Menu wurde geklickt
                    // Acts on the tab captured when the menu opened.
                    buttonItem = this._beforePopupMouseOverItem;
                    this.PerformBarItemClickedForMDIChild(e.ItemID, buttonItem);
                    break;
            }

            // Runs for every operation type; buttonItem stays null for cases that set none.
            this._MDITabController.HandleMenuOperation(sender, e, this, buttonItem);
        }


        /// <summary>
        /// Looks a tab's form up through the controller by the tab's ID; returns null for a null
        /// tab or unknown ID.
        /// </summary>
        public Form GetMDIChildFormByItem(FlowLayoutItem yItem)
        {
            if (yItem != null && yItem != null)
            {
                return this.MDITabController.GetMDIChildFormByID(yItem.ID);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The four move and new-group handlers below share one pattern: map the tab to its form
        /// and pass it to the controller, doing nothing for a null tab or unknown form.
        /// </summary>
        private void OnMoveToPreviousTab(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildForm = GetMDIChildFormByItem(yItem);
                if (mdiChildForm != null)
                {
                    this.MDITabController.MoveMDIChildFormToPreviousTabGroup(mdiChildForm);
                }
            }
        }

        private void OnMoveToNextTab(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildForm = GetMDIChildFormByItem(yItem);
                if (mdiChildForm != null)
                {
                    this.MDITabController.MoveMDIChildFormToNextTabGroup(mdiChildForm);
                }
            }
        }

        private void OnNewHorizontalTab(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildForm = GetMDIChildFormByItem(yItem);
                if (mdiChildForm != null)
                {
                    this.MDITabController.AddMDITabGroupAndMoveMDIChildform(TabbedMDIPanelAlignment.Horizontal, mdiChildForm);
                }
            }
        }

        private void OnNewVerticalTab(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildForm = GetMDIChildFormByItem(yItem);
                if (mdiChildForm != null)
                {
                    this.MDITabController.AddMDITabGroupAndMoveMDIChildform(TabbedMDIPanelAlignment.Vertical, mdiChildForm);
                }
            }
        }

        /// <summary>
        /// Starts a normal close, which the form may cancel in its own FormClosing handler.
        /// </summary>
        private void OnCloseMDIChildform(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildForm = GetMDIChildFormByItem(yItem);
                if (mdiChildForm != null) mdiChildForm.Close();
            }
        }

        /// <summary>
        /// Closes every other form of this group, with tab recalculation suspended so the strip is
        /// laid out once afterwards.
        /// </summary>
        private void OnCloseExceptThisMDIChildform(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                try
                {
                    // Resumed in finally, so an exception from a form's Close does not leave
                    // recalculation suspended.
                    this.MDITabsFlowLayout.SuspendRecalcTabsVibility();
                    var mdiChildform = GetMDIChildFormByItem(yItem);

                    if (mdiChildform != null)
                    {
                        // Copied first because closing forms can remove them from the map being
                        // enumerated.
                        var forms = new List<Form>(this.MDIChildForms);
                        foreach (Form f in forms)
                        {
                            if (f!=mdiChildform) f.Close();
                        }
                    }
                }
                finally
                {
                    this.MDITabsFlowLayout.ResumeRecalcTabsVibility();
                }                
            }
        }

        /// <summary>
        /// Asks the form whether it may leave the tab group, has the controller untab it, then
        /// tells the form it is done.
        /// </summary>
        private void OnUnTabMDIChildform(FlowLayoutItem yItem)
        {
            if (yItem != null)
            {
                var mdiChildform = GetMDIChildFormByItem(yItem);
                if (mdiChildform != null)
                {
                    ITabbedMDIUnTabEnabledForm tabbedMDIUnTabEnabledForm = mdiChildform as ITabbedMDIUnTabEnabledForm;
                    if (tabbedMDIUnTabEnabledForm != null)
                    {
                        var args = new CancelEventArgs();
                        // The form can veto untabbing by setting Cancel.
                        tabbedMDIUnTabEnabledForm.OnMDIUnTabbing(this, args);
                        if (!args.Cancel)
                        {
                            // The form stays linked here after untabbing, which lets the
                            // Shift-close path in yMDIChildForm_FormClosing re-tab it.
                            this.MDITabController.UnTabMDIChildFromMDITabGroupIntern(mdiChildform);
                            tabbedMDIUnTabEnabledForm.OnMDIUnTabbed(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }
        #endregion

        #region popupMenuHolderForMDIChildForms
        /// <summary>
        /// Rebuilds the list-of-windows menu from the tabs as they are now, so it must be called
        /// right before the menu is shown.
        /// </summary>
        private void RefreshMDIChildFormPopupMenuListe() // Darf NUR im Momentanen Status aufgerufen werden !
        {
            // Items and images are cleared together so image indexes start again at 0 and match
            // the new items.
            _popupMenuMDIChildForms.RootItem.Items.Clear();

            _popupMenuMDIChildFormsImages.Images.Clear();

            foreach (FlowLayoutItem item in this.MDITabsFlowLayout.Items)
            {
                string nameone = item.Name;
                BarItem bi = _popupMenuMDIChildForms.AddBarItem(item.ID, nameone, Shortcut.None, "", BISeparator.No);

                if (item.Image != null)
                {
                    bi.ImageList = _popupMenuMDIChildFormsImages;
                    // Each tab image is added as a new entry and its index stored on the menu
                    // item.
                    bi.ImageIndex = _popupMenuMDIChildFormsImages.Images.Add(item.Image, Color.Transparent);
                }
                if (item.Selected) bi.Checked = true;
                // The tab is kept in Tag so a click on the menu item can select it.
                bi.Tag = item;
            }
        }

        /// <summary>
        /// Any click in the list-of-windows menu selects the tab stored in the item's Tag, which
        /// then activates its form.
        /// </summary>
        private void _popupMenuMDIChildForms_AnyBarItemClick(object sender, EventArgs e)
        {
            BarItem bi = sender as BarItem;
            if (bi != null)
            {
                FlowLayoutItem item = (FlowLayoutItem)bi.Tag;
                this.MDITabsFlowLayout.SelectItem(item);
            }
        }
        #endregion

        #region user interactions/feedbacks
        /// <summary>
        /// Rebuilds the window list and opens it just below the label, overlapping it by 3 pixels.
        /// </summary>
        private void lblTabsListeMenu_Click(object sender, EventArgs e)
        {
            RefreshMDIChildFormPopupMenuListe();
            _popupMenuMDIChildForms.Show(lblTabsListeMenu, new Point(0, lblTabsListeMenu.Height - 3));
        }

        /// <summary>
        /// The hover handlers below highlight a label on enter and clear it on leave.
        /// </summary>
        private void lblTabsListeMenu_MouseEnter(object sender, EventArgs e)
        {
            lblTabsListeMenu.BackColor = Color.AliceBlue;
            lblTabsListeMenu.BorderStyle = BorderStyle.FixedSingle;
        }

        private void lblTabsListeMenu_MouseLeave(object sender, EventArgs e)
        {
            lblTabsListeMenu.BackColor = Color.Transparent;
            lblTabsListeMenu.BorderStyle = BorderStyle.None;
        }

        private void lblTabsScrollLeft_MouseEnter(object sender, EventArgs e)
        {
            lblTabsScrollLeft.BackColor = Color.AliceBlue;
            lblTabsScrollLeft.BorderStyle = BorderStyle.FixedSingle;
        }

        private void lblTabsScrollLeft_MouseLeave(object sender, EventArgs e)
        {
            lblTabsScrollLeft.BackColor = Color.Transparent;
            lblTabsScrollLeft.BorderStyle = BorderStyle.None;
        }

        private void lblTabsScrollRight_MouseEnter(object sender, EventArgs e)
        {
            lblTabsScrollRight.BackColor = Color.AliceBlue;
            lblTabsScrollRight.BorderStyle = BorderStyle.FixedSingle;
        }

        private void lblTabsScrollRight_MouseLeave(object sender, EventArgs e)
        {
            lblTabsScrollRight.BackColor = Color.Transparent;
            lblTabsScrollRight.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Entering the tab area clears the arrow highlights in case a MouseLeave was missed.
        /// </summary>
        private void MDITabsFlowLayout_MouseEnter(object sender, EventArgs e)
        {
            lblTabsScrollLeft.BackColor = Color.Transparent;
            lblTabsScrollLeft.BorderStyle = BorderStyle.None;
            lblTabsScrollRight.BackColor = Color.Transparent;
            lblTabsScrollRight.BorderStyle = BorderStyle.None;
        }

        private void panelMDIFlowLayout_MouseLeave(object sender, EventArgs e)
        {
            lblTabsScrollLeft.BackColor = Color.Transparent;
            lblTabsScrollLeft.BorderStyle = BorderStyle.None;
            lblTabsScrollRight.BackColor = Color.Transparent;
            lblTabsScrollRight.BorderStyle = BorderStyle.None;
        }

        /// <summary>
        /// Releasing the mouse over the left arrow selects the previous tab, which activates its
        /// form.
        /// </summary>
        private void lblTabsScrollLeft_MouseUp(object sender, MouseEventArgs e)
        {
            MDITabsFlowLayout.SelectPreviousItem();
        }

        private void lblTabsScrollRight_MouseUp(object sender, MouseEventArgs e)
        {
            MDITabsFlowLayout.SelectNextItem();
        }

        #endregion

        #endregion
        #endregion

        /// <summary>
        /// While a drag hovers over the list-menu label, steps the visible tab range one place back
        /// at most every 250 ms.
        /// </summary>
        private void lblTabsListeMenu_DragOver(object sender, DragEventArgs e)
        {
            // Throttle: an update happens only once more than 250 ms have passed since the last
            // one; MinValue lets the first hover act at once.
            if (DateTime.Now.AddMilliseconds(-250) > _lastTimeStampMovedToPrevious)
            {

                // The offset is decremented before use, so the first update passes -1, then -2,
                // and so on relative to the selected tab.
                MDITabsFlowLayout.RecalcTabsVisibility(this.MDITabsFlowLayout.SelectedItem, --this._lastButtonOffsetPrevious);
                _lastTimeStampMovedToPrevious = DateTime.Now;
            }
        }

        /// <summary>
        /// Offsets accumulated during one drag hover; reset to 0 when the drag leaves the label.
        /// </summary>
        int _lastButtonOffsetPrevious = 0;
        int _lastButtonOffsetNext = 0;
        /// <summary>
        /// Times of the last scroll step for each label; MinValue means no step yet in the current
        /// hover.
        /// </summary>
        DateTime _lastTimeStampMovedToPrevious = DateTime.MinValue;
        DateTime _lastTimeStampMovedToNext = DateTime.MinValue;

        /// <summary>
        /// Resets throttle and offset so the next hover starts from the selected tab again.
        /// </summary>
        private void lblTabsListeMenu_DragLeave(object sender, EventArgs e)
        {
            _lastTimeStampMovedToPrevious = DateTime.MinValue;
            _lastButtonOffsetPrevious = 0;
        }

        /// <summary>
        /// While a drag hovers over the left-arrow label, steps from the last fully visible tab by
        /// a growing positive offset, at most every 250 ms.
        /// </summary>
        private void lblTabsScrollLeft_DragOver(object sender, DragEventArgs e)
        {
            if (DateTime.Now.AddMilliseconds(-250) > _lastTimeStampMovedToNext)
            {
                // Without a fully visible button there is nothing to scroll from, and the
                // timestamp is not updated.
                TabbedMDITabButton b = this.MDITabsFlowLayout.GetLastFullyVisibleButton();

                if (b != null)
                {
                    MDITabsFlowLayout.RecalcTabsVisibility(b.Item, ++this._lastButtonOffsetNext);
                    _lastTimeStampMovedToNext = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Resets throttle and offset for this label's next hover.
        /// </summary>
        private void lblTabsScrollLeft_DragLeave(object sender, EventArgs e)
        {
            _lastTimeStampMovedToNext = DateTime.MinValue;
            _lastButtonOffsetNext = 0;
        }

        #region FensterGrößen

        /// <summary>
        /// Area for the child forms: MDIClientAreaBounds reduced by the combined paddings. Example:
        /// (10, 74, 400, 276) with padding (0, 0, 4, 4) gives (10, 74, 396, 272).
        /// </summary>
        private Rectangle CalcMDIClientBounds()
        {
            // The two paddings are added side by side, so the insets of both apply.
            Padding p = this._mdiClientAreaSystemPadding + _mdiClientAreaCustomPadding;

            // Left and top move in by the left and top padding; width and height shrink by both
            // sides of each axis.
            return new Rectangle(this.MDIClientAreaBounds.Left + p.Left, this.MDIClientAreaBounds.Top + p.Top, this.MDIClientAreaBounds.Width - (p.Left + p.Right), this.MDIClientAreaBounds.Height - (p.Top + p.Bottom));
        }

        /// <summary>
        /// Sets every child form of this group to the computed client bounds while the controller's
        /// MDI client is locked, so the forms are not redrawn one by one.
        /// </summary>
        private void ResizeMDIClients()
        {
            bool mdiclientwasalreadylocked = false;
            // Remembers whether the client was already locked, so only a lock taken here is
            // released in finally.
            if (MDITabController != null)
            {
                mdiclientwasalreadylocked = MDITabController.MdiClientLocked;
                if (!mdiclientwasalreadylocked) MDITabController.LockMdiClient();
            }

            try
            {
                // Guards a call after the designer controls are gone.
                if (MDITabsFlowLayoutPanel == null) return;

                Control cActiveMDIChild = this.GetSelectedMDIChildForm();
                Rectangle calcBounds = CalcMDIClientBounds();

                foreach (var mdiChild in this._htxMDIChildForms.Keys)
                {
                    // Forms already at the right bounds are skipped to avoid needless layout.
                    if (mdiChild.Bounds != calcBounds)
                    {
                        mdiChild.SuspendLayout();
                        try
                        {
                            mdiChild.Bounds = calcBounds;
                        }
                        finally
                        {
                            mdiChild.ResumeLayout();
                            // Only the selected form is repainted, since it is the one in front.
                            if (mdiChild == cActiveMDIChild)
                                mdiChild.Invalidate();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(ex);
            }
            finally
            {
                // Also runs after the early return above, so a lock taken here is never left in
                // place.
                if (!mdiclientwasalreadylocked && MDITabController != null) MDITabController.UnLockMdiClient();
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; the resize is queued on the UI thread and skipped when the
        /// control has no handle yet.
        /// </summary>
        private void _timerPerformResize_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // BeginInvoke does not wait, so the timer thread is not held by the resize.
                if (base.IsHandleCreated)
                    base.BeginInvoke(new MethodInvoker(ResizeMDIClients));
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(ex);
            }
        }

        static Type ctlType = typeof(Control);

        /// <summary>
        /// Moves this control to VirtualBounds with only the strip's height, then restarts the
        /// debounce timer for the child forms.
        /// </summary>
        void HandleSizeChanged()
        {
            // This control covers only the tab strip; the child forms below it are positioned
            // separately by ResizeMDIClients.
            Rectangle virtBnds = new Rectangle(this.VirtualBounds.Left, this.VirtualBounds.Top, this.VirtualBounds.Width, this.MDITabsFlowLayoutPanel.Height);


            if (base.Bounds != virtBnds)
            {
                base.Bounds = virtBnds;
            }

            // Stop then Start restarts the 100 ms countdown, so several changes in a row trigger a
            // single resize.
            _timerPerformResize.Stop();
            _timerPerformResize.Start();
        }
        #endregion

        #region UserAktionen

        /// <summary>
        /// führt "Close" für alle angegebenen Forms aus (user ist benachrichitgt, also eigentlich "UserClosing").
        /// geht dabei so vor, dass die Tabs als Block geschlossen werden und die Reorganisation der
        /// Tabs erst nach dem letzten Schließen erfolgt.
        /// </summary>
        public void CloseChildForms(IEnumerable<Form> yForms)
        {
            // Tab recalculation is suspended during the loop and resumed in finally, even if a
            // Close throws.
            try
            {
                // Without suspension the strip would recalculate its tabs after every closed form.
                MDITabsFlowLayout.SuspendRecalcTabsVibility();
                foreach (var f in yForms)
                {
                    f.Close();
                }
            }
            finally
            {
                MDITabsFlowLayout.ResumeRecalcTabsVibility();
            }
        }


        #endregion
    }
}
