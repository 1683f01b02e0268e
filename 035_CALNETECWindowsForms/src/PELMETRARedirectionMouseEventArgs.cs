using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Copies button, clicks, position and delta, so X and Y stay in the coordinates of the control
    /// that raised the event.
    /// </summary>
    public class PELMETRARedirectionMouseEventArgs : MouseEventArgs
    {
        private Control sender;

        public Control Sender
        {
            get
            {
                return sender;
            }
        }

        /// <summary>
        /// Holt die MouseEventArgs für Maus Controlevents aus einer bestehenden sender-Klasse
        /// </summary>
        public PELMETRARedirectionMouseEventArgs(Control c, MouseEventArgs e) :
            base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            // The source control is kept so that the target's own handlers can tell redirected
            // events from real ones.
            sender = c;
        }
    }

    public class PELMETRARedirectionEventArgs : EventArgs
    {
        private Control sender;

        public Control Sender
        {
            get
            {
                return sender;
            }
        }

        /// <summary>
        /// Holt die EventArgs für Maus Controlevents aus einer bestehenden sender-Klasse
        /// </summary>
        public PELMETRARedirectionEventArgs(Control c, EventArgs e)
        {
            // The incoming EventArgs holds no data, so only the source control is stored.
            sender = c;
        }
    }
}
