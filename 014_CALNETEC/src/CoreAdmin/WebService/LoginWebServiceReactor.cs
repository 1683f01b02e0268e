/*
 * Serves the login web service. The constructor connects the instance to LoginWebService for the
 * given host. Login, logout, keep-alive and login-state calls go to a private LoginRemoteService,
 * while workstation, mandant, core and web service queries read the shared runtime environment.
 * Web service lookups run in layers: a session gives its mandant, the mandant gives its core
 * names, and each core's dynamic configuration gives its web service entries, filtered by
 * enablement, URL group and an optional type name. Most public methods catch exceptions and return
 * a fallback such as null, false, Guid.Empty, a fixed text or an empty array.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using CALNETEC.CAClient.Remoting;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.CAClient.Web.Remoting.WebService;
using CALNETEC.CoreAdmin.Login;
using CALNETEC.Common;
using static CALNETEC.Common.Crypt;
using static CALNETEC.Common.DebugLog;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Security.Shared.Data;
using CALNETEC.WebService.Login;

namespace CALNETEC.CoreAdmin.WebService
{
    [Serializable]
    public sealed class LoginWebServiceReactor : MarshalByRefObject, IDisposable, ILoginWebServiceReactor, IRemoteManager
    {
	    #region Constructor
	    /// <summary>
	    /// Both fields are set before ConnectToReactor is called, so they are in place by the time
	    /// this instance is handed to LoginWebService.
	    /// </summary>
	    public LoginWebServiceReactor(LoginWebServiceHost yWLoginWSHost, CAServiceRunTimeEnvironment yRTEnvironment)
	    {
		    _rtEnvironment = yRTEnvironment;
		    _myOwnPrivateLoginRemoteService = new LoginRemoteService();
		    LoginWebService.ConnectToReactor(this, yWLoginWSHost);
	    }
	    ~LoginWebServiceReactor()
	    {
		    this.Dispose(false);
	    }

	    private void Dispose(bool yInDispose)
	    {
	    }

	    public void Dispose()
	    {
		    this.Dispose(true);
	    }
	    #endregion

		#region Private Helpers
	    private ICoreAdminEnvironment Environment
	    {
		    get
		    {
			    return _rtEnvironment.Environment;
		    }
	    }

	    /// <summary>
	    /// The login, logout and keep-alive members all reach the private LoginRemoteService
	    /// through this ILoginManager view.
	    /// </summary>
	    private ILoginManager PrivateLoginService
		{
		    get
		    {
				return _myOwnPrivateLoginRemoteService;
		    }
	    }

	    private ICoreInstallationManager CoreInstMan
	    {
		    get
		    {
			    return _rtEnvironment.CoreInstallationManager;
		    }
	    }

	    /// <summary>
	    /// Returns Guid.Empty when the session or its context is missing;
	    /// GetApplicationWebServiceInfos treats that value as no mandant.
	    /// </summary>
	    private Guid GetMandantIdFromSessionId(Guid ySessionId)
	    {
		    ClientSessionData mySD = this.Environment.SessionManager.GetClientSessionDataFromId(ySessionId);
		    if (mySD != null && mySD.Context != null)
		    {
			    return mySD.Context.MandantenId;
		    }
		    return Guid.Empty;
	    }

	    #region Private private Helpers
	    /// <summary>
	    /// Lists one core's web service entries that are enabled, match the URL group and, when
	    /// ySuchWSTypeName is not blank, match that type name case-insensitively. Check mode needs
	    /// no mount point, gives each entry an empty version and stops after the first match. Full
	    /// mode asks the core's mount point whether each URL is hosted and takes the version from
	    /// it. Returns an empty array when the configuration is missing, web services are off or
	    /// nothing matches.
	    /// </summary>
	    private WSAppServiceInfo[] GetPossibleWSAppInfosForCore(string yCoreName, int yUrlGroupToTake, bool yOnlyCheckPossibility, string ySuchWSTypeName)
	    {
		    List<WSAppServiceInfo> result = new List<WSAppServiceInfo>();
		    DebugLogI.WriteLine(_logChannel, "Ermittle WSAppInfos for Core {0} für UrlGroup {1}...", yCoreName, yUrlGroupToTake);
		    // Asks for the core's dynamic configuration with a five-minute TimeSpan; a null result
		    // ends with an empty array.
		    CoreDynamicConfiguration myCDC = this.CoreInstMan.GetCoreConfig(yCoreName, new TimeSpan(0, 5, 0));
		    if (myCDC != null)
		    {
			    if (myCDC.WebServicesEnabled)
			    {
				    WebServiceInfo[] myWSIs = myCDC.WebServiceInfos;
				    if (myWSIs.Length != 0)
				    {
					    DebugLogI.WriteLine(_logChannel, "Core {0}: {1} WSIs gefunden, prüfe Verfügbarkeit...", yCoreName, myWSIs.Length);
					    CoreMountPoint myCmp = null;
					    if (!yOnlyCheckPossibility)
					    {
						    myCmp = this.Environment.CoreMountPointManager.GetCoreMountPoint(yCoreName);
					    }
					    // In full mode a missing mount point skips every entry; check mode never
					    // fetched one and goes on.
					    if (myCmp != null | yOnlyCheckPossibility)
					    {
						    foreach (WebServiceInfo myWSI in myWSIs)
						    {
							    if (myWSI.Enabled && myWSI.Group == yUrlGroupToTake
								    && (StringHelpers.IsNullOrEmptyTrimmed(ySuchWSTypeName) || StringHelpers.EqualsCI(myWSI.WebServiceTypeName, ySuchWSTypeName)))
							    {
								    if (yOnlyCheckPossibility)
								    {
									    // The version is an empty Version (0.0) because check mode
									    // only reports that a match exists; the fourth argument is
									    // true only for entries in URL group 0.
									    WSAppServiceInfo myForNothing = new WSAppServiceInfo(new WSVersion(new Version()), myWSI.WebServiceTypeName, myWSI.Url.ToString(), myWSI.Group == 0, myWSI.Metrik);
									    result.Add(myForNothing);
									    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: wird zurückgegeben!", yCoreName, myWSI.GetExpandedUrlUri());
								    }
								    else
								    {
									    // Only URLs that the mount point reports as hosted are
									    // returned, each with the version that the mount point
									    // gives for its URL.
									    if (myCmp != null && myCmp.IsWebServiceHosted(myWSI.Url))
									    {
										    WSAppServiceInfo myWSAI = new WSAppServiceInfo(new WSVersion(myCmp.GetWebServiceVersionForUrlString(myWSI.Url)), myWSI.WebServiceTypeName, myWSI.Url.ToString(), myWSI.Group == 0, myWSI.Metrik);
										    result.Add(myWSAI);
										    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: wird zurückgegeben!", yCoreName, myWSI.GetExpandedUrlUri());
									    }
									    else
									    {
										    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: Core meldet nicht Verfügbarkeit!", yCoreName, myWSI.GetExpandedUrlUri());
									    }
								    }
							    }
							    else
							    {
								    // Logs only the first condition that failed, checked in the
								    // same order as the match test.
								    if (!myWSI.Enabled)
									    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: nicht aktiviert.", yCoreName, myWSI.GetExpandedUrlUri());
								    else if (myWSI.Group != yUrlGroupToTake)
									    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: UrlGroup {2} nicht gefordert!", yCoreName, myWSI.GetExpandedUrlUri(), myWSI.Group);
								    else if (!StringHelpers.IsNullOrEmptyTrimmed(ySuchWSTypeName) && !StringHelpers.EqualsCI(myWSI.WebServiceTypeName, ySuchWSTypeName))
									    DebugLogI.WriteLine(_logChannel, "Core {0}: WSI {1}: WebServiceType {2} nicht gefordert!", yCoreName, myWSI.GetExpandedUrlUri(), myWSI.WebServiceTypeName);
							    }
							    // In check mode one match is enough, so the loop stops as soon as
							    // the result holds an entry.
							    if (yOnlyCheckPossibility && result.Count > 0)
							    {
								    break;
							    }
						    }
					    }
				    }
				    else
				    {
					    DebugLogI.WriteLine(_logChannel, "Core {0}: keine WSIs gefunden!!!", yCoreName);
				    }
			    }
			    else
			    {
				    DebugLogI.WriteLine(_logChannel, "Core {0}: WebServices nicht aktiviert!!", yCoreName);
			    }
		    }
		    else
		    {
			    DebugLogI.WriteLine(_logChannel, "CoreConfig für Core {0} nicht gefunden.", yCoreName);
		    }
		    return result.ToArray();
	    }
	    #endregion

	    /// <summary>
	    /// Collects one WSApplicationInfos per core of the mandant that has matches and skips cores
	    /// without matches. The system mandant is never looked up and yields an empty array. In
	    /// check mode the method stops at the first core with a match.
	    /// </summary>
	    private WSApplicationInfos[] GetPossibleWSAppInfosForMandant(Guid ySessionID, Guid yMandantID, double yMinLBLPercentage, double yMaxLBLPercentage, bool yOnlyCheckPossibility, int yUrlGroupToTake, string ySuchWSTypeName)
	    {
		    List<WSApplicationInfos> result = new List<WSApplicationInfos>();
		    if (yMandantID != MandantenInfo.SystemMandant.ID)
		    {
			    DebugLogI.WriteLine(_logChannel, "Ermittle WSAppInfos for Mandant {0} für UrlGroup {1}...", yMandantID, yUrlGroupToTake);
			    string[] myCoreNames = this._rtEnvironment.CoreInstallationManager.GetCoreNamesOfMandant(yMandantID);
			    DebugLogI.WriteLine(_logChannel, "Mandant {0}: Folgende Cores ermittelt: {1}", yMandantID, CommaSeparated.GetList(myCoreNames));
			    foreach (string myCoreName in myCoreNames)
			    {
				    WSAppServiceInfo[] mySasis = GetPossibleWSAppInfosForCore(myCoreName, yUrlGroupToTake, yOnlyCheckPossibility, ySuchWSTypeName);
				    if (mySasis.Length != 0)
				    {
					    DebugLogI.WriteLine(_logChannel, "Mandant {0}, Core {1}: {2} WSIs gefunden", yMandantID, myCoreName, mySasis.Length);
					    WSApplicationInfos myWSAI = new WSApplicationInfos(ySessionID, myCoreName, mySasis);
					    result.Add(myWSAI);
				    }
				    else
				    {
					    DebugLogI.WriteLine(_logChannel, "Mandant {0}, Core {1}: Keine WSIs gefunden!!", yMandantID, myCoreName);
				    }
				    if (yOnlyCheckPossibility && result.Count > 0)
				    {
					    break;
				    }
			    }
		    }
		    // For a load-balancing mandant in full mode only one core's entry is kept.
		    // GetLoadBalancingIndex gets the highest index and the percentage bounds; with three
		    // matching cores it is passed 2, and a returned 1 keeps only the second core's entry.
		    if (!yOnlyCheckPossibility && result.Count > 0 && _rtEnvironment.CoreAdminDynamicConfiguration.IsLoadBalancingMandant(yMandantID))
		    {
			    int myIndex = CoreInstMan.GetLoadBalancingIndex(result.Count - 1, yMinLBLPercentage, yMaxLBLPercentage);
			    WSApplicationInfos myWSA_Info = result[myIndex];
			    result.Clear();
			    result.Add(myWSA_Info);
		    }
		    return result.ToArray();
	    }
	    #endregion
		#region ILoginWebServiceReactor Members
	    /// <summary>
	    /// Prefixes the host name with WS_ before the lookup, so host PC01 is looked up as WS_PC01;
	    /// a thrown error is logged through the listener and gives Guid.Empty.
	    /// </summary>
	    public Guid GetWorkstationID(string yHostName)
	    {
		    ExceptionListener myEL = new ExceptionListener("GetWorkstationID");
		    try
		    {
			    return this.Environment.AuthenticationManager.GetWorkstationIdFromHostName(String.Format("WS_{0}", yHostName), myEL);
		    }
		    catch(Exception e)
		    {
			    myEL.AddExceptionInfo(new ExceptionInfo(e));
		    }
		    myEL.DebugLogIfCatchedExceptions(_logChannel);
		    return Guid.Empty;
	    }

	    /// <summary>
	    /// Returns the licensed mandants that have at least one matching web service entry. Each
	    /// mandant is checked in check mode with session Guid.Empty and the range 0 to 100. An
	    /// exception ends the loop, and the mandants found so far are returned.
	    /// </summary>
	    public WSMandantInfo[] GetAvailableMandanten(string yWSTypeName, int yCalledUrlGoup)
	    {
		    string myWSTypename = yWSTypeName.Trim();
		    bool myWSTypeChecken = !StringHelpers.IsNullOrEmptyTrimmed(myWSTypename);
		    List<WSMandantInfo> myResult = new List<WSMandantInfo>();
		    try
		    {
			    MandantenInfo[] myMands = ((ILizenzReader)this.Environment.LizenzManager).GetAvailableMandanten("");
			    foreach(MandantenInfo myInfo in myMands)
			    {
				    WSApplicationInfos[] myPAsis = GetPossibleWSAppInfosForMandant(Guid.Empty, myInfo.ID, 0, 100, true, yCalledUrlGoup, yWSTypeName);
				    if (myPAsis != null)
				    {
					    if (myPAsis.Length > 0)
					    {
						    WSMandantInfo myWSMandantInfo = new WSMandantInfo(myInfo);
						    myResult.Add(myWSMandantInfo);
					    }
				    }
			    }
		    }
			catch(Exception e)
			{
				DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
			}
		    return myResult.ToArray();
	    }

	    public bool IsLoginCompleted(Guid ySessionId)
	    {
		    try
		    {
			    return this.PrivateLoginService.IsLoginCompleted(ySessionId);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return false;
	    }

        /// <summary>
        /// Resolves the session's mandant and returns its entries in full mode, so each URL must be
        /// reported as hosted; an unknown session or an error gives an empty array.
        /// </summary>
        public WSApplicationInfos[] GetApplicationWebServiceInfos(Guid ySessionId, string ySuchWSTypeName, int yCalledUrlGoup)
	    {
		    List<WSApplicationInfos> result = new List<WSApplicationInfos>();
		    ExceptionListener myEL = new ExceptionListener("GetApplicationWebServiceInfos");
		    try
		    {
			    Guid myMandID = GetMandantIdFromSessionId(ySessionId);
			    if (myMandID != Guid.Empty)
			    {
				    WSApplicationInfos[] mySasis = GetPossibleWSAppInfosForMandant(ySessionId, myMandID, 0, 100, false, yCalledUrlGoup, ySuchWSTypeName);
				    result.AddRange(mySasis);
			    }
		    }
		    catch (Exception e)
		    {
			    myEL.AddExceptionInfo(new ExceptionInfo(e));
		    }
		    myEL.DebugLogIfCatchedExceptions(_logChannel);
		    return result.ToArray();
	    }

	    /// <summary>
	    /// When login is impossible overall, returns that global reason, or a fixed text if the
	    /// reason is blank. Otherwise it asks the installation manager about the session's mandant,
	    /// which is Guid.Empty for an unknown session.
	    /// </summary>
	    public string GetLoginNotCompletedReason(Guid ySessionID)
	    {
		    ExceptionListener myEL = new ExceptionListener("GetLoginNotCompletedReason");
            try
		    {
			    if(!this.Environment.AuthenticationManager.LoginIsPossible)
			    {
				    string myReason = this.Environment.AuthenticationManager.LoginNotPossibleReason;
				    if (StringHelpers.IsNullOrEmptyTrimmed(myReason))
				    {
					    myReason = "Hauptserver ist nicht bereit !!!";
				    }
				    return myReason;
			    }
			    Guid myMandId = GetMandantIdFromSessionId(ySessionID);
			    return CoreInstMan.GetMandantAvailabilityReason(myMandId);
		    }
		    catch(Exception e)
		    {
			    myEL.AddExceptionInfo(new ExceptionInfo(e));
		    }
		    myEL.DebugLogIfCatchedExceptions(_logChannel);
		    return "Konnte Grund nicht ermitteln.";
	    }

	    /// <summary>
	    /// Returns an empty Version (0.0) when the call fails.
	    /// </summary>
	    public System.Version GetCoreAdminEntryAssemblyVersion()
	    {
		    Version result = new Version();
		    try
		    {
			    result = PrivateLoginService.GetCoreAdminEntryAssemblyVersion();
		    }
		    catch
		    {
		    }
		    return result;
        }

	    /// <summary>
	    /// True for every availability except NeverAvailable and UpdatePending. False
	    /// when login is globally impossible or on any error.
	    /// </summary>
	    public bool IsLoginAnyTimeCompleted(Guid ySessionId)
	    {
		    try
		    {
			    if(!this.Environment.AuthenticationManager.LoginIsPossible)
			    {
				    return false;
			    }
			    // An unknown session gives Guid.Empty here, which is still passed on together with
			    // the session ID.
			    Guid myMandId = GetMandantIdFromSessionId(ySessionId);
			    MandantAvailability myMA = this.CoreInstMan.GetMandantAvailability(myMandId, ySessionId);
			    DebugLogI.WriteLine(_logChannel, String.Format("LoginStatus für Session {0}:{1}", ySessionId, myMA));
			    if (myMA == MandantAvailability.NeverAvailable || myMA == MandantAvailability.UpdatePending)
				    return false;
			    return true;
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return false;
        }

	    /// <summary>
	    /// Builds LoginData with session type WebService and the workstation ID looked up from
	    /// yHostName. A failed lookup does not stop the login; Guid.Empty is sent as the
	    /// workstation ID instead. Returns null if anything throws.
	    /// </summary>
	    public WSLoginResult PerformLoginBasic(Guid yMandantID, string yUserName, string yPassword, string yHostName, string yLanguageCulture)
	    {
		    WSLoginResult result = null;
		    try
		    {
			    LoginData myDat = new LoginData();
			    myDat.LangCulture = yLanguageCulture;
			    myDat.MandantId = yMandantID;
			    myDat.Password = yPassword;
			    myDat.UserName = yUserName;
			    myDat.Workstationid = GetWorkstationID(yHostName);
			    myDat.SessionType = ClientSessionType.WebService;

			    LoginResult myLoginRes = this.PrivateLoginService.PerformLogin(myDat);
			    result = new WSLoginResult(myLoginRes.ResultType, myLoginRes.Reason, myLoginRes.SessionId);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return result;
	    }

	    /// <summary>
	    /// Same steps as PerformLoginBasic, but the password field carries the hash and the
	    /// transport mode is passed to PerformLoginWithHash.
	    /// </summary>
	    public WSLoginResult PerformLoginHashed(Guid yMandantID, string yUserName, string yPasswordHashed, SecurityPasswortTransport yPWT, string yHostName, string yLanguageCulture)
	    {
		    WSLoginResult result = null;
		    try
		    {
			    LoginData myDat = new LoginData();
			    myDat.LangCulture = yLanguageCulture;
			    myDat.MandantId = yMandantID;
			    myDat.Password = yPasswordHashed;
			    myDat.UserName = yUserName;
			    myDat.Workstationid = GetWorkstationID(yHostName);
                myDat.SessionType = ClientSessionType.WebService;

			    LoginResult myLoginRes = this.PrivateLoginService.PerformLoginWithHash(myDat, yPWT);
			    result = new WSLoginResult(myLoginRes.ResultType, myLoginRes.Reason, myLoginRes.SessionId);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return result;
	    }

	    /// <summary>
	    /// True only when the suitable transport is Hashed256_5. False on error.
	    /// </summary>
	    public bool IsStrongSecurityMode()
	    {
		    bool result = false;
		    try
		    {
				if (PrivateLoginService.GetSuitablePWT() == SecurityPasswortTransport.Hashed256_5)
			    {
				    result = true;
			    }
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return result;
	    }

	    /// <summary>
	    /// The plain logout and keep-alive methods only log errors; their Sync variants return the
	    /// login service's answer, or false on error.
	    /// </summary>
	    public void LogOut(Guid ySessionID)
	    {
		    try
		    {
			    PrivateLoginService.DoLogOut(ySessionID);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
	    }

	    public bool LogOutSync(Guid ySessionID)
	    {
		    try
		    {
			    return PrivateLoginService.DoLogOutSync(ySessionID);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return false;
	    }

	    public void PerformKeepAlive(Guid ySessionID)
	    {
		    try
		    {
				PrivateLoginService.DoKeepAlive(ySessionID);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
	    }

	    public bool PerformKeepAliveSync(Guid ySessionID)
	    {
		    try
		    {
				return PrivateLoginService.DoKeepAliveSync(ySessionID);
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
		    return false;
	    }
	    #endregion

		#region Members
	    /// <summary>
	    /// Logs the call context in detail: each incoming message header, each HTTP request header
	    /// and each message property. The inner try keeps a failure there from skipping the
	    /// called-URL line, and that line is written even when yCTX is null.
	    /// </summary>
	    public void DebugOutputCurrentOperationContext(OperationContext yCTX)
	    {
		    try
		    {
			    if (yCTX != null)
			    {
				    try
				    {
					    foreach (System.ServiceModel.Channels.MessageHeaderInfo myMHI in yCTX.IncomingMessageHeaders)
					    {
						    DebugLogP.WriteLine(_logChannel, "Header \"{0}\": mustunderstand={1} actor={2} IsReferenceParameter={3} Namespace={4} relay={5}"
							    , myMHI.Name, myMHI.MustUnderstand, myMHI.Actor, myMHI.IsReferenceParameter, myMHI.Namespace, myMHI.Relay);
					    }
					    foreach (string myKey in yCTX.IncomingMessageProperties.Keys)
					    {
						    object myDat = yCTX.IncomingMessageProperties[myKey];
						    // HTTP request and remote endpoint properties get their fields listed;
						    // any other property is logged through string formatting.
						    if (myDat is System.ServiceModel.Channels.HttpRequestMessageProperty)
						    {
							    System.ServiceModel.Channels.HttpRequestMessageProperty myHrmp = myDat as System.ServiceModel.Channels.HttpRequestMessageProperty;
							    foreach (string myHTTPHeader in myHrmp.Headers.AllKeys)
							    {
								    string myHTTPData = myHrmp.Headers[myHTTPHeader];
								    DebugLogP.WriteLine(_logChannel, "HttpRequestMessageProperty, HTTPHeader \"{0}\"={1}", myHTTPHeader, myHTTPData);
							    }
							    DebugLogP.WriteLine(_logChannel, "HttpRequestMessageProperty, Method={0}", myHrmp.Method);
							    DebugLogP.WriteLine(_logChannel, "HttpRequestMessageProperty, QueryString={0}", myHrmp.QueryString);
							    DebugLogP.WriteLine(_logChannel, "HttpRequestMessageProperty, SuppressEntityBody={0}", myHrmp.SuppressEntityBody);
						    }
						    else if (myDat is System.ServiceModel.Channels.RemoteEndpointMessageProperty)
						    {
							    System.ServiceModel.Channels.RemoteEndpointMessageProperty myRemEndp = myDat as System.ServiceModel.Channels.RemoteEndpointMessageProperty;
							    DebugLogP.WriteLine(_logChannel, "RemoteEndpointMessageProperty, Address={0}, Port={1}", myRemEndp.Address, myRemEndp.Port);
						    }
						    else
						    {
							    DebugLogP.WriteLine(_logChannel, "MessageProperty {0}={1}", myKey, myDat);
						    }
					    }
					    if (yCTX.EndpointDispatcher != null)
					    {
						    DebugLogP.WriteLine(_logChannel, "EndpointAddress={0}", yCTX.EndpointDispatcher.EndpointAddress.Uri);
					    }
				    }
				    catch (Exception e)
				    {
					    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
				    }
			    }
			    DebugLogP.WriteLine(_logChannel, "Called Url={0}", WebServiceHostBase.GetCalledUri(yCTX));
		    }
		    catch(Exception e)
		    {
			    DebugLogE.WriteLine(_logChannel, "Fehler:\r\n{0}", new ExceptionInfo(e));
		    }
	    }
		#endregion

		#region Privates
        /// <summary>
        /// Static and shared by all instances; names the log channel used by this class's logging.
        /// </summary>
        private static LogChannel _logChannel = LogChannel.GetLogChannel("LoginWebServiceReactor");

        private CAServiceRunTimeEnvironment _rtEnvironment;
        private LoginRemoteService _myOwnPrivateLoginRemoteService;
        #endregion


		#region Member
	    /// <summary>
	    /// Both members read the dynamic configuration directly, without a try block, so errors
	    /// reach the caller.
	    /// </summary>
	    public string[] GetCoreNamesOfMandant(Guid yMandantID)
	    {
            return this._rtEnvironment.CoreAdminDynamicConfiguration.GetCoreNamesFromMandantId(yMandantID);
	    }

	    public bool IsLoadBalancingMandant(Guid yMandantID)
	    {
			return this._rtEnvironment.CoreAdminDynamicConfiguration.IsLoadBalancingMandant(yMandantID);
	    }
		#endregion

		#region IRemoteManager Members
		/// <summary>
		/// Always returns true without checking anything.
		/// </summary>
		bool IRemoteManager.CheckConnection()
		{
			return true;
		}
		#endregion
    }
}
