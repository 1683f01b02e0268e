/*
 * Hands out an ILoginWebServiceReactor, which LoginWebService reads on each call when it was
 * connected through a provider rather than a reactor.
 */
using CALNETEC.Common.Net;
using CALNETEC.WebService.Login.LWSProxy;
using static CALNETEC.Common.DebugLog;
using System.ServiceModel;
using CALNETEC.Security.Shared.Data;
using CALNETEC.CAClient.Web.Remoting;

namespace CALNETEC.WebService.Login
{
    public interface ILoginWebServiceReactorProvider : IRemoteManager
    {
        ILoginWebServiceReactor LoginWSReactor { get; }
    }
}
