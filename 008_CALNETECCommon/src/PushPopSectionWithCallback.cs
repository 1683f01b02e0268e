using System;
using CALNETEC.Common.Delegates;

namespace CALNETEC.Common
{
	/// <summary>
	/// Push and Pop as from C++: the section calls its pop callback once, when it is disposed, or - if nobody
	/// disposes it - when it is finalized.
	/// </summary>
	public class PushPopSectionWithCallback : IDisposable
	{
		private BoolTellerDelegate _popCallback = null;
		private bool _popped = false;

		/// <summary>
		/// The callback is called with yInDispose: true from Dispose, false from the finalizer.
		/// </summary>
		public PushPopSectionWithCallback(BoolTellerDelegate yPopCallback)
		{
			_popCallback = yPopCallback;
		}

		public PushPopSectionWithCallback(Action yPopCallback)
			: this((bool yInDispose) => yPopCallback())
		{
		}

		/// <summary>
		/// Calls yPush at once and returns the section that calls yPop when it is disposed.
		/// </summary>
		public static PushPopSectionWithCallback Section(Action yPush, Action yPop)
		{
			yPush();
			return new PushPopSectionWithCallback(yPop);
		}

		~PushPopSectionWithCallback()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool yInDispose)
		{
			// Guarded by _popped so the callback runs at most once, whether Dispose or the
			// finalizer runs first.
			BoolTellerDelegate callback = null;
			lock (this)
			{
				if (!_popped)
				{
					_popped = true;
					callback = _popCallback;
					_popCallback = null;
				}
			}
			if (callback != null)
				callback(yInDispose);
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
