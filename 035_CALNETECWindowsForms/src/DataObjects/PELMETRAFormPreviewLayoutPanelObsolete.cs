/*
 * Shows editor forms as resizable preview panels in a left-to-right dashboard and keeps a registry
 * of those forms. Forms enter through RefreshFormInfos or RegisterForm. _htxRegisteredForms maps
 * each form to its panel, or to null while it has none, and _lstOpenedFormsNotVisibleAsPanel lists
 * the forms without a panel. The forms' Deactivate and FormClosed events add a panel when a form
 * is minimized and drop the entry when it closes, while HandleOpenFormTyp decides whether opening
 * a form keeps or removes its panel. Resize commands change every panel and the size for new
 * panels, refresh the context menu and raise CurrentNewPanelSizeChanged with a percentage.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using System.Windows.Forms;

using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Panels.Dashboard;

#endregion

namespace CALNETEC.Windows.Forms.DataObjects
{
    /// <summary>
    /// Obsolete seit E2KGUILayout aus PELMETRAFormPreviewLayoutPanel
    /// </summary>
    [Obsolete("V2.48 26.03.2022/JAK Revision E2KGUILayout")]
    public class PELMETRAFormPreviewLayoutPanelObsolete : PELMETRADashboardLayoutPanel
    {
        /// <summary>
        /// Component designer variable
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Besides serving as the right-click menu, it supplies the items that
        /// PopulateToolStripFromContextMenu turns into tool strip buttons.
        /// </summary>
        private PELMETRAFormPreviewLayoutPanelMenuObsolete contextMenu;

        /// <summary>
        /// This instance differ from the object's handel as an event's key. Please note that we will store at handle as key, so now no more conflicts anymore with the ListDictionary are possible.
        /// </summary>
        private object _eventKeyCurrentNewPanelSizeChanged = new object();
        /// <summary>
        /// Handlers are stored in the inherited Events list under the private key object, so no
        /// delegate field is kept per instance. The event argument carries CurrentSizeInPercent.
        /// </summary>
        public event PELMETRAIntSelectedEventHandler CurrentNewPanelSizeChanged
        {
            add
            {
                Events.AddHandler(_eventKeyCurrentNewPanelSizeChanged, value);
            }
            remove
            {
                Events.RemoveHandler(_eventKeyCurrentNewPanelSizeChanged, value);
            }
        }
        protected bool IsHookedCurrentNewPanelSizeChanged()
        {
            return Events[_eventKeyCurrentNewPanelSizeChanged] != null;
        }
        private void RaiseCurrentNewPanelSizeChanged(object ySender, PELMETRAIntSelectedEventArgs yArgs)
        {
            // The combined delegate is looked up at raise time; with no subscribers the lookup
            // gives null and nothing is called.
            PELMETRAIntSelectedEventHandler e = Events[_eventKeyCurrentNewPanelSizeChanged] as PELMETRAIntSelectedEventHandler; if (e != null) e(ySender, yArgs);
        }

        protected override PELMETRAFlowDirection GetDefaultPELMETRAFlowDirection()
        {
            return PELMETRAFlowDirection.LeftToRight;
        }

        /// <summary>
        /// Registry of known forms: the value is the form's preview panel, or null while the form
        /// is registered but has no panel.
        /// </summary>
        private HashtableEx<Form, PELMETRADashboardPanel> _htxRegisteredForms = new HashtableEx<Form, PELMETRADashboardPanel>();
        /// <summary>
        /// Forms registered without a panel. AddFormToDashboard takes a form out of this list when
        /// it gives it a panel.
        /// </summary>
        private List<Form> _lstOpenedFormsNotVisibleAsPanel = new List<Form>();

        DashboardHandleOpenFormType _handleOpenFormTyp = DashboardHandleOpenFormType.LeavePanel;
        Size _defaultMinimumPanelSize = new Size(100, 100);
        Size _defaultMaximumPanelSize = new Size(400, 400);
        /// <summary>
        /// Size given to panels created without an explicit size. The resize commands change it
        /// together with the existing panels.
        /// </summary>
        Size _currentNewPanelSize = new Size(200, 200);

        public PELMETRAFormPreviewLayoutPanelObsolete()
        {
            PELMETRAFlowDirection = PELMETRAFlowDirection.LeftToRight;

            // Menu and components are built only when CALNETECRunMode.Active is set, otherwise
            // contextMenu stays null and the overrides that use it will fail.
            if (CALNETECRunMode.Active)
            {
                SuspendLayout();
                this.components = new System.ComponentModel.Container();
                //hier Contextmenu am Shell selbst definieren
                contextMenu = new PELMETRAFormPreviewLayoutPanelMenuObsolete(components, this);
                this.ContextMenuStrip = contextMenu;
                ResumeLayout(false);
                DefaultPanelStyle.MinimizeVisible = false;
            }
        }

        /// <summary>
        /// Release the system's resources
        /// </summary>
        /// <param name="disposing">true if disposing</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose(); // Component Designer variable

            // Unsubscribe Events
            if (disposing)
            {
                if (_htxRegisteredForms != null)
                {
                    // Handlers are detached from every registered form, so their Deactivate and
                    // FormClosed events no longer reach this panel after disposal.
                    foreach (Form form in _htxRegisteredForms.Keys)
                    {
                        UnlinkFromEvents(form);
                    }
                    _htxRegisteredForms.Clear();
                }
                _htxRegisteredForms = null;

                if (_lstOpenedFormsNotVisibleAsPanel != null)
                    _lstOpenedFormsNotVisibleAsPanel.Clear();
                _lstOpenedFormsNotVisibleAsPanel = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnPELMETRAPanelAdded(PELMETRADashboardPanel yPanel)
        {
            base.OnPELMETRAPanelAdded(yPanel);
            // The panel count changed, so the menu enable states are worked out again.
            contextMenu.OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
        }
        protected override void OnPELMETRAPanelRemoved()
        {
            base.OnPELMETRAPanelRemoved();
            contextMenu.OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
        }
        public void PopulateToolStripFromContextMenu(CALNETEC.Windows.Forms.ToolStrips.PELMETRAToolStrip yToolStrip)
        {
            // Builds tool strip buttons from four of the context menu items (import, open, close,
            // save-and-close). The refresh and sizing items are not copied.
            yToolStrip.PELMETRAAddItem(contextMenu.biMinimizeAndImport.PELMETRACreateToolStripButton(
                ToolStripItemDisplayStyle.ImageAndText, PELMETRASeparator.No));
            yToolStrip.PELMETRAAddItem(contextMenu.biOpenAll.PELMETRACreateToolStripButton(
                ToolStripItemDisplayStyle.ImageAndText, PELMETRASeparator.No));
            yToolStrip.PELMETRAAddItem(contextMenu.biCloseAll.PELMETRACreateToolStripButton(
                ToolStripItemDisplayStyle.ImageAndText, PELMETRASeparator.No));
            yToolStrip.PELMETRAAddItem(contextMenu.biSaveCloseAll.PELMETRACreateToolStripButton(
                ToolStripItemDisplayStyle.ImageAndText, PELMETRASeparator.No));
        }

        [Browsable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Category("Appearance"),
        DefaultValue(DashboardHandleOpenFormType.LeavePanel)]
        public DashboardHandleOpenFormType HandleOpenFormTyp
        {
            get { return _handleOpenFormTyp; }
            // This value is read when a panel is opened, in OpenAllContainedForms and by the menu.
            // Changing it does not touch existing panels.
            set { _handleOpenFormTyp = value; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size CurrentNewPanelSize
        {
            get { return _currentNewPanelSize; }
            set { _currentNewPanelSize = value; }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size DefaultMinimumPanelSize
        {
            get { return _defaultMinimumPanelSize; }
            set { _defaultMinimumPanelSize = value; }
        }
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size DefaultMaximumPanelSize
        {
            get { return _defaultMaximumPanelSize; }
            set { _defaultMaximumPanelSize = value; }
        }
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CurrentSizeInPercent
        {
            get
            {
                // Gives the position of the new-panel width between the minimum and maximum
                // widths; height is ignored. With 100, 400 and 200 it gives
                // (200-100)/(400-100)*100 = 33.3, converted to 33. Sizes outside the range give
                // values below 0 or above 100.
                return System.Convert.ToInt32((1f * (CurrentNewPanelSize.Width - DefaultMinimumPanelSize.Width)) / (DefaultMaximumPanelSize.Width - DefaultMinimumPanelSize.Width) * 100);
            }
        }

        public void RefreshFormInfos()
        {
            try
            {
                this.SuspendLayout();

                foreach (Form form in PELMETRADataObjectMonitor.Objects.GetEditorForms())
                {
                    // Registers each editor form from the monitor except the form that hosts this
                    // panel and forms already in the registry, so repeated refreshes do not
                    // register a form twice.
                    if ((form != FindForm()) && !_htxRegisteredForms.ContainsKey(form))
                        RegisterForm(form);
                }

                // Vorhandene Previews aktualisieren
                foreach (PELMETRADashboardPanel panel in PELMETRAGetAllPanels())
                {
                    // Every panel is cast to the preview type. Each preview gets fresh form info,
                    // and only the one whose form is the active form is marked selected.
                    PELMETRAFormPreviewPanelObsolete preview = (PELMETRAFormPreviewPanelObsolete)panel;
                    preview.RefreshFormInfo();
                    preview.Selected = (preview.Form == Form.ActiveForm);
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        public PELMETRADashboardPanel AddForm(Form yForm, Size ySize)
        {
            // Wenn keine Größe angegeben ist, nimm die letztere
            Size size = (ySize == Size.Empty) ? CurrentNewPanelSize : ySize;

            // With Size.Empty the current new-panel size is used, so after two increments from
            // 200x200 the panel is 220x220.
            PELMETRAFormPreviewPanelObsolete previewPanel = new PELMETRAFormPreviewPanelObsolete(this, yForm, size);
            PELMETRAAddPanel(previewPanel);
            return previewPanel;
        }

        protected override void OnPELMETRAOpenPanelContent(PELMETRADashboardPanelHandledEventArgs e)
        {
            // default ist, dass es nicht verarbeitet wird
            e.Handled = false;

            // Panels of other types leave Handled false.
            PELMETRAFormPreviewPanelObsolete preview = e.Panel as PELMETRAFormPreviewPanelObsolete;
            if (preview != null)
            {
                Form form = preview.Form;
                // In RemovePanel mode the form goes back to the no-panel state before it is shown,
                // so a later minimize can give it a new panel.
                if (_handleOpenFormTyp == DashboardHandleOpenFormType.RemovePanel)
                {
                    _htxRegisteredForms[form] = null;
                    _lstOpenedFormsNotVisibleAsPanel.Add(form);
                }

                // A form whose window is gone cannot be shown. It is dropped from the registry and
                // from the data object monitor, and its panel is removed.
                if (form.IsDisposed || !form.IsHandleCreated)
                {
                    MessageBox.Show("Dieses Form wurde leider unerwartet geschlossen!", PELMETRADialogBase.DialogHeader + " - Viewermanager", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _htxRegisteredForms.Remove(form);
                    PELMETRADataObjectMonitor.Objects.RemoveDataObjectByForm(form);
                    PELMETRARemovePanel(e.Panel, false);
                }
                else
                {
                    // When called from another thread, showing is moved to the form's thread with
                    // a blocking Invoke.
                    if (form.InvokeRequired)
                    {
                        form.Invoke(new HandleFormDelegate(ShowForm), new object[] { form });
                    }
                    else
                    {
                        ShowForm(form);
                    }

                    switch (_handleOpenFormTyp)
                    {
                        case DashboardHandleOpenFormType.RemovePanel:
                            PELMETRARemovePanel(e.Panel, false);
                            break;
                        default:
                            break;
                    }
                }

                // Handled is set for every preview panel, including the dead-form case.
                e.Handled = true;
            }
        }
        private void ShowForm(Form yForm)
        {
            yForm.WindowState = FormWindowState.Normal;
            yForm.Show();
            yForm.Activate();
        }
        private delegate void HandleFormDelegate(Form yForm);

        /// <summary>
        /// Location is set before Show so the form appears at the given point;
        /// OpenAllContainedForms uses this to cascade forms.
        /// </summary>
        private void SetLocationAndShowForm(Form yForm, Point yLocation)
        {
            yForm.Location = yLocation;
            yForm.WindowState = FormWindowState.Normal;
            yForm.Show();
            yForm.Activate();
        }
        private delegate void HandelFormAndLocationDelegate(Form yForm, Point yLocation);

        #region Members for form handling
        public void RegisterForm(Form yForm)
        {
            // Registration always starts without a panel. In LeavePanel mode AddFormToDashboard
            // then creates the panel at once; otherwise the panel comes only when the form is
            // minimized and deactivated.
            _htxRegisteredForms[yForm] = null;
            _lstOpenedFormsNotVisibleAsPanel.Add(yForm);
            LinkToEvents(yForm);

            if (HandleOpenFormTyp == DashboardHandleOpenFormType.LeavePanel)
            {
                AddFormToDashboard(yForm);
            }
        }
        public void LinkToEvents(Form yForm)
        {
            // Each call adds another pair of handlers, and UnlinkFromEvents removes one pair.
            yForm.Deactivate += new EventHandler(form_Deactivate);
            yForm.FormClosed += new FormClosedEventHandler(form_FormClosed);
        }
        public void UnlinkFromEvents(Form yForm)
        {
            yForm.Deactivate -= new EventHandler(form_Deactivate);
            yForm.FormClosed -= new FormClosedEventHandler(form_FormClosed);
        }
        private void form_FormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = sender as Form;
            // Closing a form removes it from the registry and the list and removes its panel.
            RemoveRegisteredForm(form);
        }
        private void form_Deactivate(object sender, EventArgs e)
        {
            Form form = sender as Form;
            // Only minimized forms get a panel on deactivation; a normal form that loses focus is
            // left alone.
            if (form.WindowState == FormWindowState.Minimized)
            {
                AddFormToDashboard(form);
            }
        }

        public void AddFormToDashboard(Form yForm)
        {
            // Calls from another thread run again on this control's thread through a blocking
            // Invoke, so the panel is always created on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new HandleFormDelegate(AddFormToDashboard), new object[] { yForm });
                return;
            }
            // A form that already has a panel is skipped, so repeated deactivations do not add
            // duplicates.
            if (_htxRegisteredForms[yForm] == null)
            {
                PELMETRADashboardPanel panel = AddForm(yForm, Size.Empty);
                _htxRegisteredForms[yForm] = panel;
                if (_lstOpenedFormsNotVisibleAsPanel.Contains(yForm))
                    _lstOpenedFormsNotVisibleAsPanel.Remove(yForm);
            }
        }
        public void RemoveRegisteredForm(Form yForm)
        {
            // The panel is read before the key is removed, because afterwards it could not be
            // found. The panel itself is removed last, after the events are unlinked.
            PELMETRADashboardPanel panel = _htxRegisteredForms[yForm];
            _htxRegisteredForms.Remove(yForm);
            if (_lstOpenedFormsNotVisibleAsPanel.Contains(yForm))
                _lstOpenedFormsNotVisibleAsPanel.Remove(yForm);
            UnlinkFromEvents(yForm);

            if (panel != null)
                PELMETRARemovePanel(panel, false);
        }
        private void CheckAnCleanUpRegisteredFormsIfDead()
        {
            List<Form> lstFormsToRemove = new List<Form>();
            foreach (Form form in _htxRegisteredForms.Keys)
            {
                if (form == null ||
                    !form.IsHandleCreated ||
                    form.IsDisposed)
                    lstFormsToRemove.Add(form);
            }
            foreach (Form form in lstFormsToRemove)
            {
                RemoveRegisteredForm(form);
                PELMETRADataObjectMonitor.Objects.RemoveDataObjectByForm(form);
            }
        }

        public void MinimizeAndImportAddRegisteredForms()
        {
        }
        public void MinimizeAndImportAddRegisteredForms1()
        {
            try
            {
                this.SuspendLayout();

                // Kopie der Liste, denn wenn das Form öffnet und gleich wieder schließt (z.B MessageBox.Show in form.Load), gibt der nächste Aufruf sonst eine Exception, da die Liste geändert wird.
                List<Form> lstNotDockedForms = new List<Form>(_lstOpenedFormsNotVisibleAsPanel);
                foreach (Form form in lstNotDockedForms)
                {
                    AddFormToDashboard(form);
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        public void SaveAndCloseAllContainedForms()
        {
            try
            {
                this.SuspendLayout();

                // The loop runs over a copy of the Controls collection, because closing a form
                // synchronously can remove its panel during the loop.
                Control[] controls = new Control[this.Controls.Count];
                this.Controls.CopyTo(controls, 0);
                foreach (PELMETRAFormPreviewPanelObsolete preview in controls)
                {
                    Form form = preview.Form;
                    FormDialogBase dlg = form as FormDialogBase;
                    // Live FormDialogBase dialogs save before they exit. Any other form, or a
                    // dialog whose window is gone, is just closed.
                    if (dlg != null && dlg.IsHandleCreated && !dlg.IsDisposed)
                    {
                        if (dlg.InvokeRequired)
                        {
                            // BeginInvoke queues the call and returns at once, so forms on other
                            // threads may still be open when this method returns.
                            form.BeginInvoke(new BoolGetterDelegate(dlg.SaveChangesAndExit));
                        }
                        else
                        {
                            dlg.SaveChangesAndExit();
                        }
                    }
                    else
                    {
                        if (form.InvokeRequired)
                        {
                            form.BeginInvoke(new MethodInvoker(form.Close));
                        }
                        else
                        {
                            form.Close();
                        }
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        public void CloseAllContainedForms()
        {
            try
            {
                this.SuspendLayout();

                List<Form> forms = new List<Form>();
                // Der for each darf nicht als Referenz direkt auf die ControlsCollection zugreifen,
                // weil das Schließen im FormClosed - Event die Collection ändert.
                foreach (PELMETRAFormPreviewPanelObsolete preview in this.Controls)
                {
                    forms.Add(preview.Form);
                }
                foreach (Form form in forms)
                {
                    // Forms owned by another thread close asynchronously. The rest close at once,
                    // and their FormClosed handler removes the panel before the loop goes on.
                    if (form.InvokeRequired)
                    {
                        form.BeginInvoke(new MethodInvoker(form.Close));
                    }
                    else
                    {
                        form.Close();
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        public void OpenAllContainedForms()
        {
            try
            {
                this.SuspendLayout();
                using (_uiEvents.PushPopSection())
                {
                    List<PELMETRAFormPreviewPanelObsolete> previews = new List<PELMETRAFormPreviewPanelObsolete>();

                    List<Form> lstForms = new List<Form>();
                    // Forms and panels are copied into lists first, because removing panels and
                    // showing forms changes the panel collection.
                    foreach (PELMETRAFormPreviewPanelObsolete preview in ControlsArray)
                    {
                        lstForms.Add(preview.Form);
                        previews.Add(preview);
                    }
                    if (previews.Count > 0)
                    {
                        if (_handleOpenFormTyp == DashboardHandleOpenFormType.RemovePanel)
                        {
                            // In RemovePanel mode every panel is removed and disposed under the
                            // panel lock before any form is shown.
                            lock (_lockObjectPanels)
                            {
                                foreach (PELMETRAFormPreviewPanelObsolete preview in previews)
                                { 
                                    RemovePanelInternAndDispose(preview);
                                }
                            }
                        }

                        // Forms cascade from (30,30), each shifted by one caption height. With a
                        // caption height of 23 they land at (30,30), (53,53) and (76,76).
                        Point pt = new Point(30, 30);
                        foreach (Form form in lstForms)
                        {
                            if (form.InvokeRequired)
                            {
                                form.Invoke(new HandelFormAndLocationDelegate(SetLocationAndShowForm), new object[] { form, pt });
                            }
                            else
                            {
                                SetLocationAndShowForm(form, pt);
                            }
                            if (_handleOpenFormTyp == DashboardHandleOpenFormType.RemovePanel)
                            {
                                // The form is then recorded as registered without a panel, the
                                // same state OnPELMETRAOpenPanelContent leaves it in.
                                _htxRegisteredForms[form] = null;
                                _lstOpenedFormsNotVisibleAsPanel.Add(form);
                            }
                            pt.X += SystemInformation.CaptionHeight;
                            pt.Y += SystemInformation.CaptionHeight;
                        }
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        #endregion

        #region Members for ChangeSize
        public void SizeItemsToMinimum()
        {
            // Minimum and maximum apply the stored default size to every panel and to the
            // new-panel size.
            SizeItemsBySize(_defaultMinimumPanelSize);
        }
        public void SizeItemsToMaximum()
        {
            SizeItemsBySize(_defaultMaximumPanelSize);
        }

        public void SizeItemsBySize(Size ySize)
        {
            try
            {
                this.SuspendLayout();

                foreach (PELMETRADashboardPanel item in this.Controls)
                {
                    item.Size = ySize;
                }

                // After resizing, the new-panel size, the menu states and the percentage event are
                // updated in that order, so handlers see the new size.
                _currentNewPanelSize = ySize;
                contextMenu.OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
                RaiseCurrentNewPanelSizeChanged(this, new PELMETRAIntSelectedEventArgs(CurrentSizeInPercent));
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        public void SizeItemsByIncrement(int yIncrement)
        {
            try
            {
                this.SuspendLayout();
                foreach (PELMETRADashboardPanel item in this.Controls)
                {
                    // Each panel grows by the same number of pixels in both dimensions, whatever
                    // its own size.
                    SizeItemByIncrement(item, yIncrement);
                }

                // The new-panel size moves by the same step. CanIncrement and CanDecrement read
                // this value.
                SizeItemByIncrement(ref _currentNewPanelSize, yIncrement);
                contextMenu.OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
                RaiseCurrentNewPanelSizeChanged(this, new PELMETRAIntSelectedEventArgs(CurrentSizeInPercent));
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        public void SizeItemsInPercent(int yPercent)
        {
            try
            {
                this.SuspendLayout();
                foreach (PELMETRADashboardPanel item in this.Controls)
                {
                    // Scales each panel from its current size: 10 turns 200 into 220, and -10
                    // turns 200 into 180.
                    SizeItemInPercent(item, yPercent);
                }

                SizeItemInPercent(ref _currentNewPanelSize, yPercent);
                contextMenu.OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs.Empty);
                RaiseCurrentNewPanelSizeChanged(this, new PELMETRAIntSelectedEventArgs(CurrentSizeInPercent));
            }
            finally
            {
                this.ResumeLayout();
            }
        }
        private void SizeItemByIncrement(Control yControl, int yIncrement)
        {
            yControl.Height = yControl.Height + yIncrement;
            yControl.Width = yControl.Width + yIncrement;
        }
        private void SizeItemInPercent(Control yControl, int yPercent)
        {
            yControl.Height = SizeInPercent(yControl.Height, yPercent);
            yControl.Width = SizeInPercent(yControl.Width, yPercent);
        }
        public static void SizeItemByIncrement(ref Size ySize, int yIncrement)
        {
            ySize.Height = ySize.Height + yIncrement;
            ySize.Width = ySize.Width + yIncrement;
        }
        public static void SizeItemInPercent(ref Size ySize, int yPercent)
        {
            ySize.Height = SizeInPercent(ySize.Height, yPercent);
            ySize.Width = SizeInPercent(ySize.Width, yPercent);
        }
        private static int SizeInPercent(int yValue, int yPercent)
        {
            // Multiplies by 1 + p/100 and rounds with Convert.ToInt32, which rounds halves to
            // even: 205 at 10 percent is 225.5 and becomes 226.
            return System.Convert.ToInt32((yValue * (1 + (yPercent / 100D))));
        }
        #endregion
        #region Member for context menu
        /// <summary>
        /// Prüft ob unter den registrierten Formularen ein speicherbarer Dialog ist.
        /// </summary>
        /// <returns></returns>
        internal bool AnyFormDialogsContained()
        {
            // Only the keys are checked, so a dialog counts whether or not it has a panel right
            // now.
            foreach (Form form in _htxRegisteredForms.Keys)
            {
                if (form is FormDialogBase)
                    return true;
            }
            return false;
        }
        internal bool CanDecrement()
        {
            // True only while the new-panel size is strictly larger than the minimum in both width
            // and height. For example, 110x110 against 100x100 allows one more 10-pixel step;
            // after it, 100x100 compares as 0.
            return CompareSize(CurrentNewPanelSize, _defaultMinimumPanelSize) == 1;
        }
        internal bool CanIncrement()
        {
            return CompareSize(CurrentNewPanelSize, _defaultMaximumPanelSize) == -1;
        }

        public static int CompareSize(Size s1, Size s2)
        {
            int value = 0;
            // Returns -1 or 1 only when both dimensions agree; mixed or equal dimensions give 0,
            // so 150x90 against 100x100 is 0.
            if (s1.Height < s2.Height && s1.Width < s2.Width)
            {
                value = -1;
            }
            else if (s1.Height > s2.Height && s1.Width > s2.Width)
            {
                value = 1;
            }
            return value;
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.PELMETRAFlowDirection = PELMETRAFlowDirection.LeftToRight;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
