/*
 * Keeps a shared per-thread count of open sections, so that IsExplainableSection can tell from a
 * managed thread ID whether that thread is inside one. The constructor raises the creating
 * thread's count and Dispose lowers it once. Nested sections only raise the count, and START and
 * END are logged only at the outermost level.
 */
using System.Windows.Forms;

namespace CALNETEC.Common
{
	/// <summary>
	/// Zum Erklären, warum eine Anwendung nicht reagiert bzw. warum sie minutenlang für irgendwas von der cpu das Licht ausblast.
	/// </summary>
	public class AppHangExplainableSection: MarshalByRefWithLifetimeManagement
	{
		public static bool IsExplainableSection(int ySectionThreadManagedThreadID)
		{
			bool aktiv= false;
			lock(_htexBlockExplainableSectionCountByManagedThreadId.SyncRoot)	
			{
				// A thread with no entry reads as 0 here. This matches Dispose, which removes an
				// entry once its count reaches zero.
				if (_htexBlockExplainableSectionCountByManagedThreadId[ySectionThreadManagedThreadID, 0]>0)
				{
					aktiv= true;
				}
			}
			return aktiv;
		}

		public static AppHangExplainableSection CreateSection()
		{
			return new AppHangExplainableSection();
		}

		public AppHangExplainableSection()
		{
			lock(_htexBlockExplainableSectionCountByManagedThreadId.SyncRoot)	
			{
				// The ID is stored so that Dispose lowers this thread's count even when it is
				// called from another thread.
				_managedThreadId=System.Threading.Thread.CurrentThread.ManagedThreadId;
				int curCount=(int) _htexBlockExplainableSectionCountByManagedThreadId[_managedThreadId, 0];
				_htexBlockExplainableSectionCountByManagedThreadId[_managedThreadId]=++curCount;
				if (curCount==1)
				{
					DebugLogI.WriteLine(string.Format("START AppHangExplainableSection, ThreadID {0}", _managedThreadId));
				}
			}
		}
		private int _managedThreadId;

		private bool _aktiv=true;

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);
			// _aktiv keeps a repeated Dispose from lowering the count twice.
			if (_aktiv)
			{
				_aktiv=false;
				lock(_htexBlockExplainableSectionCountByManagedThreadId.SyncRoot)	
				{
					int curCount=(int) _htexBlockExplainableSectionCountByManagedThreadId[_managedThreadId, 0];
					curCount--;
					if (curCount> 0)
					{
						_htexBlockExplainableSectionCountByManagedThreadId[_managedThreadId]=curCount;
					}
					else
					{
						_htexBlockExplainableSectionCountByManagedThreadId.Remove(_managedThreadId);
					}
					if (curCount==0)
					{
						DebugLogI.WriteLine(string.Format("ENDE AppHangExplainableSection, ThreadID {0}", _managedThreadId));
					}
				}
			}
		}


		private static HashtableEx<int, int> _htexBlockExplainableSectionCountByManagedThreadId=new HashtableEx<int, int>();

		public bool Aktiv
		{
			get{return _aktiv;}
		}

	}
}
