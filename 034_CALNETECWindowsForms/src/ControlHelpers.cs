using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;


using CALNETEC.Common;
using CALNETEC.Common.Exceptions;



namespace CALNETEC.Windows.Forms
{
    /// <summary>
    /// Die Klasse bietet diverse Hilfsmethoden für Windows-Controls.
    /// </summary>
    public partial class ControlHelpers
    {
		#region Tool-Methoden
        /// <summary>
        /// Standard für die maximale Höhe in GetControlNamePath.
        /// </summary>
        public const int DefaultControlNamePathMaxHeight = 3;
        /// <summary>
        /// Standard-Trennzeichen in GetControlNamePath.
        /// </summary>
        public const string DefaultControlNamePathSeparator = ".";
        /// <summary>
        /// Standard-Prefix für die Root-Form in GetControlNamePath.
        /// </summary>
        public const string DefaultControlNameRootPrefix = ":";

		/// <summary>
        /// Ermittelt den Fensternamen eines Controls bis hinunter/hinauf (des Root-Controls).
        /// Wird in die Methode GetControlNamePath mit den statischen Standards aufgerufen.
        /// </summary>
        /// <param name="yControl">Fenster-Control / irgend ein Control.</param>
        public static string GetControlNamePath(Control yControl)
        {
            // These literals equal DefaultControlNamePathMaxHeight,
            // DefaultControlNamePathSeparator and DefaultControlNameRootPrefix. Changing the
            // constants does not change this overload.
            return GetControlNamePath(yControl,3,".",":");
        }
        /// <summary>
        /// Ermittelt den Fensternamen eines Controls bis hinunter/hinauf (des Root-Controls).
        /// </summary>
        /// <param name="yControl">Fenster-Control / irgend ein Control.</param>
        /// <param name="yMaxHeight">Maximale Höhe, die abgelaufen wird.</param>
        /// <param name="yPathSeparator">Verwendendes Trennzeichen zwischen den Namen.</param>
        /// <param name="yRootPrefix">Prefix-Zeichen, wenn Control zugleich die Root-Form ist.</param>
        public static string GetControlNamePath(Control yControl, int yMaxHeight, string yPathSeparator, string yRootPrefix)
        {
            // yMaxHeight drops by one per parent level. Below 1 a level contributes no name, but
            // the climb continues to the form. Example with height 3: form "Main" > "p1" > "g" >
            // "t" > "tb" gives ":Main.g.t.tb", leaving out "p1" at height 0.
            string myOwnerNamePath = "";
            // A null control throws here.
            string myOwnerName = yControl.Name;
            if (yMaxHeight <= 0)
                myOwnerName = "";

            // A form always ends the climb and is named with the root prefix, whatever height
            // remains.
            if (yControl is Form)
            {
                // Die Root-Form/UserControl aufgelaufen.
                if (yControl is IGUIStateTagged) myOwnerName = (yControl as IGUIStateTagged).GUIStateName;
                else myOwnerName = yControl.Name;
                myOwnerName = yRootPrefix + myOwnerName;
            }
            else
            {
                // A non-form IGUIStateTagged control also ends the climb. Its GUIStateName stands
                // alone, without prefix and without parents.
                if (yControl is IGUIStateTagged) myOwnerName = (yControl as IGUIStateTagged).GUIStateName;
                else
                {
                    // Fenster bis zum RootForm aufrufen.
                    if (yControl.Parent != null)
                        myOwnerNamePath = GetControlNamePath(yControl.Parent,yMaxHeight-1,yPathSeparator,yRootPrefix);
                }
            }

            // Empty parts are dropped, so no leading, trailing or doubled separator appears.
            if (myOwnerNamePath != "" && myOwnerName == "")
                return myOwnerNamePath;
            if (myOwnerNamePath == "" && myOwnerName != "")
                return myOwnerName;
            if (myOwnerNamePath != "" && myOwnerName != "")
                return myOwnerNamePath + yPathSeparator + myOwnerName;

            // Reached only when both parts are empty.
            return "";
        }

 
        internal static void CloseRegKeys(System.Collections.IEnumerable yEnumerable)
        {
            // Entries that are not registry keys are skipped, including nulls from failed
            // OpenSubKey calls.
            foreach (object myRegKey in yEnumerable)
            {
                if (myRegKey is RegistryKey)
                {
                    try
                    {
                        (myRegKey as RegistryKey).Close();
                    }
                    catch (Exception ex)
                    {
                        // A failing Close is logged, and the remaining keys are still closed.
                        DebugLog.WriteLine("CloseRegKeys:\r\n{0}", new ExceptionInfo(ex));
                    }
                }
            }
        }


