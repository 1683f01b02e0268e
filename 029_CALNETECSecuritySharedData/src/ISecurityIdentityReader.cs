using System;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

namespace CALNETEC.Security.Shared.Data
{
	/// <summary>
	/// Summary description for ISecurityIdentityReader.
	/// </summary>
	public interface ISecurityIdentityReader
	{
		/// <summary>
		/// Gibt alle SecurityIdentityIDs zurück, die abhängig zur yExceptID sind
		/// </summary>
		/// <param name="yExceptID">ID die nicht mit reingezählt werden darf</param>
		/// <param name="yGroupIDs">Liste der zu prüfenden Gruppen-SecurityIdentity-IDs</param>
		/// <returns></returns>
		Guid[] GetDependendSecurityIdentityIDsForGroups(Guid yExceptID, params Guid[] yGroupIDs);

		/// <summary>
		/// Gibt alle SecurityIdentityIDs zurück, die abhängig zur yExceptID sind
		/// </summary>
		/// <param name="yExceptID">ID die nicht mit reingezählt werden darf</param>
		/// <param name="yUserID">ID des zu suchenden Benutzers</param>
		/// <returns></returns>
		Guid[] GetDependendSecurityIdentityIDsForUser(Guid yExceptID, Guid yUserID);

		/// <summary>
		/// Gibt alle SecurityIdentityIDs zurück, die abhängig zur yExceptID sind
		/// </summary>
		/// <param name="yExceptID">ID die nicht mit reingezählt werden darf</param>
		/// <param name="yIdentityID">ID (Benutzer oder Gruppe) zu der die SecurityIDs ermittelt werden sollen</param>
		/// <returns></returns>
		Guid[] GetDependendSecurityIdentityIDsForIdentity(Guid yExceptID, Guid yIdentityID);

		/// <summary>
		/// Gibt alle SecurityIdentityIDs zurück, die abhängig zur yExceptID sind
		/// </summary>
		/// <param name="yExceptID">ID die nicht mit reingezählt werden darf</param>
		/// <param name="yIdentity">zu untersuchendes SecurityObject</param>
		/// <returns></returns>
		Guid[] GetDependendSecurityIdentityIDsForIdentity(Guid yExceptID, SecurityIdentity yIdentity);

		/// <summary>
		/// Gibt an ob zu der SecurityID ein User gehört oder nicht
		/// </summary>
		/// <param name="ySecurityIdentityID">SecurityID für die der Typ gefragt ist</param>
		/// <returns></returns>
		bool	IsUserIdentity(Guid ySecurityIdentityID);

		/// <summary>
		/// Gibt an ob zu der SecurityID eine Gruppe gehört oder nicht
		/// </summary>
		/// <param name="ySecurityIdentityID">SecurityID für die der Typ gefragt ist</param>
		/// <returns></returns>
		bool	IsGroupIdentity(Guid ySecurityIdentityID);

		/// <summary>
		/// Gibt die SecurityIdentity zu einer ID zurück
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yID">ID des Benutzers oder Gruppe</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		SecurityIdentity	LoadIdentity(Guid ySessionID, Guid yID, ExceptionListener yListener);


		/// <summary>
		/// Lädt die UserID 
		/// </summary>
		/// <param name="yUserName">Name des Benutzers</param>
		/// <returns></returns>
		Guid	GetUserID(string yUserName);
		
		/// <summary>
		/// Gibt einen User zurück
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yID">ID des zu ladenden Benutzers</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		User LoadUser(Guid ySessionID, Guid yID, ExceptionListener yListener);

		/// <summary>
		/// Gibt einen User zurück
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yUserName">Name des zu ladenden Benutzers</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		User LoadUser(Guid ySessionID, string yUserName, ExceptionListener yListener);

		/// <summary>
		/// Gibt die Gruppe zu einer ID zurück
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yID">ID der Gruppe</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		Group LoadGroup(Guid ySessionID, Guid yID,ExceptionListener yListener);


