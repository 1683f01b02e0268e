/*
 * States a tree node can be recorded in; Undefiniert is zero, the default.
 */
using System;
using System.Windows.Forms;

namespace CALNETEC.Windows.Forms
{
    [Serializable]
    public enum TreeViewNodeStateType
    {
        Undefiniert = 0,
        Expanded    = 1,
        Collapsed   = 2
    }
}
