/*
 * A bordered panel that hosts a PELMETRARichTextBoxExtended and draws a horizontal ruler for it
 * through an E2KRTFBoxRulerPanelRenderer. As an extender provider it gives such boxes an
 * AttachManagedRTFBox designer property, which only records the box. The real link happens in
 * ISupportInitialize.EndInit, and only at run time: the box becomes a docked child, its events are
 * subscribed and the renderer is created. Box events and the panel's own mouse events invalidate
 * the panel, so OnPaint redraws the ruler. A timer started on mouse move fills in a tooltip, and
 * mouse move, click and double-click inside the ruler bounds are raised again as HRuler events.
 * Dispose unhooks the box and drops the renderer.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms;
using System;


using System.ComponentModel;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using System.Drawing.Printing;

using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using System.Xml.Schema;
using System.Xml.Serialization;


namespace CALNETEC.Windows.Forms.RTFTextBoxes
{
    // ******************************************************
    [ProvideProperty("AttachManagedRTFBox", typeof(CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRARichTextBoxExtended))]
    public class E2KRTFBoxRulerPanel : PELMETRABorderedControl, System.ComponentModel.ISupportInitialize, System.ComponentModel.IExtenderProvider
    {
        /// <summary>
        /// Each event has its own key object for the control's Events list, so its handlers are
        /// stored and found apart from the other two events.
        /// </summary>
        private object _eventKeyHRulerMouseDoubleClick = new Object();
        private object _eventKeyHRulerMouseClick = new Object();
        private object _eventKeyHRulerMouseMove = new Object();
        [Category("E2KRTFTextBoxRulerPanel")]
        public event CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventHandler HRulerMouseMove
        {
            add { Events.AddHandler(_eventKeyHRulerMouseMove, value); }
            remove { Events.RemoveHandler(_eventKeyHRulerMouseMove, value); }
        }
        /// <summary>
        /// True when at least one handler is registered under this key.
        /// </summary>
        protected bool IsHookedHRulerMouseMove()
        {
            return (null != Events[_eventKeyHRulerMouseMove]);
        }
        private void RaiseHRulerMouseMove(Object ySender,
                                        CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventArgs yArgs)
        {
            // The as-cast yields null when nothing is registered, so the event is raised only when
            // a handler exists.
            PELMETRAHorizontalRulerEventHandler eh = Events[_eventKeyHRulerMouseMove] as PELMETRAHorizontalRulerEventHandler;
            if (eh != null)
            {
                eh(ySender, yArgs);
            }
        }
        [Category("E2KRTFTextBoxRulerPanel")]
        public event CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventHandler HRulerMouseClick
        {
            add { Events.AddHandler(_eventKeyHRulerMouseClick, value); }
            remove { Events.RemoveHandler(_eventKeyHRulerMouseClick, value); }
        }
        protected bool IsHookedHRulerMouseClick()
        {
            return (null != Events[_eventKeyHRulerMouseClick]);
        }
        private void RaiseHRulerMouseClick(Object ySender,
                                        CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventArgs yArgs)
        {
            PELMETRAHorizontalRulerEventHandler eh = Events[_eventKeyHRulerMouseClick] as PELMETRAHorizontalRulerEventHandler;
            if (eh != null)
            {
                eh(ySender, yArgs);
            }
        }
        [Category("E2KRTFTextBoxRulerPanel")]
        public event CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventHandler HRulerMouseDoubleClick
        {
            add { Events.AddHandler(_eventKeyHRulerMouseDoubleClick, value); }
            remove { Events.RemoveHandler(_eventKeyHRulerMouseDoubleClick, value); }
        }
        protected bool IsHookedHRulerMouseDoubleClick()
        {
            return (null != Events[_eventKeyHRulerMouseDoubleClick]);
        }
        private void RaiseHRulerMouseDoubleClick(Object ySender,
                                        CALNETEC.Windows.Forms.RTFTextBoxes.PELMETRAHorizontalRulerEventArgs yArgs)
        {
            PELMETRAHorizontalRulerEventHandler eh = Events[_eventKeyHRulerMouseDoubleClick] as PELMETRAHorizontalRulerEventHandler;
            if (eh != null)
            {
                eh(ySender, yArgs);
            }
        }
        // ***********************************************************
        private PELMETRARichTextBoxExtended _rtfTextBox = null;
        /// <summary>
        /// These Empty values are replaced in the constructor by the results of the GetDefault
        /// methods.
        /// </summary>
        private Padding _extraTextBoxFrame = System.Windows.Forms.Padding.Empty;
        private Color _textBoxFrameColor = Color.Empty;
        private Color _textBoxBorderColor = Color.Empty;

        /// <summary>
        /// Stays null until LinkManagedTextBox runs. Every ruler property below checks for null and
        /// returns an empty or -1 result instead.
        /// </summary>
        private E2KRTFBoxRulerPanelRenderer _renderer = null;
        private E2KRTFHorizontalRulerType _horizontalRulerType = E2KRTFHorizontalRulerType.None;

        private bool _showMousePosition = false;
        private bool _trackMousePosition = false;

        // ---------------------------------------
        public bool CanExtend(object extendee)
        {
            // Extends only PELMETRARichTextBoxExtended instances, which exposes the
            // AttachManagedRTFBox property on them in the designer.
            bool yReturn = false;
            try
            {
                if (extendee is PELMETRARichTextBoxExtended) yReturn = true;
            }
            catch (Exception)
            {
                yReturn = false;
            }
            return yReturn;
        }

        #region "Designererweiterungen"
        // *************************************************************
        protected virtual Padding GetDefaultExtraTextBoxFrame()
        {
            // ShouldSerializeExtraTextBoxFrame compares against this value, so only a frame other
            // than 15 on every side is written by the designer.
            return new System.Windows.Forms.Padding(15, 15, 15, 15);
        }
        protected virtual Color GetDefaultTextBoxBorderColor() { return Color.Gainsboro; }
        protected virtual Color GetDefaultTextBoxFrameColor() { return Color.MistyRose; }
        // *************************************************************
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowHorizontalRuler()
        {
            // Any ruler type other than None counts as showing the ruler; OnPaint tests this
            // before rendering.
            return (HorizontalRulerType == E2KRTFHorizontalRulerType.None) ? false : true;
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool ShowVerticalRuler()
        {
            // A vertical ruler is never reported as shown.
            return false;
        }
        #endregion

        #region "Eigenschaftserweiterungen"
        [DefaultValue(E2KRTFHorizontalRulerType.None)]
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public E2KRTFHorizontalRulerType HorizontalRulerType
        {
            get { return _horizontalRulerType; }
            set
            {
                // The value is always stored. When no renderer exists yet, only the field changes
                // and no repaint is requested.
                _horizontalRulerType = value;
                if (RulerRenderer != null)
                {
                    RulerRenderer.SetRulerTyp(value);
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Passed to RenderHorizontalRuler on every paint.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool ShowMousePosition
        {
            get { return _showMousePosition; }
            set { _showMousePosition = value; }
        }
        /// <summary>
        /// When false, mouse movement over the hosted box does not invalidate the panel.
        /// </summary>
        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public bool TrackMousePosition
        {
            get { return _trackMousePosition; }
            set { _trackMousePosition = value; }
        }
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Padding ExtraTextBoxFrame
        {
            get { return _extraTextBoxFrame; }
            set { _extraTextBoxFrame = value; }
        }
        /// <summary>
        /// Found by the designer through the ShouldSerialize and Reset naming pattern: the property
        /// is written only when it differs from the default, and Reset restores the default.
        /// </summary>
        private bool ShouldSerializeExtraTextBoxFrame()
        {
            return (ExtraTextBoxFrame != GetDefaultExtraTextBoxFrame());
        }
        private void ResetExtraTextBoxFrame()
        {
            ExtraTextBoxFrame = GetDefaultExtraTextBoxFrame();
        }
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Color TextBoxFrameColor
        {
            get { return _textBoxFrameColor; }
            set { _textBoxFrameColor = value; }
        }
        private bool ShouldSerializeTextBoxFrameColor()
        {
            return (TextBoxFrameColor != GetDefaultTextBoxFrameColor());
        }
        private void ResetTextBoxFrameColor()
        {
            TextBoxFrameColor = GetDefaultTextBoxFrameColor();
        }

        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
        public Color TextBoxBorderColor
        {
            get { return _textBoxBorderColor; }
            set { _textBoxBorderColor = value; }
        }
        private bool ShouldSerializeTextBoxBorderColor()
        {
            return (TextBoxBorderColor != GetDefaultTextBoxBorderColor());
        }
        private void ResetTextBoxBorderColor()
        {
            TextBoxBorderColor = GetDefaultTextBoxBorderColor();
        }


        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool GetAttachManagedRTFBox(PELMETRARichTextBoxExtended yRTFBox)
        {
            // True only for the box currently stored. yRTFBox must not be null, because Equals is
            // called on it.
            return yRTFBox.Equals(_rtfTextBox);
        }
        [DefaultValue(false)]
        [Category("PELMETRAMultiLineTextRulerPanel")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public void SetAttachManagedRTFBox(PELMETRARichTextBoxExtended yRTFBox, bool yConnect)
        {
            // Only one box is held at a time, and connecting a new box replaces the old one.
            // Disconnecting clears the stored box whichever box is passed. No events are hooked
            // here; that waits for EndInit.
            if (yConnect)
            {
                _rtfTextBox = yRTFBox;
            }
            else
            {
                _rtfTextBox = null;
            }
        }
        #endregion

        // ***********************************************
        [Browsable(true)]
        [ReadOnly(true)]
        public PELMETRARichTextBoxExtended RTFBOX { get { return _rtfTextBox; } }
        
        [Browsable(false)]
        public E2KRTFBoxRulerPanelRenderer RulerRenderer { get { return _renderer; } }
        [Browsable(false)]
        public Rectangle RulerBounds
        {
            get
            {
                E2KRTFBoxRulerPanelRenderer yRuler = RulerRenderer;
                // Without a renderer the bounds are an empty rectangle, so the Contains checks in
                // the mouse handlers fail and no ruler event is raised.
                if (yRuler != null) return yRuler.RulerBounds();
                return new Rectangle();
            }
        }
        [Browsable(false)]
        public int RulerMousePositionX
        {
            get
            {
                E2KRTFBoxRulerPanelRenderer yRuler = RulerRenderer;
                // -1 means there is no renderer; the tooltip code treats any negative text
                // position as "no position".
                return (yRuler == null) ? -1 : yRuler.MousePositionX;
            }
        }
        [Browsable(false)]
        public int RulerTextPositionX
        {
            get
            {
                E2KRTFBoxRulerPanelRenderer yRuler = RulerRenderer;
                return (yRuler == null) ? -1 : yRuler.TextPositionX;
            }
        }
        [Browsable(false)]
        public float RulerTextPositionMM
        {
            get
            {
                E2KRTFBoxRulerPanelRenderer yRuler = RulerRenderer;
                // The float result uses the same -1 marker as the integer positions.
                return (yRuler == null) ? -1 : yRuler.TextPositionMM;
            }
        }
        [Browsable(false)]
        public int RulerTextPositionChars
        {
            get
            {
                E2KRTFBoxRulerPanelRenderer yRuler = RulerRenderer;
                return (yRuler == null) ? -1 : yRuler.TextPositionChars;
            }
        }

        // ***********************************************
        #region "ISupportInitialize"
        //Impliment the ISupportInitialize interface
        void System.ComponentModel.ISupportInitialize.BeginInit()
        {
        }
        void System.ComponentModel.ISupportInitialize.EndInit()
        {
            // At design time the box is not moved into the panel and no renderer is made, so the
            // ruler is drawn only at run time. The box is added to Controls before linking, so its
            // Dock setting applies within this panel.
            if (CALNETECRunMode.Active == true)
            {
                if (_rtfTextBox != null)
                {
                    this.Controls.Add(_rtfTextBox);
                    this.LinkManagedTextBox();
                }
            }
        }
        #endregion

        // ***********************************************
        // ***********************************************
        public E2KRTFBoxRulerPanel()
        {
            // UserPaint together with AllPaintingInWmPaint leaves all painting to OnPaint,
            // ResizeRedraw repaints on every resize, and OptimizedDoubleBuffer draws to a buffer
            // first.
            SetStyle(
                ControlStyles.UserPaint
                | ControlStyles.AllPaintingInWmPaint //Very Important, no background paint,
                                                //needed for all custom no-client area stuff
                | ControlStyles.ResizeRedraw //Form need redraw
                | ControlStyles.OptimizedDoubleBuffer //Antiflacker
                , true);

            // The defaults come from virtual methods, so a subclass override runs here before the
            // subclass constructor body.
            _extraTextBoxFrame = GetDefaultExtraTextBoxFrame();
            _textBoxFrameColor = GetDefaultTextBoxFrameColor();
            _textBoxBorderColor = GetDefaultTextBoxBorderColor();
        }
        // ---------------------------------------
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
        }
        // ---------------------------------------
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
        }

        // ---------------------------------------
        private void LinkManagedTextBox()
        {
            if (_rtfTextBox != null)
            {
                // Fill makes the box take up the panel's whole display area.
                _rtfTextBox.Dock = DockStyle.Fill;

                // Each handler added here is removed in UnLinkManagedTextBox. Removing works with
                // fresh delegates because delegates compare equal by target and method.
                _rtfTextBox.SizeChanged += new EventHandler(_managedTextBox_SizeChanged);
                _rtfTextBox.LocationChanged += new EventHandler(_managedTextBox_LocationChanged);
                _rtfTextBox.FontChanged += new EventHandler(_managedTextBox_FontChanged);
                _rtfTextBox.MouseMove += new MouseEventHandler(_managedTextBox_MouseMove);
                _rtfTextBox.TextChanged += new EventHandler(_managedTextBox_TextChanged);

                // Created last, after the box is stored and hooked, and given this panel.
                _renderer = new E2KRTFBoxRulerPanelRenderer(this);
            }
        }
        private void UnLinkManagedTextBox()
        {
            if (_rtfTextBox != null)
            {
                _rtfTextBox.SizeChanged -= new EventHandler(_managedTextBox_SizeChanged);
                _rtfTextBox.LocationChanged -= new EventHandler(_managedTextBox_LocationChanged);
                _rtfTextBox.FontChanged -= new EventHandler(_managedTextBox_FontChanged);
                _rtfTextBox.MouseMove -= new MouseEventHandler(_managedTextBox_MouseMove);
                _rtfTextBox.TextChanged -= new EventHandler(_managedTextBox_TextChanged);

                // Clearing both fields makes every Ruler property fall back to its empty or -1
                // value. The box stays in Controls.
                _rtfTextBox = null;
                _renderer = null;
            }
        }
        private void _managedTextBox_LocationChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        private void _managedTextBox_SizeChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        private void _managedTextBox_FontChanged(object sender, EventArgs e)
        {
            E2KRTFBoxRulerPanelRenderer yRenderer = RulerRenderer;
            // The renderer recalculates its text measurements before the repaint, so the next
            // paint uses the new font.
            if (yRenderer != null) yRenderer.CalculateTextByFont();
            this.Invalidate();
        }
        private void _managedTextBox_TextChanged(object sender, EventArgs e)
        {
            Invalidate();
            this.XShowLimitMaxColumns();
        }
        private void _managedTextBox_MouseMove(object sender, MouseEventArgs e)
        {
            // Only with TrackMousePosition set does mouse movement over the text box repaint the
            // ruler.
            if (TrackMousePosition == true)
            {
                Invalidate();
                this.XShowLimitMaxColumns();
            }
        }
        private void XShowLimitMaxColumns()
        {
            if (this.Visible == true)
            {
            }
        }

        // ---------------------------------------
        protected override void Dispose(bool disposing)
        {
            // Unlinking runs first, whatever disposing is, so the box's events no longer reach
            // this panel.
            this.UnLinkManagedTextBox();
            base.Dispose(disposing);
        }

        // ****************************************************************
        private Point LocalMousePosition
        {
            get
            {
                return CALNETEC.Windows.Forms.PELMETRAControlHelpers.E2XLocalMousePosition(this);
            }
        }
        private bool ContainsMouse
        {
            get
            {
                return CALNETEC.Windows.Forms.PELMETRAControlHelpers.E2XContainsMouse(this);
            }
        }
        // ***************************************************
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawing needs three things: a visible panel, a ruler type other than None, and a
            // renderer, which exists only after EndInit has linked a box.
            if ((this.Visible == true) && (this.ShowHorizontalRuler() == true) && (RulerRenderer != null))
            {
                RulerRenderer.RenderHorizontalRuler(e, ShowMousePosition);
            }
        }
        // ***************************************************
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Each mouse move repaints the ruler and starts the multi-purpose timer under the
            // command "TT" with 300 as its value; the tooltip is updated when that timer fires.
            Invalidate();
            PELMETRAStartMultiPurposeTimer("TT", 300);
            if (RulerBounds.Contains(e.Location) == true)
            {
                // The event carries the renderer's text position in pixels, not the raw mouse X;
                // the raw mouse data travels in the args' MouseArgs.
                RaiseHRulerMouseMove(
                    this,
                    new PELMETRAHorizontalRulerEventArgs(RulerBounds, RulerTextPositionX, e)
                    );
            }
        }
        protected override void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
            base.OnPELMETRAMultiPurposeTimerElapsed(e);
            // Only the "TT" command updates the tooltip. For example, Millimeter mode at 12 mm and
            // 45 px shows "→12 mm" and "   45 px" on two lines, while FontCharSize shows the
            // character count. A negative position clears the text, and any other ruler type
            // leaves the tooltip unchanged.
            if (e.Command == "TT")
            {
                switch (HorizontalRulerType)
                {
                    case E2KRTFHorizontalRulerType.Millimeter:
                        if (RulerTextPositionX >= 0)
                        {
                            toolTip.SetToolTipText(this, string.Format("→{0} mm\r\n", RulerTextPositionMM)
                                                        + string.Format("   {0} px", RulerTextPositionX)
                                                        );
                        }
                        else
                        {
                            toolTip.SetToolTipText(this, "");
                        }
                        break;
                    case E2KRTFHorizontalRulerType.FontCharSize:
                        if (RulerTextPositionX >= 0)
                        {
                            toolTip.SetToolTipText(this, string.Format("Zeichen: {0}", RulerTextPositionChars)
                                                        );
                        }
                        else
                        {
                            toolTip.SetToolTipText(this, "");
                        }
                        break;
                }
            }
        }
        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
        }
        // ***************************************************
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Invalidate();
            // The dotted guide line is drawn straight onto the box's own surface, outside its
            // paint cycle. It stays until the box repaints, which OnMouseUp triggers. _rtfTextBox
            // is used without a null check: RulerBounds is non-empty only while a renderer exists,
            // and a renderer exists only after a box has been linked.
            if ((RulerBounds.Contains(e.Location) == true) && (e.Button != MouseButtons.None))
            {
                using (Graphics yGraphics = _rtfTextBox.CreateGraphics())
                {
                    using (Pen yPen = new Pen(Color.Black))
                    {
                        yPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                        yGraphics.DrawLine(yPen, RulerMousePositionX, 0, RulerMousePositionX, _rtfTextBox.Height);
                    }
                }
            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Invalidate();
            if (RulerBounds.Contains(e.Location) == true)
            {
                // Repainting the box erases the guide line drawn in OnMouseDown.
                _rtfTextBox.Invalidate();
            }
        }
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Invalidate();
            if (RulerBounds.Contains(e.Location) == true)
            {
                RaiseHRulerMouseClick(
                    this,
                    new PELMETRAHorizontalRulerEventArgs(RulerBounds, RulerTextPositionX, e)
                    );
            }
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Invalidate();
            if (RulerBounds.Contains(e.Location) == true)
            {
                RaiseHRulerMouseDoubleClick(
                    this,
                    new PELMETRAHorizontalRulerEventArgs(RulerBounds, RulerTextPositionX, e)
                    );
            }
        }
    }
    // ******************************************************
    [Serializable()]
    public class PELMETRAHorizontalRulerEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the ruler bounds, a pixel position along the ruler and, optionally, the mouse
        /// event that caused it.
        /// </summary>
        private Rectangle _rulerBounds;
        private int _positionPx = 0;
        private MouseEventArgs _mouseArgs = null;
        public PELMETRAHorizontalRulerEventArgs()
        {

        }
        public override string ToString()
        {
            // Reports the position both in pixels and converted to millimetres, together with the
            // ruler bounds.
            return string.Format("Mouse-OffsetX: {0} , {1} in {2}", PositionPx, PositionMM, _rulerBounds);
        }
        public PELMETRAHorizontalRulerEventArgs(Rectangle yRulerBounds, int yPositionPx, MouseEventArgs yMouseArgs = null)
        {
            _rulerBounds = yRulerBounds;
            _positionPx = yPositionPx;
            _mouseArgs = yMouseArgs;
        }
        //---------------------------------------------
        public Rectangle RulerBounds
        {
            get { return _rulerBounds; }
            set { _rulerBounds = value; }
        }
        public int PositionPx
        {
            get { return _positionPx; }
            set { _positionPx = value; }
        }
        public float PositionMM
        {
            // Computed from _positionPx on every read, so changing PositionPx changes this value
            // too.
            get { return PELMETRAGraphics.E2XToWidthMM(_positionPx); }
        }
        public MouseEventArgs MouseArgs
        {
            // Null when the args were built with the parameterless constructor or without the
            // third argument.
            get { return _mouseArgs; }
        }
    }
}
