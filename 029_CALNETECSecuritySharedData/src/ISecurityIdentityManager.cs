using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;
using CALNETEC.Common.SQL;

namespace CALNETEC.Security.Shared.Data
{
	#region ISecurityIdentityManager
	/// <summary>
	/// Summary description for ISecurityIdentityManager.
	/// </summary>
	public interface ISecurityIdentityManager : ISecurityIdentityReader
	{
		/// <summary>
		/// Speichert die Infos zu einer SecurityIdentity
		/// </summary>
		/// <param name="ySessionID">Die SessionId des aktuellen Benutzers</param>
		/// <param name="yIdentity">Zu speichernde Objekt</param>
		/// <param name="yListener">Listener das Problemfälle protokolliert</param>
		/// <returns></returns>
		bool	SaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener);

		/// <summary>
		/// Legt eine neue Gruppe ohne Users an
		/// </summary>
		/// <param name="yName">Name der Gruppe</param>
		/// <param name="ySessionId">SessionId des <br></br>aktuellen Users</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		Group	CreateGroup(string yName,Guid ySessionId, ExceptionListener yListener);

		/// <summary>
		/// Speichert einen Benutzer
		/// </summary>
		/// <param name="yUser">Der zu speichernde Benutzer</param>
		/// <param name="yFirstPassword">Das Passwort welches für die Erstanmeldung, also vor der Passwortänderung, für <br></br> den zu speichernden 
		/// Benutzer gültig ist</param>
		/// <param name="ySessionId">Die SessionID des angemeldeten Benutzers</param>
		/// <param name="yListener">Der Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		bool	CreateUser(User yUser, string yFirstPassword, Guid ySessionId, ExceptionListener yListener);

		/// <summary>
		/// Legt einen neuen Benutzer an
		/// </summary>
		/// <param name="yName">Name des neuen Benutzers</param>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		User	CreateUser(string yName, Guid ySessionID, ExceptionListener yListener);
		
		/// <summary>
		/// Prüft ob das angegebene PW mit dem gespeicherte User-PW  übereinstimmt
		/// </summary>
		/// <param name="yUserID">Die UserID für die das PW überprüft werden soll</param>
		/// <param name="yPassword">Das zu prüfende Passwort</param>
		/// <returns></returns>
		bool PasswordIsValid(Guid yUserID,string yPassword);


		/// <summary>
		/// Prüft ob das angegebene PW mit dem gespeicherte User-PW  übereinstimmt
		/// </summary>
		/// <param name="yUserID">Die UserID für die das PW überprüft werden soll</param>
		/// <param name="yPassword">Das zu prüfende Passwort</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		bool PasswordIsValid(Guid yUserID,string yPassword, ExceptionListener yListener);

		/// <summary>
		/// Wechselt das PW wenn das angegebene PW mit dem gespeicherte PW  übereinstimmt
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yUserID">Die UserID für die das PW  gewechselt werden soll</param>
		/// <param name="yOldPassword">Das zu prüfende alte Passwort</param>
		/// <param name="yNewPassword">Das neue Passwort</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword, ExceptionListener yListener);

		/// <summary>
		/// Wechselt das PW automatisch wenn dies vom User erlaubt wurde
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yUserID">Die UserID für die das PW  gewechselt werden soll</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		bool ResetUserPassword(Guid ySessionID, Guid yUserID, ExceptionListener yListener);


		/// <summary>
		/// Removal for an ID already known to be a user or a group, following the same session and
		/// listener convention as RemoveIdentity.
		/// </summary>
		bool RemoveUser(Guid ySessionID, Guid yUserID, ExceptionListener yListener);
		bool RemoveGroup(Guid ySessionID, Guid yGroupID, ExceptionListener yListener);

		/// <summary>
		/// Entfernt eine SecurityIdentity
		/// </summary>
		/// <param name="ySessionID">SessionID des angemeltedeten Benutzers</param>
		/// <param name="yIdentity">Zu entfernende Identity</param>
		/// <param name="yListener">Listener der auftretende Fehler protokolliert</param>
		/// <returns></returns>
		bool RemoveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener);

		/// <summary>
		/// Lädt alle Benutzer eines Anderen secadmin-Schemas
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <param name="yConnectionData"></param>
		/// <param name="yListener"></param>
		/// <returns></returns>
		UserPhysicalData[] LoadUsersFromOtherAdmin(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener);


		/// <summary>
		/// Importiert eine Liste von Benutzern in die lokale Datenbank
		/// </summary>
		/// <param name="ySessionID"></param>
		/// <param name="yUsersToImport"></param>
		/// <param name="yTestOnly"></param>
		/// <param name="yListener">Listener für auftretende Fehler</param>
		/// <returns></returns>
		ImportUserResult ImportUser(Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener);
	}
	#endregion
}
