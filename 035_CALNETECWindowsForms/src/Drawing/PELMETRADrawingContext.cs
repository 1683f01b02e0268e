/*
 * Holds a control and a Graphics for drawing on it, and reads bounds, font and colours from the
 * control on each access. Dispose only drops both references and does not dispose the Graphics;
 * after it, the control-based properties throw NullReferenceException.
 */
using CALNETEC.Windows.Forms.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Drawing
{
    public class PELMETRADrawingContext : IDisposable
    {
        Control _control = null;
        Graphics _graphics = null;

        public Control Control {  get { return _control; } }
        public Graphics Graphics { get { return _graphics; } }

        public Rectangle Bounds { get { return _control.Bounds; } }
        public Font Font { get { return _control.Font; } }
        public Color ForeColor { get { return _control.ForeColor; } }
        public Color BackColor { get { return _control.BackColor; } }
        public int Width { get { return _control.Width; } }
        public int Height { get { return _control.Height; } }

        public PELMETRADrawingContext(Control yControl, Graphics yGraphics)
        {
            _control = yControl;
            _graphics = yGraphics;
        }

        /// <summary>
        /// Lets a subclass install a Graphics it could not create before the base constructor ran.
        /// </summary>
        protected void SetGraphics(Graphics yGraphics)
        {
            _graphics = yGraphics;
        }

        public virtual void Dispose()
        {
            _control = null;
            _graphics = null;
        }
    }
}
