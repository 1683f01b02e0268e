/*
 * Shows a record's validation results as a drop-down button: an icon plus a count of errors or
 * warnings, and on opening a list of every message. The button keeps its own CheckErrorListener.
 * SetListener replaces its content from another listener, while ClearListener, AddListener,
 * AddWarning and AddError change it. Each of these then redraws icon, text and visibility through
 * ShowAccordingToListener. Holding Shift while opening adds an administrator entry that lets the
 * enclosing edit form ignore the errors.
 */
using System;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using System.Windows.Forms;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Controls;

namespace CALNETEC.Windows.Forms.ToolStrips
{
    //--------------------------------------------------
    public class PELMETRAValidationToolStripButton : PELMETRAToolStripDropDownButton
    //--------------------------------------------------
    {

        //--------------------------------------------------
        #region Interne Member
        //-

        private CheckErrorListener _listener = new CheckErrorListener();

        private void SetImage(CheckErrorTyp yTyp)
        {
            string img = GetImageName(yTyp);
            Image=ImageListStatifier.GetEnsuredImage(img);
        }
        /// <summary>
        /// Maps a result type to an icon name: All gives the combined error and warning icon, and
        /// any other value falls back to the Commit image.
        /// </summary>
        private string GetImageName(CheckErrorTyp yTyp)
        {
            switch (yTyp)
            {
                case CheckErrorTyp.Error: return PELMETRAImageNames.RESULTS.SmallError;
                case CheckErrorTyp.Warning: return PELMETRAImageNames.RESULTS.SmallWarning;
                case CheckErrorTyp.All: return PELMETRAImageNames.RESULTS.ErrorWarning;
                default: return PELMETRAImageNames.STATES.Commit;
            }
        }


        //-
        #endregion Interne Member
        //--------------------------------------------------

        //--------------------------------------------------
        #region Konstruktoren
        //-

        public PELMETRAValidationToolStripButton() : base("E2KVALIDATIONDDBUTTON", "", ToolStripItemDisplayStyle.ImageAndText, Images.PELMETRAImageNames.RESULTS.SmallInfo, "Status der Datensatzvalidierung")
        {
        }

        //-
        #endregion Konstruktoren
        //--------------------------------------------------

        //--------------------------------------------------
        #region Überschreibungen
        //-

        protected override void OnDropDownShow(EventArgs e)
        {
            // The list is rebuilt on every opening, so it always matches the listener's current
            // entries.
            this.DropDownItems.Clear();
            int i = 1;
            foreach (CheckErrorInfo i2 in _listener.VeryAllErrorInfos)
            {
                // Items are named from a running counter that starts at 1 and is formatted to
                // three digits, so the third message becomes I003 and no name can clash with
                // IGNORE. Each item's icon follows that message's own type.
                DropDownAddItem(string.Format("I{0:000}", i++), i2.Message, GetImageName(i2.Typ), "");
            }
            // The administrator entry is offered only when Shift is held at the moment the list
            // opens.
            if (E2KGUIManager.IsShiftPressed)
            {
                DropDownAddSeparator();
                DropDownAddItem("IGNORE", "Administrator: Fehler ignorieren?", Images.PELMETRAImageNames.USERS.Administrator, "");
            }
            base.OnDropDownShow(e);
        }

        protected override void OnDropDownItemClicked(ToolStripItemClickedEventArgs e)
        {
            // Base handling runs first. The IGNORE entry then calls into the enclosing form only
            // if that form is a PELMETRAFormEditBase; otherwise the click has no further effect.
            base.OnDropDownItemClicked(e);
            if (e.ClickedItem.Name == "IGNORE" && this.Parent != null)
            {
                PELMETRAFormEditBase fe = this.Parent.E2XFindParentForm() as PELMETRAFormEditBase;
                if (fe != null)
                {
                    fe.PELMETRAValidationIgnoreErrors();
                }
            }
        }



        //-
        #endregion Überschreibungen
        //--------------------------------------------------


        //--------------------------------------------------
        #region Spezifische Methoden
        //-

        /// <summary>
        /// Setzt die Einstellungen in den Button
        /// </summary>
        /// <param name="yListener"></param>
        public void SetListener(CheckErrorListener yListener)
        {
            // Resetting first makes the button show exactly the given listener's entries, not
            // those added earlier.
            _listener.Reset();
            _listener.PELMETRAAddRange(yListener, true);
            ShowAccordingToListener();
        }

        private void ShowAccordingToListener()
        {
            // The icon follows ResultFlags, which can combine errors and warnings, whereas the
            // text follows ResultTyp alone. With ResultTyp Error and 2 errors, the text is "2
            // Fehler " and any warnings are left out of the count.
            this.SetImage(_listener.ResultFlags);
            switch (_listener.ResultTyp)
            {
                case CheckErrorTyp.Error:
                    this.Text = String.Format("{0} Fehler ", _listener.Errors.Length);
                    this.Visible = true;
                    break;
                case CheckErrorTyp.Warning:
                    this.Text = String.Format("{0} Warnungen ", _listener.Warnings.Length);
                    this.Visible = true;
                    break;
                // Any other result type shows "Keine Fehler " and hides the button entirely, so it
                // appears only while errors or warnings are reported.
                default:
                    this.Text = "Keine Fehler ";
                    this.Visible = false;
                    break;
            }
        }


        /// <summary>
        /// Löscht den Inhalt des Buttons und setzt den Buttons in den ausgangszustand.
        /// </summary>
        public void ClearListener()
        {
            // Emptying the store leads to the default case, which hides the button.
            this._listener.Reset();
            this.ShowAccordingToListener();
        }

        /// <summary>
        /// Fügt eine einzelne Information hinzu
        /// </summary>
        /// <param name="yCheckErrorInfo"></param>
        public void AddListener(CheckErrorInfo yCheckErrorInfo)
        {
            // Each add redraws at once, so the count and icon always match the store after every
            // single call.
            _listener.Add(yCheckErrorInfo);
            this.ShowAccordingToListener();
        }
        /// <summary>
        /// Fügt eine einzelne Warninformation hinzu
        /// </summary>
        /// <param name="yMessage"></param>
        public void AddWarning(string yMessage)
        {
            _listener.Add(new CheckErrorInfo(CheckErrorTyp.Warning, yMessage));
            this.ShowAccordingToListener();
        }
        /// <summary>
        /// Fügt eine einzelne Errorinfo hinzu
        /// </summary>
        /// <param name="yMessage"></param>
        public void AddError(string yMessage)
        {
            _listener.Add(new CheckErrorInfo(CheckErrorTyp.Error, yMessage));
            this.ShowAccordingToListener();
        }

        //-
        #endregion Spezifische Methoden
        //--------------------------------------------------
    }
}
