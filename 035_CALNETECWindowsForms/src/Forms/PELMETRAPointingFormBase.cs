/*
 * Shows a borderless, topmost popup beside the mouse cursor, with a small arrow on its left edge
 * pointing at the cursor. ShowAtMousePosition places the form so its vertical middle is level with
 * the cursor. OnPaintBackground draws the white body, the navy frame and the arrow image.
 * Subclasses that return false from PELMETRAReshowAtSizeChange get a window region cut to the
 * arrow shape; otherwise a visible form is hidden and shown again after each resize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAPointingFormBase : PELMETRABaseForm
    {
        /// <summary>
        /// Static, so every instance shares one arrow image, loaded on first use by IMG.
        /// </summary>
        private static Image _img;

        private Image IMG
        {
            get
            {
                if (_img == null)
                    _img = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.PointingArrow);
                return _img;
            }
        }

        public void ShowAtMousePosition(int offsetX = 0, int offsetY = 0)
        {
            if (InvokeRequired)
            {
                // Re-enters on the UI thread with the same offsets.
                Invoke(new ShowPositionDelegate(ShowAtMousePosition), offsetX, offsetY);
                return;
            }

            // Form im richtigen offset an der mausposition anzeigen
            Point mousePosition = Control.MousePosition;
            // Example: with Height 227 the form moves up 113 pixels, which centres it vertically
            // on the cursor.
            mousePosition.Offset(0, -Height / 2);

            if (offsetX != 0 || offsetY != 0)
                mousePosition.Offset(offsetX, offsetY);

            Location = mousePosition;

            Show();
        }

        public PELMETRAPointingFormBase()
        {
            InitializeComponent();

            // The default PELMETRAReshowAtSizeChange returns true, so only subclasses that
            // override it get the shaped region.
            if (!PELMETRAReshowAtSizeChange())
                RecalcRegion();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!PELMETRAReshowAtSizeChange())
                RecalcRegion();

            // Hiding and showing again lets a visible form take on its new size.
            if (Visible && PELMETRAReshowAtSizeChange())
            {
                Hide();
                Show();
            }
        }

        private void RecalcRegion()
        {
            Region region = new Region(new Rectangle(0, 0, Width, Height));
            // The left 8-pixel strip is removed, except for the arrow shape added back below.
            region.Exclude(new Rectangle(0, 0, 8, Height));

            GraphicsPath path = new GraphicsPath();
            // Example: Height 227 gives y = 105, so the arrow runs from (0,112)–(0,115) at its tip
            // to (8,104)–(8,122) at the body. This lines up with the 16-pixel image drawn at the
            // same y in OnPaintBackground.
            int y = (Height - 16) / 2;
            var p1 = new Point(0, y + 7);
            var p4 = p1;
            p4.Offset(0, 3);

            var p2 = new Point(8, y - 1);
            var p3 = new Point(8, p2.Y + 18);

            path.AddLine(p1, p2);
            path.AddLine(p2, p3);
            path.AddLine(p3, p4);
            path.AddLine(p4, p1);

            region.Union(path);
            Region = region;
            this.Invalidate();
        }

        protected virtual bool PELMETRAReshowAtSizeChange()
        {
            return true;
        }

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Methodes

        /// <summary>
        /// The Manual start position lets the Location set by ShowAtMousePosition take effect. The
        /// left padding of 9 keeps docked children clear of the 8-pixel arrow strip and the frame
        /// line.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // PELMETRAPointingForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(264, 227);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PELMETRAPointingForm";
            this.Padding = new System.Windows.Forms.Padding(9, 1, 1, 1);
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.Invalidate();
        }



        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (CALNETECRunMode.Active)
            {
                // The body starts at x = 8, to the right of the arrow strip.
                e.Graphics.FillRectangle(Brushes.White, 8, 0, Width - 8, Height - 1);
                e.Graphics.DrawRectangle(Pens.Navy, 8, 0, Width - 9, Height - 1);
                if (_sizeChanged)
                    e.Graphics.FillRectangle(Brushes.White, 0, 0, 8, Height);

                e.Graphics.DrawImageUnscaled(IMG, 0, (Height - 16) / 2);

                _sizeChanged = false;
            }
            else
                base.OnPaintBackground(e);
        }
        #endregion Methodes

        /// <summary>
        /// Has the same signature as ShowAtMousePosition so it can be passed to Invoke.
        /// </summary>
        private delegate void ShowPositionDelegate(int dx, int dy);

        #region Fields


        private bool _sizeChanged;

        #endregion Fields
    }



}
