using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    /// <summary>
    /// Properties dialog of a desktop node; yItemNames are the names already used beside it.
    /// </summary>
    public interface IE2KFormEditDesktopNode
    {
        void SetDesktopNode(PELMETRADesktopNodeBase yNode, IEnumerable<string> yItemNames);

        DialogResult ShowDialog(IWin32Window yParent);
    }
}
