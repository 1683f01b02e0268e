/*
 * Keeps every direct child stretched over the panel's whole area, so the children lie stacked on
 * top of each other at the panel's full size. When a child is added, the panel subscribes to its
 * SizeChanged and clears its Dock. Resizing the panel or any linked child re-applies the bounds to
 * all children. A table of linked controls records which children are subscribed, so each handler
 * is attached once and removed on removal or disposal. Every resize goes through
 * StartResizeChildControls, which marshals onto the control's thread once the handle exists and
 * swallows any exception.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace CALNETEC.Windows.Forms.Panels
{
    /// <summary>
    /// Asynchronpanel, das versucht alle Kind-Controls darin zu resizen.
    /// </summary>
    /// <remarks>
    /// Resizierung erfolgt ueber SizeChanged-Event der *ersten Ebene* Unter-Controls!
    /// </remarks>
    public class PELMETRAAsyncResizePanel
        : Panel
    {

        #region Member
        /// <summary>
        /// Keys are the children whose SizeChanged is subscribed; every value is null, so the table
        /// works as a set.
        /// </summary>
        private CALNETEC.Common.HashtableEx<Control, object> _htexLinkedControls
            =
            new CALNETEC.Common.HashtableEx<Control, object>();
        #endregion

        #region ctor
        public PELMETRAAsyncResizePanel()
        {
        }
        #endregion

        #region Methoden
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Iterates an array of the keys rather than the table, since EntlinkeControl
                // removes entries while the loop runs.
                foreach (Control l_Control in this._htexLinkedControls.KeysToArray())
                {
                    this.EntlinkeControl(l_Control);
                }
            }
            catch
            {
            }
            // Exceptions from unlinking are ignored so that base.Dispose still runs.
            base.Dispose(disposing);
        }
        private void VerlinkeControl(Control yControl)
        {
            if (yControl == null) { return; }
            // The guard prevents a second subscription, which would run the resize twice for each
            // size change.
            if (!this._htexLinkedControls.ContainsKey(yControl))
            {
                this._htexLinkedControls[yControl] = null;
                yControl.SizeChanged += this.childControl_SizeChanged;
            }
        }
        private void EntlinkeControl(Control yControl)
        {
            if (yControl == null) { return; }
            if (this._htexLinkedControls.ContainsKey(yControl))
            {
                this._htexLinkedControls.Remove(yControl);
                yControl.SizeChanged -= this.childControl_SizeChanged;
            }
        }
        #endregion

        #region Ueberschreibungen

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            this.VerlinkeControl(e.Control);
            try
            {
                // A docked child would be placed by the framework's layout and would fight the
                // explicit Bounds set in ResizeChildControls.
                if ((e.Control != null) && (e.Control.Dock != DockStyle.None))
                {
                    e.Control.Dock = DockStyle.None;
                }
            }
            catch { }
            // Sizes the new child to the panel right away instead of waiting for the next size
            // change.
            this.StartResizeChildControls();
        }
        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            this.EntlinkeControl(e.Control);
        }
        #endregion

        /// <summary>
        /// Alle SizeChanged-Aufrufe *koennen* aus dem Handle('n) kommen, daher InBetween-Call erforderlich, 
        /// wo eine Exception nicht von Belang ist.
        /// </summary>
        private void StartResizeChildControls()
        {
            try
            {
                // Invoke needs a window handle, so before the handle exists the resize runs
                // directly on the calling thread.
                if (this.IsHandleCreated)
                {
                    this.Invoke(new MethodInvoker(this.ResizeChildControls));
                }
                else
                {
                    this.ResizeChildControls();
                }
            }
            catch { }
        }

        /// <summary>
        /// Abarbeitung der Repositionierung der Childs
        /// Koennen mehrere Controls/Panels enthalten, die innerhalb dieses Controls "gestackt" sind
        /// </summary>
        private void ResizeChildControls()
        {
            try
            {
                foreach (Control c in this.Controls)
                {
                    // Every child gets the same rectangle; e.g. a 300x200 panel gives each child
                    // Bounds (0, 0, 300, 200).
                    Rectangle l_Bounds = new Rectangle(0, 0, this.Width, this.Height);
                    // Setting Bounds raises the child's SizeChanged, which calls back into this
                    // method; assigning only on a difference ends that cycle once sizes match.
                    if (l_Bounds != c.Bounds)
                    {
                        c.Bounds = l_Bounds;
                    }
                }
            }
            catch { }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.StartResizeChildControls();
        }

        #region --> Event-Handling
        private void childControl_SizeChanged(object sender, EventArgs e)
        {
            // A child resized by other code is snapped back to the panel's size.
            this.StartResizeChildControls();
        }
        #endregion
    }
}
