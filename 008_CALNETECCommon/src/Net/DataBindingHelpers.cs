using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Security;

namespace CALNETEC.Common.Net
{
}
