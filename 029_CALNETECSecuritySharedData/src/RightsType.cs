/*
 * Bit flags for access rights, meant to be combined with bitwise OR.
 */
using System;

namespace CALNETEC.Security.Shared.Data
{
  [Serializable]
  [Flags]
  public enum RightsType
  {
    Nothing         = 0,
    Read            = 1  << 0,
    Write           = 1  << 1,
    New             = 1  << 2,
    Delete          = 1  << 3,
    Directory       = 1  << 4,
    Execute         = 1  << 5,
    Reserved1       = 1  << 6,
    Reserved2       = 1  << 7,
    FullAccess      = (1 << 8) - 1, // = 255, baut Bit 0 - 7.
    /// <summary>
    /// Read (1) plus Directory (16) gives 17.
    /// </summary>
    ReadingAccess   = Read + Directory,
    /// <summary>
    /// 2 + 4 + 8 + 32 = 46; adding is exact because the bits are distinct.
    /// </summary>
    ChangingAccess  = Write + New + Delete + Execute,
    /// <summary>
    /// Bit 8, just above FullAccess, so FullAccess never includes it.
    /// </summary>
    DoNotInherit    = 0x100
  }
}
