/*
 * Formats a byte count as text through a native call that writes into an unmanaged buffer, which
 * is freed even when the call throws.
 */
using System;
using System.Runtime.InteropServices;

namespace CALNETEC.Common.IFilters
{
    internal static class Int64Extensions
    {
        /// <summary>
        /// Formatiert eine Byte-Anzahl wie der Explorer in KB (z.B. "1.234 KB").
        /// </summary>
        public static string FormatKBSize(this long yBytes)
        {
            const int bufferChars = 64;
            // 64 UTF-16 characters at two bytes each, so 128 bytes are allocated.
            IntPtr buffer = Marshal.AllocHGlobal(bufferChars * 2);
            try
            {
                NativeMethods.StrFormatKBSizeW(yBytes, buffer, bufferChars);
                // Reads the buffer as UTF-16 up to its first null character.
                return Marshal.PtrToStringUni(buffer);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
