#region Using Directives
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Controls;
using CALNETEC.Windows.Forms.Messages;
#endregion

namespace CALNETEC.Windows.Forms.EditForms {
}
