#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.FormControls;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
}
