using System;
using CALNETEC.Common.Net;
using CALNETEC.Environment.Data.Configuration.Dynamic;
using CALNETEC.CAClient.Remoting.Login.Result;
using CALNETEC.Update.Shared;
using CALNETEC.Environment.Data.Admin.Locking;
using CALNETEC.Environment.Data.Admin.Licensing;
using CALNETEC.Environment.Data.Admin.EventLog;
using CALNETEC.Environment.Data.Session;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Globalization.Remoting;
using CALNETEC.Globalization.Remoting.Messages;
using CALNETEC.Common.Infos;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Infos;
using CALNETEC.CAClient.Remoting.Delivery;
using CALNETEC.Environment.Data;

namespace CALNETEC.CAClient.Remoting.Login
{
	/// <summary>
	/// Contract the server exposes over .NET Remoting; clients call it before and after sign-in, so
	/// removing or reordering members breaks every deployed client built against it.
	/// </summary>
	public interface ILoginManager: 
		IRemoteManager, 
		ILocalizedCaptionManager,
		IMessageManager, 
		IClientDeliveryManager, 
		IKeepAliveService,
		IUrlInfos,
		ILockManagerProvider,
		ILockSessionManagerProvider,
		INamedClassesManagerProvider,
		IAssemblyImageProvider
	{
		/// <summary>
		/// Maps a workstation host name to the Guid the server keys that workstation by.
		/// </summary>
		Guid GetWorkstationId(string yWorkstationHostName);
		
		/// <summary>
		/// Liefert die Bilddaten des Mandanten.
		/// </summary>
		/// <param name="yMandantID">ID des gewünschten Mandanten.</param>
		/// <returns>Bilddaten als Bytefolge.</returns>
		byte[] GetMandantImage(Guid yMandantID);

		/// <summary>
		/// Prüft, ob sich ein Benutzer per Windows-SID anmelden darf. 
		/// </summary>
		/// <param name="yWindowsSID">Die ermittelte SID aus dem Client.</param>
		/// <returns>True / False</returns>
		bool LoginByWindowsSIDPossible(string yWindowsSID);

		/// <summary>
		/// Returns the server's current critical-state text for display to the client before
		/// sign-in.
		/// </summary>
		string GetCriticalStateMessage();

		/// <summary>
		/// Liefert eine Liste der im aktuellen Profil sichtbaren Mandanten.
		/// </summary>
		/// <param name="yClientLoginContext">Kontextinformation für den Login</param>
		/// <returns>Sichtbare Mandanten</returns>
		MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yClientLoginContext);

		/// <summary>
		/// Liefert eine Liste der Mandanten, für die der Benutzer laut den verfügbaren
		/// Lizenzen und Profilen angemeldet werden darf.
		/// </summary>
		/// <param name="yClientLoginContext">Laufzeitinformationen zum Client zum Zeitpunkt vor dem Login</param>
		/// <param name="ySID">SID des Benutzers, für den die Liste ermittelt werden soll</param>
		MandantenInfo[] GetAvailableMandanten(ClientBeforeLoginContext yClientLoginContext, string ySID);

		/// <summary>
		/// Liefert für die angegebene SID die Default-MandantID.
		/// </summary>
		/// <param name="ySID">SID des Benutzers, für den die Default-MandantID ermittelt werden soll</param>
		/// <returns>ID des Default-Mandanten</returns>
		Guid GetDefaultMandantID(string ySID);

		/// <summary>
		/// Gibt für den Mandanten eine Liste der tatsächlich verfügbaren Client-Attribut-Identifikationen
		/// zurück.
		/// </summary>
		/// <param name="yMandantId">
		/// Liefert die verfügbaren Client-Attribute im Mandanten.
		/// </param>
		/// <returns>
		/// Reihung der verfügbaren Client-Attribute.
		/// </returns>
		ClientAttribute[] GetAvaliableClientAttributes(Guid yMandantId);

		/// <summary>
		/// Liefert die Präsentationsinformationen für einen Mandanten.
		/// </summary>
		/// <param name="yMandantId">ID des gewünschten Mandanten</param>
		/// <returns>Präsentationsinformationen.</returns>
		MandantPresentationInfo GetPresentationInfo(Guid yMandantId);

		/// <summary>
		/// Führt den Login-Prozeß an einem Mandantumschalter durch.
		/// </summary>
		/// <param name="yLoginData">Alle nötigen Daten sind enthalten.</param>
		/// <returns>Ergebnis des Logins.</returns>
		LoginResult PerformLogin(LoginData yLoginData);

