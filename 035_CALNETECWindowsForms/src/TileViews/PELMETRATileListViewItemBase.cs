using System;

namespace CALNETEC.Windows.Forms.TileViews
{
    using ComponentModel = System.ComponentModel;
    using Drawing = System.Drawing;
    using Forms = System.Windows.Forms;
    using CALNETEC.Windows.Forms.Drawing;
    using CALNETEC.Windows.Forms.Menus;
    using CALNETEC.Common;

    /// <summary>
    /// Presents a base implementation for each item of a tile list view.
    /// </summary>
    [Serializable]
    public abstract class PELMETRATileListViewItemBase : IE2KTileListViewItem, IIDTaintedObject, IDisposable
    {
        /// <summary>
        /// This is a new ID for each instance. It is only reported while the tag does not supply
        /// its own ID (see ID).
        /// </summary>
        Guid _id = Guid.NewGuid();
        object _tag;
        /// <summary>
        /// Size.Empty (0 x 0) means "no limit" for both limits, so a limit of exactly 0 x 0 cannot
        /// be set.
        /// </summary>
        Drawing.Size _mimimumSize = Drawing.Size.Empty;
        Drawing.Size _maximumSize = Drawing.Size.Empty;

        /// <summary>
        /// Starts true so that the first GetSizeEffective call always runs OnGetSize.
        /// </summary>
        bool _resizedNeeded = true;
        Drawing.Size _contentSizeCached = Drawing.Size.Empty;
        Drawing.Size _sizeCached = Drawing.Size.Empty;
        /// <summary>
        /// Set on every DrawContents. Before the first draw it is empty, so hit tests,
        /// ClientRectangle and local mouse coordinates all use an empty rectangle at the origin.
        /// </summary>
        Drawing.Rectangle _clipRectangle = Drawing.Rectangle.Empty;

        int _topEffective;
        int _bottomEffective;

        bool _selected;
        PELMETRATileListView _parent;
        /// <summary>
        /// FallbackParentTileView is resolved when matching, so later changes to the parent's
        /// behaviour take effect without touching the item.
        /// </summary>
        PELMETRASelectionBehaviour _selectionBehaviour = PELMETRASelectionBehaviour.FallbackParentTileView;
        PELMETRASelectionRegion _selectionRegion;

        /// <summary>
        /// Creates a new instance of this class.
        /// </summary>
        public PELMETRATileListViewItemBase()
        {
        }

        /// <summary>
        /// Releases all unmanaged resource and destroys an instance of this class.
        /// </summary>
        ~PELMETRATileListViewItemBase()
        {
            Dispose();
        }

        /// <summary>
        /// Releases all unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            _tag = null;
            _parent = null;
        }

        /// <summary>
        /// Returns true if the item can be selected.
        /// </summary>
        public bool CanSelect()
        {
            return OnCanSelect();
        }

        /// <summary>
        /// Returns true if the item can be selected.
        /// </summary>
        protected virtual bool OnCanSelect()
        {
            return true;
        }

        /// <summary>
        /// Clears the contents of this item.
        /// </summary>
        /// <param name="yArea">The drawing area for the clear.</param>
        protected virtual void OnClearContents(PELMETRADrawingArea yArea)
        {
            PELMETRAGraphics.FillRectangle(yArea.Graphics, TLV.BackColor, yArea.ClipRectangle);
        }

        /// <summary>
        /// Retruns true if this item can initiate a context menu popup.
        /// </summary>
        public bool CanContextMenu()
        {
            return OnCanContextMenu();
        }

        /// <summary>
        /// Returns true if this item can initiate a context menu popup.
        /// </summary>
        protected virtual bool OnCanContextMenu()
        {
            return false;
        }

        /// <summary>
        /// Creates and returns an instance of the contextual menu to display for this item.
        /// </summary>
        public PELMETRAContextMenuStrip GetContextMenu(ComponentModel.IContainer container)
        {
            return OnGetContextMenu(container);
        }

