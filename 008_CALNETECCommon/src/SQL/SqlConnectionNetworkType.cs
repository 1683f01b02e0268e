//-------------------------------------------------------------
using System;
using System.Data.SqlClient;
using CALNETEC.Common.Exceptions;
//-------------------------------------------------------------
//-------- ACHTUNG: Leerzeichen: immer in Blöcken der Länge 4 ----
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
namespace CALNETEC.Common.SQL
{
    //---------------------------------------------------------
    [Serializable()]
    /// <summary>
    /// Auswahl auf welche Art und Weise man mit dem SQL-Server spricht
    /// </summary>
    public enum SqlConnectionNetworkType
    {
        /// <summary>
        /// Netzwerkbibliothek wird automatisch ermittelt, allerdings ohne abzufragen
        /// wie das Netzwerk im Detail aussieht !!!
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von named pipe-Protokoll
        /// </summary>
        NamedPipes = 1,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung versionunabhängiger Remote Procedure Calls (RPCs)
        /// </summary>
        MultiProtocolRPC = 2,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von AppleTalk-Protokoll
        /// </summary>
        AppleTalk = 3,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von VIA-Protokoll
        /// </summary>
        VIA = 4,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von Shared Mmory-Protokoll
        /// </summary>
        SharedMemory = 5,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von IPX/SPX-Protokoll
        /// </summary>
        IPXSPX = 6,
        /// <summary>
        /// Netzwerkbibliothek für Übertragung von TCP/IP-Protokoll
        /// </summary>
        TCPIP = 7
    }
    //---------------------------------------------------------
}
