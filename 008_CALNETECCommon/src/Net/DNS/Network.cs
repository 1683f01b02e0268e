//------------------------------------------------------------
using System;
using System.DirectoryServices;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Net.NetworkInformation;
//------------------------------------------------------------
//------------------------------------------------------------
//------------------------------------------------------------
namespace CALNETEC.Common.Net.DNS
{
    #region Enumerations
    /// <summary>
    /// DNS-Klassen
    /// </summary>
    [Serializable()]
    public enum DnsClass
    {
        /// <summary>
        /// These are the class codes carried in DNS queries and records, so a received code casts
        /// straight to a member. None = 0 is the value of an unset field.
        /// </summary>
        None = 0,
        IN = 1,
        CS = 2,
        CH = 3,
        /// <summary>
        /// Codes above 4 have no member here. Casting one gives an unnamed value that
        /// Enum.IsDefined rejects.
        /// </summary>
        HS = 4
    }
    /// <summary>
    /// DNS-Operationscodes
    /// </summary>
    [Serializable()]
    public enum DnsOpcode
    {
        /// <summary>
        /// The DNS opcode is a 4-bit header field, so 0 to 15 covers every possible value. The
        /// Reserverd members let any received opcode cast to a named member.
        /// </summary>
        StandardQuery = 0,
        InverseQuerty = 1,
        StatusRequest = 2,
        Reserverd3 = 3,
        Reserverd4 = 4,
        Reserverd5 = 5,
        Reserverd6 = 6,
        Reserverd7 = 7,
        Reserverd8 = 8,
        Reserverd9 = 9,
        Reserverd10 = 10,
        Reserverd11 = 11,
        Reserverd12 = 12,
        Reserverd13 = 13,
        Reserverd14 = 14,
        /// <summary>
        /// This is the highest value a 4-bit field can hold, so no member above 15 can ever be
        /// received.
        /// </summary>
        Reserverd15 = 15
    }
    /// <summary>
    /// DNS-Rückgabecodes
    /// </summary>
    [Serializable()]
    public enum DnsReturnCode
    {
        /// <summary>
        /// 0 to 5 are the return codes defined for the DNS header. Success = 0 is also the value of
        /// an unset field.
        /// </summary>
        Success = 0,
        FormatError = 1,
        ServerFailure = 2,
        NameError = 3,
        NotImplemented = 4,
        Refused = 5,
        /// <summary>
        /// Other takes the next number after the defined codes, so a raw code of 6 also casts to
        /// Other. Codes of 7 and above get no name.
        /// </summary>
        Other = 6
    }
    #endregion
}
//-------------------------------------------------------------
namespace CALNETEC.Common.Net.DirectoryServices
{
    #region Enumerations
    /// <summary>
    /// Adresstypen eines Active-Directory - Benutzers
    /// </summary>
    [Serializable()]
    public enum ActiveDirectoryUserAddressType
    {
        /// <summary>
        /// Undefiniert
        /// </summary>
        Undefiniert,
        /// <summary>
        /// eMail im Internetstandard (SMTP)
        /// </summary>
        SMTP,
        /// <summary>
        /// X400 MHS-Adresse
        /// </summary>
        X400,
        /// <summary>
        /// Exchange-Adresse (Legacy DN)
        /// </summary>
        LegacyDN
    }
    #endregion
}
//------------------------------------------------------------
namespace CALNETEC.Common.Net.MachineManagement
{
    #region Enumerations
    /// <summary>
    /// Rechnertypen, wie sie beim Durchsuchen des Netzwerks gemeldet werden
    /// </summary>
    [Flags()]
    public enum MachineTypes : long
    {
        /// <summary>
        /// The bit values match the SV_TYPE_* constants in SV_101_TYPES, so a server type word
        /// casts after widening to long. For example, 0x00001003 is Workstation | Server | NT.
        /// </summary>
        Unknown = 0L,
        Workstation = 1L,
        Server = 2L,
        MSSQLServer = 4L,
        DomainController = 8L,
        BackupDomainController = 16L,
        TimeSource = 32L,
        AppleFileProtocolServer = 64L,
        NovellServer = 128L,
        LanManDomainMember = 256L,
        PrinterQueServer = 512L,
        DialInServer = 1024L,
        ServerXenix = 2048L,
        /// <summary>
        /// ServerXenix and ServerUnix share bit 2048, so ToString shows only one of the two names
        /// and a test for either matches both.
        /// </summary>
        ServerUnix = 2048L,
        NT = 4096L,
        WindowsForWorkgroups = 8192L,
        MSFileAndPrintServer = 16384L,
        NTMemberServer = 32768L,
        PotentialBrowser = 65536L,
        BackupBrowser = 131072L,
        MasterBrowser = 262144L,
        DomainMasterBrowser = 524288L,
        ServerOsf = 1048576L,
        ServerVms = 2097152L,
        Windows = 4194304L,
        DFSRoot = 8388608L,
        NTCluster = 16777216L,
        TerminalServer = 33554432L,
        ClusterVsNt = 67108864L,
        /// <summary>
        /// DCE is the highest flag. Bit 0x08000000 has no member, and neither do 0x20000000 and
        /// above, so casting SV_TYPE_ALL leaves bits without a name.
        /// </summary>
        DCE = 268435456L
    }
    /// <summary>
    /// Betriebssystemarten der gefundenen Rechner
    /// </summary>
    public enum OperatingSystemTypes
    {
        /// <summary>
        /// These follow the order of the PLATFORM_ID_* constants, so id / 100 - 2 gives the member:
        /// 500 -&gt; 3 (NT), 700 -&gt; 5 (VMS). Unknown = 0 stays for any other id.
        /// </summary>
        Unknown = 0,
        DOS = 1,
        OS2 = 2,
        NT = 3,
        OSF = 4,
        VMS = 5
    }
    #endregion
}
//------------------------------------------------------------
namespace CALNETEC.Common.Net.HostSeeking
{
    #region  Delegates und Events
    //---------------------------------------------------------
    /// <summary>
    /// Event, das angezeigt wird, wenn ein Screen-Scan über einen Host gelaufen ist
    /// </summary>
    public delegate void HostFinderAtomicEvent();
    /// <summary>
    /// delegat, das aufgerufen wird, wenn ein Host gefunden wurde
    /// </summary>
    public delegate void HostFinderHostWasFoundDelegate
    (
     IPEndPoint yEP
    );
    /// <summary>
    /// Delegate, das aufgerufen wird, wenn ein Kommunikationsobjekt auf diesen Host zugreift
    /// </summary>
    public delegate void HostFinderServiceGotContentDelegate
    (
     IPEndPoint yEP,
     Helpers.HostFinderKnownService yService
    );
    /// <summary>
    /// delegate, das aufgerufen wird, falls sich der Status der KnownServices
    /// für eine IP-Adresse im Host-Finder ändert
    /// </summary>
    public delegate void HostFinderStatusChangedDelegate
    (
     IPEndPoint yEP,
     Helpers.HostFinderKnownServiceCollection yKnownServices
    );
    /// <summary>
    /// wird thrown, falls der "Beobachter" Informationen zum Gesamtstatus
    /// des HostFinders anbieten will
    /// </summary>
    public delegate void HostFinderStatusWatcherCallback
    (
     String yMessage,
     Int32 yCounter,
     Int32 ymaxCount
    );
    //---------------------------------------------------------
    /// <summary>
    /// Delegate für HostSeeker-Event
    /// </summary>
    /// <param name="yEP">Client-Host (IP:Port)</param>
    /// <param name="sentPacket">Empfangenes Packet</param>
    /// <returns>false - kann Annehmen</returns>
    public delegate Boolean HostSeekerUdpPacketReceivedEvent(IPEndPoint yEP, String sentPacket);
    //---------------------------------------------------------
    /// <summary>
    /// Delegat zur Behandlung von List-Änderungs-Benachrichtigungen
    /// beim einpflegen von Clients ins HostTellerPool
    /// </summary>
    public delegate Boolean HostTellerPoolClientStatusChangedDelegate //-----
    (
     Helpers.HostTellerClientStatus yStatus
    );
    //---------------------------------------------------------
    /// <summary>
    /// delegate, das aufgerufen wird, wenn der Teller einen Exception-Listener braucht
    /// </summary>
    public delegate void HostTellerExceptionThrown
    (
     Exception yEx
    );
    //---------------------------------------------------------
    /// <summary>
    /// delegate, um eine StatusWatcher-Activity bezüglich des Gesamtstatus
    /// eines Teller anzuzeigen
    /// </summary>
    public delegate void HostTellerStatusWatcher
    (
     Helpers.HostTellerClientPool yPool
    );
    //---------------------------------------------------------
    /// <summary>
    /// delegat, um anzuzeigen, wenn beim Teller ein Client angelegt bzw. gelöscht wird
    /// </summary>
    public delegate void HostTellerClientEvent(IPEndPoint yClientEP);
    //---------------------------------------------------------
    /// <summary>
    /// delegate, um eine Message anzuzeigen
    /// </summary>
    public delegate void HostTellerMessageEvent(String yMessage);
    //---------------------------------------------------------------
    /// <summary>
    /// Callback, um , falls gesetzt Service-Information aufzuholen
    /// </summary>
    public delegate String HostTellerServiceGetInfo
    (
     Helpers.HostFinderServiceNames yServiceName
    );
    //----------------------------------------
    /// <summary>
    /// Callback, um, falls gesetzt, die URL des
    /// Siteteller zu liefern, falls es einen solchen
    /// gibt.
    /// </summary>
    /// <returns>
    /// für erreichbaren Siteteller: Url-Objekt
    /// für nicht erreichbaren Siteteller : null
    /// </returns>
    public delegate Url HostTellerSiUrlTellerDelegate();
    //-------------------------------------------
    /// <summary>
    /// Delegat, um Worker zu unterstützen, die auf konfiguriertem HostTeller eine Serverurl
    /// publizieren können.
    /// </summary>
    /// <param name="yServerUrl">konfigurierte Serverurl</param>
    public delegate void ServerUrlRetrievedDelegate
    (
     String yServerUrl
    );
    //---------------------------------------------------------
    #endregion
}
//-------------------------------------------------------------
namespace CALNETEC.Common.Net.HostSeeking.Helpers
{
    #region Enumerations
    /// <summary>
    /// Namen der Services, zu denen der Teller Informationen liefert
    /// </summary>
    public enum HostFinderServiceNames
    {
        /// <summary>
        /// This is the enum's zero value, so a default HostFinderServiceNames passed to
        /// HostTellerServiceGetInfo asks for the server URL.
        /// </summary>
        InfoServiceServerUrl = 0,
        CoreAdminInfoServiceServerUrl = 1,
        HostTellerSi = 2
    }
    #endregion
}
//--------------------------------------------------------------
namespace CALNETEC.Common.Net
{
    #region Delegates
    //------------------------------------------
    /// <summary>
    /// Wird gebraucht um received Packages zu ermitteln
    /// </summary>
    [Serializable()]
    public delegate void UDPDataReceivedEventHandler(Object sender, UDPDataReceivedEventArgs yArgs);
    //------------------------------------------
    /// <summary>
    /// wird gebraucht, um non-goodbye-Exceptions zu versenden
    /// </summary>
    [Serializable()]
    public delegate void UDPListenerExceptionOccuredEventHandler(Object ySender, UDPListenerExceptionOccuredEventArgs yArgs);
    //------------------------------------------
    /// <summary>
    /// Callback für ein empfangenes Datagramm als Bytes
    /// </summary>
    public delegate void UdpListenerCallBack(IPEndPoint ep, Byte[] datagram);
    //------------------------------------------
    /// <summary>
    /// Callback für ein empfangenes Datagramm als Text
    /// </summary>
    public delegate void UdpListenerStringCallBack(IPEndPoint ep, String datagram);
    //------------------------------------------
    #endregion
    //------------------------------------------
    #region Enumerations
    /// <summary>
    /// Fehlermeldungen, wie sie bei MAPI vorkommen können
    /// </summary>
    [Serializable()]
    public enum MAPIResult
    {
        /// <summary>
        /// These are the numeric MAPI result codes, so a returned integer casts directly. 0 is the
        /// only success value.
        /// </summary>
        SUCCESS_SUCCESS = 0, // no error 
        