        /// <summary>
        /// Creates and returns an instance of the contextual menu to display for this item.
        /// </summary>
        protected virtual PELMETRAContextMenuStrip OnGetContextMenu(ComponentModel.IContainer container)
        {
            return null;
        }

        /// <summary>
        /// Returns true if the specified behaviour matches this item's.
        /// </summary>
        public bool MatchSelectionBehaviour(PELMETRASelectionBehaviour yBehaviour)
        {
            return OnMatchSelectionBehaviour(yBehaviour);
        }

        /// <summary>
        /// Returns true if the specified behaviour matches this item's.
        /// </summary>
        protected virtual bool OnMatchSelectionBehaviour(PELMETRASelectionBehaviour yBehaviour)
        {
            // Fallback uses the parent's behaviour, or None when the item has no parent.
            var v = SelectionBehaviour;
            if (v == PELMETRASelectionBehaviour.FallbackParentTileView)
                v = (TLV != null) ? TLV.SelectionBehaviour : PELMETRASelectionBehaviour.None;

            // HasFlag is true only when every bit of yBehaviour is set in v. A zero-valued
            // argument always matches.
            return v.HasFlag(yBehaviour);
        }

        /// <summary>
        /// Returns true of the specified point (passed in relation to this item's internal origin) matches this item's selection
        /// region.
        /// </summary>
        public bool MatchSelectionRegion(Drawing.Point yContentLocation)
        {
            return OnMatchSelectionRegion(yContentLocation);
        }

