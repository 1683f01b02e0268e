/*
 * Shows a pop-up panel that points at a target with an arrow image on its left edge. PELMETRAShow
 * centres the panel vertically on a given point or on the mouse, keeps it inside the parent's
 * client area, and moves the arrow so it still points at the target. Three WinForms timers drive
 * the panel: timerShow delays opening, timerHide delays closing, and timerMouse polls the mouse
 * every 100 ms while the panel is visible. When the mouse leaves, a 250 ms hide starts; when it
 * enters, the hide is cancelled; and the hide happens only if CanHide allows it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Panels
{
    public class PELMETRAPointingPanel : PELMETRADataControl
    {
        private IContainer components;
        private Timer timerShow;
        private Timer timerHide;
        private Timer timerMouse;

        /// <summary>
        /// _mouseOver changes only through mouse polling and is cleared when polling stops.
        /// _useMousePosition and _xOffset are set by the two ShowCentered methods and read by
        /// PELMETRAShow, which may run later from timerShow.
        /// </summary>
        private bool _mouseOver = false;
        private bool _useMousePosition = false;
        private int _xOffset = 0;
        private Point _imgLocation = Point.Empty;

        /// <summary>
        /// Static, so all instances share one arrow image, loaded on first access through IMG.
        /// </summary>
        private static Image _img;
        private Image IMG
        {
            get
            {
                if (_img == null) _img = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.PointingArrow);
                return _img;
            }
        }

 

        public PELMETRAPointingPanel()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Hooks for subclasses. Returning true from OnPELMETRASuspendAutoHide keeps the panel open
        /// when the hide timer fires.
        /// </summary>
        protected virtual bool OnPELMETRASuspendAutoHide() { return false; }
        protected virtual void OnPELMETRAMouseEnter() { }
        protected virtual void OnPELMETRAMouseLeave() { }

        public bool IsMouseOver { get { return _mouseOver; } }
        public bool CanHide() { return (!IsMouseOver && !OnPELMETRASuspendAutoHide()); }

        /// <summary>
        /// Stopping before setting Interval restarts the countdown, so a second call replaces the
        /// pending delay instead of adding to it.
        /// </summary>
        protected void StartTimerShow(int yDelay)
        {
            if (this.InvokeRequired) { this.Invoke(new IntTellerDelegate(this.StartTimerShow), yDelay); return; }
            timerShow.Stop();
            timerShow.Interval = yDelay;
            timerShow.Start();
        }

        protected void StopTimerShow()
        {
            if (this.InvokeRequired) { this.Invoke(new MethodInvoker(this.StopTimerShow)); return; }
            timerShow.Stop();
        }

        protected void StartTimerHide(int yDelay)
        {
            if (this.InvokeRequired) { this.Invoke(new IntTellerDelegate(this.StartTimerHide), yDelay); return; }
            timerHide.Stop();
            timerHide.Interval = yDelay;
            timerHide.Start();
        }

        protected void StopTimerHide()
        {
            if (this.InvokeRequired) { this.Invoke(new MethodInvoker(this.StopTimerHide)); return; }
            timerHide.Stop();
        }

        /// <summary>
        /// Checks the mouse at once, then keeps polling only while the panel is visible. When
        /// hidden, it clears _mouseOver and does not restart the timer, and since timerMouse_Tick
        /// is what calls this again, polling ends.
        /// </summary>
        protected void StartTimerMouse(int yDelay = 100)
        {
            if (this.InvokeRequired) { this.Invoke(new IntTellerDelegate(this.StartTimerMouse), yDelay); return; }
            timerMouse.Stop();
            timerMouse.Interval = yDelay;
            CheckMouseOver();
            if (this.Visible) timerMouse.Start();
            else _mouseOver = false;
        }

        /// <summary>
        /// Clearing _mouseOver means the next poll treats the mouse as outside, so enter fires if
        /// the cursor is over the panel.
        /// </summary>
        protected void StopTimerMouse()
        {
            if (this.InvokeRequired) { this.Invoke(new MethodInvoker(this.StopTimerMouse)); return; }
            _mouseOver = false;
            timerMouse.Stop();
        }

        /// <summary>
        /// Requires a Parent, because all positions are computed in the parent's client
        /// coordinates.
        /// </summary>
        public void PELMETRAShow()
        {
            StopTimerShow();
            StopTimerHide();

            Point showLoc = this.Location;
            if (_useMousePosition)
            {
                // The mouse position is converted to parent client coordinates, then shifted right
                // by _xOffset. The Location set here is overwritten further down.
                Point loc = this.Parent.PointToClient(Control.MousePosition);
                this.Location = loc;
                loc.Offset(_xOffset, 0);
                showLoc = loc;
            }

            // The default arrow position centres the 16-pixel image vertically; for example,
            // Height 40 gives y 12.
            _imgLocation = new Point(0, (this.Height - 16) / 2);

            // Moves the panel up by half its height so its middle lines up with the target point.
            showLoc.Offset(0, -(this.Height / 2));

            // When clamping moves the panel, the arrow shifts by the same amount so it stays on
            // the target. Example: Height 40 and target y 10 give a top of -10. The panel moves to
            // 0, and CalculatePointer(-10) puts the arrow at max(2, 20-10-8) = 2, centred on y 10.
            if (showLoc.Y < 0)
            {
                CalculatePointer(showLoc.Y);
                showLoc.Y = 0;
            }
            else if (showLoc.Y + this.Height > this.Parent.ClientRectangle.Bottom)
            {
                // The overflow past the parent's bottom is passed as a positive offset. For
                // example, Height 40, bottom 300 and target 295 give a top of 275 and an overflow
                // of 15. The panel then sits at 260 and the arrow at min(24, 27) = 24.
                CalculatePointer(showLoc.Y + this.Height - this.Parent.ClientRectangle.Bottom);
                showLoc.Y = this.Parent.ClientRectangle.Bottom - this.Height;
            }

            // Only the right edge is clamped horizontally.
            if (showLoc.X + this.Width > this.Parent.ClientRectangle.Right) showLoc.X = this.Parent.ClientRectangle.Right - this.Width;

            this.Location = showLoc;
            this.BringToFront();
            this.Show();
            StartTimerMouse(100);
        }

        /// <summary>
        /// The arrow stays at least 2 pixels from the top and no lower than Height - 16, so the
        /// image never leaves the panel. An offset of 0 keeps the centred position.
        /// </summary>
        private void CalculatePointer(int yOffset)
        {
            _imgLocation = new Point(0, (this.Height - 16) / 2);

            if (yOffset < 0) _imgLocation = new Point(0, Math.Max(2, this.Height / 2 + yOffset - 8));
            else if (yOffset > 0) _imgLocation = new Point(0, Math.Min(this.Height - 16, this.Height / 2 + yOffset - 8));
        }

        /// <summary>
        /// A yDelay of 0 or less shows the panel at once. A positive delay waits on timerShow,
        /// which PELMETRACancelShow can still stop.
        /// </summary>
        public void PELMETRAShowCentered(Point yLocation, int yDelay = 0)
        {
            this.Location = yLocation;

            _useMousePosition = false;
            _xOffset = 0;

            if (yDelay > 0) StartTimerShow(yDelay);
            else PELMETRAShow();
        }

        /// <summary>
        /// The mouse position is read when the panel actually shows, so after a delay the panel
        /// goes to where the mouse is at that moment.
        /// </summary>
        public void PELMETRAShowCenteredAtMouse(int yXOffset, int yDelay = 0)
        {
            _useMousePosition = true;
            _xOffset = yXOffset;

            if (yDelay > 0) StartTimerShow(yDelay);
            else PELMETRAShow();
        }

        public void PELMETRACancelShow()
        {
            StopTimerShow();
        }

        public void PELMETRAHideDelayed(int yDelay = 250)
        {
            StartTimerHide(yDelay);
        }

        public void PELMETRACancelHide()
        {
            StopTimerHide();
        }

        /// <summary>
        /// All three timers stop first, so a pending show or hide tick cannot act on the hidden
        /// panel.
        /// </summary>
        public void PELMETRAHide()
        {
            StopTimerShow();
            StopTimerMouse();
            StopTimerHide();

            this.SendToBack();
            this.Hide();
        }

        protected void PELMETRAMouseEnter()
        {
            if (this.InvokeRequired) { this.Invoke(new MethodInvoker(this.PELMETRAMouseEnter)); return; }

            OnPELMETRAMouseEnter();
            StopTimerHide();
        }

        /// <summary>
        /// Schedules a hide 250 ms later. Re-entering within that time cancels it through
        /// PELMETRAMouseEnter.
        /// </summary>
        protected void PELMETRAMouseLeave()
        {
            if (this.InvokeRequired) { this.Invoke(new MethodInvoker(this.PELMETRAMouseLeave)); return; }

            OnPELMETRAMouseLeave();
            StartTimerHide(250);
        }

        #region Designer Code

        /// <summary>
        /// StartTimerShow replaces timerShow's 400 ms interval. The left padding of 9 keeps child
        /// controls clear of the 8-pixel arrow strip painted in OnPaintBackground.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerHide = new System.Windows.Forms.Timer(this.components);
            this.timerMouse = new System.Windows.Forms.Timer(this.components);
            this.timerShow = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerHide
            // 
            this.timerHide.Tick += new System.EventHandler(this.timerHide_Tick);
            // 
            // timerMouse
            // 
            this.timerMouse.Tick += new System.EventHandler(this.timerMouse_Tick);
            // 
            // timerShow
            // 
            this.timerShow.Interval = 400;
            this.timerShow.Tick += new System.EventHandler(this.timerShow_Tick);
            // 
            // PELMETRAPointingPanel
            // 
            this.Name = "PELMETRAPointingPanel";
            this.Padding = new System.Windows.Forms.Padding(9, 1, 1, 1);
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The timers act as one-shots: each tick stops its own timer first.
        /// </summary>
        private void timerShow_Tick(object sender, EventArgs e)
        {
            StopTimerHide();
            StopTimerShow();

            PELMETRAShow();
        }

        private void timerHide_Tick(object sender, EventArgs e)
        {
            StopTimerHide();

            // If the mouse is back over the panel or hiding is suspended, the panel stays open
            // until the next leave schedules another hide.
            if (CanHide()) PELMETRAHide();
        }

        private void timerMouse_Tick(object sender, EventArgs e)
        {
            StartTimerMouse(100);
        }

        private void CheckMouseOver()
        {
            if (this.Visible)
            {
                if (this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition)))
                {
                    // True when the mouse was not over the panel at the previous poll, so the
                    // enter hook runs only on that change.
                    bool mouseOverBefore = !_mouseOver;
                    _mouseOver = true;
                    if (mouseOverBefore) PELMETRAMouseEnter();
                }
                else
                {
                    bool mouseLeftMe = _mouseOver;
                    _mouseOver = false;
                    if (mouseLeftMe) PELMETRAMouseLeave();
                }
            }
        }

        /// <summary>
        /// In run mode, draws a white box with a navy border starting at x 8, leaving the left
        /// strip for the arrow image at _imgLocation. Otherwise it uses default background
        /// painting.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (CALNETECRunMode.Active)
            {
                e.Graphics.FillRectangle(Brushes.White, 8, 0, this.Width - 8, this.Height - 1);
                e.Graphics.DrawRectangle(Pens.Navy, 8, 0, this.Width - 9, this.Height - 1);
                e.Graphics.DrawImageUnscaled(IMG, _imgLocation);
            }
            else base.OnPaintBackground(e);
        }
    }
}
