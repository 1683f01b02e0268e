//-------------------------------------------------------------
using System;
using System.Drawing.Printing;
using System.Management;


using CALNETEC.Common.Exceptions;
#pragma warning disable 1591
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//--------- ACHTUNG: Leerzeichen; immer Vierergruppen ---------
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
namespace CALNETEC.Common.Printing
{
    //---------------------------------------------------------
    #region Enumeration
    /// <summary>
    /// Mögliche Fehlermeldungen beim Drucker
    /// </summary>
    [Serializable]
    public enum PrinterStatus : long
    {
        /// <summary>
        /// READY is 0. Testing for it with a bitwise AND always gives 0, so check it by comparing
        /// the whole status with 0.
        /// </summary>
        PRINTER_STATUS_READY = 0x00000000,
        /// <summary>
        /// After READY the members are listed by name, not by value. Each of the other 26 members
        /// has a different single bit, together covering bits 0 to 25, so any combination fits in
        /// 0x03FFFFFF even though the type is long.
        /// </summary>
        PRINTER_STATUS_BUSY = 0x00000200,
        PRINTER_STATUS_DOOR_OPEN = 0x00400000,
        PRINTER_STATUS_ERROR = 0x00000002,
        PRINTER_STATUS_INITIALIZING = 0x00008000,
        PRINTER_STATUS_IO_ACTIVE = 0x00000100,
        PRINTER_STATUS_MANUAL_FEED = 0x00000020,
        PRINTER_STATUS_NOT_AVAILABLE = 0x00001000,
        PRINTER_STATUS_NO_TONER = 0x00040000,
        PRINTER_STATUS_OFFLINE = 0x00000080,
        PRINTER_STATUS_OUTPUT_BIN_FULL = 0x00000800,
        PRINTER_STATUS_OUT_OF_MEMORY = 0x00200000,
        PRINTER_STATUS_PAGE_PUNT = 0x00080000,
        PRINTER_STATUS_PAPER_JAM = 0x00000008,
        PRINTER_STATUS_PAPER_OUT = 0x00000010,
        PRINTER_STATUS_PAPER_PROBLEM = 0x00000040,
        /// <summary>
        /// PAUSED holds bit 0, the lowest bit in the set.
        /// </summary>
        PRINTER_STATUS_PAUSED = 0x00000001,
        PRINTER_STATUS_PENDING_DELETION = 0x00000004,
        PRINTER_STATUS_POWER_SAVE = 0x01000000,
        /// <summary>
        /// A status of 0x00000480 decodes to PRINTING (0x400) plus OFFLINE (0x80); decode combined
        /// values bit by bit, not by matching a single member.
        /// </summary>
        PRINTER_STATUS_PRINTING = 0x00000400,
        PRINTER_STATUS_PROCESSING = 0x00004000,
        /// <summary>
        /// SERVER_OFFLINE holds bit 25, the highest bit any member uses.
        /// </summary>
        PRINTER_STATUS_SERVER_OFFLINE = 0x02000000,
        PRINTER_STATUS_SERVER_UNKNOWN = 0x00800000,
        PRINTER_STATUS_TONER_LOW = 0x00020000,
        PRINTER_STATUS_USER_INTERVENTION = 0x00100000,
        PRINTER_STATUS_WAITING = 0x00002000,
        PRINTER_STATUS_WARMING_UP = 0x00010000
    }
    #endregion
}
//-------------------------------------------------------------
#pragma warning restore 1591
