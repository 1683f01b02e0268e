/*
 * Declares the COM and P/Invoke bindings for Windows Structured Storage. A storage is opened or
 * created from a file with StgOpenStorage or StgCreateDocfile. For a storage in memory,
 * CreateILockBytesOnHGlobal supplies the ILockBytes that StgOpenStorageOnILockBytes opens. The
 * resulting IStorage creates and opens streams and sub-storages. Its EnumElements hands out an
 * IEnumSTATSTG, whose Next is called until it no longer returns 0.
 */
namespace CALNETEC.Common.WindowsStorage.Native.NativeStorage
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG;

    #region [ STGM ]
    /// <summary>
    /// Zugriffs- und Share-Modi der Structured-Storage-API (Werte wie in ObjBase.h).
    /// STGM_READ ist 0, ein reiner Share-Modus öffnet daher nur lesend.
    /// </summary>
    [Flags]
    public enum STGM : int
    {
        STGM_READ = 0x00000000,
        STGM_READWRITE = 0x00000002,
        STGM_SHARE_DENY_WRITE = 0x00000020,
        /// <summary>
        /// Share modes are alternatives, so use either EXCLUSIVE or DENY_WRITE, not both.
        /// </summary>
        STGM_SHARE_EXCLUSIVE = 0x00000010,
        /// <summary>
        /// CREATE replaces an existing element or file of the same name instead of failing.
        /// </summary>
        STGM_CREATE = 0x00001000
    }
    #endregion

    #region [ IStorage ]
    /// <summary>
    /// Die Reihenfolge der Methoden muss der nativen vtable entsprechen.
    /// </summary>
    [ComImport]
    [Guid("0000000B-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStorage
    {
        /// <summary>
        /// These methods lack PreserveSig, so a failing HRESULT throws COMException and the native
        /// out pointer becomes the return value.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IStream CreateStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2);

        [return: MarshalAs(UnmanagedType.Interface)]
        IStream OpenStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, STGM grfMode, int reserved2);

        [return: MarshalAs(UnmanagedType.Interface)]
        IStorage CreateStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, STGM grfMode, int reserved1, int reserved2);

        /// <summary>
        /// pstgPriority and snbExclude are IntPtr, so callers pass IntPtr.Zero for "none".
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IStorage OpenStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved);

        /// <summary>
        /// ciidExclude gives the length of rgiidExclude; 0 with null excludes nothing, so
        /// everything is copied.
        /// </summary>
        void CopyTo(int ciidExclude, [In, MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, IntPtr snbExclude, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest);

        void MoveElementTo([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, int grfFlags);

        /// <summary>
        /// In transacted mode, changes persist only after Commit; flag 0 is the default commit.
        /// </summary>
        void Commit(int grfCommitFlags);

        void Revert();

        /// <summary>
        /// The reserved arguments must be 0 and IntPtr.Zero; the enumerator arrives through the out
        /// parameter.
        /// </summary>
        void EnumElements(int reserved1, IntPtr reserved2, int reserved3, [MarshalAs(UnmanagedType.Interface)] out IEnumSTATSTG ppenum);

        void DestroyElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName);

        void RenameElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);

        void SetElementTimes([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] ref System.Runtime.InteropServices.ComTypes.FILETIME pctime, [In] ref System.Runtime.InteropServices.ComTypes.FILETIME patime, [In] ref System.Runtime.InteropServices.ComTypes.FILETIME pmtime);

        void SetClass([In] ref Guid clsid);

        void SetStateBits(int grfStateBits, int grfMask);

        void Stat(out STATSTG pstatstg, int grfStatFlag);
    }
    #endregion

    #region [ IEnumSTATSTG ]
    /// <summary>
    /// Only Next is declared; as the first slot after IUnknown it still lines up with the native
    /// vtable.
    /// </summary>
    [ComImport]
    [Guid("0000000D-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumSTATSTG
    {
        /// <summary>
        /// Liefert S_OK (0), solange celt Elemente geholt wurden, am Ende S_FALSE (1).
        /// </summary>
        [PreserveSig]
        int Next(int celt, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] STATSTG[] rgelt, out int pceltFetched);
    }
    #endregion

    #region [ ILockBytes ]
    /// <summary>
    /// Byte-Array unter einem Storage; nur die vtable bis WriteAt wird gebraucht.
    /// </summary>
    [ComImport]
    [Guid("0000000A-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ILockBytes
    {
        /// <summary>
        /// SizeParamIndex 2 ties the marshalled array length to cb; pcbRead can be smaller than cb
        /// at the end of the data.
        /// </summary>
        void ReadAt(long ulOffset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, out int pcbRead);

        void WriteAt(long ulOffset, [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pv, int cb, out int pcbWritten);
    }
    #endregion

    #region [ NativeMethods ]
    /// <summary>
    /// Structured-Storage-Funktionen der ole32.dll; HRESULT 0 ist S_OK.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Returns 0 (S_OK) for a compound file and 1 (S_FALSE) for any other existing file.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        internal static extern int StgIsStorageFile(string pwcsName);

        [DllImport("ole32.dll")]
        internal static extern int StgIsStorageILockBytes(ILockBytes plkbyt);

        /// <summary>
        /// Returns the HRESULT instead of throwing; ppstgOpen is usable only when the result is 0.
        /// </summary>
        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        internal static extern int StgOpenStorage(string pwcsName, IStorage pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved, out IStorage ppstgOpen);

        [DllImport("ole32.dll", CharSet = CharSet.Unicode)]
        internal static extern int StgCreateDocfile(string pwcsName, STGM grfMode, int reserved, out IStorage ppstgOpen);

        /// <summary>
        /// IntPtr.Zero makes the call allocate new memory; fDeleteOnRelease true frees it with the
        /// last release of the ILockBytes.
        /// </summary>
        [DllImport("ole32.dll")]
        internal static extern int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool fDeleteOnRelease, out ILockBytes ppLkbyt);

        /// <summary>
        /// The ILockBytes must already hold storage data, which StgIsStorageILockBytes can confirm
        /// with a result of 0.
        /// </summary>
        [DllImport("ole32.dll")]
        internal static extern int StgOpenStorageOnILockBytes(ILockBytes plkbyt, IStorage pstgPriority, STGM grfMode, IntPtr snbExclude, int reserved, out IStorage ppstgOpen);
    }
    #endregion
}
