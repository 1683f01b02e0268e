/*
 * A drop-down button whose menu holds PELMETRAMenuItem entries, with image lookup by key and an
 * optional separator placed in the owning ToolStrip. Menu-item clicks are passed on to a parent
 * PELMETRAToolStrip unless TriggerParentToolstripMenuItemClick is switched off. Lookup helpers
 * search only the direct DropDownItems, by type, name or Tag. The add helpers append plain
 * ToolStripMenuItem or separator entries to that same list.
 */
using CALNETEC.Windows.Forms.Menus;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    public class PELMETRAToolStripDropDownButton : ToolStripDropDownButton, IE2KToolStripButton
    {
        private string _textBeforeAutoStretch = "";
        private string _imageKeyName = "";
        private bool _autoStretch;
        private ToolStripSeparator _separator;

        /// <summary>
        /// Optionale Trennlinie nach oder auf der rechten Seite des Menüeintrags
        /// </summary>
        public ToolStripSeparator Separator
        {
            get { return _separator; }
            set
            {
                // Same separator handling as on the plain button: the old separator is removed and
                // disposed. The new one is inserted at this button's index in its Owner, so it
                // lands before the button.
                if (_separator != null)
                    _separator.RemoveFromParent(true);
                _separator = value;
                if (_separator != null)
                    _separator.InsertToParentBefore(this);
            }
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
                // An empty key, or missing image stores, leaves the current Image unchanged.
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
                // A snapshot of Text is taken only when switching on; switching off keeps the
                // previous snapshot.
                if (value == true)
                    _textBeforeAutoStretch = this.Text;
            }
        }

        public ToolStripSeparator PELMETRAAddSeparator()
        {
            // Named "<Name>.Separator" and placed in this button's ToolStrip, not in its drop-down
            // menu. DropDownAddSeparator is the method that adds to the menu.
            this.Separator = this.CreateSeparator();
            return this.Separator;
        }

        public PELMETRAToolStripDropDownButton(string yName, string yText, ToolStripItemDisplayStyle yDisplayStyle, string yImageKeyName, string yToolTipText)
            : this()
        {
            this.Name = yName;
            this.Text = yText;
            this.DisplayStyle = yDisplayStyle;
            ImageKeyName = yImageKeyName;
            if (yImageKeyName != "" && ImageListStatifier.HasRegisteredImageListStores)
                this.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            this.ToolTipText = yToolTipText;
        }

        public PELMETRAToolStripDropDownButton()
        { }

        protected override void Dispose(bool disposing)
        {
            // Only the reference is cleared; the separator item stays where it is and is not
            // disposed here.
            _separator = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// On by default, so drop-down clicks reach a parent PELMETRAToolStrip until this is
        /// switched off.
        /// </summary>
        private bool _triggerParentToolstripMenuItemClick = true;
        /// <summary>
        /// gibt den Item entsprechend des Name zurück. Wird kein passendes gefunden, wird Null zurück gegeben.
        /// </summary>
        public PELMETRAMenuItem this[string yName]
        {
            get { return PELMETRAGetItem(yName); }
        }
        /// <summary>
        /// gibt den Item entsprechend des Name zurück. Wird kein passendes gefunden, wird Null zurück gegeben.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItem(string yName)
        {
            // Returns null both when no item has that name and when the item found is some other
            // ToolStripItem type.
            return this.DropDownItems[yName] as PELMETRAMenuItem;
        }
        /// <summary>
        /// gibt die Items entsprechender DropDownItems zurück.
        /// </summary>
        public PELMETRAMenuItem[] PELMETRAGetItemsArray()
        {
            var _list = new List<PELMETRAMenuItem>();
            foreach (var _dropDownItem in this.DropDownItems)
            {
                // Only PELMETRAMenuItem entries are kept, in DropDownItems order; an empty array
                // comes back when none exist.
                var _item = _dropDownItem as PELMETRAMenuItem;
                if (_item != null)
                    _list.Add(_item);
            }
            return _list.ToArray();
        }
        /// <summary>
        /// Finds the first direct PELMETRAMenuItem whose Tag equals yTag; with yAvailableOnly,
        /// hidden items are skipped and the search goes on.
        /// </summary>
        public PELMETRAMenuItem PELMETRAGetItemByTag(Object yTag, bool yAvailableOnly)
        {
            foreach (var _item in PELMETRAGetItemsArray())
            {
                // Object.Equals treats two nulls as equal, so a null yTag matches the first item
                // without a Tag. With yAvailableOnly, it matches the first available one.
                if (Object.Equals(_item.Tag, yTag))
                {
                    if (!yAvailableOnly || _item.Available)
                        return _item;
                }
            }
            return null;
        }

        public ToolStripSeparator DropDownAddSeparator()
        {
            // Unnamed and appended at the end of the menu, unlike PELMETRAAddSeparator, which goes
            // into the owning ToolStrip.
            var _separator = new ToolStripSeparator();
            this.DropDownAddItem(_separator);
            return _separator;
        }

        public ToolStripItem DropDownAddItem(ToolStripItem yItem)
        {
            this.DropDownItems.Add(yItem);
            return yItem;
        }

        public ToolStripMenuItem DropDownAddItem(string yName, string yText, string yImageKeyName, string yToolTipText)
        {
            ToolStripMenuItem _item = new ToolStripMenuItem();
            _item.Name = yName;
            _item.Text = yText;
            // The image is looked up even when no image stores are registered. ImageKey is not set
            // on the item, unlike AddItem on PELMETRAToolStripButton32x32.
            if (yImageKeyName != "")
                _item.Image = ImageListStatifier.GetEnsuredImage(yImageKeyName);
            _item.ToolTipText = yToolTipText;
            this.DropDownAddItem(_item);
            return _item;
        }

        /// <summary>
        /// When TriggerParentToolstripMenuItemClick is off, the click stays inside this button and
        /// the parent PELMETRAToolStrip does not receive it.
        /// </summary>
        protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Base handling runs first and raises this button's own DropDownItemClicked; the
            // parent strip hears the click afterwards.
            base.OnDropDownItemClicked(e);
            if (_triggerParentToolstripMenuItemClick)
            {
                var _parentToolStrip = this.Parent as PELMETRAToolStrip;
                if (_parentToolStrip != null)
                    _parentToolStrip.RaiseItemClicked(e);
            }
        }

        public bool TriggerParentToolstripMenuItemClick
        {
            get { return this._triggerParentToolstripMenuItemClick; }
            set { this._triggerParentToolstripMenuItemClick = value; }
        }
    }
}