		/// <summary>
		/// Führt den Login-Prozess durch, gibt jedoch den Benutzer-Password-Hash 
		/// als Referenz zurück.
		/// </summary>
		/// <param name="yLoginData">Alle nötigen Daten sind enthalten.</param>
		/// <returns>Ergebnis des Logins.</returns>
		[Obsolete("Nur für Abwärtskompatibilität!", true)]
		LoginResult PerformLoginWithHash(LoginData yLoginData);
		
		/// <summary>
		/// Führt den Login-Prozess durch, gibt jedoch den Benutzer-Password-Hash 
		/// als Referenz zurück.
		/// </summary>
		/// <param name="yLoginData">Alle nötigen Daten sind enthalten.</param>
		/// <param name="yPWT">Verbindungsdaten und das verschlüsselte Passwort</param>
		/// <returns>Ergebnis des Logins.</returns>
		LoginResult PerformLoginWithHash(LoginData yLoginData, SecurityPasswortTransport yPWT);

		/// <summary>
		/// Versucht, einen Benutzer anzumelden.
		/// </summary>
		/// <param name="yLoginData">Alle Daten, die der Client für den geführten Login benötigt.</param>
		/// <param name="yWindowsSID">SID zu der Windows-ID.</param>
		/// <returns>Ergebnis des Logins</returns>
		LoginResult PerformLoginWithWindowsSID(LoginData yLoginData, string yWindowsSID);

		/// <summary>
		/// Meldet einen Benutzer aufgrund eines Supportgeführten anmelden an.
		/// </summary>
		/// <param name="yCode1">Teilcode 1</param>
		/// <param name="yCode2">Teilcode 2</param>
		/// <param name="yLoginData">Logindaten des Client</param>
		/// <returns>Ergebnis des Logins</returns>
		LoginResult PerformLoginSupportgefuehrt(string yCode1, string yCode2, LoginData yLoginData);
		
		/// <summary>
		/// Validiert die Anmeldung für einen Supportgeführten anmelden.
		/// </summary>
		/// <param name="yCode1">Teilcode 1</param>
		/// <param name="yCode2">Teilcode 2</param>
		bool ValidateSupportgefuehrt(string yCode1, string yCode2);

		/// <summary>
		/// Überprüft, ob die Kombination von Benutzer,Passwort und Mandant korrekt ist.
		/// </summary>
		/// <param name="yLoginData">Benutzer,Passwort und Mandant</param>
		/// <returns>TRUE = Validierung erfolgreich, FALSE = fehlgeschlagen</returns>
		bool ValidateUser(LoginData yLoginData);

		/// <summary>
		/// Überprüft, ob die Kombination von Benutzer,Passwort und Mandant korrekt ist.
		/// </summary>
		/// <param name="yLoginData">Benutzer,Passwort und Mandant</param>
		/// <returns>TRUE = Validierung erfolgreich, FALSE = fehlgeschlagen</returns>
		bool ValidateUserBySID(LoginData yLoginData, string yWindowsSID);

		/// <summary>
		/// Liefert die für diese Session verfügbaren Protokolle für die Datenübertragung.
		/// Die Antwort kann eine leere Feldliste sein, dann müssen koventionelle Transportprotokolle
		/// verwendet werden.
		/// </summary>
		/// <param name="ySessionId">Id der zugehörigen Session</param>
		/// <returns>Feldliste der unterstützten Protokolle.</returns>
		[Obsolete("Nur aus Gründen der Rückwärtskompatibilität vorhanden!", true)]
		ClientStartupInfo[] GetStartUpInfo(Guid ySessionId);

		/// <summary>
		/// Liefert die für diese Session verfügbaren Protokolle für die Datenübertragung.
		/// Die Antwort kann eine leere Feldliste sein, dann müssen koventionelle Transportprotokolle
		/// verwendet werden.
		/// </summary>
		/// <param name="ySessionId">Id der zugehörigen Session</param>
		/// <param name="yMinLBLPercentage">Minimale prozentuale Belastung bei mehreren verfügbaren Endpunkten.</param>
		/// <param name="yMaxLBLPercentage">Maximale prozentuale Belastung bei mehreren verfügbaren Endpunkten.</param>
		/// <returns>Feldliste der unterstützten Protokolle.</returns>
		[Obsolete("Nur aus Gründen der Rückwärtskompatibilität vorhanden!", true)]
		ClientStartupInfo[] GetStartUpInfo(Guid ySessionId, int yMinLBLPercentage, int yMaxLBLPercentage);

