/*
 * Lists present drive letters, optionally filtered by drive type, and reports free or total bytes
 * of a drive. Both space queries first classify the drive through GetDiskDriveType and query only
 * fixed or remote drives; other types are logged and yield -1, while a failed native call throws a
 * Win32Exception carrying the last error code.
 */
using System;
using System.Collections;

#region Usings

using System.ComponentModel;
using System.Runtime.InteropServices;

#endregion

namespace CALNETEC.Common
{
    /// <summary>
    /// Hilfsklasse für Datenträgerfunktionen
    /// </summary>
    public class DiskHelper
    {
        /// <summary>
        /// Gibt eine Liste (immer mit Großbuchstaben) der Laufwerksbuchstaben für das Enum DiskDriveType 
        /// mit Backslash (z.B. &lt;D:\&gt;) zurück
        /// </summary>
        /// <param name="yType"></param>
        /// <returns></returns>
        public static string[] GetLogicalDrives(DiskDriveType yType)
        {
            ArrayList list = new ArrayList();
            string buchstaben = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            // Bit i of this mask stands for letter A plus i, so a mask of 12 (binary 1100) means C
            // and D exist.
            UInt32 laufwerksbits = NativeMethods.GetLogicalDrives();
            for (int i = 0; i < buchstaben.Length; i++)
            {
                string buchstabe = buchstaben.Substring(i, 1);
                UInt32 bitmuster = 1;
                // Shifting 1 left by i builds the mask for one letter; for i = 2 (C) bitmuster
                // becomes 4.
                bitmuster <<= i;
                if ((bitmuster & laufwerksbits) == bitmuster)
                {
                    // A type value of 0 turns filtering off and adds every present letter; any
                    // other value costs one drive type query per present letter.
                    if ((uint) yType == 0) list.Add(buchstabe);
                    else
                    {
                        if (GetDiskDriveType(buchstabe) == yType) list.Add(buchstabe);
                    }
                }
            }
            // Converts to a typed string array, which is empty when no letter matched.
            return list.ToArray(typeof(string)) as string[];
        }
        /// <summary>
        /// Gibt den Typ eines Laufwerks zurück
        /// </summary>
        /// <param name="yLaufwerk">Laufwerksbuchstabe</param>
        /// <returns></returns>
        public static DiskDriveType GetDiskDriveType(string yLaufwerk)
        {
            // Only the first character is used, so "d:\temp" is queried as "d:\"; an empty string
            // makes Substring throw.
            return NativeMethods.GetDriveType(yLaufwerk.Substring(0, 1) + @":\");
        }
        /// <summary>
        /// Ermittel den freien Speicherplatz der LW
        /// </summary>
        /// <param name="yLaufwerk"></param>
        /// <returns></returns>
        public static long GetDiskFreeSpace(string yLaufwerk)
        {
            // -1 stays the result for any drive type other than fixed or remote.
            long result = -1;
            DiskDriveType lwType = GetDiskDriveType(yLaufwerk);
            if (lwType == DiskDriveType.Fixed || lwType == DiskDriveType.Remote)
            {
                long FreeBytesAvailableToCaller = -1;
                long TotalNumberOfBytes = -1;
                long TotalNumberOfFreeBytes = -1;

                // A bare drive letter is extended to its root here, while GetDiskDriveType uses
                // only its first character.
                bool success = NativeMethods.GetDiskFreeSpaceEx(yLaufwerk.Length == 1 ? yLaufwerk + @":\" : yLaufwerk,
                                                  out FreeBytesAvailableToCaller, 
                                                  out TotalNumberOfBytes, 
                                                  out TotalNumberOfFreeBytes);    
                if(success)
                {
                    // This is the space usable by the calling account, which can be less than the
                    // total free bytes when quotas apply.
                    result = FreeBytesAvailableToCaller;
                }
                else
                {
                    // A failed query throws instead of returning -1, so -1 only ever means an
                    // unsupported drive type.
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else
            {
                DebugLogW.WriteLine("Laufwerk {0} hat Typ {1}, GetDiskFreeSpaceEx geht nicht!!", yLaufwerk, lwType);
            }

            return result;
        }
        /// <summary>
        /// gesamten Speicherplatz der LW
        /// </summary>
        /// <param name="yLaufwerk"></param>
        /// <returns></returns>
        public static long GetTotalSpace(string yLaufwerk)
        {
            long result = -1;
            DiskDriveType lwType = GetDiskDriveType(yLaufwerk);
            if(lwType == DiskDriveType.Fixed || lwType == DiskDriveType.Remote)
            {
                long FreeBytesAvailableToCaller = -1;
                long TotalNumberOfBytes = -1;
                long TotalNumberOfFreeBytes = -1;

                // Same path rule as in GetDiskFreeSpace: "C" becomes "C:\", while longer strings
                // are passed unchanged.
                bool success = NativeMethods.GetDiskFreeSpaceEx(yLaufwerk.Length == 1 ? yLaufwerk + @":\" : yLaufwerk,
                                                  out FreeBytesAvailableToCaller, 
                                                  out TotalNumberOfBytes, 
                                                  out TotalNumberOfFreeBytes);    
                if(success)
                {
                    // Total capacity is reported regardless of any quota on the calling account.
                    result = TotalNumberOfBytes;
                }
                else
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
            }
            else
            {
                DebugLogW.WriteLine("Laufwerk {0} hat Typ {1}, GetDiskFreeSpaceEx geht nicht!!", yLaufwerk, lwType);
            }

            return result;
        }
    }
}
