#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.WinAPI;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
}
