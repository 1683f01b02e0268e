/*
 * Reads and writes users, groups, user-to-group links and group parent links in the SecurityUser,
 * SecurityGroup and SecurityUserXGroup tables. Every command comes from a TransactionProvider that
 * the caller passes in, so the caller owns the transaction and its commit or rollback. The one
 * piece of shared state is the password persist mode, which EnsureSecurityMode loads from the
 * highest PWTransport value in SecurityUser. Every member that hashes, checks or stores a password
 * reads that mode, so it has to be loaded on the same instance first. Most writes run an UPDATE by
 * key and fall back to an INSERT only when no row was touched. The bootstrap methods log failures
 * to DebugLog; the others report exceptions to an ExceptionListener and return false, -1, null or
 * an empty or partial array, and nested SqlWorkerBase classes wrap three operations with a fixed
 * isolation level.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;
using CALNETEC.Common;
using CALNETEC.Common.SQL;
using CALNETEC.Common.SQL.Universal;
using CALNETEC.Common.SQL.Universal.QueryDef;
using CALNETEC.Common.Security;

using CALNETEC.FRD;
using CALNETEC.FRD.Data;

using CALNETEC.Common.Exceptions;
using CALNETEC.Common.Infos;

using CALNETEC.Security;
using CALNETEC.Security.Shared;
using CALNETEC.Security.Shared.Data;
using CALNETEC.Update;

namespace CALNETEC.Environment.Admin.Users
{
	/// <summary>
	/// SQLUserManager. Verwaltet die Users, Gruppen und Abhängigkeiten in der StammDB.
	/// </summary>
	/// <remarks>
	/// <b>HinweisZuFehlerbehandlung</b><br>
	/// Alle Exceptions sind behandelt. Ein Aufruf dieser Methoden wirft KEINE Ausnahmen.
	/// Stattdessen wird in einem Rückgabewert-Objekt (Custom Datenstruktur) der erfolgreiche Ausgang der Verarbeitung angegeben.
	/// <p>Um trotzdem auf Exceptions reagieren zu können, stellen alle Methoden einen <b>YListener</b>-Parameter zur Verfügung.
	/// In diesen wird Info auf evtl. Ausnahmen protokolliert.
	/// </remarks>
	internal class UserManagerSQL
	{
		/// <summary>
		/// Null until EnsureSecurityMode runs, or until EnsureAdminExists switches it to SHA256_5.
		/// Reading .Value while it is null throws InvalidOperationException, so every
		/// password-related member depends on an earlier load. The stored value also goes into the
		/// PWTransport column on inserts and password updates.
		/// </summary>
		private SecurityPasswortPersistMode? _pwPersistMode = null;

		/// <summary>
		/// Standard-Passwort-Hash des Administrators im Clear-Modus.
		/// </summary>
		internal const string NewRevisionStringHash = "3CD14CDEBF33D56CD3585A45B6C860A693890EE1";
		/// <summary>
		/// Standard-Passwort-Hash des Administrators im XPW-Modus.
		/// </summary>
		internal const string NewXpwRevisionStringHash = "7F821755AAF5F92D1F63E11393485DB10B3F52B638AB2FC43C7D6969EA157EF8";

		/// <summary>
		/// Hashes a fixed literal with SecurityPassword.PerformHash in the loaded mode. SHA256_5 is
		/// used when that is the mode and Default for any other value. The hash is computed again
		/// on every read and needs _pwPersistMode to be loaded.
		/// </summary>
		public string DummyStringHash
		{
			get
			{
                if (_pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5)
                {
                  return SecurityPassword.PerformHash("dummy", SecurityPasswortPersistMode.SHA256_5); 
                }
                else
                {
                    return SecurityPassword.PerformHash("dummy", SecurityPasswortPersistMode.Default);
                }
			}
		}
		/// <summary>
		/// Leaves _pwPersistMode null. Call EnsureSecurityMode, EnsureLoadedSecurityMode or
		/// EnsureAdminExists before any member that reads the password mode.
		/// </summary>
		public UserManagerSQL()
		{}
		#region EnsureUserManagerExists
		/// <summary>
		/// Stellt sicher, dass der Administrator existiert und der Administratoren-Gruppe angehört.
		/// </summary>
		/// <param name="yProvider"></param>
		/// <param name="yActivateStrongSecurityMode"></param>
		/// <returns>Flag ob die Operation erfolgreich war.</returns>
		internal bool EnsureAdminExists(TransactionProvider yProvider, bool yActivateStrongSecurityMode)
		{
			// The result becomes true only when both tAdminExists and tAdminInGroup end up true.
			// Any exception in the try block leaves it false.
			bool tWert = false;
            bool tAdminExists = false;
            bool tAdminInGroup = false;
			try
			{
                // Loading the mode first makes the .Value reads below valid. It also lets a
                // database that already stores SHA256_5 keep the XPW hash even when
                // yActivateStrongSecurityMode is false.
                this.EnsureSecurityMode(yProvider);
                string tAdminPWHash = null;
                // The XPW constant is chosen when the flag is set or the loaded mode is already
                // SHA256_5, otherwise the clear-mode constant. Example: flag false and highest
                // stored PWTransport maps to Default, so NewRevisionStringHash is written.
                if (yActivateStrongSecurityMode || _pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5)
                {
                    tAdminPWHash = NewXpwRevisionStringHash;
                }
                else
                { 
                    tAdminPWHash = NewRevisionStringHash;
                }

                // The field is switched only after the hash is chosen. Because of that, the
                // PWTransport number in both statements records SHA256_5. Every later hash or
                // check on this instance then also runs in SHA256_5, until another
                // EnsureSecurityMode reloads the mode from the table.
                if (yActivateStrongSecurityMode)
                {
                    _pwPersistMode = SecurityPasswortPersistMode.SHA256_5;
                }

                //Upsert Admin
                string tSQL = "UPDATE SecurityUser SET Name='Administrator', Password='" + tAdminPWHash +
                    "', PWTransport=" + ((int)_pwPersistMode).ToString() + ", " + "Description='System-Administrator', " +//CONTENT-AT_NAGE
                    "LastSession=NULL, LastModified=NULL WHERE ID=@ID";

                // Used only when the UPDATE matched no row. The hash and the mode number are
                // concatenated into the text, while the fixed administrator ID is bound as a
                // parameter.
                string tSQL2 = "INSERT INTO SecurityUser (ID, Name, Password, PWTransport, Description, FullName, LastSession, LastModified) VALUES " +
                    "(@ID, 'Administrator', '" + tAdminPWHash + "', " + ((int)_pwPersistMode).ToString() + ", '', 'System-Administrator', NULL, NULL)"; //CONTENT-AT_NAGE

                // For an administrator that already exists, this UPDATE resets name, password,
                // transport and description and clears LastSession and LastModified. Each call
                // therefore restores the default administrator password.
                SqlCommand tCommand = yProvider.NewSqlCommand(tSQL);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", User.AdminUserID);
                tAdminExists = tCommand.ExecuteNonQuery() > 0;
                
                // The insert runs only for a missing administrator row. Its affected-row count
                // decides whether the membership step runs at all.
                if (!tAdminExists)
                {
                    tCommand = yProvider.NewSqlCommand(tSQL2);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", User.AdminUserID);
                    tAdminExists = tCommand.ExecuteNonQuery() > 0;
                }

                //Upsert AdminXGruppe
                string tSQL3 = "SELECT ID FROM SecurityUserXGroup WHERE UserID=@UserID AND GroupID=@GroupID";
                string tSQL4 = "INSERT INTO SecurityUserXGroup (ID, UserID, GroupID, LastSession, LastModified) VALUES (@ID, @UserID, @GroupID, NULL, NULL)";

                // Membership is handled only once the user row exists. The SELECT only tests
                // whether a matching link row exists, and the INSERT with a fresh Guid runs only
                // when none was found, so repeated calls add no duplicate link.
                if (tAdminExists)
                {
                    tCommand = yProvider.NewSqlCommand(tSQL3);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", User.AdminUserID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", SecurityPrinciples.Administrators.ID);
                    SqlDataReader tReader = tCommand.ExecuteReader();
                    try
                    {
                        if (tReader.Read())
                        {
                            tAdminInGroup = true;
                        }
                    }
                    finally
                    {
                        // The reader is closed in a finally block before the next command runs on
                        // the same provider. With SqlClient, an open reader otherwise blocks
                        // further commands on that connection unless multiple active result sets
                        // are enabled.
                        tReader.Close();
                    }
                    if (!tAdminInGroup)
                    {
                        tCommand = yProvider.NewSqlCommand(tSQL4);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", Guid.NewGuid());
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", User.AdminUserID);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", SecurityPrinciples.Administrators.ID);
                        tAdminInGroup = tCommand.ExecuteNonQuery() > 0;
                    }
                }

                // Non-short-circuit AND of two flags that are both already computed. The result is
                // the same as with &&.
                tWert = tAdminExists & tAdminInGroup;   
			}
			catch(Exception ex)
			{
				// The exception goes only to DebugLog. The caller sees nothing but the false
				// return value.
				DebugLog.WriteLine("USERMANAGER: Fehler beim Anlegen des Users ADMIN: " + new CALNETEC.Common.Exceptions.ExceptionInfo(ex).ToString());
				tWert = false;
			}
			return tWert;
		}
        /// <summary>
        /// Makes sure a user named SYSADM exists and, when newly created, is linked to the
        /// Administrators principle. It reads _pwPersistMode before its try block and does not load
        /// the mode itself, so an earlier call such as EnsureAdminExists or EnsureSecurityMode must
        /// have loaded it.
        /// </summary>
        internal bool EnsureSysAdmExists(TransactionProvider yProvider)
        {
            bool tWert = false;
            bool tSysAdmExists = false;
            bool tSysAdmInGroup = false;

            string tPWHash;
            // The hash matches the loaded mode and is used only when SYSADM has to be inserted. An
            // existing SYSADM keeps its stored password.
            if (_pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5)
            {
                tPWHash = "D7A4A3AD9EF8542B83F9F8E814998D3B80BE918921DFDB147ABAC0B44F28E999";
            }
            else
            {
                tPWHash = "DA39A3EE5E6B4B0D3255BFEF95601890AFD80709";
            }

            try
            {
                // A fresh Guid serves as the ID for a possible insert. It is replaced by the
                // stored ID when a SYSADM row is found.
                Guid tSysAdmID = Guid.NewGuid();

                string sql = "SELECT ID FROM SecurityUser WHERE Name='SYSADM'";
                SqlDataReader r = yProvider.NewSqlCommand(sql).ExecuteReader();
                try
                {
                    // The loop keeps the ID of the last row returned, so with several rows named
                    // SYSADM the last one wins.
                    while (r.Read())
                    {
                        tSysAdmExists = true;
                        tSysAdmID = r.GetGuid(0);
                    }
                }
                finally
                {
                    r.Close();
                }

                // The insert runs only when the lookup found no row. Its row count then decides
                // whether the membership step runs.
                if(!tSysAdmExists)
                {
                    string tSQL2 = "INSERT INTO SecurityUser (ID, Name, Password, PWTransport, Description, FullName, LastSession, LastModified) VALUES " +
                        "(@ID,'SYSADM',@insPasswordHash," + ((int)_pwPersistMode).ToString() + ",'', 'User-Administrator', NULL, NULL)";
                    SqlCommand tCommand = yProvider.NewSqlCommand(tSQL2);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", tSysAdmID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@insPasswordHash", tPWHash);
                    tSysAdmExists = tCommand.ExecuteNonQuery() > 0;
                }
                else
                {
                    // An existing SYSADM counts as a group member without checking. The membership
                    // SELECT below still runs for it, but its INSERT is skipped because the flag
                    // is already true.
                    tSysAdmInGroup = true;
                }
                //Upsert AdminXGruppe
                if (tSysAdmExists)
                {
                    string tSQL3 = "SELECT ID FROM SecurityUserXGroup WHERE UserID=@UserID AND GroupID=@GroupID";
                    string tSQL4 = "INSERT INTO SecurityUserXGroup (ID, UserID, GroupID, LastSession, LastModified) VALUES (@ID, @UserID, @GroupID, NULL, NULL)";

                    // This SELECT only tests whether the link exists. The INSERT that follows adds
                    // the link with a fresh Guid when it is missing.
                    SqlCommand tCommand = yProvider.NewSqlCommand(tSQL3);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", tSysAdmID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", SecurityPrinciples.Administrators.ID);
                    SqlDataReader tReader = tCommand.ExecuteReader();
                    if (tReader.Read())
                    {
                        tSysAdmInGroup = true;
                    }
                    tReader.Close();
                    if (!tSysAdmInGroup)
                    {
                        tCommand = yProvider.NewSqlCommand(tSQL4);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", Guid.NewGuid());
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", tSysAdmID);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", SecurityPrinciples.Administrators.ID);
                        tSysAdmInGroup = tCommand.ExecuteNonQuery() > 0;
                    }
                }

                // True only when the user exists and counts as linked; an exception leaves it
                // false.
                tWert = tSysAdmExists & tSysAdmInGroup;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("USERMANAGER: Fehler beim Anlegen des Users ADMIN: " + new CALNETEC.Common.Exceptions.ExceptionInfo(ex).ToString());
                tWert = false;
            }
            return tWert;
        }

		/// <summary>
		/// Wraps EnsureSecurityMode for listener-based callers. Any exception is first collected in
		/// a local listener and handed to yListener in the finally block. The method returns true
		/// only when the mode was loaded. SqlWorkerEnsureLoadedSecurityMode calls it.
		/// </summary>
		private bool EnsureLoadedSecurityMode(TransactionProvider yProvider, CALNETEC.Common.Exceptions.ExceptionListener yListener)
        {
            bool tWert = false;
            var tListener = new ExceptionListener("EnsureLoadedSecurityMode");

            try
            {
                EnsureSecurityMode(yProvider);
                tWert = true;
            }
            catch (Exception ex)
            {
                tListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            finally
            {
                tListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
            }
            return tWert;
        }

        /// <summary>
        /// Sets _pwPersistMode from MAX(PWTransport) over all users. Example: rows holding 1, 1 and
        /// 2 give 2, cast to the enum member with that value. An empty table yields NULL, read as
        /// DBNull, and falls back to Default. The enum cast does not reject numbers outside the
        /// defined members.
        /// </summary>
        internal void EnsureSecurityMode(TransactionProvider yProvider)
        {
            // The using block disposes the command after the scalar is read. Exceptions propagate
            // to the caller.
            using (SqlCommand c = yProvider.NewSqlCommand("SELECT MAX(PWTransport) FROM SecurityUser"))            
            {
                object maxInMDB = c.ExecuteScalar();

                if (maxInMDB != null && maxInMDB is DBNull == false)
                {
                    _pwPersistMode = (SecurityPasswortPersistMode)Convert.ToInt32(maxInMDB);
                }
                else
                {
                    _pwPersistMode = SecurityPasswortPersistMode.Default;
                }
            }
        }
		#endregion
		
		#region EnsurePrinciplesExist
		/// <summary>
		/// Stellt sicher, dass SecurPrinciples(Basisgruppen) in der Datenbank existieren.
		/// </summary>
		/// <param name="yProvider"></param>
		/// <returns>Flag ob die Operation erfolgreich war.</returns>
		internal bool EnsurePrinciplesExist(TransactionProvider yProvider)
		{
			// Stays false when GetPrinciples returns null, when any principle is neither updated
			// nor inserted, or when an exception occurs.
			bool tWert = false;
			int tAnzahlPrinciples = 0;
			try
			{
				//UpsertPrinciple
				string tSQLStatement = "UPDATE SecurityGroup SET ParentID=NULL, IsPrinciple=1, " +
					"Name=@Name, Description=@Description, " +
					"LastSession=NULL, LastModified=NULL WHERE ID=@ID";

                // Insert counterpart of the UPDATE above. It is used per principle only when the
                // UPDATE touched no row.
                string tSQLStatement2 = "INSERT INTO SecurityGroup (ID, ParentID, IsPrinciple, Name, Description, LastSession, LastModified) VALUES " +
                    "(@ID, NULL, 1, @Name, @Description, NULL, NULL)";

                // The list of principles comes from SecurityPrinciples in code, not from the
                // database. Rows are matched by ID.
                SecurityPrinciple[] tPrinciples = SecurityPrinciples.GetPrinciples();
				if (tPrinciples != null)
				{
					foreach(SecurityPrinciple tPrinciple in tPrinciples)
					{
						// The UPDATE forces ParentID to NULL and IsPrinciple to 1 and overwrites
						// name and description. Each call therefore realigns the principle rows
						// with their definitions in code.
						SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", tPrinciple.Name);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", tPrinciple.Description);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", tPrinciple.ID);
                        // A successful update counts the principle and skips the insert.
                        if (tCommand.ExecuteNonQuery() > 0)
                        {
                            tAnzahlPrinciples++;
                            continue;
                        }
                        else
                        {
                            tCommand = yProvider.NewSqlCommand(tSQLStatement2);
                            CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", tPrinciple.ID);
                            CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", tPrinciple.Name);
                            CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", tPrinciple.Description);
                            if (tCommand.ExecuteNonQuery() > 0)
                            {
                                tAnzahlPrinciples++;
                            }
                        }
					}
					// Example: three principles, two updated and one inserted gives 3 == 3, so
					// true. A failed insert leaves the count at 2, so false.
					tWert = tAnzahlPrinciples == tPrinciples.Length;
				}
			}
            catch (Exception ex)
            {
                DebugLog.WriteLine("USERMANAGER: Fehler beim Anlegen der SecurityPrinciples: " + new CALNETEC.Common.Exceptions.ExceptionInfo(ex).ToString());
            }
			return tWert;
		}
		#endregion

		#region UserData
		/// <summary>
		/// Returns users matching a query definition. The SQL builder works on a clone, so whatever
		/// it does to the definition does not reach the caller's object. Rows read before an
		/// exception stay in the result, so a partial array is possible, and the failure shows only
		/// in yListener.
		/// </summary>
		public UserData[] GetUserData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ArrayList alUsers = new ArrayList();
			SqlCommand tSqlCommand = null;
			try
			{
				UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;

				tSqlCommand = yProvider.NewSqlCommand();
				// The column order ID, Name, Description, FullName, SID, ADID, Properties,
				// DefaultMandantID is exactly what BuildFromDataReader expects at offset 0.
				tSqlCommand.CommandText = "SELECT [SecurityUser].[ID], [SecurityUser].[Name], [SecurityUser].[Description], [SecurityUser].[FullName], [SecurityUser].[SID], [SecurityUser].[ADID], [SecurityUser].[Properties], [SecurityUser].[DefaultMandantID] ";
				// The builder appends FROM, JOIN and WHERE to this text and adds the matching
				// parameters to the same command. The text and the parameters must therefore come
				// from this one call.
				tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityUser", tClonedQueryDef, tSqlCommand, false);
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
                    while (tReader.Read())
                    {
                        UserData tUserData = BuildFromDataReader(tReader, 0);

                        alUsers.Add(tUserData);
                    }
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				// The command is passed along so that the exception info can carry the SQL that
				// failed.
				yListener.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			// Always returns an array, which is empty when nothing matched or the query failed
			// before the first row.
			return alUsers.ToArray(typeof(UserData)) as UserData[];
		}

        /// <summary>
        /// Returns whichever row came first from GetUserData; no ORDER BY is added here. Returns
        /// null when nothing matched or the query failed, with the error already in yListener.
        /// </summary>
        public UserData GetFirstUserData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            UserData[] tUsers = GetUserData(yQueryDef, yProvider, yListener);
            try
            {
                if (tUsers.Length > 0)
                    return tUsers[0];
            }
            catch (Exception ex)
            {
                yListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return null;
        }
		
		/// <summary>
		/// Updates the profile columns and stamps LastSession and LastModified, leaving the
		/// password untouched. When no row has yUserData.ID, it inserts a new user with that ID
		/// instead. Only that insert branch reads _pwPersistMode, so updates work even before the
		/// mode is loaded.
		/// </summary>
		public bool SetUserData(Guid ySessionID, UserData yUserData, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				string tSQLStatement = "UPDATE SecurityUser SET Name=@Name, Description=@Description, FullName=@FullName, " +
					"LastSession=@SessionID, LastModified=GETDATE(), SID=@SecurityID, ADID=@ActiveDirectoryID, " +
					"Properties=@UserProperties, DefaultMandantID=@UserDefaultMandantID " +
					"WHERE ID=@UserID";

				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", yUserData.Name);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", yUserData.Description);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@FullName", yUserData.FullName);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SecurityID", yUserData.SecurityID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ActiveDirectoryID", yUserData.ActiveDirectoryID);
                // The Properties flags are stored as their integer value. BuildFromDataReader
                // casts them back to UserProperties.
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserProperties", (int)yUserData.Properties);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserDefaultMandantID", yUserData.DefaultMandantID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserData.ID);
                if (tCommand.ExecuteNonQuery() > 0)
				{
					tWert = true;
				}
				else
				{
					// Reached when no user with this ID exists.
					tWert = false;
                    string tPWHash;
                    // A new user gets the hash of an empty string in the current mode, and
                    // PWTransport records that mode. A plain-text check with an empty password
                    // therefore matches in InternPasswordIsValid until a real password is set.
                    if (_pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5)
                    {
                        tPWHash = SecurityPassword.PerformHash("", SecurityPasswortPersistMode.SHA256_5);
                    }
                    else
                    {
                        tPWHash = SecurityPassword.PerformHash("", SecurityPasswortPersistMode.Default);
                    }

					tSQLStatement = "INSERT INTO SecurityUser (ID, Name, Password, PWTransport, Description, FullName, LastSession, LastModified, SID, ADID, Properties, DefaultMandantID) VALUES " +
						"(@UserID, @Name, @Password, " +((int)_pwPersistMode).ToString() + ", " +
                        "@Description, @FullName, " +
                        "@SessionID, GETDATE(), @SecurityID, @ActiveDirectoryID, @UserProperties, @UserDefaultMandantID )";

					tCommand = yProvider.NewSqlCommand(tSQLStatement);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserData.ID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", yUserData.Name);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Password", tPWHash);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", yUserData.Description);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@FullName", yUserData.FullName);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SecurityID", yUserData.SecurityID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ActiveDirectoryID", yUserData.ActiveDirectoryID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserProperties", (int)yUserData.Properties);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserDefaultMandantID", yUserData.DefaultMandantID);
                    if (tCommand.ExecuteNonQuery() > 0)
                    {
                        tWert = true;
                    }
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
		/// <summary>
		/// Deletes a user only when it has no stored group links. GetUserGroups always appends
		/// Everyone, so exactly one entry equal to Everyone means there are no SecurityUserXGroup
		/// rows. Example: a user in one extra group yields two entries, nothing is deleted and the
		/// result is false.
		/// </summary>
		public bool RemoveUser(Guid yUserID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			// Errors from the group lookup go to this sublistener. Errors from the delete go
			// straight to yListener.
			ExceptionListener tListener = yListener.NewSubListener("GetUserGroups");
			GroupData[] tGroups = GetUserGroups(yUserID, yProvider, tListener);
			if (tGroups != null && tGroups.Length == 1 && tGroups[0].ID == SecurityPrinciples.Everyone.ID)
			{
				try
				{
					string tSQLStatement = "DELETE FROM SecurityUser WHERE ID=@ID";
					SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", yUserID);
                    if (tCommand.ExecuteNonQuery() > 0)
						{
							tWert = true;
						}
				}
				catch (Exception ex)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
			}
			return tWert;
		}

		/// <summary>
		/// Deletes all link rows first, then users, groups and assignments, reusing one command by
		/// swapping CommandText. It then recreates the principle groups, and their outcome becomes
		/// the return value. No administrator is recreated here, and the row counts of the deletes
		/// are ignored.
		/// </summary>
		public bool RemoveAllUsersAndGroupd(TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				SqlCommand tCommand = yProvider.NewSqlCommand("DELETE FROM SecurityUserXGroup");
				tCommand.ExecuteNonQuery();

				tCommand.CommandText = "DELETE FROM SecurityUser";
				tCommand.ExecuteNonQuery();

				tCommand.CommandText = "DELETE FROM SecurityGroup";
				tCommand.ExecuteNonQuery();

                tCommand.CommandText = "DELETE FROM SecurityAssignment";
                tCommand.ExecuteNonQuery();

				tWert = EnsurePrinciplesExist(yProvider);
			}
			catch(Exception ex)
			{
				tWert = false;
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
				DebugLog.WriteLine("RemoveAllUsers() EXCEPTION: " + ex.Message);
			}
			return tWert;
		}

		/// <summary>
		/// Takes a plain password and hashes it here. In SHA256_5 mode, yPWT must still be
		/// Hashed256_5 and the password must pass the validation config. Violations throw
		/// SecurityViolationException, which the catch below stores in the SetPassword sublistener,
		/// and the method returns false. In any other mode there is no validation, so even an empty
		/// password is stored.
		/// </summary>
		public bool SetUserPassword(Guid ySessionID, Guid yUserID, string yPassword, SecurityPasswortTransport yPWT, TransactionProvider yTProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			// This sublistener collects both this method's exception and anything
			// ResetWrongAttempts forwards.
			ExceptionListener tListener = yListener.NewSubListener("SetPassword");
			try
			{
                string tPasswordHash;
                if (_pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5)
                {
                    if (yPWT != SecurityPasswortTransport.Hashed256_5)
                    {
                        throw new SecurityViolationException(0xF0009001,
                            "Der Transportmodus des Passworts ist zum aktuellen SecurityMode nicht kompatibel!");
                    }

                    // The validation config allows 8 to 30 characters here, because this branch
                    // runs only in SHA256_5 mode. Example: 7 characters fail the minimum and 31
                    // fail the maximum.
                    PELMETRAPasswordConfig tConfig = this.CreateSuitablePasswordOptions(true);
                    CheckErrorListener tErrListener = new CheckErrorListener();
                    if (PELMETRAPasswordGenerator.Validate(tConfig, yPassword, tErrListener) == false)
                    {
                        // The collected validation errors, rendered as text, become the exception
                        // message.
                        throw new SecurityViolationException(0xF0009003, tErrListener.ToString());
                    }

                    tPasswordHash = SecurityPassword.PerformHash(yPassword, SecurityPasswortPersistMode.SHA256_5);
                }
                else
                {
                    tPasswordHash = SecurityPassword.PerformHash(yPassword, SecurityPasswortPersistMode.Default);
                }

                // PWTransport is set to the current mode number, so the stored hash and its
                // recorded mode stay in step.
                string tSQLStatement = "UPDATE " +
                    "SecurityUser SET Password=@Password, PWTransport=" + ((int)_pwPersistMode).ToString() + ", LastSession=@SessionID, " +
                    "LastModified=GETDATE() WHERE ID=@UserID";

				SqlCommand tCommand = yTProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Password", tPasswordHash);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                // The wrong-attempt counter is reset only after a row was actually updated. The
                // outcome of the reset does not change tWert.
                if (tCommand.ExecuteNonQuery() > 0)
				{
                    tWert = true;

                    // set WrongAttempts to 0
                    ResetWrongAttempts(yUserID, yTProvider, tListener);
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}

        /// <summary>
        /// Stores a hash computed by the caller exactly as given, and writes (int)yPWT into
        /// PWTransport rather than the loaded mode. The only check rejects non-Hashed256_5
        /// transports in SHA256_5 mode. In Default mode any transport value passes unchanged, and
        /// that stored number also feeds the MAX that a later EnsureSecurityMode reads. No length
        /// or content rule is applied to the hash.
        /// </summary>
        public bool SetUserPasswordDirectHash(Guid ySessionID, Guid yUserID, string yPasswordHash, SecurityPasswortTransport yPWT, TransactionProvider yTProvider, ExceptionListener yListener)
        {
            bool tWert = false;
            ExceptionListener tListener = yListener.NewSubListener("SetPassword");
            try
            {
                // Sicherheitstest:

                // Ich darf (im XPW-Modus) nur XPWs akzeptieren und verwalten
                if (_pwPersistMode.Value == SecurityPasswortPersistMode.SHA256_5 && yPWT != SecurityPasswortTransport.Hashed256_5)
                {
                    throw new SecurityViolationException(0xF0009001, 
                        "Der Passwort-Transportmodus ist nicht zum aktuellen SecurityMode kompatibel!");
                }

                // Synchronize + Set
                string tSQLStatement = "UPDATE SecurityUser SET " +
                    "Password=@Password, PWTransport=@PWT, LastSession=@SessionID, LastModified=GETDATE() WHERE ID=@UserID";

                SqlCommand tCommand = yTProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Password", yPasswordHash);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@PWT", (int)yPWT);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                // A zero row count, meaning the user is unknown, returns false and leaves
                // WrongAttempts untouched.
                if (tCommand.ExecuteNonQuery() > 0)
                {
                    tWert = true;
                    
                    // set WrongAttempts to 0
                    ResetWrongAttempts(yUserID, yTProvider, tListener);
                }
            }
            catch (Exception ex)
            {
                tListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return tWert;
        }
		
		/// <summary>
		/// Plain-text check. The password is hashed in the loaded mode before it is compared with
		/// the stored hash.
		/// </summary>
		public bool PasswordIsValid(Guid yUserID, string yPassword, TransactionProvider yProvider, ExceptionListener yListener)
		{
            return InternPasswordIsValid(yUserID, yPassword, SecurityPasswortTransport.Plain, yProvider, yListener);
		}

        /// <summary>
        /// Passes the caller's transport through. Hashed256_5 and HashedSHA1 are compared as they
        /// are; any other value is treated like Plain and hashed first.
        /// </summary>
        public bool PasswordHashIsValid(Guid yUserID, string yPasswordHash, SecurityPasswortTransport yPWT, TransactionProvider yProvider, ExceptionListener yListener)
        {
            return InternPasswordIsValid(yUserID, yPasswordHash, yPWT, yProvider, yListener);
        }
        
		/// <summary>
		/// Example: with yPWT Hashed256_5, yPassword is compared directly; with Plain,
		/// PerformHash(yPassword, mode) is compared instead. Only that hashing branch reads
		/// _pwPersistMode. An unknown user returns no row and gives false without any exception.
		/// string.Equals is ordinal, so a hash that differs only in letter case does not match.
		/// </summary>
		bool InternPasswordIsValid(Guid yUserID, string yPassword, SecurityPasswortTransport yPWT, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			
			string tSrcPassword;
			if (yPWT == SecurityPasswortTransport.Hashed256_5 || yPWT == SecurityPasswortTransport.HashedSHA1)
			{
				tSrcPassword = yPassword;
			}
			else
			{
                tSrcPassword = SecurityPassword.PerformHash(yPassword, _pwPersistMode.Value);
			}
															
			try
			{
				string tSQLStatement = "SELECT Password FROM SecurityUser WHERE ID=@UserID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                SqlDataReader tReader = tCommand.ExecuteReader();
                try
				{
					if (tReader.Read())
					{
                        //Provider behinter Datenbankstring werden aufgefüllt. Deswegen wird TRIM verwendet!
						if (tReader.GetString(0).Trim().Equals(tSrcPassword))
						{
							tWert = true;
						}
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
        /// <summary>
        /// An empty SID returns null without a query. More than one user with the same SID is
        /// logged to DebugLog, and the first row returned is used. No match or a failed query gives
        /// null.
        /// </summary>
        public UserData GetUserByWindowsSID(string ySID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            if (ySID == string.Empty)
                return null;
            UniversalManagerQueryDef tQD = new UniversalManagerQueryDef(
                new UMQDEqualCondition("SID", ySID));
            UserData[] tUsers = GetUserData(tQD, yProvider, yListener);
            if (tUsers.Length > 1)
            {
                DebugLog.WriteLine("Der SID \"{0}\" konnte nicht eindeutig einem User zugeordnet werden!!!", ySID);
            }
            if (tUsers.Length > 0)
                return tUsers[0];
            return null;
        }
		#endregion

		#region GroupData
		/// <summary>
		/// Looks up a group by name without regard to case. The input is upper-cased and trimmed,
		/// so " admins" and "Admins" both search for ADMINS. Stored names are only upper-cased on
		/// the server, not trimmed. Returns Guid.Empty when nothing matches or when an error was
		/// reported to yListener.
		/// </summary>
		private Guid GroupExists(string yName, TransactionProvider yProvider, ExceptionListener yListener)
		{
			Guid tGroupID = Guid.Empty;
			try
			{
				string tSQLStatement = "SELECT ID FROM SecurityGroup WHERE UPPER(Name)=@Name";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", yName.ToUpper().Trim());
                SqlDataReader tReader = tCommand.ExecuteReader();
                try
				{
					if (tReader.Read())
					{
						tGroupID = tReader.GetGuid(0);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tGroupID;
		}

		/// <summary>
		/// Unlike GetUserData, this returns all or nothing. Once the sublistener holds an
		/// exception, rows already read are discarded and an empty array is returned.
		/// </summary>
		public GroupData[] GetGroupData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yExListener)
		{
			ArrayList alGroups = new ArrayList();
			ExceptionListener tListener = yExListener.NewSubListener("GetGroupData");
			SqlCommand tSqlCommand = null;
			try
			{
				UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;
				
				tSqlCommand = yProvider.NewSqlCommand();
				tSqlCommand.CommandText = "SELECT [SecurityGroup].[ID], [SecurityGroup].[ParentID], [SecurityGroup].[IsPrinciple], [SecurityGroup].[Name], [SecurityGroup].[Description] ";
				tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityGroup", tClonedQueryDef, tSqlCommand, false);
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						// ParentID, column 1, may be NULL and then keeps the GroupData default.
						// Name and Description are read with GetString without a NULL check.
						GroupData tGroupData = new GroupData(tReader.GetGuid(0), tReader.GetString(3));
						if (!tReader.IsDBNull(1))
						{
							tGroupData.ParentID = tReader.GetGuid(1);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(2);
						tGroupData.Description = tReader.GetString(4);
						alGroups.Add(tGroupData);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			// This drops partial results, so callers never get an incomplete list from a failed
			// read.
			if (tListener.HasCatchedExceptions)
			{
				alGroups.Clear();
			}
			return alGroups.ToArray(typeof(GroupData)) as GroupData[];
		}

        /// <summary>
        /// Looks up one group by ID. Returns null when it is missing or the read failed.
        /// </summary>
        public GroupData GetGroupData(Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            GroupData[] tGData = GetGroupData(new UniversalManagerQueryDef(
                new UMQDEqualCondition("ID", yGroupID)), yProvider, yListener);
            if (tGData != null && tGData.Length > 0)
            {
                return tGData[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the first row of the query result, or null when there is none or the read
        /// failed.
        /// </summary>
        public GroupData GetFirstGroupData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            GroupData[] tGData = GetGroupData(yQueryDef, yProvider, yListener);
            if (tGData != null && tGData.Length > 0)
            {
                return tGData[0];
            }
            return null;
        }
		
		/// <summary>
		/// Returns null when a group with that name already exists or when saving fails. A new
		/// group gets a fresh Guid, no parent and is not a principle. A failed lookup also returns
		/// Guid.Empty, so creation is then attempted anyway. The errors of the two steps land in
		/// separate sublisteners.
		/// </summary>
		public Group CreateGroup(Guid ySessionID, string yName, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ExceptionListener tListener = yListener.NewSubListener("GroupExists");
			ExceptionListener tListener2 = yListener.NewSubListener("SetGroupData");
			Group tGroup = null;
			
			Guid tExistsID = GroupExists(yName, yProvider, tListener);
			if (tExistsID == Guid.Empty)
			{
				GroupData tGroupData = new GroupData(Guid.NewGuid(), yName);
				if (SetGroupData(ySessionID, tGroupData, yProvider, tListener2))
				{
					tGroup = Group.FromGroupData(tGroupData);
				}
			}
			return tGroup;
		}
		
		public bool SetGroupData(Guid ySessionID, GroupData yGroupData, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				if (!yGroupData.IsPrinciple)
				{
					string tSQLStatement = "UPDATE SecurityGroup SET ";

					// Guid.Empty means "no parent" and is written as NULL.
					if (yGroupData.ParentID != Guid.Empty)
					{
						tSQLStatement += "ParentID=@ParentID, ";
					}
					else
					{
						tSQLStatement += "ParentID=NULL, ";
					}

					tSQLStatement += "Name=@Name, Description=@Description, " +
						"LastSession=@SessionID, LastModified=GETDATE() WHERE ID=@GroupID AND IsPrinciple=0";

					SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
					if (yGroupData.ParentID != Guid.Empty)
					{
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ParentID", yGroupData.ParentID);
					}
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", yGroupData.Name);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", yGroupData.Description);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupData.ID);
                    
					if (tCommand.ExecuteNonQuery() > 0)
					{
						tWert = true;
					}
					else
					{
						tWert = false;

						// The insert always stores IsPrinciple 0 and stamps LastSession and
						// LastModified like the update does.
						tSQLStatement = "INSERT INTO SecurityGroup (ID, ParentID, IsPrinciple, Name, Description, LastSession, LastModified) VALUES (@GroupID, ";

						if (yGroupData.ParentID != Guid.Empty)
						{
							tSQLStatement += "@ParentID, ";
						}
						else
						{
							tSQLStatement += "NULL, ";
						}
						
						tSQLStatement += "0, @Name, @Description, @SessionID, GETDATE())";
						
						tCommand = yProvider.NewSqlCommand(tSQLStatement);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupData.ID);
						if (yGroupData.ParentID != Guid.Empty)
						{
                            CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ParentID", yGroupData.ParentID);
						}
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@IsPrinciple", yGroupData.IsPrinciple);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Name", yGroupData.Name);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@Description", yGroupData.Description);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                        if (tCommand.ExecuteNonQuery() > 0)
						{
							tWert = true;
						}
					}
				}
				else
				{
					tWert = false;
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
		/// <summary>
		/// Deletes a group only when it has no users and no direct subgroups and both lookups
		/// reported no exceptions. Subgroups are checked one level deep through ParentID. Principle
		/// groups are never deleted because of IsPrinciple=0. For Everyone, GetGroupUsers returns
		/// GetAllUsers, which is null when there are no users or a non-empty array otherwise, so
		/// that branch never deletes.
		/// </summary>
		public bool RemoveGroup(Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			ExceptionListener tListener = yListener.NewSubListener("GetGroupUsers");
			ExceptionListener tListener2 = yListener.NewSubListener("GetSubGroups");
			
			UserData[] tUsers = GetGroupUsers(yGroupID, yProvider, tListener);
			if (tUsers != null && tUsers.Length == 0 && !tListener.HasCatchedExceptions)
			{
				GroupData[] tGroups = GetSubGroupData(yGroupID, yProvider, tListener2);
				if (tGroups != null && tGroups.Length == 0 && !tListener2.HasCatchedExceptions)
				{
					try
					{
						string tSQLStatement = "DELETE FROM SecurityGroup WHERE ID=@ID AND IsPrinciple=0";
						SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                        CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", yGroupID);
						if (tCommand.ExecuteNonQuery() > 0)
						{
							tWert = true;
						}
					}
					catch (Exception ex)
					{
						yListener.AddExceptionInfo(new ExceptionInfo(ex));
					}
				}
			}
			return tWert;
		}

		/// <summary>
		/// Returns the stored groups of a user followed by the Everyone group. Everyone is never
		/// stored as a link row and is appended on every successful read. The group ID comes from
		/// the link row, and the LEFT OUTER JOIN supplies name, parent and description.
		/// </summary>
		public GroupData[] GetUserGroups(Guid yUserID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ExceptionListener tListener = yListener.NewSubListener("GetGroupData");
			ArrayList alGroups = new ArrayList();
			try
			{
				string tSQLStatement = "SELECT uxg.GroupID, g.ParentID, g.IsPrinciple, g.Name, g.Description FROM SecurityUserXGroup uxg " +
					"LEFT OUTER JOIN SecurityGroup g ON (uxg.GroupID=g.ID) WHERE uxg.UserID=@UserID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                SqlDataReader tReader = tCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						GroupData tGroup = new GroupData(tReader.GetGuid(0), tReader.GetString(3));
						if (!tReader.IsDBNull(1))
						{
							tGroup.ParentID = tReader.GetGuid(1);
						}
						tGroup.IsPrinciple = tReader.GetBoolean(2);
						tGroup.Description = tReader.GetString(4);
						alGroups.Add(tGroup);
					}
				}
				finally
				{
					tReader.Close();
				}
				// Everyone is fetched by a separate query after the reader is closed, so it always
				// ends up as the last entry.
				alGroups.Add(GetGroupData(SecurityPrinciples.Everyone.ID, yProvider, tListener));
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return alGroups.ToArray(typeof(GroupData)) as GroupData[];
		}

		/// <summary>
		/// Returns (user ID, group) pairs for many users at once. SecurityGroup is the main table
		/// under alias UMS_SG, joined to the link table UMS_SUXG and the user table UMS_SU. After
		/// the rows are read, each user seen gets one extra pair with Everyone. Users without
		/// stored links produce no pair at all, not even Everyone.
		/// </summary>
		public GroupInUser[] GetUserGroups(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ExceptionListener tListener = yListener.NewSubListener("GetGroupData");
			ArrayList alGroups = new ArrayList();
			ArrayList alzGroupIDs = new ArrayList();
			SqlCommand tSqlCommand = null;
			try
			{
				UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;

				// The clone is rewired so the builder places the caller's conditions against these
				// aliases while selecting from SecurityGroup.
				tClonedQueryDef.SetStandardTableName("UMS_SU");
				tClonedQueryDef.MainTableAlias = "UMS_SG";

				// The first join links a user to its link rows, the second links those rows to the
				// group. Each result row is therefore one stored membership.
				tClonedQueryDef.JoinDefinitions.InsertNew("SecurityUser", "UMS_SU", new UMQDCrossTablesEqualsCondition("UMS_SU", "ID", "UMS_SUXG", "UserID"));
				tClonedQueryDef.JoinDefinitions.InsertNew("SecurityUserXGroup", "UMS_SUXG", new UMQDCrossTablesEqualsCondition("UMS_SUXG", "GroupID", "UMS_SG", "ID"));

				tSqlCommand = yProvider.NewSqlCommand();
				tSqlCommand.CommandText = "SELECT UMS_SUXG.UserID, UMS_SG.ID, UMS_SG.ParentID, UMS_SG.IsPrinciple, UMS_SG.Name, UMS_SG.Description ";
				tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityGroup", tClonedQueryDef, tSqlCommand, false);
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						Guid tUserID = tReader.GetGuid(0);
						// alzGroupIDs collects each distinct user ID once, so each user receives
						// exactly one Everyone pair below.
						if (!alzGroupIDs.Contains(tUserID))
						{
							alzGroupIDs.Add(tUserID);
						}

						GroupData tGroupData = new GroupData(tReader.GetGuid(1), tReader.GetString(4));
						if (!tReader.IsDBNull(2))
						{
							tGroupData.ParentID = tReader.GetGuid(2);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(3);
						tGroupData.Description = tReader.GetString(5);

						GroupInUser tG = new GroupInUser(tUserID, tGroupData);
						alGroups.Add(tG);
					}
				}
				finally
				{
					tReader.Close();
				}
				
				GroupData tEveryone = GetGroupData(SecurityPrinciples.Everyone.ID, yProvider, tListener);
				
				// When the Everyone lookup failed, this jumps to the catch. The stored pairs
				// already collected are then returned without any Everyone pairs.
				tListener.ThrowIfHasCatchedExceptions();
				
				foreach (Guid tUserID in alzGroupIDs)
				{
					alGroups.Add(new GroupInUser(tUserID, tEveryone));
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			return alGroups.ToArray(typeof(GroupInUser)) as GroupInUser[];
		}
		
		/// <summary>
		/// Returns only the direct children of a group, matched through ParentID; grandchildren are
		/// not included. Rows read before a failure are kept.
		/// </summary>
		public GroupData[] GetSubGroupData(Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ArrayList alGroups = new ArrayList();
			try
			{
				string tSQLStatement = "SELECT ID, ParentID, IsPrinciple, Name, Description FROM SecurityGroup WHERE ParentID=@GroupID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                SqlDataReader tReader = tCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						GroupData tGroup = new GroupData(tReader.GetGuid(0), tReader.GetString(3));
						if (!tReader.IsDBNull(1))
						{
							tGroup.ParentID = tReader.GetGuid(1);
						}
						tGroup.IsPrinciple = tReader.GetBoolean(2);
						tGroup.Description = tReader.GetString(4);
						alGroups.Add(tGroup);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return alGroups.ToArray(typeof(GroupData)) as GroupData[];
		}
		
		/// <summary>
		/// Pairs a parent group ID (UMS_SG) with the data of each direct child (UMS_SGI). Example:
		/// group A with children B and C yields (A, B) and (A, C). Groups without children produce
		/// no row.
		/// </summary>
		public GroupInGroup[] GetSubGroupData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ExceptionListener tListener = yListener.NewSubListener("GetSubGroupData");
			ArrayList alGroups = new ArrayList();
			SqlCommand tSqlCommand = null;
			try
			{
				tSqlCommand = yProvider.NewSqlCommand();
				UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;
				
				tClonedQueryDef.SetStandardTableName("UMS_SG");
				tClonedQueryDef.MainTableAlias = "UMS_SGI";

				// The join condition UMS_SG.ID = UMS_SGI.ParentID makes UMS_SGI the child side.
				tClonedQueryDef.JoinDefinitions.InsertNew("SecurityGroup", "UMS_SG", new UMQDCrossTablesEqualsCondition("UMS_SG", "ID", "UMS_SGI", "ParentID"));

				tSqlCommand.CommandText = "SELECT UMS_SG.ID, UMS_SGI.ID, UMS_SGI.ParentID, UMS_SGI.IsPrinciple, UMS_SGI.Name, UMS_SGI.Description ";
				tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityGroup", tClonedQueryDef, tSqlCommand, false);
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						Guid tGroupID = tReader.GetGuid(0);

						GroupData tGroupData = new GroupData(tReader.GetGuid(1), tReader.GetString(4));
						if (!tReader.IsDBNull(2))
						{
							tGroupData.ParentID = tReader.GetGuid(2);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(3);
						tGroupData.Description = tReader.GetString(5);

						GroupInGroup tG = new GroupInGroup(tGroupID, tGroupData);
						alGroups.Add(tG);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			return alGroups.ToArray(typeof(GroupInGroup)) as GroupInGroup[];
		}
		
		/// <summary>
		/// Join direction is the reverse of GetSubGroupData. With UMS_SG.ParentID = UMS_SGI.ID,
		/// UMS_SGI is the parent, so each pair holds a child ID and its parent's data. Example: B
		/// under A yields (B, A). Groups without a parent produce no row.
		/// </summary>
		public ParentGroupOfGroup[] GetParentGroupData(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
		{
			ExceptionListener tListener = yListener.NewSubListener("GetParentGroupData");
			ArrayList alGroups = new ArrayList();
			SqlCommand tSqlCommand = null;
			try
			{
				tSqlCommand = yProvider.NewSqlCommand();
				UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;
				
				tClonedQueryDef.SetStandardTableName("UMS_SG");
				tClonedQueryDef.MainTableAlias = "UMS_SGI";

				tClonedQueryDef.JoinDefinitions.InsertNew("SecurityGroup", "UMS_SG", new UMQDCrossTablesEqualsCondition("UMS_SG", "ParentID", "UMS_SGI", "ID"));

				tSqlCommand.CommandText = "SELECT UMS_SG.ID,UMS_SGI.ID, UMS_SGI.ParentID, UMS_SGI.IsPrinciple, UMS_SGI.Name, UMS_SGI.Description ";
				tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityGroup", tClonedQueryDef, tSqlCommand, false);
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						Guid tGroupID = tReader.GetGuid(0);

						GroupData tGroupData = new GroupData(tReader.GetGuid(1), tReader.GetString(4));
						if (!tReader.IsDBNull(2))
						{
							tGroupData.ParentID = tReader.GetGuid(2);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(3);
						tGroupData.Description = tReader.GetString(5);

						ParentGroupOfGroup tG = new ParentGroupOfGroup(tGroupID, tGroupData);
						alGroups.Add(tG);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			return alGroups.ToArray(typeof(ParentGroupOfGroup)) as ParentGroupOfGroup[];
		}
		
		/// <summary>
		/// Returns null rather than an empty array when no principle row was read, including when
		/// the query failed before the first row. Rows read before a later failure are still
		/// returned.
		/// </summary>
		public GroupData[] GetPrinciples(TransactionProvider yProvider, ExceptionListener yListener)
		{
			GroupData[] tGroups = null;
			ArrayList alPrinciples = new ArrayList();
			try
			{
				string tSQLStatement = "SELECT ID, ParentID, IsPrinciple, Name, Description FROM SecurityGroup WHERE IsPrinciple=1";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
				SqlDataReader tReader = tCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						GroupData tGroupData = new GroupData(tReader.GetGuid(0), tReader.GetString(3));
						if (!tReader.IsDBNull(1))
						{
							tGroupData.ParentID = tReader.GetGuid(1);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(2);
						tGroupData.Description = tReader.GetString(4);
						alPrinciples.Add(tGroupData);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			// Only a non-empty list is copied into the array, which is where the null-on-empty
			// result comes from.
			if (alPrinciples.Count > 0)
			{
				tGroups = new GroupData[alPrinciples.Count];
				alPrinciples.CopyTo(0, tGroups, 0, alPrinciples.Count);
				alPrinciples.Clear();
			}
			return tGroups;
		}
		
		/// <summary>
		/// Everyone includes every user implicitly, so it returns all users, or null when there are
		/// none. Other groups read their stored links through an INNER JOIN. The user ID comes from
		/// the link row in column 0, matching BuildFromDataReader at offset 0.
		/// </summary>
		public UserData[] GetGroupUsers(Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			if (yGroupID == SecurityPrinciples.Everyone.ID)
			{
				return GetAllUsers(yProvider, yListener);
			}
			else
			{
				ArrayList alUsers = new ArrayList();
				try
				{
					string tSQLStatement = "SELECT [uxg].[UserID], [u].[Name], [u].[Description], [u].[FullName], [u].[SID], [u].[ADID] ,[u].[Properties], [u].[DefaultMandantID] " +
						"FROM SecurityUserXGroup uxg " +
						"INNER JOIN SecurityUser u ON (uxg.UserID=u.ID) " +
						"WHERE uxg.GroupID=@GroupID";

					SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
					CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
					SqlDataReader tReader = tCommand.ExecuteReader();
					try
					{
						while (tReader.Read())
						{
							UserData tUserData = BuildFromDataReader(tReader, 0);

							alUsers.Add(tUserData);
						}
					}
					finally
					{
						tReader.Close();
					}
				}
				catch (Exception ex)
				{
					yListener.AddExceptionInfo(new ExceptionInfo(ex));
				}
				return alUsers.ToArray(typeof(UserData)) as UserData[];	
			}
		}
		
        /// <summary>
        /// Returns (group ID, user) pairs for a query definition. GroupID sits in column 0, so
        /// BuildFromDataReader starts at offset 1. Unlike the Guid overload, Everyone is not
        /// expanded here; only stored links appear.
        /// </summary>
        public UserInGroup[] GetGroupUsers(UniversalManagerQueryDef yQueryDef, TransactionProvider yProvider, ExceptionListener yListener)
        {
            ArrayList alUsers = new ArrayList();
            ExceptionListener tListener = yListener.NewSubListener("GetGroupUsers");

            SqlCommand tSqlCommand = null;
            try
            {
                UniversalManagerQueryDef tClonedQueryDef = yQueryDef.Clone() as UniversalManagerQueryDef;

                tClonedQueryDef.SetStandardTableName("UMS_SG");
                tClonedQueryDef.MainTableAlias = "UMS_SU";

                // Joins group to link rows and link rows to users, so each row is one stored
                // membership of a user.
                tClonedQueryDef.JoinDefinitions.InsertNew("SecurityGroup", "UMS_SG", new UMQDCrossTablesEqualsCondition("UMS_SG", "ID", "UMS_SUXG", "GroupID"));
                tClonedQueryDef.JoinDefinitions.InsertNew("SecurityUserXGroup", "UMS_SUXG", new UMQDCrossTablesEqualsCondition("UMS_SUXG", "UserID", "UMS_SU", "ID"));

                tSqlCommand = yProvider.NewSqlCommand();
                tSqlCommand.CommandText = "SELECT [UMS_SUXG].[GroupID], [UMS_SU].[ID], [UMS_SU].[Name], [UMS_SU].[Description], [UMS_SU].[FullName], [UMS_SU].[SID], [UMS_SU].[ADID], [UMS_SU].[Properties], [UMS_SU].[DefaultMandantID] ";
                tSqlCommand.CommandText += UniversalManagerSqlBuilder.BuildFromAndJoinAndWhereClauseFromQueryDefAndAddParametersToCommand(yProvider, "SecurityUser", tClonedQueryDef, tSqlCommand, false);
                SqlDataReader tReader = tSqlCommand.ExecuteReader();
                try
                {
                    while (tReader.Read())
                    {
                        Guid tGroupID = tReader.GetGuid(0);
                        UserData tUserData = BuildFromDataReader(tReader, 1);
                        alUsers.Add(new UserInGroup(tGroupID, tUserData));
                    }
                }
                finally
                {
                    tReader.Close();
                }
            }
            catch (Exception ex)
            {
                tListener.AddExceptionInfo(new ExceptionInfo(ex));
            }
            return alUsers.ToArray(typeof(UserInGroup)) as UserInGroup[];
        }
		/// <summary>
		/// Reads eight consecutive columns starting at yColumnWithUserID: ID, Name, Description,
		/// FullName, SID, ADID, Properties, DefaultMandantID. Example: offset 1 reads the ID from
		/// column 1 and DefaultMandantID from column 8. NULL in SID, ADID or DefaultMandantID keeps
		/// the UserData default. Name, Description, FullName and Properties are read without NULL
		/// checks, so a NULL there throws into the caller's catch.
		/// </summary>
		private UserData BuildFromDataReader(SqlDataReader yReader, int yColumnWithUserID)
		{
			int tCol = yColumnWithUserID;
			UserData tUserData = new UserData(yReader.GetGuid(tCol), yReader.GetString(tCol + 1));
			tUserData.Description = yReader.GetString(tCol + 2);
			tUserData.FullName = yReader.GetString(tCol + 3);
			if (!yReader.IsDBNull(tCol + 4))
			{
				tUserData.SecurityID = yReader.GetString(tCol + 4);
			}
			if (!yReader.IsDBNull(tCol + 5))
			{
				tUserData.ActiveDirectoryID = yReader.GetGuid(tCol + 5);
			}
			tUserData.Properties = (UserProperties)yReader.GetInt32(tCol + 6);
			if (!yReader.IsDBNull(tCol + 7))
			{
				tUserData.DefaultMandantID = yReader.GetGuid(tCol + 7);
			}
			return tUserData;
		}
		
		/// <summary>
		/// Reads every user without a filter. Returns null when no row was read and keeps rows read
		/// before a failure.
		/// </summary>
		public UserData[] GetAllUsers(TransactionProvider yProvider, ExceptionListener yListener)
		{
			UserData[] tUsers = null;
			ArrayList alUsers = new ArrayList();
			try
			{
				string tSQLStatement = "SELECT ID, Name, Description, FullName, SID, ADID, Properties, DefaultMandantID FROM SecurityUser";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
				SqlDataReader tReader = tCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						UserData tUserData = BuildFromDataReader(tReader, 0);
						alUsers.Add(tUserData);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (alUsers.Count > 0)
			{
				tUsers = new UserData[alUsers.Count];
				alUsers.CopyTo(0, tUsers, 0, alUsers.Count);
				alUsers.Clear();
			}
			return tUsers;
		}
		
		/// <summary>
		/// Only SupressPrinciples adds the IsPrinciple=0 filter. Any other filter value returns all
		/// groups including principles. The result is null when no row was read.
		/// </summary>
		public GroupData[] GetAllGroups(GroupFilterType yFilterType, TransactionProvider yProvider, ExceptionListener yListener)
		{
			GroupData[] tGroups = null;
			ArrayList alGroups = new ArrayList();
			try
			{
				string tSQLStatement = "SELECT ID, ParentID, IsPrinciple, Name, Description FROM SecurityGroup";
				if (yFilterType == GroupFilterType.SupressPrinciples)
				{
					tSQLStatement += " WHERE IsPrinciple=0";
				}
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
				SqlDataReader tReader = tCommand.ExecuteReader();
				try
				{
					while (tReader.Read())
					{
						GroupData tGroupData = new GroupData(tReader.GetGuid(0), tReader.GetString(3));
						if (!tReader.IsDBNull(1))
						{
							tGroupData.ParentID = tReader.GetGuid(1);
						}
						tGroupData.IsPrinciple = tReader.GetBoolean(2);
						tGroupData.Description = tReader.GetString(4);
						alGroups.Add(tGroupData);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			if (alGroups.Count > 0)
			{
				tGroups = new GroupData[alGroups.Count];
				alGroups.CopyTo(0, tGroups, 0, alGroups.Count);
				alGroups.Clear();
			}
			return tGroups;
		}
		
		/// <summary>
		/// Calling it again for an existing link only refreshes LastSession and LastModified.
		/// Otherwise a link row with a fresh Guid is inserted. Nothing here checks that the user or
		/// the group exists.
		/// </summary>
		public bool AddUserToGroup(Guid ySessionID, Guid yUserID, Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				string tSQLStatement = "UPDATE SecurityUserXGroup SET LastSession=@SessionID, LastModified=GETDATE() " +
					"WHERE UserID=@UserID AND GroupID=@GroupID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                if (tCommand.ExecuteNonQuery() > 0)
				{
					tWert = true;
				}
				else
				{
					tWert = false;
					tSQLStatement = "INSERT INTO SecurityUserXGroup (ID, UserID, GroupID, LastSession, LastModified) VALUES (@ID, @UserID, @GroupID, @SessionID, GETDATE())";
					tCommand = yProvider.NewSqlCommand(tSQLStatement);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ID", Guid.NewGuid());
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                    if (tCommand.ExecuteNonQuery() > 0)
					{
						tWert = true;
					}
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
		/// <summary>
		/// A group has a single ParentID, so this moves it from any previous parent. Principle
		/// groups are not changed because of IsPrinciple=0. There is no insert branch, so an
		/// unknown group or a principle gives false.
		/// </summary>
		public bool AddGroupToGroup(Guid ySessionID, Guid yGroupID, Guid yParentGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				string tSQLStatement = "UPDATE SecurityGroup SET ParentID=@ParentID, LastSession=@SessionID, LastModified=GETDATE() " +
					"WHERE ID=@GroupID AND IsPrinciple=0";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ParentID", yParentGroupID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                if (tCommand.ExecuteNonQuery() > 0)
				{
					tWert = true;
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
		/// <summary>
		/// Returns false when no such link existed, since the delete then affects zero rows.
		/// </summary>
		public bool RemoveUserFromGroup(Guid yUserID, Guid yGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				string tSQLStatement = "DELETE FROM SecurityUserXGroup WHERE UserID=@UserID AND GroupID=@GroupID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@UserID", yUserID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                if (tCommand.ExecuteNonQuery() > 0)
				{
					tWert = true;
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}
		
		/// <summary>
		/// Clears the parent only when the current parent equals yParentGroupID. Example: B under A
		/// with RemoveGroupFromGroup(B, C) changes nothing and returns false.
		/// </summary>
		public bool RemoveGroupFromGroup(Guid ySessionID, Guid yGroupID, Guid yParentGroupID, TransactionProvider yProvider, ExceptionListener yListener)
		{
			bool tWert = false;
			try
			{
				string tSQLStatement = "UPDATE SecurityGroup SET ParentID=NULL, LastSession=@SessionID, LastModified=GETDATE() " +
						"WHERE ID=@GroupID AND ParentID=@ParentID";
				SqlCommand tCommand = yProvider.NewSqlCommand(tSQLStatement);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@SessionID", ySessionID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@GroupID", yGroupID);
                CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCommand.Parameters, "@ParentID", yParentGroupID);
                if (tCommand.ExecuteNonQuery() > 0)
				{
					tWert = true;
				}
			}
			catch (Exception ex)
			{
				yListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return tWert;
		}

		#endregion

		#region Fremde User

		/// <summary>
		/// Reads users from another database given by yConnectionData through a TransactionProvider
		/// of its own. It uses ReadUncommitted and the command timeout from
		/// UniversalManagerSql.DefaultSQLCommandTimeOutSec. The transaction is always rolled back
		/// in finally because it only reads. Errors are collected in a GetFremdeUser sublistener
		/// and give an empty or partial array.
		/// </summary>
		public UserPhysicalData[] GetFremdeUser(TransactionManager yTManager, SqlServerConnectionData yConnectionData, ExceptionListener yListener)
		{
			ArrayList alUsers = new ArrayList();
			ExceptionListener tListener = yListener.NewSubListener("GetFremdeUser");
			try
			{
				TransactionProvider tTProvider = new TransactionProvider(yConnectionData, System.Data.IsolationLevel.ReadUncommitted);
				tTProvider.MinimalCommandTimeOutSeconds = UniversalManagerSql.DefaultSQLCommandTimeOutSec;
				try
				{
					UserPhysicalData[] tUsers = GetFremdeUser(tTProvider, tListener);
					alUsers.AddRange(tUsers);
				}
				finally
				{
					tTProvider.Rollback();
				}
			}
			catch (Exception ex)
			{
				tListener.AddExceptionInfo(new ExceptionInfo(ex));
			}
			return alUsers.ToArray(typeof(UserPhysicalData)) as UserPhysicalData[];
		}

		/// <summary>
		/// SELECT * returns whatever columns that table has. The names are taken once from the
		/// reader before the rows are read. Each row is then copied field by field into
		/// UserPhysicalData under its column name, and NULL arrives as DBNull.Value.
		/// </summary>
		private UserPhysicalData[] GetFremdeUser(TransactionProvider yTProvider, ExceptionListener yListener)
		{
			ArrayList alUsers = new ArrayList();
			ExceptionListener tListner = yListener.NewSubListener("GetFremdeUser");

			SqlCommand tSqlCommand = null;
			try
			{
				tSqlCommand = yTProvider.NewSqlCommand();
				tSqlCommand.CommandText = "SELECT * FROM [SecurityUser]";
				SqlDataReader tReader = tSqlCommand.ExecuteReader();
				try
				{
					ArrayList alSchemaFields = new ArrayList();
					for (int i = 0; i < tReader.FieldCount; i++)
					{
						alSchemaFields.Add(tReader.GetName(i));
					}
					
					while(tReader.Read())
					{
						UserPhysicalData tUserData = new UserPhysicalData();
						foreach(string tFieldName in alSchemaFields)
						{
							tUserData[tFieldName] = tReader[tFieldName];
						}
						alUsers.Add(tUserData);
					}
				}
				finally
				{
					tReader.Close();
				}
			}
			catch (Exception ex)
			{
				tListner.AddExceptionInfo(new ExceptionInfo(ex, tSqlCommand));
			}
			return alUsers.ToArray(typeof(UserPhysicalData)) as UserPhysicalData[];
		}

		#endregion // Fremde User

        /// <summary>
        /// Exposes the loaded mode. It throws InvalidOperationException while the mode is still
        /// null.
        /// </summary>
        public SecurityPasswortPersistMode PWPersistMode
        {
            get
            {
                return _pwPersistMode.Value;
            }
        }

        /// <summary>
        /// Maps Default to HashedSHA1 and SHA256_5 to Hashed256_5. Any other enum value falls back
        /// to HashedSHA1. The property needs the mode to be loaded.
        /// </summary>
        public SecurityPasswortTransport SuitablePWT
        {
            get
            {
                switch (_pwPersistMode.Value)
                {
                    case SecurityPasswortPersistMode.Default:
                        return SecurityPasswortTransport.HashedSHA1;
                    
                    case SecurityPasswortPersistMode.SHA256_5:
                        return SecurityPasswortTransport.Hashed256_5;

                    default:
                        break;
                }    
                
                return SecurityPasswortTransport.HashedSHA1;
            }
        }

        /// <summary>
        /// With true it builds the rules SetUserPassword validates against: Def_1 flags, at most 30
        /// characters, and at least 8 under SHA256_5 or 0 otherwise. With false it uses Def_2 and 8
        /// to 10 characters in any mode. Only the true branch reads PWPersistMode. RepeatInput is
        /// off in both branches.
        /// </summary>
        internal PELMETRAPasswordConfig CreateSuitablePasswordOptions(bool yForValidation)
        {
            // XPW Password-Options
            PELMETRAPasswordConfig tConfig = new PELMETRAPasswordConfig();

            if (yForValidation)
            {
                tConfig.Flags = PELMETRAPasswordFlags.Def_1;
                tConfig.MaxLength = 30;
                if (PWPersistMode == SecurityPasswortPersistMode.SHA256_5)
                {
                    tConfig.MinLength = 8;
                }
                else
                {
                    tConfig.MinLength = 0;
                }
            }
            else
            {
                tConfig.Flags = PELMETRAPasswordFlags.Def_2;
                tConfig.MaxLength = 10;
                tConfig.MinLength = 8;
            }

            tConfig.RepeatInput = false;
            return tConfig;
        }



              /// <summary>
        /// Setzt den Zaehler der falschen Anmeldeversuche auf 0 zurueck.
        /// </summary>
        /// <param name="yUserID"></param>
        /// <param name="yProvider"></param>
        /// <param name="yListener"></param>
        /// <returns></returns>
        public bool ResetWrongAttempts(System.Guid yUserID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            // An empty Guid returns false without touching the database.
            if (yUserID == Guid.Empty)
                return false;

            bool tWert = false;
            // ManagedResourceDisposer disposes the command added to it when the using block ends.
            using (ManagedResourceDisposer tResDisposer = new ManagedResourceDisposer())
            {
                // Exceptions are collected locally and forwarded to yListener in the finally
                // block, so the caller's listener receives them even though the method returns
                // normally.
                ExceptionListener tListener = new ExceptionListener("ResetWrongAttempts");
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("UPDATE SecurityUser ");
                    sb.Append("SET WrongAttempts = 0 ");
                    sb.Append("WHERE ID = @SuchID ");

                    SqlCommand tCmd = tResDisposer.Add(yProvider.NewSqlCommand(sb.ToString()));
                    
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCmd.Parameters, "@SuchID", yUserID);
                    // The affected-row count is ignored, so the method also returns true when no
                    // user has this ID.
                    tCmd.ExecuteNonQuery();

                    tWert = true;
                }
                catch (Exception ex)
                {
                    tListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    tListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }
            }
            return tWert;
        }

        /// <summary>
        /// Inkrementiert den Zaehler der falschen Anmeldeversuche.
        /// </summary>
        /// <param name="yUserID"></param>
        /// <param name="yProvider"></param>
        /// <param name="yListener"></param>
        /// <returns>NeuerZaehlwert bzw falls Fehler aufgetreten ist: -1</returns>
        public int IncrementWrongAttempts(System.Guid yUserID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            // An empty Guid returns -1 without touching the database.
            if (yUserID == Guid.Empty)
                return -1;

            int tWert = -1;
            using (ManagedResourceDisposer tResDisposer = new ManagedResourceDisposer())
            {
                ExceptionListener tListener = new ExceptionListener("ResetWrongAttempts");
                try
                {
                    // The UPDATE and the SELECT run as one batch in a single round trip, so the
                    // value returned is the one just written. Example: a stored count of 2 becomes
                    // 3 and 3 is returned.
                    StringBuilder sb = new StringBuilder();
                    sb.Append("UPDATE SecurityUser ");
                    sb.Append("SET WrongAttempts = WrongAttempts+1 ");
                    sb.AppendLine("WHERE ID = @SuchID ");
                    sb.Append("SELECT WrongAttempts ");
                    sb.Append("FROM SecurityUser ");
                    sb.Append("WHERE ID = @SuchID ");

                    SqlCommand tCmd = tResDisposer.Add(yProvider.NewSqlCommand(sb.ToString()));

                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCmd.Parameters, "@SuchID", yUserID);
                    using (SqlDataReader tReader = tCmd.ExecuteReader())
                    {
                        // The loop walks every result set the batch returns and keeps the last
                        // integer read. If no row matches, the value stays -1. A NULL
                        // WrongAttempts stays NULL after +1, GetInt32 throws, and the method
                        // returns -1 with the exception forwarded.
                        do
                        {
                            while (tReader.Read())
                            {
                                tWert = tReader.GetInt32(0);
                            }
                        }
                        while (tReader.NextResult());
                    }
                }
                catch (Exception ex)
                {
                    tListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    tListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }
            }
            return tWert;
        }

        /// <summary>
        /// Sets the UserDeactivated flag while keeping every other Properties flag. WrongAttempts
        /// is not changed. An unknown ID makes ExecuteScalar return null, the int cast throws, and
        /// the method returns false with the exception forwarded to yListener.
        /// </summary>
        public bool SetUserDeactivated(System.Guid yUserID, TransactionProvider yProvider, ExceptionListener yListener)
        {
            if (yUserID == Guid.Empty)
                return false;

            bool tWert = false;
            using (ManagedResourceDisposer tResDisposer = new ManagedResourceDisposer())
            {
                ExceptionListener tListener = new ExceptionListener("ResetWrongAttempts");
                try
                {
                    // XLOCK takes an exclusive lock on the read row and holds it until the
                    // caller's transaction ends. Another session therefore cannot change
                    // Properties between this read and the UPDATE below.
                    SqlCommand tCmd = tResDisposer.Add(yProvider.NewSqlCommand("SELECT Properties FROM SecurityUser WITH (XLOCK) WHERE ID = @SuchID "));
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCmd.Parameters, "@SuchID", yUserID);
                    UserProperties tProps = (UserProperties)((int)tCmd.ExecuteScalar());

                    // Example: Properties holding some other flag F becomes F | UserDeactivated.
                    // An already deactivated user is written back unchanged.
                    tProps |= UserProperties.UserDeactivated;

                    SqlCommand tCmd2 = tResDisposer.Add(yProvider.NewSqlCommand("UPDATE SecurityUser SET Properties = @Props WHERE ID = @SuchID "));
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCmd2.Parameters, "@Props", (int)tProps);
                    CALNETEC.Common.SQL.SqlHelpers.AddSqlParameterWithValue(tCmd2.Parameters, "@SuchID", yUserID);
                    tCmd2.ExecuteNonQuery();

                    tWert = true;
                }
                catch (Exception ex)
                {
                    tListener.AddExceptionInfo(new ExceptionInfo(ex));
                }
                finally
                {
                    tListener.WriteToRemoteSubListenerIfHasExceptions(yListener, true);
                }
            }
            return tWert;
        }

        #region SqlWorkerEnsureLoadedSecurityMode Class
        /// <summary>
        /// Runs EnsureLoadedSecurityMode as a SqlWorkerBase at ReadCommitted. It loads the mode
        /// into the parent manager's _pwPersistMode, so that instance can be used for password
        /// members afterwards.
        /// </summary>
        internal class SqlWorkerEnsureLoadedSecurityMode : SqlWorkerBase
        {
            bool _workerReturnWert = false;
            UserManagerSQL _parentManager;

            public SqlWorkerEnsureLoadedSecurityMode(TransactionManager yTMan, UserManagerSQL yParentManager)
                : base(yTMan)
            {
                // The worker holds no state of its own apart from its result. The mode it loads
                // lives on this parent instance.
                this._parentManager = yParentManager;
            }

            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                get
                {
                    return System.Data.IsolationLevel.ReadCommitted;
                }
            }
            public bool WorkerReturnWert
            {
                get
                {
                    return this._workerReturnWert;
                }
            }
            /// <summary>
            /// Returns whether the sublistener stayed free of exceptions. The load result itself is
            /// kept for WorkerReturnWert.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener tListener = yListener.NewSubListener("SqlWorkerEnsureLoadedSecurityMode");                
                this._workerReturnWert = this._parentManager.EnsureLoadedSecurityMode(yTProvider, tListener);
                return tListener.HasCatchedExceptions == false;
            }
        }
        #endregion
        
        #region SqlWorkerPasswordHashIsValid Class
        /// <summary>
        /// Runs PasswordHashIsValid at ReadCommitted with arguments captured at construction. The
        /// check needs the parent's mode loaded only when the transport is neither Hashed256_5 nor
        /// HashedSHA1.
        /// </summary>
        internal class SqlWorkerPasswordHashIsValid : SqlWorkerBase
        {
            private System.Guid _yUserID;
            private string _yPasswordHash;
            private SecurityPasswortTransport _yPWT;
            bool _workerReturnWert = false;
            UserManagerSQL _parentManager;

            public SqlWorkerPasswordHashIsValid(System.Guid yyUserID, string yyPasswordHash, SecurityPasswortTransport yyPWT, TransactionManager yTMan, UserManagerSQL yParentManager)
                : base(yTMan)
            {
                this._yUserID = yyUserID;
                this._yPasswordHash = yyPasswordHash;
                this._yPWT = yyPWT;
                this._parentManager = yParentManager;
            }

            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                get
                {
                    return System.Data.IsolationLevel.ReadCommitted;
                }
            }
            public bool WorkerReturnWert
            {
                get
                {
                    return this._workerReturnWert;
                }
            }
            /// <summary>
            /// A wrong password without errors gives DoWork true but WorkerReturnWert false, so
            /// callers must read both to tell a failed run from a mismatch.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener tListener = yListener.NewSubListener("SqlWorkerPasswordHashIsValid");
                this._workerReturnWert = this._parentManager.PasswordHashIsValid(this._yUserID, this._yPasswordHash, this._yPWT, yTProvider, tListener);
                return tListener.HasCatchedExceptions == false;
            }
        } 
        #endregion

        #region SqlWorkerSetUserPassword Class
        /// <summary>
        /// Runs SetUserPasswordDirectHash at Serializable with session, user, hash and transport
        /// captured at construction.
        /// </summary>
        internal class SqlWorkerSetUserPasswordDirectHash : SqlWorkerBase
        {
            private System.Guid _ySessionID;
            private System.Guid _yUserID;
            private string _yPasswordHash;
            private SecurityPasswortTransport _yPWT;
            bool _workerReturnWert = false;
            UserManagerSQL _parentManager;

            public SqlWorkerSetUserPasswordDirectHash(System.Guid yySessionID, System.Guid yyUserID, string yyPasswordHash, SecurityPasswortTransport yyPWT, TransactionManager yTMan, UserManagerSQL yParentManager)
                : base(yTMan)
            {
                this._ySessionID = yySessionID;
                this._yUserID = yyUserID;
                this._yPasswordHash = yyPasswordHash;
                this._yPWT = yyPWT;
                this._parentManager = yParentManager;
            }

            public override System.Data.IsolationLevel IsolationLevelToTake
            {
                get
                {
                    return System.Data.IsolationLevel.Serializable;
                }
            }
            public bool WorkerReturnWert
            {
                get
                {
                    return this._workerReturnWert;
                }
            }
            /// <summary>
            /// DoWork reports only whether exceptions occurred. Whether a row was updated is read
            /// from WorkerReturnWert, and a rejected transport shows up as an exception in the
            /// sublistener.
            /// </summary>
            public override bool DoWork(TransactionProvider yTProvider, ExceptionListener yListener)
            {
                ExceptionListener tListener = yListener.NewSubListener("SqlWorkerSetUserPasswordDirectHash");
                this._workerReturnWert = this._parentManager.SetUserPasswordDirectHash(this._ySessionID, this._yUserID, this._yPasswordHash, this._yPWT, yTProvider, tListener);
                return tListener.HasCatchedExceptions == false;
            }
        } 
        #endregion



    }
}
