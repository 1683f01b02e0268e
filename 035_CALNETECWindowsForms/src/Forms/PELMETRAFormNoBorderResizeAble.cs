/*
 * Lets the user resize a borderless form by dragging its edges or corners. WndProc answers message
 * 0x84 with a hit-test code whenever the cursor lies in a 10-pixel band inside the client edge.
 * The band rectangles are recomputed from ClientSize on each call, so they follow the current
 * size. Double buffering, ResizeRedraw and the refresh at the end of a resize repaint the form
 * during and after sizing. All of this happens only while CALNETECRunMode.Active is true.
 */
using CALNETEC.Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAFormNoBorderResizeAble : PELMETRAFormWithManagedState
    {
        /// <summary>
        /// Hit-test codes returned in message.Result; Windows then treats the cursor as lying on
        /// that side or corner of a sizing border.
        /// </summary>
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTTOPLEFT = 13;
        private const int HTTOPRIGHT = 14;
        private const int HTBOTTOM = 15;
        private const int HTBOTTOMLEFT = 16;
        private const int HTBOTTOMRIGHT = 17;
        /// <summary>
        /// Width in pixels of the grab band inside each client edge, and the side length of each
        /// corner square.
        /// </summary>
        private const int _frameSize = 10;

        private Rectangle TopRectangle
        {
            get
            {
                return new Rectangle(0, 0, ClientSize.Width, _frameSize);
            }
        }
        private Rectangle LeftRectangle
        {
            get
            {
                return new Rectangle(0, 0, _frameSize, ClientSize.Height);
            }
        }
        private Rectangle BottomRectangle
        {
            get
            {
                // Example: with ClientSize 300×200 this band is (0,190,300,10), so a cursor at
                // (150,195) hits it.
                return new Rectangle(0, ClientSize.Height - _frameSize, ClientSize.Width, _frameSize);
            }
        }
        private Rectangle RightRectangle
        {
            get
            {
                return new Rectangle(ClientSize.Width - _frameSize, 0, _frameSize, ClientSize.Height);
            }
        }
        private Rectangle TopLeft
        {
            get
            {
                return new Rectangle(0, 0, _frameSize, _frameSize);
            }
        }
        private Rectangle TopRight
        {
            get
            {
                return new Rectangle(ClientSize.Width - _frameSize, 0, _frameSize, _frameSize);
            }
        }
        private Rectangle BottomLeft
        {
            get
            {
                return new Rectangle(0, ClientSize.Height - _frameSize, _frameSize, _frameSize);
            }
        }
        private Rectangle BottomRight
        {
            get
            {
                // Each corner square overlaps two edge bands, which is why WndProc tests the
                // corners first.
                return new Rectangle(ClientSize.Width - _frameSize, ClientSize.Height - _frameSize, _frameSize, _frameSize);
            }
        }

        public PELMETRAFormNoBorderResizeAble()
        {
            if (CALNETECRunMode.Active)
            {
                DoubleBuffered = true;
                // Repaints the whole client area on every size change, not only the newly exposed
                // part.
                SetStyle(ControlStyles.ResizeRedraw, true);
            }
        }

        protected override void WndProc(ref Message message)
        {
            // The base handler runs first so message.Result holds its default answer, which is
            // only overwritten when the cursor lies in the frame band.
            base.WndProc(ref message);

            if (CALNETECRunMode.Active)
                if (message.Msg == 0x84)
                {

                    // Cursor.Position is in screen coordinates while the frame rectangles are in
                    // client coordinates.
                    Point position = PointToClient(Cursor.Position);
                    // Corners are tested before edges: a point such as (3,3) lies in TopLeft,
                    // TopRectangle and LeftRectangle and must report HTTOPLEFT so a diagonal
                    // resize starts.
                    if (TopLeft.Contains(position))
                        message.Result = (IntPtr)HTTOPLEFT;
                    else if (TopRight.Contains(position))
                        message.Result = (IntPtr)HTTOPRIGHT;
                    else if (BottomLeft.Contains(position))
                        message.Result = (IntPtr)HTBOTTOMLEFT;
                    else if (BottomRight.Contains(position))
                        message.Result = (IntPtr)HTBOTTOMRIGHT;
                    else if (TopRectangle.Contains(position))
                        message.Result = (IntPtr)HTTOP;
                    else if (LeftRectangle.Contains(position))
                        message.Result = (IntPtr)HTLEFT;
                    else if (RightRectangle.Contains(position))
                        message.Result = (IntPtr)HTRIGHT;
                    else if (BottomRectangle.Contains(position))
                        message.Result = (IntPtr)HTBOTTOM;
                }
        }

        protected override void OnResizeEnd(EventArgs e)
        {
            base.OnResizeEnd(e);

            // Forces an immediate repaint once the drag-resize finishes.
            if (CALNETECRunMode.Active)
                Refresh();
        }

    }
}
