/*
 * Turns the tool window into one that can shrink to its header strip and grow back. A FIXTOP label
 * added to the header at run time, or a double click on the header or its caption, flips
 * IsFixedToTop. XSetFixedToTop then resizes the form, and XShowWindowState swaps the label image.
 * While collapsed, the full bounds are kept in _bounds and used later to restore the size.
 * Activation handlers switch the label image and caption color between white and dark variants,
 * and the dark ones apply because this class turns UseInactiveColor on by default.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using CALNETEC.Common;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Forms;

namespace CALNETEC.Windows.Forms.ToolWindows
{
    public partial class PELMETRAFormCollapsibleToolWindow : PELMETRAFormToolWindow
    {
        /// <summary>
        /// Only created when CALNETECRunMode.Active is set, so at design time this stays null and
        /// the activation handlers below would throw if they ran.
        /// </summary>
        private PELMETRALabel lblFixTop;
        /// <summary>
        /// Width used when collapsing; 0 means XSetFixedToTop sums the caption, FIXTOP label and
        /// close label widths plus padding instead.
        /// </summary>
        private int _fixedTopWidth = 0;
        private bool _isFixedToTop = false;
        /// <summary>
        /// The base constructor calls this through EnsureAllDefaults, so collapsible windows start
        /// with UseInactiveColor true and OnDeactivate's dark styling takes effect.
        /// </summary>
        protected override bool GetDefaultUseInactiveColor()
        {
            return true;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        [Category("PELMETRACollapsibleToolWindowForm")]
        [Description("Wenn 0, dann MeasureText(Caption)")]
        public int FixedTopWidth
        {
            get
            {
                return _fixedTopWidth;
            }
            set
            {
                _fixedTopWidth = value;
            }
        }

        /// <summary>
        /// Only holds the state; setting it directly does not resize the form, which is done by
        /// XSetFixedToTop.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsFixedToTop
        {
            get
            {
                return _isFixedToTop;
            }
            set
            {
                _isFixedToTop = value;
            }
        }

        protected void OnPELMETRAFixedToTopChanged(bool yIsFixedToTop)
        {
        }

        protected void OnPELMETRACaptionDoubleClick()
        {
            TogleFixToTop();
        }
        
        /// <summary>
        /// The flag flips first because both XSetFixedToTop and XShowWindowState read it to decide
        /// between collapsing and expanding and between images.
        /// </summary>
        protected void TogleFixToTop()
        {
            this.IsFixedToTop = !this.IsFixedToTop;
            this.XSetFixedToTop(this.IsFixedToTop);
            this.XShowWindowState();
        }

        /// <summary>
        /// InitializeComponent first clears the caption and hides the top-most label. The FIXTOP
        /// label and the double-click handlers exist only at run time. IsFixedToTop is still false
        /// here, so the first image is the white un-fixed one.
        /// </summary>
        public PELMETRAFormCollapsibleToolWindow()
        {
            this.InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                this.lblFixTop = this.PanelHeader.PELMETRAAddLabel("FIXTOP", "", PELMETRAImageNames.DOCKING.FixTopWhite, 
                                            "", PELMETRALabelStripAlignment.Right, PELMETRALabelStripDisplayStyle.ImageAndText);
                this.lblFixTop.EnableMouseHighLighting = true;
                this.lblFixTop.PELMETRASetImage(this.IsFixedToTop ? PELMETRAImageNames.DOCKING.FixBottomWhite : PELMETRAImageNames.DOCKING.FixTopWhite);
                this.lblFixTop.Click += new EventHandler(this.lblFixTop_Click);

                this.TopMost = true;
                // The caption label receives its own double clicks, so both it and the header are
                // hooked to reach the same toggle.
                PanelHeader.LabelCaption.DoubleClick += new EventHandler(panelHeader_DoubleClick);
                PanelHeader.DoubleClick += new EventHandler(panelHeader_DoubleClick);
            }
        }

        private void panelHeader_DoubleClick(object sender, EventArgs e)
        {
            this.OnPELMETRACaptionDoubleClick();
        }

        /// <summary>
        /// A window closed while collapsed is hidden first and only then restored to its saved
        /// size, so the resize happens while it is not shown; IsFixedToTop itself stays true.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (this.IsFixedToTop)
            {
                this.Hide();
                this.XSetFixedToTop(false);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the form from the watch dog before components and base resources are
            // disposed.
            E2KGUIManager.FormsWatchDog.PELMETRAEnsureFormRemoved(this);
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // The active state always uses the white image and caption, whatever UseInactiveColor
            // is.
            this.lblFixTop.Visible = true;
            this.lblFixTop.PELMETRASetImage(this.IsFixedToTop ? PELMETRAImageNames.DOCKING.FixBottomWhite : PELMETRAImageNames.DOCKING.FixTopWhite);
            this.PanelHeader.LabelCaption.SetNormalForeColor(Color.White);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            // With inactive coloring off, the white look set in OnActivated stays after
            // deactivation.
            if (this.UseInactiveColor)
            {
                this.lblFixTop.Visible = true;
                this.lblFixTop.PELMETRASetImage(this.IsFixedToTop ? PELMETRAImageNames.DOCKING.FixBottom : PELMETRAImageNames.DOCKING.FixTop);
                this.PanelHeader.LabelCaption.SetNormalForeColor(Color.Black);
            }
        }

        /// <summary>
        /// Same sequence as TogleFixToTop, started by clicking the FIXTOP label.
        /// </summary>
        private void lblFixTop_Click(object sender, EventArgs e)
        {
            this.IsFixedToTop = !this.IsFixedToTop;
            this.XSetFixedToTop(this.IsFixedToTop);
            this.XShowWindowState();
        }

        private Rectangle _bounds = Rectangle.Empty;

        /// <summary>
        /// Collapsing keeps the right edge. Example: caption 100, FIXTOP 20, close 16 and padding 4
        /// per side (8), plus 4, gives width 148, so with Right 800 the left edge becomes 652. The
        /// height is header 19 plus vertical padding 8 minus 1, which is 26. Expanding keeps the
        /// current right edge and top and takes width and height from _bounds; only a collapse
        /// fills _bounds, so restoring before any collapse requests its Empty size.
        /// </summary>
        private void XSetFixedToTop(bool yFixedToTop)
        {
            if (yFixedToTop)
            {
                int newWidth = this._fixedTopWidth;
                if (this._fixedTopWidth == 0)
                {
                    newWidth = this.PanelHeader.LabelCaption.Width +
                               this.lblFixTop.Width +
                               this.PanelHeader.LabelClose.Width +
                               this.Padding.Horizontal + 4;
                }
                // Saved before moving so the expand branch can bring back the full size.
                _bounds = this.Bounds;
                this.Location = new Point(this.Bounds.Right - newWidth, this.Bounds.Top);
                this.Size = new Size(newWidth, PanelHeader.Height + this.Padding.Vertical - 1);
            }
            else
            {
                this.Location = new Point(this.Bounds.Right - _bounds.Width, this.Bounds.Top);
                this.Size = _bounds.Size;
            }
        }

        private void XShowWindowState()
        {
            // ContainsFocus selects the white images used while active, otherwise the dark ones.
            if (this.ContainsFocus)
            {
                this.lblFixTop.PELMETRASetImage(this.IsFixedToTop ? PELMETRAImageNames.DOCKING.FixBottomWhite : PELMETRAImageNames.DOCKING.FixTopWhite);
            }
            else
            {
                this.lblFixTop.PELMETRASetImage(this.IsFixedToTop ? PELMETRAImageNames.DOCKING.FixBottom : PELMETRAImageNames.DOCKING.FixTop);
            }
            // Passing true also repaints child controls such as the header.
            this.Invalidate(true);
        }
    }
}
