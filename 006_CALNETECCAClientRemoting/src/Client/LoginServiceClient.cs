/*
 * Wraps a .NET Remoting proxy to the login service and exposes its operations to the client: login
 * and logout, mandant and licence queries, assembly file sets, localization, lock and event-log
 * managers, and keep-alive. Almost every call reads the LoginServiceProxy property, which probes
 * the cached proxy with CheckConnection and rebuilds it from ClientEnvironment.LoginServiceUrl
 * when the probe fails, so each call can cost an extra round trip. The subscription manager proxy
 * is derived from the URL the login service reports, and it is cached and re-checked the same way.
 * Failures are handled per method: some go to an ExceptionListener, some are logged and turned
 * into a default value, some are swallowed silently, and the rest reach the caller. The object
 * also sponsors its own remoting lease, renewing it in five-minute steps until Close is called.
 */
using System;
using System.Net;
using System.Net.Sockets;

using System.Reflection;
using System.Windows.Forms;
using System.Security;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Services;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Lifetime;

using System.Security.Cryptography;
using System.Xml.Serialization;


using CALNETEC.Common ;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Net;
using CALNETEC.Common.Security;
using CALNETEC.Common.Infos;
using CALNETEC.CAClient.Remoting.Delivery;

using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;

using CALNETEC.Infos ;

using CALNETEC.Subscriptions;


using CALNETEC.Update ;
using CALNETEC.Update.Shared ;

using CALNETEC.Globalization ;
using CALNETEC.Globalization.Remoting ;

using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.EventLog;


namespace CALNETEC.CAClient.Remoting.Client
{
	public class LoginServiceClient : MarshalByRefObject, ISponsor , ILocalizedCaptionManager , IRemoteManager , IKeepAliveService , ISubscriptionManagerProvider , ILockManagerProvider , ILockSessionManagerProvider , ICAEventlogManagerProvider , INamedClassesManagerProvider , IUrlInfos , IAssemblyImageProvider
	{
		#region Properties
		/// <summary>
		/// Most calls need this to be non-null with a ClientConfig: the URL lookup,
		/// GetWorkstationInfo, GetStartUpInfo and InitSubscriptionManager dereference it without
		/// checks.
		/// </summary>
		private ClientEnvironment _clientEnvironment = null;
		/// <summary>
		/// Holds the last login-service proxy that answered CheckConnection with true; the
		/// LoginServiceProxy getter only stores proxies that passed that check.
		/// </summary>
		private ILoginManager _loginServiceProxy = null;
		/// <summary>
		/// Cached SubscriptionManager proxy, created lazily and replaced whenever its
		/// CheckConnection fails or throws; it stays null if no login-service proxy could be
		/// obtained.
		/// </summary>
		private SubscriptionManager _subscriptionManager = null;

		/// <summary>
		/// Replacing the environment does not drop the cached proxy; the new LoginServiceUrl is
		/// used only once the current proxy stops answering CheckConnection.
		/// </summary>
		public ClientEnvironment ClientEnvironment
		{
			get
			{
				return _clientEnvironment;
			}
			set
			{
				_clientEnvironment = value;
			}
		}

		/// <summary>
		/// Liefert den SubscriptionManager zurück.
		/// </summary>
		public SubscriptionManager SubscriptionManager
		{
			get
			{
				// The first access builds the proxy; if the login-service proxy is null at that
				// moment, the field stays null and null is returned.
				if (_subscriptionManager == null)
				{
					InitSubscriptionManager();
				}

				if (_subscriptionManager != null)
				{
					try
					{
						// Even a proxy built on this same access is checked at once, so this
						// getter always costs one remote round trip; a false answer or any
						// exception leads to a rebuild, and that rebuilt proxy is returned without
						// a further check.
						if (!_subscriptionManager.CheckConnection())
						{
							InitSubscriptionManager();
						}
					}
					catch
					{
						InitSubscriptionManager();
					}
				}
				
				return _subscriptionManager;
			}		
		}

		/// <summary>
		/// Interne Variable: Zeigt an, ob die Verbindung noch besteht
		/// </summary>
		private bool _alive = true;

