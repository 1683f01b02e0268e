/*
 * Extends PELMETRAPanel into a panel that can be selected, coloured by mouse state, dragged with
 * the left button and dotted with clickable hot spots. The mouse overrides keep three flags (over,
 * down, moving) and, with the selected flag, feed them to OnShowMouseState, which picks the fore
 * and back colours from five colour pairs. A hot-spot collection is created only when HotSpots is
 * first read. From then on, each mouse override offers the event to that collection first, and a
 * captured event skips the panel's own handling and the base event. The collection's own events
 * come back through virtual On methods and are raised again with the panel as sender. Events are
 * kept in the component's Events list under private object keys.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Drawing;
using CALNETEC.Windows.Forms.UIEditors;

#endregion

#region Namespace

namespace CALNETEC.Windows.Forms.Panels {
    #region PELMETRAPanelSelectable

    public class PELMETRAPanelSelectable : PELMETRAPanel, IE2KGUILayoutSetAwareControl {

        #region Instance Members

        /// <summary>
        /// Mouse-state flags written only by the mouse overrides and read by OnShowMouseState.
        /// </summary>
        bool _isMouseOver;
        bool _isMouseDown;
        bool _selected;

        /// <summary>
        /// Backing fields for the two feature switches; InitializePreRequisites sets them from the
        /// overridable defaults.
        /// </summary>
        bool _enableBringToFrontOnMouseDown;
        bool _enableMouseMoving;

        bool _isMouseMoving;
        /// <summary>
        /// Stays null until HotSpots is read; every mouse, paint and dispose path checks for null,
        /// so those paths never create the collection themselves.
        /// </summary>
        protected PELMETRADrawingHotSpotCollection _hotSpots;

        private Color _borderColor = SystemColors.ControlDark;

        #endregion

        #region Event Member

        /// <summary>
        /// Each event has its own object key in the component's Events list, so a handler list
        /// exists only once someone subscribes.
        /// </summary>
        private Object _eventKeySelectionChanged = new Object();
        [Category("PELMETRAPanel")]
        public event PELMETRABoolSelectedEventHandler SelectionChanged {
            add { Events.AddHandler(_eventKeySelectionChanged, value); }
            remove { Events.RemoveHandler(_eventKeySelectionChanged, value); }
        }

        /// <summary>
        /// True when at least one handler is attached; derived classes can use it to avoid building
        /// event arguments no one will receive.
        /// </summary>
        protected Boolean IsHookedSelectionChanged() {
            return (Events[_eventKeySelectionChanged] != null);
        }

        /// <summary>
        /// The handler is read from the Events list at raise time; with no subscribers the lookup
        /// yields null and nothing is called.
        /// </summary>
        private void RaiseSelectionChanged(Object ySender, PELMETRABoolSelectedEventArgs yArgs) {
            PELMETRABoolSelectedEventHandler eh = (PELMETRABoolSelectedEventHandler)Events[_eventKeySelectionChanged];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        /// <summary>
        /// This event and the four hot-spot events below follow the same key, add/remove, IsHooked
        /// and Raise pattern as SelectionChanged.
        /// </summary>
        private Object _eventKeyHotSpotMouseDoubleClick = new Object();
        [Category("PELMETRAHotSpots")]
        public event PELMETRADrawingHotSpotEventHandler HotSpotMouseDoubleClick {
            add {
                Events.AddHandler(_eventKeyHotSpotMouseDoubleClick, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyHotSpotMouseDoubleClick, value);
            }
        }
        protected Boolean IsHookedHotSpotMouseDoubleClick() {
            return (Events[_eventKeyHotSpotMouseDoubleClick] != null);
        }
        private void RaiseHotSpotMouseDoubleClick(Object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
            PELMETRADrawingHotSpotEventHandler eh = (PELMETRADrawingHotSpotEventHandler)Events[_eventKeyHotSpotMouseDoubleClick];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        private Object _eventKeyHotSpotMouseClick = new Object();
        [Category("PELMETRAHotSpots")]
        public event PELMETRADrawingHotSpotEventHandler HotSpotMouseClick {
            add {
                Events.AddHandler(_eventKeyHotSpotMouseClick, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyHotSpotMouseClick, value);
            }
        }
        protected Boolean IsHookedHotSpotMouseClick() {
            return (Events[_eventKeyHotSpotMouseClick] != null);
        }
        private void RaiseHotSpotMouseClick(Object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
            PELMETRADrawingHotSpotEventHandler eh = (PELMETRADrawingHotSpotEventHandler)Events[_eventKeyHotSpotMouseClick];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        private Object _eventKeyHotSpotMouseUp = new Object();
        [Category("PELMETRAHotSpots")]
        public event PELMETRADrawingHotSpotEventHandler HotSpotMouseUp {
            add {
                Events.AddHandler(_eventKeyHotSpotMouseUp, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyHotSpotMouseUp, value);
            }
        }
        protected Boolean IsHookedHotSpotMouseUp() {
            return (Events[_eventKeyHotSpotMouseUp] != null);
        }
        private void RaiseHotSpotMouseUp(Object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
            PELMETRADrawingHotSpotEventHandler eh = (PELMETRADrawingHotSpotEventHandler)Events[_eventKeyHotSpotMouseUp];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        private Object _eventKeyHotSpotMouseDown = new Object();
        [Category("PELMETRAHotSpots")]
        public event PELMETRADrawingHotSpotEventHandler HotSpotMouseDown {
            add {
                Events.AddHandler(_eventKeyHotSpotMouseDown, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyHotSpotMouseDown, value);
            }
        }
        protected Boolean IsHookedHotSpotMouseDown() {
            return (Events[_eventKeyHotSpotMouseDown] != null);
        }
        private void RaiseHotSpotMouseDown(Object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
            PELMETRADrawingHotSpotEventHandler eh = (PELMETRADrawingHotSpotEventHandler)Events[_eventKeyHotSpotMouseDown];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        private Object _eventKeyHotSpotMouseMove = new Object();
        [Category("PELMETRAHotSpots")]
        public event PELMETRADrawingHotSpotEventHandler HotSpotMouseMove {
            add {
                Events.AddHandler(_eventKeyHotSpotMouseMove, value);
            }
            remove {
                Events.RemoveHandler(_eventKeyHotSpotMouseMove, value);
            }
        }
        protected Boolean IsHookedHotSpotMouseMove() {
            return (Events[_eventKeyHotSpotMouseMove] != null);
        }
        private void RaiseHotSpotMouseMove(Object ySender, PELMETRADrawingHotSpotEventArgs yArgs) {
            PELMETRADrawingHotSpotEventHandler eh = (PELMETRADrawingHotSpotEventHandler)Events[_eventKeyHotSpotMouseMove];
            if (eh != null) {
                eh(ySender, yArgs);
            }
        }

        #endregion

        #region Explicit Member

        /// <summary>
        /// If InvokeOnlyIfRequired reports that it ran the lambda, this method has already
        /// re-entered through it and done the work, so the early return stops the layout being
        /// applied twice; otherwise the virtual hook runs directly on this call.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
            bool yDidAction;
            yDidAction = this.InvokeOnlyIfRequired(() => {
                PELMETRAApplyGUILayoutSet(yRefreshType);
            });
            if (yDidAction) return;

            OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// Empty hook; the base panel does nothing for any refresh type, so derived classes supply
        /// the behaviour.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType) {
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public PELMETRADrawingHotSpotCollection HotSpots {
            // Lazy creation: the collection gets the CreateControlJIT layout set and the five
            // forwarding handlers only here, once, so each collection event reaches the panel
            // exactly once.
            get {
                if (_hotSpots == null) {
                    _hotSpots = new PELMETRADrawingHotSpotCollection(this);
                    _hotSpots.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.CreateControlJIT);
                    _hotSpots.HotSpotMouseDoubleClick += new PELMETRADrawingHotSpotEventHandler(_hotSpots_HotSpotMouseDoubleClick);
                    _hotSpots.HotSpotMouseClick += new PELMETRADrawingHotSpotEventHandler(_hotSpots_HotSpotMouseClick);
                    _hotSpots.HotSpotMouseDown += new PELMETRADrawingHotSpotEventHandler(_hotSpots_HotSpotMouseDown);
                    _hotSpots.HotSpotMouseUp += new PELMETRADrawingHotSpotEventHandler(_hotSpots_HotSpotMouseUp);
                    _hotSpots.HotSpotMouseMove += new PELMETRADrawingHotSpotEventHandler(_hotSpots_HotSpotMouseMove);
                }
                return _hotSpots;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reading HotSpots creates the collection on first use; the returned value is whatever the
        /// collection's AddHotSpot returns for the new hot spot.
        /// </summary>
        public PELMETRADrawingHotSpot AddHotSpot(string yName, Rectangle yBounds, string yImageKeyName, string yImageKeyNameOver) {
            PELMETRADrawingHotSpot newHotSpot = new PELMETRADrawingHotSpot(yName, yBounds, yImageKeyName, yImageKeyNameOver);
            return( this.HotSpots.AddHotSpot(newHotSpot));
        }

        /// <summary>
        /// Collection event to virtual On method to Raise: subscribers to the panel's events
        /// receive the panel, not the collection, as sender.
        /// </summary>
        void _hotSpots_HotSpotMouseMove(object sender, PELMETRADrawingHotSpotEventArgs e) {
            this.OnPELMETRAHotSpotMouseMove(e);
        }

        void _hotSpots_HotSpotMouseDown(object sender, PELMETRADrawingHotSpotEventArgs e) {
            this.OnPELMETRAHotSpotMouseDown(e);
        }

        void _hotSpots_HotSpotMouseUp(object sender, PELMETRADrawingHotSpotEventArgs e) {
            this.OnPELMETRAHotSpotMouseUp(e);
        }

        void _hotSpots_HotSpotMouseClick(object sender, PELMETRADrawingHotSpotEventArgs e) {
            this.OnPELMETRAHotSpotMouseClick(e);
        }

        void _hotSpots_HotSpotMouseDoubleClick(object sender, PELMETRADrawingHotSpotEventArgs e) {
            this.OnPELMETRAHotSpotMouseDoubleClick(e);
        }

        protected virtual void OnPELMETRAHotSpotMouseDoubleClick(PELMETRADrawingHotSpotEventArgs e) {
            this.RaiseHotSpotMouseDoubleClick(this, e);
        }

        protected virtual void OnPELMETRAHotSpotMouseClick(PELMETRADrawingHotSpotEventArgs e) {
            this.RaiseHotSpotMouseClick(this, e);
        }

        protected virtual void OnPELMETRAHotSpotMouseDown(PELMETRADrawingHotSpotEventArgs e) {
            this.RaiseHotSpotMouseDown(this, e);
        }

        protected virtual void OnPELMETRAHotSpotMouseUp(PELMETRADrawingHotSpotEventArgs e) {
            this.RaiseHotSpotMouseUp(this, e);
        }

        protected virtual void OnPELMETRAHotSpotMouseMove(PELMETRADrawingHotSpotEventArgs e) {
            this.RaiseHotSpotMouseMove(this, e);
        }

        #endregion

        #region Defaults

        /// <summary>
        /// These defaults serve three places: InitializePreRequisites, the ShouldSerialize checks
        /// and the Reset methods. Overriding one changes the starting value and what the designer
        /// treats as default together.
        /// </summary>
        protected virtual Boolean GetDefaultEnableMouseHighLighting() {
            return (true);
        }

        protected virtual Boolean GetDefaultEnableMouseMoving() {
            return (false);
        }

        protected virtual Boolean GetDefaultEnableBringToFrontOnMouseDown() {
            return (false);
        }

        #endregion

        #region Initializations

        /// <summary>
        /// Base preparation runs first; then the three switches are set through their properties
        /// from the virtual defaults.
        /// </summary>
        protected override void InitializePreRequisites() {
            base.InitializePreRequisites();

            this.EnableMouseHighLighting = GetDefaultEnableMouseHighLighting();
            this.EnableMouseMoving = GetDefaultEnableMouseMoving();
            this.EnableBringToFrontOnMouseDown = GetDefaultEnableBringToFrontOnMouseDown();
        }

        #endregion

        #region (De)Constructors

        /// <summary>
        /// Because OnPELMETRAApplyGUILayoutSet is virtual, an override in a derived class runs here
        /// before that class's own constructor body has run.
        /// </summary>
        public PELMETRAPanelSelectable() {
            if (CALNETECRunMode.Active) {
                this.PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
            }
        }

        /// <summary>
        /// The collection is disposed and then set to null on both the disposing and the finalizing
        /// path, so later null checks skip it. The base class is disposed last.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (_hotSpots != null) {
                _hotSpots.Dispose();
            }
            _hotSpots = null;
            base.Dispose(disposing); // Important
        }

        #endregion

        #region Mouse Features

        /// <summary>
        /// The initial true is overwritten by InitializePreRequisites with
        /// GetDefaultEnableMouseHighLighting.
        /// </summary>
        private Boolean _enableMouseHighLighting = true;

        /// <summary>
        /// Controls only whether the hover and mouse-down colours are used; setting it does not
        /// recolour at once, so the change shows at the next call to OnShowMouseState.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAPanel")]
        public Boolean EnableMouseHighLighting {
            get {
                return _enableMouseHighLighting;
            }
            set {
                _enableMouseHighLighting = value;
            }
        }

        /// <summary>
        /// Serialized only when it differs from the current virtual default, not from a fixed
        /// constant.
        /// </summary>
        private Boolean ShouldSerializeEnableMouseHighLighting() {
            return (this.EnableMouseHighLighting != this.GetDefaultEnableMouseHighLighting());
        }

        private void ResetEnableMouseHighLighting() {
            this.EnableMouseHighLighting = this.GetDefaultEnableMouseHighLighting();
        }

        /// <summary>
        /// Turns dragging on or off: OnMouseDown records the start positions and OnMouseMove moves
        /// the panel only while this is true.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAPanel")]
        public Boolean EnableMouseMoving {
            get {
                return _enableMouseMoving;
            }
            set {
                _enableMouseMoving = value;
            }
        }

        private Boolean ShouldSerializeEnableMouseMoving() {
            return (this.EnableMouseMoving != this.GetDefaultEnableMouseMoving());
        }

        private void ResetEnableMouseMoving() {
            this.EnableMouseMoving = this.GetDefaultEnableMouseMoving();
        }

        /// <summary>
        /// When true, OnMouseDown brings the panel in front of its siblings before the base
        /// MouseDown event is raised.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAPanel")]
        public Boolean EnableBringToFrontOnMouseDown {
            get {
                return _enableBringToFrontOnMouseDown;
            }
            set {
                _enableBringToFrontOnMouseDown = value;
            }
        }

        private Boolean ShouldSerializeEnableBringToFrontOnMouseDown() {
            return (this.EnableBringToFrontOnMouseDown != this.GetDefaultEnableBringToFrontOnMouseDown());
        }

        private void ResetEnableBringToFrontOnMouseDown() {
            this.EnableBringToFrontOnMouseDown = this.GetDefaultEnableBringToFrontOnMouseDown();
        }

        /// <summary>
        /// Read-only views of the mouse flags; they are hidden from the designer and never
        /// serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean IsMouseOver {
            get {
                return (_isMouseOver);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean IsMouseDown {
            get {
                return (_isMouseDown);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean IsMouseMoving {
            get {
                return (_isMouseMoving);
            }
        }

        /// <summary>
        /// Assigning the property always recolours and always raises SelectionChanged, even when
        /// the value is unchanged; the event arguments then carry false for the change.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean Selected {
            get {
                return (_selected);
            }
            set {
                this.PELMETRASetSelected(value, true, true);
            }
        }

        /// <summary>
        /// Returns whether the value actually changed. Example: _selected is true and
        /// PELMETRASetSelected(true) is called with its defaults. It returns false, recolours, and
        /// raises no event, because yFireEvent defaults to false, unlike the Selected setter.
        /// </summary>
        public Boolean PELMETRASetSelected(Boolean ySelected, Boolean yShowMouseState = true, Boolean yFireEvent = false) {

            Boolean returns = (_selected != ySelected);
            _selected = ySelected;

            if (yShowMouseState) {
                OnShowMouseState();
            }

            if (yFireEvent) {
                OnSelectionChanged(new PELMETRABoolSelectedEventArgs(_selected, returns));
            }

            return returns;
        }

        protected virtual void OnSelectionChanged(PELMETRABoolSelectedEventArgs e) {
            this.RaiseSelectionChanged(this, e);
        }

        /// <summary>
        /// Assigning NormalColor already recolours through OnShowMouseState; ApplyToControl is then
        /// called on the new pair with this panel as target.
        /// </summary>
        public void PELMETRAApplyToMeAndMyNormalColor(PELMETRAColorPair yNormalColor) {
            this.NormalColor = yNormalColor;
            this.NormalColor.ApplyToControl(this);
        }

        /// <summary>
        /// All five pairs start Empty. OnShowMouseState skips empty parts of the mouse-down and
        /// mouse-over pairs but assigns the selected pairs without checking. An empty normal pair
        /// falls back to the parent's colours.
        /// </summary>
        private PELMETRAColorPair _normalColor = PELMETRAColorPair.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair NormalColor {
            get {
                return _normalColor;
            }
            set {
                _normalColor = value;
                OnShowMouseState();
            }
        }

        private PELMETRAColorPair _mouseOverColor = PELMETRAColorPair.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair MouseOverColor {
            get {
                return _mouseOverColor;
            }
            set {
                _mouseOverColor = value;
                OnShowMouseState();
            }
        }

        private PELMETRAColorPair _mouseDownColor = PELMETRAColorPair.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair MouseDownColor {
            get {
                return _mouseDownColor;
            }
            set {
                _mouseDownColor = value;
                OnShowMouseState();
            }
        }

        private PELMETRAColorPair _selectedColor = PELMETRAColorPair.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair SelectedColor {
            get {
                return _selectedColor;
            }
            set {
                _selectedColor = value;
                OnShowMouseState();
            }
        }

        private PELMETRAColorPair _selectedOverColor = PELMETRAColorPair.Empty;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAColorPair SelectedOverColor {
            get {
                return _selectedOverColor;
            }
            set {
                _selectedOverColor = value;
                OnShowMouseState();
            }
        }

        /// <summary>
        /// When the hot-spot collection captures the click, base.OnMouseClick is skipped and the
        /// panel's MouseClick subscribers never see it.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e) {
            if (_hotSpots != null) {
                if (this._hotSpots.CapturesMouseClick(e)) {
                    return;
                }
            }
            base.OnMouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e) {
            if (_hotSpots != null) {
                if (this._hotSpots.CapturesMouseDoubleClick(e)) {
                    return;
                }
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Draws every hot spot onto the given Graphics, but only once the collection exists.
        /// </summary>
        protected virtual void OnAfterPaintBackground(PaintEventArgs e) {
            if (_hotSpots != null) {
                _hotSpots.ShowAllHotSpots(e.Graphics, null);
            }
        }

        /// <summary>
        /// Enter carries no button information, so the global button state is read. Entering with
        /// the left button held selects the mouse-down colours.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            _isMouseOver = true;
            _isMouseDown = this.IsLeftButtonDown();
            _isMouseMoving = false;
            OnShowMouseState();
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Any drag state is cleared when the pointer leaves, and the button is read globally as on
        /// enter.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e) {
            _isMouseOver = false;
            _isMouseDown = this.IsLeftButtonDown();
            _isMouseMoving = false;
            OnShowMouseState();
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// _lastPosition is the client point of the press that starts a drag. _moveStartPosition is
        /// the panel's Location at that press, kept for RestoreMoveStartPosition.
        /// </summary>
        Point _lastPosition = Point.Empty;
        Point _moveStartPosition = Point.Empty;

        /// <summary>
        /// Order: hot spots may capture first, then drag positions are recorded, then state is
        /// recoloured, then the panel may be raised, and last the base event fires.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {

            if (_hotSpots != null) {
                if (this._hotSpots.CapturesMouseDown(e)) {
                    return;
                }
            }

            if (this.EnableMouseMoving) {
                _lastPosition = e.Location;
                _moveStartPosition = this.Location;
            }

            _isMouseOver = true;
            _isMouseDown = this.IsLeftButtonDown();
            _isMouseMoving = false;
            OnShowMouseState();

            if (this.EnableBringToFrontOnMouseDown) {
                this.BringToFront();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A release clears _isMouseOver even while the pointer is still inside. Nothing in
        /// OnMouseMove sets it again, so hover colours return only at the next enter or press.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) {

            if (_hotSpots != null) {
                if (this._hotSpots.CapturesMouseUp(e)) {
                    return;
                }
            }

            _isMouseOver = false;
            _isMouseDown = this.IsLeftButtonDown();
            _isMouseMoving = false;
            OnShowMouseState();

            base.OnMouseUp(e);
        }

        /// <summary>
        /// The panel moves by the pointer's offset from the press point. Example: pressed at client
        /// (10,5), a move arrives at (14,5); Left grows by 4 and the pointer is back at client
        /// (10,5). A captured move skips this step.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {

            if (_hotSpots != null) {
                if (this._hotSpots.CapturesMouseMove(e)) {
                    return;
                }
            }

            if (this.EnableMouseMoving) {
                if (this.IsLeftButtonDown(e)) {
                    _isMouseMoving = true;
                    this.Cursor = Cursors.SizeAll;
                    this.Left = this.Left + e.X - _lastPosition.X;
                    this.Top = this.Top + e.Y - _lastPosition.Y;
                }
                else {
                    _isMouseMoving = false;
                    this.Cursor = Cursors.Default;
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Returns the panel to where the last drag-enabled press found it; before any such press
        /// this is Point.Empty.
        /// </summary>
        public void RestoreMoveStartPosition() {
            this.Location = _moveStartPosition;
        }

        private Boolean ContainsMouse() {
            if (this.Parent != null) {
                return (this.Bounds.Contains(Parent.PointToClient(Control.MousePosition)));
            }
            else {
                return (false);
            }
        }

        private Boolean ContainsMouse(MouseEventArgs e) {
            return (this.Bounds.Contains(e.Location));
        }

        /// <summary>
        /// The overload without arguments reads the global button state for events without button
        /// data; the other reads the event's own Button flags.
        /// </summary>
        private Boolean IsLeftButtonDown() {
            return (Control.MouseButtons.HasFlag(MouseButtons.Left));
        }

        private Boolean IsLeftButtonDown(MouseEventArgs e) {
            return (e.Button.HasFlag(MouseButtons.Left));
        }

        private Boolean IsControlOrShift() {
            return (Control.ModifierKeys == Keys.Shift || Control.ModifierKeys == Keys.Control);
        }

        /// <summary>
        /// Decision order: hover with highlighting on first; then mouse-down over selected over
        /// plain hover. Otherwise selected, then the normal pair, then the parent's colours.
        /// Example: hovered, not pressed, selected gives both SelectedOverColor parts, empty or
        /// not.
        /// </summary>
        protected virtual void OnShowMouseState() {

            if (_isMouseOver && _enableMouseHighLighting) {
                if (_isMouseDown) {
                    if (_mouseDownColor.ForeColor != Color.Empty) {
                        this.ForeColor = _mouseDownColor.ForeColor;
                    }
                    if (_mouseDownColor.BackColor != Color.Empty) {
                        this.BackColor = _mouseDownColor.BackColor;
                    }
                }
                else {
                    if (_selected) {
                        this.ForeColor = _selectedOverColor.ForeColor;
                        this.BackColor = _selectedOverColor.BackColor;
                    }
                    else {
                        if (_mouseOverColor.ForeColor != Color.Empty) {
                            this.ForeColor = _mouseOverColor.ForeColor;
                        }
                        if (_mouseOverColor.BackColor != Color.Empty) {
                            this.BackColor = _mouseOverColor.BackColor;
                        }
                    }
                }
            }
            else {
                if (_selected) {
                    this.ForeColor = _selectedColor.ForeColor;
                    this.BackColor = _selectedColor.BackColor;
                }
                else {
                    if (_normalColor.IsEmpty) {
                        if (this.Parent != null) {
                            this.ForeColor = Parent.ForeColor;
                            this.BackColor = Parent.BackColor;
                        }
                    }
                    else {
                        this.ForeColor = _normalColor.ForeColor;
                        this.BackColor = _normalColor.BackColor;
                    }
                }
            }

            // After any colour change, the hot spots are redrawn with a null argument, so their
            // state follows the panel's.
            if (_hotSpots != null) {
                _hotSpots.ShowAllHotSpots(null);
            }
        }

        #endregion

    } // EOC

    #endregion

    #region PELMETRAMouseCancelEventArgs

    /// <summary>
    /// Copies button, clicks, X, Y and delta from the given mouse arguments and adds a Cancel flag
    /// that starts false.
    /// </summary>
    public class PELMETRAMouseCancelEventArgs : MouseEventArgs {

        private Boolean _cancel;

        public PELMETRAMouseCancelEventArgs(MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) {
        }

        public Boolean Cancel {
            get {
                return _cancel;
            }
            set {
                _cancel = value;
            }
        }

    } // EOC

    #endregion

} // EON 

#endregion
