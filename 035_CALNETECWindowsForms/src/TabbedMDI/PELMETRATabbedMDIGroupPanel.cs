/*
 * Shows one tab strip (ctlRegister) for a group of MDI child forms, and keeps that strip, a local
 * set of forms and a shared controller in step. The controller gives each form an ID, and that ID
 * is used as the tab name, so every lookup between a tab and its form goes through the controller.
 * Strip events are raised again with this panel as sender, and they also activate, close or move
 * forms. Setting VirtualBounds places the panel as a strip-high bar and restarts a one-shot 100 ms
 * timer. The timer then calls ResizeMDIClients on the UI thread, which fits every child form into
 * the area below the strip. The constructor that takes a controller must be used, because the
 * context menu, the ID and the timer are only set up there.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolTips;

#endregion

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    #region PELMETRATabbedMDIGroupPanel

    public class PELMETRATabbedMDIGroupPanel : PELMETRAUserControl
    {
        /// <summary>
        /// Keys into the component's Events list, one per event; only the identity of each object
        /// matters, so the four instances must stay distinct.
        /// </summary>
        private Object _eventKeyPELMETRATabRemoved = new Object();

        private Object _eventKeyPELMETRATabAdded = new Object();

        private Object _eventKeyPELMETRATabUnSelected = new Object();

        private Object _eventKeyPELMETRATabSelected = new Object();

        /// <summary>
        /// Handlers are kept in the shared Events list under their key rather than in a delegate
        /// field, so an event with no subscribers uses no storage.
        /// </summary>
        public event PELMETRATabRegisterEventHandler PELMETRATabSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRATabSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabSelected, value); }
        }

        /// <summary>
        /// The Events indexer returns null for a key with no handlers, so this is true only while
        /// at least one handler is attached.
        /// </summary>
        protected bool IsHookedPELMETRATabSelected()
        {
            return (Events[_eventKeyPELMETRATabSelected] != null);
        }

        /// <summary>
        /// The stored value is the combined delegate for the key, so one call reaches every
        /// subscriber; when there are none, the call is skipped.
        /// </summary>
        private void RaisePELMETRATabSelected(Object ySender, PELMETRATabRegisterEventArgs yArgs)
        {
            PELMETRATabRegisterEventHandler yDelegate =
                (PELMETRATabRegisterEventHandler) Events[_eventKeyPELMETRATabSelected];

            if (yDelegate != null)
            {
                yDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised when the strip reports that a tab lost selection; the same Events-list pattern as
        /// PELMETRATabSelected.
        /// </summary>
        public event PELMETRATabRegisterEventHandler PELMETRATabUnSelected
        {
            add { Events.AddHandler(_eventKeyPELMETRATabUnSelected, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabUnSelected, value); }
        }

        protected bool IsHookedPELMETRATabUnSelected()
        {
            return (Events[_eventKeyPELMETRATabUnSelected] != null);
        }

        private void RaisePELMETRATabUnSelected(Object ySender, PELMETRATabRegisterEventArgs yArgs)
        {
            PELMETRATabRegisterEventHandler yDelegate =
                (PELMETRATabRegisterEventHandler) Events[_eventKeyPELMETRATabUnSelected];

            if (yDelegate != null)
            {
                yDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised after the strip reports an added tab, with this panel as sender instead of the
        /// strip.
        /// </summary>
        public event PELMETRATabRegisterEventHandler PELMETRATabAdded
        {
            add { Events.AddHandler(_eventKeyPELMETRATabAdded, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabAdded, value); }
        }

        protected bool IsHookedPELMETRATabAdded()
        {
            return (Events[_eventKeyPELMETRATabAdded] != null);
        }

        private void RaisePELMETRATabAdded(Object ySender, PELMETRATabRegisterEventArgs yArgs)
        {
            PELMETRATabRegisterEventHandler yDelegate =
                (PELMETRATabRegisterEventHandler) Events[_eventKeyPELMETRATabAdded];

            if (yDelegate != null)
            {
                yDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Raised when the strip reports a removed tab; the same handler then closes that tab's
        /// form unless a move between panels is under way.
        /// </summary>
        public event PELMETRATabRegisterEventHandler PELMETRATabRemoved
        {
            add { Events.AddHandler(_eventKeyPELMETRATabRemoved, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRATabRemoved, value); }
        }

        protected bool IsHookedPELMETRATabRemoved()
        {
            return (Events[_eventKeyPELMETRATabRemoved] != null);
        }

        private void RaisePELMETRATabRemoved(Object ySender, PELMETRATabRegisterEventArgs yArgs)
        {
            PELMETRATabRegisterEventHandler yDelegate =
                (PELMETRATabRegisterEventHandler) Events[_eventKeyPELMETRATabRemoved];

            if (yDelegate != null)
            {
                yDelegate(ySender, yArgs);
            }
        }

        /// <summary>
        /// Gibt das "wirkliche" Client-Area (oder MDIClientAreaBounds ist treffender) dieses MDITabControllers
        /// zurück. Zu beachten gilt hier, dass man nicht die absolute Client-Area z.B. des MDIParentForm
        /// zurückbekommt, sondern eine relative, ergo um die Offsets des VirtualDesktops reduzierte Client-Area.
        /// </summary>
        public Rectangle MDIClientAreaBounds
        {
            // The height is VirtualBounds minus the strip height, clamped at zero, and the origin
            // is moved into the controller's space. Example: VirtualBounds (100,50,400,300), strip
            // height 32, controller origin (100,20) gives (0, 50+32-20=62, 400, 268).
            get
            {
                Int32 yHeight = VirtualBounds.Height - ctlRegister.Height;

                if (yHeight < 0)
                {
                    yHeight = 0;
                }

                Rectangle yVirtualClientArea = MDITabController.VirtualBounds;

                Rectangle yRect = new Rectangle(VirtualBounds.Left - yVirtualClientArea.Left,
                                                VirtualBounds.Top + ctlRegister.Height - yVirtualClientArea.Top,
                                                VirtualBounds.Width, yHeight);

                return yRect;
            }
        }

        /// <summary>
        /// Das virtuelle Rectangle, das der Größe des MDIParentFroms entspricht
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Rectangle VirtualBounds
        {
            get { return _virtualBounds; }
            // The field must be assigned before HandleSizeChanged runs, because that method reads
            // VirtualBounds to place the panel.
            set
            {
                _virtualBounds = value;
                HandleSizeChanged();
            }
        }

        private Rectangle _virtualBounds = Rectangle.Empty;

        /// <summary>
        /// Right and bottom insets of 4 that CalcMDIClientBounds takes off the client area, after
        /// adding the custom padding below.
        /// </summary>
        private Padding _mdiClientAreaSystemPadding = new Padding(0, 0, 4, 4);

        private Padding _mdiClientAreaCustomPadding = new Padding(0, 0, 0, 0);

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String ID
        {
            get { return _id; }
        }

        /// <summary>
        /// Stays empty unless the constructor with a controller replaces it with a new GUID string.
        /// </summary>
        private String _id = "";

        /// <summary>
        /// Used as a set: each form is both key and value, so MDIChildFormCount (values) equals the
        /// number of keys.
        /// </summary>
        private HashtableEx<Form, Form> _htxMDIChildForms = new HashtableEx<Form, Form>();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<Form> MDIChildForms
        {
            // Returns the dictionary's key collection itself, not a snapshot.
            get { return _htxMDIChildForms.Keys; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ContainsMDIChildForm(Form yMDIChildForm)
        {
            return _htxMDIChildForms.ContainsKey(yMDIChildForm);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Int32 MDIChildFormCount
        {
            get { return _htxMDIChildForms.Values.Count; }
        }

        private PELMETRATabbedMDIController _MDITabController;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRATabbedMDIController MDITabController
        {
            get { return _MDITabController; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String TabNameMouseOver
        {
            // Asking the strip has a side effect: the answer is cached, and LastMouseOverTabName
            // returns it later without asking the strip again.
            get
            {
                _lastMouseOverTabName = ctlRegister.PELMETRAGetTabNameMouseOver();
                return _lastMouseOverTabName;
            }
        }

        private String _lastMouseOverTabName = "";

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String LastMouseOverTabName
        {
            get { return _lastMouseOverTabName; }
        }

        // PELMETRATabbedMDIGroupPanel -----------------------------------------------------------------------------------
        public PELMETRATabbedMDIGroupPanel(PELMETRATabbedMDIController yMDITabController, int yIndex)
            : this()
        {
            // Runs after the parameterless constructor has built the strip and hooked its events.
            _id = Guid.NewGuid().ToString();

            // Adds the index to the designer name, e.g. index 2 turns
            // "PELMETRATabbedMDIGroupPanel" into "PELMETRATabbedMDIGroupPanel2".
            Name = String.Format("{0}{1}", Name, yIndex);

            _MDITabController = yMDITabController;

            // The container is handed to the controller to hold the new context menu, and Dispose
            // disposes it with its contents.
            components = new System.ComponentModel.Container();

            _MDIContextMenu = yMDITabController.OnPELMETRACreateNewTabButtonPopupMenu(components);

            _MDIContextMenu.AttachToMDIGroupPanel(this);

            ctlRegister.ContextMenuStrip = _MDIContextMenu;

            // The strip name also gets the index; ctlRegister_PELMETRATabDropped compares strip
            // names to tell drops from another panel apart from drops within this one.
            ctlRegister.Name = String.Format("{0}{1}", ctlRegister.Name, yIndex);

            // Runs before the timer exists; at this point there are no forms, so only the locking
            // is done.
            ResizeMDIClients();

            // AutoReset false makes it fire once per Start. HandleSizeChanged restarts it, so a
            // burst of bounds changes leads to a single resize 100 ms after the last one.
            _timerPerformResize = new System.Timers.Timer(100);

            _timerPerformResize.AutoReset = false;

            _timerPerformResize.Elapsed += new System.Timers.ElapsedEventHandler(_timerPerformResize_Elapsed);
        }

        private PELMETRATabbedMDIContextMenu _MDIContextMenu;

        private System.Timers.Timer _timerPerformResize;

        private IContainer components;

        private PELMETRATabRegister ctlRegister;

        public PELMETRATabbedMDIGroupPanel()
        {
            // Strip events are forwarded only when CALNETECRunMode.Active is true; otherwise the
            // strip's tab events cause no reaction here.
            InitializeComponent();

            if (CALNETECRunMode.Active)
            {
                ctlRegister.PELMETRATabAdded += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabAdded);
                ctlRegister.PELMETRATabRemoved += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabRemoved);
                ctlRegister.PELMETRATabSelected += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabSelected);
                ctlRegister.PELMETRATabUnSelected += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabUnSelected);
                ctlRegister.PELMETRATabDropped += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabDropped);
                ctlRegister.PELMETRATabCloseClicked += new PELMETRATabRegisterEventHandler(ctlRegister_PELMETRATabCloseClicked);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only managed disposal frees the container; the unhooking and clearing below run on
            // every call.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            ctlRegister.PELMETRATabAdded -= ctlRegister_PELMETRATabAdded;
            ctlRegister.PELMETRATabRemoved -= ctlRegister_PELMETRATabRemoved;
            ctlRegister.PELMETRATabSelected -= ctlRegister_PELMETRATabSelected;
            ctlRegister.PELMETRATabUnSelected -= ctlRegister_PELMETRATabUnSelected;
            ctlRegister.PELMETRATabDropped -= ctlRegister_PELMETRATabDropped;

            // Base disposal comes before the timer is released, and then the references are set to
            // null, so later lookups through GetMDIChildFormByName return null.
            base.Dispose(disposing);

            if (_timerPerformResize != null)
            {
                _timerPerformResize.Elapsed -= _timerPerformResize_Elapsed;
                _timerPerformResize.Dispose();
            }
            _timerPerformResize = null;


            if (_htxMDIChildForms != null)
            {
                _htxMDIChildForms.Clear();
            }
            _htxMDIChildForms = null;
            _MDIContextMenu = null;
            _MDITabController = null;
        }

        /// <summary>
        /// Wählt den nächsten gültigen (nicht disabled) Tab aus, wobei diese Funktion keine Events feuert.
        /// </summary>
        public void PELMETRASelectNextTab()
        {
            ctlRegister.PELMETRASelectNextLabel();
        }

        /// <summary>
        /// Wählt den vorherigen gültigen (nicht disabled) Tab aus, wobei diese Funktion keine Events feuert.
        /// </summary>
        public void PELMETRASelectPreviousTab()
        {
            ctlRegister.PELMETRASelectPreviousItem();
        }

        public void PELMETRACloseChildForms(params Form[] yForms)
        {
            try
            {
                // Tab repositioning is held back while several forms close, so the strip arranges
                // its tabs once at the end; the finally resumes it even if a Close throws.
                ctlRegister.SuspendRepositionTabs();

                foreach (Form xChildForm in yForms)
                {
                    xChildForm.Close();
                }
            }
            finally
            {
                ctlRegister.ResumeRepositionTabs();
            }
        }

        /// <summary>
        /// Only PELMETRABaseForm children whose form ID is listed are closed. An empty list closes
        /// nothing.
        /// </summary>
        public void PELMETRACloseChildBaseForms(params Guid[] yPELMETRAFormIDs)
        {
            try
            {
                // The IDs are copied into a list for Contains. Forms that are not
                // PELMETRABaseForm, or whose PELMETRAFormID is not listed, stay open.
                List<Guid> yKeys = new List<Guid>(yPELMETRAFormIDs);

                if (yKeys.Count > 0)
                {
                    ctlRegister.SuspendRepositionTabs();

                    foreach (Form xChildForm in MDIChildForms)
                    {
                        if (xChildForm is PELMETRABaseForm && yKeys.Contains((xChildForm as PELMETRABaseForm).PELMETRAFormID))
                        {
                            xChildForm.Close();
                        }
                    }
                }
            }
            finally
            {
                // Runs on every path, including the empty-list case where no suspend was made.
                ctlRegister.ResumeRepositionTabs();
            }
        }

        public PELMETRATabLabel[] PELMETRAGetContainedTabs()
        {
            return ctlRegister.PELMETRAGetContainedLabels();
        }

        public PELMETRAMenuItem[] PELMETRAGetMenuOfContainedTabs()
        {
            return ctlRegister.PELMETRAGetMenuOfContainedLabels();
        }

        public Form PELMETRAGetLastSelectedMDIChildForm()
        {
            // Maps the strip's last selected tab name back to its form through the controller; the
            // result is null when the controller has been cleared.
            Form yForm = GetMDIChildFormByName(ctlRegister.LastSelectedTabName);

            return yForm == null ? null : yForm;
        }

        public Form PELMETRAGetSelectedMDIChildFormByTabSelected()
        {
            Form yForm = GetMDIChildFormByName(ctlRegister.SelectedTabName);

            return yForm == null ? null : yForm;
        }

        public PELMETRATabLabel PELMETRASelectTabByName(String yName, bool yFireEvent)
        {
            return ctlRegister.PELMETRASelectLabelByName(yName, yFireEvent);
        }

        public void PELMETRARefreshTabByMDIChild(Form yMDIChild)
        {
            // Does nothing unless the form is in this group and the strip has a label named with
            // the form's controller ID.
            if (ContainsMDIChildForm(yMDIChild))
            {
                String yKey = _MDITabController.GetMDIChildFormID(yMDIChild);

                PELMETRATabLabel yLabel = ctlRegister.PELMETRAGetLabelByName(yKey);

                if (yLabel != null)
                {
                    RefreshLabelFromForm(yLabel, yMDIChild);
                }
            }
        }

        public void PELMETRARemoveTabByMDIChildForm(Form yMDIChild, bool yFireEvent)
        {
            try
            {
                // The exception is caught by this method's own handler, so a null form is only
                // logged and nothing is removed.
                if (yMDIChild == null)
                {
                    throw new ArgumentNullException("MDIChildForm");
                }

                // The form leaves the local set first, so it no longer counts as part of this
                // group while the strip removes its label.
                RemoveLocalMDIChildForm(yMDIChild);

                String yKey = MDITabController.GetMDIChildFormID(yMDIChild);

                // With yFireEvent true, the strip's removal event reaches
                // ctlRegister_PELMETRATabRemoved, which closes the form unless a move is in
                // progress.
                ctlRegister.PELMETRARemoveLabelByName(yKey, yFireEvent);
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
            }
        }

        public bool PELMETRAActivateMDIChildForm(Form yMDIChildForm)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager",
                "TabbedMDITabGroupControl.ActivateMDIChildForm: {0}", yMDIChildForm);

            bool yResult = false;

            // The controller ID is the label name, so a form the strip does not hold yields a null
            // label and a false result.
            String yKey = _MDITabController.GetMDIChildFormID(yMDIChildForm);

            PELMETRATabLabel yLabel = ctlRegister.PELMETRAGetLabelByName(yKey);

            if (yLabel != null)
            {
                // Selecting with events on also runs ctlRegister_PELMETRATabSelected, which
                // activates the form and marks this group active; the activation here then runs a
                // second time.
                if (ctlRegister.PELMETRASelectLabel(yLabel, true) != null)
                {
                    ActivateMDIChildFormIntern(yMDIChildForm);

                    yResult = true;
                }
            }

            return yResult;
        }

        private void ActivateMDIChildFormIntern(Form yMDIChildForm)
        {
            E2KGUIManager.DebugLog.AddIfActive("E2KMDITabManager",
                "TabbedMDITabGroupControl.ActivateMDIChildFormIntern: {0}", yMDIChildForm);

            // The form is enabled and raised first; Activate runs only when the form is visible
            // and not already the parent's active child.
            yMDIChildForm.Enabled = true;
            yMDIChildForm.BringToFront();

            if (yMDIChildForm.Visible && MDITabController.MDIParentForm.ActiveMdiChild != yMDIChildForm)
            {
                yMDIChildForm.Activate();
            }
        }

        public void PELMETRAShowTabbedMDIPanelActiveIfContainsActiveChildForm()
        {
            // Calls from other threads are sent synchronously to the UI thread that owns the
            // strip.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(PELMETRAShowTabbedMDIPanelActiveIfContainsActiveChildForm));
            }
            else
            {
                // When the active child lives in another group, all tabs here are unselected, so a
                // selection shows only in the group holding the active form.
                if (!ContainsMDIChildForm(MDITabController.ActiveMDIChildForm))
                {
                    ctlRegister.PELMETRAUnselectAllItems();
                }
            }
        }

        /// <summary>
        /// Moving requires the controller to already know the form, and adding requires that it
        /// does not. In both cases the form must not already be in this group. Errors are logged,
        /// and false is returned.
        /// </summary>
        public bool PELMETRAAddMDIChildForm(Form yMDIChildForm, E2KMDIAddOptions yOptions, Int32 yPosition)
        {
            try
            {
                if (yMDIChildForm == null)
                {
                    throw new ArgumentNullException("MDIChildForm");
                }

                if (yMDIChildForm.MdiParent == null)
                {
                    throw new ArgumentNullException("MDIChildForm.MdiParent");
                }

                if (yOptions == E2KMDIAddOptions.MoveExistingChildForm)
                {
                    if (!(MDITabController.ContainsMDIChildForm(yMDIChildForm)))
                    {
                        throw new ArgumentException("MOVE EXISTING: Dieses Form ist NICHT im MDITabController vorhanden",
                                                    "MDIChildForm");
                    }
                }
                else
                {
                    if (MDITabController.ContainsMDIChildForm(yMDIChildForm))
                    {
                        throw new ArgumentException("ADD NEW: Dieses Form ist bereits im MDITabController vorhanden",
                                                    "MDIChildForm");
                    }
                }

                if (ContainsMDIChildForm(yMDIChildForm))
                {
                    throw new ArgumentException("Dieses Form ist bereits in der MDITabGroup vorhanden", "MDIChildForm");
                }

                // The form is added to the local set before its key is known; if a later step
                // throws, the catch only logs it.
                AddLocalMDIChildForm(yMDIChildForm);

                String yKey = "";

                // A move keeps the ID the controller already has; a new form is entered into the
                // controller's cache, which returns the ID used as the tab name.
                if (yOptions == E2KMDIAddOptions.MoveExistingChildForm)
                {
                    yKey = MDITabController.GetMDIChildFormID(yMDIChildForm);
                }
                else
                {
                    yKey = MDITabController.AddMDIChildToMDICache(yMDIChildForm, this);
                }

                PELMETRATabLabel yLabel = new PELMETRATabLabel(yKey);
                // The panel's menu is the default; RefreshLabelFromForm may replace it with the
                // form's own tab menu.
                yLabel.ContextMenuStrip = _MDIContextMenu;

                RefreshLabelFromForm(yLabel, yMDIChildForm);

                ctlRegister.PELMETRAAddLabel(yLabel, false);

                yMDIChildForm.SuspendLayout();
                // The form is placed at once in the area below the strip, so it does not wait for
                // the next timed resize.
                yMDIChildForm.Bounds = CalcMDIClientBounds();
                yMDIChildForm.ResumeLayout();
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));

                return false;
            }

            return true;
        }

        private void ctlRegister_PELMETRATabCloseClicked(object sender, PELMETRATabRegisterEventArgs e)
        {
            // Ignored while the controller reports a move between panels; otherwise the tab's form
            // is found by the tab name and closed.
            if (!(_MDITabController.InMovingBetweenPanels))
            {
                Form yForm = GetMDIChildFormByName(e.TabName);

                if (yForm != null)
                {
                    yForm.Close();
                }
            }
        }

        private void ctlRegister_PELMETRATabUnSelected(object sender, PELMETRATabRegisterEventArgs e)
        {
            RaisePELMETRATabUnSelected(this, e);
        }

        private void ctlRegister_PELMETRATabSelected(object sender, PELMETRATabRegisterEventArgs e)
        {
            // Listeners are told first. Then the tab name is resolved to a form, which is
            // activated, and the controller is told this group now holds the active form.
            RaisePELMETRATabSelected(this, e);

            Form yMDIChildForm = MDITabController.GetMDIChildFormByID(e.TabName);

            if (yMDIChildForm != null)
            {
                ActivateMDIChildFormIntern(yMDIChildForm);

                MDITabController.SetActiveMDITabGroupByFormAfterSelect(yMDIChildForm);
            }
        }

        private void ctlRegister_PELMETRATabRemoved(object sender, PELMETRATabRegisterEventArgs e)
        {
            RaisePELMETRATabRemoved(this, e);

            // The same move check as the close button, so removing a tab during a move between
            // panels leaves its form open.
            if (!(_MDITabController.InMovingBetweenPanels))
            {
                Form yForm = GetMDIChildFormByName(e.TabName);

                if (yForm != null)
                {
                    yForm.Close();
                }
            }
        }

        private void ctlRegister_PELMETRATabAdded(object sender, PELMETRATabRegisterEventArgs e)
        {
            RaisePELMETRATabAdded(this, e);
        }

        private void ctlRegister_PELMETRATabDropped(object sender, PELMETRATabRegisterEventArgs e)
        {
            // The sender is this panel's strip. A different RegisterName means the tab came from
            // another strip, so the controller moves its form here at position 0; a drop from the
            // same strip does nothing here.
            if ((sender as PELMETRATabRegister).Name != e.RegisterName)
            {
                Form yForm = _MDITabController.GetMDIChildFormByID(e.TabName);

                if (yForm != null)
                {
                    _MDITabController.MoveMDIChildFormToMDITabGroupWithPosition(yForm, this, 0);
                }
            }
        }

        private void RefreshLabelFromForm(PELMETRATabLabel yLabel, Form yMDIChildform)
        {
            // An E2KMDIChildForm can bring its own tab menu, which is attached to this panel and
            // replaces the label's menu, and it supplies the label metadata.
            if (yMDIChildform is E2KMDIChildForm)
            {
                E2KMDIChildForm frm = yMDIChildform as E2KMDIChildForm;

                if (frm.TabContextMenu != null && frm.TabContextMenu != yLabel.ContextMenuStrip)
                {
                    frm.TabContextMenu.AttachToMDIGroupPanel(this);
                    yLabel.ContextMenuStrip = frm.TabContextMenu;
                }

                yLabel.PELMETRATabLabelMetaData = frm.TabLabelMetaData;
            }

            // text
            String yJITToolTipHeaderText = "";
            // The tooltip defaults to an empty header and the form's controller ID as text, and a
            // form that provides JIT tooltips overrides both.
            String yJITToolTipText = _MDITabController.GetMDIChildFormID(yMDIChildform);

            if (yMDIChildform is IE2KJITToolTipProvider)
            {
                yJITToolTipHeaderText = (yMDIChildform as IE2KJITToolTipProvider).GetJITToolTipHeader();
                yJITToolTipText = (yMDIChildform as IE2KJITToolTipProvider).GetJITToolTipText();
            }

            // Each refresh builds a new image from the form's icon, so the old image is disposed
            // only after the label holds the new one.
            Image yOldImage = yLabel.Image;

            ctlRegister.PELMETRARefreshLabel(yLabel, 
                yLabel.Name, 
                yMDIChildform.Text,
                PELMETRABaseForm.PELMETRACreateImageFromIcon(yMDIChildform.Icon),
                yJITToolTipHeaderText,
                yJITToolTipText);

            if (yOldImage != null)
            {
                yOldImage.Dispose();
            }
        }

        private void AddLocalMDIChildForm(Form yMDIChildForm)
        {
            // The indexer overwrites an existing entry rather than throwing, so adding a form
            // twice leaves a single entry.
            _htxMDIChildForms[yMDIChildForm] = yMDIChildForm;
        }

        private void RemoveLocalMDIChildForm(Form yMDIChildForm)
        {
            // The guard makes removing a form that is not in the set a no-op.
            if (_htxMDIChildForms.ContainsKey(yMDIChildForm))
            {
                _htxMDIChildForms.Remove(yMDIChildForm);
            }
        }

        private void ctlRegister_Click(object sender, EventArgs e)
        {
            try
            {
                // Layout is held while this group becomes the controller's active group and the
                // controller's active child, if any, is brought forward.
                SuspendLayout();

                MDITabController.SetActiveMDITabGroupIntern(this);

                Form yForm = MDITabController.ActiveMDIChildForm;

                if (yForm != null)
                {
                    ActivateMDIChildFormIntern(yForm);
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        private Form GetMDIChildFormByName(String yName)
        {
            // Returns null once Dispose has cleared the controller, so callers such as the close
            // handlers then skip the form.
            if (MDITabController != null)
            {
                return MDITabController.GetMDIChildFormByID(yName);
            }

            return null;
        }

        private Rectangle CalcMDIClientBounds()
        {
            // Example: client area (0,62,400,268) with system padding (0,0,4,4) and zero custom
            // padding gives (0,62,396,264).
            Padding yPadding = _mdiClientAreaSystemPadding + _mdiClientAreaCustomPadding;

            Rectangle yListViewBounds = MDIClientAreaBounds;

            return new Rectangle(yListViewBounds.Left + yPadding.Left,
                                 yListViewBounds.Top + yPadding.Top,
                                 yListViewBounds.Width - (yPadding.Left + yPadding.Right),
                                 yListViewBounds.Height - (yPadding.Top + yPadding.Bottom));
        }

        internal void ResizeMDIClients()
        {
            // The MDI client is locked only if it is not locked yet, and the finally unlocks only
            // that case, so a call inside an outer lock leaves that lock in place.
            bool yIsAlreadyLocked = false;

            if (MDITabController != null)
            {
                yIsAlreadyLocked = MDITabController.MdiClientLocked;

                if (!(yIsAlreadyLocked))
                {
                    MDITabController.LockMdiClient();
                }
            }

            try
            {
                // The strip is null while the panel is still being built, and nothing can be
                // measured then.
                if (ctlRegister == null) // im ResizeMDIClients eines Forms, welches noch inistialisiert wird ...
                    return;

                Control yActiveChildForm = PELMETRAGetSelectedMDIChildFormByTabSelected();

                // The bounds are computed once and given to every form, since all forms in a group
                // share the same area.
                Rectangle yBounds = CalcMDIClientBounds();

                // Alle Childs zuweisen ..
                foreach (Form yMDIChildForm in _htxMDIChildForms.Keys)
                {
                    // Forms that already have the target bounds are skipped, which avoids needless
                    // layout passes.
                    if (yMDIChildForm.Bounds != yBounds)
                    {
                        yMDIChildForm.SuspendLayout();

                        try
                        {
                            yMDIChildForm.Bounds = yBounds;
                        }
                        finally
                        {
                            yMDIChildForm.ResumeLayout();

                            // Only the selected form is repainted right away; the other forms are
                            // hidden behind it.
                            if (yMDIChildForm == yActiveChildForm)
                            {
                                yMDIChildForm.Invalidate();
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DebugLogE.WriteLine(ex);
            }
            finally
            {
                if (!(yIsAlreadyLocked) && MDITabController != null)
                {
                    MDITabController.UnLockMdiClient();
                }
            }
        }

        private void _timerPerformResize_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so the resize is posted to the
            // UI thread. BeginInvoke needs a window handle, which is why the call is skipped until
            // one exists.
            try
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(ResizeMDIClients));
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine(ex);
            }
        }

        private void HandleSizeChanged()
        {
            // The panel itself is only as tall as the strip, at the VirtualBounds origin; the
            // child forms fill the area below it.
            Rectangle yRectangle = new Rectangle(VirtualBounds.Left, VirtualBounds.Top, VirtualBounds.Width, ctlRegister.Height);

            if (Bounds != yRectangle)
            {
                Bounds = yRectangle;
            }

            // Stop then Start restarts the 100 ms countdown, so the resize runs only after size
            // changes pause.
            _timerPerformResize.Stop();
            _timerPerformResize.Start();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.ctlRegister = new CALNETEC.Windows.Forms.TabbedMDI.PELMETRATabRegister();
            this.SuspendLayout();
            // 
            // ctlRegister
            // 
            this.ctlRegister.BackColor = System.Drawing.SystemColors.Window;
            this.ctlRegister.Dock = System.Windows.Forms.DockStyle.Top;
            this.ctlRegister.Location = new System.Drawing.Point(0, 0);
            this.ctlRegister.Name = "ctlRegister";
            this.ctlRegister.Size = new System.Drawing.Size(727, 32);
            this.ctlRegister.TabIndex = 3;
            // 
            // PELMETRATabbedMDIGroupPanel
            // 
            this.Controls.Add(this.ctlRegister);
            this.Name = "PELMETRATabbedMDIGroupPanel";
            this.Size = new System.Drawing.Size(727, 351);
            this.ResumeLayout(false);

        }
        #endregion
    }
    #endregion
}