		/// <summary>
		/// Liefert die für diese Session verfügbaren Protokolle für die Datenübertragung.
		/// Die Antwort kann eine leere Feldliste sein, dann müssen koventionelle Transportprotokolle
		/// verwendet werden.
		/// </summary>
		/// <param name="ySessionId">Id der zugehörigen Session</param>
		/// <returns>Feldliste der unterstützten Protokolle.</returns>
		ClientStartupInfo2[] GetStartUpInfo2(Guid ySessionId);

		/// <summary>
		/// Liefert die für diese Session verfügbaren Protokolle für die Datenübertragung.
		/// Die Antwort kann eine leere Feldliste sein, dann müssen koventionelle Transportprotokolle
		/// verwendet werden.
		/// </summary>
		/// <param name="ySessionId">Id der zugehörigen Session</param>
		/// <param name="yMinLBLPercentage">Minimale prozentuale Belastung bei mehreren verfügbaren Endpunkten.</param>
		/// <param name="yMaxLBLPercentage">Maximale prozentuale Belastung bei mehreren verfügbaren Endpunkten.</param>
		/// <returns>Feldliste der unterstützten Protokolle.</returns>
		ClientStartupInfo2[] GetStartUpInfo2(Guid ySessionId, int yMinLBLPercentage, int yMaxLBLPercentage);

		/// <summary>
		/// Prüft, ob der Login-Prozess für diese Session erfolgreich durchlaufen
		/// werden konnte. Im Fehlerfalle können Sie prüfen, warum nicht. 
		/// </summary>
		/// <param name="ySessionId">ID der zu prüfenden Session</param>
		/// <returns>TRUE/FALSE - verfügbar oder nicht</returns>
		bool IsLoginCompleted(Guid ySessionId);
		
		/// <summary>
		/// Funktioniert wie <see cref="IsLoginCompleted"/> Es wird jedoch nicht gewartet,
		/// bis ein letzter Login-Prozess abgeschlossen ist, falls die aktuelle Sitzung im letzten
		/// TimeOut-Interval nicht erfolgreich versucht hat, sich anzumelden. 
		/// </summary>
		/// <param name="ySessionId">ID der zu prüfenden Session</param>
		/// <returns>TRUE/FALSE - verfügbar oder nicht</returns>
		bool IsLoginAnyTimeCompleted(Guid ySessionId);

		/// <summary>
		/// Liefert den Grund, warum der letzte Login-Prozess nicht erfolgreich
		/// abgeschlossen werden konnte.
		/// </summary>
		/// <param name="ySessionID">ID der zu prüfenden Session</param>
		/// <returns>G-Text mit eienr Begründung des Fehlers</returns>
		string GetLoginNotCompletedReason(Guid ySessionID);

		/// <summary>
		/// Enthält die alle Domain-Klassen-Namensräume aus dem AdminCore, die für die angegebene Session noch verfügbar sind.
		/// </summary>
		/// <param name="ySessionId">ID der zu prüfenden Session</param>
		/// <returns>Domain-Klassen-Namensräume aus dem AdminCore, die für die angegebene Session noch verfügbar sind.</returns>
		IInfoNamespaceProvider GetNamespaceProvider(Guid ySessionId, Guid yOrganizationalUnitId, ExceptionListener yListener);

		/// <summary>
		/// Meldet den Benutzer ab.
		/// </summary>
		/// <param name="ySessionId">Die zu beendende Session.</param>
		void DoLogOut(Guid ySessionId);
		/// <summary>
		/// Synchronous counterpart of DoLogOut; the bool reports whether the logout went through,
		/// where DoLogOut returns nothing.
		/// </summary>
		bool DoLogOutSync(Guid ySessionId);

		/// <summary>
		/// Liefert alle Applikationsdaten, die für clientseitig initialisierungen
		/// verwendet werden können.
		/// </summary>
		/// <returns>Die Applikationsdaten</returns>
		ApplicationInfo GetApplicationInfo(Guid ySessionId);

		/// <summary>
		/// Liefert Daten zu einem Anwender anhand des Usernamens
		/// </summary>
		/// <param name="yUserName">UserName zum darauf filtern</param>
		/// <returns>Die Anwenderdaten zu der angegebenen Id</returns>
		User GetUserInfo(string yUserName, Guid ySessionId);

		/// <summary>
		/// Liefert Daten zu einem Anwender anhand der Session-Id
		/// </summary>
		/// <returns>Die Anwenderdaten zu der angegebenen Id</returns>
		User GetUserInfo(Guid ySessionID);

