/*
 * A fixed-size transparent panel serves as a drop-target indicator while docking content is
 * dragged. During a drag-over it accepts docking or sidebar descriptors as a move and invalidates
 * itself. While the left button is held, painting hit-tests the cursor against four edge strips
 * and records the hovered side in TargetDockStyle. It then fills the hovered strip sky blue and
 * the rest white, and draws an image over the whole panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using CALNETEC.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Docking
{
    public class PELMETRADockingDragDropTargetPanel : Panel
    {
        private ImageList imageList;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set only by ActivePanelChanged during painting; it starts as DockStyle.None, the enum's
        /// default value.
        /// </summary>
        private DockStyle _targetDockStyle;

        [Browsable(false)]
        public DockStyle TargetDockStyle
        {
            get { return _targetDockStyle; }
        }

        public PELMETRADockingDragDropTargetPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            // The strip rectangles are computed from Width and Height, so at 112 by 112 each strip
            // is 32 thick and 48 long, leaving 32 by 32 corners.
            this.MaximumSize = new Size(112, 112);
            this.MinimumSize = new Size(112, 112);
            this.Size = new Size(112, 112);

            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELMETRADockingDragDropTargetPanel));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            //
            // imageList
            //
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.White;
            this.imageList.Images.SetKeyName(0, "DockingMask.png");
            this.imageList.Images.SetKeyName(1, "DockingMask2.png");
            this.imageList.Images.SetKeyName(2, "DockingMask3.png");
            this.ResumeLayout(false);
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);

            // Other data leaves e.Effect as it was.
            if (e.Data.PELMETRAGetDataPresent(typeof(PELMETRADockingDragDropDescriptor))
                || e.Data.PELMETRAGetDataPresent(typeof(CALNETEC.Windows.Forms.SideBars.PELMETRASideBarDragDropDescriptor)))
            {
                e.Effect = DragDropEffects.Move;
            }

            // Forces a repaint so the highlight follows the cursor.
            this.Invalidate();
        }

        private Rectangle LeftPanel
        {
            get { return new Rectangle(0, 32, 32, Height - 64); }
        }

        private Rectangle RigthPanel
        {
            get { return new Rectangle(Width - 32, 32, 32, Height - 64); }
        }

        private Rectangle TopPanel
        {
            get { return new Rectangle(32, 0, Width - 64, 32); }
        }

        private Rectangle BottomPanel
        {
            get { return new Rectangle(32, Height - 32, Width - 64, 32); }
        }

        private Rectangle MiddlePanel
        {
            // At 112 by 112 this gives (40,40,32,32).
            get { return new Rectangle((Width - 32) / 2, (Height - 32) / 2, 32, 32); }
        }

        private bool ActivePanelChanged()
        {
            DockStyle oldStyle = _targetDockStyle;
            // Control.MousePosition is in screen coordinates, so it is converted before testing
            // against the client-space strips.
            Point pos = PointToClient(Control.MousePosition);

            if (LeftPanel.Contains(pos))
            {
                _targetDockStyle = DockStyle.Left;
            }
            else if (RigthPanel.Contains(pos))
            {
                _targetDockStyle = DockStyle.Right;
            }
            else if (TopPanel.Contains(pos))
            {
                _targetDockStyle = DockStyle.Top;
            }
            else if (BottomPanel.Contains(pos))
            {
                _targetDockStyle = DockStyle.Bottom;
            }
            else
            {
                // Corners and the gap around the centre both land here, and that lights the middle
                // square.
                _targetDockStyle = DockStyle.None;
            }

            // The caller uses this to skip repainting when the cursor stays over the same target.
            return oldStyle != _targetDockStyle;
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left)
            {
                Point pos = PointToClient(Control.MousePosition);

                // Painting happens only when the target changed or the cursor is outside the
                // panel. Otherwise nothing is drawn.
                if (ActivePanelChanged() || !ClientRectangle.Contains(pos))
                {
                    base.OnPaintBackground(e);
                    PELMETRAGraphics.FillRectangle(e.Graphics, _targetDockStyle == DockStyle.Left ? Color.SkyBlue : Color.White, LeftPanel);
                    PELMETRAGraphics.FillRectangle(e.Graphics, _targetDockStyle == DockStyle.Right ? Color.SkyBlue : Color.White, RigthPanel);
                    PELMETRAGraphics.FillRectangle(e.Graphics, _targetDockStyle == DockStyle.Top ? Color.SkyBlue : Color.White, TopPanel);
                    PELMETRAGraphics.FillRectangle(e.Graphics, _targetDockStyle == DockStyle.Bottom ? Color.SkyBlue : Color.White, BottomPanel);
                    PELMETRAGraphics.FillRectangle(e.Graphics, _targetDockStyle == DockStyle.None ? Color.SkyBlue : Color.White, MiddlePanel);

                    if (imageList != null && imageList.Images.Count > 0)
                    {
                        // Drawn after the fills and stretched across the client area.
                        e.Graphics.DrawImage(imageList.Images[2], ClientRectangle);
                    }
                }
            }
        }
    }
}
