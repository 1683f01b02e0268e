/*
 * Nests read and write lock scopes from RWLock on one ReaderWriterLock, including a write request
 * while read scopes are open and read and write requests inside a write. It logs IsReaderLockHeld
 * and IsWriterLockHeld on entering and leaving each scope, showing how the lock state builds up
 * and unwinds.
 */
using System.Threading;

namespace CALNETEC.Common.Test
{
	class TestForRWLock
	{

		static ReaderWriterLock _rwl = new ReaderWriterLock();

		public static void Main()
		{
			DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
			using (RWLock.ReadLock(_rwl))
			{
				DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
				using (RWLock.ReadLock(_rwl))
				{
					DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
					// The write scope is requested while two read scopes on this thread are still
					// open, so the next log line shows how RWLock handles a write request from a
					// reader.
					using (RWLock.WriteLock(_rwl))
					{
						DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
						using (RWLock.ReadLock(_rwl))
						{
							DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
							using (RWLock.WriteLock(_rwl))
							{
								DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
							}
							DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
						}
						DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
					}
					DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
				}
				DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);
			}
			DebugLogI.WriteLine("Lockstatus: R:{0} W:{1}", _rwl.IsReaderLockHeld, _rwl.IsWriterLockHeld);

		}
	}


}