		/// <summary>
		/// Gibt das Array der SecurityIdentities zu den angegebenen ID's zurück
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <param name="yIdentities">ID's von Gruppen und Benutzern</param>
		/// <returns></returns>
		SecurityIdentity[] LoadIdentities(Guid ySessionID, ExceptionListener yListener, params Guid[] yIdentities);

		/// <summary>
		/// Lädt Identities unter Berücksichtigung von Suchparemetern
		/// </summary>
		/// <param name="yParameters"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		IdentityLoadResult LoadIdentities (IdentityLoadParameters yParameters, ExceptionListener yListener);

		/// <summary>
		/// Findet den Anzeigenamen eines Users, sofern der User in der Identity-Tabelle erkannt wird. Wichtige Funktion zur Ermittlung
		/// von Fullnames bei nacktem SQL Login
		/// </summary>
		/// <param name="yIdentiyID">Die SecurityIdentityID des Users, dessen Namen man ermittelt haben will</param>
		/// <param name="yFallback">Ist nichts gefunden worden oder könnte der DisplayName leer bleiben, so wird stattdessen dieser Wert
		/// verwendet</param>
		/// <returns></returns>
		string LookupIdentityDisplayNameAndType(Guid yIdentiyID, string yFallback);

		/// <summary>
		/// Prüft darüber ob Benutzer und das zugehörige Passwort übereinstimmen. Gibt zusätzlich
		/// die Gruppen als Ergebnis aus
		/// </summary>
		/// <param name="yUsername"></param>
		/// <param name="yPassWordOrHash"></param>
		/// <param name="yPWTransport"></param>
		/// <param name="yLayerType"></param>
		/// <param name="yMaximumWrongAttemptCount"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		CheckUserIdentityResult CheckUserIdentityAdvanced (string yUsername, string yPassWordOrHash, SecurityPasswortTransport yPWTransport, SecurityLayerType yLayerType, int yMaximumWrongAttemptCount, ExceptionListener yListener);

		/// <summary>
		/// Ermittelt ein geeigneter Transportmodus fürs Passwortübergabeverfahren, empfehlenswert, wenn PlainText
		/// </summary>
		/// <param name="yListener"></param>
		/// <returns></returns>
		SecurityPasswortTransport GetSuitablePWT(ExceptionListener yListener);

		/// <summary>
		/// Die Window-SIDING wird von Windows geliefert und darf den nicht von außen manupuliert werden
		/// </summary>
		/// <param name="ySID"></param>
		/// <param name="yOnlyIfActivatedForSIDLogin"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(string ySID, bool yOnlyIfActivatedForSIDLogin, ExceptionListener yListener);

		/// <summary>
		/// Overload of the check above that also takes the security layer type, as
		/// CheckUserIdentityAdvanced does.
		/// </summary>
		CheckUserIdentityResult CheckUserIdentityByWindowsSIDAdvanced(string ySID, bool yOnlyIfActivatedForSIDLogin, SecurityLayerType yLayerType, ExceptionListener yListener);

		/// <summary>
		/// Liefert den AD-Namen des Benutzers zur übergebenen SID
		/// </summary>
		/// <param name="ySID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		string GetUserSpecBySID(string ySID, ExceptionListener yListener);

		/// <summary>
		/// Liefert die SID zu einem (Active-Directory)-Username
		/// </summary>
		/// <param name="ySID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		string GetSIDByUserSpec(string ySID, ExceptionListener yListener);

		/// <summary>
		/// Liefert die ID des Default-Mandanten der dem yUserSID-User zugeordnet ist
		/// </summary>
		/// <param name="ySID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		Guid GetUserIdentityDefaultMandantIDByWindowsSID(string ySID, ExceptionListener yListener);


		/// <summary>
		/// Liefert die UserData für die übergebene Windows-SID 
		/// </summary>
		/// <param name="ySID"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		UserData GetUserDataByWindowsSID(string ySID, ExceptionListener yListener);
	}

}
