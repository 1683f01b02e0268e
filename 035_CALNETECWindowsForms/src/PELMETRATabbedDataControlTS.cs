/*
 * Adds a tool strip to the tabbed data control; the strip is a sibling in the parent container,
 * placed over the header row to the right of the tab heads, and it carries a shared context menu.
 * While CALNETECRunMode.Active is set, a parent change lets AddStrip create or configure the
 * strip, put it in front of this control among the parent's children, and attach the menu and the
 * item-click handler. The base-class resize hook then fits the strip to the space after the
 * visible tab heads. The item last clicked, or found under the cursor when the menu opens, is kept
 * in one field. The click, popup and menu-item handlers share that field, and each calls an empty
 * virtual hook for subclasses.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ToolStrips;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// TabControl zum Anzeigen von Daten zu einem bestimmten DataContext.
    /// </summary>
    public class PELMETRATabbedDataControlTS : PELMETRATabbedDataControl
    {
        #region Membervariables

        /// <summary>
        /// This control owns the strip: a strip passed in by a caller is disposed when it is
        /// replaced or when this control is disposed.
        /// </summary>
        private PELMETRAToolStrip toolStrip;
        private Boolean _selectStripItemOnClick;
        /// <summary>
        /// Typed as ToolStripItem: a plain click stores whatever item was clicked, while a popup
        /// stores only a ToolStripButton or null.
        /// </summary>
        private ToolStripItem _toolStripItemSelected;
        private PELMETRAContextMenuStrip stripContextMenu;

        #endregion Membervariables

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStripItem PELMETRAToolStripItemSelected
        {
            get { return _toolStripItemSelected; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAToolStrip TabToolStrip
        {
            get { return toolStrip; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRATabbedDataControl")]
        [Description("Setze bei Tool/LabelStripButtons .Checked beim Click und beim OnContextMenuOpen")]
        public Boolean SelectStripItemOnClick
        {
            get { return _selectStripItemOnClick; }
            set { _selectStripItemOnClick = value; }
        }
        #endregion Properties

        #region GUI-Methods

        /// <summary>
        /// Removes the old strip from the parent and disposes it before storing the new one.
        /// Passing null leaves no strip until a later parent change lets AddStrip create a default
        /// one. A new strip is inserted only when a parent already exists.
        /// </summary>
        public void SetTabToolStrip(PELMETRAToolStrip yTabToolStrip)
        {
            if (toolStrip != null)
            {
                if (this.Parent != null && this.Parent.Controls.Contains(toolStrip))
                {
                    this.Parent.Controls.Remove(toolStrip);
                }

                toolStrip.Dispose();
            }

            toolStrip = yTabToolStrip;

            if (yTabToolStrip != null)
            {
                AddStrip();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuStrip TabStripContextMenu
        {
            get
            {
                // The handlers are attached only when the menu is first created, so repeated reads
                // of this property return the same menu without adding handlers again.
                if (stripContextMenu == null)
                {
                    stripContextMenu = new PELMETRAContextMenuStrip();
                    stripContextMenu.PELMETRABeforePopup += stripContextMenu_PELMETRABeforePopup;
                    stripContextMenu.PELMETRAMenuItemClicked += stripContextMenu_PELMETRAMenuItemClicked;
                }
                return stripContextMenu;
            }
        }

        /// <summary>
        /// Virtual, so subclasses can change how a menu is installed. The previous menu is
        /// disposed, the handlers go on the new one, and an existing strip receives it at once.
        /// </summary>
        public virtual void SetStripContextMenu(PELMETRAContextMenuStrip yStripContextMenu)
        {
            if (stripContextMenu != null)
            {
                stripContextMenu.Dispose();
            }

            stripContextMenu = yStripContextMenu;

            stripContextMenu.PELMETRABeforePopup += stripContextMenu_PELMETRABeforePopup;
            stripContextMenu.PELMETRAMenuItemClicked += stripContextMenu_PELMETRAMenuItemClicked;

            if (toolStrip != null)
            {
                toolStrip.ContextMenuStrip = stripContextMenu;
            }
        }


        #endregion GUI-Methods

        #region ContextMenus

        private void stripContextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            // The event sender is not used. Instead the item is found by hit-testing the current
            // mouse position, converted into the strip's client coordinates, so the result is
            // whatever item lies under the cursor as the menu opens.
            Point cursorLocationOnStrip = toolStrip.PointToClient(Cursor.Position);

            ToolStripItem clickedItem = toolStrip.GetItemAt(cursorLocationOnStrip);
            if (clickedItem != null)
            {
                // All items are unchecked whenever any item is hit, but only a ToolStripButton is
                // then checked, remembered and reported. For other item types no hook runs, and
                // the remembered item keeps its earlier value.
                toolStrip.UnCheckAllItems();

                if (clickedItem is ToolStripButton)
                {
                    if (_selectStripItemOnClick)
                    {
                        (clickedItem as ToolStripButton).Checked = true;
                    }

                    _toolStripItemSelected = clickedItem;
                    PELMETRATabbedDataTSContextMenuBeforePopupEventArgs args =
                        new PELMETRATabbedDataTSContextMenuBeforePopupEventArgs(e.ContextMenu,
                            _toolStripItemSelected);
                    this.OnPELMETRAContextMenuBeforePopup(args);
                    // OR-ing keeps a cancel that was already set: the hook may veto the popup but
                    // cannot undo an earlier veto.
                    e.Cancel |= args.Cancel;
                }
            }
            else
            {
                _toolStripItemSelected = null;
                PELMETRATabbedDataTSContextMenuBeforePopupEventArgs args = new PELMETRATabbedDataTSContextMenuBeforePopupEventArgs(e.ContextMenu, _toolStripItemSelected);
                this.OnPELMETRAContextMenuBeforePopup(args);
                e.Cancel |= args.Cancel;
            }
        }

        private void stripContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Pairs the clicked menu item with the item remembered at popup time, so handlers
            // learn which strip item the menu was opened for.
            this.OnPELMETRAContextMenuItemClick(new PELMETRATabbedDataTSContextMenuItemClickedEventArgs(e.ContextMenu, e.ClickedItem, _toolStripItemSelected, e.MouseButtons));
        }

        #endregion ContextMenus

        #region Events

        #region Events implementieren

        protected virtual void OnPELMETRAToolStripItemClick(ToolStripItemClickedEventArgs e)
        {
        }

        protected virtual void OnPELMETRAContextMenuBeforePopup(
            PELMETRATabbedDataTSContextMenuBeforePopupEventArgs e)
        {
        }

        protected virtual void OnPELMETRAContextMenuItemClick(PELMETRATabbedDataTSContextMenuItemClickedEventArgs e)
        {
        }

        #endregion Events implementieren

        #endregion Events

        #region Constructors and Destructors

        public PELMETRATabbedDataControlTS()
        {
        }

        /// <summary>
        /// Alle angelegten PELMETRATabbedDataControl-objekte freigeben
        /// </summary>
        /// <param name="disposing">Indiziert, ob alle unterliegenden Ressourcen freigegeben werden</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the strip and the menu whatever the disposing flag is, and nulls both so a
            // repeated Dispose skips them; base cleanup runs last.
            if (toolStrip != null)
            {
                toolStrip.Dispose();
                toolStrip = null;
            }

            if(stripContextMenu != null)
            {
                stripContextMenu.Dispose();
                stripContextMenu = null;
            }

            base.Dispose(disposing);
        }

        #endregion

        protected override void
            OnParentChanged(EventArgs e)
        {
            // The strip is attached only while CALNETECRunMode.Active is set; AddStrip itself does
            // nothing once the parent is null.
            if (CALNETECRunMode.Active)
            {
                AddStrip();
            }
            base.OnParentChanged(e);
        }

        private void
            AddStrip()
        {
            if (this.Parent != null)
            {
                EnsureAnCustomizeToolStrip();
                this.Parent.Controls.Add(toolStrip);
                // Inserting the strip at this control's index moves this control one place back.
                // Lower indices lie in front in the z-order, so the strip is drawn over the tab
                // header row.
                this.Parent.Controls.SetChildIndex(toolStrip, this.Parent.Controls.GetChildIndex(this));
                toolStrip.ContextMenuStrip = TabStripContextMenu;
                toolStrip.PELMETRAItemClicked += toolStrip_PELMETRAItemClicked;
            }
        }

        /// <summary>
        /// Also applies to a caller-supplied strip: its size, placement and docking are reset here.
        /// Grip and Stretch are turned off so that only the bounds from the resize hook decide its
        /// extent.
        /// </summary>
        private void EnsureAnCustomizeToolStrip()
        {
            if (toolStrip == null)
            {
                toolStrip = new PELMETRAToolStrip();
            }

            toolStrip.AutoSize = false;
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Dock = DockStyle.None;
            // Initial placement only; OnPELMETRAResizeStrip sets the real bounds.
            toolStrip.Location = new Point(96, 0);
            toolStrip.Name = "toolStrip";
            toolStrip.Size = new Size(636, 22);
            toolStrip.Stretch = false;
            toolStrip.TabIndex = 1;
        }

        /// <summary>
        /// Places the strip in parent coordinates, two pixels past the visible tab heads, with a
        /// two-pixel margin at the right. With Left 0, Top 0, Width 400, tab heads 150 pixels wide
        /// and ItemSize.Height 24, the bounds become x 152, y 2, width 246, height 24.
        /// </summary>
        protected override void OnPELMETRAResizeStrip()
        {
            if (!CALNETECRunMode.Active)
            {
                return;
            }
            // Without a parent or a window handle there is nothing to place, and Invoke could not
            // marshal the call.
            if (this.Parent == null || !this.IsHandleCreated)
            {
                return;
            }

            if(this.InvokeRequired)
            {
                // From a worker thread the method reruns itself synchronously on the control's own
                // thread and returns, so the bounds are set only there.
                this.Invoke(new MethodInvoker(OnPELMETRAResizeStrip));
                return;
            }

            int visibleTabPageHeadsLenght = PELMETRAGetLengthAllVisibleTabPageHeads();
            toolStrip.Bounds = new Rectangle(
                this.Left + visibleTabPageHeadsLenght + 2,
                this.Top + 2,
                this.Width - visibleTabPageHeadsLenght - 4,
                this.ItemSize.Height);
        }

        /// <summary>
        /// For a ToolStripButton with SelectStripItemOnClick set, all items are unchecked first, so
        /// the clicked button ends up as the checked one. Other item types are never checked, but
        /// they are still remembered and passed to the hook.
        /// </summary>
        private void toolStrip_PELMETRAItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem != null && e.ClickedItem is ToolStripButton)
            {
                if (_selectStripItemOnClick)
                {
                    toolStrip.UnCheckAllItems();
                    (e.ClickedItem as ToolStripButton).Checked = true;
                }
            }

            _toolStripItemSelected = e.ClickedItem;
            this.OnPELMETRAToolStripItemClick(e);
        }

    }

    /// <summary>
    /// Popup arguments that pass null as the base's second argument and carry the strip item under
    /// the cursor in SelectedToolStripItem, which is null when no item was hit.
    /// </summary>
    public class PELMETRATabbedDataTSContextMenuBeforePopupEventArgs : PELMETRAContextMenuBeforePopupEventArgs
    {
        private ToolStripItem _selectedToolStripItem;

        public PELMETRATabbedDataTSContextMenuBeforePopupEventArgs(PELMETRAContextMenuStrip yContextMenu, ToolStripItem ySelectedToolStripItem)
            : base(yContextMenu, null)
        {
            _selectedToolStripItem = ySelectedToolStripItem;
        }

        public ToolStripItem SelectedToolStripItem
        {
            get { return _selectedToolStripItem; }
        }
    }

    /// <summary>
    /// Item-click arguments that add the strip item remembered at popup time to the clicked menu
    /// item and the mouse buttons.
    /// </summary>
    public class PELMETRATabbedDataTSContextMenuItemClickedEventArgs : PELMETRAContextMenuItemClickedEventArgs
    {
        private ToolStripItem _selectedToolStripItem;
        public PELMETRATabbedDataTSContextMenuItemClickedEventArgs(PELMETRAContextMenuStrip yContextMenu, PELMETRAMenuItem yClickedItem, ToolStripItem ySelectedToolStripItem, MouseButtons yMouseButtons)
            : base(yContextMenu, yClickedItem, yMouseButtons)
        {
            _selectedToolStripItem = ySelectedToolStripItem;
        }
        public ToolStripItem SelectedToolStripItem
        {
            get { return _selectedToolStripItem; }
        }

    }
}
