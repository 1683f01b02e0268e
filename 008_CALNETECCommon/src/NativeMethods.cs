/*
 * Declares the Windows API entry points, structs, enums and constants that the library calls
 * through P/Invoke. They cover account and SID lookup, object security, drives and free space,
 * shell file operations, file associations, dial-up connections, native system info, module
 * loading, the error mode, network server info, terminal sessions and the Restart Manager. Two
 * switch methods turn dial result codes and Restart Manager result codes into text.
 * GetProcessesLockingFile opens a Restart Manager session, registers one path and asks RmGetList
 * how many processes use it. If more room is needed, EnumerateProcesses allocates an array and
 * retries recursively, and the caller's finally block ends the session once the list is back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace CALNETEC.Common
{
    /// <summary>
    /// Carries no instance state: every method is static and every field is a constant, so the type
    /// only groups declarations, and internal keeps them inside this assembly.
    /// </summary>
    internal class NativeMethods
    {
        /// <summary>
        /// systemName null means the local computer. The two StringBuilders need at least cbName
        /// and cbReferencedDomainName characters of capacity. If either is too small the call
        /// returns false and writes the required sizes back, so callers usually call twice.
        /// SetLastError lets Marshal.GetLastWin32Error report the cause.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool LookupAccountSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            IntPtr sid,
            [MarshalAs(UnmanagedType.LPTStr), Out] StringBuilder name,
            ref Int32 cbName,
            StringBuilder referencedDomainName,
            ref Int32 cbReferencedDomainName,
            out int use);

        /// <summary>
        /// sid is a raw unmanaged buffer of cbSid bytes that the caller allocates and frees. A
        /// first call with IntPtr.Zero and cbSid 0 fails but writes the byte count needed into
        /// cbSid.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref Int32 cbSid,
            StringBuilder referencedDomainName,
            ref Int32 cbReferencedDomainName,
            out int use);

        /// <summary>
        /// Turns the binary SID at sid into its text form, such as S-1-5-18, and hands it back
        /// through pStringSid.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(
            IntPtr sid,
            [Out, In, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        /// <summary>
        /// Reverse of ConvertSidToStringSid: sid receives a pointer to a system-allocated SID,
        /// which has to be released with LocalFree once the caller is done with it.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertStringSidToSid(
            [In, MarshalAs(UnmanagedType.LPTStr)] string pStringSid,
            ref IntPtr sid);

        /// <summary>
        /// Only the first member has an explicit value and each later one counts up by one
        /// (FileObject 1, Service 2, up to RegistryWOW64Key 12), so inserting or reordering names
        /// would shift every value after that point.
        /// </summary>
        internal enum SeObjectType
        {
            UnknownObjectType = 0, FileObject, Service, Printer, RegistryKey, LMShare,
            KernelObject, WindowObject, DsObject, DsObjectAll, ProviderDefinedObject,
            WMIGUIDObject, RegistryWOW64Key
        }

        /// <summary>
        /// Bits combine: Owner | DACL is 5 and asks GetNamedSecurityInfo for both the owner SID and
        /// the DACL in one call.
        /// </summary>
        [Flags]
        internal enum SecurityInformation
        {
            Owner = 1, Group = 2, DACL = 4, SACL = 8
        }

        /// <summary>
        /// Returns the Win32 error code directly, 0 on success, rather than through the last-error
        /// value. The owner, group, DACL and SACL pointers point into the descriptor returned in
        /// ppSecurityDescriptor, so they stay valid only until that descriptor is freed with
        /// LocalFree.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint GetNamedSecurityInfo(
            string pObjectName,
            SeObjectType ObjectType,
            SecurityInformation SecurityInfo,
            out IntPtr ppsidOwner,
            out IntPtr ppsidGroup,
            out IntPtr ppDacl,
            out IntPtr ppSacl,
            out IntPtr ppSecurityDescriptor);

        /// <summary>
        /// Returns a bit mask of existing drive letters with bit 0 for A: and bit 2 for C:. For
        /// example 0x0C (12) means C: and D:, and 0 means the call failed.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern uint GetLogicalDrives();

        /// <summary>
        /// yFreeBytes is the space available to the calling user after quotas, while
        /// yTotalFreeBytes is all free space on the volume. yDirName may be any directory on the
        /// volume, and a UNC share root needs a trailing backslash.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool GetDiskFreeSpaceEx(string yDirName, out Int64 yFreeBytes,
            out Int64 yTotalBytes, out Int64 yTotalFreeBytes);

        /// <summary>
        /// yRootPathName should be a drive root with a trailing backslash, such as C:\. The native
        /// numeric result is cast straight to DiskDriveType, so that enum's values must line up
        /// with the native drive type codes.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        internal static extern DiskDriveType GetDriveType(string yRootPathName);

        /// <summary>
        /// The caller allocates pszBuf in unmanaged memory for uiBufSize UTF-16 characters (two
        /// bytes each) and frees it afterwards. The function writes a short size string with a unit
        /// such as KB, MB or GB and returns pszBuf, or IntPtr.Zero if it fails.
        /// </summary>
        [DllImport("Shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling=true)]
        internal static extern IntPtr StrFormatByteSizeW(Int64 qdw, IntPtr pszBuf, Int32 uiBufSize);

        /// <summary>
        /// Same buffer contract as StrFormatByteSizeW, but the size is always expressed in
        /// kilobytes.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling=true)]
        internal static extern IntPtr StrFormatKBSizeW(Int64 qdw, IntPtr pszBuf, Int32 uiBufSize);

        #region Struct and enum fur SHFileopperation
        /// <summary>
        /// The sequential Unicode layout mirrors the wide-character shell structure. pFrom and pTo
        /// hold path lists in which each path ends with a null character and the list ends with one
        /// more. String marshaling adds only one terminator, so callers have to append "\0"
        /// themselves.
        /// </summary>
        [Serializable]
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct SHFILEOPSTRUCT
        {
            /// <summary>
            /// Owner window for progress and confirmation dialogs; IntPtr.Zero shows them unowned.
            /// </summary>
            public IntPtr hwnd;
            public FileOperationFunction wFunc;
            public string pFrom;
            public string pTo;
            public FileOperationFlags fFlags;
            /// <summary>
            /// Written back by the shell when the user cancels part of the operation; it reaches
            /// the caller because SHFileOperation takes the struct by ref.
            /// </summary>
            public bool fAnyOperationsAborted;
            /// <summary>
            /// Filled only when fFlags contains WANTMAPPINGHANDLE, and then it has to be released
            /// by the caller.
            /// </summary>
            public IntPtr hNameMappings;
            /// <summary>
            /// Read only when fFlags contains SIMPLEPROGRESS.
            /// </summary>
            public string lpszProgressTitle;
        }

        /// <summary>
        /// Goes into wFunc. With DELETE, adding ALLOWUNDO to fFlags sends files to the Recycle Bin
        /// instead of removing them.
        /// </summary>
        [Serializable]
        internal enum FileOperationFunction
        {
            MOVE = 1,
            COPY = 2,
            DELETE = 3,
            RENAME = 4
        }

        /// <summary>
        /// Flags combine with OR: SILENT | NOCONFIRMATION | ALLOWUNDO is 4 + 16 + 64 = 84, which
        /// gives a quiet, undoable operation.
        /// </summary>
        [Serializable]
        [Flags]
        internal enum FileOperationFlags
        {
            /// <summary>
            /// pTo then lists one destination for each source entry in pFrom, instead of a single
            /// target folder.
            /// </summary>
            MULTIDESTFILES = 1,
            CONFIRMMOUSE = 2,
            SILENT = 4,
            /// <summary>
            /// When the target name already exists, the shell gives the copied or moved item a new
            /// name instead of overwriting it.
            /// </summary>
            RENAMEONCOLLISION = 8,
            NOCONFIRMATION = 16,
            WANTMAPPINGHANDLE = 32,
            ALLOWUNDO = 64,
            FILESONLY = 128,
            SIMPLEPROGRESS = 256,
            NOCONFIRMMKDIR = 512,
        }
        #endregion //Struct and enum fur SHFileopperation

        /// <summary>
        /// Returns 0 on success. Because the struct is passed by ref, fAnyOperationsAborted should
        /// be read afterwards, since a user cancel can still end with a zero result.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        internal static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        #region AssocQueryString und dazugehörige Enums
        /// <summary>
        /// Returns an HRESULT, where 0 means success. pcchOut carries the capacity of pszOut in
        /// characters on input and the length written on output, and a null pszOut returns the
        /// required length. pszAssoc is an extension such as .txt and pszExtra a verb such as open,
        /// or null.
        /// </summary>
        [DllImport("Shlwapi.dll",CharSet=CharSet.Unicode, SetLastError=true)]
        internal static extern UInt32 AssocQueryString(AssocF flags, AssocStr str, string pszAssoc, 
            string pszExtra, [Out] StringBuilder pszOut, ref UInt32 pcchOut);

        // https://msdn.microsoft.com/de-de/library/windows/desktop/bb759772(v=vs.85).aspx

        [Flags]
        internal enum AssocF: uint
        {
            /// <summary>
            /// Backed by uint to match the native flags parameter. INIT_BYEXENAME and
            /// OPEN_BYEXENAME share the value 2, so either name sets the same bit and ToString
            /// shows only one of them.
            /// </summary>
            ASSOCF_NONE = 0x00000000,
            ASSOCF_INIT_NOREMAPCLSID = 0x00000001,
            ASSOCF_INIT_BYEXENAME = 0x00000002,
            ASSOCF_OPEN_BYEXENAME = 0x00000002,
            ASSOCF_INIT_DEFAULTTOSTAR = 0x00000004,
            ASSOCF_INIT_DEFAULTTOFOLDER = 0x00000008,
            ASSOCF_NOUSERSETTINGS = 0x00000010,
            /// <summary>
            /// With this bit, a pszOut that is too small makes AssocQueryString fail rather than
            /// return a cut-off string.
            /// </summary>
            ASSOCF_NOTRUNCATE = 0x00000020,
            ASSOCF_VERIFY = 0x00000040,
            ASSOCF_REMAPRUNDLL = 0x00000080,
            ASSOCF_NOFIXUPS = 0x00000100,
            ASSOCF_IGNOREBASECLASS = 0x00000200,
            ASSOCF_INIT_IGNOREUNKNOWN = 0x00000400,
            ASSOCF_INIT_FIXED_PROGID = 0x00000800,
            ASSOCF_IS_PROTOCOL = 0x00001000,
            ASSOCF_INIT_FOR_FILE = 0x00002000
        }

        /// <summary>
        /// Values follow position from COMMAND = 1: EXECUTABLE is 2, FRIENDLYAPPNAME 4, PROGID 20
        /// and MAX 24. Any reordering or insertion changes what the native call is asked for.
        /// </summary>
        internal enum AssocStr
        {
            ASSOCSTR_COMMAND = 1,
            /// <summary>
            /// Asks for the path of the program registered to open the association given in
            /// pszAssoc.
            /// </summary>
            ASSOCSTR_EXECUTABLE,
            ASSOCSTR_FRIENDLYDOCNAME,
            ASSOCSTR_FRIENDLYAPPNAME,
            ASSOCSTR_NOOPEN,
            ASSOCSTR_SHELLNEWVALUE,
            ASSOCSTR_DDECOMMAND,
            ASSOCSTR_DDEIFEXEC,
            ASSOCSTR_DDEAPPLICATION,
            ASSOCSTR_DDETOPIC,
            ASSOCSTR_INFOTIP,
            ASSOCSTR_QUICKTIP,
            ASSOCSTR_TILEINFO,
            ASSOCSTR_CONTENTTYPE,
            ASSOCSTR_DEFAULTICON,
            ASSOCSTR_SHELLEXTENSION,
            ASSOCSTR_DROPTARGET,
            ASSOCSTR_DELEGATEEXECUTE,
            ASSOCSTR_SUPPORTED_URI_PROTOCOLS,
            ASSOCSTR_PROGID,
            ASSOCSTR_APPID,
            ASSOCSTR_APPPUBLISHER,
            ASSOCSTR_APPICONREFERENCE,
            /// <summary>
            /// Marks the end of the range and is not a string that can be queried.
            /// </summary>
            ASSOCSTR_MAX
        }
        #endregion //AssocQueryString und dazugehörige Enums

        #region Verbindung
        /// <summary>
        /// The caller allocates lprasentryname as an array of entry-name structs whose first size
        /// field is set, and passes its size in bytes in lpcb. Returns 0 on success. If the buffer
        /// is too small it returns ERROR_BUFFER_TOO_SMALL and writes the needed byte count into
        /// lpcb, so callers allocate again and repeat.
        /// </summary>
        [DllImport("RasApi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RasEnumEntries(
            IntPtr reserved,      // reserved, must be NULL
            IntPtr lpszPhonebook, // pointer to full path and file name of phone-book file
            IntPtr lprasentryname,    // buffer to receive entry names
            ref int lpcb,         // size in bytes of buffer
            out int lpcEntries);    // number of entries written to buffer        

        /// <summary>
        /// lpszConnectoid names the phone-book entry to dial. The result is 0 on success and
        /// otherwise an error code, and the connection number written to lpdwConnection is what
        /// InternetHangUp later takes.
        /// </summary>
        [DllImport("WinINet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint InternetDial(
           IntPtr hwndParent, string lpszConnectoid, uint dwFlags, out uint lpdwConnection, uint dwReserved);
        // hwndParent: Das aufrufende Fenster, dw_Flags: z.B. INTERNET_DIAL_UNATTENDED
        // lpdwConnection enthält den Handle auf die erzeugte Verbindung, dwReserved = 0;

        [DllImport("WinINet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern uint InternetHangUp(uint dwConnection, uint dwReserved);

        /// <summary>
        /// Result of RasEnumEntries when lpcb is too small; the same code also has its own text in
        /// GetDFUEErrorMessage.
        /// </summary>
        internal const int ERROR_BUFFER_TOO_SMALL = 603;
        /// <summary>
        /// 0x8000; dials without showing any user interface, so the call can run with no one at the
        /// screen.
        /// </summary>
        internal const uint INTERNET_DIAL_UNATTENDED = 32768;
        #endregion //Verbindung

        #region OS-Version
        /// <summary>
        /// 0, 6 and 9 match the native codes for x86, IA64 and x64. None (-1) can never come from
        /// casting the ushort ProcessorArchitecture field, because 0xFFFF cast to this int-backed
        /// enum becomes 65535, so only managed code can set None.
        /// </summary>
        internal enum InternProcessorArchitecture
        {
            None = -1,
            Intel = 0,
            IA64 = 6,
            AMD64 = 9
        }

        /// <summary>
        /// Same field order as SystemInfoNative, but every member is a 32-bit uint, with the first
        /// two 16-bit words read together as dwOemId.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            public uint dwOemId;
            public uint dwPageSize;
            public uint lpMinimumApplicationAddress;
            public uint lpMaximumApplicationAddress;
            public uint dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public uint dwProcessorLevel;
            public uint dwProcessorRevision;
        }

        /// <summary>
        /// Fills the struct with the machine's real architecture even in a 32-bit process running
        /// under WOW64. There is no return value and no failure case.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SystemInfoNative lpSystemInfo);

        // Verwendet von GetNativeSystemInfo, um den Status der verschiedenen physikalischen Architekturen des Prozessors zu speichern.
        internal struct SystemInfoNative
        {
            /// <summary>
            /// Together with Reserved this occupies the first 32 bits. Cast it to
            /// InternProcessorArchitecture to compare with the known codes.
            /// </summary>
            internal ushort ProcessorArchitecture;
            internal ushort Reserved;
            internal uint PageSize;
            /// <summary>
            /// IntPtr fields are 4 bytes in a 32-bit process and 8 in a 64-bit one, so the managed
            /// layout follows the native struct in both.
            /// </summary>
            internal IntPtr MinimumApplicationAddress;
            internal IntPtr MaximumApplicationAddress;
            internal IntPtr ActiveProcessorMask;
            /// <summary>
            /// Count of logical processors as seen by this call.
            /// </summary>
            internal uint NumberOfProcessors;
            internal uint ProcessorType;
            internal uint AllocationGranularity;
            internal ushort ProcessorLevel;
            internal ushort ProcessorRevision;
        }
        #endregion //OS-Version

        #region Explorer Teardown restarten
        /// <summary>
        /// CharSet.Ansi is required because export names are stored as narrow strings and the
        /// function has no wide variant. Returns IntPtr.Zero when the export is not found, and a
        /// found pointer can be wrapped with Marshal.GetDelegateForFunctionPointer.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Lowers the module's reference count by one; call it once for each LoadLibrary or
        /// counting GetModuleHandleEx that succeeded.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Returns IntPtr.Zero on failure. Without SetLastError, Marshal.GetLastWin32Error does not
        /// carry this call's error code.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// Finds an already loaded module without loading it. With yDWFlags 0 the reference count
        /// is raised, so the handle written to yHandle must later go to FreeLibrary.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern bool GetModuleHandleEx(
            [MarshalAs(UnmanagedType.U4)] uint yDWFlags,
            string yModuleName,
            ref IntPtr yHandle);
        #endregion //Explorer Teardown restarten

        #region VerzeichnisSystemFehler (SetErrorMode)
        /// <summary>
        /// Applies to the whole process and returns the previous mode. The usual pattern is to keep
        /// that value, access the drive, then pass the old value back so other code sees the
        /// original behaviour.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern ErrorModes SetErrorMode(ErrorModes uMode);

        [Flags]
        internal enum ErrorModes : uint
        {
            /// <summary>
            /// Zero leaves the system to show all of its error dialogs.
            /// </summary>
            SYSTEM_DEFAULT = 0x0,
            /// <summary>
            /// Suppresses critical-error dialogs, such as a prompt for an empty removable drive,
            /// and returns the error to the calling code instead.
            /// </summary>
            SEM_FAILCRITICALERRORS = 0x0001,
            SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
            SEM_NOGPFAULTERRORBOX = 0x0002,
            /// <summary>
            /// Suppresses the dialog shown when a file cannot be found during a file open.
            /// </summary>
            SEM_NOOPENFILEERRORBOX = 0x8000
        }
        #endregion //VerzeichnisSystemFehler (SetErrorMode)

        #region NetServerGetInfo, NetApiBufferFree (Netapi32.dll)
        /// <summary>
        /// The buffer is taken as an IntPtr, the same type NetServerGetInfo and NetServerEnum
        /// return it as, so the pointer passes through unchanged in 32- and 64-bit processes.
        /// </summary>
        [DllImport("netapi32.dll")]
        internal static extern uint NetApiBufferFree(
            IntPtr buffer);

        /// <summary>
        /// Used only as a namespace for constants that are compared with the uint results of the
        /// Net API functions above and below; an instance carries no data.
        /// </summary>
        internal struct NET_API_STATUS
        {
            /// <summary>
            /// Success value for NetServerGetInfo, NetServerEnum and NetApiBufferFree.
            /// </summary>
            public const uint NERR_Success = 0;
            /// <summary>
            /// From NetServerEnum it means entriesread is smaller than totalentries. The buffer
            /// still holds entries and still has to be freed.
            /// </summary>
            public const uint ERROR_MORE_DATA = 234;
            public const uint ERROR_NO_BROWSER_SERVERS_FOUND = 6118;
            public const uint ERROR_INVALID_LEVEL = 124;
            public const uint ERROR_ACCESS_DENIED = 5;
            public const uint ERROR_INVALID_PARAMETER = 87;
            public const uint ERROR_NOT_ENOUGH_MEMORY = 8;
            public const uint ERROR_NETWORK_BUSY = 54;
            public const uint ERROR_BAD_NETPATH = 53;
            public const uint ERROR_INVALID_COMPUTERNAME = 2351;
        }

        /// <summary>
        /// Values that appear in sv101_platform_id and sv102_platform_id; 500 marks an NT-family
        /// system.
        /// </summary>
        internal struct PLATTFORM_IDs
        {
            public const uint PLATFORM_ID_DOS = 300;
            public const uint PLATFORM_ID_OS2 = 400;
            public const uint PLATFORM_ID_NT = 500;
            public const uint PLATFORM_ID_OSF = 600;
            public const uint PLATFORM_ID_VMS = 700;
        }

        internal struct PREF_LENGTH
        {
            /// <summary>
            /// Passed as prefmaxlen, -1 lets the API allocate as much buffer as the full result
            /// needs.
            /// </summary>
            public const int MAX_PREFERRED_LENGTH = -1;
        }

        /// <summary>
        /// Bits in sv101_type and sv102_type, also used as the servertype filter. Test them with a
        /// mask: for 0x9003 (WORKSTATION | SERVER | NT | SERVER_NT), 0x9003 &amp; SV_TYPE_SQLSERVER
        /// is 0, so that machine is not flagged as an SQL server.
        /// </summary>
        internal struct SV_101_TYPES
        {
            public const uint SV_TYPE_WORKSTATION = 0x00000001;
            public const uint SV_TYPE_SERVER = 0x00000002;
            public const uint SV_TYPE_SQLSERVER = 0x00000004;
            public const uint SV_TYPE_DOMAIN_CTRL = 0x00000008;
            public const uint SV_TYPE_DOMAIN_BAKCTRL = 0x00000010;
            public const uint SV_TYPE_TIME_SOURCE = 0x00000020;
            public const uint SV_TYPE_AFP = 0x00000040;
            public const uint SV_TYPE_NOVELL = 0x00000080;
            public const uint SV_TYPE_DOMAIN_MEMBER = 0x00000100;
            public const uint SV_TYPE_PRINTQ_SERVER = 0x00000200;
            public const uint SV_TYPE_DIALIN_SERVER = 0x00000400;
            public const uint SV_TYPE_XENIX_SERVER = 0x00000800;
            /// <summary>
            /// Shares bit 0x800 with SV_TYPE_XENIX_SERVER, so a set bit cannot tell the two names
            /// apart.
            /// </summary>
            public const uint SV_TYPE_SERVER_UNIX = 0x00000800;
            public const uint SV_TYPE_NT = 0x00001000;
            public const uint SV_TYPE_WFW = 0x00002000;
            public const uint SV_TYPE_SERVER_MFPN = 0x00004000;
            public const uint SV_TYPE_SERVER_NT = 0x00008000;
            public const uint SV_TYPE_POTENTIAL_BROWSER = 0x00010000;
            public const uint SV_TYPE_BACKUP_BROWSER = 0x00020000;
            public const uint SV_TYPE_MASTER_BROWSER = 0x00040000;
            public const uint SV_TYPE_DOMAIN_MASTER = 0x00080000;
            public const uint SV_TYPE_SERVER_OSF = 0x00100000;
            public const uint SV_TYPE_SERVER_VMS = 0x00200000;
            public const uint SV_TYPE_WINDOWS = 0x00400000;
            public const uint SV_TYPE_DFS = 0x00800000;
            public const uint SV_TYPE_CLUSTER_NT = 0x01000000;
            public const uint SV_TYPE_TERMINALSERVER = 0x02000000;
            public const uint SV_TYPE_CLUSTER_VS_NT = 0x04000000;
            public const uint SV_TYPE_DCE = 0x10000000;
            public const uint SV_TYPE_ALTERNATE_XPORT = 0x20000000;
            public const uint SV_TYPE_LOCAL_LIST_ONLY = 0x40000000;
            /// <summary>
            /// Used as the servertype filter, this lists domains instead of servers.
            /// </summary>
            public const uint SV_TYPE_DOMAIN_ENUM = 0x80000000;
            /// <summary>
            /// All bits set, so every server type passes the filter.
            /// </summary>
            public const uint SV_TYPE_ALL = 0xFFFFFFFF;
        }

        /// <summary>
        /// Laid out to match the level-101 record. Read each entry with Marshal.PtrToStructure and
        /// step to the next at the pointer plus Marshal.SizeOf. Read all entries before
        /// NetApiBufferFree releases the buffer they live in.
        /// </summary>
        internal struct SERVER_INFO_101
        {
            [MarshalAs(UnmanagedType.U4)]
            public uint sv101_platform_id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv101_name;
            [MarshalAs(UnmanagedType.U4)]
            public uint sv101_version_major;
            [MarshalAs(UnmanagedType.U4)]
            public uint sv101_version_minor;
            [MarshalAs(UnmanagedType.U4)]
            public uint sv101_type;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv101_comment;
        }

        /// <summary>
        /// The first six fields have the same order and types as SERVER_INFO_101, so the start of a
        /// level-102 record can also be read as a level-101 record.
        /// </summary>
        internal struct SERVER_INFO_102
        {
            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_platform_id;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv102_name;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_version_major;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_version_minor;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_type;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv102_comment;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_users;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_disc;

            /// <summary>
            /// Marshaled as a 4-byte Windows BOOL, matching the native field width.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool sv102_hidden;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_announce;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_anndelta;

            [MarshalAs(UnmanagedType.U4)]
            public uint sv102_licenses;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string sv102_userpath;
        }

        /// <summary>
        /// servername null means the local computer, and level 101 or 102 selects the struct layout
        /// written to bufptr. After success, bufptr has to be released with NetApiBufferFree.
        /// </summary>
        [DllImport("netapi32.dll")]
        internal static extern uint NetServerGetInfo(
            [MarshalAs(UnmanagedType.LPWStr)] string servername,
            [MarshalAs(UnmanagedType.U4)] uint level,
            ref IntPtr bufptr);

        /// <summary>
        /// Returns a NET_API_STATUS value. entriesread tells how many records bufptr holds and
        /// totalentries how many exist, and the buffer is released with NetApiBufferFree
        /// afterwards.
        /// </summary>
        [DllImport("netapi32.dll")]
        internal static extern uint NetServerEnum(
            [MarshalAs(UnmanagedType.LPWStr)] string servername,      // fest auf NULL setzen!
            [MarshalAs(UnmanagedType.U4)] uint level,                 // muss hier 101 oder 102 sein
            ref IntPtr bufptr,
            int prefmaxlen,                                           // fest auf -1 setzen!
            ref uint entriesread,
            ref uint totalentries,
            [MarshalAs(UnmanagedType.U4)] uint servertype,            // SV_101_TYPES.SV_TYPE_ALL
            [MarshalAs(UnmanagedType.LPWStr)] string domain,          // fest auf NULL setzen!
            IntPtr resume_handle);                                    // fest auf NULL setzen!
        #endregion //NetServerGetInfo, NetApiBufferFree (Netapi32.dll)


        #region WTSQuerySessionInformation (wtsapi32.dll)
        /// <summary>
        /// hServer IntPtr.Zero addresses the local server, and WTS_CURRENT_SESSION the caller's own
        /// session. ppBuffer is allocated by the system and has to go to WTSFreeMemory. With no
        /// CharSet the narrow entry point is bound, so string results are 8-bit strings whose byte
        /// count, terminator included, comes back in pBytesReturned.
        /// </summary>
        [DllImport("Wtsapi32.dll")]
        internal static extern bool WTSQuerySessionInformation(IntPtr hServer,
            int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

        /// <summary>
        /// Returns 0xFFFFFFFF, which is -1 as int, while no session is attached to the console.
        /// That equals WTS_CURRENT_SESSION, so test for it before passing the value on as a session
        /// id.
        /// </summary>
        [DllImport("Kernel32.dll")]
        internal static extern int WTSGetActiveConsoleSessionId();

        /// <summary>
        /// ExactSpelling is set because this function exists under one name only, with no narrow or
        /// wide variant.
        /// </summary>
        [DllImport("wtsapi32.dll", ExactSpelling = true)]
        internal static extern void WTSFreeMemory(IntPtr memory);

        /// <summary>
        /// Session id for the session of the calling process.
        /// </summary>
        internal const int WTS_CURRENT_SESSION = -1;
        #endregion //WTSQuerySessionInformation (wtsapi32.dll)

        // Enums

        public enum WTS_INFO_CLASS
        {
            /// <summary>
            /// Declared public, but nested inside an internal class, so it is visible only within
            /// this assembly. Classes such as WTSUserName (5) and WTSDomainName (7) return strings,
            /// while WTSConnectState returns a numeric state.
            /// </summary>
            WTSInitialProgram = 0,
            WTSApplicationName = 1,
            WTSWorkingDirectory = 2,
            WTSOEMId = 3,
            WTSSessionId = 4,
            WTSUserName = 5,
            WTSWinStationName = 6,
            WTSDomainName = 7,
            WTSConnectState = 8,
            WTSClientBuildNumber = 9,
            WTSClientName = 10,
            WTSClientDirectory = 11,
            WTSClientProductId = 12,
            WTSClientHardwareId = 13,
            WTSClientAddress = 14,
            WTSClientDisplay = 15,
            WTSClientProtocolType = 16
        }

        #region Anonyme Funktion, welche den verursachenden Prozess für ein Schreiboberfläche von MS liefert
        /// <summary>
        /// Values run from 0 to 5, and RmCritical stands apart at 1000.
        /// </summary>
        internal enum RM_APP_TYPE
        {
            RmUnknownApp = 0,
            RmMainWindow = 1,
            RmOtherWindow = 2,
            RmService = 3,
            RmExplorer = 4,
            RmConsole = 5,
            RmCritical = 1000
        }

        /// <summary>
        /// A process id alone can be reused after the process exits, so the start time is added to
        /// pin down one specific process.
        /// </summary>
        internal struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        /// <summary>
        /// CharSet.Unicode makes each ByValTStr an inline array of 2-byte characters, so the two
        /// name fields take 512 and 128 bytes inside the struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;

            /// <summary>
            /// CCH_RM_MAX_APP_NAME + 1 is 256 characters, leaving room for the terminating null.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_APP_NAME + 1)]
            public string strAppName;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = CCH_RM_MAX_SVC_NAME + 1)]
            public string strServiceShortName;

            public RM_APP_TYPE ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bRestartable;
        }

        /// <summary>
        /// Each value is a separate bit and they can combine: 1 | 4 = 5 means permission denied
        /// together with a critical process. The enum is not marked Flags, so such a mix prints as
        /// 5.
        /// </summary>
        internal enum RM_REBOOT_REASON
        {
            RmRebootReasonNone = 0,
            RmRebootReasonPermissionDenied = 1,
            RmRebootReasonSessionMismatch = 2,
            RmRebootReasonCriticalProcess = 4,
            RmRebootReasonCriticalService = 8,
            RmRebootReasonDetectedSelf = 16
        }

        /// <summary>
        /// Result of RmGetList when the array passed is null or too short. It has the same value,
        /// 234, as NET_API_STATUS.ERROR_MORE_DATA.
        /// </summary>
        private const int MORE_DATA = 234;
        /// <summary>
        /// Integer form of RM_REBOOT_REASON.RmRebootReasonNone.
        /// </summary>
        internal const int RmRebootReasonNone = 0;

        /// <summary>
        /// Each count must match the length of its array, and a count of 0 goes with a null array.
        /// Files should be given as full paths.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        internal static extern int RmRegisterResources(uint pSessionHandle,
            UInt32 nFiles, string[] rgsFilenames,
            UInt32 nApplications, [In] RM_UNIQUE_PROCESS[] rgApplications,
            UInt32 nServices, string[] rgsServiceNames);

        /// <summary>
        /// Opens a session that must be closed with RmEndSession. Sessions are a limited per-user
        /// resource, which is why GetProcessesLockingFile ends each one in a finally block.
        /// </summary>
        [DllImport("rstrtmgr.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        /// <summary>
        /// Releases the session and every resource registered in it.
        /// </summary>
        [DllImport("rstrtmgr.dll", SetLastError = true)]
        internal static extern int RmEndSession(uint pSessionHandle);

        /// <summary>
        /// pnProcInfo carries the array capacity on input and the number of entries written on
        /// output, while pnProcInfoNeeded gets the full count. Because rgAffectedApps is [In, Out],
        /// the entries written are copied back into the managed array.
        /// </summary>
        [DllImport("rstrtmgr.dll", SetLastError = true)]
        internal static extern int RmGetList(uint dwSessionHandle,
            out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps,
            ref RM_REBOOT_REASON lpdwRebootReasons);

        /// <summary>
        /// Name limits in characters, without the terminating null.
        /// </summary>
        internal const int CCH_RM_MAX_APP_NAME = 255;
        internal const int CCH_RM_MAX_SVC_NAME = 63;
        internal const int RM_SUCCESS = 0;
        /// <summary>
        /// This and the following codes are results of the Rm functions, turned into names by
        /// RMErrorCode.
        /// </summary>
        internal const int RM_ERROR_SEM_TIMEOUT = 121;

        internal const int RM_ERROR_BAD_ARGUMENTS = 160;
        internal const int RM_ERROR_WRITE_FAULT = 29;
        internal const int RM_ERROR_OUTOFMEMORY = 14;
        internal const int RM_ERROR_INVALID_HANDLE = 6; // Invalid handle
        /// <summary>
        /// Bounds the retries in EnumerateProcesses. Calls with counter 0 to 19 may recurse, so the
        /// call at 20 that still gets MORE_DATA throws, which allows 21 calls in total.
        /// </summary>
        const int MAX_STACK_COUNT = 20;

        /// <summary>
        /// Maps a dial result to German text. Because the code is a uint, no negative value can
        /// arrive. It covers 0, 31 and most codes from 600 to 800. Gaps such as 745–750, 759, 762,
        /// 766, 779, 781, 782, 786, 787, 790 and 798 fall to the default text.
        /// </summary>
        internal static string GetDFUEErrorMessage(uint yErrorCode)
        {
            switch (yErrorCode)
            {
                // A zero result reports success, so the return value of a dial attempt can be
                // passed in directly, whatever it is.
                case 0: return "Verbindung erfolgreich hergestellt.";
                case 31: return "Ein an das System angeschlossenes Gerät funktioniert nicht.";
                case 600: return "Es wird noch ein Vorgang ausgeführt.";
                case 601: return "Die Zugriffsnummer für diesen Anschluss ist ungültig.";
                case 602: return "Der Anschluss ist bereits geöffnet.";
                // Same code as ERROR_BUFFER_TOO_SMALL.
                case 603: return "Der Puffer des Anrufers ist zu klein.";
                case 604: return "Es wurden falsche Informationen angegeben.";
                case 605: return "Die Anschlusseinstellungen können nicht festgelegt werden.";
                case 606: return "Am Anschluss wurde keine Hardware angeschlossen.";
                case 607: return "Das Ereignis ist unzulässig.";
                case 608: return "Das Gerät ist nicht vorhanden.";
                case 609: return "Der Geräte-Typ existiert nicht.";
                case 610: return "Der Puffer ist ungültig.";
                case 611: return "Die Route ist nicht verfügbar.";
                case 612: return "Die Route wurde nicht zugeordnet.";
                case 613: return "Eine ungültige Komprimierung wurde angegeben.";
                case 614: return "Es sind keine Puffer mehr vorhanden.";
                case 615: return "Der Anschluss wurde nicht gefunden.";
                case 616: return "Die asynchrone Anforderung wird noch bearbeitet.";
                case 617: return "Der Anschluss bzw. das Gerät wurde bereits getrennt.";
                case 618: return "Der Anschluss ist nicht geöffnet.";
                case 619: return "Der Anschluss ist nicht verbunden.";
                case 620: return "Es gibt keine Endpunkte.";
                case 621: return "Die Telefonbuchdatei konnte nicht geöffnet werden.";
                case 622: return "Die Telefonbuchdatei konnte nicht geladen werden.";
                case 623: return "Der Telefonbucheintrag konnte nicht gefunden werden.";
                case 624: return "Die Telefonbuchdatei konnte nicht geschrieben werden.";
                case 625: return "Es befinden sich ungültige Informationen in der Telefonbuchdatei.";
                case 626: return "Die Zeichenkette konnte nicht geladen werden.";
                case 627: return "Der Schlüssel konnte nicht gefunden werden.";
                case 628: return "Der Anschluss war nicht verbunden.";
                case 629: return "Der Anschluss wurde vom Remote-Computer getrennt.";
                case 630: return "Der Anschluss wurde aufgrund eines Hardwarefehlers getrennt.";
                case 631: return "Der Anschluss wurde vom Benutzer getrennt.";
                case 632: return "Die Größe der Struktur ist falsch.";
                case 633: return "Der Anschluss wird bereits benutzt oder ist nicht für RAS als Client-Anschluss konfiguriert.";
                case 634: return "Der Computer kann nicht im Remote-Netzwerk registriert werden.";
                case 635: return "Ein unbekannter Fehler ist aufgetreten.";
                case 636: return "Es wurde ein falsches Gerät am Anschluss angeschlossen.";
                case 637: return "Die Zeichenkette konnte nicht umgewandelt werden.";
                case 638: return "Die Anfrage hat die zugelassene Zeit überschritten.";
                case 639: return "Es ist kein asynchrones Netz verfügbar.";
                case 640: return "Es ist ein NetBios-Fehler aufgetreten.";
                case 641: return "Der Server konnte zur Unterstützung des Clients keine NetBios-Ressourcen bereit stellen.";
                case 642: return "Einer der NetBios-Namen ist bereits im Remote-Netzwerk registriert.";
                case 643: return "Ein Netzwerkadapter im Server ist ausgefallen.";
                case 644: return "Es können keine Netzwerknachrichten empfangen werden.";
                case 645: return "Es wurde ein interner Echtheitsbestätigungsfehler festgestellt.";
                case 646: return "Zu diesem Zeitpunkt ist dem Benutzerkonto ein Anmelden untersagt.";
                case 647: return "Das Benutzerkonto ist deaktiviert.";
                case 648: return "Das Kennwort ist abgelaufen.";
                case 649: return "Das Benutzerkonto hat keine Remote-Zugriffsberechtigungen.";
                case 650: return "Der RAS-Server reagiert nicht.";
                case 651: return "Das Modem bzw. ein anderes Verbindungsgerät hat einen Fehler gemeldet.";
                case 652: return "Es wurde eine unbearbeitete Reaktion vom Gerät festgestellt.";
                case 653: return "Ein vom Modem benötigtes Makro konnte nicht in der INF-Datei im Abschnitt für dieses Gerät gefunden werden.";
                case 654: return "Ein Befehl oder eine Reaktion in der INF-Datei im Abschnitt für dieses Gerät verweist auf ein nicht definiertes Makro.";
                case 655: return "Das Makro konnte nicht in der INF-Datei im Abschnitt für dieses Gerät gefunden werden.";
                case 656: return "Das Makro in der INF-Datei im Abschnitt für dieses Gerät verweist auf ein nicht definiertes Makro.";
                case 657: return "Die INF-Datei für dieses Gerät kann nicht geöffnet werden.";
                case 658: return "Der Gerätename in der INF-Datei ist zu lang.";
                case 659: return "Die INI-Datei für dieses Medium verweist auf ein unbekanntes Gerät.";
                case 660: return "Die INF-Datei für das Gerät enthält für diesen Befehl keine Geräte-Antworten";
                case 661: return "In der INF-Datei fehlt ein Befehl für das Gerät.";
                case 662: return "Es wurde ein Versuch registriert, ein für das Gerät  in der INF-Datei nicht aufgeführtes Makro zu benutzen.";
                case 663: return "Die INI-Datei für dieses Medium verweist auf einen unbekannten Geräte-Typ.";
                case 664: return "Der Speicher kann nicht belegt werden.";
                case 665: return "Der Anschluss ist nicht für RAS konfiguriert.";
                case 666: return "Das Modem bzw. ein anderes Verbindungsgerät funktioniert nicht.";
                case 667: return "Die INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 668: return "Die Verbindung ist verloren gegangen.";
                case 669: return "Ein ungültiger Verwendungsparameter in der INI-Datei für dieses Medium wurde festgestellt.";
                case 670: return "Der Abschnittsname in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 671: return "Der Geräte-Typ in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 672: return "Der Geräte-Name in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 673: return "Die Verwendung in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 674: return "Die maximale Anschluss-Baudrate in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 675: return "Die maximale Träger-Baudrate in der INI-Datei für dieses Medium kann nicht gelesen werden.";
                case 676: return "Die Leitung ist besetzt.";
                case 677: return "Eine Person hat anstatt eines Modems geantwortet.";
                case 678: return "Keine Antwort.";
                case 679: return "Das Trägersignal konnte nicht ermittelt werden.";
                case 680: return "Kein Freizeichen.";
                case 681: return "Das Gerät meldet einen allgemeinen Fehler.";
                // From here, several codes (682–690, 693–697, 703–706) return the constant's name
                // instead of a German sentence, so callers get an identifier, not a readable
                // message.
                case 682: return "ERROR_WRITING_SECTIONNAME";
                case 683: return "ERROR_WRITING_DEVICETYPE";
                case 684: return "ERROR_WRITING_DEVICENAME";
                case 685: return "ERROR_WRITING_MAXCONNECTBPS";
                case 686: return "ERROR_WRITING_MAXCARRIERBPS";
                case 687: return "ERROR_WRITING_USAGE";
                case 688: return "ERROR_WRITING_DEFAULTOFF";
                case 689: return "ERROR_READING_DEFAULTOFF";
                case 690: return "ERROR_EMPTY_INI_FILE";
                case 691: return "Der Zugriff wurde verweigert, da der Benutzername und / oder das Kennwort für die Domäne ungültig ist bzw. sind.";
                case 692: return "Es wurde ein Hardware-Fehler im Anschluss oder im angeschlossenen Gerät festgestellt.";
                case 693: return "ERROR_NOT_BINARY_MACRO";
                case 694: return "ERROR_DCB_NOT_FOUND";
                case 695: return "ERROR_STATE_MACHINES_NOT_STARTED";
                case 696: return "ERROR_STATE_MACHINES_ALREADY_STARTED";
                case 697: return "ERROR_PARTIAL_RESPONSE_LOOPING";
                case 698: return "Ein Reaktionsschlüssel in der INF-Datei für das Gerät ist nicht im erwarteten Format.";
                case 699: return "Durch die Reaktion des Geräts wurde ein Pufferüberlauf verursacht.";
                case 700: return "Der expandierte Befehl in der INF-Datei für das Gerät ist zu lang.";
                case 701: return "Das Gerät hat auf eine vom seriellen Treiber nicht unterstütze Baudrate umgeschaltet.";
                case 702: return "Obwohl keine Antwort erwartet wurde hat das Gerät geantwortet.";
                case 703: return "ERROR_INTERACTIVE_MODE";
                case 704: return "ERROR_BAD_CALLBACK_NUMBER";
                case 705: return "ERROR_INVALID_AUTH_STATE";
                case 706: return "ERROR_WRITING_INITBPS";
                case 707: return "X 25 Diagnoseanzeige";
                case 708: return "Das Benutzerkonto ist abgelaufen.";
                case 709: return "Es wurde ein Fehler beim ändern des Kennworts für die Domäne festgestellt.";
                case 710: return "Beim Daten-Austausch mit dem Modem wurden serielle Überlauffehler entdeckt.";
                case 711: return "Initialisierung von RasMan.dll gescheitert. Bitte überprüfen Sie das Ereignisprotokoll.";
                case 712: return "Der Biplex-Anschluss wird initialisiert. Bitte warten Sie einige Sekunden und wählen Sie sich dann erneut ein.";
                case 713: return "Derzeit sind keine aktiven ISDN-Leitungen verfügbar.";
                case 714: return "Derzeit sind keine ISDN-Leitungen verfügbar, um einen Anruf durchzuführen.";
                case 715: return "Wegen einer zu schlechten Telefonleitung sind zu viele Fehler aufgetreten.";
                case 716: return "Die Remote Access IP-Konfiguration kann nicht verwendet werden.";
                case 717: return "Es sind derzeit keine IP-Adressen aus dem statischen Pool von Remote Access IP-Adressen verfügbar.";
                case 718: return "Point-to-Point Protocol (PPP) Zeitüberschreitung.";
                case 719: return "Point-to-Point Protocol (PPP) wurde von Remote-Computer beendet.";
                case 720: return "Keine PPP-Kontrollprotokolle konfiguriert.";
                case 721: return "Remote-PPP-Peer zeigt keine Reaktion.";
                case 722: return "Das Point-to-Point Protocol (PPP) Paket ist ungültig.";
                case 723: return "Die Telefonnummer ist zu lang.";
                case 724: return "Das IPX-Protokoll kann auf dem Anschluss nicht wählen, weil der Computer ein IPX-Router ist.";
                case 725: return "Das IPX-Protokoll kann auf dem Anschluss nicht wählen, weil der IPX-Router nicht installiert ist.";
                case 726: return "Das IPX-Protokoll kann nicht gleichzeitig auf mehr als einem Anschluss zum Wählen verwendet werden.";
                case 727: return "Auf Die Datei TCPCFG.DLL kann nicht zugegriffen werden.";
                case 728: return "Es wurde kein IP-Adapter gefunden, welcher an den RAS-Dienst gebunden ist.";
                case 729: return "SLIP kann nur verwendet werden, wenn das IP-Protokoll installiert ist.";
                case 730: return "Die Computer-Registrierung ist noch nicht abgeschlossen.";
                case 731: return "Das Protokoll ist noch nicht konfiguriert.";
                case 732: return "Die Point-to-Point Protocol (PPP)-Aushandlung arbeitet nicht.";
                case 733: return "Das Point-to-Point Protocol (PPP)-Steuerungsprotokoll für dieses Protokoll ist auf diesem Server nicht verfügbar.";
                case 734: return "Das Point-to-Point Protocol (PPP)-Steuerungsprotokoll ist beendet.";
                case 735: return "Die gewünschte Adresse wurde vom Server abgewiesen.";
                case 736: return "Der Remote-Computer hat das Steuerungsprotokoll abgebrochen.";
                case 737: return "Ein Loopback wurde erkannt.";
                case 738: return "Es wurde keine Adresse durch den Server zugewiesen.";
                case 739: return "Der Remote-Server kann das von Windows verschlüsselte Kennwort nicht verwenden.";
                case 740: return "Die für RAS konfigurierten TAPI-Geräte sind bei ihrer Initialisierung fehlgeschlagen oder wurden nicht korrekt installiert.";
                case 741: return "Der lokale Computer unterstützt keine Verschlüsselung.";
                case 742: return "Der Remote-Server unterstützt keine Verschlüsselung.";
                case 743: return "Der Remote-Server fordert eine Verschlüsselung.";
                case 744: return "Die vom Remote-Server zugewiesene IPX-Netzwerknummer kann nicht verwendet werden. Bitte überprüfen Sie das Ereignisprotokoll.";
                case 751: return "Die Rückrufnummer enthält ein ungültiges Zeichen. Es sind nur folgende Zeichen erlaubt: 0 bis 9, T, P, W, (, ), -, @ und das Leerzeichen.";
                case 752: return "Syntaxfehler beim Bearbeiten eines Skripts.";
                case 753: return "Die Verbindung konnte nicht getrennt werden, weil sie durch den Multiprotokoll-Router erstellt wurde.";
                case 754: return "Das System konnte das Mehrfach-Verbindungsbündel nicht finden.";
                case 755: return "Ein automatisches Wählen kann nicht durchgeführt werden, da eine benutzerdefinierte Wählhilfe für diese Verbindung angegeben wurde.";
                case 756: return "Diese Verbindung wurde bereits gewählt.";
                case 757: return "RAS konnte nicht automatisch gestartet werden. Im Ereignisprotokoll finden Sie weitere Informationen.";
                case 758: return "Die gemeinsame Nutzung der Internet-Verbindung ist für diese Verbindung bereits aktiviert.";
                case 760: return "Beim Aktivieren der Routing-Funktionen ist ein Fehler aufgetreten.";
                case 761: return "Beim Aktivieren der gemeinsamen Nutzung der Internet-Verbindung für diese Verbindung ist ein Fehler aufgetreten.";
                case 763: return "Die gemeinsame Nutzung der Internet-Verbindung kann nicht aktiviert werden. Es existiert mehr als eine LAN-Verbindung als diejenige, die gemeinsam genutzt werden soll.";
                case 764: return "Es ist kein Smartcard-Leser installiert.";
                case 765: return "Die gemeinsame Nutzung der Internet-Verbindung kann nicht aktiviert werden. Eine LAN-Verbindung ist bereits konfiguriert mit der IP-Adresse, die für automatische IP-Adressierung erforderlich ist.";
                case 767: return "Die gemeinsame Nutzung der Internet-Verbindung kann nicht aktiviert werden. Für die als privates Netzwerk ausgewählte LAN-Verbindung ist mehr als eine IP-Adresse konfiguriert. Konfigurieren Sie die LAN-Verbindung erneut mit einer einzigen IP-Adresse, bevor Sie die gemeinsame Nutzung der Internetverbindung aktivieren.";
                case 768: return "Der Verbindungsversuch ist fehlgeschlagen, da die Datenverschlüsselung fehlerhaft war.";
                case 769: return "Das angegebene Ziel ist nicht erreichbar.";
                case 770: return "Der Remote-Computer hat den Verbindungsversuch zurückgewiesen.";
                case 771: return "Der Verbindungsversuch ist fehlgeschlagen, da das Netzwerk überlastet ist.";
                case 772: return "Die Netzwerk-Hardwareausstattung des Remote-Computers ist nicht kompatibel mit dem angeforderten Anruf-Typ.";
                case 773: return "Der Verbindungsversuch ist fehlgeschlagen, da sich die Nummer des Ziels geändert hat.";
                case 774: return "Der Verbindungsversuch ist aufgrund eines temporären Fehlers fehlgeschlagen. Bitte wiederholen Sie den Vorgang.";
                case 775: return "Der Anruf wurde vom Remote-Computer abgewiesen.";
                case 776: return "Der Anruf konnte nicht hergestellt werden, da der Remote-Computer die Funktion \"nicht stören\" aktiviert hat.";
                case 777: return "Der Verbindungsversuch ist fehlgeschlagen, da das Modem oder ein anderes Gerät auf dem Remote-Computer nicht betriebsbereit ist.";
                case 778: return "Die Identität des Servers konnte nicht verifiziert werden.";
                case 780: return "Die verwendete Funktion ist für diese Verbindung ungültig.";
                case 783: return "Die gemeinsame Nutzung der Internet-Verbindung kann nicht aktiviert werden. Die für das private Netzwerk ausgewählte LAN-Verbindung ist nicht vorhanden oder vom Netzwerk getrennt. Bitte stellen Sie sicher, dass der LAN-Adapter eine Netzwerk-Verbindung hergestellt hat, bevor die gemeinsame Nutzung der Internet-Verbindung aktiviert werden kann.";
                case 784: return "Sie können während der Anmeldung nicht über diese Verbindung wählen, da ein gegenüber dem der Smartcard unterschiedlicher Benutzername erforderlich ist. Sie müssen die Verbindung so konfigurieren, dass der Benutzername der Smartcard verwendet wird.";
                case 785: return "Sie können während der Anmeldung nicht über diese Verbindung wählen, da diese nicht für Smartcards konfiguriert ist. Sie müssen die Verbindungseigenschaften entsprechend ändern, falls Sie die Verbindung während der Anmeldung verwenden möchten.";
                case 788: return "Der L2TP-Verbindungsversuch ist fehlgeschlagen, da die Sicherheitsstufe keine kompatiblen Parameter mit dem Remote-Computer aushandeln konnte.";
                case 789: return "Der L2TP-Verbindungsversuch ist fehlgeschlagen, da ein Verarbeitungsfehler während der ersten Sicherheitsaushandlung mit dem Remote-Computer aufgetreten ist.";
                case 791: return "Der L2TP-Verbindungsversuch ist fehlgeschlagen, da keine Sicherheitsrichtlinie für die Verbindung gefunden wurde.";
                case 792: return "Der L2TP-Verbindungsversuch ist fehlgeschlagen, da die Sicherheitsaushandlung das Zeitlimit überschritten hat.";
                case 793: return "Der L2TP-Verbindungsversuch ist fehlgeschlagen, da ein Fehler beim Aushandeln der Sicherheit aufgetreten ist.";
                case 794: return "Das RADIUS-Attribut \"eingerahmtes Protokoll\" ist nicht PPP für diesen Benutzer.";
                case 795: return "Das RADIUS-Attribut \"Tunneltyp\" ist für diesen Benutzer nicht korrekt.";
                case 796: return "Das RADIUS-Attribut \"Diensttyp\" ist weder \"eingerahmt\" noch \"Rückruf (eingerahmt)\" für diesen Benutzer.";
                case 797: return "Es konnte keine Verbindung mit dem Remote-Computer hergestellt werden, da das Modem nicht gefunden wurde oder ausgelastet ist.";
                case 799: return "Die gemeinsame Nutzung der Internet-Verbindung kann aufgrund eines IP Adress-Konflikts im Netzwerk nicht aktiviert werden. Es ist erforderlich, dass der Host mit der IP-Adresse 192.168.0.1 konfiguriert wird. Stellen Sie sicher, dass kein anderer Client im Netzwerk die Adresse 192.168.0.1 verwendet.";
                case 800: return "Die VPN-Verbindung kann nicht hergestellt werden. Der VPN-Server ist eventuell nicht erreichbar, oder die Sicherheitsparameter sind für diese Verbindung nicht korrekt konfiguriert.";
                // Any code not listed above, such as 745 or 801, gets this generic text.
                default: return "Unbekannter Fehler aufgetreten.";
            }
        }

        /// <summary>
        /// Gives the constant name for the known Restart Manager results and formats any other
        /// value as text. For example 5 becomes "ErrorCode: 5". MORE_DATA is not among the cases,
        /// so 234 comes back as "ErrorCode: 234" in EnumerateProcesses' messages.
        /// </summary>
        internal static string RMErrorCode(int yResultCode)
        {
            switch (yResultCode)
            {
                case RM_SUCCESS:
                    return "SUCCESS, NO ERROR";
                case RM_ERROR_BAD_ARGUMENTS:
                    return "RM_ERROR_BAD_ARGUMENTS";
                case RM_ERROR_INVALID_HANDLE:
                    return "RM_ERROR_INVALID_HANDLE";
                case RM_ERROR_OUTOFMEMORY:
                    return "RM_ERROR_OUTOFMEMORY";
                case RM_ERROR_SEM_TIMEOUT:
                    return "RM_ERROR_SEM_TIMEOUT";
                case RM_ERROR_WRITE_FAULT:
                    return "RM_ERROR_WRITE_FAULT";
                default:
                    return string.Format("ErrorCode: {0}", yResultCode);
            }
        }

        // Main code of the restart manager logic.
        internal static List<RM_PROCESS_INFO> GetProcessesLockingFile(string path)
        {
            // A new GUID string gives each call its own session key, so separate calls do not
            // share a session.
            uint handle;
            string key = Guid.NewGuid().ToString();
            int res = RmStartSession(out handle, 0, key);

            // This check sits before the try block because no session exists yet and there is
            // nothing for RmEndSession to close. Win32Exception keeps res as its NativeErrorCode.
            if (res != RM_SUCCESS)
            {
                throw new Win32Exception(res, 
                    "Konnte keine RM-Session starten, konnte daher die File-Locker nicht abfragen, " 
                    + RMErrorCode(res) + "!");
            }

            // Registration, listing and the recursive enumeration all run inside this try, so the
            // session is ended whether they return or throw.
            try
            {
                uint pnProcInfoNeeded;
                // A capacity of 0 with a null array turns the first RmGetList call into a probe
                // that only reports how many entries exist.
                uint pnProcInfo = 0;
                var lpdwRebootReasons = RM_REBOOT_REASON.RmRebootReasonNone;
                // Only this one path is registered, so every process in the result uses this file.
                string[] resources = new string[] { path };

                // No applications or services are registered, only the file, so the zero counts go
                // with null arrays.
                res = RmRegisterResources(handle, (uint)resources.Length, resources, 0, null, 0, null);
                if (res != RM_SUCCESS)
                {
                    throw new Win32Exception(res,
                        "Fehler beim Registrieren der RM-Resource " + path + "," + RMErrorCode(res));
                }

                // If no process uses the file, this returns RM_SUCCESS and the method falls
                // through to the empty list. Otherwise it returns MORE_DATA with the count set:
                // two processes using the file give pnProcInfoNeeded 2 and lead to
                // EnumerateProcesses(2, handle, reasons, 0).
                res = NativeMethods.RmGetList(handle, out pnProcInfoNeeded, ref pnProcInfo, null, ref lpdwRebootReasons);
                if (res == MORE_DATA)
                {
                    // Returning from inside try still runs finally, so the session ends only after
                    // EnumerateProcesses has finished all its RmGetList calls on the same handle.
                    return EnumerateProcesses(pnProcInfoNeeded, handle, lpdwRebootReasons, 0);
                }
                if (res != RM_SUCCESS)
                {
                    throw new Win32Exception(res,
                        "Konnte die lockenden Prozesse nicht auflisten, " + RMErrorCode(res));
                }
            }
            finally
            {
                RmEndSession(handle);
            }

            // Reached only when the probe succeeded, meaning no process uses the file, so callers
            // get an empty list rather than null.
            return new List<RM_PROCESS_INFO>();
        }

        /// <summary>
        /// yStackLimitCounter is the recursion depth, starting at 0 from GetProcessesLockingFile.
        /// Every level uses the same session handle, which the caller closes.
        /// </summary>
        private static List<RM_PROCESS_INFO> EnumerateProcesses(uint yProcInfoNeeded, uint yHandle, 
            RM_REBOOT_REASON yRebootReasons, int yStackLimitCounter)
        {
            // The capacity of 10 is only a starting size; the list grows as entries are added.
            List<RM_PROCESS_INFO> processInfo = new List<RM_PROCESS_INFO>(10);

            // Create an array to store the process results
            RM_PROCESS_INFO[] processInfoArray = new RM_PROCESS_INFO[yProcInfoNeeded + 1];

            // RmGetList is told the capacity is yProcInfoNeeded, even though the array has one
            // element more than that.
            uint pnProcInfo = yProcInfoNeeded;

            uint pnProcInfoNeeded = yProcInfoNeeded;
            // Copied so it can be passed by ref while the parameter keeps the caller's value.
            RM_REBOOT_REASON lpdwRebootReasons = yRebootReasons;

            // Get the list
            int res = RmGetList(yHandle, out pnProcInfoNeeded,
                                ref pnProcInfo, processInfoArray, ref lpdwRebootReasons);

            // MORE_DATA here means the count grew between the previous call and this one, because
            // more processes opened the file meanwhile.
            if (res == MORE_DATA)
            { // Pufferspeicher-Anforderung bei NativeMethods.RmGetList nicht erfüllt worden
                // Keeps the retry chain within MAX_STACK_COUNT levels of recursion.
                if (yStackLimitCounter < MAX_STACK_COUNT)
                {
                    // A retry is useful only when the count changed: asking for 2 and hearing 3
                    // leads to a call with 3 and counter + 1. The retry passes yRebootReasons, the
                    // value this call received, not the one RmGetList just wrote.
                    if (pnProcInfoNeeded != yProcInfoNeeded)
                    {
                        return EnumerateProcesses(pnProcInfoNeeded, yHandle, yRebootReasons, yStackLimitCounter + 1);
                    }
                    else
                    {
                        // MORE_DATA with an unchanged count means a retry would ask for the same
                        // size again, so the method stops. RMErrorCode renders 234 here as
                        // "ErrorCode: 234".
                        throw new Exception("Fehler beim Abfragen der Liste der Prozesse, es wurde mehr "
                            + "Element-Pufferspeicher angefordert, jedoch "
                            + string.Format("die angeforderte Elementanzahl nicht verändert (vorher und jetzt "
                            + "erneut angefordert: {0} Elemente vom Typ RM_PROCESS_INFO) {1}", yProcInfoNeeded, RMErrorCode(res)));
                    }
                }
                else
                {
                    // The message includes how many levels were tried before giving up.
                    throw new Exception(string.Format("Fehler beim Abfragen der Liste der Prozesse, Buffer-Speicheranforderung, "
                        + "rekursiver StackOverflow, bereits {0}-mal versucht! {1}", yStackLimitCounter, RMErrorCode(res)));
                }
            }
            else if (res != RM_SUCCESS)
            {
                // Any other failure keeps its code in the Win32Exception's NativeErrorCode.
                throw new Win32Exception(res,
                    "Fehler beim Abfragen der Liste der Prozesse, RmGetList, " + RMErrorCode(res));
            }
            else
            {
                // On success pnProcInfo holds the number of entries actually written, which can be
                // below the array size if processes closed the file meanwhile. Only those entries
                // are copied, and the remaining slots stay default structs.
                if (pnProcInfo > 0)
                {
                    for (int i = 0; i < pnProcInfo; i++)
                    {
                        processInfo.Add(processInfoArray[i]);
                    }
                }

                // May be empty when every process released the file between the probe and this
                // call.
                return processInfo;
            }
        }
        #endregion Anonyme Funktion, welche den verursachenden Prozess für ein Schreiboberfläche von MS liefert
    }
}
