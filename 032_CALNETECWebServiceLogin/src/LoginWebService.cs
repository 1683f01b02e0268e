/*
 * Implements the login web service contract as a thin front whose instances hold no state. Every
 * operation except GetWebServiceTypeNames forwards to the reactor found through static fields.
 * ConnectToReactor or ConnectToReactorProvider must run before calls arrive, and Disconnect clears
 * the fields again. The Reactor property prefers a direct reactor and falls back to a provider's.
 * The listing calls first turn the called address into a URL group through the host and pass that
 * group to the reactor. Several calls log what they return before handing it back unchanged.
 */
using System;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.ServiceModel;
using CALNETEC.Security.Shared.Data;
using CALNETEC.CAClient.Web.Remoting;

namespace CALNETEC.WebService.Login
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = false, Namespace = "http://www.vendor.example/WebServices/Login")]
    public class LoginWebService : CALNETEC.CAClient.Web.Remoting.WebService.ILoginWebService
    {
        private static CALNETEC.Common.DebugLog.LogChannel _logChannel = CALNETEC.Common.DebugLog.LogChannel.GetLogChannel("LoginWebServcie");

        /// <summary>
        /// This field is public and shared: the host passes it to HandleConfigChanged, and
        /// GetVersionInfo returns it next to the core admin version.
        /// </summary>
        public static Version WebServiceVersion = new Version(2, 0, 0, 0);
        /// <summary>
        /// These fields are static, so every service instance created for a call sees the same
        /// connection. The three fields are set together by the connect methods and cleared
        /// together by Disconnect.
        /// </summary>
        private static ILoginWebServiceReactor _reactor = null;
        private static ILoginWebServiceReactorProvider _reactorProvider = null;
        private static LoginWebServiceHost _host = null;

        #region startup and shutdown-Handling
        /// <summary>
        /// Called by the Host.
        /// </summary>
        public static void ConnectToReactor(ILoginWebServiceReactor yReactor, LoginWebServiceHost yHost)
        {
            // Clearing the provider keeps the two connect modes exclusive, so Reactor never has
            // both to choose between.
            _reactor = yReactor;
            _reactorProvider = null;
            _host = yHost;
        }

        /// <summary>
        /// Called by the Host.
        /// </summary>
        public static void ConnectToReactorProvider(ILoginWebServiceReactorProvider yReactorProvider, LoginWebServiceHost yHost)
        {
            _reactor = null;
            _reactorProvider = yReactorProvider;
            _host = yHost;
        }

        /// <summary>
        /// Called by the Host for shutdown.
        /// </summary>
        public static void Disconnect()
        {
            _reactor = null;
            _reactorProvider = null;
            _host = null;
        }
        #endregion

        /// <summary>
        /// With a provider, the reactor is fetched again on each read rather than cached, so it
        /// follows a provider that reconnects. The property is null after Disconnect or before any
        /// connect call.
        /// </summary>
        public static ILoginWebServiceReactor Reactor
        {
            get
            {
                if (_reactor != null)
                    return _reactor;

                if (_reactorProvider != null)
                    return _reactorProvider.LoginWSReactor;

                return null;
            }
        }

        /// <summary>
        /// Prefers the URL the client passes, as long as it parses as an absolute URI and the host
        /// does not mark it as a public address binding. Otherwise it takes the URI from the
        /// current WCF operation context. For an unparsable string, or an absolute URL whose
        /// binding is public, the fallback is used. The host then maps the chosen URI to the group
        /// number that the reactor's listing calls take.
        /// </summary>
        private int GetCurrentCallUrlGroup(string yUsedUrlOptional)
        {
            System.Uri calledUri = null;
            try
            {
                System.Uri usedUri;
                if (CALNETEC.Common.StringHelpers.IsNullOrEmptyTrimmed(yUsedUrlOptional) == false)
                {
                    // Parameter -> Input durch die Webservice-Consumer Clients
                    if (System.Uri.TryCreate(yUsedUrlOptional, UriKind.Absolute, out usedUri) == true)
                    { // Übergebene Uri ist ok
                        calledUri = usedUri;
                    }
                }
            }
            catch
            {
                // ansonsten Use-Uri mit nachfolgendem Konzept ermitteln
            }
            bool isPublicAddressBinding = false;
            if (calledUri != null)
            {
                // Only the out flag is used here. The group this call returns is discarded and
                // computed again below from the final URI.
                _host.GetCalledUrlGroup(calledUri, out isPublicAddressBinding);
                if (isPublicAddressBinding == true)
                {
                    calledUri = null; // -> Fallback auf GetCalledUri(OperationContext.Current)
                }
            }

            if (calledUri == null)
            { // Fallback auf Original-Konzept -> Host Header: Unofficier Call
                calledUri = CALNETEC.CAClient.Web.Remoting.WebService.WebServiceHostBase.GetCalledUri(System.ServiceModel.OperationContext.Current);
            }

            // isPublicAddressBinding is overwritten here but no longer read; only the returned
            // group matters.
            return _host.GetCalledUrlGroup(calledUri, out isPublicAddressBinding);
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos[] GetApplicationWebServiceInfos(Guid ySessionId, string yUsedUrlOptional)
        {
            // An empty type name is passed here. GetApplicationWebServiceInfosByWSTypeName makes
            // the same reactor call with the caller's type name instead.
            CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos[] retval = Reactor.GetApplicationWebServiceInfos(ySessionId, "", GetCurrentCallUrlGroup(yUsedUrlOptional));
            // Logs one line per service, with core name, type, URL and major.minor version, before
            // returning the array.
            foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos appWS in retval)
            {
                foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSAppServiceInfo serviceInfo in appWS.ServiceInfos)
                {
                    CALNETEC.Common.DebugLogI.WriteLine("{0}[{1}]: {2} V{3}.{4}",
                        appWS.CoreName, serviceInfo.TypeName, serviceInfo.Url, serviceInfo.Version.Major, serviceInfo.Version.Minor);
                }
            }

            return retval;
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos[] GetApplicationWebServiceInfosByWSTypeName(Guid ySessionId, string yWebServiceTypeName, string yUsedUrlOptional)
        {
            CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos[] retval = Reactor.GetApplicationWebServiceInfos(ySessionId, yWebServiceTypeName, GetCurrentCallUrlGroup(yUsedUrlOptional));
            foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSApplicationInfos appWS in retval)
            {
                foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSAppServiceInfo serviceInfo in appWS.ServiceInfos)
                {
                    CALNETEC.Common.DebugLogI.WriteLine("AppWSI {0}[{1}]: {2} V{3}.{4}",
                        appWS.CoreName, serviceInfo.TypeName, serviceInfo.Url, serviceInfo.Version.Major, serviceInfo.Version.Minor);
                }
            }

            return retval;
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo[] GetAvailableMandanten(string yUsedUrlOptional)
        {
            // This follows the same split as the application listing: an empty type name here, the
            // caller's type name in the ByWSTypeName variant.
            CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo[] retval = Reactor.GetAvailableMandanten("", GetCurrentCallUrlGroup(yUsedUrlOptional));
            // Logs the count and then each Mandant's Bezeichnung and Name before returning the
            // reactor's array.
            CALNETEC.Common.DebugLogI.WriteLine("{0} Mandanten zur Auswahl:", retval.Length);
            foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo mi in retval)
            {
                CALNETEC.Common.DebugLogI.WriteLine("Mandant: {0}, {1}", mi.Bezeichnung, mi.Name);
            }
            return retval;
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo[] GetAvailableMandantenByWSTypeName(string yWebServiceTypeName, string yUsedUrlOptional)
        {
            CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo[] retval = Reactor.GetAvailableMandanten(yWebServiceTypeName, GetCurrentCallUrlGroup(yUsedUrlOptional));
            CALNETEC.Common.DebugLogI.WriteLine("{0} Mandanten zur Auswahl:", retval.Length);
            foreach (CALNETEC.CAClient.Web.Remoting.WebService.WSMandantInfo mi in retval)
            {
                CALNETEC.Common.DebugLogI.WriteLine("Mandant: {0}, {1}", mi.Bezeichnung, mi.Name);
            }
            return retval;
        }

        public string GetLoginNotCompletedReason(Guid ySessionID)
        {
            return Reactor.GetLoginNotCompletedReason(ySessionID);
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSVersionInfo GetVersionInfo()
        {
            // Passes the current WCF operation context to the reactor's debug output before the
            // version pair is built.
            Reactor.DebugOutputCurrentOperationContext(System.ServiceModel.OperationContext.Current);
            return new CALNETEC.CAClient.Web.Remoting.WebService.WSVersionInfo(Reactor.GetCoreAdminEntryAssemblyVersion(), WebServiceVersion);
        }

        public Guid GetWorkstationID(string yHostName)
        {
            return Reactor.GetWorkstationID(yHostName);
        }

        public bool IsLoginAnyTimeCompleted(Guid ySessionId)
        {
            return Reactor.IsLoginAnyTimeCompleted(ySessionId);
        }

        public bool IsLoginCompleted(Guid ySessionId)
        {
            return Reactor.IsLoginCompleted(ySessionId);
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSLoginResult PerformLoginBasic(Guid yMandantID, string yUserName, string yPassword, string yHostName, string yLanguageCulture)
        {
            return Reactor.PerformLoginBasic(yMandantID, yUserName, yPassword, yHostName, yLanguageCulture);
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSLoginResult PerformLoginHashed(Guid yMandantID, string yUserName, string yPasswordHash, string yHostName, string yLanguageCulture)
        {
            // Hashes from this entry point are SHA1, as the contract asks of its callers.
            return Reactor.PerformLoginHashed(yMandantID, yUserName, yPasswordHash, SecurityPasswortTransport.HashedSHA1, yHostName, yLanguageCulture);
        }

        public CALNETEC.CAClient.Web.Remoting.WebService.WSLoginResult PerformLoginHashedSHA256_5(Guid yMandantID, string yUserName, string yPasswordHash, string yHostName, string yLanguageCulture)
        {
            // Differs from PerformLoginHashed only in the transport value, so the reactor gets the
            // hash string tagged Hashed256_5 instead of HashedSHA1.
            return Reactor.PerformLoginHashed(yMandantID, yUserName, yPasswordHash, SecurityPasswortTransport.Hashed256_5, yHostName, yLanguageCulture);
        }

        public bool IsStrongSecurityMode()
        {
            return Reactor.IsStrongSecurityMode();
        }

        public void LogOut(Guid ySessionID)
        {
            // LogOut and PerformKeepAlive return nothing to the client. Their Sync variants return
            // the reactor's bool result.
            Reactor.LogOut(ySessionID);
        }

        public bool LogOutSync(Guid ySessionID)
        {
            return Reactor.LogOutSync(ySessionID);
        }

        public void PerformKeepAlive(Guid ySessionID)
        {
            Reactor.PerformKeepAlive(ySessionID);
        }

        public bool PerformKeepAliveSync(Guid ySessionID)
        {
            return Reactor.PerformKeepAliveSync(ySessionID);
        }

        public string[] GetWebServiceTypeNames()
        {
            // Answered locally from the configuration type without the reactor, so it works even
            // while no reactor is connected.
            return CALNETEC.Environment.Data.Configuration.Dynamic.WebServiceInfo.GetAllWebServiceTypeNames();
        }
    }
}
