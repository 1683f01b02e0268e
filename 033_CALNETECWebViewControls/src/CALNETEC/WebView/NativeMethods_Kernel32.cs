/*
 * Declares kernel32 imports to load a native library by path and later release its handle.
 */
using System;
using System.Runtime.InteropServices;

namespace CALNETEC.WebView {
#pragma warning disable CA1401 // P/Invokes should not be visible

internal class NativeMethods_Kernel32 {

    /// <summary>
    /// A zero handle means failure; the error code is then available from
    /// Marshal.GetLastWin32Error.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern IntPtr LoadLibrary(string yDLLFilePath);

    /// <summary>
    /// Takes a handle from LoadLibrary and returns nonzero on success.
    /// </summary>
    [DllImport("kernel32.dll", SetLastError = true)]
    public static extern int FreeLibrary(IntPtr yLibHandle);

}
#pragma warning restore CA1401 // P/Invokes should not be visible
}
