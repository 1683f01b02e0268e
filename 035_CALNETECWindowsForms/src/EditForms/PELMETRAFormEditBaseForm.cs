/*
 * Tracks whether an edit form's data has changed and whether it passes validation, and runs the
 * file-menu commands against that state. Changes arrive through cmEventNotifier. Its handler is
 * attached only in active run mode, and it counts a change only while _uiEvents is enabled.
 * Discard and clear run their data hooks inside a _uiEvents.PushPopSection block. Saving validates
 * first, then calls OnPELMETRAWriteData before OnPELMETRASaveData and resets the changed flag.
 * Derived forms override the OnPELMETRA... hooks to supply the data work, and the
 * PELMETRAIs...Possible members to choose which commands are offered.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Forms;
using CALNETEC.Windows.Forms.Menus;

namespace CALNETEC.Windows.Forms.EditForms
{
    /// <summary>
    /// Base of the edit forms: tracks whether the data was changed (reported by the controls set
    /// on cmEventNotifier) and whether it is valid, and carries out the commands of its file menu
    /// (save, save and close, validate, clear, discard, mark as changed, close). The
    /// PELMETRAIs...Possible members tell the menus which commands to offer.
    /// </summary>
    public class PELMETRAFormEditBase : PELMETRAFormWithManagedState, IE2KEditTextContextMenuOwner
    {
        /// <summary>
        /// Built in the constructor on the form's component container. Its PELMETRAEventOccurred
        /// event and the FORCECHANGED menu command are the only two places that set _isDataChanged
        /// to true.
        /// </summary>
        protected PELMETRAEventNotificationController cmEventNotifier;
        private PELMETRAContextMenuEditText _editTextContextMenu;
        /// <summary>
        /// Cleared only by a save that gets past validation and by PELMETRADiscardChanges.
        /// </summary>
        private bool _isDataChanged;
        /// <summary>
        /// Starts true, so a form that was never validated counts as valid. Each
        /// PELMETRAValidateData call overwrites it.
        /// </summary>
        private bool _isDataValid = true;
        /// <summary>
        /// Set only by PELMETRAValidationIgnoreErrors and never reset here, so it holds for the
        /// rest of the form's life.
        /// </summary>
        private bool _ignoreValidationErrors;

        public PELMETRAFormEditBase()
            : base()
        {
            cmEventNotifier = new PELMETRAEventNotificationController(PELMETRAComponents);
            // Without active run mode the handler is never attached, so edits in the controls
            // never mark the data as changed.
            if (CALNETECRunMode.Active)
            {
                cmEventNotifier.PELMETRAEventOccurred += new PELMETRANotificationEventHandler(cmEventNotifier_PELMETRAEventOccurred);
            }
        }

        #region State

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PELMETRAIsDataChanged
        {
            get { return _isDataChanged; }
        }

        /// <summary>
        /// Result of the last validation; after PELMETRAValidationIgnoreErrors the data counts as
        /// valid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PELMETRAIsDataValid
        {
            // Example: the last validation failed (_isDataValid false) but errors are ignored, so
            // this returns true.
            get { return _isDataValid || _ignoreValidationErrors; }
        }

        /// <summary>
        /// By default close, save, save-and-exit, discard and validate are offered, while
        /// save-and-new, clear, navigate and choosing are not.
        /// </summary>
        public virtual bool PELMETRAIsChoosing() { return false; }
        public virtual bool PELMETRAIsClosePossible() { return true; }
        public virtual bool PELMETRAIsSavePossible() { return true; }
        public virtual bool PELMETRAIsSaveAndExitPossible() { return true; }
        public virtual bool PELMETRAIsSaveAndNewPossible() { return false; }
        public virtual bool PELMETRAIsDiscardPossible() { return true; }
        public virtual bool PELMETRAIsValidatePossible() { return true; }
        public virtual bool PELMETRAIsClearPossible() { return false; }
        public virtual bool PELMETRAIsNavigatePossible() { return false; }

        /// <summary>
        /// The print and dialog capabilities all default to false; a form enables one by overriding
        /// it.
        /// </summary>
        [Browsable(false)]
        public virtual bool PELMETRAIsPagePreviewPossible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsPrintPossible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsPrintDialogPossible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsInfoDialogPossible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsLastChangedDialogPosssible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsLockingInfoDialogPossible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsAccessRightsDialogPosssible { get { return false; } }
        [Browsable(false)]
        public virtual bool PELMETRAIsMetaInfoDialogPossible { get { return false; } }

        #endregion

        #region Data

        /// <summary>
        /// The default passes only when nothing was reported into the listener. An override that
        /// reports an error into yListener and then returns the base result gets false.
        /// </summary>
        protected virtual bool OnPELMETRAValidateData(CheckErrorListener yListener)
        {
            return (yListener.LastError == null);
        }
        protected virtual void OnPELMETRAClearData() { }
        protected virtual void OnPELMETRAReadData() { }
        protected virtual void OnPELMETRAWriteData() { }
        protected virtual void OnPELMETRASaveData() { }

        /// <summary>
        /// A new listener is made for each run, so errors from an earlier validation never carry
        /// over.
        /// </summary>
        public bool PELMETRAValidateData()
        {
            CheckErrorListener listener = new CheckErrorListener();
            _isDataValid = OnPELMETRAValidateData(listener);
            return _isDataValid;
        }

        /// <summary>
        /// Lets the data be saved although the validation reports errors (administrator choice
        /// of the validation button).
        /// </summary>
        public void PELMETRAValidationIgnoreErrors()
        {
            _ignoreValidationErrors = true;
        }

        /// <summary>
        /// Writes and saves the data when it is valid (or its errors are ignored); afterwards it
        /// counts as unchanged.
        /// </summary>
        public bool PELMETRASaveData()
        {
            // Validation runs even when errors are ignored, so _isDataValid still holds the real
            // result. Example: validation fails with ignore set, yet writing and saving proceed
            // and true is returned. If either hook throws, _isDataChanged stays true.
            if (!PELMETRAValidateData() && !_ignoreValidationErrors)
                return false;
            OnPELMETRAWriteData();
            OnPELMETRASaveData();
            _isDataChanged = false;
            return true;
        }

        /// <summary>
        /// Reads the data again, so the changes are lost.
        /// </summary>
        public void PELMETRADiscardChanges()
        {
            // The changed flag is reset only after the reread, so it ends up false even if
            // notifications during the read had set it. Validation is then rerun against the
            // reread data.
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAReadData();
            }
            _isDataChanged = false;
            PELMETRAValidateData();
        }

        /// <summary>
        /// Unlike discard, this leaves _isDataChanged and _isDataValid as they were.
        /// </summary>
        public void PELMETRAClearData()
        {
            using (_uiEvents.PushPopSection())
            {
                OnPELMETRAClearData();
            }
        }

        private void cmEventNotifier_PELMETRAEventOccurred(object sender, PELMETRANotificationEventArgs e)
        {
            // Notifications that arrive while _uiEvents is disabled are dropped. Each one that is
            // counted also revalidates, so PELMETRAIsDataValid follows every edit.
            if (_uiEvents.Enabled)
            {
                _isDataChanged = true;
                PELMETRAValidateData();
            }
        }

        #endregion

        #region Menus

        public virtual void OnPELMETRABeforePopup(CancelEventArgs e)
        {
        }

        /// <summary>
        /// Carries out the commands of the file menu.
        /// </summary>
        public virtual void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            // Items are matched by name, and names not listed here fall through without effect.
            switch (e.ClickedItem.Name)
            {
                case PELMETRAFormEditBaseFileMenu.NAME_SAVE:
                    PELMETRASaveData();
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_SAVEANDEXIT:
                    // The form closes only when the save returned true, meaning validation passed
                    // or its errors are ignored; otherwise the form stays open with its changes.
                    if (PELMETRASaveData())
                        Close();
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_VALIDATE:
                    PELMETRAValidateData();
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_CLEAR:
                    PELMETRAClearData();
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_DISCARD:
                    PELMETRADiscardChanges();
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_FORCECHANGED:
                    // Marks the data as changed without revalidating.
                    _isDataChanged = true;
                    break;
                case PELMETRAFormEditBaseFileMenu.NAME_CLOSE:
                    Close();
                    break;
            }
        }

        #endregion

        #region Edit text context menu

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRAContextMenuEditText PELMETRAEditTextContextMenu
        {
            get
            {
                // Created on first access and then reused, on the form's component container.
                if (_editTextContextMenu == null)
                    _editTextContextMenu = new PELMETRAContextMenuEditText(PELMETRAComponents);
                return _editTextContextMenu;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolTip PELMETRAToolTip
        {
            // Hands out the native ToolTip held by the form's toolTip wrapper.
            get { return toolTip.NativeToolTip; }
        }

        /// <summary>
        /// Gives the form's edit text context menu to the control and all controls inside it that
        /// want it.
        /// </summary>
        public void PELMETRASetEditContextMenuRecursive(Control yControl)
        {
            // A control attaches only when it implements the interface and its flag is true. The
            // recursion still visits its children either way, so a panel that declines still
            // passes the menu on to text boxes inside it.
            if (yControl is IE2KFormEditBaseTextContextMenuMember member && member.PELMETRAShouldAttachToFormEditBaseTextContextMenu)
            {
                member.PELMETRAAttachToFormEditBaseTextContextMenu(this);
            }
            foreach (Control child in yControl.Controls)
            {
                PELMETRASetEditContextMenuRecursive(child);
            }
        }

        #endregion
    }
}
