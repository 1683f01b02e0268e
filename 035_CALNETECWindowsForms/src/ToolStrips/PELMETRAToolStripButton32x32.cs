/*
 * A tool strip button that owns a ToolStripDropDown menu of its own, opens that menu below itself
 * on click and paints the ribbon renderer's drop-down arrow at its right edge. LinkEvents
 * subscribes to the drop-down's ItemAdded, ItemRemoved and ItemClicked events. These are relayed
 * as this button's MenuItemAdded, MenuItemRemoved and MenuItemClicked events, with the button as
 * sender, and clicks are also passed on to a parent PELMETRAToolStrip. Handlers for the three
 * events live in the component's Events list under per-instance key objects. Replacing DropDown
 * moves the subscriptions from the old menu to the new one, and Dispose removes them.
 */
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public class PELMETRAToolStripButton32x32 : ToolStripButton, IE2KToolStripButton
    {
        private string _textBeforeAutoStretch = "";
        private string _imageKeyName = "";
        private bool _autoStretch;

        /// <summary>
        /// Key object for the Events list. Each instance creates its own, and only its identity
        /// matters.
        /// </summary>
        private object _eventKeyMenuItemRemoved = new object();

        public event ToolStripItemEventHandler MenuItemRemoved
        {
            add
            {
                this.Events.AddHandler(_eventKeyMenuItemRemoved, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyMenuItemRemoved, value);
            }
        }

        protected bool IsHookedMenuItemRemoved()
        {
            // True once at least one handler is subscribed; removing the last handler makes it
            // false again.
            return (this.Events[_eventKeyMenuItemRemoved] != null);
        }

        private void RaiseMenuItemRemoved(Object ySender, ToolStripItemEventArgs yArgs)
        {
            // Handlers added under one key are combined into a single delegate, so this one call
            // reaches each subscriber in turn.
            ToolStripItemEventHandler _handler = this.Events[_eventKeyMenuItemRemoved] as ToolStripItemEventHandler;
            if (_handler != null)
                _handler(ySender, yArgs);
        }

        private object _eventKeyMenuItemAdded = new object();

        public event ToolStripItemEventHandler MenuItemAdded
        {
            add
            {
                this.Events.AddHandler(_eventKeyMenuItemAdded, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyMenuItemAdded, value);
            }
        }

        protected bool IsHookedMenuItemAdded()
        {
            return (this.Events[_eventKeyMenuItemAdded] != null);
        }

        private void RaiseMenuItemAdded(Object ySender, ToolStripItemEventArgs yArgs)
        {
            ToolStripItemEventHandler _handler = this.Events[_eventKeyMenuItemAdded] as ToolStripItemEventHandler;
            if (_handler != null)
                _handler(ySender, yArgs);
        }

        private object _eventKeyMenuItemClicked = new object();

        public event ToolStripItemClickedEventHandler MenuItemClicked
        {
            add
            {
                this.Events.AddHandler(_eventKeyMenuItemClicked, value);
            }
            remove
            {
                this.Events.RemoveHandler(_eventKeyMenuItemClicked, value);
            }
        }

        protected bool IsHookedMenuItemClicked()
        {
            return (this.Events[_eventKeyMenuItemClicked] != null);
        }

        private void RaiseMenuItemClicked(Object ySender, ToolStripItemClickedEventArgs yArgs)
        {
            ToolStripItemClickedEventHandler _handler = this.Events[_eventKeyMenuItemClicked] as ToolStripItemClickedEventHandler;
            if (_handler != null)
                _handler(ySender, yArgs);
        }

        public string ImageKeyName
        {
            get
            {
                return _imageKeyName;
            }
            set
            {
                _imageKeyName = value;
                if (_imageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
                    this.Image = ImageListStatifier.GetEnsuredImage(_imageKeyName);
            }
        }

        public string TextBeforeAutoStretch
        {
            get
            {
                return _textBeforeAutoStretch;
            }
        }

        public bool AutoStretch
        {
            get
            {
                return _autoStretch;
            }
            set
            {
                _autoStretch = value;
                if (value == true)
                    _textBeforeAutoStretch = this.Text;
            }
        }
        /// <summary>
        /// Initialised at the field declaration, which runs before the constructor body, so
        /// LinkEvents in the constructor already finds a menu to subscribe to.
        /// </summary>
        private ToolStripDropDown _dropDown = new ToolStripDropDown();

        public ToolStripDropDown DropDown
        {
            get { return this._dropDown; }
            set
            {
                // Subscriptions are removed from the old menu first, so it no longer relays to
                // this button, and are then added to the new one.
                UnLinkEvents();
                _dropDown = value;
                LinkEvents();
            }
        }

        public ToolStripItemCollection DropDownItems
        {
            // Reads straight through to whichever drop-down is current, so replacing DropDown
            // changes the list this returns.
            get { return this._dropDown.Items; }
        }

        public PELMETRAToolStripButton32x32()
        {
            LinkEvents();
        }


        private void LinkEvents()
        {
            // A null drop-down is skipped here and in UnLinkEvents.
            if (_dropDown != null)
            {
                _dropDown.ItemClicked += new ToolStripItemClickedEventHandler(_dropDown_ItemClicked);
                _dropDown.Opening += new CancelEventHandler(_dropDown_Opening);
                _dropDown.Opened += new EventHandler(_dropDown_Opened);
                _dropDown.ItemAdded += new ToolStripItemEventHandler(_dropDown_ItemAdded);
                _dropDown.ItemRemoved += new ToolStripItemEventHandler(_dropDown_ItemRemoved);
            }
        }

        private void UnLinkEvents()
        {
            if (_dropDown != null)
            {
                // Removing a freshly created delegate works because delegates compare equal by
                // target and method. The handlers added in LinkEvents are therefore the ones
                // detached.
                _dropDown.ItemClicked -= new ToolStripItemClickedEventHandler(_dropDown_ItemClicked);
                _dropDown.Opening -= new CancelEventHandler(_dropDown_Opening);
                _dropDown.Opened -= new EventHandler(_dropDown_Opened);
                _dropDown.ItemAdded -= new ToolStripItemEventHandler(_dropDown_ItemAdded);
                _dropDown.ItemRemoved -= new ToolStripItemEventHandler(_dropDown_ItemRemoved);
            }
        }


        protected override void Dispose(bool disposing)
        {
            // Detaches from the drop-down so it no longer calls into this disposed button; the
            // drop-down itself is not disposed here.
            UnLinkEvents();
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The arrow is drawn only when the renderer supplies an image.
            if (Ribbons.PELMETRARibbonRenderer.DropDownArrowImage != null)
            {
                Rectangle _rectangle = new Rectangle();
                // The arrow's left edge sits 3 pixels to the right of flush-right, so its last 3
                // columns reach past Width. For example, Width 40 and an arrow 8 pixels wide give
                // X = 35.
                _rectangle.X = (int)this.Width - Ribbons.PELMETRARibbonRenderer.DropDownArrowImage.Width + 3;
                // Centred vertically with integer division. Height 32 and an arrow 8 high give Y =
                // 12, and Height 33 with the same arrow also gives 12.
                _rectangle.Y = (int)(this.Height - Ribbons.PELMETRARibbonRenderer.DropDownArrowImage.Height) / 2;
                _rectangle.Width = Ribbons.PELMETRARibbonRenderer.DropDownArrowImage.Width;
                _rectangle.Height = Ribbons.PELMETRARibbonRenderer.DropDownArrowImage.Height;
                e.Graphics.DrawImageUnscaledAndClipped(Ribbons.PELMETRARibbonRenderer.DropDownArrowImage, _rectangle);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The button stays checked after the menu opens; nothing in this class unchecks it.
            this.Checked = true;
            // The point is in the Parent's coordinates, at the button's bottom-left corner. For
            // example, Bounds at (100, 4) with Height 32 open the menu at (100, 36).
            this.DropDown.Show(this.Parent, new Point(this.Bounds.X, this.Bounds.Y + this.Height));
        }

        /// <summary>
        /// These three handlers route the drop-down's events through the virtual On methods below,
        /// so subclasses can intercept them before the public events fire.
        /// </summary>
        private void _dropDown_ItemRemoved(object sender, ToolStripItemEventArgs e)
        {
            this.OnMenuItemRemoved(e);
        }

        private void _dropDown_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            this.OnMenuItemAdded(e);
        }

        private void _dropDown_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            this.OnMenuItemClicked(e);
        }


        private void _dropDown_Opened(object sender, EventArgs e)
        {
        }

        private void _dropDown_Opening(object sender, CancelEventArgs e)
        {
        }


        #region ItemClicked
        /// <summary>
        /// Raised on this button first, then forwarded as an ItemClicked of a parent
        /// PELMETRAToolStrip.
        /// </summary>
        protected virtual void OnMenuItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Only clicks are forwarded to the parent strip; added and removed items raise events
            // on this button alone.
            this.RaiseMenuItemClicked(this, e);
            var _parentToolStrip = this.Parent as PELMETRAToolStrip;
            if (_parentToolStrip != null)
                _parentToolStrip.RaiseItemClicked(e);
        }
        #endregion

        #region ItemAdded

        /// <summary>
        /// The base version only raises MenuItemAdded with this button as sender, so a subclass
        /// that overrides it without calling base silences that event.
        /// </summary>
        protected virtual void OnMenuItemAdded(ToolStripItemEventArgs e)
        {
            this.RaiseMenuItemAdded(this, e);
        }

        #endregion

        #region ItemRemoves

        protected virtual void OnMenuItemRemoved(ToolStripItemEventArgs e)
        {
            this.RaiseMenuItemRemoved(this, e);
        }


        #endregion

        public PELMETRAMenuItem PELMETRAAddItem(string yName, string yText, Shortcut yShortcut, string yImageKeyPath, PELMETRASeparator ySeparator, string yToolTipText)
        {
            // Items built here never toggle their own check state on click, and they show both
            // image and text.
            PELMETRAMenuItem _item = new PELMETRAMenuItem(yName, yText, yShortcut, yImageKeyPath, ySeparator, yToolTipText);
            _item.CheckOnClick = false;
            _item.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
            this.AddItem(_item);
            return _item;
        }

        /// <summary>
        /// The image key goes to the new item, which gets its image from it; this button keeps its
        /// own ImageKeyName and image. The item image is looked up even with no registered stores.
        /// </summary>
        public ToolStripMenuItem AddItem( string yName, string yText, string yImageKeyName, string yToolTipText)
        {
            ToolStripMenuItem _item = new ToolStripMenuItem();
            _item.Name = yName;
            _item.Text = yText;
            _item.ImageKey = yImageKeyName;
            if (yImageKeyName != "")
                _item.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            _item.ToolTipText = yToolTipText;
            this.AddItem(_item);
            return _item;
        }
        public ToolStripItem AddItem(ToolStripItem yItem)
        {
            // Appends at the end of the menu. The drop-down's ItemAdded then fires, and this
            // button relays it as MenuItemAdded.
            this.DropDownItems.Add(yItem);
            return yItem;
        }
        /// <summary>
        /// Gibt den Item entsprechend des Name zurück. Wird kein passendes gefunden, wird Null zurück gegeben.
        /// </summary>
        public PELMETRAMenuItem this[string yName]
        {
            get { return PELMETRAGetItem(yName); }
        }
        /// <summary>
        /// Gibt den Item entsprechend des Name zurück. Wird kein passendes gefunden, wird Null zurück gegeben.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItem(string yName)
        {
            // Look-up by Name; null when nothing is found or the item is not a PELMETRAMenuItem.
            return this.DropDownItems[yName] as PELMETRAMenuItem;
        }
        /// <summary>
        /// Retrunes are items only of DropDownItem's, but not of nested sub items.
        /// </summary>
        public PELMETRAMenuItem[] PELMETRAGetItemsArray()
        {
            var _list = new List<PELMETRAMenuItem>();
            foreach (var _dropDownItem in this.DropDownItems)
            {
                // Other item types, such as separators or plain ToolStripMenuItems, are skipped.
                // The order follows DropDownItems, and an empty array comes back when nothing
                // matches.
                var _item = _dropDownItem as PELMETRAMenuItem;
                if (_item != null)
                    _list.Add(_item);
            }
            return _list.ToArray();
        }
        public void CheckAllItems()
        {
            // Only direct children of type ToolStripMenuItem, subclasses included, are changed;
            // separators and other item types are passed over.
            foreach (var _dropDownItem in this.DropDownItems)
            {
                var _item = _dropDownItem as ToolStripMenuItem;
                if (_item != null)
                    _item.Checked = true;
            }
        }

        public void UnCheckAllItems()
        {
            // Same filter as CheckAllItems, setting Checked to false instead.
            foreach (var _dropDownItem in this.DropDownItems)
            {
                var _item = _dropDownItem as ToolStripMenuItem;
                if (_item != null)
                    _item.Checked = false;
            }
        }


    }
}
