/*
 * Callbacks for a form that can be untabbed from and retabbed into the tabbed MDI. The callbacks
 * ending in -ing receive CancelEventArgs, and those ending in -ed receive plain EventArgs after
 * the step.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    public interface ITabbedMDIUnTabEnabledForm
    {
        void OnMDIUnTabbing(object sender, System.ComponentModel.CancelEventArgs e);
        void OnMDIUnTabbed(object sender, System.EventArgs e);
        void OnMDIReTabbing(object sender, System.ComponentModel.CancelEventArgs e);
        void OnMDIReTabbed(object sender, System.EventArgs e);
    }
}
