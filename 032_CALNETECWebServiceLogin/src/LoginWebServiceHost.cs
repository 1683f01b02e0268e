/*
 * Hosts the login web service endpoints. A constructor hands either an anchor or an anchor
 * provider to WebServiceHostBase. The two methods call the base routines with LoginWebService as
 * implementation, ILoginWebService as contract and LoginWebService.WebServiceVersion.
 * CoreModuleLWSProxy builds it with itself, connects LoginWebService, and only then calls
 * HandleConfigChanged.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Services;
using CALNETEC.Common.Exceptions;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Common;
using CALNETEC.CAClient.Web.Remoting;
using System.ServiceModel;
using CALNETEC.Environment.Data;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.WebService.Login.LWSProxy;
using CALNETEC.WebService.Login;

namespace CALNETEC.WebService.Login
{
    /// <summary>
    /// Dies ist die Hostklasse, d.h. der Server des Login-WebService.
    /// </summary>
    [Serializable]
    public sealed class LoginWebServiceHost : WebServiceHostBase
    {
        private IWebServiceAnchor _anchor;
        private IWebServiceAnchorProvider _anchorProvider;

        /// <summary>
        /// Only _anchor is set here, so _anchorProvider stays null; the other constructor does the
        /// reverse.
        /// </summary>
        public LoginWebServiceHost(IWebServiceAnchor yLoginWSAnchor)
            : base(yLoginWSAnchor)
        {
            _anchor = yLoginWSAnchor;
        }

        public LoginWebServiceHost(IWebServiceAnchorProvider yLoginWSAnchorProvider)
            : base(yLoginWSAnchorProvider)
        {
            _anchorProvider = yLoginWSAnchorProvider;
        }

        public void HandleConfigChanged()
        {
            // The implementation type must keep implementing the ILoginWebService contract passed
            // alongside it, which is also the contract ExportWSDL describes.
            HandleConfigChanged(typeof(LoginWebService),
                                typeof(CAClient.Web.Remoting.WebService.ILoginWebService),
                                LoginWebService.WebServiceVersion);
        }

        public bool ExportWSDL(IAdminClientFileSink yFileSink, string yWsdlFileName, ExceptionListener yListener)
        {
            return ExportWSDL(typeof(CAClient.Web.Remoting.WebService.ILoginWebService),
                                yFileSink, yWsdlFileName, yListener);
        }
    }
}
