/*
 * Hosts a horizontal FlowLayoutPanel, Content, in a fixed strip and scrolls it sideways by moving
 * its X position, with arrow labels docked at both ends. The field _offsetLeft is the scroll
 * state: the size handler and the arrow timer ticks write it, and PELMETRAShowContentPanel applies
 * it to Content and sets arrow visibility from it. Content's width is summed from its children by
 * CalculateWidth on load and whenever a child is added or removed. Arrow visibility changes only
 * in PELMETRAShowContentPanel.
 */
namespace CALNETEC.Windows.Forms.Panels
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using CALNETEC.Common;
    using CALNETEC.Windows.Forms.Labels;
    using CALNETEC.Windows.Forms.Images;

    /// <summary>
    /// Control, das darüberliegende Scrollleisten hat und es ermöglicht, bei mehr Inhalten als in den Content reingehen
    /// die Controls nach rechts und links scrollen lassen
    /// </summary>
    [Obsolete( "16.03.2022/MMU E2KGUILayout" )]
    public class E2KHScrollableFlowLayoutPanel : PELMETRAUserControl, System.ComponentModel.ISupportInitialize
    {
        #region Properties

        /// <summary>
        /// Content's X position inside the control; 0 puts its left edge at the control's left
        /// edge, negative values mean it is scrolled left by that many pixels.
        /// </summary>
        private int _offsetLeft;

        /// <summary>
        /// Width seen at the previous SizeChanged, used to tell growing from shrinking; it starts
        /// at 0, so the first resize counts as growing.
        /// </summary>
        private int _lastWidth;

        /// <summary>
        /// gibt den Offset gegenüber des Hauptcontrols wieder
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int OffsetLeft
        {
            get { return _offsetLeft; }
        }

        /// <summary>
        /// Read when the control narrows while Content overflows: true pins Content's right edge to
        /// the control's right edge, false keeps the current offset.
        /// </summary>
        private bool _shrinkLeft;

        /// <summary>
        /// Gibt an, ob der Content beim Verkleinern nach links geschoben wird.
        /// </summary>
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAScrollablePanel")]
        [Description("Soll der Content beim Verkleinern nach links geschoben werden ?")]
        public bool ShrinkLeft
        {
            get { return _shrinkLeft; }
            set { _shrinkLeft = value; }
        }

        private bool _useWhiteImages;
        [DefaultValue(false)]
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("PELMETRAScrollablePanel")]
        [Description("Soll weiße Controls angezeigt werden?")]
        public bool UseWhiteImages
        {
            get { return _useWhiteImages; }
            set
            {
                _useWhiteImages = value;
                // Setting false restores the same images the constructor assigns at run time.
                if (_useWhiteImages)
                {
                    lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrowWhite;
                    lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrowWhite;
                }
                else
                {
                    lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrow;
                    lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrow;
                }
            }
        }

        #endregion

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            PELMETRAShowContentPanel();
        }

        #endregion

        #region PELMETRAContent

        public Control PELMETRAAddContentControl(Control yControl)
        {
            Content.Controls.Add(yControl);
            // Index 0 makes the new control the first one the flow layout places, so it appears at
            // the left end; ControlAdded then recomputes Content's width.
            Content.Controls.SetChildIndex(yControl, 0);
            return yControl;
        }

        public Control PELMETRARemoveContentControl(Control yControl)
        {
            Content.Controls.Remove(yControl);
            return yControl;
        }

        public void PELMETRARemoveContentControlsAndDispose()
        {
            // Children are copied to an array first because disposing a child removes it from
            // Content.Controls, which would change the collection being enumerated.
            foreach (object o in Content.Controls.Cast<Control>().ToArray())
            {
                ((System.Windows.Forms.Control)o).Dispose();
            }
            Content.Controls.Clear();
        }

        #endregion

        #region Constructor

        public E2KHScrollableFlowLayoutPanel()
        {
            this.InitializeComponent();

            // Only in run mode are the default arrow images set and both arrows hidden until
            // PELMETRAShowContentPanel shows the ones needed.
            if (CALNETECRunMode.Active)
            {
                lblScrollLeft.ImageKeyName = PELMETRAImageNames.MENUS.SmallLeftArrow;
                lblScrollRight.ImageKeyName = PELMETRAImageNames.MENUS.SmallRightArrow;

                lblScrollLeft.Visible = false;
                lblScrollRight.Visible = false;
            }
        }

        #endregion

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Sets Content's width but leaves arrow visibility to the next
            // PELMETRAShowContentPanel call.
            PELMETRAResizeContentPanel();
        }

        #endregion

        #region Events

        private void PELMETRAScrollablePanel_SizeChanged(object sender, EventArgs e)
        {
            // Growing with a gap to the right of Content raises the offset so the right edges
            // meet: width 300, Content 500, offset -250 gives a right edge at 250 ≤ 300, so the
            // offset becomes 300 - 500 = -200. Content that fits resets to offset 0.
            if (Content.Width > Width)
            {
                if (_lastWidth < Width)
                {
                    if (_offsetLeft + Content.Width <= Width)
                    {
                        _offsetLeft = Width - Content.Width;
                    }
                }
                else
                {
                    if (_shrinkLeft)
                    {
                        _offsetLeft = Width - Content.Width;
                    }
                }
            }
            else
            {
                _offsetLeft = 0;
            }
            PELMETRAShowContentPanel();
            _lastWidth = Width;
        }

        /// <summary>
        /// NEUEBERECHNUNG DER BREITE DER CONTENT PANELS
        /// </summary>
        public void PELMETRAResizeContentPanel(bool yShowContent = false)
        {
            if (Content != null)
            {
                int newwidth = CalculateWidth();

                Content.Location = new Point(_offsetLeft, 0);
                Content.Size = new Size(newwidth, Height);
                if (yShowContent) { PELMETRAShowContentPanel(); }
            }
        }

        /// <summary>
        /// SHOW LAYOUT
        /// </summary>
        public void PELMETRAShowContentPanel()
        {
            if (Content != null)
            {
                Content.Location = new Point(_offsetLeft, 0);

                // The right arrow shows while part of Content lies past the right edge, the left
                // arrow while part lies before the left edge.
                lblScrollRight.Visible = _offsetLeft + Content.Width > Width;
                lblScrollLeft.Visible = _offsetLeft < 0;

                Content.Height = Height;
            }
        }

        private int CalculateWidth()
        {
            // Padding plus each child's width and horizontal margin: padding 0 and two 100-pixel
            // children with 3-pixel margins per side give 0 + 106 + 106 = 212. All children are
            // counted as one row.
            int newwidth = Content.Padding.Horizontal;
            foreach (Control c in Content.Controls)
            {
                newwidth += c.Width + c.Margin.Horizontal;
            }
            return newwidth;
        }


        private void lblScrollLeft_TimerTick(object sender, EventArgs e)
        {
            // Each tick moves Content 7 pixels right, clamped at 0 so its left edge never passes
            // the control's left edge.
            _offsetLeft += 7;
            _offsetLeft = Math.Min(_offsetLeft, 0);
            PELMETRAShowContentPanel();
        }

        private void lblScrollRight_TimerTick(object sender, EventArgs e)
        {
            _offsetLeft -= 7;
            // Each tick moves Content 7 pixels left, clamped at Width - Content.Width, where its
            // right edge meets the control's right edge; width 300 and Content 500 stop at -200.
            _offsetLeft = Math.Max(_offsetLeft, Width - Content.Width);
            PELMETRAShowContentPanel();
        }

        /// <summary>
        /// Adding or removing a child recalculates the content width, but the arrows are not
        /// refreshed until the next call to PELMETRAShowContentPanel.
        /// </summary>
        private void Content_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            PELMETRAResizeContentPanel();
        }

        private void Content_ControlRemoved(object sender, System.Windows.Forms.ControlEventArgs e)
        {
            PELMETRAResizeContentPanel();
        }

        #endregion

        #region DISPOSE

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code
        private System.ComponentModel.IContainer components;

        public System.Windows.Forms.FlowLayoutPanel Content;

        private PELMETRAPushLabel lblScrollLeft;
        private PELMETRAPushLabel lblScrollRight;

        /// <summary>
        /// Both arrows are 12 pixels wide and docked to the sides; Content is placed by hand, so
        /// its location and size here are replaced by PELMETRAResizeContentPanel and
        /// PELMETRAShowContentPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.Content = new System.Windows.Forms.FlowLayoutPanel();
            this.lblScrollLeft = new PELMETRAPushLabel();
            this.lblScrollRight = new PELMETRAPushLabel();
            this.SuspendLayout();
            // 
            // Content
            // 
            this.Content.Location = new System.Drawing.Point(30, 0);
            this.Content.Name = "Content";
            this.Content.Size = new System.Drawing.Size(423, 38);
            this.Content.TabIndex = 8;
            this.Content.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.Content_ControlAdded);
            this.Content.ControlRemoved += new System.Windows.Forms.ControlEventHandler(this.Content_ControlRemoved);
            // 
            // lblScrollLeft
            // 
            this.lblScrollLeft.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblScrollLeft.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblScrollLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblScrollLeft.EnableMouseHighLighting = true;
            this.lblScrollLeft.Location = new System.Drawing.Point(0, 0);
            this.lblScrollLeft.Name = "lblScrollLeft";
            this.lblScrollLeft.Size = new System.Drawing.Size(12, 61);
            this.lblScrollLeft.TabIndex = 11;
            this.lblScrollLeft.TimerTick += new System.EventHandler(this.lblScrollLeft_TimerTick);
            // 
            // lblScrollRight
            // 
            this.lblScrollRight.BorderColor = System.Drawing.Color.Gainsboro;
            this.lblScrollRight.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
            this.lblScrollRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblScrollRight.EnableMouseHighLighting = true;
            this.lblScrollRight.Location = new System.Drawing.Point(669, 0);
            this.lblScrollRight.Name = "lblScrollRight";
            this.lblScrollRight.Size = new System.Drawing.Size(12, 61);
            this.lblScrollRight.TabIndex = 10;
            this.lblScrollRight.TimerTick += new System.EventHandler(this.lblScrollRight_TimerTick);
            // 
            // E2KHScrollableFlowLayoutPanel
            // 
            this.Controls.Add(this.lblScrollLeft);
            this.Controls.Add(this.lblScrollRight);
            this.Controls.Add(this.Content);
            this.Name = "E2KHScrollableFlowLayoutPanel";
            this.Size = new System.Drawing.Size(681, 61);
            this.SizeChanged += new System.EventHandler(this.PELMETRAScrollablePanel_SizeChanged);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
