/*
 * Wraps the Windows netapi32 server functions to describe network computers and maps their failure
 * codes to exception types with German messages. The static GetMachineInfos overloads enumerate
 * servers through NetServerEnum at level 101. GetMachineInfo queries a single computer through
 * NetServerGetInfo. Each SERVER_INFO_101 becomes a MachineInfo carrying name, comment, type flags
 * and OS info. The level 102 fields, such as user limit, hidden flag and announce times, are
 * fetched only on first access through InitLevel102. The native helpers return failures through a
 * ref exception parameter, and the public methods then throw it.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using CALNETEC.Common.Net.MachineManagement.API;
using Runtime = System.Runtime.InteropServices;


namespace CALNETEC.Common.Net.MachineManagement
{
    [Serializable]
    public class MachineInfoNoBrowserServersFoundException: MachineInfoException
    {
        protected MachineInfoNoBrowserServersFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// When no domain name is given, the message speaks of the current domain; otherwise it
        /// quotes the given name. _message and _apiCode come from the MachineInfoException base.
        /// </summary>
        public MachineInfoNoBrowserServersFoundException(string yDomainName, uint yApiResultCode)
            : base(yDomainName, yApiResultCode, "")
        {
            string inDomain = yDomainName;

            if(inDomain == null || inDomain == String.Empty)
            {
                inDomain = "die aktuelle Domäne";
            }
            else
            {
                inDomain = "die Domäne '" + inDomain + "'";
            }


            _message = "Es wurden für " + inDomain + " keine Browser-Server gefunden, d.h. kein Rechner im " +
                "Netzwerk fungiert als Browser für diese Domäne" +
                "(API-Result " + _apiCode.ToString() + ").";	
        }
    }

    [Serializable]
    public class MachineInfoNetworkBusyException: MachineInfoException
    {
        protected MachineInfoNetworkBusyException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Builds its message with the same domain wording as the browser-server exception, adding
        /// that the network was too busy.
        /// </summary>
        public MachineInfoNetworkBusyException(string yDomainName, uint yApiResultCode)
            : base(yDomainName, yApiResultCode, "")
        {
            string inDomain = yDomainName;

            if(inDomain == null || inDomain == String.Empty)
            {
                inDomain = "die aktuelle Domäne";
            }
            else
            {
                inDomain = "die Domäne '" + inDomain + "'";
            }

            _message = "Es war nicht möglich die MachineInfo für " + inDomain +" zu ermitteln, " +
                "da das Netzwerk zu sehr ausgelastet war " +
                "(API-Result " + _apiCode.ToString() + ").";
		}
    }
    
    [Serializable]
    public class MachineInfoBadNetpathException: MachineInfoException
    {
        string _name = String.Empty;
        /// <summary>
        /// Reads the computer name back under the key "MachineInfoName". GetObjectData below must
        /// write the same key, or deserialization fails.
        /// </summary>
        protected MachineInfoBadNetpathException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _name = info.GetString("MachineInfoName");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MachineInfoName", _name);
        }

        /// <summary>
        /// The domain phrase uses the dative form "der", because the message places it after "in".
        /// The computer name is kept so callers can read it through Name.
        /// </summary>
        public MachineInfoBadNetpathException(string yDomainName, string yName, uint yApiResultCode)
            : base(yDomainName, yApiResultCode, "")
        {
            _name = yName;

            string inDomain = yDomainName;

            if(inDomain == null || inDomain == String.Empty)
            {
                inDomain = "der aktuelle Domäne";
            }
            else
            {
                inDomain = "der Domäne '" + inDomain + "'";
            }

            _message = "Es war nicht möglich die MachineInfo für den Rechner '"
                + _name + "' in " + inDomain + 
                " zu ermitteln(API-Result "
                + _apiCode.ToString() + ").";
        }

        public string Name
        {
            get { return _name; }
        }
    }

    [Serializable]
    public class MachineInfoComputerNameInvalidException: MachineInfoException
    {
        string _name = String.Empty;
        /// <summary>
        /// Restores the computer name saved by GetObjectData under the same "MachineInfoName" key
        /// used by the bad-netpath exception.
        /// </summary>
        protected MachineInfoComputerNameInvalidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _name = info.GetString("MachineInfoName");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("MachineInfoName", _name);
        }

        /// <summary>
        /// The message repeats the rejected name twice, once as the target computer and once as the
        /// invalid name.
        /// </summary>
        public MachineInfoComputerNameInvalidException(string yDomainName, string yName, uint yApiResultCode)
            : base(yDomainName, yApiResultCode, "")
        {
            _name = yName;

            string inDomain = yDomainName;

            if(inDomain == null || inDomain == String.Empty)
            {
                inDomain = "der aktuelle Domäne";
            }
            else
            {
                inDomain = "der Domäne '" + inDomain + "'";
            }

            _message = "Es war nicht möglich die MachineInfo für den Rechner '"
                + _name + "' in " + inDomain + 
                " zu ermitteln, da der Name '" + _name + "' kein gültiger Computername ist."
                + "(API-Result "
                + _apiCode.ToString() + ").";
        }

        public string Name
        {
            get { return _name; }
        }
    }

    /// <summary>
    /// Class that provides machine informations
    /// </summary>
    /// <remarks>
    /// Info-Level 101
    ///		OS, Platform, Name, Typ
    /// 
    /// Info-Level 102
    ///		plus maximale Userzahl, Disconnect-Time, HiddenMachine
    /// </remarks>
    public class MachineInfo
    {
        /// <summary>
        /// The buffer is passed as an IntPtr, so these declarations hold the full pointer in 32-
        /// and 64-bit processes.
        /// </summary>
        [Runtime.DllImport("netapi32.dll")]
        static extern uint NetApiBufferFree(
            IntPtr buffer
            );

        /// <summary>
        /// Fills bufptr with a netapi-allocated buffer, which the callers below hand back to
        /// NetApiBufferFree after copying it.
        /// </summary>
        [Runtime.DllImport("netapi32.dll")]
        static extern uint NetServerGetInfo(
            [Runtime.MarshalAs(Runtime.UnmanagedType.LPWStr)] string servername,
            [Runtime.MarshalAs(Runtime.UnmanagedType.U4)] uint level,
            ref IntPtr bufptr
            );

        /// <summary>
        /// The resume handle is passed as null, so each call starts a fresh enumeration and
        /// is never continued.
        /// </summary>
        [Runtime.DllImport("netapi32.dll")]
        static extern uint NetServerEnum(
            [Runtime.MarshalAs(Runtime.UnmanagedType.LPWStr)] string servername,
            [Runtime.MarshalAs(Runtime.UnmanagedType.U4)] uint level,
            ref IntPtr bufptr,
            int prefmaxlen,
            ref uint entriesread,
            ref uint totalentries,
            [Runtime.MarshalAs(Runtime.UnmanagedType.U4)] uint servertype,
            [Runtime.MarshalAs(Runtime.UnmanagedType.LPWStr)] string domain,
            IntPtr resume_handle
            );

        /// <summary>
        /// Level 101 fields, filled once by GetMachineInfoFromSI101 when the instance is created.
        /// </summary>
        private string _name = String.Empty;
        private OperatingSystemInfo _osInfo;
        private MachineTypes _types;
        private string _comment = String.Empty;

        /// <summary>
        /// Level 102 fields stay at their defaults until InitLevel102 succeeds and sets this flag.
        /// </summary>
        private bool _level102loaded;
        private long _maxUsers;
        private int _autodisconnectTimeMinutes;
        private bool _hidden = true;
        private int _announceTimeSeconds;
        private int _announceTimeDeltaMilliseconds;
        private int _licenseCount;
        private string _userPath = String.Empty;

        /// <summary>
        /// Computername
        /// </summary>
        public string Name
        {	
            get {return _name;}
        }
        /// <summary>
        /// OS-Info
        /// </summary>
        public OperatingSystemInfo OsInfo
        {	
            get {return _osInfo;}
        }
        /// <summary>
        /// Types of computer
        /// </summary>
        public MachineTypes Types
        {	
            get {return _types;}
        }
        /// <summary>
        /// Computer comment
        /// </summary>
        public string Comment
        {	
            get {return _comment;}
        }
        /// <summary>
        /// max Users
        /// </summary>
        
        public long MaxUsers
        {	
            // The first access may call the network and throw one of the MachineInfo exceptions.
            // The same holds for every other getter that calls InitLevel102.
            get 
            {
                InitLevel102();
                return _maxUsers;
            }
        }
        /// <summary>
        /// disconnect Time in minutes
        /// </summary>
        public int AutodisconnectTimeMinutes
        {	
            get 
            {
                InitLevel102();
                return _autodisconnectTimeMinutes;
            }
        }
        /// <summary>
        /// Is the computer hidden in normal browsing?
        /// </summary>
        public bool Hidden
        {	
            get 
            {
                InitLevel102();
                return _hidden;
            }
        }

        /// <summary>
        /// Announcetime in seconds
        /// </summary>
        public int AnnounceTimeSeconds
        {	
            get 
            {
                InitLevel102();
                return _announceTimeSeconds;
            }
        }
        /// <summary>
        /// Announcetime in milliseconds
        /// </summary>
        public int AnnounceTimeDeltaMilliseconds
        {	
            get 
            {
                InitLevel102();
                return _announceTimeDeltaMilliseconds;
            }
        }
        public int LicenseCount
        {	
            get 
            {
                InitLevel102();
                return _licenseCount;
            }
        }
        public string UserPath
        {
            get
            {
                InitLevel102();
                return _userPath;
            }
        }

        /// <summary>
        /// Private, so instances come only from the static factory methods, always with a name
        /// taken from a SERVER_INFO_101 record.
        /// </summary>
        private MachineInfo(string yMachineName)
        {
            _name = yMachineName;
        }

        /// <summary>
        /// Name valid for MSNetPaths?
        /// </summary>
        public bool IsValidName
        {
            get
            {
                // The rules are at most 12 characters, and only letters, digits or underscores.
                // For example, "PC_07" passes and "PC-07" fails at the '-'. An empty name passes,
                // because the loop never runs.
                bool isValid = true;
                if(_name.Length > 12)
                {
                    isValid = false;
                }

                for(int i = 0; i < _name.Length; i++)
                {
                    char c = _name[i];

                    // Char.IsLetterOrDigit accepts any Unicode letter, so names with umlauts also
                    // pass.
                    if(!(Char.IsLetterOrDigit(c) || c == '_'))
                    {
                        isValid = false;
                        break;
                    }
                }
                return isValid;
            }
        }

        /// <summary>
        /// proofes if this machine supports a specific service
        /// </summary>
        public bool SupportsService(MachineTypes yType)
        {
            // True only when every bit of yType is set in Types. For example, asking for two
            // combined flags fails if the machine has just one of them.
            if((Types & yType) == yType)
            {
                return true;
            }
            return false;
        }
        ///<summary>
        ///Throws Exceptions
        ///</summary>
        public static MachineInfo GetMachineInfo(string yMachineName)
        {
            System.Exception exc = null;
            SERVER_INFO_101 inSi = GetServerInfoLevel101(yMachineName, ref exc);
            if(exc != null)
            {
                // The lookup never throws itself; it hands back the failure, which is rethrown
                // here so callers get the mapped MachineInfo exception.
                throw exc;
            }
            return GetMachineInfoFromSI101(inSi);
        }

        public static MachineInfo[] GetMachineInfos()
        {
            return GetMachineInfos("", MachineTypes.Unknown);
        }

        public static MachineInfo[] GetMachineInfos(MachineTypes ySearchTypes)
        {
            return GetMachineInfos("", ySearchTypes);
        }

        /// <summary>
        /// An empty domain name is turned into null before the native call.
        /// </summary>
        public static MachineInfo[] GetMachineInfos(string yDomainName, MachineTypes ySearchTypes)
        {
            MachineInfo[] result = new MachineInfo[0];
            System.Exception exc = null;

            uint uiTypes = Convert.ToUInt32(ySearchTypes);

            // A flags value of zero is replaced by all bits set, so the enumeration is not limited
            // to any server type.
            if((long)ySearchTypes == 0)
            {
                uiTypes = UInt32.MaxValue;
            }

            SERVER_INFO_101[] serverInfos = GetServerInfoLevel101(uiTypes, yDomainName, ref exc);
            if(exc != null)
            {
                throw exc;
            }

            ArrayList resultList = new ArrayList();
            foreach(SERVER_INFO_101 us in serverInfos)
            {
                // Records without a name yield null and are skipped, so the array can be shorter
                // than the number of entries read, or empty.
                MachineInfo erg = GetMachineInfoFromSI101(us);
                if(erg != null)
                {
                    resultList.Add(erg);
                }
            }

            if(resultList.Count > 0)
            {
                result = new MachineInfo[resultList.Count];
                resultList.CopyTo(result);
            }
            return result;
        }

        public static MachineInfo[] GetMsSqlServers()
        {
            return GetMachineInfos(MachineTypes.MSSQLServer);
        }
        public static MachineInfo[] GetLanManServers()
        {
            return GetMachineInfos(MachineTypes.Server);
        }

        public override string ToString()
        {
            return _name + " (" + _osInfo.ToString() + ": " + _types.ToString() + ")";
        }

        #region private
        
        /// <summary>
        /// If the native call fails, the exception propagates and the flag stays false, so the next
        /// property access tries again.
        /// </summary>
        private void InitLevel102()
        {
            if(_level102loaded == true)
            {
                return;
            }

            System.Exception exc = null;
            SERVER_INFO_102 serverInfo = GetServerInfoLevel102(_name, ref exc);
            if(exc != null)
            {
                throw exc;
            }

            FillInSI102(serverInfo);
        }

        /// <summary>
        /// The version string is "major.minor". For example, 10 and 0 give "10.0".
        /// </summary>
        private void SetOSInfo(OperatingSystemTypes yType, uint yMajorVersion, uint yMinorVersion)
        {
            _osInfo = new OperatingSystemInfo(yType, yMajorVersion.ToString() 
                + "." + yMinorVersion.ToString());
        }

        /// <summary>
        /// Rebuilds the flags from scratch. A MachineTypes value, as yielded by EnumWalker, is
        /// added only when all of its bits are present in yTypes. For example, with yTypes 0x3,
        /// values 0x1 and 0x2 are added but 0x4 is not.
        /// </summary>
        private void SetMachineTypes(uint yTypes)
        {
            _types = MachineTypes.Unknown;

            Int64 lTypes = Convert.ToInt64(yTypes);

            foreach(MachineTypes mt in new EnumWalker(typeof(MachineTypes)))
            {
                Int64 value = (Int64)mt;
                if((value & lTypes) == value)
                {
                    _types = _types | mt;
                }
            }
        }

        private void FillInSI102(SERVER_INFO_102 yServerInfo)
        {
            // Convert.ToInt32 throws OverflowException for values outside the int range, which
            // would leave _level102loaded false.
            _announceTimeDeltaMilliseconds = Convert.ToInt32(yServerInfo.sv102_anndelta);
            _announceTimeSeconds = Convert.ToInt32(yServerInfo.sv102_announce);
            // The unchecked cast wraps an out-of-range value instead of throwing, unlike the
            // Convert calls around it.
            _autodisconnectTimeMinutes = unchecked((int)yServerInfo.sv102_disc);
            _hidden = yServerInfo.sv102_hidden;
            _licenseCount = Convert.ToInt32(yServerInfo.sv102_licenses);
            _maxUsers = Convert.ToInt64(yServerInfo.sv102_users);
            if(yServerInfo.sv102_userpath != null)
            {
                _userPath = yServerInfo.sv102_userpath;
            }

            // Set last, so a fill that throws partway does not mark the level as loaded.
            _level102loaded = true;
        }

        private static MachineInfo GetMachineInfoFromSI101(SERVER_INFO_101 yServerInfo)
        {
            MachineInfo result = null;

            // A record with a null or empty name produces no instance, and the caller gets null.
            if(yServerInfo.sv101_name != null && yServerInfo.sv101_name != string.Empty)
            {
                MachineInfo r = new MachineInfo(yServerInfo.sv101_name);

                if(yServerInfo.sv101_comment != null)
                {
                    r._comment = yServerInfo.sv101_comment;
                }
                r.SetMachineTypes(yServerInfo.sv101_type);

                OperatingSystemTypes osTyp = OperatingSystemTypes.Unknown;
                // Platform ids not listed here leave the type at OperatingSystemTypes.Unknown.
                switch(yServerInfo.sv101_platform_id)
                {
                    case PLATTFORM_IDs.PLATFORM_ID_DOS:
                        osTyp = OperatingSystemTypes.DOS;
                        break;
                    case PLATTFORM_IDs.PLATFORM_ID_NT:
                        osTyp = OperatingSystemTypes.NT;
                        break;
                    case PLATTFORM_IDs.PLATFORM_ID_OS2:
                        osTyp = OperatingSystemTypes.OS2;
                        break;
                    case PLATTFORM_IDs.PLATFORM_ID_OSF:
                        osTyp = OperatingSystemTypes.OSF;
                        break;
                    case PLATTFORM_IDs.PLATFORM_ID_VMS:
                        osTyp = OperatingSystemTypes.VMS;
                        break;
                }

                r.SetOSInfo(osTyp, yServerInfo.sv101_version_major, yServerInfo.sv101_version_minor);

                result = r;
            }
            return result;
        }

        private static SERVER_INFO_102 GetServerInfoLevel102(string yName, ref System.Exception yException)
        {
            SERVER_INFO_102 result = new SERVER_INFO_102();
            IntPtr bufptr = IntPtr.Zero;

            try
            {
                // The structure is copied out of the native buffer before the buffer is freed, so
                // the returned value does not point into freed memory.
                uint ret = NetServerGetInfo(yName, 102, ref bufptr);

                if(ret == NET_API_STATUS.NERR_Success)
                {
                    result = (SERVER_INFO_102)Runtime::Marshal.PtrToStructure(bufptr, typeof(SERVER_INFO_102));
                }

                NetApiBufferFree(bufptr);

                // A failing call produces a mapped exception with an empty domain name. The
                // returned struct is then the default value and must not be used.
                if(ret != NET_API_STATUS.NERR_Success)
                {
                    yException = GetExceptionForApiCode("", ret, yName);
                }
            }
            catch(System.Exception exc)
            {
                yException = exc;
            }

            return result;
        }

        private static SERVER_INFO_101 GetServerInfoLevel101(string yName, ref System.Exception yException)
        {
            SERVER_INFO_101 result = new SERVER_INFO_101();
            IntPtr bufptr = IntPtr.Zero;

            try
            {
                // Same pattern as the level 102 lookup: copy on success, free the buffer, and map
                // any nonzero result code to an exception.
                uint ret = NetServerGetInfo(yName, 101, ref bufptr);

                if(ret == NET_API_STATUS.NERR_Success)
                {
                    result = (SERVER_INFO_101)Runtime::Marshal.PtrToStructure(bufptr, typeof(SERVER_INFO_101));
                }

                NetApiBufferFree(bufptr);

                if(ret != NET_API_STATUS.NERR_Success)
                {
                    yException = GetExceptionForApiCode("", ret, yName);
                }
            }
            catch(System.Exception exc)
            {
                yException = exc;
            }
            return result;
        }

        private const uint NERR_InvalidComputer = 2351;

        /// <summary>
        /// Maps network-busy, invalid-computer and no-browser-servers codes to their specific
        /// types. Any other code becomes a generic MachineInfoException whose message includes the
        /// numeric result.
        /// </summary>
        private static System.Exception GetExceptionForApiCode(string yDomainName, 
            uint yApiCode, string yName)
        {
            MachineInfoException excResult = null;

            switch(yApiCode)
            {
                case NET_API_STATUS.ERROR_NETWORK_BUSY:
                    excResult = new MachineInfoNetworkBusyException(yDomainName, yApiCode);
                    break;
                case NERR_InvalidComputer:
                    excResult = new MachineInfoComputerNameInvalidException(yDomainName, yName, yApiCode);
                    break;
                case NET_API_STATUS.ERROR_NO_BROWSER_SERVERS_FOUND:
                    excResult = new MachineInfoNoBrowserServersFoundException(yDomainName, yApiCode);
                    break;
                default:
                    excResult = new MachineInfoException(yDomainName, yApiCode, 
                        "Unbekannter Fehler beim Ermitteln der MachineInfo: Die NETAPI gab den Result-Code " 
                        + yApiCode.ToString() + " zurück.");
                    break;
            }

            return excResult;
        }

        private static SERVER_INFO_101[] GetServerInfoLevel101(uint yTypes, string yDomainName, ref System.Exception yException)
        {
            yException = null;

            string domainName = yDomainName;
            // A null domain makes NetServerEnum use the primary domain, so an empty string is
            // turned into null.
            if(domainName == string.Empty)
            {
                domainName = null;
            }

            SERVER_INFO_101[] result = new SERVER_INFO_101[0];
            SERVER_INFO_101 si101;
            IntPtr bufptr = IntPtr.Zero;
            uint read = 0;
            uint total = 0;
            ArrayList resultList = new ArrayList();

            try
            {
                // Passing -1 as the preferred length asks for all entries in one buffer, and read
                // reports how many records it holds.
                uint ret = NetServerEnum(null, 101, ref bufptr, -1, ref read, ref total, yTypes, domainName, IntPtr.Zero);


                if(ret == NET_API_STATUS.NERR_Success)
                {
                    // loop through the entries
                    IntPtr iter = bufptr;
                    // ToInt64 keeps the whole address in 32- and 64-bit processes.
                    long offset = iter.ToInt64();
                

                    // The records are laid out back to back. Starting at base address B with
                    // record size S, entries are read at B, B+S, B+2S and so on, up to read
                    // entries.
                    for(int i=0; i < read; i++)
                    {
                        // extract data
                        si101 = (SERVER_INFO_101)Runtime::Marshal.PtrToStructure(
                            new IntPtr(offset), 
                            typeof(SERVER_INFO_101));
				
                        resultList.Add(si101);

                        // calculate next offset
                        offset += Runtime::Marshal.SizeOf(si101);
                    }
                }

                NetApiBufferFree(bufptr);

                if(ret != NET_API_STATUS.NERR_Success)
                {
                    yException = GetExceptionForApiCode(domainName, ret, "");
                }
            }
            catch(System.Exception exc)
            {
                yException = exc;
            }

            // An array is built only when entries were read and no exception occurred; otherwise
            // the empty array is returned.
            if(resultList.Count > 0 && yException == null)
            {
                result = new SERVER_INFO_101[resultList.Count];
                resultList.CopyTo(result);
            }

            return result;
        }
        #endregion

    }
}
