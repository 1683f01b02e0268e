/*
 * Lets a user resize the panel by dragging near its right edge, bottom edge or bottom-right
 * corner, using the mouse overrides as a small state machine. While no drag is active, each mouse
 * move picks a size mode from the pointer position and shows the matching cursor. A left button
 * press fixes that mode, sets the resizing flag and raises the drag-start event. Further moves set
 * Width or Height to the pointer coordinate once it reaches the minimum, and release clears the
 * mode and raises drag-completed. Entering or leaving the panel cancels resizing, and while
 * Minimized is true, moves, presses and releases do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Panels {
    public class PELMETRAResizeablePanel : Panel {
        #region private members

        /// <summary>
        /// When true, OnMouseMove, OnMouseDown and OnMouseUp skip all resize handling; only the
        /// Minimized setter changes it.
        /// </summary>
        private bool _minimized = false;
        /// <summary>
        /// True from a left button press until the next release, enter or leave; it decides whether
        /// a mouse move chooses a mode or applies a size.
        /// </summary>
        private bool _inResizing = false;
        /// <summary>
        /// The edge chosen by GetSizeMode; it stays fixed during a drag and is reset to None on
        /// release.
        /// </summary>
        private PELMETRAPanelSizeMode _sizeMode = PELMETRAPanelSizeMode.None;
        private Size _minimumContentSize;
        /// <summary>
        /// Keys into the inherited Events list; each instance creates its own objects, so handlers
        /// of the two events stay apart.
        /// </summary>
        private object _eventKeyChangeSizeBySplitterDragCompleted = new object();
        private object _eventKeyChangeSizeBySplitterDragStart = new object();

        #endregion
        #region public members

        public PELMETRAResizeablePanel()
            : base() {
            InitializeComponent();
        }

        public event EventHandler ChangeSizeBySplitterDragStart {
            add { Events.AddHandler(_eventKeyChangeSizeBySplitterDragStart, value); }
            remove { Events.RemoveHandler(_eventKeyChangeSizeBySplitterDragStart, value); }
        }
        protected bool IsHookedChangeSizeBySplitterDragStart() {
            return Events[_eventKeyChangeSizeBySplitterDragStart] != null;
        }

        private void RaiseChangeSizeBySplitterDragStart(object ySender, EventArgs yArgs) {
            EventHandler d = Events[_eventKeyChangeSizeBySplitterDragStart] as EventHandler;
            if (d != null) d(ySender, yArgs);
        }
        /// <summary>
        /// Called by OnMouseDown after resizing starts; it invokes the handlers itself, so an
        /// override that skips the base call suppresses the event.
        /// </summary>
        protected virtual void OnChangeSizeBySplitterDragStart(object ySender, EventArgs yArgs) {
            EventHandler d = Events[_eventKeyChangeSizeBySplitterDragStart] as EventHandler;
            if (d != null) d(ySender, yArgs);
        }

        public event EventHandler ChangeSizeBySplitterDragCompleted {
            add { Events.AddHandler(_eventKeyChangeSizeBySplitterDragCompleted, value); }
            remove { Events.RemoveHandler(_eventKeyChangeSizeBySplitterDragCompleted, value); }
        }
        protected bool IsHookedChangeSizeBySplitterDragCompleted() {
            return Events[_eventKeyChangeSizeBySplitterDragCompleted] != null;
        }

        private void RaiseChangeSizeBySplitterDragCompleted(object ySender, EventArgs yArgs) {
            EventHandler d = Events[_eventKeyChangeSizeBySplitterDragCompleted] as EventHandler;
            if (d != null) d(ySender, yArgs);
        }
        /// <summary>
        /// Called by OnMouseUp on every release while not minimized, whether or not this panel saw
        /// the matching press.
        /// </summary>
        protected virtual void OnChangeSizeBySplitterDragCompleted(object ySender, EventArgs yArgs) {
            EventHandler d = Events[_eventKeyChangeSizeBySplitterDragCompleted] as EventHandler;
            if (d != null) d(ySender, yArgs);
        }

        #endregion
        #region properties

        /// <summary>
        /// The smallest content area a drag may leave; it is added to the minimized sizes to form
        /// the drag limits.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Size MinimumContentSize {
            get { return _minimumContentSize; }
            set { _minimumContentSize = value; }
        }

        /// <summary>
        /// Overridable part of the height limit; GetMinimumHeightIntern adds it to the content
        /// height, so with the default 0 only MinimumContentSize counts.
        /// </summary>
        public virtual int GetMinimizedHeight() {
            return 0; // defaults
        }

        public virtual int GetMinimizedWidth() {
            return 0; // defaults
        }

        public virtual int GetMinimumContentHeight() {
            return _minimumContentSize.Height;
        }

        public virtual int GetMinimumContentWidth() {
            return _minimumContentSize.Width;
        }

        /// <summary>
        /// Height limit during a drag; with a minimized height of 20 and a content height of 100,
        /// pointer heights below 120 are ignored.
        /// </summary>
        private int GetMinimumHeightIntern() {
            return GetMinimizedHeight() + GetMinimumContentHeight();
        }

        private int GetMinimumWidthIntern() {
            return GetMinimizedWidth() + GetMinimumContentWidth();
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Minimized {
            get { return _minimized; }
            set { _minimized = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InResizing {
            get { return _inResizing; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAPanelSizeMode SizeMode {
            get { return _sizeMode; }
        }


        #endregion
        #region protected members
        /// <summary>
        /// Entering ends any drag and restores the default cursor, so a drag cannot carry over
        /// after the pointer left the panel.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            _inResizing = false;
            Cursor = Cursors.Default;
        }
        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            _inResizing = false;
            Cursor = Cursors.Default;
        }
        /// <summary>
        /// Pointer coordinates are relative to the panel's top-left corner, so the new width or
        /// height equals the pointer's distance from that corner.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (!_minimized) {
                if (!_inResizing) {
                    _sizeMode = GetSizeMode(e);
                    ShowCursor(_sizeMode);
                } else {
                    switch (_sizeMode) {
                        case PELMETRAPanelSizeMode.SizeNS:
                            // A pointer inside the limit leaves the height as it was rather than
                            // clamping it; with a limit of 120 and Y at 90, nothing changes.
                            if (e.Y >= GetMinimumHeightIntern()) {
                                Height = e.Y;
                            }
                            break;
                        case PELMETRAPanelSizeMode.SizeWE:
                            // Here the width must exceed the limit, while the other cases also
                            // accept a value equal to it.
                            if (e.X > GetMinimumWidthIntern()) {
                                Width = e.X;
                            }
                            break;
                        // Each axis is checked on its own, so one dimension can change while the
                        // other stays.
                        case PELMETRAPanelSizeMode.SizeNWSE:
                            if (e.Y >= GetMinimumHeightIntern()) {
                                Height = e.Y;
                            }
                            if (e.X >= GetMinimumWidthIntern()) {
                                Width = e.X;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);
            // The mode is recomputed from the press position, so a press away from the edges still
            // sets resizing but with mode None, and later moves change nothing.
            if ((!_minimized) & (e.Button == MouseButtons.Left)) {
                _sizeMode = GetSizeMode(e);
                ShowCursor(_sizeMode);
                _inResizing = true;
                OnChangeSizeBySplitterDragStart(this, System.EventArgs.Empty);
            }
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);
            if (!_minimized) {
                _inResizing = false;
                _sizeMode = PELMETRAPanelSizeMode.None;
                ShowCursor(PELMETRAPanelSizeMode.None);
                OnChangeSizeBySplitterDragCompleted(this, System.EventArgs.Empty);
            }
        }
        /// <summary>
        /// With Width 200, Height 100 and a padding of 5 on all sides, (197, 98) gives SizeNWSE,
        /// (197, 50) gives SizeWE, (50, 98) gives SizeNS and (50, 50) gives None. With zero
        /// padding, no point inside the panel passes these tests.
        /// </summary>
        private PELMETRAPanelSizeMode GetSizeMode(MouseEventArgs e) {
            PELMETRAPanelSizeMode _result = PELMETRAPanelSizeMode.None;
            if (e.X > Width - Padding.Left) {
                if (e.Y > Height - Padding.Top) {
                    _result = PELMETRAPanelSizeMode.SizeNWSE;
                } else {
                    _result = PELMETRAPanelSizeMode.SizeWE;
                }
            } else {
                if (e.Y > Height - Padding.Bottom) {
                    _result = PELMETRAPanelSizeMode.SizeNS;
                }
            }
            return _result;
        }

        /// <summary>
        /// Any mode other than the three sizing modes gives the default cursor.
        /// </summary>
        private void ShowCursor(PELMETRAPanelSizeMode yMode) {
            switch (yMode) {
                case PELMETRAPanelSizeMode.SizeNS:
                    Cursor = Cursors.SizeNS;
                    break;
                case PELMETRAPanelSizeMode.SizeWE:
                    Cursor = Cursors.SizeWE;
                    break;
                case PELMETRAPanelSizeMode.SizeNWSE:
                    Cursor = Cursors.SizeNWSE;
                    break;
                default:
                    Cursor = Cursors.Default;
                    break;
            }
        }
        #endregion
        #region [dispose]
        /// <summary>
        /// Created in InitializeComponent and disposed together with the panel.
        /// </summary>
        private System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region [components initialization]
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
