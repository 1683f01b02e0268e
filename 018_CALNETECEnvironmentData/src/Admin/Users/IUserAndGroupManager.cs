using System;
using System.Security.Principal;

using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.Infos;
using CALNETEC.Common.Exceptions;
using CALNETEC.Security.Shared.Data;

namespace CALNETEC.Environment.Data.Admin.Users
{
	/// <summary>
	/// Gives access to the user and group manager.
	/// </summary>
	public interface IUserAndGroupManagerProvider
	{
		IUserAndGroupManager UserAndGroupManager { get; }
	}
	/// <summary>
	/// The base interface for getting user and group information
	/// </summary>
	public interface IUserAndGroupManager
	{
		/// <summary>
		/// Users can be looked up by ID, by name or by Windows SID.
		/// </summary>
		User GetUser(Guid yUserID, ExceptionListener yListener);
		User GetUser(string yUserName, ExceptionListener yListener);
		/// <summary>
		/// Returns UserData, while the next method returns a full User for the same SID.
		/// </summary>
		UserData GetUserDataByWindowsSID(string ySID, ExceptionListener yListener);
		User GetUserByWindowsSID(string ySID, ExceptionListener yListener);
		/// <summary>
		/// Tells whether the ID belongs to a user; IsGroup does the same for groups.
		/// </summary>
		bool IsUser(Guid yID);
		/// <summary>
		/// yFirstPassword is the initial password; ySessionID is the session that performs the
		/// change.
		/// </summary>
		bool CreateUser(User yUser, string yFirstPassword, Guid ySessionID, ExceptionListener yListener);
		bool RemoveUser(Guid yUserID, ExceptionListener yListener);
		/// <summary>
		/// Needs the old password; ResetUserPassword does not.
		/// </summary>
		bool ChangeUserPassword(Guid ySessionID, Guid yUserID, string yOldPassword, string yNewPassword, ExceptionListener yListener);
		bool ResetUserPassword(Guid ySessionID, Guid yUserID, ExceptionListener yListener);
		bool PasswordIsValid(Guid yUserID, string yPassword, ExceptionListener yListener);
		/// <summary>
		/// <para>Prüft, ob der übergebene Passwordhash gültig ist. Passwordhash steht für einen gehashten (verschlüsselten) Wert aus Usrename und Passwort.</para>
		/// </summary>
		/// <param name="yUserID">Die UserID des Users, den der Passwordhash repräsentiert.</param>
		/// <param name="yPasswordHash">Der Passwordhash, welcher geprüft werden soll.</param>
		/// <param name="yListener">Der Listener, welcher zuhört.</param>
		/// <returns>Wahr - der passwordhash enthält exakt den Username und das Passwort des <see cref="User"/>. Falsch - es sieht danach aus, dass Benutzername oder Passwort nicht stimmen.</returns>
		bool PasswordHashIsValid(Guid yUserID, string yPasswordHash, ExceptionListener yListener);
		/// <summary>
		/// Liefert den beim Anmelden benutzten Passwordtransport-Certificate-Generator.
		/// </summary>
		SecurityPasswortTransport GetSuitablePWT(ExceptionListener yListener);
		/// <summary>
		/// Aktuell ist ein StrongSecurityMode vorhanden oder nicht.
		/// </summary>
		bool StrongSecurityMode { get; }
		/// <summary>
		/// Diese Funktion generiert ein neues Passwort gemäß der Kriterien im Strong-Security-Mode der aktuellen Konfiguration.
		/// </summary>
		/// <param name="yListener">Der ExcptionListener für Fehlerbereinigung.</param>
		/// <returns>Das generierte Passwort.</returns>
		string CreateNewPassword(ExceptionListener yListener);
		/// <summary>
		/// Changes the passwords of several users in one call, as described by yArgs.
		/// </summary>
		bool BatchChangeUserPasswords(Guid ySessionID, BatchChangeUserPasswordArgs yArgs, ExceptionListener yListener);
		/// <summary>
		/// Liefert die Gruppendaten für das übergebene <see cref="System.Guid"/>.
		/// </summary>
		/// <param name="yGroupID">Die GroupID der gesuchten Gruppendaten.</param>
		/// <param name="yListener">Der Listener, welcher zuhört.</param>
		/// <returns></returns>
		Group GetGroup(Guid yGroupID, ExceptionListener yListener);
		/// <summary>
		/// Tells whether the ID belongs to a group.
		/// </summary>
		bool IsGroup(Guid yID);
		bool RemoveGroup(Guid yGroupID, ExceptionListener yListener);

		/// <summary>
		/// Returns all requested identities.
		/// </summary>
		/// <param name="yParameters">The filter parameters.</param>
		/// <param name="yListener">The exception listener.</param>
		/// <returns>The found identities plus some more informations.</returns>
		IdentityLoadResult LoadIdentities(IdentityLoadParameters yParameters, ExceptionListener yListener);

		/// <summary>
		/// Saves an changed user or group to a database wrapped in a transaction.
		/// </summary>
		/// <param name="yIdentity">A user or group.</param>
		/// <param name="yListener">The exception listener.</param>
		/// <returns>True if the user was successfully saved, otherwise false.</returns>
		bool SaveIdentity(Guid ySessionID, SecurityIdentity yIdentity, ExceptionListener yListener);

		/// <summary>
		/// Resolves an identity by it ID.
		/// </summary>
		/// <param name="yID">The ID of the user/group on which the information are load.</param>
		/// <returns>The group/user informations.</returns>
		SecurityItem ResolveIdentity(Guid yID);

		/// <summary>
		/// Loads <see cref="UserPhysicalData"/>-Objects from another 2K server database.
		/// </summary>
		/// <param name="yConnectionData">Um welchen Server soll es sich handeln?</param>
		/// <param name="yListener">Der Login-Listener.</param>
		/// <returns>Alle gelesenen User-Daten anderer CALNETEC.-Systeme.</returns>
		UserPhysicalData[] LoadUsersFromOtherAdmin(Guid ySessionID, SqlServerConnectionData yConnectionData, ExceptionListener yListener);

		/// <summary>
		/// Sets an user to deactivated.
		/// </summary>
		/// <param name="yUserID">The ID of the user to deactivate.</param>
		/// <param name="yListener">Der <see cref="ExceptionListener"/>.</param>
		/// <returns>True - user to deactivated, false - user was already deactivated and there was not change.</returns>
		bool SetUserDeactivated(Guid yUserID, ExceptionListener yListener = null);

		/// <summary>
		/// Imports the given user into the database using also the rights and rules of the given user.
		/// </summary>
		/// <param name="yUsersToImport">The user to import.</param>
		/// <param name="yTestOnly">Perform only a test or also an import.</param>
		/// <returns>The import result.</returns>
		ImportUserResult ImportUser(Guid ySessionID, UserPhysicalData[] yUsersToImport, bool yTestOnly, ExceptionListener yListener);

		/// <summary>
		/// Setzt die falschen Anmeldungen in SQL Server für 2K Logins auf NULL für einen User.
		/// </summary>
		/// <param name="yUserID">Die eindeutige ID des Users.</param>
		bool ResetWrongAttempts(Guid yUserID, ExceptionListener yListener = null);

		/// <summary>
		/// Erhöht die falschen Anmeldungen im SQL Server für 2K Logins.
		/// </summary>
		/// <param name="yUserID">Die eindeutige ID des Users.</param>
		/// <param name="yListener">Exception Listener..</param>
		int IncrementWrongAttempts(Guid yUserID, ExceptionListener yListener = null);
	}
}
