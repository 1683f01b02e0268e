/*
 * Represents one entry of a user's address list, written as text of the form prefix:address. The
 * part before the colon is parsed case-insensitively into ActiveDirectoryUserAddressType, and the
 * rest becomes Address. Create and Parse turn such text into an instance, and ToString writes it
 * back. ActiveDirectoryUserEntry sets Default on the addresses it takes from primary attributes.
 */
using System;

namespace CALNETEC.Common.Net.DirectoryServices
{
    /// <summary>
    /// Eine einzelne Eintrag der User-Adressenliste in ActiveDirectory-Anzeige
    /// </summary>
    [Serializable()]
    public class ActiveDirectoryUserAddress
    {
        /// <summary>
        /// Returns null for null or empty text, and also when Parse finds no address part, so
        /// callers get either a usable entry or null.
        /// </summary>
        public static ActiveDirectoryUserAddress Create(string yADDarstellung)
        {
            if (StringHelpers.IsNullOrEmpty(yADDarstellung)) return null;
            ActiveDirectoryUserAddress ret = new ActiveDirectoryUserAddress();
            return ret.Parse(yADDarstellung) ? ret : null;
        }

        private string _address = "";

        private bool _default;

        private ActiveDirectoryUserAddressType _type;

        public ActiveDirectoryUserAddress()
        {
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public ActiveDirectoryUserAddressType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool Default
        {
            get { return _default; }
            set { _default = value; }
        }

        public override string ToString()
        {
            // A zero Type, which is the value on a new instance, is written as a bare leading
            // colon.
            if (Type != 0)
                return string.Format("{0}:{1}", Type, Address);
            else
                return string.Format(":{0}", Address);
        }

        public bool Parse(string yADDarstellung)
        {
            if (StringHelpers.IsNullOrEmpty(yADDarstellung)) return false;
            int i = yADDarstellung.IndexOf(":");
            string tn = StringHelpers.Left(yADDarstellung, i);
            try
            {
                // An unrecognised prefix makes Enum.Parse throw. The empty catch keeps the
                // previous Type, which is the enum's zero value on a fresh instance, and parsing
                // continues.
                Type = (ActiveDirectoryUserAddressType)Enum.Parse(typeof(ActiveDirectoryUserAddressType), tn, true);
            }
            catch
            {
            }
            Address = StringHelpers.RightFrom(yADDarstellung, ":");
            // Success depends only on a non-empty address, not on whether the prefix was
            // recognised.
            return !StringHelpers.IsNullOrEmpty(Address);
        }
    }
}