		/// <summary>
		/// Liefert die registrierten Plugins, die im Client auch laufen müssen.
		/// </summary>
		/// <param name="yRequestedType">Zuzuordnender Typ (kann auch Partbezeichner sein).</param>
		/// <param name="ySessionId">ID der Session.</param>
		/// <returns>Array von Attributen.</returns>
		PlugInDefinitionAttribute[] GetRegisteredClientPlugIns(string yRequestedType, Guid ySessionId);

		/// <summary>
		/// Liefert aus dem Admincore Versionsinformationen zurück.
		/// </summary>
		/// <param name="ySessionID">ID einer gültigen Session.</param>
		/// <returns>Zeichenkettenreihung mit Versionsinformationen.</returns>
		string[] GetVersionsInfoText(Guid ySessionID);

		/// <summary>
		/// Version strings of the Admin.Core side, callable without a session id.
		/// </summary>
		string[] GetCoreAdminVersionen();
		/// <summary>
		/// Version strings held in the update pool, also callable without a session id.
		/// </summary>
		string[] GetUpdatePoolVersionen();

		/// <summary>
		/// Liefert die LizenzItems für die angegebene MandantID.
		/// </summary>
		LizenzItem[] GetMandantLizenzItems(Guid yMandantID);

		/// <summary>
		/// Prüft, ob im angegebenen Mandanten eine Lizenz für das angegebene Lizenz-Item 
		/// existiert.<br/>
		/// Anwendung z.B. in der Auftragssteuerung, um entsprechende Funkionalität
		/// zu erlauben bzw. zu verbieten. 
		/// </summary>
		/// <param name="yMandantenID">ID des zu überprüfenden Mandanten.</param>
		/// <param name="yLizenzItemID">ID des zu überprüfenden Lizenz-Items.</param>
		/// <returns>TRUE/FALSE</returns>
		bool HasLizenz(Guid yMandantenID, Guid yLizenzItemID);

		/// <summary>
		/// Liefert den Admin.Core-Eventlogmanager zurück.
		/// </summary>
		/// <returns>Eventlogmanager des Admin.Core</returns>
		ICAEventlogManager GetCoreAdminEventLogManager();

		/// <summary>
		/// Liefert die Assemblyversion vom EntryAssembly vom Admin.Core zurück.
		/// </summary>
		Version GetCoreAdminEntryAssemblyVersion();

		/// <summary>
		/// Offers a URL for the tenant image as an alternative to GetMandantImage, which ships the
		/// bytes themselves.
		/// </summary>
		string GetMandantImageUrl(Guid yMandantID);

		/// <summary>
		/// Takes a checker object and the caller's host name and returns a string result, so a
		/// client can test whether calls work in both directions.
		/// </summary>
		string CheckBidirectional(RemotingBidirectionalChecker yChecker,
								  string yHostName);

		/// <summary>
		/// Lädt die SessionDaten.
		/// </summary>
		/// <param name="ySessionID">SessionID der gültigen Session.</param>
		/// <returns>Neue Werte für die Sitzung.</returns>
		ClientSessionData ReloadSessionData(Guid ySessionID);

		/// <summary>
		/// Switches the organisational unit of an existing session; failures go to the listener and
		/// the bool reports success.
		/// </summary>
		bool SetOrganizationalUnitID(Guid ySessionID, Guid yOrganizationalUnitID, ExceptionListener yListener);

		/// <summary>
		/// Server-side setting that tells the client whether it should delete PDB files.
		/// </summary>
		bool ShouldDeletePDBFiles();

		/// <summary>
		/// gibt das für die Socketverbindungen zu verwendende Password zurück.
		/// </summary>
		/// <returns>das für die Socketverbindungen zu verwendende Password</returns>
		SecurityPasswortTransport GetSuitablePWT();
	}

	/// <summary>
	/// Plain value type for sign-in settings; being a struct, it is copied on assignment, so
	/// changes to a copy do not reach the original.
	/// </summary>
	public struct LoginDaten
	{
		/// <summary>
		/// When set, the sign-in happens without user input.
		/// </summary>
		public bool AutoLogin;
		/// <summary>
		/// Selects the Windows-account path, the SID-based calls, instead of name and password.
		/// </summary>
		public bool UseWindowsLogin;
		public string UserName;
		public string Passwort;
		/// <summary>
		/// Guid.Empty when no tenant has been chosen yet.
		/// </summary>
		public Guid MandantId;
		/// <summary>
		/// An int rather than a bool, so it may carry more than two modes; the struct itself gives
		/// no meaning to its values.
		/// </summary>
		public int ShowLoginForm;
	}
}
