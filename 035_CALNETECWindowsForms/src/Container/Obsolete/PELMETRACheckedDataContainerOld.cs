/*
 * Turns a data container into a panel whose header is a check box that switches all its other
 * child controls on or off. In Hide style the unchecked children become invisible, and in Disable
 * style they become disabled. Setting Checked, from code or from a header click, applies that
 * state to every child except the header, re-fits the panel height and raises
 * PELMETRACheckedValueSetOrChanged. Auto-height re-runs on every invalidation, and the header is
 * kept at the back of the z-order. When CALNETECRunMode.Active is false, none of the toggling,
 * resizing or click and paint wiring happens; EndInit applies the starting state once designer
 * initialization completes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Panels;

namespace CALNETEC.Windows.Forms.Container.Obsolete
{
    /// <summary>
    /// Adds the check-box header on top of the base data container; ISupportInitialize is
    /// implemented only so that EndInit can apply the initial check state.
    /// </summary>
    public class PELMETRACheckedDataContainerOld : PELMETRADataContainer, ISupportInitialize
    {
        private System.ComponentModel.IContainer components;
        private CheckBox chkHeader;
        private bool _showSpacerLine;
        /// <summary>
        /// Selects how XAutoHeight resizes the panel; None leaves the height alone.
        /// </summary>
        private PELMETRAAutoSizeMode _autoHeight;

        [Category("PELMETRACheckedDataContainerControl")]
        public event PELMETRABoolValueSetEventHandler PELMETRACheckedValueSetOrChanged
        {
            // Handlers live in the control's shared Events list under a private key object, so no
            // delegate field is needed per event.
            add { Events.AddHandler(_eventKeyPELMETRACheckedValueSetOrChanged, value); }
            remove { Events.RemoveHandler(_eventKeyPELMETRACheckedValueSetOrChanged, value); }
        }

        protected bool IsHookedPELMETRACheckedValueSetOrChanged()
        {
            return Events[_eventKeyPELMETRACheckedValueSetOrChanged] != null;
        }

        private void RaisePELMETRACheckedValueSetOrChanged(object ySender, PELMETRABoolValueSetEventArgs yArgs)
        {
            // The type pattern skips the call when no handler is attached, because the list
            // returns null for an unused key.
            if (Events[_eventKeyPELMETRACheckedValueSetOrChanged] is PELMETRABoolValueSetEventHandler h)
                h(ySender, yArgs);
        }

        [Browsable(false)]
        public CheckBox Header { get { return chkHeader;} }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(true)] [Category("PELMETRADataControl")]
        public bool AutoXableControls
        {
            // Read only in ISupportInitialize.EndInit, so changing it after initialization has no
            // immediate effect.
            get { return _autoXableControls; }
            set { _autoXableControls = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue( 4)] [Category("PELMETRADataControl")]
        public int AutHeightPadding
        {
            // Extra pixels added below the lowest child when XAutoHeight computes the fitted
            // height.
            get { return _autHeightPadding;}
            set { _autHeightPadding = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRAAutoSizeMode.None)]
        [Category("PELMETRADataControl")]
        public PELMETRAAutoSizeMode AutoHeight
        {
            get { return _autoHeight; }
            // Assigning a mode re-fits the height at once instead of waiting for the next
            // invalidation.
            set { _autoHeight = value; 
                XAutoHeight(); }
        }

        /// <summary>
        /// Fits the height to the content. Example: lowest child bottom 150, Padding.Vertical 6 and
        /// AutHeightPadding 4 give iMax 160. GrowOnly with Height 182 keeps 182, and GrowAndShrink
        /// sets 160.
        /// </summary>
        private void XAutoHeight()
        {
            if (!CALNETECRunMode.Active)
                return;

            // Only top or bottom docking lets the panel choose its own height, so any other Dock
            // value leaves Height untouched.
            if (_autoHeight != PELMETRAAutoSizeMode.None && (Dock == DockStyle.Top || Dock == DockStyle.Bottom))
            {
                int iMax = PELMETRAControlHelpers.GetMaximumBottom(Controls, true, true);
                iMax += Padding.Vertical + AutHeightPadding;
                if (_autoHeight == PELMETRAAutoSizeMode.GrowOnly)
                    Height = Math.Max(iMax, Height);
                else if (_autoHeight == PELMETRAAutoSizeMode.GrowAndShrink)
                    Height = Math.Max(iMax, Padding.Vertical);
               
            }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue("")] [Category("PELMETRADataControl")]
        public string Caption
        {
            get { return _caption; }
            // The header check box shows the caption, and Invalidate(true) repaints it together
            // with its spacer line.
            set { _caption = value; chkHeader.Text = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Transparent")] [Category("PELMETRADataControl")]
        public Color CaptionBackColor
        {
            get { return _captionBackColor; }
            set { _captionBackColor = value; chkHeader.BackColor = value; }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)] [Category("PELMETRADataControl")]
        public int CaptionLeft
        {
            get { return _captionLeft; }
            // The left padding shifts the check box content and is also where chkHeader_Paint ends
            // its short leading line.
            set { _captionLeft = value; chkHeader.Padding = new Padding(value, 0, 0, 0); Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(8)] [Category("PELMETRADataControl")]
        public int CaptionRight
        {
            get { return _captionRight; }
            set { _captionRight = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(PELMETRACheckedPanelStyle.Disable)] [Category("PELMETRADataControl")]
        public PELMETRACheckedPanelStyle CheckStyle
        {
            get { return _checkStyle; }
            // Stored only; the new style takes effect on the next Checked assignment or EndInit.
            set { _checkStyle = value;}
        }
        
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)] [Category("PELMETRADataControl")]
        public bool ShowSpacerLine
        {
            get { return _showSpacerLine; }
            set { _showSpacerLine = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(Color), "Gainsboro")] [Category("PELMETRADataControl")]
        public Color SpacerLineColor
        {
            get { return _spacerLineColor; }
            set { _spacerLineColor = value; Invalidate(true); }
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)] [Category("PELMETRADataControl")]
        public bool Checked
        {
            get { return chkHeader.Checked; }
            set
            {
                // Computed before the assignment so the event can tell a real change from a
                // repeated set of the same value.
                bool iChanged = chkHeader.Checked != value;
                chkHeader.Checked = value;
                // At design time only the check box state is stored; children stay as designed and
                // no event fires.
                if (CALNETECRunMode.Active)
                {
                    XShowOrEnableControls();
                    OnPELMETRACheckedValueSetOrChanged(value, iChanged);
                }
            }
        }

        private void chkHeader_Click(object sender, EventArgs e)
        {
            // Routes the user's click through the Checked setter, so a click gets the same child
            // toggling and event as an assignment in code.
            Checked = chkHeader.Checked;
        }
        
        protected virtual void OnPELMETRACheckedValueSetOrChanged(bool yChecked, bool yChanged)
        {
            this.RaisePELMETRACheckedValueSetOrChanged(this, new PELMETRABoolValueSetEventArgs(yChecked, yChanged));
        }

        /// <summary>
        /// Identity of this object is the key into Events; the field initializer runs before any
        /// add or remove can happen.
        /// </summary>
        private object _eventKeyPELMETRACheckedValueSetOrChanged = new object();
        private string _caption = "";
        private Color _captionBackColor = Color.Transparent;
        private int _captionLeft = 10;
        private int _captionRight = 8;
        private PELMETRACheckedPanelStyle _checkStyle = PELMETRACheckedPanelStyle.Disable;
        private Color _spacerLineColor = Color.Gainsboro;
        private bool _autoXableControls = true;
        private int _autHeightPadding = 4;
        /// <summary>
        /// Hide and any value not listed share the default branch and set Visible; Disable sets
        /// Enabled. Both branches then re-fit the height and repaint.
        /// </summary>
        private void XShowOrEnableControls()
        {
            if (!CALNETECRunMode.Active)
                return;
            switch (_checkStyle)
            {
                case PELMETRACheckedPanelStyle.Hide:
                default:
                    foreach (Control iControl in this.E2XGetControlsArray())
                    {
                        // The header is skipped so the user can always re-check it.
                        if (iControl != chkHeader)
                            iControl.Visible = Checked;
                    }
                    XAutoHeight();
                    Invalidate(true);
                    break;
                case PELMETRACheckedPanelStyle.Disable:
                    foreach (Control iControl in this.E2XGetControlsArray())
                    {
                        if (iControl != chkHeader)
                            iControl.Enabled = Checked;
                    }
                    XAutoHeight();
                    Invalidate(true);
                    break;
            }
        }

        /// <summary>
        /// Click and paint handlers are attached only at runtime, so the designer never toggles
        /// children or draws spacer lines.
        /// </summary>
        public PELMETRACheckedDataContainerOld()
        {
            InitializeComponent();
            if (CALNETECRunMode.Active)
            {
                chkHeader.Click += new EventHandler(chkHeader_Click);
                chkHeader.Paint += new PaintEventHandler(chkHeader_Paint);
            }
        }

        /// <summary>
        /// Builds the header as a 20-pixel check box docked to the top and registers it with the
        /// base class's cmEventNotifier, which the base constructor has already created.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkHeader = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // chkHeader
            // 
            this.chkHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.cmEventNotifier.SetEventNotification(this.chkHeader, true);
            this.chkHeader.Location = new System.Drawing.Point(0, 0);
            this.chkHeader.Name = "chkHeader";
            this.chkHeader.Size = new System.Drawing.Size(543, 20);
            this.chkHeader.TabIndex = 0;
            this.chkHeader.Text = "<Header>";
            this.chkHeader.UseVisualStyleBackColor = true;
            // 
            // PELMETRACheckedDataContainerOld
            // 
            this.Controls.Add(this.chkHeader);
            this.Size = new System.Drawing.Size(543, 182);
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
        
        /// <summary>
        /// Every invalidation, including the ones from property setters and toggling, re-runs the
        /// height fit.
        /// </summary>
        protected override void OnInvalidated(InvalidateEventArgs e)
        {
            base.OnInvalidated(e);
            XAutoHeight();
        }

        /// <summary>
        /// In WinForms docking, the rear-most control is docked first, so sending the header back
        /// keeps it at the very top whenever children are added or removed.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (chkHeader != null) 
                chkHeader.SendToBack();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            if (chkHeader != null) 
                chkHeader.SendToBack();
        }

        /// <summary>
        /// Draws spacer lines at half the header height. Example: Padding.Left 10, height 20 and
        /// text width 50 give a short line from x 2 to 6 and a long line from 10+20+50+8=88 to the
        /// right edge.
        /// </summary>
        private void chkHeader_Paint(object sender, PaintEventArgs e)
        {
            if (!_showSpacerLine)
                return;
            // The short leading line is drawn only when the left padding leaves room after its
            // 2-pixel start.
            if (chkHeader.Padding.Left > 2)
                PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(2, chkHeader.Height / 2), new Point(chkHeader.Padding.Left * 2 / 3, chkHeader.Height / 2));
            Size zSize = TextRenderer.MeasureText(chkHeader.Text, chkHeader.Font);
            int iLeft = chkHeader.Padding.Left + 20 + zSize.Width + 8;
            PELMETRAGraphics.DrawLine(e.Graphics, _spacerLineColor, new Point(iLeft, chkHeader.Height / 2), new Point(chkHeader.Width, chkHeader.Height / 2));
        }

        void ISupportInitialize.BeginInit()
        {
            
        }

        void ISupportInitialize.EndInit()
        {
            if (AutoXableControls)
                XShowOrEnableControls();
        }
    }
}
