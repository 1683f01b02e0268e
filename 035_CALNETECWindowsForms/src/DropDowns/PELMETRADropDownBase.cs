/*
 * Wraps a standard ComboBox in a user control and shows a popup form, supplied by subclasses
 * through OnPELMETRADropDownCreatePopupForm, in place of a native item list. Each event of the
 * inner combo goes to a private handler, which calls a protected virtual On... hook; the hooks
 * raise public events stored in the inherited Events list under private key objects. Programmatic
 * text reads and writes go through GetComboBoxText and SetComboBoxText, which marshal to the UI
 * thread and write inside a _uiEvents section, while typing into the focused combo sends change
 * notifications at once or after a Windows Forms timer. The popup form reports back through the
 * IE2KDropDownBase members, which keep _isShowingDropDown current, restore the parent form's
 * TopMost and raise the opening and closing events. ReadOnly disables the combo and, with
 * UseWriteProtection, covers it with a lazily created label; typed characters can also select
 * items through a match key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CALNETEC.Common;
using CALNETEC.Common.Delegates;
using System.ComponentModel.Design;
using System.Drawing.Design;
using CALNETEC.Common.Exceptions;
using CALNETEC.Windows.Forms.Labels;
using CALNETEC.Windows.Forms;
using CALNETEC.Windows.Forms.TextBoxes;
using CALNETEC.Windows.Forms.Menus;
using CALNETEC.Windows.Forms.ClipBoard;
using System.Collections.Generic;
using CALNETEC.Windows.Forms.EditForms;
using CALNETEC.Windows.Forms.DragDrop;
using System.Timers;

namespace CALNETEC.Windows.Forms.DropDowns
{
	/// <summary>
	/// The designer attribute attaches PELMETRADropDownDesigner at design time. The interface list
	/// lets edit context menus, layout sets, drag-drop and change notifications treat the control
	/// as one of their members.
	/// </summary>
	[Designer(typeof(PELMETRADropDownDesigner), typeof(IDesigner))]
	public class PELMETRADropDownBase : PELMETRAUserControl, IReadOnlyControllable, ISupportInitialize, IE2KDropDownBase, IE2KEditTextContextMenuMember , IE2KFormEditBaseTextContextMenuMember, IE2KGUILayoutSetAwareControl, IE2KDragDropHandler, IChangedNotifier, IE2KEventNotifier
	{
        public static Guid NOTHING_SELECTED_ITEM_GUID = new Guid("{7F3436F8-4461-4a99-9737-CED6F03203E1}");
        /// <summary>
        /// Explicit implementation that forwards to the control's own Enabled, so an edit context
        /// menu enables or disables the whole drop-down and not only the inner combo.
        /// </summary>
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        #region PELMETRAComboBox Events

        #region *** PELMETRADataChangedNotification ***

        /// <summary>
        /// Each event in this region keeps its handlers in the inherited Events list under a
        /// private key object instead of a delegate field. Each key is a per-instance object
        /// compared by reference, so every instance keeps its own handler lists.
        /// </summary>
        private object _eventKeyChangedNotification = new object();
        public event System.EventHandler ChangedNotification
        {
            add
            {
                base.Events.AddHandler(_eventKeyChangedNotification, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyChangedNotification, value);
            }
        }
        /// <summary>
        /// Subclasses can check this before building event arguments; it is true as long as at
        /// least one handler is still added under the key.
        /// </summary>
        protected bool IsHookedChangedNotification()
        {
            return (base.Events[_eventKeyChangedNotification] != null);
        }
        /// <summary>
        /// Fetches the combined delegate for the key when the event is raised. A null entry means
        /// nothing is subscribed, and the call does nothing.
        /// </summary>
        private void RaiseChangedNotification(object ySender,
                                             EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyChangedNotification] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRADataChangedNotification ***

        #region *** PELMETRAEventOccurred ***

        /// <summary>
        /// Carries the notification type and is raised by OnPELMETRADataChangedNotification, always
        /// together with ChangedNotification.
        /// </summary>
        private object _eventKeyPELMETRAEventOccurred = new object();
        public event PELMETRANotificationEventHandler PELMETRAEventOccurred
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRAEventOccurred, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRAEventOccurred, value);
            }
        }
        protected bool IsHookedPELMETRAEventOccurred()
        {
            return (base.Events[_eventKeyPELMETRAEventOccurred] != null);
        }
        /// <summary>
        /// Handlers are called in the order they were added; an exception thrown by one handler
        /// stops the rest and propagates to the caller of the raising hook.
        /// </summary>
        private void RaisePELMETRAEventOccurred(object ySender,
                                             PELMETRANotificationEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRAEventOccurred] as PELMETRANotificationEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRAEventOccurred ***

        #region *** ComboKeyDown ***

        /// <summary>
        /// Raised from OnComboKeyDown with this control as sender. combo_KeyDown does not pass on
        /// Tab or Alt/Ctrl+Down, so subscribers never see those keys here.
        /// </summary>
        private object _eventKeyComboKeyDown = new object();
        [Category("PELMETRADropDown")]
        public event KeyEventHandler ComboKeyDown
        {
            add
            {
                base.Events.AddHandler(_eventKeyComboKeyDown, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyComboKeyDown, value);
            }
        }
        protected bool IsHookedComboKeyDown()
        {
            return (base.Events[_eventKeyComboKeyDown] != null);
        }
        /// <summary>
        /// ySender is always this control, not the inner ComboBox, because every raising hook in
        /// this class passes this.
        /// </summary>
        private void RaiseComboKeyDown(object ySender,
                                        KeyEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyComboKeyDown] as KeyEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** ComboKeyDown ***

        #region *** ComboKeyUp ***

        /// <summary>
        /// Raised from OnComboKeyUp for every key released while the control is not being disposed,
        /// before combo_KeyUp marks Alt/Ctrl+Down as handled.
        /// </summary>
        private object _eventKeyComboKeyUp = new object();
        [Category("PELMETRADropDown")]
        public event KeyEventHandler ComboKeyUp
        {
            add
            {
                base.Events.AddHandler(_eventKeyComboKeyUp, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyComboKeyUp, value);
            }
        }
        protected bool IsHookedComboKeyUp()
        {
            return (base.Events[_eventKeyComboKeyUp] != null);
        }
        private void RaiseComboKeyUp(object ySender,
                                        KeyEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyComboKeyUp] as KeyEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** ComboKeyUp ***

        #region *** ToolTipPopup ***

        /// <summary>
        /// Forwards the inner ToolTip's Popup event through OnToolTipPopup, so subscribers can
        /// resize or cancel the tooltip.
        /// </summary>
        private object _eventKeyToolTipPopup = new object();
        [Category("PELMETRADropDown")]
        public event PopupEventHandler ToolTipPopup
        {
            add
            {
                base.Events.AddHandler(_eventKeyToolTipPopup, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyToolTipPopup, value);
            }
        }
        protected bool IsHookedToolTipPopup()
        {
            return (base.Events[_eventKeyToolTipPopup] != null);
        }
        private void RaiseToolTipPopup(object ySender,
                                        PopupEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyToolTipPopup] as PopupEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** ToolTipPopup ***

        #region *** PELMETRABeforeDropDownFormOpening ***

        /// <summary>
        /// Raised only when OnHasDataSource returns true, before OnDropDownValidateText runs and
        /// before the popup form is created.
        /// </summary>
        private object _eventKeyPELMETRABeforeDropDownFormOpening = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler PELMETRABeforeDropDownFormOpening
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormOpening, value);
            }
        }
        protected bool IsHookedPELMETRABeforeDropDownFormOpening()
        {
            return (base.Events[_eventKeyPELMETRABeforeDropDownFormOpening] != null);
        }
        private void RaisePELMETRABeforeDropDownFormOpening(object ySender,
                                        EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRABeforeDropDownFormOpening] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRABeforeDropDownFormOpening ***

        #region *** PELMETRADropDownSelectionChanged ***

        /// <summary>
        /// Raised after the popup reports a selection change through IE2KDropDownBase and after
        /// SelectionChangedOccurred has been set to true.
        /// </summary>
        private object _eventKeyPELMETRADropDownSelectionChanged = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler PELMETRADropDownSelectionChanged
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRADropDownSelectionChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRADropDownSelectionChanged, value);
            }
        }
        protected bool IsHookedPELMETRADropDownSelectionChanged()
        {
            return (base.Events[_eventKeyPELMETRADropDownSelectionChanged] != null);
        }
        private void RaisePELMETRADropDownSelectionChanged(object ySender,
                                        EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRADropDownSelectionChanged] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRADropDownSelectionChanged ***

        #region *** PELMETRAAfterDropDownFormOpened ***

        /// <summary>
        /// Raised after _isShowingDropDown has been set, so handlers already see IsShowingDropDown
        /// as true.
        /// </summary>
        private object _eventKeyPELMETRAAfterDropDownFormOpened = new object();
        [Category("PELMETRADropDown")]
        public event PELMETRADropDownFormEventHandler PELMETRAAfterDropDownFormOpened
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormOpened, value);
            }
        }
        protected bool IsHookedPELMETRAAfterDropDownFormOpened()
        {
            return (base.Events[_eventKeyPELMETRAAfterDropDownFormOpened] != null);
        }
        private void RaisePELMETRAAfterDropDownFormOpened(object ySender,
                                        PELMETRADropDownFormEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRAAfterDropDownFormOpened] as PELMETRADropDownFormEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRAAfterDropDownFormOpened ***

        #region *** PELMETRABeforeDropDownFormClosing ***

        /// <summary>
        /// Receives the popup's event arguments unchanged, so handlers work on the same object the
        /// popup form created.
        /// </summary>
        private object _eventKeyPELMETRABeforeDropDownFormClosing = new object();
        [Category("PELMETRADropDown")]
        public event PELMETRADropDownFormEventHandler PELMETRABeforeDropDownFormClosing
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRABeforeDropDownFormClosing, value);
            }
        }
        protected bool IsHookedPELMETRABeforeDropDownFormClosing()
        {
            return (base.Events[_eventKeyPELMETRABeforeDropDownFormClosing] != null);
        }
        private void RaisePELMETRABeforeDropDownFormClosing(object ySender,
                                        PELMETRADropDownFormEventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRABeforeDropDownFormClosing] as PELMETRADropDownFormEventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRABeforeDropDownFormClosing ***

        #region *** PELMETRAAfterDropDownFormClosed ***

        /// <summary>
        /// Raised last when the popup closes, after the parent form's TopMost has been restored,
        /// _isShowingDropDown cleared and the highlight removed.
        /// </summary>
        private object _eventKeyPELMETRAAfterDropDownFormClosed = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler PELMETRAAfterDropDownFormClosed
        {
            add
            {
                base.Events.AddHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyPELMETRAAfterDropDownFormClosed, value);
            }
        }
        protected bool IsHookedPELMETRAAfterDropDownFormClosed()
        {
            return (base.Events[_eventKeyPELMETRAAfterDropDownFormClosed] != null);
        }
        private void RaisePELMETRAAfterDropDownFormClosed(object ySender,
                                        EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyPELMETRAAfterDropDownFormClosed] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** PELMETRAAfterDropDownFormClosed ***

        #region *** ReadOnlyChanged ***

        /// <summary>
        /// Raised on every assignment to ReadOnly, including one that repeats the current value,
        /// after the combo and the write-protection label have been updated.
        /// </summary>
        private object _eventKeyReadOnlyChanged = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler ReadOnlyChanged
        {
            add
            {
                base.Events.AddHandler(_eventKeyReadOnlyChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyReadOnlyChanged, value);
            }
        }
        protected bool IsHookedReadOnlyChanged()
        {
            return (base.Events[_eventKeyReadOnlyChanged] != null);
        }
        private void RaiseReadOnlyChanged(object ySender,
                                        EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyReadOnlyChanged] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }

        #endregion *** ReadOnlyChanged ***

        #region *** DropDownStyleChanged ***

        /// <summary>
        /// Raised on every assignment to DropDownStyle, after the new style has been copied to the
        /// inner combo.
        /// </summary>
        private object _eventKeyDropDownStyleChanged = new object();
        [Category("PELMETRADropDown")]
        public event System.EventHandler DropDownStyleChanged
        {
            add
            {
                base.Events.AddHandler(_eventKeyDropDownStyleChanged, value);
            }
            remove
            {
                base.Events.RemoveHandler(_eventKeyDropDownStyleChanged, value);
            }
        }
        protected bool IsHookedDropDownStyleChanged()
        {
            return (base.Events[_eventKeyDropDownStyleChanged] != null);
        }
        private void RaiseDropDownStyleChanged(object ySender,
                                        EventArgs yArgs)
        {
            var calculate = base.Events[_eventKeyDropDownStyleChanged] as EventHandler;
            if (calculate != null)
            {
                calculate(ySender, yArgs);
            }
        }



        #endregion *** DropDownStyleChanged ***

        #endregion PELMETRAComboBox Events






        #region *** OnPELMETRAApplyGUILayoutSet ***

        /// <summary>
        /// Public entry point for layout-set changes; it only forwards to the virtual hook so
        /// subclasses can extend what a layout set changes. The constructor calls it with
        /// InitializeComponent.
        /// </summary>
        public void PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.OnPELMETRAApplyGUILayoutSet(yRefreshType);
        }

        /// <summary>
        /// The base version ignores yRefreshType and only takes the nothing-selected fore color
        /// from the current layout set. The NothingSelectedColor setter recolors the combo at once.
        /// Because the constructor calls this, an override runs before the derived class's
        /// constructor body.
        /// </summary>
        protected virtual void OnPELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType yRefreshType)
        {
            this.NothingSelectedColor = E2KGUILayout.CurrentSet.CommonColors.DropDownNothingSelectedColor.ForeColor;
        }

        #endregion


        /// <summary>
        /// Reports the AttachToEditContextMenu setting to the form's edit context menu.
        /// </summary>
        bool IE2KFormEditBaseTextContextMenuMember.PELMETRAShouldAttachToFormEditBaseTextContextMenu
        {
            get { return this.AttachToEditContextMenu; }
        }
        /// <summary>
        /// Attaches only when the control has opted in, the combo exists, it has no
        /// ContextMenuStrip yet, so an existing strip is never replaced, and its style is not
        /// DropDownList, which has no editable text.
        /// </summary>
        void IE2KFormEditBaseTextContextMenuMember.PELMETRAAttachToFormEditBaseTextContextMenu(CALNETEC.Windows.Forms.Menus.IE2KEditTextContextMenuOwner yParent)
        {
            if (_attachToEditContextMenu && combo != null && combo.ContextMenuStrip == null
                && combo.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                yParent.PELMETRAEditTextContextMenu.PELMETRASetContextMenuStripAndTrapEvents(combo, true);
            }
        }
        /// <summary>
        /// Yields the combo's strip only when it implements IE2KEditTextContextMenu; any other
        /// strip, or none, gives null, which the focus, key and mouse handlers treat as no menu to
        /// update.
        /// </summary>
        private CALNETEC.Windows.Forms.Menus.IE2KEditTextContextMenu PELMETRAEditContextMenu
        {
            get
            {
                if (combo != null && combo.ContextMenuStrip != null)
                {
                    return combo.ContextMenuStrip as IE2KEditTextContextMenu;
                }
                return null;
            }
        }
        /// <summary>
        /// Passes through to this control's Name, not to the inner combo, whose name stays "combo".
        /// </summary>
        string CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Name
        {
            get { return this.Name; }
            set
            {
                this.Name = value;
            }
        }
        /// <summary>
        /// Reads and writes the inner combo directly, bypassing SetComboBoxText, so a write here
        /// gets no _uiEvents section, no nothing-selected coloring and no DropDownList handling.
        /// Without a combo the getter gives an empty string.
        /// </summary>
        string CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Text
        {
            get
            {
                if (combo != null)
                {
                    return combo.Text;
                }
                return "";
            }
            set
            {
                if (combo != null)
                {
                    combo.Text = value;
                }
            }
        }
        /// <summary>
        /// Works on the combo's selected text range; without a combo the getter gives an empty
        /// string and the setter does nothing.
        /// </summary>
        string CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.SelectedText
        {
            get
            {
                if (combo != null)
                {
                    return (combo).SelectedText;
                }
                return "";
            }
            set
            {
                if (combo != null)
                {
                    (combo).SelectedText = value;
                }
            }
        }
        /// <summary>
        /// The capability flags tell the menu what to offer: the combo is single-line and offers no
        /// open, undo, redo or multi-line trim, and the matching methods below are empty. Only
        /// selection is reported as possible.
        /// </summary>
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Multiline
        {
            get { return false; }
        }
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.CanOpen
        {
            get { return false; }
        }
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Open()
        {
        }
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.CanUndo
        {
            get { return false; }
        }
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.CanRedo
        {
            get { return false; }
        }
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.CanSelect
        {
            get { return true; }
        }

        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Undo()
        {
        }
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Redo()
        {
        }
        /// <summary>
        /// Copies only the selected part of the combo text; with nothing selected an empty string
        /// is handed to PELMETRAClipBoard.
        /// </summary>
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Copy()
        {
            if (combo != null)
            {
                PELMETRAClipBoard.SetText(combo.SelectedText);
            }
        }
        /// <summary>
        /// Copies the selection first and then removes it; removing it changes the combo text, so
        /// combo_TextChanged runs and, with focus, a change notification follows.
        /// </summary>
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Cut()
        {
            if (combo != null)
            {
                PELMETRAClipBoard.SetText(combo.SelectedText);
                combo.SelectedText = "";
            }
        }
        /// <summary>
        /// Empties the whole combo text, not only the selection, unlike Delete below.
        /// </summary>
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Clear()
        {
            if (combo != null)
            {
                combo.Text = "";
            }
        }
        /// <summary>
        /// Removes only the selected range; with an empty selection the text stays unchanged.
        /// </summary>
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Delete()
        {
            if (combo != null)
            {
                combo.SelectedText = "";
            }
        }
        /// <summary>
        /// Replaces the current selection, or inserts at the caret when nothing is selected, with
        /// the clipboard text.
        /// </summary>
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Paste()
        {
            if (combo != null)
            {
                combo.SelectedText = PELMETRAClipBoard.GetText();
            }
        }
        /// <summary>
        /// Yields false both when there is no combo and when the combo refuses focus.
        /// </summary>
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Focus()
        {
            return combo != null && combo.Focus();
        }
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.Select()
        {
            if (combo != null)
            {
                combo.Select();
            }
        }
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.SelectAll()
        {
            if (combo != null)
            {
                combo.SelectAll();
            }
        }
        bool CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.CanTrimMultiLine
        {
            get { return false; }
        }
        void CALNETEC.Windows.Forms.TextBoxes.IE2KEditTextContextMenuMember.TrimMultiLines()
        {
        }
        /// <summary>
        /// Container that owns the tooltip, the multi-purpose timer and the drag-drop handler; it
        /// is disposed in Dispose only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent, which the constructor runs first, so it is set for the
        /// rest of the control's life.
        /// </summary>
        private ComboBox combo = null;
        private ToolTip toolTip = null;
        /// <summary>
        /// Created on first use by LabelWriteProtectedJIT. A null value means the label was never
        /// shown, which the else-if branches test so they don't create a label only to hide it.
        /// </summary>
        private PELMETRALabel lblWriteProtected;
        /// <summary>
        /// Created on the first incremental-search key and disposed in Dispose whether or not
        /// disposing is true.
        /// </summary>
        private System.Timers.Timer _timerMatchKey;
        /// <summary>
        /// Created on the first delayed text change; it is stopped and disposed in Dispose.
        /// </summary>
        private System.Windows.Forms.Timer _timerDelayedTextChange;
        /// <summary>
        /// Shared with subclasses. SetComboBoxText pushes a section on it while writing text, and
        /// its Enabled flag gates validation hooks, the delayed-change timer and change
        /// notifications.
        /// </summary>
        protected StatusStack _uiEvents = new StatusStack();
        /// <summary>
        /// The requested style; the constructor replaces it with GetDefaultDropDownStyle, and each
        /// assignment to DropDownStyle copies it to the combo.
        /// </summary>
        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
        /// <summary>
        /// Each GetDefault... method feeds both the constructor's starting value and the matching
        /// ShouldSerialize/Reset pair, so overriding one changes the default, what the designer
        /// writes and what Reset restores together. This indent is added to the popup form's own
        /// left indent.
        /// </summary>
        protected virtual int GetDefaultDropDownFormPopupPositionIndent()
        {
            return 0;
        }
        protected virtual string GetDefaultNothingSelectedText()
        {
            return "";
        }

        protected virtual string GetDefaultToolTipText()
        {
            return "";
        }

        protected virtual string GetDefaultToolTipTitle()
        {
            return "";
        }
        protected virtual string GetDefaultToolTipHeader()
        {
            return "";
        }
        /// <summary>
        /// Joins header and text with no separator: header "Status: " and text "open" give "Status:
        /// open". An empty header gives the text alone.
        /// </summary>
        protected virtual string OnCreateToolTipString(string yToolTipHeader, string yToolTipText)
        {
            return $"{yToolTipHeader}{yToolTipText}";
        }
        protected virtual ComboBoxStyle GetDefaultDropDownStyle()
        {
            return ComboBoxStyle.DropDown;
        }
        protected virtual int GetDefaultDropDownHeight()
        {
            return 0;
        }
        protected virtual int GetDefaultDropDownWidth()
        {
            return 0;
        }
        protected virtual int GetDefaultDropDownMinimumHeight()
        {
            return 0;
        }
        protected virtual int GetDefaultDropDownMaximumHeight()
        {
            return 0;
        }
        protected virtual int GetDefaultDropDownMinimumWidth()
        {
            return 0;
        }
        protected virtual int GetDefaultDropDownMaximumWidth()
        {
            return 0;
        }
        protected virtual bool GetDefaultLimitPopupToParentWidth()
        {
            return false;
        }
        protected virtual bool GetDefaultSelectTextBoxTextOnEnter()
        {
            return false;
        }
        protected virtual bool GetDefaultHighlightTextBoxOnEnter()
        {
            return false;
        }
        protected virtual bool GetDefaultOpenDropDownOnTextboxClick()
        {
            return false;
        }
        protected virtual bool GetDefaultIncrementalSearch()
        {
            return false;
        }

        /// <summary>
        /// Gives direct access to the inner combo; changes made through it bypass SetComboBoxText,
        /// the _uiEvents section and the nothing-selected coloring.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ComboBox NativeComboBox
        {
            get
            {
                return combo;
            }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolTip NativeToolTip
        {
            get
            {
                return toolTip;
            }
        }
        /// <summary>
        /// Control width minus the system's vertical scroll bar width: a 150-pixel control with a
        /// 17-pixel scroll bar gives 133.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int DropDownTextBoxWidth
        {
            get
            {
                return this.Width - SystemInformation.VerticalScrollBarWidth;
            }
        }
        /// <summary>
        /// True only while DropDownShowForm runs; ShowDropDown checks it so a call made during
        /// opening does not start a second popup.
        /// </summary>
        private bool _isInOpeningDropDown = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsInOpeningDropDown
        {
            get
            {
                return this._isInOpeningDropDown;
            }
        }
        /// <summary>
        /// _isShowingDropDown is set by the popup's opened callback and cleared by its closed
        /// callback. _wasParentOnTop holds the parent form's TopMost from the last time a popup was
        /// shown.
        /// </summary>
        private bool _isShowingDropDown = false;
        private bool _wasParentOnTop = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsShowingDropDown
        {
            get
            {
                return this._isShowingDropDown;
            }
        }
        /// <summary>
        /// Routes Control.Text through the combo text helpers, so reads and writes marshal to the
        /// UI thread and writes run inside a _uiEvents section. It is hidden from the designer, so
        /// it is never serialized.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                return GetComboBoxText();
            }
            set
            {
                SetComboBoxText(value);
            }
        }
        /// <summary>
        /// Same path as Text; both read and write the inner combo through GetComboBoxText and
        /// SetComboBoxText.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ComboText
        {
            get
            {
                return GetComboBoxText();
            }
            set
            {
                SetComboBoxText(value);
            }
        }
        /// <summary>
        /// Set to true when the popup reports a selection change; only SetSelectionChangedOccurred
        /// clears it, so it stays true across later openings until a subclass resets it.
        /// </summary>
        private bool _selectionChangedOccurred = false;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        protected bool SelectionChangedOccurred
        {
            get
            {
                return _selectionChangedOccurred;
            }
        }
        /// <summary>
        /// Keeps its own copy while also setting base Enabled; reading XEnabled gives the stored
        /// value even if Enabled was changed elsewhere since.
        /// </summary>
        private bool _xEnabled = true;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool XEnabled
        {
            get
            {
                return _xEnabled;
            }
            set
            {
                _xEnabled = value;
                base.Enabled = value;
            }
        }
        /// <summary>
        /// Keeps its own copy while also setting base Visible, in the same way as XEnabled.
        /// </summary>
        private bool _xVisible = true;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool XVisible
        {
            get
            {
                return _xVisible;
            }
            set
            {
                _xVisible = value;
                base.Visible = value;
            }
        }


        /// <summary>
        /// When the combo text equals this value and the value is not empty,
        /// SetComboBoxForeTextColor uses NothingSelectedColor.
        /// </summary>
        private string _nothingSelectedText = "";
        /// <summary>
        /// DarkGray holds only until the constructor applies the layout set, which replaces it with
        /// the layout's color.
        /// </summary>
        private Color _nothingSelectedColor = Color.DarkGray;
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NothingSelectedColor
        {
            get
            {
                return this._nothingSelectedColor;
            }
            // Recolors right away by checking the current Text against the nothing-selected text.
            set
            {
                this._nothingSelectedColor = value;
                SetComboBoxForeTextColor(this.Text);
            }
        }

        /// <summary>
        /// When true, combo_MouseWheel marks the wheel event handled for a combo that neither has
        /// focus nor has its list open, so the combo does not act on wheel turns that pass over it.
        /// </summary>
        bool _pelmetraMouseWheelSelectionOnlyFocused = false;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PELMETRAMouseWheelSelectionOnlyFocused
        {
            get
            {
                return _pelmetraMouseWheelSelectionOnlyFocused;
            }
            set
            {
                _pelmetraMouseWheelSelectionOnlyFocused = value;
            }
        }
        /// <summary>
        /// The setter applies the change on every assignment, even when the value is unchanged, so
        /// ReadOnlyChanged is raised each time.
        /// </summary>
        private bool _readOnly = false;
        [Browsable(true)]
        [DefaultValue(false)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool ReadOnly
        {
            get
            {
                return this._readOnly;
            }
            set
            {
                this._readOnly = value;
                ApplyReadOnlyChanged();
            }
        }
        /// <summary>
        /// Every assignment copies the style to the combo through ApplyDropDownStyleChanged, on the
        /// UI thread.
        /// </summary>
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ComboBoxStyle DropDownStyle
        {
            get
            {
                return this._dropDownStyle;
            }
            set
            {
                this._dropDownStyle = value;
                ApplyDropDownStyleChanged();
            }
        }
        /// <summary>
        /// The designer finds ShouldSerialize/Reset pairs by name through reflection: the value is
        /// written only when it differs from the virtual default, and Reset puts that default back.
        /// </summary>
        private bool ShouldSerializeDropDownStyle()
        {
            return (this.DropDownStyle != GetDefaultDropDownStyle());
        }
        private void ResetDropDownStyle()
        {
            this.DropDownStyle = GetDefaultDropDownStyle();
        }
        /// <summary>
        /// The size properties are only stored; nothing in this class applies them to the combo, so
        /// they take effect only where the popup form or a subclass reads them.
        /// </summary>
        private int _dropDownHeight = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownHeight
        {
            get
            {
                return this._dropDownHeight;
            }
            set
            {
                this._dropDownHeight = value;
            }
        }
        private bool ShouldSerializeDropDownHeight()
        {
            return (this.DropDownHeight != GetDefaultDropDownHeight());
        }
        private void ResetDropDownHeight()
        {
            this.DropDownHeight = GetDefaultDropDownHeight();
        }
        private int _dropDownWidth = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownWidth
        {
            get
            {
                return this._dropDownWidth;
            }
            set
            {
                this._dropDownWidth = value;
            }
        }
        private bool ShouldSerializeDropDownWidth()
        {
            return (this.DropDownWidth != GetDefaultDropDownWidth());
        }
        private void ResetDropDownWidth()
        {
            this.DropDownWidth = GetDefaultDropDownWidth();
        }
        private int _dropDownMinimumHeight = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownMinimumHeight
        {
            get
            {
                return this._dropDownMinimumHeight;
            }
            set
            {
                this._dropDownMinimumHeight = value;
            }
        }
        private bool ShouldSerializeDropDownMinimumHeight()
        {
            return (this.DropDownMinimumHeight != GetDefaultDropDownMinimumHeight());
        }
        private void ResetDropDownMinimumHeight()
        {
            this.DropDownMinimumHeight = GetDefaultDropDownMinimumHeight();
        }
        private int _dropDownMaximumHeight = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownMaximumHeight
        {
            get
            {
                return this._dropDownMaximumHeight;
            }
            set
            {
                this._dropDownMaximumHeight = value;
            }
        }
        private bool ShouldSerializeDropDownMaximumHeight()
        {
            return (this.DropDownMaximumHeight != GetDefaultDropDownMaximumHeight());
        }
        private void ResetDropDownMaximumHeight()
        {
            this.DropDownMaximumHeight = GetDefaultDropDownMaximumHeight();
        }
        private int _dropDownMinimumWidth = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownMinimumWidth
        {
            get
            {
                return this._dropDownMinimumWidth;
            }
            set
            {
                this._dropDownMinimumWidth = value;
            }
        }
        private bool ShouldSerializeDropDownMinimumWidth()
        {
            return (this.DropDownMinimumWidth != GetDefaultDropDownMinimumWidth());
        }
        private void ResetDropDownMinimumWidth()
        {
            this.DropDownMinimumWidth = GetDefaultDropDownMinimumWidth();
        }
        private int _dropDownMaximumWidth = 0;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DropDownMaximumWidth
        {
            get
            {
                return this._dropDownMaximumWidth;
            }
            set
            {
                this._dropDownMaximumWidth = value;
            }
        }
        private bool ShouldSerializeDropDownMaximumWidth()
        {
            return (this.DropDownMaximumWidth != GetDefaultDropDownMaximumWidth());
        }
        private void ResetDropDownMaximumWidth()
        {
            this.DropDownMaximumWidth = GetDefaultDropDownMaximumWidth();
        }
        private bool _limitPopupToDropDownWidth = false;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool LimitPopupToParentWidth
        {
            get
            {
                return this._limitPopupToDropDownWidth;
            }
            set
            {
                this._limitPopupToDropDownWidth = value;
            }
        }
        private bool ShouldSerializeLimitPopupToParentWidth()
        {
            return (this.LimitPopupToParentWidth != GetDefaultLimitPopupToParentWidth());
        }
        private void ResetLimitPopupToParentWidth()
        {
            this.LimitPopupToParentWidth = GetDefaultLimitPopupToParentWidth();
        }
        /// <summary>
        /// Used together with ToolTipHeader for the tooltip string.
        /// </summary>
        private string _toolTipText = "";
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Wenn leer, dann automatisch der Combotext (in Verbindung mit ToolTipHeader)")]
        public string ToolTipText
        {
            get
            {
                return this._toolTipText;
            }
            // Updates the tooltip only when the value actually changes and both tooltip and combo
            // exist; the string is rebuilt from the current header and text through
            // OnCreateToolTipString.
            set
            {
                if (this._toolTipText != value)
                {
                    this._toolTipText = value;

                    if (toolTip != null && combo != null)
                    {
                        var yToolTipString = OnCreateToolTipString(this.ToolTipHeader, this.ToolTipText);
                        toolTip.SetToolTip(combo, yToolTipString);
                    }
                }
            }
        }
        private bool ShouldSerializeToolTipText()
        {
            return (this.ToolTipText != GetDefaultToolTipText());
        }
        private void ResetToolTipText()
        {
            this.ToolTipText = GetDefaultToolTipText();
        }
        /// <summary>
        /// The title is set on the ToolTip component itself, so it applies to every control that
        /// ToolTip serves, not only the combo.
        /// </summary>
        private string _toolTipTitle = "";
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Titel des Tooltips")]
        public string ToolTipTitle
        {
            get
            {
                return this._toolTipTitle;
            }
            set
            {
                if (this._toolTipTitle != value)
                {
                    this._toolTipTitle = value;

                    if (toolTip != null)
                    {
                        toolTip.ToolTipTitle = value;
                    }
                }
            }
        }
        private bool ShouldSerializeToolTipTitle()
        {
            return (this.ToolTipTitle != GetDefaultToolTipTitle());
        }
        private void ResetToolTipTitle()
        {
            this.ToolTipTitle = GetDefaultToolTipTitle();
        }
        private string _toolTipHeader = "";
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Verwendet virtual this.OnCreateToolTipString(this.ToolTipHeader, this.ToolTipText)")]
        public string ToolTipHeader
        {
            get
            {
                return this._toolTipHeader;
            }
            // Rebuilds the tooltip string under the same conditions as ToolTipText, so header and
            // text stay combined in either order of assignment.
            set
            {
                if (this._toolTipHeader != value)
                {
                    this._toolTipHeader = value;

                    if (toolTip != null && combo != null)
                    {
                        var yToolTipString = OnCreateToolTipString(this.ToolTipHeader, this.ToolTipText);
                        toolTip.SetToolTip(combo, yToolTipString);
                    }
                }
            }
        }
        private bool ShouldSerializeToolTipHeader()
        {
            return (this.ToolTipHeader != GetDefaultToolTipHeader());
        }
        private void ResetToolTipHeader()
        {
            this.ToolTipHeader = GetDefaultToolTipHeader();
        }

        /// <summary>
        /// Read in combo_GotFocus; for editable styles it selects the whole text when the combo
        /// gets focus.
        /// </summary>
        private bool _selectTextBoxTextOnEnter;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool SelectTextBoxTextOnEnter
        {
            get
            {
                return _selectTextBoxTextOnEnter;
            }
            set
            {
                _selectTextBoxTextOnEnter = value;
            }
        }
        private bool ShouldSerializeSelectTextBoxTextOnEnter()
        {
            return (this.SelectTextBoxTextOnEnter != GetDefaultSelectTextBoxTextOnEnter());
        }
        private void ResetSelectTextBoxTextOnEnter()
        {
            this.SelectTextBoxTextOnEnter = GetDefaultSelectTextBoxTextOnEnter();
        }

        /// <summary>
        /// When true, a focused editable combo gets the system highlight back color, set back to
        /// the window color on lost focus or when the popup closes.
        /// </summary>
        private bool _highlightTextBoxOnEnter = false;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool HighlightTextBoxOnEnter
        {
            get
            {
                return _highlightTextBoxOnEnter;
            }
            set
            {
                _highlightTextBoxOnEnter = value;
            }
        }
        private bool ShouldSerializeHighlightTextBoxOnEnter()
        {
            return (this.HighlightTextBoxOnEnter != GetDefaultHighlightTextBoxOnEnter());
        }
        private void ResetHighlightTextBoxOnEnter()
        {
            this.HighlightTextBoxOnEnter = GetDefaultHighlightTextBoxOnEnter();
        }

        /// <summary>
        /// Read in combo_MouseClick: for editable styles a click opens the popup only when this is
        /// true or the native list is open; DropDownList always opens it.
        /// </summary>
        private bool _openDropDownOnTextboxClick;
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool OpenDropDownOnTextboxClick
        {
            get
            {
                return _openDropDownOnTextboxClick;
            }
            set
            {
                _openDropDownOnTextboxClick = value;
            }
        }
        private bool ShouldSerializeOpenDropDownOnTextboxClick()
        {
            return (this.OpenDropDownOnTextboxClick != GetDefaultOpenDropDownOnTextboxClick());
        }
        private void ResetOpenDropDownOnTextboxClick()
        {
            this.OpenDropDownOnTextboxClick = GetDefaultOpenDropDownOnTextboxClick();
        }

        /// <summary>
        /// The setter does not recolor; the new text takes effect at the next call to
        /// SetComboBoxForeTextColor.
        /// </summary>
        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string NothingSelectedText
        {
            get
            {
                return _nothingSelectedText;
            }
            set
            {
                _nothingSelectedText = value;
            }
        }
        private bool ShouldSerializeNothingSelectedText()
        {
            return (this.NothingSelectedText != GetDefaultNothingSelectedText());
        }
        private void ResetNothingSelectedText()
        {
            this.NothingSelectedText = GetDefaultNothingSelectedText();
        }



        /// <summary>
        /// Read by the IE2KFormEditBaseTextContextMenuMember members to decide whether the combo
        /// joins the form's edit text context menu.
        /// </summary>
        private bool _attachToEditContextMenu = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADropDown")]
        [Description("Soll diese ComboBox das EditContextMenu der FormEditBase triggern?")]
        //in Verbindung mit PELMETRAFormEditBase.AttachToAllEditTextContextMenuMembersOnFormActivate beim Form
        public bool AttachToEditContextMenu
        {
            get { return this._attachToEditContextMenu; }
            set { this._attachToEditContextMenu = value; }
        }

        /// <summary>
        /// With this set, typed characters are collected into an upper-case match key for up to a
        /// second; without it each character is matched on its own. Both need
        /// OnPELMETRACanSelectItemByMatchKey to return true.
        /// </summary>
        private bool _incrementalSearch = false;

        [Browsable(true)]
        [Category("PELMETRADropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("Soll die Combo Inkrementelle Suche ermöglichen - funktioniert NUR in der Betriebart SingleSelection!")]
        public bool IncrementalSearch
        {
            get
            {
                return _incrementalSearch;
            }
            set
            {
                _incrementalSearch = value;
            }
        }
        private bool ShouldSerializeIncrementalSearch()
        {
            return (this.IncrementalSearch != GetDefaultIncrementalSearch());
        }
        private void ResetIncrementalSearch()
        {
            this.IncrementalSearch = GetDefaultIncrementalSearch();
        }
        /// <summary>
        /// Delay in milliseconds; zero or less sends the change notification at once. With 500,
        /// each keystroke restarts a 500 ms timer, so one TimerTextChange notification follows a
        /// pause in typing.
        /// </summary>
        private int _textChangedDelay = 0;


        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(0)]
        [Category("PELMETRADropDown")]
        [Description("Soll diese Textbox ein DelayedTextChangeEvent feuern? Zeit im ms, 0 bedeutet deaktiviert!")]
        public int TextChangedDelayIntervall
        {
            get { return this._textChangedDelay; }
            set { this._textChangedDelay = value; }
        }


        /// <summary>
        /// Read only when ReadOnly is applied or text is set, so changing this alone neither shows
        /// nor hides the label.
        /// </summary>
        private bool _useWriteProtection = false;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        [Category("PELMETRADropDown")]
        [Description("Soll diese ComboBox im Falle von ReadOnly ein Label drüberblenden?")]
        public bool UseWriteProtection
        {
            get
            {
                return this._useWriteProtection;
            }
            set
            {
                this._useWriteProtection = value;
            }
        }

        /// <summary>
        /// Creates the label on first read, named "lbl" plus the control's name at that moment,
        /// docked to fill and added in front so it covers the combo; it keeps copy support through
        /// its context menu.
        /// </summary>
        private PELMETRALabel LabelWriteProtectedJIT
        {
            get
            {
                if (lblWriteProtected == null)
                {
                    this.lblWriteProtected = new CALNETEC.Windows.Forms.Labels.PELMETRALabel();
                    this.lblWriteProtected.Name = "lbl" + base.Name;
                    this.lblWriteProtected.Dock = System.Windows.Forms.DockStyle.Fill;
                    this.lblWriteProtected.BorderColor = System.Drawing.Color.Gainsboro;
                    this.lblWriteProtected.Borders = CALNETEC.Windows.Forms.PELMETRABorderStyle.All;
                    this.lblWriteProtected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    this.lblWriteProtected.UseContextMenuCopyText = true;

                    base.Controls.Add(this.lblWriteProtected);
                    this.lblWriteProtected.BringToFront();
                }
                return this.lblWriteProtected;
            }
        }
        #region *** Ctor ***
        /// <summary>
        /// Builds the combo, then loads every setting from the virtual GetDefault... methods. These
        /// virtual calls run before any derived constructor body, so overrides must not depend on
        /// derived fields.
        /// </summary>
        public PELMETRADropDownBase()
        {
            InitializeComponent();
            // The control's height follows the combo's height, here and in every size handler
            // below.
            base.Height = combo.Height;
            _nothingSelectedText = GetDefaultNothingSelectedText();
            _toolTipText = GetDefaultToolTipText();
            _toolTipTitle = GetDefaultToolTipTitle();
            _toolTipHeader = GetDefaultToolTipHeader();
            _dropDownStyle = GetDefaultDropDownStyle();
            _dropDownHeight = GetDefaultDropDownHeight();
            _dropDownWidth = GetDefaultDropDownWidth();
            _dropDownMinimumHeight = GetDefaultDropDownMinimumHeight();
            _dropDownMinimumWidth = GetDefaultDropDownMinimumWidth();
            _dropDownMaximumHeight = GetDefaultDropDownMaximumHeight();
            _dropDownMaximumWidth = GetDefaultDropDownMaximumWidth();
            _limitPopupToDropDownWidth = GetDefaultLimitPopupToParentWidth();
            _selectTextBoxTextOnEnter = GetDefaultSelectTextBoxTextOnEnter();
            _highlightTextBoxOnEnter = GetDefaultHighlightTextBoxOnEnter();
            _openDropDownOnTextboxClick = GetDefaultOpenDropDownOnTextboxClick();
            _incrementalSearch = GetDefaultIncrementalSearch();

            PELMETRAApplyGUILayoutSet(E2KGUILayoutSetAwareType.InitializeComponent);
        }
        /// <summary>
        /// The container, which holds the tooltip, the multi-purpose timer and the drag-drop
        /// handler, is disposed only when disposing is true; both timers are released in either
        /// case. An exception is logged and not rethrown, so base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                if (_timerMatchKey != null)
                {
                    _timerMatchKey.Dispose();
                }
                _timerMatchKey = null;
                // The Forms timer is stopped before disposal so no further Tick is queued.
                if (_timerDelayedTextChange != null)
                {
                    _timerDelayedTextChange.Stop();
                    _timerDelayedTextChange.Dispose();
                }
                _timerDelayedTextChange = null;
            }
            catch (System.Exception ex)
            {
                DebugLogE.WriteLine(
                        "Catched Fehler beim Dispose: {0}:\r\n{1}",
                        this.Name, new CALNETEC.Common.Exceptions.ExceptionInfo(ex));

            }
            base.Dispose(disposing);
        }
        #endregion *** Ctor ***

        #region *** Initialize Component ***
        /// <summary>
        /// Creates the combo docked at the top at 150 by 21 and hooks each of its events to a
        /// private handler; the ToolTip is owned by components so it is disposed with the
        /// container.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.combo = new System.Windows.Forms.ComboBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);

            base.SuspendLayout();

            combo.Dock = DockStyle.Top;
            combo.Location = new System.Drawing.Point(
                0,
                0);
            combo.Name = "combo";
            combo.Size = new System.Drawing.Size(
                150,
                21);
            combo.TabIndex = 0;
            combo.MouseUp += new System.Windows.Forms.MouseEventHandler(
                combo_MouseUp);
            combo.MouseHover += new System.EventHandler(
                combo_MouseHover);
            combo.MouseClick += new System.Windows.Forms.MouseEventHandler(
                combo_MouseClick);
            combo.LostFocus += new System.EventHandler(
                combo_LostFocus);
            combo.SizeChanged += new System.EventHandler(
                combo_SizeChanged);
            combo.Leave += new System.EventHandler(
                combo_Leave);
            combo.Enter += new System.EventHandler(
                combo_Enter);
            combo.MouseEnter += new System.EventHandler(
                combo_MouseEnter);
            combo.MouseMove += new System.Windows.Forms.MouseEventHandler(
                combo_MouseMove);
            combo.MouseDown += new System.Windows.Forms.MouseEventHandler(
                combo_MouseDown);
            combo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(
                combo_KeyPress);
            combo.MouseLeave += new System.EventHandler(
                combo_MouseLeave);
            combo.KeyUp += new System.Windows.Forms.KeyEventHandler(
                combo_KeyUp);
            combo.GotFocus += new System.EventHandler(
                combo_GotFocus);
            combo.Validated += new System.EventHandler(
                combo_Validated);
            combo.KeyDown += new System.Windows.Forms.KeyEventHandler(
                combo_KeyDown);
            combo.DropDown += new System.EventHandler(
                combo_DropDown);
            combo.TextChanged += new System.EventHandler(
                combo_TextChanged);
            combo.MouseWheel += new MouseEventHandler(combo_MouseWheel);

            toolTip.Popup += new System.Windows.Forms.PopupEventHandler(
                toolTip_Popup);

            base.Controls.Add(combo);
            base.Name = "PELMETRADropDownBase";
            base.Size = new System.Drawing.Size(150, 21);
            base.ResumeLayout(false);
        }
        #endregion *** Initialize Component ***

        #region *** Some Overrides ***
        /// <summary>
        /// Any height assigned to the control is reset to the combo's; a height of 100 falls back
        /// to, say, 21. The assignment raises SizeChanged again, but the second pass finds the
        /// height already equal and changes nothing.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (combo != null)
            {
                base.Height = combo.Height;
            }
        }

        /// <summary>
        /// After DPI or font scaling the control's height is set back to the combo's scaled height.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            if (combo != null)
            {
                base.Height = combo.Height;
            }
        }
        #endregion *** Some Overrides ***

        #region *** Required Handle Combo Events ***
        /// <summary>
        /// The mouse handlers only forward to virtual hooks that are empty in this class.
        /// </summary>
        private void combo_MouseEnter(object sender, System.EventArgs e)
        {
            OnComboMouseEnter(e);
        }
        private void combo_MouseLeave(object sender, System.EventArgs e)
        {
            OnComboMouseLeave(e);
        }
        private void combo_MouseHover(object sender, System.EventArgs e)
        {
            OnComboMouseHover(e);
        }
        private void combo_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            OnComboMouseMove(e);
        }
        /// <summary>
        /// Enter and Leave feed the OnComboGotFocus and OnComboLostFocus hooks; the GotFocus and
        /// LostFocus handlers below do the selection, highlighting and menu work separately.
        /// </summary>
        private void combo_Enter(object sender, System.EventArgs e)
        {
            OnComboGotFocus(e);
        }
        private void combo_Leave(object sender, System.EventArgs e)
        {
            OnComboLostFocus(e);
        }
        private void combo_SizeChanged(object sender, System.EventArgs e)
        {
            if (combo != null)
            {
                base.Height = combo.Height;
            }
        }
        /// <summary>
        /// Runs the validation hooks only while _uiEvents is enabled, so they are skipped inside a
        /// SetComboBoxText section.
        /// </summary>
        private void combo_Validated(object sender, System.EventArgs e)
        {
            if (_uiEvents.Enabled)
            {
                OnDropDownValidateText();
                OnComboTextValidated();
            }
        }

        /// <summary>
        /// Subclasses return false to stop text changes from sending change notifications;
        /// OnComboTextChanged still runs.
        /// </summary>
        protected virtual bool PELMETRADoFirePELMETRADataChangedNotificationAtTextChanged()
        {
            return true;
        }

        /// <summary>
        /// Marking a HandledMouseEventArgs as handled stops the combo from acting on the wheel;
        /// other argument types pass through unchanged.
        /// </summary>
        void combo_MouseWheel(object sender, MouseEventArgs e)
        {
            if (PELMETRAMouseWheelSelectionOnlyFocused == true && combo.Focused == false && combo.DroppedDown == false)
            {
                HandledMouseEventArgs yArgs = e as HandledMouseEventArgs;
                if (yArgs != null)
                {
                    yArgs.Handled = true;
                }
            }
        }

        /// <summary>
        /// OnComboTextChanged runs for every change; a notification follows only while the combo
        /// has focus, which separates typing from programmatic writes, and only when the subclass
        /// allows it.
        /// </summary>
        private void combo_TextChanged(object sender, System.EventArgs e)
        {
            OnComboTextChanged();
            if (combo.Focused && this.PELMETRADoFirePELMETRADataChangedNotificationAtTextChanged())
            {
                if (_textChangedDelay > 0)
                {
                    StartTimerDelayedTextChange();
                }
                else
                {
                    OnPELMETRADataChangedNotification(PELMETRANotificationEventType.ControlTextChange);
                }
            }
            if (this.Enabled && this.ReadOnly == false && this.Focused && this.PELMETRAEditContextMenu != null)
            {
                this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(this);
            }
        }
        /// <summary>
        /// Stopping and starting on every call makes the interval count from the latest keystroke;
        /// Interval is reloaded each time, so a new TextChangedDelayIntervall applies from the next
        /// keystroke.
        /// </summary>
        private void StartTimerDelayedTextChange()
        {
            if (_textChangedDelay > 0 && _uiEvents.Enabled)
            {
                if (_timerDelayedTextChange == null)
                {
                    _timerDelayedTextChange = new System.Windows.Forms.Timer();
                    _timerDelayedTextChange.Tick += new System.EventHandler(_timerDelayedTextChange_Tick);
                }
                _timerDelayedTextChange.Interval = _textChangedDelay;
                _timerDelayedTextChange.Stop();
                _timerDelayedTextChange.Start();

                E2KGUIManager.DebugLog.AddIfActive(
                        "PELMETRADropDowns",
                        "{0} Start DelayedTextChange {1}",
                        this.Name, this.ComboText);
            }
        }

        /// <summary>
        /// Stopping in the tick makes the timer fire once per burst of typing; a tick after
        /// disposal does nothing.
        /// </summary>
        void _timerDelayedTextChange_Tick(object sender, EventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            _timerDelayedTextChange.Stop();
            OnComboDelayedTextChanged();
            OnPELMETRADataChangedNotification(PELMETRANotificationEventType.TimerTextChange);
        }

        /// <summary>
        /// Removes the selection and the highlight, then closes the search form and clears the
        /// menu's focused control, provided the menu still exists and is not disposing.
        /// </summary>
        private void combo_LostFocus(object sender, System.EventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            ShowTextUnselected();
            ShowTextNonHighlighted();
            if (this.Enabled && this.ReadOnly == false
                && this.PELMETRAEditContextMenu != null
                && this.PELMETRAEditContextMenu.IsDisposingOrDisposed == false)
            {
                this.PELMETRAEditContextMenu.PELMETRACloseSucheForm();
                this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(null);
            }
        }
        /// <summary>
        /// Only editable styles react. Passing an empty string always picks the normal fore color,
        /// since an empty value never counts as nothing-selected text, so the grey hint disappears
        /// while typing.
        /// </summary>
        private void combo_GotFocus(object sender, System.EventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            if (this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                SetComboBoxForeTextColor("");
                if (this.SelectTextBoxTextOnEnter)
                {
                    ShowTextSelected();
                }
                if (this.HighlightTextBoxOnEnter)
                {
                    ShowTextHighlighted();
                }
                if (this.Enabled && this.ReadOnly == false
                    && this.PELMETRAEditContextMenu != null)
                {
                    this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(this);
                    this.PELMETRAEditContextMenu.PELMETRACloseSucheForm();
                }
            }
        }
        /// <summary>
        /// Alt+Down or Ctrl+Down opens the popup and is consumed. Tab moves focus with
        /// SelectNextControl, backwards with Shift, wrapping and honoring tab stops; if no control
        /// is found the control selects itself. Neither reaches OnComboKeyDown.
        /// </summary>
        private void combo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Alt == true || e.Control == true)
            {
                if (e.KeyCode == Keys.Down)
                {
                    e.Handled = true;
                    DropDownShowForm();
                    return;
                }
            }
            if (e.KeyCode == Keys.Tab)
            {
                bool yValue = false;
                if (e.Shift)
                {
                    yValue = base.SelectNextControl(this, false, true, true, true);
                }
                else
                {
                    yValue = base.SelectNextControl(this, true, true, true, true);
                }
                if (yValue == false)
                {
                    base.Select();
                }
            }
            else
            {
                OnComboKeyDown(e);
            }
        }
        /// <summary>
        /// The subclass hook sees the character before it is used for item matching.
        /// </summary>
        private void combo_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            OnComboKeyPress(e);
            SelectFirstItemByChar(e.KeyChar);
        }
        /// <summary>
        /// The ComboKeyUp event is raised before Handled is set for Alt/Ctrl+Down, so subscribers
        /// see Handled as it came from the combo.
        /// </summary>
        private void combo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (base.Disposing || base.IsDisposed)
            {
                return;
            }
            OnComboKeyUp(e);
            if (e.Alt == true || e.Control == true)
            {
                if (e.KeyCode == Keys.Down)
                {
                    e.Handled = true;
                }
            }
            if (this.Enabled && this.ReadOnly == false
            && this.PELMETRAEditContextMenu != null)
            {
                this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(this);
            }
        }

        private void combo_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Editable styles open the popup only on request or when the native list is open;
        /// DropDownList has no text area, so any click opens it.
        /// </summary>
        private void combo_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                if (OpenDropDownOnTextboxClick
                        || combo.DroppedDown)
                {
                    DropDownShowForm();
                }
            }
            else
            {
                DropDownShowForm();
            }
        }



        private void combo_DropDown(object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// MouseUp builds double clicks: two mouse-ups within SystemInformation.DoubleClickTime,
        /// for example 500 ms, call OnMouseDoubleClick. _lastClick moves on every mouse-up and
        /// starts at MinValue, so the first click never counts.
        /// </summary>
        private DateTime _lastClick = DateTime.MinValue;
        private void combo_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var yDT = DateTime.Now;
            if (yDT.Subtract(_lastClick).TotalMilliseconds < SystemInformation.DoubleClickTime)
            {
                this.OnMouseDoubleClick(e);
            }
            _lastClick = yDT;
            if (this.PELMETRAEditContextMenu != null)
            {
                this.PELMETRAEditContextMenu.PELMETRASetFocusedControlAndXAble(this);
            }
        }

        /// <summary>
        /// Opens only when no popup is being opened or showing; the key and click handlers call
        /// DropDownShowForm directly without this check.
        /// </summary>
        public void ShowDropDown()
        {
            if (!(this._isInOpeningDropDown) && !(this._isShowingDropDown))
            {
                DropDownShowForm();
            }
        }
        /// <summary>
        /// Only closes the combo's native list; it does not close a popup form.
        /// </summary>
        public void HideDropDown()
        {
            combo.DroppedDown = false;
        }
        /// <summary>
        /// Nothing happens, not even the opening event, when OnHasDataSource returns false. The
        /// popup's top-left is the control's bottom-left shifted right by both indents: Left 10,
        /// form indent 2, default indent 0 and Bottom 40 give parent point (12, 40), converted to
        /// screen coordinates.
        /// </summary>
        protected void DropDownShowForm()
        {
            this._isInOpeningDropDown = true;
            if (OnHasDataSource())
            {
                OnPELMETRABeforeDropDownFormOpening();
                var yParentForm = this.FindForm();

                OnDropDownValidateText();
                // The base OnPELMETRADropDownCreatePopupForm returns null, so subclasses must
                // supply the form for a popup to appear.
                PELMETRADropDownPopupFormBase yForm = OnPELMETRADropDownCreatePopupForm();
                if (yForm != null)
                {
                    var indentLeft = yForm.OnGetDropDownLocationLeftIndent();
                    indentLeft += GetDefaultDropDownFormPopupPositionIndent();
                    yForm.Location = this.Parent.PointToScreen(new Point((this.Left + indentLeft), this.Bottom));
                    // The parent form's TopMost is recorded before the popup is shown on top, and
                    // OnHandlePELMETRADropDownFormClosed sets it back to true only if it was true
                    // here. This relies on FindForm returning a form, because a control without a
                    // form would throw here.
                    _wasParentOnTop = yParentForm.TopMost;
                    yForm.ShowOnTop();
                }
            }
            this._isInOpeningDropDown = false;
        }
        /// <summary>
        /// Called by the popup form through IE2KDropDownBase once it is visible.
        /// </summary>
        private void OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
        {
            this._isShowingDropDown = true;
            OnPELMETRAAfterDropDownFormOpened(e);
        }

        private void OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
        {
            OnPELMETRABeforeDropDownFormClosing(e);
        }
        /// <summary>
        /// TopMost is only set back to true when it was true before the popup showed; it is never
        /// set to false here.
        /// </summary>
        private void OnHandlePELMETRADropDownFormClosed(EventArgs e)
        {
            var yParentForm = this.FindForm();
            if (_wasParentOnTop == true)
            {
                yParentForm.TopMost = true;
            }
            this._isShowingDropDown = false;
            ShowTextNonHighlighted();
            OnPELMETRAAfterDropDownFormClosed(e);
        }
        /// <summary>
        /// Marshals to the UI thread first. A read-only combo is disabled; with write protection
        /// the label copies the combo's colors and text and covers it while the combo is hidden.
        /// Unprotecting touches the label only if one exists.
        /// </summary>
        private void ApplyReadOnlyChanged()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(ApplyReadOnlyChanged));
                return;
            }
            combo.Enabled = !(_readOnly);

            if (_useWriteProtection == true)
            {
                if (this.ReadOnly)
                {
                    LabelWriteProtectedJIT.NormalColor = new PELMETRAColorPair(combo.ForeColor, combo.BackColor);
                    LabelWriteProtectedJIT.Text = this.combo.Text;
                    LabelWriteProtectedJIT.BringToFront();
                    combo.Visible = false;
                }
                else if (lblWriteProtected != null)
                {
                    LabelWriteProtectedJIT.SendToBack();
                    combo.Visible = true;
                }
            }
            OnReadOnlyChanged();
        }

        /// <summary>
        /// Marshals to the UI thread, then copies the stored style to the combo before raising
        /// DropDownStyleChanged.
        /// </summary>
        private void ApplyDropDownStyleChanged()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(ApplyDropDownStyleChanged));
                return;
            }
            combo.DropDownStyle = _dropDownStyle;
            OnDropDownStyleChanged();
        }
        /// <summary>
        /// Overrides return a new popup form; DropDownShowForm places it under the control and
        /// shows it.
        /// </summary>
        protected virtual PELMETRADropDownPopupFormBase OnPELMETRADropDownCreatePopupForm()
        {
            return null;
        }

        /// <summary>
        /// The On... hooks below raise their public events; an override that skips the base call
        /// suppresses the event.
        /// </summary>
        protected virtual void OnPELMETRABeforeDropDownFormOpening()
        {
            RaisePELMETRABeforeDropDownFormOpening(this, EventArgs.Empty);
        }
        protected virtual void OnPELMETRAAfterDropDownFormOpened(PELMETRADropDownFormEventArgs e)
        {
            RaisePELMETRAAfterDropDownFormOpened(this, e);
        }
        protected virtual void OnPELMETRABeforeDropDownFormClosing(PELMETRADropDownFormEventArgs e)
        {
            RaisePELMETRABeforeDropDownFormClosing(this, e);
        }
        protected virtual void OnPELMETRAAfterDropDownFormClosed(EventArgs e)
        {
            RaisePELMETRAAfterDropDownFormClosed(this, e);
        }
        protected virtual void OnPELMETRADropDownSelectionChanged()
        {
            RaisePELMETRADropDownSelectionChanged(this, EventArgs.Empty);
        }
        protected virtual void OnDropDownValidateText()
        {
        }
        protected virtual void OnComboTextChanged()
        {
        }
        protected virtual void OnComboDelayedTextChanged()
        {
        }
        protected virtual void OnComboTextValidated()
        {
        }
        protected virtual void OnComboKeyUp(KeyEventArgs e)
        {
            RaiseComboKeyUp(this, e);
        }
        protected virtual void OnComboKeyPress(KeyPressEventArgs e)
        {
        }
        protected virtual void OnComboKeyDown(KeyEventArgs e)
        {
            RaiseComboKeyDown(this, e);
        }
        /// <summary>
        /// Default true; returning false makes DropDownShowForm skip validation, the opening event
        /// and the popup.
        /// </summary>
        protected virtual bool OnHasDataSource()
        {
            return true;
        }
        /// <summary>
        /// Called between SuspendLayout and ResumeLayout by the ISupportInitialize members, around
        /// designer property assignments.
        /// </summary>
        protected virtual void OnBeginInit()
        {

        }
        protected virtual void OnEndInit()
        {
        }
        protected virtual void OnReadOnlyChanged()
        {
            RaiseReadOnlyChanged(this, EventArgs.Empty);
        }
        protected virtual void OnDropDownStyleChanged()
        {
            RaiseDropDownStyleChanged(this, EventArgs.Empty);
        }
        protected virtual void OnComboMouseEnter(EventArgs e)
        {

        }
        protected virtual void OnComboMouseLeave(EventArgs e)
        {

        }
        protected virtual void OnComboMouseHover(EventArgs e)
        {

        }
        protected virtual void OnComboMouseMove(MouseEventArgs e)
        {

        }
        protected virtual void OnComboGotFocus(EventArgs e)
        {

        }
        protected virtual void OnComboLostFocus(EventArgs e)
        {

        }
        protected virtual void OnToolTipPopup(PopupEventArgs e)
        {
            RaiseToolTipPopup(this, e);
        }
        /// <summary>
        /// Unknown notifications are always dropped; all others need _uiEvents enabled unless they
        /// are ForcedNotification.
        /// </summary>
        protected virtual void OnPELMETRADataChangedNotification(PELMETRANotificationEventType yNotification)
        {
            if (yNotification == PELMETRANotificationEventType.Unknown)
            {
                return;
            }
            if (_uiEvents.Enabled
                || yNotification == PELMETRANotificationEventType.ForcedNotification)
            {
                // PELMETRAEventOccurred, which carries the notification type, is raised before the
                // plain ChangedNotification.
                RaisePELMETRAEventOccurred(this, new PELMETRANotificationEventArgs(this, yNotification, ""));
                RaiseChangedNotification(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Marshals through a blocking Invoke when called off the UI thread and returns the combo
        /// text read there.
        /// </summary>
        protected string GetComboBoxText()
        {
            if (base.InvokeRequired)
            {
                return (string)base.Invoke(new StringGetterDelegate(GetComboBoxText));
            }
            return combo.Text;
        }

        /// <summary>
        /// Writes without keeping the caret or selection.
        /// </summary>
        protected void SetComboBoxText(string yText)
        {
            SetComboBoxText(yText, false);
        }

        private delegate void SetComboBoxTextDelegate(string yText, bool yMaintainCursorPos);

        /// <summary>
        /// When yMaintainCursorPos is set, the old selection is reapplied and clamped to the new
        /// text. From "abcdef" with start 4 and length 2 to "abc": start becomes 3, length 3 + 2
        /// &gt; 3 reduces to 0, so the caret sits at the end with nothing selected.
        /// </summary>
        protected void SetComboBoxText(string yText, bool yMaintainCursorPos)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new SetComboBoxTextDelegate(SetComboBoxText), new object[] { yText, yMaintainCursorPos });
                return;
            }
            // Every text write runs inside a pushed section of _uiEvents, so the combo_TextChanged
            // and combo_Validated handlers and the delayed timer see _uiEvents.Enabled as false.
            // Programmatic text changes therefore raise no ChangedNotification, and only
            // ForcedNotification gets through OnPELMETRADataChangedNotification.
            using (_uiEvents.PushPopSection())
            {
                int yCursorStart = -1;
                int yCursorLength = -1;
                if (yMaintainCursorPos)
                {
                    yCursorStart = combo.SelectionStart;
                    yCursorLength = combo.SelectionLength;
                }

                SetComboBoxForeTextColor(yText);
                // A DropDownList combo cannot take free text, so its items are replaced by one
                // item holding the text, which is then selected; any earlier items are lost.
                if (this.DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    combo.Items.Clear();
                    combo.Items.Add(yText);
                    combo.SelectedIndex = 0;
                }
                else
                {
                    combo.Text = yText;
                }
                if (yMaintainCursorPos)
                {
                    combo.SelectionLength = 0;
                    if (yCursorStart > combo.Text.Length)
                    {
                        yCursorStart = combo.Text.Length;
                    }
                    combo.SelectionStart = yCursorStart;
                    if ((combo.SelectionStart + yCursorLength) > combo.Text.Length)
                    {
                        yCursorLength = combo.Text.Length - combo.SelectionStart;
                    }
                    if (yCursorLength > 0)
                    {
                        combo.SelectionLength = yCursorLength;
                    }
                }

                // With write protection and ReadOnly the label shows the new text and the combo
                // stays hidden; return leaves the using block, which still ends the _uiEvents
                // section.
                if (_useWriteProtection == true)
                {
                    if (this.ReadOnly)
                    {
                        LabelWriteProtectedJIT.NormalColor = new PELMETRAColorPair(combo.ForeColor, combo.BackColor);
                        LabelWriteProtectedJIT.Text = yText;
                        LabelWriteProtectedJIT.BringToFront();
                        combo.Visible = false;
                        return;
                    }
                    else if (lblWriteProtected != null)
                    {
                        LabelWriteProtectedJIT.SendToBack();
                        combo.Visible = true;
                    }
                }
            }
        }
        /// <summary>
        /// With NothingSelectedText "(none)", writing "(none)" gives NothingSelectedColor and any
        /// other text gives the control's ForeColor; an empty NothingSelectedText never produces
        /// the hint color.
        /// </summary>
        protected void SetComboBoxForeTextColor(string yText)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new StringTellerDelegate(SetComboBoxForeTextColor), new object[] { yText });
                return;
            }
            if (yText == _nothingSelectedText && _nothingSelectedText != "")
            {
                combo.ForeColor = this.NothingSelectedColor;
            }
            else
            {
                combo.ForeColor = this.ForeColor;
            }
        }

        /// <summary>
        /// Called through IE2KDropDownBase; the flag is set before the hook so handlers already see
        /// SelectionChangedOccurred as true.
        /// </summary>
        private void OnHandlePELMETRADropDownSelectionChanged()
        {
            this._selectionChangedOccurred = true;
            OnPELMETRADropDownSelectionChanged();
        }
        /// <summary>
        /// Lets subclasses clear or set the flag, for example before opening the popup again.
        /// </summary>
        protected void SetSelectionChangedOccurred(bool yValue)
        {
            this._selectionChangedOccurred = yValue;
        }
        /// <summary>
        /// Selects the whole text; a failure, for example on a combo without a handle, is logged
        /// and not rethrown.
        /// </summary>
        protected void ShowTextSelected()
        {
            try
            {
                combo.SelectionStart = 0;
                combo.SelectionLength = combo.Text.Length;
            }
            catch (System.Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        /// <summary>
        /// Collapses the selection to the caret; failures are only logged.
        /// </summary>
        protected void ShowTextUnselected()
        {
            try
            {
                combo.SelectionLength = 0;
            }
            catch (System.Exception ex)
            {
                DebugLogE.WriteLine(new ExceptionInfo(ex));
            }
        }
        /// <summary>
        /// Only acts when highlighting is enabled and the style is editable, so DropDownList keeps
        /// its normal colors.
        /// </summary>
        protected void ShowTextHighlighted()
        {
            if (this.HighlightTextBoxOnEnter &&
                 this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                combo.BackColor = SystemColors.Highlight;
            }
        }
        protected void ShowTextNonHighlighted()
        {
            if (this.HighlightTextBoxOnEnter &&
                 this.DropDownStyle != ComboBoxStyle.DropDownList)
            {
                combo.BackColor = SystemColors.Window;
            }
        }
        #endregion *** Required Handle Combo Events ***

        #region *** Required ISupportInitialize Implementation ***
        /// <summary>
        /// Designer-generated code calls BeginInit and EndInit around property assignments; layout
        /// is suspended for that span and the hooks run inside it.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            base.SuspendLayout();
            OnBeginInit();
        }
        void ISupportInitialize.EndInit()
        {
            OnEndInit();
            base.ResumeLayout();
        }
        #endregion *** Required ISupportInitialize Implementation ***

        #region *** Required ComboBase Implementation ***
        /// <summary>
        /// The popup form calls these IE2KDropDownBase members; each forwards to the private
        /// handler that updates state and raises the event.
        /// </summary>
        void IE2KDropDownBase.OnHandlePELMETRADropDownSelectionChanged()
        {
            OnHandlePELMETRADropDownSelectionChanged();
        }
        void IE2KDropDownBase.OnHandlePELMETRADropDownFormOpened(PELMETRADropDownFormEventArgs e)
        {
            OnHandlePELMETRADropDownFormOpened(e);
        }
        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosing(PELMETRADropDownFormEventArgs e)
        {
            OnHandlePELMETRADropDownFormClosing(e);
        }
        void IE2KDropDownBase.OnHandlePELMETRADropDownFormClosed(EventArgs e)
        {
            OnHandlePELMETRADropDownFormClosed(e);
        }
        /// <summary>
        /// Gives the popup the control's current width.
        /// </summary>
        int IE2KDropDownBase.CurrentParentWidth
        {
            get { return this.Width; }
        }
        #endregion *** Required ComboBase Implementation ***
        #region *** Some Handle ToolTip Events ***

        /// <summary>
        /// Forwards the ToolTip's Popup to OnToolTipPopup, which raises ToolTipPopup.
        /// </summary>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            OnToolTipPopup(e);
        }

        #endregion *** Some Handle ToolTip Events ***

        // Incremental-Suche:
        // Suche nach dem eingegebenen Zeichen.

        private void SelectFirstItemByChar(char yKeyChar)
        {
            // Matching needs both a writable control and a subclass that opts in. The base
            // OnPELMETRACanSelectItemByMatchKey returns false, so by default typing never selects
            // items.
            if (!this.ReadOnly && OnPELMETRACanSelectItemByMatchKey())
            {
                // The first key after the window has expired clears the key and opens a 1000 ms
                // window; keys inside it are appended in upper case, so "a" then "b" give "AB".
                // Later keys do not extend the window: keys at 0, 600 and 1100 ms leave only the
                // third.
                if (this.IncrementalSearch)
                {
                    if (_timerMatchKey == null)
                    {
                        // System.Timers.Timer raises Elapsed on a thread-pool thread because no
                        // SynchronizingObject is set. Any override of
                        // OnPELMETRASelectFirstItemByMatchKey that is reached through the
                        // incremental path must marshal to the UI thread itself.
                        _timerMatchKey = new System.Timers.Timer(MATCHKEY_TIMER_INTERVAL_MS);
                        _timerMatchKey.AutoReset = false;
                        _timerMatchKey.Elapsed += new System.Timers.ElapsedEventHandler(_timerMatchKey_Elapsed);
                    }
                    //bestehender Matchkey abgelaufen?
                    if (_matchKeyLimit < DateTime.Now)
                    {
                        //verwerfen ...
                        _matchKey = "";
                        //matchkey ist eine Sekunde gültig
                        _matchKeyLimit = DateTime.Now.AddMilliseconds(MATCHKEY_MAXIMUM_AGE_MS);
                    }
                    _matchKey += Char.ToUpper(yKeyChar).ToString();
                    DebugLog.WriteLine(_matchKey);
                    _timerMatchKey.Start();
                }
                else
                {
                    // Without incremental search each character is passed alone and keeps its
                    // case.
                    OnPELMETRASelectFirstItemByMatchKey(yKeyChar.ToString());
                }
            }
        }

        /// <summary>
        /// Passes the whole collected key; it is not cleared here, so a later elapse in the same
        /// window sends a longer key.
        /// </summary>
        void _timerMatchKey_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            OnPELMETRASelectFirstItemByMatchKey(_matchKey);
        }

        /// <summary>
        /// The match key stays valid for 1000 ms from its first character, and the timer fires 100
        /// ms after it is started.
        /// </summary>
        public const int MATCHKEY_MAXIMUM_AGE_MS = 1000;
        public const int MATCHKEY_TIMER_INTERVAL_MS = 100;

        private object _lockMatchKey = new object();
        private string _matchKey = "";
        private DateTime _matchKeyLimit = DateTime.MinValue;

        /// <summary>
        /// The base version selects nothing and returns false.
        /// </summary>
        protected virtual bool OnPELMETRASelectFirstItemByMatchKey(string yMatchKey)
        {
            return false;
        }

        /// <summary>
        /// The base version returns false, which turns off selection by typed characters.
        /// </summary>
        protected virtual bool OnPELMETRACanSelectItemByMatchKey()
        {
            return false;
        }

        /// <summary>
        /// One shared Forms timer serves every command: each call stops it and replaces the Tag
        /// with new arguments, so only the last command within an interval reaches the hook. Calls
        /// from other threads are marshaled to the UI thread.
        /// </summary>
        public void PELMETRAStartMultiPurposeTimer(string yCommand, int yIntervallMS, params PELMETRANameObjectPair[] yNOPs)
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new StartMultiPurposeTimerDelegate(PELMETRAStartMultiPurposeTimer), new object[] { yCommand, yIntervallMS, yNOPs });
                return;
            }
            if (timerMultiPurpose == null)
            {
                timerMultiPurpose = new System.Windows.Forms.Timer(components);
                timerMultiPurpose.Tick += new EventHandler(timerMultiPurpose_Tick);
            }
            timerMultiPurpose.Stop();
            timerMultiPurpose.Tag = new PELMETRATimerWithCommandEventArgs(yCommand, yIntervallMS, yNOPs);
            timerMultiPurpose.Interval = yIntervallMS;
            timerMultiPurpose.Start();
        }

        /// <summary>
        /// Matches PELMETRAStartMultiPurposeTimer so the call can be marshaled through Invoke.
        /// </summary>
        private delegate void StartMultiPurposeTimerDelegate(string yCommand, int yIntervall, params PELMETRANameObjectPair[] yNOPs);

        void timerMultiPurpose_Tick(object sender, EventArgs e)
        {
            OnMultiPurposeTick();
        }
        /// <summary>
        /// The timer is stopped first, so each start fires once; the arguments are read from the
        /// Tag set by the last start.
        /// </summary>
        private void OnMultiPurposeTick()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(OnMultiPurposeTick));
                return;
            }
            timerMultiPurpose.Stop();
            var yArgs = timerMultiPurpose.Tag as PELMETRATimerWithCommandEventArgs;
            OnPELMETRAMultiPurposeTimerElapsed(yArgs);
        }

        /// <summary>
        /// Empty in this class; subclasses read the command and name-object pairs from the
        /// arguments.
        /// </summary>
        protected virtual void OnPELMETRAMultiPurposeTimerElapsed(PELMETRATimerWithCommandEventArgs e)
        {
        }
        /// <summary>
        /// Does nothing when the timer was never created; the stored arguments stay in the Tag.
        /// </summary>
        public void PELMETRAStopMultiPurposeTimer()
        {
            if (base.InvokeRequired)
            {
                base.Invoke(new MethodInvoker(PELMETRAStopMultiPurposeTimer));
                return;
            }
            if (timerMultiPurpose != null)
            {
                timerMultiPurpose.Stop();
            }
        }


        /// <summary>
        /// Created on first read and owned by components, so it is disposed with the container.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PELMETRADragDropHandler PELMETRADragDropHandler
        {
            get
            {
                if (dragDropHandler == null)
                {
                    dragDropHandler = new PELMETRADragDropHandler(components);
                }
                return dragDropHandler;
            }
        }
        private System.Windows.Forms.Timer timerMultiPurpose;
        private PELMETRADragDropHandler dragDropHandler;

        /// <summary>
        /// The base version supports no drag-drop type names and returns an empty array.
        /// </summary>
        public virtual IEnumerable<String> OnPELMETRADragDropSupportedTypeNames()
        {
            return new string[0];
        }
    }
}
