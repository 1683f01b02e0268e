using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.GUIEvents;
using PELMETRACheckBox = CALNETEC.Windows.Forms.CheckBoxes.PELMETRACheckBox;
using PELMETRAAutoSizeLabel = CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel;

namespace CALNETEC.Windows.Forms.Dialogs
{
    /// <summary>
    /// PELMETRADialogQuestion verwenden, um benutzerdefinierten Dialog-Rueckgabe-Abfragen für Verwendung als MessageBox, JA/NEIN oder dergleichen zu erzeugen.
    /// </summary>
    public class PELMETRADialogQuestion : PELMETRADialogWithValidation
    {
        /// <summary>
        /// the PELMETRADialogOptionCollection used by the dialog, for further usage
        /// and analysis in the after dialog behaviour
        /// </summary>
        public PELMETRADialogOptionCollection Options => _options;


        #region public static functions using PELMETRADialogQuestion
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yQuestion, bool yDefaultYes)
        {
            // All short overloads pass the caption "Frage:", empty details, and null options,
            // which shows no extra options.
            return Show(yParent, "Frage:", yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, null);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return Show(yParent, "Frage:", yQuestion, "", yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return Show(yParent, "Frage:", yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            return Show(yParent, "Frage:", yQuestion, "", yDefaultYes, yIcon, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes)
        {
            return Show(yParent, yCaption, yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return Show(yParent, yCaption, yQuestion, "", yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return Show(yParent, yCaption, yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            return Show(yParent, yCaption, yQuestion, "", yDefaultYes, yIcon, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes)
        {
            return Show(yParent, yCaption, yQuestion, yDetails, yDefaultYes, PELMETRADialogIcon.Question, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return Show(yParent, yCaption, yQuestion, yDetails, yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return Show(yParent, yCaption, yQuestion, yDetails, yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult Show(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            // This No is only the value before the dialog runs. The branch below always overwrites
            // it.
            DialogResult result = DialogResult.No;
            using (PELMETRADialogQuestion dlg = new PELMETRADialogQuestion(yCaption, yQuestion, yDetails, yDefaultYes, yIcon, yOptions, false))
            {
                result = dlg.ShowDialogCenterParent(yParent);
                // The dialog only returns OK from the accept button. Every other way of closing
                // it, Cancel, the caption close button or Escape, counts as No.
                if (result == DialogResult.OK)
                    result = DialogResult.Yes;
                else
                    result = DialogResult.No;
            }
            return result;
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Cancel: »Abbrechen«
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.OK oder DialogResult.Cancel</returns>
        public static DialogResult ShowYesCancel(IWin32Window yParent, string yCaption, string yQuestion, string yDetails = "", bool yDefaultYes = false, PELMETRADialogIcon yIcon = PELMETRADialogIcon.Warning, PELMETRADialogOptionCollection yOptions = null)
        {
            DialogResult result = DialogResult.Cancel;
            using (PELMETRADialogQuestion dlg = new PELMETRADialogQuestion(yCaption, yQuestion, yDetails, yDefaultYes, yIcon, yOptions, false))
            {
                // The cancel button gets its label after construction, so it replaces the Nein
                // text set in the constructor in run mode.
                dlg.ButtonCancel.Text = "Abbrechen";
                result = dlg.ShowDialogCenterParent(yParent);
                // Anything other than OK, including a window closed from the caption bar, is
                // reported as Cancel. This way callers only ever see OK or Cancel from this
                // method.
                if (result != DialogResult.OK)
                    result = DialogResult.Cancel;
            }
            return result;
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yQuestion, bool yDefaultYes)
        {
            // All short ShowAndLog overloads pass the same defaults as Show and then go through
            // the full ShowAndLog, so every answer is logged.
            return ShowAndLog(yParent, "Frage:", yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, null);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return ShowAndLog(yParent, "Frage:", yQuestion, "", yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return ShowAndLog(yParent, "Frage:", yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            return ShowAndLog(yParent, "Frage:", yQuestion, "", yDefaultYes, yIcon, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, "", yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, "", yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, "", yDefaultYes, yIcon, yOptions);
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, yDetails, yDefaultYes, PELMETRADialogIcon.Question, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogIcon yIcon)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, yDetails, yDefaultYes, yIcon, null);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// PELMETRADialogIcon.Question
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogOptionCollection yOptions)
        {
            return ShowAndLog(yParent, yCaption, yQuestion, yDetails, yDefaultYes, PELMETRADialogIcon.Question, yOptions);
        }
        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer.
        /// Nach dem Schliessen werden Frage und Dialog-Rueckgabewert geloggt. (E2KGUIManager.Events)
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult.Yes oder DialogResult.No</returns>
        public static DialogResult ShowAndLog(IWin32Window yParent, string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions)
        {
            // This works like Show, except that true passed to the constructor turns on logging
            // when the form closes.
            DialogResult result = DialogResult.No;
            // The last argument true turns on logging. The log is written in OnFormClosed, so it
            // is written even when the user closes the window without answering.
            using (PELMETRADialogQuestion dlg = new PELMETRADialogQuestion(yCaption, yQuestion, yDetails, yDefaultYes, yIcon, yOptions, true))
            {
                result = dlg.ShowDialogCenterParent(yParent);
                if (result == DialogResult.OK)
                    result = DialogResult.Yes;
                else
                    result = DialogResult.No;
            }
            return result;
        }

        /// <summary>
        /// Erzeuge eine Dialogabfrage an den Benutzer, falls Frage noch nicht beantwortet wird.
        /// </summary>
        /// <param name="yParent">Dialog-Besitzer-Control</param>
        /// <param name="yConfirmationName">Wird der gleiche Wert von yConfirmationName an mehreren Stellen verwendet, muss gelten yQuestion == yQuestion, yDefaultYes == yDefaultYes, yOptions == yOptions.</param>
        /// <param name="yCaption">Dialog-Titel</param>
        /// <param name="yQuestion">Frage, die an den Benutzer gerichtet wird.</param>
        /// <param name="yDetails">Beschreibende, weitere Anmerkungen zu yQuestion</param>
        /// <param name="yDefaultYes">DefaultButton = Ja/Nein</param>
        /// <param name="yIcon">PELMETRADialogIcon</param>
        /// <param name="yDefaultResult">Dieses Ergebnis wird verwendet, wenn die Frage bereits beantwortet wurde via DialogConfirmation</param>
        /// <param name="yOptions">PELMETRADialogOptionCollection definiert die Dialog-Fragen und Rateten-Ergebnisse. Wenn null, werden keine zusätzlichen Optionen angezeigt.</param>
        /// <returns>DialogResult</returns>
        public static DialogResult ShowWithConfirmation(IWin32Window yParent, string yConfirmationName, string yCaption = null, string yQuestion = null, string yDetails = null, bool yDefaultYes = true, PELMETRADialogIcon yIcon = PELMETRADialogIcon.Question, DialogResult yDefaultResult = DialogResult.Yes, PELMETRADialogOptionCollection yOptions = null)
        {
            // When the name is already confirmed, no dialog is shown and yDefaultResult is
            // returned unchanged. That value may be something other than Yes or No, unlike the
            // result after a shown dialog.
            if (E2KGUIManager.DialogConfirmation.Settings.IsConfirmed(yConfirmationName))
                return yDefaultResult;
            DialogResult result = DialogResult.No;
            using (PELMETRADialogQuestion dlg = new PELMETRADialogQuestion(yCaption, yQuestion, yDetails, yDefaultYes, yIcon, yOptions, false))
            {
                // The checkbox has to be shown before ShowDialog. Ticking it stores the state at
                // once under the name, whatever button then closes the dialog.
                dlg.ShowConfirmationCheckBox(yConfirmationName);
                result = dlg.ShowDialogCenterParent(yParent);
                if (result == DialogResult.OK)
                    result = DialogResult.Yes;
                else
                    result = DialogResult.No;
            }
            return result;
        }
        #endregion


        #region internal
        /// <summary>
        /// PELMETRADialogQuestionSettings are not used!
        /// </summary>
        protected override bool OnPELMETRASettingsUseInfoStorage()
        {
            // Returning false means the base class neither reads nor writes stored settings for
            // this dialog.
            return false;
        }

        private PELMETRADialogOptionCollection _options = new PELMETRADialogOptionCollection();

        private bool _caEventLog;
        private bool _defaultYes;

        public PELMETRADialogQuestion(string yCaption, string yQuestion, string yDetails, bool yDefaultYes, PELMETRADialogIcon yIcon, PELMETRADialogOptionCollection yOptions, bool yCAEventLog)
            :this()
        {
            _caEventLog = yCAEventLog;
            _defaultYes = yDefaultYes;
            // A null caption becomes empty, so the title then ends with the separator and nothing
            // after it.
            this.Text = string.Format("{0} - {1}", DialogHeader, yCaption ?? "");
            lblIcon.Image = PELMETRAGetDialogIconImage(yIcon);
            lblText.Text = yQuestion ?? "";
            lblDescription.Text = yDetails ?? "";
            // With yDefaultYes set, Enter accepts the dialog, and OnShown then leaves the focus
            // where the base class put it.
            if (yDefaultYes)
                EnterTriggersAccept = true;
            // Passing null keeps the empty collection from the field initializer, so Options and
            // OnLoad never see null. Otherwise the caller's collection itself is used, and its
            // results can be read through it after the dialog closes.
            if (yOptions != null)
                _options = yOptions;
        }

        /// <summary>
        /// PELMETRADialogQuestion-Konstruktor.
        /// </summary>
        private PELMETRADialogQuestion()
        {
            // The designer controls must exist before InitializeCheckBox runs, and before the
            // constructor with parameters writes to lblIcon, lblText and lblDescription.
            InitializeComponent();
            InitializeCheckBox();

            #region add extras for pelmetraRun mode
            // In run mode the base message label is hidden and the buttons read Ja and Nein with
            // Alt keys. ShowYesCancel later replaces the cancel text again.
            if (CALNETEC.Common.CALNETECRunMode.Active)
            {
                this.MessageLabelVisible = false;
                this.ButtonOK.Text = "&Ja";
                this.ButtonCancel.Text = "&Nein";
            }
            #endregion
        }

        /// <summary>
        /// Dispose Dialog if component are not necessary anymore after Dialog-DialogResult.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // setze Tag der Options-Controls auf null
            foreach (Control ctrl in panelOptions.Controls)
            {
                // Clearing Tag drops the reference from each dynamically added control to its
                // option object. The option objects can belong to the caller and live on after the
                // dialog.
                ctrl.Tag = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region confirmation CheckBox

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        protected System.Windows.Forms.CheckBox CheckBoxConfirm => chkConfirmation;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ConfirmationName => _confirmationName;

        /// <summary>
        /// Eine Checkbox im Dialog anzeigen. Wird die Box angeklickt, wird der Zustand
        /// unter yConfirmationName via E2KGUIManager.DialogConfirmation.SetConfirmed gespeichert.
        /// </summary>
        /// <param name="yConfirmationName">Bei Checkbox einzigartige Kennung, unter welcher PELMETRADialogConfirmationSettings.IsConfirmed(yConfirmationName) gefunden wird.</param>
        /// <param name="yText">[optional] Text der Checkbox.</param>
        public void ShowConfirmationCheckBox(string yConfirmationName, string yText = null)
        {
            _confirmationName = yConfirmationName;
            // The value true is passed to the extension method, so the default text stays unless a
            // usable text is given.
            if (!(yText.PELMETRAIsNullOrEmpty(true)))
                chkConfirmation.Text = yText;
            chkConfirmation.Visible = true;
        }

        /// <summary>
        /// Checkbox verbergen
        /// </summary>
        public void HideConfirmationCheckBox()
        {
            chkConfirmation.Visible = false;
        }

        /// <summary>
        /// Diese Methode wird aufgerufen, nachdem die Checkbox für das Übernehmen der Wahl angeklickt wurde.
        /// Ist ein ConfirmationName gesetzt, wird der Zustand der Checkbox via
        /// E2KGUIManager.DialogConfirmation.SetConfirmed() gespeichert.
        /// </summary>
        protected virtual void OnPELMETRACheckConfimationClicked()
        {
            // Without a name there is nowhere to store the answer, so ticking the box does
            // nothing. The field starts as an empty string.
            if (!(_confirmationName.PELMETRAIsNullOrEmpty(true)))
                E2KGUIManager.DialogConfirmation.SetConfirmed(ConfirmationName, chkConfirmation.Checked);
        }

        private string _confirmationName = "";

        #endregion

        /// <summary>
        /// Erzeugt für jede Option in PELMETRADialogOptionCollection eine Checkbox bzw. einen Radiobutton
        /// und fuegt sie dem panelOptions hinzu.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            foreach (PELMETRADialogOption opt in _options.InnerList)
            {
                if (opt is PELMETRADialogOptionCheckBox)
                {
                    CheckBox cb = new CheckBox();
                    cb.CheckAlign = ContentAlignment.MiddleLeft;
                    cb.TextAlign = ContentAlignment.MiddleLeft;
                    cb.Dock = System.Windows.Forms.DockStyle.Top;
                    cb.AutoSize = true;
                    cb.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
                    cb.Text = opt.Question;

                    cb.Click += new System.EventHandler(cb_Click);
                    // Checked is set after the Click handler is wired. This is still fine because
                    // a Checked change made in code raises no Click.
                    cb.Checked = opt.DefaultChecked;
                    cb.Tag = opt;

                    panelOptions.Controls.Add(cb);
                    // Docked-Top controls stack in reverse child order, so each new option goes to
                    // index 0 to keep the collection's order top to bottom. Without this the first
                    // option would show at the bottom.
                    panelOptions.Controls.SetChildIndex(cb, 0);
                }
                else
                if (opt is PELMETRADialogOptionRadioButton)
                {
                    RadioButton rb = new RadioButton();
                    rb.CheckAlign = ContentAlignment.MiddleLeft;
                    rb.TextAlign = ContentAlignment.MiddleLeft;
                    rb.Dock = System.Windows.Forms.DockStyle.Top;
                    rb.AutoSize = true;
                    rb.Padding = new System.Windows.Forms.Padding(0, 4, 0, 4);
                    rb.Text = opt.Question;

                    rb.Click += new System.EventHandler(rb_Click);
                    rb.Checked = opt.DefaultChecked;
                    rb.Tag = opt;

                    panelOptions.Controls.Add(rb);
                    // Same as the checkbox branch: index 0 keeps radio buttons in the order of the
                    // option collection, because Dock Top lays out the highest index first.
                    panelOptions.Controls.SetChildIndex(rb, 0);
                }
            }
        }

        /// <summary>
        /// Wenn Dialog via Log-Aufruf ausgeloest wurde, log auch die Ergebnisse.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (_caEventLog)
            {
                // The log is built from the label texts, so it holds the texts after the
                // null-to-empty replacement done in the constructor.
                string msg = lblText.Text;
                // The details are appended only when they exist, so a question without details
                // logs no empty separator line.
                if (lblDescription.Text != "")
                    msg = msg.Append(lblDescription.Text, "\r\n");
                // The logged result is the raw form DialogResult, so it reads OK or Cancel and not
                // the Yes or No returned to the caller. The default is logged as JA or NEIN from
                // yDefaultYes.
                msg += string.Format("Result[{0}], Default[{1}]", this.DialogResult, _defaultYes ? "JA" : "NEIN");
                E2KGUIManager.Events.RaiseGUIEvent(new E2KGUIEventDialogQuestionArgs("MessageBox", msg));
            }
        }

        /// <summary>
        /// Wurde der Property EnterTriggersAccept nicht auf true gesetzt, wird
        /// der Fokus auf den Cancel-Button gesetzt.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // When Yes is not the default, focus moves to Cancel, so pressing Enter or Space right
            // away does not accept by accident. This runs in OnShown, after the base class has set
            // up focus.
            if (!EnterTriggersAccept)
                ButtonCancel.Focus();
        }

        #region member
        /// <summary>
        /// Eine chkConfirmation-Checkbox initialisieren und 
        /// via panelLayout_Controls_Add hinzufuegen.
        /// Die Checkbox wird nicht sichtbar geschaltet; dafuer wird
        /// ShowConfirmationCheckBox(yConfirmationName, yText) verwendet!
        /// </summary>
        private void InitializeCheckBox()
        {
            this.chkConfirmation = new PELMETRACheckBox();

            this.chkConfirmation.AutoSize = true;
            this.chkConfirmation.Location = new Point(6, 7);
            this.chkConfirmation.Name = "chkConfirmation";
            this.chkConfirmation.Size = new Size(388, 17);
            this.chkConfirmation.TabIndex = 5;
            this.chkConfirmation.Text = "Diesen Dialog nicht mehr anzeigen.";
            this.chkConfirmation.UseVisualStyleBackColor = true;
            this.chkConfirmation.Visible = false;
            this.chkConfirmation.Click += new System.EventHandler(this.chkConfirmation_Click);

            // The checkbox goes into the base layout panel rather than panelBase, and it starts
            // hidden until ShowConfirmationCheckBox is called.
            this.panelLayout_Controls_Add(chkConfirmation);
        }

        private void chkConfirmation_Click(object sender, System.EventArgs e)
        {
            OnPELMETRACheckConfimationClicked();
        }

        private void rb_Click(object sender, System.EventArgs e)
        {
            // The Tag holds the option object set in OnLoad, and Dispose clears it again. A radio
            // button without this Tag gives a null option here.
            PELMETRADialogOptionRadioButton opt = (sender as RadioButton).Tag as PELMETRADialogOptionRadioButton;

            // The collection handles the group rule for radio options, so picking one clears the
            // result of the others. The controls alone only keep that rule among siblings in the
            // same panel.
            _options.PELMETRACheckSingleRadioButton(opt);
        }

        private void cb_Click(object sender, System.EventArgs e)
        {
            CheckBox cb = (sender as CheckBox);

            (cb.Tag as PELMETRADialogOptionCheckBox).ResultChecked = cb.Checked;
        }

        private void lblText_Paint(object sender, PaintEventArgs e)
        {
            // The form grows to fit the question text, the details, the options panel and the base
            // padding, plus 60 pixels for the caption and the button row. For example 29 + 29 + 8
            // + 8 + 0 + 60 = 134, with no options added.
            int h = lblText.Height + lblDescription.Height + panelBase.Padding.Top + panelBase.Padding.Bottom + panelOptions.Height + 60;

            // The height only ever grows here, so a user can make the window taller but shorter
            // text never shrinks it. Both labels share this Paint handler, so it runs whenever
            // either label repaints.
            if (h > this.Height)
                this.Height = h;
        }
        #endregion

        #region designer generated code
        /// <summary>
        /// Designer Variable.
        /// </summary>
        private CALNETEC.Windows.Forms.CheckBoxes.PELMETRACheckBox chkConfirmation;

        /// <summary>
        /// Designer Variable.
        /// </summary>
        private System.Windows.Forms.Label lblIcon;

        /// <summary>
        /// Designer Variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer Variable.
        /// </summary>
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblText;

        /// <summary>
        /// Designer Variable.
        /// </summary>
        private CALNETEC.Windows.Forms.Labels.PELMETRAAutoSizeLabel lblDescription;

        /// <summary>
        /// Designer Variable.
        /// </summary>
        private System.Windows.Forms.Panel panelBase;
        /// <summary>
        /// Designer Variable.
        /// </summary>
        private System.Windows.Forms.Panel panelOptions;

        /// <summary>
        /// Designer Hilfsmethode.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblIcon = new System.Windows.Forms.Label();
            this.lblText = new PELMETRAAutoSizeLabel();
            this.lblDescription = new PELMETRAAutoSizeLabel();
            this.panelBase = new System.Windows.Forms.Panel();
            this.panelOptions = new System.Windows.Forms.Panel();

            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.panelBase.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblIcon
            // 
            this.lblIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblIcon.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblIcon.Location = new System.Drawing.Point(8, 8);
            this.lblIcon.Name = "lblIcon";
            this.lblIcon.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.lblIcon.Size = new System.Drawing.Size(20, 118);
            this.lblIcon.TabIndex = 1;
            // 
            // lblText
            // 
            this.lblText.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblText.Location = new System.Drawing.Point(28, 8);
            this.lblText.Name = "lblText";
            this.lblText.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblText.Size = new System.Drawing.Size(388, 29);
            this.lblText.TabIndex = 2;
            this.lblText.Text = "Fehlertext";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.lblText.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.Location = new System.Drawing.Point(28, 37);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Padding = new System.Windows.Forms.Padding(2, 8, 8, 8);
            this.lblDescription.Size = new System.Drawing.Size(388, 29);
            this.lblDescription.TabIndex = 3;
            this.lblDescription.Text = "Beschreibung";
            this.lblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            this.lblDescription.Paint += new System.Windows.Forms.PaintEventHandler(this.lblText_Paint);
            // 
            // panelBase
            // 
            this.panelBase.Controls.Add(this.panelOptions);
            this.panelBase.Controls.Add(this.lblDescription);
            this.panelBase.Controls.Add(this.lblText);
            this.panelBase.Controls.Add(this.lblIcon);

            this.panelBase.Dock = DockStyle.Fill;
            this.panelBase.Location = new Point(0, 0);
            this.panelBase.Name = "panelBase";
            this.panelBase.Padding = new Padding(8);
            this.panelBase.Size = new Size(424, 134);
            this.panelBase.TabIndex = 6;

            // panelOptions
            // panel für Checkbox oder Radiobutton-Anzeige
            this.panelOptions.AutoSize = true;
            this.panelOptions.Dock = DockStyle.Top;
            this.panelOptions.Location = new Point(28, 66);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new Size(388, 0);
            this.panelOptions.TabIndex = 4;

            // 
            // PELMETRADialogQuestion
            // 

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(424, 166);
            this.Controls.Add(this.panelBase);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new Size(440, 200);
            this.Name = "PELMETRADialogQuestion";
            this.Text = "WinCaus.net - Fehler";
            this.Controls.SetChildIndex(this.panelBase, 0);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.panelBase.ResumeLayout(false);
            this.panelBase.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