        /// <summary>
        /// Ermittelt die Registry-Einstellung der max. möglichen Anzahl, in welcher ein Prozessmacheiner Anwendung, die GraphicsDevice-Interface Handles erzeugen darf!
        /// Default-Registry ist: LocalMachine, Software, Microsoft, Windows NT, CurrentVersion, Windows, GDIProcessHandleQuota.
        /// </summary>
        public static int GetCurrentWindowsQuotaGDIHandles()
        {
            // "GDIProcessHandleQuota" ist die maximale Anzahl an GDI-Handles
            int myMaxGDIHandles = 10000;

            // Every opened key goes into this list, so all of them are closed after the try, even
            // after a failure midway.
            System.Collections.ArrayList myOpenedKeys = new System.Collections.ArrayList();
            try
            {
                // Keys are opened read-only. A missing key returns null, the next OpenSubKey on it
                // throws, and the catch keeps the default of 10000.
                RegistryKey myLocalMachine = Registry.LocalMachine.OpenSubKey ("Software");
                            myOpenedKeys.Add (myLocalMachine);

                RegistryKey myMicrosoft = myLocalMachine.OpenSubKey ("Microsoft");
                            myOpenedKeys.Add (myMicrosoft);

                RegistryKey myWindowsNT = myMicrosoft.OpenSubKey ("Windows NT");
                            myOpenedKeys.Add (myWindowsNT);

                RegistryKey myCurrentVersion = myWindowsNT.OpenSubKey ("CurrentVersion");
                            myOpenedKeys.Add (myCurrentVersion);

                RegistryKey myWindows = myCurrentVersion.OpenSubKey ("Windows");
                            myOpenedKeys.Add (myWindows);

                // A missing value keeps 10000. A value that does not convert to int throws and
                // keeps it as well.
                object myHandleQuota = myWindows.GetValue ("GDIProcessHandleQuota");
                if (myHandleQuota != null)
                    myMaxGDIHandles = Convert.ToInt32 (myHandleQuota);
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("GetCurrentWindowsQuotaGDIHandles:\r\n{0}", new ExceptionInfo(ex));
            }

            // Registry wieder schliessen.
            CloseRegKeys (myOpenedKeys);

            return myMaxGDIHandles;
        }


        /// <summary>
        /// Setzt in die Registry die max. möglichen Anzahl, in welcher ein Prozessmacheiner Anwendung, die GraphicsDevice-Interface Handles erzeugen darf!
        /// Diese Einstellung ist Betriebssystem-weit und für ALLE Anwendungen verfügbar.
        /// Default-Registry ist: LocalMachine, Software, Microsoft, Windows NT, CurrentVersion, Windows, GDIProcessHandleQuota.
        /// </summary>
        /// <returns>true, wenn der Wert gesetzt wurde.</returns>
        public static bool SetCurrentWindowsQuotaGDIHandles(int yMaxHandleCount)
        {
            // "GDIProcessHandleQuota" ist die maximale Anzahl an GDI-Handles
            bool myReturnWert = false;

            System.Collections.ArrayList myOpenedKeys = new System.Collections.ArrayList();
            try
            {
                RegistryKey myLocalMachine = Registry.LocalMachine.OpenSubKey ("Software");
                            myOpenedKeys.Add (myLocalMachine);

                RegistryKey myMicrosoft = myLocalMachine.OpenSubKey ("Microsoft");
                            myOpenedKeys.Add (myMicrosoft);

                RegistryKey myWindowsNT = myMicrosoft.OpenSubKey ("Windows NT");
                            myOpenedKeys.Add (myWindowsNT);

                RegistryKey myCurrentVersion = myWindowsNT.OpenSubKey ("CurrentVersion");
                            myOpenedKeys.Add (myCurrentVersion);

                // Opening this key writable needs write access to LocalMachine. Without it the
                // call throws and the method returns false.
                RegistryKey myWindows = myCurrentVersion.OpenSubKey ("Windows",true);
                // Convert.ToUInt16 accepts only 0 to 65535, and other counts throw
                // OverflowException so the method returns false. The value is stored as a DWORD.
                myWindows.SetValue ("GDIProcessHandleQuota",Convert.ToUInt16(yMaxHandleCount),RegistryValueKind.DWord);
                // Closed here directly, because this key is not in the list.
                myWindows.Close();

                myReturnWert = true;
            }
            catch (Exception ex)
            {
                DebugLog.WriteLine("SetCurrentWindowsQuotaGDIHandles:\r\n{0}", new ExceptionInfo(ex));
            }

            // Registry wieder schliessen.
            CloseRegKeys (myOpenedKeys);

            return myReturnWert;
        }

 

