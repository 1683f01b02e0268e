/*
 * Maps Ctrl+Shift+function keys on any form to diagnostic windows and provides instance methods
 * that open single-instance inspector forms. CheckAndHandleDiagnosticKey logs every key it
 * receives. Ctrl+Shift+F1 writes a key legend to DebugLogI. Each other recognised key opens its
 * tool and marks the event handled and its key press suppressed. The caller learns whether the key
 * was consumed from the returned e.Handled. The instance Show methods each delegate to a static
 * opener on the target form class.
 */
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Colors;
using CALNETEC.Windows.Forms.DataObjects;
using CALNETEC.Windows.Forms.DataStore;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.ListViews;
using System.Windows.Forms;
namespace CALNETEC.Windows.Forms.Diagnostics
{
    public class PELMETRADiagnoseToolsManagerUI
    {
        /// <summary>
        /// Returns false at once for a null form without touching e; otherwise the result is
        /// e.Handled, which may also be true if an earlier handler had set it.
        /// </summary>
        public static bool CheckAndHandleDiagnosticKey(Form yParent, KeyEventArgs e)
        {
            if (yParent == null)
                return false;

            {
                // Every key event is passed to DebugLog.AddIfActive with its KeyData, the form
                // name and the form type, before any matching.
                E2KGUIManager.DebugLog.AddIfActive("PELMETRABaseForm", string.Format("PELMETRABaseForm.CheckAndHandleDiagnosticKey: [{0}] in '{1}' {2}", e.KeyData, yParent.Name, yParent.GetType()));

                // KeyData carries the modifiers, so equality needs exactly Ctrl+Shift plus the
                // key; for example, Ctrl+Shift+Alt+F2 matches nothing.
                const Keys KEYS_BASE = (Keys.Control | Keys.Shift);
                if (e.KeyData == (KEYS_BASE | Keys.F1))
                {
                    DebugLogI.WriteLine("F2 - PELMETRATraceLog");
                    DebugLogI.WriteLine("F3 - PELMETRAFormColorInspector");
                    DebugLogI.WriteLine("F4 - PELMETRAFormScreenInspector");
                    DebugLogI.WriteLine("F5 - PELMETRADataObjectMonitor");
                    DebugLogI.WriteLine("F6 - PELMETRAFormDataSetInspector");
                    DebugLogI.WriteLine("F7 - ");
                    DebugLogI.WriteLine("F8 - E2KGUIManager.Viewers.PlainText");
                    DebugLogI.WriteLine("F9 - FormsWatchDog");
                    DebugLogI.WriteLine("F10- PELMETRADebugLog");
                    DebugLogI.WriteLine("F11- PELMETRAFormTraceListener");
                    DebugLogI.WriteLine("F12- ");
                    // SuppressKeyPress keeps the following KeyPress event from reaching the
                    // control; Handled is what the method returns.
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }

                // A separate if chain starts here; F1 matches none of its branches, so it only
                // prints the legend.
                if (e.KeyData == (KEYS_BASE | Keys.F2))
                {
                    PELMETRATraceLog.Open();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F3))
                {
                    E2KGUIManager.DiagnoseTools.ShowFormColorInspector();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F4))
                {
                    E2KGUIManager.DiagnoseTools.ShowFormScreenInspector();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F5))
                {
                    E2KGUIManager.DiagnoseTools.ShowFormDataObjectMonitor();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F6))
                {
                    E2KGUIManager.DiagnoseTools.ShowFormDataSetInspector();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F7))
                {
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F8))
                {
                    // F8 opens the plain-text viewer with the title "Datei anzeigen" and empty
                    // text.
                    E2KGUIManager.Viewers.PlainText.ShowText(null, "Datei anzeigen", "", true, true);
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F9))
                {
                    E2KGUIManager.DiagnoseTools.ShowFormActiveForms();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F10))
                {
                    // F10 opens the debug log window, while F2 and F11 call static openers on
                    // their form classes.
                    E2KGUIManager.DebugLog.ShowForm();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
                else
                if (e.KeyData == (KEYS_BASE | Keys.F11))
                {
                    PELMETRAFormTraceListener.ShowFormTraceListener();
                    e.SuppressKeyPress = true;
                    e.Handled = true;
                }
            }
            return e.Handled;
        }

        public void ShowFormScreenInspector()
        {
            // Opens the screen inspector, or activates it if it is already open, through the forms
            // watch dog; ShowFormScreenInspectorOld makes the same call.
            PELMETRAFormScreenInspector.ShowSingleInstanceUsingFormsWatchDog();
        }

        public void ShowFormScreenInspectorOld()
        {
            PELMETRAFormScreenInspector.ShowSingleInstanceUsingFormsWatchDog();
        }

        public void ShowFormScreenInfo()
        {
            PELMETRAFormScreenInfo.ShowSingleInstanceUsingFormsWatchDog();
        }

        public void ShowFormActiveForms()
        {
            PELMETRAFormActiveForms.ShowSingleInstanceUsingFormsWatchDog();
        }

        public void ShowFormColorInspector()
        {
            PELMETRAFormColorInspector.ShowSingleInstanceUsingFormsWatchDog();
        }

        public void ShowFormDataSetInspector()
        {
            PELMETRAFormDataSetInspector.ShowInspectorForm(true);
        }

        public void ShowFormDataObjectMonitor()
        {
            PELMETRADataObjectMonitor.ShowMonitorForm();
        }
    }
}
