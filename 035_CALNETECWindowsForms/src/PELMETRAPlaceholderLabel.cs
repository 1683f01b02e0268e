/*
 * Centered, tinted label that can take itself out of its parent and put a control built by a
 * callback in its place.
 */
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms
{
    public class PELMETRAPlaceholderLabel : Label
    {
        /// <summary>
        /// If the created object is a Control, it goes in at this label's child index, keeping
        /// z-order and docking order, and the label leaves the parent. Any other result comes back
        /// without layout changes. A parent must exist when the result is a Control.
        /// </summary>
        public T PELMETRAReplaceWithControl<T>(string yName, Create<T> yCreateAndCustomize)
        {
            T res = yCreateAndCustomize();

            if (res is Control control)
            {
                int pos = this.Parent.Controls.GetChildIndex(this);
                this.Parent.Controls.Add(control);
                this.Parent.Controls.SetChildIndex(control, pos);
                this.Parent.Controls.Remove(this);
            }

            return res;
        }

        public delegate T Create<T>();

        public PELMETRAPlaceholderLabel()
            : base()
        {
            this.Name = "PELMETRAPlaceholderLabel";
            this.TextAlign = ContentAlignment.MiddleCenter;
            this.BackColor = Color.LavenderBlush;
        }

        ~PELMETRAPlaceholderLabel()
        {
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
    }
}