        /// <summary>
        /// Damit ist es möglich, beliebige Delegates in der GUI-Ebene durchzuführen, später irgendwann sicherer!!!!
        /// </summary>
        [Obsolete("Nicht mehr verwenden, das macht AppDoEvents!!!",true)]
        public static object InvokeNotInGUIThread(Delegate yDelegate, params object[] yParameters)
        {
            // Arbeiter kapseln
            InvokeNotInGUIThreadInvokeWorkerHolder myDelegateHolder = new InvokeNotInGUIThreadInvokeWorkerHolder(yDelegate, yParameters);
            // Jetzt gibt es verschiedene Möglichkeiten
            if (myDelegateHolder.StartDoit())
            {
                // Polls every 50 ms and pumps messages in between, so a calling UI thread keeps
                // responding while the pool thread runs. The method is marked obsolete as an
                // error, so no call to it compiles.
                myDelegateHolder.WaitForFinishWithAppDoEvents(50);
            }
            else
            {
                DebugLog.WriteLine("Konnt nicht im ThreadPool einordnen!! Führe daher Synchron durch!!!");
                // If the pool refuses the work item, the delegate runs synchronously on the
                // calling thread.
                myDelegateHolder.DoIt(null);
            }

            // Hat es Exceptions gegeben, wirf sie.
            if (myDelegateHolder.Exception != null)
                throw myDelegateHolder.Exception;

            // Reached only when the delegate did not throw. Its exceptions, wrapped by
            // DynamicInvoke in TargetInvocationException, are rethrown above.
            return myDelegateHolder.ReturnWert;
        }


        /// <summary>
        /// Damit ist es möglich, beliebige Delegates in der GUI-Ebene, also gefahrenlos durchzuführen!!!
        /// </summary>
        /// <param name="yControl">Gesuchtes Control.</param>
        /// <param name="yInvokeIfNoHandle">
        /// True, wenn bei nicht vorhandenem Control-Handle der betreffende Code trotzdem ausgeführt werden soll.
        /// </param>
        /// <param name="yDelegate">Aufzurufender Delegate</param>
        /// <param name="yParameters">Parameter für den aufzurufenden Delegate.</param>
        public static bool InvokeInGUIThread(Control yControl,bool yInvokeIfNoHandle, Delegate yDelegate, params object[] yParameters)
        {
            object myReturnWert = null;
            // The delegate's result is discarded.
            return InvokeInGUIThread(yControl,yInvokeIfNoHandle,out myReturnWert, yDelegate, yParameters);
        }


        /// <summary>
        /// Damit ist es möglich, beliebige Delegates in der GUI-Ebene, also gefahrenlos durchzuführen!!!
        /// </summary>
        /// <param name="yControl">Gesuchtes Control.</param>
        /// <param name="yDelegate">Aufzurufender Delegate</param>
        /// <param name="yParameters">Parameter für den aufzurufenden Delegate.</param>
        public static bool InvokeInGUIThread(Control yControl, Delegate yDelegate, params object[] yParameters)
        {
            object myReturnWert = null;
            // Without a handle nothing runs in this overload.
            return InvokeInGUIThread(yControl, false, out myReturnWert, yDelegate, yParameters);
        }


