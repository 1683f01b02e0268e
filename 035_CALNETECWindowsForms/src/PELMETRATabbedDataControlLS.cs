/*
 * Adds a label strip to the tabbed data control; the strip is a sibling in the parent container,
 * placed over the header row to the right of the tab heads, and it carries a shared context menu.
 * When the control gets a parent while CALNETECRunMode.Active is set, AddStrip creates or
 * configures the strip, adds it to the parent in front of this control, and wires the context menu
 * and label clicks. The base-class resize hook then sets the strip's bounds. The label last
 * clicked, or the one the menu was opened from, is kept in one field that the click, popup and
 * menu-item handlers share. Each of those handlers passes it to an empty virtual hook that
 * subclasses override.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Menus;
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
    public class PELMETRATabbedDataControlLS : PELMETRATabbedDataControl
    {
        #region Membervariables

        /// <summary>
        /// This control owns the strip: a strip passed to SetTabLabelStrip is disposed when it is
        /// replaced or when this control is disposed.
        /// </summary>
        private PELMETRALabelStrip labelStrip;
        private Boolean _selectStripItemOnClick;
        /// <summary>
        /// Set by label clicks and by menu popups, and read by menu-item clicks, so an item click
        /// reports the label the menu was opened from. It is null when the popup sender was not a
        /// label.
        /// </summary>
        private PELMETRALabel _labelStripLabelSelected;
        private PELMETRAContextMenuStrip stripContextMenu;

        #endregion Membervariables

        #region Properties

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabel PELMETRALabelStripLabelSelected
        {
            get { return _labelStripLabelSelected; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRALabelStrip TabLabelStrip
        {
            get { return labelStrip; }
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
        /// Passing null leaves no strip, and a later parent change then lets AddStrip create a
        /// default one. A new strip enters the parent only if a parent already exists, because
        /// AddStrip does nothing without one.
        /// </summary>
        public void SetTabLabelStrip(PELMETRALabelStrip yTabLabelStrip)
        {
            if (labelStrip != null)
            {
                if (this.Parent != null && this.Parent.Controls.Contains(labelStrip))
                {
                    this.Parent.Controls.Remove(labelStrip);
                }

                labelStrip.Dispose();
            }

            labelStrip = yTabLabelStrip;

            if (yTabLabelStrip != null)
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
                // The popup and item-click handlers are attached only when the menu is created, so
                // repeated reads of this property do not add handlers again.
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
        /// Disposes the previous menu and attaches the handlers to the new one. If a strip exists
        /// it gets the menu at once; otherwise AddStrip picks it up later through
        /// TabStripContextMenu, which returns the stored menu without creating another.
        /// </summary>
        public void SetStripContextMenu(PELMETRAContextMenuStrip yStripContextMenu)
        {
            if (stripContextMenu != null)
            {
                stripContextMenu.Dispose();
            }

            stripContextMenu = yStripContextMenu;

            stripContextMenu.PELMETRABeforePopup += stripContextMenu_PELMETRABeforePopup;
            stripContextMenu.PELMETRAMenuItemClicked += stripContextMenu_PELMETRAMenuItemClicked;

            if (labelStrip != null)
            {
                labelStrip.ContextMenuStrip = stripContextMenu;
            }
        }


        #endregion GUI-Methods

        #region ContextMenus

        /// <summary>
        /// Runs before the strip's menu opens. When the sender is a label, the strip's label
        /// selection is cleared, the label is selected only if SelectStripItemOnClick is set, and
        /// the label is remembered before the hook runs. Any other sender clears the remembered
        /// label.
        /// </summary>
        private void stripContextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            PELMETRALabel pelmetraLabel = sender as PELMETRALabel;
            if (pelmetraLabel != null)
            {
                labelStrip.PELMETRAClearSelectedLabels();

                if (pelmetraLabel != null)
                {
                    if (_selectStripItemOnClick)
                    {
                        pelmetraLabel.Selected = true;
                    }

                    _labelStripLabelSelected = pelmetraLabel;
                    PELMETRATabbedDataLSContextMenuBeforePopupEventArgs args =
                        new PELMETRATabbedDataLSContextMenuBeforePopupEventArgs(e.ContextMenu,
                            _labelStripLabelSelected);
                    this.OnPELMETRAContextMenuBeforePopup(args);
                    // OR-ing keeps a cancel that was already set: the hook can veto the popup but
                    // cannot undo an earlier veto.
                    e.Cancel |= args.Cancel;
                }
            }
            else
            {
                _labelStripLabelSelected = null;
                PELMETRATabbedDataLSContextMenuBeforePopupEventArgs args = new PELMETRATabbedDataLSContextMenuBeforePopupEventArgs(e.ContextMenu, _labelStripLabelSelected);
                this.OnPELMETRAContextMenuBeforePopup(args);
                e.Cancel |= args.Cancel;
            }
        }

        private void stripContextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            // Pairs the clicked menu item with the label remembered at popup time.
            this.OnPELMETRAContextMenuItemClick(new PELMETRATabbedDataLSContextMenuItemClickedEventArgs(e.ContextMenu, e.ClickedItem, _labelStripLabelSelected, e.MouseButtons));
        }

        #endregion ContextMenus

        #region Events

        #region Events implementieren

        protected virtual void OnPELMETRALabelStripItemClick(PELMETRALabelStripEventArgs e)
        {
        }

        protected virtual void OnPELMETRAContextMenuBeforePopup(
            PELMETRATabbedDataLSContextMenuBeforePopupEventArgs e)
        {
        }

        protected virtual void OnPELMETRAContextMenuItemClick(PELMETRATabbedDataLSContextMenuItemClickedEventArgs e)
        {
        }

        #endregion Events implementieren

        #endregion Events

        #region Constructors and Destructors

        public PELMETRATabbedDataControlLS()
        {
        }

        /// <summary>
        /// Alle angelegten PELMETRATabbedDataControl-objekte freigeben
        /// </summary>
        /// <param name="disposing">Indiziert, ob alle unterliegenden Ressourcen freigegeben werden</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the strip and the menu regardless of the disposing flag, then nulls the
            // fields so a second Dispose call skips them. Base cleanup runs last.
            if (labelStrip != null)
            {
                labelStrip.Dispose();
                labelStrip = null;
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
            // The strip is attached only while CALNETECRunMode.Active is set. When the control
            // loses its parent, AddStrip does nothing, so the strip is not moved.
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
                EnsureAndCustomizeLabelStrip();
                this.Parent.Controls.Add(labelStrip);
                // Putting the strip at this control's current index pushes this control one place
                // back. Lower indices are in front in the z-order, so the strip draws over the tab
                // header area instead of being hidden behind the tab control.
                this.Parent.Controls.SetChildIndex(labelStrip, this.Parent.Controls.GetChildIndex(this));
                labelStrip.ContextMenuStrip = TabStripContextMenu;
                labelStrip.PELMETRALabelClicked += labelStrip_PELMETRALabelClicked;
            }
        }

        private void EnsureAndCustomizeLabelStrip()
        {
            // A strip passed to SetTabLabelStrip is reused, but its AutoSize, Dock, location,
            // name, size and tab index are still overwritten by the values below.
            if (labelStrip == null)
            {
                labelStrip = new PELMETRALabelStrip();
            }

            labelStrip.AutoSize = false;
            labelStrip.Dock = DockStyle.None;
            // Initial placement only; OnPELMETRAResizeStrip sets the real bounds once the handle
            // exists.
            labelStrip.Location = new Point(96, 0);
            labelStrip.Name = "labelStrip";
            labelStrip.Size = new Size(636, 22);
            labelStrip.TabIndex = 1;
        }

        /// <summary>
        /// Places the strip in the parent's coordinates, the same space as this control's Left and
        /// Top: it starts two pixels after the visible tab heads and leaves two pixels at the right
        /// edge. With Left 10, Top 20, Width 500, tab heads 180 pixels wide and ItemSize.Height 22,
        /// the bounds become x 192, y 22, width 316, height 22.
        /// </summary>
        protected override void OnPELMETRAResizeStrip()
        {
            if (!CALNETECRunMode.Active)
            {
                return;
            }
            // Returns early without a window handle, because Invoke can only marshal through one,
            // and returns early without a strip because there is nothing to place.
            if (this.Parent == null || !this.IsHandleCreated || labelStrip == null)
            {
                return;
            }

            // When called from another thread, it runs itself again synchronously on the thread
            // that owns the control and then returns, so the bounds are only ever set there.
            if(this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(OnPELMETRAResizeStrip));
                return;
            }

            int visibleTabPageHeadsLenght = PELMETRAGetLengthAllVisibleTabPageHeads();
            labelStrip.Bounds = new Rectangle(
                this.Left + visibleTabPageHeadsLenght + 2,
                this.Top + 2,
                this.Width - visibleTabPageHeadsLenght - 4,
                this.ItemSize.Height);
        }

        /// <summary>
        /// Even a null label overwrites the remembered label, so a click that reports no label
        /// clears it before the hook runs.
        /// </summary>
        private void labelStrip_PELMETRALabelClicked(object sender, PELMETRALabelStripEventArgs e)
        {
            if (e.Label != null)
            {
                if (_selectStripItemOnClick)
                {
                    labelStrip.PELMETRASingleSelectLabel(e.Label);
                }
            }

            _labelStripLabelSelected = e.Label;
            this.OnPELMETRALabelStripItemClick(e);
        }
    }

    /// <summary>
    /// Popup arguments for this control. The base receives null as its second argument; the label
    /// the menu was opened from travels in SelectedLabel, which is null when there was none.
    /// </summary>
    public class PELMETRATabbedDataLSContextMenuBeforePopupEventArgs : PELMETRAContextMenuBeforePopupEventArgs
    {
        private PELMETRALabel _selectedLabel;

        public PELMETRATabbedDataLSContextMenuBeforePopupEventArgs(PELMETRAContextMenuStrip yContextMenu, PELMETRALabel ySelectedLabel)
            : base(yContextMenu, null)
        {
            _selectedLabel = ySelectedLabel;
        }

        public PELMETRALabel SelectedLabel
        {
            get { return _selectedLabel; }
        }
    }

    public class PELMETRATabbedDataLSContextMenuItemClickedEventArgs : PELMETRAContextMenuItemClickedEventArgs
    {
        private PELMETRALabel _selectedLabel;
        public PELMETRATabbedDataLSContextMenuItemClickedEventArgs(PELMETRAContextMenuStrip yContextMenu, PELMETRAMenuItem yClickedItem, PELMETRALabel ySelectedLabel, MouseButtons yMouseButtons)
            : base(yContextMenu, yClickedItem, yMouseButtons)
        {
            _selectedLabel = ySelectedLabel;
        }
        public PELMETRALabel SelectedLabel
        {
            get { return _selectedLabel; }
        }

    }
}
