#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
}
