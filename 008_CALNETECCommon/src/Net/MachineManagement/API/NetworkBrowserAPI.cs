//-------------------------------------------------------------
using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.Net.MachineManagement.API 
{
		
    // Platform IDs
    internal struct PLATTFORM_IDs 
    {
        // PLATFORM_ID_DOS = 300
        public const uint PLATFORM_ID_DOS = 300;
        // PLATFORM_ID_OS2 = 400
        public const uint PLATFORM_ID_OS2 = 400;
        // PLATFORM_ID_NT        = 500,
        public const uint PLATFORM_ID_NT = 500;
        // PLATFORM_ID_OSF  = 600,
        public const uint PLATFORM_ID_OSF = 600;
        // PLATFORM_ID_VMS  = 700
        public const uint PLATFORM_ID_VMS = 700;
    }

    // Server types. They are used by the NetServerEnum
    // Function in the server_type parameter and are also
    // returned in the SV_101 structure in the sv101_type member.
    internal struct SV_101_TYPES 
    {
        // SV_TYPE_WORKSTATION All workstations
        public const uint SV_TYPE_WORKSTATION    = 0x00000001;
        // SV_TYPE_SERVER All servers
        public const uint SV_TYPE_SERVER         = 0x00000002;
        // SV_TYPE_SQLSERVER Any server running SQL
        public const uint SV_TYPE_SQLSERVER      = 0x00000004;
        // SV_TYPE_DOMAIN_CTRL Primary domain controller
        public const uint SV_TYPE_DOMAIN_CTRL    = 0x00000008;
        // SV_TYPE_DOMAIN_BAKCTRL Backup domain controller
        public const uint SV_TYPE_DOMAIN_BAKCTRL = 0x00000010;
        // SV_TYPE_TIME_SOURCE System is a time source
        public const uint SV_TYPE_TIME_SOURCE    = 0x00000020;
        // SV_TYPE_AFP System is running Apple File Protocol
        public const uint SV_TYPE_AFP            = 0x00000040;
        // SV_TYPE_NOVELL System is running Novell
        public const uint SV_TYPE_NOVELL         = 0x00000080;
        // SV_TYPE_DOMAIN_MEMBER Lan Man domain member
        public const uint SV_TYPE_DOMAIN_MEMBER  = 0x00000100;
        // SV_TYPE_PRINTQ_SERVER Server sharing print queue
        public const uint SV_TYPE_PRINTQ_SERVER  = 0x00000200;
        // SV_TYPE_DIALIN_SERVER System is a dialin server
        public const uint SV_TYPE_DIALIN_SERVER  = 0x00000400;
        // SV_TYPE_XENIX_SERVER System is a Xenix or Unix server
        public const uint SV_TYPE_XENIX_SERVER   = 0x00000800;
        /// <summary>
        /// This is an alias of SV_TYPE_XENIX_SERVER. Both name bit 0x800, just as MachineTypes has
        /// ServerXenix and ServerUnix at 2048.
        /// </summary>
        public const uint SV_TYPE_SERVER_UNIX    = SV_TYPE_XENIX_SERVER;
        // SV_TYPE_NT Windows NT Workstation/Server
        public const uint SV_TYPE_NT             = 0x00001000;
        // SV_TYPE_WFW Windows for Workgroups
        public const uint SV_TYPE_WFW            = 0x00002000;
        // SV_TYPE_SERVER_MFPN Windows servers
        public const uint SV_TYPE_SERVER_MFPN    = 0x00004000;
        // SV_TYPE_SERVER_NT NT server
        public const uint SV_TYPE_SERVER_NT      = 0x00008000;
        // SV_TYPE_POTENTIAL_BROWSER Potential Browser
        public const uint SV_TYPE_POTENTIAL_BROWSER  = 0x00010000;
        // SV_TYPE_BACKUP_BROWSER Backup Browser
        public const uint SV_TYPE_BACKUP_BROWSER     = 0x00020000;
        // SV_TYPE_MASTER_BROWSER Master Browser
        public const uint SV_TYPE_MASTER_BROWSER     = 0x00040000;
        // SV_TYPE_DOMAIN_MASTER Domain Mastered Membser
        public const uint SV_TYPE_DOMAIN_MASTER      = 0x00080000;
        // SV_TYPE_SERVER_OSF OSF server
        public const uint SV_TYPE_SERVER_OSF         = 0x00100000;
        // SV_TYPE_SERVER_VMS VMS server
        public const uint SV_TYPE_SERVER_VMS         = 0x00200000;
        // SV_TYPE_WINDOWS Windows 95 or higher
        public const uint SV_TYPE_WINDOWS            = 0x00400000;
        // SV_TYPE_DFS Root of DFS
        public const uint SV_TYPE_DFS                = 0x00800000;
        // SV_TYPE_CLUSTER_NT NT server in cluster
        public const uint SV_TYPE_CLUSTER_NT         = 0x01000000;
        // SV_TYPE_TERMINALSERVER Terminal Server
        public const uint SV_TYPE_TERMINALSERVER     = 0x02000000;
        // SV_TYPE_CLUSTER_VS_NT VS server in cluster
        public const uint SV_TYPE_CLUSTER_VS_NT      = 0x04000000;
        // SV_TYPE_DCE DCE environment
        public const uint SV_TYPE_DCE                = 0x10000000;
        // SV_TYPE_ALTERNATE_XPORT alt transport
        public const uint SV_TYPE_ALTERNATE_XPORT    = 0x20000000;
        // SV_TYPE_LOCAL_LIST_ONLY local only
        public const uint SV_TYPE_LOCAL_LIST_ONLY    = 0x40000000;
        // SV_TYPE_DOMAIN_ENUM enumerate domains
        public const uint SV_TYPE_DOMAIN_ENUM        = 0x80000000;
        // SV_TYPE_ALL Every type of server
        public const uint SV_TYPE_ALL                = 0xFFFFFFFF;
    }

    // NET_API_STATUS values
    internal struct NET_API_STATUS 
    {
        // NERR_Success Success
        public const uint NERR_Success                    = 0;
        // ERROR_MORE_DATA More items available
        public const uint ERROR_MORE_DATA                 = 234;
        // ERROR_NO_BROWSER_SERVERS_FOUND Browsers not found
        public const uint ERROR_NO_BROWSER_SERVERS_FOUND  = 6118;
        // ERROR_INVALID_LEVEL Invalid level passed to Win32 function
        public const uint ERROR_INVALID_LEVEL             = 124;
        // ERROR_ACCESS_DENIED Access denied
        public const uint ERROR_ACCESS_DENIED             = 5;
        // ERROR_INVALID_PARAMETER Invalid parameter passed to Win32 function
        public const uint ERROR_INVALID_PARAMETER         = 87;
        // ERROR_NOT_ENOUGH_MEMORY Not enough memory for operation
        public const uint ERROR_NOT_ENOUGH_MEMORY         = 8;
        // ERROR_NETWORK_BUSY  The network is busy
        public const uint ERROR_NETWORK_BUSY              = 54;
        // ERROR_BAD_NETPATH  The network path was not found
        public const uint ERROR_BAD_NETPATH               = 53;
        // ERROR_INVALID_COMPUTERNAME  Invalid computer name
        public const uint ERROR_INVALID_COMPUTERNAME      = 2351;
    }
	
	// From lmcons.h
	internal struct PREF_LENGTH 
	{
        /// <summary>
        /// This is declared as int -1. Where the API expects a DWORD, its bits read as 0xFFFFFFFF,
        /// which asks the function to allocate a buffer large enough for all entries instead of
        /// capping its size. It must stay an int, because a uint constant of -1 does not compile.
        /// </summary>
        public const int MAX_PREFERRED_LENGTH = -1; //	    #define MAX_PREFERRED_LENGTH    ((DWORD) -1)
	}

    // SERVER_INFO Structs
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        internal struct SERVER_INFO_101 
    {
        // sv101_platform_id
        // indicates the underlying operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv101_platform_id;
        // sv101_name
        // string that specifies the name of a server
       [MarshalAs(UnmanagedType.LPWStr)]
        public string sv101_name;
        // sv101_version_major
        // Major release version number of the operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv101_version_major;
        // sv101_version_minor
        // Minor release version number of the operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv101_version_minor;
        // sv101_type
        // Type of server
        // See SV_101_TYPES
        [MarshalAs(UnmanagedType.U4)]
        public uint sv101_type;
        // sv101_comment
        // A comment that describes the server
       [MarshalAs(UnmanagedType.LPWStr)]
        public string sv101_comment;
    }

    // For platforms that do not support a maximum character count.
    [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
        internal struct SERVER_INFO_102 
    {
        // sv102_platform_id
        // indicates the underlying operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_platform_id;
        // sv102_name
        // string that specifies the name of a server
        [MarshalAs(UnmanagedType.LPWStr)]
        public string sv102_name;
        // sv102_version_major
        // Major release version number of the operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_version_major;
        // sv102_version_minor
        // Minor release version number of the operating system
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_version_minor;
        // sv102_type
        // See SV_101_TYPES
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_type;
        /// <summary>
        /// This attribute applies to sv102_comment. Comments between an attribute and its field do
        /// not change which member it belongs to. Field order and marshal types in both SERVER_INFO
        /// structs must stay as declared, because Sequential layout maps each field onto the native
        /// structure in order. With CharSet.Unicode, the LPWStr fields are read as pointers to
        /// UTF-16 strings. sv102_hidden is marshalled as a 4-byte BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.LPWStr)]
        // sv102_comment
        // A comment that describes the server
        public string sv102_comment ;
        // sv102_users
        // Maximum number of concurrent connections
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_users ;
        // sv102_disc
        // Auto-disconnect time (in minutes) for Workstation service sessions
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_disc ;
        // sv102_hidden
        // True if the server name is hidden (SV_TYPE_LOCAL_LIST_ONLY)
        [MarshalAs(UnmanagedType.Bool)]
        public bool sv102_hidden ;
        // sv102_announce
        // Announcement time (in milliseconds)
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_announce ;
        // sv102_anndelta
        // Time between subsequent announcements (in milliseconds)
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_anndelta ;
        // sv102_licenses
        // Number of licenses for the server
        [MarshalAs(UnmanagedType.U4)]
        public uint sv102_licenses ;
        // sv102_userpath
        // User path for the server. The Messenger service uses this member to find an .ini file
        [MarshalAs(UnmanagedType.LPWStr)]
        public string sv102_userpath ;
    }
}
