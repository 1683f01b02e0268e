#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
}
