/*
 * Looks up a user object in Active Directory by security identifier and copies its attributes into
 * a serializable object that no longer depends on the directory. SearchForUsersBySID finds the
 * matching nodes under the naming-context root, and FillFrom copies each one into plain
 * properties. FillFrom also builds the Addresses list from the mail, proxyAddresses and
 * legacyExchangeDN attributes, and the directory nodes are disposed right after copying.
 * GetCurrentUserEntry applies this to the SID of the current Windows identity.
 * IsOneOfTheCurrentUsersActiveDirectoryEMailAddress then tests a given address against that list.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Security.Principal;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Common.Net.DirectoryServices
{
    /// <summary>
    /// Abgleichbarer Eintrag für einen User im ActiveDirectory
    /// </summary>
    [Serializable()]
    public class ActiveDirectoryUserEntry
    {
        /// <summary>
        /// Search errors are collected on a sub-listener of the caller's listener rather than
        /// thrown. The found nodes are disposed in the finally block even if copying one of them
        /// fails, and the root entry is disposed by the using block.
        /// </summary>
        private static ActiveDirectoryUserEntry[] SearchForUsersBySID(string ySID, ExceptionListener yListener)
        {
            ExceptionListener myListener = yListener.NewSubListener("SearchForUsers");
            List<ActiveDirectoryUserEntry> ret = new List<ActiveDirectoryUserEntry>();
            using (DirectoryEntry rootEntry = ActiveDirectoryHelper.GetNamingContextROOT())
            {
                DirectoryEntry[] enties = ActiveDirectoryHelper.SearchForUserNodesBySID(rootEntry, ySID, myListener);
                try
                {
                    foreach (DirectoryEntry curEntry in enties)
                    {
                        ActiveDirectoryUserEntry newNode = new ActiveDirectoryUserEntry();
                        newNode.FillFrom(curEntry);
                        ret.Add(newNode);
                    }
                }
                finally
                {
                    ActiveDirectoryHelper.DisposeEntries(enties);
                }
            }
            return ret.ToArray();
        }

        public static ActiveDirectoryUserEntry GetUserBySID(string ySID)
        {
            // A fresh listener per call gathers exceptions from the search, and the finally block
            // writes them to the debug log whether or not a user was found.
            ExceptionListener l = new ExceptionListener("GetUserBySID");
            try
            {
                ActiveDirectoryUserEntry[] users = SearchForUsersBySID(ySID, l);
                // When several nodes match the SID, only the first one returned by the search is
                // used.
                if (users.Length > 0)
                    return users[0];
                else
                    return null;
            }
            finally
            {
                l.DebugLogIfCatchedExceptions();
            }
        }

        public static ActiveDirectoryUserEntry GetCurrentUserEntry()
        {
            try
            {
                // The SID of the process's current Windows identity is passed in its string form.
                // Any exception on the way is logged and turns into a null result.
                return ActiveDirectoryUserEntry.GetUserBySID(WindowsIdentity.GetCurrent().User.ToString());
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
            return null;
        }

        public static bool IsOneOfTheCurrentUsersActiveDirectoryEMailAddress(string yEMail)
        {
            ActiveDirectoryUserEntry user = ActiveDirectoryUserEntry.GetCurrentUserEntry();
            if (user != null)
            {
                // Only the address parts, without their type prefix, are collected here, and only
                // for the log line.
                List<string> adAdresses = new List<string>();
                foreach (ActiveDirectoryUserAddress adr in user.Addresses)
                {
                    adAdresses.Add(adr.Address);
                }
                DebugLogI.WriteLine("Für User \"{0}\" folgende EMail-Adressen gefunden:\r\n{1}", user.AnzeigeName, CommaSeparated.GetList(adAdresses));
                // The test covers every entry of Addresses. Besides SMTP addresses, a match
                // against any other proxy address or against the legacy DN also counts.
                if (user.IsAnyOfEMailAddresses(yEMail))
                {
                    DebugLogI.WriteLine("Die EMail-Adresse \"{0}\" wurde bei User \"{1}\" gefunden!!!", yEMail, user.AnzeigeName);
                    return true;
                }
                else
                {
                    DebugLogI.WriteLine("Die EMail-Adresse \"{0}\" ist keiner von User \"{1}\".", yEMail, user.AnzeigeName);
                    return false;
                }
            }
            else
            {
                DebugLogI.WriteLine("Der aktuelle User konnte im ActiveDirectory nicht gefunden werden!");
                return false;
            }
        }

        #region Properties
        private string _anzeigeName = "";

        private string _description = "";

        private string _givenName = "";

        private string _homeDirectory = "";

        private string _homeDrive = "";

        private string _profilePath = "";

        private string _exchangeHomeMDB = "";

        private string _exchangeHomeMTA = "";

        private string _exchangeLegacyDistinguishedName = "";

        private string _distinguishedName = "";

        private string _mailNickName = "";

        private string _exchangeHomeServerName = "";

        private string _exchangeUserCulture = "";

        private string _SAMAccountName = "";

        private string _sureName = "";

        private string _scriptPath = "";

        private string _userPrincipalName = "";

        private DateTime _created = DateTime.MinValue;

        private DateTime _lastChanged = DateTime.MinValue;

        private SecurityIdentifier _sID;

        /// <summary>
        /// Built by FillFrom. The property has no setter, so callers change the list in place.
        /// </summary>
        private List<ActiveDirectoryUserAddress> _addresses = new List<ActiveDirectoryUserAddress>();

        public ActiveDirectoryUserEntry()
        {
        }

        public string AnzeigeName
        {
            get { return _anzeigeName; }
            set { _anzeigeName = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string GivenName
        {
            get { return _givenName; }
            set { _givenName = value; }
        }

        public string HomeDirectory
        {
            get { return _homeDirectory; }
            set { _homeDirectory = value; }
        }

        public string HomeDrive
        {
            get { return _homeDrive; }
            set { _homeDrive = value; }
        }

        public string ExchangeHomeMDB
        {
            get { return _exchangeHomeMDB; }
            set { _exchangeHomeMDB = value; }
        }

        public string ExchangeHomeMTA
        {
            get { return _exchangeHomeMTA; }
            set { _exchangeHomeMTA = value; }
        }

        public string ExchangeLegacyDistinguishedName
        {
            get { return _exchangeLegacyDistinguishedName; }
            set { _exchangeLegacyDistinguishedName = value; }
        }

        public string DistinguishedName
        {
            get { return _distinguishedName; }
            set { _distinguishedName = value; }
        }

        public string MailNickName
        {
            get { return _mailNickName; }
            set { _mailNickName = value; }
        }

        public string ProfilePath
        {
            get { return _profilePath; }
            set { _profilePath = value; }
        }

        public string ExchangeHomeServerName
        {
            get { return _exchangeHomeServerName; }
            set { _exchangeHomeServerName = value; }
        }

        public string ExchangeUserCulture
        {
            get { return _exchangeUserCulture; }
            set { _exchangeUserCulture = value; }
        }

        public string SAMAccountName
        {
            get { return _SAMAccountName; }
            set { _SAMAccountName = value; }
        }

        public string SureName
        {
            get { return _sureName; }
            set { _sureName = value; }
        }

        public string ScriptPath
        {
            get { return _scriptPath; }
            set { _scriptPath = value; }
        }

        public string UserPrincipalName
        {
            get { return _userPrincipalName; }
            set { _userPrincipalName = value; }
        }

        public DateTime Created
        {
            get { return _created; }
            set { _created = value; }
        }

        public DateTime LastChanged
        {
            get { return _lastChanged; }
            set { _lastChanged = value; }
        }

        public SecurityIdentifier SID
        {
            get { return _sID; }
            set { _sID = value; }
        }

        public List<ActiveDirectoryUserAddress> Addresses
        {
            get { return _addresses; }
        }
        #endregion

        /// <summary>
        /// Copies each attribute, using a fallback value when it is absent, then rebuilds
        /// Addresses. An exception at any step is only logged, so properties set before it keep
        /// their new values and the rest keep what they had.
        /// </summary>
        public void FillFrom(DirectoryEntry yUserEntry)
        {
            try
            {
                // The display name falls back to cn and then to an empty string. The cn lookup
                // runs on every call because it is evaluated as an argument.
                AnzeigeName = this.GetPropertyValue(yUserEntry, "displayName", this.GetPropertyValue(yUserEntry, "cn", ""));
                Created = this.GetPropertyValue(yUserEntry, "whenCreated", DateTime.MinValue);
                Description = this.GetPropertyValue(yUserEntry, "description", "");
                DistinguishedName = this.GetPropertyValue(yUserEntry, "distinguishedName", "");
                ExchangeHomeMDB = this.GetPropertyValue(yUserEntry, "homeMDB", "");
                ExchangeHomeMTA = this.GetPropertyValue(yUserEntry, "homeMTA", "");
                ExchangeHomeServerName = this.GetPropertyValue(yUserEntry, "msExchHomeServerName", "");
                ExchangeLegacyDistinguishedName = this.GetPropertyValue(yUserEntry, "legacyExchangeDN", "");
                ExchangeUserCulture = this.GetPropertyValue(yUserEntry, "msExchUserCulture", "");
                GivenName = this.GetPropertyValue(yUserEntry, "givenName", "");
                HomeDirectory = this.GetPropertyValue(yUserEntry, "homeDirectory", "");
                HomeDrive = this.GetPropertyValue(yUserEntry, "homeDrive", "");
                LastChanged = this.GetPropertyValue(yUserEntry, "whenChanged", DateTime.MinValue);
                MailNickName = this.GetPropertyValue(yUserEntry, "mailNickname", "");
                ProfilePath = this.GetPropertyValue(yUserEntry, "profilePath", "");
                SAMAccountName = this.GetPropertyValue(yUserEntry, "sAMAccountName", "");
                ScriptPath = this.GetPropertyValue(yUserEntry, "scriptPath", "");
                SID = this.GetPropertyValueSID(yUserEntry, "objectSid", null);
                SureName = this.GetPropertyValue(yUserEntry, "sn", "");
                UserPrincipalName = this.GetPropertyValue(yUserEntry, "userPrincipalName", "");

                // Clearing first lets FillFrom be called again on the same object without piling
                // up addresses.
                Addresses.Clear();
                // The mail attribute becomes the first entry and is marked Default. It is given an
                // SMTP: prefix so that Parse handles it like a proxy address entry.
                string mailNickName = this.GetPropertyValue(yUserEntry, "mail", "");
                if (!StringHelpers.IsNullOrEmpty(mailNickName))
                {
                    ActiveDirectoryUserAddress adr = new ActiveDirectoryUserAddress();
                    adr.Parse(string.Format("SMTP:{0}", mailNickName));
                    adr.Default = true;
                    Addresses.Add(adr);
                }
                // Each proxyAddresses value is parsed on its own, and values without an address
                // part are skipped. No deduplication happens, so an address already taken from
                // mail is added again if it is listed here too.
                foreach (object o in yUserEntry.Properties["proxyAddresses"])
                {
                    ActiveDirectoryUserAddress adr = ActiveDirectoryUserAddress.Create(Convert.ToString(o));
                    if (adr != null)
                        Addresses.Add(adr);
                }
                // The legacy Exchange DN is added last, as another Default entry under the
                // LegacyDN prefix, which makes it matchable by IsAnyOfEMailAddresses too.
                if (!StringHelpers.IsNullOrEmpty(ExchangeLegacyDistinguishedName))
                {
                    ActiveDirectoryUserAddress adr = new ActiveDirectoryUserAddress();
                    adr.Parse(string.Format("LegacyDN:{0}", ExchangeLegacyDistinguishedName));
                    adr.Default = true;
                    Addresses.Add(adr);
                }
            }
            catch (Exception ex)
            {
                DebugLogE.WriteLine("Fehler:\r\n{0}", new ExceptionInfo(ex));
            }
        }

        /// <summary>
        /// Reads the attribute's value as a binary SID starting at offset 0. A missing value, a
        /// value that is not a byte array, or bytes the SecurityIdentifier constructor rejects all
        /// give yDefault.
        /// </summary>
        private SecurityIdentifier GetPropertyValueSID(DirectoryEntry yEntry, string yPropName, SecurityIdentifier yDefault)
        {
            PropertyValueCollection coll = yEntry.Properties[yPropName];
            if ((coll != null) && (coll.Value != null))
            {
                byte[] rawSID = coll.Value as byte[];
                try
                {
                    if (rawSID != null)
                        return new SecurityIdentifier(rawSID, 0);
                    else
                        return yDefault;
                }
                catch
                {
                    return yDefault;
                }
            }
            else
            {
                return yDefault;
            }
        }

        /// <summary>
        /// Returns the attribute's Value converted to a string, or yDefault when the attribute has
        /// no value.
        /// </summary>
        private string GetPropertyValue(DirectoryEntry yEntry, string yPropName, string yDefault)
        {
            PropertyValueCollection coll = yEntry.Properties[yPropName];
            if ((coll != null) && (coll.Value != null))
            {
                return Convert.ToString(coll.Value);
            }
            else
            {
                return yDefault;
            }
        }

        /// <summary>
        /// Unlike the SID reader, this method lets an exception from Convert.ToDateTime propagate
        /// when the value cannot be converted; FillFrom catches it.
        /// </summary>
        private DateTime GetPropertyValue(DirectoryEntry yEntry, string yPropName, DateTime yDefault)
        {
            PropertyValueCollection coll = yEntry.Properties[yPropName];
            if ((coll != null) && (coll.Value != null))
            {
                return Convert.ToDateTime(coll.Value);
            }
            else
            {
                return yDefault;
            }
        }

        public bool IsAnyOfEMailAddresses(string yEMail)
        {
            foreach (ActiveDirectoryUserAddress adr in Addresses)
            {
                if (string.Compare(adr.Address, yEMail, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
