/*
 * Extends TextBox so that its background follows the ReadOnly state: while read-only it uses
 * ReadOnlyBackColor, otherwise SystemColors.Window. OnReadOnlyChanged chooses the colour, and the
 * ReadOnlyBackColor setter calls it directly so a new colour shows at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace CALNETEC.Windows.Forms
{
    [ToolboxBitmap(typeof(ReadOnlyTextBox), "ToolboxBitmaps.ReadOnlyTextBox.bmp")]
	public class ReadOnlyTextBox : TextBox
    {
        private Color _readOnlyBackColor = Color.Empty;
        
        public ReadOnlyTextBox()
		{
            // Starts the read-only colour at the initial BackColor, so an unset control keeps its
            // starting look when it is made read-only.
            _readOnlyBackColor = this.BackColor;
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("Appearance")]
        public Color ReadOnlyBackColor
        {
            get
            {
                return _readOnlyBackColor;
            }
            set
            {
                _readOnlyBackColor = value;
                OnReadOnlyChanged(EventArgs.Empty);
            }
        }

        protected override void OnReadOnlyChanged(EventArgs e)
        {
            if (this.ReadOnly)
            {
                this.BackColor = _readOnlyBackColor;
            }
            else
            {
                this.BackColor = SystemColors.Window;
            }

            this.Invalidate();
        }
    }

}
