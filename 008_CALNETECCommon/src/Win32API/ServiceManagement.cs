using System.ServiceProcess;
using System.Security.Principal;
using System.Configuration.Install;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Win32API
{
}
