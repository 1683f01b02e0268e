#region Using Directives
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Menus;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
}
