/*
 * Extender provider that draws a rounded double frame with a caption around any control it is
 * switched on for. SetUseGroupProvider saves the control's padding, replaces it with one sized
 * from the system small icon width and hooks Paint and Resize. Switching it off restores the
 * padding and unhooks both handlers. The Paint handler takes its caption from GroupFrameCaption of
 * IE2KGroupFrameProviderExtendee, or else from AccessibleName. It draws only on full repaints,
 * which the Resize handler triggers by invalidating the whole control. _htxControls is the shared
 * record of which controls are framed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.GroupBoxes
{
    [ProvideProperty("UseGroupProvider", typeof(Control))]
    [ProvideProperty("Caption", typeof(IE2KGroupFrameProviderExtendee))]
    public class PELMETRAGroupFrameProvider : System.ComponentModel.Component, IExtenderProvider
    {
        #region Definitions and Initialization

        /// <summary>
        /// Framed controls with the padding they had before; whether a key is present is what
        /// GetUseGroupProvider reports.
        /// </summary>
        private HashtableEx<Control, PELMETRAGroupFrameProvider.ControlInfo> _htxControls = new HashtableEx<Control, PELMETRAGroupFrameProvider.ControlInfo>();

        public PELMETRAGroupFrameProvider()
        {

        }

        public PELMETRAGroupFrameProvider(System.ComponentModel.IContainer container)
        {
            // Adding itself to the container lets the container dispose this provider along with
            // its other components.
            container.Add(this);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion Definitions and Initialization

        #region Public properties

        private Color _groupLineColor = Color.Empty;
        private Color _groupBackColor = Color.Empty;

        public Color GroupLineColor
        {
            get { return _groupLineColor; }
            set { _groupLineColor = value; }
        }

        public Color GroupBackColor
        {
            get { return _groupBackColor; }
            set { _groupBackColor = value; }
        }
        #endregion Public properties


        #region Private members

        /// <summary>
        /// Holds the padding a control had before the provider replaced it.
        /// </summary>
        public class ControlInfo
        {
            private Padding _padding;

            public Padding Padding
            {
                get { return _padding; }
                set { _padding = value; }
            }
        }

        private int PAD
        {
            // All frame sizes derive from the system small icon width. With a width of 16, padding
            // becomes 4, 16, 4, 4 and the caption band is 14 pixels high.
            get { return SystemInformation.SmallIconSize.Width; }
        }
        #endregion Private members


        #region Setter/Getter Extender Provider

        public bool GetUseGroupProvider(Control yControl)
        {
            return _htxControls.ContainsKey(yControl);
        }


        public void SetUseGroupProvider(Control yControl, bool value)
        {
            if (value)
            {
                if (!_htxControls.ContainsKey(yControl))
                {
                    PELMETRAGroupFrameProvider.ControlInfo info = new ControlInfo();
                    
                    Control c1 = yControl;
                    // The original padding is saved before it is overwritten, so turning the
                    // property off can restore it.
                    info.Padding = yControl.Padding;
                    c1.Padding = new System.Windows.Forms.Padding(this.PAD / 4, this.PAD, this.PAD / 4, this.PAD / 4);

                    c1.Paint += new PaintEventHandler(_control_Paint);
                    c1.Resize += new EventHandler(_control_Resize);

                    _htxControls[c1] = info;

                    // Repaint existing Control
                    yControl.Invalidate();
                }
            }
            else
            {
                if (_htxControls.ContainsKey(yControl))
                {
                    PELMETRAGroupFrameProvider.ControlInfo info = _htxControls[yControl];

                    if (info != null)
                    {
                        yControl.Padding = info.Padding;

                        yControl.Paint -= new PaintEventHandler(_control_Paint);
                        yControl.Resize -= new EventHandler(_control_Resize);
                    }
                    else
                    {
                        // An entry without saved info has nothing to restore, so padding is reset
                        // to 0 and no handlers are removed.
                        yControl.Padding = new System.Windows.Forms.Padding(0);
                    }

                    _htxControls.Remove(yControl);

                    // Repaint existing Control after changing Padding-value.
                    yControl.Invalidate();
                }
            }
        }

        #endregion Setter/Getter Extender Provider

        #region Events

        private void _control_Resize(object sender, EventArgs e)
        {
            Control c = sender as Control;
            if (c != null)
            {
                // Resizing invalidates the whole control, which gives Paint the full clip
                // rectangle it needs to draw the frame.
                if (_htxControls[c] != null)
                    c.Invalidate();
            }
        }

        private void _control_Paint(object sender, PaintEventArgs e)
        {
            Control c = sender as Control;
            if (c != null)
            {
                // The frame is drawn only when the whole client area is repainted; a partial
                // invalidation leaves the frame untouched.
                if (_htxControls[c] != null && e.ClipRectangle == c.ClientRectangle)
                {
                    // Determine Caption using interface-implementing member
                    // or just use AccessibleName
                    string yCaption = "";

                    if (c is IE2KGroupFrameProviderExtendee)
                        yCaption = ((IE2KGroupFrameProviderExtendee)c).GroupFrameCaption;
                    else
                        yCaption = c.AccessibleName;

                    // Fill any margin in steady color
                    PELMETRAGraphics.FillRectangle(e.Graphics, c.BackColor, e.ClipRectangle);

                    // The outer line is moved down by PAD / 2 - 1, which is 7 pixels with PAD 16,
                    // so it runs through the caption band.
                    Rectangle rect = PELMETRAGraphics.Shrink(e.ClipRectangle, 0, PAD / 2);

                    // line on white background, starting under the text
                    rect.X = rect.X;
                    rect.Y += PAD / 2 - 1;
                    
                    PELMETRAGraphics.DrawRoundedRectangle(e.Graphics, Color.FromArgb(213,223,229), rect, 2);

                    // some white space around rectangle
                    rect = PELMETRAGraphics.Shrink(rect, 2, 2);
                    // The inner white line sits inside the outer one, shrunk by 2 and shifted one
                    // pixel right and down.
                    rect.X += 1;
                    rect.Y += 1;

                    // Outline for content - the content is not covered
                    PELMETRAGraphics.DrawRoundedRectangle(e.Graphics, Color.White, rect, 2);

                    if (yCaption != "")
                    {
                        Size textSize = e.Graphics.MeasureString(yCaption, c.Font).ToSize();
                        // Width is the measured caption width passed through ScalingHelpers.Scale
                        // with PAD / 16, which is 1.0 for PAD 16, plus PAD / 4 pixels of margin.
                        int width = ScalingHelpers.Scale(textSize.Width, PAD / 16.0f) + PAD / 4;

                        rect = new Rectangle(e.ClipRectangle.X + PAD / 2, 0, width, PAD - 2);

                        // Filling the caption band with the back color erases the frame lines
                        // under the text before the text is drawn centred in black.
                        PELMETRAGraphics.FillRectangle(e.Graphics, c.BackColor, rect);

                        StringFormat sf = StringFormat.GenericDefault;
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;

                        TextRenderer.DrawText(e.Graphics, yCaption, c.Font, rect, Color.Black, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                    }
                }
            }
        }

        #endregion Events


        public bool CanExtend(object extendee)
        {
            // Any Control, or any object implementing IE2KGroupFrameProviderExtendee, can be
            // extended.
            if (extendee is IE2KGroupFrameProviderExtendee)
                return true;

            if (extendee is Control)
                return true;

            return false;
        }


    }
}
