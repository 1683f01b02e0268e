/*
 * Tracks how many disable requests are outstanding and reports enabled only while none remain.
 * Each push adds one and each pop removes one, never going below zero, with all changes made under
 * a lock. A nested disposable section pushes on creation and pops once when it is disposed or
 * finalized, so it can wrap a block of code.
 */
using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// Enabled status working with a stack of disable requests
	/// </summary>
	[Serializable]
	public class StatusStack
	{
		public StatusStack()
		{
		}
		/// <summary>
		/// Passing false starts with one request pending, so one pop is needed before Enabled turns
		/// true.
		/// </summary>
		public StatusStack(bool yEnabled)
		{
			if(!yEnabled)
            {
                PushDisable();
            }
        }

		#region Properties
		public bool Enabled
		{
			get
			{
				lock(this)
				{
					return _count==0;
				}
			}
		}
		#endregion
		#region Methodes

		public void
			PushDisable()
		{
			lock(this)
			{
				_count++;
			}
		}

		public void
			PopDisable()
		{
            lock(this)
            {
				// Surplus pops are ignored: two pushes followed by three pops leave the count at
				// zero.
				if(_count>0)
				{
				   _count--;
				}
            }
		}

		/// <summary>
		/// Push and Pop as from C++
		/// </summary>
		public IDisposable
			PushPopSection()
		{
			return new StatusStackPushPopSection(this);
		}

		private class StatusStackPushPopSection : IDisposable
		{
			public StatusStackPushPopSection(StatusStack yStatusStack)
			{
				_statusStack = yStatusStack;
                _statusStack.PushDisable();
			}

			~StatusStackPushPopSection()
			{
				Dispose(false);
			}

			protected virtual void Dispose(bool yInDispose)
			{
				lock(this)
				{
					// The flag limits each section to a single pop, even if Dispose is called
					// again or the finalizer runs later.
					if(!_popped)
					{
						_statusStack.PopDisable();
						_popped = true;
					}
				}
			}

			#region IDisposable Members

			public void Dispose()
			{
				Dispose(true);
			}

			#endregion

            private StatusStack _statusStack = null;
			private bool _popped = false;
		}
		#endregion

		#region Member Variables
		private int _count = 0;
		#endregion
	}
}
