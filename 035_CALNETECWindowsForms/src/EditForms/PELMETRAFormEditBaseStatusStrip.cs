/*
 * A status strip for edit forms with six labels, each stored in Controls under a fixed name and
 * created only when CALNETECRunMode.Active is set. The properties fetch a label by name on every
 * access, and the as-cast gives null when the entry is missing or of another type. The message and
 * focused-control methods marshal through InvokeOnlyIfRequired. The saving, data-changed,
 * validation and lock methods post themselves with BeginInvoke, so their updates run later on the
 * UI thread. ShowDataChangedState also resets the saving state whenever data becomes changed,
 * tying those two labels together.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.StatusStrips;

namespace CALNETEC.Windows.Forms.EditForms
{
    public class PELMETRAFormEditBaseStatusStrip : PELMETRAStatusStrip
    {
        #region Controlnamen 

        /// <summary>
        /// These names are the keys for both AddLabel and the Controls lookups below, so a renamed
        /// key breaks the matching property.
        /// </summary>
        public const string NAME_STATUS_MESSAGE = "STATUS_MESSAGE";
        public const string NAME_FOCUSED_CONTROL = "FOCUSED_CONTROL_TOOLTIP";
        public const string NAME_LOCK_STATE = "LOCK_STATE";
        public const string NAME_DATACHANGED_STATE = "DATACHANGED_STATE";
        public const string NAME_VALIDATION_STATE = "VALIDATION_STATE";
        public const string NAME_SAVING_STATE = "SAVING_STATE";

        #endregion
        #region Controls

        /// <summary>
        /// No label is cached. Each access searches Controls again and can return null.
        /// </summary>
        public PELMETRAStatusStripLabel SSL_StatusMessage { get { return this.Controls[NAME_STATUS_MESSAGE] as PELMETRAStatusStripLabel; } }
        public PELMETRAStatusStripLabel SSL_FocusedControl { get { return this.Controls[NAME_FOCUSED_CONTROL] as PELMETRAStatusStripLabel; } }
        public PELMETRAStatusStripLabel SSL_LockState { get { return this.Controls[NAME_LOCK_STATE] as PELMETRAStatusStripLabel; } }
        public PELMETRAStatusStripLabel SSL_DataChangedState { get { return this.Controls[NAME_DATACHANGED_STATE] as PELMETRAStatusStripLabel; } }
        public PELMETRAStatusStripLabel SSL_ValidationState { get { return this.Controls[NAME_VALIDATION_STATE] as PELMETRAStatusStripLabel; } }
        public PELMETRAStatusStripLabel SSL_SavingState { get { return this.Controls[NAME_SAVING_STATE] as PELMETRAStatusStripLabel; } }

        #endregion

        public PELMETRAFormEditBaseStatusStrip()
        {
            // The focused-control label is added with Left alignment, the four state labels with
            // Right, and the status message with Spring, so the message takes the remaining space.
            if (CALNETECRunMode.Active)
            {
                // Only the focused-control label gets its text alignment set explicitly, using the
                // label that AddLabel returns.
                AddLabel(NAME_FOCUSED_CONTROL, "", 0, "", "Eingabe", "Hilfetext(Tooltip) zum aktiven Eingabefelds", PELMETRAStatusStripAlignment.Left, PELMETRABorderStyle.Right).TextAlign = ContentAlignment.MiddleLeft;
                AddLabel(NAME_LOCK_STATE, "", 0, "", "Status der Datensatzsperre", "unbekannt", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddLabel(NAME_DATACHANGED_STATE, "", 0, Images.PELMETRAImageNames.COMMON.EmptyImage, "Status der Datenänderungsanforderung", "unbekannt", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddLabel(NAME_VALIDATION_STATE, "", 0, Images.PELMETRAImageNames.COMMON.EmptyImage, "Status der Datenvalidierung", "unbekannt", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddLabel(NAME_SAVING_STATE, "", 0, Images.PELMETRAImageNames.COMMON.EmptyImage, "Status der Datensatzspeicherung", "unbekannt", PELMETRAStatusStripAlignment.Right, PELMETRABorderStyle.Left);
                AddLabel(NAME_STATUS_MESSAGE, "", 0, "", "Aktueller Fortschritt", "Hilfetext(Tooltip) zum aktuellen Fortschritt", PELMETRAStatusStripAlignment.Spring, PELMETRABorderStyle.None);
            }
        }

        public void ShowSSLStatusMessage(string yMessage, string yImageKeyName = "", Color? yForeColor = null, Color? yBackColor = null)
        {
            // When the helper reports true, the lambda that re-enters this method with the same
            // arguments has been handed to the owning thread, so this call must stop here.
            if (this.InvokeOnlyIfRequired(() => { ShowSSLStatusMessage(yMessage, yImageKeyName, yForeColor, yBackColor); })) { return; }

            SSL_StatusMessage.PELMETRASetTextAndImage(yMessage, yImageKeyName, ContentAlignment.MiddleLeft);
            // Colors change only when supplied, so earlier colors stay until ClearSSLStatusMessage
            // resets them.
            if (yForeColor != null) { SSL_StatusMessage.ForeColor = (Color)yForeColor; }
            if (yBackColor != null) { SSL_StatusMessage.BackColor = (Color)yBackColor; }
        }

        public void ClearSSLStatusMessage()
        {
            if (this.InvokeOnlyIfRequired(() => { ClearSSLStatusMessage(); })) { return; }

            SSL_StatusMessage.PELMETRAClearImageAndText();
            // Color.Empty lets the fore color fall back to its default, and a transparent back
            // color removes any earlier highlight.
            SSL_StatusMessage.ForeColor = Color.Empty;
            SSL_StatusMessage.BackColor = Color.Transparent;
        }

        public void ShowSSLFocusedControl(string yPromptOrTooltip)
        {
            if (this.InvokeOnlyIfRequired(() => { ShowSSLFocusedControl(yPromptOrTooltip); })) { return; }

            SSL_FocusedControl.PELMETRASetText(yPromptOrTooltip);
        }
        public void ClearSSLFocusedControl()
        {
            if (this.InvokeOnlyIfRequired(() => { ClearSSLFocusedControl(); })) { return; }

            SSL_FocusedControl.PELMETRAClearImageAndText();
        }

        /// <summary>
        /// BeginInvoke takes a Delegate plus an argument array, so each posting method needs a
        /// delegate type that matches its own signature.
        /// </summary>
        private delegate void ShowSavingStateDelegate(PELMETRAEditFormSavingResult ySavingResult);

        public void ShowSavingState(PELMETRAEditFormSavingResult ySavingResult)
        {
            // BeginInvoke returns at once. A caller on another thread must not expect the icon to
            // have changed when this method returns.
            if (InvokeRequired) { BeginInvoke(new ShowSavingStateDelegate(ShowSavingState), ySavingResult); return; }

            // If the saving label does not exist, the call does nothing; the other state methods
            // guard their labels the same way.
            if (SSL_SavingState is object)
            {
                switch (ySavingResult)
                {
                    case PELMETRAEditFormSavingResult.Busy:
                        {
                            SSL_SavingState.PELMETRASetImageAndText(Images.PELMETRAImageNames.FILE.SaveBusy, "", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_SavingState, "Die Änderungen am Datensatz werden gespeichert!", "Status der Datensatzspeicherung");
                        }
                        break;
                    case PELMETRAEditFormSavingResult.OK:
                        {
                            SSL_SavingState.PELMETRASetImageAndText(Images.PELMETRAImageNames.FILE.SaveOk, "", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_SavingState, "Die Änderungen am Datensatz wurden erfolgreich gespeichert!", "Status der Datensatzspeicherung");
                        }
                        break;
                    case PELMETRAEditFormSavingResult.Error:
                        {
                            SSL_SavingState.PELMETRASetImageAndText(Images.PELMETRAImageNames.FILE.SaveError, "", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_SavingState, "FEHLER beim Speichern der Änderungen am Datensatz!", "Status der Datensatzspeicherung");
                        }
                        break;
                    // Undefinded and any other unlisted value end here, with an empty image and a
                    // "not yet saved" tooltip.
                    default:
                        {
                            SSL_SavingState.PELMETRASetImageAndText(Images.PELMETRAImageNames.COMMON.EmptyImage, "", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_SavingState, "Die Änderungen am Datensatz wurden noch nicht gespeichert!", "Status der Datensatzspeicherung");
                        }
                        break;
                }
            }
        }

        public void ShowDataChangedState(bool yIsDataChanged)
        {
            // BoolTellerDelegate matches this method's single bool parameter, so it can be
            // reposted unchanged.
            if (InvokeRequired) { BeginInvoke(new BoolTellerDelegate(ShowDataChangedState), yIsDataChanged); return; }

            if (SSL_DataChangedState is object)
            {
                if (yIsDataChanged)
                {
                    SSL_DataChangedState.PELMETRASetImageAndText(Images.PELMETRAImageNames.STATES.SmallDraft, "", ContentAlignment.MiddleLeft);
                    PELMETRASetToolTip(SSL_DataChangedState, "Dieser Datensatz wurde in Bezug auf die Datenbank geändert !", "Status der Datenänderungsanforderung");
                    // A new change resets the saving icon to Undefinded, so an earlier OK or Error
                    // icon no longer shows after the record is edited again.
                    if (SSL_SavingState is object) { ShowSavingState(PELMETRAEditFormSavingResult.Undefinded); }
                }
                else
                {
                    SSL_DataChangedState.PELMETRASetImageAndText(Images.PELMETRAImageNames.COMMON.EmptyImage, "", ContentAlignment.MiddleLeft);
                    PELMETRASetToolTip(SSL_DataChangedState, "Dieser Datensatz in Bezug auf die Datenbank unverändert !", "Status der Datenänderungsanforderung");
                }
            }
        }

        private delegate void ShowValidationStateDelegate(CheckErrorListener yListener);

        public void ShowValidationState(CheckErrorListener yListener)
        {
            if (InvokeRequired) { BeginInvoke(new ShowValidationStateDelegate(ShowValidationState), yListener); return; }

            if (SSL_ValidationState is object)
            {
                // The branch depends on LastError alone. The listener must be non-null whenever
                // the validation label exists.
                if (yListener.LastError is object)
                {
                    SSL_ValidationState.PELMETRASetImageAndText(Images.PELMETRAImageNames.STATES.SmallCheck, "", ContentAlignment.MiddleLeft);
                    System.Text.StringBuilder messages = new System.Text.StringBuilder();
                    // Every collected entry is listed, one line each: entries of type Error are
                    // prefixed "Fehler" and all other types "Warnung". For example, an error "X"
                    // and a warning "Y" give "Fehler:\tX" and "Warnung:\tY".
                    foreach (var info in yListener.VeryAllErrorInfos)
                    {
                        messages.AppendLine(string.Format("{0}:\t{1}", (info.Typ == CheckErrorTyp.Error ? "Fehler" : "Warnung"), info.Message));
                    }

                    PELMETRASetToolTip(SSL_ValidationState, "Dieser Datensatz enthält Fehler und kann NICHT gespeichert werden!\r\n" + messages.ToString(), "Status der Datenvalidierung");
                }
                else
                {
                    SSL_ValidationState.PELMETRASetImageAndText(Images.PELMETRAImageNames.STATES.SmallCommit, "", ContentAlignment.MiddleLeft);
                    PELMETRASetToolTip(SSL_ValidationState, "Dieser Datensatz ist ausreichend befüllt und kann gespeichert werden!", "Status der Datenvalidierung");
                }
            }
        }

        private delegate void ShowLockStateDelegate(PELMETRAEditFormLockState yState, string yText);

        public void ShowLockState(PELMETRAEditFormLockState yLockState)
        {
            // Delegates to the two-argument overload with empty tooltip text.
            ShowLockState(yLockState, "");
        }

        public void ShowLockState(PELMETRAEditFormLockState yLockState, string yToolTipText)
        {
            if (InvokeRequired) { BeginInvoke(new ShowLockStateDelegate(ShowLockState), yLockState, yToolTipText); return; }

            if (SSL_LockState is object)
            {
                // None hides the label, and the three other listed states show it with a fixed
                // image, caption and tooltip. Any other value leaves the label as it was.
                switch (yLockState)
                {
                    case PELMETRAEditFormLockState.None:
                        {
                            SSL_LockState.Visible = false;
                        }
                        break;
                    case PELMETRAEditFormLockState.HasOptimisticLock:
                        {
                            SSL_LockState.Visible = true;
                            SSL_LockState.PELMETRASetImageAndText(Images.PELMETRAImageNames.DOCUMENT.MultiUser, "Bearbeitung möglich", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_LockState, "Dieser Datensatz wird auf gleichzeitige Bearbeitung geprüft\r\nund kann (derzeit) bearbeitet werden.", "Status der Datensatzsperre");
                        }
                        break;
                    case PELMETRAEditFormLockState.IsExclusiveEditing:
                        {
                            SSL_LockState.Visible = true;
                            SSL_LockState.PELMETRASetImageAndText(Images.PELMETRAImageNames.DOCUMENT.Editing, "In Bearbeitung", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_LockState, "Dieser Datensatz ist für Sie in Bearbeitung\r\nund für alle anderen Benutzer gesperrt.", "Status der Datensatzsperre");
                        }
                        break;
                    case PELMETRAEditFormLockState.FailedToLock:
                        {
                            SSL_LockState.Visible = true;
                            SSL_LockState.PELMETRASetImageAndText(Images.PELMETRAImageNames.DOCUMENT.Protected, "Schreibgeschützt", ContentAlignment.MiddleLeft);
                            PELMETRASetToolTip(SSL_LockState, "Dieser Datensatz ist (auf einer anderen Arbeitsstation)\r\nin Bearbeitung und damit für Sie gesperrt!", "Status der Datensatzsperre");
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null when the strip sits in a parent that is not a PELMETRAFormEditBase.
        /// </summary>
        private PELMETRAFormEditBase PELMETRAParentForm
        {
            get { return this.Parent as PELMETRAFormEditBase; }
        }
    }
}
