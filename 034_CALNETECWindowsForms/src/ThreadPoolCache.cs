/*
 * Keeps one CacheHolder per thread in a static Hashtable keyed by the Thread object, creating it
 * on the first read of Current under one shared lock. Each holder is a lock-guarded key/value
 * store. When a thread is found aborted or stopped, HandleThreadEnded disposes that holder's
 * IDisposable values and drops its entry. The static constructor registers CleanDeadThreads with
 * CleanupManager so these sweeps run without callers asking.
 */
using System;
using System.Collections;
using System.Threading;

using CALNETEC.Common;

namespace CALNETEC.Windows.Forms
{
	public class ThreadPoolCache
	{		
		/// <summary>
		/// Keyed by the Thread object itself; an entry stays until HandleThreadEnded removes it.
		/// </summary>
		private static System.Collections.Hashtable _htCacheHolderByThread = new Hashtable();
		private static object _srwlSyncRoot = new object();		

		static ThreadPoolCache()
		{
			CALNETEC.Common.CleanupManager.RegisterCleanupCallback("ThreadPoolCache", CleanDeadThreads, TimeSpan.FromMinutes(5), true);
		}

		public static ThreadPoolCache.CacheHolder Current
		{
			get
			{
				Thread ycurThread = Thread.CurrentThread;

				lock (_srwlSyncRoot)
				{
					ThreadPoolCache.CacheHolder yThreadCache = _htCacheHolderByThread[ycurThread] as ThreadPoolCache.CacheHolder;

					if (yThreadCache == null)
					{
						yThreadCache = new CacheHolder(ycurThread.ManagedThreadId);
						_htCacheHolderByThread[ycurThread] = yThreadCache;
					}
					
					return yThreadCache;
				}
			}
		}

		public static void HandleThreadEnded(Thread yThread)
		{
			lock (_srwlSyncRoot)
			{
				object yObj = _htCacheHolderByThread[yThread];

				if (yObj is CacheHolder)
				{
					(yObj as CacheHolder).Dispose();
					_htCacheHolderByThread.Remove(yThread);					
				}
			}
		}

		public static void CleanDeadThreads()
		{
			lock (_srwlSyncRoot)
			{
				// Keys are copied first because HandleThreadEnded removes entries during the loop,
				// which would break enumeration of the live table. The nested lock on the same
				// object is reentrant, so it does not deadlock.
				ArrayList threadsCopy = new ArrayList(_htCacheHolderByThread.Keys);

				foreach(Thread ythread in threadsCopy)
				{
					if (IsDeadThread(ythread))
						HandleThreadEnded(ythread);
				}
			}
		}
		
		/// <summary>
		/// Only the Aborted or Stopped flags count as dead, so unstarted, running or waiting
		/// threads keep their cache.
		/// </summary>
		public static bool IsDeadThread(Thread yThread)
		{
			if ( (yThread.ThreadState & ThreadState.Aborted) ==
				ThreadState.Aborted)
				return true;

			if ( (yThread.ThreadState & ThreadState.Stopped) ==
				ThreadState.Stopped)
				return true;


			return false;
		}		

		[Serializable]
		public class CacheHolder:IDisposable
		{
			private long _threadKey;
			private object _syncRoot = new object();

			internal CacheHolder(long yThreadKey)
			{
				_threadKey = yThreadKey;
			}
			
			~CacheHolder()
			{
				Dispose();
			}

			private Hashtable _htCache = new Hashtable();
			
			public long ThreadKey
			{
				get {return _threadKey;}
			}

			public object GetData(object yKey)
			{
				lock (_syncRoot)
				{
					return _htCache[yKey];
				}
			}

			public object GetData(object yKey, object yDefault)
			{
				lock (_syncRoot)
				{
					object yResult = _htCache[yKey];

					// A stored null is treated like a missing key, so the default is returned.
					if (yResult == null)
						yResult = yDefault;
					
					return yResult;
				}
			}

			public object GetEnsuredData (object yKey, object yEnsuredContent)
			{
				lock (_syncRoot)
				{
					object yContent = _htCache[yKey];

					// When a non-null value already exists, yEnsuredContent is ignored and the
					// existing value is returned.
					if (yContent == null)
					{
						yContent = yEnsuredContent;
						_htCache[yKey] = yContent;
					}

					return yContent;
				}
			}

			public void SetData(object yKey, object yValue)
			{
				lock (_syncRoot)
				{
					_htCache[yKey] = yValue;
				}
			}

			public void Dispose()
			{
				// Exceptions from each Dispose are swallowed so one failing value does not stop
				// the rest from being disposed.
				foreach (object yObj in _htCache.Values)
				{
					try
					{
						if (yObj is IDisposable)
							((IDisposable)yObj).Dispose();
					}
					catch
					{
					}
				}
				
				_htCache.Clear();
			}
		}		
	}
}
