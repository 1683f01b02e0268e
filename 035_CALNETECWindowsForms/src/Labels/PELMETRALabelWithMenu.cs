/*
 * A label that carries a drop-down menu, draws an arrow at its right edge and can show the menu's
 * default item as its text. The menu is either created lazily by PELMETRAContextMenu or taken from
 * outside by PELMETRAAssignContextMenuStrip. In both cases the label subscribes to the menu's
 * popup and click events and passes them through the overridable On methods to its own events. The
 * item methods invalidate the label so the arrow, which can depend on the item count, is redrawn.
 * Setting a default by name, by tag or by click all goes through PELMETRASetDefaultItem.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.Labels
{
    /// <summary>
    /// Label with a drop-down menu. A right click (or, with DropDownOnButtonClick, a left click)
    /// opens the menu below the label. The default item is shown in bold and its text becomes the
    /// label text; with SetDefaultItemOnMenuClick every clicked item becomes the default. A small
    /// arrow at the right shows that there is a menu.
    /// </summary>
    public class PELMETRALabelWithMenu : PELMETRALabel
    {
        /// <summary>
        /// Owns the menu created by PELMETRAContextMenu, so Dispose releases it with the label. A
        /// menu passed to PELMETRAAssignContextMenuStrip is not added here.
        /// </summary>
        private IContainer components = new System.ComponentModel.Container();
        private PELMETRAContextMenuStrip _contextMenu;
        private bool _dropDownOnButtonClick;
        private bool _setDefaultItemOnMenuClick;
        private bool _hideDropDownImageIfNoMenu;
        private bool _useDropDownSlimImage;
        private bool _useDropDownHighlight;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; OnPaint reads it only when
        /// UseDropDownHighlight is on.
        /// </summary>
        private bool _mouseOver;

        /// <summary>
        /// The defaults come from virtual methods so a subclass can change them. Because they are
        /// called from this constructor, a subclass override runs before the subclass's own
        /// constructor body.
        /// </summary>
        public PELMETRALabelWithMenu()
        {
            _dropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
            _setDefaultItemOnMenuClick = GetDefaultSetDefaultItemOnMenuClick();
        }

        #region Events

        /// <summary>
        /// Each instance has its own key objects into the inherited Events list. The add/remove
        /// accessors and the raising code must use the same key.
        /// </summary>
        private object _eventKeyPELMETRAContextMenuItemClicked = new object();
        private object _eventKeyPELMETRAContextMenuBeforePopup = new object();

        [Category("PELMETRALabelWithMenu")]
        public event PELMETRAContextMenuItemClickedEventHandler PELMETRAContextMenuItemClicked
        {
            add { Events.AddHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuItemClicked, value); }
        }

        [Category("PELMETRALabelWithMenu")]
        public event PELMETRAContextMenuBeforePopupEventHandler PELMETRAContextMenuBeforePopup
        {
            add { Events.AddHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRAContextMenuBeforePopup, value); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overriding this changes the initial value. ShouldSerialize and Reset compare against the
        /// same method, so designer code stores only values that differ from it.
        /// </summary>
        protected virtual bool GetDefaultDropDownOnButtonClick()
        {
            return false;
        }

        protected virtual bool GetDefaultSetDefaultItemOnMenuClick()
        {
            return false;
        }

        [Browsable(true)]
        [Category("PELMETRALabelWithMenu")]
        public bool DropDownOnButtonClick
        {
            get { return _dropDownOnButtonClick; }
            set { _dropDownOnButtonClick = value; }
        }

        /// <summary>
        /// Found by the designer through its name; returning false keeps the property out of
        /// generated code when it equals the default.
        /// </summary>
        private bool ShouldSerializeDropDownOnButtonClick()
        {
            return (DropDownOnButtonClick != GetDefaultDropDownOnButtonClick());
        }

        private void ResetDropDownOnButtonClick()
        {
            DropDownOnButtonClick = GetDefaultDropDownOnButtonClick();
        }

        [Browsable(true)]
        [Category("PELMETRALabelWithMenu")]
        public bool SetDefaultItemOnMenuClick
        {
            get { return _setDefaultItemOnMenuClick; }
            set { _setDefaultItemOnMenuClick = value; }
        }

        private bool ShouldSerializeSetDefaultItemOnMenuClick()
        {
            return (SetDefaultItemOnMenuClick != GetDefaultSetDefaultItemOnMenuClick());
        }

        private void ResetSetDefaultItemOnMenuClick()
        {
            SetDefaultItemOnMenuClick = GetDefaultSetDefaultItemOnMenuClick();
        }

        /// <summary>
        /// No arrow is drawn while the menu has no items.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRALabelWithMenu")]
        public bool HideDropDownImageIfNoMenu
        {
            get { return _hideDropDownImageIfNoMenu; }
            set { _hideDropDownImageIfNoMenu = value; Invalidate(); }
        }

        /// <summary>
        /// A narrow arrow instead of the standard one.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRALabelWithMenu")]
        public bool UseDropDownSlimImage
        {
            get { return _useDropDownSlimImage; }
            set { _useDropDownSlimImage = value; Invalidate(); }
        }

        /// <summary>
        /// The arrow area is highlighted while the mouse is over the label.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRALabelWithMenu")]
        public bool UseDropDownHighlight
        {
            get { return _useDropDownHighlight; }
            set { _useDropDownHighlight = value; Invalidate(); }
        }

        /// <summary>
        /// Created on first access; it is also the label's ContextMenuStrip.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuStrip PELMETRAContextMenu
        {
            get
            {
                // Every member that reads this property creates the menu here, including the item
                // methods, PELMETRASetDefaultItem and PELMETRAShowDropDown, so on a fresh label
                // they get a menu rather than null.
                if (_contextMenu == null)
                {
                    _contextMenu = new PELMETRAContextMenuStrip(components);
                    _contextMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_contextMenu_PELMETRABeforePopup);
                    _contextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenu_PELMETRAMenuItemClicked);
                    // Setting ContextMenuStrip is what lets the standard right click open the
                    // menu.
                    ContextMenuStrip = _contextMenu;
                }
                return _contextMenu;
            }
        }

        /// <summary>
        /// Uses a menu created elsewhere (and owned there) as the label's menu instead of its own.
        /// </summary>
        public PELMETRALabelWithMenu PELMETRAAssignContextMenuStrip(PELMETRAContextMenuStrip yContextMenu)
        {
            // Unhooks the previous menu so its events no longer reach this label. A menu created
            // by PELMETRAContextMenu stays in components and is still disposed with the label.
            if (_contextMenu != null)
            {
                _contextMenu.PELMETRABeforePopup -= _contextMenu_PELMETRABeforePopup;
                _contextMenu.PELMETRAMenuItemClicked -= _contextMenu_PELMETRAMenuItemClicked;
            }
            // Precondition: yContextMenu must not be null, because the subscriptions below
            // dereference it.
            _contextMenu = yContextMenu;
            _contextMenu.PELMETRABeforePopup += new PELMETRAContextMenuBeforePopupEventHandler(_contextMenu_PELMETRABeforePopup);
            _contextMenu.PELMETRAMenuItemClicked += new PELMETRAContextMenuItemClickedEventHandler(_contextMenu_PELMETRAMenuItemClicked);
            ContextMenuStrip = _contextMenu;
            // Returns the label so calls can be chained.
            return this;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAMenuItem DefaultItem
        {
            // Reads the field rather than PELMETRAContextMenu, so asking for the default item
            // never creates a menu; the result is null while there is none.
            get { return _contextMenu == null ? null : _contextMenu.DefaultItem; }
        }

        #endregion

        #region Items

        public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath = "", PELMETRASeparator ySeparator = PELMETRASeparator.No, string yToolTipText = "")
        {
            // Invalidate redraws the arrow, which HideDropDownImageIfNoMenu may have hidden while
            // the menu was empty.
            PELMETRAMenuItem item = PELMETRAContextMenu.PELMETRAAddItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            Invalidate();
            return item;
        }

        public PELMETRAMenuItem PELMETRAAddItem(PELMETRAMenuItem yItem)
        {
            PELMETRAMenuItem item = PELMETRAContextMenu.PELMETRAAddItem(yItem);
            Invalidate();
            return item;
        }

        /// <summary>
        /// Adds the item and makes it the default item.
        /// </summary>
        public PELMETRAMenuItem PELMETRAAddDefaultItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath = "", PELMETRASeparator ySeparator = PELMETRASeparator.No, string yToolTipText = "")
        {
            PELMETRAMenuItem item = PELMETRAAddItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            PELMETRASetDefaultItem(item);
            return item;
        }

        /// <summary>
        /// Replaces the menu by the items of yMenuItem (cloned with yClone, else taken over).
        /// </summary>
        public void PELMETRASetDropDownMenu(PELMETRAMenuItem yMenuItem, bool yClone)
        {
            PELMETRAContextMenu.PELMETRAImportFromMenuItem(yMenuItem, yClone, false);
            Invalidate();
        }

        /// <summary>
        /// Shows the item in bold and takes over its text (and image) as the label's; null clears
        /// the default item.
        /// </summary>
        public virtual void PELMETRASetDefaultItem(PELMETRAMenuItem yItem)
        {
            // With null, only the menu is updated and the label keeps its text and image. An item
            // without ImageKeyPath also leaves the current image in place.
            PELMETRAContextMenu.SetDefaultItem(yItem);
            if (yItem != null)
            {
                Text = yItem.Text;
                if (!string.IsNullOrEmpty(yItem.ImageKeyPath))
                    PELMETRASetImage(yItem.ImageKeyPath);
            }
        }

        public void PELMETRASetDefaultItemByName(string yName)
        {
            // The lookup result goes to PELMETRASetDefaultItem unchecked, whereas
            // PELMETRAButtonWithMenu skips an item it did not find.
            PELMETRASetDefaultItem(PELMETRAContextMenu.PELMETRAGetItemRecursive(yName));
        }

        /// <summary>
        /// The first item whose Tag equals yTag becomes the default; no match changes nothing.
        /// </summary>
        public void PELMETRASetDefaultItemByTag(object yTag)
        {
            foreach (PELMETRAMenuItem item in PELMETRAContextMenu.PELMETRAGetItemsArray())
            {
                // The static Equals handles null on either side, so a null yTag matches the first
                // item whose Tag is null.
                if (Equals(item.Tag, yTag))
                {
                    PELMETRASetDefaultItem(item);
                    return;
                }
            }
        }

        public void PELMETRAShowDropDown()
        {
            // The point is in label coordinates: 4 px in from the left edge and at the bottom edge
            // (y = Height), so the menu opens just below the label.
            PELMETRAContextMenu.Show(this, new Point(4, Height), ToolStripDropDownDirection.Default);
        }

        #endregion

        #region Overridables

        public virtual void OnPELMETRAContextMenuBeforePopup(PELMETRAContextMenuBeforePopupEventArgs e)
        {
            // The pattern match is false when no handler is registered, so raising without
            // subscribers does nothing.
            if (Events[_eventKeyPELMETRAContextMenuBeforePopup] is PELMETRAContextMenuBeforePopupEventHandler eventDelegate)
                eventDelegate(this, e);
        }

        public virtual void OnPELMETRAContextMenuItemClicked(PELMETRAContextMenuItemClickedEventArgs e)
        {
            // The default item is set before subscribers run, so a handler already sees the
            // clicked item's text on the label.
            if (_setDefaultItemOnMenuClick && e.ClickedItem != null)
                PELMETRASetDefaultItem(e.ClickedItem);
            if (Events[_eventKeyPELMETRAContextMenuItemClicked] is PELMETRAContextMenuItemClickedEventHandler eventDelegate)
                eventDelegate(this, e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Only a left click with DropDownOnButtonClick opens the menu here; the right click is
            // handled through ContextMenuStrip.
            if ((e.Button == MouseButtons.Left) && _dropDownOnButtonClick)
            {
                PELMETRAShowDropDown();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _mouseOver = true;
            if (_useDropDownHighlight) Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouseOver = false;
            if (_useDropDownHighlight) Invalidate();
        }

        /// <summary>
        /// Draws the drop-down arrow at the right edge.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // With HideDropDownImageIfNoMenu, a missing or empty menu draws no arrow. The field is
            // read directly so that painting never creates the menu.
            if (_hideDropDownImageIfNoMenu && (_contextMenu == null || _contextMenu.Items.Count == 0))
                return;

            // Example on a 100x20 label with the standard arrow: arrowWidth 7 gives an area from x
            // 87 to 100; x = 90 and y = (20 - 4) / 2 = 8, so the triangle is (90,8), (97,8),
            // (93,12). The slim arrow uses 5 and an area 11 px wide.
            int arrowWidth = _useDropDownSlimImage ? 5 : 7;
            Rectangle area = new Rectangle(Width - arrowWidth - 6, 0, arrowWidth + 6, Height);
            if (_useDropDownHighlight && _mouseOver)
            {
                using (Brush highlight = new SolidBrush(SystemColors.ControlLight))
                    e.Graphics.FillRectangle(highlight, area);
            }
            int x = area.Left + 3;
            // Centres the triangle vertically; its height is arrowWidth / 2 + 1 pixels.
            int y = (Height - (arrowWidth / 2 + 1)) / 2;
            Point[] arrow = { new Point(x, y), new Point(x + arrowWidth, y), new Point(x + arrowWidth / 2, y + arrowWidth / 2 + 1) };
            using (Brush brush = new SolidBrush(ForeColor))
                e.Graphics.FillPolygon(brush, arrow);
        }

        #endregion

        #region Menu events

        /// <summary>
        /// Relays to the virtual method so a subclass can intercept the popup by overriding it
        /// instead of subscribing.
        /// </summary>
        private void _contextMenu_PELMETRABeforePopup(object sender, PELMETRAContextMenuBeforePopupEventArgs e)
        {
            OnPELMETRAContextMenuBeforePopup(e);
        }

        private void _contextMenu_PELMETRAMenuItemClicked(object sender, PELMETRAContextMenuItemClickedEventArgs e)
        {
            OnPELMETRAContextMenuItemClicked(e);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // Disposes the menu created by PELMETRAContextMenu; clearing the field makes a second
            // Dispose skip this step.
            if (disposing && components != null)
            {
                components.Dispose();
                components = null;
            }
            base.Dispose(disposing);
        }
    }
}