        /// <summary>
        /// Damit ist es möglich, beliebige Delegates in der GUI-Ebene, also gefahrenlos durchzuführen!!!
        /// </summary>
        /// <param name="yControl">Gesuchtes Control.</param>
        /// <param name="yInvokeIfNoHandle">
        /// True, wenn bei nicht vorhandenem Control-Handle der betreffende Code trotzdem ausgeführt werden soll.
        /// </param>
        /// <param name="yReturnWert">Returnierter Retourwert durch den Delegate.</param>
        /// <param name="yDelegate">Aufzurufender Delegate</param>
        /// <param name="yParameters">Parameter für den aufzurufenden Delegate.</param>
        public static bool InvokeInGUIThread(Control yControl, bool yInvokeIfNoHandle, out object yReturnWert, Delegate yDelegate, params object[] yParameters)
        {
            // A result of true means the caller must not run the code itself: it ran through
            // Invoke, ran directly without a handle, or was dropped for a disposed control. A
            // result of false means the caller is already on the UI thread, or there is no handle
            // and yInvokeIfNoHandle is false.
            bool myReturnWert = false;
            yReturnWert = null;

            // Hole Control-Handle ohne zu invoken.
            bool myControlHandleCreated = false;
            // A null control is treated like one without a handle.
            if (yControl != null)
                myControlHandleCreated = yControl.IsHandleCreated;

            if (myControlHandleCreated)
            {
                // Hat Control Handle, prüfe jetzt, ob invoken
                if (yControl.IsDisposed ||          // Handle vorhanden, aber schon disposed.
                    yControl.Disposing)             // Gerade am Disposen.
                {
                    // On a disposed or disposing control the delegate is not run, yet true is
                    // returned.
                    myReturnWert = true;
                }
                else
                {
                    // Schauen, ob InovkeRequired.
                    if (yControl.InvokeRequired)
                    {
                        // Jetzt Invoken
                        yReturnWert = yControl.Invoke(yDelegate, yParameters);
                        // Invokern erfolgreich
                        myReturnWert = true;
                    }
                    else
                    {
                        // On the UI thread nothing runs here, and false tells the caller to
                        // execute the code directly.
                        yReturnWert = null;
                        myReturnWert = false;
                    }
                }
            }
            else
            {
                // Without a handle Invoke cannot marshal, so the delegate runs on the current
                // thread when allowed. Its exceptions come wrapped in TargetInvocationException.
                if (yInvokeIfNoHandle)
                {
                    // Invoke ohne Control-Handle, direkt im aktuellen Thread
                    yReturnWert = yDelegate.DynamicInvoke(yParameters);
                    myReturnWert = true;
                }
            }

            return myReturnWert;
        }