        /// <summary>
        /// Returns true of the specified point (passed in relation to this item's internal origin) matches this item's selection
        /// region.
        /// </summary>
        protected virtual bool OnMatchSelectionRegion(Drawing.Point yContentLocation)
        {
            // Before any draw the rectangle is empty, and Contains is then false for every point,
            // including (0,0).
            return _clipRectangle.Contains(yContentLocation);
        }
        /// <summary>
        /// Converts a <see cref="Forms.MouseEventArgs"/> instance from parent (i.e. PELMETRATileListView) context to locally transformed
        /// for this list view item.
        /// </summary>
        internal Forms.MouseEventArgs GetLocalMouseEventArgs(Forms.MouseEventArgs e)
        {
            // Shifts by the clip origin so the item sees coordinates relative to its own top-left
            // corner. For example, parent point (120,45) with the clip at (100,40) becomes (20,5).
            var p = e.Location;
            p.Offset(-_clipRectangle.X, -_clipRectangle.Y);
            // Button, click count and wheel delta are copied unchanged; only the position is
            // moved.
            return new Forms.MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseMove(Forms.MouseEventArgs e)
        {
            OnMouseMove(GetLocalMouseEventArgs(e));
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseMove(Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseClick(Forms.MouseEventArgs e)
        {
            OnMouseClick(GetLocalMouseEventArgs(e));
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseClick(Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseDoubleClick(Forms.MouseEventArgs e)
        {
            OnMouseDoubleClick(GetLocalMouseEventArgs(e));
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseDoubleClick(Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseHover(EventArgs e)
        {
            // Hover carries no position, so it is forwarded without conversion.
            OnMouseHover(e);
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseHover(EventArgs e)
        {
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseUp(Forms.MouseEventArgs e)
        {
            OnMouseUp(GetLocalMouseEventArgs(e));
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseUp(Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        internal void MouseDown(Forms.MouseEventArgs e)
        {
            OnMouseDown(GetLocalMouseEventArgs(e));
        }

        /// <summary>
        /// This event is forwarded from the parent control, it should not be called elsewhere.
        /// </summary>
        protected virtual void OnMouseDown(Forms.MouseEventArgs e)
        {
        }

        /// <summary>
        /// Converts the specified screen coordinates to client coordinates for this item.
        /// </summary>
        public Drawing.Point PointToClient(Drawing.Point yScreenPoint)
        {
            // With a parent, the point is converted to the parent's content coordinates first,
            // then shifted by the clip origin, as GetLocalMouseEventArgs does.
            if (TLV != null)
            {
                var p = TLV.ContentPointToClient(yScreenPoint);
                p.Offset(-_clipRectangle.X, -_clipRectangle.Y);
                return p;
            }

            // Without a parent, this returns (0,0), which callers cannot tell apart from a real
            // point at the item's origin.
            return Drawing.Point.Empty;
        }

        /// <summary>
        /// Converts the specified client coordinates to screen coordinates for this item.
        /// </summary>
        public Drawing.Point PointToScreen(Drawing.Point yLocalPoint)
        {
            if (TLV != null)
            {
                var p = TLV.ContentPointToScreen(yLocalPoint);
                // Adds the clip origin to the parent's result, the opposite of the offset
                // subtracted in PointToClient.
                p.Offset(_clipRectangle.Location);
                return p;
            }

            return Drawing.Point.Empty;
        }
        /// <summary>
        /// Draws the contents of this item within the specified clip rectangle.
        /// </summary>
        /// <param name="g">An instance of a <see cref="Drawing.Graphics"/> object to use.</param>
        /// <param name="yClipRectangle">A <see cref="Drawing.Rectangle"/> to use.</param>
        public void DrawContents(Drawing.Graphics g, Drawing.Rectangle yClipRectangle)
        {
            // The area captures Selected, IsMouseOver and IsMouseDown when it is built, and it is
            // disposed after drawing, so overrides must not keep it.
            using (var area = new PELMETRADrawingArea(TLV, g, yClipRectangle, Selected, IsMouseOver, IsMouseDown))
            {
                // Recorded before clearing and drawing, so later hit tests and local coordinates
                // refer to the bounds last drawn.
                _clipRectangle = yClipRectangle;

                // Clearing runs first so that OnDrawContents paints over a fresh background.
                // Swapping the two calls would erase the drawn content.
                OnClearContents(area);
                OnDrawContents(area);
            }
        }

        /// <summary>
        /// Draws the contents of this item within the specified clip rectangle.
        /// </summary>
        /// <param name="yArea">The drawing area for the clear.</param>
        protected abstract void OnDrawContents(PELMETRADrawingArea yArea);

        /// <summary>
        /// Returns the host <see cref="Controls.PELMETRATileListView"/> control.
        /// </summary>
        public PELMETRATileListView TLV { get { return _parent; } }

        /// <summary>
        /// Returns this item's drawing clip rectangle.
        /// </summary>
        public Drawing.Rectangle ClipRectangle { get { return _clipRectangle; } }

        /// <summary>
        /// Returns true if this item is currently selected.
        /// </summary>
        public bool Selected { get { return _selected; } }

        /// <summary>
        /// Attempts to set the select state of this item and returns the new state.
        /// </summary>
        /// <param name="ySelected">A Boolean value indicating whether the visual state should change.</param>
        /// <param name="ySetValueOnly">A Boolean value indicating whether the only the internal state value should change.</param>
        public bool SetSelected(Boolean ySelected, bool ySetValueOnly = false)
        {
            // With a parent, and unless only the value is wanted, the parent decides whether
            // _selected changes. Without a parent, only the field is set.
            if (!ySetValueOnly && TLV != null)
            {
                TLV.PELMETRASelectItem(this, ySelected);
            }
            else
            {
                _selected = ySelected;
            }
            // Returns the field as it stands after the call, which is not necessarily ySelected.
            return _selected;
        }

        /// <summary>
        /// Returns true if the mouse cursor is over this item.
        /// </summary>
        public bool IsMouseOver { get { return OnIsMouseOver(); } }

        /// <summary>
        /// Returns true if the left mouse button is pressed.
        /// </summary>
        public bool IsMouseDown { get { return OnIsMouseDown(); } }

        /// <summary>
        /// Returns true if the mouse cursor is over this item.
        /// </summary>
        public virtual bool OnIsMouseOver()
        {
            // MousePosition is in screen coordinates. Converting it to item-local form lets it be
            // tested against ClientRectangle at the origin.
            return ClientRectangle.Contains(PointToClient(Forms.Control.MousePosition));
        }

        /// <summary>
        /// Returns true if the left mouse button is pressed.
        /// </summary>
        public virtual bool OnIsMouseDown()
        {
            // True only for the left button alone; Left pressed together with another button
            // compares unequal.
            return Forms.Control.MouseButtons == Forms.MouseButtons.Left;
        }
        /// <summary>
        /// Gets or sets a value indicates whether the item is up to date.
        /// </summary>
        public bool ResizeNeeded
        {
            get { return _resizedNeeded; }
            set { _resizedNeeded = value; }
        }

        /// <summary>
        /// The explicit interface member shares the field with the public property, so setting
        /// either one affects both.
        /// </summary>
        bool IE2KTileListViewItem.ResizeNeeded
        {
            get { return _resizedNeeded; }
            set { _resizedNeeded = value; }
        }
        /// <summary>
        /// Returns this item's unique ID.  The ID is generated automatically on each item initializing, but can be "inherited" by
        /// the tag if that object is typed to <see cref="IIDTaintedObject"/>.
        /// </summary>
        public Guid ID
        {
            get
            {
                // The tag's ID takes precedence, so ID changes whenever Tag is replaced or
                // cleared. Anything keyed on ID must allow for that.
                if (_tag is IIDTaintedObject)
                    return (_tag as IIDTaintedObject).ID;
                
                return _id;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the the selection behaviour for this item.
        /// </summary>
        [ComponentModel.DefaultValue(PELMETRASelectionBehaviour.FallbackParentTileView)]
        public PELMETRASelectionBehaviour SelectionBehaviour
        {
            get { return _selectionBehaviour; }
            set { _selectionBehaviour = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the the selection region for this item.
        /// </summary>
        [ComponentModel.DefaultValue(PELMETRASelectionRegion.ClipRectangle)]
        public PELMETRASelectionRegion SelectionRegion
        {
            get { return _selectionRegion; }
            set { _selectionRegion = value; }
        }
        /// <summary>
        /// Sets the given IE2KTileListViewItem's parent value.
        /// </summary>
        void IE2KTileListViewItem.SetParent(PELMETRATileListView yParent)
        {
            _parent = yParent;
        }

        /// <summary>
        /// Geths an instance of <see cref="IE2KTileListViewItem"/> for this object.
        /// </summary>
        public IE2KTileListViewItem IItem { get { return this; } }

        /// <summary>
        /// Instructs a given IE2KTileListViewItem to determine its size given the max size of its parent.
        /// </summary>
        Drawing.Size IE2KTileListViewItem.GetSizeEffective(Drawing.Size yContentPanelSize, Drawing.Graphics yGraphics)
        {
            // The panel size is stored on every call, even when the cached size is returned
            // unchanged.
            _contentSizeCached = yContentPanelSize;
            // Measures when flagged or when nothing is cached. If OnGetSize returns Size.Empty,
            // the item is measured again on every call.
            if (ResizeNeeded || _sizeCached == Drawing.Size.Empty)
            {
                _sizeCached = OnGetSize(yContentPanelSize, yGraphics);
                // Cleared after measuring. Setting ResizeNeeded again forces the next call to
                // re-measure.
                ResizeNeeded = false;
                // A limit counts as set unless both of its dimensions are zero. For example,
                // (0,50) still takes part in the clamp.
                if (MimimumSize != Drawing.Size.Empty && MaximumSize != Drawing.Size.Empty)
                    _sizeCached = PELMETRADrawingArea.MinMax(_sizeCached, MimimumSize, MaximumSize);
                else if (MimimumSize != Drawing.Size.Empty)
                    _sizeCached = PELMETRADrawingArea.Min(_sizeCached, MimimumSize);
                else if (MaximumSize != Drawing.Size.Empty)
                    _sizeCached = PELMETRADrawingArea.Max(_sizeCached, MaximumSize);
            }
            return _sizeCached;
        }

        /// <summary>
        /// Returns the clipRectangle set from a drawing pass
        /// </summary>
        Drawing.Rectangle IE2KTileListViewItem.ClipRectangle { get { return _clipRectangle; } }

        /// <summary>
        /// Gets or sets a generic automatically releasing tag object that can be attached to this item if needed.
        /// </summary>
        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Gets or sets the minimum size of this item.  If not specified, the minimum is calculated internally.
        /// </summary>
        public Drawing.Size MimimumSize
        {
            get { return _mimimumSize; }
            set { _mimimumSize = value; }
        }

        /// <summary>
        /// Gets or sets the maximum size of this item.  If not specified, zero height renders the item invisible.
        /// </summary>
        public Drawing.Size MaximumSize
        {
            get { return _maximumSize; }
            set { _maximumSize = value; }
        }
        /// <summary>
        /// Calculates the preferred size for this item would like to be given the available space suggested by the
        /// given  contentPanelSize. This method should be expected to be called both by and from the parent container's internals,
        /// though the code should always return a known size.  If this method determines that return would
        /// return an invalid value, it should return its last value UNLESS that value is invalid, where then a sane default should
        /// be set and returned.
        /// </summary>
        protected abstract Drawing.Size OnGetSize(Drawing.Size yContentPanelSize, Drawing.Graphics yGraphics);

        /// <summary>
        /// Instructs that item's preferred size.  If never calculated submits a value of Drawing.Size.Empty.
        /// </summary>
        public Drawing.Size Size { get { return _sizeCached; } }

        /// <summary>
        /// Returns this item's client bounds.
        /// </summary>
        public Drawing.Rectangle ClientRectangle
        {
            get
            {
                // Uses the size of the last clip rectangle placed at (0,0), matching the
                // coordinates produced by GetLocalMouseEventArgs and PointToClient.
                return new Drawing.Rectangle(new Drawing.Point(0, 0), _clipRectangle.Size);
            }
        }

        /// <summary>
        /// Returns this item's virtual bounds.
        /// </summary>
        public Drawing.Rectangle BoundsVirtual
        {
            get
            {
                // Uses the top assigned by the parent and the cached measured size, not the drawn
                // clip rectangle; X is always 0.
                return new Drawing.Rectangle(new Drawing.Point(0, _topEffective), Size);
            }
        }

        /// <summary>
        /// Only written through the interface, by the parent's layout; nothing in this class
        /// changes it.
        /// </summary>
        int IE2KTileListViewItem.TopEffective { get { return _topEffective; } set { _topEffective = value; } }

        int IE2KTileListViewItem.BottomEffective { get { return _bottomEffective; } set { _bottomEffective = value; } }

        /// <summary>
        /// Returns the item's index within the parent's collection.  Or -1 if this item has no parent.
        /// </summary>
        public int Index
        {
            get
            {
                // The index comes from the parent's collection; -1 is returned only when there is
                // no parent.
                if (TLV != null)
                    return TLV.PELMETRAGetItemIndex(this);

                return -1;
            }
        }

        /// <summary>
        /// Should be called from the public PELMETRABeforeContextMenuPopup event to allow specific item options.
        /// </summary>
        public virtual void OnPELMETRABeforePopup(ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Should be called from the public PELMETRAMenuItemClickedEventArgs event to allow specific item options.
        /// </summary>
        public virtual void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the host <see cref="Controls.PELMETRATileListView"/> control.
        /// </summary>
        public PELMETRATileListView Parent { get { return _parent; } }
    }
}
