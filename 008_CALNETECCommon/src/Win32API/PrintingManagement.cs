using System.Windows.Forms;
using System.Drawing.Printing;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;

namespace CALNETEC.Common.Win32API
{
}