		/// <summary>
		/// Stellt sicher, dass das angegebene Form im sichtbaren Bereich des jeweils nächsten Screens zu liegen
		/// kommt, auch wenn nur zum Teil.
		/// </summary>
		/// <param name="yForm"></param>
		/// <returns>true, wenn am Position des Screens herumkorrigiert wurde.</returns>
		public static bool EnsureFormVisibleOnNearestScreen(Form yForm)
		{
			// PointToScreen treats this as a client point, so the result is roughly the form's
			// center in screen coordinates.
			Point screenCenter = new Point(yForm.Width / 2, yForm.Height / 2);
			screenCenter = yForm.PointToScreen(screenCenter);

			DebugLog.WriteLine("EnsureFormVisibleOnNearestScreen: Form {0} hat Position {1}.", yForm.Name, yForm.Bounds);

			Screen nearestScreen = null;
			// Squared distances avoid a square root. They need long because the squares outgrow
			// int, e.g. 50000 * 50000 = 2,500,000,000.
			long nearestSquareDistance = long.MaxValue;
			foreach (Screen screen in Screen.AllScreens)
			{
				Point screenCenter2 = screen.Bounds.Location;
				screenCenter2.Offset(screen.Bounds.Width / 2, screen.Bounds.Height / 2);
				int deltaX = screenCenter2.X - screenCenter.X;
				int deltaY = screenCenter2.Y - screenCenter.Y;
				// Casting one factor to long makes each multiplication 64-bit.
				long squareDistance = deltaX * (long) deltaX + deltaY * (long) deltaY;
				DebugLog.WriteLine("EnsureFormVisibleOnNearestScreen: Screen mit Position {0} hat SquareDistance={1}.", screen.Bounds, squareDistance);

				// Strict less-than means that on a tie the screen listed first in AllScreens wins.
				if (squareDistance < nearestSquareDistance)
				{
					nearestSquareDistance = squareDistance;
					nearestScreen = screen;
				}
			}

			if (nearestScreen != null)
			{
				DebugLog.WriteLine("EnsureFormVisibleOnNearestScreen: Nähester Screen hat Position {0} (SquareDistance={1}).", nearestScreen.Bounds, nearestSquareDistance);

				Point formPoint1 = yForm.Location;
				Point formPoint2 = yForm.PointToScreen(new Point(yForm.Width, yForm.Height));

				// Offsets add up from the original corners. On a screen spanning Y 0..1080, a form
				// at top -10 with bottom 1100 gets +10 and then -20. The net -10 puts its bottom
				// on 1080, so the bottom and right corrections win over the top and left ones.
				Point newPoint = formPoint1;
				if (formPoint1.Y < nearestScreen.Bounds.Top) newPoint.Offset(0, nearestScreen.Bounds.Top - formPoint1.Y);
				if (formPoint1.X < nearestScreen.Bounds.Left) newPoint.Offset(nearestScreen.Bounds.Left - formPoint1.X, 0);
				if (formPoint2.Y > nearestScreen.Bounds.Bottom) newPoint.Offset(0, nearestScreen.Bounds.Bottom - formPoint2.Y);
				if (formPoint2.X > nearestScreen.Bounds.Right) newPoint.Offset(nearestScreen.Bounds.Right - formPoint2.X, 0);

				DebugLog.WriteLine("EnsureFormVisibleOnNearestScreen: Neue Position für Form {0}: {1}", yForm.Name, newPoint);
				// Returns true only when the location actually changes.
				if (yForm.Location != newPoint)
				{
					yForm.Location = newPoint;
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Entfernt alle Child-Controls aus dem Parent-Control und disposed sie.
        /// </summary>
        /// <param name="yParentControl">Parent-Control. Darf null sein.</param>
        public static void ClearControls_AndDisposeThem(Control yParentControl)
        {
            if (yParentControl == null)
                return;

            // The children are copied first because disposing a child removes it from its parent's
            // collection, which would break enumeration of Controls.
            List<Control> myControlList = new List<Control>();
            foreach (Control myControl in yParentControl.Controls)
            {
                myControlList.Add(myControl);
            }

            // Removed before disposal, so the parent no longer holds them while they are disposed.
            yParentControl.Controls.Clear();
            foreach (Control myControl in myControlList)
            {
                try
                {
                    // A failing Dispose is ignored, so the remaining controls are still disposed.
                    myControl.Dispose();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Ermittelt die aktuelle Caret-Position oder Point.Empty.
        /// </summary>
        public Point GetCaretPos()
        {
            Point myCaretPoint = Point.Empty;
            try
            {
                // The Win32 call reports the caret in client coordinates. A false result or an
                // exception gives Point.Empty.
                if (!GetCaretPos(out myCaretPoint))
                    myCaretPoint = Point.Empty;
            }
            catch
            {
            }

            return myCaretPoint;
        }
        /// <summary>
        /// This static extern overload shares its name with the instance method, and the out
        /// parameter selects it.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool GetCaretPos(out Point lpPoint);

        /// <summary>
        /// Kapselt einen Delegate, der im ThreadPool ausgeführt wird, während der Aufrufer auf das Ende wartet.
        /// </summary>
        private class InvokeNotInGUIThreadInvokeWorkerHolder : IDisposable
        {
            private Delegate _delegate;
            private object[] _parameters;
            private object _returnWert;
            private System.Exception _exception;
            /// <summary>
            /// Starts unset, and DoIt sets it once after the result or exception is stored.
            /// </summary>
            private System.Threading.ManualResetEvent _mevReady = new System.Threading.ManualResetEvent(false);

            public InvokeNotInGUIThreadInvokeWorkerHolder(Delegate yDelegate, object[] yParameters)
            {
                _delegate = yDelegate;
                _parameters = yParameters;
            }

            public Delegate Delegate
            {
                get { return _delegate; }
            }

            public object[] Parameters
            {
                get { return _parameters; }
            }

            // Im ThreadPool einordnen.
            public bool StartDoit()
            {
                // Returns false when the pool refuses the item, and the caller then runs DoIt
                // itself.
                return System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DoIt), null);
            }

            // Warten, bis fertig, und dabei die Nachrichten abarbeiten.
            public void WaitForFinishWithAppDoEvents(int yInterval)
            {
                // Loops until DoIt has signalled, pumping pending messages after each timeout.
                while (!_mevReady.WaitOne(yInterval, true))
                {
                    Application.DoEvents();
                }
            }

            public void DoIt(object yState)
            {
                try
                {
                    // ReturnWert and Exception are written before Set, so the waiting thread reads
                    // them only once they are final.
                    ReturnWert = Delegate.DynamicInvoke(Parameters);
                }
                catch (System.Exception ex)
                {
                    Exception = ex;
                }

                // Set runs after the try/catch, so waiters are released whether the delegate
                // returned or threw.
                _mevReady.Set();
            }

            public object ReturnWert
            {
                get { return _returnWert; }
                set { _returnWert = value; }
            }

            public System.Exception Exception
            {
                get { return _exception; }
                set { _exception = value; }
            }

            public void Dispose()
            {
                _delegate = null;
                _parameters = null;
                _exception = null;
                _returnWert = null;
                // After Dispose the event is gone, so waiting or calling DoIt afterwards fails.
                _mevReady.Close();
                _mevReady = null;
            }
        }
        #endregion
    }
}