		/// <summary>
		/// Liefert den Proxy des Login-Service; baut ihn neu auf, wenn die Verbindung nicht mehr besteht.
		/// </summary>
		public ILoginManager LoginServiceProxy
		{
			get
			{
				// Starts from the cached proxy so that a healthy one is returned unchanged; if the
				// rebuild throws before assignment, the previous proxy, or null when none was
				// cached, is returned.
				ILoginManager result = _loginServiceProxy;

				bool proxyIsGood = false;
				if (_loginServiceProxy != null)
				{
					try
					{
						proxyIsGood = _loginServiceProxy.CheckConnection();
					}
					catch
					{
						proxyIsGood = false;
					}
				}
				else
				{
					proxyIsGood = false;
				}

				// A missing proxy, a false probe or an exception from the probe all trigger a
				// rebuild from the current LoginServiceUrl.
				if (!proxyIsGood)
				{
					try
					{
						string loginServiceUri = MyLoginServiceUrl();
						// Activator.GetObject only creates a transparent proxy and does not
						// contact the server, so the CheckConnection right after it is the first
						// real round trip to the new endpoint.
						result = (ILoginManager)Activator.GetObject(typeof(ILoginManager), loginServiceUri);

						// bei jedem liefern prüfen, da erst hierbei die Ergebnisse geliefert werden
						if (result.CheckConnection())
						{
							// Only a proxy that answered true is cached; one that answers false is
							// still returned to this caller, but the next access builds yet
							// another one.
							_loginServiceProxy = result;
						}
					}
					catch
					{
					}
				}
				// Can be null when no proxy was ever cached and building one threw; most callers
				// wrap their use in try/catch.
				return result;
			}
		}
		#endregion Properties
  
		#region Methoden
		/// <summary>
		/// LoginServiceClient constructor comment.
		/// </summary>
		/// <param name="yEnvironment"></param>
		public LoginServiceClient(ClientEnvironment yEnvironment)
		{
			// Only stores the environment; no connection is made until the first call that reads
			// LoginServiceProxy.
			_clientEnvironment = yEnvironment;
			DebugLog.WriteLine("LOGINSERVICECLIENT wurde erzeugt.");
		}

		/// <summary>
		/// Destruktor. Wird automatisch aufgerufen, wenn der LoginServiceClient nicht mehr genutzt wird, und der GC laeuft.
		/// </summary>
		~LoginServiceClient()
		{
			// Only writes a log line; it does not release the lease or log out any session.
			DebugLog.WriteLine("LOGINSERVICECLIENT wurde zerstört.");
		}
 
		/// <summary>
		/// Die vor dem LogIn verfügbaren Mandanten ermitteln.
		/// </summary>
		/// <returns></returns>
		public MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yContext, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Failure yields an empty array, never null, and the exception goes to yListener
			// instead of the caller; a null yListener would make the catch block itself throw.
			MandantenInfo[] result = new MandantenInfo[0];
 
			try
			{
				result = LoginServiceProxy.GetAvailableMandanten(yContext);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				result = new MandantenInfo[0];
			}

			return result;
		}

		public string GetCriticalStateMessage()
		{
			// Errors are only logged; an empty string means either no critical state or a failed
			// call, and the caller cannot tell the two apart.
			string result = "";

			try
			{
				result = LoginServiceProxy.GetCriticalStateMessage();
			}
			catch (Exception ex)
			{
				DebugLogE.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				result = "";
			}

			return result;
		}

		/// <summary>
		/// Die vor dem LogIn verfügbaren Mandanten ermitteln.
		/// </summary>
		/// <returns></returns>
		public MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yContext, string yWindowsSID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Same contract as the overload above: the SID is passed on unchanged, and a failure
			// gives an empty array and an entry in yListener.
			MandantenInfo[] result = new MandantenInfo[0];
 
			try
			{
				result = LoginServiceProxy.GetAvailableMandanten(yContext, yWindowsSID);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				result = new MandantenInfo[0];
			}

