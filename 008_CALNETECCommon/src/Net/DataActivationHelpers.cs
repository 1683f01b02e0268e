using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net
{
}
