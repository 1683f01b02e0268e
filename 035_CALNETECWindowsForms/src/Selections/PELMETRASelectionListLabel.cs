/*
 * Defines the label used as one row of a selection list: a fixed-height, top-docked label with its
 * image and text on the left. While the pointer is over it, it draws a border around itself in the
 * system highlight color.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Labels;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Selections
{
    /// <summary>
    /// 选择列表使用的文字标签控件,它的底色会依据系统设定改变
    /// </summary>
    public class PELMETRASelectionListLabel : PELMETRALabel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PELMETRASelectionListLabel(string yName, string yText, string yImagKeyPath = "", string yToolTipText = "", string yToolTipHeader = "")
            : base()
        {
            // AutoSize is turned off first so that the fixed 32-pixel height set next is kept;
            // with Dock set to Top, each label spans the container's width and the labels stack
            // vertically.
            this.AutoSize = false;
            this.Height = 32;
            this.Dock = DockStyle.Top;
            
            this.Name = yName;
            this.EnableMouseHighLighting = true;
            this.PreferLargeImage = true;
            this.Text = yText;
            this.TextAlign = ContentAlignment.MiddleLeft;
            this.ImageAlign = ContentAlignment.MiddleLeft;
            this.ImageKeyName = yImagKeyPath;
            this.JITToolTipText = yToolTipText;
            this.JITToolTipHeader = yToolTipHeader;
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The border is drawn after base.OnPaint so it lies over the text and image already
            // rendered, and it appears only during a repaint while IsMouseOver is true.
            if (this.IsMouseOver)
            {
                PELMETRAGraphics.PELMETRADrawBorders(e.Graphics, this.ClientRectangle, PELMETRABorderStyle.All, SystemColors.Highlight);
            }
        }


    }
}