			return result;
		}
		public Guid GetDefaultMandantID(string yWindowsSID, CALNETEC.Common.Exceptions.ExceptionListener yListener)
		{
			// Guid.Empty is also the failure value, so only yListener shows whether the call
			// failed or the service returned no default.
			Guid result = Guid.Empty;
 
			try
			{
				result = LoginServiceProxy.GetDefaultMandantID(yWindowsSID);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				result = Guid.Empty;
			}

			return result;
		}


		public bool CheckConnection()
		{
			// Reading LoginServiceProxy may already probe and rebuild the proxy, so this can issue
			// two CheckConnection calls; a false answer or any exception makes the result false.
			bool result = true;

			try
			{
				if (!LoginServiceProxy.CheckConnection())
				{
					// wenn schon die LoginServiceProxy nicht geht, wird es nicht der LoginClient sein
					result = false;
				}
			}

			catch
			{
				result = false;
			}

			return result;
		}

		public WorkstationInfo GetWorkstationInfo()
		{
			// The object is filled step by step, so after a failure it may carry a Name but a
			// default ID.
			WorkstationInfo result = new WorkstationInfo();

			try
			{
				// The name is built from the Windows user name: if stripping leaves nothing,
				// "DefaultUser" is used, so with postfix "-7" the name becomes
				// "DefaultUser-Host-7".
				if (this.ClientEnvironment.ClientConfig.UseWindowsUserNameForWorkstationName)
				{
					string userName = System.Environment.UserName.Trim();
					userName = StringHelpers.StripToLettersOrDigit(userName);
					if (StringHelpers.IsNullOrEmptyTrimmed(userName))
					{
						userName = "DefaultUser";
					}
					result.Name = string.Format("{0}-Host{1}", 
						userName, 
						this.ClientEnvironment.ClientConfig.WorkstationNamePostFix);
				}
				else
				{
					// Otherwise the DNS host name is joined directly to the same postfix, e.g.
					// host "PC01" with postfix "-7" gives "PC01-7".
					result.Name = Dns.GetHostName() + this.ClientEnvironment.ClientConfig.WorkstationNamePostFix;
				}

				// The service maps the composed name to an ID; any exception from building the
				// name or from this call is swallowed, and the partly filled object is returned.
				result.ID = LoginServiceProxy.GetWorkstationId(result.Name);
			}
			catch
			{
			}

			return result;
		}

		/// <summary>
		/// Liefert die Applikations-Info.
		/// </summary>
		/// <returns></returns>
		public ApplicationInfo GetApplicationInfo(Guid ySessionId)
		{
			// This method and the two GetUserInfo overloads below forward directly, so remoting
			// exceptions and a null proxy reach the caller.
			return this.LoginServiceProxy.GetApplicationInfo(ySessionId);
		}

		/// <summary>
		/// Holt die Benutzer-Info für den angegeben Benutzernamen.
		/// </summary>
		/// <param name="yUserName"></param>
		/// <param name="ySessionId"></param>
		/// <returns></returns>
		public User GetUserInfo(string yUserName, Guid ySessionId)
		{
			return this.LoginServiceProxy.GetUserInfo(yUserName, ySessionId);
		}

		/// <summary>
		/// Holt die Benutzer-Info für die angegeben SessionID
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <returns></returns>
		public User GetUserInfo(Guid ySessionID)
		{
			return this.LoginServiceProxy.GetUserInfo(ySessionID);
		}

		public bool ShouldDeletePDBFiles()
		{
			try
			{
				return this.LoginServiceProxy.ShouldDeletePDBFiles();
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
			}
			// Any failure is logged and treated as "do not delete".
			return false;
		}

		public AssemblyDeliveryFileSet GetClientAssemblyFileSet(Guid ySessionId)
		{
			AssemblyDeliveryFileSet result = null;

			try
			{
				// einmalig die AssemblyResolve-Eventhandler einklinken
				EnsureAssemblyResolveLinked();

				// The resolve handler is linked before the remote call; later calls skip the
				// linking through the flag in EnsureAssemblyResolveLinked. Any failure is logged
				// and yields null.
				result = LoginServiceProxy.GetClientAssemblyFileSet(ySessionId);
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForClient: Fehler beim Ermitteln des FileSets für Session " 
					+ ySessionId.ToString() 
					+ ":\r\n"
					+ new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				result = null;
			}

			return result;
		}

		public AssemblyDeliveryFileSet GetFileSetForCopyHook()
		{
			AssemblyDeliveryFileSet result = null;

			try
			{
				result = LoginServiceProxy.GetCopyHookAssemblyFileSet();
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForCopyHook: Fehler beim Ermitteln des FileSets für CopyHook:\r\n"
					+ new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				result = null;
			}

			return result;
		}

		public AssemblyDeliveryFileSet GetFileSetForCALNETECAgent(ProcessorArchitecture yArchitecture)
		{
			// Like GetFileSetForCopyHook above, null signals failure and the details go only to
			// the debug log.
			AssemblyDeliveryFileSet result = null;

			try
			{
				result = LoginServiceProxy.GetCALNETECAgentAssemblyFileSet(yArchitecture);
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForCALNETECAgent: Fehler beim Ermitteln des FileSets für Agent:\r\n"
					+ new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				result = null;
			}

			return result;
		}

		public AssemblyDeliveryFileSet GetFileSetForLogin()
		{
			// A null environment or config leads to the else branch instead of throwing.
			if (this.ClientEnvironment != null && this.ClientEnvironment.ClientConfig != null 
				&& this.ClientEnvironment.ClientConfig.Use64bitIfAvailable)
			{
				// Requests every architecture that ArchitectureHelper lists as understood by the
				// OS architecture, sent as one array.
				ProcessorArchitecture[] architectures = ArchitectureHelper.GetUnderstoodArchitectures(ArchitectureHelper.GetOSArchitecture());
				
				DebugLog.WriteLine("GetFileSetForLogin: Ermittle FileSet für Login für Architectures \"{0}\"...", CommaSeparated.GetList(architectures));

				return GetFileSetForLogin(architectures);
			}
			else
			{
				DebugLog.WriteLine("GetFileSetForLogin: Ermittle FileSet für Login für Standard-Architecture...");
				// new ProcessorArchitecture[1] holds one default element,
				// ProcessorArchitecture.None (value 0), and that single-element array is what the
				// service receives as the standard request.
				return GetFileSetForLogin(new ProcessorArchitecture[1]);
			}
		}

		public System.Version GetAssemblyVersion(string yAssemblyFileName)
		{
			// No try/catch: exceptions and a null proxy propagate.
			return LoginServiceProxy.GetAssemblyVersion(yAssemblyFileName);
		}

		/// <summary>
		/// The array goes to the service as given; CommaSeparated.GetList only formats it for the
		/// log. Null is returned on any failure.
		/// </summary>
		public AssemblyDeliveryFileSet GetFileSetForLogin(params ProcessorArchitecture[] yArchitectures)
		{
			AssemblyDeliveryFileSet result = null;

			try
			{
				DebugLog.WriteLine("GetFileSetForLogin: Ermittle FileSet für Login für Architectures \"{0}\"...", CommaSeparated.GetList(yArchitectures));
				result = LoginServiceProxy.GetLoginAssemblyFileSet(yArchitectures);
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForLogin: Fehler beim Ermitteln des FileSets für Login:\r\n"
					+ new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				result = null;
			}

			return result;
		}

		public AssemblyDeliveryFileSet GetFileSetForAssembly(string yAssemblyName, params ProcessorArchitecture[] yArchitectures)
		{
			AssemblyDeliveryFileSet result = null;

			try
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForAssembly: Ermittle FileSet für {0} für Architectures \"{1}\"...", yAssemblyName, CommaSeparated.GetList(yArchitectures));
				// The service method takes the architectures first and the assembly name second,
				// the reverse of this method's parameter order.
				result = LoginServiceProxy.GetAssemblyFileSet(yArchitectures, yAssemblyName);
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetFileSetForAssembly: Fehler beim Ermitteln des FileSets für {0}:\r\n{1}", yAssemblyName, new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				result = null;
			}

			return result;
		}

		public LoginResult PerformLogin(LoginData yLoginData, ExceptionListener yListener)
		{
			LoginResult result = null;
			try
			{
				result = this.LoginServiceProxy.PerformLogin(yLoginData);
			}
			catch (Exception ex)
			{
				// The exception becomes a LoginResultError carrying its message, so the caller
				// gets a result object instead of an exception; the same error also goes to the
				// debug log and to yListener.
				result = new LoginResultError(ex.Message, "Keine Ahnung");
				DebugLog.WriteLine("LOGINSERVICECLIENT: PerformLogin: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}


		public LoginResult PerformLoginSupportgefuehrt(string ySupportgefuehrtCode1, string ySupportgefuehrtCode2, LoginData yLoginData, ExceptionListener yListener)
		{
			LoginResult result = null;
			try
			{
				result = this.LoginServiceProxy.PerformLoginSupportgefuehrt(ySupportgefuehrtCode1, ySupportgefuehrtCode2, yLoginData);
			}
			catch (Exception ex)
			{
				result = new LoginResultError(ex.Message, "Keine Ahnung");
				DebugLogE.WriteLine("LOGINSERVICECLIENT: PerformLoginSupportgefuehrt: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public bool CheckSupportgefuehrt(string ySupportgefuehrtCode1, string ySupportgefuehrtCode2)
		{
			bool result = false;
			try
			{
				// On failure the error is logged with the same text as in
				// PerformLoginSupportgefuehrt and mapped to false, the same value a rejected code
				// pair returns.
				result = this.LoginServiceProxy.ValidateSupportgefuehrt(ySupportgefuehrtCode1, ySupportgefuehrtCode2);
			}
			catch (Exception ex)
			{
				result = false;
				DebugLogE.WriteLine("LOGINSERVICECLIENT: PerformLoginSupportgefuehrt: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public LoginResult PerformLoginWithWindowsSID(LoginData yLoginData, string yWindowsSID, ExceptionListener yListener)
		{
			LoginResult result = null;
			try
			{
				// Same error mapping as PerformLogin, with the SID passed along with the login
				// data.
				result = this.LoginServiceProxy.PerformLoginWithWindowsSID(yLoginData, yWindowsSID);
			}
			catch (Exception ex)
			{
				result = new LoginResultError(ex.Message, "Keine Ahnung");
				DebugLog.WriteLine("LOGINSERVICECLIENT: PerformLoginWithWindowsSID: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public ClientStartupInfo2[] GetStartUpInfo(Guid ySessionId)
		{
			// Starts as an empty array so that a failed call returns empty rather than null; the
			// two load-balancing percentages come straight from ClientConfig.
			ClientStartupInfo2[] result = new ClientStartupInfo2[0];
			try
			{
				result = this.LoginServiceProxy.GetStartUpInfo2(
					ySessionId, 
					this.ClientEnvironment.ClientConfig.MinimumLoadBalancingIndexPercentage, 
					this.ClientEnvironment.ClientConfig.MaximumLoadBalancingIndexPercentage);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetStartUpInfo: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}
		
		public IInfoNamespaceProvider GetNameSpaceProvider(Guid ySessionId, Guid yOrganizationalUnitId, ExceptionListener yListener)
		{
			IInfoNamespaceProvider result = null;
			try
			{
				// yListener is handed to the service call and is also used for the local exception
				// in the catch; null is returned on failure.
				result = LoginServiceProxy.GetNamespaceProvider(ySessionId, yOrganizationalUnitId, yListener);
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
				result = null;
			}

			return result;

		}
		public bool IsLoginCompleted(Guid ySessionId)
		{
			// false is both the failure value and the "not completed" answer;
			// GetLoginNotCompletedReason and IsLoginAnyTimeCompleted below follow the same
			// log-and-default pattern, with an empty string and false.
			bool result = false;
			try
			{
				result = this.LoginServiceProxy.IsLoginCompleted(ySessionId);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: IsLoginCompleted: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public string GetLoginNotCompletedReason(Guid ySessionId)
		{
			string result = "";
			try
			{
				result = this.LoginServiceProxy.GetLoginNotCompletedReason(ySessionId);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: GetLoginNotCompletedReason: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public bool IsLoginAnyTimeCompleted(Guid ySessionId)
		{
			bool result = false;
			try
			{
				result = this.LoginServiceProxy.IsLoginAnyTimeCompleted(ySessionId);
			}
			catch (Exception ex)
			{
				DebugLog.WriteLine("LOGINSERVICECLIENT: IsLoginAnyTimeCompleted: Fehler aufgetreten:\r\n" + new CALNETEC.Common.Exceptions.ExceptionInfo(ex));
			}
			return result;
		}

		public void DoLogOut(Guid ySessionId)
		{
			try
			{
				// Every exception is swallowed, so the caller gets no sign whether the session was
				// closed; DoLogOutSync below returns the service's answer and maps failures to
				// false.
				this.LoginServiceProxy.DoLogOut(ySessionId);
			}
			catch
			{
			}
		}

		public bool DoLogOutSync(Guid ySessionId)
		{
			try
			{
				return this.LoginServiceProxy.DoLogOutSync(ySessionId);
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Liefert die Version des ClientDeliveryManagers
		/// </summary>
		/// <returns></returns>
		public System.DateTime GetClientDeliveryVersion()
		{
			// DateTime.MaxValue marks failure; it is later than any real version date the service
			// can return.
			System.DateTime result = System.DateTime.MaxValue;
			try
			{
				return this.LoginServiceProxy.GetClientDeliveryVersion();
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Liefert die registrierten Erweiterungsmodule für den Client.
		/// </summary>
		/// <param name="yRequestedType"></param>
		/// <param name="ySessionId"></param>
		/// <returns></returns>
		public PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType, Guid ySessionId)
		{
			// Exceptions propagate here, as in GetMandantLizenzItems, HasLizenz and
			// LoginByWindowsSIDPossible further down.
			return this.LoginServiceProxy.GetRegisteredClientPlugIns(yRequestedType, ySessionId);
		}

		public LizenzItem[] GetMandantLizenzItems(Guid yMandantID)
		{
			return LoginServiceProxy.GetMandantLizenzItems(yMandantID);
		}

		public Url GetServiceUrl()
		{
			// Built from the environment's URL, not from the proxy, so it needs no connection.
			return new Url(this.MyLoginServiceUrl());
		}

		/// <summary>
		/// Liefert die Texte welche der Auto-Update-Server in die Versions-Infos schreiben
		/// konnte.
		/// </summary>
		/// <returns></returns>
		public string[] GetVersionsInfotext(Guid ySessionId)
		{
			// Failures give an empty array here and in the two methods below.
			try
			{
				return LoginServiceProxy.GetVersionsInfoText(ySessionId);
			}
			catch
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Untersucht die vorhandenen Verzeichnisse nach den Core-Admin-Verzeichnissen und liefert diese
		/// Versionen als String-Array zurück.
		/// </summary>
		/// <returns></returns>
		public string[] GetCoreAdminVersionen()
		{
			try
			{
				return LoginServiceProxy.GetCoreAdminVersionen();
			}
			catch
			{
				return new string[0];
			}
		}

		/// <summary>
		/// Untersucht die vorhandenen Verzeichnisse nach den Update-Pool-Versionen und liefert diese
		/// Versionen als String-Array zurück.
		/// </summary>
		/// <returns></returns>
		public string[] GetUpdatePoolVersionen()
		{
			try
			{
				return LoginServiceProxy.GetUpdatePoolVersionen();
			}
			catch
			{
				return new string[0];
			}
		}

		/// <summary>
		/// URL des SubscriptionManagers.
		/// </summary>
		public string SubscriptionManagerUrl
		{
			get
			{
				// Reads the URL through the proxy's IUrlInfos view, with no try/catch, so remoting
				// errors propagate.
				return ((IUrlInfos)this.LoginServiceProxy).SubscriptionManagerUrl;
			}
		}

		public bool HasLizenz(Guid yMandantID, Guid yLizenzItemID)
		{
			return LoginServiceProxy.HasLizenz(yMandantID, yLizenzItemID);
		}

		public bool LoginByWindowsSIDPossible(string yWindowsSID)
		{
			return LoginServiceProxy.LoginByWindowsSIDPossible(yWindowsSID);
		}

		public string CheckBidirectional()
		{
			string result = "";

			try
			{
				// The local host name and a new RemotingBidirectionalChecker are both passed to
				// the service; the string it returns is passed on as is.
				string machine = System.Net.Dns.GetHostName(); ;

				RemotingBidirectionalChecker checker = new RemotingBidirectionalChecker();

				try
				{
					result = LoginServiceProxy.CheckBidirectional(checker, machine);
				}
				finally
				{
					// Closed in finally so that the checker is released whether or not the remote
					// call returns.
					checker.Close();
				}
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
				// On failure the exception message becomes the return value, so the caller gets
				// either the service's text or an error text.
				result = exc.Message;
			}
			
			return result;
		}

		public MandantPresentationInfo GetPresentationInfo(Guid yMandantID)
		{
			try
			{
				// Each read of LoginServiceProxy may probe the connection, so this null test and
				// the following call can use two different proxy instances; null is returned on
				// failure or when no proxy exists.
				if (this.LoginServiceProxy != null)
				{
					return LoginServiceProxy.GetPresentationInfo(yMandantID);
				}
			}
			catch (Exception exc)
			{
				DebugLog.WriteLine("Fehler beim Ermitteln der Presentationinfo:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
			}
			return null;
		}


		#region ILocalizedCaptionManager

		public string GetLocalizedCaption(string yRelPath, string yDefaultCaption)
		{
			try
			{
				return LoginServiceProxy.GetLocalizedCaption(yRelPath, yDefaultCaption);
			}
			catch
			{
				// On any failure the caller's default caption is returned, so lookups still
				// produce text while the service is unreachable.
				return yDefaultCaption;
			}
		}

		public string GetLocalizedCaption(string yRelPath, string yDefaultCaption , string yLangCultureInfo)
		{
			try
			{
				return LoginServiceProxy.GetLocalizedCaption(yRelPath, yDefaultCaption , yLangCultureInfo);
			}
			catch
			{
				return yDefaultCaption;
			}
		}
	
		#endregion ILocalizedCaptionManager

		#endregion Methoden

		#region Helpers

		private string MyLoginServiceUrl()
		{
			// Read on every rebuild, so a changed ClientEnvironment takes effect the next time a
			// proxy is built; it throws if ClientEnvironment is null.
			return this.ClientEnvironment.LoginServiceUrl;
		}

		private void InitSubscriptionManager()
		{
			// The property is read twice here, and each read may probe the connection; when no
			// proxy can be obtained, _subscriptionManager keeps its previous value.
			if (this.LoginServiceProxy != null)
			{
				string subscriptionManagerUrl = ((IUrlInfos)this.LoginServiceProxy).SubscriptionManagerUrl;
				string mandantUrl = this.ClientEnvironment.ClientConfig.CoreAdminRemoteServiceUrl;
				// The reported URL is passed through UrlRetriever.UrlUmmuenzen together with
				// CoreAdminRemoteServiceUrl from the client config before a proxy is created for
				// it.
				subscriptionManagerUrl = UrlRetriever.UrlUmmuenzen(subscriptionManagerUrl, mandantUrl);
				// Like the login proxy, this does not contact the server; the SubscriptionManager
				// getter runs CheckConnection afterwards.
				_subscriptionManager = (SubscriptionManager)Activator.GetObject(typeof(SubscriptionManager), subscriptionManagerUrl);
			}
		}

		/// <summary>
		/// Wurde der AssemblyResolveHelper bereits initialisiert?
		/// </summary>
		private bool _assemblyResolveLinked = false;

		/// <summary>
		/// Initialisiert den AssemblyResolveHelper im AppDomain.CurrentDomain;
		/// macht nichts, wenn die Initialisierung schon erfolgt ist.
		/// </summary>
		private void EnsureAssemblyResolveLinked()
		{
			// Locking on this makes the check-and-set atomic, so concurrent first calls attach the
			// handler only once; without the flag every call would add another subscription.
			// AssemblyResolveHelper.LinkHandleUnhandledExceptions runs outside the lock on every
			// call.
			lock(this)
			{
				if (!_assemblyResolveLinked)
				{
					AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
					_assemblyResolveLinked = true;
				}
			}
			// zusätzlich den UnhandeldException-Handler einklinken, falls dies noch nicht erfolgt ist
			AssemblyResolveHelper.LinkHandleUnhandledExceptions();
		}

		#endregion Helpers

		#region ILockManager

		/// <summary>
		/// Setzt die Organisationseinheit für die angegebene Session.
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <param name="yOrganizationalUnitID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		public bool SetOrganizationalUnitID(Guid ySessionID, Guid yOrganizationalUnitID, ExceptionListener yListener)
		{
			// Returns the service's answer; on failure the exception goes to yListener and false
			// is returned.
			try
			{
				return this.LoginServiceProxy.SetOrganizationalUnitID(ySessionID, yOrganizationalUnitID, yListener);
			}
			catch (Exception exc)
			{
				yListener.AddExceptionInfo(new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
			}
			return false;
		}

		/// <summary>
		/// Initialisiert die Session-Daten, also das UserBoundUserSettings-Objekt in einen definierten Zustand. 
		/// Dies muß z.B. nach einem Login oder Benutzerwechsel aufgerufen werden.
		/// </summary>
		/// <param name="ySessionID"></param>
		public ClientSessionData ReloadClientSessionData(Guid ySessionID)
		{
			// Null means failure; the error is only logged.
			ClientSessionData result = null;
			try
			{
				result = this.LoginServiceProxy.ReloadSessionData(ySessionID);
			}
 
			catch (Exception exc)
			{
				DebugLog.WriteLine("Fehler:\r\n{0}", new CALNETEC.Common.Exceptions.ExceptionInfo(exc));
			}
			return result;
		}


		/// <summary>
		/// This property and the other manager properties below forward to the proxy without error
		/// handling, so connection failures and a null proxy reach the caller as exceptions.
		/// </summary>
		public CALNETEC.Environment.Data.Admin.Locking.ILockManager LockManager
		{
			get
			{
				return this.LoginServiceProxy.LockManager;
			}
		}

		public CALNETEC.Environment.Data.Session.ILockSessionManager LockSessionManager
		{
			get
			{
				return this.LoginServiceProxy.LockSessionManager;
			}
		}

		#endregion ILockManager

		#region ICAEventlogManager

		public CALNETEC.Environment.Data.Admin.EventLog.ICAEventlogManager EventLogManager
		{
			get
			{
				// Fetched through a remote method call on each access; nothing is cached here.
				return this.LoginServiceProxy.GetCoreAdminEventLogManager();
			}
		}

		#endregion ICAEventlogManager

		#region INamedClassesManagerProvider Member

		public CALNETEC.Environment.Data.INamedClassesManager NamedClassesManager
		{
			get
			{
				return this.LoginServiceProxy.NamedClassesManager;
			}
		}

		#endregion

		/// <summary>
		/// Versucht, per AssemblyImageProvider das angeforderte Assembly zu laden
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Passes this object as the image provider, so missing assemblies are requested from
			// the login service through the explicit GetImage and GetVersion members below, using
			// AssemblyResolveMode.MajorMinorBuildRevision.
			return AssemblyResolveHelper.ResolveAssemblyWithAIP(args.Name, AssemblyResolveMode.MajorMinorBuildRevision, this);
		}

		#region IAssemblyImageProvider Members

		/// <summary>
		/// Explicit implementation, reachable only through an IAssemblyImageProvider reference such
		/// as the one given to AssemblyResolveHelper; exceptions from the call propagate.
		/// </summary>
		byte[] IAssemblyImageProvider.GetImage(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
		{
			// delegiere an den den Login-Service
			return this.LoginServiceProxy.GetImage( yAppDomainName , yAssemblyName , yTakeLongName );
		}

		/// <summary>
		/// Version lookup for the same resolution path, forwarded with the same three arguments.
		/// </summary>
		System.Version IAssemblyImageProvider.GetVersion(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
		{
			// delegiere an den den Login-Service
			return this.LoginServiceProxy.GetVersion( yAppDomainName , yAssemblyName , yTakeLongName );
		}
	
		#endregion
		
		/// <summary>
		/// Dieser Sponser wird nach dem Beenden der Anwendung aufgerufen und meldet sich dann vom Server ab
		/// </summary>
		public void Close()
		{
			// After this, the next renewal returns zero and the lease is not extended; nothing is
			// sent to the server here.
			_alive = false;
		}
		/// <summary>
		/// Muss von MarshalByRefObject überschrieben werden, um dem Sponsor mitzuteilen, dass wir von ihm still gehalten werden möchten
		/// </summary>
		/// <returns>Die Lease dieses Objekts</returns>
		public override object InitializeLifetimeService() 
		{ 
			// Registration only while the lease is still Initial, on first marshalling, makes this
			// object the sponsor of its own lease.
			ILease lease = base.InitializeLifetimeService() as ILease; 
			if (lease.CurrentState == LeaseState.Initial) 
			{ 
				lease.Register(this); 
			} 
			return lease; 
		} 
		/// <summary>
		/// Muss von ISponsor überschrieben werden, damit der Server weiß, wann er kein Sponsor von uns mehr ist.
		/// </summary>
		/// <param name="lease"></param>
		/// <returns></returns>
		TimeSpan ISponsor.Renewal(ILease lease) 
		{ 
			// While _alive is true, each renewal request extends the lease by five minutes; after
			// Close, TimeSpan.Zero lets the lease expire.
			if (_alive == true) 
			{ 
				return TimeSpan.FromMinutes(5); 
			} 
			else return TimeSpan.Zero; 
		}

		#region IKeepAliveService

		public void DoKeepAlive(Guid ySessionId)
		{
			// One-way keep-alive with no try/catch, unlike DoLogOut, so failures reach the caller;
			// DoKeepAliveSync below returns the service's answer.
			LoginServiceProxy.DoKeepAlive(ySessionId);
		}

		public bool DoKeepAliveSync(Guid ySessionId)
		{
			return LoginServiceProxy.DoKeepAliveSync(ySessionId);
		}
	
		#endregion



	}
}
