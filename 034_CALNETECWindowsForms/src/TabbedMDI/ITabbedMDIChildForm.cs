/*
 * Callbacks a child form implements to be notified of tabbed MDI activation and deactivation.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    public interface ITabbedMDIChildForm
    {
        void OnTabbedMDIActivated(object sender, EventArgs e);
        void OnTabbedMDIDeactivate(object sender, EventArgs e);
    }
}
