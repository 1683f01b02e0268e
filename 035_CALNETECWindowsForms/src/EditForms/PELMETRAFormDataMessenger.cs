#region Using Directives
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
}
