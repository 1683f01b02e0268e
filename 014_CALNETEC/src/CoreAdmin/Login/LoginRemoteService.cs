/*
 * Serves remote login requests from clients and cores. It checks an identity by password, by
 * Windows SID or by two support codes, then checks the user's right on the mandant, opens a client
 * session, locks a mandant licence for it and reports whether the mandant's cores are available.
 * Apart from a static log channel the class keeps no state of its own, and every call goes to the
 * managers of the runtime environment that LoginRemoteServiceReactions exposes. The session id
 * from a successful login keys the later calls. Each of those calls looks up the session's mandant
 * again through GetMandantIdOfSession, so an unknown session reaches the managers as Guid.Empty.
 * The other members forward to the same managers for session upkeep, mandant images and licences,
 * assembly delivery, client start information and logout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using CALNETEC.AdminClient.Remoting;
using CALNETEC.AdminClient.Server;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.CAClient.Remoting.Login;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data;
using CALNETEC.Environment.Data.Admin.Authentication;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.Users;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.CACore;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Infos;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Update;
using CALNETEC.Update.Shared;
using CALNETEC.Environment.Data.Admin.WebService;
using CALNETEC.WebService.Login;
using static CALNETEC.Common.Crypt;

namespace CALNETEC.CoreAdmin.Login
{
	/// <summary>
	/// Der Login-Dienst des CoreAdmins ("Login"): für Clients (ILoginManager) die Anmeldung an einem Mandanten
	/// (Benutzerprüfung, Mandantenrecht, Lizenz, Sitzung) und die Verfügbarkeit seiner Cores, für Cores
	/// (ICoreLoginManager) die Anmeldung mit signierter Parole. Die Laufzeitumgebung liefert
	/// LoginRemoteServiceReactions.
	/// </summary>
	public class LoginRemoteService : MarshalByRefObject, ILoginManager, ICoreLoginManager, ILoginWebServiceReactorProvider, IWebServiceAnchor
	{
		/// <summary>
		/// Shared by all calls for debug output: failed core authentication, failed client
		/// callbacks, login errors collected by a listener, and cores without a client start class.
		/// </summary>
		private static DebugLog.LogChannel _logChannel = DebugLog.LogChannel.GetLogChannel("LoginRemoteService");

		public override object InitializeLifetimeService()
		{
			// Der Singleton lebt so lange wie der Dienst.
			return null;
		}

		/// <summary>
		/// Reads the static again on every access and never caches it, so the service always uses
		/// whatever environment the static holds at that moment. Methods with several steps copy it
		/// once into a local rte, so that all their steps work against the same instance.
		/// </summary>
		private CAServiceRunTimeEnvironment RunTimeEnvironment
		{
			get { return LoginRemoteServiceReactions.CAServiceRuntimeEnvironment; }
		}

		#region IRemoteManager, ICoreLoginManager
		/// <summary>
		/// Returns true unconditionally. A caller finds out that the service is unreachable from
		/// the remoting call failing, not from this value.
		/// </summary>
		public bool CheckConnection()
		{
			return true;
		}

		public string GetCoreParole(CoreCredentials yCoreCredentials)
		{
			// Pass-through to the authentication manager. GetCAEnvironment checks a SignedMessage
			// parole that is made with the same kind of credentials.
			return RunTimeEnvironment.Environment.AuthenticationManager.GetCoreParole(yCoreCredentials);
		}

		/// <summary>
		/// Das CoreAdminEnvironment nur für einen Core, dessen mit seinem Schlüssel signierte Parole stimmt; sonst null.
		/// </summary>
		public ICoreAdminEnvironment GetCAEnvironment(CoreCredentials yCoreCredentials, SignedMessage ySignedParole)
		{
			// Only a positive authenticity check hands out the whole environment. Any other
			// outcome is logged with the core name and returned as null, so callers must treat
			// null as a rejection rather than expect an exception.
			if (RunTimeEnvironment.Environment.AuthenticationManager.CheckCoreAuthenticity(yCoreCredentials, ySignedParole))
			{
				return RunTimeEnvironment.Environment;
			}
			DebugLog.WriteLine(_logChannel, "Core {0} konnte nicht authentifiziert werden.", yCoreCredentials.CoreName);
			return null;
		}

		public string[] GetCoreNamesOfMandant(Guid yMandantID)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetCoreNamesOfMandant(yMandantID);
		}

		/// <summary>
		/// Ob der Mandant in der dynamischen CoreAdmin-Konfiguration als LoadBalancing-Mandant eingetragen ist.
		/// </summary>
		public bool IsLoadBalancingMandant(Guid yMandantID)
		{
			// Array.IndexOf gives -1 for a Guid that is not in the list, and also for an empty
			// list, so both cases answer false. GetStartUpInfo2 asks the configuration's own
			// IsLoadBalancingMandant for the same decision.
			return Array.IndexOf(RunTimeEnvironment.CoreAdminDynamicConfiguration.GetAllLoadBalancingMandanten(), yMandantID) >= 0;
		}
		#endregion

		#region Vor der Anmeldung
		public Guid GetWorkstationId(string yWorkstationHostName)
		{
			// Each lookup gets its own listener, named after the method. The manager reports its
			// exceptions into the listener instead of throwing, and DebugLogIfCatchedExceptions
			// then writes them to the debug log before the result is returned.
			ExceptionListener listener = new ExceptionListener("GetWorkstationId");
			Guid result = RunTimeEnvironment.Environment.AuthenticationManager.GetWorkstationIdFromHostName(yWorkstationHostName, listener);
			listener.DebugLogIfCatchedExceptions();
			return result;
		}

		public MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yClientLoginContext)
		{
			// Only the CultureLanguage of the context is used here, to localise the mandant list.
			return RunTimeEnvironment.Environment.LizenzManager.GetAvailableMandanten(yClientLoginContext.CultureLanguage);
		}

		/// <summary>
		/// Mit Windows-SID nur die Mandanten, an denen sich der über die SID erkannte Benutzer anmelden darf.
		/// </summary>
		public MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yClientLoginContext, string ySID)
		{
			// A null, empty or whitespace-only SID falls back to the unfiltered list. For example,
			// " " returns every available mandant, not an empty result.
			if (StringHelpers.IsNullOrEmptyTrimmed(ySID))
			{
				return GetAvailableMandanten(yClientLoginContext);
			}
			ExceptionListener listener = new ExceptionListener("GetAvailableMandanten");
			// The layer is fixed to RichClientApplication here, while the login path derives it
			// from the session type through GetLayer.
			MandantenInfo[] result = RunTimeEnvironment.Environment.AuthenticationManager.GetPossibleMandantenByWindowsSID(ySID, yClientLoginContext.CultureLanguage, SecurityLayerType.RichClientApplication, listener);
			listener.DebugLogIfCatchedExceptions();
			return result;
		}

		public Guid GetDefaultMandantID(string ySID)
		{
			ExceptionListener listener = new ExceptionListener("GetDefaultMandantID");
			// The SID goes to the manager unchanged. Unlike GetAvailableMandanten, there is no
			// blank-SID fallback.
			Guid result = RunTimeEnvironment.Environment.AuthenticationManager.GetDefaultMandantIDByWindowsSID(ySID, listener);
			listener.DebugLogIfCatchedExceptions();
			return result;
		}

		/// <summary>
		/// Ruft den Prüfer des Clients zurück: leer, wenn das gelang, sonst die Beschreibung des Fehlers.
		/// </summary>
		public string CheckBidirectional(RemotingBidirectionalChecker yChecker, string yHostName)
		{
			// An empty string means success. Any other string is a message meant for the caller.
			// Because every exception from the callback is caught, this method reports an
			// unreachable client as text and does not throw.
			try
			{
				return yChecker.CheckBidirectional() ? "" : string.Format("Der Client {0} hat den Rückruf verneint.", yHostName);
			}
			catch (Exception ex)
			{
				// The full ExceptionInfo goes only to the debug log. The returned text carries
				// just ex.Message.
				DebugLog.WriteLine(_logChannel, "Rückruf zum Client {0} fehlgeschlagen:\r\n{1}", yHostName, new ExceptionInfo(ex));
				return string.Format("Der CoreAdmin konnte den Client {0} nicht zurückrufen: {1}", yHostName, ex.Message);
			}
		}

		public SecurityPasswortTransport GetSuitablePWT()
		{
			return RunTimeEnvironment.Environment.GetSuitablePWT();
		}

		public Version GetCoreAdminEntryAssemblyVersion()
		{
			return RunTimeEnvironment.GetCoreAdminEntryAssemblyVersion();
		}
		#endregion

		#region Anmeldung
		public LoginResult PerformLogin(LoginData yLoginData)
		{
			// The password is checked as Plain. PerformLoginWithHash lets the client name another
			// transport.
			return InternPerformLogin(yLoginData, SecurityPasswortTransport.Plain);
		}

		/// <summary>
		/// Anmeldung des über seine Windows-SID erkannten Benutzers.
		/// </summary>
		public LoginResult PerformLoginWithWindowsSID(LoginData yLoginData, string yWindowsSID)
		{
			// The identity comes from the SID alone and LoginData.Password plays no part. The SID
			// is also handed on, so it appears in the mandant-denied and success log entries, and
			// a non-blank SID turns the success result into the WithWindowsSID variant.
			return InternPerformLogin(yLoginData, yWindowsSID,
				delegate(ExceptionListener yListener) { return RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentityByWindowsSIDAdvanced(yWindowsSID, yListener); });
		}

		/// <summary>
		/// Supportgeführte Anmeldung: die beiden Codes bestimmen den Benutzer.
		/// </summary>
		public LoginResult PerformLoginSupportgefuehrt(string yCode1, string yCode2, LoginData yLoginData)
		{
			// An empty SID is passed, so a successful support login yields the plain
			// LoginResultLoginCompletelyPerformed.
			return InternPerformLogin(yLoginData, "",
				delegate(ExceptionListener yListener)
				{
					CheckUserIdentityResult result = new CheckUserIdentityResult();
					result.ValidatedUserID = RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentitySupportgefuehrt(yCode1, yCode2, yListener);
					// The support check yields only a user id, and Guid.Empty counts as failure.
					// The attempt counters stay as the new CheckUserIdentityResult holds them, and
					// those values go into the wrong-password log entry and result.
					result.ResultType = result.ValidatedUserID != Guid.Empty ? CheckUserIdentityResultType.Validated : CheckUserIdentityResultType.WrongUserOrPassword;
					return result;
				});
		}

		public bool ValidateSupportgefuehrt(string yCode1, string yCode2)
		{
			return RunTimeEnvironment.Environment.AuthenticationManager.ValidateSupportgefuehrt(yCode1, yCode2);
		}

		public bool LoginByWindowsSIDPossible(string yWindowsSID)
		{
			ExceptionListener listener = new ExceptionListener("LoginByWindowsSIDPossible");
			CheckUserIdentityResult check = RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentityByWindowsSIDAdvanced(yWindowsSID, listener);
			listener.DebugLogIfCatchedExceptions();
			// True only for Validated. Deactivated users and wrong or unknown SIDs all give false.
			// Unlike ValidateUserBySID, the user's right on any mandant is not checked here.
			return check.ResultType == CheckUserIdentityResultType.Validated;
		}

		public bool ValidateUserBySID(LoginData yLoginData, string yWindowsSID)
		{
			ExceptionListener listener = new ExceptionListener("ValidateUserBySID");
			CheckUserIdentityResult check = RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentityByWindowsSIDAdvanced(yWindowsSID, listener);
			listener.DebugLogIfCatchedExceptions();
			// Because && short-circuits, UserAllowedLogin is asked only for a validated user. The
			// layer follows the session type in yLoginData.
			return check.ResultType == CheckUserIdentityResultType.Validated
				&& RunTimeEnvironment.Environment.AuthenticationManager.UserAllowedLogin(check.ValidatedUserID, yLoginData.MandantId, GetLayer(yLoginData));
		}

		/// <summary>
		/// Die alte Form ohne Angabe des Verfahrens: das Passwort kommt als SHA1-Hash.
		/// </summary>
		[Obsolete("Nur für Abwärtskompatibilität!", true)]
		public LoginResult PerformLoginWithHash(LoginData yLoginData)
		{
			// ObsoleteAttribute with error set to true makes a compile-time use a build error. The
			// member stays in the type, so callers that were already built against it can still
			// reach it.
			return InternPerformLogin(yLoginData, SecurityPasswortTransport.HashedSHA1);
		}

		public LoginResult PerformLoginWithHash(LoginData yLoginData, SecurityPasswortTransport yPWT)
		{
			// The client passes the transport it used, usually the one returned by GetSuitablePWT.
			return InternPerformLogin(yLoginData, yPWT);
		}

		public bool ValidateUser(LoginData yLoginData)
		{
			ExceptionListener listener = new ExceptionListener("ValidateUser");
			SecurityLayerType layer = GetLayer(yLoginData);
			// The password is always checked as Plain, and the same 0 is passed as on the login
			// path. No session is opened and no licence is locked, so this only answers the yes/no
			// question.
			CheckUserIdentityResult check = RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentityAdvanced(yLoginData.UserName, yLoginData.Password, SecurityPasswortTransport.Plain, layer, 0, listener);
			listener.DebugLogIfCatchedExceptions();
			return check.ResultType == CheckUserIdentityResultType.Validated
				&& RunTimeEnvironment.Environment.AuthenticationManager.UserAllowedLogin(check.ValidatedUserID, yLoginData.MandantId, layer);
		}

		private static SecurityLayerType GetLayer(LoginData yLoginData)
		{
			// Only ClientSessionType.WebService maps to WebServiceApplication. Every other session
			// type is treated as a rich client, for the identity check and for the mandant right
			// alike.
			return yLoginData.SessionType == ClientSessionType.WebService ? SecurityLayerType.WebServiceApplication : SecurityLayerType.RichClientApplication;
		}

		/// <summary>
		/// Prüft Benutzer und Passwort, das Recht am Mandanten, öffnet die Sitzung und sperrt für sie eine Lizenz
		/// des Mandanten (der System-Mandant braucht keine); eine verweigerte Lizenz schließt die Sitzung wieder.
		/// Sind die Cores des Mandanten nicht verfügbar, werden sie geprüft und der Client muss warten.
		/// </summary>
		private LoginResult InternPerformLogin(LoginData yLoginData, SecurityPasswortTransport yPWT)
		{
			// The delegate captures yLoginData and yPWT and runs only inside the core routine,
			// after LoginIsPossible has been checked. While login is disabled, the password is
			// never checked.
			return InternPerformLogin(yLoginData, "",
				delegate(ExceptionListener yListener) { return RunTimeEnvironment.Environment.AuthenticationManager.CheckUserIdentityAdvanced(yLoginData.UserName, yLoginData.Password, yPWT, GetLayer(yLoginData), 0, yListener); });
		}

		/// <summary>
		/// The shared login routine behind every login variant; yCheckUser supplies the identity
		/// check for that variant. Each refusal returns its own LoginResult and writes its own log
		/// entry. The only step that has to be undone is the session, which is closed again when
		/// the licence is refused. An exception at any step becomes a LoginResultError carrying the
		/// exception message, and the finally block writes whatever the listener collected to the
		/// debug log.
		/// </summary>
		private LoginResult InternPerformLogin(LoginData yLoginData, string yWindowsSID, Func<ExceptionListener, CheckUserIdentityResult> yCheckUser)
		{
			ExceptionListener listener = new ExceptionListener("PerformLogin");
			// LoginJLog.Line receives one entry for each outcome of this attempt, refusal or
			// success, with user name, mandant and, where known, user and session id.
			LoginJLog log = LoginJLog.Line;
			try
			{
				CAServiceRunTimeEnvironment rte = RunTimeEnvironment;
				if (!rte.Environment.AuthenticationManager.LoginIsPossible)
				{
					string reason = rte.Environment.AuthenticationManager.LoginNotPossibleReason;
					// A reason that is null, empty or only whitespace is replaced by a default
					// text. For example, "   " gives "Die Anmeldung ist derzeit nicht möglich.".
					return new LoginResultError(StringHelpers.IsNullOrEmptyTrimmed(reason) ? "Die Anmeldung ist derzeit nicht möglich." : reason, "Login/Results/CannotPerformLogin");
				}

				SecurityLayerType layer = GetLayer(yLoginData);
				// The check gets the same listener as the rest of the routine, so its exceptions
				// are logged together with those of the session and licence steps.
				CheckUserIdentityResult check = yCheckUser(listener);
				switch (check.ResultType)
				{
					case CheckUserIdentityResultType.Validated:
						break;
					case CheckUserIdentityResultType.UserDeactivated:
						log.LogLoginFailUserDeactivated(yLoginData.UserName, yLoginData.MandantId);
						return new LoginResultLoginDeniedUserDeactivated();
					case CheckUserIdentityResultType.WrongUserOrPassword:
					// An invalid login type is reported to the client exactly like a wrong
					// password, including the attempt counters of the check.
					case CheckUserIdentityResultType.InvalidLoginType:
						log.LogLoginFailWrongUserOrPassword(yLoginData.UserName, yLoginData.MandantId, check.WrongAttemptsSoLong, check.RemainingAttempts);
						return new LoginResultLoginDeniedSecurity(check.WrongAttemptsSoLong, check.RemainingAttempts);
					default:
						// Any other result type is a failure of the check itself. No user has been
						// validated yet, so Guid.Empty stands as the user id in the log.
						log.LogLoginFailError(yLoginData.UserName, Guid.Empty, "", yLoginData.MandantId, "Benutzerprüfung ohne Ergebnis");
						return new LoginResultError("Die Benutzerprüfung lieferte kein Ergebnis.", "Login/Results/LoginError");
				}
				Guid userId = check.ValidatedUserID;

				// The right to the mandant is checked for the same layer that GetLayer derived for
				// the identity check.
				if (!rte.Environment.AuthenticationManager.UserAllowedLogin(userId, yLoginData.MandantId, layer))
				{
					log.LogLoginFailMandantDenied(yLoginData.UserName, userId, yWindowsSID, yLoginData.MandantId);
					return new LoginResultLoginDeniedSecurityMandant();
				}

				// An unknown workstation id gives no info, and the context then gets an empty
				// workstation name. The id from the client is still stored in the context.
				WorkstationInfo workstation = rte.Environment.AuthenticationManager.GetWorkstationInfoFromId(yLoginData.Workstationid);
				ClientSessionContext context = new ClientSessionContext(yLoginData.UserName, userId, yLoginData.MandantId,
					workstation != null ? workstation.Name : string.Empty, yLoginData.Workstationid, GetCulture(yLoginData.LangCulture));
				// A null session means nothing was opened. No licence has been locked yet, so
				// there is nothing to undo before returning the error.
				ClientSessionData session = rte.Environment.SessionManager.StartNewClientSession(context, yLoginData.SessionType, "Login", listener);
				if (session == null)
				{
					log.LogLoginFailError(yLoginData.UserName, userId, "", yLoginData.MandantId, "Die Sitzung konnte nicht geöffnet werden");
					return new LoginResultError("Die Sitzung konnte nicht geöffnet werden.", "Login/Results/CannotPerformLogin");
				}
				Guid sessionId = session.SessionId;

				// The system mandant skips the licence step, so its logins never lock a mandant
				// licence.
				if (yLoginData.MandantId != MandantenInfo.SystemMandant.ID)
				{
					LoginResult denied = LockMandantLizenz(rte, yLoginData, userId, sessionId, listener);
					if (denied != null)
					{
						// The session is closed as a normal end so a refused licence leaves no
						// open session behind. The close result is not checked, and its errors go
						// to the listener that the finally block logs.
						rte.Environment.SessionManager.CloseClientSession(sessionId, SessionAbortedAbnormal.No, listener);
						return denied;
					}
				}

				// Success is logged before availability is checked. A login that then has to wait,
				// or gets UpdatePending, is still recorded as successful.
				log.LogLoginMandantSuccess(yLoginData.UserName, userId, yWindowsSID, yLoginData.MandantId, sessionId);
				// Null means the cores are available. Otherwise the client gets UpdatePending or
				// WaitForAvailability, each of which carries the session id that is already open.
				LoginResult result = GetResultByAvailability(rte, yLoginData.MandantId, sessionId);
				if (result != null)
				{
					return result;
				}
				return StringHelpers.IsNullOrEmptyTrimmed(yWindowsSID)
					? new LoginResultLoginCompletelyPerformed(sessionId, userId)
					: new LoginResultLoginCompletelyPerformedWithWindowsSID(sessionId, userId, yLoginData.UserName, yWindowsSID);
			}
			catch (Exception ex)
			{
				// The exception message itself reaches the client. The full info is added to the
				// listener, and the finally block writes it to the debug log.
				listener.AddExceptionInfo(new ExceptionInfo(ex));
				return new LoginResultError(ex.Message, "Login/Results/LoginError");
			}
			finally
			{
				// The finally block runs on every return path. Exceptions that managers report
				// into the listener are therefore logged even when the login itself ends normally.
				if (listener.HasCatchedExceptions)
				{
					DebugLog.WriteLine(_logChannel, "Fehler bei der Anmeldung von {0}:\r\n{1}", yLoginData.UserName, listener);
				}
			}
		}

		private static CultureInfo GetCulture(string yLangCulture)
		{
			try
			{
				// Blank input gives null rather than an exception, and so does an unknown culture
				// name, because CultureNotFoundException derives from ArgumentException. The
				// session context then receives null as its culture.
				return StringHelpers.IsNullOrEmptyTrimmed(yLangCulture) ? null : new CultureInfo(yLangCulture);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>
		/// Sperrt die Lizenz des Mandanten für die Sitzung und vermerkt das Ticket an ihr; null, wenn das gelang,
		/// sonst das Ergebnis der Verweigerung.
		/// </summary>
		private LoginResult LockMandantLizenz(CAServiceRunTimeEnvironment yRTE, LoginData yLoginData, Guid yUserId, Guid ySessionId, ExceptionListener yListener)
		{
			LoginJLog log = LoginJLog.Line;
			// The lock is keyed by session id. Its ticket must then be recorded on the session. If
			// recording fails, an error comes back and InternPerformLogin closes the session, as
			// it does for every refusal returned here.
			LizenzLockResult lockResult = yRTE.Environment.LizenzManager.LockMandantLizenz(ySessionId, yLoginData.MandantId);
			switch (lockResult.Result)
			{
				case LizenzLockResult.ResultType.Accepted:
					if (!yRTE.Environment.SessionManager.SetSessionLizenzTicketId(ySessionId, lockResult.Ticket.ID, yListener))
					{
						log.LogLoginMandantFailLicenseTicketError(yLoginData.UserName, yUserId, "", yLoginData.MandantId, ySessionId);
						return new LoginResultError("Das Lizenzticket konnte der Sitzung nicht zugeordnet werden.", "Login/Results/SessionDataCannotBeSet");
					}
					return null;
				case LizenzLockResult.ResultType.BeyondStart:
					log.LogLoginMandantFailLicenseBeyondStart(yLoginData.UserName, yUserId, "", yLoginData.MandantId);
					return new LoginResultLoginDeniedNoLicenseTooEarly();
				case LizenzLockResult.ResultType.DateExpired:
					log.LogLoginMandantFailLicenseExpired(yLoginData.UserName, yUserId, "", yLoginData.MandantId);
					return new LoginResultLoginDeniedNoLicenseExpired();
				case LizenzLockResult.ResultType.TooManyUsers:
					log.LogLoginMandantFailLicenseTooManyUsers(yLoginData.UserName, yUserId, "", yLoginData.MandantId);
					return new LoginResultLoginDeniedLicenseNotEnough();
				case LizenzLockResult.ResultType.LockError:
					log.LogLoginMandantFailLicenseTicketError(yLoginData.UserName, yUserId, "", yLoginData.MandantId, ySessionId);
					// The message appends the lock result itself through string concatenation, so
					// its ToString text reaches the client.
					return new LoginResultError("Die Lizenz konnte nicht gesperrt werden: " + lockResult, "Login/Results/LoginError");
				default:
					// Every result type not listed above is reported as having no licence at all.
					log.LogLoginMandantFailNoLicense(yLoginData.UserName, yUserId, "", yLoginData.MandantId);
					return new LoginResultLoginDeniedNoLicense();
			}
		}

		/// <summary>
		/// Verfügbare Cores: null (Anmeldung vollständig). Ein anstehendes Update, das andere Sitzungen des Mandanten
		/// aufhalten: UpdatePending. Sonst werden die Cores geprüft (sofern das nicht schon geschieht) und der
		/// Client wartet auf die Verfügbarkeit (IsLoginCompleted).
		/// </summary>
		private LoginResult GetResultByAvailability(CAServiceRunTimeEnvironment yRTE, Guid yMandantId, Guid ySessionId)
		{
			// The availability lookup is done once, and its value drives every later branch.
			MandantAvailability availability = yRTE.CoreInstallationManager.GetMandantAvailability(yMandantId, ySessionId);
			if (availability == MandantAvailability.Avaliable)
			{
				return null;
			}
			// The session has already been opened, so this asks whether any other session of the
			// mandant exists besides the new one.
			bool exclusive = IsOnlySessionOfMandant(yRTE, yMandantId, ySessionId);
			// A pending update returns UpdatePending only when other sessions exist. For example,
			// with sessions S and T open, S gets UpdatePending. If S is the only session, it falls
			// through and starts the core check with exclusive set to true.
			if (availability == MandantAvailability.UpdatePending && !exclusive)
			{
				return new LoginResultUpdatePending(ySessionId);
			}
			// A check that is already running is not started a second time. The new session simply
			// waits on that check.
			if (!yRTE.CoreInstallationManager.AreMandantCoresInChecking(yMandantId))
			{
				yRTE.CoreInstallationManager.CheckCoresOfMandant(yMandantId, ySessionId, exclusive, false);
			}
			return new LoginResultWaitForAvailability(ySessionId);
		}

		private static bool IsOnlySessionOfMandant(CAServiceRunTimeEnvironment yRTE, Guid yMandantId, Guid ySessionId)
		{
			// True when the list is empty or holds only the given id, even repeatedly. For
			// example, [S, S] gives true, [] gives true and [S, T] gives false at T.
			foreach (Guid sessionId in yRTE.Environment.SessionManager.GetSessionIdsFromMandantenId(yMandantId))
			{
				if (sessionId != ySessionId)
				{
					return false;
				}
			}
			return true;
		}

		private Guid GetMandantIdOfSession(Guid ySessionId)
		{
			ClientSessionData session = RunTimeEnvironment.Environment.SessionManager.GetClientSessionDataFromId(ySessionId);
			// An unknown session, or one without a context, gives Guid.Empty. Callers pass that
			// value on to their managers, and GetStartUpInfo2 answers an empty array for it.
			return session != null && session.Context != null ? session.Context.MandantenId : Guid.Empty;
		}

		/// <summary>
		/// Ob die Cores des Mandanten der Sitzung verfügbar sind.
		/// </summary>
		public bool IsLoginCompleted(Guid ySessionId)
		{
			// Only Avaliable counts as completed. Every other state, including a check still
			// running, gives false.
			return RunTimeEnvironment.CoreInstallationManager.GetMandantAvailability(GetMandantIdOfSession(ySessionId), ySessionId) == MandantAvailability.Avaliable;
		}

		/// <summary>
		/// Falsch nur, solange keine Anmeldung möglich ist oder die Cores des Mandanten nie bzw. erst nach dem
		/// anstehenden Update verfügbar werden.
		/// </summary>
		public bool IsLoginAnyTimeCompleted(Guid ySessionId)
		{
			// A disabled login answers false before any availability lookup.
			if (!RunTimeEnvironment.Environment.AuthenticationManager.LoginIsPossible)
			{
				return false;
			}
			MandantAvailability availability = RunTimeEnvironment.CoreInstallationManager.GetMandantAvailability(GetMandantIdOfSession(ySessionId), ySessionId);
			return availability != MandantAvailability.NeverAvailable && availability != MandantAvailability.UpdatePending;
		}

		public string GetLoginNotCompletedReason(Guid ySessionID)
		{
			// The reason is looked up by mandant only, so every session of the same mandant gets
			// the same text.
			return RunTimeEnvironment.CoreInstallationManager.GetMandantAvailabilityReason(GetMandantIdOfSession(ySessionID));
		}
		#endregion

		#region Sitzung
		public void DoKeepAlive(Guid ySessionId)
		{
			// The call returns as soon as the thread has been started. The result of
			// DoKeepAliveSync is dropped, and the thread is marked as background.
			new EngineThread(delegate() { DoKeepAliveSync(ySessionId); }) { IsBackground = true, Name = "DoKeepAlive" }.Start();
		}

		public bool DoKeepAliveSync(Guid ySessionId)
		{
			// Returns what UpdateLastKeepAlive reports for this session id.
			return RunTimeEnvironment.Environment.SessionManager.UpdateLastKeepAlive(ySessionId);
		}

		public ClientSessionData ReloadSessionData(Guid ySessionID)
		{
			return RunTimeEnvironment.Environment.SessionManager.GetClientSessionDataFromId(ySessionID);
		}

		public ApplicationInfo GetApplicationInfo(Guid ySessionId)
		{
			// The application info depends on the mandant of the session, not on the session
			// itself.
			return RunTimeEnvironment.Environment.LizenzManager.GetApplicationInfo(GetMandantIdOfSession(ySessionId));
		}

		/// <summary>
		/// Die URL, unter der der CoreAdmin seinen SubscriptionManager bereitstellt (die Einstellung nennt nur dessen
		/// Instanznamen); der Client setzt den Host seiner Einstellungen ein.
		/// </summary>
		public string SubscriptionManagerUrl
		{
			// GetUrlsForObject lists the URLs under which the registered channels expose this
			// object, and only the first of them is returned.
			get { return System.Runtime.Remoting.Channels.ChannelServices.GetUrlsForObject(RunTimeEnvironment.Environment.SubscriptionManager)[0]; }
		}

		ILockManager ILockManagerProvider.LockManager
		{
			// Explicit interface implementation, so it is reachable only through an
			// ILockManagerProvider reference. The environment itself is cast to that interface to
			// reach its lock manager.
			get { return ((ILockManagerProvider)RunTimeEnvironment.Environment).LockManager; }
		}

		ILockSessionManager ILockSessionManagerProvider.LockSessionManager
		{
			get { return RunTimeEnvironment.Environment.LockSessionManager; }
		}

		INamedClassesManager INamedClassesManagerProvider.NamedClassesManager
		{
			get { return RunTimeEnvironment.Environment.NamedClassesManager; }
		}

		public MessageBaseInfoHolder GetMessageBaseInfoHolder(string yCultureName, string yMessageId, ExceptionListener yExceptionListener)
		{
			// The message manager is cast to IMessageManager to reach GetMessageBaseInfoHolder.
			// Culture, message id and listener are passed on unchanged.
			return ((IMessageManager)RunTimeEnvironment.Environment.MessageManager).GetMessageBaseInfoHolder(yCultureName, yMessageId, yExceptionListener);
		}

		/// <summary>
		/// Der SubscriptionManager des CoreAdmins, an dem die Sitzung ihre Subscriptions anmeldet.
		/// </summary>
		public CALNETEC.Subscriptions.SubscriptionManager GetGlobalSubscriptionManager(Guid ySessionId)
		{
			return RunTimeEnvironment.Environment.SubscriptionManager;
		}

		public ICAEventlogManager GetCoreAdminEventLogManager()
		{
			return RunTimeEnvironment.Environment.EventLogManager;
		}

		public IInfoNamespaceProvider GetNamespaceProvider(Guid ySessionId, Guid yOrganizationalUnitId, ExceptionListener yListener)
		{
			return RunTimeEnvironment.Environment.NamespaceProviderManager.GetNamespaceProvider(ySessionId, yOrganizationalUnitId, yListener);
		}

		public bool SetOrganizationalUnitID(Guid ySessionID, Guid yOrganizationalUnitID, ExceptionListener yListener)
		{
			return RunTimeEnvironment.Environment.SessionManager.SetSessionOrganizationalUnitID(ySessionID, yOrganizationalUnitID, yListener);
		}

		/// <summary>
		/// Der Benutzer yUserName, geladen mit den Rechten der Sitzung.
		/// </summary>
		public User GetUserInfo(string yUserName, Guid ySessionId)
		{
			ExceptionListener listener = new ExceptionListener("GetUserInfo");
			// Loads by user name, with the session id passed along so that the security manager
			// works in the context of that session.
			User user = RunTimeEnvironment.Environment.SecurityManager.LoadUser(ySessionId, yUserName, listener);
			listener.DebugLogIfCatchedExceptions();
			return user;
		}

		/// <summary>
		/// Der Benutzer der Sitzung.
		/// </summary>
		public User GetUserInfo(Guid ySessionID)
		{
			ClientSessionData session = RunTimeEnvironment.Environment.SessionManager.GetClientSessionDataFromId(ySessionID);
			// An unknown session, or one without a context, gives null before the security manager
			// is asked. Otherwise the user is loaded by the user id stored at login.
			if (session == null || session.Context == null)
			{
				return null;
			}
			ExceptionListener listener = new ExceptionListener("GetUserInfo");
			User user = RunTimeEnvironment.Environment.SecurityManager.LoadUser(ySessionID, session.Context.UserId, listener);
			listener.DebugLogIfCatchedExceptions();
			return user;
		}

		public bool ShouldDeletePDBFiles()
		{
			// The flag is read from the dynamic configuration on every call, so changes take
			// effect without caching.
			return RunTimeEnvironment.CoreAdminDynamicConfiguration.DeletePDBFiles;
		}
		#endregion

		#region Mandanten
		public byte[] GetMandantImage(Guid yMandantID)
		{
			return RunTimeEnvironment.Environment.MandantenImageManager.GetImageForMandant(yMandantID);
		}

		public string GetMandantImageUrl(Guid yMandantID)
		{
			string url;
			// Only the URL is wanted, so the image bytes from the out overload are dropped.
			RunTimeEnvironment.Environment.MandantenImageManager.GetImageForMandant(yMandantID, out url);
			return url;
		}

		/// <summary>
		/// Bild (als Stream) und Bild-Url des Mandanten für die Anmeldemaske.
		/// </summary>
		public MandantPresentationInfo GetPresentationInfo(Guid yMandantId)
		{
			MandantPresentationInfo info = new MandantPresentationInfo();
			info.MandantID = yMandantId;
			string url;
			byte[] image = RunTimeEnvironment.Environment.MandantenImageManager.GetImageForMandant(yMandantId, out url);
			// A missing URL becomes an empty string, so callers never see null.
			info.Url = url ?? string.Empty;
			if (image != null && image.Length > 0)
			{
				// Writing leaves the stream position at the end. Setting it back to 0 lets the
				// reader start at the first byte. With no image bytes nothing is written.
				info.ImageStream.Write(image, 0, image.Length);
				info.ImageStream.Position = 0;
			}
			return info;
		}

		/// <summary>
		/// Ob es für das Lizenz-Item eine aktive Lizenz gibt: beim Lizenznehmer des Mandanten, ohne Mandant
		/// (Guid.Empty) bei irgendeinem.
		/// </summary>
		public bool HasLizenz(Guid yMandantenID, Guid yLizenzItemID)
		{
			// Guid.Empty means any mandant. For example, (Empty, X) asks whether any licence for X
			// exists, while (M, X) scans only the items of M's licence holder.
			if (yMandantenID == Guid.Empty)
			{
				return RunTimeEnvironment.Environment.LizenzManager.HasAnyLizenz(new Guid[] { yLizenzItemID });
			}
			foreach (LizenzItem item in GetMandantLizenzItems(yMandantenID))
			{
				if (item.ID == yLizenzItemID)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Die Lizenz-Items der aktiven (nicht deaktivierten) Zuordnungen des Lizenznehmers, dem die Lizenz des
		/// Mandanten gehört.
		/// </summary>
		public LizenzItem[] GetMandantLizenzItems(Guid yMandantID)
		{
			System.Collections.Generic.List<LizenzItem> items = new System.Collections.Generic.List<LizenzItem>();
			// The mandant's own assignment only identifies the holder. The items come from all
			// assignments of that holder, and a mandant without an assignment gives an empty
			// array.
			LizenzAssignment mandantAssignment = RunTimeEnvironment.Environment.LizenzManager.GetLizenzAssignment(yMandantID);
			if (mandantAssignment != null)
			{
				foreach (LizenzAssignment assignment in RunTimeEnvironment.Environment.LizenzManager.GetLizenzAssignments(mandantAssignment.HolderID))
				{
					// An assignment is skipped only when it can be deactivated and is deactivated,
					// or when it has no item. For example, CanDeactivate false with Deactivated
					// true is still counted as active.
					if (!(assignment.CanDeactivate && assignment.Deactivated) && assignment.Item != null)
					{
						items.Add(assignment.Item);
					}
				}
			}
			return items.ToArray();
		}

		public ClientAttribute[] GetAvaliableClientAttributes(Guid yMandantId)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetAttributesForMandant(yMandantId);
		}

		public PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType, Guid ySessionId)
		{
			// The plug-ins are filtered by the mandant of the session. An unknown session passes
			// Guid.Empty.
			return RunTimeEnvironment.CoreInstallationManager.GetRegisteredClientPlugIns(yRequestedType, GetMandantIdOfSession(ySessionId));
		}

		public PlugInDefinitionAttribute[] GetRegisteredServerPlugIns(CoreCredentials yCredentials, string yRequestedType)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetRegisteredPlugIns(yCredentials.CoreName, yRequestedType, true);
		}

		/// <summary>
		/// Der Mandant, dem der Core zugeordnet ist (der erste, wenn es mehrere sind); null ohne Zuordnung.
		/// </summary>
		public MandantenInfo GetMandantenInfo(CoreCredentials yCoreCredentials)
		{
			// The loop returns on its first element, so only the first mandant id of the core
			// counts. A core with none gives null.
			foreach (Guid mandantId in RunTimeEnvironment.CoreInstallationManager.GetMandantenIdsOfCoreName(yCoreCredentials.CoreName))
			{
				return RunTimeEnvironment.Environment.LizenzManager.GetMandantenInfo(mandantId);
			}
			return null;
		}
		#endregion

		#region Auslieferung
		public AssemblyDeliveryFileSet GetClientAssemblyFileSet(Guid ySessionId)
		{
			// The file set depends on the mandant of the session. Each delivery call creates a
			// fresh listener named after the method.
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForMandantenClient(GetMandantIdOfSession(ySessionId), new ExceptionListener("GetClientAssemblyFileSet"));
		}

		public AssemblyDeliveryFileSet GetCopyHookAssemblyFileSet()
		{
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForCopyHook(new ExceptionListener("GetCopyHookAssemblyFileSet"));
		}

		public AssemblyDeliveryFileSet GetCALNETECAgentAssemblyFileSet(ProcessorArchitecture yArchitecture)
		{
			// The single architecture is wrapped in a one-element array for the manager's array
			// form.
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForAgent(new ProcessorArchitecture[] { yArchitecture }, new ExceptionListener("GetCALNETECAgentAssemblyFileSet"));
		}

		public AssemblyDeliveryFileSet GetLoginAssemblyFileSet()
		{
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForLogin(new ExceptionListener("GetLoginAssemblyFileSet"));
		}

		public AssemblyDeliveryFileSet GetLoginAssemblyFileSet(ProcessorArchitecture yArchitecture)
		{
			// Forwards to the array overload, so both overloads reach the same manager call.
			return GetLoginAssemblyFileSet(new ProcessorArchitecture[] { yArchitecture });
		}

		public AssemblyDeliveryFileSet GetLoginAssemblyFileSet(ProcessorArchitecture[] yArchitecture)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForLogin(yArchitecture, new ExceptionListener("GetLoginAssemblyFileSet"));
		}

		public AssemblyDeliveryFileSet GetAssemblyFileSet(ProcessorArchitecture[] yArchitecture, string yAssemblyName)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetFileSetForAssembly(yArchitecture, yAssemblyName, new ExceptionListener("GetAssemblyFileSet"));
		}

		/// <summary>
		/// Stand der Client-Auslieferung: die jüngste Datei im UpdatePool.
		/// </summary>
		public DateTime GetClientDeliveryVersion()
		{
			// The newest file timestamp in the pool stands for the delivery version.
			return RunTimeEnvironment.CoreInstallationManager.GetLastFileDateTimeInUpdatePool();
		}

		public Version GetAssemblyVersion(string yAssemblyFileName)
		{
			return RunTimeEnvironment.CoreInstallationManager.GetAssemblyVersion(yAssemblyFileName);
		}

		public byte[] GetImage(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
		{
			// Image and version both come from the assembly image provider of the update manager,
			// with the same three arguments.
			return RunTimeEnvironment.UpdateManager.AssemblyImageProvider.GetImage(yAppDomainName, yAssemblyName, yTakeLongName);
		}

		public Version GetVersion(string yAppDomainName, string yAssemblyName, bool yTakeLongName)
		{
			return RunTimeEnvironment.UpdateManager.AssemblyImageProvider.GetVersion(yAppDomainName, yAssemblyName, yTakeLongName);
		}
		#endregion

		#region Login-WebService eines Cores
		/// <summary>
		/// Ein Core, der das Login-Portal hostet (CoreModuleLWSProxy), holt sich unter dieser Url den Reaktor des
		/// CoreAdmins und dessen Anker und reicht ihnen jeden Aufruf weiter.
		/// </summary>
		public ILoginWebServiceReactor LoginWSReactor
		{
			// The reactor comes from the static LoginWebService and does not depend on the runtime
			// environment.
			get { return LoginWebService.Reactor; }
		}

		public WebServiceInfo[] GetWSIsToHost()
		{
			// The runtime environment is cast to IWebServiceAnchorProvider, and this service's
			// IWebServiceAnchor members forward to that anchor.
			return ((IWebServiceAnchorProvider)RunTimeEnvironment).WebServiceAnchor.GetWSIsToHost();
		}

		public bool ValidateUserNamePasswordWebServiceTransport(string yUserName, string yPassword, WebServiceInfo yCalledWebService)
		{
			return ((IWebServiceAnchorProvider)RunTimeEnvironment).WebServiceAnchor.ValidateUserNamePasswordWebServiceTransport(yUserName, yPassword, yCalledWebService);
		}
		#endregion

		#region Start-Informationen
		[Obsolete("Nur aus Gründen der Rückwärtskompatibilität vorhanden!", true)]
		public ClientStartupInfo[] GetStartUpInfo(Guid ySessionId)
		{
			// The ClientStartupInfo2 array is returned as ClientStartupInfo[] through array
			// covariance.
			return GetStartUpInfo2(ySessionId);
		}

		[Obsolete("Nur aus Gründen der Rückwärtskompatibilität vorhanden!", true)]
		public ClientStartupInfo[] GetStartUpInfo(Guid ySessionId, int yMinLBLPercentage, int yMaxLBLPercentage)
		{
			return GetStartUpInfo2(ySessionId, yMinLBLPercentage, yMaxLBLPercentage);
		}

		public ClientStartupInfo2[] GetStartUpInfo2(Guid ySessionId)
		{
			// A range of 0 to 100 passes the full percentage range to the load-balancing choice.
			return GetStartUpInfo2(ySessionId, 0, 100);
		}

		/// <summary>
		/// Der System-Mandant startet den AdminClient mit den Urls der Administrationsdienste, jeder andere Mandant
		/// die Client-Startklasse jedes seiner Cores mit den Urls der Core-Module; bei einem LoadBalancing-Mandanten
		/// nur die eines Cores, den die Belastung bestimmt.
		/// </summary>
		public ClientStartupInfo2[] GetStartUpInfo2(Guid ySessionId, int yMinLBLPercentage, int yMaxLBLPercentage)
		{
			// A session of the system mandant gets one entry for the admin client. Any other known
			// mandant gets one entry for each of its cores. An unknown session, which yields
			// Guid.Empty, gets an empty array.
			CAServiceRunTimeEnvironment rte = RunTimeEnvironment;
			Guid mandantId = GetMandantIdOfSession(ySessionId);
			List<ClientStartupInfo2> result = new List<ClientStartupInfo2>();
			if (mandantId == MandantenInfo.SystemMandant.ID)
			{
				ClientStartupInfo2 info = new ClientStartupInfo2();
				info.ClientStartUpClassName = AdminClientServer.AdminClientClientClassName;
				info.ClientStartUpClassAssemblyName = AdminClientServer.AdminClientClientAssemblyName;
				List<ModuleUrlInfo> modules = new List<ModuleUrlInfo>();
				foreach (string instanceName in new string[] { AdministrationServiceInstanceNames.CoreAdminConfiguration,
					AdministrationServiceInstanceNames.LicenseManagementService, AdministrationServiceInstanceNames.CoreWindowsServiceManagement,
					AdministrationServiceInstanceNames.UpdatePackageManagementService, AdministrationServiceInstanceNames.UpdatePerformingManagementService,
					AdministrationServiceInstanceNames.BackupManagementService, AdministrationServiceInstanceNames.SecurityManagementService,
					AdministrationServiceInstanceNames.ScheduleManagementService })
				{
					// Each of the eight administration instance names gets one module entry. The
					// type name is empty, the host is the CoreAdmin host, and channels and
					// application name come from the CoreAdmin configuration.
					modules.Add(GetModuleUrlInfo(instanceName, "", rte.CoreAdminHostSpecification, rte.CoreAdminDynamicConfiguration.RemoteChannels, rte.CoreAdminDynamicConfiguration.ApplicationName));
				}
				info.ModuleUrls = modules.ToArray();
				result.Add(info);
			}
			else if (mandantId != Guid.Empty)
			{
				foreach (string coreName in rte.CoreInstallationManager.GetCoreNamesOfMandant(mandantId))
				{
					CoreDynamicConfiguration coreConfig = rte.CoreInstallationManager.GetCoreConfig(coreName, new TimeSpan(0, 5, 0));
					// A core without a configuration, or without a start class, is logged and
					// skipped. The result can therefore be shorter than the list of cores, or even
					// empty.
					if (coreConfig == null || StringHelpers.IsNullOrEmptyTrimmed(coreConfig.ClientStartClassName))
					{
						DebugLog.WriteLine(_logChannel, "Core {0} hat keine Client-Startklasse.", coreName);
						continue;
					}
					ClientStartupInfo2 info = new ClientStartupInfo2();
					info.CoreName = coreName;
					info.ClientStartUpClassName = coreConfig.ClientStartClassName;
					info.ClientStartUpClassAssemblyName = coreConfig.ClientStartClassAssemblyName;
					info.EnableLogging = coreConfig.ClientLogsEnabled;
					// The additional app settings are copied key by key into the entry's own
					// dictionary.
					foreach (string key in coreConfig.AdditionalClientAppSettings.GetAppSettingKeys())
					{
						info.HtexAdditionalClientAppSettings[key] = coreConfig.AdditionalClientAppSettings.GetAppSetting(key);
					}
					List<ModuleUrlInfo> modules = new List<ModuleUrlInfo>();
					foreach (CoreModuleConfiguration moduleConfig in coreConfig.CoreModules)
					{
						// Module URLs use the core's machine name, channels and application name.
						// The module's start class goes in as its type name.
						modules.Add(GetModuleUrlInfo(moduleConfig.InstanzName, moduleConfig.StartClassName, coreConfig.MachineName, coreConfig.RemoteChannels, coreConfig.ApplicationName));
					}
					info.ModuleUrls = modules.ToArray();
					result.Add(info);
				}
				// The load-balancing choice is made only when more than one core entry survived.
				// The manager gets the highest index and the percentage range. For example, with
				// three entries it gets 2, and the list shrinks to the single entry at the index
				// it returns.
				if (result.Count > 1 && rte.CoreAdminDynamicConfiguration.IsLoadBalancingMandant(mandantId))
				{
					ClientStartupInfo2 chosen = result[rte.CoreInstallationManager.GetLoadBalancingIndex(result.Count - 1, yMinLBLPercentage, yMaxLBLPercentage)];
					result.Clear();
					result.Add(chosen);
				}
			}
			return result.ToArray();
		}

		/// <summary>
		/// Die Urls einer Instanz über jeden TCP-Channel: tcp://host:port/ApplicationName/Instanz.
		/// </summary>
		private static ModuleUrlInfo GetModuleUrlInfo(string yInstanceName, string yTypeName, string yHostName, RemoteChannelDynamicConfigurationCollection yChannels, string yApplicationName)
		{
			List<string> urls = new List<string>();
			foreach (RemoteChannelDynamicConfiguration channelConfig in yChannels)
			{
				// Only TCP channels contribute. A channel set without any TCP channel gives an
				// entry with an empty URL array.
				if (RemotingUtilities.IsTCPChannel(channelConfig.ChannelProtokoll))
				{
					urls.Add(channelConfig.ChannelProtokoll + "://" + yHostName + ":" + channelConfig.PortNumber + "/" + yApplicationName + "/" + yInstanceName);
				}
			}
			ModuleUrlInfo info = new ModuleUrlInfo();
			info.ModuleName = yInstanceName;
			info.ModuleTypeName = yTypeName;
			info.ModuleUrls = urls.ToArray();
			return info;
		}

		/// <summary>
		/// Lokalisierte Beschriftungen hält der CoreAdmin nicht; es gilt die mitgegebene.
		/// </summary>
		public string GetLocalizedCaption(string yRelPath, string yDefaultCaption)
		{
			return yDefaultCaption;
		}

		public string GetLocalizedCaption(string yRelPath, string yDefaultCaption, string yLangCultureInfo)
		{
			// Same as the two-argument form. The culture argument has no effect.
			return yDefaultCaption;
		}

		public string GetCriticalStateMessage()
		{
			return RunTimeEnvironment.CriticalStateMessage;
		}

		/// <summary>
		/// Version des CoreAdmins und Stand der Client-Auslieferung.
		/// </summary>
		public string[] GetVersionsInfoText(Guid ySessionID)
		{
			// string.Format renders the version and date with the current culture of the calling
			// thread.
			CAServiceRunTimeEnvironment rte = RunTimeEnvironment;
			return new string[] {
				string.Format("CoreAdmin {0} auf {1}", rte.GetCoreAdminEntryAssemblyVersion(), rte.CoreAdminHostSpecification),
				string.Format("Client-Auslieferung vom {0}", rte.CoreInstallationManager.GetLastFileDateTimeInUpdatePool()) };
		}

		/// <summary>
		/// Name und Version jeder im CoreAdmin geladenen CALNETEC-Assembly.
		/// </summary>
		public string[] GetCoreAdminVersionen()
		{
			List<string> result = new List<string>();
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName name = assembly.GetName();
				// The name prefix is matched case-insensitively. The entry assembly is listed even
				// without the prefix.
				if (name.Name.StartsWith("CALNETEC", StringComparison.OrdinalIgnoreCase) || assembly == Assembly.GetEntryAssembly())
				{
					result.Add(name.Name + " " + name.Version);
				}
			}
			// The list is sorted with the default string comparer, which is culture-sensitive.
			result.Sort();
			return result.ToArray();
		}

		/// <summary>
		/// Name und Version jeder Assembly im UpdatePool.
		/// </summary>
		public string[] GetUpdatePoolVersionen()
		{
			UpdateManager updateManager = RunTimeEnvironment.UpdateManager;
			List<string> result = new List<string>();
			foreach (string assemblyName in updateManager.AssemblyNames)
			{
				// Each version is looked up with an empty AppDomain name and the short assembly
				// name.
				result.Add(assemblyName + " " + updateManager.AssemblyImageProvider.GetVersion("", assemblyName, false));
			}
			result.Sort();
			return result.ToArray();
		}
		#endregion

		#region Abmeldung
		/// <summary>
		/// Meldet die Sitzung im Hintergrund ab.
		/// </summary>
		public void DoLogOut(Guid ySessionId)
		{
			// Returns at once. The result of DoLogOutSync is dropped, so the caller cannot tell
			// whether the close succeeded.
			new EngineThread(delegate() { DoLogOutSync(ySessionId); }) { IsBackground = true, Name = "DoLogOut" }.Start();
		}

		/// <summary>
		/// Schließt die Sitzung; damit fallen ihre Sperren, auch die der Lizenz.
		/// </summary>
		public bool DoLogOutSync(Guid ySessionId)
		{
			ClientSessionData session = null;
			ExceptionListener listener = new ExceptionListener("DoLogOut");
			bool result = false;
			try
			{
				// The session data is read before closing, so both log entries can still describe
				// the session.
				session = RunTimeEnvironment.Environment.SessionManager.GetClientSessionDataFromId(ySessionId);
				result = RunTimeEnvironment.Environment.SessionManager.CloseClientSession(ySessionId, SessionAbortedAbnormal.No, listener);
			}
			catch (Exception ex)
			{
				// An exception from either call is caught. When it comes before CloseClientSession
				// returns, result stays false.
				listener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// The listener also holds errors that CloseClientSession reported without throwing.
			// Either kind makes this a failed logout, logged with the last collected exception.
			if (listener.HasCatchedExceptions)
			{
				LoginJLog.Line.LogLogOutFailedException(ySessionId, session, listener.LastExceptionInfo);
			}
			else
			{
				LoginJLog.Line.LogLogOutSuccess(ySessionId, session);
			}
			return result;
		}
		#endregion
	}
}
