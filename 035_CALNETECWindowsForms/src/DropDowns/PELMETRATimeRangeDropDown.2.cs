#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Errors;
using CALNETEC.Windows.Forms.ListViews;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
}
