#region Using Directives
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Windows.Forms.Help;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.ListControls;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.DropDowns {
}
