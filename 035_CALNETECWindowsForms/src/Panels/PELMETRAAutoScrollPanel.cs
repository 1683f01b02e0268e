/*
 * Switches the first child that has a MinimumSize between docked Fill and undocked as the panel
 * resizes, in run mode with AutoScroll on. When the panel is smaller than that minimum in either
 * dimension, the child is undocked so auto-scrolling can show the overflow.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Erstellung 10.10.2014
    /// </summary>
    public class PELMETRAAutoScrollPanel : PELMETRAPanel
    {
        #region Constructor
        public PELMETRAAutoScrollPanel()
        {
        }
        #endregion
        #region Declarations

        #endregion
        #region Events
        protected override void OnSizeChanged(EventArgs e)
        {
            // Returns the first child in ControlsArray order whose MinimumSize is set, or null;
            // later children are ignored.
            Control _FindControl()
            {
                foreach (Control cur in ControlsArray)
                {
                    if (cur.MinimumSize != Size.Empty)
                    {
                        return cur;
                    }
                }

                return null;
            }


            base.OnSizeChanged(e);
            if (CALNETECRunMode.Active && AutoScroll)
            {
                Control curControl = _FindControl();
                if (curControl != null)
                {
                    // For example, with a minimum of 300x200, a 250x400 panel is too narrow, so
                    // the child is undocked; at 320x400 it fills again.
                    if (Width < curControl.MinimumSize.Width || Height < curControl.MinimumSize.Height)
                    {
                        curControl.Dock = DockStyle.None;
                    }
                    else
                    {
                        curControl.Dock = DockStyle.Fill;
                    }

                }
            }
        }
        #endregion
    }
}
