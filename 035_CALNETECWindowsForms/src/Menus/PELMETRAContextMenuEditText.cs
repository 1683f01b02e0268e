/*
 * Provides an edit context menu for text controls. It hooks the focus, key and mouse events of
 * registered controls, remembers the control last focused or clicked, and uses that control's
 * capabilities to enable, disable, show or hide the edit items. TextBoxCan works out those
 * capabilities: it asks an IE2KEditTextContextMenuCapabilitiesProvider first and otherwise checks
 * the IE2KEditTextContextMenuMember state for each command name. XAbleMenuItemsIntern is the
 * shared refresh path, fed by key, mouse, focus loss, popup, click and the base class's refresh
 * request, and framed by a cancellable before event and an after event. Clicked items act on the
 * remembered control, and search or replace opens one shared dialog bound to a TextBoxBase, which
 * closes when another control takes over.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Drawing.Text;
using System.Linq;
using CALNETEC.Common;
using CALNETEC.Windows.Forms.Images;
using CALNETEC.Windows.Forms.Dialogs;
using CALNETEC.Windows.Forms.ClipBoard;
using CALNETEC.Windows.Forms.Properties;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Suche;

namespace CALNETEC.Windows.Forms.Menus
{
    /// <summary>
    /// _lastFocusedControl is the state that every capability check and every action reads. Focus,
    /// mouse-up, menu opening and PELMETRASetFocusedControlAndXAble set it, and losing focus clears
    /// it.
    /// </summary>
    public class PELMETRAContextMenuEditText : PELMETRAContextMenuStrip, IE2KEditTextContextMenu
    {
        #region Fields
        /// <summary>
        /// These constants name the menu items and also serve as command verbs. The same strings
        /// select the cases in the static TextBoxCan and in the click switch, and are passed to
        /// capability providers.
        /// </summary>
        public const string NAME_OPEN = "TEXT_OPEN";
        public const string NAME_UNDO = "TEXT_UNDO";
        public const string NAME_REDO = "TEXT_REDO";
        public const string NAME_CUT = "TEXT_CUT";
        public const string NAME_COPY = "TEXT_COPY";
        public const string NAME_PASTE = "TEXT_PASTE";
        public const string NAME_DELETE = "TEXT_DELETE";
        public const string NAME_MARKALL = "TEXT_MARKALL";
        public const string NAME_SEARCH = "TEXT_SEARCH";
        public const string NAME_REPLACE = "TEXT_REPLACE";
        public const string NAME_ACTIONS = "TEXT_ACTIONS";
        public const string NAME_TRIM_SINGLE = "TEXT_TRIM";
        public const string NAME_TRIM_MULTILINES = "TEXT_TRIM_LINES";
        public const string NAME_PROPER = "TEXT_PROPER";
        public const string NAME_TOUPPER = "TEXT_TOUPPER";
        public const string NAME_TOLOWER = "TEXT_TOLOWER";
        public const string NAME_OPEN_DOCUMENT_TAGS = "TEXT_NAME_OPEN_DOCUMENT_TAGS";
        #endregion Fields

        #region EventHooks

        /// <summary>
        /// Raised at the start of every refresh. A handler that sets Handled skips all built-in
        /// enabling and hiding, and then the after event is not raised either.
        /// </summary>
        [Category("PELMETRAContextMenu")]
        [Description("Wenn Handled, wird die interen XAbleMenuItems nicht aufgerufen!")]
        public event HandledEventHandler PELMETRABeforeXAbleMenuItems
        {
            // Handlers are stored in the component's Events list under a per-instance key object,
            // not in a delegate field.
            add { this.Events.AddHandler(_eventKeyPELMETRABeforeXAbleMenuItems, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRABeforeXAbleMenuItems, value); }
        }
        protected bool IsHookedPELMETRABeforeXAbleMenuItems()
        {
            return this.Events[_eventKeyPELMETRABeforeXAbleMenuItems] != null;
        }
        [Category("PELMETRAContextMenu")]
        private void RaisePELMETRABeforeXAbleMenuItems(object ySender, HandledEventArgs yArgs)
        {
            HandledEventHandler handler = this.Events[_eventKeyPELMETRABeforeXAbleMenuItems] as HandledEventHandler;
            if (handler != null) handler(ySender, yArgs);
        }


        /// <summary>
        /// Raised only after a completed built-in refresh and before separator visibility is
        /// recalculated. Availability changes made by handlers are therefore taken into account by
        /// the separators.
        /// </summary>
        public event EventHandler PELMETRAAfterXAbleMenuItems
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAAfterXAbleMenuItems, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAAfterXAbleMenuItems, value); }
        }
        protected bool IsHookedPELMETRAAfterXAbleMenuItems()
        {
            return this.Events[_eventKeyPELMETRAAfterXAbleMenuItems] != null;
        }
        private void RaisePELMETRAAfterXAbleMenuItems(object ySender, EventArgs yArgs)
        {
            EventHandler handler = this.Events[_eventKeyPELMETRAAfterXAbleMenuItems] as EventHandler;
            if (handler != null) handler(ySender, yArgs);
        }




        /// <summary>
        /// Raised when the remembered control changes to a different instance, including a change
        /// to null. PELMETRASetFocusedControlAndXAble suppresses it.
        /// </summary>
        [Category("PELMETRAContextMenu")]
        public event ControlEventHandler PELMETRAFocusedControlChanged
        {
            add { this.Events.AddHandler(_eventKeyPELMETRAFocusedControlChanged, value); }
            remove { this.Events.RemoveHandler(_eventKeyPELMETRAFocusedControlChanged, value); }
        }
        protected bool IsHookedPELMETRAFocusedControlChanged()
        {
            return this.Events[_eventKeyPELMETRAFocusedControlChanged] != null;
        }
        private void RaisePELMETRAFocusedControlChanged(object ySender, ControlEventArgs yArgs)
        {
            ControlEventHandler handler = this.Events[_eventKeyPELMETRAFocusedControlChanged] as ControlEventHandler;
            if (handler != null) handler(ySender, yArgs);
        }
        #endregion EventHooks

        #region EventKeys

        /// <summary>
        /// Each menu instance allocates its own key objects, so handlers attached to two menus
        /// never share an entry.
        /// </summary>
        private object _eventKeyPELMETRAFocusedControlChanged = new object();
        private object _eventKeyPELMETRAAfterXAbleMenuItems = new object();
        private object _eventKeyPELMETRABeforeXAbleMenuItems = new object();


        #endregion EventKeys

        #region Private Fields

        /// <summary>
        /// Controls whose events are hooked by PELMETRASetContextMenuStripAndTrapEvents. Dispose
        /// walks this list to unhook them.
        /// </summary>
        private List<Control> _controlsTrapped = new List<Control>();
        /// <summary>
        /// The one search dialog, created on first use and reused. It is reset to null when the
        /// dialog closes.
        /// </summary>
        private FrmEditSuchbegriff _sucheForm;
        /// <summary>
        /// The control that all capability checks and item actions use. It becomes null after any
        /// trapped control loses focus.
        /// </summary>
        private Control _lastFocusedControl = null;
        /// <summary>
        /// The TextBoxBase the search dialog works on. Its comparison with _lastFocusedControl
        /// decides whether the dialog is closed.
        /// </summary>
        private TextBoxBase _sucheInControl = null;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// The five text transformations are added under the Umgestalten item rather than directly
        /// to the strip. Both trim items share Ctrl+Shift+T, but for a plain member control the
        /// Multiline tests in TextBoxCan make at most one of them available.
        /// </summary>
        public PELMETRAContextMenuEditText(IContainer container)
            : base(container, "EDIT", "&Bearbeiten")
        {
            PELMETRAAddItem(NAME_OPEN, "Öffnen", Shortcut.None, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.DOCUMENT.DraftText, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_UNDO, "&Rückgängig", Shortcut.CtrlZ, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Undo, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_REDO, "Wieder&holen", Shortcut.CtrlY, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Redo, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_CUT, "Ausschneiden", Shortcut.CtrlX, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Cut, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_COPY, "Kopieren", Shortcut.CtrlC, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Copy, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_PASTE, "Einfügen", Shortcut.CtrlV, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Paste, PELMETRASeparator.No, "");
            PELMETRAAddItem(NAME_MARKALL, "Alle auswählen", Shortcut.CtrlA, "", PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_SEARCH, "Suche", Shortcut.CtrlF, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Search, PELMETRASeparator.Yes, "");
            PELMETRAAddItem(NAME_REPLACE, "Ersetzen", Shortcut.CtrlH, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Replace, PELMETRASeparator.No, "");
            PELMETRAMenuItem pbiActions = PELMETRAAddItem(NAME_ACTIONS, "Umgestalten", Shortcut.None, "", PELMETRASeparator.Yes, "");
            pbiActions.PELMETRAAddItem(NAME_TRIM_SINGLE, "Leerzeichen entfernen", Shortcut.CtrlShiftT, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Trim, PELMETRASeparator.Yes, "Führende und abschließende Leerzeichen\r\nimText entfernen");
            pbiActions.PELMETRAAddItem(NAME_TRIM_MULTILINES, "Leerzeichen entfernen", Shortcut.CtrlShiftT, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Trim, PELMETRASeparator.Yes, "Führende und abschließende Leerzeichen\r\nim markierten Text entfernen");
            pbiActions.PELMETRAAddItem(NAME_PROPER, "Groß/Kleinschreibung", Shortcut.CtrlShiftP, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Proper, PELMETRASeparator.Yes, "Groß/Kleinschreibung richtigstellen");
            pbiActions.PELMETRAAddItem(NAME_TOUPPER, "Großbuchstaben", Shortcut.CtrlShiftG, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.ToUpper, PELMETRASeparator.No, "Markierten Text in Großbuchstaben umwandeln");
            pbiActions.PELMETRAAddItem(NAME_TOLOWER, "Kleinbuchstaben", Shortcut.CtrlShiftK, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.ToLower, PELMETRASeparator.No, "Markierten Text in Kleinbuchstaben umwandeln");
            PELMETRAAddItem(NAME_DELETE, "Löschen", Shortcut.Del, CALNETEC.Windows.Forms.Images.PELMETRAImageNames.EDIT.Delete, PELMETRASeparator.Yes, "");

            // The bi properties look items up by name, so they can only be used once the items
            // above have been added. Open and the transformations get a different
            // availability-handling mode from the basic edit items.
            this.biOpen.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
            this.biUndo.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biRedo.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biCut.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biCopy.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biPaste.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biDelete.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biMarkAll.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biSearch.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biReplace.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.CorrespondAvailAbleAndEnabled;
            this.biTrimSingle.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
            this.biTrimMultiLines.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
            this.biProper.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
            this.biToUpper.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
            this.biToLower.PELMETRAHandleToolStripItemAvailability = PELMETRAMenuToolStripItemAvailability.None;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Each accessor looks its item up through the indexer by its name constant on every call;
        /// nothing is cached.
        /// </summary>
        public PELMETRAMenuItem biOpen
        {
            get { return this[NAME_OPEN]; }
        }
        public PELMETRAMenuItem biUndo
        {
            get { return this[NAME_UNDO]; }
        }
        public PELMETRAMenuItem biRedo
        {
            get { return this[NAME_REDO]; }
        }
        public PELMETRAMenuItem biCut
        {
            get { return this[NAME_CUT]; }
        }
        public PELMETRAMenuItem biCopy
        {
            get { return this[NAME_COPY]; }
        }
        public PELMETRAMenuItem biPaste
        {
            get { return this[NAME_PASTE]; }
        }
        public PELMETRAMenuItem biDelete
        {
            get { return this[NAME_DELETE]; }
        }
        public PELMETRAMenuItem biMarkAll
        {
            get { return this[NAME_MARKALL]; }
        }
        public PELMETRAMenuItem biSearch
        {
            get { return this[NAME_SEARCH]; }
        }
        public PELMETRAMenuItem biReplace
        {
            get { return this[NAME_REPLACE]; }
        }
        public PELMETRAMenuItem pbiActions
        {
            get { return this[NAME_ACTIONS]; }
        }
        public PELMETRAMenuItem biTrimSingle
        {
            get { return this[NAME_TRIM_SINGLE]; }
        }
        public PELMETRAMenuItem biTrimMultiLines
        {
            get { return this[NAME_TRIM_MULTILINES]; }
        }
        public PELMETRAMenuItem biProper
        {
            get { return this[NAME_PROPER]; }
        }
        public PELMETRAMenuItem biToUpper
        {
            get { return this[NAME_TOUPPER]; }
        }
        public PELMETRAMenuItem biToLower
        {
            get { return this[NAME_TOLOWER]; }
        }
        /// <summary>
        /// Reports true both during disposal and after it, so callers can stop using the menu as
        /// soon as teardown begins.
        /// </summary>
        bool IE2KEditTextContextMenu.IsDisposingOrDisposed { get { return this.Disposing || this.IsDisposed; } }
        public Control LastFocusedControl
        {
            get { return _lastFocusedControl; }
        }

        /// <summary>
        /// Always stores and logs the control, but raises the changed event only when the instance
        /// differs and the caller did not suppress it. For example, setting the same text box twice
        /// in a row raises it once.
        /// </summary>
        protected void SetLastFocusedControl(Control yControl, bool yPreventFocusChangeEvent = false, string yDebugAction = "")
        {
            bool lChanged = _lastFocusedControl != yControl;
            _lastFocusedControl = yControl;
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "PELMETRAContextMenu.SetLastFocusedControl in {0}({1}): {2} {3}", this.Name, ID, yControl == null ? "null" : yControl.Name, yDebugAction);
            if (!yPreventFocusChangeEvent)
            {
                if (lChanged)
                {
                    this.RaisePELMETRAFocusedControlChanged(this, new ControlEventArgs(_lastFocusedControl));
                }
            }
        }
        /// <summary>
        /// For callers that move the focus themselves. It records the control without raising the
        /// changed event and refreshes the items straight away.
        /// </summary>
        public void PELMETRASetFocusedControlAndXAble(Control yControl)
        {
            SetLastFocusedControl(yControl, true, "PELMETRASetFocusedControlAndXAble");
            this.XAbleMenuItemsIntern();
        }

        #endregion Properties

        #region Methods
        #region Delegate-Methoden

        /// <summary>
        /// Decides one command for a member control from its Enabled, ReadOnly, selection, text and
        /// clipboard state. A null control or an unknown verb gives false. Copy, select-all and
        /// search do not test Enabled, and every verb that changes the text also requires a control
        /// that is not ReadOnly.
        /// </summary>
        public static bool TextBoxCan(string yCommandVerb, IE2KEditTextContextMenuMember yTextBox)
        {
            bool lResult = false;
            if (yTextBox != null)
            {
				switch (yCommandVerb)
				{
					case NAME_OPEN:
						lResult = yTextBox.Enabled && yTextBox.CanOpen;
						break;
					case NAME_UNDO:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.CanUndo;
						break;
					case NAME_REDO:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.CanRedo;
						break;
					case NAME_CUT:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.SelectedText != "";
						break;
					case NAME_COPY:
						lResult = yTextBox.SelectedText != "";
						break;
					case NAME_PASTE:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && PELMETRAClipBoard.ContainsText();
						break;
					case NAME_DELETE:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.SelectedText != "";
						break;
					case NAME_MARKALL:
						lResult = yTextBox.CanSelect;
						break;
					case NAME_SEARCH:
						// && binds tighter than ||, so a multiline TextBoxBase qualifies and any
						// RichTextBox qualifies, even a single-line one.
						lResult = yTextBox is TextBoxBase && yTextBox.Multiline || yTextBox is RichTextBox;
						break;
					case NAME_REPLACE:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && (yTextBox is TextBoxBase && yTextBox.Multiline || yTextBox is RichTextBox);
						break;
					case NAME_TRIM_SINGLE:
						// Length > 0 is checked before the characters are read, so empty text
						// short-circuits before index 0 is touched. For example, " abc" or "abc "
						// enables trimming, while "abc" does not.
						lResult = !yTextBox.Multiline && yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.Text.Length > 0 && (Char.IsWhiteSpace(yTextBox.Text, 0) || char.IsWhiteSpace(yTextBox.Text, yTextBox.Text.Length - 1));
						break;
					case NAME_PROPER:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.Text.Length > 0 && ContainsUpperLower(yTextBox.Text);
						break;
					case NAME_TOUPPER:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.Text.Length > 0;
						break;
					case NAME_TOLOWER:
						lResult = yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.Text.Length > 0;
						break;
					case NAME_TRIM_MULTILINES:
						string Selection = yTextBox.SelectedText != "" ? yTextBox.SelectedText : yTextBox.Text;
						// Requires multiline, editable, non-empty text, and the member's own
						// CanTrimMultiLine must also agree.
						lResult = yTextBox.Multiline && yTextBox.Enabled && !yTextBox.ReadOnly && yTextBox.Text.Length > 0 && yTextBox.CanTrimMultiLine;
						break;
				}

				E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenuText", "PELMETRAContextMenuEditText.TextBox[{0}].Can({1}={2}) mit '{3}'", yTextBox.Name, yCommandVerb, lResult, yTextBox.Text);
            }
            return lResult;
        }
        
        #endregion Delegate-Methoden

        #region Private Members

		/// <summary>
		/// Empty or whitespace-only text returns false before any character is inspected.
		/// </summary>
		public static bool ContainsUpperLower(string yText)
		{
			if(yText.Trim() == "")
			{
				return false;
			}
			bool lIsUpper = char.IsUpper(yText[0]);
			for(int lZaehler = 1; lZaehler < yText.Length; lZaehler++)
			{
				if(lIsUpper != char.IsUpper(yText[lZaehler]))
				{
					return true;
				}
			}
			return true;
		}

        public bool PELMETRAContainsControl(Control yControl)
        {
            return this._controlsTrapped.Contains(yControl);
        }

        /// <summary>
        /// Unhooks by building new delegates for the same methods on this instance; these compare
        /// equal to the hooked ones. Each call removes only the first matching list entry and one
        /// set of handlers, and a control that is not in the list is ignored.
        /// </summary>
        public void PELMETRARemoveControl(Control yConrol)
        {
            int lIndex = this._controlsTrapped.IndexOf(yConrol);
            if(lIndex >= 0)
            {
                Control lControl = this._controlsTrapped[lIndex];
                if (lControl != null)
                {
                    lControl.GotFocus -= new EventHandler(tb_GotFocus);
                    lControl.LostFocus -= new EventHandler(tb_LostFocus);
                    lControl.TextChanged -= new EventHandler(tb_TextChanged);
                    lControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(tb_PreviewKeyDown);
                    lControl.KeyUp -= new KeyEventHandler(tb_KeyUp);
                    lControl.MouseUp -= new MouseEventHandler(tb_MouseUp);
                    this._controlsTrapped.Remove(yConrol);
                }
            }
        }
        #endregion Private Member


        /// <summary>
        /// Every control passed here is added to the list and hooked. Calling this twice for the
        /// same control adds it twice and doubles every handler. Unhook it with
        /// PELMETRARemoveControl or by disposing the menu.
        /// </summary>
        public void PELMETRASetContextMenuStripAndTrapEvents(Control yControl, bool yAssignContextMenu)
        {
            // With yAssignContextMenu false, the control is still tracked and still drives
            // refreshes, but its own ContextMenuStrip setting is left as it was.
            if (yAssignContextMenu)
            {
                yControl.ContextMenuStrip = this;
            }
            _controlsTrapped.Add(yControl);
            // GotFocus only records the control. PreviewKeyDown, KeyUp and MouseUp each trigger a
            // refresh, so item states follow caret, selection and text changes made by keyboard or
            // mouse.
            yControl.GotFocus += new EventHandler(tb_GotFocus);
            yControl.LostFocus += new EventHandler(tb_LostFocus);
            yControl.TextChanged += new EventHandler(tb_TextChanged);
            yControl.PreviewKeyDown += new PreviewKeyDownEventHandler(tb_PreviewKeyDown);
            yControl.KeyUp += new KeyEventHandler(tb_KeyUp);
            yControl.MouseUp += new MouseEventHandler(tb_MouseUp);
        }

        /// <summary>
        /// Closes the dialog only when the remembered control is not the box being searched. When
        /// no dialog exists, nothing happens.
        /// </summary>
        public void PELMETRACloseSucheForm()
        {
            if (_lastFocusedControl != _sucheInControl && _sucheForm != null)
            {
                _sucheForm.Close();
            }
        }

        /// <summary>
        /// The clicked control is recorded before the close check. Clicking into another trapped
        /// control therefore closes a dialog bound to the first one, while clicking back into the
        /// searched box keeps it open.
        /// </summary>
        private void tb_MouseUp(object sender, MouseEventArgs e)
        {
            this.SetLastFocusedControl(sender as Control, false, "TextBoxMouseUp");
            this.PELMETRACloseSucheForm();
            this.XAbleMenuItemsIntern();
        }

        /// <summary>
        /// The order matters: the close check runs while _lastFocusedControl still equals the
        /// searched box, so focus moving from that box into the search dialog keeps the dialog
        /// open. Only afterwards is the control cleared, and the refresh then disables or hides
        /// every item.
        /// </summary>
        private void tb_LostFocus(object sender, EventArgs e)
        {
            this.PELMETRACloseSucheForm();
            SetLastFocusedControl(null, false, "TextLostFocus");
            this.XAbleMenuItemsIntern();
        }

        /// <summary>
        /// Records the control without refreshing; the next key, mouse-up or popup updates the
        /// items.
        /// </summary>
        private void tb_GotFocus(object sender, EventArgs e)
        {
            this.SetLastFocusedControl(sender as Control, false, "TextGetFocus");
        }

        void tb_TextChanged(object sender, EventArgs e)
        {
        }

        void tb_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            this.XAbleMenuItemsIntern();
        }

        void tb_KeyUp(object sender, KeyEventArgs e)
        {
            this.XAbleMenuItemsIntern();
        }

        /// <summary>
        /// When called off the UI thread, it re-enters itself synchronously through Invoke and
        /// returns. Item properties are therefore changed only on the thread that owns the strip.
        /// </summary>
        private void XAbleMenuItemsIntern()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(this.XAbleMenuItemsIntern));
                return;
            }
            HandledEventArgs lArgs = new HandledEventArgs();
            this.OnPELMETRABeforeXAbleMenuItemsIntern(lArgs);
            if (!lArgs.Handled)
            {
                // If the remembered control is neither a provider nor a member, including null
                // after focus loss, everything is disabled or hidden. In that case neither the
                // after event nor the separator check runs.
                if (this.TextBoxCanHandleCommandVerb())
                {
                    // Undo through select-all stay visible and are greyed out through Enabled,
                    // whereas open, search, replace and the transformations are hidden through
                    // Available.
                    this.biOpen.Available = this.TextBoxCan(NAME_OPEN);
                    this.biUndo.Enabled = this.TextBoxCan(NAME_UNDO);
                    this.biRedo.Enabled = this.TextBoxCan(NAME_REDO);
                    this.biCut.Enabled = this.TextBoxCan(NAME_CUT);
                    this.biCopy.Enabled = this.TextBoxCan(NAME_COPY);
                    this.biPaste.Enabled = this.TextBoxCan(NAME_PASTE);
                    this.biDelete.Enabled = this.TextBoxCan(NAME_DELETE);
                    this.biMarkAll.Enabled = this.TextBoxCan(NAME_MARKALL);
                    this.biSearch.Available = this.TextBoxCan(NAME_SEARCH);
                    this.biReplace.Available = this.TextBoxCan(NAME_REPLACE);
                    this.biTrimSingle.Available = this.TextBoxCan(NAME_TRIM_SINGLE);
                    this.biTrimMultiLines.Available = this.TextBoxCan(NAME_TRIM_MULTILINES);
                    this.biProper.Available = this.TextBoxCan(NAME_PROPER);
                    this.biToUpper.Available = this.TextBoxCan(NAME_TOUPPER);
                    this.biToLower.Available = this.TextBoxCan(NAME_TOLOWER);
                    // Derived from the group's items by AnyAvailable, so it must come after the
                    // five assignments above.
                    this.pbiActions.Available = this.pbiActions.AnyAvailable(false);
                    this.OnPELMETRAAfterXAbleMenuItemsIntern(EventArgs.Empty);
                    // Separators are recalculated last, after handlers of the after event may have
                    // changed item availability.
                    this.PELMETRACheckSeparatorVisiblity();
                }
                else
                {
                    this.biOpen.Available = false;
                    this.biUndo.Enabled = false;
                    this.biRedo.Enabled = false;
                    this.biCut.Enabled = false;
                    this.biCopy.Enabled = false;
                    this.biPaste.Enabled = false;
                    this.biDelete.Enabled = false;
                    this.biMarkAll.Enabled = false;
                    this.biSearch.Available = false;
                    this.biReplace.Available = false;
                    this.biTrimSingle.Available = false;
                    this.biTrimMultiLines.Available = false;
                    this.biProper.Available = false;
                    this.biToUpper.Available = false;
                    this.biToLower.Available = false;
                    this.pbiActions.Available = false;
                }
            }
        }
        /// <summary>
        /// Overrides can change how the before event is raised. The Handled value on the args
        /// decides whether the built-in refresh runs.
        /// </summary>
        protected virtual void OnPELMETRABeforeXAbleMenuItemsIntern(HandledEventArgs e)
        {
            this.RaisePELMETRABeforeXAbleMenuItems(this, e);
        }
        protected virtual void OnPELMETRAAfterXAbleMenuItemsIntern(EventArgs e)
        {
            this.RaisePELMETRAAfterXAbleMenuItems(this, e);
        }
        /// <summary>
        /// When the menu opens, a selectable source control becomes the remembered control before
        /// the base handling runs. A source that cannot be selected leaves the previous control in
        /// place.
        /// </summary>
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            E2KGUIManager.DebugLog.AddIfActive("PELMETRAContextMenus", "OnOpening:{0}", this);
            if (this.SourceControl != null && this.SourceControl.CanSelect)
            {
                SetLastFocusedControl(this.SourceControl, false, "OnOpening");
            }
            base.OnOpening(e);
        }
        /// <summary>
        /// After the menu closes, focus returns to the remembered control, the one the click
        /// handlers act on.
        /// </summary>
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            if (_lastFocusedControl != null)
            {
                _lastFocusedControl.Focus();
            }
        }
        /// <summary>
        /// Unhooks every trapped control using equal delegates. Exceptions while unhooking are
        /// swallowed, so disposing the event list and the base disposal still run.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (this._controlsTrapped != null)
                {
                    foreach (Control lControl in this._controlsTrapped)
                    {
                        lControl.GotFocus -= new EventHandler(tb_GotFocus);
                        lControl.LostFocus -= new EventHandler(tb_LostFocus);
                        lControl.TextChanged -= new EventHandler(tb_TextChanged);
                        lControl.PreviewKeyDown -= new PreviewKeyDownEventHandler(tb_PreviewKeyDown);
                        lControl.KeyUp -= new KeyEventHandler(tb_KeyUp);
                        lControl.MouseUp -= new MouseEventHandler(tb_MouseUp);
                    }
                    this._controlsTrapped.Clear();
                    this._controlsTrapped = null;
                }
            }
            catch { }
            this.Events.Dispose();
            base.Dispose(disposing);
            _controlsTrapped = null;
            _lastFocusedControl = null;
        }

        /// <summary>
        /// True when the remembered control implements either capability interface. Null and any
        /// other control give false.
        /// </summary>
        public bool TextBoxCanHandleCommandVerb()
        {
            IE2KEditTextContextMenuCapabilitiesProvider lClabCanProvider = _lastFocusedControl as IE2KEditTextContextMenuCapabilitiesProvider;
            IE2KEditTextContextMenuMember lEtCtxMenuTextBox = _lastFocusedControl as IE2KEditTextContextMenuMember;
            if (lClabCanProvider != null)
            {
                return true;
            }

            if (lEtCtxMenuTextBox != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A provider's yes wins outright, while a provider's no falls through to the static
        /// per-verb checks when the control is also a member. For example, a control that is both a
        /// provider and a multiline member answers Replace with true if either check says so.
        /// </summary>
        public bool TextBoxCan(string yCommandVerb)
        {
            IE2KEditTextContextMenuCapabilitiesProvider lClabCanProvider = _lastFocusedControl as IE2KEditTextContextMenuCapabilitiesProvider;
            IE2KEditTextContextMenuMember lEtCtxMenuTextBox = _lastFocusedControl as IE2KEditTextContextMenuMember;
            if (lClabCanProvider != null && lClabCanProvider.TextBoxCan(yCommandVerb))
            {
                return true;
            }
            
            if (lEtCtxMenuTextBox != null)
            {
                return TextBoxCan(yCommandVerb, lEtCtxMenuTextBox);
            }
            return false;
        }

        /// <summary>
        /// The base may cancel the popup. The member control is focused either way, but the items
        /// are refreshed only for a popup that will actually show.
        /// </summary>
        public override void OnPELMETRABeforePopup(System.ComponentModel.CancelEventArgs e)
        {
            base.OnPELMETRABeforePopup(e);
            IE2KEditTextContextMenuMember lTextBox = _lastFocusedControl as IE2KEditTextContextMenuMember;
            if (lTextBox != null)
            {
                lTextBox.Focus();
            }
            if(!e.Cancel)
            {
                XAbleMenuItemsIntern();
            }
        }

        private void XAbleItem(PELMETRAMenuItem yItem, bool yEnable)
        {
            yItem.Enabled = yEnable;
        }

        private void XVisibleItem(PELMETRAMenuItem yItem, bool yVisible)
        {
            yItem.Available = yVisible;
        }

        /// <summary>
        /// Runs the base handling first, then applies the text-state refresh through the shared
        /// path.
        /// </summary>
        public override void OnE2KXAbleMenuItems(PELMETRAMenuItemEventArgs e)
        {
            base.OnE2KXAbleMenuItems(e);
            XAbleMenuItemsIntern();

        }


        /// <summary>
        /// Only member controls are acted on. The verb is checked again with TextBoxCan, so a
        /// shortcut that arrives while the command is not allowed does nothing; for example, Ctrl+V
        /// with no text on the clipboard. Afterwards the items are refreshed, because the action
        /// may have changed selection, text or undo state.
        /// </summary>
        public override void OnPELMETRAMenuItemClicked(PELMETRAMenuItemClickedEventArgs e)
        {
            base.OnPELMETRAMenuItemClicked(e);
            IE2KEditTextContextMenuMember lTextBox = _lastFocusedControl as IE2KEditTextContextMenuMember;
            if (lTextBox != null)
            {
				if (this.TextBoxCan(e.ClickedItem.Name))
				{
					switch (e.ClickedItem.Name)
					{
						case NAME_OPEN:
							lTextBox.Open();
							break;
						case NAME_UNDO: // Moglich, Enabled
							lTextBox.Undo();
							break;
						case NAME_REDO: // Moglich, Enabled, Undone
							lTextBox.Redo();
							break;
						case NAME_CUT: // Enabled, Text ist markiert, !ReadOnly
							lTextBox.Cut();
							break;
						case NAME_COPY: // Text ist markiert
							lTextBox.Copy();
							break;
						case NAME_PASTE: // Möglich, Clipboard aktiv
							lTextBox.Paste();
							break;
						case NAME_DELETE: // Enabled, Text wird markiert, !ReadOnly
							lTextBox.Delete();
							break;
						case NAME_MARKALL:
							// Select activates the control before its whole text is selected.
							lTextBox.Select();
							lTextBox.SelectAll();
							break;
					    case NAME_SEARCH:
					    case NAME_REPLACE:
					        // Passes the raw control; ShowSucheForm does nothing unless it is a
					        // TextBoxBase.
					        this.ShowSucheForm(e.ClickedItem.Name, _lastFocusedControl);
					        break;
						case NAME_TRIM_SINGLE:
							// Trims the whole text, not just the selection. For example, "  abc "
							// becomes "abc".
							lTextBox.Text = lTextBox.Text.Trim();
							break;
						case NAME_TRIM_MULTILINES:
							lTextBox.TrimMultiLines();
							break;
						case NAME_PROPER:
							// Works on the whole text: it lowercases invariantly, then applies
							// PELMETRAProperEx to the result.
							lTextBox.Text = lTextBox.Text.ToLowerInvariant().PELMETRAProperEx();
							break;
						case NAME_TOUPPER:
							// When there is a selection, only the selection changes; for example,
							// selecting "bc" in "abcd" gives "aBCd". Without a selection, the
							// whole text is converted. Lower case below follows the same rule.
							if (lTextBox.SelectedText != "")
                {
								lTextBox.SelectedText = lTextBox.SelectedText.ToUpperInvariant();
                }
							else
                {
                    lTextBox.Text = lTextBox.Text.ToUpperInvariant();
                }
							break;
						case NAME_TOLOWER:
							if (lTextBox.SelectedText != "")
                {
                    lTextBox.SelectedText = lTextBox.SelectedText.ToLowerInvariant();
                }
							else
                {
                    lTextBox.Text = lTextBox.Text.ToLowerInvariant();
                }
							break;
					}
				}
				this.XAbleMenuItemsIntern();
            }

        }

        /// <summary>
        /// The dialog is created once and kept until it closes, and it is centred on the control's
        /// form only at creation. The read-only and replace modes are set on every call, so one
        /// open dialog can switch between search and replace.
        /// </summary>
        private void ShowSucheForm(string yCommandVerb, Control yControl)
        {
            // Only a TextBoxBase gets a dialog; for any other control nothing is shown.
            _sucheInControl = yControl as TextBoxBase;
            if (_sucheInControl != null)
            {
                if (_sucheForm == null)
                {
                    _sucheForm = new FrmEditSuchbegriff();
                    _sucheForm.TopMost = true;
                    _sucheForm.FormClosed += new FormClosedEventHandler(_sucheForm_FormClosed);
                    _sucheForm.SearchRequired += new SearchAndReplaceEventHandler(_sucheForm_SearchRequired);
                    Form lForm = _sucheInControl.FindForm();
                    if (lForm != null)
                    {
                        _sucheForm.StartPosition = FormStartPosition.Manual;
                        PELMETRABaseForm.PELMETRACenterFormInParent(lForm, _sucheForm);
                    }
                }
                _sucheForm.ReadOnlyMode = _sucheInControl.ReadOnly;
                _sucheForm.ReplaceMode = yCommandVerb == NAME_REPLACE;
                _sucheForm.Show();
                _sucheForm.BringToFront();
            }
        }

        /// <summary>
        /// Dropping both references makes the next search build a new dialog, and after closing
        /// PELMETRACloseSucheForm does nothing.
        /// </summary>
        void _sucheForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _sucheInControl = null;
            _sucheForm = null;
        }

        /// <summary>
        /// Searches in the bound box, then turns HideSelection off so the found text stays
        /// highlighted while focus is in the dialog.
        /// </summary>
        void _sucheForm_SearchRequired(object sender, SearchAndReplaceEventArgs yArgs)
        {
            if (_sucheInControl != null)
            {
                FrmEditSuchbegriff.PerformSuche(yArgs, _sucheInControl);
                _sucheInControl.HideSelection = false;
            }
            
        }
        #endregion Methods
    }
}
