/*
 * Declares the operations that LoginWebService forwards each web call to through its static
 * Reactor property. Most calls are keyed by a session ID or a Mandant ID. The listing calls also
 * take a URL group, which LoginWebService derives from the address the client called.
 */
using System;
using CALNETEC.Common.Net;
using System.ServiceModel;
using CALNETEC.Security.Shared.Data;
using CALNETEC.CAClient.Web.Remoting;
using CALNETEC.CAClient.Web.Remoting.WebService;

namespace CALNETEC.WebService.Login
{
    /// <summary>
    /// Die Login-Funktionen.
    /// </summary>
    public interface ILoginWebServiceReactor : IRemoteManager
    {
        WSLoginResult PerformLoginBasic(Guid yMandantID, string yUserName, string yPassword, string yHostName, string yLanguageCulture);
        /// <summary>
        /// yPWT tells the implementation which transport form yPasswordHashed is in.
        /// LoginWebService passes HashedSHA1 or Hashed256_5, depending on which of its entry points
        /// was called.
        /// </summary>
        WSLoginResult PerformLoginHashed(Guid yMandantID, string yUserName, string yPasswordHashed, SecurityPasswortTransport yPWT, string yHostName, string yLanguageCulture);
        void LogOut(Guid ySessionID);
        bool LogOutSync(Guid ySessionID);
        void PerformKeepAlive(Guid ySessionID);
        bool PerformKeepAliveSync(Guid ySessionID);
        void DebugOutputCurrentOperationContext(OperationContext yCTX);
        Guid GetWorkstationID(string yHostName);
        WSMandantInfo[] GetAvailableMandanten(string yWSTypeName, int yUrlGroupToTake);
        bool IsLoginCompleted(Guid ySessionId);
        WSApplicationInfos[] GetApplicationWebServiceInfos(Guid ySessionId, string ySuchWSTypeName, int yUrlGroupToTake);
        string GetLoginNotCompletedReason(Guid ySessionID);
        Version GetCoreAdminEntryAssemblyVersion();
        bool IsLoginAnyTimeCompleted(Guid ySessionId);

        string[] GetCoreNamesOfMandant(Guid yMandantID);

        bool IsLoadBalancingMandant(Guid yMandantID);

        bool IsStrongSecurityMode();
    }
}
