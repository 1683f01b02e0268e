using System;
using System.Collections;
using CALNETEC.Runtime.InteropServices;

namespace CALNETEC.Windows.Forms.Tools.Design
{
	/// <summary>
	/// Receives the calls of a WH_CALLWNDPROC hook: every message sent to a window of the
	/// thread, before the window gets it.
	/// </summary>
	public interface ICallWndProcListener
	{
		void CallWndProc(int ncode, IntPtr wparam, IntPtr lparam);
	}

	/// <summary>
	/// Windows hooks shared by the components of this library. The hook of the calling thread is
	/// installed with the first listener and removed with the last.
	/// </summary>
	public class DesignerHooks
	{
		private static ArrayList callWndProcListeners = new ArrayList();
		private static IntPtr callWndProcHook = IntPtr.Zero;
		// Kept referenced, so that the delegate handed to Windows is not collected.
		private static NativeMethods.HookProc callWndProc = new NativeMethods.HookProc(CallWndProc);

		private DesignerHooks()
		{
		}

		public static void AddCallWndProcListener(ICallWndProcListener listener)
		{
			if(callWndProcListeners.Contains(listener))
				return;
			callWndProcListeners.Add(listener);
			if(callWndProcHook == IntPtr.Zero)
				callWndProcHook = NativeMethods.SetWindowsHookEx(NativeMethods.WH_CALLWNDPROC, callWndProc, IntPtr.Zero, NativeMethods.GetCurrentThreadId());
		}

		public static void RemoveCallWndProcListener(ICallWndProcListener listener)
		{
			callWndProcListeners.Remove(listener);
			if(callWndProcListeners.Count == 0 && callWndProcHook != IntPtr.Zero)
			{
				NativeMethods.UnhookWindowsHookEx(callWndProcHook);
				callWndProcHook = IntPtr.Zero;
			}
		}

		private static IntPtr CallWndProc(int nCode, IntPtr wParam, IntPtr lParam)
		{
			IntPtr hook = callWndProcHook;
			// A listener may remove itself while it is called, so a copy is walked.
			foreach(ICallWndProcListener listener in callWndProcListeners.ToArray())
				listener.CallWndProc(nCode, wParam, lParam);
			return NativeMethods.CallNextHookEx(hook, nCode, wParam, lParam);
		}
	}
}
