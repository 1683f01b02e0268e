/*
 * Adapts a delegate to IProgressSink: each SetProgress call forwards the progress object to the
 * callback given at construction, and Dispose drops that reference.
 */
using System;

namespace CALNETEC.Common
{

	[Serializable]
	public class ProgressSinkWithCallback : MarshalByRefWithLifetimeManagement, IProgressSink
	{
		private Action<IProgress> _setProgressCallback = null;

		public ProgressSinkWithCallback(Action<IProgress> yCallBack)
		{
			_setProgressCallback = yCallBack;
		}

		protected override void Dispose(bool yInDispose)
		{
			base.Dispose(yInDispose);

			_setProgressCallback = null;
		}

		#region unmittelbar verfügbare Methode für Aufrufe über Remoting

		/// <summary>
		/// OneWay lets a remoting caller return without waiting for the callback.
		/// </summary>
		[System.Runtime.Remoting.Messaging.OneWay]
		public void SetProgress(IProgress yProgress)
		{
			_setProgressCallback(yProgress);
		}

		#endregion

	}

}
