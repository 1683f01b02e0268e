/*
 * Entry point for the password dialogs and password generation. Each dialog can be opened
 * modelessly through FormBase.CreateFormForRunAsNewApplication and Show, or modally with
 * ShowDialog inside a using block that disposes it on return. The generate and enter variants
 * return the password on OK and an empty string otherwise. The create-for-ID and query-for-ID
 * variants return only the DialogResult. The manager also owns a temporary password config,
 * created with the field and exposed read-only.
 */
using System.Windows.Forms;
using CALNETEC.Common.Security;
using CALNETEC.Windows.Forms.Security;

namespace CALNETEC.Windows.Forms.Security
{
    public class PELMETRASecurityManager
    {
        #region Passwort-Management

        /// <summary>
        /// Pure pass-through to the generator; the manager adds no state or checks.
        /// </summary>
        public string GeneratePassword(PELMETRAPasswordConfig yParameters)
        {
            return PELMETRAPasswordGenerator.Generate(yParameters);
        }

        /// <summary>
        /// There is no setter; the same instance serves for the manager's whole lifetime.
        /// </summary>
        public PELMETRATemporaryPasswordConfig TempPasswordConfig
        {
            get { return this._tempPasswordConfig; }
        }

        public void ShowFormCreatePasswordForID(IWin32Window yParent)
        {
            // Modeless: Show is called without an owner and returns immediately, so yParent has no
            // effect on this form.
            FormBase.CreateFormForRunAsNewApplication<PELMETRADialogCreatePasswordForID>().Show();
        }

        public void ShowFormCreatePasswordForID(IWin32Window yParent, string yCaption, string yMessage)
        {
            // Caption and message are passed as an object array, in the same order as the dialog's
            // two-string constructor takes them.
            FormBase.CreateFormForRunAsNewApplication<PELMETRADialogCreatePasswordForID>(new object[] { yCaption, yMessage }).Show();
        }

        public DialogResult ShowDialogCreatePasswordForID(IWin32Window yParent)
        {
            // Only the DialogResult leaves this method; the dialog is disposed as soon as
            // ShowDialog returns.
            using (PELMETRADialogCreatePasswordForID diaShowDialogCreatePasswordForID = new PELMETRADialogCreatePasswordForID())
            {
                return diaShowDialogCreatePasswordForID.ShowDialog(yParent);
            }
        }

        public DialogResult ShowDialogCreatePasswordForID(IWin32Window yParent, string yCaption, string yMessage)
        {
            using (PELMETRADialogCreatePasswordForID diaShowDialogCreatePasswordForID = new PELMETRADialogCreatePasswordForID(yCaption, yMessage))
            {
                return diaShowDialogCreatePasswordForID.ShowDialog(yParent);
            }
        }

        public void ShowFormQueryPasswordForID(IWin32Window yParent)
        {
            FormBase.CreateFormForRunAsNewApplication<PELMETRADialogQueryPasswordForID>().Show();
        }

        public void ShowFormQueryPasswordForID(IWin32Window yParent, string yCaption, string yMessage)
        {
            // Same modeless path as the create variant, applied to the query dialog.
            FormBase.CreateFormForRunAsNewApplication<PELMETRADialogQueryPasswordForID>(new object[] { yCaption, yMessage }).Show();
        }

        public DialogResult ShowDialogQueryPasswordForID(IWin32Window yParent)
        {
            using (PELMETRADialogQueryPasswordForID diaShowDialogQueryPasswordForID = new PELMETRADialogQueryPasswordForID())
            {
                return diaShowDialogQueryPasswordForID.ShowDialog(yParent);
            }
        }

        public DialogResult ShowDialogQueryPasswordForID(IWin32Window yParent, string yCaption, string yMessage)
        {
            // A caller can rely on the result only as OK or not OK; no entered value is returned.
            using (PELMETRADialogQueryPasswordForID diaShowDialogQueryPasswordForID = new PELMETRADialogQueryPasswordForID(yCaption, yMessage))
            {
                return diaShowDialogQueryPasswordForID.ShowDialog(yParent);
            }
        }

        /// <summary>
        /// Zeigt das Dialogfenster zur Erzeugung eines neuen Passwortes an.
        /// </summary>
        /// <param name="yParent">Eigentümer des angezeigten Dialogfensters</param>
        /// <param name="yParameters">Einstellungen</param>
        /// <returns>Neues Passwort (<seealso cref="DialogResult.OK"/>), bzw. "<seealso cref="string.Empty" /> (Abbruch)</returns>
        public string ShowDialogGeneratePassword(IWin32Window yParent, PELMETRAPasswordConfig yParameters)
        {
            // Any result other than OK, such as Cancel or closing the window, leaves this empty
            // string as the return value.
            string result = "";
            using (PELMETRADialogCreatePassword diaCreatePassword = new PELMETRADialogCreatePassword(yParameters))
            {
                if (diaCreatePassword.ShowDialog(yParent) == DialogResult.OK)
                {
                    // Password is read inside the using block, before the dialog is disposed.
                    result = diaCreatePassword.Password;
                }
            }
            return result;
        }

        /// <summary>
        /// Zeigt das Dialogfenster zur Eingabe eines Passwortes an.
        /// </summary>
        /// <param name="yParent">Eigentümer des angezeigten Dialogfensters</param>
        /// <param name="yParameters">Einstellungen</param>
        /// <param name="yValidatePassword">log. Wert, der festlegt, ob die Passwort-Prüfung auf Grundlage der Einstellungen in <paramref name="yParameters"/> vorgenommen wird.</param>
        /// <param name="yCaption">Titel des anzuzeigenden Dialogfensters</param>
        /// <param name="yMessage">Vorgabe-Text für den anzuzeigenden Dialogfenster</param>
        /// <returns>Eingegebenes Passwort (<seealso cref="DialogResult.OK"/>), bzw. "<seealso cref="string.Empty" /> (Abbruch)</returns>
        public string ShowDialogEnterPassword(IWin32Window yParent, PELMETRAPasswordConfig yParameters, bool yValidatePassword, string yCaption = "", string yMessage = "")
        {
            string result = "";
            // yValidatePassword and the config go straight to the dialog; caption and message
            // default to empty strings when omitted.
            using (PELMETRADialogEnterPassword diaEnterPassword = new PELMETRADialogEnterPassword(yParameters, yValidatePassword, yCaption, yMessage))
            {
                if (diaEnterPassword.ShowDialog(yParent) == DialogResult.OK)
                {
                    result = diaEnterPassword.Password;
                }
            }
            return result;
        }

        #endregion Passwort-Management

        #region Private Members
        /// <summary>
        /// Created once per manager, allowing lowercase letters and digits with a length of 8.
        /// </summary>
        PELMETRATemporaryPasswordConfig _tempPasswordConfig = new PELMETRATemporaryPasswordConfig(PELMETRAPasswordFlags.Lowercase | PELMETRAPasswordFlags.Numerics, 8);
        #endregion Private Members
    }
}
