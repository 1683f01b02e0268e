using System;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// COM interfaces of OLE data transfer and structured storage, in native vtable order.
	/// </summary>
	public static class COMInterfaces
	{
		/// <summary>
		/// IDataObject with FORMATETC and STGMEDIUM as classes, so the medium comes back filled in place.
		/// </summary>
		[ComImport]
		[Guid("0000010E-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IOleDataObject
		{
			/// <summary>
			/// PreserveSig returns the HRESULT instead of throwing, so callers must check it.
			/// </summary>
			[PreserveSig]
			int OleGetData(APIsStructs.FORMATETC pFormatetc, [Out] APIsStructs.STGMEDIUM pMedium);

			[PreserveSig]
			int OleGetDataHere(APIsStructs.FORMATETC pFormatetc, [In, Out] APIsStructs.STGMEDIUM pMedium);

			[PreserveSig]
			int OleQueryGetData(APIsStructs.FORMATETC pFormatetc);

			[PreserveSig]
			int OleGetCanonicalFormatEtc(APIsStructs.FORMATETC pformatectIn, [Out] APIsStructs.FORMATETC pformatetcOut);

			[PreserveSig]
			int OleSetData(APIsStructs.FORMATETC pFormatectIn, APIsStructs.STGMEDIUM pmedium, int fRelease);

			/// <summary>
			/// Without PreserveSig a failing HRESULT here is thrown as an exception.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Interface)]
			IEnumFORMATETC OleEnumFormatEtc([In, MarshalAs(UnmanagedType.U4)] int dwDirection);
		}

		/// <summary>
		/// Methods must stay in native vtable order; moving one makes calls land in the wrong slot.
		/// </summary>
		[ComImport]
		[Guid("00000103-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IEnumFORMATETC
		{
			/// <summary>
			/// rgelt holds one FORMATETC, so celt is expected to be 1; pceltFetched[0] receives the
			/// count fetched.
			/// </summary>
			[PreserveSig]
			int Next([In, MarshalAs(UnmanagedType.U4)] int celt, [Out] APIsStructs.FORMATETC rgelt, [In, Out, MarshalAs(UnmanagedType.LPArray)] int[] pceltFetched);

			[PreserveSig]
			int Skip([In, MarshalAs(UnmanagedType.U4)] int celt);

			[PreserveSig]
			int Reset();
		}

		/// <summary>
		/// Each Guid must be the native interface IID, or the cast to the interface fails.
		/// </summary>
		[ComImport]
		[Guid("0000000C-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IStream
		{
			/// <summary>
			/// Reads len bytes into the memory at buf and returns the count read.
			/// </summary>
			int Read(IntPtr buf, int len);

			/// <summary>
			/// Read and Write lack PreserveSig: the native count out-parameter becomes the return
			/// value and a failing HRESULT throws.
			/// </summary>
			int Write(IntPtr buf, int len);

			/// <summary>
			/// Returns the new position; dwOrigin is STREAM_SEEK_SET, STREAM_SEEK_CUR or
			/// STREAM_SEEK_END.
			/// </summary>
			[return: MarshalAs(UnmanagedType.I8)]
			long Seek([In, MarshalAs(UnmanagedType.I8)] long dlibMove, int dwOrigin);

			void SetSize([In, MarshalAs(UnmanagedType.I8)] long libNewSize);

			/// <summary>
			/// Returns the bytes written; pcbRead[0] receives the bytes read.
			/// </summary>
			[return: MarshalAs(UnmanagedType.I8)]
			long CopyTo([In, MarshalAs(UnmanagedType.Interface)] IStream pstm, [In, MarshalAs(UnmanagedType.I8)] long cb, [Out, MarshalAs(UnmanagedType.LPArray)] long[] pcbRead);

			void Commit(int grfCommitFlags);

			void Revert();

			void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);

			void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);

			void Stat(out ComTypes.STATSTG pStatstg, int grfStatFlag);
		}

		[ComImport]
		[Guid("0000000B-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface IStorage
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream CreateStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);

			/// <summary>
			/// Reserved parameters must be zero or IntPtr.Zero.
			/// </summary>
			[return: MarshalAs(UnmanagedType.Interface)]
			IStream OpenStream([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, int grfMode, int reserved2);

			[return: MarshalAs(UnmanagedType.Interface)]
			IStorage CreateStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, int grfMode, int reserved1, int reserved2);

			[return: MarshalAs(UnmanagedType.Interface)]
			IStorage OpenStorage([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr pstgPriority, int grfMode, IntPtr snbExclude, int reserved);

			void CopyTo(int ciidExclude, [In, MarshalAs(UnmanagedType.LPArray)] Guid[] rgiidExclude, IntPtr snbExclude, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest);

			void MoveElementTo([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In, MarshalAs(UnmanagedType.Interface)] IStorage pstgDest, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName, int grfFlags);

			void Commit(int grfCommitFlags);

			void Revert();

			/// <summary>
			/// The enumerator comes back as a plain object for the caller to cast.
			/// </summary>
			void EnumElements(int reserved1, IntPtr reserved2, int reserved3, [MarshalAs(UnmanagedType.Interface)] out object ppenum);

			void DestroyElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName);

			void RenameElement([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsOldName, [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsNewName);

			void SetElementTimes([In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName, [In] ref ComTypes.FILETIME pctime, [In] ref ComTypes.FILETIME patime, [In] ref ComTypes.FILETIME pmtime);

			void SetClass([In] ref Guid clsid);

			void SetStateBits(int grfStateBits, int grfMask);

			/// <summary>
			/// Returns the HRESULT, 0 when the statistics were filled.
			/// </summary>
			[PreserveSig]
			int Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag);
		}

		[ComImport]
		[Guid("0000000A-0000-0000-C000-000000000046")]
		[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ILockBytes
		{
			/// <summary>
			/// Offsets are 64-bit, while cb and the counts are 32-bit.
			/// </summary>
			void ReadAt([In, MarshalAs(UnmanagedType.I8)] long ulOffset, IntPtr pv, int cb, out int pcbRead);

			void WriteAt([In, MarshalAs(UnmanagedType.I8)] long ulOffset, IntPtr pv, int cb, out int pcbWritten);

			void Flush();

			void SetSize([In, MarshalAs(UnmanagedType.I8)] long cb);

			void LockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);

			void UnlockRegion([In, MarshalAs(UnmanagedType.I8)] long libOffset, [In, MarshalAs(UnmanagedType.I8)] long cb, int dwLockType);

			void Stat(out ComTypes.STATSTG pstatstg, int grfStatFlag);
		}
	}
}
