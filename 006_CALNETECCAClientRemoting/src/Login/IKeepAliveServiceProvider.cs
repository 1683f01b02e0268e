using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;

namespace CALNETEC.CAClient.Remoting.Login
{
    /// <summary>
    /// This interface provides everything for an proxy.
    /// </summary>
    public interface IKeepAliveServiceProvider
    {
        /// <summary>
        /// The main interface.
        /// </summary>
        IKeepAliveService KeepAliveSvc { get; }
    }
}
