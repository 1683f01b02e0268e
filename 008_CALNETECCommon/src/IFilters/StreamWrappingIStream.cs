/*
 * Exposes a .NET Stream through the COM IStream interface so native code can read, write, seek and
 * query it. Each IStream call forwards to the wrapped stream, and output pointers are written only
 * when the caller passed a non-zero address. LockRegion, UnlockRegion and Clone throw COMException
 * with STG_E_INVALIDFUNCTION. Dispose closes the wrapped stream only if the constructor was asked
 * to, and always drops the reference.
 */
namespace CALNETEC.Common.API
{
	using System ;
	using System.IO ;
	using System.Runtime.InteropServices ;
	using System.Runtime.InteropServices.ComTypes ;
	using STATSTG = System.Runtime.InteropServices.ComTypes.STATSTG ;

	/// <summary>
	/// Stellt einen .NET-Stream als COM-IStream bereit (z.B. für IPersistStream.Load eines IFilters).
	/// </summary>
	internal class StreamWrappingIStream : IStream, IDisposable
	{
		private const int STG_E_INVALIDFUNCTION = unchecked ( (int) 0x80030001 ) ;
		private const int STATFLAG_NONAME = 1 ;
		private const int STGTY_STREAM = 2 ;

		private Stream _stream ;
		private bool _closeStreamOnDispose ;

		/// <summary>
		/// yCloseStreamOnDispose: Dispose schließt auch den gekapselten Stream.
		/// </summary>
		public StreamWrappingIStream ( Stream yStream, bool yCloseStreamOnDispose )
		{
			_stream = yStream ;
			_closeStreamOnDispose = yCloseStreamOnDispose ;
		}

		public void Dispose ()
		{
			if ( _stream != null && _closeStreamOnDispose )
				_stream.Close () ;
			_stream = null ;
		}

		public void Read ( byte[] pv, int cb, IntPtr pcbRead )
		{
			int total = 0 ;
			int read ;
			// Stream.Read may return fewer bytes than requested, so this loops until cb bytes are
			// read or Read returns 0 at the end of the stream. For example, with cb = 100, reads
			// of 60 and then 40 give total = 100.
			while ( total < cb && ( read = _stream.Read ( pv, total, cb - total ) ) > 0 )
				total += read ;
			if ( pcbRead != IntPtr.Zero )
				Marshal.WriteInt32 ( pcbRead, total ) ;
		}

		public void Write ( byte[] pv, int cb, IntPtr pcbWritten )
		{
			_stream.Write ( pv, 0, cb ) ;
			// Stream.Write writes all cb bytes or throws, so cb itself is reported as the count
			// written.
			if ( pcbWritten != IntPtr.Zero )
				Marshal.WriteInt32 ( pcbWritten, cb ) ;
		}

		/// <summary>
		/// dwOrigin: 0 = Anfang, 1 = aktuelle Position, 2 = Ende (wie SeekOrigin).
		/// </summary>
		public void Seek ( long dlibMove, int dwOrigin, IntPtr plibNewPosition )
		{
			// The cast relies on COM origins 0, 1 and 2 having the same values as SeekOrigin
			// Begin, Current and End.
			long position = _stream.Seek ( dlibMove, (SeekOrigin) dwOrigin ) ;
			if ( plibNewPosition != IntPtr.Zero )
				Marshal.WriteInt64 ( plibNewPosition, position ) ;
		}

		public void SetSize ( long libNewSize )
		{
			_stream.SetLength ( libNewSize ) ;
		}

		public void CopyTo ( IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten )
		{
			byte[] buffer = new byte[81920] ;
			long copied = 0 ;
			while ( copied < cb )
			{
				// Each pass asks for at most the buffer size or the bytes still wanted. For cb =
				// 100000, that is 81920 and then 18080.
				int read = _stream.Read ( buffer, 0, (int) Math.Min ( buffer.Length, cb - copied ) ) ;
				if ( read <= 0 )
					break ;
				pstm.Write ( buffer, read, IntPtr.Zero ) ;
				copied += read ;
			}
			if ( pcbRead != IntPtr.Zero )
				Marshal.WriteInt64 ( pcbRead, copied ) ;
			// Every byte read is written to pstm, so both counters receive the same value.
			if ( pcbWritten != IntPtr.Zero )
				Marshal.WriteInt64 ( pcbWritten, copied ) ;
		}

		public void Commit ( int grfCommitFlags )
		{
			_stream.Flush () ;
		}

		/// <summary>
		/// Der Stream arbeitet direkt (nicht transaktional), es gibt nichts zurückzunehmen.
		/// </summary>
		public void Revert ()
		{
		}

		public void LockRegion ( long libOffset, long cb, int dwLockType )
		{
			throw new COMException ( "LockRegion wird nicht unterstützt.", STG_E_INVALIDFUNCTION ) ;
		}

		public void UnlockRegion ( long libOffset, long cb, int dwLockType )
		{
			throw new COMException ( "UnlockRegion wird nicht unterstützt.", STG_E_INVALIDFUNCTION ) ;
		}

		public void Stat ( out STATSTG pstatstg, int grfStatFlag )
		{
			pstatstg = new STATSTG () ;
			pstatstg.type = STGTY_STREAM ;
			pstatstg.cbSize = _stream.Length ;
			FileStream fs = _stream as FileStream ;
			// A name is reported only for a FileStream, and only when the caller did not set
			// STATFLAG_NONAME.
			if ( fs != null && ( grfStatFlag & STATFLAG_NONAME ) == 0 )
				pstatstg.pwcsName = fs.Name ;
		}

		public void Clone ( out IStream ppstm )
		{
			throw new COMException ( "Clone wird nicht unterstützt.", STG_E_INVALIDFUNCTION ) ;
		}
	}
}