        //Keine Fehler-Codes
        MAPI_USER_ABORT=1,
        /// <summary>
        /// This is an alias of MAPI_USER_ABORT. Both names denote 1, so a comparison with either
        /// matches the same result.
        /// </summary>
        MAPI_E_USER_ABORT=MAPI_USER_ABORT,           // User abort
        MAPI_E_FAILURE          = 2,     // other error
        MAPI_E_LOGON_FAILURE    = 3, // login failure
        /// <summary>
        /// This is a second name for 3. ToString picks one of the two names, so compare values, not
        /// strings.
        /// </summary>
        MAPI_E_LOGIN_FAILURE    = MAPI_E_LOGON_FAILURE,
        MAPI_E_DISK_FULL        = 4,      // disk full
        MAPI_E_INSUFFICIENT_MEMORY  = 5,   // insufficient memory
        MAPI_E_ACCESS_DENIED    = 6,      // access denied
        /// <summary>
        /// 7 has no member, so a returned 7 casts to an unnamed value.
        /// </summary>
        MAPI_E_TOO_MANY_SESSIONS    = 8,  // too many sessions
        MAPI_E_TOO_MANY_FILES       = 9,  // too many files were specified
        MAPI_E_TOO_MANY_RECIPIENTS  = 10, // too many recipients were specified
        MAPI_E_ATTACHMENT_NOT_FOUND = 11, // a specified attachment was not found
        MAPI_E_ATTACHMENT_OPEN_FAILURE  = 12, // attachment open failure
        MAPI_E_ATTACHMENT_WRITE_FAILURE = 13, // attachment write failure
        MAPI_E_UNKNOWN_RECIPIENT    = 14, // unknown recipient
        MAPI_E_BAD_RECIPTYPE        = 15, // bad recipient type
        MAPI_E_NO_MESSAGES          = 16, // no messages
        MAPI_E_INVALID_MESSAGE      = 17, // invalid message
        MAPI_E_TEXT_TOO_LARGE       = 18, // text too large
        MAPI_E_INVALID_SESSION      = 19, // invalid session
        MAPI_E_TYPE_NOT_SUPPORTED   = 20, // type not supported
        MAPI_E_AMBIGUOUS_RECIPIENT  = 21, // a recipient matched more than one of the recipient descriptor structures
        /// <summary>
        /// This is an alias of MAPI_E_AMBIGUOUS_RECIPIENT and shares its value, 21.
        /// </summary>
        MAPI_E_AMBIG_RECIP=MAPI_E_AMBIGUOUS_RECIPIENT,
        MAPI_E_MESSAGE_IN_USE       = 22, // the message being sent is already being sent
        MAPI_E_NETWORK_FAILURE      = 23, // a network problem occurred
        MAPI_E_INVALID_EDITFIELDS   = 24, // only applies to MAPISendDocuments 
        MAPI_E_INVALID_RECIPS       = 25, // recipients are invalid
        /// <summary>
        /// This is the highest code named here. Larger results cast to unnamed values.
        /// </summary>
        MAPI_E_NOT_SUPPORTED        = 26, // operation not supported
    }
    //------------------------------------------
    /// <summary>
    /// Unterstützte Verschlüsselungsarten
    /// </summary>
    [Serializable()]
    public enum RemotingEncryptionLevel
    {
        /// <summary>
        /// Keine Verschlüsselung
        /// </summary>
        None,
        /// <summary>
        /// Nachrichten werden signiert
        /// + verschlüsselt
        /// </summary>
        EncryptAndSignMessages
    }
    //------------------------------------------
    /// <summary>
    /// Binden an welches Interface
    /// </summary>
    [Serializable()]
    public enum RemotingUtilitiesBindToMode
    {
        /// <summary>
        /// Takes Machin-IP-Adresse to bind to
        /// </summary>
        Auto,
        /// <summary>
        /// binds to all interfaces
        /// </summary>
        Literal
    }
    //------------------------------------------
    /// <summary>
    /// Steuerung der IP-Versionen
    /// </summary>
    [Serializable()]
    public enum RemotingUtilitiesIPVersionMode
    {
        /// <summary>
        /// Laufzeitumgebung regelt
        /// </summary>
        Auto,
        /// <summary>
        /// IP V4 ist verwendet worden, falls verfügbar
        /// </summary>
        IPv4,
        /// <summary>
        /// binds to IP version 6 and IP version 4 interfaces
        /// </summary>
        IPv6andIPv4,
        /// <summary>
        /// Laufzeitumgebung regelt IP-Version (Auto)
        /// </summary>
        Default = Auto,
        /// <summary>
        /// Nur IP V4 (wie IPv4)
        /// </summary>
        ForceIPv4 = IPv4,
        /// <summary>
        /// IP V6 und IP V4 (wie IPv6andIPv4)
        /// </summary>
        BothIPV4AndIPV6 = IPv6andIPv4
    }
    //------------------------------------------
    /// <summary>
    /// SysLog-Severity
    /// Hinweis: die Werte sollten monoton wachsend sein!!
    /// </summary>
    [Serializable()]
    public enum SysLogSeverity
    {
        /// <summary>
        /// kommt hier nicht in Anwendung
        /// </summary>
        Emergency,
        /// <summary>
        /// kommt hier nicht in Anwendung
        /// </summary>
        Alert,
        /// <summary>
        /// kommt hier nicht in Anwendung
        /// </summary>
        Critical,
        /// <summary>
        /// Fehlerhafte Bedingungen
        /// </summary>
        Error,
        /// <summary>
        /// Warnungen
        /// </summary>
        Warning,
        /// <summary>
        /// normale Bedingungen aber mit möglicher Bedeutung
        /// </summary>
        Notice,
        /// <summary>
        /// kurze Darstellung
        /// </summary>
        Informational,
        /// <summary>
        /// Debug-Text
        /// </summary>
        Debug
    }
    //---------------------------------------------
    #endregion
    //---------------------------------------------
}
