/*
 * Creates a hidden form for a bar manager: the constructor registers it as the manager's Form,
 * sets DPI scaling at 96, and makes it borderless, zero-size, off-screen at -1000,-1000, absent
 * from the taskbar and not top-level.
 */
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Tools.XPMenus
{
    /// <summary>
    /// Summary description for DummyForm.
    /// </summary>
    internal class DummyForm : Form
    {
        private BarManager manager;
        public DummyForm(BarManager manager)
        {
            this.manager = manager;
            manager.Form = this;
    this.AutoScaleDimensions=new SizeF(96f,96f);
    this.AutoScaleMode=AutoScaleMode.Dpi;
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            Location = new Point(-1000, -1000);
            ShowInTaskbar = false;
            Size = new Size(0, 0);
            StartPosition = FormStartPosition.Manual;
            TopLevel = false;
        }

        public BarManager BarManager
        {
            get{return manager;}
        }
    }
}
