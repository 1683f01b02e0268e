/*
 * Shows a fixed 84-by-84 preview tile for one bullet or numbering style of a rich text box: a
 * framed area with either the word "Ohne" or three sample list rows, each a marker followed by a
 * bar. SetBulletAndNumberStyle, called from the two-argument constructor or later, turns the type
 * and number-style flags into three marker strings and a format pattern, which OnPaint then draws.
 * EqualsBulletInfo compares the stored style with a bullet info object, and a click marks the tile
 * as selected.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.GUILayout;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms.RTFTextBoxes;



namespace CALNETEC.Windows.Forms.Documents
{
    /// <summary>
    /// Control zur Darstellung der Aufzählungsinformationen eines RichTextBox Objekter.
    /// </summary>
    public class PELMETRARichTextBoxBulletInfoControl : PELMETRALabel, IE2KGUILayoutSetAwareControl
    {
        /// <summary>
        /// Ignores the passed color set and forwards the link label colors of the current layout
        /// set, so the tile is colored like a link label; mouse highlighting is switched on after
        /// the base has applied the set.
        /// </summary>
        protected override void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType, PELMETRALabelColorSet yCS = null)
        {
            var cs = E2KGUILayout.CurrentSet.CommonColors.LinkLabels;
            base.OnPELMETRAApplyGUILayoutSet(yRefreshType, cs);

            this.EnableMouseHighLighting = true;
        }

        #region Constructor
        public PELMETRARichTextBoxBulletInfoControl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent first, so size and
        /// colors are in place before the markers are computed.
        /// </summary>
        public PELMETRARichTextBoxBulletInfoControl(PELMETRARichTextBoxBulletType yType,PELMETRARichTextBoxNumberStyle yStyle)
            : this()
        {
            this.SetBulletAndNumberStyle(yType, yStyle);
        }
        #endregion

        #region GUI-Override
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Clicking selects the tile; how the selection is shown is left to the Selected
            // property of the base label.
            this.Selected = true;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Pins the control to 84 by 84 after any resize, which matches the fixed drawing
            // rectangles used in OnPaint.
            this.Size = new Size(84, 84);
            this.EnableMouseHighLighting = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The frame sits 4 pixels inside the 84 by 84 client area on every side.
            Rectangle bounds = new Rectangle(4, 4, 76, 76);

            PELMETRAGraphics.DrawRectangle(e.Graphics, SystemColors.ControlDark, bounds);
            if (this._bulletType == PELMETRARichTextBoxBulletType.None)
            {
                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    PELMETRAGraphics.DrawString(e.Graphics, "Ohne",this.Font,this.ForeColor,bounds,sf);
                }
            }
            else
            {
                var font = this.Font;
                if (this._bulletType == PELMETRARichTextBoxBulletType.Bullet)
                {
                    // For the plain bullet type the markers are drawn in a symbol font created on
                    // each paint; it is disposed at the end of this method.
                    font = new Font("WingDings", 8f);
                }

                using (StringFormat sf = new StringFormat())
                {
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    // Row layout trace: marker boxes are 24 by 20 at x 4, starting at y 8 and
                    // moving down 21 per row, so rows start at y 8, 29 and 50; the bar after each
                    // marker starts at x 30 (right edge 28 plus 2), sits 9 pixels below the row
                    // top and is 40 by 4.
                    bounds = new Rectangle(4, 8, 24, 20);
                    foreach (var s in new string[] { this._marker1, this._marker2, this._marker3 })
                    {
                        // With the format "{0})" and the marker "a" this draws "a)".
                        PELMETRAGraphics.DrawString(e.Graphics, string.Format(this._markerFormat, s), font, this.ForeColor, bounds, sf);
                        PELMETRAGraphics.FillRectangle(e.Graphics, SystemColors.ControlDark, new Rectangle(bounds.Right + 2, bounds.Top + 9, 40, 4));
                        bounds.Y += 21;
                    }
                    
                }

                // Only the font created above is disposed; the control's own Font belongs to the
                // control and must stay usable.
                if (!object.ReferenceEquals(font, this.Font))
                {
                    font.Dispose();
                }
            }
        }
        
        #endregion

        #region Internal Operations

        /// <summary>
        /// Überprüft, ob der Bulletstyle und der Numberingstyle gleich dem Bullet-Object ist.
        /// </summary>
        public bool EqualsBulletInfo(PELMETRARichTextBoxBulletInfo yBulletInfo)
        {
            // The types must match; only for Number must the number style match too, so two Bullet
            // or two None entries count as equal whatever their number styles.
            bool isEqual = false;
            if (this._bulletType == yBulletInfo.BulletType)
            {
                if (this._bulletType == PELMETRARichTextBoxBulletType.Number)
                {
                    isEqual = (yBulletInfo.NumberStyle == this._numberStyle);
                }
                else
                {
                    isEqual = true;
                }
            }
            return isEqual;
        }

        public void SetBulletAndNumberStyle(PELMETRARichTextBoxBulletType yType, PELMETRARichTextBoxNumberStyle yStyle)
        {
            this._bulletType = yType;
            this._numberStyle = yStyle;

            if (this._bulletType == PELMETRARichTextBoxBulletType.None)
            {
                // None clears all markers, so OnPaint draws only the frame and the centered label
                // text.
                this._marker1 = this._marker2 = this._marker3 = this._markerFormat = "";
                return;
            }
            else if (this._bulletType == PELMETRARichTextBoxBulletType.Bullet)
            {
                // Bullet uses the same one-character marker for all three rows, rendered in the
                // symbol font chosen in OnPaint.
                this._marker1 = this._marker2 = this._marker3 =  "l";
                this._markerFormat = "{0}";
                return;
            }
            
            // Any other type is treated as numbering; the markers start empty, so a style without
            // a matched kind flag draws only the punctuation from the format.
            this._marker1 = this._marker2 = this._marker3 = this._markerFormat = "";
            
            // Flags are tested in a fixed order and the first matching kind wins; for example,
            // with both Number and LowerCaseRoman set the rows show 1, 2, 3.
            if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.Number) == PELMETRARichTextBoxNumberStyle.Number)
            {
                this._marker1 = "1";
                this._marker2 = "2";
                this._marker3 = "3";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.LowerCaseLetter) == PELMETRARichTextBoxNumberStyle.LowerCaseLetter)
            {
                this._marker1 = "a";
                this._marker2 = "b";
                this._marker3 = "c";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.UpperCaseLetter) == PELMETRARichTextBoxNumberStyle.UpperCaseLetter)
            {
                this._marker1 = "A";
                this._marker2 = "B";
                this._marker3 = "C";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.LowerCaseRoman) == PELMETRARichTextBoxNumberStyle.LowerCaseRoman)
            {
                this._marker1 = "i";
                this._marker2 = "ii";
                this._marker3 = "iii";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.UpperCaseRoman) == PELMETRARichTextBoxNumberStyle.UpperCaseRoman)
            {
                this._marker1 = "I";
                this._marker2 = "II";
                this._marker3 = "III";
            }

            this._markerFormat = "{0}";
            // Punctuation is chosen the same way: RightParenthesis beats DoubleParenthesis, which
            // beats Period, so Number with Period gives 1., 2., 3., and without a punctuation flag
            // the marker stands alone.
            if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.RightParenthesis) == PELMETRARichTextBoxNumberStyle.RightParenthesis)
            {
                this._markerFormat = "{0})";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.DoubleParenthesis) == PELMETRARichTextBoxNumberStyle.DoubleParenthesis)
            {
                this._markerFormat = "({0})";
            }
            else if ((this._numberStyle & PELMETRARichTextBoxNumberStyle.Period) == PELMETRARichTextBoxNumberStyle.Period)
            {
                this._markerFormat = "{0}.";
            }
            else
            {
                this._markerFormat = "{0}";
            }

            // Repaints with the new markers; the None and Bullet branches return before reaching
            // this line.
            this.Invalidate();
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Read-only; the style changes only through SetBulletAndNumberStyle.
        /// </summary>
        public PELMETRARichTextBoxBulletType BulletType
        {
            get { return this._bulletType; }
        }

        public PELMETRARichTextBoxNumberStyle NumberStyle
        {
            get { return this._numberStyle; }
        }
        #endregion

        #region Internal Fields

        

        /// <summary>
        /// The three sample markers and the format they are placed into are filled by
        /// SetBulletAndNumberStyle and read by OnPaint.
        /// </summary>
        private string _marker1;
        private string _marker2;
        private string _marker3;
        private string _markerFormat;
        private PELMETRARichTextBoxBulletType _bulletType;
        private PELMETRARichTextBoxNumberStyle _numberStyle;


        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-created components, then lets the base label release its own
            // resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PELMETRARichTextBoxBulletInfoControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Size = new System.Drawing.Size(84, 84);
            this.ResumeLayout(false);

        }
        #endregion

        #endregion
    }
}
