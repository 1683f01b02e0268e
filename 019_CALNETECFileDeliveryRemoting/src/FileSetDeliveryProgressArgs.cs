/*
 * Passed to the progress and completion callbacks, carrying the success flag as it stood when the
 * args were built, a progress snapshot, and the listener holding the errors so far.
 */
using System;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.FileDelivery.Remoting
{
	[Serializable()]
	[System.Reflection.ObfuscationAttribute( Feature="renaming", ApplyToMembers=false)]
	public class
	FileSetDeliveryProgressArgs
	{
		private FileSetDeliveryProgress _progress;
		private bool _cancel = false;
		private bool _success = false;
		private ExceptionListener _listener;

		public FileSetDeliveryProgressArgs (bool ySuccess, FileSetDeliveryProgress yProgress, ExceptionListener yListener)
		{
			_success = ySuccess;
			_progress = yProgress;
			// For per-file reports this is a sublistener, while the completion report gets the
			// delivery's root listener.
			_listener = yListener;
		}
		public FileSetDeliveryProgress Progress { get { return _progress; } }
		public bool Cancel { get { return _cancel; } set { _cancel = value; } }
		public bool Success { get { return _success; } }
		public ExceptionListener ExceptionListener { get { return _listener; } }
	}
}
