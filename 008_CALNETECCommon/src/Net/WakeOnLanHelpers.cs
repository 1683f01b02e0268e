using System.Net.Sockets;

using CALNETEC.Common.Defaults;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
}
