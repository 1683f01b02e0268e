using System;

namespace CALNETEC.Windows.Forms
{
	/// <summary>
	/// A disposable object without a finalizer: its resources are freed only by Dispose.
	/// </summary>
	public class NonFinalizeDisposable : IDisposable
	{
		public NonFinalizeDisposable()
		{
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
		}
	}
}
