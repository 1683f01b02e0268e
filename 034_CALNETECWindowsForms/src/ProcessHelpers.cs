using System;
using System.Diagnostics;

using CALNETEC.Common;
using CALNETEC.Common.Exceptions;

namespace CALNETEC.Windows.Forms {
    /// <summary>
    /// Klasse zur statischen Diantels von Prozessen.
    /// </summary>
    public class ProcessHelpers {

        /// <summary>
        /// Ermittelt die Anzahl der als Process genutzten GDI Ressourcen der aktuellen (laufenden) Anwendung.
        /// </summary>
        public static int GetCurrentProcessGDIObjectCount() {
            // -1 means the count could not be read; errors are logged, never thrown.
            int result = -1;

            try {
                result = GetProcessGDIObjectCount(Process.GetCurrentProcess());
            }
            catch (Exception ex) {
                DebugLog.WriteLine("Fehler bei GetCurrentProcessGDIObjectCount:\r\n{0}", new ExceptionInfo(ex));
            }

            return result;
        }


        /// <summary>
        /// Ermittelt die Anzahl der als Prozess genutzten GDI Ressourcen eines Prozesses.
        /// </summary>
        public static int GetProcessGDIObjectCount(Process yProcess) {
            int result = -1;

            try {
                if (yProcess != null) {
                    // Reading Handle may throw for an exited process or missing access, which the
                    // catch turns into -1.
                    if (yProcess.Handle != System.IntPtr.Zero) {
                        // Flag 0 asks GetGuiResources for GDI objects.
                        result = APIsUser32.GetGuiResources(yProcess.Handle, 0);
                    }
                }
            }
            catch (Exception ex) {
                DebugLog.WriteLine("Fehler bei GetProcessGDIObjectCount:\r\n{0}", new ExceptionInfo(ex));
            }

            return result;
        }


        /// <summary>
        /// Ermittelt die Anzahl der als Prozess genutzten User-Objekte eines Prozesses.
        /// </summary>
        public static int GetProcessUserObjectCount(Process yProcess) {
            int result = -1;

            try {
                if (yProcess != null) {
                    if (yProcess.Handle != System.IntPtr.Zero) {
                        // Flag 1 asks GetGuiResources for USER objects.
                        result = APIsUser32.GetGuiResources(yProcess.Handle, 1);
                    }
                }
            }
            catch (Exception ex) {
                DebugLog.WriteLine("Fehler bei GetProcessUserObjectCount:\r\n{0}", new ExceptionInfo(ex));
            }

            return result;
        }

    } //class ProcessHelpers
} //namespace CALNETEC.Windows.Forms
