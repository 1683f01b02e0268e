/*
 * Wraps a native top-level window handle and provides static helpers that list the visible windows
 * and find, restore and activate them by title and class. GetWindows runs the user32 window
 * enumeration with a callback that wraps each handle and keeps only the visible ones. The search
 * helpers then filter that snapshot by title text and class name. Title, class name and visibility
 * are read from the system on every access, while the process id is fetched once and cached.
 * Bringing a window forward is a chain of restore, foreground and top-of-Z-order calls that stops
 * at the first failure.
 */
#region using

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace CALNETEC.Windows.Forms
{
    public sealed class WindowsWindow : IWin32Window
    {
        #region BringToFront

        /// <summary>
        /// A minimised window is restored first, and a window that is not minimised counts as
        /// restored. Each later step runs only if the one before it succeeded, so the result turns
        /// false at the first failing step, which is logged. A null window gives false without any
        /// call.
        /// </summary>
        public static bool BringToFront(IWin32Window yParent)
        {
            if (yParent == null) return false;

            bool rc = false;

            if (APIsUser32.IsIconic(yParent.Handle)) rc = APIsUser32.ShowWindow(yParent.Handle, APIsEnums.ShowWindowStyles.RESTORE);
            else rc = true;

            if (!rc) DebugLog.WriteLine("Fehler beim Wiederherstellen des Fensters {0}!", yParent);

            if (rc)
            {
                rc = APIsUser32.SetForegroundWindow(yParent.Handle);
                if (!rc) DebugLog.WriteLine("Fehler beim Invordergrundbringen(SetForegroundWindow) des Fensters {0}!", yParent);
            }

            if (rc)
            {
                rc = APIsUser32.BringWindowToTop(yParent.Handle);
                if (!rc) DebugLog.WriteLine("Fehler beim Invordergrundbringen(BringWindowToTop) des Fensters {0}!", yParent);
            }

            return rc;
        }

        public static WindowsWindow[] GetWindows()
        {
            WindowList wl = new WindowList();

            // The callback runs once per top-level window; AddWindow always returns true, so the
            // enumeration continues until every window has been seen. The last argument is not
            // used by AddWindow.
            APIsUser32.EnumWindows(new APIsUser32.WinCallBack(wl.AddWindow), 0);

            return wl.ToArray();
        }

        /// <summary>
        /// The title prefix is compared after upper-casing both sides, and the class name with
        /// PELMETRAEqualsCI. Only the first match in enumeration order is brought forward, and its
        /// result is returned.
        /// </summary>
        public static bool BringToFrontStartsWith(string yTitleStartsWith, string yClassName)
        {
            string startsWith = yTitleStartsWith.ToUpper();

            foreach (WindowsWindow window in WindowsWindow.GetWindows())
                if (window.Visible && window.Title.ToUpper().StartsWith(startsWith) && window.ClassName.PELMETRAEqualsCI(yClassName)) return window.BringToFront();

            return false;
        }

        public static WindowsWindow[] GetWindowsWithTitleContainsAnyOf(params string[] ySearchTexts)
        {
            return GetWindowsWithClassAndWithTitleContainsAnyOf("", ySearchTexts);
        }

        /// <summary>
        /// A null, empty or blank class name turns off the class filter. Search texts are
        /// upper-cased once, and the break adds a window only once even when several texts match.
        /// Example: the texts "abc" and "bc" against the title "xABCx" add that window a single
        /// time.
        /// </summary>
        public static WindowsWindow[] GetWindowsWithClassAndWithTitleContainsAnyOf(string yClassName, params string[] ySearchTexts)
        {
            List<WindowsWindow> wws = new List<WindowsWindow>();

            List<string> searchTexts = new List<string>();
            foreach (string searchText in ySearchTexts) searchTexts.Add(searchText.ToUpper());

            bool filterForClass = !yClassName.IsNullOrEmptyTrimmed();

            foreach (WindowsWindow window in WindowsWindow.GetWindows())
            {
                if (window.Visible)
                {
                    if (!filterForClass || window.ClassName.PELMETRAEqualsCI(yClassName))
                    {
                        string title = window.Title.ToUpper();
                        foreach (string searchText in searchTexts) if (title.Contains(searchText)) { wws.Add(window); break; }
                    }
                }
            }

            return wws.ToArray();
        }

        /// <summary>
        /// Matches titles containing the GUID in hyphenated "D" form or braced "B" form and brings
        /// every match forward. Returns true if any window matched, whatever BringToFront reported.
        /// </summary>
        public static bool BringToFrontWithGuid(Guid yID)
        {
            bool ret = false;
            foreach (WindowsWindow window in GetWindowsWithTitleContainsAnyOf(yID.ToString("D"), yID.ToString("B")))
            {
                window.BringToFront();
                ret = true;
            }
            return ret;
        }

        public static bool BringToFront(string yTitle, string yClassName)
        {
            foreach (WindowsWindow window in GetWindows()) if (window.Visible && window.Title.PELMETRAEqualsCI(yTitle) && window.ClassName.PELMETRAEqualsCI(yClassName)) return window.BringToFront();
            return false;
        }

        private class WindowList
        {
            private List<WindowsWindow> _list = new List<WindowsWindow>();

            internal WindowsWindow[] ToArray()
            {
                return _list.ToArray();
            }

            /// <summary>
            /// wasFirst is true while nothing has been kept yet, so the first visible window kept
            /// carries WasFirst; invisible windows seen before it also get true but are discarded.
            /// </summary>
            internal bool AddWindow(IntPtr hwnd, int lParam)
            {
                WindowsWindow ww = new WindowsWindow(hwnd, _list.Count == 0);

                if (ww.Visible) _list.Add(ww);

                return true;
            }
        }

        #endregion

        #region GetWindowsWindowXXX, WindowsWindow

        /// <summary>
        /// A zero handle yields 0 without calling the API.
        /// </summary>
        private static uint GetWindowsWindowPID(IntPtr yHWND)
        {
            uint pid = 0;

            if (yHWND != IntPtr.Zero) APIsUser32.GetWindowThreadProcessId(yHWND, out pid);

            return pid;
        }

        private static string GetWindowsWindowTitle(IntPtr yHWND)
        {
            string title = "";

            if (yHWND != IntPtr.Zero) // HWND unbedingt prüfen! NullReferenceException ist sonst sehr schwer aufzuspüren (da sie innerhalb von GetWindowText ausgelöst wird und ein Mega-StackTrace ausgibt ohne irgenteinen Hinweis auf die Ursache!).
            {
                // 256 characters at 2 bytes each gives the 512-byte buffer. The count passed to
                // GetWindowText includes the terminating null, so at most 255 title characters are
                // read. Errors are logged and leave the title empty.
                int length = 256;

                using (HGlobalMemory memory = new HGlobalMemory(length * 2))
                {
                    if (memory.IsValidPointer)
                    {
                        try
                        {
                            int copiedLength = APIsUser32.GetWindowText(yHWND, memory.MemoryPointer, length);
                            if (copiedLength > 0) title = Marshal.PtrToStringAuto(memory.MemoryPointer, copiedLength);
                        }
                        catch (Exception ex)
                        {
                            DebugLog.WriteLine("Fehler: {0}", ex.ToString());
                        }
                    }
                }
            }

            return title;
        }

        private static string GetWindowsWindowClass(IntPtr yHWND)
        {
            string className = "";

            if (yHWND != IntPtr.Zero) // HWND unbedingt prüfen! NullReferenceException ist sonst sehr schwer aufzuspüren (da sie innerhalb von GetClassName ausgelöst wird und ein Mega-StackTrace ausgibt ohne irgenteinen Hinweis auf die Ursache!).
            {
                // Same buffer sizing as for the title: 512 bytes for 256 characters including the
                // terminator.
                int length = 256;

                using (HGlobalMemory memory = new HGlobalMemory(length * 2))
                {
                    if (memory.IsValidPointer)
                    {
                        try
                        {
                            int copiedLength = APIsUser32.GetClassName(yHWND, memory.MemoryPointer, length);
                            if (copiedLength > 0) className = Marshal.PtrToStringAuto(memory.MemoryPointer, copiedLength);
                        }
                        catch (Exception ex)
                        {
                            DebugLog.WriteLine("Fehler: {0}", ex.ToString());
                        }
                    }
                }
            }

            return className;
        }

        private static bool GetWindowsWindowVisible(IntPtr yHWND)
        {
            return APIsUser32.IsWindowVisible(yHWND);
        }

        #endregion

        #region Members

        private IntPtr _hWnd = IntPtr.Zero;

        #endregion

        #region Constructor

        internal WindowsWindow(IntPtr yHWnd, bool yWasFirst)
        {
            _hWnd = yHWnd;
            _wasFirst = yWasFirst;
        }

        #endregion

        #region Properties

        public IntPtr HWnd
        {
            get { return _hWnd; }
        }

        public string ClassName
        {
            get { return GetWindowsWindowClass(this.HWnd); }
        }

        public string Title
        {
            get { return GetWindowsWindowTitle(this.HWnd); }
        }

        public bool Visible
        {
            get { return GetWindowsWindowVisible(this.HWnd); }
        }

        private bool _wasFirst = false;

        public bool WasFirst
        {
            get { return _wasFirst; }
        }

        /// <summary>
        /// Cached on first read, including a value of 0, so later reads do not query the system
        /// again.
        /// </summary>
        private uint? _pid = null;

        public uint PID
        {
            get
            {
                if (_pid == null) _pid = GetWindowsWindowPID(this.HWnd);
                return _pid.Value;
            }
        }

        #endregion

        #region IWin32Window, ToString, BringToFront, Close

        public override string ToString()
        {
            return string.Format("{0} [{1}, {2}, PID={3}]", this.Title, this.ClassName, this.HWnd, this.PID);
        }

        IntPtr IWin32Window.Handle
        {
            get { return this.HWnd; }
        }

        public bool BringToFront()
        {
            return WindowsWindow.BringToFront(this);
        }

        /// <summary>
        /// With yWait, SendMessage returns only after the window has handled WM_CLOSE, and that
        /// counts as success. Otherwise PostMessage only queues the message and its return value is
        /// reported. A zero handle returns false without sending anything.
        /// </summary>
        public bool Close(bool yWait = true)
        {
            bool ret = false;

            if (this.HWnd != IntPtr.Zero)
            {
                int msg = 0x0010; // WM_CLOSE
                IntPtr lParam = IntPtr.Zero;
                IntPtr wParam = IntPtr.Zero;

                if (yWait) { APIsUser32.SendMessage(this.HWnd, msg, lParam, ref wParam); ret = true; }
                else ret = APIsUser32.PostMessage(this.HWnd, msg, lParam, ref wParam);

                if (!ret) DebugLog.WriteLine("Fehler beim Scließen(SendMessage(WM_CLOSE)) des Fensters {0}!", this);
            }

            return ret;
        }

        #endregion

        #region IsActive

        public bool IsActive
        {
            get
            {
                WINDOWINFO? wi = GetWindowInfo();
                // Any other status, or a failed GetWindowInfo, makes the window count as inactive.
                if (wi != null && wi.Value.dwWindowStatus == 1) return true; // WS_ACTIVECAPTION
                return false;
            }
        }

        private WINDOWINFO? GetWindowInfo()
        {
            WINDOWINFO wi = new WINDOWINFO();
            // GetWindowInfo needs cbSize set to the structure size before the call.
            wi.cbSize = (uint)Marshal.SizeOf(wi);

            if (APIsUser32.GetWindowInfo(this.HWnd, ref wi)) return wi;

            return null;
        }

        #endregion
    }
}
