using System;

namespace CALNETEC.Common
{
	interface IE2KClipBoardFormatListenerHandlerHost
	{
		IntPtr Handle { get; }
		/// <summary>
		/// Check this before reading Handle, because reading Handle forces the window handle to be
		/// created.
		/// </summary>
		bool IsHandleCreated { get; }
		void OnClipboardFormatChanged();
	}
}
