/*
 * Mouse actions numbered 1 to 7, so zero matches none of them.
 */
using CALNETEC.Documentation;

namespace CALNETEC.Windows.Forms.Tools
{
    [DocumentationExclude]
    public enum MouseAction
    {
        LBtnDown = 1, LBtnUp, RBtnDown, RBtnUp, LBtnDblClk, MouseMove, MouseLeave
    }
}
