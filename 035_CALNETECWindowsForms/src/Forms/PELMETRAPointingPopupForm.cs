/*
 * Shows a borderless popup next to the mouse cursor and paints an arrow image in its 8-pixel left
 * padding strip. ShowAtMousePosition places and shows the form, and can close it when another
 * control raises MouseLeave. Dispose detaches that handler. The arrow image is loaded once and
 * shared by every instance.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Forms
{
    public class PELMETRAPointingPopupForm : PELMETRAPopupFormBase
    {
        Control _closeOnMouseLeaveControl;
        /// <summary>
        /// This field is static, so the image is fetched on first use and then reused by all
        /// instances.
        /// </summary>
        static Image _img;
        Image IMG
        {
            get
            {
                if(_img==null)
                {
                    _img = ImageListStatifier.GetEnsuredImage(PELMETRAImageNames.COMMON.PointingArrow);
                }
                return _img;
            }
        }

        public void ShowAtMousePosition(int dx,int dy, Control yCloseOnMouseLeave=null)
        {
            Point pt = Control.MousePosition;
            // This centers the form vertically on the cursor before the caller's offset is added.
            // With Height 262, the cursor at (100, 500), dx 5 and dy 0, the location becomes (105,
            // 369).
            pt.Offset(0, -this.Height / 2);
            pt.Offset(dx, dy);
            this.Location = pt;

            _closeOnMouseLeaveControl = yCloseOnMouseLeave;
            if(_closeOnMouseLeaveControl!=null)
            {
                _closeOnMouseLeaveControl.MouseLeave += _closeOnMouseLeaveControl_MouseLeave;
            }


            this.Show();
        }

        private void _closeOnMouseLeaveControl_MouseLeave(object sender, EventArgs e)
        {
            this.BlurOnClosing = true;
            PELMETRACloseForm(true);
        }

        public PELMETRAPointingPopupForm()
        {

            this.InitializeComponent();
        }

        protected override void Dispose( bool disposing )
        {
            if(_closeOnMouseLeaveControl!=null)
            {
                // Unhooking here stops the other control's event from holding a reference to this
                // form after disposal.
                _closeOnMouseLeaveControl.MouseLeave -= _closeOnMouseLeaveControl_MouseLeave;
            }
            _closeOnMouseLeaveControl = null;
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // PELMETRAPointingPopupForm
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PELMETRAPointingPopupForm";
            this.Padding = new Padding(8,0,0,0);
            this.ResumeLayout(false);

        }

        protected override void OnPaintBackground( PaintEventArgs e )
        {
            if(CALNETECRunMode.Active)
            {
                // The body starts at x 8, which leaves the padding strip for the arrow. Width-9
                // and Height-1 keep the border's right and bottom edges inside the form.
                e.Graphics.FillRectangle(Brushes.White,8,0,this.Width-8,this.Height-1);
                e.Graphics.DrawRectangle(Pens.Navy,8,0,this.Width-9,this.Height-1);
                
                // (Height-16)/2 centers a 16-pixel-high image vertically on the left edge.
                e.Graphics.DrawImageUnscaled(IMG,0,(this.Height-16)/2);
            }
            else
            { 
                base.OnPaintBackground(e);
            }
        }
    }
}
