using System;
using System.Threading;

namespace CALNETEC.Common
{
	/// <summary>
	/// LockObject bei dem der Sperrmechanismus frei gewählt werden kann.
	/// </summary>
    [Serializable()]
	public class SimpleLock : System.MarshalByRefObject, IDisposable
	{
		/// <summary>
		/// Versucht einen Lock auf ein Objekt anzulegen. Klappt das nicht 
		/// wird null zurückgegeben.
		/// </summary>
		/// <param name="yLockOject">Objekt für das ein sicherer Zugriff hergestellt werden soll.</param>
		/// <returns>IDisposable von der der Lock freigegeben wird.</returns>
		public static IDisposable TrySimpleLock(object yLockOject)
		{
			bool lockGot;
			// TryEnter without a timeout returns at once; null means another thread holds the
			// lock.
			IDisposable slock = new SimpleLock(yLockOject, out lockGot);
			if(!lockGot)
			{
				// _locked is false here, so Dispose does not call Monitor.Exit.
				slock.Dispose();
				slock = null;
			}
			return slock;
		}

        private bool _locked = false;
        private object _lockObject;
		private object _syncRoot = new object();

		/// <summary>
		/// Standardkonstruktion
		/// </summary>
		/// <param name="yLockObject">Objekt welches vor fremden Zugriff gesichert werden soll.</param>
		public SimpleLock(object yLockObject)
		{
			_lockObject = yLockObject;
			Lock();
		}

		/// <summary>
		/// Private Konstruktion. Nur über TrySimpleLock erreichbar.
		/// </summary>
		/// <param name="yLockObject">Objekt welches vor fremden Zugriff gesichert werden soll.</param>
		/// <param name="yLockGot">OUT PARAM indiziert das ein Lock gesetzt werden konnte.</param>
		private SimpleLock(object yLockObject, out bool yLockGot)
		{
			_lockObject = yLockObject;
			if (Monitor.TryEnter(_lockObject))
			{
				_locked = true;
				yLockGot = true;
			}
			else
				yLockGot = false;
		}

		/// <summary>
		/// Standarddestruktor
		/// </summary>
		~SimpleLock()
		{
			// Runs on the finalizer thread, which does not own the monitor; Monitor.Exit then
			// throws SynchronizationLockException, which is swallowed below.
			Dispose(false);
		}

		/// <summary>
		/// interne Ableitung um den Garbage-Controller vom Destruktor abhängig zu machen
		/// </summary>
		/// <param name="yInDispose">Aufruf erfolgte explicite</param>
		protected virtual void Dispose(bool yInDispose)
		{
			lock(_syncRoot)
			{
				if(_locked)
				{
					try
					{
						// Monitor ownership is per thread: Exit only succeeds on the thread that
						// entered. The failure is swallowed and _locked is cleared anyway.
						Monitor.Exit(_lockObject);
					}
					catch {}
					_locked = false;
				}
			}
		}

		#region IDisposable Member

		/// <summary>
		/// Ableitung von IDisposable
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion

		/// <summary>
		/// Objekt sperren.
		/// </summary>
		public void Lock()
		{
			lock (_syncRoot)
			{
				if (!_locked)
				{
					Monitor.Enter(_lockObject);
					_locked = true;
				}
			}
		}

		/// <summary>
		/// Objekt freigeben.
		/// </summary>
		public void Unlock()
		{
			lock (_syncRoot)
			{
				if (_locked)
				{
					// Unlike Dispose, an Exit from a thread that did not enter throws to the
					// caller, and _locked stays true.
					Monitor.Exit(_lockObject);
					_locked = false;
				}
			}
		}
	}
}
