using System.Net.Sockets;

using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
}
