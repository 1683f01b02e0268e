/*
 * Exposes a read-only ToolTipText string for use in the tabbed MDI.
 */
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    public interface ITabbedMDIToolTipProvider
    {
        string ToolTipText { get; }
    }
}
