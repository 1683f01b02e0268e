/*
 * Declares the WCF service contract that web clients use to log in. Every operation is also
 * exposed over HTTP with JSON request and response bodies through WebInvoke, and the
 * WsdlDescription attributes carry the German documentation into the service description. The
 * descriptions lay out a usual order of calls: discover service type names and Mandanten, check
 * IsStrongSecurityMode to choose a login variant, create a session, check IsLoginCompleted until
 * it is usable, fetch the application web service URLs, then keep the session alive and finally
 * log out. Every later call takes the session Guid returned by a login as its key.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;

using PELMETRAIf = CALNETEC.Common.Infos;
using PELMETRAEx = CALNETEC.Common.Exceptions;
using CALNETEC.Common.WCF;


namespace CALNETEC.CAClient.Web.Remoting.WebService
{
	/// <summary>
	/// Name and Namespace set the contract's identity in the service description independently of
	/// the .NET interface name, so renaming the interface does not change what clients bind to.
	/// </summary>
	[ServiceContract(
		Name = "LoginWebService",
		Namespace = "http://services.example/WebServices/Login"
	)]
	[WsdlDescription("Stellt das Interface des eigentlichen WebServices zum Anmelden dar und auch den Contract für WCF.")]
	public interface ILoginWebService
	{
		#region Allgemeines

		/// <summary>
		/// Like every operation here, WebInvoke sets no Method, so the HTTP endpoint defaults to
		/// POST at the UriTemplate path, which matches the operation name. Per its parameter
		/// description, the engine prefixes the host name internally to mark web service consumers.
		/// </summary>
		[WsdlDescription("Gibt die CALNETEC-Engine-interne ID des Hosts bzw. der Client-Machine zurück.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetWorkstationID", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt einen GUID zurück, der die interne ID des Hosts mit dem übergebenen Namen ist.")]
		System.Guid GetWorkstationID([WsdlParamDescription("Der HostName des Clients oder der Name des Geräts. In der CALNETEC Engine wird ein Prefix davorgestellt, damit erkannt wird, dass es sich um einen Consumer eines WebServices handelt.")] string yHostName);

		/// <summary>
		/// Returns the names that are valid as yWebServiceTypeName in
		/// GetAvailableMandantenByWSTypeName and GetApplicationWebServiceInfosByWSTypeName; those
		/// parameters must match one of them.
		/// </summary>
		[WsdlDescription("Gibt alle theoretisch möglichen WebService-TypeNames zurück.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetWebServiceTypeNames", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		string[] GetWebServiceTypeNames();

		/// <summary>
		/// This is the unfiltered counterpart of GetAvailableMandantenByWSTypeName; the Guid ids in
		/// the returned WSMandantInfo entries are the yMandantID values that the three login
		/// operations expect.
		/// </summary>
		[WsdlDescription("Gibt alle für WebServices verfügbaren Mandanten zurück, unabhängig, welcher WebServiceTypeName.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetAvailableMandanten", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Es kommen strukturiert Informationen über die verfügbaren Mandanten zurück. Die ID ist ein Guid, welcher als yMandantID bei diversen Methoden übergeben werden muss.")]
		WSMandantInfo[] GetAvailableMandanten([WsdlParamDescription("Optional: Die Url, mit der das Login-Service angerufen wurde, oder leer/null.")] string yUsedUrlOptional);

		/// <summary>
		/// Narrows GetAvailableMandanten to the Mandanten that registered a service of the given
		/// type name; in both operations yUsedUrlOptional may be null or empty.
		/// </summary>
		[WsdlDescription("Gibt die für das WebService verfügbaren Mandanten zurück, die WebServices registriert haben, die zum übergebenen WebServiceTypeName passen.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetAvailableMandantenByWSTypeName", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		WSMandantInfo[] GetAvailableMandantenByWSTypeName([WsdlParamDescription("Der TypeName des Applikations-WebServices, das konsumiert werden soll. Muss einem Eintrag der Liste entsprechen, der bei GetWebServiceTypeNames zurückgegeben wird.")] string yWebServiceTypeName, [WsdlParamDescription("Optional: Die Url, mit der das Login-Service angerufen wurde, oder leer/null.")] string yUsedUrlOptional);

		#endregion

		/// <summary>
		/// The three login operations share their parameters and result type and differ only in how
		/// the password is sent: plain text here, SHA1 in PerformLoginHashed, and SHA256 applied
		/// five times in PerformLoginHashedSHA256_5, which is meant for strong security mode. On
		/// failure the result carries an empty Guid as the session id, together with the reason;
		/// even after success, IsLoginCompleted may report that the session is not usable yet.
		/// </summary>
		[WsdlDescription("Erstellt eine Sitzung, es wird allerdings das Passwort im Klartext übergeben. Im Result steht dann, ob diese Sitzung sofort verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "PerformLoginBasic", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt strukturiert zurück, ob die Anmeldung erfolgreich war oder nicht usw.. Es kommt auch die ID (ein GUID) der Session zurück oder ein leerer Guid (also lauter Nullen), wenn nicht angemeldet werden konnte.Warum, steht dann im Result oder in der Reason.")]
		WSLoginResult PerformLoginBasic([WsdlParamDescription("Die ID des Mandanten, bei dem angemeldet werden soll.")] System.Guid yMandantID, [WsdlParamDescription("Benutzername im Klartext des CALNETEC Engine Benutzers.")] string yUserName, [WsdlParamDescription("Passwort des Benutzers im Klartext.")] string yPassword, [WsdlParamDescription("Der HostName des Clients oder der Name des Geräts. In der CALNETEC Engine wird ein Prefix davorgestellt, damit erkannt wird, dass es sich um einen Consumer eines WebServices handelt.")] string yHostName, [WsdlParamDescription("Die Sprache/Kultur. Momentan sollte hier immer leer oder de-AT oder de-DE übergeben werden.")] string yLanguageCulture);

		/// <summary>
		/// The parameter description names the .NET call whose SHA1 output format the client has to
		/// reproduce.
		/// </summary>
		[WsdlDescription("Erstellt eine Sitzung. Das Passwort muss mittels SHA1 gehasht werden.Im Result steht dann, ob diese Sitzung sofort verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "PerformLoginHashed", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt strukturiert zurück, ob die Anmeldung erfolgreich war oder nicht usw.. Es kommt auch die ID (ein GUID) der Session zurück oder ein leerer Guid (also lauter Nullen), wenn nicht angemeldet werden konnte.Warum, steht dann im Result oder in der Reason.")]
		WSLoginResult PerformLoginHashed([WsdlParamDescription("Die ID des Mandanten, bei dem angemeldet werden soll.")] System.Guid yMandantID, [WsdlParamDescription("Benutzername im Klartext des CALNETEC Engine Benutzers.")] string yUserName, [WsdlParamDescription("Das mittels SHA1 gehashte Passwort des Benutzers (C# .NET-Code: passwordHash = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(yPassword, \"SHA1\");) .")] string yPasswordSHA, [WsdlParamDescription("Der HostName des Clients oder der Name des Geräts. In der CALNETEC Engine wird ein Prefix davorgestellt, damit erkannt wird, dass es sich um einen Consumer eines WebServices handelt.")] string yHostName, [WsdlParamDescription("Die Sprache/Kultur. Momentan sollte hier immer leer oder de-AT oder de-DE übergeben werden.")] string yLanguageCulture);

		/// <summary>
		/// Tells a client which login variant to use: when this returns true, login is described as
		/// requiring the five-times SHA256 hash of PerformLoginHashedSHA256_5.
		/// </summary>
		[WsdlDescription("Ermittelt, ob das System im Starken Security Mode läuft.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "IsStrongSecurityMode", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Ein einfaches Boolean. Bei true läuft das System im Starken SecurityMode. ")]
		bool IsStrongSecurityMode();

		/// <summary>
		/// Expects the password hashed with SHA256 five times and written as upper-case hex, as the
		/// parameter description states.
		/// </summary>
		[WsdlDescription("Erstellt eine Sitzung bei aktiviertem Starken Security Mode. Das Passwort muss mittels 5maligem SHA256-Hash gehasht werden.Im Result steht dann, ob diese Sitzung sofort verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "PerformLoginHashedSHA256_5", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt strukturiert zurück, ob die Anmeldung erfolgreich war oder nicht usw.. Es kommt auch die ID (ein GUID) der Session zurück oder ein leerer Guid (also lauter Nullen), wenn nicht angemeldet werden konnte.Warum, steht dann im Result oder in der Reason.")]
		WSLoginResult PerformLoginHashedSHA256_5([WsdlParamDescription("Die ID des Mandanten, bei dem angemeldet werden soll.")] System.Guid yMandantID, [WsdlParamDescription("Benutzername im Klartext des CALNETEC Engine Benutzers.")] string yUserName, [WsdlParamDescription("Das mittels 5mal SHA256 gehashte Passwort des Benutzers (HEX-ToUpper).")] string yPasswordSHA, [WsdlParamDescription("Der HostName des Clients oder der Name des Geräts. In der CALNETEC Engine wird ein Prefix davorgestellt, damit erkannt wird, dass es sich um einen Consumer eines WebServices handelt.")] string yHostName, [WsdlParamDescription("Die Sprache/Kultur. Momentan sollte hier immer leer oder de-AT oder de-DE übergeben werden.")] string yLanguageCulture);

		/// <summary>
		/// A session id returned by a login can exist before the session is usable. This call
		/// reports whether it is usable now; IsLoginAnyTimeCompleted reports whether it can ever
		/// become usable, and GetLoginNotCompletedReason says why it is not usable yet.
		/// </summary>
		[WsdlDescription("Diese Methode gibt zurück, ob die Sitzung schon verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "IsLoginCompleted", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		bool IsLoginCompleted([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionId);

		/// <summary>
		/// A false result means that waiting on IsLoginCompleted is pointless, since the session is
		/// described as never becoming usable.
		/// </summary>
		[WsdlDescription("Diese Methode gibt zurück, ob die Sitzung überhaupt noch jemals verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "IsLoginAnyTimeCompleted", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		bool IsLoginAnyTimeCompleted([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionId);

		/// <summary>
		/// Returns the reason as text, for showing or logging; it complements the two completion
		/// checks above.
		/// </summary>
		[WsdlDescription("Diese Methode gibt als Text zurück, aus welchem Grund die Sitzung noch nicht verwendet werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetLoginNotCompletedReason", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		string GetLoginNotCompletedReason([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionID);

		/// <summary>
		/// Needs no parameters and no session, which is why it is described as suitable for
		/// checking whether the service can be reached.
		/// </summary>
		[WsdlDescription("Diese Methode gibt Versionsinformationen über den CoreAdmin und das Login-WebService zurück.Diese Methode ist dazu geeignet, den Connection-Status zum WebService herauszufinden, da sie keinerlei Parameter benötigt.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetVersionInfo", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		WSVersionInfo GetVersionInfo();

		/// <summary>
		/// Lists the application web services, with their URLs, that are available to the logged-in
		/// session; the caller picks which URL to connect to, or uses the ByWSTypeName variant to
		/// get only one type.
		/// </summary>
		[WsdlDescription("Gibt zurück, wie zum eigentlichen Applikations-WebService weiterverbunden werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetApplicationWebServiceInfos", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt strukturiert zurück, welche Applikations-WebServices (eines oder mehrere) für die angemeldete Session zur Vefügung stehen.Es kann dann beim Verbinden ausgesucht werden, welche URL verwendet werden soll, es kann auch über den WebServiceTypeName gezielt eine Teilmenge herausgesucht werden.")]
		WSApplicationInfos[] GetApplicationWebServiceInfos([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionId, [WsdlParamDescription("Optional: Die Url, mit der das Login-Service angerufen wurde, oder leer/null.")] string yUsedUrlOptional);

		/// <summary>
		/// Returns the same kind of result as GetApplicationWebServiceInfos, already restricted to
		/// yWebServiceTypeName, which must be one of the GetWebServiceTypeNames values.
		/// </summary>
		[WsdlDescription("Gibt zurück, wie zum eigentlichen Applikations-WebService weiterverbunden werden kann.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "GetApplicationWebServiceInfosByWSTypeName", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		[return: WsdlParamDescription("Gibt strukturiert zurück, welche Applikations-WebServices (eines oder mehrere) für die angemeldete Session zur Vefügung stehen.Es kann dann beim Verbinden ausgesucht werden, welche URL verwendet werden soll.Die Möglichkeiten sind bereits auf Basis des übergebenen, gewünschten WebServiceTypeNames eingeschränkt.")]
		WSApplicationInfos[] GetApplicationWebServiceInfosByWSTypeName([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionId, [WsdlParamDescription("Der TypeName des Applikations-WebServices, das konsumiert werden soll. Muss einem Eintrag der Liste entsprechen, der bei GetWebServiceTypeNames zurückgegeben wird.")] string yWebServiceTypeName, [WsdlParamDescription("Optional: Die Url, mit der das Login-Service angerufen wurde, oder leer/null.")] string yUsedUrlOptional);

		/// <summary>
		/// IsOneWay means the caller gets no reply and sees no server fault, and how far the
		/// session's lifetime is extended depends on engine settings; use PerformKeepAliveSync when
		/// the caller needs to know the call completed.
		/// </summary>
		[WsdlDescription("Führt (Dauer je nach Einstellung der Engine) zu einer Verlängerung der Lebensdauer der Sitzung mit der übergebenen ID.")]
		[OperationContract(IsOneWay = true)]
		[WebInvoke(UriTemplate = "PerformKeepAlive", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		void PerformKeepAlive([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionID);

		/// <summary>
		/// This is the two-way variant of PerformKeepAlive; its bool is described as always true,
		/// so it tells the caller only that the request was processed.
		/// </summary>
		[WsdlDescription("Führt (Dauer je nach Einstellung der Engine) zu einer Verlängerung der Lebensdauer der Sitzung mit der übergebenen ID. Dies ist die synchrone Version der Methode (nicht OneWay), sie gibt immer true zurück.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "PerformKeepAliveSync", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		bool PerformKeepAliveSync([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionID);

		/// <summary>
		/// Like PerformKeepAlive this is one-way, so the caller cannot tell whether the logout
		/// succeeded; LogOutSync waits for completion instead.
		/// </summary>
		[WsdlDescription("Meldet die Sitzung mit der übergebenen ID ab.")]
		[OperationContract(IsOneWay = true)]
		[WebInvoke(UriTemplate = "LogOut", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		void LogOut([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionID);

		/// <summary>
		/// This is the two-way variant of LogOut, described as always returning true, so its value
		/// confirms only that the call returned.
		/// </summary>
		[WsdlDescription("Meldet die Sitzung mit der übergebenen ID ab. Dies ist die synchrone Version der Methode (nicht OneWay), sie gibt immer true zurück.")]
		[OperationContract]
		[WebInvoke(UriTemplate = "LogOutSync", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
		bool LogOutSync([WsdlParamDescription("Die erhaltene SessionID (Guid).")] System.Guid ySessionID);

	}
}
