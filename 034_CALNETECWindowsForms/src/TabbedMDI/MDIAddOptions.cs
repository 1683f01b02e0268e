/*
 * Internal choice between adding a new child form and moving an existing one.
 */
using System;

namespace CALNETEC.Windows.Forms.TabbedMDI
{
    [Serializable]
    internal enum MDIAddOptions
    {
        NewChildForm = 0,
        MoveExistingChildForm = 1
    }
}
